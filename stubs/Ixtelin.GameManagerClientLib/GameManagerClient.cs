// Stand-in for the game scanner client (Ixtelin.GameManagerClientLib; the scanner is a separate
// product not in the repo). Rather than asking the scanner service, it does the scanner's work in
// process:
// - a scan walks the folder the settings name (appSettings "GameScannerFolder", else the
//   environment variable GAMESCANNER_FOLDER; a relative path is under CommonApplicationData) for
//   *.exe files and keeps them as the local game list;
// - the user game list holds what the user added (an executable or a Steam .url shortcut);
// - both lists and the per-game settings (colour, play time) are XML files under the data folder
//   (appSettings "GameScannerDataFolder", else GAMESCANNER_DATA, else
//   CommonApplicationData/Ixtelin/GameScanner), one subfolder per user;
// - with watchGames, running processes are polled and a game whose executable name is running is
//   reported started, and stopped when it no longer runs.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Serialization;
using Contract.GameManager;
using Ixtelin.GameScannerCommon;
using Ixtelin.GameScannerCommon.Common;

namespace Ixtelin.GameManagerClientLib
{
    /// <summary>
    /// Keeps a per-user game library and its play statistics in memory behind one lock, and writes
    /// each list back as XML after every change. ConnectToService must run first: it fixes the data
    /// folder as DataRoot/appName/userId, loads the three lists (a missing or unreadable file gives
    /// an empty one) and, with watchGames, starts a two-second timer. Until a connect succeeds, the
    /// changing calls answer not connected, and before the first connect full file paths are null.
    /// StartScan runs Scan on a pool thread that walks the folders outside the lock and takes the
    /// lock only to merge what it found into the local list; StopScan cancels that scan and waits
    /// for it. Each timer tick compares running process names with the executables in both lists
    /// (Steam shortcuts are skipped), records start times in _running, adds the elapsed seconds to
    /// GameSettings when a game stops, and raises the started and stopped events after the lock is
    /// released. Each save writes a .tmp file first, which then replaces the old file.
    /// </summary>
    public class GameManagerClient : IGameManagerClient
    {
        private const int PollIntervalMs = 2000;

        private static readonly string[] ImageExtensions = { ".ico", ".png", ".jpg", ".jpeg", ".bmp" };

        private readonly object _lock = new object();
        private readonly AppName _appName;
        private readonly string _userId;
        private readonly bool _watchGames;

        private string _dataFolder;
        private bool _connected;
        private List<GameSignature> _localGames = new List<GameSignature>();
        private List<GameSignature> _userGames = new List<GameSignature>();
        private List<GameSettings> _settings = new List<GameSettings>();

        private Task _scan;
        private CancellationTokenSource _scanCancel;

        private Timer _watchTimer;
        private int _watching;
        private readonly Dictionary<Guid, DateTime> _running = new Dictionary<Guid, DateTime>();

        public event EventHandler<GameSignatureEventArgs> GameStartedEvent;
        public event EventHandler<GameSignatureEventArgs> GameStoppedEvent;

        public GameManagerClient(AppName appName, string userId, bool watchGames)
        {
            _appName = appName;
            _userId = string.IsNullOrEmpty(userId) ? "default" : userId;
            _watchGames = watchGames;
        }

        /// <summary>
        /// The folder a scan walks (a relative one under CommonApplicationData); null when the
        /// settings name none.
        /// </summary>
        public static string ScanFolder
        {
            get
            {
                string folder = ConfigurationManager.AppSettings["GameScannerFolder"];
                if (string.IsNullOrEmpty(folder))
                {
                    folder = Environment.GetEnvironmentVariable("GAMESCANNER_FOLDER");
                }
                return string.IsNullOrEmpty(folder) ? null : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), folder);
            }
        }

        private static string DataRoot
        {
            get
            {
                string folder = ConfigurationManager.AppSettings["GameScannerDataFolder"];
                if (string.IsNullOrEmpty(folder))
                {
                    folder = Environment.GetEnvironmentVariable("GAMESCANNER_DATA");
                }
                if (string.IsNullOrEmpty(folder))
                {
                    folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Ixtelin", "GameScanner");
                }
                return folder;
            }
        }

        #region Connection

        public bool ConnectToService()
        {
            lock (_lock)
            {
                try
                {
                    _dataFolder = Path.Combine(DataRoot, _appName.ToString(), _userId);
                    Directory.CreateDirectory(_dataFolder);

                    _localGames = Load<List<GameSignature>>(GameListType.LOCAL_GAME_LIST) ?? new List<GameSignature>();
                    _userGames = Load<List<GameSignature>>(GameListType.USER_GAME_LIST) ?? new List<GameSignature>();
                    _settings = Load<List<GameSettings>>(GameListType.GAME_SETTINGS) ?? new List<GameSettings>();
                    _connected = true;
                }
                catch (Exception)
                {
                    _connected = false;
                    return false;
                }

                if (_watchGames && _watchTimer == null)
                {
                    _watchTimer = new Timer(state => WatchGames(), null, PollIntervalMs, PollIntervalMs);
                }
                return true;
            }
        }

        #endregion

        #region Lists

        public string GetXmlFilename(GameListType listType, bool fullPath)
        {
            string name;
            switch (listType)
            {
                case GameListType.LOCAL_GAME_LIST:
                    name = "LocalGameList.xml";
                    break;
                case GameListType.USER_GAME_LIST:
                    name = "UserGameList.xml";
                    break;
                default:
                    name = "GameSettings.xml";
                    break;
            }

            if (!fullPath)
            {
                return name;
            }
            return _dataFolder == null ? null : Path.Combine(_dataFolder, name);
        }

        public List<GameSignature> GetLocalGameList()
        {
            lock (_lock)
            {
                return _localGames.ToList();
            }
        }

        public List<GameSignature> GetUserGameList()
        {
            lock (_lock)
            {
                return _userGames.ToList();
            }
        }

        public GameScannerErrorCodeEnum ClearLocalGameList()
        {
            lock (_lock)
            {
                if (!_connected)
                {
                    return GameScannerErrorCodeEnum.GSC_IPC_SERVICE_NOT_AVAILABLE;
                }
                _localGames.Clear();
                return Save(GameListType.LOCAL_GAME_LIST, _localGames) ? GameScannerErrorCodeEnum.GS_SUCCESS : GameScannerErrorCodeEnum.GSC_IPC_IO_ERROR;
            }
        }

        public GameScannerErrorCodeEnum ClearUserGameList()
        {
            lock (_lock)
            {
                if (!_connected)
                {
                    return GameScannerErrorCodeEnum.GSC_IPC_SERVICE_NOT_AVAILABLE;
                }
                _userGames.Clear();
                return Save(GameListType.USER_GAME_LIST, _userGames) ? GameScannerErrorCodeEnum.GS_SUCCESS : GameScannerErrorCodeEnum.GSC_IPC_IO_ERROR;
            }
        }

        public GameScannerErrorCodeEnum AddGameToUserGameList(GameSignature gameSignature)
        {
            if (gameSignature == null || string.IsNullOrEmpty(gameSignature.LaunchExe))
            {
                return GameScannerErrorCodeEnum.GS_BAD_INFO;
            }

            if (!File.Exists(gameSignature.LaunchExe))
            {
                return GameScannerErrorCodeEnum.GS_GAME_NOT_FOUND;
            }

            string fullPath = Path.GetFullPath(gameSignature.LaunchExe);
            lock (_lock)
            {
                if (!_connected)
                {
                    return GameScannerErrorCodeEnum.GSC_IPC_SERVICE_NOT_AVAILABLE;
                }

                if (_userGames.Any(x => SamePath(x.LaunchExe, fullPath)))
                {
                    return GameScannerErrorCodeEnum.GS_USER_LIST_ITEM_FOUND;
                }

                gameSignature.LaunchExe = fullPath;
                if (gameSignature.EntryGUID == Guid.Empty)
                {
                    gameSignature.EntryGUID = Guid.NewGuid();
                }
                if (string.IsNullOrEmpty(gameSignature.DisplayName))
                {
                    gameSignature.DisplayName = Path.GetFileNameWithoutExtension(fullPath);
                }
                if (string.IsNullOrEmpty(gameSignature.DisplayIconPath))
                {
                    gameSignature.DisplayIconPath = FindImageBeside(fullPath, Path.GetFileNameWithoutExtension(fullPath)) ?? fullPath;
                }

                _userGames.Add(gameSignature);
                return Save(GameListType.USER_GAME_LIST, _userGames) ? GameScannerErrorCodeEnum.GS_SUCCESS : GameScannerErrorCodeEnum.GSC_IPC_IO_ERROR;
            }
        }

        /// <summary>
        /// Adds a Steam internet shortcut (a .url file whose URL= line holds a steam:// link).
        /// </summary>
        public GameScannerErrorCodeEnum AddSteamUrlToUserGameList(string urlFilePath)
        {
            if (string.IsNullOrEmpty(urlFilePath) || !File.Exists(urlFilePath))
            {
                return GameScannerErrorCodeEnum.GS_GAME_NOT_FOUND;
            }

            string url = File.ReadAllLines(urlFilePath)
                             .Select(line => line.Trim())
                             .Where(line => line.StartsWith("URL=", StringComparison.OrdinalIgnoreCase))
                             .Select(line => line.Substring(4).Trim())
                             .FirstOrDefault();
            if (string.IsNullOrEmpty(url) || !url.StartsWith("steam://", StringComparison.OrdinalIgnoreCase))
            {
                return GameScannerErrorCodeEnum.GS_BAD_INFO;
            }

            lock (_lock)
            {
                if (!_connected)
                {
                    return GameScannerErrorCodeEnum.GSC_IPC_SERVICE_NOT_AVAILABLE;
                }

                if (_userGames.Any(x => string.Equals(x.LaunchParams, url, StringComparison.OrdinalIgnoreCase)))
                {
                    return GameScannerErrorCodeEnum.GS_USER_LIST_ITEM_FOUND;
                }

                string fullPath = Path.GetFullPath(urlFilePath);
                _userGames.Add(new GameSignature
                {
                    EntryGUID = Guid.NewGuid(),
                    DisplayName = Path.GetFileNameWithoutExtension(fullPath),
                    LaunchExe = fullPath,
                    LaunchParams = url,
                    DisplayIconPath = FindImageBeside(fullPath, Path.GetFileNameWithoutExtension(fullPath)),
                    SourceEx = GameSignature.GameSourceEx.Steam,
                    DetectingMethod = GameSignature.DetectMethod.USER_MANUAL
                });
                return Save(GameListType.USER_GAME_LIST, _userGames) ? GameScannerErrorCodeEnum.GS_SUCCESS : GameScannerErrorCodeEnum.GSC_IPC_IO_ERROR;
            }
        }

        public GameSignature GetGameSignature(Guid entryGuid)
        {
            lock (_lock)
            {
                return _localGames.Concat(_userGames).FirstOrDefault(x => x.EntryGUID == entryGuid);
            }
        }

        #endregion

        #region Scan

        public GameScannerErrorCode StartScan()
        {
            lock (_lock)
            {
                if (!_connected)
                {
                    return GameScannerErrorCode.GameScanner_NOT_CONNECTED;
                }

                if (_scan != null && !_scan.IsCompleted)
                {
                    return GameScannerErrorCode.GameScanner_ALREADY_RUNNING;
                }

                string folder = ScanFolder;
                if (folder == null || !Directory.Exists(folder))
                {
                    return GameScannerErrorCode.GameScanner_FAILED;
                }

                _scanCancel = new CancellationTokenSource();
                CancellationToken token = _scanCancel.Token;
                _scan = Task.Run(() => Scan(folder, token), token);
                return GameScannerErrorCode.GameScanner_OK;
            }
        }

        public GameScannerErrorCode StopScan()
        {
            Task scan;
            lock (_lock)
            {
                if (_scan == null || _scan.IsCompleted)
                {
                    return GameScannerErrorCode.GameScanner_NOT_RUNNING;
                }
                _scanCancel.Cancel();
                scan = _scan;
            }

            try
            {
                scan.Wait();
            }
            catch (AggregateException)
            {
                // A cancelled scan ends with a cancellation; nothing else to report.
            }
            return GameScannerErrorCode.GameScanner_OK;
        }

        private void Scan(string folder, CancellationToken token)
        {
            var found = new List<string>();
            var pending = new Stack<string>();
            pending.Push(folder);

            while (pending.Count > 0)
            {
                token.ThrowIfCancellationRequested();
                string current = pending.Pop();
                try
                {
                    found.AddRange(Directory.GetFiles(current).Where(f => string.Equals(Path.GetExtension(f), ".exe", StringComparison.OrdinalIgnoreCase)));
                    foreach (string sub in Directory.GetDirectories(current))
                    {
                        pending.Push(sub);
                    }
                }
                catch (UnauthorizedAccessException)
                {
                    // Folders the service may not read are skipped.
                }
                catch (IOException)
                {
                }
            }

            token.ThrowIfCancellationRequested();

            lock (_lock)
            {
                // Scanned entries whose executable is gone are dropped; new ones are added, and
                // known ones keep their id.
                _localGames.RemoveAll(x => x.DetectingMethod == GameSignature.DetectMethod.SCANNER && !File.Exists(x.LaunchExe));
                foreach (string exe in found.Select(Path.GetFullPath))
                {
                    if (_localGames.Any(x => SamePath(x.LaunchExe, exe)))
                    {
                        continue;
                    }

                    _localGames.Add(new GameSignature
                    {
                        EntryGUID = Guid.NewGuid(),
                        DisplayName = Path.GetFileNameWithoutExtension(exe),
                        LaunchExe = exe,
                        DisplayIconPath = FindImageBeside(exe, Path.GetFileNameWithoutExtension(exe)) ?? exe,
                        SourceEx = GameSignature.GameSourceEx.LocalFolder,
                        DetectingMethod = GameSignature.DetectMethod.SCANNER
                    });
                }
                Save(GameListType.LOCAL_GAME_LIST, _localGames);
            }
        }

        #endregion

        #region Settings

        public int GetTotalPlayedTime(GameInfo gameInfo)
        {
            lock (_lock)
            {
                GameSignature game = Find(gameInfo);
                if (game == null)
                {
                    return 0;
                }

                GameSettings settings = _settings.FirstOrDefault(x => x.INFO_EntryGUID == game.EntryGUID);
                int seconds = settings?.UserTotalPlayedTime ?? 0;
                DateTime started;
                if (_running.TryGetValue(game.EntryGUID, out started))
                {
                    seconds += (int)(DateTime.Now - started).TotalSeconds;
                }
                return seconds;
            }
        }

        public DateTime GetUserLastInteractTime(GameInfo gameInfo)
        {
            lock (_lock)
            {
                GameSignature game = Find(gameInfo);
                GameSettings settings = game == null ? null : _settings.FirstOrDefault(x => x.INFO_EntryGUID == game.EntryGUID);
                return settings?.UserLastInteractTime ?? DateTime.MinValue;
            }
        }

        public string GetGameColor(GameInfo gameInfo)
        {
            GameSignature game;
            lock (_lock)
            {
                game = Find(gameInfo);
                GameSettings settings = game == null ? null : _settings.FirstOrDefault(x => x.INFO_EntryGUID == game.EntryGUID);
                if (!string.IsNullOrEmpty(settings?.Color))
                {
                    return settings.Color;
                }
            }
            return GetDefaultColorFromGameSignature(game ?? gameInfo?.GameSignature);
        }

        public GameScannerErrorCode SetGameColor(GameInfo gameInfo, string color)
        {
            lock (_lock)
            {
                if (!_connected)
                {
                    return GameScannerErrorCode.GameScanner_NOT_CONNECTED;
                }

                GameSignature game = Find(gameInfo);
                if (game == null)
                {
                    return GameScannerErrorCode.GameScanner_GAME_NOT_FOUND;
                }

                GetOrAddSettings(game.EntryGUID).Color = color;
                return Save(GameListType.GAME_SETTINGS, _settings) ? GameScannerErrorCode.GameScanner_OK : GameScannerErrorCode.GameScanner_FAILED;
            }
        }

        public string GetDefaultColorFromGameSignature(GameSignature gameSignature)
        {
            if (gameSignature == null)
            {
                return null;
            }

            if (!string.IsNullOrEmpty(gameSignature.DisplayIconPath) &&
                ImageExtensions.Contains(Path.GetExtension(gameSignature.DisplayIconPath).ToLowerInvariant()) &&
                File.Exists(gameSignature.DisplayIconPath))
            {
                return AverageColor(gameSignature.DisplayIconPath);
            }
            return GetDefaultColorFromExe(gameSignature.LaunchExe);
        }

        /// <summary>
        /// The average colour of the executable's icon: an image file of the same name beside it,
        /// else the icon Windows associates with the file.
        /// </summary>
        public string GetDefaultColorFromExe(string path)
        {
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                return null;
            }

            string image = FindImageBeside(path, Path.GetFileNameWithoutExtension(path));
            if (image != null)
            {
                return AverageColor(image);
            }

            try
            {
                using (Icon icon = Icon.ExtractAssociatedIcon(path))
                using (Bitmap bitmap = icon.ToBitmap())
                {
                    return AverageColor(bitmap);
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        public List<GameSettings> GetMostPlayedGames()
        {
            lock (_lock)
            {
                return _settings.Where(x => x.UserTotalPlayedTime > 0 || _running.ContainsKey(x.INFO_EntryGUID))
                                .OrderByDescending(x => x.UserTotalPlayedTime)
                                .ToList();
            }
        }

        /// <summary>
        /// The cover art is an image beside the game's executable: "&lt;exe name&gt;.cover.*", else "cover.*".
        /// </summary>
        public Task<ExtendedGameInfo> DownloadExtendedGameInfoAsync(string entryGuid)
        {
            return Task.Run(() =>
            {
                Guid id;
                if (!Guid.TryParse(entryGuid, out id))
                {
                    return null;
                }

                GameSignature game = GetGameSignature(id);
                if (game == null)
                {
                    return null;
                }

                string coverArt = null;
                if (!string.IsNullOrEmpty(game.LaunchExe))
                {
                    coverArt = FindImageBeside(game.LaunchExe, Path.GetFileNameWithoutExtension(game.LaunchExe) + ".cover") ??
                               FindImageBeside(game.LaunchExe, "cover");
                }

                return new ExtendedGameInfo
                {
                    GameId = entryGuid,
                    DisplayName = game.DisplayName,
                    CoverArt = coverArt
                };
            });
        }

        #endregion

        #region Game watch

        private void WatchGames()
        {
            // A poll that outlasts the interval is not overlapped by the next one.
            if (Interlocked.Exchange(ref _watching, 1) == 1)
            {
                return;
            }

            try
            {
                PollGames();
            }
            finally
            {
                Interlocked.Exchange(ref _watching, 0);
            }
        }

        private void PollGames()
        {
            var started = new List<GameSignature>();
            var stopped = new List<GameSignature>();

            HashSet<string> running = RunningExecutableNames();

            lock (_lock)
            {
                foreach (GameSignature game in _localGames.Concat(_userGames))
                {
                    if (string.IsNullOrEmpty(game.LaunchExe) || game.SourceEx == GameSignature.GameSourceEx.Steam)
                    {
                        continue;
                    }

                    bool isRunning = running.Contains(Path.GetFileNameWithoutExtension(game.LaunchExe).ToLowerInvariant());
                    bool wasRunning = _running.ContainsKey(game.EntryGUID);

                    if (isRunning && !wasRunning)
                    {
                        _running[game.EntryGUID] = DateTime.Now;
                        GameSettings settings = GetOrAddSettings(game.EntryGUID);
                        settings.UserTotalGameplayCount++;
                        settings.UserLastInteractTime = DateTime.Now;
                        started.Add(game);
                    }
                    else if (!isRunning && wasRunning)
                    {
                        GameSettings settings = GetOrAddSettings(game.EntryGUID);
                        settings.UserTotalPlayedTime += (int)(DateTime.Now - _running[game.EntryGUID]).TotalSeconds;
                        settings.UserLastInteractTime = DateTime.Now;
                        _running.Remove(game.EntryGUID);
                        stopped.Add(game);
                    }
                }

                if (started.Count > 0 || stopped.Count > 0)
                {
                    Save(GameListType.GAME_SETTINGS, _settings);
                }
            }

            foreach (GameSignature game in started)
            {
                GameStartedEvent?.Invoke(this, new GameSignatureEventArgs(game));
            }
            foreach (GameSignature game in stopped)
            {
                GameStoppedEvent?.Invoke(this, new GameSignatureEventArgs(game));
            }
        }

        private static HashSet<string> RunningExecutableNames()
        {
            var names = new HashSet<string>();
            foreach (Process process in Process.GetProcesses())
            {
                try
                {
                    string name = process.ProcessName;
                    names.Add(name.ToLowerInvariant());
                    // Some systems cut process names short (15 characters on Linux); the module
                    // file then gives the whole name.
                    if (name.Length >= 15)
                    {
                        string file = process.MainModule?.FileName;
                        if (!string.IsNullOrEmpty(file))
                        {
                            names.Add(Path.GetFileNameWithoutExtension(file).ToLowerInvariant());
                        }
                    }
                }
                catch (Exception)
                {
                    // Processes that ended meanwhile or may not be inspected are left out.
                }
                finally
                {
                    process.Dispose();
                }
            }
            return names;
        }

        #endregion

        #region Helpers

        private GameSignature Find(GameInfo gameInfo)
        {
            GameSignature signature = gameInfo?.GameSignature;
            if (signature == null)
            {
                return null;
            }

            IEnumerable<GameSignature> all = _localGames.Concat(_userGames);
            if (signature.EntryGUID != Guid.Empty)
            {
                return all.FirstOrDefault(x => x.EntryGUID == signature.EntryGUID);
            }
            return string.IsNullOrEmpty(signature.LaunchExe) ? null : all.FirstOrDefault(x => SamePath(x.LaunchExe, signature.LaunchExe));
        }

        private GameSettings GetOrAddSettings(Guid entryGuid)
        {
            GameSettings settings = _settings.FirstOrDefault(x => x.INFO_EntryGUID == entryGuid);
            if (settings == null)
            {
                settings = new GameSettings { INFO_EntryGUID = entryGuid };
                _settings.Add(settings);
            }
            return settings;
        }

        private static bool SamePath(string a, string b)
        {
            if (string.IsNullOrEmpty(a) || string.IsNullOrEmpty(b))
            {
                return false;
            }
            return string.Equals(Path.GetFullPath(a), Path.GetFullPath(b), StringComparison.OrdinalIgnoreCase);
        }

        private static string FindImageBeside(string file, string baseName)
        {
            string folder = Path.GetDirectoryName(Path.GetFullPath(file));
            if (folder == null || !Directory.Exists(folder))
            {
                return null;
            }

            foreach (string extension in ImageExtensions)
            {
                string candidate = Path.Combine(folder, baseName + extension);
                if (File.Exists(candidate))
                {
                    return candidate;
                }
            }
            return null;
        }

        private static string AverageColor(string imagePath)
        {
            try
            {
                if (string.Equals(Path.GetExtension(imagePath), ".ico", StringComparison.OrdinalIgnoreCase))
                {
                    using (var icon = new Icon(imagePath))
                    using (Bitmap bitmap = icon.ToBitmap())
                    {
                        return AverageColor(bitmap);
                    }
                }

                using (var bitmap = new Bitmap(imagePath))
                {
                    return AverageColor(bitmap);
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// The mean of the visible pixels, weighted by their opacity, as "#RRGGBB".
        /// </summary>
        private static string AverageColor(Bitmap bitmap)
        {
            double r = 0, g = 0, b = 0, weight = 0;
            for (int y = 0; y < bitmap.Height; y++)
            {
                for (int x = 0; x < bitmap.Width; x++)
                {
                    Color pixel = bitmap.GetPixel(x, y);
                    double a = pixel.A / 255.0;
                    r += pixel.R * a;
                    g += pixel.G * a;
                    b += pixel.B * a;
                    weight += a;
                }
            }

            if (weight <= 0)
            {
                return null;
            }
            return string.Format("#{0:X2}{1:X2}{2:X2}", (int)Math.Round(r / weight), (int)Math.Round(g / weight), (int)Math.Round(b / weight));
        }

        private T Load<T>(GameListType listType) where T : class
        {
            string file = GetXmlFilename(listType, true);
            if (file == null || !File.Exists(file))
            {
                return null;
            }

            try
            {
                using (FileStream stream = File.OpenRead(file))
                {
                    return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
                }
            }
            catch (Exception)
            {
                // An unreadable list starts over empty, as a missing one does.
                return null;
            }
        }

        private bool Save<T>(GameListType listType, T data)
        {
            string file = GetXmlFilename(listType, true);
            if (file == null)
            {
                return false;
            }

            try
            {
                string temp = file + ".tmp";
                using (FileStream stream = File.Create(temp))
                {
                    new XmlSerializer(typeof(T)).Serialize(stream, data);
                }
                if (File.Exists(file))
                {
                    File.Delete(file);
                }
                File.Move(temp, file);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        #endregion
    }
}
