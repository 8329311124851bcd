// Stand-in for the Unity 4 engine (UnityEngine): legacy animation, audio and particles. Nothing is
// played; each keeps its state and its clock, so a clip ends after its length (1 s when blank).
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Unlike Unity, nothing blends or samples here: CrossFade switches clips at once with no fade,
	/// Play always reports true, and particles only add to a count that never falls on its own.
	/// </summary>
	public enum WrapMode
	{
		Default = 0,
		Once = 1,
		Clamp = 1,
		Loop = 2,
		PingPong = 4,
		ClampForever = 8
	}

	public sealed class AnimationClip : Object
	{
		public float length = 1f;
		public WrapMode wrapMode = WrapMode.Default;
	}

	public sealed class AnimationState
	{
		public string name;
		public AnimationClip clip;
		public float time;
		public float speed = 1f;
		public bool enabled;
		public WrapMode wrapMode = WrapMode.Default;

		public float length
		{
			get { return clip != null ? clip.length : 1f; }
		}

		public float normalizedTime
		{
			get { return length > 0f ? time / length : 0f; }
			set { time = value * length; }
		}
	}

	public sealed class Animation : Behaviour
	{
		public AnimationClip clip;
		public bool playAutomatically = true;
		public WrapMode wrapMode = WrapMode.Default;
		Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		bool autoPlayed;

		// A clip that the object does not hold is blank: 1 s long.
		public AnimationState this[string name]
		{
			get
			{
				AnimationState state;
				if (!states.TryGetValue(name, out state))
				{
					state = new AnimationState();
					state.name = name;
					if (clip != null && clip.name == name)
						state.clip = clip;
					else
					{
						state.clip = new AnimationClip();
						state.clip.name = name;
					}
					state.wrapMode = state.clip.wrapMode != WrapMode.Default ? state.clip.wrapMode : wrapMode;
					states[name] = state;
				}
				return state;
			}
		}

		string DefaultName
		{
			get
			{
				if (clip == null)
				{
					clip = new AnimationClip();
					clip.name = name;
				}
				return clip.name;
			}
		}

		public bool isPlaying
		{
			get
			{
				foreach (AnimationState s in states.Values)
					if (s.enabled)
						return true;
				return false;
			}
		}

		public bool IsPlaying(string name)
		{
			AnimationState s;
			return states.TryGetValue(name, out s) && s.enabled;
		}

		public bool Play()
		{
			// With no clip set, DefaultName makes a blank clip named after the object and plays
			// it, where Unity's Play returns false when there is no default clip.
			return Play(DefaultName);
		}

		// Stops the others; a clip that is already playing goes on without rewinding.
		public bool Play(string animation)
		{
			AnimationState target = this[animation];
			foreach (AnimationState s in states.Values)
				if (s != target && s.enabled)
				{
					s.enabled = false;
					s.time = 0f;
				}
			target.enabled = true;
			autoPlayed = true;
			return true;
		}

		public void CrossFade(string animation)
		{
			Play(animation);
		}

		public void CrossFade(string animation, float fadeLength)
		{
			Play(animation);
		}

		public void Stop()
		{
			foreach (AnimationState s in states.Values)
			{
				s.enabled = false;
				s.time = 0f;
			}
		}

		public void Stop(string name)
		{
			AnimationState s;
			if (states.TryGetValue(name, out s))
			{
				s.enabled = false;
				s.time = 0f;
			}
		}

		public void Rewind()
		{
			foreach (AnimationState s in states.Values)
				s.time = 0f;
		}

		public void Rewind(string name)
		{
			this[name].time = 0f;
		}

		internal override void EngineUpdate()
		{
			if (!enabled)
				return;
			if (!autoPlayed && playAutomatically && clip != null)
				Play();
			autoPlayed = true;
			foreach (AnimationState s in states.Values)
			{
				if (!s.enabled)
					continue;
				s.time += Time.deltaTime * s.speed;
				bool loops = s.wrapMode == WrapMode.Loop || s.wrapMode == WrapMode.PingPong || s.wrapMode == WrapMode.ClampForever;
				if (!loops && (s.speed >= 0f ? s.time >= s.length : s.time <= 0f))
				{
					s.enabled = false;
					s.time = 0f;
				}
			}
		}

		internal override void OnCloned(Component source)
		{
			states = new Dictionary<string, AnimationState>();
			autoPlayed = false;
		}
	}

	public sealed class AudioClip : Object
	{
		public float length = 1f;
	}

	public enum AudioRolloffMode
	{
		Logarithmic = 0,
		Linear = 1,
		Custom = 2
	}

	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool mute;
		public bool loop;
		public bool bypassEffects;
		public float maxDistance = 500f;
		public AudioRolloffMode rolloffMode = AudioRolloffMode.Logarithmic;
		public float time;
		bool playing;
		// The one-shot clips still sounding, with the time each has left.
		List<float> oneShots = new List<float>();

		public bool isPlaying
		{
			get { return playing || oneShots.Count > 0; }
		}

		public void Play()
		{
			playing = clip != null;
			time = 0f;
		}

		public void Stop()
		{
			playing = false;
			time = 0f;
		}

		public void Pause()
		{
			playing = false;
		}

		public void PlayOneShot(AudioClip clip)
		{
			if (clip != null)
				oneShots.Add(clip.length);
		}

		/// <summary>
		/// volumeScale is ignored, where Unity scales the loudness of this one shot by it.
		/// </summary>
		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			PlayOneShot(clip);
		}

		internal override void EngineUpdate()
		{
			if (!enabled)
				return;
			float step = Time.deltaTime * pitch;
			for (int i = oneShots.Count - 1; i >= 0; i--)
				if ((oneShots[i] -= step) <= 0f)
					oneShots.RemoveAt(i);
			if (!playing)
				return;
			time += step;
			if (time >= clip.length)
			{
				if (loop)
					time -= clip.length;
				else
					Stop();
			}
		}

		internal override void OnCloned(Component source)
		{
			oneShots = new List<float>();
		}
	}

	public sealed class AudioListener : Behaviour
	{
		public static float volume = 1f;
		public static bool pause;
	}

	public class ParticleEmitter : Component
	{
		public bool enabled = true;
		public bool emit = true;
		public int particleCount;

		public void Emit()
		{
			particleCount++;
		}

		public void Emit(int count)
		{
			particleCount += count;
		}

		public void ClearParticles()
		{
			particleCount = 0;
		}
	}
}
