using UnityEngine;

/// <summary>
/// Steps a texture atlas of uTiles by vTiles frames, one frame every frameTime seconds. Both tile
/// counts must be nonzero.
/// </summary>
public class textureSheet_anim : MonoBehaviour {
	
	public int materialIndex;
	public int uTiles;
	public int vTiles;
	public float frameTime;
	
	Material mat;
	
	float lastFrame;
	Vector2 pos;
	
	// Use this for initialization
	void Start () {
		Initialize();
	}
	
	public void Initialize () {
		// The materials array returns per-renderer instances, so other objects sharing the
		// material are not animated.
		mat = GetComponent<Renderer>().materials[materialIndex];
		mat.mainTextureScale = new Vector2(1.0f/uTiles, 1.0f/vTiles);
		// Starts at the left frame of the top row.
		pos = new Vector2(0, 1.0f - 1.0f/vTiles);
		mat.mainTextureOffset = pos;
		lastFrame = Time.time;
	}

	// Update is called once per frame
	void Update () {
		
		if (Time.time - lastFrame > frameTime) {
			// With uTiles 4, x steps 0, 0.25, 0.5, 0.75 and then wraps to 0, moving down one row.
			pos.x += 1.0f / uTiles;
			if (pos.x >= 1.0f) {
				pos.x = 0;
				// y starts at the top row and steps down; past the bottom row it wraps to 1, which
				// shows the bottom row. With vTiles 4, the rows go 0.75, 0.5, 0.25, 1.
				pos.y -= 1.0f / vTiles;
				if (pos.y <= 0f) {
					pos.y = 1f;
				}
			}
			mat.mainTextureOffset = new Vector2(pos.x, pos.y);
			lastFrame = Time.time;
		}
	}
}
