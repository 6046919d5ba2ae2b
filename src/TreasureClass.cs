/*
 * Describes one node of a loot table as a Unity asset and rolls drops from it. Get walks down from
 * a root node through weighted child nodes once per pick. Along the way it keeps the highest
 * quality chances it has seen and may add each level's gold entry. It then emits a fresh copy of
 * the leaf it reaches, while a no-drop roll ends the walk without an item. CompareQLvl orders
 * nodes by Qlvl.
 */
using UnityEngine;

public class TreasureClass : ScriptableObject
{
    public int id;
    public string nameID;
    public int group;
    public int lvl;
    public int picks;
    public float chanceUnique;
    public float chanceSet;
    public float chanceRare;
    public float chanceMagic;
    public float chanceNodrop;

    /// <summary>
    /// When the goldChance roll succeeds, this entry itself is added to Get's result, not a copy of
    /// it.
    /// </summary>
    public TreasureClass gold;
    [Header("Gold Chance absolut%")]
    public float goldChance;

    /// <summary>
    /// Child nodes are paired by index with chanceTreasure, and an empty array marks a leaf that
    /// Get turns into an item.
    /// </summary>
    public TreasureClass[] treasure;
    /// <summary>
    /// Each weight is cut to an int when summed, so weights 3 and 1 give a total of 4.
    /// </summary>
    public float[] chanceTreasure;

    public int Qlvl;
    public eItemType autoTcType;
    public eWeaponType weaponType;
    public eSocketType socketType;
    public eSocketGemType gemType;
    public eSocketRuneType runeType;

    public bool twoHand;

    /// <summary>
    /// Get copies this flag from the root onto every item it creates.
    /// </summary>
    [HideInInspector]
    public bool fromStore;

    /// <summary>
    /// Uses only TC, not the instance it is called on, and restarts at TC for each pick. The list
    /// can therefore hold gold entries from several levels plus at most one leaf item per pick.
    /// </summary>
    public System.Collections.Generic.List<TreasureClass> Get(TreasureClass TC)
    {
        System.Collections.Generic.List<TreasureClass> items = new System.Collections.Generic.List<TreasureClass>();


        for (int i = 0; i < TC.picks; i++)
        {
            TreasureClass pick = TC;

            // Holds running maxima for unique, set, rare and magic, in that order. A chance of
            // exactly 1 replaces the current value whatever it is.
            float[] chances = new float[]
            {
                0,
                0,
                0,
                0
            };

            while (pick.treasure.Length > 0)
            {
                if (pick.chanceUnique == 1 || pick.chanceUnique > chances[0])
                {
                    chances[0] = pick.chanceUnique;
                }

                if (pick.chanceSet == 1 || pick.chanceSet > chances[1])
                {
                    chances[1] = pick.chanceSet;
                }

                if (pick.chanceRare == 1 || pick.chanceRare > chances[2])
                {
                    chances[2] = pick.chanceRare;
                }

                if (pick.chanceMagic == 1 || pick.chanceMagic > chances[3])
                {
                    chances[3] = pick.chanceMagic;
                }

                if (Random.value < (pick.goldChance / 100))
                {
                    items.Add(pick.gold);
                }

                int weight = 0;


                foreach (float w in pick.chanceTreasure)
                {
                    weight += (int)w;
                }


                // chanceNodrop is a percentage. A roll at or below it stops the walk while pick
                // still has children, so this pick yields no item.
                if (Random.value > pick.chanceNodrop / 100)
                {

                    // Random.Range on ints excludes the max, so r falls in 0..weight-1.
                    int r = Random.Range(0, weight);
                    float count = 0;


                    for (int index = 0; index < pick.treasure.Length; index++)
                    {
                        // The lower bound is inclusive, so each entry matches as many values of r
                        // as its weight.
                        if (r < pick.chanceTreasure[index] + count && r >= count)
                        {
                            // With weights 2 and 5, an r of 0 to 1 picks child 0 and an r of 2 to
                            // 6 picks child 1. The walk then goes on from that child.
                            pick = pick.treasure[index];
                            break;
                        }

                        count += pick.chanceTreasure[index];
                    }
                }
                else
                {
                    break;
                }
            }

            // This is false after a no-drop break, and the leaf's own chances also join the
            // maxima.
            if (pick.treasure.Length == 0)
            {
                if (pick.chanceUnique == 1 || pick.chanceUnique > chances[0])
                {
                    chances[0] = pick.chanceUnique;
                }

                if (pick.chanceSet == 1 || pick.chanceSet > chances[1])
                {
                    chances[1] = pick.chanceSet;
                }

                if (pick.chanceRare == 1 || pick.chanceRare > chances[2])
                {
                    chances[2] = pick.chanceRare;
                }

                if (pick.chanceMagic == 1 || pick.chanceMagic > chances[3])
                {
                    chances[3] = pick.chanceMagic;
                }

                /* create a new instance for the item */
                var instance = CreateInstance<TreasureClass>();
                instance.id = pick.id;
                instance.name = pick.name;
                instance.nameID = pick.nameID;
                instance.group = pick.group;
                instance.lvl = pick.lvl;
                instance.picks = pick.picks;
                // The accumulated maxima replace the leaf's own quality chances.
                instance.chanceUnique = chances[0];
                instance.chanceSet = chances[1];
                instance.chanceRare = chances[2];
                instance.chanceMagic = chances[3];
                instance.chanceNodrop = pick.chanceNodrop;

                instance.Qlvl = pick.Qlvl;
                instance.autoTcType = pick.autoTcType;
                instance.weaponType = pick.weaponType;
                instance.twoHand = pick.twoHand;
                instance.socketType = pick.socketType;
                instance.gemType = pick.gemType;
                instance.runeType = pick.runeType;

                instance.fromStore = TC.fromStore;

                items.Add(instance);
            }
        }

        return items;
    }

    public override string ToString()
    {
        return string.Format("<TreasureClass>ID:{0:0}, [{1}], Group:{2:0}, Picks:{3:0}, contains {4:0} TreasureClasses", id, this.name, group, picks, treasure.Length);
    }

    /// <summary>
    /// Fits List.Sort as a comparison, so lower Qlvl sorts first.
    /// </summary>
    public static int CompareQLvl(TreasureClass a, TreasureClass b)
    {
        return a.Qlvl.CompareTo(b.Qlvl);
    }
}
