// Starts the game the way the example does, from a fresh PlayerPrefs file, and reads what the player sees.
using System;
using System.IO;
using System.Linq;
using Assets.SimpleAndroidNotifications;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Every member is static and the engine is global, so tests must not run in parallel.
/// </summary>
static class Play
{
    public static string PrefsFile;

    // board: rows from the top down, numbers apart by spaces, "$" after a number marks a coin.
    public static void Start(string board = null, Action prefs = null)
    {
        Engine.Reset();
        Debug.echo = false;
        UnityEngine.Screen.width = 1080;
        UnityEngine.Screen.height = 1920;
        Advertisement.ready = true;
        GoogleMobileAds.Api.InterstitialAd.offline = false;
        WWW.now = null;
        UnityPurchasing.ResetPaid();
        NotificationManager.Scheduled.Clear();
        // A fixed seed makes random boards and gifts repeat from run to run.
        UnityEngine.Random.InitState(7);
        // A new file on every Start keeps saved state from leaking between tests.
        PrefsFile = Path.GetTempFileName();
        PlayerPrefs.Use(PrefsFile);
        // The board is written first so the prefs callback can overwrite it; both come before
        // Commands.Start, which reads them.
        if (board != null) Board(board);
        prefs?.Invoke();
        Commands.Start();
    }

    // Quits the program (as Android does: to the background first) and starts it again on the same file.
    public static void Restart()
    {
        // Pausing first runs the background save before quitting.
        Engine.ApplicationPause(true);
        Engine.Quit();
        Engine.Reset();
        PlayerPrefs.Use(PrefsFile);
        Commands.Start();
    }

    static void Board(string rows)
    {
        var cells = rows.Split(new[] { ' ', '\n' }, StringSplitOptions.RemoveEmptyEntries);
        int n = (int)Math.Sqrt(cells.Length);
        // The save begins with the bottom row: with 25 cells n is 5, and k = 0 reads cells[20],
        // the first number of the last line.
        var ordered = Enumerable.Range(0, cells.Length).Select(k => cells[(n - 1 - k / n) * n + k % n]).ToArray();
        PlayerPrefs.SetString("PuzzleState" + n, string.Concat(ordered.Select(c => c.TrimEnd('$') + ",")));
        // One flag per cell: 1 where "$" marked a coin.
        PlayerPrefs.SetString("PuzzleStateStar" + n, string.Concat(ordered.Select(c => c.EndsWith("$") ? "1," : "0,")));
        PlayerPrefs.SetInt("boardSize", n);
    }

    public static void Do(params string[] commands)
    {
        // Commands.Do returns an empty string on success and a message otherwise.
        foreach (var command in commands) Assert.Equal("", Commands.Do(command));
    }

    public static BoardItem Tile(int row, int column)
    {
        // Row 0 is the bottom line of the board given to Start.
        return BoardManager.instance.BoardItems[row, column].GetComponent<BoardItem>();
    }

    public static int[] Amounts()
    {
        return BoardManager.instance.BoardItems.Cast<GameObject>().Select(t => t.GetComponent<BoardItem>().amount).ToArray();
    }

    public static bool Logged(string text)
    {
        return Engine.Log.Any(line => line.Contains(text));
    }

    public static GameObject Find(string name)
    {
        // FindObjectsOfTypeAll also finds inactive objects, so hidden panels can still be read;
        // the first with the name wins.
        return Resources.FindObjectsOfTypeAll<Transform>().Select(t => t.gameObject).FirstOrDefault(g => g.name == name);
    }

    public static bool Shown(string name)
    {
        var found = Find(name);
        return found != null && found.activeInHierarchy;
    }

    public static string Text(string name)
    {
        return Find(name).GetComponentsInChildren<UnityEngine.UI.Text>(true).First().text;
    }

    public static GameUIManager.Screens Screen => GameUIManager.instance.ActiveScreen;
    public static GameDataController Data => GameDataController.instance;

    // No two equal neighbours but where a test puts them.
    public const string Checker =
        "32 64 32 64 32\n" +
        "64 32 64 32 64\n" +
        "32 64 32 64 32\n" +
        "64 32 64 32 64\n";
}
