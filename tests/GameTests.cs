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
}
