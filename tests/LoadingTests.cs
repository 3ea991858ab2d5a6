/*
 * Builds game folders on disk, starts the arcade and checks what it reads from them. It covers
 * which folders count as games, which exe is chosen, which media load, and the info and
 * leaderboard values with their defaults. It also checks how highlighting a tile fills the info
 * text with the game's details and its ten best scores.
 */
using System;
using System.IO;
using System.Linq;
using Player;
using Xunit;

namespace Tests
{
    public class LoadingTests
    {
        [Fact]
        public void LoadsEachGameFolder()
        {
            using var arcade = new Arcade();
            // Alpha has three exes and the one named after its folder is expected; a folder
            // holding only a crash handler, the nfc folder and a folder with no exe are all left
            // out of the game list.
            arcade.Write("Alpha/Alpha.exe");
            arcade.Write("Alpha/Other.exe");
            arcade.Write("Alpha/UnityCrashHandler64.exe");
            // Only the png and the jpg should load as media, at 2x1 and 3x2, while the text file
            // is skipped; null entries are filtered out before the sizes are compared.
            File.WriteAllBytes(arcade.Write("Alpha/Media/a.png"), Convert.FromBase64String(Arcade.PNG));
            File.WriteAllBytes(arcade.Write("Alpha/Media/b.jpg"), Convert.FromBase64String(Arcade.JPG));
            arcade.Write("Alpha/Media/notes.txt", "not art");
            arcade.Write("Alpha/info.json", "{\"GameName\":\"Alpha Quest\",\"Team\":[\"Ann\"],\"QRLabel\":\"Play at home\"}");
            arcade.Write("Alpha/Alpha_Data/leaderboard.json", "{\"Leaderboards\":[{\"Name\":\"ANN\",\"Score\":5}]}");
            arcade.Write("Beta/Beta.exe");
            arcade.Write("Crash/UnityCrashHandler64.exe");
            arcade.Write("nfc/nfc.exe");
            arcade.Write("NoExe/readme.txt");
            var scene = arcade.Start();

            var games = scene.Launcher.GameDataList.OrderBy(x => x.Name).ToList();
            Assert.Equal(new[] { "Alpha", "Beta" }, games.Select(x => x.Name));
            var alpha = games[0];
            Assert.Equal("Alpha.exe", Path.GetFileName(alpha.Location));
            Assert.Equal(new[] { "2x1", "3x2" }, alpha.Media.Where(x => x != null).Select(x => $"{x.width}x{x.height}").OrderBy(x => x));
            // Fields missing from info.json fall back to defaults: Beta, with no info file, reads
            // as Game with the same default description, and without a Media folder it has no
            // media.
            Assert.Equal(("Alpha Quest", "A fun game!", "Ann"), (alpha.Info.GameName, alpha.Info.Description, alpha.Info.Team.Single()));
            Assert.Equal("Play at home", alpha.QR_Label);
            Assert.Equal(("ANN", 5), (alpha.HighScores.Single().Name, alpha.HighScores.Single().Score));
            Assert.Equal(("Game", "A fun game!"), (games[1].Info.GameName, games[1].Info.Description));
            Assert.Empty(games[1].Media);
            var tile = scene.Tiles.Single(x => x.Data == alpha);
            // A tile's art is its game's first media entry.
            Assert.Same(alpha.Media[0], Scene.Art(tile));
        }

        [Fact]
        public void HighlightShowsTheGameAndItsTopTenScores()
        {
            using var arcade = new Arcade();
            arcade.Write("Alpha/Alpha.exe");
            arcade.Write("Alpha/info.json", "{\"GameName\":\"Alpha Quest\",\"Description\":\"Dodge things.\",\"Team\":[\"Ann\",\"Bo\"]}");
            // Twelve scores from 10 to 120 are written in ascending order; the highlight must show
            // only the top ten, descending from P12 at 120 to P3 at 30.
            var scores = string.Join(",", Enumerable.Range(1, 12).Select(i => $"{{\"Name\":\"P{i}\",\"Score\":{i * 10}}}"));
            var leaderboard = arcade.Write("Alpha/Alpha_Data/leaderboard.json", $"{{\"Leaderboards\":[{scores}]}}");
            var scene = arcade.Start();

            scene.Launcher.HighlightGame(scene.Tiles[0]);
            var text = scene.InfoText.text;
            Assert.Contains("Alpha Quest", text);
            Assert.Contains("Ann\nBo\n", text);
            Assert.Contains("Dodge things.", text);
            // Each rank line is a color tag, a name and a score; Substring(7, 7) takes the
            // seven-character hex code after "<color=", and the first three ranks use one color
            // and the rest another.
            var ranks = text.Split('\n').Where(x => x.StartsWith("<color=#")).ToList();
            Assert.Equal(Enumerable.Range(0, 10).Select(i => $"P{12 - i} {120 - i * 10} {(i < 3 ? "#FFE61A" : "#D4D4D4")}"),
                ranks.Select(x => x.Split(' ', StringSplitOptions.RemoveEmptyEntries)).Select(x => $"{x[1]} {x[2].Replace("</color>", "")} {x[0].Substring(7, 7)}"));

            // Highlighting again after rewriting the file shows the new board, so scores are read
            // afresh on each highlight; the wide gap shows the name is padded before the score.
            File.WriteAllText(leaderboard, "{\"Leaderboards\":[{\"Name\":\"NEW\",\"Score\":999}]}");
            scene.Launcher.HighlightGame(scene.Tiles[0]);
            Assert.Contains("NEW                999", scene.InfoText.text);
            Assert.DoesNotContain("P12", scene.InfoText.text);

            // Highlighting null restores the default text and clears the tile's highlight.
            scene.Launcher.HighlightGame(null);
            Assert.Contains("Enjoy our collection of games", scene.InfoText.text);
            Assert.False(Scene.Highlighted(scene.Tiles[0]));
        }
    }
}
