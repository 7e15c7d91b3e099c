using System.Collections.Generic;
using UnityEngine;

namespace RRPlugin
{
	public static class RRUtils
	{
		// Sets the child named childName somewhere under parent active or inactive; does nothing when there is none.
		public static void TrySetChildActive(GameObject parent, string childName, bool active, bool includeInactive = true)
		{
			if (parent == null)
			{
				return;
			}
			foreach (Transform t in parent.GetComponentsInChildren<Transform>(includeInactive))
			{
				if (t.gameObject.name == childName)
				{
					t.gameObject.SetActive(active);
					return;
				}
			}
		}

		// Logs an analytics event with one parameter, if the plug-ins are up.
		public static void TryLogAnalytics(string eventName, string parameterName, string parameterValue)
		{
			RRPlugins plugins = RRPlugins.GetInstance();
			if (plugins == null || plugins.Analytics == null)
			{
				return;
			}
			Dictionary<string, string> parameters = new Dictionary<string, string>();
			parameters.Add(parameterName, parameterValue);
			plugins.Analytics.LogEventWithParameters(eventName, parameters);
		}

		// Outlines the rectangle left..right, bottom..top in the editor's scene view.
		public static void DrawGizmoBox(float left, float right, float top, float bottom)
		{
			Gizmos.DrawLine(new Vector3(left, top, 0f), new Vector3(right, top, 0f));
			Gizmos.DrawLine(new Vector3(right, top, 0f), new Vector3(right, bottom, 0f));
			Gizmos.DrawLine(new Vector3(right, bottom, 0f), new Vector3(left, bottom, 0f));
			Gizmos.DrawLine(new Vector3(left, bottom, 0f), new Vector3(left, top, 0f));
		}
	}
}
