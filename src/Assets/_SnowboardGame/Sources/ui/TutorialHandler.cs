using UnityEngine;

namespace EldaDor.UI
{
	// The how-to-play pages (the prefab SnowboardConst.ShowTutorial() makes), turned and closed as UIPagesHandler says:
	// pages 1..pageCount (a child "N_GENERIC" is shown with page N), titlesKey holds the title text key of each page.
	// The screens under it hear onTutorialOpen/onTutorialDone as they hear a popup. In the tutorial game its controller
	// closes the pages and starts the first task.
	public class TutorialHandler : UIPagesHandler
	{
		public delegate void TutorialEventHandler();

		public static event TutorialEventHandler onTutorialOpen;
		public static event TutorialEventHandler onTutorialDone;

		private const string TUTORIAL_CONTROLLER_NAME = "TutorialController";

		public int pageCount = 0;
		public string[] titlesKey = new string[0];

		protected override int PageCount
		{
			get { return pageCount; }
			set { pageCount = value; }
		}

		protected override bool IsPage(Transform aPage, int aNumber)
		{
			return base.IsPage(aPage, aNumber) || aPage.name == aNumber + "_GENERIC";
		}

		protected override void Opened()
		{
			if (onTutorialOpen != null)
			{
				onTutorialOpen();
			}
		}

		protected override void Done()
		{
			if (onTutorialDone != null)
			{
				onTutorialDone();
			}
		}

		protected override void OnClose()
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

		protected override void ShowPage(int aPage)
		{
			base.ShowPage(aPage);

			Transform title = transform.Find("TITLE_TEXT");
			if (title != null && title.GetComponent<SpriteText>() != null && aPage - 1 < titlesKey.Length)
			{
				title.GetComponent<SpriteText>().Text = Language.Get(titlesKey[aPage - 1]);
			}
		}
	}
}
