/*
 * Drives each booster through the real game screens and checks what it does to the board, what it
 * charges and when it is locked or free. Each scenario restarts from Play.Start with the same
 * board, and credit starts at 200, so each charge is the drop from 200.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class BoosterTests
{
    /// <summary>
    /// The appended line becomes the bottom row, row 0 for Play.Tile, so Tile(0,0) and Tile(0,1)
    /// are the only equal neighbours on the board.
    /// </summary>
    const string Board = Play.Checker + "2 2 4 8 32";

    static void Level(int level)
    {
        // The key holds the level for the 5x5 board only, and it must be set in Start's prefs
        // hook, before the game reads its saved state.
        PlayerPrefs.SetInt("CurrentLevel5", level);
    }

    [Fact]
    public void Each_booster_does_its_move_and_is_paid_from_credit()
    {
        Play.Start(Board, () => Level(5));
        Play.Do("click PlayButton", "click ShuffleButton");
        Assert.True(Play.Shown("BoosterPanel"));
        // Shuffle keeps the same numbers, so the sorted amounts stay equal while the top-down
        // layout string below changes.
        var before = Play.Amounts().OrderBy(a => a).ToArray();
        Play.Do("tap 2,2");
        Assert.Equal(before, Play.Amounts().OrderBy(a => a).ToArray());
        Assert.NotEqual(Board.Replace("\n", " "), string.Join(" ", Enumerable.Range(0, 5).Reverse()
            .SelectMany(i => Enumerable.Range(0, 5).Select(j => Play.Tile(i, j).amount))));
        // 200 minus the shuffle cost of 20.
        Assert.Equal(180, Play.Data.credit);

        Play.Start(Board, () => Level(5));
        Play.Do("click PlayButton", "click SwapButton", "drag 0,3 0,4");
        Assert.Equal(32, Play.Tile(0, 3).amount);
        Assert.Equal(8, Play.Tile(0, 4).amount);
        // Swap costs 30: 200 - 30 = 170.
        Assert.Equal(170, Play.Data.credit);
        Assert.Equal(GameDataController.GameState.Playing, Play.Data.gamestate);

        Play.Do("click DeleteButton");
        Engine.PointerClick(Play.Tile(1, 0).gameObject);
        Play.Do("tap 1,1");
        Assert.Equal(32, Play.Tile(1, 0).amount);
        Assert.Equal(32, Play.Tile(1, 1).amount);
        // Delete costs 40: 170 - 40 = 130.
        Assert.Equal(130, Play.Data.credit);
        // The saved state lists the bottom row first, so this is row 0 after the swap, then the
        // first cell of row 1.
        Assert.StartsWith("2,2,4,32,8,32,", PlayerPrefs.GetString("PuzzleState5"));

        Play.Do("click MergeButton", "tap 0,0");
        Assert.Equal(4, Play.Tile(0, 0).amount);
        // The merge costs 50: 130 - 50 = 80, and the panel closes once the booster is used.
        Assert.Equal(80, Play.Data.credit);
        Assert.False(Play.Shown("BoosterPanel"));
    }

    [Fact]
    public void Boosters_locked_short_of_credit_or_cancelled_charge_nothing()
    {
        Play.Start(Board);
        Play.Do("click PlayButton", "click SwapButton");
        Assert.Equal("Reach level 3 to use Swap", Play.Text("ReachLevelText"));
        Assert.Equal(GameDataController.GameState.Playing, Play.Data.gamestate);

        // Delete costs 40, so with 30 credits the pause menu sends the player to the shop instead.
        Play.Start(Board, () => { Level(5); PlayerPrefs.SetInt("Credit", 30); });
        Play.Do("click PlayButton", "click PauseButton", "click PauseDeleteButton");
        Assert.Equal(GameUIManager.Screens.ShopPanel, Play.Screen);
        Assert.False(Play.Shown("PauseMenu"));

        Play.Start(Board, () => Level(5));
        Play.Do("click PlayButton", "click DeleteButton", "click BoosterReturnButton", "tap 1,0");
        Assert.Equal(GameDataController.GameState.Playing, Play.Data.gamestate);
        Assert.Equal(64, Play.Tile(1, 0).amount);
        Assert.Equal(200, Play.Data.credit);
        // Tile(0,2) holds 4 next to 2, 8 and 64, with no equal neighbour, so the merge stays
        // pending and charges nothing.
        Play.Do("click MergeButton", "tap 0,2");
        Assert.Equal(GameDataController.GameState.PausedForMerge, Play.Data.gamestate);
        Assert.Equal(4, Play.Tile(0, 2).amount);
        Assert.Equal(200, Play.Data.credit);
    }

    [Fact]
    public void A_rewarded_video_from_the_pause_menu_gives_a_free_booster()
    {
        // No level is set here: boosters earned from a video in the pause menu skip the level lock
        // and the charge.
        Play.Start(Board);
        Play.Do("click PlayButton", "click PauseButton", "click WatchDeleteButton");
        Assert.Equal(GameDataController.GameState.PausedForDelete, Play.Data.gamestate);
        Assert.False(Play.Shown("PauseMenu"));
        Play.Do("tap 1,0");
        Assert.Equal(32, Play.Tile(1, 0).amount);
        Assert.Equal(200, Play.Data.credit);
        Assert.False(AdsController.instance.isfromRewardedVideo);

        Play.Do("click PauseButton", "click WatchSwapButton", "drag 0,3 0,4");
        Assert.Equal(8, Play.Tile(0, 4).amount);
        Assert.Equal(200, Play.Data.credit);
    }
}
