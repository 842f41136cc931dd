/*
 * Starts the game from set prefs and screen sizes and checks the first menu, the size toggle, new
 * and resumed games, saving in the background, the back key and the board item pool. Many checks
 * read the UI after "wait", so timed setup has finished first.
 */
using System;
using System.IO;
using System.Linq;
using Assets.SimpleAndroidNotifications;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StartTests
{
    static string Cells()
    {
        // Joins each board item's value in BoardItems' storage order, so the same string means the
        // same tiles and coins in the same places.
        return string.Join(" ", BoardManager.instance.BoardItems.Cast<GameObject>().Select(Commands.Value));
    }

    static Color ColorOf(string button)
    {
        return Play.Find(button).GetComponent<Image>().color;
    }

    [Fact]
    public void Start_shows_credit_board_size_theme_colours_music_and_fits_the_screen()
    {
        Play.Start(null, () => PlayerPrefs.SetFloat("bgMusic", 0.4f));
        Play.Do("wait 1");
        Assert.Equal(GameUIManager.Screens.MainMenu, Play.Screen);
        Assert.Equal("200", Play.Text("ShopButton"));
        Assert.Equal("5x5", Play.Text("BoardSizeText"));
        // The selected size button takes the theme colour and the other turns gray.
        Assert.Equal(ThemeManager.instance.theme.MainMenuShopButtonBackground, ColorOf("Size5Button"));
        Assert.Equal(Color.gray, ColorOf("Size4Button"));
        Assert.True(SoundManager.instance.bgmusicAudioSource.isPlaying);
        Assert.Equal(0.4f, SoundManager.instance.bgmusicAudioSource.volume);
        // The default 1080x1920 screen keeps the normal gameplay layout, and its board margin is
        // 0.02.
        Assert.NotEqual(0.03f, Play.Find("Gameplay").GetComponent<RectTransform>().anchorMin.y);
        Assert.Equal(0.02f, Play.Find("BoardContainer").GetComponent<RectTransform>().anchorMin.x);

        Play.Start(null, () => { UnityEngine.Screen.width = 1080; UnityEngine.Screen.height = 2340; });
        Play.Do("wait 1");
        // A taller 1080x2340 screen moves the gameplay area up to 0.03.
        Assert.Equal(new Vector2(0f, 0.03f), Play.Find("Gameplay").GetComponent<RectTransform>().anchorMin);

        Play.Start(null, () => { UnityEngine.Screen.width = 1536; UnityEngine.Screen.height = 2048; });
        Play.Do("wait 1");
        // A wider 1536x2048 screen widens the board margin to 0.2.
        Assert.Equal(0.2f, Play.Find("BoardContainer").GetComponent<RectTransform>().anchorMin.x);
    }

    [Fact]
    public void Size_toggle_switches_saves_and_recolours()
    {
        Play.Start();
        Play.Do("click Size4Button");
        Assert.Equal("4x4", Play.Text("BoardSizeText"));
        Assert.Equal(4, PlayerPrefs.GetInt("boardSize"));
        Assert.Equal(ThemeManager.instance.theme.MainMenuShopButtonBackground, ColorOf("Size4Button"));
        Assert.Equal(Color.gray, ColorOf("Size5Button"));
        Play.Do("click PlayButton", "wait 1");
        // A 4x4 board has 16 tiles.
        Assert.Equal(16, Play.Amounts().Length);
    }

    [Fact]
    public void Play_starts_a_new_game_with_coins_costs_and_banner()
    {
        Play.Start();
        Play.Do("click PlayButton", "wait 1");
        Assert.Equal(GameUIManager.Screens.Gameplayscreen, Play.Screen);
        Assert.False(Play.Shown("MainMenu"));
        // A new game has only 2, 4 and 8 on the board, with two or three coins.
        Assert.All(Play.Amounts(), a => Assert.Contains(a, new[] { 2, 4, 8 }));
        Assert.InRange(BoardManager.instance.BoardItems.Cast<GameObject>().Count(t => t.GetComponent<BoardItem>().hasCoin), 2, 3);
        Assert.Equal("20", Play.Text("ShuffleCost"));
        Assert.Equal("50", Play.Text("MergeCost"));
        Assert.True(Play.Logged("AdMob banner shown"));
    }

    [Fact]
    public void Home_and_a_restarted_program_resume_the_same_game()
    {
        // "2$" puts a coin on Tile(0,0), so merging it into Tile(0,1) scores 4 and collects one
        // coin.
        Play.Start(Play.Checker + "2$ 2 4 8 32");
        Play.Do("click PlayButton", "drag 0,0 0,1", "wait 1");
        var board = Cells();
        Play.Do("click HomeButton", "click PlayButton");
        Assert.Equal(board, Cells());
        Assert.Equal(4, Play.Data.Score);

        Play.Restart();
        Play.Do("click PlayButton");
        Assert.Equal(board, Cells());
        // Credit is 201 after the restart: the 200 start plus the collected coin, read back from
        // the saved file.
        Assert.Equal(201, Play.Data.credit);
        Assert.Equal(4, Play.Data.Score);
        // The merge count is saved too, so the restarted game continues the same level progress.
        Assert.Equal(1, LevelManager.instance.MergeCount);
    }

    [Fact]
    public void Restart_asks_and_starts_a_new_game()
    {
        Play.Start(Play.Checker + "2 2 4 8 32", () => PlayerPrefs.SetInt("CurrentLevel5", 2));
        Play.Do("click PlayButton", "drag 0,0 0,1", "click RestartButton");
        Assert.Equal(GameUIManager.Screens.YesNoMenu, Play.Screen);
        Play.Do("click YesButton", "wait 1");
        Assert.Equal(GameUIManager.Screens.Gameplayscreen, Play.Screen);
        Assert.Equal(0, Play.Data.Score);
        // Confirming the restart resets the score and drops the saved level 2 back to 1.
        Assert.Equal(1, LevelManager.instance.CurrentLevel);
        Assert.All(Play.Amounts(), a => Assert.Contains(a, new[] { 2, 4, 8 }));
    }

    [Fact]
    public void Background_saves_and_schedules_the_weekly_reminder_foreground_cancels_it()
    {
        Play.Start();
        Play.Do("pause");
        // Going to the background schedules exactly one reminder, repeating every seven days, and
        // writes prefs to disk.
        Assert.Equal(TimeSpan.FromDays(7), Assert.Single(NotificationManager.Scheduled).RepeatInterval);
        var saved = File.ReadAllText(Play.PrefsFile);
        Assert.Contains("Credit", saved);
        Assert.Contains("RateDuration", saved);
        Play.Do("resume");
        // Coming back cancels the reminder.
        Assert.Empty(NotificationManager.Scheduled);

        // With notifications turned off in settings, the next pause schedules nothing.
        Play.Do("click SettingsButton", "click NotificationButton", "pause");
        Assert.Empty(NotificationManager.Scheduled);
    }

    [Fact]
    public void Back_key_closes_the_open_panel_and_pauses_play_but_not_over_the_daily_gift()
    {
        Play.Start(null, () => PlayerPrefs.SetInt("DailyGiftPreviousDay", 1));
        // Back does nothing while the daily gift panel is open, so settings stays shown until the
        // gift is collected.
        Play.Do("wait 1", "click SettingsButton", "back");
        Assert.True(Play.Shown("SettingsPanel"));
        Play.Do("click GiftBox1", "wait 2", "click CollectButton", "back");
        Assert.False(Play.Shown("SettingsPanel"));
        Assert.Equal(GameUIManager.Screens.MainMenu, Play.Screen);
        Play.Do("click PlayButton", "back");
        // In play, back opens the pause menu, and back again resumes play.
        Assert.Equal(GameUIManager.Screens.PauseMenu, Play.Screen);
        Play.Do("back");
        Assert.Equal(GameUIManager.Screens.Gameplayscreen, Play.Screen);
        Assert.False(Play.Shown("PauseMenu"));
    }

    [Fact]
    public void Object_pool_hands_out_resets_and_keeps_its_own_objects_only()
    {
        Play.Start();
        var pool = UnityEngine.Object.FindObjectOfType<BoardObjectPool>();
        // The pool holds 100 inactive children at start. Handing one out takes it off the pool's
        // transform.
        Assert.Equal(100, pool.transform.childCount);
        var item = pool.GetObject();
        Assert.True(item.activeSelf);
        Assert.Equal(99, pool.transform.childCount);
        item.GetComponent<Image>().color = Color.red;
        var coin = new GameObject("coin");
        coin.transform.SetParent(item.transform);
        // Returning an item resets its colour, disables its text and destroys its children.
        // Destroy takes effect at the end of a frame, which is why a step runs before the checks.
        pool.ReturnObject(item);
        Engine.Step();
        Assert.Equal(pool.defautlColor, item.GetComponent<Image>().color);
        Assert.False(item.GetComponentsInChildren<Text>(true).First().enabled);
        Assert.True(coin == null);
        Assert.False(item.activeSelf);
        Assert.Equal(100, pool.transform.childCount);

        var stranger = new GameObject("stranger");
        // An object that did not come from the pool is destroyed and logged, not added to the
        // pool.
        pool.ReturnObject(stranger);
        Engine.Step();
        Assert.True(stranger == null);
        Assert.True(Play.Logged("stranger was returned to a pool it wasn't spawned from"));
    }
}
