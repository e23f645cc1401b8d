// The engine's part that Unity's scene and prefab files would do: builds each scene's objects,
// with the names, tags and settings that the scripts look up.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Every scene built here starts with a Main Camera and ends with an object named Button;
/// Game.Start installs Build as Engine.BuildScene, so each scene load calls it by name.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// The inner board is Columns by Rows cells; the ring of edge nodes sits on column 0 and
    /// Columns+1 and on row 0 and Rows+1, and Screen prints that whole 10 by 8 grid.
    /// </summary>
    public const int Columns = 8;
    public const int Rows = 6;

    /// <summary>Registers the prefabs and sprites that the scripts load from Resources.</summary>
    public static void AddResources()
    {
        // Engine.Build holds Awake back until the lambda ends, and AddResource takes each prefab
        // out of the scene list, so the closing awake pass and scene searches skip these objects.
        Engine.Build(() =>
        {
            // Each sprite is registered under the objective folder path, so
            // Resources.LoadAll("objective") returns all 96.
            for (int i = 0; i < 96; i++)
                Engine.AddResource("objective/objective_" + i, Asset<Sprite>("objective_" + i));

            var obj = new GameObject("obj");
            obj.AddComponent<SpriteRenderer>().sortingLayerName = "Object";
            obj.AddComponent<Objective>();
            Engine.AddResource("obj", obj);

            var line = new GameObject("line");
            line.AddComponent<SpriteRenderer>();
            line.AddComponent<SelfDestruction>().delay = 0.5f;
            Engine.AddResource("line", line);

            var reward = new GameObject("reward");
            reward.transform.position = new Vector3(-5, 0, 0);
            // The FlipIn clip's animation event calls Button.SetReward.
            reward.AddComponent<Animator>().AddEvent("FlipIn", "SetReward");
            // A Button beside an Animator is what makes this a card: Game's card command picks the
            // Buttons that have an Animator and numbers them by x position.
            reward.AddComponent<Button>();
            // The face is a child named card; Screen reads its Image sprite and asks the parent's
            // Animator whether the last trigger was FlipOut.
            var face = Child(reward, "card");
            face.AddComponent<Image>();
            face.AddComponent<RewardCard>();
            Engine.AddResource("reward", reward);
        });
    }

    /// <summary>The methods of Button that the scene's UI buttons call.</summary>
    public static string[] Buttons(string scene)
        => scene == "Menu" ? new[] { "Load", "LoadWithSelection", "CloseSelection", "BGM", "SFX", "Rate", "Link", "ShowRank", "ShowPopup", "HidePopup" }
        : scene == "Reward" ? new string[0]
        : new[] { "Shuffling", "Hint", "Pause", "Resume", "Restart", "NextLevel", "Home", "ShowRewardAds", "ShowPopup", "HidePopup", "BGM", "SFX" };

    public static void Build(string name)
    {
        MainCamera();
        // Arcade1 to Arcade10 run through the first five Gravity values twice, so Arcade7 gives (7
        // - 1) % 5 = 1. The number is cut after the prefix, so Arcade12 or Classic0 fails the
        // range check and throws.
        if (name == "Menu")
            Menu();
        else if (name == "Reward")
            Reward();
        else if (name == "Endless")
            Board(Gravity.Endless, 6);
        else if (name.StartsWith("Arcade") && int.TryParse(name.Substring(6), out var level) && level >= 1 && level <= 10)
            Board((Gravity)((level - 1) % 5), 8);
        else if (name.StartsWith("Classic") && int.TryParse(name.Substring(7), out level) && level >= 1 && level <= 15)
            Board(Gravity.None, 10);
        else
            throw new ArgumentException("no scene " + name);
        // Made last in every scene; Game.Press takes the first object named Button and calls only
        // the methods that Buttons lists for the active scene.
        new GameObject("Button").AddComponent<Button>();
    }

    static void MainCamera()
    {
        var camera = new GameObject("Main Camera") { tag = "MainCamera" };
        camera.AddComponent<Camera>();
        camera.AddComponent<GameSettings>();
    }

    static void Menu()
    {
        var ads = new GameObject("AdsControl").AddComponent<AdsControl>();
        // music gets the looping track, while sound has no clip and serves the one-shot effects
        // that AdsControl.PlaySoundFX plays.
        ads.music = ads.gameObject.AddComponent<AudioSource>();
        ads.music.clip = Asset<AudioClip>("music");
        ads.sound = ads.gameObject.AddComponent<AudioSource>();
        ads.buttonFX = Asset<AudioClip>("buttonFX");
        ads.objFX = Asset<AudioClip>("objFX");
        ads.coinFX = Asset<AudioClip>("coinFX");
        ads.wrongFX = Asset<AudioClip>("wrongFX");
        ads.loseFX = Asset<AudioClip>("loseFX");
        ads.winFX = Asset<AudioClip>("winFX");
        ads.starFX = Asset<AudioClip>("starFX");
        ads.rateLink = "https://example.com/rate";
        ads.topLink = "https://example.com/more";
        ads.botLink = "https://example.com/privacy";
        ads.backgroundArcade = Asset<Sprite>("background_arcade");
        ads.backgroundClassic = Asset<Sprite>("background_classic");
        ads.backgroundEndless = Asset<Sprite>("background_endless");
        ads.bannerId = "banner";
        ads.interstitialId = "interstitial";
        ads.rewardId = "reward";

        // With a null parent the bgm and sfx icons are root objects and stay visible here; Board
        // hangs them under the hidden pause popup instead.
        var ui = UI(null);
        ui.selection = Popup("selection");

        var ranking = Popup("ranking");
        // ScoreFetch gets one child group per mode, each holding five Text objects named score,
        // which Screen prints grouped under the mode's name.
        var fetch = ranking.AddComponent<ScoreFetch>();
        fetch.arcade = Scores(ranking, "arcade");
        fetch.classic = Scores(ranking, "classic");
        fetch.endless = Scores(ranking, "endless");
    }

    static GameObject Scores(GameObject ranking, string mode)
    {
        var group = Child(ranking, mode);
        for (int i = 0; i < 5; i++)
            Child(group, "score").AddComponent<Text>();
        return group;
    }

    static UIManager UI(GameObject parent)
    {
        var ui = new GameObject("UIManager").AddComponent<UIManager>();
        ui.bgm = Child(parent, "bgm").AddComponent<Image>();
        ui.sfx = Child(parent, "sfx").AddComponent<Image>();
        ui.bgmOn = Asset<Sprite>("bgmOn");
        ui.bgmOff = Asset<Sprite>("bgmOff");
        ui.sfxOn = Asset<Sprite>("sfxOn");
        ui.sfxOff = Asset<Sprite>("sfxOff");
        return ui;
    }

    /// <summary>
    /// The board: inner cells at columns 1..Columns and rows 1..Rows, first in the Map's children,
    /// then a ring of transparent nodes around them for paths round the edge.
    /// </summary>
    static void Board(Gravity gravity, int typeLength)
    {
        new GameObject("BG0").AddComponent<SpriteRenderer>();

        foreach (var name in new[] { "score_text", "shuffling_text", "hint_text", "level_text", "life_text" })
            new GameObject(name).AddComponent<Text>();
        new GameObject("fill_star").AddComponent<Image>();
        // Three HUD stars at x -1, 0 and 1 on row Rows+2, just above the edge ring; Screen orders
        // them by x.
        for (int i = -1; i <= 1; i++)
            Place(new GameObject("star") { tag = "star" }, i, Rows + 2).AddComponent<Image>();
        for (int i = 0; i < 2; i++)
        {
            var effect = new GameObject("effect") { tag = "effect" };
            // Parked at (100, 100, 100), off every board cell, so Screen marks no cell with an
            // effect until a script moves one.
            effect.transform.position = Vector3.one * 100;
            effect.AddComponent<SpriteRenderer>();
            effect.AddComponent<Rotate>().speed = 90;
            var explosion = new GameObject("explosion") { tag = "explosion" };
            explosion.transform.position = Vector3.one * 100;
            explosion.AddComponent<Animator>();
        }

        var gameover = Popup("gameoverPop");
        Child(gameover, "score_text").AddComponent<Text>();
        Child(gameover, "bestscore_text").AddComponent<Text>();
        var gameend = Popup("gameendPop");
        Child(gameend, "score_text").AddComponent<Text>();
        Child(gameend, "bestscore_text").AddComponent<Text>();
        for (int i = -1; i <= 1; i++)
        {
            var endstar = Place(Child(gameend, "endstar"), i, 0);
            endstar.tag = "endstar";
            endstar.AddComponent<Image>();
        }

        UI(Popup("pause"));
        Popup("video");

        var map = new GameObject("Map").AddComponent<Map>();
        map.gravity = gravity;
        map.typeLength = typeLength;
        map.gameoverPop = gameover;
        map.gameendPop = gameend;
        map.star_disable = Asset<Sprite>("star_disable");
        map.star_enable = Asset<Sprite>("star_enable");
        map.star_reward = Asset<Sprite>("star_reward");
        // 8 columns by 6 rows gives 48 white inner nodes; the ring on the border of the 10 by 8
        // grid adds 80 - 48 = 32 clear ones.
        for (int y = 1; y <= Rows; y++)
            for (int x = 1; x <= Columns; x++)
                Node(map, x, y, Color.white);
        for (int y = 0; y <= Rows + 1; y++)
            for (int x = 0; x <= Columns + 1; x++)
                if (x == 0 || y == 0 || x == Columns + 1 || y == Rows + 1)
                    Node(map, x, y, Color.clear);
    }

    static void Node(Map map, int x, int y, Color color)
    {
        var node = Place(Child(map.gameObject, "node"), x, y);
        node.AddComponent<SpriteRenderer>().color = color;
        node.AddComponent<Node>();
    }

    static void Reward()
    {
        new GameObject("RewardUI");
        var stage = new GameObject("RewardStage").AddComponent<RewardStage>();
        // One sprite per IReward member, named after it, in the order Enum.GetNames gives, which
        // is by the members' values.
        stage.rewardRender = Enum.GetNames(typeof(IReward)).Select(Asset<Sprite>).ToArray();
    }

    static GameObject Popup(string name)
    {
        var popup = new GameObject(name);
        // Popups start inactive, so Engine.Build's closing awake pass skips their scripts and
        // Screen leaves them out.
        popup.SetActive(false);
        return popup;
    }

    static GameObject Child(GameObject parent, string name)
    {
        var child = new GameObject(name);
        child.transform.parent = parent?.transform;
        return child;
    }

    static GameObject Place(GameObject go, float x, float y)
    {
        // z stays 0, since Screen finds tiles by comparing their positions exactly with cells at z
        // 0.
        go.transform.position = new Vector3(x, y, 0);
        return go;
    }

    /// <summary>
    /// Each call makes a new empty asset with only its name set, so two calls with one name give
    /// different objects; Screen tells sprites apart by name, except the stars, which it compares
    /// with map.star_enable itself.
    /// </summary>
    static T Asset<T>(string name) where T : UnityEngine.Object, new() => new T { name = name };
}
