/*
 * Builds and runs one grid puzzle stage from the board held by the shared GameManager. Start
 * registers this stage with the manager and resets the board. It then instantiates one tile prefab
 * per cell, scales the stage by board height and paints every tile's sprites from the cell values.
 * Each accepted onMouseClick changes the board around the clicked cell, shows effects on its four
 * neighbours, repaints all tiles and asks the manager and the scene manager for a win or a loss.
 * The isMouseClickEnable flag gates input, and Update mirrors the shared audio box's mute onto
 * this object's sound sources.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class game_stage_01 : MonoBehaviour {
    private System.Random rnd;
    /// <summary>
    /// Input gate. The tutorial, paused, a win and a loss clear it; endTutorial or paused sets it
    /// again.
    /// </summary>
    private bool isMouseClickEnable = true;
    private AudioSource ab;
    /// <summary>
    /// This object's own sources: index 0 plays for zombie effects and index 1 for muffin effects,
    /// so the object needs at least two.
    /// </summary>
    private AudioSource[] audios;

    /// <summary>
    /// CreateBoardInst fills this list, and ClearAllBoardInst destroys its entries and empties it.
    /// </summary>
    private List<GameObject> m_goList_BoardInst = new List<GameObject>(); //!< 棋盤實體物件列表

    // Use this for initialization
    void Start()
    {
        // Reset board and create stage scene.
        GameManager gameManager = Singleton<GameManager>.Instance;
        gameManager.stage_now = this;
        // The reset must come before CreateMapInst, resetScale and resetImages, because all three
        // read the board's width, height and cell values.
        gameManager.ResetBoard();
        GameObject.Find("SceneManager").SendMessage("showStepLeft", gameManager.gameOverNo);
        CreateMapInst();
        resetScale();
        resetImages();

        // The tutorial runs only when the manager asks for it and the FirstTimePlay preference key
        // is absent; clicks stay off until endTutorial is called.
        if(gameManager.isTutorial && !PlayerPrefs.HasKey("FirstTimePlay")){
            isMouseClickEnable = false;
            GameObject.Find("SceneManager").SendMessage("tutorialClass");
        }

        // Get SE source
        ab = AudioBox.audiobox.GetComponent<AudioSource>();
        // Update reads ab and audios every frame; Unity runs Start before the first Update, so
        // both are set by then.
        audios = GetComponents<AudioSource>();

    }

    public void endTutorial(){
        isMouseClickEnable = true;
    }
	public void onMouseClick(int x, int y)
    {
        if (!isMouseClickEnable)
        {
            Debug.Log("mouse click disabled!");
            return;
        }
        GameManager gameManager = Singleton<GameManager>.Instance;

        //如果該點是障礙物，就不作動
        if (gameManager.board.IsRock(x, y)) return;
        GameObject.Find("SceneManager").SendMessage("pressCounted");
        gameManager.board.changePointsNearBy(x, y, 1);
        // These calls read the board after the change above, so each neighbour's effect matches
        // its new value; off-board neighbours are dropped inside addEffectOnPoint.
        addEffectOnPoint(x + 1, y, gameManager.board);
        addEffectOnPoint(x, y + 1, gameManager.board);
        addEffectOnPoint(x - 1, y, gameManager.board);
        addEffectOnPoint(x, y - 1, gameManager.board);
        resetImages();

        // Victory is checked first, and the loss branch requires !victory, so a winning last press
        // is never also reported as a loss.
        bool victory = gameManager.CheckStageClear();
        if(victory){
            isMouseClickEnable = false;
            GameObject.Find("SceneManager").SendMessage("WinGame");
        }
        bool overPress = GameObject.Find("SceneManager").GetComponent<Scenemanager>().overPress();
        if(overPress && !victory){
            isMouseClickEnable = false;
            GameObject.Find("SceneManager").GetComponent<Scenemanager>().SendMessage("LoseGame");
        }
    }
    public void paused(){
        if(isMouseClickEnable){
            // Each call flips the flag, so a second call restores input.
            isMouseClickEnable = false;
        }else{
            isMouseClickEnable = true;
        }
    }
    
    //! 根據名稱取得gameobject並變更圖片為碗糕
    private void changeImageToMuffin(string targetName)
    {
        // Looks the object up by its full hierarchy path and quietly does nothing if the object or
        // its renderer is missing; the sprite is loaded from Resources on every call.
        GameObject targetObject = GameObject.Find(targetName);
        if (targetObject == null) return;
        SpriteRenderer spriteRen = targetObject.GetComponent<SpriteRenderer>();
        if (spriteRen == null) return;
        spriteRen.sprite = Resources.Load<Sprite>("Texture/hvz-muffin");
    }

    //! 根據名稱取得gameobject並變更圖片為粽子
    private void changeImageToZombie(string targetName)
    {
        GameObject targetObject = GameObject.Find(targetName);
        if (targetObject == null) return;
        SpriteRenderer spriteRen = targetObject.GetComponent<SpriteRenderer>();
        if (spriteRen == null) return;
        spriteRen.sprite = Resources.Load<Sprite>("Texture/hvz-zombie");
    }

    private void changeImageToRock(string targetName)
    {
        GameObject targetObject = GameObject.Find(targetName);
        if (targetObject == null) return;
        SpriteRenderer spriteRen = targetObject.GetComponent<SpriteRenderer>();
        if (spriteRen == null) return;
        spriteRen.sprite = Resources.Load<Sprite>("Texture/rock");
    }
    
    private void changeImageToBomb(string targetName)
    {
        GameObject targetObject = GameObject.Find(targetName);
        if (targetObject == null) return;
        SpriteRenderer spriteRen = targetObject.GetComponent<SpriteRenderer>();
        if (spriteRen == null) return;
        spriteRen.sprite = Resources.Load<Sprite>("Texture/rock");
    }

    private void changeImageToBackBoard(string targetName,int type)
    {
        GameObject targetObject = GameObject.Find(targetName);
        if (targetObject == null) return;
        SpriteRenderer spriteRen = targetObject.GetComponent<SpriteRenderer>();
        if (spriteRen == null) return;
        // The type is formatted after a literal 0; for example, type 9 gives "Texture/bg/棋盤-09".
        spriteRen.sprite = Resources.Load<Sprite>(string.Format("Texture/bg/棋盤-0{0}",type));
    }
    //! 顯示特效指定的時間 (秒) 後隱藏
    private IEnumerator showEffect(string targetName, float est)
    {
        // The tiles are children of this object, and Transform.Find also finds hidden effects.
        GameObject effect = transform.Find(targetName).gameObject;
        effect.SetActive(true);
        // If two coroutines show the same effect at once, the first one to finish hides it.
        yield return new WaitForSeconds(est);
        effect.SetActive(false);
    }

    private void resetImages()
    {
        GameManager gameManager = Singleton<GameManager>.Instance;
        int[,] board = gameManager.board.GetBoard();
        int width = gameManager.board.GetBoardWidth();
        int height = gameManager.board.GetBoardHeight();

        for(int y = 0; y < height; y++)
        {
            for (int x = 0; x < width; x++)
            {
                // These paths match the tile names that CreateMapInst gives ("board_x_y") and the
                // children inside the tile prefab.
                string target = string.Format("board_{0}_{1}/front_image", x, y);
                string back_target = string.Format("board_{0}_{1}/back_image", x, y);

                // The board is indexed column first, as [x, y].
                int kind = board[x, y];
                if (kind == 0) changeImageToZombie(target); // 是殭卡牌
                else if (kind == 1) changeImageToMuffin(target); //是麵包卡牌
                else if (kind == 2) changeImageToRock(target); //是石頭
                else changeImageToBomb(target);//是炸彈

                // Corners are tested before edges, so the order of branches decides the frame
                // piece. On a 4x3 board: (3,0) gives 2, (1,0) gives 1, (0,2) gives 6, (2,2) gives
                // 7, (0,1) gives 3, and (1,1) keeps the inner piece 4.
                int bg_type=4;
                if (x == 0 && y == 0) //type 9
                {
                    bg_type = 9;
                }
                else if (x == width - 1 && y == 0) //type 2
                {
                    bg_type = 2;
                }
                else if (y == 0) //type 1
                {
                    bg_type = 1;
                }
                else if (x == 0 && y == height - 1) //type 6
                {
                    bg_type = 6;
                }
                else if (x == width - 1 && y == height - 1) //type 8
                {
                    bg_type = 8;
                }
                else if (y == height - 1) //type 7
                {
                    bg_type = 7;
                }
                else if (x == 0) //type 3
                {
                    bg_type = 3;
                }
                else if (x == width - 1) //type 5
                {
                    bg_type = 5;
                }  
                changeImageToBackBoard(back_target,bg_type);
            }
        }
    }

    //! 加入中間特效
    private void addEffectOnPoint(int x, int y, GameStageBoard board)
    {
        // Returns early when checkPoint fails, for example x-1 on column 0.
        if (!board.checkPoint(x, y)) return; //point不合法
        int[,] points = board.GetBoard();
        int ele = points[x, y];
        // Values other than 0 and 1, such as rocks, get no effect and no sound.
        if (ele == 1) //muffin 
        {
            //顯示愛心特效
            string target = string.Format("board_{0}_{1}/effect_A/Hearts", x, y);
            StartCoroutine(showEffect(target, 1));
            audios[1].Play();
        }
        else if (ele == 0) //zombie
        {
            //顯示銳光特效
            string target = string.Format("board_{0}_{1}/effect_B/Lights", x, y);
            StartCoroutine(showEffect(target, 1));
            audios[0].Play();
        }
    }

    // Clear all instance on this scene.
    public void ClearAllBoardInst()
    {
        if (m_goList_BoardInst == null)
            return;

        foreach (GameObject obj in m_goList_BoardInst)
        {
            Destroy(obj);
        }
        // Unity's Destroy is deferred to the end of the frame, so the destroyed objects still
        // exist until then even though the list is already empty.
        m_goList_BoardInst.Clear();
    }

    //! 根據座標，名稱等產生對應物件在卡牌上
    public void CreateBoardInst(Vector3 board_pos, string name, int x, int y)
    {
        Object prefab_data = Resources.Load("Prefabs/board", typeof(GameObject));
        if (prefab_data == null)
        {
            Debug.Log("CreateBoardInst> Resources Load Failed!");
            return;
        }
        GameObject go_data = Instantiate(prefab_data) as GameObject;
        if (go_data != null)
        {
            // The parent is set before localPosition, so the position is relative to this stage
            // and is scaled by resetScale.
            go_data.transform.parent = transform;
            go_data.transform.localPosition = board_pos;
            go_data.name = name;
           
            // The prefab must carry a board_0_0 component; the tile stores its cell coordinate
            // there.
            board_0_0 script = go_data.transform.GetComponent<board_0_0>();
            script.pointX = x;
            script.pointY = y;
            m_goList_BoardInst.Add(go_data);
        }
        else
        {
            Debug.LogWarning("CreateBoardInst> Cannot Create Board!");
        }
    }
    //! 根據當前關卡，建立卡牌地板
    public void CreateMapInst()
    {
        GameManager gameManager = Singleton<GameManager>.Instance;
        int[,] board = gameManager.board.GetBoard();
        int width = gameManager.board.GetBoardWidth();
        int height = gameManager.board.GetBoardHeight();
        //預設template為1.28x1.28，會有1.24x1.24的Bug做Scale
        float scale_x = 1.28f * 2;
        float scale_y = -1.28f * 2; //Negative

        float initial_x = -1.28f; 
        float initial_y = 1.28f; 

        // Together these lines give initial_x = -1.28*(width-1), which centres the columns on 0.
        // For width 4: -1.28 - 2.56 = -3.84, so the columns sit at -3.84, -1.28, 1.28 and 3.84.
        // For height 3: 2.56, so the rows sit at 2.56, 0 and -2.56.
        if (width > 2) initial_x -= 1.28f + 1.28f * (width - 3) ; //subtract half image if too much blocks.
        if (height > 2) initial_y += 1.28f + 1.28f * (height - 3); //subtract half image if too much blocks.

        for (int y = 0; y < height; y++)
        {
            for (int x = 0; x < width; x++)
            {              
                int kind = board[x, y];
                string name = string.Format("board_{0}_{1}", x, y);
                //create precious
                if (kind == 1)
                {
                    CreateBoardInst(new Vector3(x * scale_x + initial_x, y * scale_y + initial_y, 0.0f), name, x, y);
                }
                else
                {
                    CreateBoardInst(new Vector3(x * scale_x + initial_x, y * scale_y + initial_y, 0.0f), name, x, y);
                }              
            }
        }
    }

    //! 根據當前關卡，調整畫面大小以及與版面的邊距
    private void resetScale()
    {
        GameManager gameManager = Singleton<GameManager>.Instance;
        int height = gameManager.board.GetBoardHeight();
        // Only the height sets the scale: 7 or more gives 0.5, 6 gives 0.6, 5 gives 0.7, 4 gives
        // 0.8, and 3 or less gives 1.0.
        if(height > 6)
        {
            transform.localScale = new Vector3(0.5f, 0.5f, 1.0f);
        }
        else if (height > 5 && height <= 6)
        {
            transform.localScale = new Vector3(0.6f, 0.6f, 1.0f);
        }
        else if (height > 4 && height <= 5)
        {
            transform.localScale = new Vector3(0.7f, 0.7f, 1.0f);
        }
        else if (height > 3 && height <= 4)
        {
            transform.localScale = new Vector3(0.8f, 0.8f, 1.0f);
        }
        else
        {
            transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        }
    }
	// Update is called once per frame
	void Update () {
        // Copied every frame, so muting the shared audio box also silences this stage's effect
        // sounds right away.
        for (int i = 0; i < audios.Length; i++) audios[i].mute = ab.mute;
    }
}
