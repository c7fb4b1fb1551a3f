// The start: does the host's part that the engine's editor and player would do. Each level file
// is a scene built from the game's prefabs; standard input holds keys down for a while, then the
// scene is printed.
using System;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        Load(args.Select(File.ReadAllText).ToArray());
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] keys = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (keys.Length < 3)
                continue;
            Input.axes["Horizontal"] = float.Parse(keys[1]);
            Input.axes["Vertical"] = float.Parse(keys[2]);
            Input.buttons.Clear();
            if (keys.Length > 3 && keys[3] == "jump")
                Input.buttons.Add("Jump");
            for (int frames = (int)Math.Round(float.Parse(keys[0]) / Time.deltaTime); frames > 0; --frames)
                Scene.Frame();
            Print();
        }
    }

    // Each level text is a scene, in that order; the first is loaded.
    public static void Load(params string[] levels)
    {
        Application.scenes = levels.Select(text => (Action)(() => BuildScene(text))).ToList();
        Scene.Load(0);
    }

    // What the game's scene and prefabs would hold: the Level object in the scene, the prefabs out of it.
    private static void BuildScene(string levelText)
    {
        var floor = new GameObject("floor", "Untagged", new Collider { center = new Vector3(0, -0.5f, 0), size = new Vector3(2, 1, 2) });
        var box = new GameObject("box", "Untagged", new Rigidbody(), new Collider { size = new Vector3(1.8f, 2, 1.8f) }, new Block());
        var explosion = new GameObject("explosion");
        var projectile = new GameObject("projectile", "Projectile", new Collider { size = new Vector3(0.2f, 0.2f, 0.2f), isTrigger = true }, new Projectile { explosion = explosion.transform });

        var turret = new GameObject("turret");
        var firePoint = new GameObject("fire point");
        firePoint.transform.SetParent(turret.transform);
        firePoint.transform.localPosition = new Vector3(0, 1, -1.5f); // In front of the robot's collider, along the turret's -z
        var robotSound = new AudioSource();
        var robot = new GameObject("robot", "Robot", new Collider { center = new Vector3(0, 1, 0), size = new Vector3(1.6f, 2, 1.6f) }, robotSound, new Enemy
        {
            sndSource = robotSound, firePoint = firePoint.transform, projectile = (Projectile)projectile.GetComponent("Projectile"), explosion = explosion.transform,
            sndFire = new AudioClip { name = "fire" }, sndExplosion = new AudioClip { name = "explosion" },
        });
        turret.transform.SetParent(robot.transform);

        var playerSound = new AudioSource();
        var playerAnims = new Animation();
        var player = new GameObject("player", "Player", new CharacterController { center = new Vector3(0, 1, 0), size = new Vector3(1, 2, 1) }, playerAnims, playerSound, new Player
        {
            anims = playerAnims, sndSource = playerSound,
            sndJump = new AudioClip { name = "jump" }, sndDead = new AudioClip { name = "dead" },
            sndHit = new AudioClip { name = "hit" }, sndDown = new AudioClip { name = "down" },
        });

        Scene.Add(new GameObject("level", "Level", new LevelMap
        {
            levelData = new TextAsset { text = levelText },
            tiles = new[] { floor.transform },
            items = new[] { box.transform, robot.transform, player.transform },
        }));
    }

    private static void Print()
    {
        Console.WriteLine($"time {Time.time:0.00} level {Application.loadedLevel}");
        foreach (GameObject obj in Scene.objects)
        {
            string what = obj.tag == "Robot" ? "robot " + ((Enemy)obj.GetComponent("Enemy")).curMode
                : obj.tag == "Player" || obj.tag == "Projectile" ? obj.name : obj.GetComponent("Block") != null ? "box" : null;
            Vector3 p = obj.transform.position;
            if (what != null)
                Console.WriteLine($"  {what} ({p.x:0.00}, {p.y:0.00}, {p.z:0.00})");
        }
    }
}
