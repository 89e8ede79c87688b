/// <summary>
/// Holds the current stage and its board across scenes, through Singleton.
/// </summary>
public class GameManager
{
    private int stage;
    public int gameOverNo;
    public int hintNo;
    public bool isTutorial;
    public GameStageBoard board;
    public game_stage_01 stage_now;

    /// <summary>
    /// Zero-based: stage 1 gives 0.
    /// </summary>
    public int callCurrentStage()
    {
        return stage;
    }

    /// <summary>
    /// Takes the one-based number that the stage prompt shows. Only stage 1 has the tutorial.
    /// </summary>
    public void ChangeStage(int stageNo)
    {
        stage = stageNo - 1;
        isTutorial = stage == 0;
    }

    /// <summary>
    /// Builds the current stage's board, the same on every replay since the generator is seeded
    /// with the stage. Stages 1 to 15 are 3x3 and each page of 15 is one size larger. A few random
    /// presses on all muffins make the zombies, so pressing the same tiles again clears them:
    /// hintNo is that number of presses and gameOverNo leaves three more.
    /// </summary>
    public void ResetBoard()
    {
        System.Random rnd = new System.Random(stage);
        int size = 3 + stage / 15;
        int[,] points = new int[size, size];
        for (int x = 0; x < size; x++)
        {
            for (int y = 0; y < size; y++)
            {
                points[x, y] = 1;
            }
        }
        for (int i = rnd.Next(size - 1); i > 0; i--)
        {
            points[rnd.Next(size), rnd.Next(size)] = 2;
        }
        board = new GameStageBoard(points);

        hintNo = 0;
        while (hintNo < 2 + stage % 4 || CheckStageClear())
        {
            int x = rnd.Next(size);
            int y = rnd.Next(size);
            if (board.IsRock(x, y)) continue;
            board.changePointsNearBy(x, y, 1);
            hintNo++;
        }
        gameOverNo = hintNo + 3;
    }

    /// <summary>
    /// True when no zombie is left.
    /// </summary>
    public bool CheckStageClear()
    {
        foreach (int kind in board.GetBoard())
        {
            if (kind == 0) return false;
        }
        return true;
    }

    public void onMouseClick(int x, int y)
    {
        stage_now.onMouseClick(x, y);
    }
}
