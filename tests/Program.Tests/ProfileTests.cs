using System;
using System.IO;
using System.Reflection;
using EldaDor;
using EldaDor.UI;
using Host;
using PlatformServices;
using TelneFen;
using UnityEngine;
using Xunit;

using static Program.Tests.FreshGame;

namespace Program.Tests
{
	// The profile as the game keeps it: saved under the encrypt key, read back at the next start, and the level progress in it.
	public class ProfileTests : IDisposable
	{
		readonly TextWriter m_console = Console.Out;

		public ProfileTests()
		{
			Environment.SetEnvironmentVariable("PROGRAM_DATA", Path.Combine(Path.GetTempPath(), "profile-" + Guid.NewGuid().ToString("N")));
			Console.SetOut(new StringWriter());
			GameNetworkService.Player = null;
			Start();
		}

		public void Dispose()
		{
			Console.SetOut(m_console);
		}

		// Starts the game from its first scene, as after a restart, until the main menu is up.
		static void Start()
		{
			PlayerLoop.Reset();
			typeof(RRWorldInfo).GetField("OnUnitySceneChangeEvent", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
			PlayerPrefs.Reload();
			Scenes.Register();
			PlayerLoop.LoadScene(Scenes.First);
			for (int i = 0; i < 3600 && Application.loadedLevelName != SnowboardConst.MAIN_MENU; i++)
				PlayerLoop.Frame();
			PlayerLoop.Frames(90);
		}

		static SnowboardLevelDefinition Level(string id)
		{
			return SnowboardGameDatabase.Instance.GetLevelDefinition(id);
		}

		[Fact]
		public void ProfileIsReadBackAfterARestartAndResetClearsIt()
		{
			Profile.SetPlayerName("ANNA");
			long exp = Profile.profileEXP;
			Profile.AddEXP(500);
			Profile.SetUnitType(eUnitType.IMPERIAL);
			Profile.SetMusicLevel(AudioLevel.LOW);
			Profile.AddNewLevelPurchase("DB_LEVEL_FS_ROCKIES_2");
			UnityEngine.Object.FindObjectOfType<MainMenuHandler>().SaveLocalProfiles();
			Assert.Contains("ANNA", PlayerPrefs.GetString(PlayerPrefs.GetString(SnowboardConst.encryptKey)));

			Start();
			Assert.Equal("ANNA", Profile.GetPlayerName());
			Assert.Equal(exp + 500, Profile.profileEXP);
			Assert.Equal(eUnitType.IMPERIAL, Profile.GetUnitType());
			Assert.Equal(AudioLevel.LOW, Profile.GetMusicLevel());
			Assert.True(Profile.LevelIsPurchased("DB_LEVEL_FS_ROCKIES_2"));

			Profile.Reset();
			Assert.False(Profile.LevelIsPurchased("DB_LEVEL_FS_ROCKIES_2"));
			Assert.Empty(Profile.unlockedObjectives);
		}

		[Fact]
		public void ALockedLevelOpensWhenBoughtWithEXPOrByTheObjectivesOfTheLevelBefore()
		{
			SnowboardLevelDefinition second = Level("DB_LEVEL_FS_ROCKIES_2");
			Assert.False(second.IsUnlocked(Profile));

			// Bought as the track selection buys it.
			long exp = Profile.profileEXP;
			Profile.RemoveEXP(second.Price);
			Profile.AddNewLevelPurchase(second.ID);
			Assert.True(second.IsUnlocked(Profile));
			Assert.Equal(exp - second.Price, Profile.profileEXP);

			// Or reached by the objectives of the level before it.
			Profile.Reset();
			Assert.False(second.IsUnlocked(Profile));
			Profile.unlockedObjectives.Add("DATABASE_ACHIEVEMENT_FSROCKIES1_01");
			Assert.True(second.IsUnlocked(Profile));
			SnowboardConst.NextLevelUnlock(Profile, eSnowboardGameMode.Freestyle);
			Assert.True(Profile.GetLevelProgress(second.ID).hasCheckedNextLevelConditions);
			Assert.True(SnowboardMenuHelper.Instance.TrackSelectionHandlerHelper.SESSION_HAS_NEW_TRACK);
		}
	}
}
