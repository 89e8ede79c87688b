using System;
using System.Linq;
using Xunit;

// The engine's state is static: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class RuleTests
{
    [Fact]
    public void APressSwapsTheFourNeighboursOnly()
    {
        // points[x, y]: 0 zombie, 1 muffin, 2 rock.
        GameStageBoard board = new GameStageBoard(new int[,] { { 0, 1, 1 }, { 1, 1, 2 }, { 1, 0, 1 } });
        board.changePointsNearBy(1, 1, 1);
        Assert.Equal(new int[,] { { 0, 0, 1 }, { 0, 1, 2 }, { 1, 1, 1 } }, board.GetBoard());
        // Off-board neighbours of a corner are ignored.
        board.changePointsNearBy(0, 0, 1);
        Assert.Equal(new int[,] { { 0, 1, 1 }, { 1, 1, 2 }, { 1, 1, 1 } }, board.GetBoard());
        Assert.True(board.IsRock(1, 2));
        Assert.False(board.IsRock(0, 0));
        Assert.True(board.checkPoint(2, 2));
        Assert.False(board.checkPoint(3, 0));
        Assert.False(board.checkPoint(0, -1));
    }

    [Fact]
    public void TheStageIsClearWhenNoZombieIsLeft()
    {
        GameManager manager = new GameManager();
        manager.board = new GameStageBoard(new int[,] { { 1, 2 }, { 3, 1 } });
        Assert.True(manager.CheckStageClear());
        manager.board.GetBoard()[1, 1] = 0;
        Assert.False(manager.CheckStageClear());
    }

    [Fact]
    public void EveryStageIsTheSameOnReplayAndCanBeClearedWithinItsStepLimit()
    {
        GameManager manager = new GameManager();
        for (int n = 1; n <= 75; n++)
        {
            manager.ChangeStage(n);
            Assert.Equal(n - 1, manager.callCurrentStage());
            Assert.Equal(n == 1, manager.isTutorial);
            manager.ResetBoard();
            int[,] first = (int[,])manager.board.GetBoard().Clone();
            manager.ResetBoard();
            Assert.Equal(first, manager.board.GetBoard());
            Assert.Equal(3 + (n - 1) / 15, first.GetLength(0));
            Assert.Contains(0, first.Cast<int>());
            Assert.InRange(Fewest(first, 0), 1, manager.gameOverNo);
        }
    }

    /// <summary>
    /// The fewest presses, from tile i on in row order, that leave no zombie. Once the tile below a
    /// point is decided, nothing else can change that point, so its press is forced.
    /// </summary>
    static int Fewest(int[,] b, int i)
    {
        int w = b.GetLength(0), h = b.GetLength(1), x = i % w, y = i / w;
        if (i == w * h) return Enumerable.Range(0, w).Any(c => b[c, h - 1] == 0) ? 999 : 0;
        int best = 999;
        foreach (bool press in new[] { false, true })
        {
            if (y > 0 && b[x, y - 1] != 2 && press != (b[x, y - 1] == 0) || press && b[x, y] == 2) continue;
            int[,] next = (int[,])b.Clone();
            if (press) new GameStageBoard(next).changePointsNearBy(x, y, 1);
            best = Math.Min(best, Fewest(next, i + 1) + (press ? 1 : 0));
        }
        return best;
    }
}
