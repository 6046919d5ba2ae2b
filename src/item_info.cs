/*
 * Builds and draws item tooltip panels with Unity's immediate-mode GUI. Initialize must run first:
 * it translates the labels, creates the per-panel line lists and rectangles, and finds the
 * inventory, game and item controllers. ShowItemInfo records where the item comes from. It resets
 * the flags, picks the item equipped in the matching body slot as a second item to compare
 * against, and calls CreateItemInfo, which fills header, details and rectWindow with rich-text
 * lines. toggleInfo switches drawing on or off, and OnGUI then paints one or two panels from those
 * lists on each repaint. All of these methods share infoItem, header, details, rectWindow and the
 * source flags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Tooltip component. Its colours, font scales, textures and layout heights are set in the
/// Inspector. Every size is a multiple of boxSide.
/// </summary>
public class item_info : MonoBehaviour {
    [Header("Colors")]
    public Color[] colorItemQuality;
    /// <summary>
    /// Default colour for stat values, prices and any property line whose component is not
    /// elemental.
    /// </summary>
    public Color colorAttribute;
    /// <summary>
    /// Colour for power-up reaction lines that do not come from a set bonus.
    /// </summary>
    public Color colorReactionProp;

    /// <summary>
    /// Indexed by (int)eDamageType for the weapon damage line. CreatePropertyInfoText reads entries
    /// 1, 2, 4, 5 and 6 as fire, poison, magic, ice and lightning, so it needs at least seven
    /// entries.
    /// </summary>
    public Color[] colorDamageType;

    /// <summary>
    /// Colour for a requirement number the player does not yet meet. Met requirements use
    /// colorAttribute.
    /// </summary>
    public Color colorRequirement;
    /// <summary>
    /// Colour for set bonus lines and the set title.
    /// </summary>
    public Color colorSet;
    /// <summary>
    /// Colour for set bonus lines that carry a power-up effect.
    /// </summary>
    public Color colorSetReaction;
    /// <summary>
    /// Colour for set members not currently equipped. colorSetItemEquiped marks the equipped ones.
    /// </summary>
    public Color colorSetItem;
    public Color colorSetItemEquiped;
    public Color colorText;
    [Header("Fontsize")]
    public float fontSizeText;
    /// <summary>
    /// Multiplied by boxSide to give the font size of the item name lines.
    /// </summary>
    public float fontSizeHeader;

    /// <summary>
    /// Translated labels, created in Initialize. Every tooltip string is read from here.
    /// </summary>
    private Key keyword;

    /// <summary>
    /// Panel titles in this order: inventory, equip, stash, loot, merchant, gambler. The array is
    /// indexed by windowTypeIndex.
    /// </summary>
    private string[] windowHeader;

    /// <summary>
    /// Changed only by toggleInfo. When false, OnGUI draws nothing but keeps the built lines.
    /// </summary>
    private bool guiActive = false;
    /// <summary>
    /// Holds one or two items. Index 0 is the item being shown; index 1, when present, is the
    /// equipped item it is compared with.
    /// </summary>
    private List<ItemClass> infoItem;
    /// <summary>
    /// Equipped item in the body slot matching the shown item's type, or null.
    /// </summary>
    private ItemClass compareItem;

    /// <summary>
    /// Layout unit, computed once in Initialize as Screen.height / gameControl.boxSideDiv. For
    /// example, with a height of 1080 and a divisor of 12 it is 90.
    /// </summary>
    private float boxSide;
    /// <summary>
    /// Screen rectangle of each panel, set at the end of CreateItemInfo and used by OnGUI as the
    /// group area.
    /// </summary>
    private Rect[] rectWindow;
    
    private Rect rectUnidentified;
    /// <summary>
    /// Hint picture rectangle in boxSide units. x is an offset from the panel's horizontal centre
    /// and y from its top.
    /// </summary>
    public Rect posUnidentified;
    private Rect rectUnidentifiedText;
    /// <summary>
    /// Only y is read: the vertical position, in boxSide units, of the unidentified-item message.
    /// </summary>
    public Vector2 posUnidentifiedText;
    public Texture2D texUnidentified;

    
    /// <summary>
    /// Top-left corner of the comparison panel. ShowItemInfo sets it to the left edge for inventory
    /// items and to the right edge for the other sources.
    /// </summary>
    private Vector2 compareWindowOrigin;
    /// <summary>
    /// Index into windowHeader used for the title of panel 0.
    /// </summary>
    private int windowTypeIndex;

    /// <summary>
    /// One list per panel, each holding rich-text lines. header holds the wrapped item name and
    /// details holds every other line.
    /// </summary>
    private List<string>[] details, header;
    /// <summary>
    /// Background texture, chosen again for each panel in OnGUI.
    /// </summary>
    private Texture2D texWallpaper;
    public Texture2D texInfo, texInfoUnique, texCompare;
    public GUISkin guiSkinIblis;

    /// <summary>
    /// Although public, ShowItemInfo looks it up again on every call. Its barter factor and
    /// attributes feed prices and requirement colours.
    /// </summary>
    public Player_Control playerControl;
    private GUI_Inventory inventoryControl;
    private Game_Control gameControl;
    private item_control itemControl;

    /// <summary>
    /// Set only when the item comes from the gambler. Together with isMerchant it chooses which
    /// price field is shown.
    /// </summary>
    private bool isGambler;
    private bool isMerchant;
    /// <summary>
    /// Picks the unique background for panel 0.
    /// </summary>
    private bool isUnique;
    /// <summary>
    /// At most one of these four flags is set by ShowItemInfo. Each one selects the identify
    /// message shown on panel 0.
    /// </summary>
    private bool isUnidentifiedInventory;
    private bool isUnidentifiedGambler;
    private bool isUnidentifiedLoot;
    private bool isUnidentifiedStash;

    /// <summary>
    /// Vertical layout values, all in boxSide units. They give the first header line, the spacing
    /// between header lines, the first detail line and the spacing between detail lines.
    /// </summary>
    public float heightHeader;
    public float heightHeaderline;
    public float heightInfo;
    public float heightInfoLine;
    
    /// <summary>
    /// Must be called before ShowItemInfo, because that method uses keyword, infoItem, boxSide and
    /// the lists created here. The Key constructor calls Localization.Translate for every label, so
    /// the translations must already be loaded.
    /// </summary>
    public void Initialize() {
        keyword = new Key();
        // Each array is filled by casting 0..count-1 to the enum and is later read with (int) of
        // an enum value. Labels line up with values only if the enum values run contiguously from
        // zero. Lookup keys are built from the member name, for example "enum.itemType.helm".
        int c = Enum.GetNames(typeof(eItemType)).Length;
        keyword.itemType = new string[c];
        for (int i=0; i<c; i++) {
            keyword.itemType[i] = Localization.Translate("enum.itemType." + (eItemType)i);
        }

        c = Enum.GetNames(typeof(eWeaponType)).Length;
        keyword.weaponType = new string[c];
        for (int i=0; i<c; i++) {
            keyword.weaponType[i] = Localization.Translate("enum.weaponType." + (eWeaponType)i);
        }

        c = Enum.GetNames(typeof(eSocketType)).Length;
        keyword.socketType = new string[c];
        for (int i=0; i<c; i++) {
            keyword.socketType[i] = Localization.Translate("enum.socket.type." + (eSocketType)i);
        }

        c = Enum.GetNames(typeof(eSocketItemType)).Length;
        keyword.socketItemType = new string[c];
        for (int i=0; i<c; i++) {
            keyword.socketItemType[i] = Localization.Translate("enum.socket.itemType." + (eSocketItemType)i);
        }
        // This order has to follow eItemFrom. ShowItemInfo uses (int)itemFrom directly as the
        // index for stash, loot, merchant and gambler, so those must be values 2 to 5.
        windowHeader = new string[] {keyword.itemPlaceInventory, keyword.itemPlaceEquip, keyword.itemPlaceStash, keyword.itemPlaceLoot, keyword.itemPlaceMerchant, keyword.itemPlaceGambler};

        // Two slots each, one for the shown item and one for the comparison item.
        details = new List<string>[2];
        details[0] = new List<string>();
        details[1] = new List<string>();
        header = new List<string>[2];
        header[0] = new List<string>();
        header[1] = new List<string>();

        // Each call returns the first active object of that type. The game controller must exist
        // here, because boxSide is read from it on the next line.
        inventoryControl = FindObjectOfType<GUI_Inventory>();
        gameControl = FindObjectOfType<Game_Control>();
        itemControl = FindObjectOfType<item_control>();
        boxSide = Screen.height / gameControl.boxSideDiv;

        // Both rectangles start empty and are filled by CreateItemInfo.
        rectWindow = new Rect[2];
        rectWindow[0] = new Rect();
        rectWindow[1] = new Rect();

        infoItem = new List<ItemClass>();
    }

    /// <summary>
    /// Draws nothing unless guiActive is set. Works only during Repaint events, so layout and input
    /// events go through without drawing.
    /// </summary>
    private void OnGUI() {
        if (Event.current.type == EventType.Repaint) {
            if (guiActive == true) {
                GUI.skin = guiSkinIblis;
                // Lower GUI.depth values draw on top of scripts with higher values. This puts the
                // tooltip above any OnGUI code with a depth over 4.
                GUI.depth = 4;
                // One pass per item in infoItem, which is one or two. Each pass reads the
                // rectangle, header and details at the same index.
                for (int k=0; k<infoItem.Count; k++) {
                    // Inside the group, coordinates are relative to the panel's top-left corner.
                    GUI.BeginGroup(rectWindow[k]);

                    if (k == 0) {
                        if (isUnique) {
                            texWallpaper = texInfoUnique;
                        } else {
                            texWallpaper = texInfo;
                        }
                    } else {
                        texWallpaper = texCompare;
                    }

                    GUI.color = Color.white;
                    GUI.DrawTexture(new Rect(0f, 0f, rectWindow[k].width, rectWindow[k].height), texWallpaper);

                    // Skin custom style 1 gets the text size here for the title, then the header
                    // size before the name lines. The order of the two assignments decides which
                    // size each label uses.
                    GUI.skin.customStyles[1].fontSize = (int)(boxSide * fontSizeText);
                    if (k == 0) {
                        // Panel 0 is titled by where the item comes from. The comparison panel
                        // always gets windowHeader[1], because its item comes from a body slot.
                        GUI.Label(new Rect(0f, 0f, rectWindow[k].width, boxSide * 0.5f), windowHeader[windowTypeIndex], "header_center");
                    } else {
                        GUI.Label(new Rect(0f, 0f, rectWindow[k].width, boxSide * 0.5f), windowHeader[1], "header_center");
                    }

                    GUI.skin.customStyles[1].fontSize = (int)(boxSide * fontSizeHeader);
                    for (int i = 0; i < header[k].Count; i++) {
                        // Zero-size rectangles at half the panel width anchor each line at the
                        // panel's centre. For example, with heightHeader 0.8, heightHeaderline
                        // 0.35 and boxSide 90, the second name line sits at y = 72 + 31.5 = 103.5.
                        GUI.Label(new Rect(rectWindow[k].width / 2, heightHeader * boxSide + heightHeaderline * i * boxSide, 0, 0), header[k][i], "header_center");
                    }
                    GUI.skin.customStyles[7].fontSize = (int)(boxSide * fontSizeText);
                    // GUI.color tints every following label until it is changed again.
                    GUI.color = new Color(0.75f, 0.65f, 0.44f);
                    for (int i = 0; i < details[k].Count; i++) {
                        // Detail lines start below the header block. A name wrapped onto two or
                        // three lines therefore pushes every detail line down by one or two header
                        // spacings.
                        GUI.Label(new Rect(rectWindow[k].width / 2, heightInfo * boxSide + header[k].Count * heightHeaderline * boxSide + (i) * boxSide * heightInfoLine, 0, 0), details[k][i], "bold_center");
                    }

                    // Only panel 0 can show an identify message. Gambler, loot, stash and
                    // inventory are checked in that order, and stash reuses the loot text.
                    string messageUnidentified = string.Empty;
                    if (k == 0 && isUnidentifiedGambler) {
                        messageUnidentified = keyword.identifyGamblerInfo;
                    } else if (k == 0 && isUnidentifiedLoot) {
                        messageUnidentified = keyword.identifyLootInfo;
                    } else if (k == 0 && isUnidentifiedStash) {
                        messageUnidentified = keyword.identifyLootInfo;
                    } else if (k == 0 && isUnidentifiedInventory) {
                        messageUnidentified = keyword.identifyInventoryInfo;
                    }
                    if (!string.IsNullOrEmpty(messageUnidentified)) {
                        // The x value is the panel's centre, the same anchor used by the detail
                        // lines.
                        rectUnidentifiedText = new Rect(rectWindow[k].width / 2, posUnidentifiedText.y * boxSide, 0, 0);
                        GUI.color = Color.gray;
                        GUI.Label(rectUnidentifiedText, messageUnidentified, "bold_center");
                        // The hint picture appears only for unidentified inventory items, and only
                        // when the game settings enable hints.
                        if (k == 0 && isUnidentifiedInventory && gameControl.gameSettings.showHints == true) {
                            // Converts posUnidentified from boxSide units to pixels, with x
                            // measured from the panel centre.
                            rectUnidentified = new Rect(rectWindow[k].width / 2 + posUnidentified.xMin * boxSide, posUnidentified.yMin * boxSide, posUnidentified.width * boxSide, posUnidentified.height * boxSide);
                            GUI.color = Color.white;
                            GUI.DrawTexture(rectUnidentified, texUnidentified, ScaleMode.StretchToFill);
                        }
                    }

                    // Must pair with the BeginGroup above, or later panels would be nested inside
                    // this one.
                    GUI.EndGroup();
                }
            }
        }
    }

    /// <summary>
    /// Maps the shown item's type to the body slot that would hold it. Rings always map to ring1,
    /// and types not listed here, such as gold or socket items, leave the slot at -1. Returns null
    /// when there is no slot or the slot is empty.
    /// </summary>
    private ItemClass checkCompareItem() {
        int bodySlot = -1;
        switch(infoItem[0].type) {
            case eItemType.amulet:
                bodySlot = (int)eInvBodyItem.amulet;
                break;
            case eItemType.helm:
                bodySlot = (int)eInvBodyItem.helm;
                break;
            case eItemType.ranged:
                bodySlot = (int)eInvBodyItem.ranged;
                break;
            case eItemType.melee:
                bodySlot = (int)eInvBodyItem.melee;
                break;
            case eItemType.armor:
                bodySlot = (int)eInvBodyItem.armor;
                break;
            case eItemType.shield:
                bodySlot = (int)eInvBodyItem.shield;
                break;
            case eItemType.relic:
                bodySlot = (int)eInvBodyItem.relic;
                break;
            case eItemType.ring:
                bodySlot = (int)eInvBodyItem.ring1;
                break;
            case eItemType.potion:
                bodySlot = (int)eInvBodyItem.potion;
                break;
            case eItemType.boots:
                bodySlot = (int)eInvBodyItem.boots;
                break;
            case eItemType.gloves:
                bodySlot = (int)eInvBodyItem.gloves;
                break;
        }
        // The lower bound rejects the -1 left by unmapped types. The upper bound keeps the index
        // within the slots up to ring2.
        if (bodySlot >= 0 && bodySlot <= (int)eInvBodyItem.ring2 && inventoryControl.body[bodySlot] != null) {
            return inventoryControl.body[bodySlot];
        }
        return null;
    }

    /// <summary>
    /// Marks the item as examined, resets every flag and rebuilds the panel content. It does not
    /// turn drawing on; that is left to toggleInfo. Passing compare = false shows the item alone
    /// even when something is equipped in its slot.
    /// </summary>
    public void ShowItemInfo(ItemClass newItem, eItemFrom itemFrom, bool compare = true) {
        // Refreshed on every call because CreateItemInfo reads barter and the player's attributes
        // from it.
        playerControl = FindObjectOfType<Player_Control>();
        newItem.examined = true;

        isMerchant = false;
        isGambler = false;
        if (itemFrom == eItemFrom.merchant) {
            isMerchant = true;
        } else if(itemFrom == eItemFrom.gambler) {
            isGambler = true;
        }
        
        // The previous item is always dropped first, so index 0 is always the newly shown item.
        infoItem.Clear();
        infoItem.Add(newItem);
        
        compareItem = null;
        // Items already worn have no separate item to compare against, so no lookup is done for
        // body items.
        if(itemFrom != eItemFrom.body) {
            compareItem = checkCompareItem();
        }
        if(compareItem != null && compare == true) { 
            infoItem.Add(compareItem);
        }
        
        isUnique = false;
        isUnidentifiedInventory = false;
        isUnidentifiedGambler = false;
        isUnidentifiedLoot = false;
        isUnidentifiedStash = false;
        if (newItem.quality == eItemQuality.unique) {
            isUnique = true;
        } 
        // Identify messages are shown only for magic, rare, set and unique items. An unidentified
        // item of any other quality gets none.
        if (!newItem.identified && (newItem.quality == eItemQuality.magic || newItem.quality == eItemQuality.rare || newItem.quality == eItemQuality.set || newItem.quality == eItemQuality.unique)) {
            switch (itemFrom) {
                case eItemFrom.gambler:
                    isUnidentifiedGambler = true;
                    break;
                case eItemFrom.inventory:
                    isUnidentifiedInventory = true;
                    break;
                case eItemFrom.loot:
                    isUnidentifiedLoot = true;
                    break;
                case eItemFrom.stash:
                    isUnidentifiedStash = true;
                    break;
            }
        }


        // Body items get the equip title and leave compareWindowOrigin untouched, which is
        // harmless because they never get a second panel. A source not listed here keeps
        // windowTypeIndex and the origin from the previous call.
        switch(itemFrom) {
            case eItemFrom.body:
                windowTypeIndex = 1;
                break;
            case eItemFrom.inventory:
                windowTypeIndex = 0;
                // The shown item comes from the inventory, so the comparison panel is placed on
                // the left edge.
                compareWindowOrigin = new Vector2(0, 0);
                break;
            case eItemFrom.stash:
            case eItemFrom.loot:
            case eItemFrom.merchant:
            case eItemFrom.gambler:
                windowTypeIndex = (int)itemFrom;
                // For the other sources the comparison panel is right-aligned. It is 5 boxSide
                // wide, matching the width set at the end of CreateItemInfo.
                compareWindowOrigin = new Vector2(Screen.width - 5 * boxSide, 0);
                break;
        }
        CreateItemInfo();
    }

    /// <summary>
    /// Only switches drawing on or off. The lines and rectangles built by the last ShowItemInfo
    /// call are kept and reused.
    /// </summary>
    public void toggleInfo(bool toggle) {
        guiActive = toggle;
    }

    /// <summary>
    /// Rebuilds header, details and rectWindow for every entry in infoItem. When there are two
    /// items, each stat is also compared with the other item and marked with a green or red arrow.
    /// Stats are compared only between items of the same type, and equal values get no arrow.
    /// </summary>
    private void CreateItemInfo() {

        // These two are never changed in this method, so they add zero to the per-second figures.
        float plusDmgMin = 0f, plusDmgMax = 0f;
        float actDmg = 0, compDmg = 0;
        float actDmg2 = 0, compDmg2 = 0;


        bool compare = false;
        if (infoItem.Count > 1) {
            compare = true;
        }

        // otherID is the index of the other item: panel 0 compares against 1 and panel 1 against
        // 0. So the same stat gets opposite arrows on the two panels.
        int otherID = 1;
        for (int i = 0; i < infoItem.Count; i++) {
            if (i == 0) {
                otherID = 1;
            } else {
                otherID = 0;
            }
            header[i].Clear();
            // Set and unique items show only their name. Identified items of other qualities show
            // prefix, name and suffix, and unidentified ones show only the name.
            if (infoItem[i].quality == eItemQuality.set || infoItem[i].quality == eItemQuality.unique) {
                header[i].Add(infoItem[i].nameID);
                // AddStringColor("{0}", c) gives a colour tag wrapped around {0}, and Format then
                // puts the name inside it.
                header[i][0] = string.Format(AddStringColor("{0}", colorItemQuality[(int)infoItem[i].quality]), header[i][0]);
            } else if (infoItem[i].identified == true) {
                header[i].Add(infoItem[i].strPrefix + " " + infoItem[i].nameID + " " + infoItem[i].strSuffix);
                if (header[i][0].Length > 13) {
                    header[i][0] = infoItem[i].strPrefix + " " + infoItem[i].nameID;
                    if (header[i][0].Length > 13) {
                        header[i][0] = infoItem[i].strPrefix;
                        header[i].Add(infoItem[i].nameID + " " + infoItem[i].strSuffix);
                        if (header[i][1].Length > 13) {
                            header[i][1] = infoItem[i].nameID;
                            header[i].Add(infoItem[i].strSuffix);
                        }
                    } else {
                        header[i].Add(infoItem[i].strSuffix);
                    }
                }
                // Colour is applied only after wrapping, so the tags never count toward the
                // 13-character limit.
                for (int o = 0; o < header[i].Count; o++) {
                    header[i][o] = string.Format(AddStringColor("{0}", colorItemQuality[(int)infoItem[i].quality]), header[i][o]);
                }
            } else {
                header[i].Add(infoItem[i].nameID);
                header[i][0] = string.Format(AddStringColor("{0}", colorItemQuality[(int)infoItem[i].quality]), header[i][0]);
            }
            details[i].Clear();
            // An empty first line leaves a gap between the name block and the stats.
            details[i].Add(string.Empty);
            if (infoItem[i].type == eItemType.gold) {
                // Only the {0:n0} placeholder is coloured; the word for gold stays outside the
                // tag. Where the culture uses comma separators, 12345 is shown as "12,345".
                details[i].Add(string.Format(AddStringColor("{0:n0} " + keyword.gold, colorAttribute), infoItem[i].priceSell));
            } else {
                // When the item's sockets form a rune word, its name is shown in a fixed cyan
                // line.
                RuneWordClass rWord = itemControl.CheckRuneWord(infoItem[i]);
                if(rWord != null) {
                    details[i].Add("<color=#00ffffff>'" + rWord.nameID + "'</color>");
                }
                string text;
                if (infoItem[i].type == eItemType.melee || infoItem[i].type == eItemType.ranged) {
                    text = string.Format("{0}", keyword.weaponType[(int)infoItem[i].wType]);
                } else if (infoItem[i].type == eItemType.socket) {
                    if (infoItem[i].socketType == eSocketType.rune) {
                        // Runes show their transliteration in quotes before the socket type name.
                        // Other socket items show only the type name.
                        text = "'" + infoItem[i].transliteration + "' ";
                    } else {
                        text = string.Empty;
                    }
                    text += keyword.socketType[(int)infoItem[i].socketType];
                } else {
                    text = string.Format("{0}", keyword.itemType[(int)infoItem[i].type]);
                    if(infoItem[i].type == eItemType.relic) {
                        if(infoItem[i].socketCount>0) {
                            // A relic that has sockets gets a fixed orange "[old]" tag.
                            text += " <color=#ff8800ff>[old]</color>";
                        }
                    }
                }

                if (infoItem[i].socketCount > 0) {
                    // The socket count is appended after a Θ sign, as in "Helm Θ 2".
                    text = text + " Θ " + infoItem[i].socketCount;
                }

                details[i].Add(text);

                // A sell price of zero or less makes the item show the quest item label instead of
                // a price. The source flags belong to the shown item but apply to both panels, so
                // next to a merchant item the equipped item is also priced by priceBuy.
                if (infoItem[i].priceSell > 0) {
                    int itemPrice = 0;
                    if (isMerchant == true) {
                        itemPrice = infoItem[i].priceBuy;
                    } else if(isGambler == true && infoItem[i].identified == false) {
                        itemPrice = infoItem[i].priceGambler;
                    } else if (infoItem[i].identified == true) {
                        itemPrice = infoItem[i].priceSell;
                    } else {
                        itemPrice = infoItem[i].priceUnidentified;
                    }

                    if(infoItem[i].resold == false) {
                        // Items not marked as resold are scaled by the player's barter factor and
                        // truncated. For example, a price of 200 with barter 0.85 shows 170.
                        itemPrice = (int)(itemPrice * playerControl.barter);
                    }
                    details[i].Add(string.Format(AddStringColor("{0:n0} " + keyword.gold, colorAttribute), itemPrice));
                } else {
                    details[i].Add(keyword.questItem);
                }

                // Unidentified items show the not-identified line and none of the stats,
                // requirements, properties or set lines below.
                if (infoItem[i].identified == false) {
                    details[i].Add("<color=#e96d50ff>" + keyword.notIdentified + "</color>");
                } else {
                    if (infoItem[i].type == eItemType.melee || infoItem[i].type == eItemType.ranged) {
                        // Scepters and staves get a cast-force line and an empty spacer line
                        // before their damage lines.
                        if (infoItem[i].wType == eWeaponType.scepter || infoItem[i].wType == eWeaponType.staff) {
                            details[i].Add(string.Format(AddStringColor(keyword.castForce, colorItemQuality[1]), infoItem[i].force));
                            if(compare && infoItem[i].type == infoItem[otherID].type) { 
                                if(infoItem[i].force > infoItem[otherID].force) {
                                    details[i][details[i].Count-1] += " <color=green>▲</color>";
                                } else if(infoItem[i].force < infoItem[otherID].force) {
                                    details[i][details[i].Count-1] += " <color=red>▼</color>";
                                }
                            }
                            details[i].Add(string.Empty);
                        }

                        // The minimum and maximum sum base and elemental damage. magicDamage has
                        // no separate maximum, so it is added to both. For example, base 10-20
                        // with fire 2-4 gives 12 to 24. Poison is not part of these sums.
                        actDmg = infoItem[i].damMin + infoItem[i].fireDamage + infoItem[i].iceDamage + infoItem[i].lightningDamage + infoItem[i].magicDamage;
                        actDmg2 = infoItem[i].damMax + infoItem[i].fireDamageMax + infoItem[i].iceDamageMax + infoItem[i].lightningDamageMax + infoItem[i].magicDamage;
                        if (compare) {
                            compDmg = infoItem[otherID].damMin + infoItem[otherID].fireDamage + infoItem[otherID].iceDamage + infoItem[otherID].lightningDamage + infoItem[otherID].magicDamage;
                            compDmg2 = infoItem[otherID].damMax + infoItem[otherID].fireDamageMax + infoItem[otherID].iceDamageMax + infoItem[otherID].lightningDamageMax + infoItem[otherID].magicDamage;
                        }

                        // These averages only choose the colour of the damage line. Poison is
                        // divided by 6 before it is compared with the others.
                        float dmgFire = (infoItem[i].fireDamage + infoItem[i].fireDamageMax) / 2;
                        float dmgIce = (infoItem[i].iceDamage + infoItem[i].iceDamageMax) / 2;
                        float dmgLight = (infoItem[i].lightningDamage + infoItem[i].lightningDamageMax) / 2;
                        float dmgPoison = infoItem[i].poisonDamage / 6;
                        eDamageType dmgType = eDamageType.physic;
                        // A type wins only if it is strictly greater than every other type. With
                        // no elemental damage, or when two types tie for the highest, the line
                        // stays coloured as physical.
                        if (infoItem[i].fireDamageMax == 0 && infoItem[i].poisonDamage == 0 && infoItem[i].iceDamageMax == 0 && infoItem[i].lightningDamageMax == 0 && infoItem[i].magicDamage == 0) {
                            dmgType = eDamageType.physic;
                        } else if (dmgFire > dmgPoison && dmgFire > dmgIce && dmgFire > dmgLight && dmgFire > infoItem[i].magicDamage) {
                            dmgType = eDamageType.fire;
                        } else if (dmgPoison > dmgFire && dmgPoison > dmgIce && dmgPoison > dmgLight && dmgPoison > infoItem[i].magicDamage) {
                            dmgType = eDamageType.poison;
                        } else if (dmgIce > dmgFire && dmgIce > dmgPoison && dmgIce > dmgLight && dmgIce > infoItem[i].magicDamage) {
                            dmgType = eDamageType.ice;
                        } else if (dmgLight > dmgFire && dmgLight > dmgPoison && dmgLight > dmgIce && dmgLight > infoItem[i].magicDamage) {
                            dmgType = eDamageType.lightning;
                        } else if (infoItem[i].magicDamage > dmgFire && infoItem[i].magicDamage > dmgPoison && infoItem[i].magicDamage > dmgIce && infoItem[i].magicDamage > dmgLight) {
                            dmgType = eDamageType.magic;
                        }

                        // attSpeed works as seconds per attack, so damage per second is damage
                        // divided by it. For example, 10-20 damage with attSpeed 0.5 shows 20 to
                        // 40 per second and 2 attacks per second.
                        details[i].Add(string.Format(AddStringColor(keyword.damagePerSecond, colorAttribute), actDmg / infoItem[i].attSpeed + plusDmgMin, actDmg2 / infoItem[i].attSpeed + plusDmgMin));
                        if (compare && infoItem[i].type == infoItem[otherID].type) {
                            // The arrow compares the mean damage per second of the two panels, not
                            // the minimum shown in the line.
                            if ((actDmg + actDmg2) / 2 / infoItem[i].attSpeed + plusDmgMin > (compDmg + compDmg2) / 2 / infoItem[otherID].attSpeed + plusDmgMax) {
                                details[i][details[i].Count - 1] += " <color=green>▲</color>";
                            } else if ((actDmg + actDmg2) / 2 / infoItem[i].attSpeed + plusDmgMin < (compDmg + compDmg2) / 2 / infoItem[otherID].attSpeed + plusDmgMax) {
                                details[i][details[i].Count - 1] += " <color=red>▼</color>";
                            }
                        }

                        if (infoItem[i].type == eItemType.melee) {
                            if (infoItem[i].twoHand == false) {
                                details[i].Add(string.Format(AddStringColor(keyword.oneHandDamage, colorDamageType[(int)dmgType]), actDmg, actDmg2));
                            } else {
                                details[i].Add(string.Format(AddStringColor(keyword.twoHandDamage, colorDamageType[(int)dmgType]), actDmg, actDmg2));
                            }
                        } else {
                            details[i].Add(string.Format(AddStringColor(keyword.rangedDamage, colorDamageType[(int)dmgType]), actDmg, actDmg2));
                        }
                        // This arrow compares the mean raw damage, ignoring attack speed.
                        if (compare && infoItem[i].type == infoItem[otherID].type) {
                            if ((actDmg + actDmg2) / 2 > (compDmg + compDmg2) / 2) {
                                details[i][details[i].Count - 1] += " <color=green>▲</color>";
                            } else if ((actDmg + actDmg2) / 2 < (compDmg + compDmg2) / 2) {
                                details[i][details[i].Count - 1] += " <color=red>▼</color>";
                            }
                        }
                        details[i].Add(string.Format(AddStringColor(keyword.attacksPerSecond, colorAttribute), 1 / infoItem[i].attSpeed));
                        if (compare && infoItem[i].type == infoItem[otherID].type) {
                            // Attacks per second are compared, so a smaller attSpeed earns the
                            // green arrow.
                            if (1 / infoItem[i].attSpeed > 1 / infoItem[otherID].attSpeed) {
                                details[i][details[i].Count - 1] += " <color=green>▲</color>";
                            } else if (1 / infoItem[i].attSpeed < 1 / infoItem[otherID].attSpeed) {
                                details[i][details[i].Count - 1] += " <color=red>▼</color>";
                            }
                        }
                        // Attack rating is listed without a comparison arrow.
                        details[i].Add(string.Format(AddStringColor(keyword.attackRating, colorAttribute), infoItem[i].attackRating));
                    } else if (infoItem[i].type == eItemType.armor || infoItem[i].type == eItemType.helm || infoItem[i].type == eItemType.shield || infoItem[i].type == eItemType.gloves || infoItem[i].type == eItemType.boots) {
                        // Armor, helms, shields, gloves and boots share the defense line. Only
                        // shields add the block lines.
                        details[i].Add(string.Format(AddStringColor(keyword.defense, colorAttribute), infoItem[i].defense));

                        if (compare && infoItem[i].type == infoItem[otherID].type) {
                            if (infoItem[i].defense > infoItem[otherID].defense) {
                                details[i][details[i].Count - 1] += " <color=green>▲</color>";
                            } else if (infoItem[i].defense < infoItem[otherID].defense) {
                                details[i][details[i].Count - 1] += " <color=red>▼</color>";
                            }
                        }
                        if (infoItem[i].type == eItemType.shield) {
                            details[i].Add(string.Format(AddStringColor(keyword.blockChance, colorAttribute), infoItem[i].blockChance));
                            if (compare && infoItem[i].type == infoItem[otherID].type) {
                                if (infoItem[i].blockChance > infoItem[otherID].blockChance) {
                                    details[i][details[i].Count - 1] += " <color=green>▲</color>";
                                } else if (infoItem[i].blockChance < infoItem[otherID].blockChance) {
                                    details[i][details[i].Count - 1] += " <color=red>▼</color>";
                                }
                            }
                            details[i].Add(string.Format(AddStringColor(keyword.blockRate, colorAttribute), infoItem[i].blockRate));
                            if (compare && infoItem[i].type == infoItem[otherID].type) {
                                // Block rate is compared the other way round: the lower value gets
                                // the green arrow.
                                if (infoItem[i].blockRate < infoItem[otherID].blockRate) {
                                    details[i][details[i].Count - 1] += " <color=green>▲</color>";
                                } else if (infoItem[i].blockRate > infoItem[otherID].blockRate) {
                                    details[i][details[i].Count - 1] += " <color=red>▼</color>";
                                }
                            }
                        }
                    } else if (infoItem[i].type == eItemType.potion) {
                        // Potions list capacity, sip size and refill, each compared with the other
                        // potion when there is one.
                        details[i].Add(string.Format(AddStringColor(keyword.potionCapacity, colorAttribute), infoItem[i].potionLifeMax));
                        if (compare && infoItem[i].type == infoItem[otherID].type) {
                            if (infoItem[i].potionLifeMax > infoItem[otherID].potionLifeMax) {
                                details[i][details[i].Count - 1] += " <color=green>▲</color>";
                            } else if (infoItem[i].potionLifeMax < infoItem[otherID].potionLifeMax) {
                                details[i][details[i].Count - 1] += " <color=red>▼</color>";
                            }
                        }
                        details[i].Add(string.Format(AddStringColor(keyword.potionSip, colorAttribute), infoItem[i].potionPullSize));
                        if (compare && infoItem[i].type == infoItem[otherID].type) {
                            if (infoItem[i].potionPullSize > infoItem[otherID].potionPullSize) {
                                details[i][details[i].Count - 1] += " <color=green>▲</color>";
                            } else if (infoItem[i].potionPullSize < infoItem[otherID].potionPullSize) {
                                details[i][details[i].Count - 1] += " <color=red>▼</color>";
                            }
                        }
                        details[i].Add(string.Format(AddStringColor(keyword.potionRefill, colorAttribute), infoItem[i].potionLifeReg));
                        if (compare && infoItem[i].type == infoItem[otherID].type) {
                            if (infoItem[i].potionLifeReg > infoItem[otherID].potionLifeReg) {
                                details[i][details[i].Count - 1] += " <color=green>▲</color>";
                            } else if (infoItem[i].potionLifeReg < infoItem[otherID].potionLifeReg) {
                                details[i][details[i].Count - 1] += " <color=red>▼</color>";
                            }
                        }
                    }
                    if (infoItem[i].identified) { 

                        // Items whose maximum durability is 0.9 or less get no durability line.
                        if (infoItem[i].maxDurability > 0.9f) {
                            details[i].Add(string.Format(AddStringColor(keyword.durability, colorAttribute), infoItem[i].durability, infoItem[i].maxDurability));
                        } 
                        // Starts with the short "required" label and adds each requirement greater
                        // than zero. A requirement the player does not meet is coloured with
                        // colorRequirement. For example, reqStrength 30 with player strength 25
                        // adds the strength label and a 30 in the requirement colour.
                        string textReq = keyword.requiredShort;
                        if (infoItem[i].reqStrength > 0) {
                            textReq = textReq + " " + keyword.strengthShort;
                            if (playerControl.str < infoItem[i].reqStrength) { 
                                textReq = textReq+ " " + string.Format(AddStringColor("{0:0}", colorRequirement), infoItem[i].reqStrength);
                            } else {
                                textReq = textReq + " " + string.Format(AddStringColor("{0:0}", colorAttribute), infoItem[i].reqStrength);
                            }
                        }
                        if (infoItem[i].reqDexterity > 0) {
                            textReq = textReq + " " + keyword.dexterityShort;
                            if (playerControl.dex < infoItem[i].reqDexterity) {
                                textReq = textReq + " " + string.Format(AddStringColor("{0:0}",colorRequirement), infoItem[i].reqDexterity);
                            } else {
                                textReq = textReq + " " + string.Format(AddStringColor("{0:0}", colorAttribute), infoItem[i].reqDexterity);
                            }
                        }
                        if (infoItem[i].reqVitality > 0) {
                            textReq = textReq + " " + keyword.vitalityShort;
                            if (playerControl.vit < infoItem[i].reqVitality) { 
                                textReq = textReq+ " " + string.Format(AddStringColor("{0:0}", colorRequirement), infoItem[i].reqVitality);
                            } else {
                                textReq = textReq + " " + string.Format(AddStringColor("{0:0}"  ,colorAttribute), infoItem[i].reqVitality);
                            }
                        }
                        if (infoItem[i].reqSpirituality > 0) {
                            textReq = textReq + " " + keyword.spiritualityShort;
                            if (playerControl.spi < infoItem[i].reqSpirituality) { 
                                textReq = textReq+ " " + string.Format(AddStringColor("{0:0}" , colorRequirement), infoItem[i].reqSpirituality);
                            } else {
                                textReq = textReq + " " + string.Format(AddStringColor("{0:0}", colorAttribute), infoItem[i].reqSpirituality);
                            }
                        }
                        if (infoItem[i].reqLevel > 0) {
                            textReq = textReq + " " + keyword.minLevelShort;
                            if (playerControl.lvl < infoItem[i].reqLevel) { 
                                textReq = textReq+ " " + string.Format(AddStringColor("{0:0}", colorRequirement), infoItem[i].reqLevel);
                            } else {
                                textReq = textReq + " " + string.Format(AddStringColor("{0:0}", colorAttribute), infoItem[i].reqLevel);
                            }
                        }
                        // If nothing was added, the string still equals the bare label, and the
                        // line is left out.
                        if (textReq != keyword.requiredShort) {
                            details[i].Add(textReq);
                        }


                        // Socket items list their properties grouped by socketItemType index.
                        // socketProperty must not have more entries than keyword.socketItemType
                        // has labels.
                        if (infoItem[i].type == eItemType.socket) {
                            if (infoItem[i].socketProperty != null && infoItem[i].socketProperty.Length > 0) {
                                details[i].Add(string.Empty);
                                details[i].Add(keyword.socketItemText);
                                details[i].Add(string.Empty);
                                for(int k=0; k<infoItem[i].socketProperty.Length; k++) {
                                    if (infoItem[i].socketProperty[k] != null && infoItem[i].socketProperty[k].Count > 0) {
                                        details[i].Add(keyword.socketItemType[k] + ":");
                                        CreatePropertyInfoText(i, infoItem[i].socketProperty[k]);
                                    }

                                }
                            }
                        } else {
                            // Other items list their own properties first, then the ones gained
                            // from inserted socket items.
                            CreatePropertyInfoText(i, infoItem[i].property);
                            CreatePropertyInfoText(i, infoItem[i].propertyFromSocket);
                        }

                        // Finds the equipped-sets entry whose set is this item's set. If no entry
                        // is found, a "Set Error" line is shown and the item and set names are
                        // logged.
                        if (infoItem[i].setData != null) {
                            // Starts as a default struct so that it is assigned even when no
                            // matching entry is found.
                            GUI_Inventory.structEquipedSets presentSet;
                            presentSet = new GUI_Inventory.structEquipedSets();
                            bool found = false;
                            foreach (GUI_Inventory.structEquipedSets equipped in inventoryControl.equipedSets) {
                                if (equipped.set == infoItem[i].setData) {
                                    presentSet = equipped;
                                    found = true;
                                    break;
                                }
                            }
                            if (found == false) {
                                details[i].Add(string.Empty);
                                details[i].Add(string.Format("<color=#cc9900ff>{0}</color>", "Set Error"));
                                Debug.Log("Cannot find SetData for "+infoItem[i].nameID + "(" + infoItem[i].setData.setName + ")");
                            } else {
                                // equippedCount is the number of equipped pieces of the set. Bonuses 0..equippedCount-1
                                // are listed only when at least two pieces are equipped, so
                                // bonusProp must hold at least as many entries as pieces can be
                                // equipped.
                                int equippedCount = presentSet.setItemID.Count;
                                if (equippedCount > 1) {
                                    string bonusFormat = string.Empty;
                                    for (int j = 0; j < equippedCount; j++) {
                                        // Power-up bonuses go through the reaction-text path in
                                        // the set reaction colour. Other bonuses are formatted
                                        // here directly.
                                        if (presentSet.set.bonusProp[j].property.powerUpEffect != ePowerUp.none) {
                                            CreatePropertyReactText(i, presentSet.set.bonusProp[j].property, true);
                                        } else {
                                            switch (presentSet.set.bonusProp[j].property.totalComponent[0]) {
                                                case eCompType.fireTotal:
                                                case eCompType.fireMelee:
                                                case eCompType.fireRanged:
                                                case eCompType.lightningMelee:
                                                case eCompType.lightningRanged:
                                                case eCompType.lightningTotal:
                                                case eCompType.iceTotal:
                                                case eCompType.iceMelee:
                                                case eCompType.iceRanged:
                                                    // The inner Format puts the description inside the
                                                    // colour tag as an argument, so its own placeholders
                                                    // survive. The outer Format then fills them. For
                                                    // example, "Adds {0}-{1} fire damage" with 3 and 7
                                                    // becomes "Adds 3-7 fire damage" in colorSet. A
                                                    // description with braces that are not valid
                                                    // placeholders would make the outer Format throw.
                                                    details[i].Add(string.Format(string.Format(AddStringColor("{0}", colorSet), presentSet.set.bonusProp[j].property.description), presentSet.set.bonusProp[j].value, presentSet.set.bonusProp[j].value2));
                                                    break;
                                                case eCompType.poisonTotal:
                                                case eCompType.poisonMelee:
                                                case eCompType.poisonRanged:
                                                case eCompType.magicMelee:
                                                case eCompType.magicRanged:
                                                case eCompType.magicTotal:
                                                    // Poison and magic bonuses pass only value, the same
                                                    // as the default case.
                                                    details[i].Add(string.Format(string.Format(AddStringColor("{0}", colorSet), presentSet.set.bonusProp[j].property.description), presentSet.set.bonusProp[j].value));
                                                    break;
                                                default:
                                                    details[i].Add(string.Format(string.Format(AddStringColor("{0}", colorSet), presentSet.set.bonusProp[j].property.description), presentSet.set.bonusProp[j].value));
                                                    break;
                                            }
                                        }                                       
                                    }
                                    // With every piece equipped, the loop has already listed
                                    // entries 0..equippedCount-1, and the final entry of bonusProp
                                    // is added after them. Its reaction text uses
                                    // colorReactionProp, not the set reaction colour.
                                    if (equippedCount == presentSet.set.items.Count) {
                                        if (presentSet.set.bonusProp[presentSet.set.bonusProp.Count - 1].property.powerUpEffect != ePowerUp.none) {
                                            CreatePropertyReactText(i, presentSet.set.bonusProp[presentSet.set.bonusProp.Count - 1].property, false);
                                        } else {
                                            bonusFormat = string.Format(AddStringColor("{0}", colorSet), presentSet.set.bonusProp[presentSet.set.bonusProp.Count - 1].property.description);
                                            details[i].Add(string.Format(bonusFormat, presentSet.set.bonusProp[presentSet.set.bonusProp.Count - 1].value));
                                        }
                                    }
                                }
                                // Always lists the set name and all its members. Members whose
                                // itemID appears in the equipped set's setItemID are coloured as
                                // equipped.
                                details[i].Add(string.Empty);
                                details[i].Add(string.Format(AddStringColor("{0}", colorSet), "• "+infoItem[i].setData.setName + " •"));
                                foreach (SetItemClass.strItems x in infoItem[i].setData.items) {
                                    if (presentSet.setItemID.Contains(x.itemID)) {
                                        details[i].Add(string.Format(AddStringColor("{0}", colorSetItemEquiped), x.itemName));
                                    } else {
                                        details[i].Add(string.Format(AddStringColor("{0}", colorSetItem), x.itemName));
                                    }
                                }
                            }
                        }


                    }
                }
            }
            // Panel 0 fills the screen between 5-boxSide margins, and panel 1 is 5 boxSide wide at
            // compareWindowOrigin. At 1920x1080 with boxSide 90, panel 0 spans x 450 to 1470, and
            // a loot comparison panel starts at 1470, so the two panels do not overlap.
            if (i == 0) {
                rectWindow[i] = new Rect(5 * boxSide, 0, Screen.width - 10 * boxSide, Screen.height);
            } else {
                rectWindow[i] = new Rect(compareWindowOrigin.x, compareWindowOrigin.y, 5 * boxSide, Screen.height);
            }
        }
    }

    /// <summary>
    /// Adds an optional chance line, then the effect line. A chance on hit takes precedence over a
    /// chance on strike, and a property with neither gets only the effect line. isSet changes the
    /// colour from colorReactionProp to colorSetReaction.
    /// </summary>
    private void CreatePropertyReactText(int itemIndex, PropertyClassNew newProp, bool isSet = false) {
        string lineFormat= string.Empty;
        Color lineColor = colorReactionProp;
        if(isSet) {
            lineColor = colorSetReaction;
        }
        if (newProp.chanceOnHit > 0) {
            lineFormat = string.Format(AddStringColor("{0}", lineColor), keyword.reactOnHit);
            details[itemIndex].Add(string.Format(lineFormat, newProp.chanceOnHit));
        } else if (newProp.chanceOnStrike > 0) {
            lineFormat = string.Format(AddStringColor("{0}", lineColor), keyword.reactOnStrike);
            details[itemIndex].Add(string.Format(lineFormat, newProp.chanceOnStrike));
        }
        lineFormat = string.Format(AddStringColor("{0}", lineColor), newProp.description);
        details[itemIndex].Add(string.Format(lineFormat, newProp.value));
    }

    /// <summary>
    /// Same two-line output as the overload above. The compiler picks this version when the
    /// argument's static type is PropertyClass.
    /// </summary>
    private void CreatePropertyReactText(int itemIndex, PropertyClass newProp, bool isSet = false) {
        string lineFormat = string.Empty;
        Color lineColor = colorReactionProp;
        if(isSet) {
            lineColor = colorSetReaction;
        }
        if(newProp.chanceOnHit>0) {
            lineFormat = string.Format(AddStringColor("{0}", lineColor), keyword.reactOnHit);
            details[itemIndex].Add(string.Format(lineFormat, newProp.chanceOnHit));
        } else if(newProp.chanceOnStrike>0) {
            lineFormat = string.Format(AddStringColor("{0}", lineColor), keyword.reactOnStrike);
            details[itemIndex].Add(string.Format(lineFormat, newProp.chanceOnStrike));
        }
        lineFormat = string.Format(AddStringColor("{0}",lineColor), newProp.description);
        details[itemIndex].Add(string.Format(lineFormat, newProp.value));
    }
    /// <summary>
    /// Adds one line per property and nothing for a null or empty list. Only the first item or
    /// total component decides the colour. Each property must have at least one entry in the array
    /// its exec mode reads.
    /// </summary>
    private void CreatePropertyInfoText(int itemIndex, List<PropertyClassNew> property, bool isSet = false) {
        if(property!= null && property.Count > 0) {
            Color lineColor;
            Color colorFire = colorDamageType[1];
            Color colorIce = colorDamageType[5];
            Color colorPoison = colorDamageType[2];
            Color colorLightning = colorDamageType[6];
            Color colorMagic = colorDamageType[4];
            // isSet gives every elemental line the set colour. None of the calls in this class
            // pass it, so they use the damage-type colours.
            if (isSet) {
                colorFire = colorSet;
                colorIce = colorSet;
                colorPoison = colorSet;
                colorLightning = colorSet;
                colorMagic = colorSet;
            }


            foreach (PropertyClassNew x in property) {
                // Power-up properties become reaction lines in colorReactionProp, whichever list
                // they came from.
                if (x.powerUpEffect!=ePowerUp.none) {
                    CreatePropertyReactText(itemIndex, x);
                } else if (x.execMode == eExecMode.onItem) {
                        // Item-component properties are coloured by damage type. Fire, ice and
                        // lightning pass a range (value and value2), while poison and magic pass
                        // only value.
                        switch (x.itemComponent[0]) {
                        case eItemCompType.Item_damFire:
                            lineColor = colorFire;
                            details[itemIndex].Add(string.Format(string.Format(AddStringColor("{0}", lineColor), x.description), x.value, x.value2));
                            break;
                        case eItemCompType.Item_damIce:
                            lineColor = colorIce;
                            details[itemIndex].Add(string.Format(string.Format(AddStringColor("{0}", lineColor), x.description), x.value, x.value2));
                            break;
                        case eItemCompType.Item_DamPoison:
                            lineColor = colorPoison;
                            details[itemIndex].Add(string.Format(string.Format(AddStringColor("{0}", lineColor), x.description), x.value));
                            break;
                        case eItemCompType.Item_damLightning:
                            lineColor = colorLightning;
                            details[itemIndex].Add(string.Format(string.Format(AddStringColor("{0}", lineColor), x.description), x.value, x.value2));
                            break;
                        case eItemCompType.Item_damMagic:
                            lineColor = colorMagic;
                            details[itemIndex].Add(string.Format(string.Format(AddStringColor("{0}", lineColor), x.description), x.value));
                            break;
                        default:
                            details[itemIndex].Add(string.Format(string.Format(AddStringColor("{0}", colorAttribute), x.description), x.value));
                            break;
                    }
                } else {
                    // Total-component properties follow the same rule: fire, ice and lightning
                    // pass a range, and poison and magic pass one value.
                    switch (x.totalComponent[0]) {
                        case eCompType.fireTotal:
                        case eCompType.fireMelee:
                        case eCompType.fireRanged:
                            details[itemIndex].Add(string.Format(string.Format(AddStringColor("{0}", colorFire), x.description), x.value, x.value2));
                            break;
                        case eCompType.iceTotal:
                        case eCompType.iceMelee:
                        case eCompType.iceRanged:
                            details[itemIndex].Add(string.Format(string.Format(AddStringColor("{0}", colorIce), x.description), x.value, x.value2));
                            break;
                        case eCompType.poisonTotal:
                        case eCompType.poisonMelee:
                        case eCompType.poisonRanged:
                            details[itemIndex].Add(string.Format(string.Format(AddStringColor("{0}", colorPoison), x.description), x.value));
                            break;
                        case eCompType.lightningMelee:
                        case eCompType.lightningRanged:
                        case eCompType.lightningTotal:
                            details[itemIndex].Add(string.Format(string.Format(AddStringColor("{0}", colorLightning), x.description), x.value, x.value2));
                            break;
                        case eCompType.magicMelee:
                        case eCompType.magicRanged:
                        case eCompType.magicTotal:
                            details[itemIndex].Add(string.Format(string.Format(AddStringColor("{0}", colorMagic), x.description), x.value));
                            break;
                        default:
                            details[itemIndex].Add(string.Format(string.Format(AddStringColor("{0}", colorAttribute), x.description), x.value));
                            break;
                    }
                }

            }

            
        }
    }

    /// <summary>
    /// Wraps every {...} placeholder in a colour tag and leaves the text around it uncoloured. Each
    /// colour channel is multiplied by 255, truncated and written as two hex digits, so 0.75
    /// becomes bf. For example, "{0:n0} Gold" in white becomes
    /// "&lt;color=#ffffffff&gt;{0:n0}&lt;/color&gt; Gold".
    /// </summary>
    private string AddStringColor(string input, Color color) {
        string output = string.Empty;
        // The number of placeholders is the number of '{' characters, so every one of them is
        // expected to have a matching '}'.
        int howMany = input.Split('{').Length - 1;
        for (int i = 0; i < howMany; i++) {
            output += input.Substring(0, input.IndexOf("{")) +
                      string.Format("<color=#{0:x2}{1:x2}{2:x2}{3:x2}>", (int)(color.r * 255), (int)(color.g * 255), (int)(color.b * 255), (int)(color.a * 255));
            // Drops the text before the brace, which has already been copied, so the placeholder
            // now starts the remaining input.
            input = input.Substring(input.IndexOf("{"));
            output += input.Substring(0, input.IndexOf("}") + 1) + "</color>";
            // Continues after the closing brace. Whatever is left after the last placeholder is
            // appended uncoloured on return.
            input = input.Substring(input.IndexOf("}") + 1);
        }
        return output += input;
    }

    /// <summary>
    /// Every field initializer calls Localization.Translate when Initialize constructs the object.
    /// The four arrays stay null until Initialize fills them.
    /// </summary>
    private class Key {
        public string selected = Localization.Translate("gui.itemInfo.selected");
        public string equiped = Localization.Translate("gui.itemInfo.equiped");
        public string gold = Localization.Translate("gui.itemInfo.gold");
        public string questItem = Localization.Translate("gui.itemInfo.questItem");
        public string notIdentified = Localization.Translate("gui.itemInfo.notIdentified");

        public string attacksPerSecond = Localization.Translate("gui.itemInfo.attacksPerSecond");
        public string damagePerSecond = Localization.Translate("gui.itemInfo.damagePerSecond");
        public string oneHandDamage = Localization.Translate("gui.itemInfo.oneHandDamage");
        public string twoHandDamage = Localization.Translate("gui.itemInfo.twoHandDamage");
        public string rangedDamage = Localization.Translate("gui.itemInfo.rangedDamage");
        public string attackRating = Localization.Translate("gui.itemInfo.attackRating");

        public string defense = Localization.Translate("gui.itemInfo.defense");
        public string blockChance = Localization.Translate("gui.itemInfo.blockChance");
        public string blockRate = Localization.Translate("gui.itemInfo.blockRate");

        public string potionCapacity = Localization.Translate("gui.itemInfo.potionCapacity");
        public string potionSip = Localization.Translate("gui.itemInfo.potionSip");
        public string potionRefill = Localization.Translate("gui.itemInfo.potionRefill");

        public string castForce = Localization.Translate("gui.itemInfo.castForce");
        public string castSpeed = Localization.Translate("gui.itemInfo.castSpeed");

        public string durability = Localization.Translate("gui.itemInfo.durability");
        public string indestructible = Localization.Translate("gui.itemInfo.indestructible");
        public string requiredShort = Localization.Translate("gui.itemInfo.requiredShort");
        public string strengthShort = Localization.Translate("gui.itemInfo.strengthShort");
        public string dexterityShort = Localization.Translate("gui.itemInfo.dexterityShort");
        public string vitalityShort = Localization.Translate("gui.itemInfo.vitalityShort");
        public string spiritualityShort = Localization.Translate("gui.itemInfo.spiritualityShort");
        public string minLevelShort = Localization.Translate("gui.itemInfo.minLevelShort");

        public string identifyGamblerInfo = Localization.Translate("gui.itemInfo.identifyGamblerInfo");
        public string identifyLootInfo = Localization.Translate("gui.itemInfo.identifyLootInfo");
        public string identifyInventoryInfo = Localization.Translate("gui.itemInfo.identifyInventoryInfo");
        

        public string itemPlaceInventory = Localization.Translate("gui.itemInfo.itemPlaceInventory");
        public string itemPlaceEquip = Localization.Translate("gui.itemInfo.itemPlaceEquip");
        public string itemPlaceStash = Localization.Translate("gui.itemInfo.itemPlaceStash");
        public string itemPlaceLoot = Localization.Translate("gui.itemInfo.itemPlaceLoot");
        public string itemPlaceMerchant = Localization.Translate("gui.itemInfo.itemPlaceMerchant");
        public string itemPlaceGambler = Localization.Translate("gui.itemInfo.itemPlaceGambler");

        public string socketItemText = Localization.Translate("gui.itemInfo.socketItem.text");
        /// <summary>
        /// Indexed by (int)eItemType for the type line of non-weapon items.
        /// </summary>
        public string[] itemType;
        public string[] weaponType;
        public string[] socketType;
        /// <summary>
        /// Indexed by socket property group. It gives the heading shown before each group in
        /// CreateItemInfo.
        /// </summary>
        public string[] socketItemType;

        /// <summary>
        /// Format strings that take the chance value; the colour tag goes around their placeholder.
        /// </summary>
        public string reactOnHit = Localization.Translate("gui.itemInfo.reactOnHit");
        public string reactOnStrike = Localization.Translate("gui.itemInfo.reactOnStrike");


    }

}
