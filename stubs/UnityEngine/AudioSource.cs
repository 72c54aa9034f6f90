// Stand-in for the Unity engine: AudioSource (keeps its settings and a playing state; plays nothing).
using System;

namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		[NonSerialized] bool played;
		[NonSerialized] bool playing;
		[NonSerialized] bool paused;
		[NonSerialized] float startTime;

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool playOnAwake { get; set; } = true;

		public bool isPlaying
		{
			get
			{
				bool on = played ? playing : playOnAwake && isActiveAndEnabled;
				// Playback length ignores pitch, unlike Unity, where pitch sets how fast the clip
				// plays.
				return on && !paused && clip != null && (loop || Time.time - startTime < clip.length);
			}
		}

		public void Play()
		{
			played = playing = true;
			paused = false;
			startTime = Time.time;
		}

		public void Stop()
		{
			played = true;
			playing = paused = false;
		}
	}
}
