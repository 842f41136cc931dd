/*
 * Runs the settings screen: language choice, the notification switch, music and sound volume
 * sliders, and the panel's slide-in and slide-out animation. The language dropdown is filled from
 * two parallel lists, so a selected index maps straight to a language code. That code is stored
 * under the PlayerPrefs key "language", and every LocalizedText is then refreshed. The
 * notification flag lives in PlayerPrefs as 1 or 0. Volumes are written into SoundManager's
 * fields, and the handle sprites and background music follow them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class SettingsController : MonoBehaviour
{

    /// <summary>
    /// Set in Awake, so other scripts can reach the component once the scene has awakened.
    /// </summary>
    public static SettingsController instance;

    /// <summary>
    /// Display names, kept in the same order as langids: entry i is shown for code langids[i], and
    /// both lists hold 18 entries.
    /// </summary>
    private List<string> m_DropOptions = new List<string>{ "English", "Deutsch", "français", "español", "italiano", "português", "русский", "Türkçe", "Indonesia", "polski",
                                                           "日本語", "한국어", "中文 (简体)", "中文 (繁體)", "العربية", "ไทย", "हिन्दी", "Tiếng Việt"
    };
    private List<string> langids = new List<string> { "en", "de", "fr", "es", "it", "pt", "ru", "tr", "id", "pl",
                                                      "ja", "ko", "zh_CN", "zh_TW", "ar", "th", "hi", "vi" };
    public GameObject SettingsPanel;

    public Slider musicSlider;
    public Slider soundSlider;

    public Sprite SoundOff, SoundOn, MusicOff, MusicOn;
    public Image musicHandleImage, soundHandleImage;

    /// <summary>
    /// The screen that was active before the panel opened, restored on close or when leaving for
    /// the shop.
    /// </summary>
    public GameUIManager.Screens currentScreen;

    public int AllowNotification;
    public Sprite NotificationOn, NotificationOff;
    public Image NotificatonImage;

    public Dropdown DropDown;



    void SetDropDown()
    {
        DropDown.ClearOptions();
        DropDown.AddOptions(m_DropOptions);

        Debug.Log(langids.IndexOf("sdfas"));
        // IndexOf returns -1 when the current language code is not in langids.
        DropDown.value = langids.IndexOf(LocalizationController.instance.language);

    }

    /// <summary>
    /// Turns the selected index into a code, persists it, reloads the localization data, then
    /// reruns Start on every LocalizedText so visible text switches without reloading the scene.
    /// </summary>
    public void OnValuChanged()
    {
        LocalizationController.instance.language = langids[DropDown.value];
        PlayerPrefs.SetString("language", LocalizationController.instance.language);
        LocalizationController.instance.LoadLocalizationData();
        Debug.Log("obje sayisi : " + Resources.FindObjectsOfTypeAll<LocalizedText>().Length);
        // FindObjectsOfTypeAll also returns inactive objects, so hidden screens are refreshed too.
        foreach (LocalizedText item in Resources.FindObjectsOfTypeAll<LocalizedText>())
        {
            item.Start();
        }
    }
    void Awake()
    {
        instance = this;
    }
    /// <summary>
    /// Runs after every Awake, so the LocalizationController and GameDataController instances used
    /// here should already be assigned.
    /// </summary>
    void Start()
    {
        SetDropDown();
        InitNotificaton();
    }

	/// <summary>
	/// A missing key is first stored as 1, so notifications default to on. A stored 0 cancels
	/// pending notifications each time this runs.
	/// </summary>
	public void InitNotificaton()
	{
		if (!PlayerPrefs.HasKey("AllowNotification"))
		{
			PlayerPrefs.SetInt("AllowNotification", 1);
		}

		AllowNotification = PlayerPrefs.GetInt("AllowNotification", 1);

		if (AllowNotification == 1)
		{
			NotificatonImage.sprite = NotificationOn;
		}
		else
		{
			GameDataController.instance.CancelAllNotifications();
			NotificatonImage.sprite = NotificationOff;
		}

	}

    public void ToggleNotificaton()
	{
        SoundManager.instance.PlayButtonClick();
        // Flips the flag: a stored 0 becomes 1, and any other value becomes 0. The value is saved
        // and then reread through InitNotificaton to update the icon.
        PlayerPrefs.SetInt("AllowNotification", PlayerPrefs.GetInt("AllowNotification", 1) == 0 ? 1 : 0);
        PlayerPrefs.Save();
        InitNotificaton();

    }

    /// <summary>
    /// Syncs the handle sprites and music playback with the current volumes before the sliders are
    /// moved to them. A music volume of exactly 0 stops the background track.
    /// </summary>
    void InitSliderSprites()
    {
        if (SoundManager.instance.musicVolumeValue == 0)
        {
            musicHandleImage.sprite = MusicOff;
            SoundManager.instance.bgmusicAudioSource.Stop();
        }
        else
        {
            musicHandleImage.sprite = MusicOn;
            if (!SoundManager.instance.bgmusicAudioSource.isPlaying)
                SoundManager.instance.bgmusicAudioSource.Play();
        }

        if (SoundManager.instance.soundVolumeValue == 0)
        {
            soundHandleImage.sprite = SoundOff;
        }
        else
        {
            soundHandleImage.sprite = SoundOn;

        }

        musicSlider.value = SoundManager.instance.musicVolumeValue;
        soundSlider.value = SoundManager.instance.soundVolumeValue;
    }

    public void OpenSettingsPanel()
    {

        // Remembered before ActiveScreen is switched, so CloseSettingsPanel can restore it.
        currentScreen = GameUIManager.instance.ActiveScreen;
        SoundManager.instance.PlaySwipemenu();
        GameUIManager.instance.ActiveScreen = GameUIManager.Screens.SettingsPanel;
        InitSliderSprites();
        var bg = SettingsPanel.transform.Find("BG");
        // The BG starts 2000 units up so the tween below can drop it to 0, with an overshoot from
        // the back easing.
        bg.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 2000);
        var color = SettingsPanel.GetComponent<Image>().color;
        SettingsPanel.gameObject.SetActive(true);

        // Fades the overlay's alpha from 0 to 0.5 over 0.4 s, keeping its original RGB.
        LeanTween.value(0, 0.5f, 0.4f).setOnUpdate((float val) =>
        {
            SettingsPanel.GetComponent<Image>().color = new Color(color.r, color.g, color.b, val);
        });

        LeanTween.value(2000, 0f, 0.4f).setOnUpdate((float val) =>
        {
            bg.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, val);
        }).setEaseOutBack().setOnComplete(() =>
        {
            
        });
    }


    public void CloseSettingsPanel()
    {
        SoundManager.instance.PlaySwipemenu();
        // The previous screen is restored at once, before the animation finishes.
        GameUIManager.instance.ActiveScreen = currentScreen;
        var bg = SettingsPanel.transform.Find("BG");
        var color = SettingsPanel.GetComponent<Image>().color;
        LeanTween.value(0.5f, 0, 0.4f).setOnUpdate((float val) =>
        {
            SettingsPanel.GetComponent<Image>().color = new Color(color.r, color.g, color.b, val);
        });

        LeanTween.value(0, -2000, 0.4f).setOnUpdate((float val) =>
        {
            bg.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, val);
        }).setEaseInBack().setOnComplete(() =>
        {
            // After sliding off to -2000, the BG is put back at its opening start position and the
            // panel is hidden.
            bg.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 2000);
            SettingsPanel.gameObject.SetActive(false);

        });
    }

    public void Tutorial()
    {
        SoundManager.instance.PlayButtonClick();
        // Sets the screen state before the scene load replaces the current scene.
        GameUIManager.instance.ActiveScreen = GameUIManager.Screens.Tutorial;
        SceneManager.LoadScene("Tutorial");
    }

    /// <summary>
    /// Shrinks the panel from scale 1 to 0 over 0.3 s, hides it and restores scale 1 for the next
    /// opening. It then restores the previous screen before the shop opens.
    /// </summary>
    public void ShopButtonOnSettings()
    {
        LeanTween.value(1, 0, 0.3f).setOnUpdate((float val) =>
        {
            SettingsPanel.gameObject.transform.localScale = new Vector2(val, val);

        }).setEaseInBack().setOnComplete(() =>
        {
            SettingsPanel.gameObject.SetActive(false);
            SettingsPanel.gameObject.transform.localScale = Vector2.one;
            GameUIManager.instance.ActiveScreen = currentScreen;

            FindObjectOfType<ShopController>().OpenShopPanel();
        });
    }

    /// <summary>
    /// Writes the slider value into SoundManager and applies it. Moving from 0 to any positive
    /// value restarts the music if it is stopped, and 0 stops it.
    /// </summary>
    public void OnMusicSliderChange()
    {
        SoundManager.instance.musicVolumeValue = musicSlider.value;
        SoundManager.instance.setBgMusicVolume();

        if (SoundManager.instance.musicVolumeValue != 0)
        {
            musicHandleImage.sprite = MusicOn;

            if (!SoundManager.instance.bgmusicAudioSource.isPlaying)
                SoundManager.instance.bgmusicAudioSource.Play();
        }
        else
        {
            SoundManager.instance.bgmusicAudioSource.Stop();
            musicHandleImage.sprite = MusicOff;
        }
    }

    /// <summary>
    /// Only the handle icon changes here; the effects volume itself is applied by
    /// setSoundEffectsVolume.
    /// </summary>
    public void OnSoundSliderChange()
    {
        SoundManager.instance.soundVolumeValue = soundSlider.value;
        SoundManager.instance.setSoundEffectsVolume();

        if (SoundManager.instance.soundVolumeValue != 0)
        {
            soundHandleImage.sprite = SoundOn;

        }
        else
        {
            soundHandleImage.sprite = SoundOff;

        }
    }
}
