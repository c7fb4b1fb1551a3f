using UnityEngine;

/// <summary>
/// Robot that patrols the grid and switches to following and shooting once its turret points
/// roughly at the player.
/// </summary>
public class Enemy : Actor
{
    // Data for choosing the next action & timing of that action during gameplay
    public enum Mode { Patrol, TrackPlayer, StopAndShoot }
    public Mode curMode = Mode.Patrol;
    private Transform turretTransform;
    private Vector3 toPlayer = new Vector3(1, 0, 0);
    
    // Config settings for this actor in the editor
	public float trackingDistance = 10.0f;
    public float stopDistance = 4.0f;
    public float turretSpeed = 0.2f;
    public float maxAngle = 15.0f;
    public float projectileSpeed = 5.0f; // Not currently used
    public float fireRate = 3.0f; // Per second
    
    // Visual elements
    public Transform firePoint;
    public Projectile projectile;
    public Transform explosion;
    
    // Sound
    public AudioSource sndSource;
    public AudioClip sndFire;
    public AudioClip sndExplosion;
    
    private float fireDelay = 0;
    
    public void Start()
    {
        base.Start();
        turretTransform = transform.GetChild(0);
    }
    
    void FixedUpdate()
    {
        // Constantly determine the current mode of the robot
        Transform player = GameObject.FindGameObjectWithTag("Player").transform;
        Player playerObj = (Player)player.GetComponent("Player");
        toPlayer = player.position - transform.position;
        toPlayer.y = 0;
        // Negated because the turret aims along its local -z, the same direction Projectile
        // travels.
        Quaternion toPlayerRot = Quaternion.LookRotation(-toPlayer.normalized, Vector3.up);
        curMode = Mode.Patrol;
        
        // Within stopDistance the robot stops whatever the player's state; farther out it follows
        // only a living player inside trackingDistance.
        if (Quaternion.Angle(turretTransform.rotation, toPlayerRot) < maxAngle)
        {
            if (toPlayer.magnitude < stopDistance)
                curMode = Mode.StopAndShoot;
            else if (!playerObj.IsDead() && toPlayer.magnitude < trackingDistance)
                curMode = Mode.TrackPlayer;
        }
        
        // Track the player with the turret mounted on top
        Quaternion originalRot = turretTransform.rotation;
        ContinueAction();
        if (curMode == Mode.TrackPlayer || curMode == Mode.StopAndShoot)
            turretTransform.rotation = originalRot; // HACK: Parent clobbers the turret rotation with the ContinueAction
        
        if (!IsDead())
        {
            if (curMode == Mode.TrackPlayer || curMode == Mode.StopAndShoot)
            {
                // Skip aiming when standing on the player, where the direction has no length.
                if (toPlayer.magnitude > 0.001)
                    turretTransform.rotation = Quaternion.Slerp(turretTransform.rotation, toPlayerRot, turretSpeed);
                
                // Fire projectiles if necessary
                if (fireDelay > 0)
                    fireDelay -= Time.deltaTime;
                
                // Fire only when aimed within a third of maxAngle, 5 degrees with the default 15.
                if (projectile != null && fireDelay <= 0 && Quaternion.Angle(turretTransform.rotation, toPlayerRot) < maxAngle/3 && !playerObj.IsDead())
                {
                    sndSource.PlayOneShot(sndFire);
                    Instantiate(projectile, firePoint.position, firePoint.rotation);
                
                    // level.fireDelay is shared by all robots. After another robot's shot, wait at
                    // least for the shared delay and at least two thirds of the own interval, 0.22
                    // s at fireRate 3.
                    if (level.fireDelay > 0) // Prevent level from filling up with projectiles at the same time
                        fireDelay = Mathf.Max(level.fireDelay, 1 / fireRate * 0.66f);
                    else
                    {
                        // Otherwise this robot sets the shared delay to its own interval, 1/3 s at
                        // fireRate 3.
                        fireDelay = 1 / fireRate;
                        level.fireDelay = fireDelay;
                    }
                }
            }
            else // Return to normal position when not attacking
                turretTransform.localRotation = Quaternion.Slerp(turretTransform.localRotation, Quaternion.identity, turretSpeed);
        }
    }

    // Choose next action based on the current mode and level layout
    protected override void NextAction()
    {
        // Patrol walks straight until blocked, then turns toward the single open side, or left
        // when both or neither side is open.
        if (curMode == Mode.Patrol)
        {
            LevelMap.Coord ahead = cur + GetOffset(curOrientation);
            bool aheadOk = level.IsEmptyTile(ahead);
            
            if (aheadOk) // Walk forward if there is room
            {
                curAction = Action.Walk;
                // Reserve the target tile now so no other walker claims it during the move.
                level.SetTileAt(ahead, 2, 1);
                target = ahead;
            }
            else
            {
                bool leftOk = level.IsEmptyTile(cur + GetOffset(TurnLeft(curOrientation)));
                bool rightOk = level.IsEmptyTile(cur + GetOffset(TurnRight(curOrientation)));
                if (leftOk && !rightOk) // Turn left only if not blocked
                {
                    targetOrientation = TurnLeft(curOrientation);
                    curAction = Action.TurnLeft;
                }
                else if (!leftOk && rightOk) // Turn right only if not blocked
                {
                    targetOrientation = TurnRight(curOrientation);
                    curAction = Action.TurnRight;
                }
                else // Default to turning left
                {
                    targetOrientation = TurnLeft(curOrientation);
                    curAction = Action.TurnLeft;
                }
            }
        }
        else if (curMode == Mode.TrackPlayer || curMode == Mode.StopAndShoot) // Face player or move towards it
        {
            // Calculate the desired direction to face
            Orientation desiredOri;
            // Face along the axis with the larger distance; ties go to z.
            if (Mathf.Abs(toPlayer.x) > Mathf.Abs(toPlayer.z))
                if (toPlayer.x > 0)
                    desiredOri = Orientation.Right;
                else
                    desiredOri = Orientation.Left;
            else
                if (toPlayer.z > 0)
                    desiredOri = Orientation.Up;
                else
                    desiredOri = Orientation.Down;
            
            // At most a quarter turn per action; a player behind the robot needs two left turns.
            if (desiredOri == TurnLeft(curOrientation)) // Try to turn until facing the desired position
            {
                targetOrientation = desiredOri;
                curAction = Action.TurnLeft;
            }
            else if (desiredOri == TurnRight(curOrientation))
            {
                targetOrientation = desiredOri;
                curAction = Action.TurnRight;
            }
            else if (desiredOri == curOrientation)
            {
                // StopAndShoot never walks; when already facing the player no action is set, so
                // NextAction runs again next step.
                if (curMode == Mode.TrackPlayer) // Follow the player
                {
                    LevelMap.Coord ahead = cur + GetOffset(curOrientation);
                    bool aheadOk = level.IsEmptyTile(ahead);
                    
                    if (aheadOk) // Walk forward if there is room
                    {
                        curAction = Action.Walk;
                        level.SetTileAt(ahead, 2, 1);
                        target = ahead;
                    }
                    else
                        curAction = Action.Wait; // Otherwise stay here
                }
            }
            else
            {
                targetOrientation = TurnLeft(curOrientation); // Turn left if facing away from player
                curAction = Action.TurnLeft;
            }
        }
        
        progress = 0.0f;
    }
    
    public void Die()
    {
        // Two seconds until Respawn removes the robot; HitByMissile ignores hits meanwhile.
        dead = 2.0f;
        Instantiate(explosion, transform.position + Vector3.up, Quaternion.identity);
        sndSource.PlayOneShot(sndExplosion);
    }
    
    public void HitByMissile()
    {
        if (!IsDead())
            Die();
    }
}
