/*
 * These xUnit tests share the "engine" collection, so they run one after another and never in
 * parallel. Each test builds a stage or continues a saved hero, then taps world positions or
 * clicks GUI textures through Play and advances frames through Engine. It then asserts on the live
 * Game_Control, Player_Control, enemies, GUI frame and saved files. Kill, Nearest and DieFighting
 * are the shared combat loops the tests build on.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The hero moves and fights, levels up, dies and revives, played with taps on the 1280x720
/// screen: on the floor, on an enemy, on the HUD's buttons, on a dialog's buttons.
/// </summary>
[Collection("engine")]
public class FightTests
{
	/// <summary>
	/// Game and Hero are looked up again on every use, so they find the new objects after a scene
	/// change such as the revive's trip to the hub.
	/// </summary>
	static Game_Control Game => UnityEngine.Object.FindObjectOfType<Game_Control>();
	static Player_Control Hero => UnityEngine.Object.FindObjectOfType<Player_Control>();

	/// <summary>
	/// A hero saved further on, continued from the start menu. One who never reached the hub
	/// (deflowered false) starts that stage with a new hero's kit; one who did resumes in the hub.
	/// </summary>
	static void Continue(Play play, ArcadeData hero)
	{
		// The save is written first under player_name, which is the name handed to Continue.
		FileIO.SaveArcadeGame(hero);
		play.Continue(hero.player_name);
		// Ninety frames pass before the hints are confirmed.
		Engine.Frames(90);
		play.ConfirmHints();
	}

	/// <summary>
	/// Only living enemies count, and the closest to the hero comes first. The result is null when
	/// none is left alive.
	/// </summary>
	static Enemy_Control Nearest() =>
		UnityEngine.Object.FindObjectsOfType<Enemy_Control>().Where(e => e.AI.isAlive)
			.OrderBy(e => Vector3.Distance(e.transform.position, Hero.transform.position)).FirstOrDefault();

	/// <summary>Taps the enemy and plays until it is dead; true when the hero killed it.</summary>
	static bool Kill(Play play, Enemy_Control enemy, Action everyFrame = null)
	{
		play.Tap(enemy.transform.position);
		// The loop runs for at most 1800 frames and stops early if the hero dies. A false result
		// can therefore mean a timeout or the hero's death.
		for (int i = 0; i < 1800 && enemy.AI.isAlive && !Hero.AI.dead; i++) {
			Engine.Frame();
			everyFrame?.Invoke();
			// Hints that lock touch are confirmed so the fight goes on.
			if (Game.hintsLockScreenTouch) {
				play.ConfirmHints();
			}
			// On every 90th frame (i = 89, 179, ...), a hero standing in observe is sent at the
			// enemy again.
			if (i % 90 == 89 && Hero.AI.state == ePlayerState.observe) {
				play.Tap(enemy.transform.position);
			}
		}
		return !enemy.AI.isAlive;
	}

	/// <summary>Plays until the hero dies, his life held at a last breath so the enemies' blows end him.</summary>
	static void DieFighting(Play play)
	{
		// Life is clamped to 1 every frame but never raised, so the next blow takes the hero to
		// zero. Once he is dead it is left alone.
		Action lastBreath = () => { if (!Hero.AI.dead && Hero.life > 1f) { Hero.life = 1f; } };
		// Up to ten enemies are fought. The assert below fails if they all die before the hero
		// does.
		for (int i = 0; i < 10 && !Hero.AI.dead; i++) {
			Kill(play, Nearest(), lastBreath);
		}
		Assert.True(Hero.AI.dead);
		// Ninety frames pass after the death before the caller looks at what is shown.
		Engine.Frames(90);
	}

	[Fact]
	public void ATapOnTheFloorWalksTheHeroThereAroundTheWall()
	{
		using (Play play = new Play()) {
			play.NewStage("Wal");
			play.Calm();
			Dungeon_Control dungeon = UnityEngine.Object.FindObjectOfType<Dungeon_Control>();
			Vector2Int start = Hero.movement.tile;
			// 13 units east and 4.5 north: into the next room, behind the wall beside its doorway
			Vector2Int goal = new Vector2Int(start.x + 26, start.y + 9);
			// Tiles are half a unit. The wall tile lies two tiles short of the goal on both axes,
			// and its column is the one the hero must cross through the doorway.
			Vector2Int wall = new Vector2Int(start.x + 24, start.y + 7);
			// Both map preconditions are checked, so a changed map fails here rather than during
			// the walk.
			Assert.Equal(eTileType.empty, dungeon.activeTileMap[goal.x, goal.y].type);
			Assert.Equal(eTileType.wall, dungeon.activeTileMap[wall.x, wall.y].type);

			play.Tap(Dungeon_Control.Tile2Pos(goal));
			Assert.Equal(ePlayerState.walk, Hero.AI.state);
			bool throughDoorway = false;
			// For up to 600 frames while walking, the hero's tile must never be a wall. Reaching
			// column wall.x marks the doorway crossing.
			for (int i = 0; i < 600 && Hero.AI.state == ePlayerState.walk; i++) {
				Engine.Frame();
				Vector2Int tile = Dungeon_Control.Pos2Tile(Hero.transform.position);
				Assert.NotEqual(eTileType.wall, dungeon.activeTileMap[tile.x, tile.y].type);
				throughDoorway |= tile.x == wall.x;
			}
			// The walk must end on the goal tile itself.
			Assert.Equal(goal, Hero.movement.tile);
			Assert.True(throughDoorway);
		}
	}

	[Fact]
	public void ATapOnAWallLeavesTheHeroStanding()
	{
		using (Play play = new Play()) {
			play.NewStage("Sto");
			Vector3 before = Hero.transform.position;
			// This uses the same offset as the wall in the walking test, on stage "Sto".
			Vector2Int wall = new Vector2Int(Hero.movement.tile.x + 24, Hero.movement.tile.y + 7);
			Assert.Equal(eTileType.wall, UnityEngine.Object.FindObjectOfType<Dungeon_Control>().activeTileMap[wall.x, wall.y].type);
			play.Tap(Dungeon_Control.Tile2Pos(wall));
			Engine.Frames(30);
			Assert.Equal(ePlayerState.observe, Hero.AI.state);
			// Thirty frames later the position must be exactly unchanged.
			Assert.Equal(before, Hero.transform.position);
		}
	}

	[Fact]
	public void ATappedEnemyIsFoughtUntilItDiesWithDamageNumbersExperienceAndLoot()
	{
		using (Play play = new Play()) {
			play.NewStage("Kil");
			floorLoot loot = UnityEngine.Object.FindObjectOfType<floorLoot>();
			Enemy_Control enemy = Nearest();
			// out of the zombie's sight but on screen: the hero's arrows must reach it
			Assert.True(enemy.distanceToPlayer > enemy.monClass.AI.visibleRange);
			bool numbers = false;
			// numbers becomes true when any frame during the fight draws a Label whose text parses
			// as a float.
			Assert.True(Kill(play, enemy, () => numbers |= GUI.LastFrame.Any(d => d.Kind == "Label" && float.TryParse(d.Text, out _))));
			Assert.True(numbers);
			Assert.True(Hero.exp > 0);
			// Up to five more kills follow until the floor holds loot, stopping early when no
			// living enemy is left.
			for (int i = 0; i < 5 && loot.floorItems.Count == 0 && Nearest() != null; i++) {
				Kill(play, Nearest());
			}
			Assert.NotEmpty(loot.floorItems);
		}
	}

	[Fact]
	public void TheTargetPanelShowsTheTappedEnemyAgainAfterTheOptionsHidIt()
	{
		using (Play play = new Play()) {
			play.NewStage("Tgt");
			play.Calm();
			// The panel object is read once; only its activeSelf changes between the steps.
			GameObject panel = UnityEngine.Object.FindObjectOfType<GUI_target>().goEnemyInfoBg;
			Enemy_Control enemy = Nearest();
			play.Tap(enemy.transform.position);
			Assert.True(panel.activeSelf);
			// Opening the options hides the panel. After Close, a new tap on the same enemy must
			// show it again.
			play.Click("btOptions");
			Assert.False(panel.activeSelf);
			play.Click("Close");
			play.Tap(enemy.transform.position);
			Assert.True(panel.activeSelf);
		}
	}

	[Fact]
	public void AHazardKeptBesideAnOlderOneOfAnotherTypeIsRefreshedAfterTheOlderExpires()
	{
		using (Play play = new Play()) {
			play.NewStage("Haz");
			play.Calm();
			TileEffect_Control hazards = UnityEngine.Object.FindObjectOfType<TileEffect_Control>();
			// The tile three to the east of the hero is checked empty before the effects are
			// placed on it.
			Vector2Int tile = new Vector2Int(Hero.movement.tile.x + 3, Hero.movement.tile.y);
			Assert.True(UnityEngine.Object.FindObjectOfType<Dungeon_Control>().TileIsEmpty(tile));
			hazards.AddTileEffect(tile, eDamageType.fire, 1f, 1f, true, true);
			// this seed's first roll keeps the fire beside the poison
			UnityEngine.Random.InitState(1);
			hazards.AddTileEffect(tile, eDamageType.poison, 1f, 5f, true, true);
			// Two effects on one tile show that the poison was added beside the fire.
			Assert.Equal(2, hazards.tileEffectList.Count(e => e.tile == tile));
			play.Wait(1.5f);

			// After 1.5 s, a third poison add must leave a single effect on the tile, so the fire
			// is gone and the poison is not doubled.
			hazards.AddTileEffect(tile, eDamageType.poison, 1f, 5f, true, true);
			Assert.Single(hazards.tileEffectList, e => e.tile == tile);
		}
	}

	[Fact]
	public void EnoughKillsLevelTheHeroUpAndTheStatsButtonSpendsAPoint()
	{
		using (Play play = new Play()) {
			// ten experience short of level 2, on to stage 2 from the hub
			ArcadeData saved = Play.SavedHero("Lev");
			// One kill worth ten or more experience takes 190 to the level-2 mark of 200.
			saved.player_exp = 190;
			saved.deflowered = true;
			Continue(play, saved);
			// The hub's arcadeEntry trigger is tapped up to ten times, 60 frames apart, until the
			// enterStage message shows.
			TriggerClass entry = UnityEngine.Object.FindObjectsOfType<TriggerClass>().First(t => t.type == eTriggerType.arcadeEntry);
			for (int i = 0; i < 10 && !(Game.message.showGUI && Game.message.type == eMessageType.enterStage); i++) {
				play.Tap(entry.transform.position);
				Engine.Frames(60);
			}
			Engine.Frames(30);
			// btContinue answers the message, and UntilReady waits before the hints are confirmed.
			play.Click("btContinue");
			play.UntilReady();
			Engine.Frames(90);
			play.ConfirmHints();
			// btStats is absent before the level up and is clicked after it.
			Assert.Null(play.Find("btStats"));

			Assert.True(Kill(play, Nearest()));
			Assert.Equal(2, Hero.lvl);
			Assert.True(play.Shows("Level up!"));
			Engine.Frames(120);
			play.ConfirmHints();
			play.Click("btStats");
			Assert.True(Game.guiInfo[(int)eGuiMode.stats].on);
			// One level gives five points. Clicking the first btPlusOn moves one into str, so 5
			// becomes 4.
			Assert.Equal(5, Hero.statPoints.avaliable);
			GUI.Drawn strPlus = GUI.LastFrame.First(d => d.Text == "btPlusOn");
			play.Click(strPlus.Rect.center.x, strPlus.Rect.center.y);
			Assert.Equal(1, Hero.statPoints.str);
			Assert.Equal(4, Hero.statPoints.avaliable);
		}
	}

	[Fact]
	public void AtTheLevelCapThePlusButtonShowsTheNoticeAndSpendsNothing()
	{
		using (Play play = new Play()) {
			// settings that already count soulpoints (none), so the level cap stays the free one
			play.ToStartMenu();
			int cap = UnityEngine.Object.FindObjectOfType<GUI_shop>().shopInfo.levelCap;
			GameSettings settings = FileIO.LoadGameSettings();
			settings.alreadyPlayed = true;
			// With alreadyPlayed and a zero entry in spEarned.game, the cap read above must hold
			// again after continuing.
			settings.spEarned.game.Add(0);
			FileIO.SaveGameSettings(settings, true);
			// five levels above the cap: the (cap - 1) * 5 points it allows are spent, 25 more wait
			ArcadeData saved = Play.SavedHero("Cap", cap + 5);
			saved.deflowered = true;
			// With a cap of 10, for example, str is 45 and 25 points wait.
			saved.player_str = (cap - 1) * 5;
			saved.player_statPointsAvaliable = 25;
			Continue(play, saved);
			Assert.Equal(cap, UnityEngine.Object.FindObjectOfType<GUI_shop>().shopInfo.levelCap);

			play.Click("btStats");
			// At the cap, only btPlusCapOff is drawn. Clicking it leaves str and the 25 points
			// unchanged and shows noLevelCapBg.
			Assert.Null(play.Find("btPlusOn"));
			play.Click("btPlusCapOff");
			Assert.Equal((cap - 1) * 5, Hero.statPoints.str);
			Assert.Equal(25, Hero.statPoints.avaliable);
			Assert.NotNull(play.Find("noLevelCapBg"));
		}
	}

	[Fact]
	public void AnEnemysBlowsLowerTheHerosLifeAndThePotionButtonRestoresSome()
	{
		using (Play play = new Play()) {
			play.NewStage("Pot");
			// lowest starts at the current life and keeps the minimum seen in any frame of the
			// fight.
			float lowest = Hero.life;
			Kill(play, Nearest(), () => lowest = Math.Min(lowest, Hero.life));
			Assert.True(lowest < Hero.lifeMax);

			// At half life, one click must add at least lifeMax / pullSize (for example 100 / 4 =
			// 25) and take from the flask.
			Hero.life = Hero.lifeMax / 2f;
			float life = Hero.life;
			float flask = Hero.potion.life;
			play.Click("flaskBg");
			Assert.True(Hero.life >= life + Hero.potion.lifeMax / Hero.potion.pullSize);
			Assert.True(Hero.potion.life < flask);
		}
	}

	[Fact]
	public void AtZeroLifeTheReviveDialogBringsTheHeroToTheHub()
	{
		using (Play play = new Play()) {
			// The hero is saved on stage 1, past the first stage, and this test expects a revive
			// to be offered there.
			Continue(play, Play.SavedHero("Rev", stage: 1));
			DieFighting(play);
			Assert.True(play.Shows("You died"));
			play.Click("btRevive");
			// Up to 900 frames pass until the loaded level is the hub and ready to play.
			for (int i = 0; i < 900 && !(Game.dungeon.type == eLevelType.hub && Game.LevelLoadingEvent.dungeonIsReadyToPlay); i++) {
				Engine.Frame();
			}
			Assert.Equal(eLevelType.hub, Game.dungeon.type);
			Assert.False(Hero.AI.dead);
			Assert.Equal(Hero.lifeMax, Hero.life);
			// The save still holds stageIndex 1 after the revive.
			Assert.Equal(1, FileIO.LoadArcadeGame("Rev").stageIndex);
		}
	}

	[Fact]
	public void DeathOnTheFirstStageOfAtriumEndsTheGameAtTheStartMenu()
	{
		using (Play play = new Play()) {
			play.NewStage("End");
			DieFighting(play);
			// No revive is offered here. btContinue requests the startGame scene, shows the name
			// input and clears continueArcadeSession.
			Assert.Null(play.Find("btRevive"));
			play.Click("btContinue");
			Engine.Frames(30);
			Assert.Equal("startGame", Engine.LastSceneRequested);
			Assert.NotNull(play.Find("inputBg"));
			Assert.False(FileIO.LoadGameSettings().continueArcadeSession);
		}
	}

	[Fact]
	public void TheHudButtonsOpenTheInventoryTheOptionsAndTheLootWindow()
	{
		using (Play play = new Play()) {
			play.NewStage("Hud");
			play.Click("btInventory");
			Assert.True(Game.guiInfo[(int)eGuiMode.inventory].on);
			// A click at 640,300, mid-screen on the 1280-wide layout, returns to eGuiMode.none.
			play.Click(640f, 300f);
			Assert.True(Game.guiInfo[(int)eGuiMode.none].on);

			play.Click("btOptions");
			Assert.True(Game.guiInfo[(int)eGuiMode.options].on);
			play.Click("Close");
			Assert.True(Game.guiInfo[(int)eGuiMode.none].on);

			play.Click("btLoot");
			Assert.True(Game.guiInfo[(int)eGuiMode.trade].on);
			// a tap on the HUD is no order for the hero
			Assert.Equal(ePlayerState.observe, Hero.AI.state);
		}
	}

	[Fact]
	public void WithAutohealSetInTheOptionsALowLifeDrinksTheWholeFlask()
	{
		using (Play play = new Play()) {
			play.NewStage("Hea");
			play.Click("btOptions");
			// The option button's text shows its current state. Clicking "Autoheal: off" turns
			// autoheal on.
			play.Click("Autoheal: off");
			play.Click("Close");
			Assert.True(Hero.AI.autoHealActive);

			float flask = Hero.potion.life;
			// At 20% life the whole flask is drunk within 30 frames. potion.life reaches 0, and
			// life gains at least what the flask held.
			Hero.life = Hero.lifeMax * 0.2f;
			Engine.Frames(30);
			Assert.Equal(0f, Hero.potion.life);
			Assert.True(Hero.life >= Hero.lifeMax * 0.2f + flask);

			// an empty flask gives nothing
			Hero.life = Hero.lifeMax * 0.6f;
			float life = Hero.life;
			play.Click("flaskBg");
			// A gain under one point counts as nothing.
			Assert.True(Hero.life < life + 1f);
		}
	}

	[Fact]
	public void WithAutofightTheHeroAttacksAnEnemyThatComesNearWithoutATap()
	{
		using (Play play = new Play()) {
			play.NewStage("Aut");
			// Autofight is on in a new game's settings.
			Assert.True(Game.gameSettings.autofight);
			Enemy_Control enemy = Nearest();
			float life = enemy.life;
			// a tap on the floor a few steps short of the zombie
			Vector3 toEnemy = enemy.transform.position - Hero.transform.position;
			// The tap lands 3 units short of the zombie along the line to it. Within 300 frames
			// its life must drop without a tap on it.
			play.Tap(enemy.transform.position - toEnemy.normalized * 3f);
			for (int i = 0; i < 300 && enemy.life == life; i++) {
				Engine.Frame();
			}
			Assert.True(enemy.life < life);
			Assert.True(Hero.AI.autoFight);
		}
	}
}
