/*
 * Serializable record that pairs a name and a prefab with a position and rotation.
 */
using UnityEngine;

[System.Serializable]
public class VisObject
{
    public string name;
    public GameObject prefab;
    public Vector3 position;
    public Quaternion rotation;
}
