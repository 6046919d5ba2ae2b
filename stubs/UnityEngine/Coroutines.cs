// Stand-in for the Unity engine (UnityEngine): coroutines and what they can wait for — YieldInstruction,
// Coroutine, WaitForSeconds, AsyncOperation and WWW (which reads a local file at once).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine {

	/// <summary>Base of the things a coroutine can yield.</summary>
	public class YieldInstruction {
	}

	/// <summary>A running coroutine: a stack of iterators (a yielded IEnumerator runs nested) and what the
	/// top one waits for.</summary>
	public sealed class Coroutine : YieldInstruction {
		internal readonly MonoBehaviour owner;
		internal readonly IEnumerator routine;
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator> ();
		internal bool finished;
		int waitFrame;
		double waitTime;
		Coroutine waitCoroutine;
		AsyncOperation waitOperation;
		WWW waitWww;

		internal Coroutine (MonoBehaviour owner, IEnumerator routine) {
			this.owner = owner;
			this.routine = routine;
			stack.Push (routine);
		}

		/// <summary>What it waits for is over (and it was not started or resumed in this same frame).</summary>
		internal bool Ready () {
			if (Time.frameCount < waitFrame || Engine.timeNow < waitTime - 1e-6)
				return false;
			if (waitCoroutine != null && !waitCoroutine.finished)
				return false;
			if (waitOperation != null && !waitOperation.isDone)
				return false;
			if (waitWww != null && !waitWww.isDone)
				return false;
			return true;
		}

		/// <summary>Runs the coroutine up to its next yield.</summary>
		internal void Step () {
			waitCoroutine = null;
			waitOperation = null;
			waitWww = null;
			waitTime = 0;
			while (!finished) {
				IEnumerator top = stack.Peek ();
				bool moved;
				try {
					moved = top.MoveNext ();
				} catch (Exception e) {
					Engine.LogException (e);
					finished = true;
					return;
				}
				if (!moved) {
					stack.Pop ();
					if (stack.Count == 0)
						finished = true;
					continue;
				}
				object y = top.Current;
				waitFrame = Time.frameCount + 1;
				IEnumerator nested = y as IEnumerator;
				if (nested != null) {
					stack.Push (nested);
					continue;
				}
				if (y is WaitForSeconds)
					waitTime = Engine.timeNow + ((WaitForSeconds)y).seconds;
				else if (y is Coroutine)
					waitCoroutine = (Coroutine)y;
				else if (y is AsyncOperation)
					waitOperation = (AsyncOperation)y;
				else if (y is WWW)
					waitWww = (WWW)y;
				return;
			}
		}
	}

	/// <summary>Resumes the coroutine once that many seconds of game time have passed.</summary>
	public sealed class WaitForSeconds : YieldInstruction {
		internal readonly float seconds;

		public WaitForSeconds (float seconds) {
			this.seconds = seconds;
		}
	}

	/// <summary>An operation that finishes later (a scene load); a coroutine yielding it waits until it is done.</summary>
	public class AsyncOperation : YieldInstruction {
		internal bool done;

		public bool isDone {
			get { return done; }
		}
	}

	/// <summary>Reads a local file (a plain path or a file:// URL) at once; no network.</summary>
	public class WWW : IDisposable {
		readonly byte[] data;
		readonly string failure;

		public WWW (string url) {
			string path = url;
			if (path.StartsWith ("file://", StringComparison.OrdinalIgnoreCase))
				path = Uri.UnescapeDataString (path.Substring (7));
			if (File.Exists (path))
				data = File.ReadAllBytes (path);
			else
				failure = "Couldn't open file " + path;
		}

		public bool isDone {
			get { return true; }
		}

		/// <summary>Null when the file was read, else why not.</summary>
		public string error {
			get { return failure; }
		}

		/// <summary>The file as UTF-8 text, without a byte order mark.</summary>
		public string text {
			get {
				if (data == null)
					return "";
				int skip = data.Length >= 3 && data [0] == 0xEF && data [1] == 0xBB && data [2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString (data, skip, data.Length - skip);
			}
		}

		/// <summary>Frees the request; the file was read whole, so nothing is held.</summary>
		public void Dispose () {
		}
	}
}
