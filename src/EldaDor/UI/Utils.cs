using System.Collections.Generic;
using System.Text;
using UnityEngine;
using RRPlugin;

namespace EldaDor.UI
{
	// Small helpers the UI screens share: child look-up, button wiring and player name checks.
	public static class Utils
	{
		// Characters a player name may hold besides letters and digits (the UI fonts carry them).
		const string NAME_PUNCTUATION = " .-_'!?&";

		// Searches go and its whole hierarchy, depth first, for the first object named name.
		public static GameObject FindChildByName(GameObject go, string name, bool includeInactive = true)
		{
			if (go == null)
			{
				return null;
			}
			foreach (Transform t in go.GetComponentsInChildren<Transform>(includeInactive))
			{
				if (t.gameObject.name == name)
				{
					return t.gameObject;
				}
			}
			return null;
		}

		// Finds the button named name under go and makes a tap on it call method on target.
		public static UIButton QuickButtonSetup(GameObject go, string name, MonoBehaviour target, string method)
		{
			GameObject buttonGO = FindChildByName(go, name);
			if (buttonGO == null)
			{
				Debug.LogWarning("QuickButtonSetup: no button " + name + " under " + (go != null ? go.name : "null"));
				return null;
			}
			UIButton button = buttonGO.GetComponent<UIButton>();
			if (button != null)
			{
				button.scriptWithMethodToInvoke = target;
				button.methodToInvoke = method;
			}
			return button;
		}

		// As above, and sets how much the button grows while touched.
		public static UIButton QuickButtonSetup(GameObject go, string name, MonoBehaviour target, string method, Vector3 touchScale)
		{
			UIButton button = QuickButtonSetup(go, name, target, method);
			if (button != null)
			{
				button.touchScaleFactor = touchScale;
			}
			return button;
		}

		// A name is valid when it is not too long and holds only letters, digits and a few punctuation marks, and is not
		// the default name a new profile gets (the player has not chosen one yet: the menus ask him for one).
		// The empty name is valid here: the callers treat it apart (they ask again).
		public static bool IsValidPlayerName(string name)
		{
			if (name == null || name.Length > SnowboardConst.MAX_PLAYER_NAME_LENGTH || string.Equals(name, Language.Get("default_player_name"), System.StringComparison.OrdinalIgnoreCase))
			{
				return false;
			}
			foreach (char c in name)
			{
				if (!char.IsLetterOrDigit(c) && NAME_PUNCTUATION.IndexOf(c) < 0)
				{
					return false;
				}
			}
			return true;
		}

		// Cleans typed text into a name: control characters go, blanks are trimmed and runs of blanks become one space.
		public static string ValidateName(string name)
		{
			if (name == null)
			{
				return string.Empty;
			}
			StringBuilder sb = new StringBuilder(name.Length);
			bool lastWasSpace = true;
			foreach (char c in name)
			{
				if (char.IsWhiteSpace(c))
				{
					if (!lastWasSpace)
					{
						sb.Append(' ');
					}
					lastWasSpace = true;
				}
				else if (!char.IsControl(c))
				{
					sb.Append(c);
					lastWasSpace = false;
				}
			}
			return sb.ToString().TrimEnd(' ');
		}

		public static bool ContainsOnlyASCIICharacter(string text)
		{
			if (text == null)
			{
				return false;
			}
			foreach (char c in text)
			{
				if (c > 127)
				{
					return false;
				}
			}
			return true;
		}

		// Colours the RRTextController on the child of parent named childName, when there is one.
		public static void TrySetRRTextControllerColor(Transform parent, string childName, Color color)
		{
			if (parent == null)
			{
				return;
			}
			Transform child = parent.Find(childName);
			RRTextController text = child != null ? child.GetComponent<RRTextController>() : null;
			if (text != null)
			{
				text.SetColor(color);
			}
		}

		// Logs an analytics event with one parameter.
		public static void LogEventWithParameter(string eventName, string parameterName, string parameterValue)
		{
			Dictionary<string, string> parameters = new Dictionary<string, string>();
			parameters.Add(parameterName, parameterValue);
			RRPlugins.GetInstance().Analytics.LogEventWithParameters(eventName, parameters);
		}
	}
}
