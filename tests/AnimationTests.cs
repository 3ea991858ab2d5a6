/*
 * Drives the player loop in fixed 0.05 s frames and checks the loading screen's animations: the
 * load ring's fill and one-way turn, the bobcat's sway, and a decoration rotator's swing around
 * its starting angle.
 */
using System;
using Player;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class AnimationTests
    {
        [Fact]
        public void LoadingRingFillsTurnsOneWayAndBobcatSways()
        {
            using var arcade = new Arcade();
            var scene = arcade.Start();
            var turned = scene.LoadRing.rectTransform.eulerAngles.z;
            // 400 frames of 0.05 s cover 20 seconds, and each frame's angle is compared with the
            // previous one, so the ring may never turn back even briefly.
            for (var i = 0; i < 400; i++)
            {
                PlayerLoop.RunFrame(0.05f);
                Assert.InRange(scene.LoadRing.fillAmount, 0, 1);
                Assert.InRange(scene.LoadRing.rectTransform.eulerAngles.z, float.MinValue, turned);
                Assert.InRange(scene.Bobcat.rectTransform.eulerAngles.z, -4, 4);
                turned = scene.LoadRing.rectTransform.eulerAngles.z;
            }
            Assert.True(turned < -10);
        }

        [Fact]
        public void RotatorSwingsWithinItsRange()
        {
            using var arcade = new Arcade();
            var transform = Scene.Build().Decoration.transform;
            var start = transform.eulerAngles = new Vector3(5, 0, 30);
            float lowest = start.z, highest = start.z;
            // Over the same 20 seconds x and y must stay fixed while z reaches 9 to 10 degrees
            // either side of the start, so for a start of 30 the lowest lies in 20..21 and the
            // highest in 39..40.
            for (var i = 0; i < 400; i++)
            {
                PlayerLoop.RunFrame(0.05f);
                Assert.Equal((start.x, start.y), (transform.eulerAngles.x, transform.eulerAngles.y));
                lowest = Math.Min(lowest, transform.eulerAngles.z);
                highest = Math.Max(highest, transform.eulerAngles.z);
            }
            Assert.InRange(lowest, start.z - 10, start.z - 9);
            Assert.InRange(highest, start.z + 9, start.z + 10);
        }
    }
}
