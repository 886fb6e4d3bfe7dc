using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The stand-in's state is static: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests {
    readonly StringWriter log = new StringWriter();

    public GameTests() {
        Console.SetOut(log);
        Engine.builder = Example.Build;
    }

    static GameObject Tagged(string tag) => GameObject.FindWithTag(tag);
    static Transform Player => Tagged("Player").transform;
    static PlayerScript PlayerScript => Engine.All<PlayerScript>().Single();
    static MainGameLoopScript Loop => Engine.All<MainGameLoopScript>().Single();
    static Vector3 Camera => Tagged("MainCamera").transform.position;
    static string ScoreText => ((TextMesh)Tagged("ScoreTxt").GetComponent(typeof(TextMesh))).text;

    static void Play() {
        Engine.Load("GameScene");
        Example.Do("");
    }

    // Puts the player into wall1 and runs the frames up to the given count of MainGameLoopScript's death frames.
    static void DieAndWait(int deathFrames) {
        Player.position = Tagged("wall1").transform.position;
        Example.Do("");
        while (Loop.deathcounter < deathFrames) Example.Do("");
    }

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
        Assert.Equal(start + new Vector3(0.24f, 0.24f, 0), Player.position);
        Example.Do("x");
        Assert.Equal(2, PlayerScript.direction);
        Example.Do("click 120 100");
        Assert.Contains("LEFT....1", log.ToString());
        Example.Do("click 680 100");
        Assert.Contains("Right....2", log.ToString());
        Example.Do("click 400 590");
        Assert.Equal(2, PlayerScript.direction);
        var before = Player.position;
        Example.Do("");
        Assert.Equal(before + new Vector3(0.24f, -0.24f, 0), Player.position);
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
        Example.Do("wait 25");
        Assert.Contains("LVL : ", log.ToString());
        Assert.Equal("inplay", PlayerScript.mode);
        Player.position = Tagged("End").transform.position;
        Example.Do("");
        Assert.Equal("20", ScoreText);
    }
}
