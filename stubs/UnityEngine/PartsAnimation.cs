// Stand-in for UnityEngine's animation: legacy Animation/AnimationState, Animator and their assets (state only, nothing moves;
// an Animator plays through the states and transitions of its controller asset, a JSON resource, by the parameters set).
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

	// The animator controller asset, read from its JSON resource: the states of its one layer (the first is where it starts)
	// and the transitions between them.
	public class RuntimeAnimatorController : ScriptableObject
	{
		public AnimatorControllerState[] states = new AnimatorControllerState[0];
		public AnimatorControllerTransition[] transitions = new AnimatorControllerTransition[0];
	}

	public class AnimatorControllerState
	{
		public string name;
		public string clip;
		public float length = 1f;

		AnimationClip m_clip;

		internal AnimationClip Clip
		{
			get { return m_clip ?? (m_clip = new AnimationClip { name = clip }); }
		}
	}

	// From the state named (from any state when none is) to another, once every condition holds and, with an exit time,
	// that share of the state's clip has played
	public class AnimatorControllerTransition
	{
		public string from;
		public string to;
		public float exitTime;
		public AnimatorCondition[] conditions = new AnimatorCondition[0];
	}

	public enum AnimatorConditionMode
	{
		If = 1,
		Equals = 6,
		NotEqual = 7
	}

	public class AnimatorCondition
	{
		public AnimatorConditionMode mode;
		public string parameter;
		public float threshold;
	}

	public class Animator : Behaviour
	{
		Dictionary<string, object> m_parameters;
		int m_parametersOwner;
		Playing m_playing;
		int m_playingOwner;

		// The value of a trigger that is set (a transition testing it uses it up)
		static readonly object s_trigger = new object();

		public Avatar avatar;
		public RuntimeAnimatorController runtimeAnimatorController;

		// The state playing, how long it has played and when the animator last moved on
		class Playing
		{
			public AnimatorControllerState state;
			public float time;
			public float lastTime;
			public int lastFrame = -1;
		}

		Dictionary<string, object> Parameters
		{
			get { return PartsState.Own(this, ref m_parameters, ref m_parametersOwner, p => new Dictionary<string, object>(p)); }
		}

		// The controller's one layer, or none without a controller.
		public int layerCount
		{
			get { return runtimeAnimatorController != null ? 1 : 0; }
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
			Parameters[name] = s_trigger;
		}

		public void SetLayerWeight(int layerIndex, float weight)
		{
		}

		public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
		{
			AnimatorControllerState state = Advance();
			if (state == null || layerIndex != 0)
				return new AnimatorClipInfo[0];
			return new AnimatorClipInfo[] { new AnimatorClipInfo { clip = state.Clip, weight = 1f } };
		}

		// Plays on to the present (game time): at most one transition a frame, the first whose exit time and conditions
		// hold, using up the triggers it tests; the new state starts at once (no blending).
		AnimatorControllerState Advance()
		{
			if (runtimeAnimatorController == null || runtimeAnimatorController.states.Length == 0)
				return null;
			Playing playing = PartsState.Own(this, ref m_playing, ref m_playingOwner, p => new Playing { state = p.state, time = p.time, lastTime = p.lastTime, lastFrame = p.lastFrame });
			if (playing.state == null)
			{
				playing.state = runtimeAnimatorController.states[0];
				playing.lastTime = Time.time;
			}
			if (playing.lastFrame == Time.frameCount)
				return playing.state;
			playing.lastFrame = Time.frameCount;
			playing.time += Math.Max(0f, Time.time - playing.lastTime);
			playing.lastTime = Time.time;
			foreach (AnimatorControllerTransition transition in runtimeAnimatorController.transitions)
			{
				if ((transition.from != null && transition.from != playing.state.name) || transition.to == playing.state.name)
					continue;
				if (transition.exitTime > 0f && playing.time < transition.exitTime * playing.state.length)
					continue;
				if (!Array.TrueForAll(transition.conditions, Holds))
					continue;
				foreach (AnimatorCondition condition in transition.conditions)
					if (Parameters.TryGetValue(condition.parameter, out object value) && value == s_trigger)
						Parameters.Remove(condition.parameter);
				playing.state = Array.Find(runtimeAnimatorController.states, s => s.name == transition.to);
				playing.time = 0f;
				break;
			}
			return playing.state;
		}

		bool Holds(AnimatorCondition condition)
		{
			Parameters.TryGetValue(condition.parameter, out object value);
			switch (condition.mode)
			{
				case AnimatorConditionMode.If:
					return value == s_trigger || (value is bool b && b);
				case AnimatorConditionMode.Equals:
					return value != null && Convert.ToSingle(value) == condition.threshold;
				default:
					return value != null && Convert.ToSingle(value) != condition.threshold;
			}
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
