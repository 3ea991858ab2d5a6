/*
 * Test fixture for the launcher. Each instance makes the current directory a fresh temporary
 * folder, lets a test place fake games under a `C:\Games` folder there, builds the scene, drives
 * frames and stick input through PlayerLoop, and reads play totals back from analytics.json. The
 * static constructor starts the QR replacement once per process and points QR_API_URL at it. Tests
 * run one at a time because each changes the process-wide current directory.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Game;
using Player;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// A temporary working directory with a `C:\Games` folder, and the launcher's scene built in it
    /// as the start builds it. QR codes come from the replacement in stubs/, started once.
    /// </summary>
    public class Arcade : IDisposable
    {
        public const string PNG = "iVBORw0KGgoAAAANSUhEUgAAAAMAAAACAQMAAACnuvRZAAAAA1BMVEX/AAAZ4gk3AAAADElEQVQI12NgYGAAAAAEAAEnNCcKAAAAAElFTkSuQmCC";
        public const string JPG = "/9j/4AAQSkZJRgABAQAAAQABAAD/2wBDABALDA4MChAODQ4SERATGCgaGBYWGDEjJR0oOjM9PDkzODdASFxOQERXRTc4UG1RV19iZ2hnPk1xeXBkeFxlZ2P/2wBDARESEhgVGC8aGi9jQjhCY2NjY2NjY2NjY2NjY2NjY2NjY2NjY2NjY2NjY2NjY2NjY2NjY2NjY2NjY2NjY2NjY2P/wAARCAABAAIDASIAAhEBAxEB/8QAFQABAQAAAAAAAAAAAAAAAAAAAAb/xAAUEAEAAAAAAAAAAAAAAAAAAAAA/8QAFQEBAQAAAAAAAAAAAAAAAAAABAb/xAAUEQEAAAAAAAAAAAAAAAAAAAAA/9oADAMBAAIRAxEAPwCNAXgr/9k=";

        private readonly string previous = Directory.GetCurrentDirectory();
        public readonly string Root = Directory.CreateTempSubdirectory().FullName;
        public Scene Scene;

        static Arcade()
        {
            // Port 0 makes the OS pick an unused port; the listener is stopped so the server
            // thread can bind that number.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            // A background thread keeps the server's endless accept loop from holding the test
            // process open.
            new Thread(() => QrServer.Program.Main(new[] { port.ToString() })) { IsBackground = true }.Start();
            // The server turns size into pixels per module: with 500x500, a 25-module code is
            // drawn at 500 / 25 = 20 pixels per module.
            Environment.SetEnvironmentVariable("QR_API_URL", $"http://127.0.0.1:{port}/v1/create-qr-code/?size=500x500&ecc=m&color=255-200-0&bgcolor=0-0-0&data=");
            // Polls for up to 10000 ms until a connection succeeds, so the first test does not
            // race the server's start.
            SpinWait.SpinUntil(() =>
            {
                try
                {
                    using var client = new TcpClient("127.0.0.1", port);
                    return true;
                }
                catch (SocketException)
                {
                    return false;
                }
            }, 10000);
        }

        public Arcade()
        {
            // Dispose restores the previous directory.
            Directory.SetCurrentDirectory(Root);
        }

        /// <summary>
        /// Writes a file under `C:\Games`; an .exe is a shell script that records its pid and
        /// arguments in "exe.args" and runs until the test writes "exe.quit".
        /// </summary>
        public string Write(string path, string text = "")
        {
            // On Unix, which the sh script and file modes assume, the backslash is no separator,
            // so this is one folder literally named `C:\Games` under Root.
            path = Path.Combine(Root, "C:\\Games", path);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            if (path.EndsWith(".exe"))
            {
                // $$ is the script's pid. It is written with the arguments to "<exe>.args", then
                // the script polls every 0.05 s for "<exe>.quit".
                File.WriteAllText(path, "#!/bin/sh\necho $$ \"$@\" > \"$0.args\"\nwhile [ ! -f \"$0.quit\" ]; do sleep 0.05; done\n");
                File.SetUnixFileMode(path, UnixFileMode.UserRead | UnixFileMode.UserWrite | UnixFileMode.UserExecute);
            }
            else
            {
                File.WriteAllText(path, text);
            }
            return path;
        }

        public void AddGames(int count)
        {
            for (var i = 0; i < count; i++)
            {
                // Two-digit padding, e.g. i = 3 gives Game03/Game03.exe, keeps names in order for
                // up to 100 games.
                Write($"Game{i:00}/Game{i:00}.exe");
            }
        }

        /// <summary>
        /// Builds the scene and runs frames until the games have loaded.
        /// </summary>
        public Scene Start()
        {
            Scene = Scene.Build();
            // 20 frames of 0.02 s each, 0.4 s of game time.
            Frames(20, 0.02f);
            return Scene;
        }

        public static void Frames(int count, float deltaTime)
        {
            for (var i = 0; i < count; i++)
            {
                PlayerLoop.RunFrame(deltaTime);
            }
        }

        /// <summary>
        /// Runs frames, with a short real wait between them, until done or 10 real seconds pass.
        /// </summary>
        public static bool Until(Func<bool> done, float deltaTime = 0.02f)
        {
            // The deadline is wall-clock time. The 10 ms sleep gives work outside the frame loop
            // real time to progress.
            for (var end = DateTime.Now.AddSeconds(10); DateTime.Now < end; Thread.Sleep(10))
            {
                PlayerLoop.RunFrame(deltaTime);
                if (done())
                {
                    return true;
                }
            }
            return false;
        }

        public void Stick(float x, float y)
        {
            Input.SetAxis("P1Horizontal", x);
            Input.SetAxis("P1Vertical", y);
            PlayerLoop.RunFrame(0.5f);
        }

        /// <summary>
        /// -1 when no tile is highlighted.
        /// </summary>
        public int Highlighted => Scene.Tiles.FindIndex(Scene.Highlighted);

        public Analytics.GameTotal Total(string game)
        {
            var path = Path.Combine(Root, "analytics.json");
            // Null when the file is missing or has no entry of that name.
            return File.Exists(path) ? JsonUtility.FromJson<Analytics.GameTotalList>(File.ReadAllText(path)).Games.Find(x => x.Name == game) : null;
        }

        public void Dispose()
        {
            PlayerLoop.Quit();
            // Restored before Root is deleted, while Root is still the current directory.
            Directory.SetCurrentDirectory(previous);
            Directory.Delete(Root, true);
        }
    }
}
