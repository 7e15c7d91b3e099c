// Stand-in for EZ GUI's UIStateToggleBtn (a button cycling through named states; a tap advances it, wrapping).
using System;

public class UIStateToggleBtn : AutoSpriteControlBase
{
	public string[] states = { "ON", "OFF" };

	int m_state;
	int m_shownState;

	public void SetToggleState(int s)
	{
		if (states.Length == 0)
			return;
		m_state = ((s % states.Length) + states.Length) % states.Length;
		m_shownState = m_state;
	}

	public void SetToggleState(string stateName)
	{
		int index = Array.IndexOf(states, stateName);
		if (index >= 0)
			SetToggleState(index);
	}

	// Shows the look of state s without changing the toggle's state.
	public void SetState(int s)
	{
		m_shownState = s;
	}

	public string CurrentState()
	{
		return states.Length == 0 ? "" : states[m_state];
	}

	public bool HasState(string stateName)
	{
		return Array.IndexOf(states, stateName) >= 0;
	}

	protected override void OnTapped()
	{
		SetToggleState(m_state + 1);
	}
}
