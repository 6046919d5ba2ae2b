/*
 * Drives the in-game options window, minimap fog, stage messages, quit-and-resume and the cheat
 * console through simulated taps, then checks game objects, saved settings and files. Each test
 * opens a Play session, starts a stage or resumes a saved hero, and asserts on the live
 * components. The static properties look those components up again on every access, so they stay
 * valid after Resume loads a new scene. WalkFar and the two fog readers are shared by both minimap
 * tests.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The options window, the minimap, the on-screen messages, saving and resuming, and the cheat
/// console, played with taps on the 1280x720 screen.
/// </summary>
[Collection("engine")]
public class OptionsTests
{
	/// <summary>
	/// Looked up anew on each access, so a reference taken before Resume is not reused once the
	/// scene has been reloaded.
	/// </summary>
	static Game_Control Game => UnityEngine.Object.FindObjectOfType<Game_Control>();
	static Player_Control Hero => UnityEngine.Object.FindObjectOfType<Player_Control>();
	static GUI_Inventory Inventory => UnityEngine.Object.FindObjectOfType<GUI_Inventory>();
	static MinimapControl Minimap => UnityEngine.Object.FindObjectOfType<MinimapControl>();

	/// <summary>Starts the app again and continues the hero from the start menu's hero list.</summary>
	static void Resume(Play play, string name)
	{
		// Hints come up after the 90 frames of loading; confirming them clears the screen so later
		// taps reach the options button.
		play.Continue(name);
		Engine.Frames(90);
		play.ConfirmHints();
	}

	/// <summary>The cheat console has no opener a player can reach (a developer sets the inspector value
	/// guiCheatActive); it is opened as that value would, and its own buttons are tapped.</summary>
	static void Cheat(Play play, string command, string button = "<ENTER>")
	{
		// The console is opened only when it is closed, so a call after a command that left it
		// open, such as a mismatch, types straight into it.
		if (!Game.guiCheatActive) {
			Game.setGUI(eGuiMode.cheat, true);
			Engine.Frame();
		}
		play.Type(command);
		play.Click(button);
	}

	/// <summary>Fog pixels of the minimap that are cleared.</summary>
	static int Cleared() => Minimap.texFoW.GetPixels().Count(c => c.r > 0.5f);

	/// <summary>
	/// Integer division maps a square of scaleFoW tiles onto one fog pixel. For example, tile (10,
	/// 7) with scaleFoW 2 reads pixel row 3, column 5, at index 3 * width + 5. A red channel above
	/// 0.5 counts as cleared.
	/// </summary>
	static bool ClearedAt(Vector2Int tile)
	{
		Texture2D fog = Minimap.texFoW;
		return fog.GetPixels()[(tile.y / Minimap.scaleFoW) * fog.width + tile.x / Minimap.scaleFoW].r > 0.5f;
	}

	/// <summary>Taps the open floor tile on screen farthest from the hero and waits until he is there
	/// (and for the hints that come up on the way).</summary>
	static Vector2Int WalkFar(Play play)
	{
		Dungeon_Control dungeon = UnityEngine.Object.FindObjectOfType<Dungeon_Control>();
		Camera cam = Game.gameCam.GetComponent<Camera>();
		Vector2Int goal = Hero.movement.tile;
		// goal starts at the hero's own tile, so if no farther tile qualifies the tap lands where
		// he already stands.
		for (int x = 0; x < dungeon.mapRange.x; x++) {
			for (int y = 0; y < dungeon.mapRange.y; y++) {
				Vector2Int tile = new Vector2Int(x, y);
				Vector3 sp = cam.WorldToScreenPoint(Dungeon_Control.Tile2Pos(tile));
				// sp.z > 0 keeps tiles in front of the camera, and the 100-pixel margin keeps the
				// tap away from the screen edges and the buttons on them.
				if (dungeon.TileIsEmpty(tile) && sp.z > 0 && sp.x > 100 && sp.x < 1180 && sp.y > 100 && sp.y < 620
					&& Vector2Int.Distance(tile, Hero.movement.tile) > Vector2Int.Distance(goal, Hero.movement.tile)) {
					goal = tile;
				}
			}
		}
		play.Tap(Dungeon_Control.Tile2Pos(goal));
		// Gives up after 300 frames; the Assert below then fails if the hero never arrived.
		for (int i = 0; i < 300 && Hero.movement.tile != goal; i++) {
			Engine.Frame();
		}
		Assert.Equal(goal, Hero.movement.tile);
		play.ConfirmHints();
		return goal;
	}

	[Fact]
	public void ASettingChangedInTheOptionsIsInEffectAndStillSetAfterStartingAgain()
	{
		using (Play play = new Play()) {
			play.NewStage("Bob");
			Assert.True(Hero.AI.autoFightModeOn);
			Assert.Null(play.Find("black"));
			play.Click("btOptions");
			// Each option is a toggle button labelled with its current state, so tapping
			// "Autofight: on" turns it off and "FPS: off" turns the FPS readout on.
			play.Click("Autofight: on");
			play.Click("Video");
			play.Click("FPS: off");
			play.Click("Close");
			Assert.False(Hero.AI.autoFightModeOn);
			Assert.NotNull(play.Find("black"));

			// Resume reloads from disk, so both settings passing again shows they were written,
			// not just held in memory.
			Resume(play, "Bob");
			Assert.False(Hero.AI.autoFightModeOn);
			Assert.NotNull(play.Find("black"));
			play.Click("btOptions");
			Assert.NotNull(play.Find("Autofight: off"));
		}
	}

	[Fact]
	public void WithFogOffClosingTheOptionsAgainLeavesTheLightAsItWas()
	{
		using (Play play = new Play()) {
			play.NewStage("Bob");
			Light light = Game.ambientLight;
			float dark = light.intensity;
			play.Click("btOptions");
			play.Click("Video");
			play.Click("Fog: on");
			play.Click("Close");
			float bright = light.intensity;
			// Turning fog off ("Fog: on" is its label while on) raises the ambient light by a
			// factor of 1.5, compared to three decimal places.
			Assert.Equal(dark * 1.5f, bright, 3);
			// Opening and closing the options twice more must not raise the light again, for
			// example to 2.25 times the dark level.
			for (int i = 0; i < 2; i++) {
				play.ConfirmHints();
				play.Click("btOptions");
				play.Click("Close");
			}
			Assert.Equal(bright, light.intensity, 3);
			play.ConfirmHints();
			play.Click("btOptions");
			play.Click("Fog: off");
			play.Click("Close");
			Assert.Equal(dark, light.intensity, 3);
		}
	}

	[Fact]
	public void TheMinimapClearsItsFogAroundTheHeroAsHeWalks()
	{
		using (Play play = new Play()) {
			play.NewStage("Bob");
			Assert.True(Minimap.GetComponent<Renderer>().enabled);
			int before = Cleared();
			Assert.True(before > 0);
			Vector2Int goal = WalkFar(play);
			// The hero's destination is cleared, and the map is still not fully cleared, so
			// clearing stays local to where he has been.
			Assert.True(ClearedAt(goal));
			Assert.True(Cleared() > before);
			Assert.True(Cleared() < Minimap.texFoW.width * Minimap.texFoW.height);
		}
	}

	[Fact]
	public void TheStageOpensWithItsNameAndAGreetingThatFadesAway()
	{
		using (Play play = new Play()) {
			GameSceneTests.NewRush(play, "Bob");
			string greeting = Localization.Translate("message.stage.start");
			Assert.True(play.Shows(greeting));
			Assert.True(play.Shows("Atrium 1 (Atrium)"));
			// The version line stays on screen with the stage name; only the greeting is gone
			// after six seconds.
			Assert.True(play.Shows("early access 1.1.09.00"));
			play.Wait(6f);
			Assert.False(play.Shows(greeting));
			Assert.True(play.Shows("Atrium 1 (Atrium)"));
		}
	}

	[Fact]
	public void TheRunLeftFromTheOptionsInTheHubResumesFromTheHeroListWithItsItems()
	{
		using (Play play = new Play()) {
			// a hero further on: he has been to the hub, with gold and an amulet in his bag
			ArcadeData kim = Play.SavedHero("Kim", 3, 1);
			kim.deflowered = true;
			kim.gold = 300;
			StoryData.ItemSave amulet = new StoryData.ItemSave();
			amulet.serial = "kim-amulet";
			amulet.nameID = amulet.key_nameID = "item.base.amulet";
			amulet.type = eItemType.amulet;
			amulet.quality = eItemQuality.lowQ;
			amulet.identified = true;
			amulet.iconTexturePath = "Items/Icons/Amulet";
			amulet.iconSize = 1;
			amulet.qLvl = 1;
			kim.inventoryItem = new List<List<StoryData.ItemSave>> { new List<StoryData.ItemSave> { amulet } };
			FileIO.SaveArcadeGame(kim);

			Resume(play, "Kim");
			Assert.Equal(eLevelType.hub, Game.dungeon.type);
			Assert.Equal("kim-amulet", Inventory.bag[0][0].serial);
			Assert.Equal(300, Inventory.gold);
			// In the hub the minimap is not drawn.
			Assert.False(Minimap.GetComponent<Renderer>().enabled);
			Cheat(play, "gold 100");
			play.Click("btOptions");
			play.Click("Quit");
			// Quitting requests the start scene and writes the hero's portrait image, which the
			// start menu then shows as a pinup button.
			Assert.Equal("startGame", Engine.LastSceneRequested);
			Assert.True(File.Exists(Path.Combine(play.saveFolder, "Kim_pinup.png")));
			Assert.NotNull(play.Find("pinup_Kim"));

			Resume(play, "Kim");
			Assert.Equal(eLevelType.hub, Game.dungeon.type);
			Assert.Equal("kim-amulet", Inventory.bag[0][0].serial);
			// 300 saved gold plus 100 from the console gives 400, so quitting saved the gold
			// gained since resuming.
			Assert.Equal(400, Inventory.gold);
		}
	}

	[Fact]
	public void GoldInTheConsoleAddsGoldAndAnUnknownCommandIsAnsweredAsAMismatch()
	{
		using (Play play = new Play()) {
			play.NewStage("Bob");
			int gold = Inventory.gold;
			Cheat(play, "gold 100");
			Assert.Equal(gold + 100, Inventory.gold);
			// A recognised command closes the console.
			Assert.False(Game.guiCheatActive);

			Cheat(play, "fly away");
			Assert.True(Game.guiCheatActive);
			Assert.NotNull(play.Find("Syntax Mismatch !"));
			play.Click("<ESCAPE>");
			Assert.False(Game.guiCheatActive);
			// The mismatch changes nothing; Escape only closes the console.
			Assert.Equal(gold + 100, Inventory.gold);
		}
	}

	[Fact]
	public void AQualityChosenInTheOptionsIsAppliedOnCloseWithItsShadows()
	{
		using (Play play = new Play()) {
			play.NewStage("Bob");
			Assert.Equal(3, QualitySettings.GetQualityLevel());
			play.Click("btOptions");
			play.Click("Video");
			// The minus button only moves the shown value from 3 to 2; the quality level itself
			// changes on Close.
			play.Click("-");
			Assert.NotNull(play.Find("Quality: 2.00"));
			Assert.Equal(3, QualitySettings.GetQualityLevel());
			play.Click("Close");
			Assert.Equal(2, QualitySettings.GetQualityLevel());
			// At quality 2 the torch casts hard shadows.
			Assert.Equal(LightShadows.Hard, Game.torchLight.shadows);
		}
	}

	[Fact]
	public void AMutedChannelIsSilentAndAVolumeStepSetsItsLevelInDecibels()
	{
		using (Play play = new Play()) {
			play.NewStage("Bob");
			UnityEngine.Audio.AudioMixer mixer = Game.mixerMaster.audioMixer;
			float music = Game.gameSettings.audioVolume[(int)eAudioMixerType.Music];
			play.Click("btOptions");
			play.Click("Audio");
			play.Click("Master mute: off");
			// The Music row is found by the start of its label; a tap at x 495 on that row lowers
			// the volume by one step, as the expected level below shows.
			GUI.Drawn musicLabel = GUI.LastFrame.First(d => d.Text != null && d.Text.StartsWith("Music: "));
			play.Click(495f, musicLabel.Rect.center.y);
			play.Click("Close");
			float db;
			mixer.GetFloat("VolumeMaster", out db);
			// A muted channel reads -80 dB.
			Assert.Equal(-80f, db);
			mixer.GetFloat("VolumeMusic", out db);
			// The level is 20·log10 of the stored volume less one 0.1 step. For example, 0.8 steps
			// down to 0.7 and gives about -3.098 dB.
			Assert.Equal(20f * Mathf.Log(music - 0.1f, 10f), db, 3);
			// The mute is also written to the settings file, not just set on the mixer.
			Assert.True(FileIO.LoadGameSettings().audioMute[(int)eAudioMixerType.Master]);
		}
	}

	[Fact]
	public void AHiddenMinimapKeepsItsFogAndShowingItAgainClearsAroundTheHero()
	{
		using (Play play = new Play()) {
			play.NewStage("Bob");
			play.Click("btOptions");
			play.Click("Minimap: on");
			play.Click("Close");
			Assert.False(Minimap.GetComponent<Renderer>().enabled);
			int before = Cleared();
			Vector2Int goal = WalkFar(play);
			// While hidden, the minimap clears no fog, even at the tile the hero walked to.
			Assert.Equal(before, Cleared());
			Assert.False(ClearedAt(goal));

			play.Click("btOptions");
			play.Click("Minimap: off");
			play.Click("Close");
			Assert.True(Minimap.GetComponent<Renderer>().enabled);
			// Showing it again clears around the hero's current tile at once, without further
			// walking.
			Assert.True(ClearedAt(goal));
		}
	}
}
