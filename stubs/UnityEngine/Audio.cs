// Stand-in for Unity 4's UnityEngine: AudioClip and AudioSource, keeping state only (nothing is heard).
using System.Collections.Generic;

namespace UnityEngine {
	public sealed class AudioClip : Object {
	}

	public sealed class AudioSource : Behaviour {
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public bool loop { get; set; }
		public bool isPlaying { get; private set; }

		public void Play ()
		{
			isPlaying = true;
		}

		public void PlayDelayed (float delay)
		{
			// The delay is ignored and isPlaying turns true at once, whereas Unity starts playback
			// after the delay.
			isPlaying = true;
		}

		public void Pause ()
		{
			isPlaying = false;
		}

		public void Stop ()
		{
			isPlaying = false;
		}

		public void PlayOneShot (AudioClip clip, float volumeScale = 1f)
		{
			isPlaying = true;
		}

		internal override void CopyFrom (Component source, Dictionary<Object, Object> map)
		{
			base.CopyFrom (source, map);
			var a = (AudioSource)source;
			clip = a.clip;
			volume = a.volume;
			loop = a.loop;
		}
	}
}
