using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;

/// <summary>
/// Plays the game the way host/Program.cs does: loads scene "startGame" with a save folder of its own,
/// plays frames and clicks what the last frame drew.
/// </summary>
public class Play : IDisposable
{
	public readonly string root;
	public readonly string saveFolder;

	public Play(string root = null)
	{
		this.root = root ?? Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
		saveFolder = Path.Combine(this.root, "save");
		Directory.CreateDirectory(saveFolder);
		Start();
	}

	/// <summary>Starts the game (again), as a player would launch the app.</summary>
	public void Start()
	{
		Engine.Reset();
		Engine.AssetsPath = AssetsFolder();
		Engine.SaveFolder = saveFolder;
		Engine.Version = "1.1.09.00";
		Engine.LoadScene("startGame");
		Engine.Frame();
	}

	/// <summary>The repository's Assets folder, wherever the tests are built.</summary>
	static string AssetsFolder([CallerFilePath] string thisFile = "") =>
		Path.GetFullPath(Path.Combine(Path.GetDirectoryName(thisFile), "..", "..", "Assets"));

	public string CloudFolder => Path.Combine(root, "cloud");

	public void Wait(float seconds) => Engine.Wait(seconds);

	public GUI.Drawn Find(string text) =>
		GUI.LastFrame.LastOrDefault(d => d.Text == text && d.Rect.width > 0 && d.Rect.height > 0);

	public bool Shows(string text) => GUI.LastFrame.Any(d => d.Text != null && d.Text.Contains(text));

	public void Click(float x, float y)
	{
		Input.Press(x, y);
		Engine.Frame();
		Input.Release();
		Engine.Frame();
		Engine.Frame();
	}

	public void Click(string text)
	{
		GUI.Drawn drawn = Find(text);
		if (drawn == null) {
			throw new InvalidOperationException("nothing drawn named " + text + ": " + string.Join(" | ", GUI.LastFrame.Select(d => d.Text)));
		}
		Click(drawn.Rect.center.x, drawn.Rect.center.y);
	}

	public void Type(string text)
	{
		Input.Type(text);
		Engine.Frame();
	}

	/// <summary>Intro, English, Skip, the notice's Agree: up to the start menu.</summary>
	public void ToStartMenu()
	{
		Wait(3.2f);
		Click("btSkipIntro");
		Wait(3.2f);
		Click("btAgree");
		Wait(1f);
	}

	public void Dispose()
	{
		Engine.Reset();
		try { Directory.Delete(root, true); } catch (IOException) { }
	}
}
