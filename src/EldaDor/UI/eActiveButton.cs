namespace EldaDor.UI
{
	// The set of answer buttons a PopUpController popup shows (and so what its back key does).
	public enum eActiveButton
	{
		None,
		SmallConfirm,
		NormalConfirm,
		YesNo,
		TutorialSuccess,
		TutorialFail
	}
}
