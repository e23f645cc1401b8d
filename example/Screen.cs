// Prints what the player would see: the scene, the board with its HUD, open popups, the menu's
// sound icons and ranking, the reward cards.
using System;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public static class Screen
{
    /// <summary>
    /// Rebuilds the whole text on each call: the scene name, the board only while Map.instance is
    /// set, then the sound icons, the reward cards and each active popup in the order the objects
    /// were made.
    /// </summary>
    public static string Show()
    {
        var screen = new StringBuilder();
        screen.AppendLine("== " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name + " ==");
        var map = Map.instance;
        if (map != null)
            Board(screen, map);
        var ui = Engine.Scene.Select(go => go.GetComponent<UIManager>()).FirstOrDefault(u => u != null);
        // Board scenes also have a UIManager, so the map check keeps the icons to scenes without a
        // board.
        if (ui != null && ui.gameObject.activeInHierarchy && map == null)
            screen.AppendLine("music " + ui.bgm.sprite?.name + ", sound " + ui.sfx.sprite?.name);
        foreach (var card in Engine.Scene.Select(go => go.GetComponent<RewardCard>()).Where(c => c != null).OrderBy(c => c.transform.parent.position.x))
        {
            // A card counts as face down while its parent Animator's last trigger is FlipOut,
            // since the Animator keeps only that name.
            var hidden = card.GetComponentInParent<Animator>().state == "FlipOut";
            screen.AppendLine($"card at ({card.transform.parent.position.x:0.#}, {card.transform.parent.position.y:0.#}): "
                + (hidden ? "face down" : card.GetComponent<Image>().sprite?.name ?? "-"));
        }
        var popups = new[] { "gameoverPop", "gameendPop", "selection", "ranking", "pause", "video" };
        foreach (var popup in Engine.Scene.Where(go => popups.Contains(go.name) && go.activeInHierarchy))
        {
            screen.Append("[" + popup.name + "]");
            // The ranking's texts stand in a group a mode.
            foreach (var group in popup.GetComponentsInChildren<Text>().GroupBy(t => t.transform.parent == popup.transform ? t.name : t.transform.parent.name))
                screen.Append(" " + group.Key + ": " + string.Join(" ", group.Select(t => t.text)));
            foreach (var image in popup.GetComponentsInChildren<Image>().Where(i => i.gameObject.tag == "endstar"))
                screen.Append(" " + image.sprite?.name);
            screen.AppendLine();
        }
        return screen.ToString();
    }

    static void Board(StringBuilder screen, Map map)
    {
        screen.AppendLine($"score {map.scoreText.text}  level {map.levelText.text}  life {map.lifeText.text}  shuffles {map.shufflingText.text}  hints {map.hintText.text}");
        var fill = Engine.Scene.First(go => go.name == "fill_star").GetComponent<Image>().fillAmount;
        var stars = Engine.Scene.Where(go => go.tag == "star" && go.activeInHierarchy).OrderBy(go => go.transform.position.x)
            .Select(go => go.GetComponent<Image>().sprite == map.star_enable ? "*" : "-");
        // The bar is 20 wide: a fill of 0.37 gives (int)7.4 = 7 marks and 13 dots.
        screen.AppendLine($"time [{new string('#', (int)(fill * 20)).PadRight(20, '.')}] {map.timer:0}s  stars {string.Join("", stars)}");

        var effects = Engine.Scene.Where(go => go.tag == "effect").Select(go => go.transform.position).ToList();
        var lines = Engine.Scene.Where(go => go.name.StartsWith("line")).Select(go => go.transform.position).ToList();
        screen.Append("   ");
        for (int x = 0; x <= Scenes.Columns + 1; x++)
            screen.Append($"{x,3} ");
        screen.AppendLine();
        // Rows print from Rows+1 down to 0, so y grows upward, and every row includes the edge
        // ring.
        for (int y = Scenes.Rows + 1; y >= 0; y--)
        {
            screen.Append($"{y,2} ");
            for (int x = 0; x <= Scenes.Columns + 1; x++)
            {
                var cell = new Vector3(x, y, 0);
                // Tiles are matched by exact position, so one between cells matches none and is
                // counted below as moving.
                var tile = map.objList.FirstOrDefault(o => o.transform.position == cell);
                var marked = effects.Contains(cell);
                // A path part within half a unit on both axes marks the cell.
                var path = lines.Any(p => Math.Abs(p.x - x) <= 0.5f && Math.Abs(p.y - y) <= 0.5f);
                // A tile's ID wins over a path mark, which wins over an empty dot; brackets show
                // an effect on that cell, as in [ 3].
                var kind = tile != null ? tile.ID.ToString() : path ? "+" : ".";
                screen.Append(marked ? $"[{kind,2}]" : $" {kind,2} ");
            }
            screen.AppendLine();
        }
        // Any fractional coordinate means the tile is between cells, for example x 3.5 while it
        // slides.
        var moving = map.objList.Count(o => o.transform.position.x % 1 != 0 || o.transform.position.y % 1 != 0);
        if (moving > 0)
            screen.AppendLine(moving + " tiles moving");
    }
}
