/*
 * Checks the settings, shop and rate panels by clicking through them. Each check reads the saved
 * prefs, the audio sources, sprite names, colours or the log lines that URL and share calls leave.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PanelTests
{
    /// <summary>
    /// Returns the name of the sprite on the object's Image, which is how an on/off state is read.
    /// </summary>
    static string Sprite(string name)
    {
        return Play.Find(name).GetComponent<Image>().sprite.name;
    }

    [Fact]
    public void Settings_set_volumes_notifications_language_and_lead_to_shop_and_tutorial()
    {
        Play.Start();
        Play.Do("click SettingsButton");
        Assert.Equal(GameUIManager.Screens.SettingsPanel, Play.Screen);
        // A music volume of 0 stops the music and swaps the slider handle sprite. The sound volume
        // goes to both the prefs and the effects source.
        Play.Do("slide MusicSlider 0", "slide SoundSlider 0.5");
        Assert.False(SoundManager.instance.bgmusicAudioSource.isPlaying);
        Assert.Equal(0f, PlayerPrefs.GetFloat("bgMusic"));
        Assert.Equal("MusicOff", Play.Find("MusicSlider").transform.Find("Handle").GetComponent<Image>().sprite.name);
        Assert.Equal(0.5f, PlayerPrefs.GetFloat("soundEffects"));
        Assert.Equal(0.5f, SoundManager.instance.soundEffectsAudioSource1.volume);
        Play.Do("click NotificationButton");
        Assert.Equal(0, PlayerPrefs.GetInt("AllowNotification"));
        Assert.Equal("NotificationOff", Sprite("NotificationButton"));
        // Commands.Do reports an unknown control by returning text instead of the empty string
        // that Play.Do requires.
        Assert.Equal("no slider Missing", Commands.Do("slide Missing 1"));
        Assert.Equal("no dropdown Missing", Commands.Do("pick Missing 1"));
        // Choosing dropdown entry 7 saves "tr" and translates visible labels at once.
        Play.Do("pick LanguageDropdown 7");
        Assert.Equal("tr", PlayerPrefs.GetString("language"));
        Assert.Equal("Oyna", Play.Text("PlayButton"));
        Play.Do("click CloseSettingsButton");
        Assert.Equal(GameUIManager.Screens.MainMenu, Play.Screen);
        Assert.False(Play.Shown("SettingsPanel"));

        Play.Do("click SettingsButton", "click SettingsShopButton");
        Assert.True(Play.Shown("ShopPanel"));
        // Leaving the shop opens the video offer, and that offer must be closed too before the
        // main menu shows.
        Play.Do("click CloseShopButton", "click CloseWatchButton");
        Assert.Equal(GameUIManager.Screens.MainMenu, Play.Screen);
        Play.Do("click SettingsButton");
        // The panel's open animation has to finish at full scale when it is opened again.
        Assert.Equal(Vector2.one, (Vector2)Play.Find("SettingsPanel").transform.localScale);

        Play.Start();
        Play.Do("click SettingsButton", "click TutorialButton");
        Assert.NotNull(BoardManagerForTutorial.instance);
    }

    [Fact]
    public void Rate_colours_stars_sends_mail_or_store_and_shares()
    {
        Play.Start();
        Play.Do("click SettingsButton", "click RateButton");
        Assert.Equal(GameUIManager.Screens.RatePanel, Play.Screen);
        Play.Do("click Star2");
        // Picking star 2 colours stars 1 and 2 alike and leaves star 3 gray.
        Assert.Equal(Play.Find("Star1").GetComponent<Image>().color, Play.Find("Star2").GetComponent<Image>().color);
        Assert.Equal(Color.gray, Play.Find("Star3").GetComponent<Image>().color);
        // A low rating opens a mail link, and a rating of 5 opens the store page.
        Play.Do("click SendButton");
        Assert.True(Play.Logged("OpenURL mailto:feedback@puzzlestudio.example?subject=FEEDBACK%2FSUGGESTION%20of%20248&body="));
        Assert.False(Play.Shown("RatePanel"));
        Play.Do("click RateButton", "click Star5", "click SendButton");
        Assert.True(Play.Logged("OpenURL market://details?id=com.puzzlestudio.numberspuzzle248"));
        Play.Do("click ShareButton");
        Assert.True(Play.Logged("startActivity action=ACTION_SEND type=text/plain"));
    }

    [Fact]
    public void Rate_panel_opens_once_by_itself_after_the_rate_time()
    {
        Play.Start(Play.Checker + "2 2 4 8 32");
        // The panel stays hidden at 170 seconds of play and shows by 181. After it is closed,
        // another 200 seconds does not show it again.
        Play.Do("click PlayButton", "wait 170");
        Assert.False(Play.Shown("RatePanel"));
        Play.Do("wait 11");
        Assert.Equal(GameUIManager.Screens.RatePanel, Play.Screen);
        Play.Do("click CloseRateButton", "wait 200");
        Assert.False(Play.Shown("RatePanel"));
    }
}
