// Stand-in for the Unity engine: AudioClip and AudioSource as plain holders; a playing source's time runs with Time.time.
using System.Collections.Generic;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		/// <summary>Seconds; the stand-in has no decoder, so this is what the host or a test sets (default 1s).</summary>
		public float length = 1f;
	}

	/// <summary>Holds what is set; time advances with Time.time while playing and playing stops at the clip's end unless loop.</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		public bool mute;
		/// <summary>Every PlayOneShot clip, in order.</summary>
		public readonly List<AudioClip> oneShots = new List<AudioClip>();
		bool playing, paused;
		float startTime, startPos;

		float Position
		{
			get
			{
				float pos = startPos + (playing && !paused ? (Time.time - startTime) * pitch : 0f);
				float len = clip != null ? clip.length : 0f;
				if (len <= 0f) return 0f;
				return loop ? pos % len : Mathf.Min(pos, len);
			}
		}
		public bool isPlaying { get { return playing && !paused && (loop || clip == null || startPos + (Time.time - startTime) * pitch < clip.length); } }
		public float time
		{
			get { return playing ? Position : startPos; }
			set { startPos = value; startTime = Time.time; }
		}

		public void Play() { playing = true; paused = false; startPos = 0f; startTime = Time.time; }
		public void Stop() { playing = false; paused = false; startPos = 0f; }
		public void Pause() { if (playing && !paused) { startPos = Position; paused = true; } }
		public void UnPause() { if (paused) { paused = false; startTime = Time.time; } }
		public void PlayOneShot(AudioClip c) { oneShots.Add(c); }
		public void PlayOneShot(AudioClip c, float volumeScale) { oneShots.Add(c); }
	}
}
