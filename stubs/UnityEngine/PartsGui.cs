// Stand-in for UnityEngine's immediate-mode GUILayout and Gizmos (nothing is drawn).
namespace UnityEngine
{
	public static class GUILayout
	{
		public static void BeginHorizontal()
		{
		}

		public static void EndHorizontal()
		{
		}

		public static void Label(string text)
		{
		}

		public static float HorizontalSlider(float value, float leftValue, float rightValue)
		{
			return value;
		}
	}

	public static class Gizmos
	{
		public static Color color { get; set; } = Color.white;

		public static void DrawLine(Vector3 from, Vector3 to)
		{
		}

		public static void DrawRay(Vector3 from, Vector3 direction)
		{
		}

		public static void DrawRay(Ray r)
		{
		}

		public static void DrawSphere(Vector3 center, float radius)
		{
		}
	}
}
