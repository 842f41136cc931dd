/*
 * Runs the same chain gesture on the tutorial board. Start sets the game state to Tutorial, and
 * tiles are admitted through ChainRules with swap mode off. On release, a chain of two or more
 * merges into its last tile on BoardManagerForTutorial, then the tutorial board resets. Unlike the
 * main version, there are no state checks, coins, score, level counting or hints.
 */
using System.Collections.Generic;
using UnityEngine;

public class TraceManagerForTutorial : MonoBehaviour
{
    public static TraceManagerForTutorial instance;

    private List<GameObject> chain = new List<GameObject>();
    private bool collecting;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
    }

    void Start()
    {
        GameDataController.instance.gamestate = GameDataController.GameState.Tutorial;
    }

    public void StartCollecting()
    {
        collecting = true;
        chain.Clear();
    }

    public void TryAddMe(GameObject tile)
    {
        if (collecting && ChainRules.TryAdd(chain, tile, false))
        {
            tile.GetComponent<BoardItem1>().AddMeAnimation();
            SoundManager.instance.PlayCollectNumber();
        }
    }

    public void ReleaseCollecting()
    {
        collecting = false;
        if (chain.Count > 1)
        {
            // As in the main merge, the last tile in the chain takes the merged amount.
            BoardItem1 last = chain[chain.Count - 1].GetComponent<BoardItem1>();
            last.amount = ChainRules.Merge(chain, BoardManagerForTutorial.instance.BoardItems);
            last.setAmountAndUI();
            last.AnimateAfterMerge();
            SoundManager.instance.ReleaseNumber();
            BoardManagerForTutorial.instance.StartCoroutine(BoardManagerForTutorial.instance.ResetBoardAfterSwipe());
        }

        chain.Clear();
    }
}
