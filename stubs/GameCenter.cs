// Stand-in for the iOS Game Center plug-in that the stage select calls (GameCenterBinding and its
// leaderboard time scopes). No Game Center is reached: showing a leaderboard is only reported, for the
// start to print.
using UnityEngine;

public enum GameCenterLeaderboardTimeScope { AllTime }

public static class GameCenterBinding
{
    public static void showLeaderboardWithTimeScope(GameCenterLeaderboardTimeScope timeScope)
    {
        Engine.Report("Game Center: leaderboard " + timeScope + " shown");
    }
}
