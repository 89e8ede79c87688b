// The start: plays Unity's part for the game's scripts and no more. It sets up in code the scenes
// Start, Menu, game01 and game02 and the prefab Prefabs/board, as the editor would, then reads
// "tap NAME", "esc" and "wait SECONDS" lines from standard input and prints the screen after each.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Game
{
    static readonly Sprite musicOn = new Sprite { name = "music_on" }, musicOff = new Sprite { name = "music_off" };

    public static void Main()
    {
        System.Console.Write(Launch());
        string line;
        // The loop ends at the end of input or once a script has called Application.Quit, which
        // sets Engine.quit; the first screen is printed before any line is read.
        while (!Engine.quit && (line = System.Console.ReadLine()) != null)
        {
            System.Console.Write(Play(line));
        }
    }

    /// <summary>
    /// Starts the game anew, as launching the app does, and gives the first screen.
    /// </summary>
    public static string Launch()
    {
        // Reset destroys every root, including the objects kept across scenes, so a second Launch
        // in the same process starts with no objects; PlayerPrefs, kept in a file, are not
        // touched.
        Engine.Reset();
        // Each scene is a builder that Engine.Frame runs at the end of the frame in which the
        // scene was asked for; the two game scenes differ only in the hard flag.
        Engine.scenes["Start"] = StartScene;
        Engine.scenes["Menu"] = MenuScene;
        Engine.scenes["game01"] = () => GameScene(false);
        Engine.scenes["game02"] = () => GameScene(true);
        // Resources.Load with a type reads this table, so a script loading "Prefabs/board" gets
        // this template.
        Resources.assets["Prefabs/board"] = BoardPrefab();
        // LoadScene only marks Start as pending; Play("wait 0") runs no waiting frames but does
        // run its five settling frames: the first builds Start at its end and the next runs its
        // Awake and Start.
        SceneManager.LoadScene("Start");
        return Play("wait 0");
    }

    /// <summary>
    /// One line of input, then a tenth of a second for the screen to settle; gives the screen.
    /// </summary>
    public static string Play(string line)
    {
        // Splitting at the first space only keeps a name whole, and words[0] is the whole line
        // when there is no space, so "tap" alone falls through to the usage message.
        string[] words = line.Trim().Split(' ', 2);
        if (words[0] == "tap" && words.Length == 2) Engine.Frame(null, words[1].Trim());
        else if (words[0] == "esc") Engine.Frame(KeyCode.Escape);
        else if (words[0] == "wait" && words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
        {
            // The loop runs seconds/step frames, rounded up: "wait 0.1" gives 5 frames of 0.02 s,
            // and 0 or less gives none.
            for (int i = 0; i < seconds / Engine.step; i++) Engine.Frame();
        }
        else return "say tap NAME, esc or wait SECONDS\n";
        // Five more frames follow every command, so a scene asked for during it is built and its
        // behaviours get Awake and Start before the screen is read; the loop stops early once a
        // script quits.
        for (int i = 0; i < 5 && !Engine.quit; i++) Engine.Frame();
        return Engine.quit ? "(quit)\n" : Screen();
    }

    /// <summary>
    /// The scene, the music, what shows and can be tapped, the board and the sounds just played.
    /// </summary>
    static string Screen()
    {
        StringBuilder screen = new StringBuilder();
        // The music line reads the AudioSource beside AudioBox.audiobox: the clip's name while
        // playing, "off" otherwise, with "(muted)" added when muted.
        AudioSource music = AudioBox.audiobox.GetComponent<AudioSource>();
        screen.AppendLine("== " + Engine.scene + " | music: " + (music.isPlaying ? music.clip.name : "off") + (music.mute ? " (muted)" : ""));
        List<string> taps = new List<string>();
        // Engine.Shown with alpha > 0 leaves out anything under a CanvasGroup faded to 0, such as
        // the tutorial panel as GameScene builds it; inactive objects are already missing from
        // Engine.Active.
        foreach (GameObject go in Engine.Active().Where(go => Engine.Shown(go, g => g.alpha > 0)))
        {
            Text text = go.GetComponent<Text>();
            Button button = go.GetComponent<Button>();
            Sprite sprite = go.GetComponent<Image>()?.sprite;
            if (text != null) screen.AppendLine(go.name + ": " + text.text);
            // A disabled Button reads "(disabled)" even when it is also not interactable; only a
            // button that is enabled but not interactable reads "(locked)".
            if (button != null) taps.Add(go.name + (sprite != null ? "[" + sprite.name + "]" : "")
                + (!button.enabled ? "(disabled)" : !button.interactable ? "(locked)" : ""));
            else if (go.GetComponent<StartGameMenum>() != null) taps.Add(go.name + (System.Math.Abs(go.transform.eulerAngles.z) > 1 ? "(tilted)" : ""));
        }
        screen.AppendLine("tap: " + string.Join(" ", taps));
        List<string> effects = new List<string>();
        // Rows are y and columns are x, so the line for y = 0 comes first; each loop stops at the
        // first missing name, which makes the drawing depend on tiles named board_x_y counting up
        // from 0.
        for (int y = 0; GameObject.Find("board_0_" + y) != null; y++)
        {
            for (int x = 0; GameObject.Find("board_" + x + "_" + y) is GameObject tile; x++)
            {
                // A tile's kind is read from the path its front sprite was loaded from, because
                // the Resources stub names a sprite after its path; any other path prints R.
                string kind = tile.transform.Find("front_image").GetComponent<SpriteRenderer>().sprite.name;
                screen.Append(kind == "Texture/hvz-zombie" ? "Z" : kind == "Texture/hvz-muffin" ? "M" : "R");
                foreach (string effect in new[] { "effect_A/Hearts", "effect_B/Lights" })
                {
                    // Only effects whose child object is active are listed, in tile order, with
                    // Hearts before Lights within a tile.
                    if (tile.transform.Find(effect).gameObject.activeSelf) effects.Add(effect.Split('/')[1] + " on " + tile.name);
                }
            }
            screen.AppendLine();
        }
        if (effects.Count > 0) screen.AppendLine("effects: " + string.Join(", ", effects));
        if (Engine.sounds.Count > 0) screen.AppendLine("sounds: " + string.Join(", ", Engine.sounds));
        // Clearing the list after each screen means every screen shows only the sounds played
        // since the screen before it.
        Engine.sounds.Clear();
        return screen.ToString();
    }

    static void StartScene()
    {
        GameObject box = new GameObject("AudioBox");
        box.AddComponent<AudioSource>();
        box.AddComponent<AudioBox>().sound = new[] { Clip("menu_music"), Clip("game_music") };
        new GameObject("Back").AddComponent<back>();
        GameObject title = new GameObject("Title");
        title.AddComponent<StartGameMenum>();
        title.AddComponent<shake>();
    }

    static void MenuScene()
    {
        StageSelect select = new GameObject("StageSelect").AddComponent<StageSelect>();
        slide pages = new GameObject("Slide").AddComponent<slide>();
        CanvasGroup[] groups = new CanvasGroup[5];
        for (int p = 0; p < groups.Length; p++)
        {
            groups[p] = Child("Page" + (p + 1), pages.transform).AddComponent<CanvasGroup>();
            // Page p holds stages p*15+1 to p*15+15, so the first page has S1Btn to S15Btn and the
            // fifth has S61Btn to S75Btn.
            for (int n = p * 15 + 1; n <= p * 15 + 15; n++)
            {
                // The copy is needed because a for loop's variable is one variable shared by every
                // lambda; without it, each button would pass the value n holds after its loop
                // ends, 16 for the first page.
                int stageNo = n;
                Btn("S" + n + "Btn", () => select.getStageNo(stageNo), groups[p].transform);
            }
        }
        // Each stage button sits under its page's CanvasGroup, so a page that is faded or locked
        // through that group takes its 15 buttons with it.
        Inspect(pages, "pages", groups);
        Inspect(select, "stageSelected", 1);
        Inspect(select, "stagePromt", Txt("StagePrompt", "Choose a stage"));
        Inspect(select, "lockSprite", new[] { new Sprite { name = "open" }, new Sprite { name = "lock" } });
        Inspect(select, "stagesBtn", new Button[75]);
        Inspect(select, "musicPlayOnOffImg", new[] { musicOn, musicOff });
        Btn("MusicPlayBtn", select.changeMusicPlay);
        Btn("PlayBtn", select.startStage);
        Btn("HardBtn", select.startHardStage);
        Btn("ResetBtn", select.resetStages);
        Btn("AllOpenBtn", select.allopen);
        Btn("LeftBtn", pages.leftClick);
        Btn("RightBtn", pages.rightClick);
    }

    static void GameScene(bool hard)
    {
        // Before the stage, whose Start shows the step limit through it.
        Scenemanager manager = new GameObject("SceneManager").AddComponent<Scenemanager>();
        manager.isHardMode = hard;
        GameObject box = new GameObject("GameMusic");
        box.AddComponent<AudioSource>();
        AudioBox sounds = box.AddComponent<AudioBox>();
        sounds.sound = new[] { Clip("win"), Clip("lose") };
        Inspect(sounds, "isGameAudioBox", true);
        Txt("SceneNoTxt", "");
        Txt("PressCountTxt", "");
        game_stage_01 stage = new GameObject("Stage").AddComponent<game_stage_01>();
        // The stage gets two AudioSources, zombie added first and muffin second;
        // GetComponent<AudioSource> on this object returns the zombie one, since the stub searches
        // in the order components were added.
        stage.gameObject.AddComponent<AudioSource>().clip = Clip("zombie");
        stage.gameObject.AddComponent<AudioSource>().clip = Clip("muffin");

        Button pause = Btn("PauseBtn", stage.paused);
        Button hint = Btn("HintBtn", manager.showRewardedAds);
        // The hint button starts inactive, so it is neither listed nor findable for a tap until a
        // script activates it.
        hint.gameObject.SetActive(false);
        Button music = Btn("MusicBtn", manager.changeMusicPlay);
        Btn("ReplayBtn", manager.ReplayScene);
        Btn("HomeBtn", manager.ReturnHome);
        GameObject win = new GameObject("WinPanel");
        Txt("WinTxt", "You Win!", win.transform);
        Btn("WinReplayBtn", manager.ReplayScene, win.transform);
        Btn("WinHomeBtn", manager.ReturnHome, win.transform);
        // The win and lose panels start inactive with their text and buttons inside, so all of it
        // stays off the screen until a script shows the panel.
        win.SetActive(false);
        GameObject lose = new GameObject("LosePanel");
        Txt("LoseTxt", "You Lose", lose.transform);
        // A lose button passes where to go next to showNormalAds instead of loading a scene
        // itself.
        Btn("LoseReplayBtn", () => manager.showNormalAds("replay"), lose.transform);
        Btn("LoseMenuBtn", () => manager.showNormalAds("menu"), lose.transform);
        lose.SetActive(false);
        CanvasGroup tutorial = new GameObject("TutorialPanel").AddComponent<CanvasGroup>();
        // Alpha 0 keeps the panel off the screen, and setting interactable and blocksRaycasts to
        // false makes Engine.Tap skip the OK button's onClick.
        tutorial.alpha = 0;
        tutorial.interactable = tutorial.blocksRaycasts = false;
        Txt("TutorialTxt", "Tap a tile to turn its four neighbours; clear every zombie.", tutorial.transform);
        // OK ends the tutorial on both the stage and the manager, then deactivates the panel for
        // the rest of the scene.
        Btn("OKBtn", () => { stage.endTutorial(); manager.endTutorial(); tutorial.gameObject.SetActive(false); }, tutorial.transform);

        // Inspect looks each field up by name, public or not, so these names must match the
        // scripts' fields exactly; a name that is not found gives a null FieldInfo, and the
        // SetValue call then throws.
        Inspect(manager, "WinPanel", win);
        Inspect(manager, "LosePanel", lose);
        Inspect(manager, "TutorialPanel", tutorial.gameObject);
        Inspect(manager, "HintBtn", hint.gameObject);
        Inspect(manager, "PauseBtn", pause.gameObject);
        Inspect(manager, "musicBtn", music.GetComponent<Image>());
        Inspect(manager, "musicOnOffImg", new[] { musicOn, musicOff });
    }

    /// <summary>
    /// A tile with its images and its hidden effects.
    /// </summary>
    static GameObject BoardPrefab()
    {
        GameObject tile = new GameObject("board");
        // Every copy carries the board_0_0 behaviour, because Instantiate copies each component
        // except the Transform.
        tile.AddComponent<board_0_0>();
        Child("front_image", tile.transform).AddComponent<SpriteRenderer>();
        Child("back_image", tile.transform).AddComponent<SpriteRenderer>();
        Child("Hearts", Child("effect_A", tile.transform).transform).SetActive(false);
        Child("Lights", Child("effect_B", tile.transform).transform).SetActive(false);
        // Removing the template from the roots keeps it out of Engine.Active, so it gets no Awake,
        // Start or Update, GameObject.Find does not return it, and a scene load does not destroy
        // it; copies made by Instantiate become roots again.
        Engine.roots.Remove(tile);
        return tile;
    }

    static GameObject Child(string name, Transform parent)
    {
        GameObject go = new GameObject(name);
        // Setting parent moves the object from Engine.roots into the parent's children; a null
        // parent leaves it a root, which is how Btn and Txt make top-level objects.
        go.transform.parent = parent;
        return go;
    }

    static Button Btn(string name, System.Action onClick, Transform parent = null)
    {
        GameObject go = Child(name, parent);
        // The Image lets a script give the button a sprite, which the screen prints in brackets.
        go.AddComponent<Image>();
        Button button = go.AddComponent<Button>();
        // onClick is a plain Action in this setup, so assigning it replaces any handler instead of
        // adding one.
        button.onClick = onClick;
        return button;
    }

    static Text Txt(string name, string text, Transform parent = null)
    {
        Text t = Child(name, parent).AddComponent<Text>();
        t.text = text;
        return t;
    }

    /// <summary>
    /// Clips carry no sound data; only the name matters, and it appears in the music line and the
    /// sounds list.
    /// </summary>
    static AudioClip Clip(string name) => new AudioClip { name = name };

    // Sets a serialized field, as the inspector does.
    static void Inspect(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
}
