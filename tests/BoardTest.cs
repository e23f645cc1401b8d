/*
 * Plays the board through the inherited Play fixture. Each test deals a layout for a mode and
 * level, taps cells, presses buttons and advances time with script lines, then checks tiles,
 * score, stocks, popups, printed sound and ad lines, and saved files. Layouts are written and read
 * back as space-separated "x,y,kind" entries. A bare Printed() call is used to drop earlier
 * output, so the next check sees only the lines that the following steps print.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class BoardTest : Play
{
    // Kinds 4 and 9 block each other in the top right corner: neither pair has a path.
    const string Corner = "7,5,4 8,6,4 8,5,9 7,6,9";

    [Fact]
    public void APairAlongAPathGoesAndScoresAWrongPairOnlyMovesTheSelection()
    {
        Deal("Classic", 1, "1,1,5 3,1,5 1,3,6 2,3,6 " + Corner);
        var tiles = Tiles();
        Printed();

        // Five taps follow, and the sound check below pins their output to one objFX then three
        // wrongFX.
        Tap(1, 1);
        // A second tap on the selected tile keeps it as the only highlight.
        Tap(1, 1);
        Assert.Equal(new[] { new Vector3(1, 1, 0) }, Highlighted());
        // Kind 6 against kind 5, so the selection just moves to the new tile.
        Tap(1, 3);
        Assert.Equal(new[] { new Vector3(1, 3, 0) }, Highlighted());
        // Both are kind 4, but the Corner layout blocks their path, so no pair forms and the
        // selection moves to 8,6.
        Tap(7, 5);
        Tap(8, 6);
        Assert.Equal(new[] { new Vector3(8, 6, 0) }, Highlighted());
        Assert.Equal(tiles, Tiles());
        Assert.Equal(0, Board.score);
        Assert.Equal(new[] { "[sound] objFX", "[sound] wrongFX", "[sound] wrongFX", "[sound] wrongFX" }, Printed().Trim().Split('\n'));

        Tap(1, 1);
        // Same kind 5 with 2,1 empty, so a straight path along row 1 joins them.
        Tap(3, 1);
        Assert.Null(TileAt(1, 1));
        Assert.Null(TileAt(3, 1));
        Assert.Contains(Engine.Scene, go => go.name == "line(Clone)" && go.transform.position.y == 1);
        Assert.Equal(new[] { 1f, 3f }, GameObject.FindGameObjectsWithTag("explosion").Select(e => e.transform.position.x).OrderBy(x => x));
        Assert.Contains("[sound] coinFX", Printed());
        Run("wait 1");
        // Expected 5000 × (1 + 5) = 30000, the same figure the label shows; the line clone is gone
        // after the wait.
        Assert.Equal(5000 * (1 + 5), Board.score);
        Assert.Equal("30000", Board.scoreText.text);
        Assert.DoesNotContain(Engine.Scene, go => go.name == "line(Clone)");
    }

    [Fact]
    public void OnAGravityBoardTheTilesAboveSlideDownIntoThePlaces()
    {
        // Arcade3 pulls down.
        Deal("Arcade", 3, "3,1,5 5,1,5 3,2,6 3,3,7 5,2,6 8,6,7");
        Assert.Equal(Gravity.Down, Board.gravity);
        // Removing the kind-5 pair empties the bottom cell of columns 3 and 5, and input stays
        // disabled while tiles fall.
        Tap(3, 1);
        Tap(5, 1);
        Assert.True(Board.gameLogic.disableEvent);
        Run("wait 1.5");
        // Each tile above a gap drops one cell: 3,2→3,1 and 3,3→3,2, then 5,2→5,1, while 8,6
        // stays.
        Assert.Equal("3,1,6 3,2,7 5,1,6 8,6,7", Tiles());

        // The kind-6 tiles now sit at 3,1 and 5,1, and after they go, 3,2 falls to 3,1.
        Tap(3, 1);
        Tap(5, 1);
        Run("wait 1.5");
        Assert.Equal("3,1,7 8,6,7", Tiles());
    }

    [Fact]
    public void EndlessRefillsTheTwoPlacesWithANewPairAndAddsTime()
    {
        Deal("Endless", 1, "1,1,5 2,1,5 4,4,1 6,6,1");
        var old = new[] { TileAt(1, 1), TileAt(2, 1) };
        Tap(1, 1);
        var timer = Board.timer;
        Tap(2, 1);
        Assert.True(Board.timer > timer);
        // The count stays at four because two new tiles of one kind fill the same two cells.
        Assert.Equal(4, Board.objList.Count);
        var refill = new[] { TileAt(1, 1), TileAt(2, 1) };
        Assert.DoesNotContain(refill[0], old);
        Assert.DoesNotContain(refill[1], old);
        Assert.Equal(refill[0].ID, refill[1].ID);
        Run("wait 1");
        Assert.Equal("Endless", Scene);
        Assert.False(Board.gameendPop.activeSelf);
    }

    [Fact]
    public void AStalledBoardReshufflesForFree()
    {
        // Kinds 4 and 9 sit crosswise in the 2×2 block at 1,1, so once 5,5 and 6,5 go, neither
        // pair has a path.
        Deal("Classic", 1, "5,5,3 6,5,3 1,1,4 2,2,4 2,1,9 1,2,9");
        Tap(5, 5);
        Tap(6, 5);
        Assert.True(Board.gameLogic.disableEvent);
        Run("wait 1");
        Assert.Contains(Board.objList, o => o.transform.position.x < 1);
        // Waits up to 30 seconds for input to return, which ends the reshuffle.
        for (int i = 0; i < 30 && Board.gameLogic.disableEvent; i++)
            Run("wait 1");
        Assert.Equal("1,1 1,2 2,1 2,2", string.Join(" ", Tiles().Split(' ').Select(t => t.Substring(0, 3))));
        // Still 3, while a pressed shuffle lowers it to 2, so the automatic reshuffle cost
        // nothing.
        Assert.Equal(3, Board.shufflingTimes);
    }

    [Fact]
    public void AHintShowsAPairThatHasAPath()
    {
        // The corner pairs are blocked, so the hint can only show 1,1 and 3,1.
        Deal("Classic", 1, Corner + " 1,1,5 3,1,5");
        Run("press Hint");
        Assert.Equal(new[] { new Vector3(1, 1, 0), new Vector3(3, 1, 0) }, Highlighted().OrderBy(p => p.x));
        Assert.Equal(4, Board.hintTimes);
        Assert.Equal("4", Board.hintText.text);
    }

    [Fact]
    public void AShuffleDealsTheTilesOntoTheSamePlaces()
    {
        Deal("Classic", 1, "1,1,5 3,1,5 1,3,6 2,3,6 4,4,7 5,4,7");
        var tiles = Tiles();
        Run("press Shuffling");
        Assert.Equal(2, Board.shufflingTimes);
        Assert.Equal("2", Board.shufflingText.text);
        // Cells are kept while kinds may move; the sorted kinds show none were added or lost.
        Assert.Equal(tiles.Split(' ').Select(t => t.Substring(0, 3)), Tiles().Split(' ').Select(t => t.Substring(0, 3)));
        Assert.Equal(new[] { 5, 5, 6, 6, 7, 7 }, Board.objList.Select(o => o.ID).OrderBy(i => i));
    }

    [Fact]
    public void PauseStopsTheClockAndTapsAndShowsTheBannerUntilResumed()
    {
        Deal("Classic", 1, "1,1,5 3,1,5 1,3,6 2,3,6");
        Printed();
        Run("press Pause pause");
        Assert.True(GameObject.Find("pause").activeSelf);
        Assert.Contains("[ad] banner shown", Printed());
        var timer = Board.timer;
        // The timer read before this two-second wait must be unchanged after it.
        Run("wait 2");
        Tap(1, 1);
        // Both presses are ignored while paused, leaving 3 shuffles and 5 hints.
        Run("press Shuffling", "press Hint");
        Assert.Equal(timer, Board.timer);
        Assert.Empty(Highlighted());
        Assert.Equal(new[] { 3, 5 }, new[] { Board.shufflingTimes, Board.hintTimes });

        Run("press Resume pause");
        Assert.Null(GameObject.Find("pause"));
        Assert.Contains("[ad] banner hidden", Printed());
        Run("wait 1");
        Assert.True(Board.timer < timer);
    }

    [Fact]
    public void StarsGoOutWithTimeAndATimeOutCostsALife()
    {
        Deal("Classic", 1, "1,1,5 3,1,5 1,3,6 2,3,6");
        Tap(1, 1);
        Tap(3, 1);
        // After 60 seconds, ordered left to right, two stars are lit and the right one is out.
        Run("wait 60");
        Assert.Equal(new[] { true, true, false }, GameObject.FindGameObjectsWithTag("star").OrderBy(s => s.transform.position.x)
            .Select(s => s.GetComponent<Image>().sprite == Board.star_enable));
        Printed();

        // 300 seconds in all run the clock out.
        Run("wait 240");
        var printed = Printed();
        Assert.Contains("[sound] loseFX", printed);
        Assert.Contains("[ad] interstitial shown", printed);
        Assert.True(Board.gameoverPop.activeSelf);
        Run("wait 2");
        Assert.Equal("30000", Board.gameoverPop.transform.Find("score_text").GetComponent<Text>().text);
        Assert.Equal(4, SavedData("Classic").life);
        Assert.Equal(30000, PlayerPrefs.GetInt("ClassicBestscore"));
        Assert.Contains(30000, Board.scoreList);
        // The map is removed on the loss, and quitting afterwards does not write one again.
        Assert.False(File.Exists(SavePath("Classic", FileType.Map)));
        Application.Quit();
        Assert.False(File.Exists(SavePath("Classic", FileType.Map)));
    }

    [Fact]
    public void AClearedBoardWinsTheLevelAndLeadsToTheRewardStage()
    {
        Deal("Arcade", 1, "1,1,5 3,1,5");
        Printed();
        Tap(1, 1);
        Tap(3, 1);
        Assert.Contains("[sound] winFX", Printed());
        Run("wait 6");
        Assert.True(Board.gameendPop.activeSelf);
        Assert.All(GameObject.FindGameObjectsWithTag("endstar"), s => Assert.Equal(Board.star_reward, s.GetComponent<Image>().sprite));
        var saved = SavedData("Arcade");
        Assert.Equal(2, saved.level);
        Assert.Equal(39930, saved.score);
        Assert.Equal(39930, PlayerPrefs.GetInt("ArcadeBestscore"));
        Assert.False(File.Exists(SavePath("Arcade", FileType.Map)));

        Run("press NextLevel");
        Assert.Equal("Reward", Scene);
    }

    [Fact]
    public void RestartDealsTheLevelAgainFromItsStartingStock()
    {
        // Loading Classic deals a full level with 6 hints; one is used here.
        Run("press Load Classic", "press Hint");
        Assert.Equal(5, Board.hintTimes);
        Printed();
        Run("press Pause pause", "press Restart");
        Assert.Contains("[scene] Classic1", Printed());
        Assert.Equal(6, Board.hintTimes);
        Assert.Equal(Scenes.Columns * Scenes.Rows, Board.objList.Count);
    }

    [Fact]
    public void HomeKeepsTheBoardOnlyWhenItSaves()
    {
        Deal("Classic", 1, "1,1,5 3,1,5 1,3,6 2,3,6");
        Tap(1, 1);
        Tap(3, 1);
        // Without saving, the reload brings back the four-tile map as dealt.
        Run("press Home false");
        Assert.Equal("Menu", Scene);
        Run("press Load Classic", "press LoadWithSelection false");
        Assert.Equal(4, Board.objList.Count);

        Tap(1, 1);
        Tap(3, 1);
        // Saving keeps the two tiles left and the 30000 score.
        Run("press Home true");
        Assert.Equal("Menu", Scene);
        Run("press Load Classic", "press LoadWithSelection false");
        Assert.Equal("1,3,6 2,3,6", Tiles());
        Assert.Equal(30000, Board.score);

        // A cleared board leaves no map, so the next level is dealt afresh.
        Tap(1, 3);
        Tap(2, 3);
        // The six-second wait lets the win finish before saving and loading.
        Run("wait 6", "press Home true", "press Load Classic", "press LoadWithSelection false");
        Assert.Equal(Scenes.Columns * Scenes.Rows, Board.objList.Count);
    }

    [Fact]
    public void QuittingSavesTheGame()
    {
        Deal("Classic", 1, "1,1,5 3,1,5 1,3,6 2,3,6");
        Tap(1, 1);
        Tap(3, 1);
        // Quitting mid-level writes the two tiles left and the score.
        Application.Quit();
        Assert.Equal(2, SerializeGameData.Parse(SavePath("Classic", FileType.Map)).objData.Count);
        Assert.Equal(30000, SavedData("Classic").score);

        Tap(1, 3);
        Tap(2, 3);
        Application.Quit();
        Assert.False(File.Exists(SavePath("Classic", FileType.Map)));
    }

    [Fact]
    public void TheRewardedVideoPlaysFromItsPopupAndThePlayGoesOn()
    {
        Deal("Classic", 1, "1,1,5 3,1,5 1,3,6 2,3,6");
        // The video popup opens from Pause; watching the ad closes it and re-enables input.
        Run("press Pause video");
        Assert.True(GameObject.Find("video").activeSelf);
        Printed();
        Run("press ShowRewardAds video");
        Assert.Contains("[ad] rewarded video shown", Printed());
        Assert.Null(GameObject.Find("video"));
        Assert.False(Board.gameLogic.disableEvent);
    }
}
