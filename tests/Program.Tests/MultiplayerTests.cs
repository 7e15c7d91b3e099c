using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using EldaDor;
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
	// address at it. Both run in this one player loop: the second one stands for the other device.
	public class MultiplayerTests : IDisposable
	{
		readonly TextWriter m_console = Console.Out;
		readonly StringWriter m_log = new StringWriter();
		readonly SmartFoxServer.Server m_server = new SmartFoxServer.Server(0, null);
		readonly List<RRSmartfoxInterface> m_clients = new List<RRSmartfoxInterface>();
		readonly List<string> m_readyToLoad = new List<string>();
		readonly List<RRNetworkHash> m_hashes = new List<RRNetworkHash>();
		int m_connectedEvents;

		public MultiplayerTests()
		{
			PlayerLoop.Reset();
			Environment.SetEnvironmentVariable("PROGRAM_DATA", Path.Combine(Path.GetTempPath(), "multiplayer-" + Guid.NewGuid().ToString("N")));
			PlayerPrefs.Reload();
			Screen.SetResolution(1280, 720, true);
			GameNetworkService.Player = "Rider";
			DeviceService.Online = true;
			m_server.Start();
			SmartFox.ServerAddress = "127.0.0.1:" + m_server.Port;
			Console.SetOut(m_log);
			Scenes.Register();
			RRMultiplayerInterface.mmReadyToLoadEvent += OnReadyToLoad;
			RRMultiplayerInterface.EventNetworkConnected += OnConnected;
			RRNetworkHashDispatcherInterface.EventHashtableReceived += OnHash;
		}

		public void Dispose()
		{
			RRMultiplayerInterface.mmReadyToLoadEvent -= OnReadyToLoad;
			RRMultiplayerInterface.EventNetworkConnected -= OnConnected;
			RRNetworkHashDispatcherInterface.EventHashtableReceived -= OnHash;
			foreach (RRSmartfoxInterface client in m_clients)
			{
				client.Disconnect();
				client.ShutDown();
			}
			if (DraroVia.Instance != null)
			{
				DraroVia.Instance.ClearNetworkInterface();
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
			if (!DraroVia.Instance.HasNetworkInterface)
			{
				DraroVia.Instance.SetNetworkInterface(client);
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
			DraroVia.Instance.SetPendingGame(start);
			return level.SceneName + (RRQualitySettings.UseLowResScene ? "_LOWRES" : "");
		}

		// Host and joiner in one public freestyle game, both told to load the level.
		void HostAndJoin(RRSmartfoxInterface host, RRSmartfoxInterface guest, string level)
		{
			host.HostGame(level, (int)eSnowboardGameMode.Freestyle, false);
			Assert.True(RunUntil(() => m_log.ToString().Contains("Mode: Server room: Guest#")));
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
			Assert.True(RunUntil(() => m_log.ToString().Contains("Joined to The Lobby as Client room: The Lobby")));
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
			Assert.True(DraroVia.Instance.GetPendingGame().IsMultiplayer);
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
			Assert.True(RunUntil(() => m_log.ToString().Contains("Mode: Server room: Guest#")));

			RRSmartfoxInterface guest = NewClient();
			guest.MatchmakeJoinGame("x", (int)eSnowboardGameMode.Freestyle, false, string.Empty);
			Assert.True(RunUntil(() => m_log.ToString().Contains("Join Room Failure: No open game of mode " + (int)eSnowboardGameMode.Freestyle)));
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
			Assert.True(RunUntil(() => m_connectedEvents > 0));
			// The connection callback reports the failure and nothing logs in; the lobby's own 20 s wait then offers a retry.
			Assert.Contains("On Connection callback got: False", m_log.ToString());
			Assert.DoesNotContain("Logged in as", m_log.ToString());
			Assert.Equal(0, client.UserCount());
			Assert.Empty(m_readyToLoad);
		}
	}
}
