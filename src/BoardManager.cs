/*
 * Drives a square tile board of either 4x4 or 5x5 cells inside a Unity canvas. At start it sizes
 * the grid layouts from the container width, records each cell's local position, and resizes a
 * template tile. From there a session either rebuilds the board from comma-separated strings in
 * PlayerPrefs or fills it with random tiles worth 2, 4 or 8. After each swipe it drops tiles
 * toward row 0, refills the empty cells, saves, and checks whether any two neighbours still share
 * an amount. The row count is appended to every saved key, and the booster methods switch the
 * shared game state between Playing and one booster mode at a time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using Firebase.Analytics;
using System.Collections;
using TMPro;

public class BoardManager : MonoBehaviour
{
    /// <summary>
    /// Singleton reference; Awake keeps the first instance and destroys the GameObject of any later
    /// duplicate.
    /// </summary>
    public static BoardManager instance;
    /// <summary>
    /// Current board dimension; both size methods set row and column together, so the board stays
    /// square, and row is also the suffix of every PlayerPrefs key, keeping 4x4 and 5x5 saves
    /// apart.
    /// </summary>
    public int row;
    public int column;
    /// <summary>
    /// Placeholder cells laid out by a GridLayoutGroup, read in row-major order: index i*size+j, so
    /// in the 5x5 list row 2, column 3 is entry 13.
    /// </summary>
    public List<GameObject> BoardLocationsObjects5X5;
    public List<GameObject> BoardLocationsObjects4X4;
    /// <summary>
    /// Live tiles indexed [row, column]; a null entry marks an empty cell waiting to be refilled
    /// after a swipe, and the whole array is reallocated whenever the size changes or the board is
    /// cleared.
    /// </summary>
    public GameObject[,] BoardItems;
    /// <summary>
    /// Points at either BoardLocations4X4 or BoardLocations5X5 after setBoardLocations runs; it
    /// refers to that array rather than holding a copy of it.
    /// </summary>
    public Vector2[,] BoardLocations;
    public Vector2[,] BoardLocations5X5;
    public Vector2[,] BoardLocations4X4;
    /// <summary>
    /// Scene instance of BoardItemPrefab that every tile is cloned from; resizing it changes only
    /// tiles instantiated afterwards, not tiles already on the board.
    /// </summary>
    public GameObject BoardItemPrefabClone;
    public GameObject BoardItemPrefab;

    public Transform BoardPanel;
    /// <summary>
    /// Static count of random tiles created; a tile gets a coin when the count is a multiple of
    /// RemoteConfigController.coin_frequency, and each new game restarts it at 0 to 8.
    /// </summary>
    public static int coinCounter = 0;
    public GameObject ShopButton;
    public GameObject ShopButtonposition;
    public TableLayoutGroup glg;
    public Button _4X4Button;
    public Button _5X5Button;
    public Text BoardSizeText;
    /// <summary>
    /// Tile edge lengths per board size; InitBoardLocations overwrites both with the computed grid
    /// cell size.
    /// </summary>
    public float BallSizeFor4;
    public float BallSizeFor5;

    public enum BoardSize
    {
        _4X4,
        _5X5
    }

    public BoardSize boardSize;
    /// <summary>
    /// Cycle order used by ToogleBoardSize; it must contain the current boardSize for the cycle to
    /// advance past it.
    /// </summary>
    public List<BoardSize> boardSizes;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }

        // With multi-touch off, Unity reports a single touch, so one swipe cannot be read as
        // several at once.
        Input.multiTouchEnabled = false;
    }

    private void Start()
    {
        // The template clone must exist before InitBoardSize, which resizes it; a missing
        // "boardSize" key defaults to 5. Because InitBoardLocations runs afterwards, the ball
        // sizes used in that call are the inspector values until setBoardLocations applies the
        // computed ones.
        ShopButton.GetComponentInChildren<Text>().text =
            GameDataController.instance.credit.ToString();
        BoardItemPrefabClone = Instantiate(BoardItemPrefab);
        InitBoardSize(PlayerPrefs.GetInt("boardSize", 5));

        SetBoardContainer();
        InitBoardLocations();
    }

    void SetBoardContainer()
    {
        // Screen aspect as width over height. A 1536x2048 screen gives 0.75, above 0.7, so the
        // board container spans the middle 60% of its parent; a 1080x1920 screen gives 0.5625 and
        // spans 96%.
        var width = (float) Screen.width / (float) Screen.height;
        // The container is taken as the grandparent of the first 4x4 placeholder.
        var boardContainer = BoardLocationsObjects4X4[0].transform.parent.parent.GetComponent<RectTransform>();

        if (width > .7)
        {
            boardContainer.anchorMin = new Vector2(.2f, 0);
            boardContainer.anchorMax = new Vector2(.8f, 1);
        }
        else
        {
            boardContainer.anchorMin = new Vector2(.02f, 0);
            boardContainer.anchorMax = new Vector2(.98f, 1);
        }
    }

    public void ToogleBoardSize()
    {
        SoundManager.instance.PlayButtonClick();
        // Steps to the next entry and wraps from the last entry back to 0; if boardSize is missing
        // from the list, IndexOf returns -1 and the result is entry 0.
        var i = boardSizes.IndexOf(boardSize);
        var nextValue = i < boardSizes.Count - 1 ? i + 1 : 0;

        boardSize = boardSizes[nextValue];
        if (boardSize == BoardSize._4X4)
        {
            BoardSizeText.text = "4x4";
            row = column = 4;
            BoardItemPrefabClone.GetComponent<RectTransform>().sizeDelta =
                new Vector2(BallSizeFor4, BallSizeFor4);
            // The coin badge is 60 units on a 4x4 board and 45 on a 5x5 board, matching the larger
            // or smaller tiles.
            BoardItemPrefabClone.transform.Find("coin").GetComponent<RectTransform>().sizeDelta = new Vector2(60, 60);

            boardSize = BoardSize._4X4;
            PlayerPrefs.SetInt("boardSize", 4);
        }
        else if (boardSize == BoardSize._5X5)
        {
            BoardSizeText.text = "5x5";
            row = column = 5;
            BoardItemPrefabClone.GetComponent<RectTransform>().sizeDelta =
                new Vector2(BallSizeFor5, BallSizeFor5);
            BoardItemPrefabClone.transform.Find("coin").GetComponent<RectTransform>().sizeDelta = new Vector2(45, 45);

            boardSize = BoardSize._5X5;
            PlayerPrefs.SetInt("boardSize", 5);
        }

        // Only the tracking array is replaced here; tiles already under BoardPanel stay until
        // ClearBoard destroys them.
        BoardItems = new GameObject[row, column];
    }

    /// <summary>
    /// The selected size button takes the theme's shop button colours, and the other one turns gray
    /// with gray (151,151,151) text.
    /// </summary>
    public void SetBoardButtonColors()
    {
        if (boardSize == BoardSize._4X4)
        {
            _5X5Button.GetComponent<Image>().color = Color.gray;
            _5X5Button.GetComponentInChildren<Text>().color = new Color32(151, 151, 151, 255);

            _4X4Button.GetComponent<Image>().color = ThemeManager.instance.theme.MainMenuShopButtonBackground;
            _4X4Button.GetComponentInChildren<Text>().color = ThemeManager.instance.theme.MainMenuShopButtonIcon;
        }
        else if (boardSize == BoardSize._5X5)
        {
            _4X4Button.GetComponent<Image>().color = Color.gray;
            _4X4Button.GetComponentInChildren<Text>().color = new Color32(151, 151, 151, 255);

            _5X5Button.GetComponent<Image>().color = ThemeManager.instance.theme.MainMenuShopButtonBackground;
            _5X5Button.GetComponentInChildren<Text>().color = ThemeManager.instance.theme.MainMenuShopButtonIcon;
        }

        // The "newImage" child of the 4x4 button takes the play button colour whichever size is
        // selected.
        _4X4Button.transform.Find("newImage").GetComponent<Image>().color =
            ThemeManager.instance.theme.MainMenuPlayButtonBackground;
    }

    /// <summary>
    /// Sizes other than 4 or 5 leave row, column and the template unchanged, yet the value is still
    /// stored under "boardSize".
    /// </summary>
    public void InitBoardSize(int size)
    {
        if (size == 4)
        {
            BoardSizeText.text = "4x4";
            row = column = 4;
            BoardItemPrefabClone.GetComponent<RectTransform>().sizeDelta =
                new Vector2(BallSizeFor4, BallSizeFor4);
            BoardItemPrefabClone.transform.Find("coin").GetComponent<RectTransform>().sizeDelta = new Vector2(60, 60);

            boardSize = BoardSize._4X4;
        }
        else if (size == 5)
        {
            BoardSizeText.text = "5x5";
            row = column = 5;
            BoardItemPrefabClone.GetComponent<RectTransform>().sizeDelta =
                new Vector2(BallSizeFor5, BallSizeFor5);
            BoardItemPrefabClone.transform.Find("coin").GetComponent<RectTransform>().sizeDelta = new Vector2(45, 45);

            boardSize = BoardSize._5X5;
        }

        BoardItems = new GameObject[row, column];
        PlayerPrefs.SetInt("boardSize", size);
    }

    /// <summary>
    /// Each child is detached before Destroy because Destroy only takes effect at the end of the
    /// frame; without SetParent(null), childCount would never drop and the loop would not end.
    /// </summary>
    public void ClearBoard()
    {
        while (BoardPanel.transform.childCount > 0)
        {
            GameObject toClear = BoardPanel.transform.GetChild(0).gameObject;
            toClear.transform.SetParent(null);
            Destroy(toClear);
        }

        BoardItems = new GameObject[row, column];
    }

    /// <summary>
    /// The booster timer is reset under the key for the current size; the menu that is open decides
    /// which analytics event is logged before that menu is closed.
    /// </summary>
    public void PlayNewGame()
    {
        PlayerPrefs.SetInt("BoosterTimeInPauseMenu" + row, 0);
        if (GameUIManager.instance.ActiveScreen == GameUIManager.Screens.YesNoMenu)
        {
            FirebaseAnalytics.LogEvent("ce_restart_game_click");
            GameUIManager.instance.CloseYesNoMenu();
        }

        if (GameUIManager.instance.ActiveScreen == GameUIManager.Screens.PauseMenu)
        {
            FirebaseAnalytics.LogEvent("ce_restart_end_game_click");
            GameUIManager.instance.ClosePauseMenu();
        }


        AdsController.instance.ShowScreenTransitionsInterstitialAds();
        GameDataController.instance.gamestate = GameDataController.GameState.Playing;


        // Locations are chosen and the old tiles removed before ResetGamesState wipes the saved
        // strings and score, so the score text shows the reset value. The board itself fills one
        // second later in FullBoardForNewGame, after InitLevel has already run.
        setBoardLocations();
        ClearBoard();
        ResetGamesState();

        GameUIManager.instance.UpdateScoreText();

        // Random.Range with int bounds excludes the upper bound, so the coin counter starts
        // between 0 and 8, and the first coin's position varies from game to game.
        coinCounter = UnityEngine.Random.Range(0, 9);
        StartCoroutine(FullBoardForNewGame());

        LevelManager.instance.InitLevel();
    }

    /// <summary>
    /// Board locations are recomputed first because InitBoardLocations creates new arrays, which
    /// setBoardLocations later assigns to BoardLocations in both branches below.
    /// </summary>
    public void ResumeGame()
    {
        InitBoardLocations();

        GameUIManager.instance.firstPlayforBoosterButtons = true;
        GameUIManager.instance.MainMenuPlayButton.GetComponent<Button>().enabled = false;

        GameDataController.instance.SetRemoteConfig();
        GameDataController.instance.InitScoreAndHighScore();
        SoundManager.instance.PlaySoundFx("start");
        StartCoroutine(GameUIManager.instance.MainMenuToGameplay());

        GameUIManager.instance.ActiveScreen = GameUIManager.Screens.Gameplayscreen;


        // GetPuzzleState returns -1 when no valid save exists for the current size; otherwise it
        // has already filled puzzleState and puzzleStateStar, which LoadBoardFromSavedState reads.
        if (instance.GetPuzzleState() == -1)
        {
            PlayNewGame();
        }
        else
        {
            GameDataController.instance.gamestate = GameDataController.GameState.Playing;
            GameUIManager.instance.SetScoreTextFromSavedState();
            setBoardLocations();
            ClearBoard();
            StartCoroutine(LoadBoardFromSavedState());
        }

        GameUIManager.instance.SetBoosterButtonsCosts();

        AdsController.instance.CloseCrossBannerAds();
        // The banner is shown only when ads have not been removed and the TimerUtility flag allows
        // it.
        if (!GameDataController.instance.isAdsRemoved() && TimerUtility.instance.BannerAdsController) {
            AdsController.instance.ShowAdmobBanner();
        }
        AdsController.instance.ShowScreenTransitionsInterstitialAds();
        LevelManager.instance.InitLevel();

        if (boardSize == BoardSize._4X4)
        {
            FirebaseAnalytics.LogEvent("ce_play_game_size_4");
        }
        else
        {
            FirebaseAnalytics.LogEvent("ce_play_game_size_5");
        }
    }

    /// <summary>
    /// Rebuilds tiles from the lists filled by GetPuzzleState, read row-major: on a 5x5 board, cell
    /// (2,3) reads entry 2*5+3 = 13. Both lists must hold at least row*column entries.
    /// </summary>
    public IEnumerator LoadBoardFromSavedState()
    {
        // Records the highest saved amount before any tiles are created.
        GameDataController.instance.HighsBoardItemScore = puzzleState.Max();

        for (int i = 0; i < row; i++)
        {
            for (int j = 0; j < column; j++)
            {
                GameObject tempBoardPrefab = Instantiate(BoardItemPrefabClone);
                tempBoardPrefab.GetComponent<BoardItem>().row = i;
                tempBoardPrefab.GetComponent<BoardItem>().column = j;
                tempBoardPrefab.GetComponent<BoardItem>().amount = puzzleState[(i * column) + j];
                if (puzzleStateStar[(i * column) + j] == 1)
                {
                    tempBoardPrefab.GetComponent<BoardItem>().hasCoin = true;
                }

                tempBoardPrefab.GetComponent<BoardItem>().setAmountAndUI();
                tempBoardPrefab.name = "BoardItem_" + i + "_" + j;
                tempBoardPrefab.transform.SetParent(BoardPanel, false);
                tempBoardPrefab.transform.localScale = Vector2.one;
                // Indexes 3 and 4 are the bottom row of each size, so every tile starts 150 units
                // above the last row's cell in its column and Move animates it to its own cell;
                // each row appears 0.1 s after the previous one.
                if (boardSize == BoardSize._4X4)
                {
                    tempBoardPrefab.transform.localPosition = BoardLocations[3, j] + new Vector2(0, 150);
                }
                else
                {
                    tempBoardPrefab.transform.localPosition = BoardLocations[4, j] + new Vector2(0, 150);
                }

                tempBoardPrefab.GetComponent<BoardItem>().Move();
                BoardItems[i, j] = tempBoardPrefab;
            }

            yield return new WaitForSeconds(.1f);
        }
    }

    /// <summary>
    /// Gives cells three units of width and gaps one unit, so cell = 3*width/(4*row); with width
    /// 800 on 5x5 that is 120 with spacing 40.
    /// </summary>
    private void setBoardDimensions()
    {
        if (boardSize == BoardSize._5X5)
        {
            var gridLayoutGroup = BoardLocationsObjects5X5[0].transform.parent.GetComponent<GridLayoutGroup>();
            var parentWidth = gridLayoutGroup.gameObject.GetComponent<RectTransform>().rect.width;

            float n = 3;
            float marginTotalCount = row * n + row;
            float cellSize = (n * parentWidth) / marginTotalCount;
            gridLayoutGroup.cellSize = new Vector2(cellSize, cellSize);
            gridLayoutGroup.spacing = new Vector2(gridLayoutGroup.cellSize.x / n, gridLayoutGroup.cellSize.x / n);
            Debug.Log("cell size 5" + gridLayoutGroup.cellSize);
        }

        if (boardSize == BoardSize._4X4)
        {
            var gridLayoutGroup = BoardLocationsObjects4X4[0].transform.parent.GetComponent<GridLayoutGroup>();
            var parentWidth = gridLayoutGroup.gameObject.GetComponent<RectTransform>().rect.width;

            float n = 3;
            float marginTotalCount = row * n + row;
            float cellSize = (n * parentWidth) / marginTotalCount;
            gridLayoutGroup.cellSize = new Vector2(cellSize, cellSize);
            gridLayoutGroup.spacing = new Vector2(gridLayoutGroup.cellSize.x / n, gridLayoutGroup.cellSize.x / n);
            Debug.Log("cell size 4" + gridLayoutGroup.cellSize);
        }
    }

    /// <summary>
    /// Computes both grids regardless of the active size, so switching size later needs no layout
    /// work. With width W, a cell is 3W/(4n) and the gap is a third of that; for W = 800 and n = 4,
    /// cells are 150 and gaps 50, so 4*150 + 3*50 = 750 leaves 50 of slack.
    /// </summary>
    private void InitBoardLocations()
    {
        BoardLocations4X4 = new Vector2[4, 4];
        var gridLayoutGroup = BoardLocationsObjects4X4[0].transform.parent.GetComponent<GridLayoutGroup>();
        var parentWidth = gridLayoutGroup.gameObject.GetComponent<RectTransform>().rect.width;

        float n = 3;
        float marginTotalCount = 4 * n + 4;
        float cellSize = (n * parentWidth) / marginTotalCount;
        gridLayoutGroup.cellSize = new Vector2(cellSize, cellSize);
        gridLayoutGroup.spacing = new Vector2(gridLayoutGroup.cellSize.x / n, gridLayoutGroup.cellSize.x / n);
        BallSizeFor4 = cellSize;

        for (int i = 0; i < 4; i++)
        {
            for (int j = 0; j < 4; j++)
            {
                // Same row-major index as the lists: 4x4 cell (1,2) reads placeholder 6.
                BoardLocations4X4[i, j] = BoardLocationsObjects4X4[i * 4 + j].transform.localPosition;
            }
        }

        BoardLocations5X5 = new Vector2[5, 5];

        gridLayoutGroup = BoardLocationsObjects5X5[0].transform.parent.GetComponent<GridLayoutGroup>();
        parentWidth = gridLayoutGroup.gameObject.GetComponent<RectTransform>().rect.width;

        n = 3;
        marginTotalCount = 5 * n + 5;
        cellSize = (n * parentWidth) / marginTotalCount;
        gridLayoutGroup.cellSize = new Vector2(cellSize, cellSize);
        gridLayoutGroup.spacing = new Vector2(gridLayoutGroup.cellSize.x / n, gridLayoutGroup.cellSize.x / n);
        BallSizeFor5 = cellSize;

        for (int i = 0; i < 5; i++)
        {
            for (int j = 0; j < 5; j++)
            {
                BoardLocations5X5[i, j] = BoardLocationsObjects5X5[i * 5 + j].transform.localPosition;
            }
        }
    }

    private void setBoardLocations()
    {
        // The array is then replaced by one of the precomputed arrays, and the template is resized
        // to match the chosen grid.
        BoardLocations = new Vector2[row, column];


        if (boardSize == BoardSize._4X4)
        {
            BoardLocations = BoardLocations4X4;
            BoardItemPrefabClone.GetComponent<RectTransform>().sizeDelta = new Vector2(BallSizeFor4, BallSizeFor4);
        }
        else
        {
            BoardLocations = BoardLocations5X5;
            BoardItemPrefabClone.GetComponent<RectTransform>().sizeDelta = new Vector2(BallSizeFor5, BallSizeFor5);
        }
    }

    private void setBoardLocations1()
    {
        BoardLocations = new Vector2[row, column];

        if (boardSize == BoardSize._4X4)
        {
            foreach (var b in BoardLocationsObjects4X4)
            {
                b.SetActive(true);
            }

            BoardItemPrefabClone.GetComponent<RectTransform>().sizeDelta = new Vector2(BallSizeFor4, BallSizeFor4);
            for (var i = 0; i < row; i++)
            {
                for (var j = 0; j < column; j++)
                {
                    BoardLocations[i, j] = BoardLocationsObjects4X4[i * column + j].transform.localPosition;
                    BoardLocationsObjects4X4[i * column + j].SetActive(false);
                }
            }

            foreach (var b in BoardLocationsObjects5X5)
            {
                b.SetActive(false);
            }
        }
        else
        {
            foreach (var b in BoardLocationsObjects5X5)
            {
                b.SetActive(true);
            }

            BoardItemPrefabClone.GetComponent<RectTransform>().sizeDelta = new Vector2(BallSizeFor5, BallSizeFor5);

            for (var i = 0; i < row; i++)
            {
                for (var j = 0; j < column; j++)
                {
                    BoardLocations[i, j] = BoardLocationsObjects5X5[i * column + j].transform.localPosition;
                    BoardLocationsObjects5X5[i * column + j].SetActive(false);
                }
            }

            foreach (var b in BoardLocationsObjects4X4)
            {
                b.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Keeps the home button's x anchor and sets its y anchored position to 60.
    /// </summary>
    public void setiphone()
    {
        Vector2 s = ShopButton.GetComponent<RectTransform>().anchoredPosition;
        s = GameUIManager.instance.HomeButton.GetComponent<RectTransform>().anchoredPosition;
        GameUIManager.instance.HomeButton.GetComponent<RectTransform>().anchoredPosition =
            new Vector2(s.x, 60);
    }


    /// <summary>
    /// Drops tiles toward row 0 and then refills the gaps. Row 0 is skipped because nothing lies
    /// below index 0. For each tile, k walks from i-1 down to 0 and keeps the last null it sees, so
    /// the target is the smallest empty index: with rows 0 and 1 empty and a tile in row 2,
    /// emptyIndex ends at 0.
    /// </summary>
    public IEnumerator ResetBoardAfterSwipe()
    {
        for (int i = 1; i < row; i++)
        {
            for (int j = 0; j < column; j++)
            {
                int emptyIndex = 0;
                bool hasFoundEmpty = false;

                if (BoardItems[i, j] == null)
                {
                    continue;
                }

                for (int k = i - 1; k >= 0; k--)
                {
                    if (BoardItems[k, j] == null)
                    {
                        emptyIndex = k;
                        hasFoundEmpty = true;
                    }
                }

                if (hasFoundEmpty)
                {
                    BoardItems[i, j].GetComponent<BoardItem>().MoveDown(emptyIndex, j);
                }
            }
        }
        // Any cell still null after the drop pass gets a new random tile, which enters from the
        // bottom-row cell of its column.
        for (int i = 0; i < row; i++)
        {
            for (int j = 0; j < column; j++)
            {
                if (BoardItems[i, j] == null)
                {
                    generateBoardItemAndSetBoard(i, j);
                }
            }
        }

        // Waits one frame before saving and checking for game over; SavePuzzleState reads every
        // cell, so all cells must hold a tile by then.
        yield return null;
        SavePuzzleState();
        StartCoroutine(instance.CheckGameIsOver());
    }

    /// <summary>
    /// The game is over only when no two neighbours, side by side or one above the other, share an
    /// amount. A null cell ends the check without a verdict, and an equal pair, such as 4 next to
    /// 4, ends it with the game still running.
    /// </summary>
    public IEnumerator CheckGameIsOver()
    {
        bool isover = true;

        for (int i = 0; i < row; i++)
        {
            for (int j = 0; j < column - 1; j++)
            {
                if (BoardItems[i, j] == null)
                {
                    yield break;
                }

                if (BoardItems[i, j + 1] == null)
                {
                    yield break;
                }

                if (BoardItems[i, j].GetComponent<BoardItem>().amount == BoardItems[i, j + 1].GetComponent<BoardItem>()
                    .amount)
                {
                    isover = false;
                    yield break;
                }
            }
        }

        // No null checks are needed here: with at least two columns, the first pass has already
        // visited every cell through j or j+1 and would have stopped on a null.
        for (int j = 0; j < column; j++)
        {
            for (int i = 0; i < row - 1; i++)
            {
                if (BoardItems[i, j].GetComponent<BoardItem>().amount == BoardItems[i + 1, j].GetComponent<BoardItem>()
                    .amount)
                {
                    isover = false;
                    yield break;
                }
            }
        }

        Debug.Log(isover.ToString() + "game over");
        yield return null;
        if (isover)
        {
            GameOver();
        }
    }

    /// <summary>
    /// Finds a pair of equal neighbours and pops both tiles half an animation apart. All four
    /// coordinates start at -1, so their sum is -4 until a pair is stored; a stored pair has y2 or
    /// x2 of at least 1, making the sum non-negative. A null cell stops the search.
    /// </summary>
    public IEnumerator CheckForHint()
    {
        int x = -1;
        int y = -1;
        int x2 = -1;
        int y2 = -1;

        for (int i = 0; i < row; i++)
        {
            for (int j = 0; j < column - 1; j++)
            {
                if (BoardItems[i, j] == null)
                {
                    yield break;
                }

                if (BoardItems[i, j + 1] == null)
                {
                    yield break;
                }

                if (BoardItems[i, j].GetComponent<BoardItem>().amount == BoardItems[i, j + 1].GetComponent<BoardItem>()
                    .amount)
                {
                    x = i;
                    y = j;
                    x2 = i;
                    y2 = j + 1;
                    // This break leaves only the inner loop, so later rows keep scanning; the pair
                    // kept is the first match in the last row that has one.
                    break;
                }
            }
        }

        if (x + y + x2 + y2 >= 0)
        {
            BoardItems[x, y].GetComponent<BoardItem>().Popup();
            yield return new WaitForSeconds(GameDataController.instance.AnimationDuration / 2);
            BoardItems[x2, y2].GetComponent<BoardItem>().Popup();
            yield break;
        }

        yield return null;

        // Vertical pairs are searched only when no horizontal pair was stored; as above, the pair
        // kept is the first match in the last column that has one.
        for (int j = 0; j < column; j++)
        {
            for (int i = 0; i < row - 1; i++)
            {
                if (BoardItems[i, j] == null)
                {
                    yield break;
                }

                if (BoardItems[i + 1, j] == null)
                {
                    yield break;
                }

                if (BoardItems[i, j].GetComponent<BoardItem>().amount == BoardItems[i + 1, j].GetComponent<BoardItem>()
                    .amount)
                {
                    x = i;
                    y = j;
                    x2 = i + 1;
                    y2 = j;
                    break;
                }
            }
        }

        if (x + y + x2 + y2 >= 0)
        {
            BoardItems[x, y].GetComponent<BoardItem>().Popup();
            yield return new WaitForSeconds(GameDataController.instance.AnimationDuration / 2);
            BoardItems[x2, y2].GetComponent<BoardItem>().Popup();
        }
    }

    /// <summary>
    /// Pops every tile 0.1 s apart, about 2.5 s on a 5x5 board, then opens the pause menu; every
    /// cell must hold a tile.
    /// </summary>
    IEnumerator GameOverAnimation()
    {
        for (int i = 0; i < row; i++)
        {
            for (int j = 0; j < column; j++)
            {
                BoardItems[i, j].GetComponent<BoardItem>().Popup();
                yield return new WaitForSeconds(.1f);
            }
        }

        GameUIManager.instance.OpenPauseMeu();
    }

    /// <summary>
    /// A rewarded video enters swap mode directly, without the credit check or the toggle.
    /// Otherwise the credit check runs before the state test, so it also gates leaving the mode.
    /// Pressing again in swap mode returns to Playing; from Playing or Paused it enters swap mode;
    /// any other booster mode is left unchanged.
    /// </summary>
    public void Swap()
    {
        if (AdsController.instance.isfromRewardedVideo) {
            GameDataController.instance.gamestate = GameDataController.GameState.PausedForSwapTwo;
            GameUIManager.instance.EnableSwipeForTwoPanel(LocalizationController.instance.GetLocalizedValue("booster_swap"),  LocalizationController.instance.GetLocalizedValue("booster_return"));
            GameUIManager.instance.DisableUIButtons();
            return;
        }

        if (!GameDataController.instance.IsCreditEnoughForUsingBooster(BoosterButtons.Swap)) {
            return;
        }

        if (GameDataController.instance.gamestate == GameDataController.GameState.PausedForSwapTwo)
        {
            Debug.Log("disable ediliyor");
            GameDataController.instance.gamestate =
                GameDataController.GameState.Playing;
            GameUIManager.instance.DisableSwipeForTwoPanel();
        }

        else if (GameDataController.instance.gamestate ==
                 GameDataController.GameState.Playing)
        {
            GameDataController.instance.gamestate =
                GameDataController.GameState.PausedForSwapTwo;
            GameUIManager.instance.EnableSwipeForTwoPanel(LocalizationController.instance.GetLocalizedValue("booster_swap"),  LocalizationController.instance.GetLocalizedValue("booster_return"));
            GameUIManager.instance.DisableUIButtons();
        }
        else if (GameDataController.instance.gamestate ==
                 GameDataController.GameState.Paused)
        {
            GameDataController.instance.gamestate =
                GameDataController.GameState.PausedForSwapTwo;
            GameUIManager.instance.EnableSwipeForTwoPanel(LocalizationController.instance.GetLocalizedValue("booster_swap"),  LocalizationController.instance.GetLocalizedValue("booster_return"));
            GameUIManager.instance.DisableUIButtons();
        }
    }

    /// <summary>
    /// Same pattern as Swap for the delete mode: a rewarded video enters it directly, and otherwise
    /// a credit check precedes the toggle between PausedForDelete and Playing or Paused.
    /// </summary>
    public void Hammer()
    {
        if (AdsController.instance.isfromRewardedVideo) {
            Debug.Log("rewarded video hammer isfromrewarded true");
            GameDataController.instance.gamestate = GameDataController.GameState.PausedForDelete;
            GameUIManager.instance.EnableSwipeForTwoPanel(LocalizationController.instance.GetLocalizedValue("booster_delete"),  LocalizationController.instance.GetLocalizedValue("booster_return"));
            GameUIManager.instance.DisableUIButtons();
            return;
        }

        Debug.Log("rewarded video hammer isfromrewarded false");

        if (!GameDataController.instance.IsCreditEnoughForUsingBooster(BoosterButtons.Delete)) {
            return;
        }

        if (GameDataController.instance.gamestate == GameDataController.GameState.PausedForDelete)
        {
            Debug.Log("disable ediliyor");
            GameDataController.instance.gamestate =
                GameDataController.GameState.Playing;
            GameUIManager.instance.DisableSwipeForTwoPanel();
        }

        else if (GameDataController.instance.gamestate ==
                 GameDataController.GameState.Playing ||
                 GameDataController.instance.gamestate ==
                 GameDataController.GameState.Paused)
        {
            GameDataController.instance.gamestate =
                GameDataController.GameState.PausedForDelete;
            GameUIManager.instance.EnableSwipeForTwoPanel(LocalizationController.instance.GetLocalizedValue("booster_delete"),   LocalizationController.instance.GetLocalizedValue("booster_return"));
            GameUIManager.instance.DisableUIButtons();
        }
    }

    /// <summary>
    /// Toggles merge mode like the other boosters but has no rewarded-video path; no credit is
    /// deducted here, only checked.
    /// </summary>
    public void Collect()
    {
        SoundManager.instance.PlayButtonClick();

        if (!GameDataController.instance.IsCreditEnoughForUsingBooster(BoosterButtons.Merge)) {
            return;
        }

        if (GameDataController.instance.gamestate == GameDataController.GameState.PausedForMerge)
        {
            Debug.Log("disable ediliyor");
            GameDataController.instance.gamestate =
                GameDataController.GameState.Playing;
            GameUIManager.instance.DisableSwipeForTwoPanel();
        }

        else if (GameDataController.instance.gamestate ==
                 GameDataController.GameState.Playing ||
                 GameDataController.instance.gamestate ==
                 GameDataController.GameState.Paused)
        {
            Debug.Log("enable ediliyor");
            GameDataController.instance.gamestate =
                GameDataController.GameState.PausedForMerge;
            GameUIManager.instance.EnableSwipeForTwoPanel(LocalizationController.instance.GetLocalizedValue("booster_merge"),   LocalizationController.instance.GetLocalizedValue("booster_return"));
            GameUIManager.instance.DisableUIButtons();
        }
    }

    /// <summary>
    /// Only toggles shuffle mode; the credit for it is deducted in ShuffleBoard, once the shuffle
    /// has run.
    /// </summary>
    public void Shuffle()
    {
        SoundManager.instance.PlayButtonClick();

        if (!GameDataController.instance.IsCreditEnoughForUsingBooster(BoosterButtons.Shuffle)) {
            return;
        }

        if (GameDataController.instance.gamestate ==
                 GameDataController.GameState.PausedForShuffle)
        {
            Debug.Log("disable ediliyor");
            GameDataController.instance.gamestate =
                GameDataController.GameState.Playing;
            GameUIManager.instance.DisableSwipeForTwoPanel();
        }
        else if (GameDataController.instance.gamestate ==
                 GameDataController.GameState.Playing ||
                 GameDataController.instance.gamestate ==
                 GameDataController.GameState.Paused)
        {
            Debug.Log("enable ediliyor");
            GameDataController.instance.gamestate =
                GameDataController.GameState.PausedForShuffle;
            GameUIManager.instance.EnableSwipeForTwoPanel(LocalizationController.instance.GetLocalizedValue("booster_shuffle"),
                LocalizationController.instance.GetLocalizedValue("booster_return"));
            GameUIManager.instance.DisableUIButtons();
        }
    }


    /// <summary>
    /// Refuses to run while the state is Paused, which GameOver sets. Otherwise it swaps random
    /// cell pairs, tells each moved tile its new coordinates, animates all tiles, deducts the
    /// booster cost, saves, and returns to Playing.
    /// </summary>
    public void ShuffleBoard()
    {
        if (GameDataController.instance.gamestate == GameDataController.GameState.Paused)
        {
            return;
        }

        FirebaseAnalytics.LogEvent("ce_booster_shuffle_click");

        int count = 0;
        // The pre-increment makes count run from 1 to 149, so there are 149 swaps; a pair may pick
        // the same cell twice, which leaves that cell unchanged.
        while (++count < (150))
        {
            int r1 = UnityEngine.Random.Range(0, row);
            int c1 = UnityEngine.Random.Range(0, column);
            int r2 = UnityEngine.Random.Range(0, row);
            int c2 = UnityEngine.Random.Range(0, column);
            GameObject temp = BoardItems[r1, c1];
            BoardItems[r1, c1] = BoardItems[r2, c2];
            BoardItems[r2, c2] = temp;
            BoardItems[r1, c1].GetComponent<BoardItem>().row = r1;
            BoardItems[r1, c1].GetComponent<BoardItem>().column = c1;
            BoardItems[r2, c2].GetComponent<BoardItem>().row = r2;
            BoardItems[r2, c2].GetComponent<BoardItem>().column = c2;
        }

        for (int i = 0; i < row; i++)
        {
            for (int j = 0; j < column; j++)
            {
                BoardItems[i, j].GetComponent<BoardItem>().MoveForShuffle();
            }
        }

        GameDataController.instance.UpdateCreditAfterUsingBooster(BoosterButtons.Shuffle);
        SavePuzzleState();
        GameDataController.instance.gamestate = GameDataController.GameState.Playing;
        GameUIManager.instance.DisableSwipeForTwoPanel();
    }

    /// <summary>
    /// The state becomes Paused before the animation starts, which blocks ShuffleBoard while the
    /// animation runs.
    /// </summary>
    void GameOver()
    {
        GameDataController.instance.gamestate = GameDataController.GameState.Paused;
        StartCoroutine(GameOverAnimation());
    }

    /// <summary>
    /// Waits one second, then creates every tile. The outer index is passed as the row, so the
    /// board fills row by row; this visits every cell because both size methods set row and column
    /// to the same value.
    /// </summary>
    public IEnumerator FullBoardForNewGame()
    {
        setBoardLocations();
        Debug.Log("FullBoardForNewGame");
        yield return new WaitForSeconds(1f);

        for (int j = 0; j < column; j++)
        {
            for (int i = 0; i < row; i++)
            {
                generateBoardItemAndSetBoard(j, i);
            }
        }

        SavePuzzleState();
        // Stores the largest starting amount, at most 8, as the highest tile.
        GameDataController.instance.HighsBoardItemScore = puzzleState.Max();
    }

    /// <summary>
    /// The parameters shadow the row and column fields, so this.row - 1 is the board's bottom row
    /// index. Each new tile starts at the bottom-row cell of its column, and MoveDown takes it from
    /// there to its own cell.
    /// </summary>
    private void generateBoardItemAndSetBoard(int row, int column)
    {
        GameObject tempPrefab = InstantiateRandomBoardItem();
        tempPrefab.GetComponent<BoardItem>().row = row;
        tempPrefab.GetComponent<BoardItem>().column = column;
        tempPrefab.name = "BoardItem_" + row + "_" + column;
        tempPrefab.transform.SetParent(BoardPanel, false);
        tempPrefab.transform.localScale = Vector2.one;
        tempPrefab.transform.localPosition =
            BoardLocations[this.row - 1, column];
        tempPrefab.GetComponent<BoardItem>().MoveDown();
        BoardItems[row, column] = tempPrefab;
    }

    /// <summary>
    /// Random.Range(0, 6) yields 0 to 5, so a new tile is 2 with chance 3/6, 4 with chance 2/6 and
    /// 8 with chance 1/6.
    /// </summary>
    private GameObject InstantiateRandomBoardItem()
    {
        GameObject temp = Instantiate(BoardItemPrefabClone);
        int randomAmount = UnityEngine.Random.Range(0, 6);
        BoardItem boardItemScript = temp.GetComponent<BoardItem>();

        switch (randomAmount)
        {
            case 0:
            case 1:
            case 2:
            {
                boardItemScript.amount = 2;
                boardItemScript.amountofUI = "2";
                break;
            }
            case 3:
            case 4:
            {
                boardItemScript.amount = 4;
                boardItemScript.amountofUI = "4";
                break;
            }
            case 5:
            {
                boardItemScript.amount = 8;
                boardItemScript.amountofUI = "8";
                break;
            }
        }

        temp.GetComponentInChildren<TMP_Text>().text = boardItemScript.amountofUI;
        boardItemScript.setAmountAndUI();
        // The counter is incremented before the test. With a frequency of 10 and a counter
        // starting at 3, the seventh tile created carries the coin; a frequency of 0 would throw
        // DivideByZeroException.
        coinCounter++;
        if (coinCounter % RemoteConfigController.coin_frequency == 0)
        {
            boardItemScript.hasCoin = true;
            boardItemScript.coin.SetActive(true);
        }

        return temp;
    }


    /// <summary>
    /// Board amounts in row-major order; puzzleStateStar holds a 1 for a tile with a coin and a 0
    /// otherwise, in the same order.
    /// </summary>
    public List<int> puzzleState = new List<int>();
    public List<int> puzzleStateStar = new List<int>();

    /// <summary>
    /// Writes each cell's amount and coin flag as comma-terminated strings, for example "2,4,8,"
    /// under "PuzzleState5", with the level data keyed by the same suffix. Only puzzleState is
    /// refreshed in memory; puzzleStateStar is refilled by GetPuzzleState. Every cell must hold a
    /// tile.
    /// </summary>
    public void SavePuzzleState()
    {
        var tempPuzzleState = new List<int>();
        var lastValue = "";
        var startvalue = "";
        for (int i = 0; i < row; i++)
        {
            for (int j = 0; j < column; j++)
            {
                tempPuzzleState.Add(BoardItems[i, j].GetComponent<BoardItem>().amount);
                lastValue += BoardItems[i, j].GetComponent<BoardItem>().amount + ",";
                if (BoardItems[i, j].GetComponent<BoardItem>().hasCoin == true)
                {
                    startvalue += "1,";
                }
                else
                {
                    startvalue += "0,";
                }
            }
        }

        puzzleState = tempPuzzleState;
        PlayerPrefs.SetString("PuzzleState" + row, lastValue);
        PlayerPrefs.SetString("PuzzleStateStar" + row, startvalue);
        PlayerPrefs.SetFloat("MergeCount" + row, LevelManager.instance.MergeCount);
        PlayerPrefs.SetInt("CurrentLevel" + row, LevelManager.instance.CurrentLevel);
        GameDataController.instance.SaveScore();
    }

    /// <summary>
    /// Empty save strings make GetPuzzleState return -1, so the next resume starts a new game; the
    /// level returns to 1 with no merges.
    /// </summary>
    public void ResetGamesState()
    {
        PlayerPrefs.SetString("PuzzleState" + row, "");
        PlayerPrefs.SetString("PuzzleStateStar" + row, "");
        GameDataController.instance.Score = 0;
        GameDataController.instance.SaveScore();
        PlayerPrefs.SetFloat("MergeCount" + row, 0f);
        PlayerPrefs.SetInt("CurrentLevel" + row, 1);

        LevelManager.instance.MergeCount = 0;
        LevelManager.instance.CurrentLevel = 1;
        puzzleState = new List<int>();
        puzzleStateStar = new List<int>();

    }


    /// <summary>
    /// Returns 0 after both lists are parsed and -1 when either saved string is empty or parsing
    /// throws. A saved value of "," splits into no entries, Max() on the empty list throws
    /// InvalidOperationException, and the catch turns that into -1. A non-numeric entry fails the
    /// same way through int.Parse.
    /// </summary>
    public int GetPuzzleState()
    {
        try
        {
            // Copies unsuffixed keys to the current size's suffixed key before anything is read,
            // so values stored under the bare name are picked up by the reads below.
            MediationForPlayerPrefKeys("BaseofCostInGame", 1);
            MediationForPlayerPrefKeys("PuzzleState", 2);
            MediationForPlayerPrefKeys("PuzzleStateStar", 2);

            puzzleState = new List<int>();
            String tempPuzzleState = PlayerPrefs.GetString("PuzzleState" + row, "");
            if (string.IsNullOrEmpty(tempPuzzleState))
                return -1;
            List<string> save = new List<string>(tempPuzzleState.Split(new string[] {","},
                StringSplitOptions.RemoveEmptyEntries));
            foreach (var i in save)
            {
                puzzleState.Add(int.Parse(i));
            }

            GameDataController.instance.HighsBoardItemScore = puzzleState.Max();
            puzzleStateStar = new List<int>();
            tempPuzzleState = PlayerPrefs.GetString("PuzzleStateStar" + row, "");
            if (string.IsNullOrEmpty(tempPuzzleState))
                return -1;
            save = new List<string>(tempPuzzleState.Split(new string[] {","},
                StringSplitOptions.RemoveEmptyEntries));
            foreach (var i in save)
            {
                puzzleStateStar.Add(int.Parse(i));
            }

            return 0;
        }
        catch (Exception e)
        {
            Debug.LogError("error while parsing gamestate :" + e);
            return -1;
        }
    }

    /// <summary>
    /// Type 1 copies the value as an int, any other type as a string, into the key followed by the
    /// current row, for example "PuzzleState4". The unsuffixed key is then deleted, so the copy
    /// happens at most once and only for the size active at that moment.
    /// </summary>
    private void MediationForPlayerPrefKeys(string key, int type)
    {
        if (PlayerPrefs.HasKey(key))
        {
            if (type == 1)
                PlayerPrefs.SetInt(key + row, PlayerPrefs.GetInt(key, 0));
            else
                PlayerPrefs.SetString(key + row, PlayerPrefs.GetString(key, ""));

            PlayerPrefs.DeleteKey(key);
        }
    }
}
