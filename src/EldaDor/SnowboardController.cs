using UnityEngine;

using TelneFen;

namespace EldaDor
{
	// The controller of a snowboard pawn: the player's input (SnowboardPlayerController, the HUD's touch controls) and
	// the network's pass through it to the pawn it possesses
	public class SnowboardController : RRController
	{
		protected float horizontalTrickInput = 0.0f;
		protected float verticalTrickInput = 0.0f;

		//Where the pawn was last seen, kept for finding a respawn point once the pawn is gone
		private Vector3 pawnPosition = Vector3.zero;

		public new SnowboardPawn Pawn
		{
			get { return base.Pawn as SnowboardPawn; }
		}

		public new SnowboardPlayerState PlayerState
		{
			get { return base.PlayerState as SnowboardPlayerState; }
		}

		public Vector3 PawnPosition
		{
			get { return Pawn != null ? Pawn.transform.position : pawnPosition; }
		}

		protected virtual void LateUpdate()
		{
			if (Pawn != null)
			{
				pawnPosition = Pawn.transform.position;
			}
		}

		public void SetPawnSteeringInput(float aInput)
		{
			if (Pawn != null)
				Pawn.SetSteeringInput(aInput);
		}

		public void SetPawnBrakeInput(float aInput)
		{
			if (Pawn != null)
				Pawn.SetBrakeInput(aInput);
		}

		public void SetPawnSpeedInput(float aInput)
		{
			if (Pawn != null)
				Pawn.SetSpeedInput(aInput);
		}

		public void SetPawnSpinFlipInput(Vector2 aInput)
		{
			if (Pawn != null)
				Pawn.SetSpinFlipInput(aInput);
		}

		public void SetPawnBalanceInput(float aInput)
		{
			if (Pawn != null)
				Pawn.SetBalanceInput(aInput);
		}

		//The trick stick picks which grab or grind the trick buttons do
		public void SetPawnHorizontalTrickInput(float aInput)
		{
			horizontalTrickInput = aInput;
		}

		public void SetPawnVerticalTrickInput(float aInput)
		{
			verticalTrickInput = aInput;
		}

		public void TriggerPawnStartTryGrind()
		{
			if (Pawn == null)
				return;

			SnowboardGrindTrick.eGrindDirection direction = SnowboardGrindTrick.eGrindDirection.None;
			switch (GetTrickStickDirection())
			{
				case 1: direction = SnowboardGrindTrick.eGrindDirection.Up; break;
				case 2: direction = SnowboardGrindTrick.eGrindDirection.Down; break;
				case 3: direction = SnowboardGrindTrick.eGrindDirection.Left; break;
				case 4: direction = SnowboardGrindTrick.eGrindDirection.Right; break;
			}
			Pawn.StartTryGrind(direction);
		}

		public void TriggerPawnEndTryGrind()
		{
			if (Pawn != null)
				Pawn.EndTryGrind();
		}

		//Rear hand grabs: indy, crail (to the nose), tail, stalefish and roastbeef
		public void TriggerPawnRearGrab()
		{
			TryGrab(REAR_GRABS);
		}

		//Front hand grabs: mute, nose grab, seatbelt (to the tail), melon and method
		public void TriggerPawnFrontGrab()
		{
			TryGrab(FRONT_GRABS);
		}

		public void TriggerReleasePawnRearGrab()
		{
			ReleaseGrab(REAR_GRABS);
		}

		public void TriggerReleasePawnFrontGrab()
		{
			ReleaseGrab(FRONT_GRABS);
		}

		public void TriggerPawnPrepareJump()
		{
			if (Pawn != null)
				Pawn.PrepareJump();
		}

		public void TriggerPawnReleaseJump()
		{
			if (Pawn != null)
				Pawn.ReleaseJump();
		}

		//By trick stick direction: none, up, down, left, right
		private static readonly SnowboardGrabTrick.eGrabType[] REAR_GRABS = new SnowboardGrabTrick.eGrabType[]
		{
			SnowboardGrabTrick.eGrabType.Indy,
			SnowboardGrabTrick.eGrabType.Crail,
			SnowboardGrabTrick.eGrabType.Tail,
			SnowboardGrabTrick.eGrabType.Stalefish,
			SnowboardGrabTrick.eGrabType.Roastbeef,
		};

		private static readonly SnowboardGrabTrick.eGrabType[] FRONT_GRABS = new SnowboardGrabTrick.eGrabType[]
		{
			SnowboardGrabTrick.eGrabType.Mute,
			SnowboardGrabTrick.eGrabType.NoseGrab,
			SnowboardGrabTrick.eGrabType.Seatbelt,
			SnowboardGrabTrick.eGrabType.Melon,
			SnowboardGrabTrick.eGrabType.Method,
		};

		private void TryGrab(SnowboardGrabTrick.eGrabType[] aGrabs)
		{
			if (Pawn != null)
				Pawn.TryDoGrabTrick(new SnowboardGrabTrick(aGrabs[GetTrickStickDirection()]));
		}

		//A button lets go only of a grab of its own hand
		private void ReleaseGrab(SnowboardGrabTrick.eGrabType[] aGrabs)
		{
			if (Pawn != null && System.Array.IndexOf(aGrabs, Pawn.DesiredGrabTrick.Type) >= 0)
				Pawn.TryReleaseGrab();
		}

		//0 none, 1 up, 2 down, 3 left, 4 right: the stronger axis past half way
		private int GetTrickStickDirection()
		{
			const float threshold = 0.5f;
			if (Mathf.Abs(horizontalTrickInput) < threshold && Mathf.Abs(verticalTrickInput) < threshold)
				return 0;
			if (Mathf.Abs(verticalTrickInput) >= Mathf.Abs(horizontalTrickInput))
				return verticalTrickInput > 0.0f ? 1 : 2;
			return horizontalTrickInput < 0.0f ? 3 : 4;
		}
	}
}
