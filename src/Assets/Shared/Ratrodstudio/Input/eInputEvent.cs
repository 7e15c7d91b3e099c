namespace EldaDor.LegacyInput
{
	// One controller event, handed by ref to every listener in turn: a listener that acts on it marks it dirty so the ones after it leave it alone.
	public struct eInputEvent
	{
		public bool isDirty;
	}
}
