using System.Collections;
using System.Collections.Generic;
using TelneFen;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
	// The framework's replay: what the replay dispatcher records during a run comes back through the hash dispatcher interface.
	public class FrameworkTests
	{
		List<string> m_received = new List<string>();

		public FrameworkTests()
		{
			PlayerLoop.Reset();
		}

		void Received(RRNetworkHash aHash)
		{
			m_received.Add(aHash.Label + "@" + aHash.Frame);
		}

		static RRNetworkHash Hash(string aLabel, int aFrame)
		{
			Hashtable data = new Hashtable();
			data.Add("value", aFrame);
			return new RRNetworkHash(aFrame * 0.02f, aLabel, data, 0.02f, aFrame);
		}

		// Steps the dispatcher as the world info does each fixed frame, noting the step at which the playback stopped
		static int StepUntilStopped(RRReplayDispatcher aDispatcher, int aMaxSteps, ref int aStops)
		{
			for (int step = 1; step <= aMaxSteps; step++)
			{
				aDispatcher.FixedUpdate();
				if (aStops > 0)
				{
					return step;
				}
			}
			return -1;
		}

		[Fact]
		public void ReplayHandsRecordedHashesBackInFrameOrderThenStops()
		{
			RRReplayDispatcher dispatcher = new RRReplayDispatcher();
			dispatcher.ClearReplayRecorder();
			dispatcher.DispatchHash(Hash("NetUpdate_Rider", 12), false);
			dispatcher.DispatchHash(Hash("NetUpdate_Rider", 10), true);
			dispatcher.DispatchHash(Hash("NetUpdate_State", 12), true);
			dispatcher.NetworkHashRecorder.ReplayEndFrame = 14;

			int stops = 0;
			RRNetworkHashDispatcherInterface.EventHashtableReceived += Received;
			try
			{
				dispatcher.CreateReplayPlayer(() => stops++);

				dispatcher.FixedUpdate();
				Assert.Equal(new[] { "NetUpdate_Rider@10" }, m_received);
				dispatcher.FixedUpdate();
				Assert.Single(m_received);
				dispatcher.FixedUpdate();
				Assert.Equal(new[] { "NetUpdate_Rider@10", "NetUpdate_Rider@12", "NetUpdate_State@12" }, m_received);
				Assert.Equal(0, stops);

				// frames 13 and 14 are still played, the playback stops after the end frame
				int stoppedAt = StepUntilStopped(dispatcher, 10, ref stops);
				Assert.Equal(3, stoppedAt);
				Assert.Equal(1, stops);
				Assert.Equal(3, m_received.Count);
			}
			finally
			{
				RRNetworkHashDispatcherInterface.EventHashtableReceived -= Received;
			}
		}

		[Fact]
		public void FilteredRecordingReplaysFromTheStartFrameOnly()
		{
			// as the snowboard game does at its countdown: only pawn hashes, and the replay starts there
			RRReplayDispatcher dispatcher = new RRReplayDispatcher();
			dispatcher.ClearReplayRecorder();
			dispatcher.DispatchHash(Hash("NetUpdate_1 SnowboardPawn_EldaDor.SnowboardPawn", 3), false);
			dispatcher.NetworkHashRecorder.HashLabelFilter = "Pawn";
			dispatcher.NetworkHashRecorder.ReplayStartFrame = 5;
			dispatcher.DispatchHash(Hash("NetUpdate_1 SnowboardPlayerState_EldaDor.SnowboardPlayerState", 6), true);
			dispatcher.DispatchHash(Hash("NetUpdate_1 SnowboardPawn_EldaDor.SnowboardPawn", 7), false);
			dispatcher.NetworkHashRecorder.ReplayEndFrame = 7;

			int stops = 0;
			RRNetworkHashDispatcherInterface.EventHashtableReceived += Received;
			try
			{
				dispatcher.CreateReplayPlayer(() => stops++);
				StepUntilStopped(dispatcher, 10, ref stops);
				Assert.Equal(new[] { "NetUpdate_1 SnowboardPawn_EldaDor.SnowboardPawn@7" }, m_received);
				Assert.Equal(1, stops);
			}
			finally
			{
				RRNetworkHashDispatcherInterface.EventHashtableReceived -= Received;
			}
		}

		[Fact]
		public void SkippedReplayStopsOnceAndRestartPlaysItAgain()
		{
			RRReplayDispatcher dispatcher = new RRReplayDispatcher();
			dispatcher.ClearReplayRecorder();
			dispatcher.DispatchHash(Hash("NetUpdate_Rider", 1), false);
			dispatcher.DispatchHash(Hash("NetUpdate_Rider", 40), false);

			int stops = 0;
			RRNetworkHashDispatcherInterface.EventHashtableReceived += Received;
			try
			{
				dispatcher.CreateReplayPlayer(() => stops++);
				dispatcher.FixedUpdate();
				Assert.Single(m_received);

				// the HUD's replay restart: from the first frame again
				dispatcher.NetworkHashPlayer.Restart();
				dispatcher.FixedUpdate();
				Assert.Equal(new[] { "NetUpdate_Rider@1", "NetUpdate_Rider@1" }, m_received);

				// skipping the replay (RRWorldInfo.StopReplay) ends it at once, and only once
				dispatcher.NetworkHashPlayer.Stop();
				dispatcher.NetworkHashPlayer.Stop();
				dispatcher.FixedUpdate();
				Assert.Equal(1, stops);
				Assert.Equal(2, m_received.Count);
				Assert.Equal(RRNetworkHashPlayer.eState.stop, dispatcher.NetworkHashPlayer.PlayState);
			}
			finally
			{
				RRNetworkHashDispatcherInterface.EventHashtableReceived -= Received;
			}
		}
	}
}
