// The host's scene list: for each scene name the game loads, the root objects and components that scene holds.
using System;
using UnityEngine;

namespace Host
{
	public static class Scenes
	{
		// The game's first scene, the one the Unity player opens.
		public const string First = "RRIntro";

		static void Add(string name, Action build)
		{
			PlayerLoop.Scenes[name] = build;
			PlayerLoop.SceneOrder.Add(name);
		}

		static GameObject Camera(string name)
		{
			GameObject go = new GameObject(name, typeof(Camera));
			go.tag = "MainCamera";
			return go;
		}

		public static void Register()
		{
			if (PlayerLoop.Scenes.Count > 0)
				return;
			Add(First, () =>
			{
				Camera("Main Camera");
				new GameObject("UIManager", typeof(UIManager));
			});
		}
	}
}
