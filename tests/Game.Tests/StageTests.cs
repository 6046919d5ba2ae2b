/*
 * Tests the game's triggers, stage travel, reward screen, hints and quests by tapping screen
 * points as a player would, through the shared Play driver. Each test first sets up a hero, either
 * fresh on stage 1 through NewStage or saved at a stage and continued into the hub through
 * ContinueInHub. Use then taps toward a trigger, via TapToward, until a condition such as a Dialog
 * predicate holds. ContinueTo presses the dialog's Continue and plays frames until the target
 * level type is ready. KillOne and Reward build on the same steps. The Game and Hero properties
 * search the scene on every read, so they still find the right objects after a level reload
 * replaces them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Triggers, stage navigation, the reward screen, tutorial hints and quests, played with taps
/// on the 1280x720 screen: on a trigger, on the floor on the way to it, on a dialog's buttons.
/// </summary>
[Collection("engine")]
public class StageTests
{
	/// <summary>
	/// Searched anew on each access, so a test that keeps reading Game across a level change sees
	/// the Game_Control that is current.
	/// </summary>
	static Game_Control Game => UnityEngine.Object.FindObjectOfType<Game_Control>();
	static Player_Control Hero => UnityEngine.Object.FindObjectOfType<Player_Control>();

	/// <summary>
	/// Nearest trigger first, so index 0 is the one closest to the hero; with no trigger of that
	/// type the list is empty and indexing it throws.
	/// </summary>
	static List<TriggerClass> Triggers(eTriggerType type) =>
		UnityEngine.Object.FindObjectsOfType<TriggerClass>().Where(t => t.type == type)
			.OrderBy(t => Vector3.Distance(t.transform.position, Hero.transform.position)).ToList();

	/// <summary>A hero saved at a stage, continued from the start menu: the run resumes in the hub.</summary>
	static void ContinueInHub(Play play, string name, int stage, int level = 1)
	{
		// The save is built with the level's experience and the stage, then written before
		// Continue restarts the game and picks the hero by his portrait.
		ArcadeData hero = Play.SavedHero(name, level, stage);
		hero.deflowered = true;
		FileIO.SaveArcadeGame(hero);
		play.Continue(name);
		// Thirty frames let the hub settle before its level type is checked.
		Engine.Frames(30);
		Assert.Equal(eLevelType.hub, Game.dungeon.type);
	}

	/// <summary>A point a player can tap: on screen, away from the edges, buttons and the HUD's icons.</summary>
	static bool Tappable(Vector3 p) =>
		p.x > 60f && p.x < 1220f && p.y > 60f && p.y < 660f && !GUI.LastFrame.Any(d => (d.Kind == "Button" || (d.Kind == "DrawTexture" && d.Rect.width <= 200f))
			&& new Rect(d.Rect.x - 20f, d.Rect.y - 20f, d.Rect.width + 40f, d.Rect.height + 40f).Contains(new Vector2(p.x, p.y)));

	/// <summary>
	/// Where to tap to get to a point of the level: the point itself when it is on screen, else the
	/// free floor tile on screen nearest to it (the hero finds the way there).
	/// </summary>
	static Vector3 TapToward(Vector3 goal)
	{
		// A goal that already lies on a tappable spot is tapped directly; Tappable keeps 60 pixels
		// from each edge and 20 pixels from any button or small texture, so (700, 400) passes on
		// an empty screen.
		Vector3 onScreen = Play.OnScreen(goal);
		if (Tappable(onScreen)) {
			return onScreen;
		}
		Dungeon_Control dungeon = UnityEngine.Object.FindObjectOfType<Dungeon_Control>();
		// If no tile qualifies, the fallback is the hero's own screen point.
		Vector3 best = Play.OnScreen(Hero.transform.position);
		float bestDist = float.MaxValue;
		// Every tile of the active map is tried; the one kept is empty, tappable on screen, and
		// nearest the goal in world distance. The strict comparison keeps the first tile found
		// among equal distances.
		for (int x = 0; x < dungeon.activeTileMap.GetLength(0); x++) {
			for (int y = 0; y < dungeon.activeTileMap.GetLength(1); y++) {
				Vector2Int tile = new Vector2Int(x, y);
				Vector3 world = Dungeon_Control.Tile2Pos(tile);
				Vector3 tap = Play.OnScreen(world);
				float dist = Vector3.Distance(world, goal);
				if (dist < bestDist && dungeon.TileIsEmpty(tile) && Tappable(tap)) {
					bestDist = dist;
					best = tap;
				}
			}
		}
		return best;
	}

	/// <summary>Taps the trigger, or the floor on the way to it while it is off screen, until done() holds.</summary>
	static void Use(Play play, TriggerClass trigger, Func<bool> done)
	{
		// done is checked before each round, so a condition that already holds causes no tap. Each
		// round confirms hints that would swallow the tap, blinds any newly spawned enemies, taps
		// once and plays 45 frames. There are at most 30 rounds.
		for (int i = 0; i < 30 && !done(); i++) {
			play.ConfirmHints();
			play.Calm();
			Vector3 tap = TapToward(trigger.transform.position);
			play.Click(tap.x, tap.y);
			Engine.Frames(45);
		}
		// Reaching here with done still false means 30 rounds were not enough, and the test fails
		// at this point.
		Assert.True(done());
	}

	/// <summary>
	/// Returns a predicate read later, on each call of done, so it sees the message state of the
	/// moment. It holds only while the message GUI is shown with that type and a request is active.
	/// </summary>
	static Func<bool> Dialog(eMessageType type) => () => Game.message.showGUI && Game.message.type == type && Game.message.requestActive;

	/// <summary>Taps a dialog's Continue and plays until the level it leads to is ready.</summary>
	static void ContinueTo(Play play, eLevelType level)
	{
		// The wait gives the dialog time to draw its button; Click throws when btContinue is not
		// in the last frame.
		Engine.Frames(30);
		play.Click("btContinue");
		// The wait ends on the first frame where the type matches, the dungeon is ready and
		// loading is no longer in progress; after 900 frames the assertion below reports a wrong
		// level.
		for (int i = 0; i < 900 && !(Game.dungeon.type == level && Game.LevelLoadingEvent.dungeonIsReadyToPlay && !Game.LevelLoadingEvent.inProgress); i++) {
			Engine.Frame();
		}
		Assert.Equal(level, Game.dungeon.type);
		Engine.Frames(30);
	}

	static Game_Control NewStage(Play play, string name)
	{
		Game_Control game = play.NewStage(name);
		// Enemies stop noticing the hero, so his walks to triggers are not interrupted by fights.
		play.Calm();
		return game;
	}

	[Fact]
	public void ATappedChestOpensOnceAndDropsItsLoot()
	{
		using (Play play = new Play()) {
			NewStage(play, "Cal");
			floorLoot loot = UnityEngine.Object.FindObjectOfType<floorLoot>();
			Assert.Empty(loot.floorItems);
			TriggerClass chest = Triggers(eTriggerType.chest)[0];

			// Use keeps tapping until the chest reports open.
			Use(play, chest, () => chest.open);
			Engine.Frames(30);
			int dropped = loot.floorItems.Count;
			Assert.True(dropped > 0);
			// Every dropped item lies within 3 units of the chest.
			Assert.All(loot.floorItems, l => Assert.True(Vector3.Distance(l.pos, chest.transform.position) < 3f));

			play.ConfirmHints();
			// A second tap on the open chest must leave the floor item count unchanged.
			play.Tap(chest.transform.position);
			Engine.Frames(45);
			Assert.Equal(dropped, loot.floorItems.Count);
		}
	}

	[Fact]
	public void AShrineGivesItsPowerUpForItsTime()
	{
		using (Play play = new Play()) {
			NewStage(play, "Sia");
			Player_Control hero = Hero;
			Trigger_Manager triggers = UnityEngine.Object.FindObjectOfType<Trigger_Manager>();
			// The base life regeneration is read before the shrine adds to it.
			float regeneration = hero.getComp(hero.component, eCompType.lifeReg).x;
			TriggerClass shrine = Triggers(eTriggerType.shrine)[0];
			Assert.Equal(eShrineType.heal, shrine.shrineType);

			Use(play, shrine, () => shrine.activated);
			Assert.True(hero.powerUp.active);
			Assert.Equal(ePowerUp.heal, hero.powerUp.type);
			// The heal power-up adds exactly shrineValue on top of the base.
			Assert.Equal(regeneration + triggers.shrineValue, hero.getComp(hero.component, eCompType.lifeReg).x);

			// The extra second carries the wait past shrineDuration, so the power-up must have
			// ended.
			play.Wait(triggers.shrineDuration + 1f);
			Assert.False(hero.powerUp.active);
			Assert.Equal(regeneration, hero.getComp(hero.component, eCompType.lifeReg).x);
		}
	}

	[Fact]
	public void TheIdentifyShrineIdentifiesWhatTheHeroCarriesAndTheRepairShrineRepairsWhatHeWears()
	{
		using (Play play = new Play()) {
			NewStage(play, "Ivo");
			GUI_Inventory inventory = UnityEngine.Object.FindObjectOfType<GUI_Inventory>();
			ItemClass found = UnityEngine.Object.FindObjectOfType<item_control>().GetItem(eItemType.helm, eItemQuality.magic, 1);
			found.identified = false;
			// An unidentified magic helm is placed in the first cell of the first bag page.
			inventory.bag[0][0] = found;
			// The first worn item that has durability at all is set to 1, so a repair is visible.
			ItemClass worn = inventory.body.First(i => i != null && i.maxDurability > 0);
			worn.durability = 1;
			TriggerClass shrine = Triggers(eTriggerType.shrine)[0];

			shrine.shrineType = eShrineType.identify;
			Use(play, shrine, () => shrine.activated);
			Assert.True(found.identified);
			// The identify shrine leaves wear alone.
			Assert.Equal(1, worn.durability);

			// The used shrine is reset so the same one answers a second touch with a new type.
			shrine.activated = false;
			shrine.countTouch = 0;
			shrine.shrineType = eShrineType.repair;
			Use(play, shrine, () => shrine.activated);
			Assert.Equal(worn.maxDurability, worn.durability);
		}
	}

	[Fact]
	public void TheHubEntryLeadsToTheNextStageWhoseHellgateLeadsToHellAndBackToTheHub()
	{
		using (Play play = new Play()) {
			ContinueInHub(play, "Nav", 0);
			// The hub's entry spawn is kept, to compare against where the hero lands on his
			// return.
			Vector3 entrySpawn = Hero.transform.position;
			Use(play, Triggers(eTriggerType.arcadeEntry)[0], Dialog(eMessageType.enterStage));
			// From stage index 0 the entry offers the next stage, Atrium 2.
			Assert.True(play.Shows("Atrium 2 ?"));
			ContinueTo(play, eLevelType.standard);
			Assert.Equal(1, Game.arcade.stageIndex);
			Assert.Equal("Atrium 2", Game.dungeon.nameID);

			Use(play, Triggers(eTriggerType.hellgate)[0], Dialog(eMessageType.gotoHell));
			ContinueTo(play, eLevelType.hell);
			// Hell keeps the stage index of the stage it was entered from.
			Assert.Equal(1, Game.arcade.stageIndex);

			Use(play, Triggers(eTriggerType.exit)[0], Dialog(eMessageType.backToHub));
			ContinueTo(play, eLevelType.hub);
			// back at the hellgate's spawn point, not at the hub's entry
			Assert.True(Vector3.Distance(Hero.transform.position, entrySpawn) > 3f);
			// The save written on the way back holds stage index 1.
			Assert.Equal(1, FileIO.LoadArcadeGame("Nav").stageIndex);
		}
	}

	[Fact]
	public void TheHubExitReplaysTheStageJustPlayed()
	{
		using (Play play = new Play()) {
			// A hero saved at index 1 gets that stage, Atrium 2, again from the exit.
			ContinueInHub(play, "Rep", 1);
			Use(play, Triggers(eTriggerType.arcadeExit)[0], Dialog(eMessageType.repeatLastStage));
			Assert.True(play.Shows("Atrium 2 ?"));
			ContinueTo(play, eLevelType.standard);
			Assert.Equal(1, Game.arcade.stageIndex);
			Assert.Equal("Atrium 2", Game.dungeon.nameID);
		}
	}

	[Fact]
	public void AtTheLastStageTheUpgradeStoneLeadsToTheNextDifficulty()
	{
		using (Play play = new Play()) {
			// a save beyond the last stage is held at it (Game_Control.Start)
			ContinueInHub(play, "Upg", 99);
			Assert.Equal(Game.arcade.maxStage, Game.arcade.stageIndex);
			// Purgatory is the difficulty the settings allow next.
			Assert.Equal(eGameDifficulty.Purgatory, Game.gameSettings.difficultyLimit);
			Use(play, Triggers(eTriggerType.arcadeUpgrade)[0], Dialog(eMessageType.upgradeDifficulty));
			ContinueTo(play, eLevelType.standard);
			Assert.Equal(eGameDifficulty.Purgatory, Game.arcade.difficulty);
			// The new difficulty begins again at stage index 0.
			Assert.Equal(0, Game.arcade.stageIndex);
			Assert.True(play.Shows("(Purgatory)"));
			Assert.Equal(eGameDifficulty.Purgatory, FileIO.LoadArcadeGame("Upg").difficulty);
		}
	}

	[Fact]
	public void BeforeTheLastStageTheUpgradeStoneStaysSilent()
	{
		using (Play play = new Play()) {
			ContinueInHub(play, "Low", 2);
			TriggerClass stone = Triggers(eTriggerType.arcadeUpgrade)[0];
			// Here done is only that the stone registered a touch, since no dialog is expected to
			// show.
			Use(play, stone, () => stone.countTouch > 0);
			Engine.Frames(30);
			Assert.False(Dialog(eMessageType.upgradeDifficulty)());
			Assert.Equal(eGameDifficulty.Atrium, Game.arcade.difficulty);
		}
	}

	[Fact]
	public void ACancelledExitDialogFadesAndTheExitAsksAgain()
	{
		using (Play play = new Play()) {
			ContinueInHub(play, "Can", 1);
			TriggerClass exit = Triggers(eTriggerType.arcadeExit)[0];
			Use(play, exit, Dialog(eMessageType.repeatLastStage));
			Engine.Frames(30);
			// Cancel closes the dialog without a level change.
			play.Click("btCancel");
			play.Wait(1f);
			Assert.False(Game.message.showGUI);
			Assert.Null(play.Find("btContinue"));
			Assert.Equal(eLevelType.hub, Game.dungeon.type);

			// A second walk to the exit must raise the same dialog, or Use fails.
			Use(play, exit, Dialog(eMessageType.repeatLastStage));
		}
	}

	[Fact]
	public void ATapOnADialogsCancelGivesTheHeroNoOrder()
	{
		using (Play play = new Play()) {
			ContinueInHub(play, "Sta", 0);
			Use(play, Triggers(eTriggerType.arcadeEntry)[0], Dialog(eMessageType.enterStage));
			Engine.Frames(30);
			Vector3 stand = Hero.transform.position;
			// the floor under the button lies away from the hero: the tap only presses the button
			Rect cancel = play.Find("btCancel").Rect;
			// The cancel tap lies over floor away from the hero, yet his position must not change.
			play.Click("btCancel");
			play.Wait(1f);
			Assert.Equal(stand, Hero.transform.position);
			// a notice that replaces the asking dialog gives taps back to the floor
			Use(play, Triggers(eTriggerType.arcadeEntry)[0], Dialog(eMessageType.enterStage));
			// A center message replaces the entry dialog, and the same screen point then reaches
			// the floor and moves the hero.
			UnityEngine.Object.FindObjectOfType<Game_Control>().InitOnScreenMessage(eMessageType.center, new List<string> { "notice" });
			play.Click(cancel.center.x, cancel.center.y);
			play.Wait(1f);
			Assert.NotEqual(stand, Hero.transform.position);
		}
	}

	[Fact]
	public void TheStageExitLeadsThroughTheRewardScreenToTheHubWithTheRewardItem()
	{
		using (Play play = new Play()) {
			Game_Control game = NewStage(play, "Rae");
			GUI_Inventory inventory = UnityEngine.Object.FindObjectOfType<GUI_Inventory>();
			GUI_DungeonReward reward = UnityEngine.Object.FindObjectOfType<GUI_DungeonReward>();
			int gold = inventory.gold;
			Use(play, Triggers(eTriggerType.exit)[0], Dialog(eMessageType.finishStage));
			Engine.Frames(30);
			play.Click("btContinue");
			// Up to 600 frames are played until the reward window is drawn.
			for (int i = 0; i < 600 && play.Find("rewardWin") == null; i++) {
				Engine.Frame();
			}
			Assert.True(play.Shows("Playtime:"));
			Assert.True(play.Shows("Kills:"));
			Assert.True(play.Shows("Damage ratio:"));
			Assert.True(play.Shows("Rewards:"));
			ItemClass item = Assert.Single(reward.itemsToDropInNextHUB);
			Assert.True(play.Shows(item.nameID));
			// The last label ending in " gold" below y 300 is split at spaces and its first word
			// parsed; "37 gold" gives 37.
			int won = int.Parse(GUI.LastFrame.Last(d => d.Kind == "Label" && d.Text.EndsWith(" gold") && d.Rect.y > 300).Text.Split(' ')[0]);
			// The purse grew by the shown amount or one less; Math.Max keeps the lower bound at 0
			// when nothing was won.
			Assert.InRange(inventory.gold - gold, Math.Max(0, won - 1), won);
			Assert.True(play.Shows(inventory.gold + " gold"));

			play.Click("btContinue");
			// The reward screen is followed by a close button, and then the dialog that leads to
			// the hub.
			play.Click("btClose");
			Assert.True(play.Shows("Continue to the hub"));
			ContinueTo(play, eLevelType.hub);
			Assert.True(game.arcade.stageCleared[0]);
			// The reward item is dropped on the hub floor, and the pending list is emptied.
			Assert.Contains(UnityEngine.Object.FindObjectOfType<floorLoot>().floorItems, l => l.Item == item);
			Assert.Empty(reward.itemsToDropInNextHUB);
		}
	}

	[Fact]
	public void TheFirstHintsChainFromLifeToLootAndLockTheScreenUntilOk()
	{
		using (Play play = new Play()) {
			Game_Control game = GameSceneTests.NewRush(play, "Tut");
			Player_Control hero = Hero;
			Engine.Frames(90);
			// While hints lock the screen, a floor tap 160 pixels right of the hero leaves him in
			// place.
			Assert.True(game.hintsLockScreenTouch);
			Vector3 start = hero.transform.position;
			Vector3 floor = Play.OnScreen(start) + new Vector3(160f, 0f, 0f);
			play.Click(floor.x, floor.y);
			Engine.Frames(30);
			Assert.Equal(start, hero.transform.position);

			List<string> shown = new List<string>();
			// Each time OK is drawn, the name of the last texture starting with "hint" is recorded
			// before OK is pressed. Otherwise one frame is played, up to 400 rounds or five hints.
			for (int i = 0; i < 400 && shown.Count < 5; i++) {
				if (play.Find("btOk") != null) {
					shown.Add(GUI.LastFrame.Last(d => d.Kind == "DrawTexture" && d.Text.StartsWith("hint")).Text);
					play.Click("btOk");
				} else {
					Engine.Frame();
				}
			}
			Assert.Equal(new[] { "hintLife", "hintSkills", "hintBelt", "hintStats", "hintLoot" }, shown);
			Assert.False(game.hintsLockScreenTouch);
			play.Click(floor.x, floor.y);
			Engine.Frames(30);
			Assert.NotEqual(start, hero.transform.position);
		}
	}

	/// <summary>Taps the nearest living enemy (or the floor towards it) until one more has died.</summary>
	static void KillOne(Play play)
	{
		Spawn_Control spawn = UnityEngine.Object.FindObjectOfType<Spawn_Control>();
		// The kill counter before the fight; the loop ends as soon as it moves.
		int killed = spawn.killedEnemies;
		for (int i = 0; i < 120 && spawn.killedEnemies == killed; i++) {
			play.ConfirmHints();
			// The nearest living enemy is chosen again each round, since the previous target may
			// have died or another may be closer.
			Enemy_Control enemy = UnityEngine.Object.FindObjectsOfType<Enemy_Control>().Where(e => e.AI.isAlive)
				.OrderBy(e => Vector3.Distance(e.transform.position, Hero.transform.position)).First();
			Vector3 tap = TapToward(enemy.transform.position);
			play.Click(tap.x, tap.y);
			Engine.Frames(30);
		}
		// Exactly one kill is expected, not more.
		Assert.Equal(killed + 1, spawn.killedEnemies);
	}

	[Fact]
	public void AKillCountsForTheLevelsQuestAndTheLogShowsIt()
	{
		using (Play play = new Play()) {
			Game_Control game = play.NewStage("Qin");
			// The level has exactly one quest, with nothing counted yet.
			QuestClass quest = Assert.Single(UnityEngine.Object.FindObjectOfType<Quest_Manager>().quests);
			Assert.Equal(0, quest.counter);

			KillOne(play);
			Assert.Equal(1, quest.counter);
			// The quest HUD is kept off screen (Game_Control.Start), so the log is opened as its button would.
			game.setGUI(eGuiMode.questLog, true);
			// Two frames let the opened log draw its text.
			Engine.Frames(2);
			Assert.True(play.Shows("Slay three zombies 1/3"));
			// A tap in the middle of the screen closes the log and returns to the none GUI mode.
			play.Click(640f, 360f);
			Assert.False(play.Shows("Slay three zombies"));
			Assert.True(game.guiInfo[(int)eGuiMode.none].on);
		}
	}

	[Fact]
	public void TheThirdZombieFinishesTheQuestAndPaysItsGold()
	{
		using (Play play = new Play()) {
			play.NewStage("Qed");
			QuestClass quest = UnityEngine.Object.FindObjectOfType<Quest_Manager>().quests[0];
			GUI_Inventory inventory = UnityEngine.Object.FindObjectOfType<GUI_Inventory>();
			KillOne(play);
			KillOne(play);
			Assert.False(quest.completed);
			int gold = inventory.gold;
			KillOne(play);
			Assert.True(quest.completed);
			// The purse must grow by at least the quest's 50 gold.
			Assert.True(inventory.gold >= gold + 50);
			Assert.True(play.Shows("Quest done: three zombies slain"));
		}
	}

	[Fact]
	public void TheLastKillOfAtrium1ShowsTheStageClearedNotice()
	{
		using (Play play = new Play()) {
			// level 2: these kills bring no level-up, whose message would replace the notice at once
			ContinueInHub(play, "Clr", 0, 2);
			// For a hero at stage index 0, the hub exit replays Atrium 1.
			Use(play, Triggers(eTriggerType.arcadeExit)[0], Dialog(eMessageType.repeatLastStage));
			ContinueTo(play, eLevelType.standard);
			Assert.Equal("Atrium 1", Game.dungeon.nameID);
			play.Calm();
			// all creatures but the one nearest the hero die at once (the console's "kill all"); he kills that one
			foreach (Enemy_Control enemy in UnityEngine.Object.FindObjectsOfType<Enemy_Control>()
				.OrderBy(e => Vector3.Distance(e.transform.position, Hero.transform.position)).Skip(1)) {
				// Every enemy but the one nearest the hero is killed directly.
				enemy.Kill();
			}
			Engine.Frames(90);
			// With one enemy left, the notice must not show yet.
			Assert.False(play.Shows("Stage cleared in"));
			KillOne(play);
			// The notice carries the cleared time from the first stats entry.
			Assert.True(play.Shows("Stage cleared in " + Game.stats[0].clearedText));
		}
	}

	/// <summary>
	/// From the stage's exit through its reward screen and the shop to the hub. Answers the rating's
	/// share that the screen's pointer stands at when the count ends (0 at the bar's left end, 1 at its right).
	/// </summary>
	static float Reward(Play play)
	{
		Use(play, Triggers(eTriggerType.exit)[0], Dialog(eMessageType.finishStage));
		Engine.Frames(30);
		play.Click("btContinue");
		for (int i = 0; i < 600 && play.Find("rewardWin") == null; i++) {
			Engine.Frame();
		}
		// The rating bar is six boxes wide and starts 3.5 boxes left of x 640. With boxSideDiv 8 a
		// box is 90 pixels, so the bar runs from 325 to 865, and a pointer at x 595 gives (595 -
		// 325) / 540 = 0.5.
		float boxSide = 720f / Game.boxSideDiv;
		float share = (play.Find("rewardPointer").Rect.x - (640f - 3.5f * boxSide)) / (6f * boxSide);
		play.Click("btContinue");
		play.Click("btClose");
		ContinueTo(play, eLevelType.hub);
		return share;
	}

	[Fact]
	public void TwoRewardScreensInARowEachAddTheirShareToTheSavedScore()
	{
		using (Play play = new Play()) {
			NewStage(play, "Sco");
			float first = Reward(play);
			// The save after the first reward screen holds the score of that screen alone.
			int score = FileIO.LoadArcadeGame("Sco").score;
			Use(play, Triggers(eTriggerType.arcadeEntry)[0], Dialog(eMessageType.enterStage));
			ContinueTo(play, eLevelType.standard);
			float second = Reward(play);
			// The gain from the second screen is its own share.
			int added = FileIO.LoadArcadeGame("Sco").score - score;
			// the share x resultScoreScale (5000), to a point
			Assert.InRange(score, first * 5000f - 1f, first * 5000f + 1f);
			Assert.InRange(added, second * 5000f - 1f, second * 5000f + 1f);
		}
	}
}
