using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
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
	// The multiplayer lobby (MultiPlayerUIHandler on its prefab MM_1280) against the SmartFox server stand-in started here on a
	// free loopback port, as MultiplayerTests does; a second RRSmartfoxInterface stands for the other device.
	public class LobbyTests : IDisposable
	{
		readonly TextWriter m_console = Console.Out;
		readonly StringWriter m_log = new StringWriter();
		readonly SmartFoxServer.Server m_server = new SmartFoxServer.Server(0, null);
		readonly List<RRSmartfoxInterface> m_others = new List<RRSmartfoxInterface>();
		readonly List<string> m_readyToLoad = new List<string>();

		public LobbyTests()
		{
			PlayerLoop.Reset();
			Environment.SetEnvironmentVariable("PROGRAM_DATA", Path.Combine(Path.GetTempPath(), "lobby-" + Guid.NewGuid().ToString("N")));
			PlayerPrefs.Reload();
			Screen.SetResolution(1280, 720, true);
			GameNetworkService.Player = "Rider";
			DeviceService.Online = true;
			m_server.Start();
			SmartFox.ServerAddress = "127.0.0.1:" + m_server.Port;
			Console.SetOut(m_log);
			Scenes.Register();
			RRMultiplayerInterface.mmReadyToLoadEvent += OnReadyToLoad;
		}

		public void Dispose()
		{
			RRMultiplayerInterface.mmReadyToLoadEvent -= OnReadyToLoad;
			foreach (RRSmartfoxInterface other in m_others)
			{
				other.Disconnect();
				other.ShutDown();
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

		// Runs frames (the lobby's own interface is updated by RRWorldInfo), the other device's updates in each, until the
		// condition holds or ten seconds of real time have passed.
		bool RunUntil(Func<bool> condition)
		{
			Stopwatch clock = Stopwatch.StartNew();
			while (!condition() && clock.Elapsed.TotalSeconds < 10)
			{
				PlayerLoop.Frame();
				foreach (RRSmartfoxInterface other in m_others)
				{
					other.NetUpdate();
				}
				Thread.Sleep(1);
			}
			return condition();
		}

		// From the first scene to the main menu, then into the lobby as the full product's Multiplayer path ends there.
		internal static void OpenLobby()
		{
			PlayerLoop.LoadScene(Scenes.First);
			Assert.True(FreshGame.RunUntil(() => Application.loadedLevelName == SnowboardConst.MAIN_MENU));
			PlayerLoop.LoadScene(SnowboardConst.MULTI_PLAYER);
			PlayerLoop.Frames(30);
			Assert.NotNull(GameObject.Find("MM_1280(Clone)"));
			CloseTip();
		}

		internal static void CloseTip()
		{
			GameObject close = GameObject.Find("POPUP_LARGE/BTN_CLOSE");
			if (close != null && close.activeInHierarchy)
			{
				Tap("POPUP_LARGE/BTN_CLOSE");
				PlayerLoop.Frames(5);
			}
		}

		internal static void Tap(string path)
		{
			GameObject go = GameObject.Find(path);
			Assert.True(go != null, "no " + path);
			Assert.True(go.GetComponent<AutoSpriteControlBase>().Tap(), path + " did not take the tap");
			PlayerLoop.Frames(2);
		}

		static string Text(string path)
		{
			return GameObject.Find("MM_1280(Clone)/" + path).GetComponent<SpriteText>().Text;
		}

		internal static string PopupBody()
		{
			GameObject large = GameObject.Find("POPUP_LARGE/BODY_TEXT");
			GameObject small = GameObject.Find("POPUP_SMALL/BODY_TEXT");
			return (large != null && large.activeInHierarchy ? large.GetComponent<SpriteText>().Text : "")
				+ (small != null && small.activeInHierarchy ? small.GetComponent<SpriteText>().Text : "");
		}

		RRSmartfoxInterface OtherDevice()
		{
			RRSmartfoxInterface other = new RRSmartfoxInterface("203.0.113.10", 9933, "Snowboarding_2");
			m_others.Add(other);
			return other;
		}

		[Fact]
		public void HostPrivateBigAirAndAFriendJoinsByName()
		{
			OpenLobby();
			Tap("UIConnectionPanel/TOGGLE_HOST");
			CloseTip();
			Tap("HOSTMODE/BTN_GAMEMODE_ARROW_RIGHT");
			Assert.Equal("main_menu_btn_bigair", Text("UIGameSettingsPanel/HOSTMODE/GAMEMODE_TEXT"));
			Assert.Equal("mm_location_ba_rockies_1", Text("UIGameSettingsPanel/HOSTMODE/LOCATION_NAME_TEXT"));
			Tap("AVAILABILITY/BTN_AVAIL_RIGHT");
			Assert.Equal("mm_host_private", Text("UIGameSettingsPanel/HOSTMODE/AVAILABILITY/AVAIL_TEXT"));
			Tap("BUTTONS/BTN_CONTINUE");
			Assert.True(RunUntil(() => FreshGame.Logged(m_log).Contains("Mode: Server room: Guest#")));
			Assert.Contains("popup_connecting_wait_text", PopupBody());

			// A friend joins the private game by the host's name (any case).
			string hostName = RRWorldInfo.Instance.GetMainPlayer().GetName().ToLower();
			OtherDevice().MatchmakeJoinGame("x", (int)eSnowboardGameMode.Any, true, hostName);
			Assert.True(RunUntil(() => m_readyToLoad.Count == 2));
			Assert.Contains("Server:BigAir1", m_readyToLoad);
			Assert.Contains("Client:BigAir1", m_readyToLoad);
			// The lobby hands over to the level.
			Assert.True(RunUntil(() => Application.loadedLevelName == "BigAir1"));
		}

		[Fact]
		public void PublicJoinWaitsInTheLobbyWithThePlayerCountRefreshing()
		{
			OpenLobby();
			Assert.Equal("mm_public", Text("UIGameSettingsPanel/JOINMODE/ONLINE_JOIN/UIModeType"));
			Assert.Equal("mm_allavailable_text", Text("UIGameSettingsPanel/JOINMODE/ONLINE_JOIN/UIGameModeType"));
			Tap("BUTTONS/BTN_CONTINUE");
			// No game is open: the join fails and the player waits in the lobby, alone.
			Assert.True(RunUntil(() => FreshGame.Logged(m_log).Contains("Join Room Failure")));
			Assert.True(RunUntil(() => Text("UIGameSettingsPanel/JOINMODE/UIUserCount") == "1 PLAYER ONLINE"));
			RRSmartfoxInterface other = OtherDevice();
			other.isWaitingMode = true;
			other.Connect();
			Assert.True(RunUntil(() => Text("UIGameSettingsPanel/JOINMODE/UIUserCount") == "2 PLAYERS ONLINE"), FreshGame.Logged(m_log));
			Assert.Empty(m_readyToLoad);
		}

		[Fact]
		public void WithNoServerTheWaitEndsInTheRetryPopup()
		{
			TcpListener closed = new TcpListener(IPAddress.Loopback, 0);
			closed.Start();
			int port = ((IPEndPoint)closed.LocalEndpoint).Port;
			closed.Stop();
			SmartFox.ServerAddress = "127.0.0.1:" + port;
			OpenLobby();
			Tap("BUTTONS/BTN_CONTINUE");
			PlayerLoop.Wait(10f);
			Assert.True(PopupBody().Contains("popup_connecting_wait_text"), PopupBody() + "\n" + FreshGame.Logged(m_log));
			Assert.Contains("On Connection callback got: False", FreshGame.Logged(m_log));
			PlayerLoop.Wait(11f);
			Assert.Contains("popup_unable_to_connect_text", PopupBody());
			Assert.Contains("Multiplayer_WaitTimeout", FreshGame.Logged(m_log));
			Assert.Empty(m_readyToLoad);
		}

		[Fact]
		public void ContinueOnALockedCourseShowsTheLockInsteadOfHosting()
		{
			OpenLobby();
			Tap("UIConnectionPanel/TOGGLE_HOST");
			CloseTip();
			Tap("HOSTMODE/BTN_RIGHT_ARROW");
			Assert.Equal("mm_location_fs_rockies_2", Text("UIGameSettingsPanel/HOSTMODE/LOCATION_NAME_TEXT"));
			Tap("BUTTONS/BTN_CONTINUE");
			PlayerLoop.Frames(30);
			Assert.Contains(Language.Get(EN_LANG.LOCKED_INFO), PopupBody());
			Assert.DoesNotContain("Instantiating SmartFox!", FreshGame.Logged(m_log));
		}

		// A public join of any mode starts out with a level of one of the four playable modes (the host's loadLevel names the
		// one played): never none, never the tutorial.
		[Fact]
		public void PublicJoinOfAnyModePicksAPlayableLevel()
		{
			SmartFox.ServerAddress = null;
			OpenLobby();
			lock (Console.Out)
				m_log.GetStringBuilder().Clear();
			HashSet<string> picked = new HashSet<string>();
			for (int seed = 0; seed < 12; seed++)
			{
				UnityEngine.Random.seed = seed;
				Tap("BUTTONS/BTN_CONTINUE");
				PlayerLoop.Frames(20);
				picked.Add(LoadingScreenHandler.LevelToLoad);
				PopUpController.GetInstance().HidePopup();
			}
			Assert.DoesNotContain("Exception", FreshGame.Logged(m_log));
			Assert.Subset(new HashSet<string> { "Level1", "Level2", "BigAir1", "Halfpipe1", "Boardercross01" }, picked);
			Assert.True(picked.Count > 2);
		}
	}
}
