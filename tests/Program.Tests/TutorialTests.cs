using System;
using System.IO;
using EldaDor;
using EldaDor.UI;
using Host;
using TelneFen;
using UnityEngine;
using Xunit;

using static Program.Tests.FreshGame;
using static Program.Tests.ObjectivesTests;
using static Program.Tests.SessionTests;

namespace Program.Tests
{
	// The tutorial as a player meets it: offered by the track selection on the first visit, its seven tasks one after the
	// other, each with its time limit, a failed one retried or skipped, and at the end the EXP and the way back.
	public class TutorialTests : IDisposable
	{
		readonly TextWriter m_console = Console.Out;
		readonly StringWriter m_log = new StringWriter();

		public TutorialTests()
		{
			FreshGame.Start("tutorial");
			Console.SetOut(m_log);
			Scenes.Register();
		}

		public void Dispose()
		{
			Environment.SetEnvironmentVariable("PROGRAM_DEVICE_MODEL", null);
			Console.SetOut(m_console);
		}

		static SnowboardTutorialController Tutorial
		{
			get { return SnowboardTutorialController.Instance; }
		}

		// Boot, the main menu's FREESTYLE, the track selection (as the character room hands over to it), yes to the tutorial it
		// offers, the how-to-play pages closed; then ridden with the keys
		static void EnterFromTheTrackSelection()
		{
			PlayerLoop.LoadScene(Scenes.First);
			Assert.True(RunUntil(() => Application.loadedLevelName == SnowboardConst.MAIN_MENU));
			Host.Program.Run("frames 90");
			Host.Program.Run("tap BUTTONS/FREESTYLE");
			Assert.True(RunUntil(() => Application.loadedLevelName == SnowboardConst.CHARA_MOD));
			Host.Program.Run("scene " + SnowboardConst.LEVEL_SELECTION);
			Host.Program.Run("frames 60");
			Assert.Equal("popup_tutorial_title", Text("POPUP_LARGE/TITLE_TEXT"));
			Host.Program.Run("tap BUTTONS/BTN_YES");
			Assert.True(RunUntil(() => Application.loadedLevelName == "tutorial"));
			Host.Program.Run("frames 60");
			Host.Program.Run("tap TUTORIAL_1280(Clone)/BTN_CLOSE");
			RideWithTheKeys();
		}

		// The task's tip comes up with its time limit on the HUD; closing it starts the clock
		static void StartTask(SnowboardTutorialController.TutorialState aTask)
		{
			string title = "tutorialv2_task" + (int)aTask + "_tip_title";
			Assert.True(RunUntil(() => Shown("POPUP_LARGE/TITLE_TEXT") && Text("POPUP_LARGE/TITLE_TEXT") == title, 600), title);
			Assert.Equal(aTask, Tutorial.CurrentTutorialState);
			Assert.True(RunUntil(() => Text("UI_INGAME_HUD/TOP/TIMER_TEXT") == "01:30", 60), Text("UI_INGAME_HUD/TOP/TIMER_TEXT"));
			Host.Program.Run("tap POPUP_LARGE/BTN_CLOSE");
		}

		// The task done: its success popup, then on to the next
		static void Succeed()
		{
			Assert.True(RunUntil(() => Shown("POPUP_SPLASH/BTN_CONTINUE"), 600));
			Assert.Equal("tutorialv2_task_success_popup_title", Text("POPUP_SPLASH/TUTORIAL_TITLE_TEXT"));
			Host.Program.Run("tap POPUP_SPLASH/BTN_CONTINUE");
		}

		// The first task: the stick pushed down the slope until the rider has kept up speed for five seconds
		static void RideFast()
		{
			Host.Program.Run("hold UpArrow");
			Assert.True(RunUntil(() => Pawn.PawnMode == eSnowboardPawnMode.OnGround && Pawn.GetComponent<Rigidbody>().velocity.magnitude > 8f, 300));
			RideStraight(10f);
			Assert.True(RunUntil(() => Shown("POPUP_SPLASH/BTN_CONTINUE"), 60 * 20));
			Host.Program.Run("release UpArrow");
		}

		[Fact]
		public void TheSevenTasksRunInOrderWithTheirTimeLimitAndTheEndGivesTheExpAndGoesBack()
		{
			EnterFromTheTrackSelection();
			long exp = Profile.profileEXP;

			StartTask(SnowboardTutorialController.TutorialState.Task1Navigate);
			RideFast();
			Succeed();

			// two full jumps: jump held down until he has crouched, let go, landed
			StartTask(SnowboardTutorialController.TutorialState.Task2Jump);
			PickUpSpeed();
			RideStraight(10f);
			for (int i = 0; i < 2; i++)
			{
				Jump(40);
				Land();
			}
			Succeed();

			// a 360, two grabs one of each hand (the second off a jump on the snow) and a flip, each off the kicker
			StartTask(SnowboardTutorialController.TutorialState.Task3Spins);
			OffTheKicker();
			Hold(120, "RightArrow");
			Succeed();

			StartTask(SnowboardTutorialController.TutorialState.Task4Grabs);
			OffTheKicker();
			Hold(40, "Z");
			Jump(40, 300);
			Hold(40, "C");
			Succeed();

			StartTask(SnowboardTutorialController.TutorialState.Task5Flips);
			OffTheKicker();
			Hold(100, "UpArrow");
			Succeed();

			// a slide of more than two seconds down the rail, riding off from where he waits above it
			StartTask(SnowboardTutorialController.TutorialState.Task6Slides);
			HopOff();
			RideStraight(6f);
			ScoringTests.JumpOnTheRail();
			Succeed();
			Host.Program.Run("release X");

			// the chicane: a frontside 180 with a front flip, no grab, off the kicker; the spin is judged in his own frame, so
			// with up held (the flip) the arrow is added once he is upside down: right, or left riding switch
			StartTask(SnowboardTutorialController.TutorialState.Task7SpecialTrick);
			OffTheKicker();
			string spin = Pawn.ReversedStance ? "LeftArrow" : "RightArrow";
			Host.Program.Run("hold UpArrow");
			PlayerLoop.Frames(70);
			Host.Program.Run("hold " + spin);
			PlayerLoop.Frames(65);
			Host.Program.Run("release " + spin);
			Host.Program.Run("release UpArrow");
			Land();
			Succeed();

			// 100 EXP for each task done the first time
			Assert.True(RunUntil(() => Shown("POPUP_LARGE/TITLE_TEXT") && Text("POPUP_LARGE/TITLE_TEXT") == "tutorialv2_popup_title_congratsshort", 300));
			Assert.Equal(exp + 7 * 100, Profile.profileEXP);
			Assert.True(Profile.HasDoneTutorialTask7);
			Assert.True(Profile.HasDoneTutorialTask2);
			Host.Program.Run("tap POPUP_LARGE/BTN_CLOSE");
			Assert.True(RunUntil(() => Application.loadedLevelName == SnowboardConst.LEVEL_SELECTION, 300));
			Assert.Equal(eSnowboardGameMode.Freestyle, SnowboardConst.GAME_MODE);
		}

		// Down the line through the kicker, jump held over it and let go at its lip
		static void OffTheKicker()
		{
			PickUpSpeed();
			RideStraight();
			ScoringTests.OllieOffTheKicker();
		}

		// Keys held in the air for the frames given, let go, landed
		static void Hold(int aFrames, string aKey)
		{
			Host.Program.Run("hold " + aKey);
			PlayerLoop.Frames(aFrames);
			Host.Program.Run("release " + aKey);
			Land();
		}

		[Fact]
		public void AFailedTaskCanBeRetried()
		{
			EnterFromTheTrackSelection();
			StartTask(SnowboardTutorialController.TutorialState.Task1Navigate);
			Vector3 spawn = GameObject.Find("spawn_speed").transform.position;

			// the rider stays put until the time is up
			Assert.True(RunUntil(() => Shown("POPUP_SPLASH/BTN_RETRY"), 60 * 100));
			Assert.Equal("tutorialv2_task_failed_popup_title", Text("POPUP_SPLASH/TUTORIAL_TITLE_TEXT"));
			Assert.False(Profile.HasDoneTutorialTask1);
			Host.Program.Run("tap POPUP_SPLASH/BTN_RETRY");

			// the same task again from its spawn point, its clock full
			StartTask(SnowboardTutorialController.TutorialState.Task1Navigate);
			Assert.True((Pawn.transform.position - spawn).magnitude < 2f);
			RideFast();
			Assert.True(Profile.HasDoneTutorialTask1);
			Assert.Equal("tutorialv2_task_success_popup_title", Text("POPUP_SPLASH/TUTORIAL_TITLE_TEXT"));
		}
	}
}
