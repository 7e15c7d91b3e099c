using UnityEngine;
using EldaDor.LegacyInput;

namespace EldaDor.UI
{
	// The trick list pages (the prefab SnowboardConst.ShowTrickList() makes): the pages are the children of PAGES named
	// 1, 2, ...; BTN_NEXT/BTN_PREV or left/right on a controller turn them, BTN_CLOSE, back or OnClose() closes the list.
	// OnlyShowPage() keeps it on one page (the TV remote's controls shown before a first ride). The screens under it hear
	// onTrickListOpen/onTrickListDone as they hear a popup.
	public class TrickListHandler : MonoBehaviour
	{
		public delegate void TrickListEventHandler();

		public static event TrickListEventHandler onTrickListOpen;
		public static event TrickListEventHandler onTrickListDone;

		private int m_page = 1;
		private int m_pageCount = 0;
		private int m_onlyPage = 0;
		private bool m_isOpen = false;

		public void OnlyShowPage(int aPage)
		{
			m_onlyPage = aPage;
			ShowPage(aPage);
		}

		private void Start()
		{
			SetButton("BTN_NEXT", "OnNextPage");
			SetButton("BTN_PREV", "OnPrevPage");
			SetButton("BTN_CLOSE", "OnClose");

			DallaLia_Old.Instance.BindNavigateEvent(OnChangeNavigation);
			DallaLia_Old.Instance.BindCancelEvent(OnControllerBack);
			DallaLia_Old.Instance.BindDeviceBackEvent(OnControllerBack);

			m_isOpen = true;
			ShowPage(m_onlyPage > 0 ? m_onlyPage : 1);

			if (onTrickListOpen != null)
			{
				onTrickListOpen();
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
			if (m_onlyPage <= 0 && m_page < m_pageCount)
			{
				ShowPage(m_page + 1);
			}
		}

		private void OnPrevPage()
		{
			if (m_onlyPage <= 0 && m_page > 1)
			{
				ShowPage(m_page - 1);
			}
		}

		private void OnClose()
		{
			if (m_isOpen)
			{
				Close();
				Destroy(gameObject);
			}
		}

		private void Close()
		{
			if (m_isOpen)
			{
				m_isOpen = false;
				if (onTrickListDone != null)
				{
					onTrickListDone();
				}
			}
		}

		private void ShowPage(int aPage)
		{
			m_page = aPage;
			m_pageCount = 0;

			Transform pages = transform.Find("PAGES");
			if (pages != null)
			{
				foreach (Transform page in pages)
				{
					int number;
					if (int.TryParse(page.name, out number))
					{
						m_pageCount = Mathf.Max(m_pageCount, number);
					}
					page.gameObject.SetActive(page.name == aPage.ToString());
				}
			}

			SetButtonActive("BTN_PREV", m_onlyPage <= 0 && aPage > 1);
			SetButtonActive("BTN_NEXT", m_onlyPage <= 0 && aPage < m_pageCount);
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
