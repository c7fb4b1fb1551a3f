/*
 * Holds the object at its starting world position on each locked axis every frame, while unlocked
 * axes move freely.
 */
using UnityEngine;

public class LockPosition : MonoBehaviour
{
    private Vector3 pos;
    public bool lockX = true;
    public bool lockY = true;
    public bool lockZ = true;
    
    void Start()
    {
        pos = transform.position;
    }
    
    void Update()
    {
        transform.position = new Vector3(lockX ? pos.x : transform.position.x, lockY ? pos.y : transform.position.y, lockZ ? pos.z : transform.position.z);
    }
}
