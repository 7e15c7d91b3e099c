using System.Collections;
using TelneFen;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
	// The framework's behaviours in the player loop: their timers, and replicated fields going out through the world info.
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
		public void OwnerPawnPositionGoesOutThroughTheWorldInfoAndAProxyAppliesIt()
		{
			// a new game clears the replay recorder (DraroVia.InstantiateGame); the owner's replicated fields are recorded
			DraroVia.Instance.ReplayDispatcher.ClearReplayRecorder();
			RRPawn owner = new GameObject("Rider").AddComponent<RRPawn>();
			owner.NetAuthority = RRReplicatedBehaviour.eNetworkAuthority.Owner;
			owner.transform.position = new Vector3(1f, 2f, 3f);
			PlayerLoop.Wait(0.5f);
			owner.transform.position = new Vector3(4f, 5f, 6f);
			PlayerLoop.Wait(0.5f);
			Object.Destroy(owner.gameObject);
			PlayerLoop.Frame();

			// the same pawn as a simulated proxy (a replay of the player) follows what was sent
			RRPawn proxy = new GameObject("Rider").AddComponent<RRPawn>();
			proxy.NetAuthority = RRReplicatedBehaviour.eNetworkAuthority.SimulatedProxy;
			ArrayList updates = new ArrayList();
			proxy.OnReplicationDataUpdated += (travelTime, data) => updates.Add(data["replicatedPosition"]);
			int stops = 0;
			DraroVia.Instance.ReplayDispatcher.CreateReplayPlayer(() => stops++);

			PlayerLoop.Wait(0.1f);
			Assert.Equal(new Vector3(1f, 2f, 3f), proxy.ReplicatedPosition);
			Assert.Equal(Vector3.zero, proxy.transform.position);
			PlayerLoop.Wait(1f);
			Assert.Equal(new Vector3(4f, 5f, 6f), proxy.ReplicatedPosition);
			Assert.Equal(new Vector3(4f, 5f, 6f), updates[updates.Count - 1]);
			Assert.Equal(1, stops);
		}
	}
}
