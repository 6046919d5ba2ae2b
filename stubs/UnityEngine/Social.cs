// Stand-in for the Unity engine's social API (UnityEngine.Social, UnityEngine.SocialPlatforms): the active
// platform and its local user, with only the members the game uses. PlayGamesPlatform.Activate() installs the
// platform; until then a platform whose local user is not signed in answers, as Unity always has one active.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine {
	/// <summary>The active social platform and its local user.</summary>
	public static class Social {
		static ISocialPlatform active;

		/// <summary>The platform in use (set by PlayGamesPlatform.Activate).</summary>
		public static ISocialPlatform Active {
			get {
				if (active == null) {
					active = new NoPlatform();
				}
				return active;
			}
			set { active = value; }
		}

		/// <summary>The local user of the active platform.</summary>
		public static ILocalUser localUser {
			get { return Active.localUser; }
		}

		/// <summary>The platform before any is installed: its user is never signed in.</summary>
		sealed class NoPlatform : ISocialPlatform, ILocalUser {
			public ILocalUser localUser {
				get { return this; }
			}

			public void Authenticate(Action<bool> callback) {
				callback(false);
			}

			public bool authenticated {
				get { return false; }
			}

			public string userName {
				get { return String.Empty; }
			}
		}
	}
}

namespace UnityEngine.SocialPlatforms {
	/// <summary>A social platform.</summary>
	public interface ISocialPlatform {
		ILocalUser localUser { get; }
	}

	/// <summary>The user signed in on this device.</summary>
	public interface ILocalUser : IUserProfile {
		void Authenticate(Action<bool> callback);
		bool authenticated { get; }
	}

	/// <summary>A user's profile.</summary>
	public interface IUserProfile {
		string userName { get; }
	}
}
