using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Arena mode: a hero who has reached the last rush stage continues in the arena from the
/// start menu's mode dialog, fights its waves for score, and leaves through its dialogs. (The mode
/// dialog refusing a hero below that stage is StartSceneTests' test.)
/// </summary>
[Collection("engine")]
public class ArenaTests
{
	/// <summary>
	/// A hero who has been through the rush stages: a new hero's save with his starting gear (and,
	/// when armed, a rare sword he found), raised to a level with his stat points spent, at the stage
	/// the arena asks for.
	/// </summary>
	static void VeteranHero(Play play, string name, int level, bool armed)
	{
		Game_Control game = GameSceneTests.NewRush(play, name);
		if (armed) {
			UnityEngine.Object.FindObjectOfType<GUI_Inventory>().body[5] = UnityEngine.Object.FindObjectOfType<item_control>().GetItem(eItemType.melee, eItemQuality.rare, level, eWeaponType.sword);
			UnityEngine.Object.FindObjectOfType<GUI_Inventory>().body[4] = UnityEngine.Object.FindObjectOfType<item_control>().GetItem(eItemType.ranged, eItemQuality.rare, level, eWeaponType.bow);
		}
		game.SaveGame();
		ArcadeData hero = FileIO.LoadArcadeGame(name);
		hero.player_lvl = level;
		hero.player_exp = game.basePlayerStats.experience[level - 1];
		// five stat points a level
		hero.player_str = 3 * (level - 1);
		hero.player_dex = level - 1;
		hero.player_vit = level - 1;
		hero.stageIndex = 15;
		hero.deflowered = true;
		FileIO.SaveArcadeGame(hero);
		play.Start();
		play.ToStartMenu();
	}

	/// <summary>From the start menu: the hero's portrait, the arena mode, Start; plays until the arena is ready.</summary>
	static Game_Control EnterArena(Play play, string name)
	{
		play.Click("pinup_" + name);
		play.Click("btArenaOff");
		play.Click("btStart");
		return play.UntilReady();
	}

	/// <summary>Plays half seconds, confirming the tutorial hints as they come, until done or the time is up.</summary>
	static void PlayUntil(Play play, Func<bool> done, float seconds, Action each = null)
	{
		for (float t = 0; t < seconds && !done(); t += 0.5f) {
			if (play.Find("btOk") != null) {
				play.Click("btOk");
			}
			play.Wait(0.5f);
			each?.Invoke();
		}
	}

	[Fact]
	public void AWaveIsFoughtAndTheScoreRises()
	{
		using (Play play = new Play()) {
			VeteranHero(play, "Ara", 35, true);
			Game_Control game = EnterArena(play, "Ara");
			Assert.Equal(eLevelType.arena, game.dungeon.type);
			// the monsters come in at the arena's five doors
			Assert.Equal(5, game.arenaControl.spawnPoint.Distinct().Count());
			Assert.DoesNotContain(new Vector2Int(0, 0), game.arenaControl.spawnPoint);

			Player_Control hero = UnityEngine.Object.FindObjectOfType<Player_Control>();
			// the player taps an enemy the hero is not fighting: the hero goes for it
			PlayUntil(play, () => UnityEngine.Object.FindObjectsOfType<Enemy_Control>().Length > 1 && play.Find("btOk") == null, 30f);
			Enemy_Control other = UnityEngine.Object.FindObjectsOfType<Enemy_Control>().First(e => e != hero.AI.targetEnemy);
			play.Tap(other.transform.position);
			Assert.True(hero.AI.targetEnemy == other || hero.AI.nextTargetEnemy == other);

			HashSet<eActionEventType> events = new HashSet<eActionEventType>();
			EventControl eventControl = UnityEngine.Object.FindObjectOfType<EventControl>();
			PlayUntil(play, () => game.arenaControl.waveIndex == 1, 120f, () => events.Add(eventControl.activeEvent.type));
			Assert.False(hero.AI.dead);
			Assert.True(game.arenaControl.score > 0);
			Assert.True(play.Shows(game.arenaControl.score.ToString("##,#")));
			// an action event ran during the wave and stopped with it
			Assert.Contains(events, e => e != eActionEventType.none);
			Assert.Equal(eActionEventType.none, eventControl.activeEvent.type);
			Assert.All(eventControl.damageScale, scale => Assert.Equal(1f, scale));
		}
	}

	[Fact]
	public void AutofightAloneFightsAWaveToItsEnd()
	{
		using (Play play = new Play()) {
			VeteranHero(play, "Dan", 30, true);
			Game_Control game = EnterArena(play, "Dan");
			Player_Control hero = UnityEngine.Object.FindObjectOfType<Player_Control>();
			// autofight is on by default; the player taps nothing but the hints' OK
			Assert.True(hero.AI.autoFightModeOn);
			float lowest = hero.lifeMax;
			PlayUntil(play, () => game.arenaControl.waveIndex == 1, 120f, () => lowest = Mathf.Min(lowest, hero.life));
			Assert.Equal(1, game.arenaControl.waveIndex);
			Assert.False(hero.AI.dead);
			// the enemies reached him and hit him, and he won the wave
			Assert.True(lowest < hero.lifeMax);
			Assert.True(game.arenaControl.score > 0);
		}
	}

	[Fact]
	public void CancelInTheStageFinishedDialogSavesTheStageAndTheHeroContinuesThere()
	{
		using (Play play = new Play()) {
			VeteranHero(play, "Bea", 35, true);
			Game_Control game = EnterArena(play, "Bea");
			PlayUntil(play, () => play.Find("btCancel") != null, 300f);
			Assert.Equal(0, game.arenaControl.stageIndex);
			int score = game.arenaControl.score;
			play.Click("btCancel");
			play.Wait(1f);
			Assert.Equal("startGame", Engine.LastSceneRequested);
			Assert.True(play.Shows(score.ToString("##,#") + "/1"));

			game = EnterArena(play, "Bea");
			Assert.Equal(1, game.arenaControl.stageIndex);
			Assert.Equal(score, game.arenaControl.score);
			Assert.True(play.Shows("stage:2 wave:1"));
		}
	}

	[Fact]
	public void DyingInTheArenaSavesTheHighScoreTheStartMenuShows()
	{
		using (Play play = new Play()) {
			VeteranHero(play, "Cyd", 20, false);
			Game_Control game = EnterArena(play, "Cyd");
			Player_Control hero = UnityEngine.Object.FindObjectOfType<Player_Control>();
			PlayUntil(play, () => play.Find("msgDead") != null && play.Find("btContinue") != null, 300f);
			Assert.True(hero.AI.dead);
			int score = game.arenaControl.score;
			Assert.True(score > 0);
			play.Click("btContinue");
			play.Wait(1f);
			Assert.Equal("startGame", Engine.LastSceneRequested);
			Assert.True(play.Shows(score.ToString("##,#") + "/1"));
		}
	}
}
