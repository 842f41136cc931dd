/// <summary>
/// Lists the places a rewarded video can be requested from, plus None.
/// </summary>
public enum RewardedVideoSource
{
    None,
    InGame,
    AfterShopPanelClosed,
    PauseMenuSwap,
    DailyGift2X,
    PauseMenuDelete
}
