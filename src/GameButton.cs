/*
 * Drives one game tile in the launcher menu. Launcher calls Init while loading games; Init fills
 * in the tile's name and first image, and may start a QR download whose texture is stored on the
 * GameData for the launcher's info panel. Pointer hover and exit go to Launcher.HighlightGame,
 * which calls back into Highlight to outline the tile and tint its name. A press asks the launcher
 * to launch the game.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;
using UnityEngine.Networking;

namespace Game
{
    public class GameButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler
    {
        [SerializeField] private RawImage image;
        [SerializeField] private TMP_Text nameText;
        /// <summary>
        /// Set only by Init, and the pointer handlers call through it, so Init must run before the
        /// tile receives pointer events.
        /// </summary>
        private Launcher launcher = null;
        private GameData gameData;

        public GameData Data { get => gameData; }
        private Outline outline;

        private void Awake()
        {
            // Highlight needs an Outline component on the same GameObject.
            outline = GetComponent<Outline>();
        }

        public void Init(Launcher l, GameData data)
        {
            launcher = l;
            gameData = data;
            nameText.text = data.Info.GameName;
            // The tile shows the first loaded image, if there is one.
            if (data.Media.Length > 0)
            {
                image.texture = data.Media[0];
            }
            // No request is made when the game has no QR_URL, so HighlightGame then hides the QR
            // image.
            if (!string.IsNullOrEmpty(data.Info.QR_URL))
            {
                StartCoroutine(GetQRImage());
            }
        }

        private IEnumerator GetQRImage()
        {
            Debug.Log($"Generating QR Code for: {Launcher.GenerateQR_URL(Data.Info.QR_URL)}");

            using (UnityWebRequest www = UnityWebRequestTexture.GetTexture(Launcher.GenerateQR_URL(Data.Info.QR_URL)))
            {
                yield return www.SendWebRequest();

                if (www.result != UnityWebRequest.Result.Success)
                {
                    Debug.Log(www.error);
                }
                else
                {
                    // Stored on the shared GameData, so HighlightGame shows it the next time this
                    // game is highlighted.
                    Data.QR_Image = DownloadHandlerTexture.GetContent(www);
                }
            }
        }

        public void Highlight(bool selected)
        {
            outline.enabled = selected;
            nameText.color = selected ? Color.yellow : Color.white;
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            launcher.HighlightGame(this);
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            // Leaving a tile restores the start screen panel, not the previously highlighted tile.
            launcher.HighlightGame(null);
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            // A press launches at once; the tile does not need to be highlighted first.
            Launch();
        }

        private void Launch()
        {
            launcher.LaunchGame(gameData);
        }
    }
}
