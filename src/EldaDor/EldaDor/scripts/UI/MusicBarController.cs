using UnityEngine;

namespace EldaDor.UI
{
	// The bar that names the music playing: ShowText() slides it in over ANIM_TIMER seconds, keeps it shown HIDE_TIMER
	// seconds, then slides it out and hides it. Its text is the child MUSIC_TEXT.
	public class MusicBarController : MonoBehaviour
	{
		private const float SLIDE_DISTANCE = 2f;

		public float ANIM_TIMER = 0.35f;
		public float HIDE_TIMER = 5f;

		private Vector3 m_restPosition = Vector3.zero;
		private bool m_hasRestPosition = false;

		public void UpdateMusicText(string aText)
		{
			Transform textTransform = transform.Find("MUSIC_TEXT");
			SpriteText text = textTransform != null ? textTransform.GetComponent<SpriteText>() : GetComponentInChildren<SpriteText>(true);
			if (text != null)
			{
				text.Text = aText;
			}
		}

		public void ShowText()
		{
			if (!m_hasRestPosition)
			{
				m_restPosition = transform.localPosition;
				m_hasRestPosition = true;
			}

			CancelInvoke("HideText");
			iTween.Stop(gameObject);
			gameObject.SetActive(true);
			BroadcastMessage("Hide", false, SendMessageOptions.DontRequireReceiver);

			transform.localPosition = m_restPosition - new Vector3(0f, SLIDE_DISTANCE, 0f);
			iTween.MoveTo(gameObject, iTween.Hash("y", m_restPosition.y, "islocal", true, "time", ANIM_TIMER, "easeType", "easeOutQuad"));
			Invoke("HideText", ANIM_TIMER + HIDE_TIMER);
		}

		private void HideText()
		{
			iTween.MoveTo(gameObject, iTween.Hash("y", m_restPosition.y - SLIDE_DISTANCE, "islocal", true, "time", ANIM_TIMER, "easeType", "easeInQuad", "oncomplete", "OnTextHidden"));
		}

		private void OnTextHidden()
		{
			BroadcastMessage("Hide", true, SendMessageOptions.DontRequireReceiver);
			transform.localPosition = m_restPosition;
		}
	}
}
