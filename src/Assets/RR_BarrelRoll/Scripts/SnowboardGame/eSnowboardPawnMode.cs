namespace EldaDor
{
	// What the pawn is doing; each mode has its physics mode in SnowboardPhysicsComponent
	public enum eSnowboardPawnMode
	{
		None,
		Idle,
		OnGround,
		InAir,
		Grinding,
		Bailed,
		Noclip,
	}
}
