/*
 * Wraps the entry list so JsonUtility, which cannot read a top-level list, can read it under the
 * Leaderboards key.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
    [System.Serializable]
    public class LeaderboardList
    {
        public List<LeaderboardEntry> Leaderboards = new List<LeaderboardEntry>();
    }
}
