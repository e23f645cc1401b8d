/*
 * Checks that with no save the Classic level reads as 1, and that the save path lies in the test's
 * temporary folder. It then checks that every written field reads back in order and that GetLevel
 * then reports the saved level.
 */
using UnityEngine;
using Xunit;

public class SaveTest : Play
{
    [Fact]
    public void AWrittenSaveIsReadBackFromThePersistentFolder()
    {
        Assert.Equal(1, SerializeGameData.GetLevel("Classic"));

        var path = SerializeGameData.GetPath("Classic", FileType.Data);
        Assert.StartsWith(saves, path);
        SerializeGameData.Write(path, new SerializeGameData(7, 1200, 2, 3, 4, 90));

        var read = SerializeGameData.Parse(path);
        Assert.Equal(new[] { 7, 1200, 2, 3, 4, 90 }, new[] { read.level, read.score, read.shufflingTimes, read.hintTimes, read.life, read.timer });
        Assert.Equal(7, SerializeGameData.GetLevel("Classic"));
    }
}
