/*
 * Marker component carrying a placeholder type, trigger id and prefab references.
 */
using UnityEngine;

public class Placeholder : MonoBehaviour
{

	public ePlaceholderType type;
	public int triggerID;
	public GameObject prefab;
	public GameObject basePrefab;
}
