using System.IO;
using UnityEngine;
using Xunit;
using static Game;

public class EnemyTests
{
    // A column with the robot at row 4 facing down and the player behind it at row 5; a second
    // robot on an island far away keeps the level going.
    static readonly string Column = Level("1000000/1000000/1000000/1000000/1000000/1000001", "0000000/0000000/0000000/0000000/2000000/3000002");

    [Fact]
    public void AWalkReservesItsTargetFreesTheTileLeftAndRampsUpOnlyOnce()
    {
        Load(Column);
        Run(2.0f);
        Assert.InRange(Robot.transform.position.z, 6.1f, 7.9f);
        Assert.Equal((1, 1), (Mark(0, 4), Mark(0, 3)));

        // The first walk takes 2.25 s with its ramp-up, the chained one 2 s.
        Run(0.3f);
        Assert.InRange(Robot.transform.position.z, 5.9f, 6);
        Assert.Equal((0, 1, 1), (Mark(0, 4), Mark(0, 3), Mark(0, 2)));
        Run(1.9f);
        Assert.True(Robot.transform.position.z > 4);
        Run(0.1f);
        Assert.True(Robot.transform.position.z <= 4);
    }

    [Fact]
    public void AHitRobotExplodesAndTwoSecondsLaterIsRemovedWithItsTilesFreed()
    {
        StringWriter printed = Load(Column);
        Run(1);
        Enemy robot = Robot;
        robot.HitByMissile();
        robot.HitByMissile();
        Assert.Equal(1, printed.Count("robot sound explosion"));
        Assert.Contains(Scene.objects, g => g.name == "explosion" && g.transform.position.y == 1);
        Run(1.9f);
        Assert.Equal((1, 1), (Mark(0, 4), Mark(0, 3)));
        Run(0.2f);
        Assert.DoesNotContain(robot.gameObject, Scene.objects);
        Assert.Equal((0, 0), (Mark(0, 4), Mark(0, 3)));
    }

    // The robot walks down to row 0, then turns to the single open side, else left (toward +x).
    [Theory]
    [InlineData("110", 0)]
    [InlineData("011", 4)]
    [InlineData("111", 4)]
    public void PatrolTurnsToTheSingleOpenSideElseLeft(string row0, float x)
    {
        Load(Level(row0 + "/010/010/010", "000/000/020/030"));
        Run(10);
        Assert.Equal((x, 0f), (Robot.transform.position.x, Robot.transform.position.z));
    }

    // The robot at row 4 faces down; the player stands at row 0.
    static readonly string Ahead = Level("1/1/1/1/1/1", "3/0/0/0/2/0");

    [Fact]
    public void ARobotThatSeesThePlayerFollowsAndShoots()
    {
        StringWriter printed = Load(Ahead);
        Assert.Equal(Enemy.Mode.TrackPlayer, Robot.curMode);
        Assert.Equal(1, printed.Count("robot sound fire"));
        Assert.NotNull(GameObject.FindGameObjectWithTag("Projectile"));
        Assert.True(Map.fireDelay > 0);
        Run(3.5f);
        Assert.True(Robot.transform.position.z < 8);
        Assert.True(printed.Count("player sound hit") > 0);
    }

    // Robot at row 4 facing down (x 0, z 8); the player where the items say, dead or alive.
    [Theory]
    [InlineData("003/000/000/000/200", false, Enemy.Mode.Patrol)]        // 27 degrees off the turret
    [InlineData("300/000/000/000/200", true, Enemy.Mode.Patrol)]         // dead, not followed
    [InlineData("000/000/000/300/200", true, Enemy.Mode.StopAndShoot)]   // within stopDistance, dead or not
    public void TheModeFollowsWhatTheTurretSees(string items, bool dead, Enemy.Mode mode)
    {
        Load(Level("111/111/111/111/111", items));
        if (dead)
            ThePlayer.Die();
        Run(0.02f);
        Assert.Equal(mode, Robot.curMode);
    }

    [Fact]
    public void StopAndShootNeverWalks()
    {
        Load(Level("1/1/1", "3/2/0"));
        Run(1.5f);
        Assert.Equal(Enemy.Mode.StopAndShoot, Robot.curMode);
        Assert.Equal(2, Robot.transform.position.z);
    }

    [Fact]
    public void AfterAnotherRobotsShotTheOwnDelayWaitsForTheSharedOne()
    {
        StringWriter printed = Load(Ahead);
        Map.fireDelay = 1;
        Run(0.9f);
        Assert.Equal(2, printed.Count("robot sound fire"));
    }

    [Fact]
    public void TheTurretAimsAtThePlayerAndReturnsWhenNotAttacking()
    {
        Load(Ahead);
        Transform turret = Robot.transform.GetChild(0);
        ThePlayer.transform.position = new Vector3(1, 0, 0);
        Run(0.5f);
        Vector3 toPlayer = ThePlayer.transform.position - turret.position;
        toPlayer.y = 0;
        Assert.True(Quaternion.Angle(turret.rotation, Quaternion.LookRotation(-toPlayer, Vector3.up)) < 1);

        ThePlayer.transform.position = new Vector3(0, 0, 10);
        Run(1);
        Assert.True(Quaternion.Angle(turret.localRotation, Quaternion.identity) < 1);
    }
}
