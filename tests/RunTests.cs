/*
 * Tests of the run scene: each fact drives the game with Play's typed commands and checks
 * positions, shown flags, labels, PlayerPrefs and printed sounds. Most facts begin with Land,
 * which leaves the pen through flyButton and sets the runner on the floor before startRunButton is
 * clicked. Runner, At, Shown and Laid search Engine.objects by name on every call, so after
 * Application.LoadLevel they find the new scene's objects.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class RunTests : Play
{
    static AnimalRun Runner => Script<AnimalRun>("runner");
    static Vector3 At => Runner.transform.position;
    /// <summary>
    /// activeInHierarchy is false also when an ancestor is inactive, so a window inside a hidden
    /// panel counts as not shown.
    /// </summary>
    static bool Shown(string name) => Named(name).activeInHierarchy;

    /// <summary>Loads the run, lets the runner settle and land on the floor.</summary>
    void Land() => Run("click flyButton", "wait 7", "touch Floor");

    /// <summary>
    /// Z positions of every object with that name, in ascending order, so spacing can be compared
    /// pairwise; six track pieces give 11.4, 22.8, … 68.4.
    /// </summary>
    static float[] Laid(string name) => Engine.objects.Where(o => o.name == name).Select(o => o.transform.position.z).OrderBy(z => z).ToArray();

    [Fact]
    public void RunStartsFromTheLandingWithHelpOnlyTheFirstTime()
    {
        // At three seconds the help window is up and the start button is not yet.
        Run("click flyButton", "wait 3");
        Assert.Equal((true, false), (Shown("helpWindow"), Shown("startRunButton")));
        Run("wait 4", "touch Floor");
        // Landing leaves the runner at a height within 0.05 of 0.5.
        Assert.True(Math.Abs(At.y - 0.5f) < 0.05f);
        Assert.Contains("[sound] music", Run("click startRunButton"));
        Assert.Equal((true, true, true), (Shown("mainUI"), Script<PlayerCamera>("Main Camera").enabled, Script<Animation>("pig").isPlaying));
        // Reloading the run after a first one: help stays hidden, because it shows only the first
        // time.
        Application.LoadLevel("fly");
        Run("wait 0.1");
        Assert.False(Shown("helpWindow"));
    }

    [Fact]
    public void RunnerFliesForwardAndSteersWithTheTilt()
    {
        Land();
        Run("click startRunButton", "wait 1");
        // One second of running reaches z near 20, and the score label tracks z to within 1.5.
        Assert.True(Math.Abs(At.z - 20) < 0.5f);
        Assert.True(Math.Abs(int.Parse(Script<UILabel>("scoreObj").text) - At.z) < 1.5);
        // A tilt of 0.5 held for one second moves x to about 15.
        Run("tilt 0.5", "wait 1");
        Assert.True(Math.Abs(At.x - 15) < 0.5f);
        Run("tilt 0.05", "wait 0.2");
        // A small tilt slows the sideways speed without stopping it at once; three more seconds
        // bring it below 0.01.
        Assert.InRange(Runner.rigidbody.velocity.x, 0.1f, 14);
        Run("wait 3");
        Assert.True(Runner.rigidbody.velocity.x < 0.01f);
    }

    [Fact]
    public void JumpRisesOnceUntilTheFloorIsTouched()
    {
        Land();
        // Before startRunButton a jump does nothing, so no oink is printed.
        Assert.DoesNotContain("oink", Run("click JumpButton"));
        Run("click startRunButton");
        Assert.Contains("[sound] oink", Run("click JumpButton", "wait 0.3"));
        Assert.True(At.y > 1 && Script<Animation>("wings").isPlaying);
        // A second jump while still in the air is ignored until the floor is touched.
        Assert.DoesNotContain("oink", Run("click JumpButton"));
        Run("wait 0.5", "touch Floor");
        var landed = At.y;
        Run("wait 1");
        // After landing the height stays put and no score window appears, so touching the floor
        // doesn't end the game.
        Assert.Equal((landed, false), (At.y, Shown("scoreWindow")));
        Assert.Contains("[sound] oink", Run("click JumpButton"));
    }

    [Fact]
    public void CarrotsAreCountedAndEaten()
    {
        Land();
        var carrot = Named("carrot");
        Assert.Contains("[sound] chewSound", Run("click startRunButton", "touch carrot"));
        // The eaten carrot is removed from Engine.objects, not just hidden.
        Assert.Equal(("1", false), (Script<UILabel>("carrotCountLabel").text, Engine.objects.Contains(carrot)));
    }

    [Fact]
    public void FallingThroughAGapReleasesTheCameraAndEndsTheGame()
    {
        Land();
        Run("click startRunButton");
        // The distance is set directly rather than run to.
        Runner.distanceTraveled = 600;
        Run("wait 1", "touch noFloor", "wait 0.3");
        Assert.True(At.y < 0.5f);
        Run("wait 0.5");
        var camera = Camera.main.transform.position;
        // Half a second after falling the camera script is off but the score window is not yet up.
        Assert.Equal((false, false), (Script<PlayerCamera>("Main Camera").enabled, Shown("scoreWindow")));
        Run("wait 2");
        // Two seconds later the released camera hasn't moved, the score window is up and time is
        // stopped.
        Assert.Equal((camera, true, 0f), (Camera.main.transform.position, Shown("scoreWindow"), Time.timeScale));
    }

    [Fact]
    public void ObstaclesEndTheGameAtOnceWithABoomForTnt()
    {
        foreach (var tnt in new[] { true, false })
        {
            Land();
            var track = Script<BuildTrack>("BuildTrack");
            // Parses as (o.tag == "tnt") == tnt, so it picks the first Obstacle whose tnt tag
            // matches the current case.
            Func<GameObject> target = () => Engine.objects.FirstOrDefault(o => o.name == "Obstacle" && o.tag == "tnt" == tnt);
            // New pieces are added, up to 1000, until a matching obstacle is laid.
            for (int i = 0; i < 1000 && target() == null; i++) track.AddPiece();
            Runner.transform.position = target().transform.position;
            Assert.Equal(tnt, Run("touch Obstacle").Contains("[sound] boom"));
            Assert.Equal((true, 0f), (Shown("scoreWindow"), Time.timeScale));
            // Going back to the pen lets the next pass's Land start again from flyButton.
            Application.LoadLevel("pig");
            Run("wait 0.1");
        }
    }

    [Fact]
    public void GameOverKeepsTheBestScores()
    {
        // Seeded bests of 500 distance and 1 carrot.
        PlayerPrefs.SetInt("distanceTraveled", 500);
        PlayerPrefs.SetInt("bestCarrotCount", 1);
        Land();
        Run("click startRunButton", "touch carrot", "wait 4", "touch Obstacle");
        var score = Script<UILabel>("scoreDistance").text;
        // A four-second run stays under 500, so the best distance stays 500; one carrot ties the
        // best of 1.
        Assert.Equal(("1", "500", "1"), (Script<UILabel>("scoreCarrots").text, Script<UILabel>("bestDistance").text, Script<UILabel>("bestCarrotCount").text));
        Assert.Equal((500, 1), (PlayerPrefs.GetInt("distanceTraveled"), PlayerPrefs.GetInt("bestCarrotCount")));

        // Thirty seconds at about 20 per second passes 500, so the best distance becomes this
        // score while the carrot best stays 1.
        Run("click flyAgainButton", "wait 7", "touch Floor", "click startRunButton", "wait 30", "touch Obstacle");
        var best = Script<UILabel>("scoreDistance").text;
        Assert.True(int.Parse(best) > 500 && int.Parse(score) < 500);
        Assert.Equal((best, "0", "1"), (Script<UILabel>("bestDistance").text, Script<UILabel>("scoreCarrots").text, Script<UILabel>("bestCarrotCount").text));
        Assert.Equal(int.Parse(best), PlayerPrefs.GetInt("distanceTraveled"));
        Assert.Contains("[scene] pig", Run("click backToPenButton", "wait 0.1"));
    }

    [Fact]
    public void TrackIsLaidAheadOfTheRunner()
    {
        Land();
        // Before the start six pieces lie at multiples of 11.4, rounded to one decimal to absorb
        // float error.
        Assert.Equal(Enumerable.Range(1, 6).Select(i => MathF.Round(i * 11.4f, 1)), Laid("trackPiece(Clone)").Select(z => MathF.Round(z, 1)));
        Run("click startRunButton", "wait 5");
        var all = Laid("Floor");
        // After five seconds the floor still reaches at least five pieces (57) past the runner,
        // with each floor 11.4 after the previous.
        Assert.True(all.Last() >= At.z + 5 * 11.4f);
        Assert.All(all.Zip(all.Skip(1)), pair => Assert.Equal(11.4f, pair.Second - pair.First, 0.01f));
    }

    [Fact]
    public void ObstaclesComeEveryFourOrFivePiecesAndGetHarderPast500()
    {
        Land();
        var track = Script<BuildTrack>("BuildTrack");
        var laid = Named("BuildTrack").transform;
        // The newest piece is taken as the last object in Engine.objects whose parent is
        // BuildTrack.
        string Add() { track.AddPiece(); return Engine.objects.Last(o => o.transform.parent == laid).name; }
        var early = Enumerable.Range(0, 300).Select(_ => Add()).ToList();
        var gaps = early.Select((name, i) => (name, i)).Where(p => p.name.StartsWith("obstacle")).Select(p => p.i).ToList();
        // Index 4 means the fifth piece is the first obstacle; later obstacles follow four or five
        // pieces apart.
        Assert.Equal(4, gaps[0]);
        Assert.All(gaps.Zip(gaps.Skip(1)), pair => Assert.InRange(pair.Second - pair.First, 4, 5));
        Assert.All(early, name => Assert.Contains(name, new[] { "trackPiece(Clone)", "obstacle0(Clone)", "obstacle1(Clone)", "obstacle2(Clone)", "obstacle3(Clone)", "obstacle4(Clone)" }));

        // Past a distance of 500 no plain track piece is laid, and harderPiece and obstacle5
        // appear.
        Runner.distanceTraveled = 500;
        var late = Enumerable.Range(0, 300).Select(_ => Add()).ToList();
        Assert.DoesNotContain("trackPiece(Clone)", late);
        Assert.Contains("harderPiece(Clone)", late);
        Assert.Contains("obstacle5(Clone)", late);
    }

    [Fact]
    public void CameraFollowsTheRunnerFromTheStart()
    {
        Land();
        var camera = Camera.main.transform;
        var before = camera.position;
        Run("wait 1");
        // Before the start the camera stays where it is.
        Assert.Equal(before, camera.position);
        var offset = camera.position - At;
        Run("click startRunButton", "tilt 0.4", "wait 2");
        // While running and tilting the camera keeps its offset from the runner to within 0.001.
        Assert.True(Vector3.Distance(offset, camera.position - At) < 1e-3f);
    }

    [Fact]
    public void MenuPausesTheRun()
    {
        Land();
        Run("click startRunButton", "click openMenuButton");
        var paused = At;
        Run("wait 2");
        // Two seconds with the menu open leave the runner exactly where it paused.
        Assert.Equal((paused, true), (At, Shown("menuPanel")));
        Run("click closeButton", "wait 1");
        // After closing the menu, one second moves the runner more than 15 forward.
        Assert.True(At.z > paused.z + 15);
    }
}
