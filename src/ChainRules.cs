/*
 * Decides which tile may extend a dragged chain and what value the chain merges into, reading row,
 * column and amount from either BoardItem or BoardItem1 through Tile. TryAdd grows or backtracks
 * the chain; Merge then clears all but its last tile from the board grid and returns the merged
 * value.
 */
using System.Collections.Generic;
using UnityEngine;

public static class ChainRules
{
    public static bool AreNeighbours(int row1, int column1, int row2, int column2)
    {
        return Mathf.Abs(row1 - row2) + Mathf.Abs(column1 - column2) == 1;
    }

    /// <summary>
    /// An empty chain takes any value; after that a tile must match the last amount, or double it
    /// once the chain holds two tiles: [2] rejects 4, [2,2] accepts 4.
    /// </summary>
    public static bool CanJoin(List<int> chain, int next)
    {
        if (chain.Count == 0)
        {
            return true;
        }

        int last = chain[chain.Count - 1];
        return next == last || (chain.Count > 1 && next == last * 2);
    }

    /// <summary>
    /// Largest power of two not above the summed amounts, summed as long: [2,2,4] sums to 8 and
    /// gives 8, [2,2,2] sums to 6 and gives 4, and an empty chain gives 1.
    /// </summary>
    public static int MergedValue(List<int> chain)
    {
        long sum = 0;
        foreach (int amount in chain)
        {
            sum += amount;
        }

        long value = 1;
        while (value * 2 <= sum)
        {
            value *= 2;
        }

        return (int) value;
    }

    static int[] Tile(GameObject tile)
    {
        BoardItem item = tile.GetComponent<BoardItem>();
        if (item != null)
        {
            return new[] {item.row, item.column, item.amount};
        }

        BoardItem1 item1 = tile.GetComponent<BoardItem1>();
        return new[] {item1.row, item1.column, item1.amount};
    }

    public static List<int> Amounts(List<GameObject> chain)
    {
        return chain.ConvertAll(tile => Tile(tile)[2]);
    }

    public static bool TryAdd(List<GameObject> chain, GameObject tile, bool swapPair)
    {
        if (chain.Contains(tile))
        {
            // Stepping back onto the second-to-last tile drops the last one, so dragging backwards
            // undoes a step.
            if (chain.Count > 1 && chain[chain.Count - 2] == tile)
            {
                chain.RemoveAt(chain.Count - 1);
            }

            return false;
        }

        if (chain.Count > 0)
        {
            int[] last = Tile(chain[chain.Count - 1]);
            int[] me = Tile(tile);
            if (!AreNeighbours(last[0], last[1], me[0], me[1]) ||
                (swapPair ? chain.Count > 1 : !CanJoin(Amounts(chain), me[2])))
            {
                return false;
            }
        }

        chain.Add(tile);
        return true;
    }

    public static int Merge(List<GameObject> chain, GameObject[,] board)
    {
        int value = MergedValue(Amounts(chain));
        for (int i = 0; i < chain.Count - 1; i++)
        {
            int[] tile = Tile(chain[i]);
            board[tile[0], tile[1]] = null;
            Object.Destroy(chain[i]);
        }

        return value;
    }
}
