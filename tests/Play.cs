using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test plays from a fresh start of the program at the menu, with an empty save folder, and
/// reads what it printed.
/// </summary>
public abstract class Play : IDisposable
{
    protected readonly string saves = Path.Combine(Path.GetTempPath(), "onet-test-" + Guid.NewGuid().ToString("N"));
    readonly StringWriter output = new StringWriter();
    readonly TextWriter console = Console.Out;

    protected Play()
    {
        Directory.CreateDirectory(saves);
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", saves);
        Console.SetOut(output);
        Game.Start();
    }

    public void Dispose()
    {
        Console.SetOut(console);
        Directory.Delete(saves, true);
    }

    /// <summary>What was printed since the last call.</summary>
    protected string Printed()
    {
        var text = output.ToString();
        output.GetStringBuilder().Clear();
        return text;
    }

    protected static void Run(params string[] commands)
    {
        foreach (var command in commands)
            Game.Run(command);
    }

    protected static void Tap(int x, int y) => Game.Run($"tap {x} {y}");

    protected static string Scene => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;

    protected static Map Board => Map.instance;

    protected static Objective TileAt(int x, int y)
        => Board.objList.FirstOrDefault(o => o.transform.position == new Vector3(x, y, 0));

    /// <summary>The tiles by cell, "x,y,kind" each, in order.</summary>
    protected static string Tiles()
        => string.Join(" ", Board.objList.Select(o => $"{o.transform.position.x},{o.transform.position.y},{o.ID}").OrderBy(t => t));

    protected static Vector3[] Highlighted()
        => GameObject.FindGameObjectsWithTag("effect").Select(e => e.transform.position).Where(p => p != Vector3.one * 100).ToArray();

    protected string SavePath(string mode, FileType type) => Path.Combine(saves, mode + type + ".dat");

    protected SerializeGameData SavedData(string mode) => SerializeGameData.Parse(SavePath(mode, FileType.Data));

    /// <summary>
    /// Saves a game at that level with those tiles ("x,y,kind" each) and continues it from the
    /// menu's selection.
    /// </summary>
    protected void Deal(string mode, int level, string tiles, int life = 5, int timer = 0)
    {
        SerializeGameData.Write(SavePath(mode, FileType.Data), new SerializeGameData(level, 0, 3, 5, life, timer));
        var map = new SerializeGameData();
        foreach (var tile in tiles.Split(' '))
        {
            var v = tile.Split(',').Select(int.Parse).ToArray();
            map.objData.Add(new ObjectData(new Vector3(v[0], v[1], 0), v[2]));
        }
        SerializeGameData.Write(SavePath(mode, FileType.Map), map);
        Run("press Load " + mode, "press LoadWithSelection false");
    }
}
