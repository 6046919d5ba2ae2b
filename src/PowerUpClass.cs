/*
 * Serializable data for one power-up: type/value components, timing, material and models, plus
 * active and ending flags.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class PowerUpClass
{
    public List<structComponent> components;
    public float startTime;
    public float duration;
    public ePowerUp type;
    public Material mat;
    public GameObject[] model;
    public bool active;
    public bool ending;

    /// <summary>
    /// Being a struct, list elements are copies, so changing one means reading it, editing it, then
    /// writing it back.
    /// </summary>
    public struct structComponent
    {
        public eCompType type;
        public float value;
        
        public structComponent(eCompType type, float value)
        {
            this.type = type;
            this.value = value;
    	}
        
    }

}
