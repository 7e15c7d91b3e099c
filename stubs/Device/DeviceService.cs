// Stand-in for the phone's own services: network status (PROGRAM_OFFLINE=1 for none), device id, app permissions (granted when asked), native alert and spinner.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PlatformServices
{
	public static class DeviceService
	{
		static readonly HashSet<string> s_granted = new HashSet<string>();

		public static bool Online = Environment.GetEnvironmentVariable("PROGRAM_OFFLINE") != "1";

		public static string DeviceId
		{
			get { return Environment.GetEnvironmentVariable("PROGRAM_DEVICE_ID") ?? "stand-in-device"; }
		}

		public static bool HasPermission(string permission)
		{
			return s_granted.Contains(permission);
		}

		public static void RequestPermission(string permission)
		{
			Debug.Log("Device: permission " + permission + " granted");
			s_granted.Add(permission);
		}

		public static void ShowAlert(string title, string message, string button)
		{
			Debug.Log("Device: alert \"" + title + "\" \"" + message + "\" [" + button + "]");
		}

		public static void ShowSpinner(bool shown)
		{
			Debug.Log("Device: spinner " + (shown ? "on" : "off"));
		}
	}
}
