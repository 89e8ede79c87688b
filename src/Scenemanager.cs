/*
 * Drives the UI of one play scene. It reads the shared AudioBox for the music button and counts
 * presses against GameManager's limits. It shows win or lose panels after a delay, stores finished
 * stages in PlayerPrefs, and routes ad results back to this scene or to the Menu. Each exit sets
 * back.bk's target so Escape knows where to go next. Start needs AudioBox.audiobox to exist and
 * needs objects named "GameMusic", "PressCountTxt" and "SceneNoTxt".
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class Scenemanager : MonoBehaviour
{
    [SerializeField] GameObject WinPanel;
    [SerializeField] GameObject LosePanel;
    [SerializeField] GameObject TutorialPanel;
    AudioBox aBox;
    AudioBox staticAudioBox;
    int pressCount;
    Text pressCountTxt;
    private Text sceneNoTxt;

    [SerializeField] GameObject HintBtn;
    [SerializeField] GameObject PauseBtn;

    int hintNo;
    int gameOverNo;

    string targetScene;
    public bool isHardMode = false;

    [SerializeField] Image musicBtn;
    [SerializeField] Sprite[] musicOnOffImg;

    // Start is called before the first frame update
    void Start()
    {
        // Win and lose effects go to whatever AudioBox sits on "GameMusic", while music changes go
        // to the shared instance.
        aBox = GameObject.Find("GameMusic").GetComponent<AudioBox>();
        staticAudioBox = AudioBox.audiobox;

        if (staticAudioBox.musicPlay == true)
        {
            musicBtn.sprite = musicOnOffImg[0];
        }
        else
        {
            musicBtn.sprite = musicOnOffImg[1];
        }

        pressCountTxt = GameObject.Find("PressCountTxt").GetComponent<Text>();

        sceneNoTxt = GameObject.Find("SceneNoTxt").GetComponent<Text>();
        // The stage index is zero-based, so index 0 shows "Stage 1", or "Stage 1 (Hard)" in hard
        // mode.
        if (isHardMode)
        {
            sceneNoTxt.text = "Stage " + (Singleton<GameManager>.Instance.callCurrentStage() + 1) + " (Hard)";
        }
        else
        {
            sceneNoTxt.text = "Stage " + (Singleton<GameManager>.Instance.callCurrentStage() + 1);

        }
    }

    public void ReplayScene()
    {
        staticAudioBox.changeMusic("game");

        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }
    public void ReturnHome()
    {
        staticAudioBox.changeMusic("menu");

        // Tells back that Escape from the Menu should go to "Start".
        back.bk.receiveSceneName("Start");
        SceneManager.LoadScene("Menu");
    }

    //-----------for minigame------------
    public IEnumerator WinGame()
    {

        // The finish is saved at once, before the 1.5 second wait, so the stage stays recorded
        // even if the player leaves during the wait.
        RecordSceneFinish();
        PauseBtn.GetComponent<Button>().interactable = false;
        HintBtn.SetActive(false);
        yield return new WaitForSeconds(1.5f);
        WinPanel.SetActive(true);
        aBox.SendMessage("playSoundEffect", 0);
        StopCoroutine(WinGame());
    }

    public IEnumerator LoseGame()
    {
        // Deactivating back's object stops its Update, so Escape does nothing while losing;
        // moveToScene turns it back on.
        back.bk.gameObject.SetActive(false);
        PauseBtn.GetComponent<Button>().interactable = false;
        HintBtn.SetActive(false);
        yield return new WaitForSeconds(1.5f);
        LosePanel.SetActive(true);
        aBox.SendMessage("playSoundEffect", 1);
        StopCoroutine(LoseGame());

    }

    public void pressCounted()
    {
        // Steps left are gameOverNo minus presses: with gameOverNo 10, the third press shows "7
        // Step left". The hint button appears once presses reach hintNo.
        pressCount++;
        pressCountTxt.text = (Singleton<GameManager>.Instance.gameOverNo - pressCount).ToString() + " Step left";
        if (pressCount >= Singleton<GameManager>.Instance.hintNo)
        {
            HintBtn.SetActive(true);
        }
    }

    public bool overPress()
    {
        // True once presses reach the limit, for example on the 10th press when gameOverNo is 10.
        if (pressCount >= Singleton<GameManager>.Instance.gameOverNo)
        {
            return true;
        }
        return false;
    }

    private void RecordSceneFinish()
    {
        // Indexes under 10 are zero-padded to two digits, so index 3 writes "game03finished" and
        // index 12 writes "game12finished"; StageSelect and slide read these keys.
        int thisSceneNo = Singleton<GameManager>.Instance.callCurrentStage();
        if(thisSceneNo < 10){

            PlayerPrefs.SetString("game0" + thisSceneNo.ToString() + "finished", "true");
        }
        else{

            PlayerPrefs.SetString("game" + thisSceneNo.ToString() + "finished", "true");
        }

    }

    //tutorial------------------------------------------------





    public IEnumerator tutorialClass()
    {
        // Turns off the Button component itself, not its interactable flag.
        PauseBtn.GetComponent<Button>().enabled = false;

        CanvasGroup TP = TutorialPanel.GetComponent<CanvasGroup>();

        // The panel shows at half opacity for one short wait, then becomes fully visible and
        // starts taking input.
        TP.alpha = 0.5f;
        yield return new WaitForSeconds(0.01f);
        TP.alpha = 1;
        TP.interactable = true;
        TP.blocksRaycasts = true;


    }

    public void endTutorial()
    {
        PlayerPrefs.SetString("FirstTimePlay", "true");
    }

    public void showNormalAds(string aims)
    {
        // moveToScene reads targetScene later: "replay" reloads this scene, and any other value
        // goes to the Menu. If the placement is not ready, no ad is shown and no scene change
        // follows.
        targetScene = aims;
        string myPlacementId = "video";

        if (Advertisement.IsReady(myPlacementId))
        {
            ShowOptions options = new ShowOptions();
            options.resultCallback = HandleNVShowResult;
            Advertisement.Show(myPlacementId, options);
        }
    }
    void HandleNVShowResult(ShowResult result)
    {
        // Finished, skipped and failed all lead to the same move.
        if (result == ShowResult.Finished)
        {
            Debug.Log("Normal Video completed");
            moveToScene();
        }
        else if (result == ShowResult.Skipped)
        {
            Debug.LogWarning("Normal Video was skipped");
            moveToScene();
        }
        else if (result == ShowResult.Failed)
        {
            Debug.LogError("Video failed to show");
            moveToScene();
        }
    }
    void moveToScene()
    {
        back.bk.gameObject.SetActive(true);
        if (targetScene == "replay")
        {
            staticAudioBox.changeMusic("game");
            SceneManager.LoadScene(SceneManager.GetActiveScene().name);
           
        }
        else
        {
            staticAudioBox.changeMusic("menu");
            back.bk.receiveSceneName("Start");
            SceneManager.LoadScene("Menu");
        }
    }

    public void showRewardedAds()
    {
        string myPlacementId = "rewardedVideo";
        if (Advertisement.IsReady(myPlacementId))
        {
            // Music stops only when the video shows. The result handler restarts it through
            // changeMusic.
            AudioBox.audiobox.stopMusic();
            ShowOptions options = new ShowOptions();
            options.resultCallback = HandleShowResult;
            Advertisement.Show(myPlacementId, options);
        }
    }

    void HandleShowResult(ShowResult result)
    {
        // Only a finished video records the stage as done, which unlocks the next stage; every
        // outcome returns to the Menu with menu music.
        if (result == ShowResult.Finished)
        {
            Debug.Log("Video completed - Offer a reward to the player");
            RecordSceneFinish();
            staticAudioBox.changeMusic("menu");
            back.bk.receiveSceneName("Start");
            SceneManager.LoadScene("Menu");
        }
        else if (result == ShowResult.Skipped)
        {
            Debug.LogWarning("Video was skipped - Do NOT reward the player");
            staticAudioBox.changeMusic("menu");
            back.bk.receiveSceneName("Start");
            SceneManager.LoadScene("Menu");
        }
        else if (result == ShowResult.Failed)
        {
            Debug.LogError("Video failed to show");
            staticAudioBox.changeMusic("menu");
            back.bk.receiveSceneName("Start");
            SceneManager.LoadScene("Menu");
        }
    }


    //------分隔線-----------------------------------------------------


    public void showStepLeft(int stepLeft)
    {
        // Sets the text directly, unlike pressCounted, which works it out from the press count.
        pressCountTxt.text = stepLeft.ToString() + " Step left";
    }    

    public void changeMusicPlay()
    {
        staticAudioBox.musicPlay = !(staticAudioBox.musicPlay);
        // Saved as "True" or "False", the form AudioBox.Awake reads back.
        PlayerPrefs.SetString("musicPlay", (staticAudioBox.musicPlay).ToString());
        // The sprite is swapped by comparing it with the current sprite, not by reading musicPlay.
        if (musicBtn.sprite == musicOnOffImg[0])
        {
            musicBtn.sprite = musicOnOffImg[1];
        }
        else
        {
            musicBtn.sprite = musicOnOffImg[0];
        }
        // Applies the mute at once instead of waiting for AudioBox.Update.
        staticAudioBox.muteMusic();
    }
}
