/*
 * Runs the crafting window: a 5-by-3 grid of slots that the player fills by dragging items in and
 * out, and a craft button that applies whichever recipe the contents match. Every placement or
 * removal updates three indexes (bagItems for ordinary items, gemItems and runeItems for
 * socketables), and then CraftItem re-runs the recipe list and stores the first match in
 * craftedItem. Update treats the mouse as a small state machine: press, hold for info, drag, then
 * release onto a target. OnGUI draws the grid and the result preview, and performs the craft when
 * the button is pressed. Initialize must run before either of them, because it allocates the
 * indexes, finds the other controllers and builds the layout rects from boxSide.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

public class GUI_crafting : MonoBehaviour
{

    public AudioClip[] clipSheep;
    public AudioClip clipSheepMagic;
    public AudioMixerGroup mixerUI;

    AudioSource thisAudio;

    /// <summary>
    /// One row per item quality. The rows are handed unchanged to each recipe's DoRecipe through
    /// craftScale; this class reads none of these fields itself.
    /// </summary>
    [System.Serializable]
    public struct structCraftScale
    {
        public eItemQuality quality;
        public int qualityScale;
        public int qualityTable;
        public int lvlBonus;
        public int monLvlBonus;
    }

    public structCraftScale[] craftScale;

    public Texture2D texWindow;
    public Texture2D texSlots;
    public Texture2D texBtInfo;
    public Texture2D texBtInfoStrong;
    public Texture2D texInfo;
    public Texture2D texBlack;
    /// <summary>
    /// True while the help overlay is shown. It is set by pressing the top-left box and cleared on
    /// the next button release, so the overlay stays up only while that press is held.
    /// </summary>
    bool infoActive = false;

    public Texture2D texBtCraft;
    public Texture2D texCompareA;
    public Texture2D texCompareB;
    public Texture2D texCompareArrow;
    public Texture2D texCompareArrowFull;
    public Texture2D texGold;

    public bool guiActive = false;

    public bool mouseDrag = false;

    public Color colorHeader;

    /// <summary>
    /// GUI-space position of the press that started the current hold or drag. It is used to find
    /// the slot being lifted and as the fallback target when a drop fails.
    /// </summary>
    Vector2 initMousePos;
    ItemClass mouseItem;
    bool mouseDown = false;

    /// <summary>
    /// While set, Update ignores all input until the left button is released, and then clears it;
    /// nothing in this class sets it.
    /// </summary>
    public bool waitMouseUp = false;

    float boxSide;
    public Rect rectWindow;
    public Rect rectWinBag;
    Rect rectHeader;
    Rect rectSlots;
    Rect rectCover;

    Rect rectFunctionCenter;

    /// <summary>
    /// Screen rects of the 15 slots, indexed row-major like bag.
    /// </summary>
    Rect[] rectBag;

    float mouseDownStart;
    bool waitForMouseDownInfo = false;
    float mouseDownInfo;

    bool waitForMouseDownCompare = false;
    float mouseDownCompare;

    /// <summary>
    /// Fifteen slots, five per row in three rows. A two-slot item (invBig) is stored in two
    /// vertically adjacent entries, i and i + 5, which both hold the same reference, so code
    /// compares references to find the other half.
    /// </summary>
    public ItemClass[] bag;
    /// <summary>
    /// Non-socket items currently in the grid, each listed once even when it fills two slots;
    /// recipes read this list, not bag.
    /// </summary>
    List<ItemClass> bagItems;

    /// <summary>
    /// Glyphs for the level-gain arrow stack drawn in OnGUI.
    /// </summary>
    string charArrow = "|";
    string charArrowEnd = "^";
    string charArrowFull = "▲";

    /// <summary>
    /// Result of a matched recipe; the default value (item null) means no match and hides the craft
    /// button. OnGUI reads the flags on craft: addSockets is added to the socket count,
    /// clearSockets strips inserted socket items, keepSocketItems and keepItems decide which grid
    /// contents survive, goldRefund is paid out, magicFind can open the arcade secret, and qLvl and
    /// mLvl drive the arrow stack.
    /// </summary>
    public struct structRecipe
    {
        public int qLvl;
        public int mLvl;
        public eItemType itemType;
        public eItemQuality quality;
        public eWeaponType weaponType;
        public bool twoHand;
        public Texture2D icon;
        public bool invBig;

        public ItemClass item;
        public bool magicFind;
        public int goldRefund;
        public bool keepSocketItems;
        public bool keepItems;
        public int addSockets;
        public bool clearSockets;
        public bool compareItems;
    }

    structRecipe craftedItem;

    /// <summary>
    /// Gems in the grid, bucketed by [gem type, socket quality]. The buckets are created once in
    /// Initialize and afterwards only cleared, never reallocated.
    /// </summary>
    List<ItemClass>[,] gemItems;
    /// <summary>
    /// Runes in the grid, bucketed by rune type.
    /// </summary>
    List<ItemClass>[] runeItems;

    trade_control tradeControl;
    item_control itemControl;
    item_info infoControl;
    GUI_Inventory inventoryControl;
    Game_Control gameControl;
    floorLoot lootControl;
    public Player_Control playerControl;

    public GUISkin guiSkinIblis;

    /// <summary>
    /// Summary of the socketables in the grid (counts and the occupied quality and rune range).
    /// CheckGemItemsForUpgrade refills it before each recipe check, and it is shared with the
    /// recipes; OnGUI reads its ItemA and ItemB for the comparison view.
    /// </summary>
    CraftingRecipe.IngredientToCraft ingredientToCraft;
    List<CraftingRecipe> craftingRecipes;

    /// <summary>
    /// Creates the buckets, the arrays and the controller references that Update and OnGUI
    /// dereference. gameControl must be found before initGUI and the two duration reads, because
    /// both read from it.
    /// </summary>
    public void Initialize()
    {
        gemItems = new List<ItemClass>[EnumLength.eSocketGemType, EnumLength.eSocketQuality];
        for (int i = 0; i < gemItems.GetLength(0); i++)
        {
            for (int j = 0; j < gemItems.GetLength(1); j++)
            {
                gemItems[i, j] = new List<ItemClass>();
            }
        }
        runeItems = new List<ItemClass>[EnumLength.eSocketRuneType];
        for (int i = 0; i < runeItems.Length; i++)
        {
            runeItems[i] = new List<ItemClass>();
        }

        // List order is priority. CraftItem stops at the first recipe whose CheckRecipe passes, so
        // reordering entries changes the result whenever several recipes accept the same grid.
        craftingRecipes = new List<CraftingRecipe>
        {
            new UpgradeGemRecipe(),
            new UpgradeRandomGemRecipe(3, 0),
            new UpgradeRandomGemRecipe(6, 1),
            new UpgradeRandomItemRecipe(),
            new AddSocketToMagicItemRecipe(),
            new AddSocketToRareItemRecipe(),
            new UpgradeWhiteAndAddSocketRecipe(),
            new ClearSocketsFromItemRecipe(),
            new UpgradeRuneRecipe(),
            new RemoveRuneFromItemRecipe(),
            new CopyAllStatsRareItemRecipe(),
            new CopyAllStatsMagicItemRecipe(),
            new CopyOneStatsRareItemRecipe()
        };

		ingredientToCraft = new CraftingRecipe.IngredientToCraft();
        // A non-looping, fully 2D (spatialBlend 0) source for the placement sounds played by
        // drop2Bag, routed to the UI mixer group.
        thisAudio = gameObject.AddComponent<AudioSource>();
        thisAudio.spatialBlend = 0;
        thisAudio.playOnAwake = false;
        thisAudio.loop = false;
        thisAudio.outputAudioMixerGroup = mixerUI;
        tradeControl = FindObjectOfType<trade_control>();
        itemControl = FindObjectOfType<item_control>();
        playerControl = FindObjectOfType<Player_Control>();
        infoControl = FindObjectOfType<item_info>();
        inventoryControl = FindObjectOfType<GUI_Inventory>();
        lootControl = FindObjectOfType<floorLoot>();
        gameControl = FindObjectOfType<Game_Control>();
        // Both arrays are sized for the 5 × 3 grid; initGUI fills rectBag, so it must exist first.
        bag = new ItemClass[15];
        rectBag = new Rect[15];
        bagItems = new List<ItemClass>();
        initGUI();

        // Hold thresholds in seconds, copied once here; later changes in gameControl are not
        // picked up.
        mouseDownInfo = gameControl.mouseDownDurationForInfo;
        mouseDownCompare = gameControl.mouseDownDurationForCompare;

    }

    void ClearGemItems()
    {
        for (int i = 0; i < gemItems.GetLength(0); i++)
        {
            for (int j = 0; j < gemItems.GetLength(1); j++)
            {
                gemItems[i, j].Clear();
            }
        }
    }

    /// <summary>
    /// Files the item under its gem type and quality. Anything that is not a gem socket item is
    /// ignored, so callers can pass any item.
    /// </summary>
    void AddGem(ItemClass newItem)
    {
        if (newItem.type == eItemType.socket && newItem.socketType == eSocketType.gem)
        {
            gemItems[(int)newItem.gemType, (int)newItem.socketQuality].Add(newItem);
        }
    }

    /// <summary>
    /// Removes one occurrence. Non-gems and items not present are ignored.
    /// </summary>
    void RemoveGem(ItemClass newItem)
    {
        if (newItem.type == eItemType.socket && newItem.socketType == eSocketType.gem)
        {
            if (gemItems[(int)newItem.gemType, (int)newItem.socketQuality].Contains(newItem))
                gemItems[(int)newItem.gemType, (int)newItem.socketQuality].Remove(newItem);
        }
    }

    void ClearRuneItems()
    {
        for (int i = 0; i < runeItems.Length; i++)
        {
            runeItems[i].Clear();
        }
    }

    /// <summary>
    /// Same as AddGem, keyed only by rune type; anything other than a rune socket item is ignored.
    /// </summary>
    void AddRune(ItemClass newItem)
    {
        if (newItem.type == eItemType.socket && newItem.socketType == eSocketType.rune)
        {
            runeItems[(int)newItem.runeType].Add(newItem);
        }
    }

    void RemoveRune(ItemClass newItem)
    {
        if (newItem.type == eItemType.socket && newItem.socketType == eSocketType.rune)
        {
            if (runeItems[(int)newItem.runeType].Contains(newItem))
                runeItems[(int)newItem.runeType].Remove(newItem);
        }
    }

    /// <summary>
    /// Per-frame input for the window. At most one branch acts per frame, in priority order: a
    /// pending release wait, the help overlay, an ongoing press or drag, then a new press.
    /// </summary>
    void Update()
    {

        if (!guiActive) return;
        if (waitMouseUp)
        {
            if (Input.GetMouseButtonUp(0))
            {
                waitMouseUp = false;
            }
            return;
        }

        // Help overlay: the first release after the press that opened it closes the overlay.
        if (infoActive)
        {
            if (Input.GetMouseButtonUp(0))
            {
                infoActive = false;
                return;
            }
            return;
        }

        if (mouseDown || mouseDrag)
        {
            if (mouseDown)
            {
                // Both timers count from mouseDownStart. The info view arms the compare timer, so
                // the comparison can only appear after the info view; if mouseDownCompare is
                // shorter than mouseDownInfo, both fire in the same frame.
                if (waitForMouseDownInfo)
                {
                    if (Time.time - mouseDownStart > mouseDownInfo)
                    {
                        waitForMouseDownInfo = false;
                        waitForMouseDownCompare = true;
                        infoControl.ShowItemInfo(mouseItem, eItemFrom.loot);
                        infoControl.toggleInfo(true);
                    }
                }

                if (waitForMouseDownCompare)
                {
                    if (Time.time - mouseDownStart > mouseDownCompare)
                    {
                        waitForMouseDownCompare = false;
                        infoControl.ShowItemInfo(mouseItem, eItemFrom.loot, true);
                        infoControl.toggleInfo(true);
                    }
                }

                // Moving more than 30% of a slot from the press point turns the press into a drag;
                // for example, with boxSide 100 the cursor must move more than 30 pixels. The item
                // leaves the grid when the drag starts, not on release.
                if (Vector2.Distance(initMousePos, mousePosGUI()) > boxSide * 0.3f)
                {

                    infoControl.toggleInfo(false);
                    craftedItem.compareItems = false;

                    Vector2 posBag = new Vector2(initMousePos.x, initMousePos.y - (2 * boxSide));

                    // Same slot arithmetic as the press branch, so it resolves to the pressed
                    // slot, which holds mouseItem whichever half of a two-slot item was grabbed.
                    int bagPos = Mathf.FloorToInt(posBag.x / boxSide) + Mathf.FloorToInt(posBag.y / boxSide) * 5;
                    gameControl.SfxPlay(eUIsoundType.itemPickup, eUIspeakerType.ambient);

                    if (bag[bagPos].type == eItemType.socket)
                    {
                        if (bag[bagPos].socketType == eSocketType.gem)
                            RemoveGem(bag[bagPos]);
                        else if (bag[bagPos].socketType == eSocketType.rune)
                            RemoveRune(bag[bagPos]);
                    }
                    else
                    {
                        bagItems.Remove(bag[bagPos]);
                    }

                    // Recipes read only the three lists, so this recompute already reflects the
                    // removal even though the slot is still set.
                    CraftItem();

                    bag[bagPos] = null;

                    // Clears the other half of a two-slot item, checking the slot above first and
                    // then the slot below.
                    if (mouseItem.invBig)
                    {
                        if (bagPos > 4 && bag[bagPos - 5] == mouseItem)
                        {
                            bag[bagPos - 5] = null;
                        } else if (bagPos < 30 && bag[bagPos + 5] == mouseItem)
                        {
                            bag[bagPos + 5] = null;
                        }
                    }

                    mouseDrag = true;
                    mouseDown = false;
                }
            }

            // On release, a drag is resolved by cursor position, tested in this order: inventory
            // body, inventory bag, crafting grid, rest of the crafting window, anywhere else. A
            // placement that fails falls back to the crafting slot at initMousePos with a
            // cannot-carry sound.
            if (Input.GetMouseButtonUp(0))
            {
                if (mouseDrag)
                {
                    if (inventoryControl.rectWinBody.Contains(mousePosGUI()))
                    {
                        // checkItem decides whether the item may go to the body. If Drop2Body
                        // returns an item, that item is passed to Drop2Body again and the dragged
                        // item goes to the inventory bag instead; if Drop2Body returns null, the
                        // player receives the item through AddItem.
                        if (playerControl.checkItem(mouseItem))
                        {
                            ItemClass droppedItem = inventoryControl.Drop2Body(mouseItem);
                            if (droppedItem != null)
                            {
                                inventoryControl.Drop2Body(droppedItem);
                                if (!inventoryControl.Drop2Bag(mouseItem, Vector2.zero))
                                {
                                    gameControl.SfxPlay(eUIsoundType.cannotCarry, eUIspeakerType.ambient);
                                    drop2Bag(mouseItem, initMousePos);
                                }
                            } else
                            {
                                playerControl.AddItem(mouseItem);
                            }
                        } else
                        {
                            // Items that fail checkItem go to the inventory bag instead of the
                            // body.
                            if (!inventoryControl.Drop2Bag(mouseItem, Vector2.zero))
                            {
                                gameControl.SfxPlay(eUIsoundType.cannotCarry, eUIspeakerType.ambient);
                                drop2Bag(mouseItem, initMousePos);
                            }
                        }
                    }
                    else if (inventoryControl.rectWinBag.Contains(mousePosGUI()))
                    {
                        if (!inventoryControl.Drop2Bag(mouseItem, mousePosGUI()))
                        {
                            gameControl.SfxPlay(eUIsoundType.cannotCarry, eUIspeakerType.ambient);
                            drop2Bag(mouseItem, initMousePos);
                        }
                    }
                    else if (rectWinBag.Contains(mousePosGUI()))
                    {
                        // Dropped back on the grid: the slot under the cursor is targeted, and
                        // drop2Bag falls back to the first free slot if that slot is taken.
                        drop2Bag(mouseItem, mousePosGUI());
                    }
                    else if (rectWindow.Contains(mousePosGUI()))
                    {
                        // Released over the crafting window but off the grid: the item returns to
                        // the slot it came from.
                        drop2Bag(mouseItem, initMousePos);
                    }
                    else
                    {
                        // Outside every window the item goes to the floor at the player's
                        // position. The early return skips the drop sound and the shared reset
                        // below.
                        lootControl.addToFloor(mouseItem, playerControl.transform.position);
                        mouseItem = null;
                        mouseDrag = false;
                        mouseDown = false;
                        infoControl.toggleInfo(false);
                        return;
                    }
                    // Reached by every placement branch above, including the cannot-carry
                    // fallbacks.
                    gameControl.SfxPlay(eUIsoundType.user, eUIspeakerType.item, mouseItem.sfxDrop);
                    infoControl.toggleInfo(false);
                    mouseDrag = false;
                    mouseDown = false;
                    mouseItem = null;
                }
                else
                {
                    // A click that never became a drag shows the item's info on release.
                    if (mouseItem != null)
                    {
                        infoControl.ShowItemInfo(mouseItem, eItemFrom.loot, false);
                        infoControl.toggleInfo(true);
                    }
                }
                mouseDown = false;
            }
        }
        else if (Input.GetMouseButtonDown(0))
        {
            // The top-left box is the help button drawn by OnGUI; pressing it opens the overlay
            // instead of starting a hold.
            if (new Rect(0, 0, boxSide, boxSide).Contains(mousePosGUI()))
            {
                infoActive = true;
                infoControl.toggleInfo(false);
                mouseItem = null;
                return;
            }

            // The timers start on every press but matter only when a filled slot was hit, because
            // Update checks them only while mouseDown is set.
            mouseDownStart = Time.time;
            waitForMouseDownInfo = true;
            initMousePos = mousePosGUI();

            if (rectWinBag.Contains(initMousePos))
            {
                // Slot from screen position: shift y up by the two rows above the grid, then take
                // column plus row × 5. For example, a press at (1.5, 3.2) boxes becomes (1.5,
                // 1.2): column 1, row 1, slot 6.
                Vector2 posBag = new Vector2(initMousePos.x, initMousePos.y - (2 * boxSide));

                int bagPos = Mathf.FloorToInt(posBag.x / boxSide) + Mathf.FloorToInt(posBag.y / boxSide) * 5;

                if (bag[bagPos] == null)
                {
                    mouseItem = null;
                    infoControl.toggleInfo(false);
                    return;
                }

                mouseItem = bag[bagPos];
                mouseDown = true;
            }
            else if (inventoryControl.rectWindow.Contains(initMousePos) || rectWindow.Contains(initMousePos))
            {
                // Presses on either window but off the grid only drop the held reference.
                mouseItem = null;
            }
            else
            {
                // Clicking outside both windows closes crafting. Grid contents go back to the
                // player or the floor, the indexes and preview are reset, both GUIs close and the
                // game is saved.
                EmptyBag(false, false, true);
                bagItems.Clear();
                ClearGemItems();
                ClearRuneItems();
                craftedItem = new structRecipe();
                gameControl.setGUI(eGuiMode.crafting, false);
                gameControl.setGUI(eGuiMode.inventory, false);
                infoControl.toggleInfo(false);
                gameControl.SaveGame();
            }

        }

    }

    /// <summary>
    /// Input.mousePosition has its origin at the bottom left and GUI coordinates at the top left,
    /// so y is flipped: on a 1080-pixel screen, mouse y 1000 becomes GUI y 80.
    /// </summary>
    public Vector2 mousePosGUI()
    {
        return new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
    }

    /// <summary>
    /// Removes items from bag only; callers clear bagItems, gemItems and runeItems themselves.
    /// keepSocket leaves socket items in place, keepItem leaves all other items, and drop hands
    /// each removed item back to the player instead of discarding it.
    /// </summary>
    void EmptyBag(bool keepSocket = false, bool keepItem = false, bool drop = false)
    {
        for (int i = 0; i < bag.Length; i++)
        {
            if (bag[i] != null)
            {
                if (keepSocket && bag[i].type == eItemType.socket)
                    continue;
                if (keepItem && bag[i].type != eItemType.socket)
                    continue;

                ItemClass oldItem = bag[i];

                // Slots are visited in index order, so a two-slot item is met at its upper half
                // first. Clearing the lower half here stops it from being handled twice.
                if (oldItem.invBig && i < 10 && bag[i + 5] == oldItem)
                {
                    bag[i + 5] = null;
                }

                bag[i] = null;

                // Same destination order as a drag onto the inventory body, except that an item
                // that fits nowhere goes to the floor instead of back into the grid.
                if (drop)
                {
                    if (playerControl.checkItem(oldItem))
                    {
                        ItemClass droppedItem = inventoryControl.Drop2Body(oldItem);
                        if (droppedItem != null)
                        {
                            inventoryControl.Drop2Body(droppedItem);
                            if (!inventoryControl.Drop2Bag(oldItem, Vector2.zero))
                            {
                                lootControl.addToFloor(oldItem, playerControl.transform.position);
                            }
                        }
                        else
                        {
                            playerControl.AddItem(oldItem);
                        }
                    }
                    else
                    {
                        if (!inventoryControl.Drop2Bag(oldItem, Vector2.zero))
                        {
                            lootControl.addToFloor(oldItem, playerControl.transform.position);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Places an item in the grid and, on success, registers it in the matching list, recomputes
    /// the recipe and plays a placement sound. It returns false and changes nothing for null, or
    /// when no slot (or slot pair for two-slot items) is free.
    /// </summary>
    public bool drop2Bag(ItemClass newItem, Vector2 pos)
    {
        if (newItem == null) return false;
        bool item2Bag = false;

        // A position with both coordinates positive targets the slot under it, using the same
        // arithmetic as Update; Vector2.zero goes straight to the scan.
        if (pos.x > 0 && pos.y > 0)
        {
            pos.y = pos.y - boxSide * 2;
            int bagPos = Mathf.FloorToInt(pos.x / boxSide) + Mathf.FloorToInt(pos.y / boxSide) * 5;

            if (bag[bagPos] == null)
            {
                // A two-slot item pairs with the slot above when one exists and is free, otherwise
                // with the slot below. If neither is free, the scan decides.
                if (newItem.invBig)
                {
                    if (bagPos > 4 && bag[bagPos - 5] == null)
                    {
                        bag[bagPos] = newItem;
                        bag[bagPos - 5] = newItem;
                        item2Bag = true;
                    }
                    else if (bagPos < 10 && bag[bagPos + 5] == null)
                    {
                        bag[bagPos] = newItem;
                        bag[bagPos + 5] = newItem;
                        item2Bag = true;
                    }
                }
                else
                {
                    bag[bagPos] = newItem;
                    item2Bag = true;
                }
            }
        }

        if (!item2Bag)
        {
            // Scans row by row, left to right, for the first free slot. A two-slot item also needs
            // the slot directly below it, so it can only start in the top two rows; for example,
            // with slots 0 and 5 taken, a two-slot item lands in slots 1 and 6.
            for (int k = 0; k < 3; k++)
            {
                for (int i = 0; i < 5; i++)
                {
                    if (bag[k * 5 + i] == null)
                    {
                        if (newItem.invBig)
                        {
                            if (k < 2 && bag[(k + 1) * 5 + i] == null)
                            {
                                bag[k * 5 + i] = newItem;
                                bag[(k + 1) * 5 + i] = newItem;
                                item2Bag = true;
                            }
                        }
                        else
                        {
                            bag[k * 5 + i] = newItem;
                            item2Bag = true;
                        }
                    }
                    if (item2Bag) break;
                }
                if (item2Bag) break;
            }
        }

        if (item2Bag)
        {
            if (newItem.type == eItemType.socket)
            {
                if (newItem.socketType == eSocketType.gem)
                {
                    AddGem(newItem);
                }
                else if (newItem.socketType == eSocketType.rune)
                {
                    AddRune(newItem);
                }
            }
            else
            {
                bagItems.Add(newItem);
            }
            CraftItem();

            // The special clip plays only on the final arcade stage while sgOpen is false, for an
            // item with a property whose first component is findMagic; otherwise a random clip
            // from clipSheep plays.
            bool magic = false;
            if (gameControl.arcade.stageIndex == gameControl.arcade.maxStage && !gameControl.arcade.sgOpen && newItem.property != null && newItem.property.Count > 0)
            {
                foreach (PropertyClassNew pNew in newItem.property)
                {
                    if (pNew.totalComponent != null && pNew.totalComponent.Count > 0 && pNew.totalComponent[0] == eCompType.findMagic)
                    {
                        magic = true;
                    }
                }
            }
            if (magic)
                thisAudio.clip = clipSheepMagic;
            else
                thisAudio.clip = clipSheep[Random.Range(0, clipSheep.Length)];
            thisAudio.Play();
        }
        return item2Bag;
    }

    /// <summary>
    /// Maps a slot index to a screen point on a grid anchored to the right edge and five boxes
    /// down, with column bagPos % 5 and row bagPos / 5 (integer division). For example, slot 7 is
    /// column 2, row 1, giving (Screen.width − 3·boxSide, 6·boxSide). This is not the layout of
    /// rectBag.
    /// </summary>
    public Vector2 Bag2Pos(int bagPos)
    {
        return new Vector2(Screen.width - (5 - bagPos % 5) * boxSide, 5 * boxSide + bagPos / 5 * boxSide);
    }

    /// <summary>
    /// Inventory is opened alongside crafting unless it is already on.
    /// </summary>
    public void EnableGUI()
    {
        gameControl.setGUI(eGuiMode.crafting, true);
        if (!gameControl.guiInfo[(int)eGuiMode.inventory].on)
        {
            gameControl.setGUI(eGuiMode.inventory, true);
        }
    }

    /// <summary>
    /// Fills ingredientToCraft from the buckets: total gems and runes, and the lowest and highest
    /// occupied quality index and rune index. The bounds start at perfect/cracked and Tiwaz/Ihwa,
    /// and any non-empty bucket lying beyond them moves them. With an empty grid the counts are 0
    /// and the bounds keep their starting values.
    /// </summary>
    private void CheckGemItemsForUpgrade()
    {
        ingredientToCraft.gemCount = 0;
        ingredientToCraft.lowestQuality = eSocketQuality.perfect;
        ingredientToCraft.highestQuality = eSocketQuality.cracked;
        for (int i = 0; i < gemItems.GetLength(0); i++)
        {
            for (int j = 0; j < gemItems.GetLength(1); j++)
            {
                if (gemItems[i, j].Count > 0)
                {
                    // For example, with gems only in quality buckets 1 and 3, lowest ends at 1 and
                    // highest at 3, provided the starting values lie outside that range.
                    if (j < (int)ingredientToCraft.lowestQuality)
                    {
                        ingredientToCraft.lowestQuality = (eSocketQuality)j;
                    }
                    if (j > (int)ingredientToCraft.highestQuality)
                    {
                        ingredientToCraft.highestQuality = (eSocketQuality)j;
                    }
                    ingredientToCraft.gemCount += gemItems[i, j].Count;
                }
            }
        }
        
        ingredientToCraft.runeCount = 0;
        ingredientToCraft.lowestRune = eSocketRuneType.Tiwaz;
        ingredientToCraft.highestRune = eSocketRuneType.Ihwa;
        for (int i = 0; i < runeItems.Length; i++)
        {
            if (runeItems[i].Count > 0)
            {
                if (i < (int)ingredientToCraft.lowestRune)
                {
                    ingredientToCraft.lowestRune = (eSocketRuneType)i;
                }
                if (i > (int)ingredientToCraft.highestRune)
                {
                    ingredientToCraft.highestRune = (eSocketRuneType)i;
                }
                ingredientToCraft.runeCount += runeItems[i].Count;
            }
        }
    }

    /// <summary>
    /// Called after every change to the lists. craftedItem is reset to its default first, so with
    /// no match the preview and the craft button disappear.
    /// </summary>
    private void CraftItem()
    {
        CheckGemItemsForUpgrade();

        craftedItem = new structRecipe();

        foreach (CraftingRecipe recipe in craftingRecipes)
        {
            if (recipe.CheckRecipe(bagItems, gemItems, runeItems, ingredientToCraft))
            {
                craftedItem = recipe.DoRecipe(bagItems, gemItems, runeItems, ingredientToCraft, itemControl, craftScale);
                break;
            }
        }
    }

    /// <summary>
    /// Draws the window and performs the craft. Later draws cover earlier ones, so the order is
    /// background, craft button, compare or result preview, grid, help button, overlay, and finally
    /// the dragged icon on top.
    /// </summary>
    private void OnGUI()
    {
        if (!guiActive) return;

        GUI.depth = 5;
        GUI.skin = guiSkinIblis;

        GUI.color = Color.white;

        //background
        GUI.DrawTexture(rectCover, texBlack);
        GUI.DrawTexture(rectSlots, texSlots);
        GUI.DrawTexture(rectHeader, texWindow);

        GUI.color = Color.white;
        if (craftedItem.item != null)
        {
            if (GUI.Button(rectFunctionCenter, texBtCraft, "button"))
            {
                bool magicSheep = false;

                // Applied to the result item before the grid is emptied.
                craftedItem.item.socketCount += craftedItem.addSockets;

                // Stripping sockets resets item and socket properties and recomputes stats, then
                // empties the inserted-item and socket-property lists.
                if (craftedItem.clearSockets)
                {
                    itemControl.ResetItemProperties(craftedItem.item);
                    itemControl.ResetSocketProperties(craftedItem.item);
                    itemControl.UpdateItemStats(craftedItem.item);
                    craftedItem.item.insertedSocketItem.Clear();
                    craftedItem.item.propertyFromSocket.Clear();
                }

                // Consumed contents are removed without drop, so they are gone. The keep flags
                // leave socketables or other items in the grid, and the matching lists are cleared
                // only when not kept, which keeps lists and grid in step.
                EmptyBag(craftedItem.keepSocketItems, craftedItem.keepItems, false);

                if (!craftedItem.keepItems)
                    bagItems.Clear();
                if (!craftedItem.keepSocketItems)
                {
                    ClearGemItems();
                    ClearRuneItems();
                }

                // Refunds above one million set gold to exactly 666. Otherwise the refund is added
                // and clamped to 0..maxGold; for example, 900 gold plus a 300 refund with maxGold
                // 1000 gives 1000.
                if (craftedItem.goldRefund > 1000000)
                {
                    inventoryControl.gold = 666;
                }
                else
                {
                    inventoryControl.gold = Mathf.Clamp(inventoryControl.gold + craftedItem.goldRefund, 0, inventoryControl.maxGold);
                }

                // On the final arcade stage, a magicFind recipe opens the secret once (sgOpen
                // blocks repeats), enables the switch and plays the first dungeon-event sound.
                if (gameControl.arcade.stageIndex == gameControl.arcade.maxStage && craftedItem.magicFind && !gameControl.arcade.sgOpen)
                {
                    magicSheep = true;
                    gameControl.arcade.sgOpen = true;
                    FindObjectOfType<SwitchObjects>().EnableSwitch(true, true);
                    gameControl.SfxPlay(eUIsoundType.user, eUIspeakerType.select, gameControl.sfxDungeonEvent[0]);
                }

                // (2.5, 3.5) boxes maps to row 1, column 2: slot 7, the grid centre. If that slot
                // is taken, the first-free scan places the item; drop2Bag also recomputes the
                // recipe.
                drop2Bag(craftedItem.item, new Vector2(2.5f * boxSide, 3.5f * boxSide));
                gameControl.SfxPlay(eUIsoundType.dismantle, eUIspeakerType.ambient);

                // After the secret opens, the window closes as with an outside click, so the
                // freshly placed result goes straight to the player.
                if (magicSheep)
                {
                    EmptyBag(false, false, true);
                    bagItems.Clear();
                    ClearGemItems();
                    ClearRuneItems();
                    gameControl.setGUI(eGuiMode.crafting, false);
                    gameControl.setGUI(eGuiMode.inventory, false);
                    infoControl.toggleInfo(false);
                    gameControl.SaveGame();
                }

                // Runs after the CraftItem inside drop2Bag, so a recipe matched by the new grid
                // contents is not previewed until the grid changes again.
                craftedItem = new structRecipe();
            }
        }

        //compare, replace or to info icon

        GUI.color = Color.white;
        // Comparison view: ItemA in column 1, an arrow in column 2 and ItemB in column 3 of the
        // preview row. The full arrow is shown when bagItems holds more than two items.
        if (craftedItem.compareItems && ingredientToCraft.ItemA != null && ingredientToCraft.ItemB != null)
        {

            if (ingredientToCraft.ItemA.invBig)
            {
                GUI.DrawTexture(new Rect(1 * boxSide, 5.4f * boxSide, boxSide, boxSide * 2), tradeControl.texSlotTypeBigSelected[(int)ingredientToCraft.ItemA.quality]);
                GUI.DrawTexture(new Rect(1 * boxSide, 5.4f * boxSide, boxSide, boxSide * 2), ingredientToCraft.ItemA.icon);
                // Socket overlays are indexed by total socket count minus one, including sockets
                // the recipe adds; an item with 2 sockets and addSockets 1 uses entry 2.
                if (craftedItem.addSockets + ingredientToCraft.ItemA.socketCount > 0)
                {
                    GUI.DrawTexture(new Rect(1 * boxSide, 5.4f * boxSide, boxSide, boxSide * 2), tradeControl.texSocketBig[craftedItem.addSockets + ingredientToCraft.ItemA.socketCount - 1]);
                }
            }
            else
            {
                GUI.DrawTexture(new Rect(1 * boxSide, 6 * boxSide, boxSide, boxSide), tradeControl.texSlotTypeSelected[(int)ingredientToCraft.ItemA.quality]);
                GUI.DrawTexture(new Rect(1 * boxSide, 6 * boxSide, boxSide, boxSide), ingredientToCraft.ItemA.icon);
                if (craftedItem.addSockets + ingredientToCraft.ItemA.socketCount > 0)
                {
                    GUI.DrawTexture(new Rect(1 * boxSide, 6 * boxSide, boxSide, boxSide), tradeControl.texSocketSmall[craftedItem.addSockets + ingredientToCraft.ItemA.socketCount - 1]);
                }
            }

            GUI.DrawTexture(new Rect(1 * boxSide, 6 * boxSide, boxSide, boxSide), texCompareA);
            
            if (bagItems.Count > 2)
                GUI.DrawTexture(new Rect(2 * boxSide, 6 * boxSide, boxSide, boxSide), texCompareArrowFull);
            else
                GUI.DrawTexture(new Rect(2 * boxSide, 6 * boxSide, boxSide, boxSide), texCompareArrow);

            if (ingredientToCraft.ItemB.invBig)
            {
                GUI.DrawTexture(new Rect(3 * boxSide, 5.4f * boxSide, boxSide, boxSide * 2), tradeControl.texSlotTypeBigSelected[(int)ingredientToCraft.ItemB.quality]);
                GUI.DrawTexture(new Rect(3 * boxSide, 5.4f * boxSide, boxSide, boxSide * 2), ingredientToCraft.ItemB.icon);
                if (craftedItem.addSockets + ingredientToCraft.ItemB.socketCount > 0)
                {
                    GUI.DrawTexture(new Rect(3 * boxSide, 5.4f * boxSide, boxSide, boxSide * 2), tradeControl.texSocketBig[craftedItem.addSockets + ingredientToCraft.ItemB.socketCount - 1]);
                }
            }
            else
            {
                GUI.DrawTexture(new Rect(3 * boxSide, 6 * boxSide, boxSide, boxSide), tradeControl.texSlotTypeSelected[(int)ingredientToCraft.ItemB.quality]);
                GUI.DrawTexture(new Rect(3 * boxSide, 6 * boxSide, boxSide, boxSide), ingredientToCraft.ItemB.icon);
                if (craftedItem.addSockets + ingredientToCraft.ItemB.socketCount > 0)
                {
                    GUI.DrawTexture(new Rect(3 * boxSide, 6 * boxSide, boxSide, boxSide), tradeControl.texSocketSmall[craftedItem.addSockets + ingredientToCraft.ItemB.socketCount - 1]);
                }
            }

            GUI.DrawTexture(new Rect(3 * boxSide, 6 * boxSide, boxSide, boxSide), texCompareB);

        } 
        else if(craftedItem.item != null)
        {
            // Result preview: a rich-text label naming the item in its quality colour, plus any
            // gold refund with group separators (12500 shows as 12,500), then the item icon in the
            // centre column.
            GUI.skin.customStyles[7].fontSize = (int)(boxSide * 0.26f);

            GUI.color = new Color(0.8f, 0.8f, 0.8f);

            string itemOutput = "You get: ";
            switch (craftedItem.item.quality)
            {
                case eItemQuality.highQ:
                case eItemQuality.normalQ:
                case eItemQuality.lowQ:
                    itemOutput += "<color=#ffffff>";
                    break;
                case eItemQuality.magic:
                    itemOutput += "<color=#5190F6>";
                    break;
                case eItemQuality.rare:
                    itemOutput += "<color=#CEB22D>";
                    break;
                case eItemQuality.set:
                    itemOutput += "<color=#00FF00>";
                    break;
                case eItemQuality.unique:
                    itemOutput += "<color=#FF00FF>";
                    break;
            }

            if (craftedItem.goldRefund > 0)
            {
                itemOutput += "{0}</color> + {1:n0} Gold";
                GUI.Label(new Rect(2.5f * boxSide, 5.08f * boxSide, 0, 0), string.Format(itemOutput, craftedItem.item.nameID, craftedItem.goldRefund), "bold_center");
            }
            else
            {
                itemOutput += "{0}</color>";
                GUI.Label(new Rect(2.5f * boxSide, 5.08f * boxSide, 0, 0), string.Format(itemOutput, craftedItem.item.nameID), "bold_center");
            }

            // Two-slot items are drawn two boxes tall starting at 5.4 boxes, instead of one box at
            // 6.
            if (craftedItem.item.invBig)
            {
                GUI.DrawTexture(new Rect(2 * boxSide, 5.4f * boxSide, boxSide, boxSide * 2), tradeControl.texSlotTypeBigSelected[(int)craftedItem.item.quality]);
                GUI.DrawTexture(new Rect(2 * boxSide, 5.4f * boxSide, boxSide, boxSide * 2), craftedItem.item.icon);

                if (craftedItem.addSockets + craftedItem.item.socketCount > 0)
                {
                    GUI.DrawTexture(new Rect(2 * boxSide, 5.4f * boxSide, boxSide, boxSide * 2), tradeControl.texSocketBig[craftedItem.addSockets + craftedItem.item.socketCount - 1]);
                }
            }
            else
            {
                GUI.DrawTexture(new Rect(2 * boxSide, 6 * boxSide, boxSide, boxSide), tradeControl.texSlotTypeSelected[(int)craftedItem.item.quality]);
                GUI.DrawTexture(new Rect(2 * boxSide, 6 * boxSide, boxSide, boxSide), craftedItem.item.icon);

                if (craftedItem.addSockets + craftedItem.item.socketCount > 0)
                {
                    GUI.DrawTexture(new Rect(2 * boxSide, 6 * boxSide, boxSide, boxSide), tradeControl.texSocketSmall[craftedItem.addSockets + craftedItem.item.socketCount - 1]);
                }
            }

            // Arrow stack for level gain, drawn only for quality indices below 5. There is one
            // glyph per level of mLvl over qLvl, each 0.1 box higher and a brighter red; the last
            // glyph is the end cap, or the full marker when the gain is 9 or more. For example,
            // qLvl 9 and mLvl 12 give two bars, then a cap.
            if ((int)craftedItem.item.quality < 5 && craftedItem.mLvl > craftedItem.qLvl)
            {
                GUI.skin.customStyles[7].fontSize = (int)(boxSide * 0.26f);

                for (int i = 0; i < craftedItem.mLvl - craftedItem.qLvl; i++)
                {
                    GUI.color = new Color(0.5f + i / 18f, 0, 0, 1f);
                    if (i + 1 < craftedItem.mLvl - craftedItem.qLvl)
                        GUI.Label(new Rect(3.2f * boxSide, (6.8f - i / 10f) * boxSide, 0, 0), charArrow, "bold_center");
                    else if (craftedItem.mLvl - craftedItem.qLvl < 9)
                        GUI.Label(new Rect(3.2f * boxSide, (6.8f - i / 10f) * boxSide, 0, 0), charArrowEnd, "bold_center");
                    else
                        GUI.Label(new Rect(3.2f * boxSide, (6.8f - i / 10f) * boxSide, 0, 0), charArrowFull, "bold_center");
                }
                GUI.color = Color.white;
            }
        }

        // A two-slot item is drawn only from its upper slot (where bag[i + 5] is the same item),
        // two boxes tall, so it appears once and its lower slot draws nothing. The held item gets
        // the selected frame.
        for (int i = 0; i < bag.Length; i++)
        {
            if (bag[i] != null)
            {
                if (bag[i].invBig)
                {
                    if (i < 10 && bag[i + 5] == bag[i])
                    {
                        if (bag[i] == mouseItem)
                            GUI.DrawTexture(new Rect(rectBag[i].x, rectBag[i].y, boxSide, boxSide * 2), tradeControl.texSlotTypeBigSelected[(int)bag[i].quality]);
                        else
                            GUI.DrawTexture(new Rect(rectBag[i].x, rectBag[i].y, boxSide, boxSide * 2), tradeControl.texSlotTypeBig[(int)bag[i].quality]);
                        GUI.DrawTexture(new Rect(rectBag[i].x, rectBag[i].y, boxSide, boxSide * 2), bag[i].icon);

                        if(bag[i].socketCount > 0)
                        {
                            inventoryControl.DrawSockets(bag[i], true, new Rect(rectBag[i].x, rectBag[i].y, boxSide, boxSide * 2));
                        }

                        // Compare markers on a two-slot item are shifted half a box down to sit at
                        // its middle.
                        if (craftedItem.compareItems)
                        {
                            if (bag[i] == ingredientToCraft.ItemA)
                            {
                                GUI.DrawTexture(new Rect(rectBag[i].x, rectBag[i].y + 0.5f * boxSide, boxSide, boxSide), texCompareA);
                            }
                            else if (bag[i] == ingredientToCraft.ItemB)
                            {
                                GUI.DrawTexture(new Rect(rectBag[i].x, rectBag[i].y + 0.5f * boxSide, boxSide, boxSide), texCompareB);
                            }
                        }
                    }
                }
                else
                {
                    if (bag[i] == mouseItem)
                        GUI.DrawTexture(rectBag[i], tradeControl.texSlotTypeSelected[(int)bag[i].quality]);
                    else
                        GUI.DrawTexture(rectBag[i], tradeControl.texSlotType[(int)bag[i].quality]);
                    GUI.DrawTexture(rectBag[i], bag[i].icon);

                    if (bag[i].socketCount > 0)
                    {
                        inventoryControl.DrawSockets(bag[i], false, rectBag[i]);
                    }

                    if (craftedItem.compareItems)
                    {
                        if (bag[i] == ingredientToCraft.ItemA)
                        {
                            GUI.DrawTexture(rectBag[i], texCompareA);
                        }
                        else if (bag[i] == ingredientToCraft.ItemB)
                        {
                            GUI.DrawTexture(rectBag[i], texCompareB);
                        }
                    }
                }

            }
        }

        if (!gameControl.gameSettings.showHints)
        {
            GUI.color = Color.white;
            GUI.DrawTexture(new Rect(0 * boxSide, 0 * boxSide, boxSide, boxSide), texBtInfo);
        } else
        {
            // Pulsing brightness while hints are on: (sin(5t) + 2) / 3 swings between 1/3 and 1.
            float effect = (Mathf.Sin(Time.time * 5) + 2) / 3;
            GUI.color = new Color(effect, effect, effect, 1);
            GUI.DrawTexture(new Rect(0 * boxSide, 0 * boxSide, boxSide, boxSide), texBtInfoStrong);
        }
        GUI.color = Color.white;

        // The help overlay covers 8 × 8 boxes from the top left, above the grid.
        if (infoActive)
        {
            GUI.DrawTexture(new Rect(0 * boxSide, 0 * boxSide, boxSide * 8, boxSide * 8), texInfo);
        }

        // The dragged icon follows the cursor and grows with distance from the press point, capped
        // at half a box: scale is 1 + min(dist, 0.5·boxSide) / boxSide, at most 1.5.
        if (mouseDrag)
        {
            GUI.depth = 4;
            float distEffect = Vector2.Distance(mousePosGUI(), initMousePos);
            distEffect = Mathf.Clamp(distEffect, 0, boxSide * 0.5f);
            float scaleEffect = 1 + distEffect / boxSide;
            GUI.color = Color.white;

            if (mouseItem.invBig)
            {
                GUI.DrawTexture(new Rect(mousePosGUI().x - boxSide / 2, mousePosGUI().y - boxSide, boxSide * scaleEffect, boxSide * 2 * scaleEffect), mouseItem.icon);
            }
            else
            {
                GUI.DrawTexture(new Rect(mousePosGUI().x - boxSide / 2, mousePosGUI().y - boxSide / 2, boxSide * scaleEffect, boxSide * scaleEffect), mouseItem.icon);
            }
        }
    }

    /// <summary>
    /// Builds every layout rect from boxSide, which is the screen height divided by
    /// gameControl.boxSideDiv. Called from Initialize; nothing in this class recomputes the rects.
    /// </summary>
    void initGUI()
    {

        boxSide = Screen.height / gameControl.boxSideDiv;

        rectWindow = new Rect(0, 0, 5 * boxSide, Screen.height);
        // The grid occupies y from 2 to 5 boxes in a window five boxes wide; the slot arithmetic
        // in Update and drop2Bag subtracts these two leading rows.
        rectWinBag = new Rect(0, 2 * boxSide, 5 * boxSide, 3 * boxSide);

        rectHeader = new Rect(0, 0 * boxSide, 5 * boxSide, 5 * boxSide);
        rectSlots = new Rect(0, 3 * boxSide, 5 * boxSide, 5 * boxSide);
        rectCover = new Rect(0, 8 * boxSide, 5 * boxSide, 5 * boxSide);

        rectFunctionCenter = new Rect(2 * boxSide, 0.86f * boxSide, boxSide, boxSide);

        // Row-major like bag: slot j·5 + i sits at column i, row j + 2.
        for (int j = 0; j < 3; j++)
        {
            for (int i = 0; i < 5; i++)
            {
                rectBag[j * 5 + i] = new Rect((i * boxSide), ((j + 2) * boxSide), boxSide, boxSide);
            }
        }
    }
}
