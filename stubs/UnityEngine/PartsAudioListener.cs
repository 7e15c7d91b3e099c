// Stand-in for UnityEngine.AudioListener: the global listener volume and pause (state only, no sound).
namespace UnityEngine
{
	public class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;

		public static bool pause { get; set; }
	}
}
