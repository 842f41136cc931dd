/*
 * Handles the drag-to-chain gesture on the main board. StartCollecting clears the chain, TryAddMe
 * admits each tile that ChainRules accepts, and ReleaseCollecting either merges the chain during
 * play or swaps two tiles while the swap booster waits. After hintDelay seconds without
 * collecting, it starts a hint check. It also runs the merge booster, which slides every tile of
 * the tapped value onto that tile and merges them. A merge gives coins and updates score, level
 * and sound, then starts BoardManager's board reset. The state in GameDataController gates most
 * entry points.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TraceManager : MonoBehaviour
{
    public static TraceManager instance;
    public float hintDelay = 5f;

    private List<GameObject> chain = new List<GameObject>();
    private bool collecting;
    private float idleTime;

    void Awake()
    {
        // The first instance is kept; any later copy destroys its own GameObject.
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
    }

    void Update()
    {
        // Idle time builds up only during play while no drag is in progress; StartCollecting sets
        // it back to zero.
        if (GameDataController.instance.gamestate != GameDataController.GameState.Playing || collecting)
        {
            return;
        }

        idleTime += Time.deltaTime;
        if (idleTime >= hintDelay)
        {
            // The timer is reset before the coroutine starts, so an idle player gets a hint check
            // every hintDelay seconds, for example at 5 s and again at 10 s.
            idleTime = 0;
            BoardManager.instance.StartCoroutine(BoardManager.instance.CheckForHint());
        }
    }

    public void StartCollecting()
    {
        // Drags start only during normal play or while the swap-two booster waits; in any other
        // state, collecting is not set and TryAddMe ignores tiles.
        if (GameDataController.instance.gamestate != GameDataController.GameState.Playing &&
            GameDataController.instance.gamestate != GameDataController.GameState.PausedForSwapTwo)
        {
            return;
        }

        collecting = true;
        idleTime = 0;
        chain.Clear();
    }

    public void TryAddMe(GameObject tile)
    {
        // ChainRules decides whether a tile is admitted; the flag tells it whether the swap-two
        // booster is active.
        bool swapPair = GameDataController.instance.gamestate == GameDataController.GameState.PausedForSwapTwo;
        if (collecting && ChainRules.TryAdd(chain, tile, swapPair))
        {
            tile.GetComponent<BoardItem>().AddMeAnimation();
            SoundManager.instance.PlayCollectNumber();
        }
    }

    public void ReleaseCollecting()
    {
        collecting = false;
        // A swap needs exactly two tiles and a merge at least two; any other chain is simply
        // cleared.
        if (GameDataController.instance.gamestate == GameDataController.GameState.PausedForSwapTwo && chain.Count == 2)
        {
            Swap(chain[0].GetComponent<BoardItem>(), chain[1].GetComponent<BoardItem>());
        }
        else if (GameDataController.instance.gamestate == GameDataController.GameState.Playing && chain.Count > 1)
        {
            Merge(chain);
        }

        chain.Clear();
    }

    public IEnumerator MergeButtonClick(GameObject tile)
    {
        if (GameDataController.instance.gamestate != GameDataController.GameState.PausedForMerge)
        {
            yield break;
        }

        int amount = tile.GetComponent<BoardItem>().amount;
        List<GameObject> same = new List<GameObject>();
        foreach (GameObject other in BoardManager.instance.BoardItems)
        {
            // Empty cells are skipped; every other tile with the same amount slides toward the
            // tapped tile.
            if (other != null && other != tile && other.GetComponent<BoardItem>().amount == amount)
            {
                same.Add(other);
                LeanTween.moveLocal(other, tile.transform.localPosition, GameDataController.instance.AnimationDuration);
            }
        }

        // With no match, nothing merges and the state stays PausedForMerge, so the booster credit
        // is not spent.
        if (same.Count == 0)
        {
            yield break;
        }

        // Paused for the slide, so Update and StartCollecting ignore input until the wait ends.
        GameDataController.instance.gamestate = GameDataController.GameState.Paused;
        yield return new WaitForSeconds(GameDataController.instance.AnimationDuration);
        // The tapped tile goes last, which makes it the tile that receives the merged amount in
        // Merge.
        same.Add(tile);
        Merge(same);
        GameDataController.instance.UpdateCreditAfterUsingBooster(BoosterButtons.Merge);
        GameDataController.instance.gamestate = GameDataController.GameState.Playing;
        GameUIManager.instance.DisableSwipeForTwoPanel();
    }

    void Merge(List<GameObject> tiles)
    {
        // Every tile except the last gives a coin; the last one takes the amount that
        // ChainRules.Merge computes from the chain and the board array.
        for (int i = 0; i < tiles.Count - 1; i++)
        {
            tiles[i].GetComponent<BoardItem>().GainCoin();
        }

        BoardItem last = tiles[tiles.Count - 1].GetComponent<BoardItem>();
        last.amount = ChainRules.Merge(tiles, BoardManager.instance.BoardItems);
        last.setAmountAndUI();
        last.AnimateAfterMerge();
        // Score grows by the resulting amount; for example, a merge that yields 16 adds 16.
        GameDataController.instance.Score += last.amount;
        GameUIManager.instance.UpdateScoreText();
        LevelManager.instance.CountMerge();
        SoundManager.instance.ReleaseNumber();
        BoardManager.instance.StartCoroutine(BoardManager.instance.ResetBoardAfterSwipe());
    }

    void Swap(BoardItem first, BoardItem second)
    {
        // The board cells are exchanged first, then the stored coordinates, using a saved copy of
        // first's position; Move then animates each tile to its new cell.
        BoardManager.instance.BoardItems[first.row, first.column] = second.gameObject;
        BoardManager.instance.BoardItems[second.row, second.column] = first.gameObject;
        int row = first.row, column = first.column;
        first.row = second.row;
        first.column = second.column;
        second.row = row;
        second.column = column;
        first.Move();
        second.Move();

        // A swap paid for by a rewarded video only clears that flag instead of spending booster
        // credit.
        if (AdsController.instance.isfromRewardedVideo)
        {
            AdsController.instance.isfromRewardedVideo = false;
        }
        else
        {
            GameDataController.instance.UpdateCreditAfterUsingBooster(BoosterButtons.Swap);
        }

        // The layout is saved only after both tiles are exchanged, so the saved puzzle reflects
        // the swap.
        BoardManager.instance.SavePuzzleState();
        GameDataController.instance.gamestate = GameDataController.GameState.Playing;
        GameUIManager.instance.DisableSwipeForTwoPanel();
    }
}
