// Plays the part of Unity's scene files: builds the scenes "Main" and "Tutorial" in code, with
// their objects, components, fields, prefabs and the methods each button's onClick calls.
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public static class Scenes
{
    /// <summary>
    /// Pairs each scene name with the method that builds its objects.
    /// </summary>
    public static void Register()
    {
        Engine.RegisterScene("Main", BuildMain);
        Engine.RegisterScene("Tutorial", BuildTutorial);
    }

    /// <summary>
    /// Creates a named object, optionally under a parent, and sets it active or inactive; among the
    /// calls here only the Gameplay screen passes false.
    /// </summary>
    static GameObject Node(string name, Transform parent, bool active = true)
    {
        var go = new GameObject(name);
        // With worldPositionStays false the local position, rotation and scale are kept as they
        // are, so positions set later are relative to the parent.
        if (parent != null) go.transform.SetParent(parent, false);
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// Shorthand for a new child object carrying one component of type T; the component is returned
    /// and its object is reached through gameObject.
    /// </summary>
    static T Add<T>(string name, Transform parent) where T : Component
    {
        return Node(name, parent).AddComponent<T>();
    }

    /// <summary>
    /// A Text object, with a LocalizedText carrying the key when one is given; labels without a key
    /// get their text set in code, as the size buttons do.
    /// </summary>
    static Text Label(string name, Transform parent, string key = null)
    {
        var text = Add<Text>(name, parent);
        if (key != null) text.gameObject.AddComponent<LocalizedText>().key = key;
        return text;
    }

    /// <summary>
    /// Builds a button with an Image and a child label named "Text"; callers depend on that name
    /// and on it being the only Text below the button, through Find("Text") and
    /// GetComponentInChildren.
    /// </summary>
    static Button Btn(string name, Transform parent, UnityAction onClick, string key = null)
    {
        var button = Add<Button>(name, parent);
        button.gameObject.AddComponent<Image>();
        Label("Text", button.transform, key);
        if (onClick != null) button.onClick.AddListener(onClick);
        return button;
    }

    // A panel as the game's panels are built: an Image backdrop with the content under "BG".
    static Transform Panel(string name, Transform parent, out GameObject panel)
    {
        panel = Add<Image>(name, parent).gameObject;
        // The child must be named "BG": GameUIManager's OpenPanel and ClosePanel find it by that
        // name and scale it.
        var bg = Node("BG", panel.transform).transform;
        // Panels start hidden; the caller gets the BG transform to fill and the panel object
        // through the out parameter.
        panel.SetActive(false);
        return bg;
    }

    static Sprite Art(string name)
    {
        return new Sprite { name = name };
    }

    static AudioSource Audio(GameObject go, string clip)
    {
        // Adds a source on the given object and loads its clip from Resources under "Sounds/".
        var source = go.AddComponent<AudioSource>();
        source.clip = Resources.Load<AudioClip>("Sounds/" + clip);
        return source;
    }

    static Color Rgb(int rgb)
    {
        // Splits a 0xRRGGBB integer into red, green and blue floats from 0 to 1, with alpha 1:
        // 0x2F80ED gives 47/255, 128/255 and 237/255.
        return new Color((rgb >> 16) / 255f, (rgb >> 8 & 255) / 255f, (rgb & 255) / 255f);
    }

    static Theme[] Themes()
    {
        // Eight themes that differ in two colours: Ball_2 loses 0x0A of red per index, from 0xF2
        // at theme 0 to 0xAC at theme 7, and the shop button background gains 0x10 of blue per
        // index, from 0x60 to 0xD0, so neither byte spills into another channel.
        var themes = new Theme[8];
        for (int i = 0; i < themes.Length; i++)
        {
            themes[i] = new Theme
            {
                Ball_2 = Rgb(0xF2C94C - i * 0x0A0000), Ball_4 = Rgb(0xF2994A), Ball_8 = Rgb(0xEB5757),
                Ball_16 = Rgb(0xBB6BD9), Ball_32 = Rgb(0x2F80ED), MainMenuShopButtonBackground = Rgb(0x27AE60 + i * 0x10),
                MainMenuShopButtonIcon = Color.white, MainMenuPlayButtonBackground = Rgb(0x56CCF2)
            };
        }
        return themes;
    }

    static GameObject Prefab(GameObject go)
    {
        // Registers the object with the engine as a prefab and hands the same object back, so
        // calls can be nested inside an assignment.
        Engine.Prefab(go);
        return go;
    }

    static GameObject BurstPrefab()
    {
        // The burst and its three shape prefabs are created without a parent; the level manager
        // and the tutorial spawner each get their own set from separate calls.
        var burst = Node("Burst", null);
        burst.AddComponent<RadialLayout>();
        var controller = burst.AddComponent<BurstAnimationController>();
        controller.CirclePrefab = Prefab(Add<Image>("Circle", null).gameObject).GetComponent<Image>();
        controller.BarPrefab = Prefab(Add<Image>("Bar", null).gameObject).GetComponent<Image>();
        controller.TrianglePrefab = Prefab(Add<Image>("Triangle", null).gameObject).GetComponent<Image>();
        return Prefab(burst);
    }

    // Cell positions as the grid layout left them in the scene file: row 0 at the bottom.
    static List<GameObject> Cells(string name, Transform grid, int size, float width)
    {
        var cells = new List<GameObject>();
        // The grid is square, so the step is the cell pitch: 1000 across 4 cells gives 250,
        // placing columns at -375, -125, 125 and 375 around the centre; 5 cells give 200 and
        // offsets from -400 to 400.
        float step = width / size;
        for (int i = 0; i < size; i++)
        {
            for (int j = 0; j < size; j++)
            {
                // Names read Cell4_row_column and the list is filled row by row, so index row *
                // size + column finds a cell.
                var cell = Add<Image>(name + "_" + i + "_" + j, grid).gameObject;
                cell.transform.localPosition = new Vector3((j - (size - 1) / 2f) * step, (i - (size - 1) / 2f) * step, 0);
                cells.Add(cell);
            }
        }
        return cells;
    }

    static void BuildMain()
    {
        // Screens, panels, the top bar and the object pool are all parented to this canvas; the
        // managers, data, sound and prefab objects stand at the root.
        var canvas = Add<Canvas>("Canvas", null);
        var top = canvas.transform;

        var data = Add<GameDataController>("GameDataController", null);
        data.boardItemColor32K = Rgb(0x333333);

        var soundObject = Node("SoundManager", null);
        var sound = soundObject.AddComponent<SoundManager>();
        sound.bgmusicAudioSource = Audio(soundObject, "bgmusic");
        sound.bgmusicAudioSource.loop = true;
        sound.buttonClickAudioSource = Audio(soundObject, "buttonclick");
        sound.CollectNumberAudioSource = Audio(soundObject, "collectnumber");
        sound.soundEffectsAudioSource1 = Audio(soundObject, "pop");
        sound.soundEffectsAudioSource2 = Audio(soundObject, "pop");
        // These three clips are loaded without a source of their own and stored as clip fields on
        // SoundManager.
        sound.releaseNumber = Resources.Load<AudioClip>("Sounds/releasenumber");
        sound.successChain = Resources.Load<AudioClip>("Sounds/success");
        sound.swipeMenu = Resources.Load<AudioClip>("Sounds/swipemenu");

        var managers = Node("Managers", null);
        managers.AddComponent<LocalizationController>();
        var themes = managers.AddComponent<ThemeManager>();
        themes.themes = Themes();
        themes.BallColors = new[]
        {
            Rgb(0xF2C94C), Rgb(0xF2994A), Rgb(0xEB5757), Rgb(0xBB6BD9), Rgb(0x9B51E0),
            Rgb(0x2F80ED), Rgb(0x56CCF2), Rgb(0x27AE60), Rgb(0x6FCF97), Rgb(0x4F4F4F)
        };
        var board = managers.AddComponent<BoardManager>();
        var ui = managers.AddComponent<GameUIManager>();
        var shop = managers.AddComponent<ShopController>();
        var settings = managers.AddComponent<SettingsController>();
        var rate = managers.AddComponent<RateController>();
        var gift = managers.AddComponent<DailyGiftController>();
        var level = managers.AddComponent<LevelManager>();
        managers.AddComponent<TraceManager>();
        var ads = managers.AddComponent<AdsController>();
        managers.AddComponent<IAPManager>();
        managers.AddComponent<TimerUtility>();
        managers.AddComponent<LeaderBoardManager>();
        var tall = managers.AddComponent<TallDeviceAdapter>();

        // Top bar, over both screens: credit on the shop button, settings.
        var shopButton = Btn("ShopButton", top, shop.OpenShopPanel);
        board.ShopButton = shopButton.gameObject;
        // The credit label is the button's own Text child, the same object
        // GameUIManager.UpdateShopButton reaches through board.ShopButton.
        shop.CreditTextOnShopButton = shopButton.GetComponentInChildren<Text>();
        Btn("SettingsButton", top, settings.OpenSettingsPanel, "settings");
        ads.CrossBannerAds = Node("CrossBannerAds", top);
        shop.mainCanvas = canvas;

        // Main menu
        var mainMenu = Node("MainMenu", top);
        // A BG child is needed here too, since MainMenuToGameplay and Home open and close the
        // screen objects by their BG child.
        Node("BG", mainMenu.transform);
        ui.MainMenuPanel = mainMenu;
        ui.MainMenuPlayButton = Btn("PlayButton", mainMenu.transform, board.ResumeGame, "play").gameObject;
        // Both size buttons share one handler, so clicking either one toggles the board size and
        // then recolours both buttons.
        UnityAction toggle = () =>
        {
            board.ToogleBoardSize();
            board.SetBoardButtonColors();
        };
        board._4X4Button = Btn("Size4Button", mainMenu.transform, toggle);
        board._4X4Button.GetComponentInChildren<Text>().text = "4x4";
        Add<Image>("newImage", board._4X4Button.transform);
        board._5X5Button = Btn("Size5Button", mainMenu.transform, toggle);
        board._5X5Button.GetComponentInChildren<Text>().text = "5x5";
        board.BoardSizeText = Label("BoardSizeText", mainMenu.transform);
        board.boardSizes = new List<BoardManager.BoardSize> { BoardManager.BoardSize._4X4, BoardManager.BoardSize._5X5 };
        shop.shoppositiononmainmenu = Node("ShopPositionOnMainMenu", mainMenu.transform).transform;
        shop.shoppositiononmainmenu.localPosition = new Vector3(380, 700, 0);

        // Gameplay
        var gameplay = Node("Gameplay", top, false);
        Node("BG", gameplay.transform);
        ui.GameplayPanel = gameplay;
        tall.gameplaypanel = gameplay.GetComponent<RectTransform>();
        var g = gameplay.transform;
        ui.ScoreText = Label("ScoreText", g);
        ui.HighScoreText = Label("HighScoreText", g);
        level.LevelText = Label("LevelText", g);
        var position = Node("ShopButtonPosition", g);
        position.GetComponent<RectTransform>().sizeDelta = new Vector2(200, 100);
        position.transform.localPosition = new Vector3(380, 860, 0);
        // The same marker object is given to both the board and the shop as the shop button's
        // place on the gameplay screen.
        board.ShopButtonposition = position;
        shop.ShopButtonPosition = position;
        var home = Btn("HomeButton", g, ui.Home);
        ui.HomeButton = home.gameObject;
        var pause = Btn("PauseButton", g, ui.OpenPauseMeu);
        var restart = Btn("RestartButton", g, ui.OpenYesNoMenu);
        var shuffle = Btn("ShuffleButton", g, board.Shuffle);
        var swap = Btn("SwapButton", g, board.Swap);
        var delete = Btn("DeleteButton", g, board.Hammer);
        var merge = Btn("MergeButton", g, board.Collect);
        ui.ShuffleCostText = Label("ShuffleCost", shuffle.transform);
        ui.SwapCostText = Label("SwapCost", swap.transform);
        ui.DeleteCostText = Label("DeleteCost", delete.transform);
        ui.MergeCostText = Label("MergeCost", merge.transform);
        // Every button that DisableUIButtons and DisableSwipeForTwoPanel switch, including the
        // top-bar shop button.
        ui.UIButtons = new[] { home, pause, restart, shuffle, swap, delete, merge, shopButton };
        ui.BackBoardPanelButtonDisableText = Label("ReachLevelText", g);
        ui.BackBoardPanelButtonDisableText.gameObject.SetActive(false);

        var container = Node("BoardContainer", g).transform;
        var grid4 = Add<GridLayoutGroup>("Grid4", container);
        var grid5 = Add<GridLayoutGroup>("Grid5", container);
        // Both grids are 1000 units square, the width Cells lays their cells out in below.
        grid4.GetComponent<RectTransform>().sizeDelta = new Vector2(1000, 1000);
        grid5.GetComponent<RectTransform>().sizeDelta = new Vector2(1000, 1000);
        board.BoardLocationsObjects4X4 = Cells("Cell4", grid4.transform, 4, 1000);
        board.BoardLocationsObjects5X5 = Cells("Cell5", grid5.transform, 5, 1000);
        board.BoardPanel = Node("BoardPanel", container).transform;
        board.glg = container.gameObject.AddComponent<TableLayoutGroup>();

        // The tile prefab has an innerCircle image, a TMP_Text child named "Text" and a coin child
        // that starts hidden.
        var tile = Add<Image>("BoardItem", null).gameObject;
        var item = tile.AddComponent<BoardItem>();
        item.innerCircle = Add<Image>("innerCircle", tile.transform);
        Add<TMP_Text>("Text", tile.transform);
        item.coin = Add<Image>("coin", tile.transform).gameObject;
        item.coin.SetActive(false);
        item.KImage = Art("KImage");
        item.DefaultImage = Art("DefaultImage");
        board.BoardItemPrefab = Prefab(tile);

        // The out argument assigns ui.BoosterPanel directly, and the returned BG transform
        // receives the title and the return button.
        var boosterBg = Panel("BoosterPanel", g, out ui.BoosterPanel);
        ui.BoosterPanelTitle = Label("BoosterTitle", boosterBg);
        // The return text is the button's label, found by the "Text" child name that Btn gives it.
        ui.BoosterPanelReturnText = Btn("BoosterReturnButton", boosterBg, ui.BoosterReturn).transform.Find("Text").GetComponent<Text>();

        level.BurstPrefab = BurstPrefab();

        // Pause (game-over) menu and the restart question
        var pauseBg = Panel("PauseMenu", top, out ui.PauseMenuPanel);
        Label("GameOverText", pauseBg, "game_over");
        Btn("ContinueButton", pauseBg, ui.ClosePauseMenu);
        Btn("NewGameButton", pauseBg, board.PlayNewGame);
        Btn("PauseSwapButton", pauseBg, board.Swap, "booster_swap");
        Btn("PauseDeleteButton", pauseBg, board.Hammer, "booster_delete");
        // Each lambda passes a fixed booster index, 0 for the swap button and 1 for the delete
        // button.
        Btn("WatchSwapButton", pauseBg, () => shop.WatchRVForBooster(0), "watch");
        Btn("WatchDeleteButton", pauseBg, () => shop.WatchRVForBooster(1), "watch");
        var yesNoBg = Panel("YesNoMenu", top, out ui.YesNoMenuPanel);
        Label("QuestionText", yesNoBg, "restart_question");
        // Answering yes starts a new game through the same BoardManager method as the pause menu's
        // new-game button.
        Btn("YesButton", yesNoBg, board.PlayNewGame, "yes");
        Btn("NoButton", yesNoBg, ui.CloseYesNoMenu, "no");

        // Shop and the watch panel
        var shopBg = Panel("ShopPanel", top, out shop.ShopPanel);
        // The no-ads price label is nested in its buy button and handed to the shop.
        shop.NoadsPrice = Label("Price", Btn("NoAdsButton", shopBg, shop.RemoveAdsUI, "remove_ads").transform);
        // Arrays of six let the pack number index them directly from 1 to 5; slot 0 stays empty.
        var prices = new Text[6];
        var amounts = new Text[6];
        var discounts = new Text[6];
        for (int i = 1; i <= 5; i++)
        {
            // A copy per iteration, because a lambda captures the for-loop variable itself, which
            // is 6 once the loop ends; without it every pack button would pass 6.
            int pack = i;
            var packButton = Btn("CoinPack" + i, shopBg, () => shop.BuyCoinUI(pack)).transform;
            prices[i] = Label("Price", packButton);
            amounts[i] = Label("Amount", packButton);
            discounts[i] = Label("Discount", packButton);
        }
        shop.CoinGroup1Price = prices[1]; shop.CoinGroup2Price = prices[2]; shop.CoinGroup3Price = prices[3];
        shop.CoinGroup4Price = prices[4]; shop.CoinGroup5Price = prices[5];
        shop.CoinGroup1AmountText = amounts[1]; shop.CoinGroup2AmountText = amounts[2]; shop.CoinGroup3AmountText = amounts[3];
        shop.CoinGroup4AmountText = amounts[4]; shop.CoinGroup5AmountText = amounts[5];
        // Discount labels are handed over for packs 2 to 5 only.
        shop.CoinGroup2DiscountText = discounts[2]; shop.CoinGroup3DiscountText = discounts[3];
        shop.CoinGroup4DiscountText = discounts[4]; shop.CoinGroup5DiscountText = discounts[5];
        shop.RestoreButton = Btn("RestoreButton", shopBg, shop.RestorePurchase).gameObject;
        Btn("CloseShopButton", shopBg, shop.CloseShopPanel);
        shop.CoinImageWidth = Prefab(Add<Image>("CoinImage", null).gameObject);

        var watchBg = Panel("WatchPanel", top, out shop.WatchPanel);
        shop.WatchPanelInfo = Label("WatchInfo", watchBg);
        shop.WatchPanelButton = Btn("WatchButton", watchBg, shop.OnWatchButtonOnWatchClicked, "watch");
        Btn("CloseWatchButton", watchBg, shop.CloseWatchPanel);

        // Settings
        var settingsBg = Panel("SettingsPanel", top, out settings.SettingsPanel);
        settings.musicSlider = Add<Slider>("MusicSlider", settingsBg);
        // The lambda drops the new slider value; the controller method is called without it.
        settings.musicSlider.onValueChanged.AddListener(value => settings.OnMusicSliderChange());
        settings.musicHandleImage = Add<Image>("Handle", settings.musicSlider.transform);
        settings.soundSlider = Add<Slider>("SoundSlider", settingsBg);
        settings.soundSlider.onValueChanged.AddListener(value => settings.OnSoundSliderChange());
        settings.soundHandleImage = Add<Image>("Handle", settings.soundSlider.transform);
        settings.MusicOn = Art("MusicOn");
        settings.MusicOff = Art("MusicOff");
        settings.SoundOn = Art("SoundOn");
        settings.SoundOff = Art("SoundOff");
        settings.NotificationOn = Art("NotificationOn");
        settings.NotificationOff = Art("NotificationOff");
        // GetComponent finds the Image that Btn put on the button, which the settings controller
        // then receives.
        settings.NotificatonImage = Btn("NotificationButton", settingsBg, settings.ToggleNotificaton).GetComponent<Image>();
        settings.DropDown = Add<Dropdown>("LanguageDropdown", settingsBg);
        settings.DropDown.onValueChanged.AddListener(value => settings.OnValuChanged());
        Btn("TutorialButton", settingsBg, settings.Tutorial, "tutorial");
        Btn("SettingsShopButton", settingsBg, settings.ShopButtonOnSettings, "shop");
        Btn("RateButton", settingsBg, rate.OpenRatePanel, "rate_us");
        Btn("ShareButton", settingsBg, rate.shareMessage);
        Btn("CloseSettingsButton", settingsBg, settings.CloseSettingsPanel);

        // Rate
        var rateBg = Panel("RatePanel", top, out rate.RatePanel);
        rate.grayStar = Color.gray;
        rate.yellowStar = Rgb(0xF2C94C);
        // Same pattern as the coin packs: six slots indexed 1 to 5, with a per-iteration copy so
        // each star button passes its own number.
        var stars = new Button[6];
        for (int i = 1; i <= 5; i++)
        {
            int star = i;
            stars[i] = Btn("Star" + i, rateBg, () => rate.ClickStarButton(star));
        }
        rate.Star1 = stars[1]; rate.Star2 = stars[2]; rate.Star3 = stars[3]; rate.Star4 = stars[4]; rate.Star5 = stars[5];
        Btn("SendButton", rateBg, rate.Send, "send");
        Btn("CloseRateButton", rateBg, rate.CloseRatePanel);

        // Daily gift
        var giftBg = Panel("DailyGiftPanel", top, out gift.DailyGiftPanel);
        gift.Buttons = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            // Copied for the same closure reason; gift boxes are numbered 0 to 2 in calls and 1 to
            // 3 in object names.
            int box = i;
            gift.Buttons[i] = Btn("GiftBox" + (i + 1), giftBg, () => gift.SelectDailyGift(box)).gameObject;
            Add<Image>("kapak", gift.Buttons[i].transform);
        }
        gift.picktext = Label("PickText", giftBg, "daily_gift");
        gift.CongText = Label("CongText", giftBg);
        gift.CoinImagBig = Add<Image>("CoinImagBig", giftBg).gameObject;
        Add<Image>("isik", gift.CoinImagBig.transform);
        // The big coin image, and the two collect buttons below, are built and then hidden, so the
        // panel first shows only the gift boxes and labels.
        gift.CoinImagBig.SetActive(false);
        gift.CollectButton = Btn("CollectButton", giftBg, gift.Collect, "collect").gameObject;
        gift.coincountText = Add<TMP_Text>("CoinCount", gift.CollectButton.transform);
        gift.CollectButton.SetActive(false);
        gift.DoubleCollectButton = Btn("DoubleCollectButton", giftBg, gift.OnDailyGiftWatch2XButtonClicked).gameObject;
        gift.DoublecoincountText = Add<TMP_Text>("CoinCount", gift.DoubleCollectButton.transform);
        gift.DoubleCollectButton.SetActive(false);

        // Object pool
        var pool = Add<BoardObjectPool>("BoardObjectPool", top);
        // The pool's prefab is an Image with a child Text label, built without a parent and
        // registered like the other prefabs.
        var poolItem = Add<Image>("PoolItem", null).gameObject;
        Label("Text", poolItem.transform);
        pool.prefab = Prefab(poolItem);
        pool.defautlColor = Color.gray;
    }

    static void BuildTutorial()
    {
        // The tutorial scene has its own canvas and localization controller and none of the Main
        // scene's managers.
        var canvas = Add<Canvas>("Canvas", null).transform;
        Node("Localization", null).AddComponent<LocalizationController>();
        var tutorial = Add<BoardManagerForTutorial>("BoardManagerForTutorial", null);
        tutorial.gameObject.AddComponent<TraceManagerForTutorial>();
        // A fixed 4 by 4 board, matching the four-wide cell grid laid out below.
        tutorial.row = 4;
        tutorial.column = 4;
        tutorial.themes = Themes();
        var backboard = Add<GridLayoutGroup>("BackboardPanel", canvas);
        tutorial.BacboardPanel = backboard.gameObject;
        tutorial.BoardLocationsObjects = Cells("Cell", backboard.transform, 4, 1000);
        tutorial.BoardPanel = Node("BoardPanel", canvas).transform;
        tutorial.UpperText = Label("UpperText", canvas);
        tutorial.LoverText = Label("LowerText", canvas);

        var tile = Add<Image>("BoardItem", null).gameObject;
        // Tutorial tiles use BoardItem1, the other type ChainRules can read row, column and amount
        // from, and their number label is a Text rather than the TMP_Text of the Main scene tile.
        var item = tile.AddComponent<BoardItem1>();
        item.innerCircle = Add<Image>("innerCircle", tile.transform);
        Label("Text", tile.transform);
        tutorial.BoardItemPrefab = Prefab(tile);

        Btn("SkipButton", canvas, tutorial.main);
        Add<BrustAnimationSpawner>("BurstSpawner", canvas).prefab = BurstPrefab();
    }
}
