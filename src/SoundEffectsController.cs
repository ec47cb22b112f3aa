using System.Collections.Generic;
using UnityEngine;

// Plays clips of Resources/Sounds on sources of one holder object; each play gets a handle
public static class SoundEffectsController
{
	static GameObject holder;
	static int lastHandle;
	static Dictionary<int, AudioSource> playingSources = new Dictionary<int, AudioSource>();

	public static int Play_By_Name_Delayed(string clipName)
	{
		return Play_By_Name_Delayed(clipName, false);
	}

	// Exact name when isStrongNameEqual, else the first clip whose name starts with clipName
	public static int Play_By_Name_Delayed(string clipName, bool isStrongNameEqual)
	{
		RemoveEnded();
		lastHandle++;
		foreach (AudioClip clip in Resources.LoadAll<AudioClip>("Sounds"))
		{
			if (isStrongNameEqual ? clip.name == clipName : clip.name.StartsWith(clipName))
			{
				if (!holder) holder = new GameObject("SoundEffectsController");
				AudioSource source = holder.AddComponent<AudioSource>();
				source.clip = clip;
				source.Play();
				playingSources[lastHandle] = source;
				break;
			}
		}
		return lastHandle; //a name without a clip still gets a handle, nothing plays
	}

	public static int StopAnd_Play_By_Name_Random(string[] clipNames, bool isStrongNameEqual)
	{
		StopAll();
		return Play_By_Name_Delayed(clipNames[Random.Range(0, clipNames.Length)], isStrongNameEqual);
	}

	// True while the clip of that handle is still playing
	public static bool IsThisClipPlaying(int handle)
	{
		AudioSource source;
		return playingSources.TryGetValue(handle, out source) && source && source.isPlaying;
	}

	public static void StopAll()
	{
		foreach (AudioSource source in playingSources.Values)
		{
			if (source)
			{
				source.Stop();
				Object.Destroy(source);
			}
		}
		playingSources.Clear();
	}

	// Finished or destroyed sources are dropped so they don't pile up on the holder
	static void RemoveEnded()
	{
		List<int> ended = new List<int>();
		foreach (KeyValuePair<int, AudioSource> pair in playingSources)
		{
			if (!pair.Value || !pair.Value.isPlaying) ended.Add(pair.Key);
		}
		foreach (int handle in ended)
		{
			if (playingSources[handle]) Object.Destroy(playingSources[handle]);
			playingSources.Remove(handle);
		}
	}
}
