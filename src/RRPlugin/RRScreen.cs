using System;
using UnityEngine;

namespace RRPlugin
{
	// Watches the display: tells the screens when its size changes, and whether it is lost.
	public class RRScreen : MonoBehaviour
	{
		public event Action OnScreenResize;

		private int m_width;
		private int m_height;

		public bool CanScreenResize
		{
			get { return true; }
		}

		public bool IsScreenError
		{
			get { return Screen.width <= 0 || Screen.height <= 0; }
		}

		void Awake()
		{
			m_width = Screen.width;
			m_height = Screen.height;
		}

		void Update()
		{
			if (Screen.width != m_width || Screen.height != m_height)
			{
				m_width = Screen.width;
				m_height = Screen.height;
				if (OnScreenResize != null)
					OnScreenResize();
			}
		}
	}
}
