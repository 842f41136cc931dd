// Plays Unity's input part: one command line becomes the touches, clicks, keys and time the engine
// would deliver; `show` tells what the player sees.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static class Commands
{
    // Seconds of play after each action, as a player takes between two moves.
    public static float Pace = 1f;

    public static void Start()
    {
        Scenes.Register();
        UnityEngine.SceneManagement.SceneManager.LoadScene("Main");
        Engine.Step();
    }

    /// <summary>
    /// Runs one command line and returns "" on success, or a message naming what could not be
    /// found. Every action except wait and show is followed by Pace seconds of frames, so
    /// animations and delays settle before the next line, as they would between a player's moves.
    /// </summary>
    public static string Do(string line)
    {
        var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // A blank line does nothing and lets no time pass.
        if (words.Length == 0) return "";
        var arg = words.Length > 1 ? words[1] : "";
        switch (words[0])
        {
            case "click":
                var button = Find<Button>(arg);
                if (button == null || !button.interactable) return "no button " + arg;
                Engine.PointerClick(button.gameObject);
                break;
            case "drag":
                // Every named tile must exist, or nothing is sent at all.
                var tiles = words.Skip(1).Select(Tile).ToArray();
                if (tiles.Any(t => t == null)) return "no tile there";
                Engine.PointerDown(tiles[0]);
                foreach (var t in tiles.Skip(1)) Engine.PointerEnter(t);
                // The release goes to the first tile, where the press began, not to the last tile
                // entered.
                Engine.PointerUp(tiles[0]);
                break;
            case "tap":
                var tile = Tile(arg);
                if (tile == null) return "no tile there";
                Engine.PointerDown(tile);
                Engine.PointerUp(tile);
                Engine.PointerClick(tile);
                break;
            case "slide":
                var slider = Find<Slider>(arg);
                if (slider == null) return "no slider " + arg;
                // The value is parsed with the invariant culture, so "0.5" reads the same on every
                // machine.
                slider.value = float.Parse(words[2], CultureInfo.InvariantCulture);
                break;
            case "pick":
                var dropdown = Find<Dropdown>(arg);
                if (dropdown == null) return "no dropdown " + arg;
                dropdown.value = int.Parse(words[2]);
                break;
            case "wait":
                Engine.Wait(float.Parse(arg, CultureInfo.InvariantCulture));
                return "";
            case "pause":
            case "resume":
                Engine.ApplicationPause(words[0] == "pause");
                break;
            case "back":
                Input.PressKey(KeyCode.Escape);
                break;
            case "gui":
                // Everything after the "gui " prefix is passed on, so a label that contains spaces
                // stays whole.
                GUILayout.Press(line.Trim().Substring(4));
                break;
            case "show":
                return Show();
            default:
                return "unknown command " + words[0];
        }
        Engine.Wait(Pace);
        return "";
    }

    static T Find<T>(string name) where T : Component
    {
        // FindObjectsOfTypeAll also returns inactive objects, so only active ones are kept. When
        // two share a name, the first one found wins.
        return Resources.FindObjectsOfTypeAll<T>().FirstOrDefault(c => c.name == name && c.gameObject.activeInHierarchy);
    }

    static GameObject[,] Board()
    {
        // While the tutorial board's manager exists, its board takes the place of the main one.
        if (BoardManagerForTutorial.instance != null) return BoardManagerForTutorial.instance.BoardItems;
        return BoardManager.instance.BoardItems;
    }

    public static GameObject Tile(string rowColumn)
    {
        var rc = rowColumn.Split(',').Select(int.Parse).ToArray();
        var board = Board();
        // The argument is "row,column", and an index past the board's size gives null.
        if (board == null || rc[0] >= board.GetLength(0) || rc[1] >= board.GetLength(1)) return null;
        return board[rc[0], rc[1]];
    }

    public static string Value(GameObject tile)
    {
        // An empty cell prints "." and a "$" marks a tile that holds a coin.
        if (tile == null) return ".";
        var item = tile.GetComponent<BoardItem>();
        if (item != null) return item.amountofUI + (item.hasCoin ? "$" : "");
        return tile.GetComponent<BoardItem1>().amountofUI;
    }

    public static string Show()
    {
        var text = new StringBuilder();
        var tutorial = BoardManagerForTutorial.instance != null;
        text.AppendLine("screen: " + (tutorial ? "Tutorial" : GameUIManager.instance.ActiveScreen.ToString()));
        var board = Board();
        // Rows are printed from the highest index down, so row 0 comes last, at the bottom.
        for (int i = board.GetLength(0) - 1; i >= 0; i--)
        {
            var cells = Enumerable.Range(0, board.GetLength(1)).Select(j => Value(board[i, j]).PadLeft(5));
            text.AppendLine("row " + i + ":" + string.Concat(cells));
        }
        var data = GameDataController.instance;
        text.AppendLine("score: " + data.Score + "  high score: " + data.HighScore + "  credit: " + data.credit +
                        (tutorial ? "" : "  level: " + LevelManager.instance.CurrentLevel));
        foreach (var graphic in Resources.FindObjectsOfTypeAll<Graphic>())
        {
            var shown = graphic is Text ? ((Text)graphic).text : graphic is TMP_Text ? ((TMP_Text)graphic).text : null;
            // Texts on tiles are left out because the board rows already show them. An object
            // named "Text" is listed under its parent's name instead.
            if (!string.IsNullOrEmpty(shown) && graphic.gameObject.activeInHierarchy && graphic.GetComponentInParent<BoardItem>() == null && graphic.GetComponentInParent<BoardItem1>() == null)
                text.AppendLine("text " + (graphic.name == "Text" ? graphic.transform.parent.name : graphic.name) + ": " + shown);
        }
        var buttons = Resources.FindObjectsOfTypeAll<Button>().Where(b => b.gameObject.activeInHierarchy && b.interactable && b.enabled);
        text.Append("buttons: " + string.Join(" ", buttons.Select(b => b.name)));
        return text.ToString();
    }
}
