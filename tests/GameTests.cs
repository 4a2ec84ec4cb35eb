/*
 * Drives the game through Program as the example does: each test loads a level with Program.Load,
 * then feeds host event lines through Program.Handle and checks the scripts' state and the lines
 * that the stubs print. The constructor resets the static state that the game keeps between levels
 * and sends Console output into a StringWriter, which Lines then searches. Program's fields,
 * FrameLoop, Time and PlayerPrefs are static and shared by every test, so parallel runs are turned
 * off.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts a level as the example does and hands it the example's host events.
public class GameTests
{
    /// <summary>
    /// Collects every line the stubs print during one test.
    /// </summary>
    readonly StringWriter output = new StringWriter();

    /// <summary>
    /// xUnit makes a new instance for each test, but the game's state is static and has to be reset
    /// here.
    /// </summary>
    public GameTests()
    {
        PlayerPrefs.DeleteAll();
        GameVars.isLoggedIn = GameVars.gameDone = false;
        GameVars.timesFailed = 0;
        Advertisement.result = ShowResult.Failed;
        Input.touches = new Touch[0];
        Console.SetOut(output);
    }

    /// <summary>
    /// Status lines and "can't read" answers are dropped, so the asserts check state directly.
    /// </summary>
    static void Run(params string[] events)
    {
        foreach (string line in events)
            Program.Handle(line);
    }

    /// <summary>
    /// One 0.02 s frame, so every script has had its Start and a first frame before the test acts.
    /// </summary>
    static void Start(string level = "level1")
    {
        Program.Load(level);
        Run("wait 0.02");
    }

    // Holds a finger on the wheel's rim at each angle in turn, clockwise from its top.
    static float Steer(params float[] angles)
    {
        foreach (float angle in angles)
            Run("touch " + (200 + 140 * MathF.Sin(angle * Mathf.Deg2Rad)) + " " + (200 + 140 * MathF.Cos(angle * Mathf.Deg2Rad)), "wait 0.12");
        return Program.drive.steeringInput;
    }

    static void Park()
    {
        for (int i = 1; i <= 4; i++)
            Run("enter parkingSpace trigger" + i);
    }

    static GameObject Find(string name) => GameObject.Find(name);

    static Animation Hud => Find("HUD").GetComponent<Animation>();

    /// <summary>
    /// Counts output lines by their start, across everything printed since the test began.
    /// </summary>
    string[] Lines(string start) => output.ToString().Split('\n').Where(line => line.StartsWith(start)).ToArray();

    [Fact]
    public void SteeringWheelTurnsTheFrontWheelsAndTheCabThenReturns()
    {
        Start();
        // A quarter turn gives input 0.25, and 0.25 × maxSteerAngle 30 = 7.5 degrees at the front
        // wheels.
        Assert.Equal(0.25f, Steer(90, 180), 3);
        Assert.Equal(7.5f, Program.drive.truckFl.steerAngle, 2);
        Assert.Equal(Quaternion.Euler(0, 90, 0), Find("cab").transform.localRotation);
        Run("lift");
        // One direct call after the finger lifts takes the input from 0.25 to 0.2; a further
        // second of frames brings it to 0.
        Find("steeringWheel").GetComponent<TouchSteering>().RotateWheelIfTouched();
        Assert.Equal(0.2f, Program.drive.steeringInput, 3);
        Run("wait 1");
        Assert.Equal(0, Program.drive.steeringInput);
    }

    [Fact]
    public void SteeringStopsAtAFullTurnAndCountsTheTopCrossingBothWays()
    {
        Start();
        // Eleven steps from 45 round to 135 make 450 degrees, past a full turn, so the input stops
        // at 1. Going 340 then 20 crosses the top clockwise for +40 degrees, and 20 then 340 gives
        // -40.
        Assert.Equal(1, Steer(45, 90, 135, 180, 225, 270, 315, 0, 45, 90, 135), 3);
        Start();
        Assert.Equal(40f / 360, Steer(340, 20), 3);
        Start();
        Assert.Equal(-40f / 360, Steer(20, 340), 3);
    }

    [Fact]
    public void PedalsAndGearReachTheWheels()
    {
        Start();
        DriveScript drive = Program.drive;
        Run("press gasPedalDown", "wait 0.02");
        Assert.All(new[] { drive.truckRl, drive.truckRr, drive.truckRl2, drive.truckRr2 }, wheel => Assert.Equal(drive.maxTorque, wheel.motorTorque));
        Assert.Equal(0, drive.truckFl.motorTorque);
        // After the transmission click, gas drives the rear wheels at -maxTorque.
        Run("press transmissionControlClick", "press gasPedalDown", "wait 0.02");
        Assert.Equal(-drive.maxTorque, drive.truckRr2.motorTorque);
        Run("press brakePedalDown", "wait 0.02");
        // While the brake is held, gas gives the rear wheels no torque and all six get
        // maxBrakeTorque.
        Assert.Equal(0, drive.truckRl.motorTorque);
        Assert.Equal(drive.maxBrakeTorque, drive.truckFr.brakeTorque);
        Run("press brakePedalUp", "wait 0.02");
        Assert.Equal(0, drive.truckFr.brakeTorque);
    }

    [Fact]
    public void WheelMeshesFollowTheirColliders()
    {
        Start();
        Program.drive.truckFr.rpm = 100;
        Find("trailer").GetComponent<trailerForce>().trailerRr.rpm = 100;
        // Input 0.5 × 30 gives the 15 degrees that the front mesh and the wheel board show about
        // y.
        Program.drive.steeringInput = 0.5f;
        Run("wait 0.04");
        // 100 rpm turns a wheel 12 degrees a frame.
        Assert.Equal(Quaternion.Euler(12, 15, 180), Find("FrMesh").transform.rotation);
        Assert.Equal(Quaternion.Euler(12, 0, 180), Find("trailerRrMesh").transform.rotation);
        Assert.Equal(Quaternion.Euler(0, 15, 0), Find("wheelBoard").transform.rotation);
    }

    [Fact]
    public void CentreOfMassComesFromItsMarker()
    {
        Start();
        Assert.Equal(Find("centerOfMass").transform.localPosition, Find("truck").GetComponent<Rigidbody>().centerOfMass);
    }

    [Fact]
    public void TrailerHitchesOnce()
    {
        Start();
        // A second contact 1.1 s later neither hitches again nor plays the sound twice.
        Run("enter truck trailer", "wait 1.1", "enter truck trailer");
        CharacterJoint joint = Find("truck").GetComponent<CharacterJoint>();
        Assert.Same(Find("trailer").GetComponent<Rigidbody>(), joint.connectedBody);
        Assert.False(joint.connectedBody.isKinematic);
        Assert.Equal((177f, 177f), (joint.swing1Limit.limit, joint.swing2Limit.limit));
        Assert.Null(Find("support1"));
        Assert.Null(Find("support2"));
        Assert.Single(Lines("AudioSource.PlayOneShot"));
        Assert.Null(Find("truck").GetComponent<AudioSource>());
        cameraRotation camera = Program.mainCamera.GetComponent<cameraRotation>();
        Assert.Equal((18f, 18f, 20f), (camera.distance, camera.min, camera.max));
        // The camera sits 18 units, its new distance, behind the midpoint.
        Assert.Equal(-11 - 18, Program.mainCamera.transform.position.z, 3);
    }

    [Fact]
    public void FourTriggersInsideFinishTheLevel()
    {
        Start();
        Park();
        Assert.True(Hud.IsPlaying("doneUpAnimation"));
        Assert.Null(Program.mainCamera.GetComponent<cameraRotation>());
        Assert.True(AudioListener.pause);
        Assert.Equal(1, PlayerPrefs.GetInt("level2"));
        // Time keeps running through the 1 s panel clip and stops after it.
        Run("wait 0.9");
        Assert.Equal(1, Time.timeScale);
        Run("wait 0.2");
        Assert.Equal(0, Time.timeScale);
        Assert.Single(Lines("AdMobAndroid.displayInterstitial"));
        // No Social lines appear while signed out.
        Assert.Empty(Lines("Social"));
        Assert.False(GameVars.gameDone);
    }

    [Fact]
    public void BestTimeKeepsTheFastestRun()
    {
        // PlayerPrefs is not reset between the three runs, so after times of 5, 3 and 4 seconds
        // the best stays at 3.
        foreach ((string wait, int best) in new[] { ("5", 5), ("3", 3), ("4", 3) })
        {
            Start();
            Run("wait " + wait);
            Park();
            Assert.Equal("Best Time: " + best + " sec", Program.control.timeText.text);
        }
    }

    [Fact]
    public void OnlyParkingTriggersStillInsideCount()
    {
        Start();
        // Trigger3 has left and the trailer is not a ParkingTrigger, so only three count until
        // trigger3 enters again.
        Run("enter parkingSpace trigger1", "enter parkingSpace trigger2", "enter parkingSpace trigger3", "exit parkingSpace trigger3", "enter parkingSpace trailer", "enter parkingSpace trigger4");
        Assert.False(Hud.IsPlaying("doneUpAnimation"));
        Run("enter parkingSpace trigger3");
        Assert.True(Hud.IsPlaying("doneUpAnimation"));
    }

    [Fact]
    public void ParkingTheLastLevelSignedInEndsTheGameAndReportsTheScore()
    {
        GameVars.isLoggedIn = true;
        Start("level15");
        // After 2 seconds the reported score is 2.
        Run("wait 2");
        Park();
        Assert.True(GameVars.gameDone);
        Assert.Equal(new[] { "Social.ReportScore 2 YOUR_LEADERBOARD_ID_LEVEL15", "Social.ReportProgress YOUR_ACHIEVEMENT_ID_LEVEL15 100" }, Lines("Social"));
    }

    [Fact]
    public void ACollisionFailsTheLevel()
    {
        Start();
        // Hitting the noHit ground leaves all four buttons in place.
        Run("hit truck ground");
        Assert.Equal(4, GameObject.FindGameObjectsWithTag("controlButton").Length);
        Run("hit truck wall", "wait 1.1");
        Assert.Empty(GameObject.FindGameObjectsWithTag("controlButton"));
        Assert.True(Hud.IsPlaying("failedUpAnimation"));
        Assert.True(AudioListener.pause);
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(1, GameVars.timesFailed);
    }

    [Fact]
    public void EveryThirdFailureShowsAnAd()
    {
        // GameVars.timesFailed lasts across levels: the first two failures show no ad, the third
        // shows one, and the count is back at 0 afterwards. Two hits in one level still count as
        // one failure.
        for (int failure = 1; failure <= 3; failure++)
        {
            Start();
            Run("hit truck wall", "hit truck wall", "wait 1.1");
            Assert.Equal(failure == 3 ? 1 : 0, Lines("Advertisement.Show").Length);
        }
        Assert.Equal(0, GameVars.timesFailed);
    }

    [Fact]
    public void DoneAndFailedExcludeEachOther()
    {
        // Once the level is done, a hit changes nothing; on level2, once it has failed, parking
        // neither shows done nor unlocks level3.
        Start();
        Park();
        Run("hit truck wall", "wait 1.1");
        Assert.True(Hud.IsPlaying("doneUpAnimation"));
        Assert.Equal(0, GameVars.timesFailed);
        Start("level2");
        Run("hit truck wall");
        Park();
        Assert.True(Hud.IsPlaying("failedUpAnimation"));
        Assert.Equal(0, PlayerPrefs.GetInt("level3"));
    }

    [Fact]
    public void PauseStopsTimeAfterThePanelAndResumeRestartsIt()
    {
        Start();
        Run("press pauseBtn", "wait 0.9");
        Assert.True(AudioListener.pause);
        Assert.All(GameObject.FindGameObjectsWithTag("controlButton"), button => Assert.False(button.GetComponent<Button>().interactable));
        Assert.Equal(1, Time.timeScale);
        Run("wait 0.2");
        Assert.Equal(0, Time.timeScale);
        Run("press pauseResumeBtn", "wait 0.02");
        Assert.Equal(1, Time.timeScale);
        Assert.False(AudioListener.pause);
        Assert.True(Hud.IsPlaying("pauseDownAnimation"));
        Assert.All(GameObject.FindGameObjectsWithTag("controlButton"), button => Assert.True(button.GetComponent<Button>().interactable));
        // Resuming 0.4 s after pausing, before time stops, leaves time running after a full
        // second.
        Run("press pauseBtn", "wait 0.4", "press pauseResumeBtn", "wait 1");
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void ALevelStartsWithTimeAndSoundOnAndItsMessage()
    {
        // Starting a level undoes a stopped time scale and paused sound left from before.
        Time.timeScale = 0;
        AudioListener.pause = true;
        Start();
        Assert.Equal(1, Time.timeScale);
        Assert.False(AudioListener.pause);
        Assert.True(Hud.IsPlaying("textDown"));
        Assert.Single(Lines("AdMobAndroid.requestInterstitial"));
        Assert.Null(Program.control.leaderBoardID);
        Run("press closeMessage");
        Assert.True(Hud.IsPlaying("textUp"));
        // The message shows on level1 and on level11 when signed in, but not on level2; the
        // leaderboard ID is set only for the signed-in level11.
        Start("level2");
        Assert.False(Hud.IsPlaying("textDown"));
        GameVars.isLoggedIn = true;
        Start("level11");
        Assert.True(Hud.IsPlaying("textDown"));
        Assert.Equal("YOUR_LEADERBOARD_ID_LEVEL11", Program.control.leaderBoardID);
    }

    [Fact]
    public void RestartMainMenuNextAndSkip()
    {
        Start();
        Run("wait 1", "press restartBtn");
        Assert.Equal(("level1", 0f), (SceneManager.GetActiveScene().name, Time.timeSinceLevelLoad));
        Run("press nextBtn");
        Assert.Equal("level2", SceneManager.GetActiveScene().name);
        Run("press mainBtn");
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Start("level3");
        // Skip waits for the ad: with the default Failed result the level stays and level4 stays
        // locked, while Finished moves to level4 and unlocks it.
        Run("hit truck wall", "press skipBtn");
        Assert.Equal(("level3", 0), (SceneManager.GetActiveScene().name, PlayerPrefs.GetInt("level4")));
        Advertisement.result = ShowResult.Finished;
        Run("press skipBtn");
        Assert.Equal(("level4", 1), (SceneManager.GetActiveScene().name, PlayerPrefs.GetInt("level4")));
    }
}
