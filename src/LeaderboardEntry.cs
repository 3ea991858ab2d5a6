using UnityEngine;

namespace Game
{
    /// <summary>
    /// One score of leaderboard.json.
    /// </summary>
    [System.Serializable]
    public class LeaderboardEntry
    {
        public string Name;
        public int Score;
    }
}
