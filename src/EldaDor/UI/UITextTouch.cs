using UnityEngine;

namespace EldaDor.UI
{
	// Put on the control that shows the profile name: a tap on it tells the screens that the player wants to enter a new
	// name (UIController then opens the name popup).
	public class UITextTouch : MonoBehaviour
	{
		public delegate void NameInputEventHandler();

		public static event NameInputEventHandler OnNameInputEvent;

		private void Start()
		{
			AutoSpriteControlBase control = GetComponent<AutoSpriteControlBase>();
			if (control != null)
			{
				control.AddInputDelegate(OnInput);
			}
			else
			{
				Debug.LogWarning("UITextTouch needs a UI control on " + gameObject.name);
			}
		}

		private void OnInput(ref POINTER_INFO ptr)
		{
			if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP && OnNameInputEvent != null)
			{
				OnNameInputEvent();
			}
		}
	}
}
