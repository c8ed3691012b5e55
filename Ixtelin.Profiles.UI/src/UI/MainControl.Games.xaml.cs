/*
 * Drives the games area of the main control. A refresh runs on a background task: it calls
 * GetAllGames on the game manager client, reads allGames, and rebuilds allGamesCollection with
 * colours, install state and device icons. LoadCoverArts then picks each game's cover art from a
 * JSON cache file or from the client, and copies the result into the linked and most-played
 * collections. Other handlers open the game-selection dialog for a profile or an effect context,
 * unlink games, fill the device-selection popup and open a menu popup. Long-running steps check
 * cancellationTokenSource, and LoadCoverArts must run only after allGamesCollection has been
 * filled.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Input;
using Contract.GameManager;
using System.ComponentModel;
using Ixtelin.Welbevia.Common;
using Ixtelin.Welbevia.Logging;
using System.Threading.Tasks;
using System.Collections;
using Newtonsoft.Json;
using System.Net;
using System.Threading;
using System.IO;
using Ixtelin.Welbevia.ViewModel;
using System.Windows.Controls.Primitives;
using Ixtelin.Welbevia.LinkedGamesModel;
using Ixtelin.Welbevia.Model;

namespace Ixtelin.ValtaRio.UI
{
    /// <summary>
    /// Interaction logic for MainControl.xaml
    /// </summary>
    public partial class MainControl : UserControl, CommonNavigationalPropertiesInterface
    {
        /// <summary>
        /// Neither argument is read, which lets ObjSelectGameWindow_Closing call this with null for
        /// both.
        /// </summary>
        private void RefreshCanvas_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The token only stops the task from starting if cancellation is already requested;
            // once the task runs, LoadCoverArts polls cancellationTokenSource itself.
            CancellationToken ct = cancellationTokenSource.Token;
            Task.Factory.StartNew(() =>
            {
                // Controls can only be touched on the dispatcher thread. Invoke is synchronous, so
                // the spinner is showing and the add button is disabled before the list is
                // cleared.
                Dispatcher.Invoke(() =>
                {
                    refreshCanvas.Visibility = Visibility.Hidden;
                    loadingBusyAnimation.Visibility = Visibility.Visible;
                    AddGamesBtn.IsEnabled = false;
                });

                // Emptied before rebuilding so that a repeated refresh does not duplicate entries.
                allGamesCollection.Clear();

                /// Get All Games from Game Manager
                objGameManagerClient.GetAllGames();

                // This first instance is replaced on each pass of the loop.
                GameSignature gameSignature = new GameSignature();
                for (int i = 0; i < allGames.Count; i++)
                {
                    gameSignature = new GameSignature();

                    gameSignature.GameSignatureInfo = allGames[i];
                    // The stored colour string is parsed with WPF's ColorConverter. For example,
                    // "#FF00FF00" gives opaque green, and a named colour such as "Red" also works.
                    gameSignature.GameColor = (Color)ColorConverter.ConvertFromString(allGames[i].Color);

                    // A game counts as uninstalled when its launch executable is not at the stored
                    // path. A null path also makes File.Exists return false, so that game is
                    // marked uninstalled as well.
                    if (File.Exists(allGames[i].LaunchExe))
                    {
                        gameSignature.IsUninstalled = false;
                    }
                    else
                    {
                        gameSignature.IsUninstalled = true;
                    }

                    /// Assign device images to the GameSignature object
                    ChromaUtilityHelper.AssignDeviceIcon(gameSignature);

                    ///// Add to the plugin intenally used game collection
                    allGamesCollection.Add(gameSignature);
                }
                //// Load Cover arts for all games in allGamesCollection
                LoadCoverArts();
            }, ct);
        }

        /// <summary>
        /// Runs on the refresh task. For each game it first looks up an entry in the JSON cache by
        /// DisplayName; only when there is none does it ask the client, then records the answer and
        /// rewrites the cache file. Results are pushed into the other collections by matching on
        /// LaunchExe. An early return on cancellation leaves the spinner visible and AddGamesBtn
        /// disabled, since only the end of the try and the catch restore them.
        /// </summary>
        private void LoadCoverArts()
        {
            try
            {
                // Cancellation is read from the source itself rather than from a token, so it is
                // seen wherever this method is called from.
                if (cancellationTokenSource.IsCancellationRequested)
                {
                    return;
                }

                RzLogger.WriteLine("Linked Games Cover Art Loading Start");

                /// Load already existing cover arts from the json file
                var coverArtObjList = JsonConvert.DeserializeObject<List<CoverArtObject>>(File.ReadAllText(gameCoverArtInfoFile));

                // Json.NET returns null for empty content or a literal null. Falling back to an
                // empty list keeps the lookups and Adds below working. A missing file makes
                // ReadAllText throw, which the catch logs before restoring the buttons.
                if (coverArtObjList == null)
                {
                    coverArtObjList = new List<CoverArtObject>();
                }

                if (cancellationTokenSource.IsCancellationRequested)
                {
                    return;
                }

                /// Process cover art image for each game in all games
                foreach (var gameSig in allGamesCollection)
                {
                    /// Find the image in json if already present     
                    if (coverArtObjList.Where(x => x.gameName == gameSig.GameSignatureInfo.DisplayName).FirstOrDefault() == null)
                    {
                        /// Get Cover art from Game Manager
                        string gameCoverArtImgPath = objGameManagerClient.GetCoverArt(gameSig.GameSignatureInfo.EntryGUID);
                        // Checked after the client call and before anything is recorded for this
                        // game.
                        if (cancellationTokenSource.IsCancellationRequested)
                        {
                            return;
                        }

                        // An empty path is still cached, with both image fields empty. On the next
                        // refresh the entry is found and the else branch sets IsCoverArtAvailable
                        // to false without asking the client again.
                        if (gameCoverArtImgPath == string.Empty)
                        {
                            gameSig.IsCoverArtAvailable = false;
                            /// Store empty image info to image info json file
                            coverArtObjList.Add(new CoverArtObject { gameName = gameSig.GameSignatureInfo.DisplayName, GameDefaultImage = string.Empty, GameCustomImage = string.Empty });
                        }
                        /// Check whether the cover art is a downloadable address
                        else if (Uri.IsWellFormedUriString(gameCoverArtImgPath, UriKind.Absolute))
                        {
                            /// Download the image to the imagefolder
                            using (WebClient wc = new WebClient())
                            {
                                wc.DownloadFileAsync(new Uri(gameCoverArtImgPath), imageFolder + "/" + gameCoverArtImgPath.Split('/').Last(), gameSig);
                                // gameSig, passed as the user token above, reaches the completion
                                // handler as the event's UserState.
                                wc.DownloadFileCompleted += Wc_DownloadFileCompleted;
                            }

                            if (cancellationTokenSource.IsCancellationRequested)
                            {
                                return;
                            }

                            // Marked available as soon as the download has been started, not when
                            // it completes.
                            gameSig.IsCoverArtAvailable = true;

                            // Only the file name is cached, not the URL, so cached entries rebuild
                            // the path from imageFolder the same way.
                            gameSig.CoverArt = imageFolder + "/" + gameCoverArtImgPath.Split('/').Last();

                            /// Store default image info to image info json file
                            coverArtObjList.Add(new CoverArtObject { gameName = gameSig.GameSignatureInfo.DisplayName, GameDefaultImage = gameCoverArtImgPath.Split('/').Last(), GameCustomImage = string.Empty });
                        }
                        else
                        {
                            // Any other non-empty value is treated as a file name inside
                            // imageFolder and cached as a custom image. For example, "mine.jpg"
                            // becomes imageFolder + "/mine.jpg".
                            gameSig.IsCoverArtAvailable = true;
                            gameSig.CoverArt = imageFolder + "/" + gameCoverArtImgPath;

                            /// Store user image info to image info json file
                            coverArtObjList.Add(new CoverArtObject { gameName = gameSig.GameSignatureInfo.DisplayName, GameDefaultImage = string.Empty, GameCustomImage = gameCoverArtImgPath });
                        }

                        /// Write image info json file or update it with new image entries
                        var updatedInfoJson = JsonConvert.SerializeObject(coverArtObjList);
                        // CreateText overwrites the file. The whole list is written after each new
                        // entry, so entries gathered before a cancellation stay on disk.
                        using (StreamWriter sw = File.CreateText(gameCoverArtInfoFile))
                        {
                            sw.Write(updatedInfoJson);
                        }
                    }
                    else
                    {
                        /// Update the CoverArt with default or user custom image in the all games Collection
                        var coverArtObj = coverArtObjList.Where(x => x.gameName == gameSig.GameSignatureInfo.DisplayName).FirstOrDefault();

                        // The cached entry was found above, so coverArtObj is not null here.
                        if (cancellationTokenSource.IsCancellationRequested)
                        {
                            return;
                        }

                        // A custom image takes precedence over the default, and both empty means
                        // no art. Entry {Default "a.png", Custom ""} gives imageFolder + "/a.png".
                        // Entry {Default "a.png", Custom "b.png"} gives imageFolder + "/b.png".
                        if (coverArtObj.GameCustomImage == string.Empty)
                        {
                            if (coverArtObj.GameDefaultImage == string.Empty)
                            {
                                gameSig.IsCoverArtAvailable = false;
                            }
                            else
                            {
                                gameSig.IsCoverArtAvailable = true;
                                gameSig.CoverArt = imageFolder + "/" + coverArtObj.GameDefaultImage;
                            }
                        }
                        else
                        {
                            gameSig.IsCoverArtAvailable = true;
                            gameSig.CoverArt = imageFolder + "/" + coverArtObj.GameCustomImage;
                        }
                    }

                    // Checked before this game's values are copied into the other collections.
                    if (cancellationTokenSource.IsCancellationRequested)
                    {
                        return;
                    }

                    /// Update the CoverArt path in the linked games and most played games collection
                    if (linkedGamesTabGamesCollection.Where(x => x.GameSignatureInfo.LaunchExe == gameSig.GameSignatureInfo.LaunchExe).FirstOrDefault() != null)
                    {
                        // Each line repeats the search, and only the first linked entry with this
                        // LaunchExe is updated in this loop.
                        linkedGamesTabGamesCollection.Where(x => x.GameSignatureInfo.LaunchExe == gameSig.GameSignatureInfo.LaunchExe).FirstOrDefault().CoverArt = gameSig.CoverArt;
                        linkedGamesTabGamesCollection.Where(x => x.GameSignatureInfo.LaunchExe == gameSig.GameSignatureInfo.LaunchExe).FirstOrDefault().IsCoverArtAvailable = gameSig.IsCoverArtAvailable;
                    }

                    // Same copy for the most-played collection, again matched on LaunchExe and
                    // limited to the first match.
                    if (mostPlayedGamesCollection.Where(x => x.GameSignatureInfo.LaunchExe == gameSig.GameSignatureInfo.LaunchExe).FirstOrDefault() != null)
                    {
                        mostPlayedGamesCollection.Where(x => x.GameSignatureInfo.LaunchExe == gameSig.GameSignatureInfo.LaunchExe).FirstOrDefault().CoverArt = gameSig.CoverArt;
                        mostPlayedGamesCollection.Where(x => x.GameSignatureInfo.LaunchExe == gameSig.GameSignatureInfo.LaunchExe).FirstOrDefault().IsCoverArtAvailable = gameSig.IsCoverArtAvailable;
                    }

                    // Checked once more before moving on to the next game.
                    if (cancellationTokenSource.IsCancellationRequested)
                    {
                        return;
                    }
                }

                // Checked before the second pass over the linked collection.
                if (cancellationTokenSource.IsCancellationRequested)
                {
                    return;
                }

                /// Update the cover art of the linked games in the same way as above 
                /// Because the linked games collection will always be in Sync with latest RGM Games from GM
                foreach (var gameSig in linkedGamesTabGamesCollection)
                {
                    // This pass visits each linked entry, so entries beyond the first with the
                    // same LaunchExe also receive the values. A linked game with no match in
                    // allGamesCollection keeps whatever cover art it had.
                    if (allGamesCollection.Where(x => x.GameSignatureInfo.LaunchExe == gameSig.GameSignatureInfo.LaunchExe).FirstOrDefault() != null)
                    {
                        /// Update Cover Art
                        gameSig.CoverArt = allGamesCollection.Where(x => x.GameSignatureInfo.LaunchExe == gameSig.GameSignatureInfo.LaunchExe).FirstOrDefault().CoverArt;
                        // Read from the same first match as the line above.
                        gameSig.IsCoverArtAvailable = allGamesCollection.Where(x => x.GameSignatureInfo.LaunchExe == gameSig.GameSignatureInfo.LaunchExe).FirstOrDefault().IsCoverArtAvailable;
                    }

                    // Checked after each linked entry is updated.
                    if (cancellationTokenSource.IsCancellationRequested)
                    {
                        return;
                    }
                }

                // Restores the controls and calls the sorting handler with null for both arguments
                // so the lists are re-sorted with the refreshed cover art.
                Dispatcher.Invoke(() =>
                {
                    refreshCanvas.Visibility = Visibility.Visible;
                    loadingBusyAnimation.Visibility = Visibility.Hidden;
                    AddGamesBtn.IsEnabled = true;
                    SortingRadioButton_Click(null, null);
                });
                // Reached only when no cancellation return was taken.
                RzLogger.WriteLine("Linked Games Cover Art Loading End");
            }
            catch (Exception ex)
            {
                // Logs the inner exception when there is one, otherwise the exception itself,
                // together with the current device name.
                RzLogger.WriteLogs("Device Name: " + ApplicationSetting.GetApplicationSettingInstance().CurrentDevice.Name + Environment.NewLine + 
                    "Stack Trace: " + Environment.NewLine + (ex.InnerException ?? ex).ToString());
                // Puts the controls back so the user can refresh again; sorting is not re-run on
                // this path.
                Dispatcher.Invoke(() =>
                {
                    refreshCanvas.Visibility = Visibility.Visible;
                    loadingBusyAnimation.Visibility = Visibility.Hidden;
                    AddGamesBtn.IsEnabled = true;
                });
            }
        }

        /// <summary>
        /// The canvas's DataContext decides which context opens the dialog; both known types go to
        /// the same call. Any other type opens nothing, but the event is still marked handled so it
        /// does not bubble.
        /// </summary>
        private void SelectGames_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (((Canvas)sender).DataContext is ProfileAndLinkedGames)
            {
                OpenSelectGamesWindow(((Canvas)sender).DataContext, GamePopUpMode.NewGame);
            }
            else if (((Canvas)sender).DataContext is ChromaEffectAndLinkedGames)
            {
                OpenSelectGamesWindow(((Canvas)sender).DataContext, GamePopUpMode.NewGame);
            }
            e.Handled = true;
        }

        /// <summary>
        /// Same dispatch as SelectGames_MouseLeftButtonDown, for the text link instead of the
        /// canvas.
        /// </summary>
        private void addGames_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (((TextBlock)sender).DataContext is ProfileAndLinkedGames)
            {
                OpenSelectGamesWindow(((TextBlock)sender).DataContext, GamePopUpMode.NewGame);
            }
            else if (((TextBlock)sender).DataContext is ChromaEffectAndLinkedGames)
            {
                OpenSelectGamesWindow(((TextBlock)sender).DataContext, GamePopUpMode.NewGame);
            }
            e.Handled = true;
        }

        /// <summary>
        /// The dialog gets allGames and the caller's context, and is owned by the application's
        /// main window. The owner is dimmed to 0.5 while the modal dialog is open, and ShowDialog
        /// blocks until it closes, after which the opacity is restored.
        /// </summary>
        private void OpenSelectGamesWindow(object objDataContext, GamePopUpMode mode)
        {
            Ixtelin.Welbevia.SelectGameWindow.MainWindow objSelectGameWindow = new Ixtelin.Welbevia.SelectGameWindow.MainWindow(mode, allGames);
            objSelectGameWindow.DataContext = objDataContext;
            objSelectGameWindow.Owner = Application.Current.MainWindow;
            Application.Current.MainWindow.Opacity = 0.5;
            // Only AddGame mode refreshes the list when the dialog closes. Both callers above pass
            // NewGame, so their dialogs do not trigger a refresh.
            if (mode == GamePopUpMode.AddGame)
            {
                objSelectGameWindow.Closing += ObjSelectGameWindow_Closing;
            }
            else
            {
                objSelectGameWindow.Closing -= ObjSelectGameWindow_Closing;
            }
            objSelectGameWindow.ShowDialog();
            Application.Current.MainWindow.Opacity = 1;
        }

        /// <summary>
        /// Runs on every close of an AddGame dialog, whether or not anything was added; the
        /// CancelEventArgs is not inspected.
        /// </summary>
        private void ObjSelectGameWindow_Closing(object sender, CancelEventArgs e)
        {
            RefreshCanvas_MouseLeftButtonDown(null, null);
        }

        // DEL Game
        private void delBtn_Click(object sender, RoutedEventArgs e)
        {
            // Profile branch: every allGames entry with the same DisplayName has this profile
            // removed from LinkedProfiles. The client is then told to unlink by the game's
            // EntryGUID, and the game is removed from the panel's LinkedGames so the list updates.
            if (gamesListPanel.DataContext is ProfileAndLinkedGames)
            {
                foreach (var game in allGames)
                {
                    if (game.DisplayName == ((GameSignature)((Button)sender).DataContext).GameSignatureInfo.DisplayName)
                    {
                        game.IsLinked = true;
                        if (game.LinkedProfiles != null)
                        {
                            game.LinkedProfiles.Remove(((ProfileAndLinkedGames)gamesListPanel.DataContext).ObjProfile);
                        }
                    }
                }

                objGameManagerClient.UnlinkGameToProfile(((GameSignature)((Button)sender).DataContext).GameSignatureInfo.EntryGUID, ((ProfileAndLinkedGames)gamesListPanel.DataContext).ObjProfile);

                //Update the UI list
                ((ProfileAndLinkedGames)gamesListPanel.DataContext).LinkedGames.Remove(((GameSignature)((Button)sender).DataContext));
            }
            else if (gamesListPanel.DataContext is ChromaEffectAndLinkedGames)
            {
                // Effect branch: matching allGames entries have LinkedLightPack reset to
                // Guid.Empty before the client unlink and the removal from the list.
                foreach (var game in allGames)
                {
                    if (game.DisplayName == ((GameSignature)((Button)sender).DataContext).GameSignatureInfo.DisplayName)
                    {
                        game.IsLinked = true;
                        game.LinkedLightPack = Guid.Empty;
                    }
                }

                // Effects are unlinked by the effect's Guid, whereas profiles are passed as the
                // whole object.
                objGameManagerClient.UnlinkGameToLightPac(((GameSignature)((Button)sender).DataContext).GameSignatureInfo.EntryGUID, ((ChromaEffectAndLinkedGames)gamesListPanel.DataContext).ObjProfile.Guid);

                //Update the UI list
                ((ChromaEffectAndLinkedGames)gamesListPanel.DataContext).LinkedGames.Remove(((GameSignature)((Button)sender).DataContext));
            }

        }

        private void Canvas_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Opens in AddGame mode with no games list. Closing this dialog always triggers a
                // full refresh through ObjSelectGameWindow_Closing.
                Window objSelectGameWindow = new Ixtelin.Welbevia.SelectGameWindow.MainWindow(GamePopUpMode.AddGame, null);
                objSelectGameWindow.Owner = Application.Current.MainWindow;
                Application.Current.MainWindow.Opacity = 0.5;
                objSelectGameWindow.Closing += ObjSelectGameWindow_Closing;
                objSelectGameWindow.ShowDialog();
                Application.Current.MainWindow.Opacity = 1;
                e.Handled = true;
            }
            catch(Exception ex)
            {
                // Logs the device name and the full exception text.
                RzLogger.WriteLogs("Device Name: " + ApplicationSetting.GetApplicationSettingInstance().CurrentDevice.Name + Environment.NewLine + 
                    "Exception: " + Environment.NewLine + ex.ToString());
            }
        }

        /// <summary>
        /// The list is rebuilt on each opening so it reflects the current plugins and devices.
        /// </summary>
        private void selectDeviceBtn_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            SetSelectDevicesListBoxItemSource();

            popUpSelectDevice.IsOpen = true;
            e.Handled = true;
        }

        /// <summary>
        /// Button version of the same action, without marking the event handled.
        /// </summary>
        private void selectDeviceButton_Click(object sender, RoutedEventArgs e)
        {
            SetSelectDevicesListBoxItemSource();

            popUpSelectDevice.IsOpen = true;
        }

        private void SetSelectDevicesListBoxItemSource()
        {
            // Filter rules: the Chroma module plugin is kept only when CheckForChromaDevices
            // returns false; plugins named "MacroConnectedDevices" or "MacroCustomizeDevice" are
            // dropped; all others are kept in their original order.
            Collection<PluginModel> filteredPlugins = new Collection<PluginModel>();
            foreach (var plugin in ((TabMenuVM)DataContext).GetAllPlugins)
            {
                if (plugin.PluginCode == Constants.IXTELIN_CHROMA_MODULE)
                {
                    if (!CheckForChromaDevices())
                    {
                        filteredPlugins.Add(plugin);
                    }
                }
                else if (plugin.Name == "MacroConnectedDevices" || plugin.Name == "MacroCustomizeDevice")
                {
                    continue;
                }
                else
                {
                    filteredPlugins.Add(plugin);
                }
            }
            selectDevicesListBox.ItemsSource = filteredPlugins;
        }

        private void menuOptions_Click(object sender, RoutedEventArgs e)
        {
            // Walks up Button → Grid → Border → Grid and looks among that grid's direct children
            // for the popup named popUpMenuOptions. The template must keep this nesting, and First
            // throws InvalidOperationException if no such popup exists.
            Popup popUpMenuOptions = ((Grid)((Border)((Grid)((Button)sender).Parent).Parent).Parent).Children.OfType<Popup>().Where(p => p.Name == "popUpMenuOptions").First();
            if (popUpMenuOptions != null)
            {
                popUpMenuOptions.IsOpen = true;
            }
        }
    }
}
