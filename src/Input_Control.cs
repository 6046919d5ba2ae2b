using UnityEngine;

/// <summary>
/// Turns taps (touch or left mouse button) on the game view into orders for the hero: an enemy is
/// attacked, an NPC, a portal or a trigger (chest, door, exit …) is walked to, and a floor tile is
/// walked to. A tap counts when it is released, and only while the level is ready, no window is
/// open and the hero lives.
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

	private Game_Control gameControl;
	private Dungeon_Control dungeonControl;
	private GUI_shop shopControl;
	private Camera gameCamera;
	private bool pressStarted;

	/// <summary>
	/// Finds the controllers and clears the touch state; runs again after every level load.
	/// </summary>
	public void Initialize() {
		gameControl = InstanceFinder.Find<Game_Control>();
		dungeonControl = InstanceFinder.Find<Dungeon_Control>();
		shopControl = InstanceFinder.Find<GUI_shop>();
		gameCamera = gameControl.gameCam.GetComponent<Camera>();
		skillButtonPressed = new bool[InstanceFinder.Find<Skillbutton_Control>().buttonCount];
		waitMouseUp = false;
		pressStarted = false;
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
			pressStarted = InputActive();
		}
		if (Input.GetMouseButtonUp(0)) {
			if (pressStarted && InputActive()) {
				GiveOrder(Input.mousePosition);
			}
			pressStarted = false;
		}
	}

	/// <summary>
	/// Taps reach the game only in game mode (no window, no shop, no locked hint) on a ready level
	/// with a living hero.
	/// </summary>
	private bool InputActive() {
		return playerControl != null && !playerControl.AI.dead && gameControl.LevelLoadingEvent.dungeonIsReadyToPlay
			&& gameControl.guiInfo[(int)eGuiMode.none].on && !shopControl.guiActive && !gameControl.hintsLockScreenTouch;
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
		NPC npc = PickNPC(screenPos);
		if (npc != null) {
			target.type = eQueuedTargetType.npc;
			target.npc = npc;
			playerControl.userGotoTarget(target);
			return;
		}
		PortalClass portal = PickPortal(screenPos);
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
	/// The living enemy of a shown sector nearest to the tap on screen, within pickRadius.
	/// </summary>
	private Enemy_Control PickEnemy(Vector3 screenPos) {
		Enemy_Control result = null;
		float bestDist = Screen.height * pickRadius;
		foreach (SectorTile sector in dungeonControl.activeSectors) {
			if (sector == null || sector.enemy == null || !sector.ROOT.activeInHierarchy) {
				continue;
			}
			foreach (Enemy_Control enemy in sector.enemy) {
				if (enemy != null && enemy.AI.isAlive && enemy.gameObject.activeInHierarchy) {
					float dist = ScreenDistance(enemy.transform.position, screenPos);
					if (dist < bestDist) {
						bestDist = dist;
						result = enemy;
					}
				}
			}
		}
		return result;
	}

	private NPC PickNPC(Vector3 screenPos) {
		NPC result = null;
		float bestDist = Screen.height * pickRadius;
		foreach (NPC npc in FindObjectsOfType<NPC>()) {
			float dist = ScreenDistance(npc.transform.position, screenPos);
			if (dist < bestDist) {
				bestDist = dist;
				result = npc;
			}
		}
		return result;
	}

	private PortalClass PickPortal(Vector3 screenPos) {
		PortalClass result = null;
		float bestDist = Screen.height * pickRadius;
		foreach (PortalClass portal in FindObjectsOfType<PortalClass>()) {
			float dist = ScreenDistance(portal.transform.position, screenPos);
			if (dist < bestDist) {
				bestDist = dist;
				result = portal;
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
