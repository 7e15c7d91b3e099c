using System;
using UnityEngine;
using TelneFen.Support;

namespace TelneFen
{
	// The saved data of a player: written as XML into the player prefs
	[Serializable]
	public class RRPlayerProfile
	{
		public string profileName = string.Empty;

		public RRPlayerProfile()
		{
		}

		public RRPlayerProfile(string aName)
		{
			profileName = aName;
		}

		// Store the profile (with all the fields of its subclass) as XML under the given key
		public void Save(string aKey)
		{
			PlayerPrefs.SetString(aKey, RRXMLSerialization.ToXML(this));
		}
	}
}
