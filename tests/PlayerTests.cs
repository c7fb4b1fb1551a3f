/*
 * Drives the loaded player through input, missile hits and falls, advancing time with Run and
 * checking its transform, liveness and how often each sound or animation line was printed.
 */
using System.IO;
using UnityEngine;
using Xunit;
using static Game;

public class PlayerTests
{
    [Fact]
    public void KeysMoveAndTurnThePlayerAndJumpFromTheGround()
    {
        StringWriter printed = Load(Quiet);
        Player player = ThePlayer;
        Input.axes["Horizontal"] = 1;
        Run(0.5f);
        Assert.InRange(player.transform.position.x, 2.9f, 3);
        Assert.True(Quaternion.Angle(player.transform.rotation, Quaternion.Euler(0, 90, 0)) < 1);
        // The run animation is printed once for the whole half second, not once per frame.
        Assert.Equal(1, printed.Count("player animation run"));

        Input.axes["Horizontal"] = 0;
        Input.buttons.Add("Jump");
        Run(0.1f);
        Input.buttons.Clear();
        Assert.True(player.transform.position.y > 0.1f);
        Assert.Equal(1, printed.Count("player sound jump"));
        Assert.Equal(2, printed.Count("player animation idle"));
        Run(0.5f);
        Assert.Equal(0, player.transform.position.y, 3);
    }

    [Fact]
    public void ThreeHitsKillThePlayerWithTheDeadSoundOnceAndTheSceneReloads()
    {
        StringWriter printed = Load(Quiet);
        Player player = ThePlayer;
        player.HitByMissile();
        player.HitByMissile();
        Assert.False(player.IsDead());
        // The third hit kills; the fourth still prints a hit sound but no second dead sound or die
        // animation.
        player.HitByMissile();
        player.HitByMissile();
        Assert.True(player.IsDead());
        Assert.Equal((4, 1, 1), (printed.Count("player sound hit"), printed.Count("player sound dead"), printed.Count("player animation die")));

        Run(1.9f);
        Assert.Same(player, ThePlayer);
        // The scene reload replaces the player between 1.9 and 2.1 seconds after death.
        Run(0.2f);
        Assert.NotSame(player, ThePlayer);
        Assert.False(ThePlayer.IsDead());
    }

    [Fact]
    public void FallingBelowMinusTenKillsThePlayerWithItsSound()
    {
        StringWriter printed = Load(Level("11100001/10100001", "00000002/03000000"));
        Run(1.3f);
        Assert.False(ThePlayer.IsDead());
        Run(0.3f);
        Assert.True(ThePlayer.IsDead());
        // A fall death plays the down sound instead of the dead sound, with the die animation
        // still printed once.
        Assert.Equal((1, 0, 1), (printed.Count("player sound down"), printed.Count("player sound dead"), printed.Count("player animation die")));
    }

    [Fact]
    public void WalkingIntoABoxPushesIt()
    {
        Load(WithABox);
        Input.axes["Horizontal"] = 1;
        Run(2);
        Assert.True(Box.transform.position.x > 2.5f);
        // Pushing moves the box only along the walk direction; its z stays exactly 2.
        Assert.Equal(2, Box.transform.position.z);
    }
}
