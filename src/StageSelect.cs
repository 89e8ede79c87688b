/*
 * Runs the stage-select menu. On start, and after a reset or unlock-all, it refreshes the music
 * button and locks or unlocks each stage button from "gameNNfinished" PlayerPrefs keys; a finished
 * stage unlocks the next one. Picking a button stores a stage number, and startStage or
 * startHardStage passes it to GameManager before loading the normal or hard game scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class StageSelect : MonoBehaviour
{

    [SerializeField] private int stageSelected;
    [SerializeField] private Text stagePromt;
    [SerializeField] private Sprite[] lockSprite;
    [SerializeField] private Button[] stagesBtn;

    AudioBox ab;
    Image musicPlayBtnImg;
    [SerializeField] Sprite[] musicPlayOnOffImg;

    // Start is called before the first frame update
    void Start()
    {
        findSceneItems();
    }

    public void getStageNo(int stageNo)
    {
        // Stored as given, and the prompt shows the same number.
        stageSelected = stageNo;

        stagePromt.text = "Play Stage " + stageNo.ToString() + "?";
    }

    public void startStage()
    {
        AudioBox.audiobox.changeMusic("game");

        Singleton<GameManager>.Instance.ChangeStage(stageSelected);

        // Escape in the game scene then leads back to the Menu.
        back.bk.receiveSceneName("Menu");
        SceneManager.LoadScene("game01");
    }

    public void startHardStage()
    {
        AudioBox.audiobox.changeMusic("game");

        Singleton<GameManager>.Instance.ChangeStage(stageSelected);

        back.bk.receiveSceneName("Menu");
        // Hard mode loads "game02" instead of "game01"; everything else matches startStage.
        SceneManager.LoadScene("game02");
    }

    //---------------更新關卡上鎖狀態-------------
    void findSceneItems()
    {
        ab = AudioBox.audiobox;
        musicPlayBtnImg = GameObject.Find("MusicPlayBtn").GetComponent<Image>();
        if (ab.musicPlay == true)
        {
            musicPlayBtnImg.sprite = musicPlayOnOffImg[0];
        }
        else
        {
            musicPlayBtnImg.sprite = musicPlayOnOffImg[1];
        }

        for (int i = 0; i < stagesBtn.Length; i++)
        {
            // Buttons are looked up by name, starting with S1Btn for index 0, so the array length
            // set in the inspector decides how many are found.
            stagesBtn[i] = GameObject.Find("S" + (i + 1).ToString() + "Btn").GetComponent<Button>();
        }

        for (int i = 0; i < stagesBtn.Length; i++)
        {
            // Same test as i < 10, which matches the zero-padded keys that Scenemanager writes.
            if (i + 1 < 11)
            {
                // Missing keys are created as "false", so every stage has a stored state before
                // the unlock pass reads them.
                if (PlayerPrefs.HasKey("game0" + i.ToString() + "finished") == false)
                {
                    PlayerPrefs.SetString("game0" + i.ToString() + "finished", "false");
                }
            }
            else
            {
                stagesBtn[i] = GameObject.Find("S" + (i + 1).ToString() + "Btn").GetComponent<Button>();

                if (PlayerPrefs.HasKey("game" + i.ToString() + "finished") == false)
                {
                    PlayerPrefs.SetString("game" + i.ToString() + "finished", "false");

                }
            }
        }

        // Each stage's finished flag controls the button after it. If "game02finished" is "true",
        // stagesBtn[3] (S4Btn) becomes interactable with lockSprite[0]; otherwise it is locked
        // with lockSprite[1]. stagesBtn[0] is never changed here, and the last stage's flag
        // unlocks nothing.
        for (int i = 0; i < stagesBtn.Length; i++)
        {
            if (i + 1 < 11)
            {
                if (PlayerPrefs.GetString("game0" + i.ToString() + "finished") == "true" && i < stagesBtn.Length - 1)
                {
                    stagesBtn[i + 1].interactable = true;
                    stagesBtn[i + 1].GetComponent<Image>().sprite = lockSprite[0];


                }
                else
                {
                    if (i != stagesBtn.Length - 1)
                    {
                        stagesBtn[i + 1].interactable = false;
                        stagesBtn[i + 1].GetComponent<Image>().sprite = lockSprite[1];

                    }
                }
            }
            else
            {
                if (PlayerPrefs.GetString("game" + i.ToString() + "finished") == "true" && i < stagesBtn.Length - 1)
                {
                    stagesBtn[i + 1].interactable = true;
                    stagesBtn[i + 1].GetComponent<Image>().sprite = lockSprite[0];


                }
                else
                {
                    if (i != stagesBtn.Length - 1)
                    {
                        stagesBtn[i + 1].interactable = false;
                        stagesBtn[i + 1].GetComponent<Image>().sprite = lockSprite[1];

                    }
                }
            }
        }
    }

    public void resetStages()
    {
        // Clears every PlayerPrefs key, including the music setting and the tutorial flag;
        // findSceneItems then rewrites the stage keys as "false" and relocks every button after
        // the first.
        PlayerPrefs.DeleteAll();
        findSceneItems();
    }

    public void allopen()
    {
        // Marks every stage finished, so every button after the first unlocks.
        for (int i = 0; i < stagesBtn.Length; i++)
        {
            if (i < 10)
            {

                PlayerPrefs.SetString("game0" + i.ToString() + "finished", "true");
            }
            else
            {

                PlayerPrefs.SetString("game" + i.ToString() + "finished", "true");
            }
        }
        findSceneItems();
    }

    public void changeMusicPlay()
    {
        ab.musicPlay = !(ab.musicPlay);
        // Written as "True" or "False", the form AudioBox reads on start.
        PlayerPrefs.SetString("musicPlay", (ab.musicPlay).ToString());
        if (musicPlayBtnImg.sprite == musicPlayOnOffImg[0])
        {
            musicPlayBtnImg.sprite = musicPlayOnOffImg[1];
        }
        else
        {
            musicPlayBtnImg.sprite = musicPlayOnOffImg[0];
        }

        ab.muteMusic();
    }


}
