// The start: it does the engine's part for the game. It builds the three scenes from only the objects that
// the scripts look up (art is blank placeholders), loads TitleScreen and runs frames on typed commands.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Drives the game from the console in place of the engine's loop: Main hands Build to Engine as
/// the level builder, loads TitleScreen, then for each typed line runs Do and prints Status. Do
/// sets Input for a single frame (a click at screen X Y, or key Z or X) or reads a frame count,
/// then calls Engine.Step that many times; an unknown word runs no frame. Build makes fresh objects
/// on every load, and any level name other than TitleScreen or HowToPlay gives the arena. Place
/// sets world position and size before parenting, so a child keeps the coordinates given.
/// </summary>
public static class Example {
    public static void Main() {
        Engine.builder = Build;
        Engine.Load("TitleScreen");
        Console.WriteLine(Status());
        string line;
        while ((line = Console.ReadLine()) != null) {
            Do(line);
            Console.WriteLine(Status());
        }
    }

    // One typed command: "click X Y", "z", "x" or "wait N"; an empty line is one frame.
    public static void Do(string command) {
        var words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        int frames = 1;
        switch (words.Length == 0 ? "wait" : words[0]) {
            case "click":
                Input.mousePosition = new Vector3(float.Parse(words[1]), float.Parse(words[2]), 0);
                Input.mouseDown = true;
                break;
            case "z": Input.keyDown = KeyCode.Z; break;
            case "x": Input.keyDown = KeyCode.X; break;
            case "wait": frames = words.Length > 1 ? int.Parse(words[1]) : 1; break;
            default:
                Console.WriteLine("commands: click X Y, z, x, wait N");
                return;
        }
        for (int i = 0; i < frames; i++) Engine.Step();
    }

    static string Status() {
        if (Engine.level != "GameScene") return Engine.level;
        var score = (TextMesh)GameObject.FindWithTag("ScoreTxt").GetComponent(typeof(TextMesh));
        return $"GameScene player {Position("Player")} End {Position("End")} camera {Position("MainCamera")} ScoreTxt {score.text}";
    }

    static string Position(string tag) => GameObject.FindWithTag(tag)?.transform.position.ToString() ?? "none";

    public static List<GameObject> Build(string level) {
        switch (level) {
            case "TitleScreen":
                return new List<GameObject> {
                    new GameObject("Title", "Untagged", new TitleScript()),
                    new GameObject("wall3", "wall3", new Renderer()),
                    new GameObject("wall4", "wall4", new Renderer()),
                };
            case "HowToPlay":
                return new List<GameObject> { new GameObject("HowToPlay", "Untagged", new HowToPlayScript()) };
            default:
                return Game();
        }
    }

    // The arena's walls close x -30..41 and y -32..35; the player starts at the origin, the camera 14 behind it.
    static List<GameObject> Game() {
        var silence = new AudioClip(new float[120 * 1000], 1000);
        var loop = new MainGameLoopScript {
            music1 = silence,
            BKGCubePrefab1 = new GameObject("BKGCube1", "BKGCube1", new Renderer()),
            BKGCubePrefab2 = new GameObject("BKGCube2", "BKGCube2", new Renderer()),
            BKGCubePrefab3 = new GameObject("BKGCube3", "BKGCube1", new Renderer()),
            BKGCubePrefab4 = new GameObject("BKGCube4", "BKGCube2", new Renderer()),
        };
        var camera = Place(null, new GameObject("Main Camera", "MainCamera", new Camera()), 0, 0, -14);
        var hud = Place(camera, new GameObject("HUD", "HUD", new Animation { clips = { ["RetryExitSlideIn"] = 0.5f } }), 0, 0, -12);
        Place(hud, new GameObject("LeftButtonPlane", "Untagged", new Collider()), -7, -5, -12, 4, 2, 0.1f);
        Place(hud, new GameObject("RightButtonPlane", "Untagged", new Collider()), 7, -5, -12, 4, 2, 0.1f);
        Place(hud, new GameObject("ScoreTxt", "ScoreTxt", new TextMesh { text = "0" }), 0, 6, -12);

        var maze = new GameObject("MazeArea", "MazeAreaPrefab1");
        Place(maze, new GameObject("End", "End", new Collider(), new Renderer()), 0, 0, 0, 2, 2, 2);
        var playerScript = new PlayerScript { MainCam = camera, MazeAreaPrefab1 = maze, rocketFlyBy = silence, smashSound = silence };
        var playerEmpty = new GameObject("PlayerEmpty", "PlayerEmpty", new Animation { clips = { ["GameStart"] = 1, ["LvlClear6"] = 0.5f } });
        playerScript.player = Place(playerEmpty, new GameObject("Player", "Player",
            playerScript, new Collider(), new Renderer(), new ParticleSystem(), new AudioSource()), 0, 0, 0);

        return new List<GameObject> {
            new GameObject("MainGameLoop", "Untagged", loop, new AudioSource()),
            camera,
            Place(null, new GameObject("LightCube", "LightCube", new Renderer()), 0, 0, 30),
            Place(null, new GameObject("wall1", "wall1", new Renderer(), new Collider()), -31, 2, 0, 2, 72, 10),
            Place(null, new GameObject("wall2", "wall2", new Renderer(), new Collider()), 42, 2, 0, 2, 72, 10),
            Place(null, new GameObject("wall3", "wall3", new Renderer(), new Collider()), 5.5f, -33, 0, 75, 2, 10),
            Place(null, new GameObject("wall4", "wall4", new Renderer(), new Collider()), 5.5f, 36, 0, 75, 2, 10),
            playerEmpty,
        };
    }

    static GameObject Place(GameObject parent, GameObject o, float x, float y, float z, float width = 1, float height = 1, float depth = 1) {
        o.transform.position = new Vector3(x, y, z);
        o.transform.localScale = new Vector3(width, height, depth);
        if (parent != null) o.transform.SetParent(parent.transform);
        return o;
    }
}
