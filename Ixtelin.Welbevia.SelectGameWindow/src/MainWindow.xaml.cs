/*
 * Runs a dialog where the user picks a game or program to link to a device profile or a lighting
 * effect, or to add to the user's game list. The constructor records the open mode and the
 * caller's game collection. Loaded then shows either the known-games grid or the executables grid.
 * In Default mode, a data context change starts a background load. It builds one list item per
 * game, marks which ones are already linked, and finds cover art through a JSON cache file,
 * downloading images when needed. Clicking a game, the link button or the browse dialog calls the
 * game manager client, updates the data context's linked games and closes the window.
 */
using Gma.System.MouseKeyHook;
using Newtonsoft.Json;
using Ixtelin.Welbevia.Common;
using Ixtelin.Welbevia.Model;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Color = System.Windows.Media.Color;
using ColorConverter = System.Windows.Media.ColorConverter;

namespace Ixtelin.Welbevia.SelectGameWindow {
	public partial class MainWindow : Window {
		/// <summary>
		/// The constructor replaces this with a client built over allGames and allExecutables. The
		/// loads below call it, then read those collections.
		/// </summary>
		private Ixtelin.Welbevia.Common.GameManagerClient objGameManagerClient = null;
		/// <summary>
		/// After construction this is the same collection object as AllGamesParam, so changes made
		/// through either name affect the collection the caller passed in.
		/// </summary>
		public Ixtelin.Welbevia.Common.ThreadSafeObservableCollection<Contract.GameManager.GameSignatureInfo> allGames;
		/// <summary>
		/// Bound to allProgramsList whenever no program search filter is active, and filled through
		/// the game manager client.
		/// </summary>
		public Ixtelin.Welbevia.Common.ThreadSafeObservableCollection<Contract.GameManager.GameSignatureInfo> allExecutables;
		/// <summary>
		/// Items shown in selectGamesListBox, one per entry of allGames. Each load clears it and
		/// rebuilds it from scratch.
		/// </summary>
		public Ixtelin.Welbevia.Common.ThreadSafeObservableCollection<SelectGamesItem> selectGamesItemList;
		public string result = "";
		private Ixtelin.Welbevia.Common.ProfileControllerClient objProfileControllerClient;
		private Ixtelin.Welbevia.Common.LightingEffectsClient objLightingControllerClient;
		/// <summary>
		/// Default opens on the known-games grid and loads games when the data context changes.
		/// Profile and ChromaEffect open straight on the executables grid.
		/// </summary>
		private GamePopUpMode OpenMode = GamePopUpMode.Default;
		/// <summary>
		/// Its token is handed to each background game load. The loads check
		/// IsCancellationRequested between steps, so they stop without touching the UI once
		/// cancellation is requested.
		/// </summary>
		private CancellationTokenSource cancellationTokenSource;
		/// <summary>
		/// Path of a JSON list of CoverArtObject entries, keyed by game display name, that records
		/// which image file each game uses.
		/// </summary>
		private string gameCoverArtInfoFile;
		/// <summary>
		/// Folder holding downloaded and custom cover images. Cache entries store file names
		/// relative to this folder.
		/// </summary>
		private string imageFolder;
		/// <summary>
		/// Set to the caller's collection in the constructor. Linking a game from the list marks
		/// the matching entries here as linked.
		/// </summary>
		private ThreadSafeObservableCollection<Contract.GameManager.GameSignatureInfo> AllGamesParam=new ThreadSafeObservableCollection<Contract.GameManager.GameSignatureInfo>();
		/// <summary>
		/// Cleared on the first Add Game click, so that button scans executables only once; the
		/// refresh icon rescans on demand.
		/// </summary>
		private bool openedFirstTime = true;
		public MainWindow(GamePopUpMode mode, ThreadSafeObservableCollection<Contract.GameManager.GameSignatureInfo> allGamesParam)
		{
			AllGamesParam = allGamesParam;
			OpenMode = mode;
			cancellationTokenSource = new CancellationTokenSource();
			result = string.Empty;
			// Both paths sit under the UI settings folder. The cache file is read with
			// File.ReadAllText, which throws when the file does not exist.
			gameCoverArtInfoFile = UtilityFunctions.GetUISettingsPath() + @"\GamesCoverArtInfo.txt";
			imageFolder = UtilityFunctions.GetUISettingsPath() + @"\CustomCoverArt";
			// Named controls exist only after InitializeComponent, so the list binding below must
			// come after it.
			InitializeComponent();
			objProfileControllerClient = new Ixtelin.Welbevia.Common.ProfileControllerClient();
			objLightingControllerClient = new Ixtelin.Welbevia.Common.LightingEffectsClient();
			allGames = new ThreadSafeObservableCollection<Contract.GameManager.GameSignatureInfo>();
			// Replaces the collection just created, which makes allGames and AllGamesParam the
			// same object.
			allGames = allGamesParam;
			allExecutables = new ThreadSafeObservableCollection<Contract.GameManager.GameSignatureInfo>();
			selectGamesItemList = new ThreadSafeObservableCollection<SelectGamesItem>();
			objGameManagerClient = new GameManagerClient();
			// Binds the list to the collection itself. A search swaps in a filtered query, and
			// Escape or a refresh restores this binding.
			selectGamesListBox.ItemsSource = selectGamesItemList;
			// The client receives allGames and allExecutables. The load methods read those
			// collections right after calling GetAllGames or GetAllExecutables.
			objGameManagerClient = new GameManagerClient(null, allGames, allExecutables);
			// The game load starts from DataContextChanged, not from Loaded, so the data context
			// can be assigned after the window is built.
			this.DataContextChanged += MainWindow_DataContextChanged;
			this.Loaded += MainWindow_Loaded;
		}
		#region Get Games and CoverArt

		#region MainWindow Loaded
		/// <summary>
		/// In Profile and ChromaEffect modes the window opens on the executables grid with no back
		/// button and starts the executable scan at once. Otherwise it shows the game grid and
		/// waits for a data context to load games.
		/// </summary>
		void MainWindow_Loaded(object sender, RoutedEventArgs e)
		{
			try
			{
				if (OpenMode == GamePopUpMode.Profile || OpenMode == GamePopUpMode.ChromaEffect)
				{
					allExesGrid.Visibility = Visibility.Visible;
					backBtn.Visibility = Visibility.Collapsed;
					// Takes the link button caption from the English dictionary for en-US and from
					// the other dictionary for any other culture. First throws if the key is
					// absent, and the catch below logs that.
					if (ApplicationSetting.GetApplicationSettingInstance().CurrentCulture == "en-US")
					{
						linkBtnTxtBlock.Text = ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "selectGameAdd").First().Value;
					}
					else
					{
						linkBtnTxtBlock.Text = ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "selectGameAdd").First().Value;
					}
					// The busy animation replaces the refresh icon, and browsing stays disabled
					// until the scan finishes.
					allGamesBusyAnimation.Visibility = Visibility.Visible;
					refresh.Visibility = Visibility.Collapsed;
					browserButton.IsEnabled = false;
					allProgramsList.ItemsSource = allExecutables;
					// GetAllExecutables runs off the UI thread. The UI changes afterward go
					// through Dispatcher.Invoke because the controls belong to the UI thread.
					Task.Factory.StartNew(() =>
					{
						objGameManagerClient.GetAllExecutables();

						this.Dispatcher.Invoke(new Action(() =>
						{
							allGamesBusyAnimation.Visibility = Visibility.Collapsed;
							refresh.Visibility = Visibility.Visible;
							browserButton.IsEnabled = true;
						}));

						
					});
				}
				else
				{
					selectGameGrid.Visibility = Visibility.Visible;
				}
			}
			catch (Exception ex)
			{
				// Logs the inner exception when there is one, otherwise the exception itself,
				// together with the current device name.
				Ixtelin.Welbevia.Logging.RzLogger.WriteLogs("Device Name: " + Ixtelin.Welbevia.Common.ApplicationSetting.GetApplicationSettingInstance().CurrentDevice.Name + Environment.NewLine + "Stack Trace: " + Environment.NewLine +
					(ex.InnerException ?? ex).ToString());
			}
		}
		#endregion

		/// <summary>
		/// Sets the game's color from the color the client has stored for it. When the client
		/// returns null, it uses the default cover art color.
		/// </summary>
		private void AssignGameColor(GameSignature gameSigInfo)
		{
			string gameColorResult = objGameManagerClient.GetGameColor(gameSigInfo.GameSignatureInfo);
			if (gameColorResult != null)
			{
				gameSigInfo.GameColor = UtilityFunctions.ConvertStringToColor(gameColorResult);
			}
			else
			{
				gameSigInfo.GameColor = UtilityFunctions.ConvertStringToColor(ApplicationSetting.GetApplicationSettingInstance().CoverArtDefaultColor);
			}
		}

		/// <summary>
		/// Starts the game list load only when the new data context is a ProfileAndLinkedGames or a
		/// ChromaEffectAndLinkedGames and the window is in Default mode. Any other context, or
		/// null, leaves the list as it is.
		/// </summary>
		private void MainWindow_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			Ixtelin.Welbevia.Logging.RzLogger.WriteLine(DateTime.Now.ToShortTimeString() + " DataContextChnaged started");
			if (this.DataContext != null)
			{
				if (this.DataContext.GetType() == typeof(Ixtelin.Welbevia.Model.ProfileAndLinkedGames) || this.DataContext.GetType() == typeof(Ixtelin.Welbevia.Model.ChromaEffectAndLinkedGames))
				{
					if (OpenMode == GamePopUpMode.Default)
					{
						// Hides the refresh icon, shows the busy animation and disables Add while
						// the list is cleared and rebuilt. The finishing step or the catch
						// restores them.
						var ct = cancellationTokenSource.Token;
						refreshCanvas.Visibility = Visibility.Collapsed;
						loadingBusyAnimation.Visibility = Visibility.Visible;
						AddGamesBtn.IsEnabled = false;
						selectGamesItemList.Clear();
						// Because ct is passed in, a task whose token is already canceled is never
						// started. Once the task is running, cancellation is seen only through the
						// IsCancellationRequested checks inside it.
						Task.Factory.StartNew(() =>
						{
							try
							{
								objGameManagerClient.GetAllGames();
								// Builds one SelectGamesItem per game in allGames, with its linked
								// status computed against the current data context.
								for (int i = 0; i < allGames.Count; i++)
								{
									SelectGamesItem selectGamesItem = new SelectGamesItem();
									selectGamesItem.Game = allGames[i];
									GameSignature gameSigInfo = new GameSignature();
									gameSigInfo.GameSignatureInfo = allGames[i];
									// ConvertFromString throws on a null or unparsable Color. The
									// exception ends the whole load in the catch below, which
									// restores the refresh icon and the Add button.
									gameSigInfo.GameColor = (Color)ColorConverter.ConvertFromString(allGames[i].Color);
									// A game whose launch executable is missing on disk is flagged
									// as uninstalled.
									if (System.IO.File.Exists(allGames[i].LaunchExe))
									{
										gameSigInfo.IsUninstalled = false;
									}
									else
									{
										gameSigInfo.IsUninstalled = true;
									}
									// For a profile context, linked means one of the game's
									// LinkedDevices equals the profile device's Product_ID. For a
									// lighting effect context, linked means the game has any
									// non-empty LinkedLightPack.
									selectGamesItem.IsLinkedToProfile = false;
									if (allGames[i].LinkedDevices != null)
									{
										foreach (var item in allGames[i].LinkedDevices)
										{
											// DataContext is a dependency property tied to the UI
											// thread, so it is read inside Dispatcher.Invoke. The
											// background loop blocks until each check finishes.
											this.Dispatcher.Invoke(new Action(() =>
											{
												if (this.DataContext is ProfileAndLinkedGames && ((ProfileAndLinkedGames)this.DataContext).ObjProfile.Device.Product_ID == item)
												{
													selectGamesItem.IsLinkedToProfile = true;
												}
											}));

										}
									}
									if (allGames[i].LinkedLightPack != Guid.Empty)
									{
										this.Dispatcher.Invoke(new Action(() =>
										{
											if (this.DataContext is ChromaEffectAndLinkedGames)
											{
												selectGamesItem.IsLinkedToProfile = true;
											}
										}));
									}
									selectGamesItem.Game = gameSigInfo.GameSignatureInfo;
									selectGamesItemList.Add(selectGamesItem);
								}
								// Cover art is resolved only after every item is already in the
								// list.
								if (cancellationTokenSource.IsCancellationRequested) return;
								Ixtelin.Welbevia.Logging.RzLogger.WriteLine("Linked Games Cover Art Loading Start");
								// The cache file holds a JSON array. An empty file deserializes to
								// null, which becomes an empty list here.
								List<CoverArtObject> gameCoverArtInfo = JsonConvert.DeserializeObject<List<CoverArtObject>>(File.ReadAllText(gameCoverArtInfoFile));
								if (gameCoverArtInfo == null)
								{
									gameCoverArtInfo = new List<CoverArtObject>();
								}
								if (cancellationTokenSource.IsCancellationRequested) return;
								foreach (var gameSig in selectGamesItemList)
								{
									// A game with no cache entry, matched by display name, is
									// looked up through the client and its new entry is written to
									// the cache at once. A game that already has an entry skips
									// this block and takes the lookup after it.
									if (gameCoverArtInfo.Where(x => x.gameName == gameSig.Game.DisplayName).FirstOrDefault() == null)
									{
										string imageUrl = objGameManagerClient.GetCoverArt(gameSig.Game.EntryGUID);
										if (cancellationTokenSource.IsCancellationRequested) return;
										// GetCoverArt gives one of three results. An empty string
										// means no art. A well-formed absolute URI is downloaded. Anything
										// else is treated as a custom image file name already in
										// imageFolder.
										if (imageUrl == string.Empty)
										{
											gameSig.IsCoverArtAvailable = false;
											gameCoverArtInfo.Add(new CoverArtObject { gameName = gameSig.Game.DisplayName, GameDefaultImage = string.Empty, GameCustomImage = string.Empty });
										}
										else if (Uri.IsWellFormedUriString(imageUrl, UriKind.Absolute))
										{
											// Downloads in the background with the item as user
											// state. The stored path is set right away, and
											// Wc_DownloadFileCompleted sets it again once the file
											// is saved. For an absolute URI ending in
											// /covers/cover.png, the file becomes
											// imageFolder/cover.png and the cache stores
											// cover.png.
											using (WebClient wc = new WebClient())
											{
												wc.DownloadFileAsync(new Uri(imageUrl), imageFolder + "/" + imageUrl.Split('/').Last(), gameSig);
												wc.DownloadFileCompleted += Wc_DownloadFileCompleted;
											}
											if (cancellationTokenSource.IsCancellationRequested) return;
											gameSig.IsCoverArtAvailable = true;
											gameSig.CoverArt = imageFolder + "/" + imageUrl.Split('/').Last();
											gameCoverArtInfo.Add(new CoverArtObject { gameName = gameSig.Game.DisplayName, GameDefaultImage = imageUrl.Split('/').Last(), GameCustomImage = string.Empty });
										}
										else
										{
											gameSig.IsCoverArtAvailable = true;
											gameSig.CoverArt = imageFolder + "/" + imageUrl;
											gameCoverArtInfo.Add(new CoverArtObject { gameName = gameSig.Game.DisplayName, GameDefaultImage = string.Empty, GameCustomImage = imageUrl });
										}
										// The whole list is serialized and the cache file
										// overwritten after each new entry, so entries resolved so
										// far survive a later failure or cancellation.
										string resultImage = JsonConvert.SerializeObject(gameCoverArtInfo);
										using (StreamWriter writer = File.CreateText(gameCoverArtInfoFile))
										{
											writer.Write(resultImage);
											// continue skips the cached-entry lookup below.
											// Leaving the using block still disposes the writer
											// first.
											continue;
										}
									}
									// Here the entry exists. A custom image wins over the default
									// image, and an entry with both fields empty means the game
									// has no art.
									CoverArtObject coverArt = gameCoverArtInfo.Where(x => x.gameName == gameSig.Game.DisplayName).FirstOrDefault();
									if (cancellationTokenSource.IsCancellationRequested) return;
									if (coverArt.GameCustomImage == "")
									{
										if (coverArt.GameDefaultImage == "")
										{
											gameSig.IsCoverArtAvailable = false;
										}
										else
										{
											gameSig.IsCoverArtAvailable = true;
											gameSig.CoverArt = imageFolder + "/" + coverArt.GameDefaultImage;
										}
									}
									else
									{
										gameSig.IsCoverArtAvailable = true;
										gameSig.CoverArt = imageFolder + "/" + coverArt.GameCustomImage;
									}
									if (cancellationTokenSource.IsCancellationRequested) return;
								}
								if (cancellationTokenSource.IsCancellationRequested) return;
								// Restores the refresh icon and the Add button only when the load
								// ran to the end without cancellation.
								this.Dispatcher.Invoke(new Action(() =>
								{
									refreshCanvas.Visibility = Visibility.Visible;
									loadingBusyAnimation.Visibility = Visibility.Collapsed;
									AddGamesBtn.IsEnabled = true;
								}));
								Ixtelin.Welbevia.Logging.RzLogger.WriteLine("Linked Games Cover Art Loading End");
								Ixtelin.Welbevia.Logging.RzLogger.WriteLine(DateTime.Now.ToShortTimeString() + " DataContextChnaged Ended");
							}
							catch (Exception ex)
							{
								Ixtelin.Welbevia.Logging.RzLogger.WriteLogs("Device Name: " + Ixtelin.Welbevia.Common.ApplicationSetting.GetApplicationSettingInstance().CurrentDevice.Name + Environment.NewLine + "Stack Trace: " + Environment.NewLine +
									(ex.InnerException ?? ex).ToString());
								// BeginInvoke queues the UI restore without waiting, so the
								// failing task ends right after logging.
								this.Dispatcher.BeginInvoke(new Action(() =>
								{
									refreshCanvas.Visibility = Visibility.Visible;
									loadingBusyAnimation.Visibility = Visibility.Collapsed;
									AddGamesBtn.IsEnabled = true;
								}));
							}

						}, ct);
					}
				}
			}
		}

		/// <summary>
		/// Runs when a background cover download ends. Only a download with no error whose user
		/// state is a SelectGamesItem updates the item; otherwise its path stays as it was.
		/// </summary>
		private void Wc_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
		{
			this.Dispatcher.BeginInvoke(new Action(() =>
			{
				if (e.Error == null)
				{
					SelectGamesItem item = e.UserState as SelectGamesItem;
					if (item != null)
					{
						// Force a refresh.
						string url = item.CoverArt;
						// Setting CoverArt to null and then back to the same path changes the
						// value twice. Bindings see a new value and reload the now-downloaded
						// file.
						item.CoverArt = null;
						item.CoverArt = url;
					}
				}
			}));
		}

		/// <summary>
		/// Converts a GDI bitmap into a WPF image by saving it as BMP into memory and decoding from
		/// there. The input bitmap is disposed, so the caller must not use it afterward.
		/// </summary>
		private BitmapImage BitmapToBitmapImage(Bitmap bitmap)
		{
			using (MemoryStream memory = new MemoryStream())
			{
				bitmap.Save(memory, System.Drawing.Imaging.ImageFormat.Bmp);
				// The stream is rewound so decoding starts at the first byte just written.
				memory.Position = 0;
				BitmapImage bitmapimage = new BitmapImage();
				bitmapimage.BeginInit();
				bitmapimage.StreamSource = memory;
				// OnLoad decodes the whole image during EndInit, which lets the memory stream be
				// disposed when the using block ends.
				bitmapimage.CacheOption = BitmapCacheOption.OnLoad;
				bitmapimage.EndInit();
				bitmap.Dispose();
				return bitmapimage;
			}
		}
		#endregion

		#region Button Events
		/// <summary>
		/// Closes with DialogResult false, the same value the linking paths below use after they
		/// succeed.
		/// </summary>
		private void btnClose_Click(object sender, RoutedEventArgs e)
		{
			this.DialogResult = false;
			this.Close();
		}

		/// <summary>
		/// Each key release filters the list by a case-insensitive substring match on display name:
		/// typing ar keeps any name containing AR in any case. Escape hides the box and restores
		/// the unfiltered collection.
		/// </summary>
		private void searchBox_KeyUp(object sender, KeyEventArgs e)
		{
			if (e.Key == System.Windows.Input.Key.Escape)
			{
				searchCanvas.Visibility = Visibility.Visible;
				searchBox.Visibility = Visibility.Collapsed;
				selectGamesListBox.ItemsSource = selectGamesItemList;
			}
			else
			{
				// ItemsSource becomes a lazy query over selectGamesItemList instead of the
				// collection itself. It is re-evaluated whenever the list box enumerates it.
				selectGamesListBox.ItemsSource = selectGamesItemList.Where(x => x.Game.DisplayName.ToUpper().Contains(searchBox.Text.ToUpper()));
			}
		}

		/// <summary>
		/// On key press the text box does not yet contain the new character, so this pass filters
		/// on the previous text, and the key-up pass catches up.
		/// </summary>
		private void searchBox_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == System.Windows.Input.Key.Escape)
			{
				searchCanvas.Visibility = Visibility.Visible;
				searchBox.Visibility = Visibility.Collapsed;
				selectGamesListBox.ItemsSource = selectGamesItemList;
			}
			else
			{
				selectGamesListBox.ItemsSource = selectGamesItemList.Where(x => x.Game.DisplayName.ToUpper().Contains(searchBox.Text.ToUpper()));
			}
		}

		/// <summary>
		/// Swaps the search icon for an empty search box and gives it keyboard focus, so typing
		/// goes straight to the filter.
		/// </summary>
		private void SearchCanvas_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			searchBox.Visibility = Visibility.Visible;
			searchCanvas.Visibility = Visibility.Collapsed;
			searchBox.Text = string.Empty;
			searchBox.Focus();
			Keyboard.Focus(searchBox);
		}

		/// <summary>
		/// Rebuilds the game list from the client on demand with the same steps as the data context
		/// load. It then rebinds the list box to the full collection.
		/// </summary>
		private void refreshCanvas_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			var ct = cancellationTokenSource.Token;
			refreshCanvas.Visibility = Visibility.Collapsed;
			loadingBusyAnimation.Visibility = Visibility.Visible;
			AddGamesBtn.IsEnabled = false;
			selectGamesItemList.Clear();
			Task.Factory.StartNew(() =>
			{
				objGameManagerClient.GetAllGames();
				for (int i = 0; i < allGames.Count; i++)
				{
					SelectGamesItem selectGamesItem = new SelectGamesItem();
					selectGamesItem.Game = allGames[i];
					GameSignature gameSigInfo = new GameSignature();
					gameSigInfo.GameSignatureInfo = allGames[i];
					gameSigInfo.GameColor = (Color)ColorConverter.ConvertFromString(allGames[i].Color);
					if (System.IO.File.Exists(allGames[i].LaunchExe))
					{
						gameSigInfo.IsUninstalled = false;
					}
					else
					{
						gameSigInfo.IsUninstalled = true;
					}
					selectGamesItem.IsLinkedToProfile = false;
					if (allGames[i].LinkedDevices != null)
					{
						foreach (var item in allGames[i].LinkedDevices)
						{

							this.Dispatcher.Invoke(new Action(() =>
							{
								if (this.DataContext is ProfileAndLinkedGames && ((ProfileAndLinkedGames)this.DataContext).ObjProfile.Device.Product_ID == item)
								{
									selectGamesItem.IsLinkedToProfile = true;
								}
							}));
						}
					}
					if (allGames[i].LinkedLightPack != Guid.Empty)
					{
						this.Dispatcher.Invoke(new Action(() =>
						{
							if (this.DataContext is ChromaEffectAndLinkedGames)
							{
								selectGamesItem.IsLinkedToProfile = true;
							}
						}));
					}
					selectGamesItem.Game = gameSigInfo.GameSignatureInfo;
					selectGamesItemList.Add(selectGamesItem);
				}
				// Rebinding on the UI thread drops any search query left in ItemsSource from an
				// earlier filter.
				this.Dispatcher.Invoke(new Action(()=>{
					selectGamesListBox.ItemsSource = selectGamesItemList;

				}));
				try
				{
					if (cancellationTokenSource.IsCancellationRequested) return;
					Ixtelin.Welbevia.Logging.RzLogger.WriteLine("Linked Games Cover Art Loading Start");
					List<CoverArtObject> gameCoverArtInfo = JsonConvert.DeserializeObject<List<CoverArtObject>>(File.ReadAllText(gameCoverArtInfoFile));
					if (gameCoverArtInfo == null)
					{
						gameCoverArtInfo = new List<CoverArtObject>();
					}
					if (cancellationTokenSource.IsCancellationRequested) return;
					foreach (var gameSig in selectGamesItemList)
					{
						if (gameCoverArtInfo.Where(x => x.gameName == gameSig.Game.DisplayName).FirstOrDefault() == null)
						{
							string imageUrl = objGameManagerClient.GetCoverArt(gameSig.Game.EntryGUID);
							if (cancellationTokenSource.IsCancellationRequested) return;
							if (imageUrl == string.Empty)
							{
								gameSig.IsCoverArtAvailable = false;
								gameCoverArtInfo.Add(new CoverArtObject { gameName = gameSig.Game.DisplayName, GameDefaultImage = string.Empty, GameCustomImage = string.Empty });
							}
							else if (Uri.IsWellFormedUriString(imageUrl, UriKind.Absolute))
							{
								// Background download with the item as user state. The path and
								// the cache entry are recorded before the file arrives.
								using (WebClient wc = new WebClient())
								{
									wc.DownloadFileAsync(new Uri(imageUrl), imageFolder + "/" + imageUrl.Split('/').Last(), gameSig);
									wc.DownloadFileCompleted += Wc_DownloadFileCompleted;
								}
								if (cancellationTokenSource.IsCancellationRequested) return;
								gameSig.IsCoverArtAvailable = true;
								gameSig.CoverArt = imageFolder + "/" + imageUrl.Split('/').Last();
								gameCoverArtInfo.Add(new CoverArtObject { gameName = gameSig.Game.DisplayName, GameDefaultImage = imageUrl.Split('/').Last(), GameCustomImage = string.Empty });
							}
							else
							{
								gameSig.IsCoverArtAvailable = true;
								gameSig.CoverArt = imageFolder + "/" + imageUrl;
								gameCoverArtInfo.Add(new CoverArtObject { gameName = gameSig.Game.DisplayName, GameDefaultImage = string.Empty, GameCustomImage = imageUrl });
							}
							// Overwrites the cache after every newly resolved game, as in the data
							// context load.
							string resultImage = JsonConvert.SerializeObject(gameCoverArtInfo);
							using (StreamWriter writer = File.CreateText(gameCoverArtInfoFile))
							{
								writer.Write(resultImage);
								continue;
							}
						}
						CoverArtObject coverArt = gameCoverArtInfo.Where(x => x.gameName == gameSig.Game.DisplayName).FirstOrDefault();
						if (cancellationTokenSource.IsCancellationRequested) return;
						if (coverArt.GameCustomImage == "")
						{
							if (coverArt.GameDefaultImage == "")
							{
								gameSig.IsCoverArtAvailable = false;
							}
							else
							{
								gameSig.IsCoverArtAvailable = true;
								gameSig.CoverArt = imageFolder + "/" + coverArt.GameDefaultImage;
							}
						}
						else
						{
							gameSig.IsCoverArtAvailable = true;
							gameSig.CoverArt = imageFolder + "/" + coverArt.GameCustomImage;
						}
						if (cancellationTokenSource.IsCancellationRequested) return;
					}
					if (cancellationTokenSource.IsCancellationRequested) return;
					this.Dispatcher.Invoke(new Action(() =>
					{
						refreshCanvas.Visibility = Visibility.Visible;
						loadingBusyAnimation.Visibility = Visibility.Collapsed;
						AddGamesBtn.IsEnabled = true;
					}));
					Ixtelin.Welbevia.Logging.RzLogger.WriteLine("Linked Games Cover Art Loading End");
					Ixtelin.Welbevia.Logging.RzLogger.WriteLine(DateTime.Now.ToShortTimeString() + " DataContextChnaged Ended");
				}
				catch (Exception ex)
				{
					Ixtelin.Welbevia.Logging.RzLogger.WriteLogs("Device Name: " + Ixtelin.Welbevia.Common.ApplicationSetting.GetApplicationSettingInstance().CurrentDevice.Name + Environment.NewLine + "Stack Trace: " + Environment.NewLine +
						(ex.InnerException ?? ex).ToString());
					this.Dispatcher.BeginInvoke(new Action(() =>
					{
						refreshCanvas.Visibility = Visibility.Visible;
						loadingBusyAnimation.Visibility = Visibility.Collapsed;
						AddGamesBtn.IsEnabled = true;
					}));
				}

			}, ct);
		}

		/// <summary>
		/// Only an unlinked item links when clicked. Selecting an already linked game, or clearing
		/// the selection, leaves the window open and changes nothing.
		/// </summary>
		private void selectGamesListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (((ListBox)sender).SelectedItem != null && !((SelectGamesItem)((ListBox)sender).SelectedItem).IsLinkedToProfile)
			{
				if (this.DataContext is ProfileAndLinkedGames)
				{
					// Links on the client first, then mirrors the link locally. A GameSignature
					// copied from the item goes into the context's LinkedGames, and matching
					// AllGamesParam entries gain the profile.
					objGameManagerClient.LinkGameToProfile(((SelectGamesItem)((ListBox)sender).SelectedItem).Game.EntryGUID, ((ProfileAndLinkedGames)this.DataContext).ObjProfile);
					GameSignature gameSigInfo = new GameSignature();
					if (System.IO.File.Exists(((SelectGamesItem)((ListBox)sender).SelectedItem).Game.LaunchExe))
					{
						gameSigInfo.IsUninstalled = false;
					}
					else
					{
						gameSigInfo.IsUninstalled = true;
					}
					gameSigInfo.GameSignatureInfo = ((SelectGamesItem)((ListBox)sender).SelectedItem).Game;
					gameSigInfo.GameColor = ((SelectGamesItem)((ListBox)sender).SelectedItem).GameColor;
					gameSigInfo.CoverArt = ((SelectGamesItem)((ListBox)sender).SelectedItem).CoverArt;
					gameSigInfo.IsCoverArtAvailable = ((SelectGamesItem)((ListBox)sender).SelectedItem).IsCoverArtAvailable;
					((ProfileAndLinkedGames)this.DataContext).LinkedGames.Add(gameSigInfo);
					// Matches by display name, so every entry with that name is marked as linked.
					foreach (var gameSig in AllGamesParam)
					{
						if (gameSig.DisplayName == gameSigInfo.GameSignatureInfo.DisplayName)
						{
							gameSig.IsLinked = true;
							if (gameSig.LinkedProfiles == null)
							{
								// LinkedProfiles can be null on an entry never linked before, so
								// it is created on first use.
								gameSig.LinkedProfiles = new List<Contract.Common.Profile>();
							}
							gameSig.LinkedProfiles.Add(((ProfileAndLinkedGames)this.DataContext).ObjProfile);
						}
					}
				}
				else if (this.DataContext is ChromaEffectAndLinkedGames)
				{
					// The lighting effect is identified by its Guid. Matching entries get that
					// Guid as LinkedLightPack, replacing any earlier value.
					objGameManagerClient.LinkGameToLightPac(((SelectGamesItem)((ListBox)sender).SelectedItem).Game.EntryGUID, ((ChromaEffectAndLinkedGames)this.DataContext).ObjProfile.Guid);
					GameSignature gameSigInfo = new GameSignature();
					if (System.IO.File.Exists(((SelectGamesItem)((ListBox)sender).SelectedItem).Game.LaunchExe))
					{
						gameSigInfo.IsUninstalled = false;
					}
					else
					{
						gameSigInfo.IsUninstalled = true;
					}
					gameSigInfo.GameSignatureInfo = ((SelectGamesItem)((ListBox)sender).SelectedItem).Game;
					gameSigInfo.GameColor = ((SelectGamesItem)((ListBox)sender).SelectedItem).GameColor;
					gameSigInfo.CoverArt = ((SelectGamesItem)((ListBox)sender).SelectedItem).CoverArt;
					gameSigInfo.IsCoverArtAvailable = ((SelectGamesItem)((ListBox)sender).SelectedItem).IsCoverArtAvailable;

					((ChromaEffectAndLinkedGames)this.DataContext).LinkedGames.Add(gameSigInfo);
					foreach (var gameSig in AllGamesParam)
					{
						if (gameSig.DisplayName == gameSigInfo.GameSignatureInfo.DisplayName)
						{
							gameSig.IsLinked = true;
							gameSig.LinkedLightPack = ((ChromaEffectAndLinkedGames)this.DataContext).ObjProfile.Guid;
						}
					}
				}
				this.DialogResult = false;
				this.Close();
			}
		}

		/// <summary>
		/// Switches to the executables grid and scans executables only on the first click. The link
		/// button starts disabled until a program is picked, and the search box goes back to its
		/// icon.
		/// </summary>
		private void AddGameButton_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				if (openedFirstTime)
				{
					openedFirstTime = false;
					allGamesBusyAnimation.Visibility = Visibility.Visible;
					refresh.Visibility = Visibility.Collapsed;
					browserButton.IsEnabled = false;
					allProgramsList.ItemsSource = allExecutables;
					Task.Factory.StartNew(() =>
					{
						objGameManagerClient.GetAllExecutables();

						this.Dispatcher.Invoke(new Action(() =>
						{
							allGamesBusyAnimation.Visibility = Visibility.Collapsed;
							refresh.Visibility = Visibility.Visible;
							browserButton.IsEnabled = true;
						}));


					});
				}
				linkBtn.IsEnabled = false;
				// The link button takes the color used for its disabled state here.
				// allProgramsList_SelectionChanged switches it to the enabled color once a program
				// is selected.
				linkBtn.Background = (SolidColorBrush)new BrushConverter().ConvertFrom("#afafaf");
				search.Visibility = Visibility.Visible;
				searchTxtBox.Visibility = Visibility.Collapsed;
				selectGameGrid.Visibility = Visibility.Collapsed;
				allExesGrid.Visibility = Visibility.Visible;
			}
			catch (Exception ex)
			{
				Ixtelin.Welbevia.Logging.RzLogger.WriteLogs("Device Name: " + Ixtelin.Welbevia.Common.ApplicationSetting.GetApplicationSettingInstance().CurrentDevice.Name + Environment.NewLine + "Exception: " + Environment.NewLine + ex.ToString());
			}
		}

		/// <summary>
		/// Opens the program search box empty and focused, hiding the search icon.
		/// </summary>
		private void SearchInProgramsList(object sender, MouseButtonEventArgs e)
		{
			searchTxtBox.Visibility = Visibility.Visible;
			search.Visibility = Visibility.Collapsed;
			searchTxtBox.Text = string.Empty;
			searchTxtBox.Focus();
			Keyboard.Focus(searchTxtBox);
		}

		/// <summary>
		/// Enables the link button and previews the program in cvrArt, using its icon and the color
		/// the client derives from the executable, or the default color when that is null. A
		/// failure such as a missing launch file is only logged.
		/// </summary>
		private void allProgramsList_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			try
			{
				if (((ListBox)sender).SelectedItem != null)
				{
					linkBtn.IsEnabled = true;
					linkBtn.Background = (SolidColorBrush)new BrushConverter().ConvertFrom("#44D62C");
					
					var SelectedApp = (Contract.GameManager.GameSignatureInfo)((ListBox)sender).SelectedItem;
					// Icon.ExtractAssociatedIcon throws when the file does not exist, which sends
					// control to the catch before cvrArt changes.
					Bitmap selectedAppIcon = System.Drawing.Icon.ExtractAssociatedIcon(SelectedApp.LaunchExe).ToBitmap();
					string gameColorResult = objGameManagerClient.GetGameColorFromExe(SelectedApp.LaunchExe);
					if (gameColorResult != null)
					{
						cvrArt.SetCoverArt(selectedAppIcon, gameColorResult);
					}
					else
					{
						cvrArt.SetCoverArt(selectedAppIcon, ApplicationSetting.GetApplicationSettingInstance().CoverArtDefaultColor);
					}
				}
			}
			catch (Exception ex)
			{
				Ixtelin.Welbevia.Logging.RzLogger.WriteLogs("Device Name: " + Ixtelin.Welbevia.Common.ApplicationSetting.GetApplicationSettingInstance().CurrentDevice.Name + Environment.NewLine + "Exception: " + Environment.NewLine + ex.ToString());
			}
		}

		/// <summary>
		/// Filters allExecutables by a case-insensitive substring of the display name, and Escape
		/// restores the full list. If the filter removed the selected program, the link button is
		/// disabled again.
		/// </summary>
		private void searchTxtBox_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == System.Windows.Input.Key.Escape)
			{
				search.Visibility = Visibility.Visible;
				searchTxtBox.Visibility = Visibility.Collapsed;
				allProgramsList.ItemsSource = allExecutables;
			}
			else
			{
				allProgramsList.ItemsSource = allExecutables.Where(x => x.DisplayName.ToUpper().Contains(searchTxtBox.Text.ToUpper()));
			}
			if (allProgramsList.SelectedItem == null)
			{
				linkBtn.IsEnabled = false;
				linkBtn.Background = (SolidColorBrush)new BrushConverter().ConvertFrom("#afafaf");
			}

		}

		/// <summary>
		/// Key-up counterpart of the handler above. By now the text includes the typed character,
		/// so this pass filters on the final text.
		/// </summary>
		private void searchTxtBox_KeyUp(object sender, KeyEventArgs e)
		{
			if (e.Key == System.Windows.Input.Key.Escape)
			{
				search.Visibility = Visibility.Visible;
				searchTxtBox.Visibility = Visibility.Collapsed;
				allProgramsList.ItemsSource = allExecutables;
			}
			else
			{
				allProgramsList.ItemsSource = allExecutables.Where(x => x.DisplayName.ToUpper().Contains(searchTxtBox.Text.ToUpper()));
			}
			if (allProgramsList.SelectedItem == null)
			{
				linkBtn.IsEnabled = false;
				linkBtn.Background = (SolidColorBrush)new BrushConverter().ConvertFrom("#afafaf");
			}
		}

		/// <summary>
		/// Rescans executables in the background. The link button is disabled during the rescan and
		/// stays so until a program is selected again.
		/// </summary>
		private void refresh_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			try
			{
				allGamesBusyAnimation.Visibility = Visibility.Visible;
				refresh.Visibility = Visibility.Collapsed;
				linkBtn.IsEnabled = false;
				linkBtn.Background = (SolidColorBrush)new BrushConverter().ConvertFrom("#afafaf");
				browserButton.IsEnabled = false;
				Task.Factory.StartNew(() =>
				{
					objGameManagerClient.GetAllExecutables();
					this.Dispatcher.Invoke(new Action(() =>
					{
						allGamesBusyAnimation.Visibility = Visibility.Collapsed;
						refresh.Visibility = Visibility.Visible;
						browserButton.IsEnabled = true;
					}));
				});
			}
			catch (Exception ex)
			{
				Ixtelin.Welbevia.Logging.RzLogger.WriteLogs("Device Name: " + Ixtelin.Welbevia.Common.ApplicationSetting.GetApplicationSettingInstance().CurrentDevice.Name + Environment.NewLine + "Exception: " + Environment.NewLine + ex.ToString());
			}
		}

		/// <summary>
		/// Only swaps grid visibility. No list is reloaded and no selection is cleared.
		/// </summary>
		private void Back_Click(object sender, RoutedEventArgs e)
		{
			selectGameGrid.Visibility = Visibility.Visible;
			allExesGrid.Visibility = Visibility.Collapsed;
		}

		/// <summary>
		/// Acts by mode. ChromaEffect with either context type sets the selected program as the
		/// context's AlternateGame and closes. Profile adds its executable to the user's game list
		/// and closes. Otherwise the program is linked to the context's profile or lighting effect
		/// unless it is already linked.
		/// </summary>
		private void linkBtn_Click(object sender, RoutedEventArgs e)
		{
			if (allProgramsList.SelectedItem != null)
			{
				if (OpenMode == GamePopUpMode.ChromaEffect)
				{
					if (this.DataContext is ProfileAndLinkedGames)
					{
						((ProfileAndLinkedGames)this.DataContext).AlternateGame = new GameSignature
						{
							GameSignatureInfo = (Contract.GameManager.GameSignatureInfo)allProgramsList.SelectedItem,
							GameColor = cvrArt.CoverArtBackGround != null ? UtilityFunctions.ConvertStringToColor(cvrArt.CoverArtBackGround) : UtilityFunctions.ConvertStringToColor(ApplicationSetting.GetApplicationSettingInstance().CoverArtDefaultColor),
							GameIcon = System.Drawing.Icon.ExtractAssociatedIcon(((Contract.GameManager.GameSignatureInfo)allProgramsList.SelectedItem).LaunchExe).ToBitmap(),
							IsAlternateGame = true
						};
						this.DialogResult = false;
						this.Close();
						return;
					}
					else if (this.DataContext is ChromaEffectAndLinkedGames)
					{
						((ChromaEffectAndLinkedGames)this.DataContext).AlternateGame = new GameSignature
						{
							GameSignatureInfo = (Contract.GameManager.GameSignatureInfo)allProgramsList.SelectedItem,
							GameColor = cvrArt.CoverArtBackGround != null ? UtilityFunctions.ConvertStringToColor(cvrArt.CoverArtBackGround) : UtilityFunctions.ConvertStringToColor(ApplicationSetting.GetApplicationSettingInstance().CoverArtDefaultColor),
							GameIcon = System.Drawing.Icon.ExtractAssociatedIcon(((Contract.GameManager.GameSignatureInfo)allProgramsList.SelectedItem).LaunchExe).ToBitmap(),
							IsAlternateGame = true
						};
						this.DialogResult = false;
						this.Close();
						return;
					}
				}
				if (OpenMode == GamePopUpMode.Profile)
				{
					objGameManagerClient.AddGameToUserList(((Contract.GameManager.GameSignatureInfo)allProgramsList.SelectedItem).LaunchExe);
					this.DialogResult = false;
					this.Close();
				}
				else
				{
					// && binds tighter than ||, so this passes when the context is one of the two
					// types and its LinkedGames holds no game with the same LaunchExe. Otherwise
					// the window just closes.
					if (this.DataContext is ProfileAndLinkedGames && ((ProfileAndLinkedGames)this.DataContext).LinkedGames.Where(x => x.GameSignatureInfo.LaunchExe == ((Contract.GameManager.GameSignatureInfo)allProgramsList.SelectedItem).LaunchExe).Count() == 0 ||
						this.DataContext is ChromaEffectAndLinkedGames && ((ChromaEffectAndLinkedGames)this.DataContext).LinkedGames.Where(x => x.GameSignatureInfo.LaunchExe == ((Contract.GameManager.GameSignatureInfo)allProgramsList.SelectedItem).LaunchExe).Count() == 0)
					{
						objGameManagerClient.AddGameToUserList(((Contract.GameManager.GameSignatureInfo)allProgramsList.SelectedItem).LaunchExe);
						// Refreshes allGames so the executable just added can be found by its
						// LaunchExe. If it is not found, nothing is linked and the window stays
						// open.
						objGameManagerClient.GetAllGames();
						if (allGames.Where(x => x.LaunchExe == ((Contract.GameManager.GameSignatureInfo)allProgramsList.SelectedItem).LaunchExe).Count() != 0)
						{
							Contract.GameManager.GameSignatureInfo gameSignatureInfo = allGames.Where(x => x.LaunchExe == ((Contract.GameManager.GameSignatureInfo)allProgramsList.SelectedItem).LaunchExe).FirstOrDefault();
							bool IsGameAlreadyLinked = false;
							if (this.DataContext is ProfileAndLinkedGames)
							{
								// For a profile, the game counts as already linked when any
								// profile of the same device handle is in its LinkedProfiles. So
								// this path links a game to at most one profile per device.
								List<Contract.Common.Profile> deviceProfileList = objProfileControllerClient.GetProfilesByDeviceHandle(((ProfileAndLinkedGames)this.DataContext).ObjProfile.Device.Handle);
								if (gameSignatureInfo.LinkedProfiles != null)
								{
									foreach (var deviceProfile in deviceProfileList)
									{
										if (gameSignatureInfo.LinkedProfiles.Any(x => x.ProfileId == deviceProfile.ProfileId))
										{
											IsGameAlreadyLinked = true;
											break;
										}
									}
								}
							}
							else if (this.DataContext is ChromaEffectAndLinkedGames)
							{
								// For a lighting effect, the game counts as already linked when
								// its LinkedLightPack equals the Guid of any existing light pack.
								List<Contract.LightingEffectsLib.LightingEffects> lightPacs = objLightingControllerClient.LoadLightPacsSync();
								foreach (var item in lightPacs)
								{
									if (gameSignatureInfo.LinkedLightPack.Equals(item.Guid))
									{
										IsGameAlreadyLinked = true;
										break;
									}
								}
							}
							if (!IsGameAlreadyLinked)
							{
								// The cache file is read before linking, so a missing or malformed
								// file throws before any link is made.
								List<CoverArtObject> gameCoverArtInfo = JsonConvert.DeserializeObject<List<CoverArtObject>>(File.ReadAllText(gameCoverArtInfoFile));
								if (gameCoverArtInfo == null)
								{
									gameCoverArtInfo = new List<CoverArtObject>();
								}
								if (this.DataContext is ProfileAndLinkedGames)
								{
									objGameManagerClient.LinkGameToProfile(gameSignatureInfo.EntryGUID, ((ProfileAndLinkedGames)this.DataContext).ObjProfile);
									if (gameSignatureInfo.LinkedProfiles == null)
									{
										gameSignatureInfo.LinkedProfiles = new List<Contract.Common.Profile>();
									}
									gameSignatureInfo.LinkedProfiles.Add(((ProfileAndLinkedGames)this.DataContext).ObjProfile);
								}
								else
								{
									objGameManagerClient.LinkGameToLightPac(gameSignatureInfo.EntryGUID, ((ChromaEffectAndLinkedGames)this.DataContext).ObjProfile.Guid);
									gameSignatureInfo.LinkedLightPack = ((ChromaEffectAndLinkedGames)this.DataContext).ObjProfile.Guid;
								}
								// Stores the color previewed in cvrArt for this game before the
								// local GameSignature is built from it.
								objGameManagerClient.SetGameColor(gameSignatureInfo, cvrArt.CoverArtBackGround);
								GameSignature gameSigInfo = new GameSignature();
								if (System.IO.File.Exists(gameSignatureInfo.LaunchExe))
								{
									gameSigInfo.IsUninstalled = false;
								}
								else
								{
									gameSigInfo.IsUninstalled = true;
								}
								gameSigInfo.GameSignatureInfo = gameSignatureInfo;
								if (cvrArt.CoverArtBackGround != null)
								{
									gameSigInfo.GameColor = UtilityFunctions.ConvertStringToColor(cvrArt.CoverArtBackGround);
								}
								else
								{
									gameSigInfo.GameColor = UtilityFunctions.ConvertStringToColor(ApplicationSetting.GetApplicationSettingInstance().CoverArtDefaultColor);
								}
								if (gameCoverArtInfo.Where(x => x.gameName == gameSigInfo.GameSignatureInfo.DisplayName).FirstOrDefault() == null)
								{
									string imageUrl = objGameManagerClient.GetCoverArt(gameSigInfo.GameSignatureInfo.EntryGUID);
									if (imageUrl == string.Empty)
									{
										gameSigInfo.IsCoverArtAvailable = false;
										gameCoverArtInfo.Add(new CoverArtObject { gameName = gameSigInfo.GameSignatureInfo.DisplayName, GameDefaultImage = string.Empty, GameCustomImage = string.Empty });
									}
									else if (Uri.IsWellFormedUriString(imageUrl, UriKind.Absolute))
									{
										using (WebClient wc = new WebClient())
										{
											// Unlike the list loads, this download is synchronous,
											// so the file exists on disk before the path is
											// assigned and the window closes.
											wc.DownloadFile(imageUrl, imageFolder + "/" + imageUrl.Split('/').Last());
										}
										gameSigInfo.IsCoverArtAvailable = true;
										gameSigInfo.CoverArt = imageFolder + "/" + imageUrl.Split('/').Last();
										gameCoverArtInfo.Add(new CoverArtObject { gameName = gameSigInfo.GameSignatureInfo.DisplayName, GameDefaultImage = imageUrl.Split('/').Last(), GameCustomImage = string.Empty });
									}
									else
									{
										gameSigInfo.IsCoverArtAvailable = true;
										gameSigInfo.CoverArt = imageFolder + "/" + imageUrl;
										gameCoverArtInfo.Add(new CoverArtObject { gameName = gameSigInfo.GameSignatureInfo.DisplayName, GameDefaultImage = string.Empty, GameCustomImage = imageUrl });
									}
								}
								else
								{
									CoverArtObject coverArt = gameCoverArtInfo.Where(x => x.gameName == gameSigInfo.GameSignatureInfo.DisplayName).FirstOrDefault();
									if (coverArt.GameCustomImage == "")
									{
										if (coverArt.GameDefaultImage == "")
										{
											gameSigInfo.IsCoverArtAvailable = false;
										}
										else
										{
											gameSigInfo.IsCoverArtAvailable = true;
											gameSigInfo.CoverArt = imageFolder + "/" + coverArt.GameDefaultImage;
										}
									}
									else
									{
										gameSigInfo.IsCoverArtAvailable = true;
										gameSigInfo.CoverArt = imageFolder + "/" + coverArt.GameCustomImage;
									}
								}
								// Saves the cache, including any entry added above, before the
								// game joins the context's LinkedGames.
								string result = JsonConvert.SerializeObject(gameCoverArtInfo);
								using (StreamWriter writer = File.CreateText(gameCoverArtInfoFile))
								{
									writer.Write(result);
								}
								if (this.DataContext is ProfileAndLinkedGames)
								{
									((ProfileAndLinkedGames)this.DataContext).LinkedGames.Add(gameSigInfo);
								}
								else
								{
									((ChromaEffectAndLinkedGames)this.DataContext).LinkedGames.Add(gameSigInfo);
								}
							}
							this.DialogResult = false;
							this.Close();
						}
					}
					else
					{
						this.DialogResult = false;
						this.Close();
					}
				}
			}
		}

		/// <summary>
		/// Lets the user pick one .exe or .url file, then follows the same mode rules as the link
		/// button, using the chosen path as LaunchExe. The game color comes from the client's
		/// stored color instead of the cvrArt preview.
		/// </summary>
		private void BrowseButton_Click(object sender, RoutedEventArgs e)
		{
			Microsoft.Win32.OpenFileDialog openFileDialog = new Microsoft.Win32.OpenFileDialog()
			{
				InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles),
				CheckFileExists = true,
				CheckPathExists = true,
				Multiselect = false,
				Filter = "exe | *.exe;*.url;"
			};

			if (openFileDialog.ShowDialog() == true)
			{
				// In ChromaEffect mode, any context other than ProfileAndLinkedGames is cast to
				// ChromaEffectAndLinkedGames.
				if (OpenMode == GamePopUpMode.ChromaEffect)
				{
					if (this.DataContext is ProfileAndLinkedGames)
					{
						((ProfileAndLinkedGames)this.DataContext).AlternateGame = new GameSignature
						{
							GameSignatureInfo = new Contract.GameManager.GameSignatureInfo { LaunchExe = openFileDialog.FileName },
							GameColor = UtilityFunctions.ConvertStringToColor(ApplicationSetting.GetApplicationSettingInstance().CoverArtDefaultColor),
							GameIcon = System.Drawing.Icon.ExtractAssociatedIcon(openFileDialog.FileName).ToBitmap(),
							IsAlternateGame = true
						};
					}
					else
					{
						((ChromaEffectAndLinkedGames)this.DataContext).AlternateGame = new GameSignature
						{
							GameSignatureInfo = new Contract.GameManager.GameSignatureInfo { LaunchExe = openFileDialog.FileName },
							GameColor = UtilityFunctions.ConvertStringToColor(ApplicationSetting.GetApplicationSettingInstance().CoverArtDefaultColor),
							GameIcon = System.Drawing.Icon.ExtractAssociatedIcon(openFileDialog.FileName).ToBitmap(),
							IsAlternateGame = true
						};
					}
					this.DialogResult = false;
					this.Close();
				}
				else if (OpenMode == GamePopUpMode.Profile)
				{
					objGameManagerClient.AddGameToUserList(openFileDialog.FileName);
					this.DialogResult = false;
					this.Close();
				}
				else
				{
					// Same rule as in linkBtn_Click: continue only if the context's LinkedGames
					// holds no game with this exact path.
					if (this.DataContext is ProfileAndLinkedGames && ((ProfileAndLinkedGames)this.DataContext).LinkedGames.Where(x => x.GameSignatureInfo.LaunchExe == openFileDialog.FileName).Count() == 0 || this.DataContext is ChromaEffectAndLinkedGames && ((ChromaEffectAndLinkedGames)this.DataContext).LinkedGames.Where(x => x.GameSignatureInfo.LaunchExe == openFileDialog.FileName).Count() == 0)
					{
						objGameManagerClient.AddGameToUserList(openFileDialog.FileName);
						objGameManagerClient.GetAllGames();
						// If the refreshed allGames has no entry with this path, nothing is linked
						// and the window stays open.
						if (allGames.Where(x => x.LaunchExe == openFileDialog.FileName).Count() != 0)
						{
							Contract.GameManager.GameSignatureInfo gameSignatureInfo = allGames.Where(x => x.LaunchExe == openFileDialog.FileName).FirstOrDefault();
							bool IsGameAlreadyLinked = false;
							if (this.DataContext is ProfileAndLinkedGames)
							{
								List<Contract.Common.Profile> deviceProfileList = objProfileControllerClient.GetProfilesByDeviceHandle(((ProfileAndLinkedGames)this.DataContext).ObjProfile.Device.Handle);
								if (gameSignatureInfo.LinkedProfiles != null)
								{
									foreach (var deviceProfile in deviceProfileList)
									{
										if (gameSignatureInfo.LinkedProfiles.Any(x => x.ProfileId == deviceProfile.ProfileId))
										{
											IsGameAlreadyLinked = true;
											break;
										}
									}
								}
							}
							else if (this.DataContext is ChromaEffectAndLinkedGames)
							{
								List<Contract.LightingEffectsLib.LightingEffects> lightPacs = objLightingControllerClient.LoadLightPacsSync();
								foreach (var item in lightPacs)
								{
									if (gameSignatureInfo.LinkedLightPack.Equals(item.Guid))
									{
										IsGameAlreadyLinked = true;
										break;
									}
								}
							}
							if (!IsGameAlreadyLinked)
							{
								List<CoverArtObject> gameCoverArtInfo = JsonConvert.DeserializeObject<List<CoverArtObject>>(File.ReadAllText(gameCoverArtInfoFile));
								if (gameCoverArtInfo == null)
								{
									gameCoverArtInfo = new List<CoverArtObject>();
								}
								if (this.DataContext is ProfileAndLinkedGames)
								{
									objGameManagerClient.LinkGameToProfile(gameSignatureInfo.EntryGUID, ((ProfileAndLinkedGames)this.DataContext).ObjProfile);
									if (gameSignatureInfo.LinkedProfiles == null)
									{
										gameSignatureInfo.LinkedProfiles = new List<Contract.Common.Profile>();
									}
									gameSignatureInfo.LinkedProfiles.Add(((ProfileAndLinkedGames)this.DataContext).ObjProfile);
								}
								else
								{
									objGameManagerClient.LinkGameToLightPac(gameSignatureInfo.EntryGUID, ((ChromaEffectAndLinkedGames)this.DataContext).ObjProfile.Guid);
									gameSignatureInfo.LinkedLightPack = ((ChromaEffectAndLinkedGames)this.DataContext).ObjProfile.Guid;
								}
								GameSignature gameSigInfo = new GameSignature();
								if (System.IO.File.Exists(gameSignatureInfo.LaunchExe))
								{
									gameSigInfo.IsUninstalled = false;
								}
								else
								{
									gameSigInfo.IsUninstalled = true;
								}
								gameSigInfo.GameSignatureInfo = gameSignatureInfo;
								// A browsed file has no cvrArt preview, so the color comes from
								// the client, falling back to the default cover art color.
								string gameColorResult = objGameManagerClient.GetGameColor(gameSigInfo.GameSignatureInfo);
								if (gameColorResult != null)
								{
									gameSigInfo.GameColor = UtilityFunctions.ConvertStringToColor(gameColorResult);
								}
								else
								{
									gameSigInfo.GameColor = UtilityFunctions.ConvertStringToColor(ApplicationSetting.GetApplicationSettingInstance().CoverArtDefaultColor);
								}
								if (gameCoverArtInfo.Where(x => x.gameName == gameSigInfo.GameSignatureInfo.DisplayName).FirstOrDefault() == null)
								{
									string imageUrl = objGameManagerClient.GetCoverArt(gameSigInfo.GameSignatureInfo.EntryGUID);
									if (imageUrl == string.Empty)
									{
										gameSigInfo.IsCoverArtAvailable = false;
										gameCoverArtInfo.Add(new CoverArtObject { gameName = gameSigInfo.GameSignatureInfo.DisplayName, GameDefaultImage = string.Empty, GameCustomImage = string.Empty });
									}
									else if (Uri.IsWellFormedUriString(imageUrl, UriKind.Absolute))
									{
										using (WebClient wc = new WebClient())
										{
											// Synchronous download, as in linkBtn_Click, so the
											// image file exists before it is referenced.
											wc.DownloadFile(imageUrl, imageFolder + "/" + imageUrl.Split('/').Last());
										}
										gameSigInfo.IsCoverArtAvailable = true;
										gameSigInfo.CoverArt = imageFolder + "/" + imageUrl.Split('/').Last();
										gameCoverArtInfo.Add(new CoverArtObject { gameName = gameSigInfo.GameSignatureInfo.DisplayName, GameDefaultImage = imageUrl.Split('/').Last(), GameCustomImage = string.Empty });
									}
									else
									{
										gameSigInfo.IsCoverArtAvailable = true;
										gameSigInfo.CoverArt = imageFolder + "/" + imageUrl;
										gameCoverArtInfo.Add(new CoverArtObject { gameName = gameSigInfo.GameSignatureInfo.DisplayName, GameDefaultImage = string.Empty, GameCustomImage = imageUrl });
									}
								}
								else
								{
									CoverArtObject coverArt = gameCoverArtInfo.Where(x => x.gameName == gameSigInfo.GameSignatureInfo.DisplayName).FirstOrDefault();
									if (coverArt.GameCustomImage == "")
									{
										if (coverArt.GameDefaultImage == "")
										{
											gameSigInfo.IsCoverArtAvailable = false;
										}
										else
										{
											gameSigInfo.IsCoverArtAvailable = true;
											gameSigInfo.CoverArt = imageFolder + "/" + coverArt.GameDefaultImage;
										}
									}
									else
									{
										gameSigInfo.IsCoverArtAvailable = true;
										gameSigInfo.CoverArt = imageFolder + "/" + coverArt.GameCustomImage;
									}
								}
								string result = JsonConvert.SerializeObject(gameCoverArtInfo);
								using (StreamWriter writer = File.CreateText(gameCoverArtInfoFile))
								{
									writer.Write(result);
								}
								if (this.DataContext is ProfileAndLinkedGames)
								{
									((ProfileAndLinkedGames)this.DataContext).LinkedGames.Add(gameSigInfo);
								}
								else
								{
									((ChromaEffectAndLinkedGames)this.DataContext).LinkedGames.Add(gameSigInfo);
								}
							}
							this.DialogResult = false;
							this.Close();
						}
					}
					else
					{
						this.DialogResult = false;
						this.Close();
					}
				}
			}
		}
		#endregion

		#region Others
		/// <summary>
		/// Scrolls by the raw wheel delta in pixels: one notch up, with Delta 120, lowers the
		/// offset by 120. Marking the event handled keeps inner controls from scrolling as well.
		/// </summary>
		private void ScrollViewer_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
		{
			
			var scroll = (ScrollViewer)sender;
			scroll.ScrollToVerticalOffset(scroll.VerticalOffset - e.Delta);
			e.Handled = true;
		}

		/// <summary>
		/// DragMove works only while the left button is pressed, hence the check on ChangedButton.
		/// </summary>
		private void SelectGamesWin_MouseDown(object sender, MouseButtonEventArgs e)
		{
			if (e.ChangedButton == MouseButton.Left)
				this.DragMove();
		}

		/// <summary>
		/// Marking the preview event handled stops the right-click before it reaches the list
		/// items, so right-clicking cannot select an item.
		/// </summary>
		private void ListBoxPreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e) {
			e.Handled = true;
		}
		#endregion
	}
}
