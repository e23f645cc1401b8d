/*
 * Drives the main menu through the Play fixture: its start state, the music and sound switches
 * kept in PlayerPrefs, and the rate and link buttons that print their URLs. It also covers
 * starting or continuing a mode through the selection popup and the ranking popup that reads each
 * mode's score file.
 */
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTest : Play
{
    [Fact]
    public void StartsAtTheMenuWithMusicBannerAndSoundIcons()
    {
        // Output since start-up: the menu loops music and shows the banner.
        var printed = Printed();
        Assert.Equal("Menu", Scene);
        Assert.Contains("[sound] music (looped)", printed);
        Assert.Contains("[ad] banner shown", printed);
        Assert.Equal("bgmOn", UIManager.instance.bgm.sprite.name);
        Assert.Equal("sfxOn", UIManager.instance.sfx.sprite.name);
    }

    [Fact]
    public void MusicAndSoundToggleOffAndOn()
    {
        Printed();
        Run("press BGM");
        // Read with default 1, so 0 proves the switch wrote the key.
        Assert.Equal(0, PlayerPrefs.GetInt("bgm", 1));
        Assert.Equal("bgmOff", UIManager.instance.bgm.sprite.name);
        Assert.Contains("[sound] music muted", Printed());

        Run("press SFX");
        Assert.Equal("sfxOff", UIManager.instance.sfx.sprite.name);
        Printed();
        // With sound off, pressing Rate plays no buttonFX.
        Run("press Rate");
        Assert.DoesNotContain("buttonFX", Printed());

        // Switching both back on restarts the music and restores button sounds.
        Run("press BGM", "press SFX", "press Rate");
        Assert.Equal(new[] { "bgmOn", "sfxOn" }, new[] { UIManager.instance.bgm.sprite.name, UIManager.instance.sfx.sprite.name });
        var printed = Printed();
        Assert.Contains("[sound] music (looped)", printed);
        Assert.Contains("[sound] buttonFX", printed);
    }

    [Fact]
    public void RateAndLinksOpenTheirPages()
    {
        Printed();
        // Link true opens the top link and false the bottom one, in the order pressed.
        Run("press Rate", "press Link true", "press Link false");
        var urls = Printed().Split('\n').Where(l => l.StartsWith("[url]")).ToArray();
        Assert.Equal(new[] { "[url] " + AdsControl.instance.rateLink, "[url] " + AdsControl.instance.topLink, "[url] " + AdsControl.instance.botLink }, urls);
    }

    [Fact]
    public void ANewGameStartsAtTheModesFirstLevel()
    {
        Printed();
        Run("press Load Classic");
        Assert.Equal("Classic1", Scene);
        Assert.Equal("Classic", PlayerPrefs.GetString("PlayMode"));
        Assert.Contains("[ad] banner hidden", Printed());
        // A tile on each inner cell, each kind in pairs.
        Assert.Equal(Scenes.Columns * Scenes.Rows, Board.objList.Select(o => o.transform.position)
            .Where(p => p.x >= 1 && p.x <= Scenes.Columns && p.y >= 1 && p.y <= Scenes.Rows).Distinct().Count());
        Assert.All(Board.objList.GroupBy(o => o.ID), kind => Assert.Equal(0, kind.Count() % 2));
        Assert.Equal(1, SavedData("Classic").level);
        // Starting a game writes level 1 and a map file at once.
        Assert.True(File.Exists(SavePath("Classic", FileType.Map)));
    }

    [Fact]
    public void ASavedGameIsContinuedOrRestartedFromTheSelection()
    {
        Deal("Arcade", 6, "1,1,5 3,1,5 1,3,7 2,3,7");
        Run("press Home true");

        // With a save present, Load opens the selection popup in the menu instead of a scene.
        Run("press Load Arcade");
        Assert.Equal("Menu", Scene);
        Assert.True(UIManager.instance.selection.activeSelf);
        Run("press CloseSelection");
        Assert.False(UIManager.instance.selection.activeSelf);

        Run("press Load Arcade", "press LoadWithSelection false");
        Assert.Equal("Arcade6", Scene);
        // The tiles come back listed by position, not in deal order.
        Assert.Equal("1,1,5 1,3,7 2,3,7 3,1,5", Tiles());

        // Choosing a restart drops the save and deals a full Arcade level 1.
        Run("press Home true", "press Load Arcade", "press LoadWithSelection true");
        Assert.Equal("Arcade1", Scene);
        Assert.Equal(1, Board.level);
        Assert.Equal(Scenes.Columns * Scenes.Rows, Board.objList.Count);
    }

    [Fact]
    public void TheRankingShowsEachModesTopFiveHighestFirst()
    {
        // Writes an unordered list of ints; the ranking shows it highest first, padded with "-" to
        // five rows.
        using (var stream = File.Create(SavePath("Arcade", FileType.Score)))
            new BinaryFormatter().Serialize(stream, new List<int> { 300, 5000, 40 });

        Run("press ShowRank ranking");
        var ranking = GameObject.Find("ranking").GetComponent<ScoreFetch>();
        Assert.Equal(new[] { "5000", "300", "40", "-", "-" }, ranking.arcade.GetComponentsInChildren<Text>().Select(t => t.text));
        // Modes with no score file show only "-".
        Assert.All(ranking.classic.GetComponentsInChildren<Text>().Concat(ranking.endless.GetComponentsInChildren<Text>()), t => Assert.Equal("-", t.text));

        Run("press HidePopup ranking");
        Assert.Null(GameObject.Find("ranking"));

        SerializeGameData.Write(SavePath("Endless", FileType.Score), new SerializeGameData());
        // A score file holding SerializeGameData instead of a score list makes GetScore throw.
        Assert.Throws<SerializationException>(() => ranking.GetScore(SavePath("Endless", FileType.Score), new Text[5]));
    }
}
