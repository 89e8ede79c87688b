/// <summary>
/// A stage's tiles as points[x, y]: 0 zombie, 1 muffin, 2 rock, other values bomb.
/// </summary>
public class GameStageBoard
{
    private int[,] points;

    public GameStageBoard(int[,] points)
    {
        this.points = points;
    }

    public int[,] GetBoard()
    {
        return points;
    }

    public int GetBoardWidth()
    {
        return points.GetLength(0);
    }

    public int GetBoardHeight()
    {
        return points.GetLength(1);
    }

    //! 座標是否在棋盤上
    public bool checkPoint(int x, int y)
    {
        return x >= 0 && y >= 0 && x < GetBoardWidth() && y < GetBoardHeight();
    }

    public bool IsRock(int x, int y)
    {
        return points[x, y] == 2;
    }

    /// <summary>
    /// The tiles at that distance in the four directions swap zombie and muffin. The tile itself,
    /// rocks and bombs stay, and points off the board are ignored.
    /// </summary>
    public void changePointsNearBy(int x, int y, int distance)
    {
        swapPoint(x + distance, y);
        swapPoint(x - distance, y);
        swapPoint(x, y + distance);
        swapPoint(x, y - distance);
    }

    private void swapPoint(int x, int y)
    {
        if (checkPoint(x, y) && points[x, y] < 2)
        {
            points[x, y] = 1 - points[x, y];
        }
    }
}
