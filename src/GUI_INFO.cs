using UnityEngine;

namespace EldaDor.UI
{
	// A HUD control the layout editor moves: the button and the screen point it is centred on when its offset is zero.
	public class GUI_INFO
	{
		public UIButton element;
		public Vector3 centerPos;
	}
}
