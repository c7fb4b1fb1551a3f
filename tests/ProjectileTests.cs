/*
 * Fires the robot's projectile prefab from chosen points and yaws, then checks its flight path,
 * its removal on a robot hit or after its lifetime, and which collisions it ignores or explodes
 * on.
 */
using System.IO;
using UnityEngine;
using Xunit;
using static Game;

public class ProjectileTests
{
    static Projectile Fire(Vector3 from, float yaw) =>
        (Projectile)UnityEngine.Object.Instantiate(Robot.projectile, from, Quaternion.Euler(0, yaw, 0));

    [Fact]
    public void AProjectileFliesAlongItsLocalMinusZAndHitsARobot()
    {
        Load(Quiet);
        Projectile shot = Fire(new Vector3(17, 1, 0), 90);
        Run(0.5f);
        // At yaw 90 local -z is world -x; moving from 17 to 16 in half a second gives a speed of 2
        // units per second.
        Assert.Equal((16.0, 0.0), (System.Math.Round(shot.transform.position.x, 1), System.Math.Round(shot.transform.position.z, 1)));
        Run(0.7f);
        Assert.True(Robot.IsDead());
        Assert.DoesNotContain(shot.gameObject, Scene.objects);
    }

    [Fact]
    public void AProjectileVanishesAfterItsTimeToLive()
    {
        Load(Quiet);
        Projectile shot = Fire(new Vector3(0, 5, 0), 0);
        Run(2.9f);
        Assert.Contains(shot.gameObject, Scene.objects);
        // The lifetime ends between 2.9 and 3.1 seconds.
        Run(0.2f);
        Assert.DoesNotContain(shot.gameObject, Scene.objects);
    }

    [Fact]
    public void ProjectilesPassThroughEachOtherButExplodeOnABox()
    {
        Load(WithABox);
        Projectile toBox = Fire(new Vector3(2, 1, 6), 0);
        Projectile away = Fire(new Vector3(2, 1, 6), 180);
        Run(0.5f);
        Assert.Contains(toBox.gameObject, Scene.objects);
        Run(1.1f);
        Assert.DoesNotContain(toBox.gameObject, Scene.objects);
        Assert.Contains(away.gameObject, Scene.objects);
        // Only the box hit made an explosion.
        Assert.Single(Scene.objects, g => g.name == "explosion");
    }
}
