using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

/// <summary>
/// Plays the game the way host/Program.cs does: loads scene "startGame" with a save folder of its own,
/// plays frames and clicks what the last frame drew. Also the steps the test files share: a saved
/// hero, continuing him from the start menu, waiting for a level, confirming hints, tapping the level.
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

	static Game_Control Game => UnityEngine.Object.FindObjectOfType<Game_Control>();

	/// <summary>A hero's save: that name, level (with the experience it takes) and stage.</summary>
	public static ArcadeData SavedHero(string name, int level = 1, int stage = 0)
	{
		ArcadeData hero = new ArcadeData();
		hero.player_name = name;
		hero.player_lvl = level;
		hero.player_exp = 200 * (level - 1) * (level - 1);
		hero.stageIndex = stage;
		return hero;
	}

	/// <summary>
	/// Starts the game again and continues a saved hero from the start menu's hero list; plays until
	/// his level is ready.
	/// </summary>
	public Game_Control Continue(string name)
	{
		Start();
		ToStartMenu();
		Click("pinup_" + name);
		Click("btStart");
		return UntilReady();
	}

	/// <summary>Plays frames until the level being loaded is ready.</summary>
	public Game_Control UntilReady()
	{
		for (int i = 0; i < 900 && (Game == null || Game.LevelLoadingEvent == null || !Game.LevelLoadingEvent.dungeonIsReadyToPlay); i++) {
			Engine.Frame();
		}
		Assert.True(Game.LevelLoadingEvent.dungeonIsReadyToPlay);
		return Game;
	}

	/// <summary>A new hero on stage 1 of Atrium, the first hints confirmed.</summary>
	public Game_Control NewStage(string name)
	{
		Game_Control game = GameSceneTests.NewRush(this, name);
		Engine.Frames(90);
		ConfirmHints();
		return game;
	}

	/// <summary>Taps OK on the tutorial hints that lock the screen.</summary>
	public void ConfirmHints()
	{
		for (int i = 0; i < 40 && (Game.hintsLockScreenTouch || Find("btOk") != null); i++) {
			if (Find("btOk") != null) {
				Click("btOk");
			} else {
				Engine.Frames(10);
			}
		}
	}

	/// <summary>Enemies stop noticing the hero (what the console's "ghost on" does), so walks are not fights.</summary>
	public void Calm()
	{
		foreach (Enemy_Control enemy in UnityEngine.Object.FindObjectsOfType<Enemy_Control>()) {
			enemy.AI.blind = true;
		}
	}

	/// <summary>Where a point of the level is on screen, in GUI coordinates (top left is 0,0).</summary>
	public static Vector3 OnScreen(Vector3 world)
	{
		Vector3 sp = Game.gameCam.GetComponent<Camera>().WorldToScreenPoint(world);
		return new Vector3(sp.x, 720f - sp.y, 0f);
	}

	/// <summary>Clicks where a point of the level is on screen.</summary>
	public void Tap(Vector3 world)
	{
		Vector3 gui = OnScreen(world);
		Click(gui.x, gui.y);
	}

	public void Dispose()
	{
		Engine.Reset();
		try { Directory.Delete(root, true); } catch (IOException) { }
	}
}
