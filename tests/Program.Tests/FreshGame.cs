using System;
using System.IO;
using System.Reflection;
using TelneFen;
using UnityEngine;

namespace Program.Tests
{
	// A fresh start of the game for a test: an empty loop, no stale scene-change listener (the sound controller of an
	// earlier test lives as long as the game and still listens), and its own data folder.
	static class FreshGame
	{
		public static void Start(string dataTag)
		{
			PlayerLoop.Reset();
			typeof(DraroVia).GetField("OnUnitySceneChangeEvent", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
			Environment.SetEnvironmentVariable("PROGRAM_DATA", Path.Combine(Path.GetTempPath(), dataTag + "-" + Guid.NewGuid().ToString("N")));
			PlayerPrefs.Reload();
		}
	}
}
