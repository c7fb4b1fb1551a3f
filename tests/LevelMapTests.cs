using System.Linq;
using UnityEngine;
using Xunit;
using static Game;

public class LevelMapTests
{
    [Fact]
    public void LoadingPutsFloorsAndItemsWhereTheLayersSay()
    {
        // Blank lines are skipped and values past the width ignored.
        Load("3 2 3\n\n1 1 1 9\n1 0 1\n\n0 2 0 7\n3 0 1\n\n0 0 0\n\n0 0 0\n");

        var floors = Scene.objects.Where(g => g.name == "floor").Select(g => (g.transform.position.x, g.transform.position.z));
        Assert.Equal(new[] { (0f, 0f), (2f, 0f), (4f, 0f), (0f, 2f), (4f, 2f) }, floors);
        Assert.Equal((2f, 0f, 0f), Pos(Robot.transform));
        Assert.Equal((0f, 0f, 2f), Pos(ThePlayer.transform));
        Transform box = Box.transform;
        Assert.Equal((4f, 2f), (box.position.x, box.position.z));
        Assert.Equal(1.1, box.position.y, 1);
    }

    static (float, float, float) Pos(Transform t) => (t.position.x, t.position.y, t.position.z);

    [Fact]
    public void OccupancyMarksRobotsAndBoxesAndReadsOffMapAsNothing()
    {
        Load(Level("111/110", "020/301"));

        Assert.Equal((0, 1, 0), (Mark(0, 0), Mark(1, 0), Mark(2, 0)));
        Assert.Equal((0, 0, 1), (Mark(0, 1), Mark(1, 1), Mark(2, 1)));
        Assert.True(Map.IsEmptyTile(new LevelMap.Coord(0, 0)));
        Assert.False(Map.IsEmptyTile(new LevelMap.Coord(1, 0)));  // robot
        Assert.False(Map.IsEmptyTile(new LevelMap.Coord(2, 1)));  // no ground, and a box
        Assert.False(Map.IsEmptyTile(new LevelMap.Coord(-1, 0)));
        Assert.Equal(0, Map.GetTileAt(new LevelMap.Coord(3, 0), 0));  // not the next row's first
        Assert.Equal(0, Map.GetTileAt(new LevelMap.Coord(0, 0), 3));

        Map.SetTileAt(new LevelMap.Coord(3, 0), 2, 1);
        Map.SetTileAt(new LevelMap.Coord(0, 0), 3, 1);
        Assert.Equal(0, Mark(0, 1));
    }

    [Fact]
    public void WithNoRobotLeftTheNextSceneLoadsAndAfterTheLastSceneZero()
    {
        Load(Quiet, Quiet);
        Robot.HitByMissile();
        Run(2.1f);
        Assert.Equal(1, Application.loadedLevel);
        Robot.HitByMissile();
        Run(2.1f);
        Assert.Equal(0, Application.loadedLevel);
    }

    [Fact]
    public void NoSceneLoadsWhileThePlayerIsDead()
    {
        Load(Quiet, Quiet);
        Robot.HitByMissile();
        Run(1);
        ThePlayer.Die();
        Run(1.5f);
        Assert.Null(Robot);
        Assert.Equal(0, Application.loadedLevel);
    }

    [Fact]
    public void TheSharedFireDelayCountsDownEachFrame()
    {
        Load(Quiet);
        Map.fireDelay = 0.1f;
        Run(0.06f);
        Assert.False(Map.fireOk);
        Assert.Equal(0.04f, Map.fireDelay, 3);
        Run(0.04f);
        Assert.True(Map.fireOk);
        Assert.Equal(0, Map.fireDelay);
    }
}
