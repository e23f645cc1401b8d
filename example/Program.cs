// The start: does the engine's part for the game's scripts. It starts the Menu scene, reads one
// command a line from standard input, turns it into taps and UI button presses, runs the frames
// and prints the screen after each.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Game
{
    public static void Main()
    {
        Start();
        Console.WriteLine(Screen.Show());
        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            if (line.Trim().Length == 0)
                continue;
            try
            {
                Run(line);
            }
            catch (Exception e) when (e is ArgumentException || e is FormatException)
            {
                Console.WriteLine(e.Message);
            }
            Console.WriteLine(Screen.Show());
        }
        Application.Quit();
    }

    /// <summary>Starts the program afresh at the Menu scene.</summary>
    public static void Start()
    {
        Engine.Reset();
        Singleton<AdsControl, AdsControl>.instance = null;
        Engine.BuildScene = Scenes.Build;
        Scenes.AddResources();
        UnityEngine.SceneManagement.SceneManager.LoadScene("Menu");
        Settle();
    }

    public static void Run(string command)
    {
        var words = command.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (words[0])
        {
            case "press" when words.Length >= 2:
                Press(words[1], words.ElementAtOrDefault(2));
                Settle();
                break;
            case "tap" when words.Length == 3:
                Tap(int.Parse(words[1]), int.Parse(words[2]));
                break;
            case "card" when words.Length == 2:
                var cards = Engine.Scene.Select(go => go.GetComponent<Button>()).Where(b => b != null && b.GetComponent<Animator>() != null)
                    .OrderBy(b => b.transform.position.x).ToList();
                var n = int.Parse(words[1]);
                if (n < 1 || n > cards.Count)
                    throw new ArgumentException("no card " + n);
                cards[n - 1].ShowReward();
                // Long enough for every card to flip over, before the next level loads.
                Engine.Run(1f);
                break;
            case "wait" when words.Length == 2:
                Engine.Run(float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture));
                break;
            default:
                throw new ArgumentException("commands: press METHOD [ARG], tap COL ROW, card N, wait SECONDS, quit");
        }
    }

    /// <summary>A UI button: calls the scene Button's public method, with a word, true/false or an object's name.</summary>
    static void Press(string name, string arg)
    {
        var button = Engine.Scene.FirstOrDefault(go => go.name == "Button")?.GetComponent<Button>();
        var method = typeof(Button).GetMethod(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
        if (button == null || method == null || !Scenes.Buttons(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name).Contains(name))
            throw new ArgumentException("no button " + name);
        var args = method.GetParameters().Select(p =>
            arg == null ? p.DefaultValue
            : p.ParameterType == typeof(bool) ? bool.Parse(arg)
            : p.ParameterType == typeof(GameObject) ? Engine.Scene.FirstOrDefault(go => go.name == arg) ?? throw new ArgumentException("no object " + arg)
            : (object)arg).ToArray();
        if (args.Any(a => a == DBNull.Value))
            throw new ArgumentException(name + " needs an argument");
        method.Invoke(button, args);
        Engine.Frame();
    }

    /// <summary>A tap on a board cell: press, hold a frame, release.</summary>
    public static void Tap(int column, int row)
    {
        Engine.Press(new Vector3(column, row, 0));
        Engine.Frame();
        Engine.Frame();
        Engine.Release();
        Engine.Frame();
    }

    /// <summary>Runs frames until nothing waits, ten seconds at most.</summary>
    static void Settle()
    {
        for (int i = 0; i < 600 && (i == 0 || !Engine.Idle); i++)
            Engine.Frame();
    }
}
