// Part of the Unity stand-in (Unity itself is not rebuilt): audio without a device. A source plays
// for its clip's length of game time.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length { get; private set; }

		internal AudioClip(string name, float length)
		{
			this.name = name;
			this.length = length;
		}
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;
		bool playing;
		double playStart;

		public bool isPlaying
		{
			get { return playing && clip != null && (loop || Host.time - playStart < clip.length); }
		}

		public void Play()
		{
			playing = true;
			playStart = Host.time;
		}

		public void Stop() { playing = false; }

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume = 1f)
		{
			if (clip == null) return;
			GameObject go = new GameObject("One shot audio");
			go.transform.position = position;
			AudioSource source = go.AddComponent<AudioSource>();
			source.clip = clip;
			source.volume = volume;
			source.Play();
			Object.Destroy(go, clip.length);
		}
	}
}
