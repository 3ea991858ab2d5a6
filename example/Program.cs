// The start: does the Unity player's part for the launcher. It builds the scene, runs frames in
// real time at Application.targetFrameRate, turns typed commands into input and prints the screen
// after each one. Games are read from the `C:\Games` folder in the working directory.
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Game;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Player
{
    public static class Program
    {
        public static void Main()
        {
            var scene = Scene.Build();
            var commands = new BlockingCollection<string>();
            // Console.ReadLine blocks, so lines are read and queued on their own thread while the
            // main loop keeps running frames. When input ends, this thread queues "quit" so Main
            // still ends, and IsBackground keeps the thread from holding the process open.
            new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null)
                {
                    commands.Add(line);
                }
                commands.Add("quit");
            }) { IsBackground = true }.Start();

            // One frame runs first, so every behaviour's Start has run before the first print.
            Run(1);
            Print(scene);
            while (true)
            {
                if (!commands.TryTake(out var line))
                {
                    // Run(0) runs exactly one frame and sleeps its length, so coroutines keep
                    // moving at frame rate while no command waits.
                    Run(0);
                    continue;
                }
                var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                // Tiles count from 1, as Print shows them: "press 3" picks VisibleTiles[2]. A
                // missing, non-numeric or out-of-range number gives null, and hover, leave and
                // press then do nothing.
                var tile = words.Length > 1 && int.TryParse(words[1], out var n) ? scene.VisibleTiles.ElementAtOrDefault(n - 1) : null;
                // Input is cleared after the first frame of a Run, so a direction, button or key
                // counts for that frame only; the remaining frames run with no input.
                var seconds = 0.5f;
                switch (words.FirstOrDefault())
                {
                    case "right": Input.SetAxis("P1Horizontal", 1); break;
                    case "left": Input.SetAxis("P1Horizontal", -1); break;
                    case "up": Input.SetAxis("P1Vertical", 1); break;
                    case "down": Input.SetAxis("P1Vertical", -1); break;
                    case "submit": Input.PressButton("Submit"); break;
                    case "q": Input.PressKey(KeyCode.Q); break;
                    case "hover": tile?.OnPointerEnter(new PointerEventData()); break;
                    case "leave": tile?.OnPointerExit(new PointerEventData()); break;
                    case "press": tile?.OnPointerDown(new PointerEventData()); break;
                    case "wait": seconds = float.Parse(words[1]); break;
                    case "quit":
                        PlayerLoop.Quit();
                        return;
                    default:
                        Console.WriteLine("commands: right, left, up, down, submit, q, hover N, leave N, press N, wait S, quit");
                        // This skips Run and Print, so an unknown word costs no frames.
                        continue;
                }
                Run(seconds);
                Print(scene);
            }
        }

        /// <summary>
        /// Runs frames in real time for the given seconds, at least one.
        /// </summary>
        private static void Run(float seconds)
        {
            // At the default targetFrameRate of -1 the rate falls back to 60, so each frame is
            // 1/60 s.
            var deltaTime = 1f / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 60);
            // For 0.5 s at 60 fps this runs about 30 frames; the float sum of the 1/60 steps
            // decides whether a 31st runs.
            for (var time = 0f; time == 0 || time < seconds; time += deltaTime)
            {
                PlayerLoop.RunFrame(deltaTime);
                Thread.Sleep(TimeSpan.FromSeconds(deltaTime));
            }
        }

        private static void Print(Scene scene)
        {
            Console.WriteLine($"== page: {scene.PageText.text}");
            var n = 0;
            foreach (var tile in scene.VisibleTiles)
            {
                var art = Scene.Art(tile);
                // A leading ">" marks a tile whose Outline is enabled; the number is the N that
                // hover, leave and press take.
                Console.WriteLine($"{(Scene.Highlighted(tile) ? ">" : " ")} {++n} {tile.Data.Info.GameName} ({(art ? $"{art.width}x{art.height}" : "no art")})");
            }
            Console.WriteLine($"info: {Plain(scene.InfoText.text)}");
            Console.WriteLine(scene.QRImage.enabled ? $"qr: shown {scene.QRImage.texture?.width}px" : "qr: hidden");
            Console.WriteLine(scene.QRLabel.enabled ? $"qr label: {Plain(scene.QRLabel.text)}" : "qr label: hidden");
            Console.WriteLine($"loading: {scene.Loading.alpha:0.00}");
        }

        /// <summary>
        /// The text without its rich-text tags, on one line.
        /// </summary>
        private static string Plain(string text) => Regex.Replace(Regex.Replace(text, "<[^>]+>", ""), @"\s*\n\s*", " | ").Trim();
    }
}
