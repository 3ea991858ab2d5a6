/*
 * Holds one loaded game: its executable path, images, info, QR image and label, and its high
 * scores. UpdateLeaderboard rereads the JSON scores file into HighScores and then raises
 * OnHighscoresUpdated, so the launcher shows fresh scores each time the game is highlighted.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.IO;

namespace Game
{
    public class GameData
    {
        /// <summary>
        /// Raised only after the scores file was found and read.
        /// </summary>
        public Action OnHighscoresUpdated;
        public Texture[] Media = new Texture[0];
        public string Name;
        public string Location;
        public Texture2D QR_Image;
        public GameInfo Info;
        public string LeaderboardPath;
        public string QR_Label = "";
        public List<LeaderboardEntry> HighScores = new List<LeaderboardEntry>();

        public void UpdateLeaderboard()
        {
            if (File.Exists(LeaderboardPath))
            {
                var fileContents = File.ReadAllText(LeaderboardPath);
                LeaderboardList lList = new LeaderboardList();
                // An empty file parses to null and keeps the empty list; JsonUtility leaves
                // Leaderboards at its default when the key is missing from the file.
                lList = JsonUtility.FromJson<LeaderboardList>(fileContents) ?? lList;
                HighScores = lList.Leaderboards;
                OnHighscoresUpdated?.Invoke();
            }
            else
            {
                // Reads Launcher.Instance, so a Launcher must exist. A missing file keeps the
                // previous HighScores.
                if(!Launcher.Instance.OfflineMode)
                {
                    Debug.Log("Unable to find leaderboard at: " + LeaderboardPath);
                }
            }
        }

        public override string ToString()
        {
            return $"{Name}\n - {Media.Length} Images\n - Executable: {Location}";
        }
    }

}
