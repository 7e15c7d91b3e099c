using System;
using System.IO;
using System.Linq;
using EldaDor;
using EldaDor.UI;
using Host;
using TelneFen;
using UnityEngine;
using Xunit;

using static Program.Tests.FreshGame;
using static Program.Tests.SessionTests;

namespace Program.Tests
{
	// Tricks on the freestyle level as a player does them with the keys (TV device): off the kicker, on the rail, falling
	// and getting up, and what the scoring and the HUD make of them.
	public class ScoringTests : IDisposable
	{
		readonly TextWriter m_console = Console.Out;
		readonly StringWriter m_log = new StringWriter();

		SnowboardScoringTrick m_landed;
		string m_special = "";
		long m_pointsLost;

		public ScoringTests()
		{
			FreshGame.Start("scoring");
			Environment.SetEnvironmentVariable("PROGRAM_DEVICE_MODEL", "SHIELD Android TV");
			Console.SetOut(m_log);
			Scenes.Register();
		}

		public void Dispose()
		{
			Environment.SetEnvironmentVariable("PROGRAM_DEVICE_MODEL", null);
			Console.SetOut(m_console);
		}

		static SnowboardScoringDefinition Definition
		{
			get { return SnowboardGameDatabase.Instance.ScoringDefinition; }
		}

		static SnowboardScoringComponent Scoring
		{
			get { return Pawn.GetComponent<SnowboardScoringComponent>(); }
		}

		static float Speed
		{
			get { return Pawn.GetComponent<Rigidbody>().velocity.magnitude; }
		}

		static string Message
		{
			get { return HudText("UI_INGAME_HUD/CENTER/BACKSPLASH_PIVOT/LARGE_MESSAGE"); }
		}

		// A freestyle run (or the mode given), ridden off from the start, with the scoring's events noted
		void RideOffAndWatch(eSnowboardGameMode aMode = eSnowboardGameMode.Freestyle)
		{
			StartRun(aMode);
			RideOff();
			Scoring.OnTrickLanded += aTrick => m_landed = aTrick;
			Scoring.OnSpecialTrick += (aTrick, aSpecial) => m_special += aSpecial.Type + " ";
			Scoring.OnPointsLost += aPoints => m_pointsLost += aPoints;
		}

		// Crouched on the kicker and popped at its lip: the highest air of the level
		internal static void OllieOffTheKicker()
		{
			float kicker = GameObject.Find("Kicker").transform.position.z;
			Assert.True(RunUntil(() => Pawn.transform.position.z > kicker - 2f, 300));
			Host.Program.Run("hold Space");
			Assert.True(RunUntil(() => Pawn.transform.position.z > kicker + 2f, 60));
			Host.Program.Run("release Space");
			Assert.True(RunUntil(() => Pawn.PawnMode == eSnowboardPawnMode.InAir, 10));
		}

		// Up onto the rail ahead with grind held (X stays held): his speed as he got on
		internal static float JumpOnTheRail()
		{
			Vector3[] rail = SnowboardLevelInfo.Instance.GrindTracks[0].TrackPoints;
			Assert.True(RunUntil(() => Pawn.transform.position.z > rail[1].z - 2.5f, 300));
			Host.Program.Run("hold Space");
			Host.Program.Run("hold X");
			PlayerLoop.Frames(15);
			float entry = Speed;
			Host.Program.Run("release Space");
			Assert.True(RunUntil(() => Pawn.PawnMode == eSnowboardPawnMode.Grinding, 30));
			return entry;
		}

		static bool Land()
		{
			return RunUntil(() => Pawn.PawnMode != eSnowboardPawnMode.InAir, 300) && Pawn.PawnMode == eSnowboardPawnMode.OnGround;
		}

		// The points of a trick as the definition prices them, times the rider's switch and multiplier
		static long Priced(SnowboardScoringTrick aTrick, float aPoints)
		{
			return (long)(aPoints * (aTrick.IsSwitched ? 1.15f : 1f) * aTrick.PointsMultiplier);
		}

		static long GrabPrice(SnowboardScoringGrab aGrab, float aPenalty)
		{
			return (long)((Definition.GrabPoints1 + Mathf.RoundToInt(aGrab.TimeSum * Definition.GrabPointsPerSecond1)) * (1f - aPenalty));
		}

		// Over five messages waiting behind the one on show: the queue drops its least important, and the objective
		// waiting among them is the next shown
		[Fact]
		public void AFullMessageQueueDropsItsLeastImportantMessage()
		{
			StartRun(eSnowboardGameMode.Freestyle);
			SkipIntroAndCountDown();
			SnowboardScoringMessageManager messages = ((SnowboardHUD)Controller.HUD).ScoringHUD.MessageManager;
			messages.QueueMessage(new SnowboardScoringMessage("gate", SnowboardScoringMessage.eMessageType.timegate_passed));
			messages.QueueMessage(new SnowboardScoringMessage("objective", SnowboardScoringMessage.eMessageType.objective));
			for (int i = 0; i < 6; i++)
				messages.QueueMessage(new SnowboardScoringMessage("pickup", SnowboardScoringMessage.eMessageType.pickup));
			Assert.True(RunUntil(() => Message == "objective", 600));
		}

		[Fact]
		public void BailedRiderGetsBackUpAndRidesOn()
		{
			RideOffAndWatch();
			Assert.True(RunUntil(() => Pawn.PawnMode == eSnowboardPawnMode.InAir, 600));
			Host.Program.Run("hold LeftArrow");
			Host.Program.Run("hold UpArrow");
			Assert.True(RunUntil(() => Pawn.PawnMode == eSnowboardPawnMode.Bailed, 180));
			Host.Program.Run("release LeftArrow");
			Host.Program.Run("release UpArrow");

			// he lies still, stands up (the animator's bail clips) and is riding again
			Assert.True(RunUntil(() => Pawn.RecoveringFromBail, 300));
			Assert.True(RunUntil(() => Pawn.PawnMode == eSnowboardPawnMode.OnGround, 180));
			Assert.True(RunUntil(() => Speed > 5f, 300));
		}

		[Fact]
		public void RiderStuckOffTheSideIsPutBackAtTheRespawnPointAndRidesAgain()
		{
			RideOffAndWatch();
			Host.Program.Run("hold RightArrow");
			PlayerLoop.Frames(20);
			Host.Program.Run("release RightArrow");
			Assert.True(RunUntil(() => Pawn.transform.position.x > 19.5f, 900));
			Vector3 stuck = Pawn.transform.position;
			Vector3 nearest = Array.ConvertAll(RRSpawnPoint.GetAllSpawnpoints(), aPoint => aPoint.transform.position)
				.OrderBy(aPoint => Vector3.Distance(aPoint, stuck)).First();

			// held at the edge, changing mode too fast: once the HUD has faded out the pawn is at the nearest spawn point
			Assert.True(RunUntil(() => Vector3.Distance(Pawn.transform.position, nearest) < 0.5f, 300));
			// and rides on from there
			Assert.True(RunUntil(() => Pawn.PawnMode == eSnowboardPawnMode.OnGround && Speed > 5f, 180));
		}

		[Fact]
		public void GrabIsHeldThroughItsAnimationAndScoredWithItsName()
		{
			RideOffAndWatch();
			Assert.True(RunUntil(() => Pawn.PawnMode == eSnowboardPawnMode.InAir, 600));
			Host.Program.Run("hold C");
			// engaged once the grab's start clip has played
			Assert.True(RunUntil(() => Pawn.CurrentGrabTrick.Type == SnowboardGrabTrick.eGrabType.Mute, 30));
			PlayerLoop.Frames(20);
			Host.Program.Run("release C");
			Assert.True(RunUntil(() => !Pawn.GrabInProgress, 30));
			Assert.Equal(eSnowboardPawnMode.InAir, Pawn.PawnMode);
			Assert.True(Land());

			SnowboardScoringGrab grab = m_landed.Grabs[0];
			Assert.Equal(SnowboardGrabTrick.eGrabType.Mute, grab.Type);
			Assert.InRange(grab.TimeSum, 0.5f, 0.8f);
			Assert.Equal(Priced(m_landed, GrabPrice(grab, 0f)), m_landed.GetPoints());
			Assert.Equal(Language.Get("tricks_grab_mutegrab"), HudText("UI_INGAME_HUD/TOP/TRICKS/TRICK_CURRENT_TEXT"));
		}

		[Fact]
		public void RiderJumpsOnTheRailAndGrindsItToTheEndForASlide()
		{
			RideOffAndWatch();
			// in line with the rail, 6 m to the right, then up onto it with grind held
			RideStraight(6f);
			float entry = JumpOnTheRail();
			Assert.Equal(SnowboardGrindTrick.eGrindType.FiftyFifty, Pawn.CurrentGrindTrick.GrindType);
			Assert.Equal(Language.Get("tricks_slide_5050"), HudText("UI_INGAME_HUD/TOP/TRICKS/TRICK_CURRENT_TEXT"));
			// down the rail, off its lower end and back on the snow, about as fast as he got on (what 50 m downhill gives)
			Assert.True(RunUntil(() => Pawn.PawnMode != eSnowboardPawnMode.Grinding, 240));
			Assert.True(Pawn.transform.position.z > SnowboardLevelInfo.Instance.GrindTracks[0].TrackPoints[0].z - 1f);
			Assert.InRange(Speed, entry, entry + 5f);
			Host.Program.Run("release X");
			Assert.True(Land());

			float distance = m_landed.GrindDistance;
			Assert.InRange(distance, 45f, 52f);
			float balance = ((SnowboardPlayerProfile)Controller.PlayerInfo.SavedProfile).GetCombinedBalance();
			float slide = (Definition.SlidePoints + Definition.SlidePointsPerMeter * Definition.SlidePointsOmegaMeters
				+ Definition.SlidePointsPerMeterAfterOmegaMeters * (distance - Definition.SlidePointsOmegaMeters))
				* Mathf.Lerp(Definition.SlidePointsMultiplierAtZeroBalance, Definition.SlidePointsMultiplierAtOneHundredBalance, balance);
			Assert.Equal(Priced(m_landed, (long)slide), m_landed.GetPoints());
		}

		// Off the kicker, the trick stick up picks the crail for the rear hand and flips the rider forward; landed
		internal static void FrontflipWithACrail()
		{
			OllieOffTheKicker();
			Host.Program.Run("hold UpArrow");
			PlayerLoop.Frames(10);
			Host.Program.Run("hold Z");
			PlayerLoop.Frames(80);
			Host.Program.Run("release Z");
			Host.Program.Run("release UpArrow");
			Assert.True(Land());
		}

		[Fact]
		public void FrontflipWithACrailOffTheKickerIsATamedog()
		{
			RideOffAndWatch();
			FrontflipWithACrail();

			Assert.Equal(1, m_landed.FlipCount);
			Assert.Equal(SnowboardScoringTrick.eFlipDirection.forward, m_landed.FlipDirection);
			Assert.Equal("tamedog ", m_special);
			long grab = GrabPrice(m_landed.Grabs[0], 0f);
			Assert.Equal(Priced(m_landed, grab + Definition.FlipPoints1 + Definition.SpecialTrickPointsTamedog), m_landed.GetPoints());
			Assert.True(RunUntil(() => Message == Language.Get("tricks_special_tamedog"), 120));
		}

		// Across the halfpipe into its right wall: up the wall, into the air off it above its lip (the rider's height over the
		// slope), a grab, and back down the wall into the pipe; the trick is a halfpipe trick, priced as any grab
		[Fact]
		public void HalfpipeAirOffTheWallAboveItsLipLandsBackInThePipeAsAHalfpipeTrick()
		{
			RideOffAndWatch(eSnowboardGameMode.Halfpipe);
			Quaternion slope = Quaternion.Inverse(GameObject.Find("Slope").transform.rotation);
			Transform wall = GameObject.Find("HalfpipeWallRight100").transform;
			Vector3 lip = slope * (wall.position + (wall.right + wall.up) * 0.5f);
			// down the pipe past the kicker, then turned toward the wall
			PlayerLoop.Frames(315);
			Host.Program.Run("hold RightArrow");
			PlayerLoop.Frames(30);
			Host.Program.Run("release RightArrow");
			Assert.True(RunUntil(() => Pawn.PawnMode == eSnowboardPawnMode.InAir, 120));
			Assert.True(Pawn.InAirFromHalfpipe);
			Host.Program.Run("hold C");
			Assert.True(RunUntil(() => (slope * Pawn.transform.position).y > lip.y + 1f, 60));
			Host.Program.Run("release C");
			Assert.True(Land());
			Assert.True(RunUntil(() => (slope * Pawn.transform.position).y < 1f, 120));
			Assert.InRange((slope * Pawn.transform.position).x, -lip.x, lip.x);

			Assert.Equal(SnowboardScoringTrick.eScoringTrickStartType.halfpipe, m_landed.StartType);
			Assert.Equal(SnowboardGrabTrick.eGrabType.Mute, m_landed.Grabs[0].Type);
			Assert.Equal(Priced(m_landed, GrabPrice(m_landed.Grabs[0], 0f)), m_landed.GetPoints());
			Assert.True(RunUntil(() => Controller.PlayerState.Score == m_landed.GetPoints(), 10));
		}

		// Rules of the scoring, each ridden as the player would

		[Fact]
		public void SameGrabOnTheNextJumpScoresAQuarterLess()
		{
			RideOffAndWatch();
			SnowboardScoringTrick[] tricks = new SnowboardScoringTrick[2];
			for (int i = 0; i < 2; i++)
			{
				Host.Program.Run("hold Space");
				PlayerLoop.Frames(15);
				Host.Program.Run("release Space");
				Assert.True(RunUntil(() => Pawn.PawnMode == eSnowboardPawnMode.InAir, 10));
				Host.Program.Run("hold C");
				Assert.True(RunUntil(() => Pawn.CurrentGrabTrick.Type == SnowboardGrabTrick.eGrabType.Mute, 20));
				Host.Program.Run("release C");
				Assert.True(Land());
				tricks[i] = m_landed;
				Assert.True(RunUntil(() => !Pawn.JumpDisabled && Pawn.PawnMode == eSnowboardPawnMode.OnGround, 120));
			}

			Assert.NotSame(tricks[0], tricks[1]);
			Assert.Equal(GrabPrice(tricks[0].Grabs[0], 0f), tricks[0].Grabs[0].GetPoints(0));
			Assert.Equal(GrabPrice(tricks[1].Grabs[0], 0.25f), tricks[1].Grabs[0].GetPoints(0));
		}

		[Fact]
		public void BankedTricksRaiseTheComboMultiplierAndItFallsBackAfterFiveSeconds()
		{
			RideOffAndWatch();
			SnowboardScoringMultiplier multiplier = Scoring.ScoringMultiplier;
			Assert.Equal(1, multiplier.UIMultiplier);
			OllieOffTheKicker();
			Host.Program.Run("hold Z");
			PlayerLoop.Frames(60);
			Host.Program.Run("release Z");
			Assert.True(Land());

			// banked a tenth of a second after landing: the points go to the score and the combo
			Assert.True(RunUntil(() => Controller.PlayerState.Score > 0, 10));
			long banked = m_landed.GetPoints();
			Assert.Equal(banked, Controller.PlayerState.Score);
			Assert.True(banked >= Definition.ComboMultiplier1);
			int raised = multiplier.UIMultiplier;
			Assert.True(raised >= 2);
			// no trick for five seconds: one step down
			PlayerLoop.Wait(4.8f);
			Assert.Equal(raised, multiplier.UIMultiplier);
			Assert.True(RunUntil(() => multiplier.UIMultiplier == raised - 1, 30));
			Assert.Equal(banked.ToString(), HudText("UI_INGAME_HUD/TOP/SCORE/SCORE_TEXT"));
		}

		[Fact]
		public void LandingWithTheGrabStillHeldBailsAndLosesTheUnbankedPoints()
		{
			RideOffAndWatch();
			Assert.True(RunUntil(() => Pawn.PawnMode == eSnowboardPawnMode.InAir, 600));
			Host.Program.Run("hold C");
			Assert.True(RunUntil(() => Pawn.PawnMode != eSnowboardPawnMode.InAir, 300));
			Host.Program.Run("release C");

			Assert.True(RunUntil(() => Pawn.PawnMode == eSnowboardPawnMode.Bailed, 2));
			// landed for a moment, then bailed before the landed trick was banked
			Assert.True(m_pointsLost > 0);
			Assert.Equal(m_landed.GetPoints(), m_pointsLost);
			Assert.Equal(0, Controller.PlayerState.Score);
			Assert.Equal(0, Scoring.ScoringMultiplier.PointsSum);
			Assert.True(RunUntil(() => Message == Language.Get("ingame_msg_PointsLost"), 120));
		}
	}
}
