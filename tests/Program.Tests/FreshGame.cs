using System;
using System.IO;
using System.Reflection;
using EldaDor;
using TelneFen;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
	// A fresh start of the game for a test: an empty loop, no stale scene-change listener (the sound controller of an
	// earlier test lives as long as the game and still listens), and its own data folder.
	static class FreshGame
	{
		public static void Start(string dataTag)
		{
			PlayerLoop.Reset();
			typeof(RRWorldInfo).GetField("OnUnitySceneChangeEvent", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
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

		// The log so far, read under the console's own lock: the servers' and sockets' threads write to it too
		public static string Logged(StringWriter log)
		{
			lock (Console.Out)
				return log.ToString();
		}

		public static bool Shown(string name)
		{
			GameObject go = GameObject.Find(name);
			return go != null && go.activeInHierarchy;
		}

		public static SnowboardPlayerProfile Profile
		{
			get { return (SnowboardPlayerProfile)RRWorldInfo.Instance.GetMainPlayer().SavedProfile; }
		}

		public static string Text(string path)
		{
			return GameObject.Find(path).GetComponent<SpriteText>().Text;
		}

		// Taps a shown control and lets the screen answer for half a second
		public static void Tap(string path)
		{
			GameObject go = GameObject.Find(path);
			Assert.True(go != null && go.activeInHierarchy, "no " + path);
			Assert.True(go.GetComponent<AutoSpriteControlBase>().Tap(), path + " did not take the tap");
			Host.Program.Run("frames 30");
		}

		// Runs until the scene is up, then a second more for its screen to start
		public static void WaitFor(string scene)
		{
			Assert.True(RunUntil(() => Application.loadedLevelName == scene), "not at " + scene + " but " + Application.loadedLevelName);
			Host.Program.Run("frames 60");
		}
	}
}
