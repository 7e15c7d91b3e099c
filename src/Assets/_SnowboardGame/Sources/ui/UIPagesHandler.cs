using UnityEngine;
using EldaDor.LegacyInput;

namespace EldaDor.UI
{
	// Pages of a screen: the children of PAGES named 1, 2, ...; BTN_NEXT/BTN_PREV or left/right on a controller turn them,
	// BTN_CLOSE or back closes them. What is shared by the trick list and the how-to-play pages.
	public abstract class UIPagesHandler : MonoBehaviour
	{
		protected int m_page = 1;
		protected bool m_isOpen = false;

		// Told when the pages open and when they close.
		protected abstract void Opened();
		protected abstract void Done();

		protected virtual int PageCount { get; set; }

		protected virtual int FirstPage
		{
			get { return 1; }
		}

		protected virtual bool CanTurn
		{
			get { return true; }
		}

		protected virtual bool IsPage(Transform aPage, int aNumber)
		{
			return aPage.name == aNumber.ToString();
		}

		private void Start()
		{
			SetButton("BTN_NEXT", "OnNextPage");
			SetButton("BTN_PREV", "OnPrevPage");
			SetButton("BTN_CLOSE", "OnClose");

			RRInput_Old.Instance.BindNavigateEvent(OnChangeNavigation);
			RRInput_Old.Instance.BindCancelEvent(OnControllerBack);
			RRInput_Old.Instance.BindDeviceBackEvent(OnControllerBack);

			if (PageCount <= 0)
			{
				PageCount = CountPages();
			}

			m_isOpen = true;
			ShowPage(FirstPage);
			Opened();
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
			if (CanTurn && m_page < PageCount)
			{
				ShowPage(m_page + 1);
			}
		}

		private void OnPrevPage()
		{
			if (CanTurn && m_page > 1)
			{
				ShowPage(m_page - 1);
			}
		}

		protected virtual void OnClose()
		{
			if (m_isOpen)
			{
				Close();
				Destroy(gameObject);
			}
		}

		protected void Close()
		{
			if (m_isOpen)
			{
				m_isOpen = false;
				Done();
			}
		}

		protected virtual void ShowPage(int aPage)
		{
			m_page = aPage;

			Transform pages = transform.Find("PAGES");
			if (pages != null)
			{
				foreach (Transform page in pages)
				{
					page.gameObject.SetActive(IsPage(page, aPage));
				}
			}

			SetButtonActive("BTN_PREV", CanTurn && aPage > 1);
			SetButtonActive("BTN_NEXT", CanTurn && aPage < PageCount);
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

		private void OnChangeNavigation(RRInput_Old.eInputNavigation aDirection, ref eInputEvent evt)
		{
			if (!evt.isDirty && m_isOpen)
			{
				if (aDirection == RRInput_Old.eInputNavigation.Right)
				{
					evt.isDirty = true;
					OnNextPage();
				}
				else if (aDirection == RRInput_Old.eInputNavigation.Left)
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
