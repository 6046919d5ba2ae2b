/// <summary>
/// Turns loot rolls into items lying on the floor and keeps the list of items that are there.
/// DropLoot and LootNow pick a treasure class by level, roll drops through item_control, and hand
/// each chosen item to addToFloor, which only queues it. Update then moves each queued drop through
/// a wait, a falling sound and a landing, where it spawns the item's body, adds it to floorItems
/// and refills the trade bag. A landing can also start a pulsing tint on the button glow object.
/// Initialize must run before anything else, since the audio sources, the controllers and the glow
/// material are only set there.
/// </summary>
public class floorLoot : UnityEngine.MonoBehaviour {
	/// <summary>
	/// One pending drop: it waits fallTime from startTime, then falling is set and startTime
	/// restarts, and it lands once duration has passed after that.
	/// </summary>
	private struct structLootDrop {
		public float startTime;
		public float duration;
		public bool falling;
		public UnityEngine.Vector3 pos;
		public ItemClass item;
	}
	/// <summary>
	/// Queued drops that have not landed yet; Update removes each entry when it lands.
	/// </summary>
	private System.Collections.Generic.List<floorLoot.structLootDrop> lootDrop = new System.Collections.Generic.List<floorLoot.structLootDrop>();
	public System.Collections.Generic.List<LootClass> floorItems = new System.Collections.Generic.List<LootClass>();
	/// <summary>
	/// Ten landing sound sources, so up to ten landing sounds can overlap; drops at index nine or
	/// above all share the last one.
	/// </summary>
	private UnityEngine.AudioSource[] thisAudio = new UnityEngine.AudioSource[10];
	public float fallTime;
	private item_control itemControl;
	private Spawn_Control spawnControl;
	private Game_Control gameControl;
	private trade_control tradeControl;
	/// <summary>
	/// Number of landed items; Update raises it and removeFromFloor lowers it.
	/// </summary>
	public int itemCount;
	public UnityEngine.Color colorMagic;
	public UnityEngine.Color colorRare;
	public UnityEngine.Color colorSet;
	public UnityEngine.Color colorUnique;
	private UnityEngine.Color colorButtonGlow;
	private float speedButtonGlow;
	private float scaleButtonGlow;
	private bool activeButtonGlow;
	/// <summary>
	/// Enum value of the quality now glowing; highQ means idle, and InitLootButtonGlow only takes a
	/// quality whose value is below this one.
	/// </summary>
	private eItemQuality typeButtonGlow;
	private UnityEngine.Material matButtonGlow;
	public UnityEngine.GameObject goButtonGlow;
	private UnityEngine.AudioSource thisAudioFlippy;
	public UnityEngine.AudioClip sfxFlippy;
	public UnityEngine.AudioClip sfxUnique;
	/// <summary>
	/// The counting arrays in LootNow are sized from these names and indexed by casting an enum
	/// value to int, so they fit only enums whose values run from zero without gaps.
	/// </summary>
	private static readonly string[] eItemTypeNames = System.Enum.GetNames(typeof(eItemType));
	private static readonly string[] eSocketTypeNames = System.Enum.GetNames(typeof(eSocketType));
	private static readonly string[] eGemTypeNames = System.Enum.GetNames(typeof(eSocketGemType));
	private static readonly string[] eRuneTypeNames = System.Enum.GetNames(typeof(eSocketRuneType));
	private static readonly string[] eWeaponTypeNames = System.Enum.GetNames(typeof(eWeaponType));
	private static readonly string[] eItemQualityNames = System.Enum.GetNames(typeof(eItemQuality));
	public void Initialize () {
		this.spawnControl = FindObjectOfType<Spawn_Control> ();
		this.itemControl = FindObjectOfType<item_control> ();
		this.gameControl = FindObjectOfType<Game_Control> ();
		this.tradeControl = FindObjectOfType<trade_control> ();
		// Each source routes to the game's UI mixer group, which must already be set on
		// Game_Control.
		for (int i = 0; i < this.thisAudio.Length; i++) {
			this.thisAudio [i] = base.gameObject.AddComponent<UnityEngine.AudioSource> ();
			this.thisAudio [i].outputAudioMixerGroup = this.gameControl.mixerUI;
		}
		this.thisAudioFlippy = base.gameObject.AddComponent<UnityEngine.AudioSource> ();
		this.thisAudioFlippy.outputAudioMixerGroup = this.gameControl.mixerUI;
		this.thisAudioFlippy.clip = this.sfxFlippy;
		this.typeButtonGlow = eItemQuality.highQ;
		this.matButtonGlow = this.goButtonGlow.GetComponent<UnityEngine.Renderer> ().material;
		// The glow starts black, which shows no tint until a landing pulse sets a colour.
		this.matButtonGlow.SetColor ("_TintColor", UnityEngine.Color.black);
	}
	/// <summary>
	/// Clears the floor list and the count and dims the glow, but does not destroy any item bodies.
	/// </summary>
	public void Reset () {
		this.typeButtonGlow = eItemQuality.highQ;
		this.matButtonGlow.SetColor ("_TintColor", UnityEngine.Color.black);
		this.floorItems.Clear ();
		this.itemCount = 0;
	}
	private void Update () {
		if (this.lootDrop.Count > 0) {
			// Walks backwards so RemoveAt on a landed drop does not shift the entries still to be
			// visited.
			for (int i = this.lootDrop.Count - 1; i >= 0; i--) {
				floorLoot.structLootDrop drop = this.lootDrop [i];
				if (!drop.falling && UnityEngine.Time.time - drop.startTime > this.fallTime) {
					drop.falling = true;
					drop.startTime = UnityEngine.Time.time;
					// The struct is a copy, so it must be written back or the falling state and
					// the new start time are lost.
					this.lootDrop [i] = drop;
					this.thisAudioFlippy.Play ();
				} else {
					if (drop.falling && UnityEngine.Time.time - drop.startTime > drop.duration) {
						// Picks a sound source by queue position, clamped to the last of the ten,
						// so several drops landing in one frame can use separate sources.
						int audioIndex = i;
						if (audioIndex > this.thisAudio.Length - 1) {
							audioIndex = this.thisAudio.Length - 1;
						}
						// Unique items always play sfxUnique; every other quality plays the item's
						// own drop sound.
						if (drop.item.quality == eItemQuality.unique) {
							this.thisAudio [audioIndex].clip = this.sfxUnique;
						} else {
							this.thisAudio [audioIndex].clip = drop.item.sfxDrop;
						}
						this.thisAudio [audioIndex].Play ();
						this.InitLootButtonGlow (drop.item.quality);
						LootClass lootClass = new LootClass ();
						lootClass.Item = drop.item;
						lootClass.pos = drop.pos;
						lootClass.virgin = true;
						// The body is spawned at the stored position with the item's quality, then
						// textured with the item's icon.
						lootClass.body = this.spawnControl.SpawnItem (lootClass.pos, lootClass.Item.quality);
						lootClass.body.GetComponentInChildren<UnityEngine.Renderer> ().material.mainTexture = lootClass.Item.icon;
						lootClass.body.GetComponentInChildren<UnityEngine.Renderer> ().shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
						// Scales the flat body to the icon's pixel size; a 300 by 150 icon with
						// iconSize 1 gives a scale of 2 by 0.5.
						lootClass.body.transform.localScale = new UnityEngine.Vector3 ((float)lootClass.Item.icon.width * lootClass.Item.iconSize / 150f, 1f, (float)lootClass.Item.icon.height * lootClass.Item.iconSize / 150f);
						// The body is hidden when the floor loot setting is off, but the item is
						// still counted and listed.
						lootClass.body.GetComponentInChildren<UnityEngine.Renderer> ().enabled = this.gameControl.gameSettings.showFloorLoot;
						this.itemCount++;
						this.floorItems.Add (lootClass);
						this.lootDrop.RemoveAt (i);
						// Refills the trade bag after every landing, so it sees the new floorItems
						// entry.
						this.tradeControl.FillBag ();
					}
				}
			}
		}
		if (this.activeButtonGlow) {
			// The pulse rises at speed 10, so from 0.1 it reaches 1 in about 0.09 seconds, is
			// clamped there and then fades at 0.2 per second, which takes about 4.5 seconds to
			// drop below 0.1.
			this.scaleButtonGlow += this.speedButtonGlow * UnityEngine.Time.deltaTime;
			if (this.scaleButtonGlow > 1f) {
				this.scaleButtonGlow = 1f;
				this.speedButtonGlow = -0.2f;
			} else {
				// Once the fade ends, the glow goes idle and the type returns to highQ, so any
				// later qualifying landing can start a new pulse.
				if (this.scaleButtonGlow < 0.1f) {
					this.activeButtonGlow = false;
					this.colorButtonGlow = UnityEngine.Color.black;
					this.typeButtonGlow = eItemQuality.highQ;
				}
			}
			// The tint is the chosen colour scaled by the pulse, so it fades toward black.
			this.matButtonGlow.SetColor ("_TintColor", this.colorButtonGlow * this.scaleButtonGlow);
		}
	}
	/// <summary>
	/// Starts or restarts the glow only for qualities strictly between none and highQ whose enum
	/// value is below the one glowing now; an equal or higher value leaves the running pulse
	/// unchanged.
	/// </summary>
	private void InitLootButtonGlow (eItemQuality itemQuality) {
		if (itemQuality > eItemQuality.none && itemQuality < eItemQuality.highQ && itemQuality < this.typeButtonGlow) {
			this.typeButtonGlow = itemQuality;
			this.speedButtonGlow = 10f;
			this.activeButtonGlow = true;
			this.scaleButtonGlow = 0.1f;
			// Magic, rare and unique landings also ask Game_Control for tutorial hints 11, 12 and
			// 13; set items only change the colour.
			switch (itemQuality) {
			case eItemQuality.magic:
				this.gameControl.InitTutorialHint (11);
				this.colorButtonGlow = this.colorMagic;
				return;
			case eItemQuality.rare:
				this.gameControl.InitTutorialHint (12);
				this.colorButtonGlow = this.colorRare;
				return;
			case eItemQuality.@set:
				this.colorButtonGlow = this.colorSet;
				return;
			case eItemQuality.unique:
				this.gameControl.InitTutorialHint (13);
				this.colorButtonGlow = this.colorUnique;
				return;
			default:
				return;
			}
		}
	}
	/// <summary>
	/// Only queues the item; it reaches floorItems when Update lands it. Null items and items
	/// without an icon are logged and dropped.
	/// </summary>
	public void addToFloor (ItemClass newItem, UnityEngine.Vector3 pos, bool delayed = false) {
		if (newItem == null) {
			UnityEngine.Debug.LogError ("addToFloor.newItem = null");
			return;
		}
		if (newItem.icon == null) {
			UnityEngine.Debug.LogError ("addToFloor.newItem " + newItem.key_nameID + " has no Icon");
			return;
		}
		floorLoot.structLootDrop drop = default(floorLoot.structLootDrop);
		drop.startTime = UnityEngine.Time.time;
		// A normal drop falls for 0 to 0.2 seconds after the fallTime wait, and a delayed one for
		// 0.3 to 0.7 seconds.
		if (!delayed) {
			drop.duration = 0.2f * UnityEngine.Random.value;
		} else {
			drop.duration = 0.3f + 0.4f * UnityEngine.Random.value;
		}
		drop.pos = pos;
		drop.item = newItem;
		this.lootDrop.Add (drop);
	}
	/// <summary>
	/// Removes only the first entry holding that exact item reference, and the loop breaks right
	/// after Remove, so the changed list is not walked again.
	/// </summary>
	public void removeFromFloor (ItemClass delItem) {
		foreach (LootClass current in this.floorItems) {
			if (current.Item == delItem) {
				this.floorItems.Remove (current);
				this.itemCount--;
				UnityEngine.Object.Destroy (current.body);
				break;
			}
		}
	}
	/// <summary>
	/// Destroys each body and removes the entries from the front until the list is empty; itemCount
	/// is left as it is.
	/// </summary>
	public void cleanFloor () {
		while (this.floorItems.Count > 0) {
			UnityEngine.Object.Destroy (this.floorItems [0].body);
			this.floorItems.RemoveAt (0);
		}
	}
	public void DropLoot (eLootType TCType, int lvl, UnityEngine.Vector3 pos) {
		TreasureClass[] treasureClasses = this.itemControl.treasureType [(int)TCType];
		// Maps the level onto the treasure class array as a fraction of 40 and clamps it to the
		// array; with 8 classes, level 25 gives index 5, and level 50 gives 10, clamped to 7.
		int tcIndex = UnityEngine.Mathf.Clamp (UnityEngine.Mathf.FloorToInt ((float)lvl / 40f * (float)treasureClasses.Length), 0, treasureClasses.Length - 1);
		System.Collections.Generic.List<ItemClass> drops = this.itemControl.ItemDrop (treasureClasses [tcIndex], lvl, false, false);
		if (drops.Count > 0) {
			for (int i = 0; i < drops.Count; i++) {
				bool toFloor = false;
				// In arena mode only unique, set and rare items and sockets go to the floor,
				// identified first, and gold is paid straight to the player; in other modes every
				// drop goes to the floor.
				if (this.gameControl.gameSettings.arcadeMode == eArcadeMode.arena) {
					switch (drops [i].quality) {
					case eItemQuality.unique:
					case eItemQuality.@set:
					case eItemQuality.rare:
						toFloor = true;
						break;
					}
					switch (drops [i].type) {
					case eItemType.socket:
						toFloor = true;
						break;
					case eItemType.gold:
						this.gameControl.AddGoldToPlayer (drops [i].priceSell);
						break;
					}
					if (toFloor) {
						this.itemControl.IdentifyItem (drops [i], false);
					}
				} else {
					toFloor = true;
				}
				if (toFloor) {
					// Each item lands at a random offset of 0.25 to 1 on x and -1 to -0.25 on z
					// from pos.
					this.addToFloor (drops [i], new UnityEngine.Vector3 (UnityEngine.Random.Range (0.25f, 1f) + pos.x, 0f, UnityEngine.Random.Range (-1f, -0.25f) + pos.z), false);
				}
			}
		}
	}
	/// <summary>
	/// With analyze set, the drops are only counted and logged as statistics and nothing is placed
	/// on the floor; otherwise every item is identified and dropped at dropPos.
	/// </summary>
	public void LootNow (UnityEngine.Vector3 dropPos, eLootType lootType, int monLvl = 1, int lootCount = 1, bool analyze = true) {
		int[] itemTypeCount = new int[eItemTypeNames.Length];
		int[] socketTypeCount = new int[eSocketTypeNames.Length];
		int[] gemTypeCount = new int[eGemTypeNames.Length];
		int[] runeTypeCount = new int[eRuneTypeNames.Length];
		int[] weaponTypeCount = new int[eWeaponTypeNames.Length];
		int[] qualityCount = new int[eItemQualityNames.Length];
		int itemTotal = 0;
		float goldTotal = 0f;
		int dropCount = 0;
		float percent = 0f;
		float dropsPerItem = 0f;
		TreasureClass[] treasureClasses = this.itemControl.treasureType [(int)lootType];
		// Here the index is scaled by the level of the last treasure class, not by 40; with six
		// classes and a top level of 60, level 30 gives index 3.
		int topLvl = treasureClasses [treasureClasses.Length - 1].lvl;
		for (int i = 0; i < lootCount; i++) {
			int tcIndex = UnityEngine.Mathf.Clamp (UnityEngine.Mathf.FloorToInt ((float)monLvl / (float)topLvl * (float)treasureClasses.Length), 0, treasureClasses.Length - 1);
			// dropCount sums the picks of every roll and is used as the total number of drops for all
			// rates below.
			dropCount += treasureClasses [tcIndex].picks;
			System.Collections.Generic.List<ItemClass> drops = this.itemControl.ItemDrop (treasureClasses [tcIndex], monLvl, false, analyze);
			if (drops.Count > 0) {
				for (int j = 0; j < drops.Count; j++) {
					if (drops [j] == null) {
						UnityEngine.Debug.Log ("Item = null");
					} else {
						// Every non-null drop is identified and marked examined before it is
						// counted or placed.
						if (!drops [j].identified) {
							this.itemControl.IdentifyItem (drops [j], false);
						}
						if (!drops [j].examined) {
							drops [j].examined = true;
						}
						if (!analyze) {
							this.addToFloor (drops [j], dropPos, false);
						} else {
							qualityCount [(int)drops [j].quality]++;
							itemTypeCount [(int)drops [j].type]++;
							if (drops [j].type == eItemType.melee || drops [j].type == eItemType.ranged) {
								weaponTypeCount [(int)drops [j].wType]++;
							} else {
								if (drops [j].type == eItemType.socket) {
									socketTypeCount [(int)drops [j].socketType]++;
									if (drops [j].socketType == eSocketType.gem) {
										gemTypeCount [(int)drops [j].gemType]++;
									} else {
										if (drops [j].socketType == eSocketType.rune) {
											runeTypeCount [(int)drops [j].runeType]++;
										} else {
											runeTypeCount [(int)drops [j].runeType]++;
										}
									}
								} else {
									// Gold adds its sell price to the gold total, and every other
									// non-weapon, non-socket item counts toward the item total
									// (itemTotal). Weapons count only in the type arrays.
									if (drops [j].type == eItemType.gold) {
										goldTotal += drops [j].priceSell;
									} else {
										itemTotal++;
									}
								}
							}
						}
					}
				}
			}
		}
		if (analyze) {
			string format = "Loot from {0:0} Drops lvl{1:0}: {2:0} Items({3}% = every {4:0}) and {5:0} Gold\n";
			// Rates are given against the summed picks; 50 items from 200 picks log as 25% and one
			// item every 4 drops.
			percent = (float)itemTotal / (float)dropCount * 100f;
			dropsPerItem = (float)dropCount / (float)itemTotal;
			UnityEngine.Debug.Log (string.Format (format, new object[]{
				dropCount,
				monLvl,
				itemTotal,
				percent,
				dropsPerItem,
				goldTotal
			}));
			for (int k = 0; k < qualityCount.Length; k++) {
				// Each quality count is logged as a share of all picks.
				UnityEngine.Debug.Log (string.Format ("{0}: {1:0} Chance:{2:0.00}%\n", ((eItemQuality)k).ToString (), qualityCount [k], (float)qualityCount [k] / (float)dropCount * 100f));
			}
			// The type, weapon, socket, gem and rune tables below use the same layout: count,
			// name, share of all picks, and picks needed for one item.
			for (int l = 0; l < itemTypeCount.Length; l++) {
				eItemType itemType = (eItemType)l;
				format = "{0,6} x {1,-10} = {2:0.000}%, it needs {3:0} drops for 1 Item\n";
				percent = (float)itemTypeCount [l] / (float)dropCount * 100f;
				dropsPerItem = (float)dropCount / (float)itemTypeCount [l];
				UnityEngine.Debug.Log (string.Format (format, new object[]{
					itemTypeCount [l],
					itemType,
					percent,
					dropsPerItem
				}));
			}
			for (int m = 0; m < weaponTypeCount.Length; m++) {
				eWeaponType weaponType = (eWeaponType)m;
				format = "{0,6} x {1,-10} = {2:0.000}%, it needs {3:0} drops for 1 Item\n";
				percent = (float)weaponTypeCount [m] / (float)dropCount * 100f;
				dropsPerItem = (float)dropCount / (float)weaponTypeCount [m];
				UnityEngine.Debug.Log (string.Format (format, new object[]{
					weaponTypeCount [m],
					weaponType,
					percent,
					dropsPerItem
				}));
			}
			for (int n = 0; n < socketTypeCount.Length; n++) {
				eSocketType socketType = (eSocketType)n;
				format = "{0,6} x {1,-10} = {2:0.000}%, it needs {3:0} drops for 1 Item\n";
				percent = (float)socketTypeCount [n] / (float)dropCount * 100f;
				dropsPerItem = (float)dropCount / (float)socketTypeCount [n];
				UnityEngine.Debug.Log (string.Format (format, new object[]{
					socketTypeCount [n],
					socketType,
					percent,
					dropsPerItem
				}));
			}
			for (int g = 0; g < gemTypeCount.Length; g++) {
				eSocketGemType gemType = (eSocketGemType)g;
				format = "{0,6} x {1,-10} = {2:0.000}%, it needs {3:0} drops for 1 Item\n";
				percent = (float)gemTypeCount [g] / (float)dropCount * 100f;
				dropsPerItem = (float)dropCount / (float)gemTypeCount [g];
				UnityEngine.Debug.Log (string.Format (format, new object[]{
					gemTypeCount [g],
					gemType,
					percent,
					dropsPerItem
				}));
			}
			for (int r = 0; r < runeTypeCount.Length; r++) {
				eSocketRuneType runeType = (eSocketRuneType)r;
				format = "{0,6} x {1,-10} = {2:0.000}%, it needs {3:0} drops for 1 Item\n";
				percent = (float)runeTypeCount [r] / (float)dropCount * 100f;
				dropsPerItem = (float)dropCount / (float)runeTypeCount [r];
				UnityEngine.Debug.Log (string.Format (format, new object[]{
					runeTypeCount [r],
					runeType,
					percent,
					dropsPerItem
				}));
			}
		}
	}
}
