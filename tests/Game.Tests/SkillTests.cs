using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Skills: the skill tree window spends points and equips skills, the HUD's skill buttons
/// use them with their cooldowns, and kills fill the skill boost bar.
/// </summary>
[Collection("engine")]
public class SkillTests
{
	/// <summary>
	/// A hero who has been further on: a new hero's save, changed by edit, with hints off; the
	/// start menu continues him in the hub.
	/// </summary>
	static Game_Control ContinueHero(Play play, string name, Action<ArcadeData> edit)
	{
		GameSceneTests.NewRush(play, name).SaveGame();
		ArcadeData hero = FileIO.LoadArcadeGame(name);
		hero.deflowered = true;
		edit(hero);
		FileIO.SaveArcadeGame(hero);
		GameSettings settings = FileIO.LoadGameSettings();
		settings.showHints = false;
		FileIO.SaveGameSettings(settings, true);
		Game_Control game = play.Continue(name);
		Engine.Frames(10);
		return game;
	}

	/// <summary>Plays frames until a level of that type is ready.</summary>
	static Game_Control Ready(Game_Control game, eLevelType type)
	{
		for (int frame = 0; frame < 900; frame++) {
			Engine.Frame();
			game = game ?? UnityEngine.Object.FindObjectOfType<Game_Control>();
			if (game != null && game.LevelLoadingEvent != null && game.dungeon != null && game.dungeon.type == type && game.LevelLoadingEvent.dungeonIsReadyToPlay) {
				break;
			}
		}
		Engine.Frames(10);
		return game;
	}

	/// <summary>
	/// Taps an enemy as a player does: once it shows on the screen; until then taps the floor
	/// toward it, as far as the screen reaches.
	/// </summary>
	static void TapEnemy(Play play, Player_Control player, Enemy_Control enemy)
	{
		Dungeon_Control dungeon = UnityEngine.Object.FindObjectOfType<Dungeon_Control>();
		Rect screen = new Rect(60f, 60f, Screen.width - 120f, Screen.height - 240f);
		for (int walk = 0; walk < 10; walk++) {
			Vector2 tap = Play.OnScreen(enemy.transform.position);
			if (screen.Contains(tap)) {
				play.Click(tap.x, tap.y);
				return;
			}
			Vector3 way = enemy.transform.position - player.transform.position;
			for (float d = Vector3.Distance(enemy.transform.position, player.transform.position); d > 1f; d -= 0.5f) {
				Vector3 floor = player.transform.position + way.normalized * d;
				tap = Play.OnScreen(floor);
				if (screen.Contains(tap) && dungeon.TileIsEmpty(Dungeon_Control.Pos2Tile(floor))) {
					play.Click(tap.x, tap.y);
					break;
				}
			}
			play.Wait(3f);
		}
	}

	/// <summary>The most missiles in flight at once over the next frames.</summary>
	static int MostMissiles(int frames)
	{
		int most = 0;
		for (int i = 0; i < frames; i++) {
			Engine.Frame();
			most = Math.Max(most, GameObject.Find("Missiles").transform.childCount);
		}
		return most;
	}

	/// <summary>The seconds a skill button shows over its icon while it cools down (null: ready).</summary>
	static string Cooldown(Play play, string button)
	{
		Rect rect = play.Find(button).Rect;
		return GUI.LastFrame.LastOrDefault(d => d.Kind == "Label" && d.Rect.x == rect.x && d.Rect.y == rect.y)?.Text;
	}

	[Fact]
	public void ASkillPointIsSpentInTheTreeAndTheSkillEquipped()
	{
		using (Play play = new Play()) {
			ContinueHero(play, "Ada", hero => { hero.player_lvl = 2; hero.player_exp = 200; hero.player_skillPointsAvaliable = 1; });
			Player_Control player = UnityEngine.Object.FindObjectOfType<Player_Control>();

			play.Click("btSkilltree");
			Assert.True(play.Shows("Skillpoints: 1"));
			play.Click("Bash 0/10");
			play.Click("> Bash 0/10");
			Assert.True(play.Shows("Skillpoints: 0"));
			Assert.NotNull(play.Find("> Bash 1/10"));
			play.Click("1: -");
			Assert.NotNull(play.Find("1: Bash"));

			// without points the tree refuses
			play.Click("> Bash 1/10");
			Assert.NotNull(play.Find("> Bash 1/10"));
			Assert.Equal(0, player.skillPointsAvaliable);
			Assert.Equal(1, player.skillPointsUsed);

			play.Click("Close");
			Assert.NotNull(play.Find("Warrior_Bash"));
			Assert.Null(play.Find("btSkilltree"));
		}
	}

	[Fact]
	public void ASkillButtonUsesItsSkillOnAnEnemyThenWaitsOutItsCooldown()
	{
		using (Play play = new Play()) {
			// Multishot (hunter tree, second skill) learnt and in the first slot
			Game_Control game = ContinueHero(play, "Hal", hero => {
				hero.player_lvl = 2;
				hero.player_exp = 200;
				hero.player_skillPointsUsed = 1;
				hero.skillLevel[1][1] = 1;
				hero.skillPoints[1][1] = 1;
				hero.tierLvl[1] = 1;
				hero.skillsEquip[0] = new Vector2Int(1, 1);
			});
			Player_Control player = UnityEngine.Object.FindObjectOfType<Player_Control>();
			TriggerClass entry = UnityEngine.Object.FindObjectsOfType<TriggerClass>().First(t => t.type == eTriggerType.arcadeEntry);
			play.Tap(entry.transform.position);
			play.Wait(5f);
			play.Click("btContinue");
			Ready(game, eLevelType.standard);
			Assert.Equal(eLevelType.standard, game.dungeon.type);

			Enemy_Control enemy = UnityEngine.Object.FindObjectsOfType<Enemy_Control>().OrderBy(e => e.distanceToPlayer).First();
			TapEnemy(play, player, enemy);
			Assert.Equal(enemy, player.AI.targetEnemy);
			float life = enemy.life;
			play.Click("Hunter_Multishot");
			// the main arrow and three more fly at once, and they hit
			Assert.True(MostMissiles(30) >= 4);
			play.Wait(1f);
			Assert.True(enemy.life < life);
			Assert.Equal("3", Cooldown(play, "Hunter_Multishot"));

			// pressed again while it cools down: no second volley, the cooldown goes on
			play.Click("Hunter_Multishot");
			Assert.True(MostMissiles(30) < 4);
			Assert.Equal("2", Cooldown(play, "Hunter_Multishot"));

			// ready again after the cooldown
			play.Wait(2f);
			Assert.Null(Cooldown(play, "Hunter_Multishot"));
			TapEnemy(play, player, UnityEngine.Object.FindObjectsOfType<Enemy_Control>().Where(e => e.AI.isAlive).OrderBy(e => e.distanceToPlayer).First());
			play.Click("Hunter_Multishot");
			Assert.True(MostMissiles(30) >= 4);
		}
	}

	[Fact]
	public void ASkillOfAHigherTierNeedsItsTiersPointsInItsTree()
	{
		using (Play play = new Play()) {
			ContinueHero(play, "Tia", hero => { hero.player_lvl = 7; hero.player_exp = 7200; hero.player_skillPointsAvaliable = 6; });
			Player_Control player = UnityEngine.Object.FindObjectOfType<Player_Control>();
			play.Click("btSkilltree");

			// Diligence is a tier 1 skill: five points in the warrior tree first
			play.Click("Diligence 0/10");
			play.Click("> Diligence 0/10");
			Assert.NotNull(play.Find("> Diligence 0/10"));
			Assert.True(play.Shows("Skillpoints: 6"));
			play.Click("Bash 0/10");
			for (int i = 0; i < 5; i++) {
				play.Click("> Bash " + i + "/10");
			}
			Assert.True(play.Shows("Warrior (5)"));

			// now it is raised, and as a passive skill it adds its component at once
			float attackMelee = player.getComp(player.component, eCompType.attackMelee).x;
			play.Click("Diligence 0/10");
			play.Click("> Diligence 0/10");
			Assert.NotNull(play.Find("> Diligence 1/10"));
			Assert.True(play.Shows("Skillpoints: 0"));
			Assert.Equal(attackMelee + 5, player.getComp(player.component, eCompType.attackMelee).x);
		}
	}

	[Fact]
	public void AResetGivesEveryPointBackAndEmptiesTheSlotsOfUnlearntSkills()
	{
		using (Play play = new Play()) {
			// Bash learnt and in the first slot, one point still free
			ContinueHero(play, "Rex", hero => {
				hero.player_lvl = 3;
				hero.player_exp = 800;
				hero.player_skillPointsAvaliable = 1;
				hero.player_skillPointsUsed = 1;
				hero.skillLevel[0][1] = 1;
				hero.skillPoints[0][1] = 1;
				hero.tierLvl[0] = 1;
				hero.skillsEquip[0] = new Vector2Int(0, 1);
			});
			Player_Control player = UnityEngine.Object.FindObjectOfType<Player_Control>();
			play.Click("btSkilltree");
			Assert.NotNull(play.Find("Bash 1/10"));
			Assert.NotNull(play.Find("1: Bash"));

			play.Click("Reset (3)");
			Assert.True(play.Shows("Skillpoints: 2"));
			Assert.NotNull(play.Find("Bash 0/10"));
			Assert.True(play.Shows("Warrior (0)"));
			Assert.NotNull(play.Find("1: -"));
			Assert.NotNull(play.Find("5: Strike"));
			Assert.NotNull(play.Find("Reset (2)"));
			Assert.Equal(0, player.skillPointsUsed);
		}
	}

	[Fact]
	public void AKillFillsTheSkillBoostBar()
	{
		using (Play play = new Play()) {
			Game_Control game = GameSceneTests.NewRush(play, "Kip");
			Player_Control player = UnityEngine.Object.FindObjectOfType<Player_Control>();
			Assert.Equal(0f, game.skillBoost.value);
			Enemy_Control enemy = UnityEngine.Object.FindObjectsOfType<Enemy_Control>().OrderBy(e => e.distanceToPlayer).First();
			TapEnemy(play, player, enemy);
			for (int second = 0; second < 60 && enemy.AI.isAlive; second++) {
				play.Wait(1f);
			}
			Assert.False(enemy.AI.isAlive);
			Assert.True(game.skillBoost.value >= game.skillBoost.killPush[(int)eEnemyQualityType.normal]);
		}
	}
}
