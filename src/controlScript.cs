/*
 * Runs a level's HUD and its end states. Button handlers set the vehicle's gasInput and
 * brakeInput, flip a forward/reverse sprite and play pause or message animations. fireDone and
 * fireFailed each end the level only once, and whichever comes first blocks the other. The
 * waitTime coroutine changes Time.timeScale after an animation and may show an ad. On completion,
 * the next level's unlock flag and a best time are saved in PlayerPrefs and, for a logged-in
 * player, reported through Social.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Xml;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;
using Prime31;

public class controlScript : MonoBehaviour
{

    public DriveScript vehicle;
    public GameObject hudHolder;
    /// <summary>
    /// When this is true, gasPedalDown sends -1.
    /// </summary>
    private bool reverse;
    private bool isPause;
    private Image transmissionControl;
    private Sprite forwardControl ;
    public Sprite reverseControl ;
    public Text timeText;
    public bool lastLevel;
    public Camera mainCamera;
    public attachTrailer trailerScript;
    private GameObject[] controlBtns;
    public Parkingspace parkingScript;
    public string leaderBoardID;
    /// <summary>
    /// Lets waitTime show at most one ad per scene load.
    /// </summary>
    private bool oneTimeDisplay = false;
    private bool failed = false;
    private bool finished = false;

    void Start()
    {

        // An interstitial is requested early so that fireDone's waitTime can display it.
        if (!AdMobAndroid.isInterstitialReady())
             AdMobAndroid.requestInterstitial("YOUR_ADMOB_INTERSTITIAL_ID");

        
        
        // Time.timeScale and AudioListener.pause are global and survive scene loads, so without
        // this reset, a restart or menu exit from the paused state would start frozen and silent.
        Time.timeScale = 1;

        AudioListener.pause = false;
        // The button's starting sprite is kept as the forward sprite that transmissionControlClick
        // restores.
        transmissionControl = GameObject.Find("btn_transmission").GetComponent<Image>();
        forwardControl = transmissionControl.sprite;
        // Only the control buttons that are active at this point are cached, and the later enable
        // and disable loops use this list.
        controlBtns = GameObject.FindGameObjectsWithTag("controlButton");


        // load leaderboards

        if (GameVars.isLoggedIn)
        {
            // load data from xml
            TextAsset levelData = (TextAsset)Resources.Load("levelData");

            if (levelData != null)
            {
                // Scans every level element and, when its id matches the scene name, takes its
                // text as the leaderboard ID; the last match wins. A null XmlResolver keeps
                // external entities from being fetched.
                XmlTextReader reader = new XmlTextReader(new System.IO.StringReader(levelData.text));
                reader.XmlResolver = null;
                while (reader.Read())
                    if (reader.NodeType == XmlNodeType.Element && reader.Name == "level")
                        if (reader.GetAttribute("id") == SceneManager.GetActiveScene().name)
                            leaderBoardID = reader.ReadElementString();
            }

        }




        // Levels 1, 11 and 15 open with the message panel, and closeMessage moves it back up.
        if (SceneManager.GetActiveScene().name == "level1")
            hudHolder.GetComponent<Animation>().Play("textDown");
        else if (SceneManager.GetActiveScene().name == "level11")
            hudHolder.GetComponent<Animation>().Play("textDown");
        else if (SceneManager.GetActiveScene().name == "level15")
            hudHolder.GetComponent<Animation>().Play("textDown");

    }

    public void transmissionControlClick()
    {
        if (!reverse)
        {
            reverse = true;
            transmissionControl.sprite = reverseControl;
        }
        else
        {
            reverse = false;
            transmissionControl.sprite = forwardControl;
        }
    }

    /// <summary>
    /// Reverse gives -1 and forward gives 1. Switching the transmission while the pedal is held
    /// takes effect on the next press.
    /// </summary>
    public void gasPedalDown()
    {
        if (reverse)
            vehicle.gasInput = -1;
        else
            vehicle.gasInput = 1;

    }

    public void gasPedalUp()
    {
        vehicle.gasInput = 0;


    }

    /// <summary>
    /// Braking zeroes gas, so gas stays off after the brake is released until the gas pedal is
    /// pressed again.
    /// </summary>
    public void brakePedalDown()
    {
        vehicle.brakeInput = true;
        vehicle.gasInput = 0;
    }

    public void brakePedalUp()
    {
        vehicle.brakeInput = false;

    }



    /// <summary>
    /// Pausing the audio also tells waitTime to set the time scale to 0 once the Animation's clip
    /// length has passed.
    /// </summary>
    public void pauseBtn()
    {
		
		
        AudioListener.pause = true;
        foreach (GameObject btn in controlBtns)
            btn.GetComponent<Button>().interactable = false;

        hudHolder.GetComponent<Animation>().Play("pauseUpAnimation");
        StartCoroutine(waitTime(hudHolder.GetComponent<Animation>().clip.length, false, false));
    }

    public void pauseResumeBtn()
    {


        AudioListener.pause = false;
        // waitTime turns a time scale of 0 back to 1. It does nothing if another waitTime is still
        // running; a pause still waiting on its animation then finds the sound back on and leaves
        // the time running.
        StartCoroutine(waitTime(0, false, false));
        hudHolder.GetComponent<Animation>().Play("pauseDownAnimation");
        foreach (GameObject btn in controlBtns)
            btn.GetComponent<Button>().interactable = true;
    }

    public void closeMessage()
    {
        hudHolder.GetComponent<Animation>().Play("textUp");
    }

    public void restartBtn()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    public void mainBtn()
    {
        SceneManager.LoadScene(1);

    }

    public void fireDone()
    {
        if (!failed && !finished)
        {
            hudHolder.GetComponent<Animation>().Play("doneUpAnimation");
            // Removes cameraRotation from the camera before the result panel shows.
            Destroy(mainCamera.GetComponent<cameraRotation>());
            // Audio is paused on the next line, so when the delay ends, waitTime sets the time
            // scale to 0 and shows the interstitial.
            StartCoroutine(waitTime(hudHolder.GetComponent<Animation>().clip.length, false, true));
            AudioListener.pause = true;
            finished = true;
            // Unlocks the next level by setting a flag keyed by its scene name to 1.
            PlayerPrefs.SetInt(parkingScript.nextLevelName, 1);

            // The best time is kept in whole seconds under "<scene>_time", with 0 meaning none. A
            // first run of 45.6 s stores 45. A later run of 38.2 s is below 45 and stores 38, but
            // 45.3 s is not below 45 and stores nothing.
            float time = Time.timeSinceLevelLoad;
            if (PlayerPrefs.GetInt(SceneManager.GetActiveScene().name + "_time", 0) == 0)
                PlayerPrefs.SetInt(SceneManager.GetActiveScene().name + "_time", (int)time);

            if (time < PlayerPrefs.GetInt(SceneManager.GetActiveScene().name + "_time"))
                PlayerPrefs.SetInt(SceneManager.GetActiveScene().name + "_time", (int)time);

            timeText.text = "Best Time: " + PlayerPrefs.GetInt(SceneManager.GetActiveScene().name + "_time") + " sec";
            if (lastLevel)
                GameVars.gameDone = true;

            if (GameVars.isLoggedIn)
            {
                // unlock achievement
                Social.ReportScore(PlayerPrefs.GetInt(SceneManager.GetActiveScene().name + "_time"), leaderBoardID, OnSubmitScore);

                // Some specific levels also report an achievement at 100% progress.
                if (SceneManager.GetActiveScene().name == "level1")     //WhoosTheBoss
                    Social.ReportProgress("YOUR_ACHIEVEMENT_ID_LEVEL1", 100.0f, OnSubmitAchievement);
                else if (SceneManager.GetActiveScene().name == "level3") //LoweringElegance
                    Social.ReportProgress("YOUR_ACHIEVEMENT_ID_LEVEL3", 100.0f, OnSubmitAchievement);
                else if (SceneManager.GetActiveScene().name == "level5") //Calmmanner
                    Social.ReportProgress("YOUR_ACHIEVEMENT_ID_LEVEL5", 100.0f, OnSubmitAchievement);
                else if (SceneManager.GetActiveScene().name == "level10") //BetterbackwardThathinkthinking
                    Social.ReportProgress("YOUR_ACHIEVEMENT_ID_LEVEL10", 100.0f, OnSubmitAchievement);
                else if (SceneManager.GetActiveScene().name == "level15") //Greet
                    Social.ReportProgress("YOUR_ACHIEVEMENT_ID_LEVEL15", 100.0f, OnSubmitAchievement);

            }

        }
    }

    public void nextBtn()
    {
        SceneManager.LoadScene(parkingScript.nextLevelName);
    }

    /// <summary>
    /// Unlike fireDone, this tells waitTime that the level failed, so the time scale is not set to
    /// 0 and the failure ad counter moves on.
    /// </summary>
    public void fireFailed()
    {
        if (!finished && !failed)
        {
            hudHolder.GetComponent<Animation>().Play("failedUpAnimation");

            StartCoroutine(waitTime(hudHolder.GetComponent<Animation>().clip.length, true, false));
            AudioListener.pause = true;
            failed = true;
        }
    }

    public void destroyButtons()
    {
        foreach (GameObject btn in controlBtns)
            btn.SetActive(false);

    }

    /// <summary>
    /// Only one runs at a time, and a call made while another is waiting is dropped. After the
    /// delay, a time scale of 0 becomes 1. Otherwise it becomes 0 unless the level failed or the
    /// sound is back on (a resume came during the delay).
    /// </summary>
    IEnumerator waitTime(float time, bool failed, bool finished)
    {

        if (!isPause)
        {
            isPause = true;
            yield return new WaitForSeconds(time);
            if (Time.timeScale == 0)
                Time.timeScale = 1;
            else if(!failed && AudioListener.pause)
                Time.timeScale = 0;

            // failed and finished here are the parameters, not the fields of the same name.
            if (failed)
            {
                if (!oneTimeDisplay)
                {

                    // Starting from a count of 0, the first two failures only raise the count, and
                    // the third shows an ad and resets it.
                    if (GameVars.timesFailed > 1)
                    {
                        Advertisement.Show();
                        GameVars.timesFailed = 0;

                    }
                    else
                        GameVars.timesFailed++;

                    oneTimeDisplay = true;
                }
            }
            else if (finished)
                if (!oneTimeDisplay)
                {
                    AdMobAndroid.displayInterstitial();
                    oneTimeDisplay = true;
                }

            isPause = false;
        }


    }



    /// <summary>
    /// Plays a rewarded video. handleShowResult unlocks and loads the next level only when the
    /// video was watched to the end; a skipped or failed video changes nothing.
    /// </summary>
    public void skipBtn()
    {
        ShowOptions options = new ShowOptions();
        options.resultCallback = handleShowResult;
        Advertisement.Show("rewardedVideo", options);

    }

    void handleShowResult(ShowResult result)
    {
        if (result == ShowResult.Finished)
        {
            PlayerPrefs.SetInt(parkingScript.nextLevelName, 1);
            SceneManager.LoadScene(parkingScript.nextLevelName);
        }
    }

    /// <summary>
    /// These empty callbacks match Social's bool callback parameter, and the report results are
    /// ignored.
    /// </summary>
    public void OnSubmitScore(bool result)
    {

    }

    public void OnSubmitAchievement(bool result)
    {

    }



}
