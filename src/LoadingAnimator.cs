/*
 * Animates the loading screen every frame. The ring's fill and clockwise spin speed, and the
 * rocking of the second image, follow sine waves scaled by Perlin noise of time, so the motion
 * pulses without a fixed rhythm.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    public class LoadingAnimator : MonoBehaviour
    {
        [SerializeField] private Image loadRing;
        [SerializeField] private Image bobcat;

        private void Update()
        {
            loadRing.fillAmount = Mathf.Abs(Mathf.Sin(Time.time * .75f) * Mathf.PerlinNoise1D(Time.time));
            var rectTransform = loadRing.rectTransform;
            rectTransform.eulerAngles += new Vector3(0, 0, Time.deltaTime * (-Mathf.Abs(Mathf.Sin(Time.time * 5) * Mathf.PerlinNoise1D(Time.time) * 50)));

            bobcat.rectTransform.eulerAngles = new Vector3(0, 0, Mathf.Sin(Time.time * 2) * Mathf.PerlinNoise1D(Time.time) * 4);
        }
    }
}
