/*
 * Checks that lock components on a child hold its world rotation and locked axes while its parent
 * spins.
 */
using UnityEngine;
using Xunit;
using static Game;

public class LockTests
{
    [Fact]
    public void AChildKeepsItsLockedAxesAndRotationWhileItsParentSpins()
    {
        Load(Quiet);
        var spinning = new GameObject("spinning", "Untagged", new Rotate { speed = 90 });
        var locked = new GameObject("locked", "Untagged", new LockPosition { lockZ = false }, new LockRotation());
        locked.transform.SetParent(spinning.transform);
        locked.transform.localPosition = new Vector3(1, 0, 0);
        Scene.Add(spinning);
        Run(1);
        Assert.True(Quaternion.Angle(spinning.transform.rotation, Quaternion.Euler(0, 90, 0)) < 1);
        Assert.True(Quaternion.Angle(locked.transform.rotation, Quaternion.identity) < 1);
        Vector3 p = locked.transform.position;
        Assert.Equal(1, p.x, 3);
        Assert.Equal(0, p.y, 3);
        // A 90 degree yaw takes local (1,0,0) to world (0,0,-1), so x stays 1 while the unlocked z
        // follows towards -1.
        Assert.True(p.z < -0.5f);
    }
}
