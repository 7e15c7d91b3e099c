// Stand-in for Prime31's Etcetera event manager for Android: no native alert is shown through it, so no button is ever clicked.
using System;

namespace Prime31
{
	public static class EtceteraAndroidManager
	{
		public static event Action<string> alertButtonClickedEvent;
	}
}
