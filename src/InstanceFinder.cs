using System;
using UnityEngine;

/// <summary>
/// Finds the one live instance of a controller in the loaded scenes, so the controllers can reach
/// each other without inspector links.
/// </summary>
public static class InstanceFinder {

	/// <summary>
	/// Returns the live component of type T, or null when the scenes hold none.
	/// </summary>
	public static T Find<T>() where T : MonoBehaviour {
		return UnityEngine.Object.FindObjectOfType<T>();
	}

	/// <summary>
	/// Frees the assets nothing refers to any more and then the managed memory, after a level load.
	/// </summary>
	public static void CollectGarbage() {
		Resources.UnloadUnusedAssets();
		GC.Collect();
	}
}
