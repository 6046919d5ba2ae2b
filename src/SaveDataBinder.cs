using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;
using UnityEngine;

/// <summary>
/// Lets BinaryFormatter make only the types that a save holds: the game's own and Unity's, and
/// primitives, enums, strings, dates, arrays and lists of these. Any other type named in the data
/// is refused (SerializationException), so a save read from the cloud cannot make other objects.
/// </summary>
public class SaveDataBinder : SerializationBinder {

	private static readonly Assembly[] saveAssemblies = { typeof(ArcadeData).Assembly, typeof(Vector2Int).Assembly, typeof(int).Assembly };

	public override Type BindToType(string assemblyName, string typeName) {
		Type type = Type.GetType(typeName + ", " + assemblyName, FindAssembly, null, false);
		if (type == null || !IsSaveType(type)) {
			throw new SerializationException("not a save type: " + typeName + ", " + assemblyName);
		}
		return type;
	}

	/// <summary>
	/// Only the assemblies already loaded for the saves are looked in ("mscorlib" is the core
	/// library's old name).
	/// </summary>
	private static Assembly FindAssembly(AssemblyName name) {
		foreach (Assembly assembly in saveAssemblies) {
			if (assembly.GetName().Name == name.Name || (name.Name == "mscorlib" && assembly == typeof(int).Assembly)) {
				return assembly;
			}
		}
		return null;
	}

	private static bool IsSaveType(Type type) {
		if (type.IsArray) {
			return IsSaveType(type.GetElementType());
		}
		if (type.IsGenericType) {
			if (type.GetGenericTypeDefinition() != typeof(List<>)) {
				return false;
			}
			return IsSaveType(type.GetGenericArguments()[0]);
		}
		if (type.Assembly != typeof(int).Assembly) {
			return true;
		}
		return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(DateTime) || type == typeof(decimal);
	}
}
