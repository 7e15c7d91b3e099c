namespace EldaDor
{
	public enum SteeringSystem
	{
		STICK,
		TILT,
	}
}
