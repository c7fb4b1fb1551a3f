/*
 * Base for actors that move on the LevelMap grid one tile or one quarter turn at a time. Start
 * finds the level, and InitPos snaps the actor to a tile and marks that tile occupied on layer 2.
 * Each ContinueAction call advances the running Walk, turn or Wait by sliding progress from 0 to
 * 1. When that action completes it becomes Idle, and the subclass's NextAction chooses what comes
 * next. While dead is counting down, all actions freeze; when it reaches zero, the held tiles are
 * released and Respawn runs.
 */
using UnityEngine;

public abstract class Actor : MonoBehaviour
{
    /// <summary>
    /// Speeds are in progress units per second, where progress 1.0 is one full tile step or one
    /// quarter turn, so at moveSpeed 0.5 a step takes two seconds. The accel values set how fast
    /// the speed ramps up from zero at the start of an action.
    /// </summary>
    public float moveSpeed = 0.5f;
    public float moveAccel = 1.0f;
    public float turnSpeed = 0.5f;
    public float turnAccel = 1.0f;
    
    protected enum Action { Idle, Walk, TurnLeft, TurnRight, Wait };
    protected enum Orientation { Down, Right, Up, Left };
    
    protected LevelMap level;
    protected Action curAction = Action.Idle;
    protected Action prevAction = Action.Idle;
    protected LevelMap.Coord target;
    protected LevelMap.Coord cur;
    protected LevelMap.Coord prev;
    protected float progress = 0.0f;
    protected float progressSpeed = 0.0f;
    protected Orientation curOrientation = Orientation.Down;
    protected Orientation targetOrientation = Orientation.Down;
    protected Orientation prevOrientation = Orientation.Down;
    /// <summary>
    /// Seconds left in the death countdown; any positive value counts as dead and freezes actions.
    /// </summary>
    protected float dead = 0.0f;
    protected abstract void NextAction();

    // Initialization
    public void Start()
    {
        level = (LevelMap)GameObject.FindGameObjectWithTag("Level").GetComponent("LevelMap");
        InitPos();
    }
    
    public void InitPos()
    {
        // Rounds the world position to the nearest tile: x 3.2 with tileWidth 2 gives 1.6 + 0.5 =
        // 2.1, truncated to tile 2.
        prev.x = cur.x = (int)(transform.position.x / level.tileWidth + 0.5f);
        prev.y = cur.y = (int)(transform.position.z / level.tileWidth + 0.5f);
        level.SetTileAt(cur, 2, 1);
        curAction = Action.Idle;
        prevAction = Action.Idle;
        curOrientation = targetOrientation = prevOrientation = Orientation.Down;
    }
    
    // Common actions: walk and turn on the level
    protected void ContinueAction()
    {
        if (dead > 0.0f) {
            dead = Mathf.Max(0.0f, dead - Time.deltaTime);
            // Dying mid-walk leaves both the start tile and the already reserved target tile
            // marked, so both are cleared before Respawn.
            if (dead == 0.0f) {
                if (curAction == Action.Walk)
                    level.SetTileAt(target, 2, 0);
                level.SetTileAt(cur, 2, 0);
                Respawn();
            }
            return;
        }

        switch (curAction)
        {
            case Action.Walk: ContinueWalk(); break;
            case Action.TurnLeft:
            case Action.TurnRight: ContinueTurn(); break;
            case Action.Wait: ContinueWait(); break;
        }

        // Checked after the switch so that an action finishing this frame hands over to NextAction
        // at once, with no idle frame between steps.
        if (curAction == Action.Idle)
            NextAction();
    }
    private void ContinueWalk()
    {
        // Lerp between the current and target positions while walking
        Vector3 p1 = new Vector3(cur.x * level.tileWidth, 0, cur.y * level.tileWidth);
        Vector3 p2 = new Vector3(target.x * level.tileWidth, 0, target.y * level.tileWidth);
        if (progressSpeed < moveSpeed) { // Accelerate
            progressSpeed = Mathf.Min(moveSpeed, progressSpeed + moveAccel * Time.deltaTime);
            // When the same action repeats, the ramp is skipped, so consecutive steps in one
            // direction run at constant full speed.
            if (prevAction == curAction) {
                progressSpeed = moveSpeed;
            }
        }
        progress += Time.deltaTime * progressSpeed;
        
        if (progress < 1.0f) {
            transform.position = Vector3.Lerp(p1, p2, progress);
        } else {
            transform.position = p2; // Snap to grid
            // Frees the tile being left; the target tile stays marked because it is now the
            // current one.
            level.SetTileAt(cur, 2, 0);
            prev = cur;
            cur = target;
            prevAction = curAction;
            curAction = Action.Idle; // Finish walking
            progress = 0.0f;
            progressSpeed = 0.0f;
        }
    }
    private void ContinueTurn()
    {
        // Lerp between the current and target orientations while turning
        Quaternion a1 = Quaternion.Euler(0, GetAngle(curOrientation), 0);
        Quaternion a2 = Quaternion.Euler(0, GetAngle(targetOrientation), 0);
        if (progressSpeed < turnSpeed) { // Accelerate
            progressSpeed = Mathf.Min(turnSpeed, progressSpeed + turnAccel * Time.deltaTime);
            if (prevAction == curAction) {
                progressSpeed = turnSpeed;
            }
        }
        progress += Time.deltaTime * progressSpeed;
        
        if (progress < 1.0f) {
            transform.rotation = Quaternion.Slerp(a1, a2, progress);
        } else {
            transform.rotation = a2; // Snap to grid
            prevOrientation = curOrientation;
            curOrientation = targetOrientation;
            prevAction = curAction;
            curAction = Action.Idle; // Finish turning
            progress = 0.0f;
            progressSpeed = 0.0f;
        }
    }
    /// <summary>
    /// A wait lasts a quarter of a second (progress 4 per second), then returns to Idle so
    /// NextAction is asked again.
    /// </summary>
    private void ContinueWait()
    {
        progress += Time.deltaTime * 4; // Progress continuously until NextAction is triggered
        
        if (progress < 1.0f) {
            
        } else {
            prevAction = curAction;
            curAction = Action.Idle;
            progress = 0.0f;
            progressSpeed = 0.0f;
        }
    }
    
    // Helper functions to make computations on directions easier
    protected float GetAngle(Orientation ori)
    {
        switch(ori) {
            default:
            case Orientation.Down: return 0;
            case Orientation.Right: return 270;
            case Orientation.Up: return 180;
            case Orientation.Left: return 90;
        }
    }
    /// <summary>
    /// Cycles Down, Right, Up, Left; TurnRight runs the same cycle backwards.
    /// </summary>
    protected Orientation TurnLeft(Orientation ori)
    {
        switch(ori) {
            default:
            case Orientation.Down: return Orientation.Right;
            case Orientation.Right: return Orientation.Up;
            case Orientation.Up: return Orientation.Left;
            case Orientation.Left: return Orientation.Down;
        }
    }
    protected Orientation TurnRight(Orientation ori)
    {
        switch(ori) {
            default:
            case Orientation.Down: return Orientation.Left;
            case Orientation.Right: return Orientation.Down;
            case Orientation.Up: return Orientation.Right;
            case Orientation.Left: return Orientation.Up;
        }
    }
    /// <summary>
    /// Grid step for a facing: Up increases y, Down decreases it, Right increases x and Left
    /// decreases it.
    /// </summary>
    protected LevelMap.Coord GetOffset(Orientation ori)
    {
        switch(ori) {
            default:
            case Orientation.Down: return new LevelMap.Coord(0, -1);
            case Orientation.Right: return new LevelMap.Coord(1, 0);
            case Orientation.Up: return new LevelMap.Coord(0, 1);
            case Orientation.Left: return new LevelMap.Coord(-1, 0);
        }
    }
    
    // Actor died in game, but keep actor on level for a little while
    protected virtual void Respawn() { Destroy(gameObject); }
    
    /// <summary>
    /// True only while the death countdown runs.
    /// </summary>
    public bool IsDead() { return dead > 0.0f; }
}
