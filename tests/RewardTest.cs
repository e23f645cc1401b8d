/*
 * Checks the reward stage in two ways, both against the save files in the test folder. The first
 * plays an Arcade level to its end, checks how the five cards are laid out, picks the leftmost one
 * and compares the save before and after. The second puts a fresh stage on a known save and calls
 * SetReward directly, then checks that only the matching stock grew.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class RewardTest : Play
{
    [Fact]
    public void APickedCardsRewardGoesIntoTheSaveAndTheNextLevelLoads()
    {
        // One pair of kind 5 in a row, so tapping both clears the whole board.
        Deal("Arcade", 1, "1,1,5 3,1,5");
        Tap(1, 1);
        Tap(3, 1);
        // The wait lets the cleared level finish before NextLevel opens the reward stage.
        Run("wait 6", "press NextLevel");
        var cards = RewardStage.instance.rewardCard;
        Assert.Equal(5, cards.Count);
        Assert.True(RewardStage.instance.AvaiableReward);
        Assert.All(cards, card => Assert.Equal("FlipOut", card.GetComponentInParent<Animator>().state));
        Assert.All(cards, card => Assert.Equal(4.5f, card.transform.parent.position.y));
        // Five distinct x values mean the cards stand side by side in one row at y 4.5.
        Assert.Equal(5, cards.Select(card => card.transform.parent.position.x).Distinct().Count());

        var before = SavedData("Arcade");
        var picked = cards.OrderBy(card => card.transform.parent.position.x).First();
        // The test takes card 1 to be the leftmost card by x.
        Run("card 1");
        var after = SavedData("Arcade");
        // Each comparison holds both ways: the picked kind's stock must grow, and no other kind's
        // stock may grow.
        Assert.Equal(picked.reward == IReward.Hint, after.hintTimes > before.hintTimes);
        Assert.Equal(picked.reward == IReward.Score, after.score > before.score);
        Assert.Equal(picked.reward == IReward.Shuffling, after.shufflingTimes > before.shufflingTimes);
        Assert.Equal(picked.reward == IReward.Life, after.life > before.life);

        Run("wait 2");
        Assert.Equal("Arcade2", Scene);
    }

    [Theory]
    [InlineData(IReward.Nothing)]
    [InlineData(IReward.Shuffling)]
    [InlineData(IReward.Hint)]
    [InlineData(IReward.Score)]
    [InlineData(IReward.Life)]
    public void EachRewardKindAddsToItsOwnStock(IReward reward)
    {
        var path = SavePath("Classic", FileType.Data);
        // The values are level, score, shuffles, hints, life and timer, in that order, matching
        // the subtractions below.
        SerializeGameData.Write(path, new SerializeGameData(6, 100, 2, 3, 4, 90));
        // The raw bytes are kept so that Nothing can be checked as leaving the file byte for byte
        // unchanged.
        var written = File.ReadAllBytes(path);
        var stage = new GameObject("stage").AddComponent<RewardStage>();
        stage.rewardMode = "Classic";

        stage.SetReward(reward);
        var data = SavedData("Classic");
        var added = new[] { data.shufflingTimes - 2, data.hintTimes - 3, data.score - 100, data.life - 4 };
        switch (reward)
        {
            case IReward.Nothing:
                Assert.Equal(written, File.ReadAllBytes(path));
                break;
            case IReward.Shuffling:
                Assert.InRange(added[0], 1, 2);
                break;
            case IReward.Hint:
                Assert.InRange(added[1], 1, 4);
                break;
            case IReward.Score:
                // The Score reward must be a multiple of the level, so at level 6 it lies between
                // 600 and 5994.
                Assert.InRange(added[2], 100 * 6, 999 * 6);
                Assert.Equal(0, added[2] % 6);
                break;
            case IReward.Life:
                Assert.Equal(1, added[3]);
                break;
        }
        // Exactly one stock changes, or none at all for Nothing.
        Assert.Equal(reward == IReward.Nothing ? 0 : 1, added.Count(a => a != 0));
        Assert.Equal(6, data.level);
    }
}
