/*
 * Edits one game linked to a profile or a light pac: the game can be swapped for an alternate one,
 * given a custom or restored cover art image, or given a new background color. The DataContext
 * type picks the path: for ProfileAndLinkedGames or ChromaEffectAndLinkedGames the window listens
 * for AlternateGame changes and shows that game's art and executable. On save, an alternate game
 * is added to the user's list, linked to the current profile or light pac, and the original game
 * is unlinked. Without an alternate, image choices go into a JSON file under the UI settings
 * folder, or a changed color goes to the game manager client. The allGames collection is shared
 * between the client, the select dialog and the linking code, and every exit goes through
 * CloseWindow.
 */
using Ixtelin.Welbevia.Common;
using Ixtelin.Welbevia.Model;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace Ixtelin.Welbevia.EditGameWindow
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Launch executable of the game being edited, captured in the constructor and shown in
        /// exeLocation when the window loads.
        /// </summary>
        string exePath;
        /// <summary>
        /// The game the window was opened for. Saving with an alternate game unlinks it; saving
        /// without one edits its cover art or color.
        /// </summary>
        GameSignature SelectedGame;
        GameManagerClient objGameManagerClient;
        ProfileControllerClient objProfileControllerClient;
        LightingEffectsClient objLightingControllerClient;
        /// <summary>
        /// Handed to the game manager client in the constructor. The save code calls GetAllGames
        /// and then searches this collection by LaunchExe to find the entry and EntryGUID of the
        /// alternate game.
        /// </summary>
        private ThreadSafeObservableCollection<Contract.GameManager.GameSignatureInfo> allGames;
        private ThreadSafeObservableCollection<Contract.GameManager.GameSignatureInfo> allExecutables;

        /// <summary>
        /// JSON list of CoverArtObject entries keyed by game display name. Each entry holds default
        /// and custom image file names relative to imageFolder, and every change reads the whole
        /// list and rewrites the whole file.
        /// </summary>
        string gameCoverArtInfoFile;
        /// <summary>
        /// Folder holding copied custom images and downloaded default images, and the folder that
        /// cover art names in the JSON file are resolved against.
        /// </summary>
        string imageFolder;

        public MainWindow(GameSignature SelectedGame)
        {
            InitializeComponent();
            // Built by string concatenation, so a settings path of "C:\S" gives
            // "C:\S\GamesCoverArtInfo.txt".
            this.gameCoverArtInfoFile = UtilityFunctions.GetUISettingsPath() + "\\GamesCoverArtInfo.txt";
            this.imageFolder = UtilityFunctions.GetUISettingsPath() + "\\CustomCoverArt";
            allGames = new ThreadSafeObservableCollection<Contract.GameManager.GameSignatureInfo>();
            allExecutables = new ThreadSafeObservableCollection<Contract.GameManager.GameSignatureInfo>();
            objProfileControllerClient = new ProfileControllerClient();
            objLightingControllerClient = new LightingEffectsClient();
            objGameManagerClient = new GameManagerClient(null, allGames, allExecutables);
            this.SelectedGame = SelectedGame;
            // Only the executable path is read here; DataContext is handled in the Loaded handler,
            // because a DataContext assigned after construction is not yet set at this point.
            exePath = SelectedGame.GameSignatureInfo.LaunchExe;
            Loaded += MainWindow_Loaded;
        }

        private void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Clearing AlternateGame keeps a choice left in a reused context from carrying into
            // this edit. Removing the handler before adding it keeps it attached once if Loaded
            // runs again on the same context.
            if (DataContext != null)
            {
                if (DataContext is ProfileAndLinkedGames)
                {
                    (DataContext as ProfileAndLinkedGames).AlternateGame = null;
                    (DataContext as ProfileAndLinkedGames).PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(MainWindow_PropertyChanged);
                    (DataContext as ProfileAndLinkedGames).PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(MainWindow_PropertyChanged);
                }

                // Same reset and subscription for a light pac context.
                if (DataContext is ChromaEffectAndLinkedGames)
                {
                    (DataContext as ChromaEffectAndLinkedGames).AlternateGame = null;
                    (DataContext as ChromaEffectAndLinkedGames).PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(MainWindow_PropertyChanged);
                    (DataContext as ChromaEffectAndLinkedGames).PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(MainWindow_PropertyChanged);
                }
            }
            // The first display uses the selected game's DisplayIconPath and its stored CoverArt,
            // while an alternate game is shown from its GameIcon alone.
            exeLocation.Text = exePath;
            CoverArt.DataContext = SelectedGame;
            CoverArt.SetCoverArt(SelectedGame.GameSignatureInfo.DisplayIconPath, SelectedGame.GameColor.ToString(), SelectedGame.CoverArt);
        }
        void MainWindow_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only AlternateGame changes matter. A null value, such as the reset done in
            // MainWindow_Loaded, fails both checks below, so it leaves the current display in
            // place.
            if (e.PropertyName == "AlternateGame")
            {
                // GetType is compared for equality, so this matches the exact type only, unlike
                // the "is" checks used in the rest of the window.
                if (DataContext.GetType() == typeof(ProfileAndLinkedGames) && ((ProfileAndLinkedGames)DataContext).AlternateGame != null)
                {
                    GameSignature gs = ((ProfileAndLinkedGames)DataContext).AlternateGame;
                    CoverArt.SetCoverArt(gs.GameIcon, gs.GameColor.ToString());
                    exeLocation.Text = gs.GameSignatureInfo.LaunchExe;
                    CoverArt.DataContext = ((ProfileAndLinkedGames)DataContext).AlternateGame;
                    // Picking an alternate game enables Save, and the cover art control then shows
                    // that game.
                    SaveBtn.IsEnabled = true;
                }
                if (DataContext.GetType() == typeof(ChromaEffectAndLinkedGames) && ((ChromaEffectAndLinkedGames)DataContext).AlternateGame != null)
                {
                    GameSignature gs = ((ChromaEffectAndLinkedGames)DataContext).AlternateGame;
                    CoverArt.SetCoverArt(gs.GameIcon, gs.GameColor.ToString());
                    exeLocation.Text = gs.GameSignatureInfo.LaunchExe;
                    CoverArt.DataContext = ((ChromaEffectAndLinkedGames)DataContext).AlternateGame;
                    SaveBtn.IsEnabled = true;
                }
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            CloseWindow();
        }

        /// <summary>
        /// The dialog gets this window's DataContext and the same allGames collection, and
        /// ShowDialog blocks until it closes, so the check below reads whatever AlternateGame is in
        /// the shared context afterwards.
        /// </summary>
        private void ChangeBtn_Click(object sender, RoutedEventArgs e)
        {
            Ixtelin.Welbevia.SelectGameWindow.MainWindow selectAGameWindow = new Ixtelin.Welbevia.SelectGameWindow.MainWindow(GamePopUpMode.ChangeGame, allGames);
            selectAGameWindow.DataContext = this.DataContext;
            selectAGameWindow.Owner = this;
            selectAGameWindow.ShowDialog();

            if ((this.DataContext is ProfileAndLinkedGames && (this.DataContext as ProfileAndLinkedGames).AlternateGame != null)
                || (this.DataContext is ChromaEffectAndLinkedGames && (this.DataContext as ChromaEffectAndLinkedGames).AlternateGame != null))
            {
                // With an alternate game present, clearing the image path makes LinkGameToProfile
                // save a color rather than copy an image, unless the user picks a new image before
                // saving.
                CoverArt.CoverArtImagePath = String.Empty;
            }
        }

        private void CancelBtn_Click(object sender, RoutedEventArgs e)
        {
            CloseWindow();
        }

        /// <summary>
        /// Three branches: an alternate game for a profile, an alternate game for a light pac, or
        /// neither, which edits SelectedGame's image or color. All three end in CloseWindow. The
        /// method is async because the light pac branch awaits LoadLightPacs.
        /// </summary>
        private async void SaveBtn_Click(object sender, RoutedEventArgs e)
        {
            if (SelectedGame != null && this.DataContext is ProfileAndLinkedGames
                 && (this.DataContext as ProfileAndLinkedGames).AlternateGame != null)
            {
                var AltGame = (this.DataContext as ProfileAndLinkedGames).AlternateGame;
                // Matching is by LaunchExe. If the alternate is already in LinkedGames, nothing
                // changes and the window just closes.
                if (!(this.DataContext as ProfileAndLinkedGames).LinkedGames.Any(p => p.GameSignatureInfo.LaunchExe == AltGame.GameSignatureInfo.LaunchExe))
                {
                    // The game is added first and the list refreshed after, so allGames holds the
                    // entry whose EntryGUID LinkGameToProfile needs.
                    objGameManagerClient.AddGameToUserList(AltGame.GameSignatureInfo.LaunchExe);               
                    objGameManagerClient.GetAllGames();
                    // If the game is still missing after the refresh, nothing is linked or
                    // unlinked.
                    if(allGames.Any(x => x.LaunchExe == AltGame.GameSignatureInfo.LaunchExe))
                    {
                        var profilesList = objProfileControllerClient.GetProfilesByDeviceHandle((this.DataContext as ProfileAndLinkedGames).ObjProfile.Device.Handle);
                        bool LinkedGameExistInCurrentDeviceProfile = false;
                        var LinkedGameContract = allGames.Where(x => x.LaunchExe == AltGame.GameSignatureInfo.LaunchExe).FirstOrDefault();
                        // If the game is already linked to any profile of the current device, the
                        // swap is skipped. For example, if the game is linked to another profile
                        // on the same device, the flag becomes true and the selected game stays
                        // linked. A null LinkedProfiles leaves the flag false.
                        if (LinkedGameContract.LinkedProfiles != null)
                        {
                            foreach (var deviceProfile in profilesList)
                            {
                                if (LinkedGameContract.LinkedProfiles.Any(x => x.ProfileId == deviceProfile.ProfileId))
                                {
                                    LinkedGameExistInCurrentDeviceProfile = true;
                                    break;
                                }
                            }
                        }

                        if (!LinkedGameExistInCurrentDeviceProfile)
                        {
                            // Linking comes before unlinking, so the new game is in LinkedGames
                            // before SelectedGame is removed from it.
                            LinkGameToProfile(AltGame);

                            UnlinkSelectedGame();                                                
                        }
                     }
                }
                
            }
            
            else if (SelectedGame != null && this.DataContext is ChromaEffectAndLinkedGames
                && (this.DataContext as ChromaEffectAndLinkedGames).AlternateGame != null)
            {
                var AltGame = (this.DataContext as ChromaEffectAndLinkedGames).AlternateGame;
                if (!(this.DataContext as ChromaEffectAndLinkedGames).LinkedGames.Any(p => p.GameSignatureInfo.LaunchExe == AltGame.GameSignatureInfo.LaunchExe))
                {
                    objGameManagerClient.AddGameToUserList(AltGame.GameSignatureInfo.LaunchExe);
                    objGameManagerClient.GetAllGames();
                    if (allGames.Any(x => x.LaunchExe == AltGame.GameSignatureInfo.LaunchExe))
                    {
                        // After the await, the method continues in the UI context, so the later
                        // changes to LinkedGames and the window happen on the UI thread.
                        List<Contract.LightingEffectsLib.LightingEffects> lightPacsList = await objLightingControllerClient.LoadLightPacs();

                        var LinkedGameContract = allGames.Where(x => x.LaunchExe == AltGame.GameSignatureInfo.LaunchExe).FirstOrDefault();
                        bool LinkedGameExistInCurrentDeviceProfile = false;
                        Guid currentLPGuid = LinkedGameContract.LinkedLightPack;

                        // If the game's LinkedLightPack equals the Guid of any loaded light pac,
                        // the game is treated as already bound and the swap is skipped.
                        foreach (var item in lightPacsList)
                        {
                            if (LinkedGameContract.LinkedLightPack.Equals(item.Guid))
                            {
                                LinkedGameExistInCurrentDeviceProfile = true;
                                break;
                            }
                        }

                        if (!LinkedGameExistInCurrentDeviceProfile)
                        {
                            LinkGameToProfile(AltGame);
                            UnlinkSelectedGame();                                                
                        }                                                                        
                    }
                }              
            }
            else
            {
                // This runs only when CoverArtImagePath is non-empty. isResetPressed then picks
                // between restoring the default image and storing the chosen image.
                if (SelectedGame != null && CoverArt.CoverArtImagePath != String.Empty)
                {
                    if (CoverArt.isResetPressed)
                    {
                        CoverArt.isResetPressed = false;
                        // The file must already exist for ReadAllText. Content that deserializes
                        // to null, such as an empty file, becomes an empty list.
                        List<Model.CoverArtObject> CoverArtInfo = JsonConvert.DeserializeObject<List<CoverArtObject>>(File.ReadAllText(this.gameCoverArtInfoFile));
                        if (CoverArtInfo == null)
                        {
                            CoverArtInfo = new List<CoverArtObject>();
                        }

                        var GameCoverArtObj = CoverArtInfo.Where(x => x.gameName == SelectedGame.GameSignatureInfo.DisplayName).FirstOrDefault();

                        SelectedGame.IsCoverArtAvailable = true;
                        // The game points back at its default image, and the entry's custom name
                        // is cleared below, so later loads in LinkGameToProfile's color branch
                        // also fall back to the default.
                        SelectedGame.CoverArt = this.imageFolder + "/" + GameCoverArtObj.GameDefaultImage;

                        CoverArtInfo.Where(x => x.gameName == SelectedGame.GameSignatureInfo.DisplayName).FirstOrDefault().GameCustomImage = string.Empty;

                        string output = JsonConvert.SerializeObject(CoverArtInfo);

                        // serialize object
                        using (StreamWriter sw = File.CreateText(this.gameCoverArtInfoFile))
                        {
                            sw.Write(output);
                        }
                    }
                    else
                    {
                        // A new GUID name keeps copies distinct. For example, "photo.png" is
                        // copied as "<guid>.png" into imageFolder. Copy is called with overwrite
                        // set to false.
                        string imageName = Guid.NewGuid().ToString();
                        string path = Path.Combine(this.imageFolder, imageName + new FileInfo(CoverArt.CoverArtImagePath).Extension);

                        System.IO.File.Copy(CoverArt.CoverArtImagePath, path, false);
                        List<Model.CoverArtObject> CoverArtInfo = JsonConvert.DeserializeObject<List<CoverArtObject>>(File.ReadAllText(this.gameCoverArtInfoFile));
                        if (CoverArtInfo == null)
                        {
                            CoverArtInfo = new List<CoverArtObject>();
                        }
                        SelectedGame.IsCoverArtAvailable = true;
                        SelectedGame.CoverArt = path;
                        // A game with no entry gets a new one with an empty default image. An
                        // existing entry keeps its default and only its custom name changes.
                        if (CoverArtInfo.Where(x => x.gameName == SelectedGame.GameSignatureInfo.DisplayName).FirstOrDefault() == null)
                        {
                            CoverArtInfo.Add(new CoverArtObject { gameName = SelectedGame.GameSignatureInfo.DisplayName, GameDefaultImage = string.Empty, GameCustomImage = imageName + new FileInfo(CoverArt.CoverArtImagePath).Extension });
                        }
                        else
                        {
                            CoverArtInfo.Where(x => x.gameName == SelectedGame.GameSignatureInfo.DisplayName).FirstOrDefault().GameCustomImage = imageName + new FileInfo(CoverArt.CoverArtImagePath).Extension;
                        }

                        string output = JsonConvert.SerializeObject(CoverArtInfo);

                        // serialize object
                        using (StreamWriter sw = File.CreateText(this.gameCoverArtInfoFile))
                        {
                            sw.Write(output);
                        }
                    }
                }
                else if (SelectedGame != null)
                {
                    // With no image chosen and no alternate game, only the color is saved, and
                    // only if it differs from the game's current color string.
                    if ((this.DataContext is ProfileAndLinkedGames && (this.DataContext as ProfileAndLinkedGames).AlternateGame == null && SelectedGame.GameColor.ToString() != CoverArt.CoverArtBackGround)
                        || (this.DataContext is ChromaEffectAndLinkedGames && (this.DataContext as ChromaEffectAndLinkedGames).AlternateGame == null && SelectedGame.GameColor.ToString() != CoverArt.CoverArtBackGround))
                    {
                        // The local model is updated, and the new color is passed to the game
                        // manager client.
                        SelectedGame.GameColor = UtilityFunctions.ConvertStringToColor(CoverArt.CoverArtBackGround);
                        objGameManagerClient.SetGameColor(SelectedGame.GameSignatureInfo, CoverArt.CoverArtBackGround);
                    }
                }
            }
            CloseWindow();
        }

        /// <summary>
        /// The bitmap is saved as BMP into memory and the stream is rewound for decoding. OnLoad
        /// decodes during EndInit, so the result stays valid after the stream is disposed. The
        /// source bitmap is disposed here, so callers must not use it afterwards.
        /// </summary>
        private BitmapImage BitmapToBitmapImage(System.Drawing.Bitmap bitmap)
        {
            using (var memory = new MemoryStream())
            {
                bitmap.Save(memory, System.Drawing.Imaging.ImageFormat.Bmp);
                memory.Position = 0;

                var bitmapImage = new BitmapImage();
                bitmapImage.BeginInit();
                bitmapImage.StreamSource = memory;
                bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                bitmapImage.EndInit();

                bitmap.Dispose();
                return bitmapImage;
            }
        }

        /// <summary>
        /// Builds a GameSignature for the alternate game, links its allGames entry to the current
        /// profile or light pac, carries over the chosen image or color, and adds it to the
        /// context's LinkedGames. This depends on allGames having been refreshed, because gameInfo
        /// comes from it.
        /// </summary>
        void LinkGameToProfile(GameSignature game)
        {
            // Set GameColor/CoverArt for game
            var gameInfo = allGames.Where(x => x.LaunchExe == game.GameSignatureInfo.LaunchExe).FirstOrDefault();
            // Link game to current profile
            if (DataContext is ProfileAndLinkedGames)
            {
                objGameManagerClient.LinkGameToProfile(gameInfo.EntryGUID, (DataContext as ProfileAndLinkedGames).ObjProfile);
            }
            else if (DataContext is ChromaEffectAndLinkedGames)
            {
                objGameManagerClient.LinkGameToLightPac(gameInfo.EntryGUID, (DataContext as ChromaEffectAndLinkedGames).ObjProfile.Guid);
            }

            GameSignature linkedGame = new GameSignature();
            // The game is marked uninstalled when its launch executable is not on disk.
            linkedGame.IsUninstalled = File.Exists(game.GameSignatureInfo.LaunchExe) ? false : true;
            linkedGame.GameSignatureInfo = gameInfo;

            // A chosen image is copied and recorded as the custom image. With no chosen image, the
            // background color is saved and any stored art for the game is applied.
            if (CoverArt.CoverArtImagePath != String.Empty)
            {
                string imageName = Guid.NewGuid().ToString();
                string path = Path.Combine(this.imageFolder, imageName + new FileInfo(CoverArt.CoverArtImagePath).Extension);

                System.IO.File.Copy(CoverArt.CoverArtImagePath, path, false);
                List<Model.CoverArtObject> CoverArtInfo = JsonConvert.DeserializeObject<List<CoverArtObject>>(File.ReadAllText(this.gameCoverArtInfoFile));
                if (CoverArtInfo == null)
                {
                    CoverArtInfo = new List<CoverArtObject>();
                }
                linkedGame.IsCoverArtAvailable = true;
                linkedGame.CoverArt = path;
                if (CoverArtInfo.Where(x => x.gameName == linkedGame.GameSignatureInfo.DisplayName).FirstOrDefault() == null)
                {
                    // The first time a game appears, its default art is fetched. An empty string
                    // means there is none. A well-formed absolute URL is downloaded and saved under its
                    // last path segment, and that segment is recorded as the default image name.
                    // For example, ".../img/cover.jpg" is saved as "cover.jpg".
                    string coverArt = objGameManagerClient.GetCoverArt(linkedGame.GameSignatureInfo.EntryGUID);
                    if (coverArt == string.Empty)
                    {
                        CoverArtInfo.Add(new CoverArtObject { gameName = linkedGame.GameSignatureInfo.DisplayName, GameDefaultImage = string.Empty, GameCustomImage = imageName + new FileInfo(CoverArt.CoverArtImagePath).Extension });
                    }
                    else if (Uri.IsWellFormedUriString(coverArt, UriKind.Absolute))
                    {
                        using (WebClient client = new WebClient())
                        {
                            client.DownloadFile(coverArt, this.imageFolder + "/" + coverArt.Split(new char[] { '/' }).Last());
                        }
                        CoverArtInfo.Add(new CoverArtObject { gameName = linkedGame.GameSignatureInfo.DisplayName, GameDefaultImage = coverArt.Split(new char[] { '/' }).Last(), GameCustomImage = imageName + new FileInfo(CoverArt.CoverArtImagePath).Extension });
                    }
                    else
                    {
                        CoverArtInfo.Add(new CoverArtObject { gameName = linkedGame.GameSignatureInfo.DisplayName, GameDefaultImage = string.Empty, GameCustomImage = imageName + new FileInfo(CoverArt.CoverArtImagePath).Extension });
                    }
                }
                else
                {
                    // An existing entry keeps its default image, and only its custom image name is
                    // replaced.
                    CoverArtInfo.Where(x => x.gameName == linkedGame.GameSignatureInfo.DisplayName).FirstOrDefault().GameCustomImage = imageName + new FileInfo(CoverArt.CoverArtImagePath).Extension;
                }

                string output = JsonConvert.SerializeObject(CoverArtInfo);

                // serialize object
                using (StreamWriter sw = File.CreateText(this.gameCoverArtInfoFile))
                {
                    sw.Write(output);
                }
            }
            else
            {
                // The chosen background color is saved for the new game and also set on the local
                // object.
                objGameManagerClient.SetGameColor(gameInfo, CoverArt.CoverArtBackGround);
                objGameManagerClient.GetGameColor(linkedGame.GameSignatureInfo);
                linkedGame.GameColor = UtilityFunctions.ConvertStringToColor(CoverArt.CoverArtBackGround);
                List<Model.CoverArtObject> CoverArtInfo = JsonConvert.DeserializeObject<List<CoverArtObject>>(File.ReadAllText(this.gameCoverArtInfoFile));
                if (CoverArtInfo == null)
                {
                    CoverArtInfo = new List<CoverArtObject>();
                }                
                // Stored art is applied with the custom image ahead of the default. For example,
                // custom "" and default "cover.jpg" give imageFolder + "/cover.jpg", and both
                // empty turns art off. A game with no entry keeps its art fields unchanged.
                if (CoverArtInfo.Where(x => x.gameName == linkedGame.GameSignatureInfo.DisplayName).FirstOrDefault() != null)
                {
                    var GameCoverArtObj = CoverArtInfo.Where(x => x.gameName == linkedGame.GameSignatureInfo.DisplayName).FirstOrDefault();
                    if (GameCoverArtObj.GameCustomImage == String.Empty)
                    {
                        if (GameCoverArtObj.GameDefaultImage == String.Empty)
                        {
                            linkedGame.IsCoverArtAvailable = false;
                        }
                        else
                        {
                            linkedGame.IsCoverArtAvailable = true;
                            linkedGame.CoverArt = this.imageFolder + "/" + GameCoverArtObj.GameDefaultImage;
                        }
                    }
                    else
                    {
                        linkedGame.IsCoverArtAvailable = true;
                        linkedGame.CoverArt = this.imageFolder + "/" + GameCoverArtObj.GameCustomImage;
                    }
                }                
            }
            // Adding the game to the context's LinkedGames lists it next to the other linked
            // games.
            if (DataContext is ProfileAndLinkedGames)
            {
                (DataContext as ProfileAndLinkedGames).LinkedGames.Add(linkedGame);
            }
            else if (DataContext is ChromaEffectAndLinkedGames)
            {
                (DataContext as ChromaEffectAndLinkedGames).LinkedGames.Add(linkedGame);
            }
        }

        /// <summary>
        /// Unlinks on the service side first, then removes SelectedGame from LinkedGames by
        /// reference. The context type picks profile or light pac handling.
        /// </summary>
        void UnlinkSelectedGame()
        {
            if (DataContext is ProfileAndLinkedGames)
            {
                objGameManagerClient.UnlinkGameToProfile(SelectedGame.GameSignatureInfo.EntryGUID, (DataContext as ProfileAndLinkedGames).ObjProfile);
                (this.DataContext as ProfileAndLinkedGames).LinkedGames.Remove(SelectedGame);
            }

            if (DataContext is ChromaEffectAndLinkedGames)
            {
                objGameManagerClient.UnlinkGameToLightPac(SelectedGame.GameSignatureInfo.EntryGUID, (DataContext as ChromaEffectAndLinkedGames).ObjProfile.Guid);
                (this.DataContext as ChromaEffectAndLinkedGames).LinkedGames.Remove(SelectedGame);
            }

        }

        private void CloseWindow()
        {
            // Save, Cancel and the close button all report false, so a caller cannot tell from
            // DialogResult whether anything was saved.
            DialogResult = false;
            Close();
        }

        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Pressing the left button on any area that raises this handler starts a window drag.
            if (e.ChangedButton == MouseButton.Left)
                DragMove();
        }
    }
}
