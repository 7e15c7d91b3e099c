using UnityEngine;
using PlatformServices;

namespace RRPlugin
{
	// The phone's own alert box.
	public class RRAlert : MonoBehaviour
	{
		public void showAlertWithTitleMessageAndButton(string aTitle, string aMessage, string aButton)
		{
			DeviceService.ShowAlert(aTitle, aMessage, aButton);
		}
	}
}
