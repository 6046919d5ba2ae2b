/*
 * Builds a minimap texture with one pixel per map tile, coloured by marker or tile type, plus a
 * smaller fog-of-war texture with one pixel per scaleFoW tiles, and binds both to this object's
 * material. Initialize must run first, since it caches the material and finds the Game_Control.
 * CreateMinimap must follow before any UpdateMinimap call, or ResetTexFoW4newDungeon can install
 * ready-made textures. UpdateMinimap pans and zooms both textures around the player. When asked,
 * it also stamps FoWShape into the fog render target and copies the result back into texFoW, so
 * revealed areas build up over time.
 */
using UnityEngine;
using System.Diagnostics;

public class MinimapControl : MonoBehaviour
{
    /// <summary>
    /// GPU render target where fog is drawn. texFoW holds the CPU-side copy that is read back after
    /// each fog draw and also serves as the texture the material samples.
    /// </summary>
    private RenderTexture rTexFoW;
    public Texture2D texFoW;
    public Texture2D FoWShape;
    public Material blitMat;
    private Material minimapMat;
    public Texture2D texMinimap;
    public Texture2D texMinimapHUB;
    public Texture2D texMinimapHUBArcade;
    /// <summary>
    /// Map tiles per fog pixel on each axis. A 640x320 map gives a 20x10 fog texture, with integer
    /// division dropping any remainder.
    /// </summary>
    public int scaleFoW = 32;
    /// <summary>
    /// Width of the visible window, in map pixels, that UpdateMinimap turns into texture tiling.
    /// </summary>
    public float minimapScale = 300f;
    public Color colorEntry = new Color(0.27f , 0.75f , 0.3f );
    public Color colorExit = new Color(0.26f , 0.78f , 0.19f );
    public Color colorExitHUB = new Color(0.26f, 0.78f, 0.19f);
    public Color colorWall = new Color(1f , 0.5f , 0f  );
    public Color colorObstacle = new Color(0.5f , 0.25f , 0f  );
    public Color colorEmpty = new Color(0.2f , 0.1f , 0f  );
    public Color colorHellgate = new Color(0.97f , 0.17f , 0.13f  );
    public Color colorCheckpoint = new Color(0.83f, 0.22f, 0.97f);
    public Color colorQuest = new Color(0.97f , 0.93f , 0.22f  );
    public Color colorShrine = new Color(0.97f , 0.93f , 0.22f  );
    private Game_Control gameControl;

    private Vector2 tiling;
    private Vector2 offset;
    private Vector2 blitTiling;
    private Vector2 blitOffset;

    public void Initialize()
    {
        minimapMat = GetComponent<Renderer>().material;
        gameControl = FindObjectOfType<Game_Control>();
        FoWShape.wrapMode = TextureWrapMode.Clamp;
    }

    public void EnableRenderer(bool enable)
    {
        // Only turning the renderer on is blocked on hub levels. Turning it off always goes
        // through.
        if (enable && gameControl.dungeon.type == eLevelType.hub)
            return;
        GetComponent<Renderer>().enabled = enable;
    }

    public void CreateMinimap(Vector2Int mapRange, TileClass[,] tileMap)
    {
        #region FoW

        texFoW = new Texture2D(mapRange.x / scaleFoW, mapRange.y / scaleFoW, TextureFormat.RGB24, false);
        texFoW.name = "texFoW";

        // Releases the previous target's GPU memory before the field is replaced on a repeat call.
        if (rTexFoW != null)
            rTexFoW.Release();
        rTexFoW = new RenderTexture(texFoW.width, texFoW.height, 0, RenderTextureFormat.ARGB32, RenderTextureReadWrite.Default);
        // Clears the new render target to black, so it starts fully fogged like texFoW below.
        Graphics.Blit(Texture2D.blackTexture, rTexFoW);
        // Loop over Fog of War texture pixels
        Color32[] colors = new Color32[texFoW.width * texFoW.height];
        Color32 col = (Color32)Color.black;
        for (int i = 0; i < colors.Length; i++)
            colors[i] = col;

        texFoW.SetPixels32(colors);
        minimapMat.SetTexture("_FoWTex", texFoW);
        #endregion

        #region Minimap

        texMinimap = new Texture2D(mapRange.x, mapRange.y, TextureFormat.RGB24, false);
        texMinimap.name = "minimap";
        minimapMat.mainTexture = texMinimap;
        int width = texMinimap.width;
        int height = texMinimap.height;
        Color32[] mapColors = new Color32[width * height];
        Color32 mapFill = (Color32)Color.black;
        for (int i = 0; i < mapColors.Length; i++)
            mapColors[i] = mapFill;

        Color32 entry = (Color32)colorEntry;
        Color32 exit = (Color32)colorExit;
        Color32 exitHub = (Color32)colorExitHUB;
        Color32 hellgate = (Color32)colorHellgate;
        Color32 checkpoint = (Color32)colorCheckpoint;
        Color32 quest = (Color32)colorQuest;
        Color32 shrine = (Color32)colorShrine;
        Color32 wall = (Color32)colorWall;
        Color32 obstacle = (Color32)colorObstacle;
        Color32 empty = (Color32)colorEmpty;
        for (int y = 0; y < height; y++)
        {
            for (int x = 0; x < width; x++)
            {
                // Skip borders since the minimap texture will have a shadow border
                if (x == 0 || x == width - 1 || y == 0 || y == height - 1)
                    continue;

                // Markers take precedence over terrain. Only tiles with no listed marker fall
                // through to the tile-type colour.
                switch (tileMap[x, y].minimapType)
                {
                    case eMinimapType.entry:
                        // Row-major index y*width+x matches the layout SetPixels32 expects, with
                        // row 0 at the bottom of the texture.
                        mapColors[y * width + x] = entry;
                        break;
                    case eMinimapType.exit:
                        mapColors[y * width + x] = exit;
                        break;
                    case eMinimapType.exitHub:
                        mapColors[y * width + x] = exitHub;
                        break;
                    case eMinimapType.hellgate:
                        mapColors[y * width + x] = hellgate;
                        break;
                    case eMinimapType.checkpoint:
                        mapColors[y * width + x] = checkpoint;
                        break;
                    case eMinimapType.quest:
                        mapColors[y * width + x] = quest;
                        break;
                    case eMinimapType.shrine:
                        mapColors[y * width + x] = shrine;
                        break;
                    default:
                        // A tile type other than wall, obstacle or empty keeps the black fill.
                        switch (tileMap[x, y].type)
                        {
                            case eTileType.wall:
                                mapColors[y * width + x] = wall;
                                break;
                            case eTileType.obstacle:
                                mapColors[y * width + x] = obstacle;
                                break;
                            case eTileType.empty:
                                mapColors[y * width + x] = empty;
                                break;
                        }
                        break;
                }
                
            }
        }

        texMinimap.SetPixels32(mapColors);
        texMinimap.wrapMode = TextureWrapMode.Clamp;
        // Apply uploads the pixel array to the GPU. Until then the material would show stale
        // contents.
        texMinimap.Apply();

        rTexFoW.wrapMode = TextureWrapMode.Clamp;
        texFoW.wrapMode = TextureWrapMode.Clamp;
        texFoW.Apply();

        #endregion
    }

    public void UpdateMinimap(Vector2 playerPos, bool drawFog = false)
    {
        // Tiling is the fraction of the texture that the quad shows. With minimapScale 300 and a
        // 600-pixel-wide map, the result is 0.5.
        tiling = new Vector2(minimapScale / minimapMat.mainTexture.width                        , minimapScale / minimapMat.mainTexture.height                  );
        // Centres the window on the player. For example, x = 450 on a 600-wide map gives 450/600 -
        // 0.25 = 0.5, so u runs from 0.5 to 1.0.
        offset = new Vector2(playerPos.x / minimapMat.mainTexture.width - 0.5f * tiling.x       , playerPos.y / minimapMat.mainTexture.height - 0.5f * tiling.y );
        minimapMat.mainTextureScale = tiling;
        minimapMat.mainTextureOffset = offset;

        // The fog texture gets the same tiling and offset, so each fog pixel lines up over the map
        // area it covers.
        minimapMat.SetTextureScale("_FoWTex", tiling);
        minimapMat.SetTextureOffset("_FoWTex", offset);

        if (drawFog)
        {
            // Graphics.DrawTexture and ReadPixels both act on the active render target, so it must
            // be set before drawing.
            RenderTexture.active = rTexFoW;

            GL.PushMatrix();                                                                            // save matrices
            GL.LoadPixelMatrix(0, rTexFoW.width, rTexFoW.height, 0);                                    // setup matrix for pixel operations
            // Redraws the saved fog first, so earlier reveals persist in the new frame.
            Graphics.DrawTexture(new Rect(0, 0, rTexFoW.width, rTexFoW.height), texFoW, blitMat);       // Draw full screen quad
            // The y position is flipped because the pixel matrix puts 0 at the top. With playerPos
            // (320,160), scaleFoW 32, a fog height of 20 and an 8x8 shape, the rectangle starts at
            // (6, 11).
            Graphics.DrawTexture(new Rect(playerPos.x / scaleFoW - FoWShape.width / 2, rTexFoW.height - playerPos.y / scaleFoW - FoWShape.height / 2, FoWShape.width, FoWShape.height), FoWShape, blitMat);
                                                                                                        // actual code that copies
            GL.PopMatrix();                                                                             // restore matrices

            // Export backup
            texFoW.ReadPixels(new Rect(0, 0, rTexFoW.width, rTexFoW.height), 0, 0);
            // Uploads the read-back pixels, so the material and any later fog draw use the updated
            // fog.
            texFoW.Apply();

            // Clears the active target so later rendering does not go into the fog texture.
            RenderTexture.active = null;
        }
    }

    public void ResetTexFoW4newDungeon(Vector2Int mapRange, Texture2D newMinimap, Texture2D newFoWTex)
    {
        // Only the render target is rebuilt, and it starts uncleared. The saved fog is brought
        // back into it by the first drawFog update, which copies texFoW in. The old one is released.
        if (rTexFoW != null)
            rTexFoW.Release();
        // Uses the same size rule as CreateMinimap, so newFoWTex is expected to measure mapRange /
        // scaleFoW.
        rTexFoW = new RenderTexture(mapRange.x / scaleFoW, mapRange.y / scaleFoW, 0, RenderTextureFormat.ARGB32, RenderTextureReadWrite.Default);

        texMinimap = newMinimap;
        texFoW = newFoWTex;

        GetComponent<Renderer>().material.mainTexture = texMinimap;
        GetComponent<Renderer>().material.SetTexture("_FoWTex", texFoW);
    }
    /// <summary>
    /// Calls to this method are compiled only when UNITY_EDITOR is defined.
    /// </summary>
    [Conditional("UNITY_EDITOR")]
    private void SaveMinimap()
    {
        byte[] bytes = texMinimap.EncodeToPNG();
        // Writes under Application.dataPath, which is the project's Assets folder when running in
        // the editor.
        System.IO.File.WriteAllBytes(Application.dataPath + "/Data/Blueprints/examples/Blueprint.png", bytes);
    }
}
