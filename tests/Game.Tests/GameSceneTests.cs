/*
 * NewRush is the shared start used by other test classes too. From the start menu it types a name,
 * starts a new game and plays up to 600 frames, recording each frame's loading stage and progress
 * until the dungeon reports ready. The test then checks that load: every loading stage was seen,
 * progress reached the end, and the first stage came up with its hero, enemies, chest, GUI,
 * minimap and save file.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The game scene's jobs, reached as a player reaches them: from the start menu.
/// </summary>
[Collection("engine")]
public class GameSceneTests
{
	/// <summary>A new hero from the start menu; plays frames until the first stage is ready.</summary>
	public static Game_Control NewRush(Play play, string name, HashSet<eLoadLevelStage> stages = null, List<float> progress = null)
	{
		play.ToStartMenu();
		play.Click("inputBg");
		play.Type(name);
		play.Click("btStartNew");
		Game_Control game = null;
		for (int frame = 0; frame < 600; frame++) {
			Engine.Frame();
			// Game_Control is searched for each frame until found, then kept. LevelLoadingEvent
			// can still be null in the first frames after that.
			game = game ?? UnityEngine.Object.FindObjectOfType<Game_Control>();
			if (game != null && game.LevelLoadingEvent != null) {
				stages?.Add(game.LevelLoadingEvent.stage);
				progress?.Add(game.LevelLoadingEvent.progress);
				if (game.LevelLoadingEvent.dungeonIsReadyToPlay) {
					break;
				}
			}
		}
		// After 600 frames the game is returned whether or not it is ready. It is null if no
		// Game_Control ever appeared.
		return game;
	}

	[Fact]
	public void ANewHerosRushRunLoadsTheFirstStageOfAtrium()
	{
		using (Play play = new Play()) {
			HashSet<eLoadLevelStage> stages = new HashSet<eLoadLevelStage>();
			List<float> progress = new List<float>();
			Game_Control game = NewRush(play, "Bob", stages, progress);
			Assert.NotNull(game);
			Assert.True(game.LevelLoadingEvent.dungeonIsReadyToPlay);
			foreach (eLoadLevelStage stage in new[] {eLoadLevelStage.create_sectors, eLoadLevelStage.create_placeholder,
				eLoadLevelStage.create_triggerActions, eLoadLevelStage.create_nodes, eLoadLevelStage.create_minimap,
				eLoadLevelStage.spawn_player, eLoadLevelStage.create_enemies, eLoadLevelStage.setup_player, eLoadLevelStage.finishing}) {
				Assert.Contains(stage, stages);
			}
			// Progress must have reached at least 0.99 in some frame.
			Assert.True(progress.Max() >= 0.99f);
			Assert.Equal(0, game.arcade.stageIndex);
			Assert.Equal(eLevelType.standard, game.dungeon.type);

			Player_Control hero = UnityEngine.Object.FindObjectOfType<Player_Control>();
			TriggerClass entry = Object.FindObjectsOfType<TriggerClass>().First(t => t.type == eTriggerType.entry);
			// The new hero stands within 3 units of the entry trigger.
			Assert.True(Vector3.Distance(hero.transform.position, entry.transform.position) < 3f);
			Assert.NotEmpty(Object.FindObjectsOfType<Enemy_Control>());
			Assert.Contains(Object.FindObjectsOfType<TriggerClass>(), t => t.type == eTriggerType.chest);

			Assert.NotEmpty(GUI.LastFrame);
			Assert.True(UnityEngine.Object.FindObjectOfType<MinimapControl>().texMinimap.width > 4);
			// The save is named after the hero with the .hgp extension, inside play.saveFolder.
			Assert.True(File.Exists(Path.Combine(play.saveFolder, "Bob.hgp")));
		}
	}
}
