// Stand-in for the Unity engine: AudioClip, AudioSource and Handheld (nothing is played; values are kept).
namespace UnityEngine
{
	public class AudioClip : Object
	{
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public bool loop { get; set; }
		public float volume { get; set; } = 1f;
		public void Play() { }
		public void Stop() { }
		public void PlayOneShot(AudioClip clip) { }
	}

	public static class Handheld
	{
		public static void Vibrate() { }
	}
}
