/*
 * Checks the board rules by dealing saved boards: the pair search, gravity closing up after a
 * match, the score list, each mode's starting stock, its last level, end stars, losing a life and
 * game over. Each test starts from the menu with an empty save folder, which Play prepares.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RulesTest : Play
{
    /// <summary>Each case: the board, then the pair asked for, searched from either end.</summary>
    [Theory]
    [InlineData("2,2,5 5,2,5 3,3,6 3,1,6", true)]                       // straight in a row
    [InlineData("3,1,5 3,4,5 2,2,6 4,3,6", true)]                       // straight in a column
    [InlineData("2,2,5 5,4,5 1,3,6 6,3,6", true)]                       // one turn
    [InlineData("2,1,5 5,1,5 3,1,6 4,1,6 2,2,7 5,2,7", true)]           // two turns round the edge
    [InlineData("2,2,5 5,4,5 2,4,6 5,2,6 1,3,7 6,3,7", true)]           // two turns through the middle
    [InlineData("2,2,5 5,2,5 3,2,6 4,2,6 2,1,7 2,3,7 5,1,8 5,3,8", false)] // a row, walled in
    [InlineData("1,1,5 2,2,5 2,1,9 1,2,9", false)]                     // the corner
    [InlineData("3,1,5 3,4,5 3,2,6 3,3,7 2,4,9 4,4,9 3,5,6", false)]   // a column, walled in
    public void APairIsJoinedByAPathOfAtMostThreeLines(string tiles, bool joined)
    {
        // The pair is the two tiles of kind 5; the other tiles stand as walls or fillers.
        Deal("Classic", 1, tiles);
        var pair = Board.objList.Where(o => o.ID == 5).ToArray();
        Board.UpdateNode();
        bool found = false, back = false;
        // A new Matrix is used for each direction, and the result comes back through the ref flag,
        // so a path must be found both ways or neither.
        new Matrix().BFSearch(ref found, pair[0], pair[1], false);
        new Matrix().BFSearch(ref back, pair[1], pair[0], false);
        Assert.Equal(new[] { joined, joined }, new[] { found, back });
    }

    /// <summary>Arcade2 pulls up, Arcade4 left and Arcade5 right; both places may stand in one line.</summary>
    [Theory]
    [InlineData(2, "3,1,6 3,2,5 3,3,7 3,4,5 3,5,8", "3 2", "3 4", "3,3,6 3,4,7 3,5,8")]
    [InlineData(4, "1,1,5 2,1,6 3,1,5 4,1,7 5,1,8", "1 1", "3 1", "1,1,6 2,1,7 3,1,8")]
    [InlineData(5, "5,1,6 6,1,7 7,1,5 8,1,5", "7 1", "8 1", "7,1,6 8,1,7")]
    public void TilesCloseUpTowardTheGravitySide(int level, string tiles, string first, string second, string closed)
    {
        // At level 2 the pair at 3,2 and 3,4 leaves, and 6 and 7 shift up to 3,3 and 3,4 while 8
        // stays at 3,5. At level 4 the tiles left of x 5 close leftward into 1 to 3.
        Deal("Arcade", level, tiles);
        Run("tap " + first, "tap " + second, "wait 1.5");
        // Tiles is sorted, so the expected string is written in sorted order.
        Assert.Equal(closed, Tiles());
    }

    [Fact]
    public void TheScoreListKeepsTheBestFiveOnceEachAndNoZero()
    {
        Deal("Classic", 1, "1,1,5 3,1,5");
        // A 0 is dropped and 50 is kept once. 5 and 10 are pushed out by the higher scores, which
        // leaves 20 to 60.
        foreach (var score in new[] { 0, 50, 50, 10, 20, 30, 40, 5, 60 })
        {
            Board.score = score;
            Board.SaveScore();
        }
        // Only the set matters, so the list is sorted before comparing.
        Assert.Equal(new[] { 20, 30, 40, 50, 60 }, Board.scoreList.OrderBy(s => s));
    }

    [Theory]
    [InlineData("Arcade", 3, 5, 5)]
    [InlineData("Classic", 6, 6, 5)]
    [InlineData("Endless", 15, 50, 1)]
    public void ANewGameGetsItsModesStock(string mode, int shuffles, int hints, int lives)
    {
        // With no save, Load starts a new game at level 1.
        Run("press Load " + mode);
        Assert.Equal(new[] { shuffles, hints, lives, 1 }, new[] { Board.shufflingTimes, Board.hintTimes, Board.life, Board.level });
    }

    [Theory]
    [InlineData("Arcade", 10, 10)]
    [InlineData("Classic", 10, 11)]
    [InlineData("Classic", 15, 15)]
    public void TheLevelStopsAtTheModesLast(string mode, int level, int next)
    {
        // Arcade at level 10 stays at 10, Classic at 10 moves on to 11, and Classic at 15 stays at
        // 15.
        Deal(mode, level, "1,1,5 3,1,5");
        Tap(1, 1);
        Tap(3, 1);
        Run("wait 6");
        Assert.Equal(next, SavedData(mode).level);
    }

    /// <summary>Each lit end star adds a tenth, by the time left against the thresholds.</summary>
    [Theory]
    [InlineData(60, 0, 5000)]
    [InlineData(100, 1, 5500)]
    [InlineData(200, 2, 6050)]
    [InlineData(280, 3, 6655)]
    public void EndStarsAddATenthEachAndLeavingWaitsForThem(int timeLeft, int stars, int score)
    {
        // The timer value is the time left on the clock, and kind 0 is the pair.
        Deal("Arcade", 1, "1,1,0 3,1,0", timer: timeLeft);
        Tap(1, 1);
        Tap(3, 1);
        // The first Home keeps the scene while the end stars count; only the second one reaches
        // the menu.
        Run("press Home");
        Assert.Equal("Arcade1", Scene);
        // With 280 seconds left, three stars light, and 5000 times 1.1 three times gives 6655.
        Assert.Equal(stars, GameObject.FindGameObjectsWithTag("endstar").Count(s => s.GetComponent<Image>().sprite == Board.star_reward));
        Assert.Equal(score, Board.score);
        Assert.Equal(score, SavedData("Arcade").score);
        Run("press Home");
        Assert.Equal("Menu", Scene);
    }

    [Fact]
    public void LosingALifeRestoresTheBoardsStartingStock()
    {
        Run("press Load Classic", "press Hint");
        // The hinted pair is found by matching tile positions against the highlighted effects.
        var hinted = Board.objList.Where(o => Highlighted().Contains(o.transform.position)).ToArray();
        Tap((int)hinted[0].transform.position.x, (int)hinted[0].transform.position.y);
        Tap((int)hinted[1].transform.position.x, (int)hinted[1].transform.position.y);
        Assert.True(Board.score > 0);
        // Waiting 301 seconds runs out the time and costs a life.
        Run("wait 301");
        var saved = SavedData("Classic");
        // Score goes back to 0, and hints and shuffles go back to Classic's starting 6, while life
        // falls from 5 to 4.
        Assert.Equal(new[] { 0, 6, 6, 4 }, new[] { saved.score, saved.hintTimes, saved.shufflingTimes, saved.life });
    }

    [Fact]
    public void LosingTheLastLifeDeletesTheSavesAndEndlessForgetsItsKinds()
    {
        // Leaving with Home true saves the game and stores the Endless kinds count.
        Run("press Load Endless", "press Home true");
        Assert.True(PlayerPrefs.GetInt("EndlessTypeLength") > 0);
        // Endless starts with one life, so running out the time ends the game.
        Run("press Load Endless", "press LoadWithSelection false", "wait 301");
        Assert.True(Board.gameoverPop.activeSelf);
        Assert.False(File.Exists(SavePath("Endless", FileType.Data)));
        Assert.False(File.Exists(SavePath("Endless", FileType.Map)));
        // The -1 default comes back only if the key has been deleted.
        Assert.Equal(-1, PlayerPrefs.GetInt("EndlessTypeLength", -1));
    }
}
