using System;
using System.Collections;
using System.IO;
using System.Reflection;
using EldaDor;
using Host;
using TelneFen;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
	// The framework's behaviours in the player loop: their timers, and a player state's replicated field going out through the world info.
	public class FrameworkWorldTests
	{
		public FrameworkWorldTests()
		{
			PlayerLoop.Reset();
		}

		[Fact]
		public void SpawnPointTimerFiresThroughThePlayerLoop()
		{
			RRSpawnPoint spawnPoint = new GameObject("start").AddComponent<RRSpawnPoint>();
			int fired = 0;
			spawnPoint.SetTimer(0.5f, () => fired++, false);

			PlayerLoop.Wait(0.45f);
			Assert.Equal(0, fired);
			PlayerLoop.Wait(0.1f);
			Assert.Equal(1, fired);
			PlayerLoop.Wait(1f);
			Assert.Equal(1, fired);
		}

		[Fact]
		public void PlayerStateFieldGoesOutThroughTheWorldInfoAndTheReplayProxyAppliesIt()
		{
			// a freestyle run as the track selection starts it: its player state is the local owner
			FreshGame.Start("world");
			Scenes.Register();
			if (RRWorldInfo.Instance.GetMainPlayer() == null)
				new SnowboardPlayerInfo(RRPlayerInfo.DEFAULT_PLAYERNAME, false, false, false, new SnowboardPlayerProfile("PROFILE_WORLD"));
			SnowboardConst.GAME_MODE = eSnowboardGameMode.Freestyle;
			SnowboardConst.GAME_TYPE = eGameType.Singleplayer;
			SnowboardLevelDefinition level = ((SnowboardPlayerProfile)RRWorldInfo.Instance.GetMainPlayer().SavedProfile).GetCurrentLevelDefinition();
			RRWorldInfo.Instance.SetPendingGame(new SoltaTroStartInfo(level.GameModePrefab, SnowboardConst.SESSION_RESULT, Application.loadedLevelName));
			PlayerLoop.LoadScene(level.SceneName);
			PlayerLoop.Frames(60);
			SnowboardPlayerState owner = (SnowboardPlayerState)RRWorldInfo.Instance.ActiveGame.GameState.PlayerStates[0];
			Assert.Equal(RRReplicatedBehaviour.eNetworkAuthority.Owner, owner.NetAuthority);
			owner.HighestPosition = 2;
			PlayerLoop.Wait(0.5f);

			// the replay of the run: its player state is a simulated proxy, and the recorded hashes are handed back to it
			ArrayList handedBack = new ArrayList();
			Action<RRNetworkHash> listener = hash => { if (hash.Data.ContainsKey("HighestPosition")) handedBack.Add(hash.Data["HighestPosition"]); };
			RRNetworkHashDispatcherInterface.EventHashtableReceived += listener;
			try
			{
				RRWorldInfo.Instance.StartReplay();
				PlayerLoop.Frames(60);
				SnowboardPlayerState proxy = (SnowboardPlayerState)RRWorldInfo.Instance.ActiveGame.GameState.PlayerStates[0];
				Assert.NotSame(owner, proxy);
				Assert.Equal(RRReplicatedBehaviour.eNetworkAuthority.SimulatedProxy, proxy.NetAuthority);
				for (int i = 0; i < 600 && proxy.HighestPosition != 2; i++)
					PlayerLoop.Frame();
				Assert.Equal(2, proxy.HighestPosition);
				Assert.Equal(2, handedBack[handedBack.Count - 1]);
			}
			finally
			{
				RRNetworkHashDispatcherInterface.EventHashtableReceived -= listener;
			}
		}
	}
}
