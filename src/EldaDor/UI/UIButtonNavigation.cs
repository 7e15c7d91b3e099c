using UnityEngine;

namespace EldaDor.UI
{
	// One button in a screen's controller navigation: the button, the buttons the four directions lead to (the first
	// one shown is taken), the method its screen runs when it is pressed, and what landing on it and leaving it do.
	public class UIButtonNavigation
	{
		public GameObject owner;
		public GameObject[] leftNav;
		public GameObject[] rigthNav;
		public GameObject[] upNav;
		public GameObject[] downNav;
		public string CallBack;
		public NavigationAction selectionAction;
		public NavigationAction deSelectionAction;

		public UIButtonNavigation(GameObject aOwner, GameObject[] aLeft, GameObject[] aRight, GameObject[] aUp, GameObject[] aDown, string aCallBack, NavigationAction aSelectionAction, NavigationAction aDeSelectionAction)
		{
			owner = aOwner;
			leftNav = aLeft;
			rigthNav = aRight;
			upNav = aUp;
			downNav = aDown;
			CallBack = aCallBack;
			selectionAction = aSelectionAction;
			deSelectionAction = aDeSelectionAction;
		}
	}
}
