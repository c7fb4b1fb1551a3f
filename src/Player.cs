using UnityEngine;

/// <summary>
/// CharacterController player. Losing all life or falling below -10 starts a two-second countdown,
/// after which the scene reloads.
/// </summary>
public class Player : MonoBehaviour
{
    // Config settings for this actor in the editor
    public float gravity = 10.0f; // These values should deviate from CharacterController defaults as little as possible to prevent sliding
    public float accel = 0.9f;
    public float speed = 2.0f;
    public float jumpSpeed = 2.0f;
    public float rotAccel = 0.2f;
    public Animation anims; // Visual reference to animation clips
    
    // Save information in case of respawn after death
    private Vector3 respawnPos;
    
    // Sound-effects
    public AudioSource sndSource; // AudioSource attached to Player object
    public AudioClip sndJump;
    public AudioClip sndDead;
    public AudioClip sndHit;
    public AudioClip sndDown;
    
    // Keep track of state
    private Vector3 velocity = new Vector3(0, 0, 0); // Set velocity manually to allow a little more control: move in the instantaneous direction while falling
    /// <summary>
    /// Reset only by reloading the scene.
    /// </summary>
    private int life = 3;
    protected float dead = 0.0f;
    
    public void Start()
    {
        respawnPos = transform.position;
    }
    
    void FixedUpdate()
    {
        if (dead > 0.0f) {
            dead = Mathf.Max(0.0f, dead - Time.deltaTime);
            if (dead == 0.0f) {
                Respawn();
            }
        }
        
        // Detect user input
        Vector3 motion = !IsDead() ? new Vector3(Input.GetAxis("Horizontal"), 0, Input.GetAxis("Vertical")) : new Vector3(0, 0, 0);
		
		// Clamp so diagonal input is not faster: (1,1) becomes length 1.
		if (motion.magnitude > 1.0f)
            motion.Normalize();
        
        // Calculate new velocity
        CharacterController controller = (CharacterController)GetComponent("CharacterController");
        if (controller.isGrounded)
        {
            // Zero the fall speed on the ground so gravity does not keep accumulating.
            velocity.y = 0;
            if (Input.GetButton("Jump") && !IsDead())
            {
                velocity.y = jumpSpeed;
                sndSource.PlayOneShot(sndJump);
            }
        }

        // Blend per physics step: accel 0.9 keeps 10% of the previous horizontal velocity, so the
        // response is nearly immediate.
        velocity.x = accel * motion.x * speed + (1 - accel) * velocity.x;
        velocity.y -= gravity * Time.deltaTime;
        velocity.z = accel * motion.z * speed + (1 - accel) * velocity.z;
        controller.Move(velocity * Time.deltaTime);

        // Rotate toward walking direction
        if (motion.magnitude > 0.1) {
            // Yaw measured from +z: input right (1,0) gives 90 degrees.
            float rotY = Mathf.Rad2Deg * Mathf.Atan2(motion.x, motion.z);
            transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.Euler(new Vector3(0, rotY, 0)), rotAccel);
        }
        
        // Death conditions
        if (transform.position.y < -10.0f && !IsDead()) {
            sndSource.PlayOneShot(sndDown);
            Die();
        }

        // Change the player animation
        if (!IsDead()) {
            if (motion.magnitude > 0.3f)
                anims.CrossFade("run");
            else
                anims.CrossFade("idle");
        }
    }
    
    // Actor died in game, start back at level beginning
    protected void Respawn()
    {
        transform.position = respawnPos;
        transform.rotation = Quaternion.identity;
        // Reloading the scene rebuilds the level, robots and this player.
        Application.LoadLevel(Application.loadedLevel);
    }
    
    public void Die()
    {
        // Repeat calls during the countdown do not restart it.
        if (dead == 0.0f) {
            anims.CrossFade("die");
            dead = 2.0f;
        }
    }

    // When a projectile hits the player
    public void HitByMissile()
    {
        // Life keeps dropping on later hits, but sndDead plays only before death.
        sndSource.PlayOneShot(sndHit);
        life -= 1;
        if (life <= 0) {
            if (!IsDead())
                sndSource.PlayOneShot(sndDead);
            Die();
        }
    }
    
    public bool IsDead() { return dead > 0.0f; }

    // Data to control for pushing boxes around
    private float pushPower = 0.5f;
    public void OnControllerColliderHit (ControllerColliderHit hit)
    {
        Rigidbody hitrb = hit.collider.attachedRigidbody;
        
        // Ignore static and kinematic bodies, and hits from above such as standing on a box.
        if (hitrb == null || hitrb.isKinematic || hit.moveDirection.y < -0.3)
            return;
        
        Vector3 pushDir = new Vector3(hit.moveDirection.x, 0, hit.moveDirection.z);
        // Horizontal only, at half the player's speed.
        hitrb.velocity = pushDir * pushPower * velocity.magnitude; // Push with at most the character's current speed
    }
}
