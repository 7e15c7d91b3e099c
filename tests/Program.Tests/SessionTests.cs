using System;
using System.IO;
using System.Reflection;
using EldaDor;
using EldaDor.UI;
using Host;
using TelneFen;
using UnityEngine;
using Xunit;

using static Program.Tests.FreshGame;

namespace Program.Tests
{
	// A riding session as the track selection starts it: the pending game of the level's mode, its level scene, the rider,
	// the intro, the countdown, the run, the replay and the results.
	public class SessionTests : IDisposable
	{
		readonly TextWriter m_console = Console.Out;
		readonly StringWriter m_log = new StringWriter();

		public SessionTests()
		{
			FreshGame.Start("session");
			// Ridden on a TV with the keyboard as its pad: on a phone the HUD's touch stick drives the rider instead
			Environment.SetEnvironmentVariable("PROGRAM_DEVICE_MODEL", "SHIELD Android TV");
			Console.SetOut(m_log);
			Scenes.Register();
		}

		public void Dispose()
		{
			Environment.SetEnvironmentVariable("PROGRAM_DEVICE_MODEL", null);
			Console.SetOut(m_console);
		}

		internal static SnowboardGame Game
		{
			get { return RRWorldInfo.Instance.ActiveGame as SnowboardGame; }
		}

		internal static SnowboardPlayerController Controller
		{
			get { return (SnowboardPlayerController)Game.GetControllerForPlayer(Game.GameState.PlayerStates[0]); }
		}

		internal static SnowboardPawn Pawn
		{
			get { return (SnowboardPawn)Controller.Pawn; }
		}

		// What TrackSelectionHandler does on "play": the mode, the pending game of the current level, then its scene.
		internal static SnowboardLevelDefinition StartRun(eSnowboardGameMode aMode)
		{
			if (RRWorldInfo.Instance.GetMainPlayer() == null)
				new SnowboardPlayerInfo(RRPlayerInfo.DEFAULT_PLAYERNAME, false, false, false, new SnowboardPlayerProfile("PROFILE_SESSION"));
			SnowboardConst.GAME_MODE = aMode;
			SnowboardConst.GAME_TYPE = eGameType.Singleplayer;
			SnowboardLevelDefinition level = ((SnowboardPlayerProfile)RRWorldInfo.Instance.GetMainPlayer().SavedProfile).GetCurrentLevelDefinition();
			SoltaTroStartInfo startInfo = new SoltaTroStartInfo();
			startInfo.GameModePrefab = level.GameModePrefab;
			startInfo.GameOverScene = SnowboardConst.SESSION_RESULT;
			startInfo.GameQuitScene = Application.loadedLevelName;
			RRWorldInfo.Instance.SetPendingGame(startInfo);
			PlayerLoop.LoadScene(level.SceneName);
			PlayerLoop.Frames(60);
			return level;
		}

		// The player skips the intro with a key and the countdown runs out
		internal static void SkipIntroAndCountDown()
		{
			Host.Program.Run("key Return");
			Assert.True(RunUntil(() => Game.GameState.GameStartUnlock, 600));
		}

		// From the start: up hops the waiting rider forward onto the slope and he rides off
		internal static void RideOff()
		{
			SkipIntroAndCountDown();
			HopOff();
		}

		internal static void HopOff()
		{
			Assert.True(RunUntil(() => Pawn.PawnMode == eSnowboardPawnMode.Idle, 120));
			Host.Program.Run("hold UpArrow");
			PlayerLoop.Frames(60);
			Host.Program.Run("release UpArrow");
			Assert.True(RunUntil(() => Pawn.PawnMode == eSnowboardPawnMode.OnGround && Pawn.GetComponent<Rigidbody>().velocity.magnitude > 8f, 120));
			RideStraight();
		}

		// Once he is on the snow and may jump (within the frames given), jump held down that many frames and let go: he is off
		internal static void Jump(int aHeld, int aFrames = 120)
		{
			Assert.True(RunUntil(() => !Pawn.JumpDisabled && Pawn.PawnMode == eSnowboardPawnMode.OnGround, aFrames));
			Host.Program.Run("hold Space");
			PlayerLoop.Frames(aHeld);
			Host.Program.Run("release Space");
			Assert.True(RunUntil(() => Pawn.PawnMode == eSnowboardPawnMode.InAir, 10));
		}

		// The hop lands him across his way, so he rides off at an angle to the fall line (a player steers him back): he is
		// carried onto the line down the slope at that x (by default through the start), turned down it, and looks down it
		internal static void RideStraight(float aX = 0f)
		{
			Rigidbody body = Pawn.GetComponent<Rigidbody>();
			Vector3 down = Quaternion.Euler(15f, 0f, 0f) * Vector3.forward;
			Quaternion turn = Quaternion.FromToRotation(body.velocity, down);
			Pawn.transform.rotation = turn * Pawn.transform.rotation;
			Pawn.transform.position = new Vector3(aX, Pawn.transform.position.y, Pawn.transform.position.z);
			body.velocity = turn * body.velocity;
			body.angularVelocity = Vector3.zero;
			typeof(SnowboardPawn).GetField("draggedVelocityVector", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(Pawn, down);
		}

		static float Heading(Vector3 aVector)
		{
			return Mathf.Rad2Deg * (float)Math.Atan2(aVector.x, aVector.z);
		}

		internal static string HudText(string aPath)
		{
			return GameObject.Find(aPath).GetComponent<SpriteText>().Text;
		}

		[Fact]
		public void FreestyleRunGoesFromThePendingGameThroughTheReplayToTheResults()
		{
			SnowboardLevelDefinition level = StartRun(eSnowboardGameMode.Freestyle);

			Assert.Equal("Level1", level.SceneName);
			Assert.Equal("SnowboardFreestyleGame", Game.name);
			Assert.IsType<SnowboardFreestyleGame>(Game);
			Assert.NotNull(Pawn);
			// dressed as the profile says: the profile's rider's mesh is in the pawn
			Assert.NotNull(Pawn.transform.Find("CharacterMeshContainer/brad_rig(Clone)"));
			Assert.True(Controller.HUD.isHUDCinematic);
			Assert.True(Controller.PlayerState.isCinematic);

			Host.Program.Run("key Return");
			Assert.True(Controller.PlayerState.isReadyToPlay);
			// the intro fades out while the countdown runs
			Assert.True(RunUntil(() => !Controller.HUD.isHUDCinematic, 300));
			Assert.False(Game.GameState.GameStartUnlock);
			Assert.True(RunUntil(() => Game.GameState.GameStartUnlock, 600));
			Assert.Equal(180.0, Game.GameState.TimeRemaining, 0);

			Assert.True(RunUntil(() => Game.GameState.GameOver, 60 * 181));
			Assert.True(RunUntil(() => Game != null && Game.IsReplay, 600));
			Assert.Equal("Level1", Application.loadedLevelName);

			PlayerLoop.Frames(60);
			Host.Program.Run("key Return");
			Assert.True(RunUntil(() => Application.loadedLevelName == SnowboardConst.SESSION_RESULT, 600));
		}

		[Fact]
		public void RiderHopsLandsAndPicksUpSpeedDownTheSlope()
		{
			StartRun(eSnowboardGameMode.Freestyle);
			SkipIntroAndCountDown();
			Assert.True(RunUntil(() => Pawn.PawnMode == eSnowboardPawnMode.Idle, 120));

			Host.Program.Run("hold Space");
			PlayerLoop.Frames(20);
			Host.Program.Run("release Space");
			Assert.True(RunUntil(() => Pawn.PawnMode == eSnowboardPawnMode.InAir, 30));
			Assert.True(RunUntil(() => Pawn.PawnMode == eSnowboardPawnMode.OnGround, 60));
			float start = Pawn.GetComponent<Rigidbody>().velocity.magnitude;
			PlayerLoop.Frames(120);
			Assert.True(Pawn.GetComponent<Rigidbody>().velocity.magnitude > start + 2f);
		}

		[Fact]
		public void JumpHeldDownCrouchesTheRiderAndGoesHigherThanATap()
		{
			StartRun(eSnowboardGameMode.Freestyle);
			RideOff();
			float[] heights = new float[2];
			for (int i = 0; i < 2; i++)
			{
				Jump(i == 0 ? 2 : 40);
				Assert.True(RunUntil(() => (heights[i] = Mathf.Max(heights[i], Pawn.GroundDistance - Pawn.PhysicsComponent.LegLength)) > 0f && Pawn.PawnMode != eSnowboardPawnMode.InAir, 300));
			}
			Assert.True(heights[1] > 1.5f * heights[0], heights[0] + " m tapped, " + heights[1] + " m held");
		}

		[Theory]
		[InlineData(eSnowboardGameMode.BigAir, typeof(SnowboardBigAirGame), "BigAir1")]
		[InlineData(eSnowboardGameMode.Halfpipe, typeof(SnowboardHalfpipeGame), "Halfpipe1")]
		public void ModeStartsFromItsPrefabAndScoresTheRun(eSnowboardGameMode aMode, Type aGameType, string aScene)
		{
			StartRun(aMode);

			Assert.Equal(aScene, Application.loadedLevelName);
			Assert.IsType(aGameType, Game);
			Assert.Equal(aMode, Game.gameMode);
			Assert.NotNull(Pawn);
			SkipIntroAndCountDown();
			Assert.Equal(120.0, Game.GameState.TimeRemaining, 0);

			// a grab off the level's kicker is banked into the run's score and shown
			HopOff();
			Assert.True(RunUntil(() => Pawn.PawnMode == eSnowboardPawnMode.InAir, 600));
			Host.Program.Run("hold Z");
			PlayerLoop.Frames(40);
			Host.Program.Run("release Z");
			Assert.True(RunUntil(() => Controller.PlayerState.Score > 0, 180));
			Assert.Equal(eSnowboardPawnMode.OnGround, Pawn.PawnMode);
			string score = Controller.PlayerState.Score.ToString();
			Assert.True(RunUntil(() => HudText("UI_INGAME_HUD/TOP/SCORE/SCORE_TEXT") == score, 300));
		}

		[Fact]
		public void RiderSteersCarvesAndBrakesToAStop()
		{
			StartRun(eSnowboardGameMode.Freestyle);
			RideOff();
			Rigidbody body = Pawn.GetComponent<Rigidbody>();
			float heading = Heading(body.velocity);
			float yaw = Pawn.transform.eulerAngles.y;

			Host.Program.Run("hold LeftArrow");
			PlayerLoop.Frames(40);
			Host.Program.Run("release LeftArrow");
			// the board turns left and the rider carves after it
			Assert.True(Mathf.Abs(Mathf.DeltaAngle(yaw, Pawn.transform.eulerAngles.y)) > 20f);
			Assert.True(RunUntil(() => Heading(body.velocity) < heading - 20f, 30));

			Host.Program.Run("hold DownArrow");
			Assert.True(RunUntil(() => Pawn.PawnMode == eSnowboardPawnMode.Idle, 300));
			Assert.True(body.velocity.magnitude < 1f);
		}

		[Fact]
		public void OnAPhoneTheTouchStickHeldForwardLeftAndRightRidesAndSteers()
		{
			Environment.SetEnvironmentVariable("PROGRAM_DEVICE_MODEL", null);
			StartRun(eSnowboardGameMode.Freestyle);
			Host.Program.Run("touch 640 360");
			Assert.True(RunUntil(() => Game.GameState.GameStartUnlock, 600));
			Rigidbody body = Pawn.GetComponent<Rigidbody>();

			// held forward the rider rides off; held forward and right he turns right, then forward and left, left
			Host.Program.Run("finger 190 234");
			Assert.True(RunUntil(() => body.velocity.magnitude > 8f, 180));
			PlayerLoop.Frames(60);
			float heading = Heading(body.velocity);
			Host.Program.Run("finger 230 230");
			Assert.True(RunUntil(() => Heading(body.velocity) > heading + 20f, 120));
			heading = Heading(body.velocity);
			Host.Program.Run("finger 165 230");
			Assert.True(RunUntil(() => Heading(body.velocity) < heading - 20f, 240));
			Host.Program.Run("lift");
		}

		[Fact]
		public void SpinInTheAirLandsAndScoresWithItsNameOnTheHud()
		{
			StartRun(eSnowboardGameMode.Freestyle);
			RideOff();
			SnowboardScoringComponent scoring = Pawn.GetComponent<SnowboardScoringComponent>();
			SnowboardScoringTrick landed = null;
			scoring.OnTrickLanded += aTrick => landed = aTrick;

			Host.Program.Run("hold Space");
			PlayerLoop.Frames(10);
			Host.Program.Run("hold LeftArrow");
			Host.Program.Run("release Space");
			Assert.True(RunUntil(() => Pawn.PawnMode == eSnowboardPawnMode.InAir, 10));
			PlayerLoop.Frames(30);
			Host.Program.Run("release LeftArrow");
			Assert.True(RunUntil(() => Pawn.PawnMode == eSnowboardPawnMode.OnGround, 120));

			// a 180 as the scoring definition prices it, times the rider's switch and multiplier
			Assert.NotNull(landed);
			Assert.Equal(1, landed.HalfSpinCount);
			long expected = (long)(SnowboardGameDatabase.Instance.ScoringDefinition.SpinPoints1 * (landed.IsSwitched ? 1.15f : 1f) * landed.PointsMultiplier);
			Assert.Equal(expected, landed.GetPoints());
			Assert.StartsWith("180", HudText("UI_INGAME_HUD/TOP/TRICKS/TRICK_CURRENT_TEXT"));
			Assert.True(RunUntil(() => HudText("UI_INGAME_HUD/TOP/SCORE/SCORE_TEXT") == expected.ToString(), 300));
		}

		[Fact]
		public void BadLandingBailsAndTheTrickIsLost()
		{
			StartRun(eSnowboardGameMode.Freestyle);
			RideOff();
			SnowboardScoringComponent scoring = Pawn.GetComponent<SnowboardScoringComponent>();
			bool bailed = false;
			scoring.OnTrickBailed += aTrick => bailed = true;
			// off the kicker, spinning and flipping into the landing
			Assert.True(RunUntil(() => Pawn.PawnMode == eSnowboardPawnMode.InAir, 600));
			Host.Program.Run("hold LeftArrow");
			Host.Program.Run("hold UpArrow");
			Assert.True(RunUntil(() => Pawn.PawnMode == eSnowboardPawnMode.Bailed, 180));
			Host.Program.Run("release LeftArrow");
			Host.Program.Run("release UpArrow");

			Assert.True(bailed);
			Assert.Equal(0, scoring.ScoringMultiplier.PointsSum);
		}
	}
}
