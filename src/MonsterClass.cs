/*
 * Monster type asset read by enemy code, with stats grouped by inspector headers for life,
 * movement, offense, defense, aura, AI ranges, sounds and a state table. It has no methods.
 * AStarDepth 100, CtC 5 and toBlock 0.05 are field initializers, so new assets start with those
 * values until edited.
 */
using UnityEngine;

public class MonsterClass : ScriptableObject {
    public int AStarDepth = 100;
    public float CtC = 5f;
    public float toBlock = 0.05f;

    [Header("Basic Stats")]
    public eEnemyQualityType quality;
    public eLootType TCtype;
    public string NameID;
    public float experience;
    public string[] specialName;
    public GameObject body;
    public GameObject[] item1Hand;
    public GameObject[] itemShield;
    public int minGroup;
    public int maxGroup;

    [Header("Aura")]
    public float auraChance;
    public eAuraType auraType;
    public float auraValue;
    public float auraRange;
    public bool noDamageAura;

    [System.Serializable]
    public struct strSkillBehaviour
    {
        public eEnemySkillType type;
        public float resurrectChance;
        public float resurrectInterval;
    }
    [Header("Skill-Behaviour")]
    public strSkillBehaviour skill;

    [Header("Life")]
    public float lifeMin;
    public float lifeMax;
    public float lifeReg;

    [Header("Movement")]
    public float rushSpeed;

    [Header("Offensive Stats")]
    public eEnemyAttackMode attackMode;
    public eGrenadeType grenadeType;
    /// <summary>
    /// Grenade radius bounds are whole numbers, unlike most other stats here.
    /// </summary>
    public int grenadeEffectRadiusMin;
    public int grenadeEffectRadiusMax;
    public float damMin;
    public float damMax;
    public float attRange;
    public float attSpeed;
    public float attFrequency;
    public float attRating;
    public float lifeDrain;
    /// <summary>
    /// Elemental damage pairs an integer amount with a float duration for ice, fire, poison,
    /// bleeding and magic; lightning has only an amount, and death has an amount plus a range.
    /// </summary>
    public int damIce;
    public float durIce;
    public int damLightning;
    public int damFire;
    public float durFire;
    public int damPoison;
    public float durPoison;
    public int damBleeding;
    public float durBleeding;
    public int damMagic;
    public float durMagic;
    public int damDeath;
    public int damDeathRange;
    public float damReflect;
    public eMissFX missileFX;

    [Header("Defensive Stats")]
    public float defenseRating;
    public float damDecrease;
    [System.Serializable]
    public struct Resistance {
        public float[] strength;
    }
    public Resistance[] resist;

    // AI Stats &Behaviour
    [System.Serializable]
    public struct EnemyBehaviour
    {
        public float visibleRange;		// check in 'CanSpotPlayer'
        public float spotRange;			//range to change 'inactiv state' to 'operating state'	
        public float chanceToSpot;		//chance to spot from spot range to switch state to 'operating'	
        public float spotInterval;		//check  in 'CanSpotPlayer'
        public float agroRange;			//range to change to 'agrogrotsive state'
        public float agroDuration;		//agrogressive state duration		
        public float rushRange;			//range to start rushing
        public float alertRange;		//alert range to wake up other enemies
        public float alertChance;		// > alert chance to wake up
        public bool listenToOtherDied;	//subscribe to DiedGlobal events
    }
    [Header("AI-Behaviour")]
    public EnemyBehaviour AI;

    /// <summary>
    /// Each entry maps a sound type and speaker to several clips, so one event can have variants.
    /// </summary>
    [System.Serializable]
    public struct SoundClip
    {
        public eEnemySoundType soundType;
        public eEnemySpeakerType speakerType;
        public AudioClip[] clip;
    }
    public SoundClip[] soundClip;

    /// <summary>
    /// One row of the state table: a state with its duration, delay and chance.
    /// </summary>
    [System.Serializable]
    public struct StateMachine
    {
        public eEnemyState stateType;
        public float duration;
        public float delay;
        public float chance;
    }
    [Header("Statemachine")]
    public StateMachine[] state = new StateMachine[0];
}
