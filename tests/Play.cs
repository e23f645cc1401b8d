using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test plays from a fresh start of the program, with an empty save folder.
/// </summary>
public abstract class Play : IDisposable
{
    protected readonly string saves = Path.Combine(Path.GetTempPath(), "onet-test-" + Guid.NewGuid().ToString("N"));
    protected readonly StringWriter output = new StringWriter();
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

    protected static void Run(params string[] commands)
    {
        foreach (var command in commands)
            Game.Run(command);
    }

    protected static string Scene => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;

    protected static Map Board => Map.instance;

    protected static Objective TileAt(int x, int y)
        => Board.objList.FirstOrDefault(o => o.transform.position == new Vector3(x, y, 0));

    protected string Save(string mode, FileType type) => Path.Combine(saves, mode + type + ".dat");
}
