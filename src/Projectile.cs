/*
 * Flies straight along its local negative Z axis at speed units per second and removes itself
 * after timeToLive seconds. On trigger contact it calls HitByMissile on a Player or Robot. Unless
 * the other collider is another projectile, it then spawns an explosion and destroys itself.
 */
using UnityEngine;

public class Projectile : MonoBehaviour
{
    private float ttl; // Time-to-live
    
    public float timeToLive = 3.0f;
    public float speed = 2.0f;
    public Transform explosion;

    void Start()
    {
        ttl = timeToLive;
    }
    
	void Update()
    {
        ttl -= Time.deltaTime;
        if (ttl <= 0.0f)
            Destroy(gameObject); // Destroy after a little while even if it hits nothing
        else
            transform.position += transform.TransformDirection(new Vector3(0, 0, -speed) * Time.deltaTime); // Simple RigidBody causes floating issues; reposition manually
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            Player player = (Player)other.gameObject.GetComponent("Player");
            player.HitByMissile();
        }
        if (other.tag == "Robot")
        {
            Enemy enemy = (Enemy)other.gameObject.GetComponent("Enemy");
            enemy.HitByMissile();
        }
        if (other.tag != "Projectile")
        {
            Instantiate(explosion, transform.position, Quaternion.identity);
            Destroy(gameObject);
        }
    }
}
