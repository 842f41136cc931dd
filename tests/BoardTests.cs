/*
 * Drives the game board through the Play helpers. Each test builds a board from text lines of
 * numbers, replays clicks, taps, drags and waits, then checks tile amounts, PlayerPrefs keys,
 * on-screen text and logged lines. Tile takes a row and then a column, and row 0 is the last text
 * line, as the 8 8 merge in A_new_highest_tile_bursts shows.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class BoardTests
{
    /// <summary>
    /// This line becomes row 0, the row that most tests drag along.
    /// </summary>
    const string Chain = Play.Checker + "2$ 2 4 8 32";

    [Fact]
    public void Chain_merge_makes_the_largest_power_of_two_drops_tiles_and_saves()
    {
        Play.Start(Chain);
        Play.Do("click PlayButton", "drag 0,0 0,1 0,2 0,3");
        // The dragged tiles add up as 2 + 2 + 4 + 8 = 16, and the sum lands on the last tile of
        // the chain. The three emptied cells are then expected to hold 64, 32 and 64.
        Assert.Equal(16, Play.Tile(0, 3).amount);
        Assert.Equal(new[] { 64, 32, 64 }, new[] { Play.Tile(0, 0).amount, Play.Tile(0, 1).amount, Play.Tile(0, 2).amount });
        Assert.Equal(16, Play.Data.Score);
        Assert.Equal(16, Play.Data.HighScore);
        Assert.Equal("16", Play.Text("ScoreText"));
        // The saved state is every amount followed by a comma.
        Assert.Equal(string.Concat(Play.Amounts().Select(a => a + ",")), PlayerPrefs.GetString("PuzzleState5"));
        Assert.All(Play.Amounts().Skip(20).Take(3), a => Assert.Contains(a, new[] { 2, 4, 8 }));
    }

    [Fact]
    public void Chain_rejects_non_neighbours_wrong_numbers_and_steps_back()
    {
        Play.Start(Chain);
        // Three inputs leave the row unchanged and the score at 0: a plain tap, a drag from a 2 to
        // a 4, and a drag that skips over 0,1.
        Play.Do("click PlayButton", "tap 0,0", "drag 0,1 0,2", "drag 0,0 0,2");
        Assert.Equal(new[] { 2, 2, 4 }, new[] { Play.Tile(0, 0).amount, Play.Tile(0, 1).amount, Play.Tile(0, 2).amount });
        Assert.Equal(0, Play.Data.Score);

        // The chain breaks at the 32, so only the two 2s merge, giving 4 at 0,1.
        Play.Do("drag 0,0 0,1 1,1");
        Assert.Equal(4, Play.Tile(0, 1).amount);
        Assert.Equal(32, Play.Tile(1, 1).amount);

        Play.Start(Chain);
        // Stepping back onto 0,1 drops 0,2 from the chain. The two 2s make 4, and the 4 at 0,2
        // stays.
        Play.Do("click PlayButton", "drag 0,0 0,1 0,2 0,1");
        Assert.Equal(4, Play.Tile(0, 1).amount);
        Assert.Equal(4, Play.Tile(0, 2).amount);
    }

    [Fact]
    public void A_merged_coin_goes_to_the_shop_button()
    {
        Play.Start(Chain);
        Play.Do("click PlayButton", "drag 0,0 0,1", "wait 1");
        Assert.Equal(201, Play.Data.credit);
        Assert.Equal("201", Play.Text("ShopButton"));
    }

    [Fact]
    public void A_new_highest_tile_bursts()
    {
        Play.Start("2 4 2 4 2\n4 2 4 2 4\n2 4 2 4 2\n4 2 4 2 4\n8 8 2 4 2");
        // The merge gives 8 + 8 = 16, which beats every other tile on this board, so it becomes
        // HighsBoardItemScore.
        Play.Do("click PlayButton", "drag 0,0 0,1");
        Assert.Equal(16, Play.Data.HighsBoardItemScore);
        Assert.NotNull(Object.FindObjectOfType<BurstAnimationController>());
    }

    [Fact]
    public void Numbers_show_with_units_colour_and_sprite()
    {
        Play.Start(Play.Checker + "512 1024 524288 524288 1073741824");
        Play.Do("click PlayButton");
        string[] shown = { "512", "1K", "512K", "512K", "1B" };
        string[] sprites = { "DefaultImage", "KImage", "KImage", "KImage", "KImage" };
        for (int j = 0; j < 5; j++)
        {
            Assert.Equal(shown[j], Play.Tile(0, j).GetComponentInChildren<TMPro.TMP_Text>().text);
            Assert.Equal(sprites[j], Play.Tile(0, j).GetComponent<UnityEngine.UI.Image>().sprite.name);
        }
        // 512 is 2^9 and takes BallColors[8], and 1024 is 2^10 and takes BallColors[9].
        Assert.Equal(ThemeManager.instance.BallColors[8], Play.Tile(0, 0).GetComponent<UnityEngine.UI.Image>().color);
        Assert.Equal(ThemeManager.instance.BallColors[9], Play.Tile(0, 1).GetComponent<UnityEngine.UI.Image>().color);

        // Two 524288 tiles make 1048576, which is shown as 1M and switches back to DefaultImage.
        Play.Do("drag 0,2 0,3");
        Assert.Equal("1M", Play.Tile(0, 3).amountofUI);
        Assert.Equal("DefaultImage", Play.Tile(0, 3).GetComponent<UnityEngine.UI.Image>().sprite.name);
    }

    [Fact]
    public void Game_over_only_without_equal_neighbours()
    {
        const string rest = "64 32 64 32 64\n32 64 32 64 32\n64 32 64 32 64\n32 64 32 64 32";
        // The two boards differ only in the last number of the top line. With 32, the pause menu
        // is up after three seconds. With 64, that tile sits above the 64 that ends the next line,
        // so an equal pair is left and play goes on.
        Play.Start("8 8 32 64 32\n" + rest);
        Play.Do("click PlayButton", "drag 4,0 4,1", "wait 3");
        Assert.Equal(GameUIManager.Screens.PauseMenu, Play.Screen);
        Assert.True(Play.Shown("PauseMenu"));

        Play.Start("8 8 32 64 64\n" + rest);
        Play.Do("click PlayButton", "drag 4,0 4,1", "wait 3");
        Assert.Equal(GameUIManager.Screens.Gameplayscreen, Play.Screen);
    }

    [Fact]
    public void Idle_play_pops_two_equal_neighbours()
    {
        Play.Start(Play.Checker + "2 4 8 16 16");
        Play.Do("click PlayButton");
        bool first = false, second = false, other = false;
        // A tile counts as popped once its x scale passes 1.1 in any of the 360 Step calls.
        for (int frame = 0; frame < 60 * 6; frame++)
        {
            Engine.Step();
            first |= Play.Tile(0, 3).transform.localScale.x > 1.1f;
            second |= Play.Tile(0, 4).transform.localScale.x > 1.1f;
            other |= Play.Tile(0, 2).transform.localScale.x > 1.1f;
        }
        Assert.True(first && second);
        Assert.False(other);
    }

    [Fact]
    public void Merges_fill_the_level_and_a_level_up_shows_an_interstitial()
    {
        Play.Start(Chain, () =>
        {
            // With level 2 and 6 merges saved, the one merge below is enough to reach level 3.
            PlayerPrefs.SetInt("CurrentLevel5", 2);
            PlayerPrefs.SetFloat("MergeCount5", 6);
        });
        Play.Do("click PlayButton", "drag 0,0 0,1");
        Assert.Equal(3, LevelManager.instance.CurrentLevel);
        Assert.Equal("Level 3", Play.Text("LevelText"));
        Assert.Equal(3, PlayerPrefs.GetInt("CurrentLevel5"));
        Assert.True(Play.Logged("AdMob interstitial shown"));
        Play.Do("click SwapButton");
        Assert.Equal(GameDataController.GameState.PausedForSwapTwo, Play.Data.gamestate);

        Play.Start(Chain, () =>
        {
            PlayerPrefs.SetInt("CurrentLevel5", 2);
            PlayerPrefs.SetFloat("MergeCount5", 6);
            // The offline flag makes the interstitial load during Start fail. The flag is cleared
            // right after, so the ad expected at level 4 needs a later LoadAd.
            GoogleMobileAds.Api.InterstitialAd.offline = true;
        });
        GoogleMobileAds.Api.InterstitialAd.offline = false;
        Play.Do("click PlayButton", "drag 0,0 0,1");
        // MergeCount is set to 8 so that the next merge levels up again.
        LevelManager.instance.MergeCount = 8;
        Play.Do("drag 0,2 0,1");
        Assert.Equal(4, LevelManager.instance.CurrentLevel);
        Assert.True(Play.Logged("AdMob interstitial shown"));
    }

    [Fact]
    public void A_new_high_score_is_reported()
    {
        Play.Start(Chain);
        Play.Do("click PlayButton", "drag 0,0 0,1");
        // The 2 + 2 merge gives a score of 4, and the Social stub logs it as ReportScore 4.
        Assert.True(Play.Logged("ReportScore 4"));
    }
}
