/*
 * Simulates lobbed projectiles that arc to a target, then land to deal area damage, leave timed
 * tile effects or bait, and can split into child projectiles. Each type has a pool in
 * grenadeStack. launchGrenade takes a pooled object (creating one via EnlargeGrenadeStack when the
 * pool is empty), configures it and moves it into grenadeList. ReturnFromGrenadeList moves it back
 * when it lands or its path is invalid. Update advances every grenade in grenadeList each frame
 * and resolves landings. Initialize must run before any launch, Update pass or CleanUp, since it
 * builds the pools and the Grenades container that CleanUp later replaces.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Audio;

public class Grenade_Control : MonoBehaviour
{
    /// <summary>
    /// Grenades currently in flight; Update walks this list and ReturnFromGrenadeList removes from
    /// it.
    /// </summary>
    private List<GrenadeClass> grenadeList = new List<GrenadeClass>();
    /// <summary>
    /// The prefab, landing effect, blast effect and sound arrays are all indexed by
    /// (int)eGrenadeType; the two particle arrays may hold null to skip that effect.
    /// </summary>
    public GameObject[] grenadeBody;
    public GameObject[] particleFX;
    public GameObject[] particleExplodeFX;
    public AudioClip[] sfx;
    /// <summary>
    /// Per-type base speed, set to 12 for every type in Initialize and scaled by throw distance in
    /// launchGrenade.
    /// </summary>
    private float[] grenadeSpeed;
    /// <summary>
    /// Per-type pools of inactive grenades; index 0 is always the next one handed out.
    /// </summary>
    private List<GrenadeClass>[] grenadeStack;

    private TileEffect_Control tileEffectControl;
    private Dungeon_Control dungeonControl;
    private Spawn_Control spawnControl;
    public Player_Control playerControl;
    private AudioSource thisAudio;
    /// <summary>
    /// Parent of every pooled body, so destroying it in CleanUp removes all bodies at once.
    /// </summary>
    private GameObject grenadesGO;

    private Vector2Int grenadePos;
    /// <summary>
    /// Vertical speed of the grenade being updated, recomputed for each grenade every frame.
    /// </summary>
    private float elevation;
    private float elevationMulti;
    private float speedMulti;
    /// <summary>
    /// Fraction of horizontal distance covered: 0 at launch, 1 when directly over the target.
    /// </summary>
    private float distanceNorm;

    /// <summary>
    /// Used only for its length, the number of grenade types.
    /// </summary>
    private static readonly string[] eGrenadeTypeNames = Enum.GetNames(typeof(eGrenadeType));
    
    /// <summary>
    /// Drops all pooled and flying grenades and rebuilds an empty container; because the pools are
    /// emptied, the next launch of each type instantiates a fresh body.
    /// </summary>
    public void CleanUp()
    {
        for (int i = 0; i < grenadeStack.Length; i++)
        {
            grenadeStack[i].Clear();
        }

        grenadeList.Clear();
        // Destroying the container also destroys every body parented to it, including ones still
        // in flight.
        DestroyImmediate(grenadesGO);

        grenadesGO = new GameObject("Grenades");
    }

    #region Initialize
    public void Initialize()
    {  
        grenadesGO = new GameObject("Grenades");

        // A dedicated source for landing sounds, routed through the game mixer group; each landing
        // reassigns its clip and calls Play, which cuts off the previous landing sound.
        thisAudio = gameObject.AddComponent<AudioSource>();
        thisAudio.outputAudioMixerGroup = FindObjectOfType<Game_Control>().mixerGame;

        tileEffectControl = FindObjectOfType<TileEffect_Control>();
        dungeonControl = FindObjectOfType<Dungeon_Control>();
        spawnControl = FindObjectOfType<Spawn_Control>();

        // Both arrays are sized by the enum's name count and indexed by (int)type, which relies on
        // eGrenadeType values running from 0 without gaps.
        grenadeStack = new List<GrenadeClass>[eGrenadeTypeNames.Length];
        grenadeSpeed = new float[eGrenadeTypeNames.Length];

        for(int i = 0; i < eGrenadeTypeNames.Length; i++)
        {
            grenadeStack[i] = new List<GrenadeClass>();
            grenadeSpeed[i] = 12f;
        }
        // With speedMulti 0.14 and base speed 12, horizontal speed is 1.68 per unit of throw
        // distance, so every throw crosses its horizontal distance in about 0.6 seconds regardless
        // of length.
        elevationMulti = 18f;
        speedMulti = 0.14f;
    }
    #endregion

    // Update is called once per frame
    void Update()
    {
        if(grenadeList.Count > 0)
        {
            // Iterates backward so ReturnFromGrenadeList can remove the current entry without
            // skipping one; children launched during a landing are appended past i and first move
            // next frame.
            for (int i = grenadeList.Count - 1; i >= 0; i--)
            {
                GrenadeClass currentGrenade = grenadeList[i];

                // Example: with distanceFull 10 and 4 units left, distanceNorm is 0.6. If start
                // and end share x and z, distanceFull is 0 and this becomes NaN.
                distanceNorm = 1f - Vector2.Distance(new Vector2(currentGrenade.body.transform.position.x, currentGrenade.body.transform.position.z), currentGrenade.endPos) / currentGrenade.distanceFull;
                // Vertical speed follows a sine segment: at distanceNorm 0 it is sin(2.5)*18 ≈
                // 10.8 upward, it crosses zero near distanceNorm 0.4 where the angle reaches pi,
                // and at 1 it is about sin(4.1)*18 ≈ -14.7, so the grenade rises then falls.
                elevation = Mathf.Sin(distanceNorm * 1.6f + 2.5f) * elevationMulti;
                // Horizontal motion is a straight line along the unit step direction, while height
                // is integrated separately from elevation.
                Vector3 newPosition = new Vector3(currentGrenade.body.transform.position.x + currentGrenade.step.x * currentGrenade.speed * Time.deltaTime,
                                            currentGrenade.body.transform.position.y + elevation * Time.deltaTime,
                                            currentGrenade.body.transform.position.z + currentGrenade.step.y * currentGrenade.speed * Time.deltaTime);

                // A NaN height, as from a zero-length throw, returns the grenade to its pool with
                // no landing effects.
                if (float.IsNaN(newPosition.y))
                {
                    ReturnFromGrenadeList(currentGrenade);
                }
                else
                {
                    currentGrenade.body.transform.position = newPosition;

                    // A landing counts only while descending and once the body drops below the
                    // ground height sampled at the target when the grenade was launched.
                    if (elevation < 0)
                    {
                        if (currentGrenade.endHeight > currentGrenade.body.transform.position.y)
                        {
                            // Landing tile, used as the centre for bait and tile effects.
                            Vector2Int pos = Dungeon_Control.Pos2Tile(currentGrenade.body.transform.position);

                            float explosion = currentGrenade.explosion;

                            // Grenades without a blast show the plain landing effect, while ones
                            // with a blast show the blast effect below instead. The type's sound
                            // plays in both cases.
                            if (explosion <= 0)
                            {
                                if (particleFX[(int)currentGrenade.type] != null)
                                {
                                    Destroy(Instantiate(particleFX[(int)currentGrenade.type], currentGrenade.body.transform.position, Quaternion.identity), 1f);
                                }
                            }
                            thisAudio.clip = sfx[(int)currentGrenade.type];
                            thisAudio.Play();

                            if(explosion > 0)
                            {
                                Vector3 explosionPos = currentGrenade.body.transform.position;

                                if (particleExplodeFX[(int)currentGrenade.type] != null)
                                {
                                    Destroy(Instantiate(particleExplodeFX[(int)currentGrenade.type], explosionPos, Quaternion.identity), 1f);
                                }
                                List<Enemy_Control> explosionTargets = new List<Enemy_Control>();

                                // Only the active enemy list is scanned for blast targets. Range
                                // here is a 3D distance from the landing point.
                                for (int e = 0; e < spawnControl.enemies[(int)eEnemyList.active].Count; e++)
                                {
                                    if (Vector3.Distance(spawnControl.enemies[(int)eEnemyList.active][e].transform.position, explosionPos) < currentGrenade.range)
                                    {
                                        explosionTargets.Add(spawnControl.enemies[(int)eEnemyList.active][e]);
                                    }
                                }

                                if (explosionTargets.Count > 0)
                                {
                                    List<DamageClass> damageList = new List<DamageClass>();

                                    // Blizzard blasts deal lightning damage, while its tile
                                    // effects use ice.
                                    if (currentGrenade.type == eGrenadeType.blizzard)
                                    {
                                        damageList.Add(new DamageClass(eDamageType.lightning, explosion, 0, 0, 0));
                                    }
                                    else
                                    {
                                        damageList.Add(new DamageClass(currentGrenade.damageType, explosion, 0, 0, 0));
                                    }
                                    foreach (Enemy_Control explosionTarget in explosionTargets)
                                    {
                                        explosionTarget.GetDamage(damageList, false, false);

                                        // Each target rolls the stun chance separately; child
                                        // grenades launch with a chance of 0, so they never stun.
                                        if (UnityEngine.Random.value < currentGrenade.explosionStunChance)
                                        {
                                            explosionTarget.ForceState(eEnemyState.stunned, 3);
                                        }
                                    }
                                }
                            }

                            // Only grenades with a positive duration leave anything behind: the
                            // bait type registers a bait at the landing tile, and every other type
                            // paints tile effects.
                            if (currentGrenade.duration > 0)
                            {
                                if(currentGrenade.type == eGrenadeType.bait)
                                {
                                    dungeonControl.addBait(pos, currentGrenade.life, currentGrenade.duration, currentGrenade.range, currentGrenade.damage);
                                }
                                else
                                {
                                    // Scans the square around the landing tile and keeps tiles
                                    // strictly inside the circle of radius range. Example: range 2
                                    // keeps the centre, four neighbours and four diagonals (9
                                    // tiles) but not tiles two steps straight out; range 1 keeps
                                    // only the centre and range 0 keeps none.
                                    for (int x = pos.x - currentGrenade.range; x <= pos.x + currentGrenade.range; x++)
                                    {
                                        for (int y = pos.y - currentGrenade.range; y <= pos.y + currentGrenade.range; y++)
                                        {

                                            bool inRange = (y - pos.y) * (y - pos.y) + (x - pos.x) * (x - pos.x) < currentGrenade.range * currentGrenade.range;
                                            bool setVisible = false;

                                            // Only empty tiles receive an effect; blocked tiles in
                                            // range are skipped.
                                            if (inRange && dungeonControl.TileIsEmpty(new Vector2Int(x, y)))
                                            {
                                                setVisible = true;

                                                // The chance of hiding a tile's visual grows with
                                                // range relative to visibleRange; with range 1 and
                                                // visibleRange 1 it equals invisibleChance, 0.6 for
                                                // poison. The centre tile is hidden in every case,
                                                // so effects are created on all chosen tiles but not
                                                // all are shown.
                                                if (UnityEngine.Random.value < currentGrenade.invisibleChance * (currentGrenade.range / currentGrenade.visibleRange))
                                                {
                                                    setVisible = false;
                                                }
                                                else if (x == pos.x && y == pos.y)
                                                {
                                                    setVisible = false;
                                                }
                                                // grenadeList[i] is the same entry as currentGrenade
                                                // here, since nothing has been removed from the list
                                                // yet during this landing.
                                                tileEffectControl.AddTileEffect(new Vector2Int(x, y), currentGrenade.damageType, currentGrenade.damage, currentGrenade.duration, setVisible, grenadeList[i].fromEnemy);
                                            }
                                        }
                                    }
                                }                               
                            }

                            // Splits into newGrenades child grenades spread evenly around the
                            // landing point. The children carry the newGrenades* values and the
                            // thrower's side, and never split again.
                            if (currentGrenade.newGrenades > 0)
                            {
                                float currentNewGrenadeRange = currentGrenade.newGrenadesRange;
                                int max = currentGrenade.newGrenades;
                                Vector3 newGrenadePos = currentGrenade.body.transform.position;
                                Vector3 newGrenadeDir = Vector3.zero;
                                eGrenadeType newGrenadeType = currentGrenade.type;

                                // Fireball children become the small fireball type, and every
                                // other type splits into its own type.
                                if (newGrenadeType == eGrenadeType.fireball)
                                {
                                    newGrenadeType = eGrenadeType.fireball_small;
                                }

                                for (int e = 0; e < max; e++)
                                {
                                    // Angles start one step past zero: with 4 children they are
                                    // 90, 180, 270 and 360 degrees.
                                    newGrenadeDir.x = Mathf.Cos(360f / max * (e + 1) * Mathf.Deg2Rad);
                                    newGrenadeDir.z = Mathf.Sin(360f / max * (e + 1) * Mathf.Deg2Rad);

                                    // Each aim point lies 0.8 to 1.2 times newGrenadesRange from
                                    // the landing point along its direction. It is passed through
                                    // the player's target helper and converted back to a world
                                    // position. Children get life 0 and a stun chance of 0.
                                    launchGrenade(newGrenadePos, Dungeon_Control.Tile2Pos(playerControl.GetGrenadeTarget(newGrenadePos + newGrenadeDir * currentNewGrenadeRange * UnityEngine.Random.Range(0.8f, 1.2f), newGrenadePos, 6), false),
                                        Quaternion.LookRotation(newGrenadeDir, Vector3.up), newGrenadeType, currentGrenade.newGrenadesDamage,
                                        currentGrenade.newGrenadesDuration, currentNewGrenadeRange, currentGrenade.fromEnemy, 0f, currentGrenade.newGrenadesExplosion, 0, 0, 0, 0, 0, 0);
                                }

                            }

                            // The parent is returned last, after its children were appended, so
                            // its removal shifts only entries above i.
                            ReturnFromGrenadeList(currentGrenade);
                        }
                    }
                }
            }
        }   

    }

    /// <summary>
    /// Takes the first pooled grenade of the type, fills it from the arguments and a per-type
    /// damage and visibility preset, places it 0.8 above startPos and moves it to grenadeList.
    /// Targets whose ground height is below -50 are rejected and no grenade is launched.
    /// </summary>
    public void launchGrenade(Vector3 startPos, Vector3 endPos, Quaternion rotation, eGrenadeType type, float damage, float duration, float range = 0f, bool fromEnemy = true, float life = 0f, float explosion = 0f, int newGrenades = 0,
        float newGrenadesRange = 0, float newGrenadesDamage = 0, float newGrenadesDuration = 0, float newGrenadesExplosion = 0, float explosionStunChance = 0)
    {
        if(Dungeon_Control.GetHeight(endPos) < -50)
        {
            return;
        }

        if (grenadeStack[(int)type].Count == 0)
        {           
            EnlargeGrenadeStack(type);
        }

        // The pool entry at index 0 is reused, so every field a landing reads is overwritten here;
        // otherwise values from its previous flight would carry over.
        grenadeStack[(int)type][0].fromEnemy = fromEnemy;

        grenadeStack[(int)type][0].type = type;
        
        // Sets the tile-effect damage type and how likely its tiles are hidden; blizzard uses ice
        // with a lower hide chance and a larger visibleRange.
        switch (type)
        {
            case eGrenadeType.spit:
            case eGrenadeType.poison:
                grenadeStack[(int)type][0].damageType = eDamageType.poison;
                grenadeStack[(int)type][0].invisibleChance = 0.6f;
                grenadeStack[(int)type][0].visibleRange = 1;
                break;
            case eGrenadeType.fire:
            case eGrenadeType.fireball:
            case eGrenadeType.fireball_small:
                grenadeStack[(int)type][0].damageType = eDamageType.fire;
                grenadeStack[(int)type][0].invisibleChance = 0.6f;
                grenadeStack[(int)type][0].visibleRange = 1;
                break;
            case eGrenadeType.magic:
                grenadeStack[(int)type][0].damageType = eDamageType.magic;
                grenadeStack[(int)type][0].invisibleChance = 0.6f;
                grenadeStack[(int)type][0].visibleRange = 1;
                break;
            case eGrenadeType.blizzard:
                grenadeStack[(int)type][0].damageType = eDamageType.ice;
                grenadeStack[(int)type][0].invisibleChance = 0.2f;
                grenadeStack[(int)type][0].visibleRange = 4;
                break;
            default:
                grenadeStack[(int)type][0].damageType = eDamageType.physic;
                grenadeStack[(int)type][0].invisibleChance = 0.5f;
                grenadeStack[(int)type][0].visibleRange = 1;
                break;
        }

        grenadeStack[(int)type][0].endPos = new Vector2(endPos.x, endPos.z);
        grenadeStack[(int)type][0].distanceFull = Vector2.Distance(new Vector2(startPos.x, startPos.z), new Vector2(endPos.x, endPos.z));
        grenadeStack[(int)type][0].step = GetStep(startPos, endPos);
        // Speed grows with throw length: a 10-unit throw moves at 12*10*0.14 = 16.8 units per
        // second.
        grenadeStack[(int)type][0].speed = grenadeSpeed[(int)type] * (grenadeStack[(int)type][0].distanceFull * speedMulti);
        // Captured now as the landing threshold that Update compares against.
        grenadeStack[(int)type][0].endHeight = Dungeon_Control.GetHeight(endPos);
        grenadeStack[(int)type][0].damage = damage;
        grenadeStack[(int)type][0].explosion = explosion;
        grenadeStack[(int)type][0].explosionStunChance = explosionStunChance;
        grenadeStack[(int)type][0].newGrenades = newGrenades;
        grenadeStack[(int)type][0].newGrenadesRange = newGrenadesRange;
        grenadeStack[(int)type][0].newGrenadesDamage = newGrenadesDamage;
        grenadeStack[(int)type][0].newGrenadesDuration = newGrenadesDuration;
        grenadeStack[(int)type][0].newGrenadesExplosion = newGrenadesExplosion;
        grenadeStack[(int)type][0].life = life;
        grenadeStack[(int)type][0].duration = duration;
        // Truncated to a whole tile count: 2.7 becomes 2.
        grenadeStack[(int)type][0].range = (int)range;

        grenadeStack[(int)type][0].body.SetActive(true);
        grenadeStack[(int)type][0].body.transform.position = new Vector3(startPos.x, startPos.y + 0.8f, startPos.z);
        grenadeStack[(int)type][0].body.transform.rotation = rotation;

        AudioSource aSource = grenadeStack[(int)type][0].body.GetComponent<AudioSource>();

        if (aSource != null)
        {
            aSource.Play();
        }

        // Resets every animation state to normal speed and restarts the default clip.
        Animation anim = grenadeStack[(int)type][0].body.GetComponent<Animation>();

        if(anim != null)
        {
            foreach(AnimationState state in anim)
            {
                state.speed = 1f;
            }

            anim.Play(anim.clip.name);
        }
        // The same object moves from pool to active list, so each grenade sits in exactly one of
        // the two lists.
        grenadeList.Add(grenadeStack[(int)type][0]);
        grenadeStack[(int)type].RemoveAt(0);      
    }

    /// <summary>
    /// Unit direction on the ground plane from a to b, ignoring height; equal points give
    /// Vector2.zero.
    /// </summary>
    private Vector2 GetStep(Vector3 a, Vector3 b)
    {
        Vector2 aStep = new Vector2(a.x, a.z);
        Vector2 bStep = new Vector2(b.x, b.z);

        return (bStep - aStep).normalized;
    }


    /// <summary>
    /// Called only when the type's pool is empty, so the added entry is at index 0; the body is
    /// created inactive under the Grenades container.
    /// </summary>
    private void EnlargeGrenadeStack(eGrenadeType type)
    {
        grenadeStack[(int)type].Add(new GrenadeClass());
        grenadeStack[(int)type][0].body = Instantiate(grenadeBody[(int)type]);
        grenadeStack[(int)type][0].type = type;
        grenadeStack[(int)type][0].body.transform.parent = grenadesGO.transform;
        grenadeStack[(int)type][0].body.SetActive(false);    
    }

    /// <summary>
    /// Stops the body's sound, hides it and puts it at the end of its type's pool, so launches
    /// reuse the earliest returned grenade first.
    /// </summary>
    private void ReturnFromGrenadeList(GrenadeClass grenade)
    {
        grenadeList.Remove(grenade);

        if (grenade.body.GetComponent<AudioSource>() != null)
        {

            grenade.body.GetComponent<AudioSource>().Stop();
        }
        grenade.body.SetActive(false);
        grenadeStack[(int)grenade.type].Add(grenade);
    }
}
