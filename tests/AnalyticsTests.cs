/*
 * Checks both files Analytics keeps: play and minute totals sum per game name across separate
 * calls, and machineinfo.json keeps fields edited on disk while each message is appended to its
 * log instead of replacing it.
 */
using System;
using System.IO;
using Game;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class AnalyticsTests
    {
        [Fact]
        public void TotalsAddUpPerGame()
        {
            using var arcade = new Arcade();
            var analytics = arcade.Start().Analytics;
            void Play(string game, int minutes) => analytics.AddPlayCountToGame(new Analytics.GameUpdate() { gamedata = new GameData() { Name = game }, plays = 1, minutes = minutes });
            Play("Alpha", 2);
            Play("Beta", 1);
            // Alpha gets 1+1 plays and 2+3 minutes, so (2, 5); Beta's single call stays apart at
            // (1, 1).
            Play("Alpha", 3);

            Assert.Equal((2, 5), (arcade.Total("Alpha").Plays, arcade.Total("Alpha").Minutes));
            Assert.Equal((1, 1), (arcade.Total("Beta").Plays, arcade.Total("Beta").Minutes));
        }

        [Fact]
        public void MachineInfoKeepsItsLogAndFields()
        {
            using var arcade = new Arcade();
            arcade.Start();
            var path = Path.Combine(arcade.Root, "machineinfo.json");
            var info = JsonUtility.FromJson<MachineInfo>(File.ReadAllText(path));
            Assert.Equal(Environment.MachineName, info.DeviceID);
            // Start leaves exactly one log entry, ending with its message.
            Assert.EndsWith("Launcher started.", Assert.Single(info.Log));

            info.DeviceLocation = "Lobby";
            info.LaunchTimeoutSeconds = 30;
            // These values are written back to disk, so LogLocalMachineInfo reads them from the
            // file and must carry them through its rewrite.
            File.WriteAllText(path, JsonUtility.ToJson(info, true));
            Analytics.LogLocalMachineInfo("Second.");

            var again = JsonUtility.FromJson<MachineInfo>(File.ReadAllText(path));
            Assert.Equal(("Lobby", 30), (again.DeviceLocation, again.LaunchTimeoutSeconds));
            // The first entry must survive unchanged, followed by the new one made of LastPing and
            // the message.
            Assert.Equal(new[] { info.Log[0], $"{again.LastPing} Second." }, again.Log);
        }
    }
}
