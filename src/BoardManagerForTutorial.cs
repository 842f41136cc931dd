/*
 * Runs a scripted tutorial on a small merge board. Start colours the tile prefab from the saved
 * theme, maps the layout slots into BoardLocations and starts FirstStep. Each step coroutine
 * clears the board, fades in localized hint text and spawns a fixed set of numbered tiles,
 * recording them in both the BoardItems grid and BoardLocationsObjectsRemove. ResetBoardAfterSwipe
 * moves tiles down into empty cells, waits, then calls CheckStepIsFinis, which tests the goal for
 * the current stepNumber: exactly one tile left with a target value. A met goal advances to the
 * next step or to the Main scene, while a missed goal in steps three and four restarts that step
 * through the shared third coroutine handle.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class BoardManagerForTutorial : MonoBehaviour
{
    /// <summary>
    /// Singleton reference set by the first Awake; any later copy destroys its own GameObject.
    /// </summary>
    public static BoardManagerForTutorial instance;
    /// <summary>
    /// Board height and width. They must be set before Start, which sizes BoardItems and
    /// BoardLocations from them and reads row*column entries of BoardLocationsObjects.
    /// </summary>
    public int row, column;
    /// <summary>
    /// Tutorial stage read by CheckStepIsFinis; values 1 to 4 each dispatch a check, and any other
    /// value does nothing.
    /// </summary>
    public int stepNumber = 1;

    public List<GameObject> BoardLocationsObjects;
    /// <summary>
    /// Every tile spawned by generateBoardItemAndSetBoard is kept here, so ClearBoard and ThirdStep
    /// can destroy tiles even after they have left BoardItems.
    /// </summary>
    public List<GameObject> BoardLocationsObjectsRemove;
    /// <summary>
    /// Occupancy grid indexed [row, column], where row 0 is the row tiles move down toward; a null
    /// slot means the cell is empty.
    /// </summary>
    public GameObject[,] BoardItems;
    public Vector2[,] BoardLocations;
    public GameObject BoardItemPrefabClone, BoardItemPrefab;
    public Transform BoardPanel;
    public GameObject BacboardPanel;
    public Text UpperText, LoverText;

    /// <summary>
    /// Handle of the running ThirdStep or FourthStep coroutine, kept so that a failed check can
    /// stop it before restarting the step.
    /// </summary>
    private Coroutine third;

    public Theme[] themes;
    // Awake method is called while initializing object 
    void Awake()
    {
        // Check if there is already an instance of BoardManager 
        if (instance == null)
        {
            // if not, set this to instance for singelton pettern 
            instance = this;
            
        } // end of inner if 
        else if (instance != this) // if instance is already created not with this class 
        {
            Destroy(gameObject); // destroy GameObject to which this script is attached 
            
        } // end of else if 

        // set multiTouch false to avoid multi touch swipe 
        Input.multiTouchEnabled = false;

    } // end of Awake() method 

    // Use this for initialization 
    void Start()
    {
        
        // This must come before the Instantiate below. The colours are written onto the prefab's
        // component, and the clone copies them, so every spawned tile inherits the theme.
        setBoardColors();
        
        BoardItems = new GameObject[row, column];
        // This clone, not the prefab, is the template every tile is instantiated from.
        BoardItemPrefabClone = Instantiate(BoardItemPrefab);

        // A duration of zero hides both hint texts at once, so the first step can fade them in.
        UpperText.CrossFadeAlpha(0f, 0f, false);
        LoverText.CrossFadeAlpha(0f, 0f, false);
        
        setBoardLocations();
        
        ClearBoard(true);
        // The coroutine runs only up to its one-second wait here, so the list created below exists
        // before FirstStep uses it.
        StartCoroutine(FirstStep());

        BoardLocationsObjectsRemove = new List<GameObject>();

    } // end of Start() method

	void setBoardColors()
	{
		BoardItem1 board = BoardItemPrefab.GetComponent<BoardItem1>();
		// The saved theme index, which is 7 when none is stored, is clamped into the themes array;
		// with five themes, a stored 9 becomes 4.
		var indexOfBoard = Mathf.Clamp(PlayerPrefs.GetInt("Theme", 7), 0, themes.Length - 1);
		var currentTheme = themes[indexOfBoard];

		board.color2 = currentTheme.Ball_2;
		board.color4 = currentTheme.Ball_4;
		board.color8 = currentTheme.Ball_8;
		board.color16 = currentTheme.Ball_16;
		board.color32 = currentTheme.Ball_32;
	}

    public void ClearBoard(bool skiptext)
    {
        // Passing false leaves the hint text visible, which is how steps restart after a failed
        // attempt.
        if (skiptext)
        {
            UpperText.CrossFadeAlpha(0f, 0.35f, false);
            LoverText.CrossFadeAlpha(0f, 0.35f, false);
        }

        if (BoardItems == null)
            return;

        for (int i = 0; i < row; i++)
        {
            for (int j = 0; j < column; j++)
            {
                // Copying the slot into a local gives each completion callback its own tile,
                // because the grid slot is nulled right after.
                GameObject localItem = BoardItems[i, j];
                if (localItem != null)
                {
                    LeanTween.scale(localItem, Vector2.zero, 0.3f).setEaseInCirc().setOnComplete(() =>
                    {
                        Destroy(localItem);
                        return;
                    });
                    // The slot is emptied at once rather than when the tween completes, so checks
                    // and new spawns see a free cell while the old tile is still shrinking.
                    BoardItems[i, j] = null;
                }
            }
        }

        foreach (GameObject item in BoardLocationsObjectsRemove)
        {
            if (item != null)
            {
                // The 0.3 s delay matches the shrink tween, so tracked tiles disappear when it
                // ends; tiles that have already left BoardItems are removed here too.
                Destroy(item, 0.3f);
            }
        }
        BoardLocationsObjectsRemove.Clear();
    }

    // Set Board Item pos from creator 
    public IEnumerator FirstStep()
    {
        yield return new WaitForSeconds(1f);

        ClearBoard(true);

        UpperText.text = LocalizationController.instance.GetLocalizedValue("tut_text_1");
        LoverText.text = LocalizationController.instance.GetLocalizedValue("tut_text_2");
        UpperText.CrossFadeAlpha(1f, 0.35f, false);
        LoverText.CrossFadeAlpha(1f, 0.35f, false);

        // Two 2s side by side; CheckFirstStep passes once they merge into a single 4.
        generateBoardItemAndSetBoard(0,1,2);
        generateBoardItemAndSetBoard(0,2,2);              
    }

    public IEnumerator SecondStep()
    {
        // Clears before waiting, so the old tiles shrink during the one-second pause.
        ClearBoard(true);
        yield return new WaitForSeconds(1f);

        UpperText.text = LocalizationController.instance.GetLocalizedValue("tut_text_3");
        LoverText.text = LocalizationController.instance.GetLocalizedValue("tut_text_4");
        UpperText.CrossFadeAlpha(1f, 0.35f, false);
        LoverText.CrossFadeAlpha(1f, 0.35f, false);

        // An 8 below two 4s: merging 4+4 gives 8, then 8+8 gives the single 16 that
        // CheckSecondStep waits for.
        generateBoardItemAndSetBoard(1, 1, 8);
        generateBoardItemAndSetBoard(0, 1, 4);
        generateBoardItemAndSetBoard(0, 2, 4);
    }

    public IEnumerator ThirdStep(bool skiptext)
    {
        // On a restart, tracked tiles are destroyed at once instead of after ClearBoard's 0.3 s
        // delay, and the list is emptied so ClearBoard's own loop finds nothing.
        if (!skiptext)
        {
            foreach (GameObject item in BoardLocationsObjectsRemove)
            {
                if (item != null)
                {
                    Destroy(item);
                }
            }
            BoardLocationsObjectsRemove.Clear();
        }

        
        ClearBoard(skiptext);
        Debug.Log("cleared");
        // One frame passes before new tiles spawn. The extra second is spent only on first entry,
        // while the old text fades out.
        yield return null;
        if (skiptext)
        {
            yield return new WaitForSeconds(1f);
        }

        UpperText.text = LocalizationController.instance.GetLocalizedValue("tut_text_5");
        LoverText.text = LocalizationController.instance.GetLocalizedValue("tut_text_6");
        UpperText.CrossFadeAlpha(1f, 0.35f, false);
        LoverText.CrossFadeAlpha(1f, 0.35f, false);

        Debug.Log("created");

        // Fills rows 0 to 2 of columns 0 to 3 with 2s.
        generateBoardItemAndSetBoard(0, 0, 2);
        generateBoardItemAndSetBoard(0, 1, 2);
        generateBoardItemAndSetBoard(0, 2, 2);
        generateBoardItemAndSetBoard(0, 3, 2);
        generateBoardItemAndSetBoard(1, 0, 2);
        generateBoardItemAndSetBoard(1, 1, 2);
        generateBoardItemAndSetBoard(1, 2, 2);
        generateBoardItemAndSetBoard(1, 3, 2);
        generateBoardItemAndSetBoard(2, 0, 2);
        generateBoardItemAndSetBoard(2, 1, 2);
        generateBoardItemAndSetBoard(2, 2, 2);
        generateBoardItemAndSetBoard(2, 3, 2);
    }

    public IEnumerator FourthStep(bool skiptext)
    {
        ClearBoard(skiptext);
        yield return null;

        UpperText.text = LocalizationController.instance.GetLocalizedValue("tut_text_7");
        // The lower line reuses the tut_text_6 key from ThirdStep.
        LoverText.text = LocalizationController.instance.GetLocalizedValue("tut_text_6");
        UpperText.CrossFadeAlpha(1f, 0.35f, false);
        LoverText.CrossFadeAlpha(1f, 0.35f, false);

        // A 2x2 block of 2s; CheckFourthStep passes at a single 8 (2+2+2+2).
        generateBoardItemAndSetBoard(0, 1, 2);
        generateBoardItemAndSetBoard(0, 2, 2);
        generateBoardItemAndSetBoard(1, 1, 2);
        generateBoardItemAndSetBoard(1, 2, 2);
    }

    // Set Board location List into two dimental  
    void setBoardLocations()
    {

        // Disable grid layout for all tile manual control 
        BacboardPanel.GetComponent<GridLayoutGroup>().enabled = false;

        // asign BoardLocations with Board size row and columns 
        BoardLocations = new Vector2[row, column];

        // Row-major mapping of the flat slot list: with column 4, cell (2,1) reads slot 2*4+1 = 9.
        for (int i = 0; i < row; ++i)
        {
            for (int j = 0; j < column; ++j)
            {
                // Puting flat Board location into two dimentional array or with grid system 
                BoardLocations[i, j] = BoardLocationsObjects[(i * column) + j].transform.localPosition;
            }
        }

    } // end of setBoardLocation() method 

    // Set everything down and create new 
    public IEnumerator ResetBoardAfterSwipe()
    {
        // row, column of current null item 
        int row_temo = 0;
        // falg which keep track of shifting 
        bool flag;

        // Starts at row 1 because row 0 has nothing below it.
        for (int i = 1; i < row; ++i)
        {
            for (int j = 0; j < column; ++j)
            {
                // set everything flag and counter false to false 
                flag = false;
                row_temo = 0;

                // If Board object is null just continue iteration 
                if (BoardItems[i, j] == null)
                    continue;

                // iterate rest of the row i.e. from i-1 to 0th index 
                for (int k = i - 1; k >= 0; k--)
                {
                    // check current BoardItem is null 
                    if (BoardItems[k, j] == null)
                    {
                        // The loop runs downward and keeps overwriting, so row_temo ends at the
                        // lowest empty row below the tile; for example, a tile in row 2 with rows
                        // 1 and 0 empty gets 0.
                        row_temo = k;
                        flag = true;
                    }
                }

                // if found any null then shifting to it 
                if (flag)
                {
                    // call BoardItems Shift method here to shif t object 
                    BoardItems[i, j].GetComponent<BoardItem1>().MoveDown(row_temo, j);
                }

            } // end of inner for loop 

        } // end of for loop 

        // The half-second pause lets the moves run before the goal is checked.
        yield return new WaitForSeconds(0.5f);
        CheckStepIsFinis();
    }

    public IEnumerator FullBoardForNewGame()
    {
        Debug.Log("FullBoardForNewGame");
        yield return new WaitForSeconds(1f);
        for (int j = 0; j < column; ++j)
        {
            for (int i = 0; i < row; ++i)
            {
            }

        }// end of for loop 
    }

    /// <summary>
    /// The row and column parameters shadow the fields, so the board height is read as this.row
    /// below.
    /// </summary>
    private void generateBoardItemAndSetBoard(int row, int column, int amount)
    {
        GameObject BoardItem = Instantiate(BoardItemPrefabClone);
        BoardItem1 boardItem = BoardItem.GetComponent<BoardItem1>();
        Text btnText = BoardItem.GetComponentInChildren<Text>();

        btnText.text = boardItem.amountofUI;
        BoardItem.name = "BoardItem_" + row + "_" + column;
        boardItem.row = row;
        boardItem.column = column;
        boardItem.amount = amount;
        // set parent 
        BoardItem.transform.SetParent(BoardPanel, false);
        // local scale of the board 
        BoardItem.transform.localScale = Vector2.one;
        
        boardItem.setAmountAndUI();

        // Every new tile starts at the top row of its column, for example BoardLocations[3,
        // column] when row is 4, and MoveDown moves it on from there.
        BoardItem.transform.localPosition = BoardLocations[(this.row - 1), column];
        BoardItem.GetComponent<BoardItem1>().MoveDown();

        // Registered in the grid for goal checks and in the removal list for clearing.
        BoardItems[row, column] = BoardItem;
        BoardLocationsObjectsRemove.Add(BoardItem);
    }

    public void CheckStepIsFinis()
    {
        switch (stepNumber)
        {
            case 1:
                CheckFirstStep();
                break;
            case 2:
                CheckSecondStep();
                break;
            case 3:
                CheckThirdStep();
                break;
            case 4:
                CheckFourthStep();
                break;
        }
    }
    public void CheckFirstStep()
    {
        // Counts occupied cells. lastAmount holds the amount of the last one found, which is the
        // only tile's amount when digits is 1.
        int digits = 0;
        int lastAmount = 0;


        if (BoardItems == null)
            return;
        
        for (int i = 0; i < row; ++i)
        {
            for (int j = 0; j < column; ++j)
            {
                if (BoardItems[i, j] != null)
                {
                    digits++;
                    lastAmount = BoardItems[i, j].GetComponent<BoardItem1>().amount;
                }
            }
        }

        // Any other result leaves the step running so the player can keep swiping.
        if (digits == 1 && lastAmount == 4)
        {
            stepNumber++;
            StartCoroutine(SecondStep());
        }
        else
            return;

    }
    public void CheckSecondStep()
    {
        int digits = 0;
        int lastAmount = 0;


        if (BoardItems == null)
            return;
        
        for (int i = 0; i < row; ++i)
        {
            for (int j = 0; j < column; ++j)
            {
                if (BoardItems[i, j] != null)
                {
                    digits++;
                    lastAmount = BoardItems[i, j].GetComponent<BoardItem1>().amount;
                }
            }
        }

        if (digits == 1 && lastAmount == 16)
        {
            stepNumber++;

            // The handle is kept so that CheckThirdStep can stop this run before restarting.
            third = StartCoroutine(ThirdStep(true));
            
        }
        else
            return;
    }
    public void CheckThirdStep()
    {
        int digits = 0;
        int lastAmount = 0;


        if (BoardItems == null)
            return;
        
        for (int i = 0; i < row; ++i)
        {
            for (int j = 0; j < column; ++j)
            {
                if (BoardItems[i, j] != null)
                {
                    digits++;
                    lastAmount = BoardItems[i, j].GetComponent<BoardItem1>().amount;
                }
            }
        }

        if (digits == 1 && lastAmount == 16)
        {
            stepNumber++;
            StartCoroutine(GotoMainGame());
        }
        else
        {
            // Stopping first keeps an earlier run, possibly still in its wait, from spawning its
            // tiles alongside the restarted one.
            if (third != null)
            {
                StopCoroutine(third);
            }
            third = StartCoroutine(ThirdStep(false));
        }
    }
    public void CheckFourthStep()
    {
        int digits = 0;
        int lastAmount = 0;


        if (BoardItems == null)
            return;
        
        for (int i = 0; i < row; ++i)
        {
            for (int j = 0; j < column; ++j)
            {
                if (BoardItems[i, j] != null)
                {
                    digits++;
                    lastAmount = BoardItems[i, j].GetComponent<BoardItem1>().amount;
                }
            }
        }

        // Success starts the scene change without advancing stepNumber.
        if (digits == 1 && lastAmount == 8)
        {
            StartCoroutine(GotoMainGame());
        }
        else
        {

            if (third != null)
            {
                StopCoroutine(third);
            }
            third = StartCoroutine(FourthStep(false));
        }
    }

    public IEnumerator GotoMainGame()
    {
        ClearBoard(true);
        // The one-second pause covers ClearBoard's 0.3 s shrink and 0.35 s text fade before Main
        // loads.
        yield return new WaitForSeconds(1f);
        SceneManager.LoadScene("Main");
    }

    /// <summary>
    /// Plays the click sound, then leaves the tutorial through the same clearing transition.
    /// </summary>
    public void main()
    {
        SoundManager.instance.PlayButtonClick();

        StartCoroutine(GotoMainGame());
    }

    #region others 

    GameObject InstantiateRandomBoardItem()
    {
        // Intantiate BoardItems objects 
        GameObject BoardItem = Instantiate(BoardItemPrefabClone);

        // Get BoardItem1 component from it 
        BoardItem1 boardItem = BoardItem.GetComponent<BoardItem1>();

        // random no. for assign text 
        int getItem = Random.Range(0, 6);
        // Random.Range with integers excludes 6, so getItem is 0 to 5: a 2 half the time, a 4 one
        // time in three, and an 8 one time in six.
        switch (getItem)
        {
            case 0:
            case 1:
            case 2:
                boardItem.amount = 2;
                boardItem.amountofUI = "2";
                break;

            case 3:
            case 4:
                boardItem.amount = 4;
                boardItem.amountofUI = "4";
                break;

            case 5:
                boardItem.amount = 8;
                boardItem.amountofUI = "8";
                break;
        }

        boardItem.GetComponentInChildren<Text>().text = boardItem.amountofUI;

        boardItem.setAmountAndUI();

        // The tile is neither parented nor placed; the caller must do both.
        return BoardItem;

    } // end of InstantiateRandomBoardItem method

    #endregion others 

} // end of BoardManager class
