/*
 * Launches games from the arcade's tiles and follows each process through the .args file its exe
 * writes and the .quit file that ends it. The tests check that a game starts with borderless
 * window arguments and is killed by a new launch, by idling or by quitting. They also check that
 * plays are recorded only for long enough sessions.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Game;
using Player;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class LaunchTests
    {
        /// <summary>
        /// Waits for the game's exe to start, checks its arguments and returns its pid.
        /// </summary>
        private static int Started(string exe)
        {
            // Waiting for a newline keeps the file from being read while it is still partly
            // written; the first word is the pid and the rest must be exactly the launch
            // arguments.
            Assert.True(Arcade.Until(() => File.Exists(exe + ".args") && File.ReadAllText(exe + ".args").Contains('\n')));
            var words = File.ReadAllText(exe + ".args").Split(' ', 2);
            Assert.Equal("-window-mode borderless", words[1].Trim());
            return int.Parse(words[0]);
        }

        /// <summary>
        /// A pid counts as gone once its /proc entry disappears, so this check needs a Linux-style
        /// /proc.
        /// </summary>
        private static bool Gone(int pid) => Arcade.Until(() => !Directory.Exists($"/proc/{pid}"));

        [Fact]
        public void SubmitLaunchesTheHighlightedGameAndCountsItsPlay()
        {
            using var arcade = new Arcade();
            var exe = arcade.Write("Alpha/Alpha.exe");
            var scene = arcade.Start();
            arcade.Stick(0, -1);
            Input.PressButton("Submit");
            PlayerLoop.RunFrame(0.1f);
            Started(exe);

            // After a second of 0.1 s frames the loading overlay is nearly opaque; eleven 10 s
            // frames then add 110 s, which with the earlier 1.1 s is expected to be recorded as
            // one play of 2 minutes.
            Arcade.Frames(10, 0.1f);
            Assert.True(scene.Loading.alpha > 0.9f);
            Arcade.Frames(11, 10f);
            Assert.True(scene.Launcher.LauncherActive);

            File.WriteAllText(exe + ".quit", "");
            Assert.True(Arcade.Until(() => arcade.Total("Alpha") != null));
            Assert.Equal((1, 2), (arcade.Total("Alpha").Plays, arcade.Total("Alpha").Minutes));
            Arcade.Frames(10, 0.1f);
            Assert.True(scene.Loading.alpha < 0.01f);
        }

        [Fact]
        public void PointerPressLaunchesTheTileAndAShortPlayIsNotCounted()
        {
            using var arcade = new Arcade();
            arcade.AddGames(2);
            var scene = arcade.Start();
            var exe = scene.Tiles[1].Data.Location;
            scene.Tiles[1].OnPointerDown(null);
            Started(exe);

            // Quitting straight after launch leaves the launcher inactive and adds no total for
            // the game, so a play this short is not counted.
            File.WriteAllText(exe + ".quit", "");
            Assert.True(Arcade.Until(() => !scene.Launcher.LauncherActive));
            Arcade.Frames(5, 0.1f);
            Assert.Null(arcade.Total(scene.Tiles[1].Data.Name));
        }

        [Fact]
        public void AnIdleGameIsKilledUnlessTheStickMoves()
        {
            using var arcade = new Arcade();
            arcade.AddGames(1);
            var scene = arcade.Start();
            scene.Tiles[0].OnPointerDown(null);
            var pid = Started(scene.Tiles[0].Data.Location);

            // Idle time restarts at each stick move: 300 s, a move, then another 300 s keep the
            // game running, but 40 s more kill it, placing the limit between 300 and 340 s.
            Arcade.Frames(30, 10f);
            arcade.Stick(1, 0);
            Arcade.Frames(30, 10f);
            Assert.True(scene.Launcher.LauncherActive);

            Arcade.Frames(4, 10f);
            Assert.True(Gone(pid));
            Assert.False(scene.Launcher.LauncherActive);
        }

        [Fact]
        public void ANewLaunchOrQuittingKillsTheRunningGame()
        {
            using var arcade = new Arcade();
            arcade.AddGames(2);
            var scene = arcade.Start();
            scene.Tiles[0].OnPointerDown(null);
            var first = Started(scene.Tiles[0].Data.Location);
            // The first launch's process object is read before the second launch replaces it, so
            // its exit handler can be replayed below against the new game.
            var killed = typeof(Launcher).GetField("process", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(scene.Launcher);

            scene.Tiles[1].OnPointerDown(null);
            var second = Started(scene.Tiles[1].Data.Location);
            Assert.True(Gone(first));
            Arcade.Frames(5, 0.1f);
            Assert.True(scene.Launcher.LauncherActive);

            // The killed game's exit event can come in after the next game has started.
            typeof(Launcher).GetMethod("HandleExit", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(scene.Launcher, new object[] { killed, EventArgs.Empty });
            Arcade.Frames(5, 0.1f);
            Assert.True(scene.Launcher.LauncherActive);

            // Quitting the player must also end the game that is still running.
            PlayerLoop.Quit();
            Assert.True(Gone(second));
        }

        [Fact]
        public void NoLaunchModeStartsNothing()
        {
            using var arcade = new Arcade();
            arcade.AddGames(1);
            var scene = arcade.Start();
            // With this flag set, pressing a tile starts no process, so no .args file appears and
            // the launcher does not become active.
            Scene.Set(scene.Launcher, "noLaunchMode", true);
            scene.Tiles[0].OnPointerDown(null);
            Arcade.Frames(5, 0.1f);
            Assert.False(scene.Launcher.LauncherActive);
            Assert.False(File.Exists(scene.Tiles[0].Data.Location + ".args"));
        }

        [Fact]
        public void QKeyCountsAPlayOfTestGame()
        {
            using var arcade = new Arcade();
            arcade.Start();
            // A single frame with Q pressed must record exactly one play under the name Test Game.
            Input.PressKey(KeyCode.Q);
            PlayerLoop.RunFrame(0.1f);
            Assert.Equal(1, arcade.Total("Test Game").Plays);
        }
    }
}
