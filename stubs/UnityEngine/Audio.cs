// Stand-in for the Unity engine (UnityEngine.dll): AudioSource, AudioClip and AudioListener as value holders.
// No sound is made: a sound that is played ends within the same call, so nothing is playing afterwards.
namespace UnityEngine
{
	public sealed class AudioClip : Object { }

	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;

		public void Play() { }
		public void Stop() { }
		public bool isPlaying { get { return false; } }
		// The playback position; always at the start, since nothing plays.
		public float time { get { return 0f; } }
	}

	public sealed class AudioListener : Behaviour { }
}
