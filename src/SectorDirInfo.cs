using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Three-level catalog of sectors: functions hold types, types hold variations, each with a path.
/// sectorPrefab is NonSerialized, so only sectorPath is saved with the asset.
/// </summary>
public class SectorDirInfo : ScriptableObject
{
	[System.Serializable]
	public class VariationClass
	{
		[System.NonSerialized]
		public GameObject sectorPrefab;
		public string sectorPath;
	}

	[System.Serializable]
	public class TypeClass
	{
		public List<VariationClass> variations = new List<VariationClass>();
	}

	[System.Serializable]
	public class FunctionClass
	{
		public List<TypeClass> types = new List<TypeClass>();
	}

	public List<FunctionClass> functions = new List<FunctionClass>();
}
