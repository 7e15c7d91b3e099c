namespace EldaDor.UI
{
	// The trick list pages (the prefab SnowboardConst.ShowTrickList() makes), turned and closed as UIPagesHandler says;
	// OnClose() closes the list. OnlyShowPage() keeps it on one page (the TV remote's controls shown before a first ride).
	// The screens under it hear onTrickListOpen/onTrickListDone as they hear a popup.
	public class TrickListHandler : UIPagesHandler
	{
		public delegate void TrickListEventHandler();

		public static event TrickListEventHandler onTrickListOpen;
		public static event TrickListEventHandler onTrickListDone;

		private int m_onlyPage = 0;

		public void OnlyShowPage(int aPage)
		{
			m_onlyPage = aPage;
			ShowPage(aPage);
		}

		protected override int FirstPage
		{
			get { return m_onlyPage > 0 ? m_onlyPage : 1; }
		}

		protected override bool CanTurn
		{
			get { return m_onlyPage <= 0; }
		}

		protected override void Opened()
		{
			if (onTrickListOpen != null)
			{
				onTrickListOpen();
			}
		}

		protected override void Done()
		{
			if (onTrickListDone != null)
			{
				onTrickListDone();
			}
		}
	}
}
