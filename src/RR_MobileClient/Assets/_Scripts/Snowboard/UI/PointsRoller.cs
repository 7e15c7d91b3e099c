using System;
using UnityEngine;

namespace EldaDor.UI
{
	// The HUD's score (TOP/SCORE/SCORE_TEXT) and the points of the combo in progress (TOP/SCORE/COMBO_TEXT).
	// Roll banks the combo into the score, which then counts up to its new value over ROLL_TIME seconds.
	public class PointsRoller : MonoBehaviour
	{
		private const float ROLL_TIME = 1.0f;

		private SpriteText m_scoreText = null;
		private SpriteText m_comboText = null;

		private long m_targetPoints = 0;
		private long m_comboPoints = 0;
		private double m_shownPoints = 0;
		private double m_rollSpeed = 0;

		public void Initialize(Transform aHUD)
		{
			Transform scoreText = aHUD.Find("TOP/SCORE/SCORE_TEXT");
			Transform comboText = aHUD.Find("TOP/SCORE/COMBO_TEXT");
			m_scoreText = (scoreText != null) ? scoreText.GetComponent<SpriteText>() : null;
			m_comboText = (comboText != null) ? comboText.GetComponent<SpriteText>() : null;
			ShowPoints();
		}

		// aComboPoints: the points not banked yet; aTotalPoints: the score they are to be added to.
		public void SetCurrentCombo(long aComboPoints, long aTotalPoints)
		{
			m_comboPoints = aComboPoints;
			SetTarget(aTotalPoints);
			ShowPoints();
		}

		public void Roll()
		{
			SetTarget(m_targetPoints + m_comboPoints);
			m_comboPoints = 0;
			ShowPoints();
		}

		public void UpdatePoints()
		{
			if (m_shownPoints < m_targetPoints)
			{
				m_shownPoints = Math.Min(m_targetPoints, m_shownPoints + m_rollSpeed * Time.deltaTime);
				ShowPoints();
			}
		}

		public void ClearScore()
		{
			m_targetPoints = 0;
			m_comboPoints = 0;
			m_shownPoints = 0;
			ShowPoints();
		}

		// A higher score is counted up to in ROLL_TIME; a lower one is shown at once.
		private void SetTarget(long aPoints)
		{
			if (aPoints != m_targetPoints)
			{
				m_targetPoints = aPoints;
				m_rollSpeed = Math.Max(0.0, (m_targetPoints - m_shownPoints) / ROLL_TIME);
			}

			if (m_shownPoints > m_targetPoints)
			{
				m_shownPoints = m_targetPoints;
			}
		}

		private void ShowPoints()
		{
			if (m_scoreText != null)
			{
				m_scoreText.Text = ((long)m_shownPoints).ToString("N0", Language.GetCultureForCurrentLanguage());
			}

			if (m_comboText != null)
			{
				m_comboText.Text = (m_comboPoints > 0) ? "+" + m_comboPoints.ToString("N0", Language.GetCultureForCurrentLanguage()) : string.Empty;
			}
		}
	}
}
