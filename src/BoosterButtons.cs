/// <summary>
/// Lists the four booster kinds: shuffle, swap, delete and merge.
/// </summary>
public enum BoosterButtons
{
    Shuffle,
    Swap,
    Delete,
    Merge
}
