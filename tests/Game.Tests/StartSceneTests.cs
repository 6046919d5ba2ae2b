/*
 * Tests the start scene through the same host: the intro and language picker, the notice,
 * creating, opening and deleting heroes, the mode dialog, cloud sign-in, the shop, the ranking and
 * the music mute. Most tests first write heroes straight to the save folder with SaveHero, then
 * call Start and ToStartMenu so the scene reads them. Assertions check both what was drawn last
 * frame and the files and settings left on disk. The engine collection at the end keeps these
 * tests from running alongside any other test collection.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The start scene's jobs, played through the host's way of driving the game: load "startGame", play
/// frames, click what was drawn. Tests share the engine's static state, so they run one at a time.
/// </summary>
[Collection("engine")]
public class StartSceneTests
{
	/// <summary>
	/// Comparing against the translated text keeps the assertions independent of the chosen
	/// language.
	/// </summary>
	static string T(string key) => Localization.Translate(key);

	static void SaveHero(Play play, string name, int level = 1, int stage = 0, string version = null)
	{
		// A version is written only when one is given, so the other heroes keep whatever version
		// SavedHero sets.
		ArcadeData hero = Play.SavedHero(name, level, stage);
		if (version != null) {
			hero.version = version;
		}
		FileIO.SaveArcadeGame(hero);
	}

	static void NewHero(Play play, string name)
	{
		// The input background is tapped first so that typed keys go to the name field.
		play.Click("inputBg");
		play.Type(name);
		play.Click("btStartNew");
		play.Wait(0.5f);
	}

	[Fact]
	public void IntroPicksEnglishAndTheNoticeLeadsToATranslatedStartMenu()
	{
		using (Play play = new Play()) {
			play.Wait(3.2f);
			play.Click("btChangeLanguage");
			Assert.Null(play.Find("btChangeLanguage"));
			Assert.True(play.Shows("English (100%)"));
			play.Click("flagEnglish");
			Assert.NotNull(play.Find("btChangeLanguage"));
			play.Click("btSkipIntro");
			play.Wait(1f);
			Assert.Null(play.Find("btAgree"));
			play.Wait(2.2f);
			play.Click("btAgree");
			play.Wait(1f);
			Assert.NotEqual("startcontrol.noSaveGames", T("startcontrol.noSaveGames"));
			Assert.True(play.Shows(T("startcontrol.noSaveGames")));
			Assert.True(play.Shows(T("startcontrol.toStartNewGameType")));
		}
	}

	[Fact]
	public void StartNewWritesTheHeroAndAsksForTheGameSceneButRefusesATwin()
	{
		using (Play play = new Play()) {
			play.ToStartMenu();
			NewHero(play, "Bob_7!");
			// The file name drops the underscore and exclamation mark, so "Bob_7!" is stored as
			// Bob7.
			Assert.True(File.Exists(Path.Combine(play.saveFolder, "Bob7.hgp")));
			Assert.Equal("game", Engine.LastSceneRequested);

			play.Start();
			play.ToStartMenu();
			Assert.True(play.Shows("Bob7"));
			// "BOB7" differs from "Bob7" only in case, yet it is refused: no game scene is
			// requested, there is still a single save, and the field falls back to the default
			// name.
			NewHero(play, "BOB7");
			Assert.NotEqual("game", Engine.LastSceneRequested);
			Assert.Single(Directory.GetFiles(play.saveFolder, "*.hgp"));
			Assert.NotNull(GUI.LastFrame.FirstOrDefault(d => d.Kind == "TextField" && d.Text == T("startcontrol.defaultNewPlayerName")));
		}
	}

	[Fact]
	public void ThePortraitOpensTheModeDialogAndHoldingDeleteRemovesTheHero()
	{
		using (Play play = new Play()) {
			SaveHero(play, "Ann", 3, 4);
			play.Start();
			play.ToStartMenu();
			Assert.True(play.Shows("Ann"));
			play.Click("pinup_Ann");
			Assert.True(play.Shows(T("startcontrol.mode.arcade.start") + " " + T("startcontrol.mode.arcade_rush.name") + "?"));
			// At this hero's level and stage the arena cannot be started, and the Start button is
			// not drawn.
			play.Click("btArenaOff");
			Assert.True(play.Shows(T("startcontrol.mode.arcade_arena.impossible")));
			Assert.DoesNotContain(GUI.LastFrame, d => d.Kind == "Button" && d.Text == "btStart");
			play.Click("btCancel");

			// Pressing delete for one second is not enough; the file survives. A press of 2.2
			// seconds removes it, and the menu then shows that there are no saved heroes.
			Input.Press(play.Find("btDeleteOff").Rect.center.x, play.Find("btDeleteOff").Rect.center.y);
			play.Wait(1f);
			Input.Release();
			play.Wait(0.1f);
			Assert.True(File.Exists(Path.Combine(play.saveFolder, "Ann.hgp")));
			Input.Press(play.Find("btDeleteOff").Rect.center.x, play.Find("btDeleteOff").Rect.center.y);
			play.Wait(2.2f);
			Input.Release();
			play.Wait(0.1f);
			Assert.False(File.Exists(Path.Combine(play.saveFolder, "Ann.hgp")));
			Assert.True(play.Shows(T("startcontrol.noSaveGames")));
		}
	}

	[Fact]
	public void TheModeDialogStartsRushAndOpensArenaOnlyAtTheLastStage()
	{
		using (Play play = new Play()) {
			SaveHero(play, "Cid", 20, 15);
			play.Start();
			play.ToStartMenu();
			play.Click("pinup_Cid");
			play.Click("btArenaOff");
			// With this hero's level and stage the arena prompt appears instead of the refusal Ann
			// got.
			Assert.True(play.Shows(T("startcontrol.mode.arcade.start") + " " + T("startcontrol.mode.arcade_arena.name") + "?"));
			play.Click("btRushOff");
			play.Click("btStart");
			play.Wait(0.3f);
			Assert.Equal("game", Engine.LastSceneRequested);
			// Starting writes the chosen hero, a continue flag and the rush mode into the settings
			// for the game scene to read.
			GameSettings settings = FileIO.LoadGameSettings();
			Assert.Equal("Cid", settings.gameToPlay);
			Assert.True(settings.continueArcadeSession);
			Assert.Equal(eArcadeMode.rush, settings.arcadeMode);
		}
	}

	[Fact]
	public void SignInWritesTheCloudAndACloudHeroComesBack()
	{
		using (Play play = new Play()) {
			SaveHero(play, "Dee", 2, 1);
			play.Start();
			play.ToStartMenu();
			play.Click("btSignIn");
			play.Wait(1f);
			Assert.True(File.Exists(Path.Combine(play.CloudFolder, "Dee.hgp")));
			Assert.True(File.Exists(Path.Combine(play.CloudFolder, FileNames.SETTINGS)));
			Assert.True(File.Exists(Path.Combine(play.CloudFolder, FileNames.STASH)));

			// Deleting the local copy shows that the second sign-in restores the hero from the
			// cloud folder.
			File.Delete(Path.Combine(play.saveFolder, "Dee.hgp"));
			play.Start();
			play.ToStartMenu();
			Assert.True(play.Shows(T("startcontrol.noSaveGames")));
			play.Click("btSignIn");
			play.Wait(1f);
			Assert.True(play.Shows("Dee"));
			Assert.True(File.Exists(Path.Combine(play.saveFolder, "Dee.hgp")));
		}
	}

	[Fact]
	public void TheShopAnswersUnpaidAndGrantsOnlyWhatIsPaid()
	{
		using (Play play = new Play()) {
			SaveHero(play, "Gus", 2, 1);
			play.Start();
			play.ToStartMenu();
			play.Click("btShop");
			Assert.True(play.Shows(string.Format(T("shop.soulpoints"), 0)));
			Assert.True(play.Shows(string.Format(T("shop.levelCap"), 8)));
			Assert.True(play.Shows(T("shop.noVip")));
			// These taps happen without a payment, so the level cap stays at 8, soul points at 0,
			// VIP stays off and no product is marked as bought.
			play.Click(T("shop.buyVip"));
			play.Click(string.Format(T("shop.upgrade"), 25));
			play.Click(string.Format(T("shop.freeSoulpoints"), 20));
			play.Wait(0.5f);
			Assert.True(play.Shows(string.Format(T("shop.levelCap"), 8)));
			Assert.True(play.Shows(string.Format(T("shop.soulpoints"), 0)));
			Assert.True(play.Shows(T("shop.noVip")));
			Assert.DoesNotContain(true, FileIO.LoadGameSettings().pidPurchased);

			// Marks this product as paid, so the same upgrade tap now raises the level cap to 25
			// and records the purchase.
			UnityEngine.Purchasing.StoreStandIn.SetPaidForTest("upgrade_1_atrium_android");
			play.Click(string.Format(T("shop.upgrade"), 25));
			play.Wait(0.5f);
			Assert.True(play.Shows(string.Format(T("shop.levelCap"), 25)));
			Assert.True(FileIO.LoadGameSettings().pidPurchased[(int)eProductID.upgrade_1_atrium_android]);
		}
	}

	[Fact]
	public void TheRankingScrollsByDraggingAndClosesAndMuteStopsTheMusic()
	{
		using (Play play = new Play()) {
			play.ToStartMenu();
			play.Click("btHighscore");
			Assert.True(play.Shows("Arena Ranking"));
			string[] before = GUI.LastFrame.Where(d => d.Kind == "Label").Select(d => d.Text).ToArray();
			Input.Press(900, 500);
			Engine.Frame();
			// Six moves of 40 pixels drag the list 240 pixels upward, a frame each, so the shown
			// labels change.
			for (int i = 1; i <= 6; i++) {
				Input.Move(900, 500 - 40 * i);
				Engine.Frame();
			}
			Input.Release();
			Engine.Frame();
			string[] after = GUI.LastFrame.Where(d => d.Kind == "Label").Select(d => d.Text).ToArray();
			Assert.NotEqual(before, after);
			// A tap at (100, 400) closes the ranking.
			play.Click(100, 400);
			Assert.False(play.Shows("Arena Ranking"));

			AudioSource music = GameObject.Find("startManager").GetComponent<AudioSource>();
			Assert.True(music.isPlaying);
			play.Click("btMute");
			Assert.False(music.isPlaying);
			play.Click("btUnMute");
			Assert.True(music.isPlaying);
		}
	}

	[Fact]
	public void ATamperedHeroIsResetAnUnreadableOneLeftOutAndAnOldSaveShowsTheResetNotice()
	{
		using (Play play = new Play()) {
			SaveHero(play, "Eve", 60, 3);
			SaveHero(play, "Fay", 2, 1, "1.1.08.20");
			File.WriteAllText(Path.Combine(play.saveFolder, "Zed.hgp"), "not a hero");
			play.Start();
			play.ToStartMenu();
			ArcadeData eve = FileIO.LoadArcadeGame("Eve");
			// Eve, saved at level 60 and stage 3, is rewritten on load with level 2 and 666 gold,
			// and the reset notice shows.
			Assert.Equal(2, eve.player_lvl);
			Assert.Equal(666, eve.gold);
			Assert.True(play.Shows(T("message.playerReset.00")));
			play.Click("pinup_Eve");
			// While the notice is up, tapping a portrait does not open the mode dialog.
			Assert.False(play.Shows(T("startcontrol.mode.arcade.start") + " " + T("startcontrol.mode.arcade_rush.name") + "?"));
			play.Click("btAgree");
			Assert.False(play.Shows(T("message.playerReset.00")));
			// Fay's older version string gets her marked for reset, and the unreadable Zed file
			// loads as null and is not listed.
			Assert.True(FileIO.LoadArcadeGame("Fay").getReset);
			Assert.Null(FileIO.LoadArcadeGame("Zed"));
			Assert.False(play.Shows("Zed"));
		}
	}
}

/// <summary>
/// All tests marked with this collection run one at a time and never alongside another collection,
/// since they share the engine's static state.
/// </summary>
[CollectionDefinition("engine", DisableParallelization = true)]
public class EngineCollection { }
