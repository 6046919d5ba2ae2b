// Stand-in for the Unity engine (UnityEngine): the small pieces — QualitySettings, the RuntimePlatform,
// SystemLanguage and LogType enums, and the inspector attributes (Header, HideInInspector, SerializeField).
using System;

namespace UnityEngine {

	/// <summary>Graphics quality levels (Unity's default list); the level is kept, nothing changes with it.</summary>
	public sealed class QualitySettings : Object {
		const int DefaultLevel = 5;
		static readonly string[] levelNames = { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" };
		static int level = DefaultLevel;

		public static string[] names {
			get { return (string[])levelNames.Clone (); }
		}

		public static int GetQualityLevel () {
			return level;
		}

		public static void SetQualityLevel (int index, bool applyExpensiveChanges) {
			level = Math.Max (0, Math.Min (index, levelNames.Length - 1));
		}

		internal static void ResetLevel () {
			level = DefaultLevel;
		}
	}

	/// <summary>Platforms (Unity's numbers); the stand-in runs as LinuxPlayer.</summary>
	public enum RuntimePlatform {
		WindowsPlayer = 2,
		IPhonePlayer = 8,
		Android = 11,
		LinuxPlayer = 13
	}

	/// <summary>Languages, in Unity's order.</summary>
	public enum SystemLanguage {
		Afrikaans,
		Arabic,
		Basque,
		Belarusian,
		Bulgarian,
		Catalan,
		Chinese,
		Czech,
		Danish,
		Dutch,
		English,
		Estonian,
		Faroese,
		Finnish,
		French,
		German,
		Greek,
		Hebrew,
		Hungarian,
		Icelandic,
		Indonesian,
		Italian,
		Japanese,
		Korean,
		Latvian,
		Lithuanian,
		Norwegian,
		Polish,
		Portuguese,
		Romanian,
		Russian,
		SerboCroatian,
		Slovak,
		Slovenian,
		Spanish,
		Swedish,
		Thai,
		Turkish,
		Ukrainian,
		Vietnamese,
		ChineseSimplified,
		ChineseTraditional,
		Unknown
	}

	/// <summary>Kinds of log message (Unity's numbers).</summary>
	public enum LogType {
		Error = 0,
		Log = 3,
		Exception = 4
	}

	/// <summary>Inspector heading above a field.</summary>
	[AttributeUsage (AttributeTargets.Field, Inherited = true, AllowMultiple = true)]
	public class HeaderAttribute : Attribute {
		public readonly string header;

		public HeaderAttribute (string header) {
			this.header = header;
		}
	}

	/// <summary>Hides a field in the inspector (it is still serialized).</summary>
	[AttributeUsage (AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
	public sealed class HideInInspector : Attribute {
	}

	/// <summary>Serializes a non-public field (the loaders and Instantiate set and copy it).</summary>
	[AttributeUsage (AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
	public sealed class SerializeField : Attribute {
	}
}
