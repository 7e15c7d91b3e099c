// The host's scene list: for each scene name the game loads, the root objects and components that scene holds.
using System;
using EldaDor;
using EldaDor.UI;
using UnityEngine;

namespace Host
{
	public static class Scenes
	{
		// The game's first scene, the one the Unity player opens.
		public const string First = "rr_intro";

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

		// A menu scene: the UI camera, EZ GUI's UIManager and the screen's handler.
		static void Menu(string name, Type handler)
		{
			Add(name, () =>
			{
				Camera("UI_Camera").GetComponent<Camera>().orthographic = true;
				new GameObject("UIManager", typeof(UIManager));
				if (handler != null)
					new GameObject(handler.Name, handler);
			});
		}

		public static void Register()
		{
			if (PlayerLoop.Scenes.ContainsKey(First))
				return;
			Add(First, () =>
			{
				Camera("Main Camera");
				new GameObject("UIManager", typeof(UIManager));
				new GameObject("SnowboardAchievementController", typeof(SnowboardAchievementController));
				new GameObject("UISoundController", typeof(UISoundController));
				new GameObject("RRIntroController", typeof(RRIntroController));
			});
			Menu(SnowboardConst.INTRO_LOADING, typeof(IntroLoadingHandler));
			Menu(SnowboardConst.DUMMY_SCENE, typeof(DummyLoader));
			Menu(SnowboardConst.MAIN_MENU, typeof(MainMenuHandler));
			Menu(SnowboardConst.CHARA_MOD, null);
			Menu(SnowboardConst.OPTION_MENU, typeof(OptionMenuHandler));
			Menu(SnowboardConst.EXTRAS_MENU, typeof(ExtrasMenuHandler));
			Menu(SnowboardConst.CONGRATS, typeof(CongratsHandler));
			Menu(SnowboardConst.SKATE_SHOP, typeof(SkateShopHandler));
			Menu(SnowboardConst.UPGRADE_LITE, typeof(UpgradeHandler));
			Menu(SnowboardConst.ACHIEVEMENT, null);
			Menu(SnowboardConst.LEVEL_SELECTION, typeof(TrackSelectionHandler));
			// No code loads it by a constant; the editor's scene for LeaderBoardHandler.
			Menu("leaderboard", typeof(LeaderBoardHandler));
			Menu(SnowboardConst.SESSION_RESULT, typeof(SessionResultHandler));
			Menu(SnowboardConst.MULTI_PLAYER, typeof(MultiPlayerUIHandler));
			LevelScenes.Register();
		}
	}
}
