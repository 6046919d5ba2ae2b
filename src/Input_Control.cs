using UnityEngine;

/// <summary>
/// Turns taps (touch or left mouse button) on the game view into orders for the hero: an enemy is
/// attacked, an NPC, a portal or a trigger (chest, door, exit …) is walked to, and a floor tile is
/// walked to. A tap counts when it is released, and only while the level is ready, no window is
/// open and the hero lives. The HUD buttons (windows, loot, potion) answer the press.
/// </summary>
public class Input_Control : MonoBehaviour {
	public Player_Control playerControl;
	/// <summary>
	/// Set when a window closed under the finger: input waits until the button is released.
	/// </summary>
	public bool waitMouseUp;
	/// <summary>
	/// One flag per skill button, true while that button is held.
	/// </summary>
	public bool[] skillButtonPressed;
	/// <summary>
	/// A tap picks an enemy, NPC or portal whose screen position lies within this part of the
	/// screen height.
	/// </summary>
	[Header("Touch")]
	public float pickRadius = 0.06f;
	/// <summary>
	/// Side of a HUD button's touch area in HUD units (see HudRect).
	/// </summary>
	[Header("HUD")]
	public float hudButtonSize = 0.8f;

	private Game_Control gameControl;
	private Dungeon_Control dungeonControl;
	private GUI_shop shopControl;
	private Camera gameCamera;
	private bool pressStarted;
	/// <summary>
	/// The HUD buttons a tap uses (HudButton), found by name under Game_Control.HUD.
	/// </summary>
	private GameObject[] hudButtons;

	/// <summary>
	/// Finds the controllers and clears the touch state; runs again after every level load.
	/// </summary>
	public void Initialize() {
		gameControl = FindObjectOfType<Game_Control>();
		dungeonControl = FindObjectOfType<Dungeon_Control>();
		shopControl = FindObjectOfType<GUI_shop>();
		gameCamera = gameControl.gameCam.GetComponent<Camera>();
		skillButtonPressed = new bool[FindObjectOfType<Skillbutton_Control>().buttonCount];
		waitMouseUp = false;
		pressStarted = false;
		Transform hud = gameControl.HUD.transform;
		hudButtons = new GameObject[] {hud.Find("controlsHUD/btInventory").gameObject, hud.Find("controlsHUD/btOptions").gameObject,
			gameControl.goStatsButton, gameControl.goSkillButton, hud.Find("questHUD/questButton").gameObject,
			hud.Find("lootHUD/lootButton").gameObject, hud.Find("leftHUD/flaskBg").gameObject};
	}

	void Update() {
		if (waitMouseUp) {
			pressStarted = false;
			if (!Input.GetMouseButton(0)) {
				waitMouseUp = false;
			}
			return;
		}
		if (Input.GetMouseButtonDown(0)) {
			// a HUD button answers the press, so the window it opens waits for the release
			pressStarted = InputActive() && !HudButton(Input.mousePosition);
		}
		if (Input.GetMouseButtonUp(0)) {
			if (pressStarted && InputActive()) {
				GiveOrder(Input.mousePosition);
			}
			pressStarted = false;
		}
	}

	/// <summary>
	/// Taps reach the game only in game mode (no window, no shop, no locked hint, no asking dialog) on a ready level
	/// with a living hero.
	/// </summary>
	private bool InputActive() {
		return playerControl != null && !playerControl.AI.dead && gameControl.LevelLoadingEvent.dungeonIsReadyToPlay
			&& gameControl.guiInfo[(int)eGuiMode.none].on && !shopControl.guiActive && !gameControl.hintsLockScreenTouch
			&& !gameControl.message.requestActive && !gameControl.message.arenaRequestActive;
	}

	/// <summary>
	/// Where a HUD object shows, in GUI coordinates. The HUD camera looks down on the HUD from
	/// above: one HUD unit is an eighth of the screen height, x to the right and z up from the
	/// screen centre. A HUD part that is inactive, moved up out of the camera's view (ShowHUD) or
	/// out to the side (x 10) is not shown.
	/// </summary>
	public bool HudRect(GameObject hudObject, out Rect rect) {
		float unit = Screen.height / 8f;
		float size = hudButtonSize * unit;
		Vector3 pos = hudObject.transform.position;
		rect = new Rect(Screen.width / 2f + pos.x * unit - size / 2f, Screen.height / 2f - pos.z * unit - size / 2f, size, size);
		return hudObject.activeInHierarchy && pos.y < 5f && rect.xMax > 0f && rect.xMin < Screen.width && rect.yMax > 0f && rect.yMin < Screen.height;
	}

	/// <summary>
	/// A press on a shown HUD button opens its window (Game_Control.setGUI), the loot window or
	/// drinks from the potion flask. False when the press hit no HUD button.
	/// </summary>
	private bool HudButton(Vector3 screenPos) {
		Vector2 guiPos = new Vector2(screenPos.x, Screen.height - screenPos.y);
		foreach (GameObject button in hudButtons) {
			Rect rect;
			if (!HudRect(button, out rect) || !rect.Contains(guiPos)) {
				continue;
			}
			switch (button.name) {
				case "btInventory":
					gameControl.setGUI(eGuiMode.inventory, true);
					break;
				case "btOptions":
					gameControl.setGUI(eGuiMode.options, true);
					break;
				case "statsButton":
					gameControl.setGUI(eGuiMode.stats, true);
					break;
				case "skillButton":
					gameControl.setGUI(eGuiMode.skills, true);
					break;
				case "questButton":
					gameControl.setGUI(eGuiMode.questLog, true);
					break;
				case "lootButton":
					gameControl.setGUI(eGuiMode.trade, true);
					break;
				case "flaskBg":
					playerControl.DrinkPotion();
					break;
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// Draws the shown HUD buttons as the HUD camera sees them, with their material's texture,
	/// behind every window.
	/// </summary>
	void OnGUI() {
		if (hudButtons == null || !gameControl.LevelLoadingEvent.dungeonIsReadyToPlay) {
			return;
		}
		GUI.depth = 10;
		GUI.color = Color.white;
		foreach (GameObject button in hudButtons) {
			Rect rect;
			Texture texture = button.GetComponent<Renderer>().material.mainTexture;
			if (HudRect(button, out rect) && texture != null) {
				GUI.DrawTexture(rect, texture);
			}
		}
	}

	/// <summary>
	/// Enemy first, then NPC, portal, a trigger on the tapped tile, and last the floor.
	/// </summary>
	private void GiveOrder(Vector3 screenPos) {
		Enemy_Control enemy = PickEnemy(screenPos);
		if (enemy != null) {
			playerControl.UserAttackEnemy(enemy);
			return;
		}
		Player_Control.strQueuedTarget target = new Player_Control.strQueuedTarget();
		NPC npc = PickNearest<NPC>(screenPos);
		if (npc != null) {
			target.type = eQueuedTargetType.npc;
			target.npc = npc;
			playerControl.userGotoTarget(target);
			return;
		}
		PortalClass portal = PickNearest<PortalClass>(screenPos);
		if (portal != null) {
			target.type = eQueuedTargetType.portal;
			target.pos = Dungeon_Control.Pos2Tile(portal.transform.position);
			playerControl.userGotoTarget(target);
			return;
		}
		Vector3 floorPos;
		if (!FloorPoint(screenPos, out floorPos)) {
			return;
		}
		Vector2Int tile = Dungeon_Control.Pos2Tile(floorPos);
		if (tile.x < 0 || tile.y < 0 || tile.x >= dungeonControl.activeTileMap.GetLength(0) || tile.y >= dungeonControl.activeTileMap.GetLength(1)) {
			return;
		}
		TriggerClass trigger = dungeonControl.activeTileMap[tile.x, tile.y].trigger;
		if (trigger != null) {
			target.type = eQueuedTargetType.trigger;
			target.trigger = trigger;
			playerControl.userGotoTarget(target);
			return;
		}
		target.type = eQueuedTargetType.position;
		target.pos = tile;
		playerControl.userGotoTarget(target);
	}

	/// <summary>
	/// The living enemy of a shown sector, or of the targetable list (arena enemies belong to no
	/// sector), nearest to the tap on screen, within pickRadius.
	/// </summary>
	private Enemy_Control PickEnemy(Vector3 screenPos) {
		Enemy_Control result = null;
		float bestDist = Screen.height * pickRadius;
		System.Collections.Generic.List<Enemy_Control> candidates = new System.Collections.Generic.List<Enemy_Control>(FindObjectOfType<Spawn_Control>().enemies[(int)eEnemyList.targetable]);
		foreach (SectorTile sector in dungeonControl.activeSectors) {
			if (sector == null || sector.enemy == null || !sector.ROOT.activeInHierarchy) {
				continue;
			}
			candidates.AddRange(sector.enemy);
		}
		foreach (Enemy_Control enemy in candidates) {
			if (enemy != null && enemy.AI.isAlive && enemy.gameObject.activeInHierarchy) {
				float dist = ScreenDistance(enemy.transform.position, screenPos);
				if (dist < bestDist) {
					bestDist = dist;
					result = enemy;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// The live object of that type (an NPC, a portal) nearest to the tap on screen, within pickRadius.
	/// </summary>
	private T PickNearest<T>(Vector3 screenPos) where T : Component {
		T result = null;
		float bestDist = Screen.height * pickRadius;
		foreach (T candidate in FindObjectsOfType<T>()) {
			float dist = ScreenDistance(candidate.transform.position, screenPos);
			if (dist < bestDist) {
				bestDist = dist;
				result = candidate;
			}
		}
		return result;
	}

	/// <summary>
	/// Pixels between a world position's place on screen and a screen point; behind the camera
	/// counts as far away.
	/// </summary>
	private float ScreenDistance(Vector3 worldPos, Vector3 screenPos) {
		Vector3 onScreen = gameCamera.WorldToScreenPoint(worldPos);
		if (onScreen.z < 0f) {
			return float.MaxValue;
		}
		return Vector2.Distance(new Vector2(onScreen.x, onScreen.y), new Vector2(screenPos.x, screenPos.y));
	}

	/// <summary>
	/// Where the tap's ray from the camera meets the floor plane at the hero's height.
	/// </summary>
	private bool FloorPoint(Vector3 screenPos, out Vector3 floorPos) {
		Ray ray = gameCamera.ScreenPointToRay(screenPos);
		Plane floor = new Plane(Vector3.up, playerControl.transform.position);
		float enter;
		if (floor.Raycast(ray, out enter)) {
			floorPos = ray.GetPoint(enter);
			return true;
		}
		floorPos = Vector3.zero;
		return false;
	}
}
