public enum eServerResuestFor
{
	score,
	career,
	combo
}
