/*
 * Spins the object about its local Y axis at speed degrees per second.
 */
using UnityEngine;

public class Rotate : MonoBehaviour
{
    public float speed = 10.0f;
    
	void Start()
    {
        
    }
    
	void Update()
    {
        transform.Rotate(new Vector3(0, speed * Time.deltaTime, 0));
    }
}
