/*
 * Handles the device list, the profile list, adding a profile and the profile options popup for
 * MainControl. Selecting a device starts a BackgroundWorker that loads either light pacs (for the
 * chroma module) or the device's profiles, each wrapped with its linked games, into an
 * ObservableCollection bound to deviceProfiles. The worker checks a JSON cover art cache file for
 * each game and rewrites that file after each profile. If a selection arrives while a load is
 * running, the run is cancelled and a helper thread waits on _resetEvent, which the completed
 * handler sets, before restarting the worker. Items bound to the UI are added through the
 * Dispatcher, and currentPlugin is what the add and options handlers use to pick between the two
 * lists.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Windows.Media.Animation;
using Ixtelin.Welbevia.Model;
using Ixtelin.Welbevia.Common;
using Microsoft.Win32;
using System.ComponentModel;
using System.Threading;
using Newtonsoft.Json;
using Contract.Common;
using Contract.LightingEffectsLib;
using Contract.GameManager;
using Frame = System.Windows.Controls.Frame;
using MouseEventArgs = System.Windows.Input.MouseEventArgs;
using ContextMenu = System.Windows.Controls.ContextMenu;
using Ixtelin.Welbevia.ViewModel;

namespace Ixtelin.ValtaRio.UI
{
    /// <summary>
    /// Interaction logic for MainControl.xaml
    /// </summary>
    public partial class MainControl : UserControl, CommonNavigationalPropertiesInterface
    {
        #region Devices List SelectionChanged

        /// <summary>
        /// Event When Device Selection Changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void devicesList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // While devicesListInitialized is true, selection changes are ignored entirely: no
            // load starts and currentPlugin keeps its old value.
            if (!devicesListInitialized)
            {
                if (((System.Windows.Controls.ListBox)(sender)).SelectedItem == null)
                {
                    // When nothing is selected, SetFirstElementAsSelected is called with -1 by
                    // reference. The null check below is a separate test, so a selection made by
                    // that call is handled in this same event.
                    int noDevice = -1;
                    SetFirstElementAsSelected(ref noDevice);
                }
                if (((System.Windows.Controls.ListBox)(sender)).SelectedItem != null)
                {
                    ((Ixtelin.Welbevia.ViewModel.TabMenuVM)(this.DataContext)).GetAllPlugins.Where<PluginModel>(item => item.IsDeviceSelected == true).ToList().ForEach(item => item.IsDeviceSelected = false);
                    ((PluginModel)(((System.Windows.Controls.ListBox)(sender)).SelectedItem)).IsDeviceSelected = true;

                    // The worker is created once, on the first selection. Its handlers are
                    // attached only here, so they are never attached twice.
                    if (workerToLoadGamesData == null)
                    {
                        workerToLoadGamesData = new BackgroundWorker();
                        workerToLoadGamesData.WorkerSupportsCancellation = true;
                        workerToLoadGamesData.DoWork += LoadGamesDataFromBackend;
                        workerToLoadGamesData.RunWorkerCompleted += WorkerLoadingGamesDataCompleted;
                        // The ListBox itself is passed as the argument, so the worker reads
                        // whatever item is selected when the run starts.
                        workerToLoadGamesData.RunWorkerAsync(sender);
                    }
                    else
                    {
                        // RunWorkerAsync throws InvalidOperationException on a busy
                        // BackgroundWorker. A busy worker is therefore asked to cancel first.
                        if (workerToLoadGamesData.IsBusy)
                        {
                            workerToLoadGamesData.CancelAsync();
                            // The wait happens on a new thread so the UI thread is not blocked
                            // while the running load stops.
                            new Thread(() => { WaitForWorkerToFinish(sender); }).Start();
                        }
                        else
                        {
                            workerToLoadGamesData.RunWorkerAsync(sender);
                        }
                    }

                    // currentPlugin is updated at once, before the load finishes. The add and
                    // options handlers rely on it.
                    currentPlugin = (PluginModel)(((System.Windows.Controls.ListBox)(sender)).SelectedItem);
                    GetTextForLinkGamesButton();
                }
            }
        }

        /// <summary>
        /// Runs on its own thread. It blocks until WorkerLoadingGamesDataCompleted sets _resetEvent
        /// for the cancelled run, then starts the worker again with the same ListBox.
        /// </summary>
        private void WaitForWorkerToFinish(object sender)
        {
            _resetEvent.WaitOne();
            workerToLoadGamesData.RunWorkerAsync(sender);
        }

        /// <summary>
        /// Raised whenever a run ends, whether it finished, was cancelled or returned early. Only
        /// cancelled runs release the thread in WaitForWorkerToFinish.
        /// </summary>
        private void WorkerLoadingGamesDataCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Cancelled || workerToLoadGamesData.CancellationPending)
            {
                // The event is set for any run that CancelAsync was called on, even one that ended
                // before seeing it, because the only thread waiting on it is one started after
                // CancelAsync.
                _resetEvent.Set();
            }
        }

        /// <summary>
        /// Method to load Profiles, LightPacs, and linked games through background thread
        /// </summary>
        private void LoadGamesDataFromBackend(object sender, DoWorkEventArgs e)
        {
            // Any other argument loads nothing, and the run completes without being marked
            // cancelled.
            if (e.Argument != null && e.Argument is System.Windows.Controls.ListBox)
            {
                PluginModel selectedDevice = null;
                // SelectedItem belongs to a UI element, so it is read through Dispatcher.Invoke.
                // Invoke blocks until the read is done, so selectedDevice is set before the next
                // line runs.
                Dispatcher.Invoke(() => { selectedDevice = (e.Argument as ListBox).SelectedItem as PluginModel; });

                if (selectedDevice != null)
                {
                    // The comparison ignores case because both sides are lowered. Every plugin
                    // that is not the chroma module takes the profile branch below.
                    if (selectedDevice.PluginCode.ToLower() == Constants.IXTELIN_CHROMA_MODULE.ToLower())
                    {
                        List<Contract.LightingEffectsLib.LightingEffects> lightPacsInfoList = objLightingControllerClient.LoadLightPacsSync();
                        if (lightPacsInfoList == null)
                        {
                            // Returning here does not set e.Cancel, and whatever collection was
                            // bound before stays in deviceProfiles.
                            return;
                        }
                        // Sorting by name makes the first, auto-selected entry the alphabetically
                        // first one. For example, "Blue" and "Amber" give Amber first.
                        lightPacsInfoList = lightPacsInfoList.OrderBy(x => x.Name).ToList();

                        chromaEffectAndLinkedGames = new ObservableCollection<ChromaEffectAndLinkedGames>();
                        // A new, empty collection is bound before the loop, so the list fills in
                        // as items arrive. WPF allows a bound ObservableCollection to be changed
                        // only on the UI thread, which is why every Add goes through the
                        // Dispatcher.
                        Dispatcher.Invoke(() => { deviceProfiles.ItemsSource = chromaEffectAndLinkedGames; });

                        for (int i = 0; i < lightPacsInfoList.Count; i++)
                        {
                            //Break the loop if backround worker is cancelling
                            if ((sender as BackgroundWorker).CancellationPending)
                            {
                                // Setting e.Cancel marks the run cancelled, so the completed
                                // handler sets _resetEvent. Entries already added stay in the
                                // bound collection until the next run binds a new one.
                                e.Cancel = true;
                                return;
                            }
                            ChromaEffectAndLinkedGames objProfileAndLinkedGames = new ChromaEffectAndLinkedGames();
                            // The wrapper is added to the list first and filled in afterwards from
                            // the worker thread.
                            Dispatcher.Invoke(() => { chromaEffectAndLinkedGames.Add(objProfileAndLinkedGames); });
                            objProfileAndLinkedGames.ObjProfile = lightPacsInfoList[i];
                            // The first light pac is marked selected and becomes the games panel's
                            // DataContext. The panel then shows its games as they are added.
                            if (i == 0)
                            {
                                objProfileAndLinkedGames.IsProfileSelected = true;
                                Dispatcher.Invoke(() => { gamesListPanel.DataContext = objProfileAndLinkedGames; });
                            }
                            // The cache file is read again for each light pac, so entries written
                            // at the end of the previous pass are seen here. File content that
                            // deserializes to null, such as an empty file, is replaced with an
                            // empty list.
                            List<CoverArtObject> coverArtInfoObjectList = JsonConvert.DeserializeObject<List<CoverArtObject>>(File.ReadAllText(gameCoverArtInfoFile));
                            if (coverArtInfoObjectList == null)
                            {
                                coverArtInfoObjectList = new List<CoverArtObject>();
                            }
                            // The return value of this call is not used. The loop below walks the
                            // shared linkedGames field.
                            objGameManagerClient.GetLinkedGamestoLightPac(objProfileAndLinkedGames.ObjProfile.Guid);
                            for (int j = 0; j < linkedGames.Count; j++)
                            {
                                //Break the loop if backround worker is cancelling
                                if ((sender as BackgroundWorker).CancellationPending)
                                {
                                    e.Cancel = true;
                                    return;
                                }

                                GameSignature gameSigInfo = new GameSignature();
                                Dispatcher.Invoke(() => { objProfileAndLinkedGames.LinkedGames.Add(gameSigInfo); });
                                gameSigInfo.GameSignatureInfo = linkedGames[j];
                                // The stored colour string is parsed by ColorConverter. For
                                // example, "#FF0000" gives red.
                                gameSigInfo.GameColor = (System.Windows.Media.Color)(System.Windows.Media.ColorConverter.ConvertFromString(linkedGames[j].Color));
                                // File.Exists returns false for a missing file and for a null or
                                // invalid path. All of these cases mark the game as uninstalled.
                                if (System.IO.File.Exists(linkedGames[j].LaunchExe))
                                {
                                    gameSigInfo.IsUninstalled = false;
                                }
                                else
                                {
                                    gameSigInfo.IsUninstalled = true;
                                }

                                Ixtelin.Welbevia.LinkedGamesModel.ChromaUtilityHelper.AssignDeviceIcon(gameSigInfo);

                                // The cache is keyed by display name and the first match is used,
                                // so games with the same display name share one entry.
                                if (coverArtInfoObjectList.Where(x => x.gameName == gameSigInfo.GameSignatureInfo.DisplayName).FirstOrDefault() == null)
                                {
                                    String coverArtPath = objGameManagerClient.GetCoverArt(gameSigInfo.GameSignatureInfo.EntryGUID);
                                    // An empty result is still cached, with both image fields
                                    // empty. Later lookups then find the entry and skip
                                    // GetCoverArt for that game.
                                    if (coverArtPath == string.Empty)
                                    {
                                        gameSigInfo.IsCoverArtAvailable = false;
                                        coverArtInfoObjectList.Add(new CoverArtObject { gameName = gameSigInfo.GameSignatureInfo.DisplayName, GameDefaultImage = string.Empty, GameCustomImage = string.Empty });
                                    }
                                    else
                                    {
                                        // An absolute URI is downloaded. Any other non-empty value
                                        // is treated as a file name inside imageFolder.
                                        if (Uri.IsWellFormedUriString(coverArtPath, UriKind.Absolute))
                                        {
                                            using (WebClient wc = new WebClient())
                                            {
                                                // The file is saved under the last '/'-separated
                                                // segment of the URL. gameSigInfo is passed as user
                                                // state so Wc_DownloadFileCompleted knows which
                                                // entry to refresh. CoverArt is set right after
                                                // this, possibly before the file exists.
                                                wc.DownloadFileAsync(new Uri(coverArtPath), imageFolder + "/" + coverArtPath.Split('/').Last(), gameSigInfo);
                                                wc.DownloadFileCompleted += Wc_DownloadFileCompleted;
                                            }
                                            gameSigInfo.IsCoverArtAvailable = true;
                                            gameSigInfo.CoverArt = imageFolder + "/" + coverArtPath.Split('/').Last();
                                            // Only the file name is cached as the default image. A
                                            // URL ending in "/cover.png" is stored as "cover.png"
                                            // and later resolved to imageFolder + "/cover.png".
                                            coverArtInfoObjectList.Add(new CoverArtObject { gameName = gameSigInfo.GameSignatureInfo.DisplayName, GameDefaultImage = coverArtPath.Split('/').Last(), GameCustomImage = string.Empty });
                                        }
                                        else
                                        {
                                            gameSigInfo.IsCoverArtAvailable = true;
                                            gameSigInfo.CoverArt = imageFolder + "/" + coverArtPath;
                                            // A non-URI value is cached as the custom image,
                                            // exactly as returned.
                                            coverArtInfoObjectList.Add(new CoverArtObject { gameName = gameSigInfo.GameSignatureInfo.DisplayName, GameDefaultImage = string.Empty, GameCustomImage = coverArtPath });
                                        }
                                    }
                                }
                                else
                                {
                                    // For a cached game, a custom image takes priority over the
                                    // default one. If both are empty, no art is shown and no
                                    // network call is made.
                                    CoverArtObject sig = coverArtInfoObjectList.Where(x => x.gameName == gameSigInfo.GameSignatureInfo.DisplayName).FirstOrDefault();
                                    if (sig.GameCustomImage == string.Empty)
                                    {
                                        if (sig.GameDefaultImage == string.Empty)
                                        {
                                            gameSigInfo.IsCoverArtAvailable = false;
                                        }
                                        else
                                        {
                                            gameSigInfo.IsCoverArtAvailable = true;
                                            gameSigInfo.CoverArt = imageFolder + "/" + sig.GameDefaultImage;
                                        }
                                    }

                                    else
                                    {
                                        gameSigInfo.IsCoverArtAvailable = true;
                                        gameSigInfo.CoverArt = imageFolder + "/" + sig.GameCustomImage;
                                    }
                                }
                            }

                            // After each light pac's games, the whole list is serialized and the
                            // file is overwritten, because File.CreateText truncates it.
                            String json = JsonConvert.SerializeObject(coverArtInfoObjectList);
                            using (StreamWriter file = File.CreateText(gameCoverArtInfoFile))
                            {
                                file.Write(json);
                            }
                        }
                    }
                    else
                    {
                        // This branch follows the same steps as the light pac branch. It differs
                        // in where the list comes from and in querying linked games by ProfileId.
                        profileAndLinkedGames = new ObservableCollection<ProfileAndLinkedGames>();
                        Dispatcher.Invoke(() => { deviceProfiles.ItemsSource = profileAndLinkedGames; });
                        // Profiles are fetched by the selected device's Handle and sorted by name,
                        // so the first entry is the one auto-selected below.
                        List<Profile> profileList = objProfileControllerClient.GetProfilesByDeviceHandle(selectedDevice.Handle);
                        profileList = profileList.OrderBy(x => x.Name).ToList();
                        for (int i = 0; i < profileList.Count; i++)
                        {
                            //Break the loop if backround worker is cancelling
                            if ((sender as BackgroundWorker).CancellationPending)
                            {
                                e.Cancel = true;
                                return;
                            }

                            ProfileAndLinkedGames objProfileAndLinkedGames = new ProfileAndLinkedGames();
                            Dispatcher.Invoke(() => { profileAndLinkedGames.Add(objProfileAndLinkedGames); });
                            objProfileAndLinkedGames.ObjProfile = profileList[i];
                            if (i == 0)
                            {
                                objProfileAndLinkedGames.IsProfileSelected = true;
                                Dispatcher.Invoke(() => { gamesListPanel.DataContext = objProfileAndLinkedGames; });
                            }
                            List<CoverArtObject> coverArtInfoObjectList = JsonConvert.DeserializeObject<List<CoverArtObject>>(File.ReadAllText(gameCoverArtInfoFile));
                            if (coverArtInfoObjectList == null)
                            {
                                coverArtInfoObjectList = new List<CoverArtObject>();
                            }
                            // As in the light pac branch, the result is not used and the loop
                            // below reads the shared linkedGames field.
                            objGameManagerClient.GetLinkedGamestoProfile(objProfileAndLinkedGames.ObjProfile.ProfileId);
                            for (int j = 0; j < linkedGames.Count; j++)
                            {
                                //Break the loop if backround worker is cancelling
                                if ((sender as BackgroundWorker).CancellationPending)
                                {
                                    e.Cancel = true;
                                    return;
                                }

                                GameSignature gameSigInfo = new GameSignature();
                                Dispatcher.Invoke(() => { objProfileAndLinkedGames.LinkedGames.Add(gameSigInfo); });
                                gameSigInfo.GameSignatureInfo = linkedGames[j];
                                gameSigInfo.GameColor = (System.Windows.Media.Color)(System.Windows.Media.ColorConverter.ConvertFromString(linkedGames[j].Color));
                                if (System.IO.File.Exists(linkedGames[j].LaunchExe))
                                {
                                    gameSigInfo.IsUninstalled = false;
                                }
                                else
                                {
                                    gameSigInfo.IsUninstalled = true;
                                }

                                Ixtelin.Welbevia.LinkedGamesModel.ChromaUtilityHelper.AssignDeviceIcon(gameSigInfo);

                                if (coverArtInfoObjectList.Where(x => x.gameName == gameSigInfo.GameSignatureInfo.DisplayName).FirstOrDefault() == null)
                                {
                                    String coverArtPath = objGameManagerClient.GetCoverArt(gameSigInfo.GameSignatureInfo.EntryGUID);
                                    if (coverArtPath == string.Empty)
                                    {
                                        gameSigInfo.IsCoverArtAvailable = false;
                                        coverArtInfoObjectList.Add(new CoverArtObject { gameName = gameSigInfo.GameSignatureInfo.DisplayName, GameDefaultImage = string.Empty, GameCustomImage = string.Empty });
                                    }
                                    else
                                    {
                                        if (Uri.IsWellFormedUriString(coverArtPath, UriKind.Absolute))
                                        {
                                            using (WebClient wc = new WebClient())
                                            {
                                                wc.DownloadFileAsync(new Uri(coverArtPath), imageFolder + "/" + coverArtPath.Split('/').Last(), gameSigInfo);
                                                wc.DownloadFileCompleted += Wc_DownloadFileCompleted;
                                            }
                                            gameSigInfo.IsCoverArtAvailable = true;
                                            gameSigInfo.CoverArt = imageFolder + "/" + coverArtPath.Split('/').Last();
                                            coverArtInfoObjectList.Add(new CoverArtObject { gameName = gameSigInfo.GameSignatureInfo.DisplayName, GameDefaultImage = coverArtPath.Split('/').Last(), GameCustomImage = string.Empty });
                                        }
                                        else
                                        {
                                            gameSigInfo.IsCoverArtAvailable = true;
                                            gameSigInfo.CoverArt = imageFolder + "/" + coverArtPath;
                                            coverArtInfoObjectList.Add(new CoverArtObject { gameName = gameSigInfo.GameSignatureInfo.DisplayName, GameDefaultImage = string.Empty, GameCustomImage = coverArtPath });
                                        }
                                    }
                                }
                                else
                                {
                                    CoverArtObject sig = coverArtInfoObjectList.Where(x => x.gameName == gameSigInfo.GameSignatureInfo.DisplayName).FirstOrDefault();
                                    if (sig.GameCustomImage == string.Empty)
                                    {
                                        if (sig.GameDefaultImage == string.Empty)
                                        {
                                            gameSigInfo.IsCoverArtAvailable = false;
                                        }
                                        else
                                        {
                                            gameSigInfo.IsCoverArtAvailable = true;
                                            gameSigInfo.CoverArt = imageFolder + "/" + sig.GameDefaultImage;
                                        }
                                    }

                                    else
                                    {
                                        gameSigInfo.IsCoverArtAvailable = true;
                                        gameSigInfo.CoverArt = imageFolder + "/" + sig.GameCustomImage;
                                    }
                                }
                            }

                            // The updated cache is written after each profile, so the next
                            // profile's read sees the new entries.
                            String json = JsonConvert.SerializeObject(coverArtInfoObjectList);
                            using (StreamWriter file = File.CreateText(gameCoverArtInfoFile))
                            {
                                file.Write(json);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Raised once per download. The work is queued onto the UI thread with BeginInvoke, which
        /// does not block the caller.
        /// </summary>
        private void Wc_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                // On a failed download, CoverArt and IsCoverArtAvailable keep the values set when
                // the download started.
                if (e.Error == null)
                {
                    var sig = e.UserState as GameSignature;
                    if (sig != null)
                    {
                        var path = sig.CoverArt;
                        // The path itself does not change. Passing through null makes CoverArt
                        // actually change value twice, so a binding that re-reads it on change
                        // would load the newly written file.
                        sig.CoverArt = null;
                        sig.CoverArt = path;
                    }
                }
            }));
        }
        #endregion

        #region Profile SelectionChanged

        /// <summary>
        /// Event When Profile Selection Changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void deviceProfiles_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // While deviceProfilesInitialized is true, profile selection changes are ignored. A
            // null selection is also ignored.
            if (!deviceProfilesInitialized)
            {
                if (((ListBox)sender).SelectedItem != null)
                {
                    // The item's type tells which list is bound, so only that collection's
                    // selection flags are cleared. Items of any other type are ignored.
                    if (((ListBox)sender).SelectedItem is ProfileAndLinkedGames)
                    {
                        profileAndLinkedGames.Where(item => item.IsProfileSelected == true).ToList().ForEach(item => item.IsProfileSelected = false);
                        ((ProfileAndLinkedGames)(((System.Windows.Controls.ListBox)(sender)).SelectedItem)).IsProfileSelected = true;
                        // The games panel switches to the selected entry's linked games.
                        gamesListPanel.DataContext = (ProfileAndLinkedGames)(((System.Windows.Controls.ListBox)(sender)).SelectedItem);
                    }
                    else if (((ListBox)sender).SelectedItem is ChromaEffectAndLinkedGames)
                    {
                        chromaEffectAndLinkedGames.Where(item => item.IsProfileSelected == true).ToList().ForEach(item => item.IsProfileSelected = false);
                        ((ChromaEffectAndLinkedGames)(((System.Windows.Controls.ListBox)(sender)).SelectedItem)).IsProfileSelected = true;
                        gamesListPanel.DataContext = (ChromaEffectAndLinkedGames)(((System.Windows.Controls.ListBox)(sender)).SelectedItem);
                    }
                }
            }
        }
        #endregion

        #region Add New Profile Button PreviewMouseUp
        /// <summary>
        /// Event When Add Profile Button PreviewMouseUp
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Add_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // The button is disabled and the progress flag is set for the length of this handler.
            // It runs on the UI thread, and both are restored at its end.
            addProfileBtn.IsEnabled = false;
            isAddProfileInProgress = true;
            deviceProfiles.Focus();
            // Only a plugin other than the chroma module creates a profile here. A null
            // currentPlugin or the chroma module takes the else branch.
            if (currentPlugin != null && !currentPlugin.PluginCode.ToLower().Equals(Constants.IXTELIN_CHROMA_MODULE.ToLower()))
            {
                DeviceInfo objDeviceInfo = GetDeviceFromPlugin(currentPlugin);
                Profile profile = new Profile();
                // The Profile created on the line above is replaced by the result of Add.
                profile = objProfileControllerClient.Add(UtilityFunctions.ConvertDevice(objDeviceInfo));

                // A profile with an empty name is treated as a failed add, and the list is left
                // unchanged. The list is also left alone when no profile load has created
                // profileAndLinkedGames.
                if (profile.Name != "" && profileAndLinkedGames != null)
                {
                    profileAndLinkedGames.Where(item => item.IsProfileSelected == true).ToList().ForEach(item => item.IsProfileSelected = false);
                    ProfileAndLinkedGames objProfileAndLinkedGames = new ProfileAndLinkedGames();
                    objProfileAndLinkedGames.ObjProfile = profile;
                    objProfileAndLinkedGames.IsProfileSelected = true;
                    profileAndLinkedGames.Add(objProfileAndLinkedGames);
                    // The list is rebuilt in name order and rebound. For example, adding "Beta" to
                    // "Alpha" and "Gamma" gives Alpha, Beta, Gamma.
                    profileAndLinkedGames = new ObservableCollection<ProfileAndLinkedGames>(profileAndLinkedGames.OrderBy(x => x.ObjProfile.Name).ToList());
                    deviceProfiles.ItemsSource = profileAndLinkedGames;
                    // All other flags were cleared above, so the only selected entry is the new
                    // one. Setting SelectedItem raises deviceProfiles_SelectionChanged unless
                    // deviceProfilesInitialized is set.
                    var latestProfile = profileAndLinkedGames.Where(item => item.IsProfileSelected == true).FirstOrDefault();
                    deviceProfiles.SelectedItem = latestProfile;
                    //This is settigng the game list
                    gamesListPanel.DataContext = latestProfile;
                }
            }
            else
            {
                // Light pacs are not created here. The tab menu's view model, found through the
                // window element named "MainTabMenu", is switched to the chroma module, with the
                // AddNewLightpac setting turned on first.
                TabMenuVM tabMenuVM = (TabMenuVM)((Ixtelin.Welbevia.DynamicTabMenuControl.TabMenu)System.Windows.Window.GetWindow(this).FindName("MainTabMenu")).DataContext;
                ApplicationSetting.GetApplicationSettingInstance().AddNewLightpac = true;
                // Type is the first key in pluginListDictionary whose value is 21, or the key
                // type's default value if there is none.
                tabMenuVM.CurentPlugin = new PluginModel { Name = System.Windows.Application.Current.TryFindResource(Constants.IXTELIN_CHROMA_MODULE).ToString().ToUpper(), PluginCode = Constants.IXTELIN_CHROMA_MODULE, Type = UtilityFunctions.pluginListDictionary.Where(p => p.Value == 21).Select(p => p.Key).FirstOrDefault() };
            }
            isAddProfileInProgress = false;
            addProfileBtn.IsEnabled = true;
            // Marking the event handled stops it from being routed further.
            e.Handled = true;
        }
        #endregion

        private void btnShowOptions_Click(object sender, RoutedEventArgs e)
        {
            // The popup is found by name among the children of the button's parent Grid. Its child
            // must be a Border holding a StackPanel with a TextBlock named "deltxtBlock", or these
            // casts and First calls throw.
            System.Windows.Controls.Primitives.Popup profileOptionsPopUp = ((System.Windows.Controls.Grid)((System.Windows.Controls.Button)sender).Parent).Children.OfType<System.Windows.Controls.Primitives.Popup>().Where(p => p.Name == "profileOptionsPopUp").First();
            TextBlock objTextBlock = ((System.Windows.Controls.StackPanel)(((System.Windows.Controls.Border)(profileOptionsPopUp.Child)).Child)).Children.OfType<TextBlock>().Where(p => p.Name == "deltxtBlock").First();
            if (objTextBlock != null)
            {
                // currentPlugin decides which list is counted: light pacs for the chroma module,
                // profiles otherwise.
                if (currentPlugin.PluginCode.ToLower() == Constants.IXTELIN_CHROMA_MODULE.ToLower())
                {
                    // The delete entry is disabled when exactly one item is left, so the last
                    // light pac or profile cannot be deleted from this popup. Any other count
                    // enables it.
                    if (chromaEffectAndLinkedGames.Count == 1)
                    {
                        objTextBlock.IsEnabled = false;
                    }
                    else
                    {
                        objTextBlock.IsEnabled = true;
                    }
                }
                else
                {
                    if (profileAndLinkedGames.Count == 1)
                    {
                        objTextBlock.IsEnabled = false;
                    }
                    else
                    {
                        objTextBlock.IsEnabled = true;
                    }
                }
            }
            if (profileOptionsPopUp != null)
            {
                // The popup opens after the delete entry's state is set, so it already shows the
                // right state when it appears.
                profileOptionsPopUp.IsOpen = true;
            }
        }

    }
}
