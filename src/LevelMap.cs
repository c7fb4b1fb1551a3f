/*
 * Loads a level from a text asset into a flat integer grid of layers and builds the scene from it.
 * Layer 0 picks ground tile prefabs, layer 1 picks item prefabs, and layer 2 is the live occupancy
 * map that actors and blocks write through SetTileAt and read through IsEmptyTile. Start must
 * parse before the two create passes, since both read the array. Each frame, Update also runs the
 * shared fire cooldown and loads the next scene once no robots remain.
 */
using UnityEngine;
using System.IO;

public class LevelMap : MonoBehaviour
{
    // Tile index used for world generation; assumes tile width == tile depth (i.e. square tiles)
    public float tileWidth = 2.0f;
    
    /// <summary>
    /// Text format: a first line "width height layers", then for each layer, height lines of width
    /// whitespace-separated integers; blank lines between rows are skipped.
    /// </summary>
    public TextAsset levelData;
    private int width = 0;
    private int height = 0;
    private int layers = 0;
    /// <summary>
    /// Flat storage at index layer*width*height + y*width + x; with width 10 and height 8, layer 2,
    /// x 4, y 3 gives 160 + 30 + 4 = 194.
    /// </summary>
    private int[] data;
    
    // Tile prefabs to instantiate when processing the level data
    public Transform[] tiles;
    public Transform[] items;
    
    // Prevent firing projectiles too quicky
    public float fireDelay = 0.0f;
    public bool fireOk = true;
    
    void Start()
    {
        readLevel(levelData.text);
        createLevel();
        createItems();
    }
    
    // Read in the level data into the data array sequentially
    private void readLevel(string levelTxt)
    {
        StringReader levelReader = new StringReader(levelTxt);
        string line = levelReader.ReadLine();
        string[] tileStr = line.Split();
        
        // Read in level dimensions
        width = int.Parse(tileStr[0]);
        height = int.Parse(tileStr[1]);
        layers = int.Parse(tileStr[2]);
        
        data = new int[width * height * layers];
        for (int k = 0; k < layers; ++k)
        {
            for (int j = 0; j < height; ++j)
            {
                while ((line = levelReader.ReadLine()) == string.Empty);
                tileStr = line.Split();

                for (int i = 0; i < width; ++i)
                {
                    data[k * width * height + j * width + i] = int.Parse(tileStr[i]);
                }
            }
        }
    }
    
    // Instantiate tiles based on data array
    private void createLevel()
    {
        for (int j = 0; j < height; ++j)
        {
            for (int i = 0; i < width; ++i)
            {
                int k = data[j * width + i];
                // A value of 0 means no ground; value k selects tiles[k-1], so a 1 spawns the
                // first prefab.
                if (k > 0)
                    Instantiate(tiles[k-1], new Vector3(i * tileWidth, 0, j * tileWidth), Quaternion.identity);
            }
        }
    }
    private void createItems()
    {
        for (int j = 0; j < height; ++j)
        {
            for (int i = 0; i < width; ++i)
            {
                int k = data[width * height + j * width + i];
                // Item value 1 is spawned raised to height 1.1; all other items sit at ground
                // level.
                if (k > 0)
                    Instantiate(items[k-1], new Vector3(i * tileWidth, (k == 1 ? 1.1f : 0), j * tileWidth), Quaternion.identity);
            }
        }
    }
    
    // Access the data array in 2D
	public struct Coord
    {
        public int x;
        public int y;
        public Coord(int _x, int _y) { x = _x; y = _y; }
        public static Coord operator+ (Coord a, Coord b)
        {
            return new Coord(a.x + b.x, a.y + b.y);
        }
        public static bool operator== (Coord a, Coord b)
        {
            return a.x == b.x && a.y == b.y;
        }
        public static bool operator!= (Coord a, Coord b)
        {
            return a.x != b.x || a.y != b.y;
        }
    }
    /// <summary>
    /// Anything outside the grid or layer range reads as 0, so IsEmptyTile treats off-map tiles as
    /// having no ground.
    /// </summary>
    public int GetTileAt(Coord c, int layer)
    {
        if (c.x < 0 || c.y < 0 || c.x >= width || c.y >= height || layer < 0 || layer >= layers)
            return 0;
        return data[layer * width * height + c.y * width + c.x];
    }
    /// <summary>
    /// Out-of-range writes are silently ignored.
    /// </summary>
    public void SetTileAt(Coord c, int layer, int newValue)
    {
        if (c.x < 0 || c.y < 0 || c.x >= width || c.y >= height || layer < 0 || layer >= layers)
            return;
        data[layer * width * height + c.y * width + c.x] = newValue;
    }
    /// <summary>
    /// Layer 1 items do not block movement; only ground on layer 0 and occupancy on layer 2 matter.
    /// </summary>
    public bool IsEmptyTile(Coord c)
    {
        // Check for both the ground level and objects that cannot be walked on
        return GetTileAt(c, 0) > 0 && GetTileAt(c, 2) == 0;
    }
    
    void Update()
    {
        // fireOk stays false while the shared cooldown set by firing enemies runs down, and turns
        // true again once it reaches zero.
        if (fireDelay > 0)
        {
            fireOk = false;
            fireDelay = Mathf.Max(0, fireDelay - Time.deltaTime);
            if (fireDelay == 0)
            {
                fireOk = true;
            }
        }
        
        GameObject[] enemies = GameObject.FindGameObjectsWithTag("Robot");
        Player player = (Player)GameObject.FindGameObjectWithTag("Player").GetComponent("Player");
        
        // The level counts as cleared only when no object tagged Robot remains and the player is
        // alive.
        if (enemies.Length == 0 && !player.IsDead())
        {
            //level complete, loads next
            if (Application.loadedLevel < Application.levelCount - 1)
                Application.LoadLevel(Application.loadedLevel + 1);
            else
                Application.LoadLevel(0); //was last level, goes to start
        }
    }
}
