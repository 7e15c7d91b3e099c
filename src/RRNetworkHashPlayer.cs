using System.Collections.Generic;
using System.Linq;

namespace TelneFen
{
	// Plays the hashes of a recorder back, a fixed frame at a time, from its start frame to its end frame
	public class RRNetworkHashPlayer
	{
		public delegate void NetworkHashPlayerDelegate();

		public enum eState
		{
			stop,
			play
		}

		public event NetworkHashPlayerDelegate OnPlaybackStop;

		RRNetworkHashRecorder m_recorder;
		List<RRNetworkHash> m_hashes = new List<RRNetworkHash>();
		eState m_playState = eState.stop;
		int m_startFrame;
		int m_endFrame;
		int m_currentFrame;
		int m_nextHash;

		public eState PlayState
		{
			get { return m_playState; }
		}

		public RRNetworkHashPlayer(RRNetworkHashRecorder aRecorder)
		{
			m_recorder = aRecorder;
		}

		public void Play()
		{
			// by frame; hashes of one frame keep the order they were sent in
			m_hashes = m_recorder != null ? m_recorder.NetworkHashes.OrderBy(hash => hash.Frame).ToList() : new List<RRNetworkHash>();

			m_startFrame = (m_recorder != null && m_recorder.ReplayStartFrame > 0) ? m_recorder.ReplayStartFrame
				: (m_hashes.Count > 0 ? m_hashes[0].Frame : 0);
			m_endFrame = (m_recorder != null && m_recorder.ReplayEndFrame > 0) ? m_recorder.ReplayEndFrame
				: (m_hashes.Count > 0 ? m_hashes[m_hashes.Count - 1].Frame : m_startFrame);
			Restart();
		}

		public void Restart()
		{
			foreach (RRNetworkHash hash in m_hashes)
			{
				hash.WasSent = false;
			}
			// skip what was recorded before the replay starts
			m_nextHash = 0;
			while (m_nextHash < m_hashes.Count && m_hashes[m_nextHash].Frame < m_startFrame)
			{
				m_nextHash++;
			}
			m_currentFrame = m_startFrame - 1;
			m_playState = eState.play;
		}

		public void Stop()
		{
			if (m_playState == eState.stop)
			{
				return;
			}
			m_playState = eState.stop;
			if (OnPlaybackStop != null)
			{
				OnPlaybackStop();
			}
		}

		// Moves the playback on one fixed frame; stops after the end frame
		public void FixedUpdate()
		{
			if (m_playState != eState.play)
			{
				return;
			}
			m_currentFrame++;
			if (m_currentFrame > m_endFrame)
			{
				Stop();
			}
		}

		// The hashes recorded up to the current playback frame that have not been handed out yet
		public List<RRNetworkHash> GetCurrentNetworkHashes()
		{
			List<RRNetworkHash> current = new List<RRNetworkHash>();
			while (m_nextHash < m_hashes.Count && m_hashes[m_nextHash].Frame <= m_currentFrame)
			{
				current.Add(m_hashes[m_nextHash]);
				m_nextHash++;
			}
			return current;
		}
	}
}
