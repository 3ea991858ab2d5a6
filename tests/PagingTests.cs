/*
 * Moves the highlight with the stick and the pointer over tiles shown nine per page in rows of
 * three. It checks the page label, the visible tiles, wrapping at both ends and the idle timeout
 * that clears the highlight.
 */
using System.Linq;
using Xunit;

namespace Tests
{
    public class PagingTests
    {
        [Fact]
        public void StickMovesByRowsOfThreeOverTwoPages()
        {
            using var arcade = new Arcade();
            arcade.AddGames(10);
            var scene = arcade.Start();
            Assert.Equal("1 / 2", scene.PageText.text);
            Assert.Equal(scene.Tiles.Take(9), scene.VisibleTiles);
            // With nothing highlighted, the first stick move only highlights the first tile,
            // whatever its direction.
            arcade.Stick(0, 1);
            Assert.Equal(0, arcade.Highlighted);
            Assert.Contains("Leaderboard", scene.InfoText.text);

            // Each triple is x, y and the expected index: down stops at a page's last row, left
            // from 3 steps back to 2, up stops at the top row, and left from 0 wraps to the last
            // game, 9, on page two.
            var moves = new[] { (0, -1, 3), (0, -1, 6), (0, -1, 6), (1, 0, 7), (-1, 0, 6), (0, 1, 3), (-1, 0, 2), (1, 0, 3), (0, 1, 0), (0, 1, 0), (-1, 0, 9) };
            Assert.All(moves, move =>
            {
                arcade.Stick(move.Item1, move.Item2);
                Assert.Equal(move.Item3, arcade.Highlighted);
            });
            Assert.Equal("2 / 2", scene.PageText.text);
            Assert.Equal(new[] { scene.Tiles[9] }, scene.VisibleTiles);
            arcade.Stick(-1, 0);
            Assert.Equal(8, arcade.Highlighted);
            Assert.Equal("1 / 2", scene.PageText.text);
            arcade.Stick(1, 0);
            Assert.Equal(9, arcade.Highlighted);
            arcade.Stick(1, 0);
            Assert.Equal(0, arcade.Highlighted);
            Assert.Equal("1 / 2", scene.PageText.text);

            // The highlight survives 9.5 s of idle frames but is gone after 10.5 s.
            Arcade.Frames(19, 0.5f);
            Assert.Equal(0, arcade.Highlighted);
            Arcade.Frames(2, 0.5f);
            Assert.Equal(-1, arcade.Highlighted);
            Assert.Contains("Enjoy our collection of games", scene.InfoText.text);
        }

        [Fact]
        public void NineGamesMakeOnePage()
        {
            using var arcade = new Arcade();
            arcade.AddGames(9);
            var scene = arcade.Start();
            // With nine games there is one page and an empty page label: the first move highlights
            // 0, three rights reach 3, then down gives 6, rights give 7 and 8, and the next right
            // wraps to 0.
            arcade.Stick(0, -1);
            arcade.Stick(1, 0);
            arcade.Stick(1, 0);
            arcade.Stick(1, 0);
            Assert.Equal(3, arcade.Highlighted);
            arcade.Stick(0, -1);
            arcade.Stick(1, 0);
            arcade.Stick(1, 0);
            arcade.Stick(1, 0);

            Assert.Equal(0, arcade.Highlighted);
            Assert.Equal("", scene.PageText.text);
            Assert.Equal(9, scene.VisibleTiles.Count);
        }

        [Fact]
        public void PointerEnterHighlightsAndExitRestoresTheDefault()
        {
            using var arcade = new Arcade();
            arcade.AddGames(2);
            var scene = arcade.Start();

            // Pointer enter highlights like the stick does, and exit drops back to no highlight
            // and the default text.
            scene.Tiles[1].OnPointerEnter(null);
            Assert.Equal(1, arcade.Highlighted);
            Assert.Contains("Leaderboard", scene.InfoText.text);

            scene.Tiles[1].OnPointerExit(null);
            Assert.Equal(-1, arcade.Highlighted);
            Assert.Contains("Enjoy our collection of games", scene.InfoText.text);
        }
    }
}
