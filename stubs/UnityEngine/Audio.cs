// Stand-in for Unity's sound: nothing is played; each part keeps the values it is given.
namespace UnityEngine
{
	public enum AudioType { MPEG, OGGVORBIS, WAV }

	public class AudioClip : Object
	{
	}

	public class AudioListener : Behaviour
	{
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public float volume = 1f;
		public float pitch = 1f;
		public bool isPlaying { get; private set; }

		public void Play() { isPlaying = clip != null; }
		public void Stop() { isPlaying = false; }
		/// <summary>The last clip played as a one-shot, and its volume scale.</summary>
		internal AudioClip lastOneShot;
		internal float lastOneShotVolume;

		public void PlayOneShot(AudioClip shot, float volumeScale = 1f) { lastOneShot = shot; lastOneShotVolume = volumeScale; }
	}
}
