// Stand-in for EZ GUI's SpriteRoot (size, colour, offset and hidden state of a sprite; no drawing).
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
public abstract class SpriteRoot : MonoBehaviour
{
	public float width;
	public float height;
	public Vector3 offset;
	public Color color = Color.white;

	Camera m_renderCamera;
	bool m_hidden;

	public Camera renderCamera
	{
		get { return m_renderCamera != null ? m_renderCamera : UIManager.instance.uiCameras[0].camera; }
		set { m_renderCamera = value; }
	}

	public void SetColor(Color c)
	{
		color = c;
	}

	public void SetOffset(Vector3 o)
	{
		offset = o;
	}

	public Vector3 GetCenterPoint()
	{
		return transform.TransformPoint(offset);
	}

	public void Hide(bool tf)
	{
		m_hidden = tf;
	}

	public bool IsHidden()
	{
		return m_hidden;
	}
}
