// Stand-in for EZ GUI's UIManager (the single input manager: input lock and UI cameras) and EZCameraSettings.
using UnityEngine;

[System.Serializable]
public class EZCameraSettings
{
	[SerializeField]
	Camera m_camera;

	public Camera camera
	{
		get { return m_camera != null ? m_camera : Camera.main; }
		set { m_camera = value; }
	}
}

public class UIManager : MonoBehaviour
{
	static UIManager s_instance;

	public static bool isMultitouchEnabled;

	public EZCameraSettings[] uiCameras = { new EZCameraSettings() };
	public bool blockInput;

	int m_inputLockCount;

	public static UIManager instance
	{
		get
		{
			if (s_instance == null)
			{
				s_instance = FindObjectOfType<UIManager>();
				if (s_instance == null)
					s_instance = new GameObject("UIManager").AddComponent<UIManager>();
			}
			return s_instance;
		}
	}

	public static bool Exists()
	{
		return s_instance != null;
	}

	void Awake()
	{
		if (s_instance == null)
			s_instance = this;
	}

	void OnDestroy()
	{
		if (ReferenceEquals(s_instance, this))
			s_instance = null;
	}

	public void LockInput()
	{
		m_inputLockCount++;
		blockInput = true;
	}

	// Releases one lock, or every lock when clearAll is set.
	public void UnlockInput(bool clearAll)
	{
		if (clearAll)
		{
			ClearInputLock();
			return;
		}
		m_inputLockCount--;
		if (m_inputLockCount <= 0)
			ClearInputLock();
	}

	public void ClearInputLock()
	{
		m_inputLockCount = 0;
		blockInput = false;
	}
}
