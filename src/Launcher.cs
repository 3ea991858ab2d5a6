/*
 * Runs the arcade front end. At start one coroutine scans the games folder, builds a GameData and
 * a GameButton tile for each game and pages the tiles, while another fetches the program QR code.
 * Each frame Update fades the loading screen, quits an idle running game, and turns stick and
 * Submit input into highlighting, paging and launching. HighlightGame fills the info panel with
 * the selected game's team, description, top scores and QR code, or restores the default panel on
 * null. LaunchGame ends any running game, starts the new executable, waits for it to exit and
 * records play time; HandleExit and GameIdleQuit share the process field and clear it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using System.Diagnostics;
using System;
using TMPro;
using System.Linq;
using UnityEngine.Networking;
using System.Threading;
using Debug = UnityEngine.Debug;

namespace Game
{
    /// <summary>
    /// Awake stores this in the static Instance, which GameData reads for OfflineMode.
    /// </summary>
    public class Launcher : MonoBehaviour
    {
        /// <summary>
        /// Each subfolder here is one game; a folder named nfc, in any letter case, is skipped.
        /// </summary>
        const string GAMES_PATH = "C:\\Games";
        /// <summary>
        /// These three names are relative to a game folder: the image folder, the info file, and
        /// the scores file, which sits inside &lt;folder&gt;_Data.
        /// </summary>
        const string MEDIA_PATH = "Media";
        const string INFO_PATH = "info.json";
        const string SCORES_PATH = "leaderboard.json";
        /// <summary>
        /// Seconds without stick or button input before a running game is killed: 60 * 5.5 = 330.
        /// </summary>
        const float IDLE_TIME = 60 * 5.5f;
        /// <summary>
        /// Base of the QR image request; GenerateQR_URL appends the text to encode.
        /// </summary>
        const string QR_API_URL = "https://api.qrserver.com/v1/create-qr-code/?size=500x500&ecc=m&color=255-200-0&bgcolor=0-0-0&data=";
        
        /// <summary>
        /// Raised after each game is added during loading, so listeners run once per game, not once
        /// when loading ends.
        /// </summary>
        public Action OnGameDataListPopulated;

        /// <summary>
        /// Singleton Instance
        /// </summary>
        private static Launcher instance;

        /// <summary>
        /// Game Button Prefab
        /// </summary>
        [SerializeField] private GameButton buttonPrefab;

        /// <summary>
        /// Button Parent Transform
        /// </summary>
        [SerializeField] private Transform buttonsContainer;

        /// <summary>
        /// Loading Screen Canvas Group
        /// </summary>
        [SerializeField] private CanvasGroup loadingGroup;

        /// <summary>
        /// Max Game Per Page
        /// </summary>
        [Header("Pagination")]
        [SerializeField] private int maxGamePerPage;

        /// <summary>
        /// Page Text
        /// </summary>
        [SerializeField] private TMP_Text pageText;

        /// <summary>
        /// Page Number
        /// </summary>
        private int pageNumber;

        /// <summary>
        /// Game Info Text Text
        /// </summary>
        [Header("Game Info")]
        [SerializeField] private TMP_Text infoText;

        /// <summary>
        /// QR Image
        /// </summary>
        [SerializeField] private RawImage qrImage;

        /// <summary>
        /// QR Label Text
        /// </summary>
        [SerializeField] private TMP_Text qrLabel;

        /// <summary>
        /// Kill Game Idle Time
        /// </summary>
        [SerializeField] private float killGameIdleTime;

        /// <summary>
        /// Loaded games in folder order; gameButtons holds their tiles at the same indexes.
        /// </summary>
        private List<GameData> gameList = new List<GameData>();
        /// <summary>
        /// Game Buttons
        /// </summary>
        private List<GameButton> gameButtons = new List<GameButton>();
        /// <summary>
        /// Program QR Image
        /// </summary>
        private Texture2D programQrImage;
        /// <summary>
        /// Process Info
        /// </summary>
        private ProcessStartInfo startInfo;
        /// <summary>
        /// Process
        /// </summary>
        private Process process;
        /// <summary>
        /// Highlighted Game 
        /// </summary>
        private GameButton highlightedGameButton;

        /// <summary>
        /// Input Move Time
        /// </summary>
        private float inputMoveTime;
        /// <summary>
        /// Seconds between repeated moves while a stick is held.
        /// </summary>
        private float inputMoveRepeat = 0.3f;

        /// <summary>
        /// Load Screen End Time
        /// </summary>
        private float loadScreenEndTime;

        /// <summary>
        /// Get GameDataList
        /// </summary>
        public List<GameData> GameDataList { get => gameList; }

        /// <summary>
        /// Instance
        /// </summary>
        public static Launcher Instance { get => instance; }

        /// <summary>
        /// Launcher Active
        /// </summary>
        public bool LauncherActive { get => process != null; }

        /// <summary>
        /// Analytics Manager
        /// </summary>
        [Header("Analytics")]
        [SerializeField] private Analytics analyticsManager;

        /// <summary>
        /// Game Launch Time
        /// </summary>
        private float gameLaunchTime;

        /// <summary>
        /// Offline mode (suppresses missing leaderboard messages)
        /// </summary>
        [Header("Debug")]
        [SerializeField] private bool offlineMode;
        /// <summary>
        /// Read by GameData.UpdateLeaderboard to stay quiet about missing leaderboard files.
        /// </summary>
        public bool OfflineMode { get => offlineMode; }

        /// <summary>
        /// When set, LaunchGame returns at once, so tiles can be tried without starting
        /// executables.
        /// </summary>
        [SerializeField] private bool noLaunchMode;

        /// <summary>
        /// The environment variable QR_API_URL, if set, replaces the built-in base; the text is
        /// appended as given, with no URL escaping.
        /// </summary>
        public static string GenerateQR_URL(string url)
        {
            return (Environment.GetEnvironmentVariable("QR_API_URL") ?? QR_API_URL) + url;
        }

        private void Awake()
        {
            // If more than one Launcher exists, the last one to wake becomes Instance.
            instance = this;
        }

        void Start()
        {
            // HighlightGame restores this same start panel on null; the time shown is the moment
            // the text is written.
            infoText.text = $"<color=yellow><size=+1>Lorvitix Arcade</size></color>\n<color=purple><size=+1>{System.DateTime.Now.ToString("MM\\/dd\\/yyyy h\\:mm tt")}</size></color>\n\n<color=white>Enjoy our collection of games made by Lorvitix students. If you're interested in making your own games, check out </color><color=yellow><u>games.arcade.example</u></color> to learn more about our program!";
            Application.targetFrameRate = 30;
            // Both stay hidden until GetQRImage succeeds, so a failed download shows no empty
            // image.
            qrImage.enabled = false;
            qrLabel.enabled = false;
            // Both loading and the QR download run as coroutines, so Start returns before either
            // finishes.
            StartCoroutine("LoadGames");
            StartCoroutine(GetQRImage());
            
            Analytics.LogLocalMachineInfo("Launcher started.");
        }

        /// <summary>
        /// The loading fade and idle check run even while the launcher is unfocused; navigation and
        /// Submit run only when it has focus.
        /// </summary>
        void Update()
        {
            // Q sends a test play record named Test Game to analytics, with the minutes since the
            // last launch.
            if(Input.GetKeyDown(KeyCode.Q))
            {
                analyticsManager.AddPlayCountToGame(new Analytics.GameUpdate(){
                    gamedata = new GameData(){ Name = "Test Game" },
                    plays = 1,
                    minutes = Mathf.RoundToInt((Time.time - gameLaunchTime) / 60)
                });

            }
            
            // The loading screen eases in while a game runs and less than 10 s have passed since
            // launch, and eases out faster otherwise.
            if(process != null && Time.time < loadScreenEndTime)
            {
                loadingGroup.alpha = Mathf.Lerp(loadingGroup.alpha, 1, Time.deltaTime * 4);
            }
            else
            {
                loadingGroup.alpha = Mathf.Lerp(loadingGroup.alpha, 0, Time.deltaTime * 10);
            }

            if(process != null)
            {
                // Input on any of four players' axes or three buttons (input names P<i>Horizontal,
                // P<i>Vertical, P<i>Button<b>) pushes the idle deadline 330 s ahead.
                for(var i = 1; i <= 4; i++)
                {
                    if(Input.GetAxisRaw("P" + i + "Horizontal") != 0 || Input.GetAxisRaw("P" + i + "Vertical") != 0)
                    {
                        killGameIdleTime = Time.time + IDLE_TIME;
                        // A moved axis ends the scan of all players; a held button ends only the
                        // scan of that player's buttons.
                        break;
                    }

                for(var b = 1; b <= 3; b++)
                    {
                        if (Input.GetButton("P" + i + "Button" + b))
                        {
                            killGameIdleTime = Time.time + IDLE_TIME;
                            break;
                        }
                    }
                }

                // For example, last input at t = 100 s means the game is killed once t passes 430
                // s.
                if(Time.time > killGameIdleTime)
                {
                    GameIdleQuit();
                }
            }

            // Once a game has focus, the launcher ignores menu input, but the idle check above
            // still runs.
            if(!Application.isFocused)
            {
                return;
            }

            // inputMoveTime counts down from inputMoveRepeat after each move; a new move is
            // allowed once it drops below 0.
            inputMoveTime -= Time.deltaTime;
            if(inputMoveTime < 0)
            {
                // About 10.3 s after the last move (0.3 s delay plus 10 s) the highlight is
                // cleared; resetting to 0 makes it clear again every 10 s while idle.
                if(inputMoveTime < -10)
                {
                    HighlightGame(null);
                    inputMoveTime = 0;
                }
                var axis = Vector2.zero;
            // Uses the first player whose stick is past the dead zone: squared length 0.01, so
            // length 0.1.
            for(var i = 1; i <= 4; i++)
                {
                    axis = new Vector2(Input.GetAxisRaw($"P{i}Horizontal"), Input.GetAxisRaw($"P{i}Vertical"));
                    if(axis.sqrMagnitude > 0.01f)
                    {
                        break;
                    }
                }
                
                if(axis.sqrMagnitude > 0.01f)
                {
                    inputMoveTime = inputMoveRepeat;
                    GameButton newBtn = null;
                    // With nothing highlighted, any direction picks the first tile of the current
                    // page; for example, page 1 at 9 per page gives index 9.
                    if(!highlightedGameButton)
                    {
                        newBtn = gameButtons[pageNumber * maxGamePerPage];
                        HighlightGame(newBtn);
                    }
                    else if(axis.x > 0.5f)
                    {
                        // Sibling order in buttonsContainer matches gameButtons order, since each
                        // tile is instantiated there and added to the list in the same step.
                        // Moving right past the last tile wraps to index 0.
                        var sibIndex = highlightedGameButton.transform.GetSiblingIndex() + 1;
                        if(sibIndex > buttonsContainer.childCount - 1)
                        {
                            sibIndex = 0;
                        }
                        newBtn = gameButtons.Find(x => x.transform.GetSiblingIndex() == sibIndex);
                        HighlightGame(newBtn);

                        // Landing on the first tile of a page is passing the page edge, so the page
                        // moves on and its first tile is highlighted.
                        if(newBtn.transform.GetSiblingIndex() % maxGamePerPage == 0)
                        {
                            // The wrap to tile 0 also lands here, and UpdatePage turns the
                            // too-high page into 0. For example, with 10 tiles at 9 per page, tile
                            // 9 goes to tile 0 and page 2 becomes page 0.
                            pageNumber += 1;
                            UpdatePage();
                            newBtn = gameButtons[pageNumber * maxGamePerPage];
                            if(newBtn != null)
                            {
                                HighlightGame(newBtn);
                            }
                        }
                    }
                    else if(axis.x < -0.5f)
                    {
                        // Left from tile 0 wraps to the last tile and page -1, which UpdatePage
                        // turns into the last page. For example, with 10 tiles at 9 per page, this
                        // lands on tile 9 on page 1.
                        var sibIndex = highlightedGameButton.transform.GetSiblingIndex() - 1;
                        if(sibIndex < 0)
                        {
                            sibIndex = buttonsContainer.childCount - 1;
                            pageNumber -= 1;
                            UpdatePage();
                        }
                        else if(sibIndex % maxGamePerPage == maxGamePerPage - 1)
                        {
                            // Leaving the first tile of a later page goes back a page.
                            pageNumber -= 1;
                            UpdatePage();
                        }
                        newBtn = gameButtons.Find(x => x.transform.GetSiblingIndex() == sibIndex);
                        if(newBtn != null)
                        {
                            HighlightGame(newBtn);
                        }
                    }
                    else if(axis.y > 0.5f)
                    {
                        // Up and down assume three tiles per row and three rows per page. Up moves
                        // 3 back unless the tile is already in the page's top row (offsets 0 to
                        // 2); for example, tile 4 on page 0 goes to tile 1.
                        var sibIndex = highlightedGameButton.transform.GetSiblingIndex();
                        if(highlightedGameButton.transform.GetSiblingIndex() > pageNumber * maxGamePerPage + 2)
                        {
                            sibIndex = highlightedGameButton.transform.GetSiblingIndex() - 3;
                        }
                        newBtn = gameButtons.Find(x => x.transform.GetSiblingIndex() == sibIndex);
                        if(newBtn != null)
                        {
                            HighlightGame(newBtn);
                        }
                    }
                    else if(axis.y < -0.5f)
                    {
                        // Down moves 3 on unless the tile is in the bottom row (offset 6 or more).
                        // A target past the last tile is not found, so the highlight stays; for
                        // example, with 10 tiles, tile 9 on page 1 would give 12.
                        var sibIndex = highlightedGameButton.transform.GetSiblingIndex();
                        if(highlightedGameButton.transform.GetSiblingIndex() < pageNumber * maxGamePerPage + 6)
                        {
                            sibIndex = highlightedGameButton.transform.GetSiblingIndex() + 3;
                        }
                        newBtn = gameButtons.Find(x => x.transform.GetSiblingIndex() == sibIndex);
                        if(newBtn != null)
                        {
                            HighlightGame(newBtn);
                        }
                    }
                }
            }

            // Submit launches the highlighted game and does nothing when no tile is highlighted.
            if(Input.GetButtonDown("Submit"))
            {
                if(highlightedGameButton)
                {
                    LaunchGame(highlightedGameButton.Data);
                }
            }
        }

        /// <summary>
        /// A coroutine because each image load yields until the file is read, so tiles are added
        /// one by one; paging is applied only after the last game.
        /// </summary>
        private IEnumerator LoadGames()
        {
            Debug.Log("Launcher:: Loading games.");
            DirectoryInfo gamesDir = new DirectoryInfo(GAMES_PATH);

            foreach(var dir in gamesDir.GetDirectories())
            {
                if(dir.Name.ToLower() == "nfc")
                {
                    continue;
                }
                Debug.Log($"Game found: {dir.Name}");

                
                var files = dir.GetFiles();
                var newGame = new GameData(){ Name = dir.Name };

                // Find Executable
                foreach(var file in files)
                {
                    // Unity's crash handler executable is ignored. An .exe whose name contains the
                    // folder name, in any case, wins and stops the search; otherwise each .exe
                    // found overwrites Location, so the last one listed is kept.
                    if(file.Extension.ToLower() == ".exe" && !file.Name.Contains("UnityCrashHandler64"))
                    {
                        if(newGame.Location == "" || file.Name.ToLower().Contains(dir.Name.ToLower()))
                        {
                            newGame.Location = file.FullName;
                            break;
                        }
                        else
                        {
                            newGame.Location = file.FullName;
                        }
                    }
                }

                // A folder with no executable is logged and gets no tile.
                if(string.IsNullOrEmpty(newGame.Location))
                {
                    Debug.LogError($"Unable to locate executable for {dir.Name}! Must match directory name.");
                    continue;
                }
                
                // Load Media *.png
                var mediaPath = Path.Combine(dir.FullName, MEDIA_PATH);
                if(Directory.Exists(mediaPath))
                {
                    var mediaDir = new DirectoryInfo(mediaPath);
                    var mediaFiles = mediaDir.GetFiles();
                    var textures = new Texture2D[mediaFiles.Length];

                    int i = 0;
                    foreach(var file in mediaFiles)
                    {
                        Debug.Log($" - Loading texture: {file.FullName}");
                        // Only .png and .jpg files are loaded; other files are logged and skipped.
                        if(file.Extension.ToLower() != ".png" && file.Extension.ToLower() != ".jpg")
                        {
                            Debug.LogError($" - Art assets must be .png or .jpg");
                            continue;
                        }

                        // Waits until WWW has read the file, then copies the image into a new
                        // texture.
                        var www = new WWW(file.FullName);
                        yield return www;
                        Texture2D img = new Texture2D(1920, 1024);
                        www.LoadImageIntoTexture(img);
                        textures[i] = img;
                        
                        i++;
                    }
                    
                    newGame.Media = textures;
                }
                
                // Load Info.json
                var infoPath = Path.Combine(dir.FullName, INFO_PATH);
                if(File.Exists(infoPath))
                {
                    var fileContents = File.ReadAllText(infoPath);
                    Debug.Log(fileContents);
                    newGame.Info = JsonUtility.FromJson<GameInfo>(fileContents);
                }
                else
                {
                    // Without info.json the tile shows GameInfo's default name and description.
                    Debug.Log("Unable to find info.json at: " + infoPath);
                    newGame.Info = new GameInfo();
                }

                // Load leaderboard.json
                var leaderboardPath = Path.Combine(dir.FullName, $"{dir.Name}_Data", SCORES_PATH);
                
                // The scores path is stored so UpdateLeaderboard can reread the file each time the
                // game is highlighted.
                newGame.LeaderboardPath = leaderboardPath;
                if(File.Exists(leaderboardPath))
                {
                    var fileContents = File.ReadAllText(leaderboardPath);
                    LeaderboardList lList = new LeaderboardList();
                    lList = JsonUtility.FromJson<LeaderboardList>(fileContents) ?? lList;
                    newGame.HighScores = lList.Leaderboards;
                }
                else
                {
                    Debug.Log("Unable to find leaderboard at: " + leaderboardPath);
                }
                
                // Copied so HighlightGame can show it under the game's QR image.
                newGame.QR_Label = newGame.Info.QRLabel;
                
                // Instatiate Game Button
                GameButton btn = Instantiate(buttonPrefab, buttonsContainer);
                // Init must run before the tile gets pointer events, since it sets the launcher
                // those handlers call.
                btn.name = newGame.Name;
                btn.Init(this, newGame);
                gameButtons.Add(btn);
                gameList.Add(newGame);

                OnGameDataListPopulated?.Invoke();
                
                Debug.Log(newGame);
            }
            // Applies paging once all tiles exist; pageNumber starts at 0.
            UpdatePage();
        }

        /// <summary>
        /// On success, shows the program QR and its label and keeps the texture in programQrImage
        /// for HighlightGame(null); on failure the image stays hidden.
        /// </summary>
        private IEnumerator GetQRImage()
        {
            Debug.Log($"Generating QR Code for: {GenerateQR_URL("https://games.arcade.example/")}");

            using (UnityWebRequest www = UnityWebRequestTexture.GetTexture(GenerateQR_URL("https://games.arcade.example/")))
            {
                yield return www.SendWebRequest();

                if (www.result != UnityWebRequest.Result.Success)
                {
                    Debug.Log(www.error);
                }
                else
                {
                    programQrImage = DownloadHandlerTexture.GetContent(www);
                    qrLabel.enabled = true;
                    qrLabel.text = "<size=-5>Learn more about Lorvitix's </size><color=yellow>Game Design & Development</color> <size=-5>program:</size>";
                    qrImage.enabled = true;
                    qrImage.texture = programQrImage;
                }
            }
        }
        
        /// <summary>
        /// Called by stick input and tile hover; the previous tile is cleared first, so at most one
        /// tile is outlined.
        /// </summary>
        public void HighlightGame(GameButton button)
        {
            if(highlightedGameButton)
            {
                highlightedGameButton.Highlight(false);
            }

            // A null button restores the start panel and the program QR.
            if(button == null)
            {
                highlightedGameButton = null;
                infoText.text = $"<color=yellow><size=+1>Lorvitix Arcade</size></color>\n<color=purple><size=+1>{System.DateTime.Now.ToString("MM\\/dd\\/yyyy h\\:mm tt")}</size></color>\n\n<color=white>Enjoy our collection of games made by Lorvitix students. If you're interested in making your own games, check out </color><color=yellow><u>games.arcade.example</u></color> to learn more about our program!";
            
                qrLabel.enabled = true;
                qrLabel.text = "<size=-5>Learn more about Lorvitix's </size><color=yellow>Game Design & Development</color> <size=-5>program:</size>";
                qrImage.enabled = true;
                qrImage.texture = programQrImage;
                return;
            }

            highlightedGameButton = button;
            button.Highlight(true);
            var team = "";
            foreach(string member in button.Data.Info.Team)
            {
                team += member + "\n";
            }
            var lead = "\n";

            // Months 1 to 6 are titled Spring and the rest Fall, each followed by a two-digit
            // year.
            if(System.DateTime.Now.Month <= 6)
            {
                lead += "Leaderboard (Spring " + System.DateTime.Now.ToString("yy") + ")";
            }
            else
            {
                lead += "Leaderboard (Fall " + System.DateTime.Now.ToString("yy") + ")";
            }

            lead += "\n<size=-10>RANK          NAME          SCORE</size>\n";
            
            // Rereads the scores file on every highlight, so new scores show without a restart.
            button.Data.UpdateLeaderboard();
            
            if(button.Data.HighScores != null)
            {
                // An ascending sort followed by Reverse puts the highest score first; OrderBy is
                // stable, so equal scores end up in reverse file order. Only the top 10 are
                // listed, the top 3 in gold.
                var sortedScores = button.Data.HighScores.OrderBy(x => x.Score).ToList();

                sortedScores.Reverse();
                for(int i = 0; i < Math.Min(sortedScores.Count, 10); i++)
                {
                    var color = i < 3 ? "<color=#FFE61A>" : "<color=#D4D4D4>";
                    lead += $"{color}{i + 1}                    {sortedScores[i].Name}                {sortedScores[i].Score}</color>\n";
                }
            }

            infoText.text = $"<color=purple><size=+15>{button.Data.Info.GameName}</size></color>\n<size=-10><color=grey>{team}</color></size>\n<color=white>{button.Data.Info.Description}</color>\n\n<color=grey>{lead}</color>";
            
            // The game's own QR shows only after GameButton's download has finished, and its label
            // only if it is not empty.
            if(button.Data.QR_Image != null)
            {
                qrImage.enabled = true;
                qrImage.texture = button.Data.QR_Image;
                if (!string.IsNullOrEmpty(button.Data.QR_Label))
                {
                    qrLabel.enabled = true;
                    qrLabel.text = button.Data.QR_Label;
                }
            }
            else
            {
                qrImage.enabled = false;
                qrLabel.enabled = false;
            }
        }

        public void LaunchGame(GameData data)
        {
            if(noLaunchMode)
            {
                return;
            }

            // Runs LaunchGameCoroutine, started by name with data as its argument.
            StartCoroutine("LaunchGameCoroutine", data);
        }
        
        private IEnumerator LaunchGameCoroutine(GameData data)
        {
            Debug.Log($"Launcher:: Launching {data.Name}.");
            // A running game is killed first. The launch waits up to 5 s, a frame at a time, for
            // it to exit, then goes ahead anyway.
            if(process?.HasExited == false)
            {
                Debug.Log($"Launcher:: Killing previous process.");
                process?.Kill();
                float wait = Time.time + 5;
                while(process?.HasExited == false)
                {
                    if(Time.time >= wait)
                    {
                        Debug.LogError($"Launcher:: Process Kill failed! Bypassing...");
                        break;
                    }
                    yield return null;
                }
                Debug.Log($"Launcher:: Kill complete!");
            }
            
            startInfo = new ProcessStartInfo();
            startInfo.FileName = data.Location;
            // The game is asked to open maximized and borderless.
            startInfo.WindowStyle = ProcessWindowStyle.Maximized;
            startInfo.Arguments = "-window-mode borderless";
            startInfo.UseShellExecute = false;
            startInfo.CreateNoWindow = true;
            process = new Process();
            process.StartInfo = startInfo;
            process.Start();
            
            // Exited is raised only while EnableRaisingEvents is on; HandleExit then clears
            // process.
            process.EnableRaisingEvents = true;
            process.Exited += new EventHandler(HandleExit);

            // The launch time feeds the play record, and the idle deadline starts 330 s out.
            gameLaunchTime = Time.time;
            killGameIdleTime = Time.time + IDLE_TIME;
            
            yield return null;
            // After one frame, the loading screen is held up for 10 s.
            loadScreenEndTime = Time.time + 10;
            // HandleExit or GameIdleQuit can set process to null, which also ends this wait;
            // HandleExit runs on another thread, so process is read once per check.
            while(process?.HasExited == false)
            {
                yield return null;
            }
            
            // Runs shorter than 10 s are not counted. Minutes are rounded: for example, 100 s is
            // 1.67 minutes, recorded as 2.
            if(Time.time >= gameLaunchTime + 10)
            {
                analyticsManager.AddPlayCountToGame(new Analytics.GameUpdate(){
                    gamedata = data,
                    plays = 1,
                    minutes = Mathf.RoundToInt((Time.time - gameLaunchTime) / 60)
                });
            }
            
            Debug.Log("Process kill");
        }

        private void HandleExit(object sender, EventArgs e)
        {
            var exitedProcess = sender as Process;
            Debug.Log($"Launcher:: Process exited\n  - Sender: {sender}\n  -  Args: {e}\n  -  Exit Time: {exitedProcess?.ExitTime}\n  - Code: {exitedProcess?.ExitCode}");
            if(process != null)
            {
                // Makes LauncherActive false and lets the loading screen fade out; a game killed
                // earlier leaves the process that replaced it in place.
                Interlocked.CompareExchange(ref process, null, exitedProcess);
            }
        }
        
        /// <summary>
        /// Clearing process also makes LauncherActive false and stops the idle check; a Kill error
        /// is logged rather than thrown into Update.
        /// </summary>
        private void GameIdleQuit()
        {
            Debug.Log("Launcher:: Game idle, exiting");
            try{
                if(process != null)
                {
                    process.Kill();
                }
                if(process != null)
                {
                    process = null;
                }
            }       
            catch(Exception e)
            {
                Debug.Log($"Launcher:: {e}");
            }
        }

        private void OnApplicationQuit()
        {
            // Ends a running game along with the launcher.
            if(process != null)
            {
                process.Kill();
            }
        }

        private void UpdatePage()
        {
            // The last page index: 9 tiles at 9 per page give 0, 10 give 1. The label adds 1 to
            // show the page count, and shows only when there is more than one page.
            var numPages = (buttonsContainer.childCount - 1) / maxGamePerPage;
            // Out-of-range pages wrap: past the last page goes to 0, and below 0 goes to the last
            // page.
            if(pageNumber > numPages)
            {
                pageNumber = 0;
            }
            if(pageNumber < 0)
            {
                pageNumber = numPages;
            }

            // Only children in the page's index range are shown; for example, page 1 at 9 per page
            // shows 9 to 17.
            for(int i = 0; i < buttonsContainer.childCount; i++)
            {
                int min = pageNumber * maxGamePerPage;
                int max = pageNumber * maxGamePerPage + maxGamePerPage - 1;
                buttonsContainer.GetChild(i).gameObject.SetActive(i >= min && i <= max);
            }

            if(numPages > 0)
            {
                pageText.text = $"{pageNumber + 1} / {numPages + 1}";
            }
            else
            {
                pageText.text = "";
            }
        }
    }
}
