/*
 * Per-game details read from info.json; a game without that file shows these default values.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
    public class GameInfo
    {
        public string GameName = "Game";
        public string Description = "A fun game!";
        public List<string> Team = new List<string>();
        public string QR_URL = "";
        public string QRLabel = "";
    }

}
