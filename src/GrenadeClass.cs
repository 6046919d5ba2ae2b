using UnityEngine;

/// <summary>
/// One grenade of Grenade_Control, pooled per eGrenadeType: its body, its flight from the throw
/// to endPos and what it leaves when it lands (explosion, tile effects, bait, split grenades).
/// </summary>
public class GrenadeClass
{
	public GameObject	body;
	public eGrenadeType	type;
	public eDamageType	damageType;
	public bool			fromEnemy;

	// flight
	public Vector2		endPos;
	public Vector2		step;
	public float		speed;
	public float		distanceFull;
	public float		endHeight;

	// impact
	public float		damage;
	public float		duration;
	public int			range;			// whole tiles
	public float		life;			// bait life
	public float		explosion;		// explosion damage, 0 = no explosion
	public float		explosionStunChance;
	public float		invisibleChance;
	public int			visibleRange;

	// split into new grenades on landing
	public int			newGrenades;
	public float		newGrenadesRange;
	public float		newGrenadesDamage;
	public float		newGrenadesDuration;
	public float		newGrenadesExplosion;
}
