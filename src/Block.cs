using UnityEngine;

/// <summary>
/// Pushable box that keeps its tile marked on layer 2 so robots treat it as blocked.
/// </summary>
public class Block : MonoBehaviour
{
    private bool occupyTile = false;
    private LevelMap.Coord cur;
    private LevelMap level;
    private float normalHeight;

    // Initialization script; mostly just to make it easier in the editor to move blocks around to get a rough initial position
    void Start()
    {
        level = (LevelMap)GameObject.FindGameObjectWithTag("Level").GetComponent("LevelMap");
        InitPos();
    }
    
    public void InitPos()
    {
        cur.x = (int)(transform.position.x / level.tileWidth + 0.5f);
        cur.y = (int)(transform.position.z / level.tileWidth + 0.5f);
        level.SetTileAt(cur, 2, 1);
        occupyTile = true;
        normalHeight = transform.position.y;
    }
    
    // Per-frame update; check whether we're on the correct spot in the level
    void Update()
    {        
        if (transform.position.y < -20.0f) // Destroy and remove from level when dropped off edge
            Destroy();
        
        LevelMap.Coord now;
        now.x = (int)(transform.position.x / level.tileWidth + 0.5f);
        now.y = (int)(transform.position.z / level.tileWidth + 0.5f);
        
        // While lifted or falling the last tile stays marked; only resting within 0.5 of the start
        // height moves the mark.
        if (Mathf.Abs(transform.position.y - normalHeight) < 0.5f) // Avoid marking tiles as non-empty if jumped or dropping
        {       
            // The mark moves only when the rounded tile changes, not on every small nudge.
            if (now != cur || !occupyTile) // Update on the level if we're in a new spot
            {
                if (occupyTile) // Mark old tile empty
                    level.SetTileAt(cur, 2, 0);
                cur = now;
                level.SetTileAt(cur, 2, 1); // Mark new tile contains a box
            }
        }
    }
    
    // Removes the Block from the level
    private void Destroy()
    {
        DestroyObject(gameObject);
        // Still runs after DestroyObject, because Unity removes the object at the end of the
        // frame.
        if (occupyTile)
            level.SetTileAt(cur, 2, 0);
    }
}
