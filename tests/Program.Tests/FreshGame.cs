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

		// Runs frames until the condition holds; false if it did not within the frames given.
		public static bool RunUntil(Func<bool> condition, int frames = 3600)
		{
			for (int i = 0; i < frames && !condition(); i++)
				PlayerLoop.Frame();
			return condition();
		}

		public static bool Shown(string name)
		{
			GameObject go = GameObject.Find(name);
			return go != null && go.activeInHierarchy;
		}
	}
}
