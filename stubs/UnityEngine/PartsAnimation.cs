// Stand-in for UnityEngine's animation: legacy Animation/AnimationState, Animator and their assets (state only, nothing moves).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum PlayMode
	{
		StopAll = 4
	}

	public class AnimationClip : Object
	{
	}

	public class AnimatorOverrideController : Object
	{
	}

	public class Avatar : Object
	{
	}

	public class AnimationState
	{
		internal string m_name;
		internal bool m_enabled;
		internal float m_time;

		public AnimationClip clip { get; internal set; }

		internal AnimationState Copy()
		{
			return new AnimationState { m_name = m_name, m_enabled = m_enabled, m_time = m_time, clip = clip };
		}
	}

	public class Animation : Behaviour, IEnumerable
	{
		List<AnimationState> m_states;
		int m_statesOwner;

		public AnimationClip clip;
		public bool playAutomatically = true;

		List<AnimationState> States
		{
			get { return PartsState.Own(this, ref m_states, ref m_statesOwner, s => s.ConvertAll(x => x.Copy())); }
		}

		public bool isPlaying
		{
			get { return States.Exists(s => s.m_enabled); }
		}

		AnimationState StateFor(string name, AnimationClip stateClip)
		{
			AnimationState state = States.Find(s => s.m_name == name);
			if (state == null)
			{
				state = new AnimationState { m_name = name, clip = stateClip };
				States.Add(state);
			}
			return state;
		}

		public bool Play()
		{
			return Play(PlayMode.StopAll);
		}

		public bool Play(PlayMode mode)
		{
			if (clip == null)
				return false;
			return Play(clip.name, mode);
		}

		public bool Play(string animation)
		{
			return Play(animation, PlayMode.StopAll);
		}

		// Plays the named state from its start (made on first use when no clip of that name was added); layers are not kept, so every mode stops the others.
		public bool Play(string animation, PlayMode mode)
		{
			AnimationState state = StateFor(animation, clip != null && clip.name == animation ? clip : null);
			foreach (AnimationState s in States)
				s.m_enabled = false;
			state.m_enabled = true;
			state.m_time = 0f;
			return true;
		}

		public void Stop()
		{
			foreach (AnimationState s in States)
			{
				s.m_enabled = false;
				s.m_time = 0f;
			}
		}

		public void Rewind()
		{
			foreach (AnimationState s in States)
				s.m_time = 0f;
		}

		public IEnumerator GetEnumerator()
		{
			return States.ToArray().GetEnumerator();
		}
	}

	public struct AnimatorClipInfo
	{
		public AnimationClip clip { get; internal set; }
		public float weight { get; internal set; }
	}

	public class Animator : Behaviour
	{
		Dictionary<string, object> m_parameters;
		int m_parametersOwner;

		public Avatar avatar;

		Dictionary<string, object> Parameters
		{
			get { return PartsState.Own(this, ref m_parameters, ref m_parametersOwner, p => new Dictionary<string, object>(p)); }
		}

		// No controller asset is loaded, so there are no layers and no clips playing.
		public int layerCount
		{
			get { return 0; }
		}

		public void SetFloat(string name, float value)
		{
			Parameters[name] = value;
		}

		public void SetBool(string name, bool value)
		{
			Parameters[name] = value;
		}

		public void SetInteger(string name, int value)
		{
			Parameters[name] = value;
		}

		public void SetTrigger(string name)
		{
			Parameters[name] = true;
		}

		public void SetLayerWeight(int layerIndex, float weight)
		{
		}

		public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
		{
			return new AnimatorClipInfo[0];
		}
	}

	// Mutable state of a built-in component or asset: Instantiate copies fields shallowly, so a copy makes its own on first use.
	static class PartsState
	{
		internal static T Own<T>(Object self, ref T data, ref int owner, Func<T, T> copy) where T : class, new()
		{
			int id = self.GetInstanceID();
			if (data == null)
				data = new T();
			else if (owner != id)
				data = copy(data);
			owner = id;
			return data;
		}
	}
}
