using UnityEngine;

namespace TelneFen
{
	/// <summary>
	/// The body a controller possesses in the game. Its place in the world is replicated: the owner sends its position and
	/// rotation, a simulated proxy (a remote player, or the player in the replay) receives them.
	/// </summary>
	public class RRPawn : RRReplicatedBehaviour
	{
		[RRNetworkReplicated] protected Vector3 replicatedPosition = Vector3.zero;
		[RRNetworkReplicated] protected Quaternion replicatedRotation = Quaternion.identity;

		RRController controller = null;
		RRPawnViewpoint[] viewpoints = new RRPawnViewpoint[0];

		public RRController Controller
		{
			get { return controller; }
		}

		//The camera viewpoints on this pawn, given to the camera manager of whoever possesses it
		public RRPawnViewpoint[] Viewpoints
		{
			get { return viewpoints; }
		}

		public Vector3 ReplicatedPosition
		{
			get { return replicatedPosition; }
		}

		public Quaternion ReplicatedRotation
		{
			get { return replicatedRotation; }
		}

		protected override void Awake()
		{
			base.Awake();
			viewpoints = GetComponentsInChildren<RRPawnViewpoint>(true);
			foreach (RRPawnViewpoint viewpoint in viewpoints)
			{
				viewpoint.TargetPawn = this;
			}
		}

		protected override void FixedUpdate()
		{
			if (NetAuthority == eNetworkAuthority.Owner)
			{
				replicatedPosition = transform.position;
				replicatedRotation = transform.rotation;
			}
			base.FixedUpdate();
		}

		//A pawn is driven here when its player is on this device, and follows the replicated data otherwise
		protected internal virtual void OnPosess(RRController aNewController)
		{
			controller = aNewController;

			RRPlayerInfo playerInfo = aNewController.PlayerInfo;
			if (playerInfo != null && (playerInfo.IsRemote || playerInfo.IsReplay))
			{
				NetAuthority = eNetworkAuthority.SimulatedProxy;
			}
			else
			{
				NetAuthority = eNetworkAuthority.Owner;
			}
		}

		protected internal virtual void OnUnposess()
		{
			controller = null;
		}
	}
}
