/*
 * Runs the game's scripts under xUnit on this program's UnityEngine classes: each test loads a
 * level from Example.Build, drives frames with Example.Do and checks tagged objects, script fields
 * and the console text in log. Engine state, static script fields such as
 * MainGameLoopScript.score, and PlayerPrefs persist between tests, so the tests that check hiScore
 * set it first. Play and DieAndWait reach a game state by running frames until a script field gets
 * a value.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The stand-in's state is static: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests {
    /// <summary>
    /// Each test gets a new instance and so a new writer; Debug.Log also ends up here, as it writes
    /// to Console.
    /// </summary>
    readonly StringWriter log = new StringWriter();

    public GameTests() {
        Console.SetOut(log);
        // Set here as well, since no test goes through Example.Main.
        Engine.builder = Example.Build;
    }

    static GameObject Tagged(string tag) => GameObject.FindWithTag(tag);
    static Transform Player => Tagged("Player").transform;
    static PlayerScript PlayerScript => Engine.All<PlayerScript>().Single();
    static MainGameLoopScript Loop => Engine.All<MainGameLoopScript>().Single();
    static Vector3 Camera => Tagged("MainCamera").transform.position;
    static string ScoreText => ((TextMesh)Tagged("ScoreTxt").GetComponent(typeof(TextMesh))).text;

    // Loads the game and runs the frames until GameStart has ended and the player is in play.
    static void Play() {
        Engine.Load("GameScene");
        while (PlayerScript.mode != "inplay") Example.Do("");
    }

    // Puts the player into wall1 and runs the frames up to the given count of MainGameLoopScript's death frames.
    static void DieAndWait(int deathFrames) {
        // Centring the player on wall1 makes their boxes overlap in this frame's collision pass,
        // which starts the death.
        Player.position = Tagged("wall1").transform.position;
        Example.Do("");
        while (Loop.deathcounter < deathFrames) Example.Do("");
    }

    /// <summary>
    /// One second of a 440 Hz sine at amplitude 0.5, sampled at 44100 Hz, so it keeps sounding for
    /// 50 frames of 0.02 s after PlayOneShot.
    /// </summary>
    static AudioClip Tone() =>
        new AudioClip(Enumerable.Range(0, 44100).Select(k => 0.5f * MathF.Sin(2 * MathF.PI * 440 * k / 44100)).ToArray(), 44100);

    [Fact]
    public void TitleClickShowsHowToPlay() {
        Engine.Load("TitleScreen");
        Example.Do("wait 2");
        Assert.Equal("TitleScreen", Engine.level);
        Example.Do("click 400 300");
        Assert.Equal("HowToPlay", Engine.level);
    }

    [Fact]
    public void HowToPlayClickStartsTheGame() {
        Engine.Load("HowToPlay");
        Example.Do("");
        Assert.Equal("HowToPlay", Engine.level);
        Example.Do("click 10 10");
        Assert.Equal("GameScene", Engine.level);
    }

    [Fact]
    public void GameStartReadsHiScoreAndPlacesTheFirstMaze() {
        PlayerPrefs.SetInt("hiScore", 7);
        MainGameLoopScript.score = 5;
        Engine.Load("GameScene");
        Assert.Contains("HiScore : 7", log.ToString());
        Assert.Equal(0, MainGameLoopScript.score);
        Assert.Contains(Loop.audio.playing, p => p.clip == Loop.music1);
        Assert.True(Tagged("PlayerEmpty").animation.IsPlaying("GameStart"));
        var end = Tagged("End").transform.position;
        Assert.InRange(end.x, -10, 22);
        Assert.InRange(end.y, -11, 15);
        Assert.Equal(Tagged("MazeAreaPrefab1").transform.position.x, end.x);
        // Pressed during GameStart; direction still being 1 below shows keys are expected to do
        // nothing then.
        Example.Do("x");
        // GameStart lasts 1 s, 50 frames of 0.02 s; the player is expected to stay at the origin
        // through it, then move along the +x +y diagonal.
        Example.Do("wait 49");
        Assert.Equal(new Vector3(0, 0, 0), Player.position);
        Example.Do("wait 2");
        Assert.Equal(1, PlayerScript.direction);
        Assert.True(Player.position.x > 0);
        Assert.Equal(Player.position.x, Player.position.y);
    }

    [Fact]
    public void NewLevelIsRecalculatedUntilInsideTheBounds() {
        Play();
        Player.position = new Vector3(20, 14, 0);
        for (int i = 0; i < 20; i++) {
            PlayerScript.newLvl();
            Assert.InRange(PlayerScript.tempX, -10, 22);
            Assert.InRange(PlayerScript.tempY, -11, 15);
        }
    }

    [Fact]
    public void SteeringTurnsTheDiagonalAndTheCameraFollows() {
        Play();
        var start = Player.position;
        Example.Do("");
        // Direction 1 moves 0.24 on both x and y per frame.
        Assert.Equal(start + new Vector3(0.24f, 0.24f, 0), Player.position);
        Example.Do("x");
        Assert.Equal(2, PlayerScript.direction);
        // Screen (120, 100) is (-7, -5) world units from the camera, the centre of
        // LeftButtonPlane, which moves with the camera through HUD; (680, 100) gives (7, -5),
        // RightButtonPlane.
        Example.Do("click 120 100");
        Assert.Contains("LEFT....1", log.ToString());
        Example.Do("click 680 100");
        Assert.Contains("Right....2", log.ToString());
        // (400, 590) is (0, 7.25) from the camera, on no button, so direction stays 2, which moves
        // +x and -y.
        Example.Do("click 400 590");
        Assert.Equal(2, PlayerScript.direction);
        var before = Player.position;
        Example.Do("");
        Assert.Equal(before + new Vector3(0.24f, -0.24f, 0), Player.position);
        // The camera is expected to hold the player's x from before this frame's move, and to sit
        // 14 behind it in z.
        Assert.Equal(before.x, Camera.x);
        Assert.Equal(Player.position.z - 14, Camera.z);
    }

    [Fact]
    public void DirectionWrapsBothWays() {
        Play();
        Example.Do("z");
        Assert.Equal(4, PlayerScript.direction);
        Example.Do("x");
        Assert.Equal(1, PlayerScript.direction);
        Example.Do("click 120 100");
        Assert.Equal(4, PlayerScript.direction);
        Example.Do("click 680 100");
        Assert.Equal(1, PlayerScript.direction);
    }

    [Fact]
    public void CameraXIsHeldAtBothBounds() {
        Play();
        // These put the player's unit box 1 from the inner faces of wall1 (-30) and wall2 (41),
        // where camera x is expected to hold while y trails by one frame's 0.24.
        foreach (var x in new[] { -28.5f, 39.5f }) {
            var held = Camera.x;
            Player.position = new Vector3(x, 3, 0);
            Example.Do("wait 2");
            Assert.Equal(held, Camera.x);
            Assert.Equal(Player.position.y - 0.24f, Camera.y, 3);
        }
    }

    [Fact]
    public void ReachingTheEndClearsTheLevelAndPlacesANewMaze() {
        Play();
        Player.position = Tagged("End").transform.position;
        Example.Do("");
        Assert.Equal("10", ScoreText);
        Assert.Null(Tagged("End"));
        Assert.False(Tagged("Player").collider.enabled);
        Assert.Equal(150, Tagged("MazeAreaPrefab1").transform.position.z);
        Assert.True(Tagged("PlayerEmpty").animation.IsPlaying("LvlClear6"));
        // LvlClear6 is 0.5 s, 25 frames, after which the next level is expected to be logged and
        // play to resume, with a new End that scores another 10.
        Example.Do("wait 25");
        Assert.Contains("LVL : ", log.ToString());
        Assert.Equal("inplay", PlayerScript.mode);
        Player.position = Tagged("End").transform.position;
        Example.Do("");
        Assert.Equal("20", ScoreText);
    }

    static void Near(Color expected, Color actual) {
        Assert.Equal(expected.r, actual.r, 4);
        Assert.Equal(expected.g, actual.g, 4);
        Assert.Equal(expected.b, actual.b, 4);
    }

    [Fact]
    public void TitleWallsTakeTheMusicsColours() {
        Engine.Load("TitleScreen");
        Example.Do("");
        Near(new Color(0, 0, 2), Tagged("wall3").renderer.material.color);
        var speaker = new AudioSource();
        // Added after Load, the source is still heard, since the spectrum reads every AudioSource
        // in the scene each frame.
        Engine.objects.Add(new GameObject("Speaker", "Untagged", speaker));
        speaker.PlayOneShot(Tone());
        Example.Do("");
        var wall3 = Tagged("wall3").renderer.material.color;
        // The red channel gives back the spectrum level the script used, so the other channels can
        // be checked as fixed fractions of it while blue stays 2.
        float level = wall3.r * 3800;
        Assert.True(level > 0);
        Near(new Color(level / 3800, level / 1200, 2), wall3);
        Near(new Color(level / 1200, level / 3900, 2), Tagged("wall4").renderer.material.color);
    }

    [Fact]
    public void GameVisualizerTurnsTheLightCubeAndTakesTheMusicsColours() {
        Play();
        Near(new Color(0, 0, 0), Tagged("wall1").renderer.material.color);
        float turned = Tagged("LightCube").transform.eulerAngles.z;
        Loop.audio.PlayOneShot(Tone());
        Example.Do("");
        Assert.Equal(turned + 0.25f, Tagged("LightCube").transform.eulerAngles.z);
        var wall2 = Tagged("wall2").renderer.material.color;
        // As on the title screen, wall2's red channel yields the level, here over 400, and every
        // other colour is checked against it.
        float level = wall2.r * 400;
        Assert.InRange(level / 300, 0.01f, 2);
        Near(new Color(level / 300, level / 900, level / 800), Tagged("wall1").renderer.material.color);
        Near(new Color(level / 400, level / 600, level / 800), Tagged("wall3").renderer.material.color);
        Near(new Color(level / 300, level / 900, level / 800), Tagged("wall4").renderer.material.color);
        Near(new Color(level / 600, level / 500, level / 800), Tagged("LightCube").renderer.material.color);
    }

    [Fact]
    public void HittingAWallKillsThePlayerAndSavesTheScore() {
        PlayerPrefs.SetInt("hiScore", 4);
        Play();
        MainGameLoopScript.score = 10;
        var player = Tagged("Player");
        var scoreOffset = Tagged("ScoreTxt").transform.position - Camera;
        player.transform.position = Tagged("wall1").transform.position;
        Example.Do("");
        Assert.Contains("HIT : wall1", log.ToString());
        Assert.Equal(2000, player.particleSystem.emissionRate);
        Assert.Equal(ParticleSystemSimulationSpace.World, player.particleSystem.simulationSpace);
        Assert.False(player.renderer.enabled);
        Assert.Contains(PlayerScript.audio.playing, p => p.clip == PlayerScript.smashSound);
        var camera = Camera;
        Example.Do("wait 4");
        Assert.NotEqual(camera, Camera);
        Assert.Empty(Loop.audio.playing);
        while (Loop.deathcounter < 25) Example.Do("");
        // Score 10 beats the saved 4, so it is shown as TOP and written to hiScore.
        Assert.Equal("10 TOP:10", ScoreText);
        Assert.Equal(10, PlayerPrefs.GetInt("hiScore"));
        Assert.Equal(0, player.particleSystem.emissionRate);
        var moved = Tagged("ScoreTxt").transform.position - Camera - scoreOffset;
        Assert.Equal(-2, moved.x, 3);
        Assert.Equal(-0.68f, moved.y, 3);
        Assert.Equal(-1.5f, moved.z, 3);
        Assert.False(Tagged("HUD").animation.IsPlaying("RetryExitSlideIn"));
        while (Loop.deathcounter < 50) Example.Do("");
        Assert.True(Tagged("HUD").animation.IsPlaying("RetryExitSlideIn"));
        // From death frame 50 to 124 the camera is expected back at its position from the hit; one
        // frame after 124 it goes to x 0.
        Assert.Equal(camera, Camera);
        while (Loop.deathcounter < 124) Example.Do("");
        Assert.Equal(camera, Camera);
        Example.Do("");
        Assert.Equal(0, Camera.x);
    }

    [Fact]
    public void AfterADeathLeftPlaysAgainAndRightExits() {
        PlayerPrefs.SetInt("hiScore", 0);
        Play();
        MainGameLoopScript.score = 10;
        // From death frame 66 the left button restarts GameScene with a new loop at count 0, and
        // the right one goes to TitleScreen.
        DieAndWait(66);
        Example.Do("click 120 100");
        Assert.Equal("GameScene", Engine.level);
        Assert.Equal(0, Loop.deathcounter);
        Assert.Contains("HiScore : 10", log.ToString());
        Example.Do("");
        DieAndWait(66);
        Example.Do("click 680 100");
        Assert.Equal("TitleScreen", Engine.level);
    }

    [Fact]
    public void ClicksBeforeFrame66OfADeathAreIgnored() {
        Play();
        DieAndWait(63);
        var loop = Loop;
        // With the count at 63, these clicks land on death frames 64 and 65, so neither restarts
        // nor exits and the same loop stays loaded.
        Example.Do("click 120 100");
        Example.Do("click 680 100");
        Assert.Equal(65, loop.deathcounter);
        Assert.Same(loop, Loop);
    }

    [Fact]
    public void ACubeKillsOnlyInPlay() {
        Play();
        for (int i = 0; i < 2; i++) {
            var cube = new GameObject("cube", "cube", new Collider());
            cube.transform.position = Player.position;
            Engine.objects.Add(cube);
            // The second cube lands while the player is already dead; deathCounter going on to 6
            // instead of starting over at 3 shows that hit is expected not to kill again.
            Example.Do("wait 3");
            Assert.Equal("dead", PlayerScript.mode);
            Assert.Equal(3 + 3 * i, PlayerScript.deathCounter);
        }
    }

    [Fact]
    public void BackgroundCubesFillTheGridAtZ500() {
        Play();
        Loop.GenerateBKGCubes();
        var cubes = Engine.Everything().Where(o => o.name.StartsWith("BKGCube")).ToList();
        // Distinct counts positions rather than cubes, so 234 is the number of grid cells filled.
        Assert.Equal(234, cubes.Select(c => c.transform.position).Distinct().Count());
        Assert.All(cubes, c => Assert.Equal(500, c.transform.position.z));
        // BKGCube3 and BKGCube4 carry the tags BKGCube1 and BKGCube2 in Example.Game, so each
        // array is expected to hold the copies of two prefabs.
        Assert.Equal(cubes.Where(c => c.tag == "BKGCube1"), Loop.bkgCube1Array);
        Assert.Equal(cubes.Where(c => c.tag == "BKGCube2"), Loop.bkgCube2Array);
    }
}
