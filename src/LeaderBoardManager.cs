/*
 * Reports a score to the platform social leaderboard under a fixed board ID and logs whether the
 * report succeeded.
 */
using UnityEngine;

public class LeaderBoardManager : MonoBehaviour
{
    public static LeaderBoardManager instance;

    void Awake()
    {
        instance = this;
    }

    public void ReportScore(int score)
    {
        Social.ReportScore(score, "CgkI_numberspuzzle248_highscore", success =>
        {
            Debug.Log("ReportScore " + score + " success: " + success);
        });
    }
}
