/// <summary>
/// Holds tuning numbers as public static fields: costs, button unlock indices, coin pack amounts, a
/// show index and durations. The initializers are only starting values, because no field is
/// readonly or const, so any code may overwrite them at runtime.
/// </summary>
public static class RemoteConfigController
{
    public static int coin_frequency = 10;
    public static int initial_coin = 200;
    public static int shuffle_cost = 20;
    public static int swap_cost = 30;
    public static int delete_cost = 40;
    public static int merge_cost = 50;
    public static int ShuffleButtonUnlockIndex = 2;
    public static int SwapButtonUnlockIndex = 3;
    public static int DeleteButtonUnlockIndex = 4;
    public static int MergeButtonUnlockIndex = 5;
    public static int LevelUpInterstitalShowIndex = 3;
    public static int cost_of_video = 25;
    public static bool rewardedVideo_order_unity_isfirst = true;
    public static int android_numberspuzzle_coinpack1 = 100;
    public static int android_numberspuzzle_coinpack2 = 300;
    public static int android_numberspuzzle_coinpack3 = 600;
    public static int android_numberspuzzle_coinpack4 = 1500;
    public static int android_numberspuzzle_coinpack5 = 4000;
    public static float rate_duration = 180;
    public static float banner_ads_duration = 0;
    public static float fullscreen_ads_duration = 60;
}
