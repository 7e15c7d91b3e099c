using System.Collections.Generic;
using UnityEngine;

namespace EldaDor.UI
{
	// A pause-menu setting button cycling through its states (opacity, hand, steering, trucks, layout...).
	// Each state is shown by the child object named after it; a tap on the button moves to the next state
	// and then calls methodTocall on scriptTocall, which applies the setting.
	public class UIButtonExtPauseMenu : MonoBehaviour
	{
		public MonoBehaviour scriptTocall;
		public string methodTocall = string.Empty;

		private List<string> m_states = new List<string>();
		private int m_currentIndex = 0;
		private UIButton m_button;

		private void Awake()
		{
			m_button = GetComponent<UIButton>();
			if (m_button != null)
			{
				m_button.AddInputDelegate(OnButtonInput);
			}
		}

		private void OnButtonInput(ref POINTER_INFO ptr)
		{
			if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
			{
				NextItem();
			}
		}

		public void AddState(string stateName)
		{
			m_states.Add(stateName);
			ShowCurrentState();
		}

		public void SetCurrentIndex(int index)
		{
			SetToggleState(index);
		}

		// Shows state index without calling methodTocall.
		public void SetToggleState(int index)
		{
			if (m_states.Count == 0)
			{
				return;
			}
			m_currentIndex = ((index % m_states.Count) + m_states.Count) % m_states.Count;
			ShowCurrentState();
		}

		// Moves to the next state (wrapping) and calls methodTocall on scriptTocall.
		public void NextItem()
		{
			SetToggleState(m_currentIndex + 1);
			if (scriptTocall != null && !string.IsNullOrEmpty(methodTocall))
			{
				scriptTocall.SendMessage(methodTocall);
			}
		}

		public void SetHover()
		{
			if (m_button != null)
			{
				m_button.SetControlState(UIButton.CONTROL_STATE.OVER);
			}
		}

		public void SetNormal()
		{
			if (m_button != null)
			{
				m_button.SetControlState(UIButton.CONTROL_STATE.NORMAL);
			}
		}

		private void ShowCurrentState()
		{
			for (int i = 0; i < m_states.Count; i++)
			{
				Transform stateTX = transform.Find(m_states[i]);
				if (stateTX != null)
				{
					stateTX.gameObject.BroadcastMessage("Hide", i != m_currentIndex, SendMessageOptions.DontRequireReceiver);
				}
			}
		}
	}
}
