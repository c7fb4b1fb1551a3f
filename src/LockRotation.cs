/*
 * Pins the object's rotation to its value at Start, reapplying it every frame.
 */
using UnityEngine;

public class LockRotation : MonoBehaviour
{
    private Quaternion rot;
    
    void Start()
    {
        rot = transform.rotation;
    }
    
    void Update()
    {
        transform.rotation = rot;
    }
}
