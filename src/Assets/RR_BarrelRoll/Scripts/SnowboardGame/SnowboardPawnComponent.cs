using UnityEngine;

using TelneFen;

namespace EldaDor
{
	// A part of the snowboard pawn (physics, scoring, animation, audio, effects): the pawn tells every one of its
	// components what happens to it through these calls
	public class SnowboardPawnComponent : RRFrameworkBehaviour
	{
		private SnowboardPawn pawn;

		public SnowboardPawn Pawn
		{
			get
			{
				if (pawn == null)
				{
					pawn = GetComponent<SnowboardPawn>();
				}
				return pawn;
			}
		}

		public virtual void OnPawnModeChanged(eSnowboardPawnMode aPreviousPawnMode, eSnowboardPawnMode aNewPawnMode)
		{
		}

		public virtual void OnPawnReactWinLose(eWinLoseReaction aReaction)
		{
		}

		public virtual void OnPawnBumpedWall(Collision aCollision)
		{
		}

		public virtual void OnPawnDoGrabTrick(SnowboardGrabTrick aGrabTrick)
		{
		}

		public virtual void OnPawnGrabTrickEngaged(SnowboardGrabTrick aGrabTrick)
		{
		}

		public virtual void OnPawnGrabTrickReleased(SnowboardGrabTrick aGrabTrick)
		{
		}

		public virtual void OnPawnStartTryGrind(SnowboardGrindTrick aGrindTrick)
		{
		}

		public virtual void OnPawnEndTryGrind(SnowboardGrindTrick aGrindTrick)
		{
		}

		public virtual void OnStartGrind(SnowboardGrindTrick aGrindTrick)
		{
		}

		public virtual void OnEndGrind(SnowboardGrindTrick aGrindTrick)
		{
		}

		public virtual void OnPawnLostGrindBalance()
		{
		}

		public virtual void OnPawnEjectFromGrind(eGrindEjectDirection aDirection)
		{
		}

		public virtual void OnPawnSwitchStance(eReorientDirection aDirection)
		{
		}

		public virtual void OnPawnDoJump()
		{
		}

		public virtual void OnPawnLand()
		{
		}

		public virtual void OnPawnLeaveGround()
		{
		}

		public virtual void OnPawnBail()
		{
		}

		public virtual void OnPawnRespawn()
		{
		}

		public virtual void OnPawnStartRecoverFromBail()
		{
		}

		public virtual void OnPawnFinishRecoverFromBail()
		{
		}

		public virtual void OnPawnRecoverFromBailInterrupted()
		{
		}
	}
}
