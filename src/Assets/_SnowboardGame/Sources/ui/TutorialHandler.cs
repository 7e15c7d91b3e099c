using UnityEngine;
using EldaDor.LegacyInput;

namespace EldaDor.UI
{
	// The how-to-play pages (the prefab SnowboardConst.ShowTutorial() makes): the pages are the children of PAGES named
	// 1..pageCount (a child "N_GENERIC" is shown with page N), titlesKey holds the title text key of each page.
	// BTN_NEXT/BTN_PREV or left/right on a controller turn the pages, BTN_CLOSE or back closes them. The screens under it
	// hear onTutorialOpen/onTutorialDone as they hear a popup. In the tutorial game its controller closes the pages and
	// starts the first task.
	public class TutorialHandler : MonoBehaviour
	{
		public delegate void TutorialEventHandler();

		public static event TutorialEventHandler onTutorialOpen;
		public static event TutorialEventHandler onTutorialDone;

		private const string TUTORIAL_CONTROLLER_NAME = "TutorialController";

		public int pageCount = 0;
		public string[] titlesKey = new string[0];

		private int m_page = 1;
		private bool m_isOpen = false;

		private void Start()
		{
			SetButton("BTN_NEXT", "OnNextPage");
			SetButton("BTN_PREV", "OnPrevPage");
			SetButton("BTN_CLOSE", "OnClose");

			DallaLia_Old.Instance.BindNavigateEvent(OnChangeNavigation);
			DallaLia_Old.Instance.BindCancelEvent(OnControllerBack);
			DallaLia_Old.Instance.BindDeviceBackEvent(OnControllerBack);

			if (pageCount <= 0)
			{
				pageCount = CountPages();
			}

			m_isOpen = true;
			ShowPage(1);

			if (onTutorialOpen != null)
			{
				onTutorialOpen();
			}
		}

		private void OnDestroy()
		{
			RRControllerBase.onNavigation -= OnChangeNavigation;
			RRControllerBase.onCancel -= OnControllerBack;
			RRControllerBase.onDeviceBack -= OnControllerBack;
			Close();
		}

		private void OnNextPage()
		{
			if (m_page < pageCount)
			{
				ShowPage(m_page + 1);
			}
		}

		private void OnPrevPage()
		{
			if (m_page > 1)
			{
				ShowPage(m_page - 1);
			}
		}

		private void OnClose()
		{
			if (!m_isOpen)
			{
				return;
			}
			Close();

			GameObject tutorialController = GameObject.Find(TUTORIAL_CONTROLLER_NAME);
			if (tutorialController != null)
			{
				tutorialController.SendMessage("CloseTutorialPages", SendMessageOptions.DontRequireReceiver);
			}
			else
			{
				Destroy(gameObject);
			}
		}

		private void Close()
		{
			if (m_isOpen)
			{
				m_isOpen = false;
				if (onTutorialDone != null)
				{
					onTutorialDone();
				}
			}
		}

		private void ShowPage(int aPage)
		{
			m_page = aPage;

			Transform pages = transform.Find("PAGES");
			if (pages != null)
			{
				foreach (Transform page in pages)
				{
					page.gameObject.SetActive(page.name == aPage.ToString() || page.name == aPage + "_GENERIC");
				}
			}

			Transform title = transform.Find("TITLE_TEXT");
			if (title != null && title.GetComponent<SpriteText>() != null && aPage - 1 < titlesKey.Length)
			{
				title.GetComponent<SpriteText>().Text = Language.Get(titlesKey[aPage - 1]);
			}

			SetButtonActive("BTN_PREV", aPage > 1);
			SetButtonActive("BTN_NEXT", aPage < pageCount);
		}

		private int CountPages()
		{
			int count = 0;
			Transform pages = transform.Find("PAGES");
			if (pages != null)
			{
				foreach (Transform page in pages)
				{
					int number;
					if (int.TryParse(page.name, out number))
					{
						count = Mathf.Max(count, number);
					}
				}
			}
			return count;
		}

		private void SetButton(string aName, string aMethod)
		{
			Transform button = transform.Find(aName);
			if (button != null && button.GetComponent<UIButton>() != null)
			{
				button.GetComponent<UIButton>().scriptWithMethodToInvoke = this;
				button.GetComponent<UIButton>().methodToInvoke = aMethod;
			}
		}

		private void SetButtonActive(string aName, bool aActive)
		{
			Transform button = transform.Find(aName);
			if (button != null)
			{
				button.gameObject.SetActive(aActive);
			}
		}

		private void OnChangeNavigation(DallaLia_Old.eInputNavigation aDirection, ref eInputEvent evt)
		{
			if (!evt.isDirty && m_isOpen)
			{
				if (aDirection == DallaLia_Old.eInputNavigation.Right)
				{
					evt.isDirty = true;
					OnNextPage();
				}
				else if (aDirection == DallaLia_Old.eInputNavigation.Left)
				{
					evt.isDirty = true;
					OnPrevPage();
				}
			}
		}

		private void OnControllerBack(ref eInputEvent evt)
		{
			if (!evt.isDirty && m_isOpen)
			{
				evt.isDirty = true;
				OnClose();
			}
		}
	}
}
