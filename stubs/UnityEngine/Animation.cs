// Stand-in for the Unity engine (UnityEngine.dll): the legacy Animation component, its AnimationState list and
// AnimationClip, as value holders. Nothing is animated: a clip that is played ends within the same call (its
// state's time is set to the clip's length and nothing is playing afterwards), so code that waits for
// `!animation.isPlaying` or for `time >= length` moves on.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class TrackedReference
	{
		internal virtual bool IsValid { get { return true; } }

		public static implicit operator bool(TrackedReference exists) { return exists != null && exists.IsValid; }
	}

	public sealed class AnimationState : TrackedReference
	{
		internal bool m_Removed;

		internal AnimationState(string name, AnimationClip clip, WrapMode wrapMode)
		{
			this.name = name;
			this.clip = clip;
			this.wrapMode = wrapMode;
		}

		internal override bool IsValid { get { return !m_Removed; } }

		public string name;
		public AnimationClip clip { get; private set; }
		public float time;
		public float speed = 1f;
		public WrapMode wrapMode;
		public float length { get { return clip != null ? clip.length : 0f; } }
	}

	public sealed class AnimationClip : Object
	{
		// No keyframes are held, so a clip lasts no time.
		public float length { get { return 0f; } }
		public WrapMode wrapMode;
	}

	public sealed class Animation : Behaviour, IEnumerable
	{
		List<AnimationState> m_List = new List<AnimationState>();
		// The id of the component the states belong to: a clone made by Instantiate starts with copies of them.
		int m_ListOf;
		AnimationClip m_Clip;
		WrapMode m_WrapMode;

		public AnimationCullingType cullingType;

		List<AnimationState> m_States
		{
			get
			{
				if (m_ListOf != m_InstanceID)
				{
					List<AnimationState> own = new List<AnimationState>();
					foreach (AnimationState s in m_List)
						own.Add(new AnimationState(s.name, s.clip, s.wrapMode) { time = s.time, speed = s.speed, m_Removed = s.m_Removed });
					m_List = own;
					m_ListOf = m_InstanceID;
				}
				return m_List;
			}
		}

		// The default clip, played by Play(); it is added as a state under its own name.
		public AnimationClip clip
		{
			get { return m_Clip; }
			set
			{
				m_Clip = value;
				if (value != null && Find(value.name) == null) AddClip(value, value.name);
			}
		}

		// Sets the wrap mode of the animation and of every state in it.
		public WrapMode wrapMode
		{
			get { return m_WrapMode; }
			set { m_WrapMode = value; foreach (AnimationState s in m_States) s.wrapMode = value; }
		}

		public AnimationState this[string name] { get { return Find(name); } }

		public void AddClip(AnimationClip clip, string newName)
		{
			if (clip == null || newName == null) return;
			AnimationState old = Find(newName);
			if (old != null) { old.m_Removed = true; m_States.Remove(old); }
			m_States.Add(new AnimationState(newName, clip, clip.wrapMode != WrapMode.Default ? clip.wrapMode : m_WrapMode));
		}
		public void RemoveClip(AnimationClip clip)
		{
			for (int i = m_States.Count - 1; i >= 0; i--)
			{
				if (m_States[i].clip != clip) continue;
				m_States[i].m_Removed = true;
				m_States.RemoveAt(i);
			}
			if (m_Clip == clip) m_Clip = null;
		}
		public int GetClipCount() { return m_States.Count; }

		public bool Play() { return m_Clip != null && Play(m_Clip.name); }
		// True when the state exists; the clip plays to its end at once.
		public bool Play(string animation)
		{
			AnimationState s = Find(animation);
			if (s == null) return false;
			s.time = s.length;
			return true;
		}
		public void CrossFade(string animation, float fadeLength) { Play(animation); }
		public AnimationState PlayQueued(string animation)
		{
			AnimationState s = Find(animation);
			if (s != null) s.time = s.length;
			return s;
		}
		// Rewinds every state.
		public void Stop() { foreach (AnimationState s in m_States) s.time = 0f; }
		public void Sample() { }

		public bool isPlaying { get { return false; } }
		public bool IsPlaying(string name) { return false; }

		// Walks the live list by index, so states may be removed while it is enumerated (as the engine allows).
		public IEnumerator GetEnumerator()
		{
			for (int i = 0; i < m_States.Count; i++) yield return m_States[i];
		}

		AnimationState Find(string name)
		{
			foreach (AnimationState s in m_States) if (s.name == name) return s;
			return null;
		}
	}
}
