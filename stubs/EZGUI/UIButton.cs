// Stand-in for EZ GUI's UIButton (a tappable control with a NORMAL/OVER/ACTIVE/DISABLED state).
public class UIButton : AutoSpriteControlBase
{
	public enum CONTROL_STATE
	{
		NORMAL,
		OVER,
		ACTIVE,
		DISABLED
	}

	CONTROL_STATE m_controlState;

	public CONTROL_STATE controlState
	{
		get { return m_controlState; }
	}

	public void SetControlState(CONTROL_STATE s)
	{
		m_controlState = s;
	}
}
