/*
 * Builds the launcher's object tree in code, as a scene file would: a root with Analytics and
 * Launcher, a Buttons container, a GameButton template, a loading group with its animator, a
 * Rotator, and the page, info and QR objects. Set fills each private serialized field by
 * reflection. The public fields hold the same objects, so Program reads the screen back through
 * them and through Tiles, Highlighted and Art. Start first runs in the first frame, after Build
 * has returned.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Game;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    /// <summary>
    /// The objects that the launcher's scene holds, built and wired as Unity's loader would: the
    /// serialized fields are set by reflection.
    /// </summary>
    public class Scene
    {
        public Launcher Launcher;
        public Analytics Analytics;
        public Transform Buttons;
        public CanvasGroup Loading;
        public Image LoadRing;
        public Image Bobcat;
        public TMP_Text PageText;
        public TMP_Text InfoText;
        public RawImage QRImage;
        public TMP_Text QRLabel;
        public Rotator Decoration;

        public static Scene Build()
        {
            var scene = new Scene();
            var root = new GameObject("Launcher");
            scene.Analytics = root.AddComponent<Analytics>();
            scene.Launcher = root.AddComponent<Launcher>();
            scene.Buttons = new GameObject("Buttons").transform;

            // This template is handed to the launcher as buttonPrefab; it has no parent, so it
            // never shows up in Tiles.
            var prefab = new GameObject("GameButton");
            prefab.AddComponent<Outline>().enabled = false;
            var button = prefab.AddComponent<GameButton>();
            // The image must be the template's first child, since Art reads it with GetChild(0).
            Set(button, "image", Add<RawImage>("Image", prefab.transform));
            Set(button, "nameText", Add<TMP_Text>("Name", prefab.transform));

            scene.Loading = Add<CanvasGroup>("Loading", null);
            // A CanvasGroup starts at alpha 1, so this starts the loading group hidden.
            scene.Loading.alpha = 0;
            var animator = scene.Loading.gameObject.AddComponent<LoadingAnimator>();
            Set(animator, "loadRing", scene.LoadRing = Add<Image>("LoadRing", scene.Loading.transform));
            Set(animator, "bobcat", scene.Bobcat = Add<Image>("Bobcat", scene.Loading.transform));

            scene.Decoration = Add<Rotator>("Decoration", null);
            Set(scene.Decoration, "range", 10f);
            Set(scene.Decoration, "speed", 1f);
            Set(scene.Decoration, "axis", new Vector3(0, 0, 1));

            var launcher = scene.Launcher;
            Set(launcher, "analyticsManager", scene.Analytics);
            Set(launcher, "buttonsContainer", scene.Buttons);
            Set(launcher, "buttonPrefab", button);
            Set(launcher, "loadingGroup", scene.Loading);
            Set(launcher, "maxGamePerPage", 9);
            Set(launcher, "pageText", scene.PageText = Add<TMP_Text>("PageText", null));
            Set(launcher, "infoText", scene.InfoText = Add<TMP_Text>("InfoText", null));
            Set(launcher, "qrImage", scene.QRImage = Add<RawImage>("QRImage", null));
            Set(launcher, "qrLabel", scene.QRLabel = Add<TMP_Text>("QRLabel", null));
            return scene;
        }

        /// <summary>
        /// The tiles in the container's order, and those the current page shows.
        /// </summary>
        public List<GameButton> Tiles => Enumerable.Range(0, Buttons.childCount).Select(i => Buttons.GetChild(i).GetComponent<GameButton>()).ToList();
        /// <summary>
        /// This filters by activeSelf only, so Print's numbers and the commands' N count just the
        /// tiles left active.
        /// </summary>
        public List<GameButton> VisibleTiles => Tiles.Where(x => x.gameObject.activeSelf).ToList();

        public static bool Highlighted(GameButton tile) => tile.GetComponent<Outline>().enabled;
        public static Texture Art(GameButton tile) => tile.transform.GetChild(0).GetComponent<RawImage>().texture;

        public static void Set(object target, string field, object value)
        {
            // GetField returns null for an unknown name, so a misspelled field throws
            // NullReferenceException, and a value of the wrong type makes SetValue throw
            // ArgumentException; private fields declared in a base class are not found.
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
        }

        private static T Add<T>(string name, Transform parent) where T : Component, new()
        {
            var gameObject = new GameObject(name);
            gameObject.transform.SetParent(parent);
            return gameObject.AddComponent<T>();
        }
    }
}
