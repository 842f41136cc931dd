/*
 * Switches the game's panels and tracks which one is on top in ActiveScreen, which the Escape
 * handler in Update reads to choose what to close. Panels open and close by scaling their "BG"
 * child with LeanTween over 0.3 seconds, and opening or closing a menu moves GameDataController's
 * gamestate between Playing and Paused. It also writes score, high score, booster costs and credit
 * into their Text fields and turns the listed UI buttons on or off around booster use. Other
 * scripts reach it through the static instance that Awake sets.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class GameUIManager : MonoBehaviour
{
    public static GameUIManager instance;

    public enum Screens
    {
        MainMenu,
        Gameplayscreen,
        PauseMenu,
        YesNoMenu,
        SettingsPanel,
        ShopPanel,
        WatchPanel,
        RatePanel,
        Tutorial
    }

    public Screens ActiveScreen = Screens.MainMenu;

    public GameObject MainMenuPanel;
    public GameObject GameplayPanel;
    public GameObject PauseMenuPanel;
    public GameObject YesNoMenuPanel;
    public GameObject BoosterPanel;
    public GameObject MainMenuPlayButton;
    public GameObject HomeButton;
    public bool firstPlayforBoosterButtons;
    public bool backButtonDisabled;

    public Text ScoreText;
    public Text HighScoreText;
    public Text BackBoardPanelButtonDisableText;
    public Text BoosterPanelTitle;
    public Text BoosterPanelReturnText;
    public Text ShuffleCostText;
    public Text SwapCostText;
    public Text DeleteCostText;
    public Text MergeCostText;
    public Button[] UIButtons;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        UpdateShopButton();
        // Waits one frame before colouring the board-size buttons, so every other component's
        // Start in the scene has already run.
        StartCoroutine(SetBoardButtonColors());
    }

    IEnumerator SetBoardButtonColors()
    {
        yield return null;
        BoardManager.instance.SetBoardButtonColors();
    }

    void Update()
    {
        if (backButtonDisabled || !Input.GetKeyDown(KeyCode.Escape))
        {
            return;
        }

        switch (ActiveScreen)
        {
            case Screens.SettingsPanel:
                SettingsController.instance.CloseSettingsPanel();
                break;
            case Screens.ShopPanel:
                ShopController.instance.CloseShopPanel();
                break;
            case Screens.WatchPanel:
                ShopController.instance.CloseWatchPanel();
                break;
            case Screens.RatePanel:
                FindObjectOfType<RateController>().CloseRatePanel();
                break;
            case Screens.YesNoMenu:
                CloseYesNoMenu();
                break;
            case Screens.PauseMenu:
                ClosePauseMenu();
                break;
            case Screens.Gameplayscreen:
                var state = GameDataController.instance.gamestate;
                // While a booster has paused play, Escape cancels the booster instead of opening
                // the pause menu.
                if (state == GameDataController.GameState.PausedForSwapTwo ||
                    state == GameDataController.GameState.PausedForDelete ||
                    state == GameDataController.GameState.PausedForMerge ||
                    state == GameDataController.GameState.PausedForShuffle)
                {
                    BoosterReturn();
                }
                else
                {
                    OpenPauseMeu();
                }
                break;
        }
    }

    void OpenPanel(GameObject panel)
    {
        // Needs a child named "BG"; its current tween is cancelled so a quick reopen does not
        // fight a shrink still running, then it grows from zero.
        var bg = panel.transform.Find("BG");
        LeanTween.cancel(bg.gameObject);
        bg.localScale = Vector2.zero;
        panel.SetActive(true);
        LeanTween.scale(bg.gameObject, Vector2.one, 0.3f).setEaseOutBack();
    }

    void ClosePanel(GameObject panel)
    {
        var bg = panel.transform.Find("BG");
        LeanTween.cancel(bg.gameObject);
        // The panel is only deactivated once the 0.3-second shrink completes, so it stays visible
        // while it animates out.
        LeanTween.scale(bg.gameObject, Vector2.zero, 0.3f).setEaseInBack().setOnComplete(() =>
        {
            panel.SetActive(false);
        });
    }

    public IEnumerator MainMenuToGameplay()
    {
        ClosePanel(MainMenuPanel);
        OpenPanel(GameplayPanel);
        // Matches the 0.3-second panel tween before the play button is enabled again.
        yield return new WaitForSeconds(0.3f);
        MainMenuPlayButton.GetComponent<Button>().enabled = true;
    }

    public void Home()
    {
        SoundManager.instance.PlayButtonClick();
        ActiveScreen = Screens.MainMenu;
        GameDataController.instance.gamestate = GameDataController.GameState.Paused;
        TimerUtility.instance.SaveDurations();
        ClosePanel(GameplayPanel);
        OpenPanel(MainMenuPanel);
    }

    public void OpenPauseMeu()
    {
        OpenMenu(Screens.PauseMenu, PauseMenuPanel);
    }

    public void ClosePauseMenu()
    {
        CloseMenu(PauseMenuPanel);
    }

    public void OpenYesNoMenu()
    {
        OpenMenu(Screens.YesNoMenu, YesNoMenuPanel);
    }

    public void CloseYesNoMenu()
    {
        CloseMenu(YesNoMenuPanel);
    }

    void OpenMenu(Screens screen, GameObject panel)
    {
        SoundManager.instance.PlaySwipemenu();
        ActiveScreen = screen;
        // Only Playing is changed to Paused, so a booster's own paused state survives opening a
        // menu; CloseMenu likewise only turns Paused back into Playing.
        if (GameDataController.instance.gamestate == GameDataController.GameState.Playing)
        {
            GameDataController.instance.gamestate = GameDataController.GameState.Paused;
        }

        OpenPanel(panel);
    }

    void CloseMenu(GameObject panel)
    {
        SoundManager.instance.PlaySwipemenu();
        // Closing any menu hands Escape handling back to the gameplay screen.
        ActiveScreen = Screens.Gameplayscreen;
        if (GameDataController.instance.gamestate == GameDataController.GameState.Paused)
        {
            GameDataController.instance.gamestate = GameDataController.GameState.Playing;
        }

        ClosePanel(panel);
    }

    public void UpdateScoreText()
    {
        ScoreText.text = GameDataController.instance.Score.ToString();
        // Shows the larger of the current score and the stored high score, so the high score rises
        // live before it is saved: score 120 against 100 shows 120.
        HighScoreText.text = Mathf.Max(GameDataController.instance.Score, GameDataController.instance.HighScore).ToString();
    }

    public void SetScoreTextFromSavedState()
    {
        GameDataController.instance.InitScoreAndHighScore();
        UpdateScoreText();
    }

    public void SetBoosterButtonsCosts()
    {
        ShuffleCostText.text = RemoteConfigController.shuffle_cost.ToString();
        SwapCostText.text = RemoteConfigController.swap_cost.ToString();
        DeleteCostText.text = RemoteConfigController.delete_cost.ToString();
        MergeCostText.text = RemoteConfigController.merge_cost.ToString();
    }

    public void EnableSwipeForTwoPanel(string title, string returnText)
    {
        // The pause menu is closed first, and ActiveScreen is set to the gameplay screen so Escape
        // reaches the gameplay case of Update, which returns from the booster when gamestate is
        // one of the booster pauses.
        if (ActiveScreen == Screens.PauseMenu)
        {
            ClosePauseMenu();
        }

        BoosterPanelTitle.text = title;
        BoosterPanelReturnText.text = returnText;
        OpenPanel(BoosterPanel);
        ActiveScreen = Screens.Gameplayscreen;
    }

    public void DisableSwipeForTwoPanel()
    {
        ClosePanel(BoosterPanel);
        // Turns back on every button in UIButtons, the counterpart of DisableUIButtons.
        foreach (var button in UIButtons)
        {
            button.interactable = true;
        }
    }

    public void DisableUIButtons()
    {
        foreach (var button in UIButtons)
        {
            button.interactable = false;
        }
    }

    public void BoosterReturn()
    {
        SoundManager.instance.PlayButtonClick();
        // Cancelling a booster resumes play and clears the rewarded-video flag before hiding the
        // booster panel.
        GameDataController.instance.gamestate = GameDataController.GameState.Playing;
        AdsController.instance.isfromRewardedVideo = false;
        DisableSwipeForTwoPanel();
    }

    public void UpdateShopButton()
    {
        var credit = GameDataController.instance.credit.ToString();
        // In the Main scene both writes reach the same Text, the label of the top-bar shop button;
        // the credit is saved on each update.
        BoardManager.instance.ShopButton.GetComponentInChildren<Text>().text = credit;
        ShopController.instance.CreditTextOnShopButton.text = credit;
        GameDataController.instance.SaveCredit();
    }
}
