using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

/// <summary>
/// The save files in Application.persistentDataPath, written with BinaryFormatter: the settings
/// (FileNames.SETTINGS), the stash (FileNames.STASH) and one &lt;player_name&gt;.hgp per hero. While
/// the player is signed in to Google Play Games, every save also writes the cloud copy of the same
/// file name. A load returns null when the file is missing or cannot be read.
/// </summary>
public static class FileIO {

	/// <summary>
	/// The hero files' extension, as in the cloud (PlayGamesManager).
	/// </summary>
	private const string ARCADE_EXTENSION = ".hgp";

	public static GameSettings LoadGameSettings() {
		return Load(FileNames.SETTINGS) as GameSettings;
	}

	/// <summary>
	/// localOnly skips the cloud copy: the game scene saves its settings locally only, and the
	/// start scene writes everything to the cloud again when the player comes back to it.
	/// </summary>
	public static void SaveGameSettings(GameSettings gameSettings, bool localOnly = false) {
		Save(FileNames.SETTINGS, gameSettings, localOnly);
	}

	public static StoryData LoadStash() {
		return Load(FileNames.STASH) as StoryData;
	}

	public static void SaveStash(StoryData stashData) {
		Save(FileNames.STASH, stashData, false);
	}

	/// <summary>
	/// Every hero saved in the folder (every *.hgp file), in file name order; files that cannot be
	/// read are left out.
	/// </summary>
	public static List<ArcadeData> LoadAllArcadeGames() {
		List<ArcadeData> games = new List<ArcadeData>();
		string[] paths = Directory.GetFiles(Application.persistentDataPath, "*" + ARCADE_EXTENSION);
		Array.Sort(paths, StringComparer.Ordinal);
		foreach (string path in paths) {
			ArcadeData game = Load(Path.GetFileName(path)) as ArcadeData;
			if (game != null) {
				games.Add(game);
			}
		}
		return games;
	}

	public static ArcadeData LoadArcadeGame(string gameToPlay) {
		return Load(gameToPlay + ARCADE_EXTENSION) as ArcadeData;
	}

	public static void SaveArcadeGame(ArcadeData arcadeData) {
		Save(arcadeData.player_name + ARCADE_EXTENSION, arcadeData, false);
	}

	/// <summary>
	/// Deletes a save file; deleteCloudData deletes its cloud copy too.
	/// </summary>
	public static void DeleteFileData(string fileName, bool deleteCloudData) {
		File.Delete(GetPath(fileName));
		if (deleteCloudData) {
			PlayGamesManager.DeleteCloudData(fileName);
		}
	}

	/// <summary>
	/// Deletes the hero's portrait, &lt;player_name&gt;_pinup.png.
	/// </summary>
	public static void DeletePinUp(string player_name) {
		File.Delete(GetPath(player_name + "_pinup.png"));
	}

	/// <summary>
	/// The languages whose language file exists, in the order of SystemLanguage.
	/// </summary>
	public static List<SystemLanguage> GetAvailableLanguages() {
		List<SystemLanguage> languages = new List<SystemLanguage>();
		foreach (SystemLanguage language in Enum.GetValues(typeof(SystemLanguage))) {
			if (!languages.Contains(language) && File.Exists(Localization.GetLanguagePath(language))) {
				languages.Add(language);
			}
		}
		return languages;
	}

	/// <summary>
	/// Returns the image as a texture, or null when the file is missing or is no image.
	/// </summary>
	public static Texture2D LoadTextureFromPNG(string path) {
		if (!File.Exists(path)) {
			return null;
		}
		Texture2D texture = new Texture2D(2, 2, TextureFormat.ARGB32, false);
		if (!texture.LoadImage(File.ReadAllBytes(path))) {
			return null;
		}
		return texture;
	}

	private static string GetPath(string fileName) {
		return Path.Combine(Application.persistentDataPath, fileName);
	}

	private static object Load(string fileName) {
		string path = GetPath(fileName);
		if (!File.Exists(path)) {
			return null;
		}
		try {
			using (FileStream file = File.OpenRead(path)) {
				return new BinaryFormatter().Deserialize(file);
			}
		} catch (Exception e) {
			Debug.Log("FileIO: cannot read " + fileName + ": " + e.Message);
			return null;
		}
	}

	/// <summary>
	/// The data is serialized before the file is opened, so a failing save leaves the old file.
	/// </summary>
	private static void Save(string fileName, object data, bool localOnly) {
		MemoryStream stream = new MemoryStream();
		new BinaryFormatter().Serialize(stream, data);
		File.WriteAllBytes(GetPath(fileName), stream.ToArray());
		if (!localOnly && Social.localUser.authenticated) {
			PlayGamesManager.WriteCloudData(fileName, data);
		}
	}
}
