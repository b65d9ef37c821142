// Stand-in for the Unity engine (UnityEngine.Animation): animation is not rebuilt; its clips are kept
// and a played clip finishes at once, so isPlaying is false from the next frame, when the clip's
// events call their functions on the animation's object (SendEvents). The default clip plays when
// the animation is enabled.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animation : Behaviour, IEnumerable
	{
		// The animations played whose clips' events are not sent yet.
		static readonly List<Animation> s_Played = new List<Animation>();

		readonly List<AnimationState> m_States = new List<AnimationState>();
		int m_PlayFrame = -1;
		string m_Playing;

		// The default clip, as the inspector sets it (a prefab's "m_Animation = path"); it has its state.
		AnimationClip m_Animation;

		public AnimationClip clip
		{
			get { return m_Animation; }
			set { m_Animation = value; }
		}

		public bool playAutomatically { get; set; } = true;

		public AnimationState this[string name]
		{
			get
			{
				AnimationState state = m_States.Find(s => s.name == name);
				if (state == null && clip != null && clip.name == name)
				{
					state = new AnimationState { name = name, clip = clip };
					m_States.Add(state);
				}
				return state;
			}
		}

		public IEnumerator GetEnumerator()
		{
			return m_States.ToArray().GetEnumerator();
		}

		public void AddClip(AnimationClip newClip, string newName)
		{
			AnimationState state = this[newName];
			if (state == null)
			{
				state = new AnimationState { name = newName };
				m_States.Add(state);
			}
			state.clip = newClip;
			if (clip == null)
			{
				clip = newClip;
			}
		}

		public bool isPlaying
		{
			get { return m_PlayFrame == Time.frameCount; }
		}

		public bool IsPlaying(string name)
		{
			return isPlaying && m_Playing == name;
		}

		public bool Play()
		{
			return Play(clip != null ? clip.name : null);
		}

		/// Plays from the start; a state's time set after this is where its clip goes on from.
		public bool Play(string name)
		{
			AnimationState state = this[name];
			if (state != null)
			{
				state.time = 0f;
			}
			m_Playing = name;
			m_PlayFrame = Time.frameCount;
			if (!s_Played.Contains(this))
			{
				s_Played.Add(this);
			}
			return true;
		}

		/// As the engine does, the default clip plays when the animation is enabled (Engine.Awaken).
		internal void PlayAutomatically()
		{
			if (playAutomatically && clip != null)
			{
				Play();
			}
		}

		/// The engine's animation step: a clip played in an earlier frame has finished, and its events
		/// call their functions on the animation's object in turn, from its state's time on (the time
		/// counts the events passed), until one of them stops the animation, plays it again or puts it
		/// out of action.
		internal static void SendEvents()
		{
			foreach (Animation animation in s_Played.ToArray())
			{
				int frame = animation.m_PlayFrame;
				if (frame == Time.frameCount)
				{
					continue;
				}
				s_Played.Remove(animation);
				AnimationState state = (animation.m_Playing == null) ? null : animation[animation.m_Playing];
				if (frame < 0 || state == null || state.clip == null)
				{
					continue;
				}
				AnimationEvent[] events = state.clip.events;
				for (int i = (int)state.time; i < events.Length; i++)
				{
					if (animation.m_PlayFrame != frame || animation.m_Destroyed || !animation.isActiveAndEnabled)
					{
						break;
					}
					state.time = i + 1;
					animation.gameObject.SendMessage(events[i].functionName, null, SendMessageOptions.RequireReceiver);
				}
			}
		}

		public void PlayQueued(string name)
		{
			Play(name);
		}

		public void Blend(string name)
		{
			Play(name);
		}

		public void Rewind(string name)
		{
			AnimationState state = this[name];
			if (state != null)
			{
				state.time = 0f;
			}
		}

		public void Sample()
		{
		}

		public void Stop()
		{
			m_PlayFrame = -1;
		}
	}
}
