// Stand-in for the audio part of the Unity engine: no sound device, every clip played is recorded.
using System.Collections.Generic;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		public AudioClip(string name)
		{
			this.name = name;
		}
	}

	public class AudioSource : Behaviour
	{
		// Every clip played, in order: Play records clip, PlayOneShot records its argument.
		public readonly List<AudioClip> played = new List<AudioClip>();

		public AudioClip clip
		{
			get;
			set;
		}

		public bool loop
		{
			get;
			set;
		}

		// True after Play until Stop.
		public bool isPlaying
		{
			get;
			private set;
		}

		public void Play()
		{
			if (clip == null)
			{
				return;
			}
			played.Add(clip);
			isPlaying = true;
		}

		public void Stop()
		{
			isPlaying = false;
		}

		public void PlayOneShot(AudioClip clip)
		{
			PlayOneShot(clip, 1f);
		}

		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			if (clip == null)
			{
				return;
			}
			played.Add(clip);
		}
	}
}
