// Stand-in for a third-party audio plug-in: plays music clips of Resources/Sounds on one looped source kept across scenes.
using UnityEngine;

public static class AudioController
{
	static AudioSource musicSource;

	public static void PlayMusic(string audioID, Transform parent)
	{
		foreach (AudioClip clip in Resources.LoadAll<AudioClip>("Sounds"))
		{
			if (clip.name == audioID)
			{
				GetMusicSource().clip = clip;
				musicSource.loop = true;
				musicSource.Play();
				return;
			}
		}
		Debug.Log("AudioController: no music named " + audioID);
	}

	public static void SetMusicVolume(float volume)
	{
		GetMusicSource().volume = volume;
	}

	// Recreated when missing
	static AudioSource GetMusicSource()
	{
		if (!musicSource)
		{
			GameObject go = new GameObject("AudioController");
			Object.DontDestroyOnLoad(go);
			musicSource = go.AddComponent<AudioSource>();
		}
		return musicSource;
	}
}
