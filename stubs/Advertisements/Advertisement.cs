// Stand-in for Unity Ads (UnityEngine.Advertisements): no ads are served. Initialize marks it initialized (the
// shop calls it when it starts); a shown ad is reported skipped at once, so no reward is given.
using System;

namespace UnityEngine.Advertisements {
	/// <summary>Unity Ads.</summary>
	public static class Advertisement {
		internal static bool initialized;

		/// <summary>Marks the service initialized.</summary>
		public static void Initialize(string gameId, bool testMode = false) {
			initialized = true;
		}

		/// <summary>True once Initialize has been called.</summary>
		public static bool isInitialized {
			get { return initialized; }
		}

		/// <summary>An ad is ready when the service is initialized.</summary>
		public static bool IsReady(string placementId = null) {
			return initialized;
		}

		/// <summary>Shows no ad: reports it skipped at once.</summary>
		public static void Show(string placementId, ShowOptions options) {
			options.resultCallback(ShowResult.Skipped);
		}
	}

	/// <summary>Options for Show: the callback that gets the result.</summary>
	public class ShowOptions {
		public Action<ShowResult> resultCallback;
	}

	/// <summary>How a shown ad ended.</summary>
	public enum ShowResult {
		Skipped,
		Finished
	}
}
