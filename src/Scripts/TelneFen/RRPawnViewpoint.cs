namespace TelneFen
{
	// A camera viewpoint that looks at a pawn (the pawn it sits on)
	public abstract class RRPawnViewpoint : RRCameraViewpoint
	{
		RRPawn targetPawn = null;

		public RRPawn TargetPawn
		{
			get { return targetPawn; }
			internal set { targetPawn = value; }
		}
	}
}
