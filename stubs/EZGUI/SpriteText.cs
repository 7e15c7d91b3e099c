// Stand-in for EZ GUI's SpriteText (keeps its text, anchor, alignment and hidden state; no drawing).
using System;
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
public class SpriteText : MonoBehaviour
{
	public enum Anchor_Pos
	{
		Upper_Left,
		Upper_Center,
		Upper_Right,
		Middle_Left,
		Middle_Center,
		Middle_Right,
		Lower_Left,
		Lower_Center,
		Lower_Right
	}

	public enum Alignment_Type
	{
		Left,
		Center,
		Right
	}

	public delegate void OnTextUpdate();

	// Width of one character in world units (a plain monospace measure).
	const float c_charWidth = 0.5f;

	public string text = "";
	public Anchor_Pos anchor = Anchor_Pos.Upper_Left;
	public Alignment_Type alignment = Alignment_Type.Left;
	public float maxWidth;
	public float maxHeight;
	public OnTextUpdate delOnTextEdit;

	bool m_hidden;

	public string Text
	{
		get { return text; }
		set
		{
			text = value;
			if (delOnTextEdit != null)
				delOnTextEdit();
		}
	}

	public Anchor_Pos Anchor
	{
		get { return anchor; }
		set { SetAnchor(value); }
	}

	public float TotalWidth
	{
		get
		{
			int longest = 0;
			if (text != null)
				foreach (string line in text.Split('\n'))
					longest = Math.Max(longest, line.Length);
			float w = longest * c_charWidth;
			return maxWidth > 0f ? Mathf.Min(w, maxWidth) : w;
		}
	}

	public void SetAnchor(Anchor_Pos a)
	{
		anchor = a;
	}

	public void SetAlignment(Alignment_Type a)
	{
		alignment = a;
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
