using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// The engine stand-in's scene is one for the whole process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Builds scenes with the start's own scene builder and runs them with the stand-in's frame loop.
public static class Game
{
    // A level from rows of digits, row 0 (z = 0) first: the ground, the items, then layer 2 empty.
    public static string Level(string ground, string items)
    {
        string[] rows = ground.Split('/');
        string Layer(string[] layer) => string.Join("\n", layer.Select(r => string.Join(" ", r.ToCharArray())));
        return $"{rows[0].Length} {rows.Length} 3\n{Layer(rows)}\n{Layer(items.Split('/'))}\n{Layer(rows.Select(r => new string('0', r.Length)).ToArray())}\n";
    }

    // Loads the levels as the start does and runs the first frame; what is printed is kept.
    public static StringWriter Load(params string[] levels)
    {
        Input.axes.Clear();
        Input.buttons.Clear();
        var printed = new StringWriter();
        Console.SetOut(printed);
        Program.Load(levels);
        Scene.Frame();
        return printed;
    }

    public static void Run(float seconds) { RunUntil(() => false, seconds); }

    public static void RunUntil(Func<bool> done, float seconds)
    {
        for (int frames = (int)Math.Round(seconds / Time.deltaTime); frames > 0 && !done(); --frames)
            Scene.Frame();
    }

    // A robot on an island far from the player, so that the level goes on and nobody is seen.
    public static readonly string Quiet = Level("11100001/11100001", "00000002/03000000");

    // The same with a box at x 2 beside the player at x 0, on row 1.
    public static readonly string WithABox = Level("11100001/11100001", "00000002/31000000");

    public static T Get<T>(string tag) where T : Component => (T)GameObject.FindGameObjectWithTag(tag)?.GetComponent(typeof(T).Name);
    public static LevelMap Map => Get<LevelMap>("Level");
    public static Player ThePlayer => Get<Player>("Player");
    public static Enemy Robot => Get<Enemy>("Robot");
    public static Block Box => Scene.objects.Select(g => (Block)g.GetComponent("Block")).FirstOrDefault(b => b != null);
    public static int Mark(int x, int y) => Map.GetTileAt(new LevelMap.Coord(x, y), 2);
    public static int Count(this StringWriter printed, string pattern) => Regex.Matches(printed.ToString(), pattern).Count;
}
