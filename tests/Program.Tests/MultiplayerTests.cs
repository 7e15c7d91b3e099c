using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using EldaDor;
using EldaDor.UI;
using Host;
using PlatformServices;
using Sfs2X;
using TelneFen;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
	// Two RRSmartfoxInterface clients, as MultiPlayerUIHandler makes them (the code's fixed address), against the SmartFox
	// server stand-in (stubs/SmartFoxServer) started here on a free loopback port; SmartFox.ServerAddress points the fixed
	// address at it. Both run in this one player loop: the second one stands for the other device. A match (the Match
	// tests) needs a second game: the other device is then the host program in a process of its own, kept in step.
	public class MultiplayerTests : IDisposable
	{
		readonly TextWriter m_console = Console.Out;
		readonly StringWriter m_log = new StringWriter();
		readonly SmartFoxServer.Server m_server = new SmartFoxServer.Server(0, null);
		readonly List<RRSmartfoxInterface> m_clients = new List<RRSmartfoxInterface>();
		readonly List<string> m_readyToLoad = new List<string>();
		readonly List<RRNetworkHash> m_hashes = new List<RRNetworkHash>();
		int m_connectedEvents;
		string m_disconnectReason;

		public MultiplayerTests()
		{
			FreshGame.Start("multiplayer");
			Screen.SetResolution(1280, 720, true);
			GameNetworkService.Player = "Rider";
			DeviceService.Online = true;
			m_server.Start();
			SmartFox.ServerAddress = "127.0.0.1:" + m_server.Port;
			Console.SetOut(m_log);
			Scenes.Register();
			RRMultiplayerInterface.mmReadyToLoadEvent += OnReadyToLoad;
			RRMultiplayerInterface.EventNetworkConnected += OnConnected;
			RRMultiplayerInterface.mmDisconnectedEvent += OnDisconnected;
			RRNetworkHashDispatcherInterface.EventHashtableReceived += OnHash;
			// statics as at launch: the heartbeat's last time (a game of an earlier test must not hold it back) and the
			// player type the network reads players back as (a level of an earlier test sets the game's own)
			RRSmartfoxInterface.lastHeartbeatTime = 0f;
			typeof(RRWorldInfo).GetField("defaultPlayerInfoType", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, typeof(RRPlayerInfo));
		}

		public void Dispose()
		{
			if (m_other != null)
			{
				m_other.Dispose();
			}
			Environment.SetEnvironmentVariable("PROGRAM_DEVICE_MODEL", null);
			RRMultiplayerInterface.mmReadyToLoadEvent -= OnReadyToLoad;
			RRMultiplayerInterface.EventNetworkConnected -= OnConnected;
			RRMultiplayerInterface.mmDisconnectedEvent -= OnDisconnected;
			RRNetworkHashDispatcherInterface.EventHashtableReceived -= OnHash;
			foreach (RRSmartfoxInterface client in m_clients)
			{
				client.Disconnect();
				client.ShutDown();
			}
			if (RRWorldInfo.Instance != null && RRWorldInfo.Instance.HasNetworkInterface)
			{
				RRWorldInfo.Instance.MultiplayerInterface.Disconnect();
				RRWorldInfo.Instance.ClearNetworkInterface();
			}
			Console.SetOut(m_console);
			m_server.Dispose();
			SmartFox.ServerAddress = Environment.GetEnvironmentVariable("PROGRAM_SMARTFOX");
			GameNetworkService.Player = null;
		}

		void OnReadyToLoad(string level, eNetworkMode mode)
		{
			m_readyToLoad.Add(mode + ":" + level);
		}

		void OnConnected()
		{
			m_connectedEvents++;
		}

		void OnDisconnected(string reason)
		{
			m_disconnectReason = reason;
		}

		void OnHash(RRNetworkHash hash)
		{
			m_hashes.Add(hash);
		}

		// Runs frames, each client's network update in each, until the condition holds or ten seconds of real time have passed.
		bool RunUntil(Func<bool> condition)
		{
			Stopwatch clock = Stopwatch.StartNew();
			while (!condition() && clock.Elapsed.TotalSeconds < 10)
			{
				PlayerLoop.Frame();
				foreach (RRSmartfoxInterface client in m_clients)
				{
					client.NetUpdate();
				}
				Thread.Sleep(1);
			}
			return condition();
		}

		// A client as MultiPlayerUIHandler.StartDelayedConnect makes it; the first one is the game's network interface.
		RRSmartfoxInterface NewClient()
		{
			RRSmartfoxInterface client = new RRSmartfoxInterface("203.0.113.10", 9933, "Snowboarding_2");
			m_clients.Add(client);
			if (!RRWorldInfo.Instance.HasNetworkInterface)
			{
				RRWorldInfo.Instance.SetNetworkInterface(client);
			}
			return client;
		}

		static void BootToMenu()
		{
			PlayerLoop.LoadScene(Scenes.First);
			Stopwatch clock = Stopwatch.StartNew();
			while (Application.loadedLevelName != SnowboardConst.MAIN_MENU && clock.Elapsed.TotalSeconds < 10)
			{
				PlayerLoop.Frame();
			}
			Assert.Equal(SnowboardConst.MAIN_MENU, Application.loadedLevelName);
		}

		// The level and start info the lobby's host side sets up (MultiPlayerUIHandler.StartDelayedConnect).
		static string HostLevel()
		{
			SnowboardLevelDefinition level = SnowboardGameDatabase.Instance.GetOrderedLevelDefinition(0, eSnowboardGameMode.Freestyle, false);
			SoltaTroStartInfo start = new SoltaTroStartInfo();
			start.GameModePrefab = level.GameModePrefab;
			start.GameOverScene = "session_results";
			start.GameQuitScene = Application.loadedLevelName;
			start.IsMultiplayer = true;
			RRWorldInfo.Instance.SetPendingGame(start);
			return level.SceneName + (RRQualitySettings.UseLowResScene ? "_LOWRES" : "");
		}

		// Host and joiner in one public freestyle game, both told to load the level.
		void HostAndJoin(RRSmartfoxInterface host, RRSmartfoxInterface guest, string level)
		{
			host.HostGame(level, (int)eSnowboardGameMode.Freestyle, false);
			Assert.True(RunUntil(() => FreshGame.Logged(m_log).Contains("Mode: Server room: Guest#")));
			guest.MatchmakeJoinGame("some_other_level", (int)eSnowboardGameMode.Freestyle, false, string.Empty);
			Assert.True(RunUntil(() => m_readyToLoad.Count == 2));
		}

		[Fact]
		public void LobbyPlayerCountRefreshesAsPlayersJoin()
		{
			BootToMenu();
			RRSmartfoxInterface first = NewClient();
			first.isWaitingMode = true;
			first.Connect();
			Assert.True(RunUntil(() => FreshGame.Logged(m_log).Contains("Joined to The Lobby as Client room: The Lobby")));
			Assert.Equal(1, first.UserCount());

			RRSmartfoxInterface second = NewClient();
			second.isWaitingMode = true;
			second.Connect();
			Assert.True(RunUntil(() => first.UserCount() == 2 && second.UserCount() == 2));

			// One leaves (the lobby's back button): the other's count drops.
			second.Disconnect();
			Assert.True(RunUntil(() => first.UserCount() == 1));
		}

		[Fact]
		public void HostAndJoinerLoadTheHostsLevel()
		{
			BootToMenu();
			string level = HostLevel();
			RRSmartfoxInterface host = NewClient();
			RRSmartfoxInterface guest = NewClient();
			HostAndJoin(host, guest, level);

			Assert.Contains("Server:" + level, m_readyToLoad);
			Assert.Contains("Client:" + level, m_readyToLoad);
			Assert.Equal(eNetworkMode.Server, host.Mode);
			Assert.Equal(eNetworkMode.Client, guest.Mode);
			// The joiner got the host's start info with the level.
			Assert.True(RRWorldInfo.Instance.GetPendingGame().IsMultiplayer);
			Assert.Equal(0, m_server.UserCount(SmartFoxServer.Server.LobbyName));
		}

		[Fact]
		public void TransformHashFromOneReachesTheOther()
		{
			BootToMenu();
			RRSmartfoxInterface host = NewClient();
			RRSmartfoxInterface guest = NewClient();
			HostAndJoin(host, guest, HostLevel());

			Hashtable data = new Hashtable();
			data["pos"] = new Vector3(1f, 2f, 3f);
			guest.DispatchHash(new RRNetworkHash(Time.time, "PawnTransform", data, 0f, 0), false);
			Assert.True(RunUntil(() => m_hashes.Count > 0));
			Assert.Single(m_hashes);
			Assert.Equal("PawnTransform", m_hashes[0].Label);
			Assert.Equal(new Vector3(1f, 2f, 3f), (Vector3)m_hashes[0].Data["pos"]);
		}

		[Fact]
		public void PublicJoinWithNoOpenGameFails()
		{
			BootToMenu();
			RRSmartfoxInterface host = NewClient();
			host.HostGame(HostLevel(), (int)eSnowboardGameMode.BigAir, false);
			Assert.True(RunUntil(() => FreshGame.Logged(m_log).Contains("Mode: Server room: Guest#")));

			RRSmartfoxInterface guest = NewClient();
			guest.MatchmakeJoinGame("x", (int)eSnowboardGameMode.Freestyle, false, string.Empty);
			Assert.True(RunUntil(() => FreshGame.Logged(m_log).Contains("Join Room Failure: No open game of mode " + (int)eSnowboardGameMode.Freestyle)));
			Assert.Empty(m_readyToLoad);
		}

		[Fact]
		public void WithNoServerTheConnectionFails()
		{
			TcpListener closed = new TcpListener(IPAddress.Loopback, 0);
			closed.Start();
			int port = ((IPEndPoint)closed.LocalEndpoint).Port;
			closed.Stop();
			SmartFox.ServerAddress = "127.0.0.1:" + port;
			BootToMenu();

			RRSmartfoxInterface client = NewClient();
			client.MatchmakeJoinGame("x", (int)eSnowboardGameMode.Freestyle, false, string.Empty);
			Assert.True(RunUntil(() => FreshGame.Logged(m_log).Contains("On Connection callback got: False")));
			// The connection callback reports the failure: no connected event, nothing logs in; the lobby's own 20 s wait then offers a retry.
			Assert.Equal(0, m_connectedEvents);
			Assert.DoesNotContain("Logged in as", FreshGame.Logged(m_log));
			Assert.Equal(0, client.UserCount());
			Assert.Empty(m_readyToLoad);
		}

		const int Batch = 30;
		OtherDevice m_other;
		bool m_hostHere;

		static SnowboardGame Game
		{
			get { return RRWorldInfo.Instance.ActiveGame as SnowboardGame; }
		}

		// The controller of this device's rider, or of the other one's
		static RRController Rider(bool aRemote)
		{
			foreach (RRController controller in Game.Controllers)
			{
				if (controller.PlayerInfo.IsRemote == aRemote)
				{
					return controller;
				}
			}
			return null;
		}

		// Both games run the same frames, a batch at a time, until the condition holds; false if it did not within the frames
		bool RunBoth(Func<bool> condition, int frames)
		{
			return RunBoth(condition, () => { PlayerLoop.Frames(Batch); m_other.Run("frames " + Batch); }, frames);
		}

		bool RunBoth(Func<bool> condition, Action batch, int frames)
		{
			for (int done = 0; done < frames && !condition(); done += Batch)
			{
				batch();
			}
			return condition();
		}

		bool OtherPrinted(string text)
		{
			return m_other.Printed.Exists(line => line.Contains(text));
		}

		// A boardercross match from the lobby: one device hosts it, the other joins a public game of any mode; both load the
		// course, skip the intro and count down to the start. The host rides from the left start (x -10), the joiner from
		// the right one (x 10).
		void StartMatch(bool aHostHere)
		{
			Environment.SetEnvironmentVariable("PROGRAM_DEVICE_MODEL", "SHIELD Android TV");
			m_other = new OtherDevice(m_server.Port, "Bert");
			m_other.Send("frames 600", "scene multiplayer", "frames 30", "tap POPUP_LARGE/BTN_CLOSE", "frames 5");
			LobbyTests.OpenLobby();
			m_other.Wait();
			if (aHostHere)
			{
				LobbyTests.Tap("UIConnectionPanel/TOGGLE_HOST");
				LobbyTests.CloseTip();
				for (int i = 0; i < 3; i++)
				{
					LobbyTests.Tap("HOSTMODE/BTN_GAMEMODE_ARROW_RIGHT");
				}
				LobbyTests.Tap("BUTTONS/BTN_CONTINUE");
				Assert.True(RunUntil(() => FreshGame.Logged(m_log).Contains("Mode: Server room: Guest#")));
				m_other.Run("tap BUTTONS/BTN_CONTINUE");
			}
			else
			{
				m_other.Run("tap UIConnectionPanel/TOGGLE_HOST", "frames 5", "tap POPUP_LARGE/BTN_CLOSE", "frames 5", "tap HOSTMODE/BTN_GAMEMODE_ARROW_RIGHT",
					"tap HOSTMODE/BTN_GAMEMODE_ARROW_RIGHT", "tap HOSTMODE/BTN_GAMEMODE_ARROW_RIGHT", "tap BUTTONS/BTN_CONTINUE");
				// its room is made over the network in real time: each batch gives the exchange a moment
				Assert.True(RunBoth(() => OtherPrinted("Mode: Server room: Guest#"), () => { PlayerLoop.Frames(Batch); m_other.Run("frames " + Batch); Thread.Sleep(50); }, 600));
				LobbyTests.Tap("BUTTONS/BTN_CONTINUE");
			}
			Assert.True(RunBoth(() => Application.loadedLevelName == "Boardercross01" && Game != null && Game.GameState != null && Game.GameState.PlayerStates.Count == 2
				&& OtherPrinted("Game: Game has started"), 1200));
			Host.Program.Run("key Return");
			m_other.Run("key Return");
			Assert.True(RunBoth(() => Game.GameState.GameStartUnlock, 900));
			m_hostHere = aHostHere;
		}

		// Both riders hop off the start, a touch of the right arrow turning each back from where the hop lands him (at an
		// angle to the left), and ride down, the other one after the frames given
		void RideOff(int aOtherLater = 0)
		{
			Host.Program.Run("hold UpArrow");
			PlayerLoop.Frames(60);
			Host.Program.Run("release UpArrow");
			Host.Program.Run("hold RightArrow");
			PlayerLoop.Frames(10);
			Host.Program.Run("release RightArrow");
			PlayerLoop.Frames(aOtherLater);
			m_other.Run("frames " + aOtherLater, "hold UpArrow", "frames 60", "release UpArrow", "hold RightArrow", "frames 10", "release RightArrow");
		}

		// The arrow a player touches to keep his rider on his line down the slope: towards it once he is more than a metre
		// off and not already heading back; none while on it
		static string Steer(RRPawn aPawn, float aLine)
		{
			float x = aPawn.transform.position.x;
			float vx = aPawn.GetComponent<Rigidbody>().velocity.x;
			if (x < aLine - 1f && vx < 0.5f)
			{
				return "RightArrow";
			}
			if (x > aLine + 1f && vx > -0.5f)
			{
				return "LeftArrow";
			}
			return null;
		}

		// A batch of riding for both, each player touching the arrow that keeps his rider on his start line (the other
		// device's player steers by where his rider is seen here)
		void RideBatch()
		{
			string key = Steer(Rider(false).Pawn, m_hostHere ? -10f : 10f);
			if (key != null)
			{
				Host.Program.Run("hold " + key);
				PlayerLoop.Frames(3);
				Host.Program.Run("release " + key);
			}
			PlayerLoop.Frames(key != null ? Batch - 3 : Batch);
			string otherKey = Steer(Rider(true).Pawn, m_hostHere ? 10f : -10f);
			if (otherKey != null)
			{
				m_other.Run("hold " + otherKey, "frames 3", "release " + otherKey, "frames " + (Batch - 3));
			}
			else
			{
				m_other.Run("frames " + Batch);
			}
		}

		// The host sees the joiner's rider and the joiner the host's: the other's pawn, dressed as his player info says, is
		// driven by the replication controller and goes down the slope where his hashes say (across it within the 3 m the
		// controller snaps it back from, and the drift until the next position comes, of the position replicated last)
		[Theory]
		[InlineData(true)]
		[InlineData(false)]
		public void MatchEachRiderSeesTheOthersPawnWhereItsHashesSay(bool aHostHere)
		{
			StartMatch(aHostHere);
			RRController other = Rider(true);
			Assert.IsType<SnowboardReplicationController>(other);
			float start = other.Pawn.transform.position.z;
			RideOff();
			for (int i = 0; i < 20; i++)
			{
				RideBatch();
				Assert.InRange(other.Pawn.transform.position.x - other.Pawn.ReplicatedPosition.x, -4f, 4f);
			}
			Assert.True(other.Pawn.transform.position.z > start + 100f, "the other rider went " + (other.Pawn.transform.position.z - start) + " m");
			Assert.NotNull(other.Pawn.transform.Find("CharacterMeshContainer/brad_rig(Clone)"));
			Assert.DoesNotContain("at EldaDor.SnowboardAnimationComponent", FreshGame.Logged(m_log));
		}

		// Both ride to the finish, this one first: the host's game ends with every player finished and the joiner's with
		// it; after the replays each results screen shows its own place, the host's win and the joiner's loss, beside the
		// other's name
		[Fact]
		public void MatchRaceEndsForBothAndTheResultsShowBothPlaces()
		{
			StartMatch(true);
			RideOff(120);
			Assert.True(RunBoth(() => Game.GameState.GameOver, () => RideBatch(), 4800));
			Assert.Equal(RRPlayerState.eFinishState.LEVEL_COMPLETE, Rider(false).PlayerState.PlayerFinishState);
			Assert.Equal(RRPlayerState.eFinishState.LEVEL_COMPLETE, Rider(true).PlayerState.PlayerFinishState);
			SnowboardScoringHUD places = ((SnowboardHUD)Rider(false).HUD).ScoringHUD;
			Assert.Equal(SnowboardScoringHUD.ePlayerPlaceState.FIRST, places.PlayerOnePlace);
			Assert.Equal(SnowboardScoringHUD.ePlayerPlaceState.SECOND, places.PlayerTwoPlace);
			Assert.True(RunBoth(() => Game.IsReplay && OtherPrinted("StartReplayTrue"), 600));

			Host.Program.Run("key Return");
			m_other.Run("key Return");
			Assert.True(RunBoth(() => Application.loadedLevelName == SnowboardConst.SESSION_RESULT && OtherPrinted("OnLevelWasLoaded:session_results"), 900));
			PlayerLoop.Frames(60);
			Assert.Equal("result_you_win_text", GameObject.Find("MM_RESULT/RESULT_TEXT_BC").GetComponent<SpriteText>().Text);
			Assert.Equal("BERT:", GameObject.Find("MM_TEXT_GROUP/TEXT_OPPONENT_NAME_LABEL").GetComponent<SpriteText>().Text);
			List<string> otherScreen = m_other.Run("frames 60", "show");
			Assert.Contains("  text SESSION_RESULT_1280(Clone)/MM_RESULT/RESULT_TEXT_BC: result_you_lost_text", otherScreen);
			Assert.Contains("  text SESSION_RESULT_1280(Clone)/STAT/MM_TEXT_GROUP/TEXT_OPPONENT_NAME_LABEL: " + RRWorldInfo.Instance.GetMainPlayer().GetName() + ":", otherScreen);
		}

		// The other device drops out mid-race: with nothing from it for the game's timeout this game disconnects, the
		// server closes the connection and the HUD says the peer is gone, then quits to the results of a match left
		[Fact]
		public void MatchDroppedOpponentEndsItInTheResults()
		{
			StartMatch(true);
			RideOff();
			RunBoth(() => false, 120);
			m_other.Drop();
			Assert.True(FreshGame.RunUntil(() => m_disconnectReason != null, 1200));
			Assert.True(Time.time - RRSmartfoxInterface.timeSinceLastNetworkUpdate >= 10f);
			Assert.Contains("Multiplayer_OpponentDisconnected", FreshGame.Logged(m_log));
			Assert.Equal("manual", m_disconnectReason);
			PlayerLoop.Frame();
			Assert.Equal("\nmm_peer_disconnected_eng", LobbyTests.PopupBody());
			Assert.True(FreshGame.RunUntil(() => Application.loadedLevelName == SnowboardConst.SESSION_RESULT, 600));
			Assert.True(((SnowboardPlayerResults)RRWorldInfo.Instance.previousGameResults.PlayerStateList.Find(r => !r.isRemote)).hasDisconnectedFromMultiplayerGame);
		}

		// The other device of a match: the game's host program (host/) in a process of its own against the same server
		// stand-in, ridden with the keys as on a TV. It runs only the frames it is told, so the two games keep step; the
		// tap of a name no control has marks where each batch of commands ends in what it prints.
		sealed class OtherDevice : IDisposable
		{
			readonly Process m_process;
			readonly BlockingCollection<string> m_lines = new BlockingCollection<string>();
			readonly Queue<string> m_last = new Queue<string>();
			int m_batch;

			// Everything it has printed
			public readonly List<string> Printed = new List<string>();

			public OtherDevice(int port, string player)
			{
				string dotnet = Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet";
				ProcessStartInfo start = new ProcessStartInfo(dotnet, "\"" + Path.Combine(AppContext.BaseDirectory, "Host.dll") + "\"");
				start.RedirectStandardInput = true;
				start.RedirectStandardOutput = true;
				start.UseShellExecute = false;
				start.Environment["PROGRAM_SMARTFOX"] = "127.0.0.1:" + port;
				start.Environment["PROGRAM_DATA"] = Path.Combine(Path.GetTempPath(), "other-device-" + Guid.NewGuid().ToString("N"));
				start.Environment["PROGRAM_DEVICE_MODEL"] = "SHIELD Android TV";
				start.Environment["PROGRAM_GAME_NETWORK_PLAYER"] = player;
				m_process = Process.Start(start);
				m_process.OutputDataReceived += (sender, e) => { if (e.Data != null) m_lines.Add(e.Data); };
				m_process.BeginOutputReadLine();
			}

			// Runs the commands and waits until the other device has run them; the lines it printed meanwhile
			public List<string> Run(params string[] commands)
			{
				Send(commands);
				return Wait();
			}

			// Gives it the commands to run while this device goes on
			public void Send(params string[] commands)
			{
				foreach (string command in commands)
				{
					m_process.StandardInput.WriteLine(command);
				}
				m_process.StandardInput.WriteLine("tap batch" + (++m_batch));
				m_process.StandardInput.Flush();
			}

			// Waits until it has run the commands sent last; the lines it printed meanwhile
			public List<string> Wait()
			{
				string marker = "host: no control batch" + m_batch;
				List<string> lines = new List<string>();
				string line = null;
				while (m_lines.TryTake(out line, 30000) && line != marker)
				{
					lines.Add(line);
					Printed.Add(line);
					m_last.Enqueue(line);
					if (m_last.Count > 40)
					{
						m_last.Dequeue();
					}
				}
				Assert.True(line == marker, "the other device stopped after:\n" + string.Join("\n", m_last));
				return lines;
			}

			// The device drops out of the match: its process ends
			public void Drop()
			{
				m_process.Kill();
				m_process.WaitForExit();
			}

			public void Dispose()
			{
				if (!m_process.HasExited)
				{
					m_process.Kill();
					m_process.WaitForExit();
				}
				m_process.Dispose();
			}
		}
	}
}
