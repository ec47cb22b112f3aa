using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;

// The engine's state is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the game afresh in the menu, as the example does, with its own data folder and
/// an empty gallery folder, and runs the example's commands.
/// </summary>
public abstract class GameTest : IDisposable
{
	protected readonly string data = Path.Combine(Path.GetTempPath(), "paint-test-" + Guid.NewGuid().ToString("N"));

	protected GameTest()
	{
		Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", data);
		ClearGallery();
		Host.Reset();
		Scenes.Register();
		Run("scene menu");
	}

	public void Dispose()
	{
		Host.Reset();
		ClearGallery();
		if (Directory.Exists(data)) Directory.Delete(data, true);
	}

	// GalleryReader keeps drawings in the phone's DCIM folder, else under the data path.
	protected string GalleryFolder
	{
		get { return Directory.Exists("/storage/emulated/0/DCIM/HippoPaint") ? "/storage/emulated/0/DCIM/HippoPaint" : Path.Combine(data, "HippoPaint"); }
	}

	void ClearGallery()
	{
		foreach (string file in Directory.Exists(GalleryFolder) ? Directory.GetFiles(GalleryFolder) : new string[0]) File.Delete(file);
	}

	protected static void Run(params string[] lines)
	{
		foreach (string line in lines) Commands.Run(line);
	}

	protected static T Find<T>(string path) { return Commands.Find(path).GetComponent<T>(); }

	/// <summary>
	/// What the commands print.
	/// </summary>
	protected static string Logged(params string[] lines)
	{
		TextWriter console = Console.Out;
		StringWriter log = new StringWriter();
		Console.SetOut(log);
		try { Run(lines); }
		finally { Console.SetOut(console); }
		return log.ToString();
	}

	/// <summary>
	/// The voice clips that play during the next seconds.
	/// </summary>
	protected static HashSet<string> Heard(float seconds)
	{
		HashSet<string> heard = new HashSet<string>();
		for (int i = 0; i < seconds * 60; i++)
		{
			Host.Frame();
			GameObject holder = GameObject.Find("SoundEffectsController");
			if (holder) heard.UnionWith(holder.GetComponentsInChildren<AudioSource>().Where(s => s.isPlaying).Select(s => s.clip.name));
		}
		return heard;
	}

	/// <summary>
	/// A drawing of one colour, saved into the gallery as the painting screen saves it.
	/// </summary>
	protected static byte[] Drawing(Color color)
	{
		Texture2D texture = new Texture2D(8, 8);
		texture.SetPixels32(Enumerable.Repeat((Color32)color, 64).ToArray());
		return texture.EncodeToPNG();
	}
}
