using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Keeps each game's play and minute totals, and this cabinet's MachineInfo, in JSON files in
    /// Application.persistentDataPath, so they last across starts.
    /// </summary>
    public class Analytics : MonoBehaviour
    {
        const string PLAYS_PATH = "analytics.json";
        const string MACHINE_PATH = "machineinfo.json";

        public class GameUpdate
        {
            public GameData gamedata;
            public int plays;
            public int minutes;
        }

        [System.Serializable]
        public class GameTotal
        {
            public string Name;
            public int Plays;
            public int Minutes;
        }

        /// <summary>
        /// Matches analytics.json, which has one top-level "Games" array.
        /// </summary>
        [System.Serializable]
        public class GameTotalList
        {
            public List<GameTotal> Games = new List<GameTotal>();
        }

        /// <summary>
        /// Adds the update's plays and minutes to the totals of the game of that name; a game's
        /// first play makes its entry.
        /// </summary>
        public void AddPlayCountToGame(GameUpdate update)
        {
            var path = Path.Combine(Application.persistentDataPath, PLAYS_PATH);
            var totals = File.Exists(path) ? JsonUtility.FromJson<GameTotalList>(File.ReadAllText(path)) : new GameTotalList();
            var total = totals.Games.Find(x => x.Name == update.gamedata.Name);
            if(total == null)
            {
                total = new GameTotal(){ Name = update.gamedata.Name };
                totals.Games.Add(total);
            }
            total.Plays += update.plays;
            total.Minutes += update.minutes;
            File.WriteAllText(path, JsonUtility.ToJson(totals, true));
        }

        /// <summary>
        /// Sets LastPing to now and adds the message to the cabinet's log; a cabinet with no file yet
        /// gets one with its machine name as DeviceID.
        /// </summary>
        public static void LogLocalMachineInfo(string message)
        {
            var path = Path.Combine(Application.persistentDataPath, MACHINE_PATH);
            var info = File.Exists(path) ? JsonUtility.FromJson<MachineInfo>(File.ReadAllText(path)) : new MachineInfo(){ DeviceID = Environment.MachineName };
            info.LastPing = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            info.Log.Add($"{info.LastPing} {message}");
            File.WriteAllText(path, JsonUtility.ToJson(info, true));
        }
    }
}
