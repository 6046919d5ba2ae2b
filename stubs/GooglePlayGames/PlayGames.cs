// Stand-in for the Google Play Games plugin (GooglePlayGames, GooglePlayGames.BasicApi,
// GooglePlayGames.BasicApi.SavedGame), with only the members the game calls. Sign-in is one local user named
// "Player"; saved games are files in the folder "cloud" beside the save folder; sign-in, open, commit and
// fetch answer at the start of the next frame, as the real service answers later; ReadBinaryData answers at
// once, on a file that an open already waited a frame for.
using System;
using System.Collections.Generic;
using System.IO;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames {
	/// <summary>The Play Games social platform.</summary>
	public class PlayGamesPlatform : ISocialPlatform {
		internal static PlayGamesPlatform instance;

		readonly PlayGamesLocalUser user = new PlayGamesLocalUser();
		readonly ISavedGameClient savedGame;

		PlayGamesPlatform() {
			savedGame = new FolderSavedGameClient(user);
		}

		/// <summary>The platform (created on first use).</summary>
		public static PlayGamesPlatform Instance {
			get {
				if (instance == null) {
					instance = new PlayGamesPlatform();
				}
				return instance;
			}
		}

		/// <summary>Sets up the platform once; later calls keep the one there is (and its sign-in).</summary>
		public static void InitializeInstance(PlayGamesClientConfiguration configuration) {
			if (instance == null) {
				instance = new PlayGamesPlatform();
			}
		}

		/// <summary>Makes the platform Social.Active.</summary>
		public static PlayGamesPlatform Activate() {
			Social.Active = Instance;
			return Instance;
		}

		public ILocalUser localUser {
			get { return user; }
		}

		/// <summary>Signs the local user out.</summary>
		public void SignOut() {
			user.signedIn = false;
		}

		/// <summary>The saved-games client.</summary>
		public ISavedGameClient SavedGame {
			get { return savedGame; }
		}
	}

	/// <summary>The one local user: "Player", signed in as soon as Authenticate is called.</summary>
	internal sealed class PlayGamesLocalUser : ILocalUser {
		internal bool signedIn;

		public void Authenticate(Action<bool> callback) {
			signedIn = true;
			Engine.RunLater(() => callback(true));
		}

		public bool authenticated {
			get { return signedIn; }
		}

		public string userName {
			get { return signedIn ? "Player" : String.Empty; }
		}
	}

	/// <summary>Saved games as files in the folder "cloud" beside the save folder.</summary>
	internal sealed class FolderSavedGameClient : ISavedGameClient {
		readonly PlayGamesLocalUser user;

		internal FolderSavedGameClient(PlayGamesLocalUser user) {
			this.user = user;
		}

		static string CloudFolder() {
			return Path.Combine(Path.GetDirectoryName(Path.GetFullPath(Application.persistentDataPath).TrimEnd('/')), "cloud");
		}

		static string PathOf(ISavedGameMetadata metadata) {
			return Path.Combine(CloudFolder(), metadata.Filename);
		}

		public void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback) {
			if (!user.authenticated) {
				Engine.RunLater(() => callback(SavedGameRequestStatus.AuthenticationError, null));
				return;
			}
			Engine.RunLater(() => callback(SavedGameRequestStatus.Success, new FileMetadata(filename)));
		}

		public void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback) {
			if (!user.authenticated) {
				completedCallback(SavedGameRequestStatus.AuthenticationError, null);
				return;
			}
			string path = PathOf(metadata);
			completedCallback(SavedGameRequestStatus.Success, File.Exists(path) ? File.ReadAllBytes(path) : new byte[0]);
		}

		public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback) {
			if (!user.authenticated) {
				Engine.RunLater(() => callback(SavedGameRequestStatus.AuthenticationError, null));
				return;
			}
			Directory.CreateDirectory(CloudFolder());
			File.WriteAllBytes(PathOf(metadata), updatedBinaryData);
			Engine.RunLater(() => callback(SavedGameRequestStatus.Success, metadata));
		}

		public void Delete(ISavedGameMetadata metadata) {
			if (!user.authenticated) {
				return;
			}
			string path = PathOf(metadata);
			if (File.Exists(path)) {
				File.Delete(path);
			}
		}

		public void FetchAllSavedGames(DataSource source, Action<SavedGameRequestStatus, List<ISavedGameMetadata>> callback) {
			if (!user.authenticated) {
				Engine.RunLater(() => callback(SavedGameRequestStatus.AuthenticationError, new List<ISavedGameMetadata>()));
				return;
			}
			List<ISavedGameMetadata> files = new List<ISavedGameMetadata>();
			string folder = CloudFolder();
			if (Directory.Exists(folder)) {
				string[] paths = Directory.GetFiles(folder);
				Array.Sort(paths, StringComparer.Ordinal);
				foreach (string path in paths) {
					files.Add(new FileMetadata(Path.GetFileName(path)));
				}
			}
			Engine.RunLater(() => callback(SavedGameRequestStatus.Success, files));
		}
	}

	/// <summary>The metadata of one saved game: its file name.</summary>
	internal sealed class FileMetadata : ISavedGameMetadata {
		readonly string filename;

		internal FileMetadata(string filename) {
			this.filename = filename;
		}

		public string Filename {
			get { return filename; }
		}
	}
}

namespace GooglePlayGames.BasicApi {
	/// <summary>Where saved-game data is read from.</summary>
	public enum DataSource {
		ReadCacheOrNetwork
	}

	/// <summary>The plugin's settings, made by its Builder.</summary>
	public struct PlayGamesClientConfiguration {
		public class Builder {
			public Builder EnableSavedGames() {
				return this;
			}

			public PlayGamesClientConfiguration Build() {
				return new PlayGamesClientConfiguration();
			}
		}
	}
}

namespace GooglePlayGames.BasicApi.SavedGame {
	/// <summary>How a conflict between two versions of a saved game is settled.</summary>
	public enum ConflictResolutionStrategy {
		UseMostRecentlySaved
	}

	/// <summary>The outcome of a saved-game request.</summary>
	public enum SavedGameRequestStatus {
		Success,
		TimeoutError,
		InternalError,
		AuthenticationError,
		BadInputError
	}

	/// <summary>Opens, reads, writes, deletes and lists saved games.</summary>
	public interface ISavedGameClient {
		void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
		void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback);
		void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
		void FetchAllSavedGames(DataSource source, Action<SavedGameRequestStatus, List<ISavedGameMetadata>> callback);
		void Delete(ISavedGameMetadata metadata);
	}

	/// <summary>A saved game's metadata.</summary>
	public interface ISavedGameMetadata {
		string Filename { get; }
	}

	/// <summary>Changes to a saved game's metadata on commit (none are made).</summary>
	public struct SavedGameMetadataUpdate {
		public struct Builder {
			public SavedGameMetadataUpdate Build() {
				return new SavedGameMetadataUpdate();
			}
		}
	}
}
