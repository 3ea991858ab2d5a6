/*
 * Checks which QR code and label the screen shows: the launcher's own when nothing is highlighted,
 * a game's own when its info gives a QR address, and none for a game without one.
 */
using Xunit;

namespace Tests
{
    public class QrTests
    {
        [Fact]
        public void ShowsTheLauncherQrOrTheHighlightedGames()
        {
            using var arcade = new Arcade();
            arcade.Write("Alpha/Alpha.exe");
            arcade.Write("Alpha/info.json", "{\"QR_URL\":\"https://alpha.example/\",\"QRLabel\":\"Play Alpha at home\"}");
            arcade.Write("Beta/Beta.exe");
            var scene = arcade.Start();
            var alpha = scene.Tiles.Find(x => x.Data.Name == "Alpha");
            var beta = scene.Tiles.Find(x => x.Data.Name == "Beta");
            // QR images appear asynchronously, so the test waits until both the launcher's and
            // Alpha's exist before comparing them.
            Assert.True(Arcade.Until(() => scene.QRImage.enabled && alpha.Data.QR_Image != null));
            var launcherQr = scene.QRImage.texture;
            var launcherLabel = scene.QRLabel.text;
            Assert.True(scene.QRLabel.enabled);
            Assert.Contains("Game Design & Development", launcherLabel);
            Assert.True(launcherQr.width > 400);

            scene.Launcher.HighlightGame(alpha);
            Assert.Same(alpha.Data.QR_Image, scene.QRImage.texture);
            Assert.NotSame(launcherQr, scene.QRImage.texture);
            Assert.Equal("Play Alpha at home", scene.QRLabel.text);

            scene.Launcher.HighlightGame(beta);
            // Beta's info has no QR address, so both the QR image and its label are hidden.
            Assert.False(scene.QRImage.enabled);
            Assert.False(scene.QRLabel.enabled);

            scene.Launcher.HighlightGame(null);
            Assert.True(scene.QRImage.enabled && scene.QRLabel.enabled);
            // The same texture object comes back, so the launcher's QR is kept rather than rebuilt
            // when the highlight clears.
            Assert.Same(launcherQr, scene.QRImage.texture);
            Assert.Equal(launcherLabel, scene.QRLabel.text);
        }
    }
}
