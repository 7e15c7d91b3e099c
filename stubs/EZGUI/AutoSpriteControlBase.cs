// Stand-in for EZ GUI's AutoSpriteControlBase: the tappable control (input delegates, method to invoke).
using System;
using System.Reflection;
using UnityEngine;

public abstract class AutoSpriteControlBase : SpriteRoot
{
	public MonoBehaviour scriptWithMethodToInvoke;
	public string methodToInvoke = "";
	public bool controlIsEnabled = true;
	public Vector3 touchScaleFactor = Vector3.one;

	EZInputDelegate m_inputDelegate;

	public void AddInputDelegate(EZInputDelegate del)
	{
		m_inputDelegate += del;
	}

	public void SetInputDelegate(EZInputDelegate del)
	{
		m_inputDelegate = del;
	}

	// Host entry point (never called by game code): a press and release on the control. False when the tap is ignored.
	public bool Tap()
	{
		if (!controlIsEnabled || IsHidden() || !gameObject.activeInHierarchy)
			return false;
		if (UIManager.Exists() && UIManager.instance.blockInput)
			return false;
		Vector3 pos = GetCenterPoint();
		POINTER_INFO ptr = new POINTER_INFO();
		ptr.devicePos = pos;
		ptr.origPos = pos;
		ptr.evt = POINTER_INFO.INPUT_EVENT.PRESS;
		SendInput(ref ptr);
		OnTapped();
		ptr.evt = POINTER_INFO.INPUT_EVENT.TAP;
		SendInput(ref ptr);
		InvokeMethod();
		return true;
	}

	// Host entry points (never called by game code): a finger put down on the control, moved while on it, lifted from
	// it; the control hears PRESS, DRAG and RELEASE as EZ GUI sends them. False when the control takes no input.
	public bool Press()
	{
		if (!controlIsEnabled || IsHidden() || !gameObject.activeInHierarchy)
			return false;
		if (UIManager.Exists() && UIManager.instance.blockInput)
			return false;
		SendInput(POINTER_INFO.INPUT_EVENT.PRESS);
		return true;
	}

	public void Drag()
	{
		SendInput(POINTER_INFO.INPUT_EVENT.DRAG);
	}

	public void Release()
	{
		SendInput(POINTER_INFO.INPUT_EVENT.RELEASE);
	}

	void SendInput(POINTER_INFO.INPUT_EVENT evt)
	{
		Vector3 pos = GetCenterPoint();
		POINTER_INFO ptr = new POINTER_INFO();
		ptr.devicePos = pos;
		ptr.origPos = pos;
		ptr.evt = evt;
		SendInput(ref ptr);
	}

	protected virtual void OnTapped()
	{
	}

	void SendInput(ref POINTER_INFO ptr)
	{
		if (m_inputDelegate != null)
			m_inputDelegate(ref ptr);
	}

	void InvokeMethod()
	{
		if (scriptWithMethodToInvoke == null || string.IsNullOrEmpty(methodToInvoke))
			return;
		MethodInfo method = null;
		for (Type t = scriptWithMethodToInvoke.GetType(); t != null && method == null; t = t.BaseType)
			method = t.GetMethod(methodToInvoke, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
		if (method == null)
		{
			Debug.LogError("Trying to Invoke method: " + scriptWithMethodToInvoke.GetType().Name + "." + methodToInvoke + " couldn't be called.");
			return;
		}
		try
		{
			method.Invoke(scriptWithMethodToInvoke, null);
		}
		catch (TargetInvocationException e)
		{
			Debug.LogException(e.InnerException);
		}
	}
}
