/*
 * Backs a reorderable list of Chroma apps. Dropping one app onto another moves it within the
 * model's ChromaApplications collection. The new id order is then sent to the SDK client, and
 * AllChromaApps is rebuilt from the list the client returns. Each rebuilt app gets an icon taken
 * from its executable and a color looked up in a JSON file under the UI settings path. A color
 * missing from that file is fetched from the game manager, or taken from the default cover art
 * color, and written back. IsDragButtonPressed gates the flow: DragOver offers a move only while
 * it is set, and Drop clears it.
 */
namespace Ixtelin.Welbevia.Advanced.ViewModel
{
    using Contract.Common;
    using LightingStudio.WPF.DragDrop;
    using Newtonsoft.Json;
    using Ixtelin.Welbevia.Common;
    using Ixtelin.Welbevia.Logging;
    using Ixtelin.Welbevia.Model;
    using Ixtelin.Welbevia.ViewModelCommon;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.IO;
    using System.Linq;
    using System.Windows.Media;

    public class ChromaAppsVM : ObservableObject, IDropTarget
    {
        /// <summary>
        /// Defines the objChromaApps
        /// </summary>
        private ChromaAppsModel objChromaApps;

        /// <summary>
        /// Defines the isDragButtonPressed
        /// </summary>
        private bool isDragButtonPressed;

        /// <summary>
        /// Defines the chromaSDKClient
        /// </summary>
        private ChromaSDKClient chromaSDKClient;

        /// <summary>
        /// Defines the allChromaApps
        /// </summary>
        private ObservableCollection<ChromaApp> allChromaApps;

        /// <summary>
        /// Defines the chromaAppsColorInfoFile
        /// </summary>
        private string chromaAppsColorInfoFile;

        /// <summary>
        /// Initializes a new instance of the <see cref="ChromaAppsVM"/> class.
        /// </summary>
        public ChromaAppsVM()
        {
            this.objChromaApps = new ChromaAppsModel();
            this.isDragButtonPressed = false;
            this.chromaSDKClient = new ChromaSDKClient();
            this.allChromaApps = new ObservableCollection<ChromaApp>();
            // Colors are cached per app title in this file, which AssignImageandColor reads on
            // every call and rewrites whenever it adds an entry.
            this.chromaAppsColorInfoFile = Path.Combine(UtilityFunctions.GetUISettingsPath(), "ChromaAppsColorInfo.txt");
        }

        /// <summary>
        /// Gets or sets the AllChromaApps
        /// </summary>
        public ObservableCollection<ChromaApp> AllChromaApps
        {
            get
            {
                return this.allChromaApps;
            }

            set
            {
                // Assigning a new collection raises the change so bindings switch to it; Drop
                // instead clears and refills the existing collection, relying on its own
                // collection notifications.
                this.allChromaApps = value;
                this.OnPropertyChanged("AllChromaApps");
            }
        }

        /// <summary>
        /// Gets or sets the GetChromaApps
        /// </summary>
        public ChromaAppsModel GetChromaApps
        {
            get
            {
                return this.objChromaApps;
            }

            set
            {
                this.objChromaApps = value;
                this.OnPropertyChanged("GetChromaApps");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether IsDragButtonPressed
        /// </summary>
        public bool IsDragButtonPressed
        {
            get
            {
                return this.isDragButtonPressed;
            }

            set
            {
                this.isDragButtonPressed = value;
                this.OnPropertyChanged("IsDragButtonPressed");
            }
        }

        /// <summary>
        /// The DragOver
        /// </summary>
        /// <param name="dropInfo">The dropInfo<see cref="IDropInfo"/></param>
        void IDropTarget.DragOver(IDropInfo dropInfo)
        {
            // Without the flag, Effects and the adorner are left as they are, so the drag shows no
            // move and no insert marker.
            if (this.isDragButtonPressed)
            {
                dropInfo.Effects = System.Windows.DragDropEffects.Move;
                dropInfo.DropTargetAdorner = DropTargetAdorners.Insert;
            }
        }

        /// <summary>
        /// The AssignImageandColor
        /// </summary>
        /// <param name="app">The app<see cref="ChromaApp"/></param>
        public void AssignImageandColor(ChromaApp app)
        {
            try
            {
                // A new client is created on every call, though it is only used when the title has
                // no cached color.
                GameManagerClient gameManagerClient = new GameManagerClient();
                // If icon extraction throws, the catch below logs it and the color lookup is
                // skipped as well.
                Bitmap appImageBitmap = Icon.ExtractAssociatedIcon(app.ExePath).ToBitmap();
                app.AppLogo = this.BitmapToImageSource(appImageBitmap);

                // The whole cache file is parsed on every call; a null result is replaced by an
                // empty list so the lookup below still works.
                List<ChromaAppColorObject> appColorList = JsonConvert.DeserializeObject<List<ChromaAppColorObject>>(File.ReadAllText(chromaAppsColorInfoFile));
                if (appColorList == null)
                {
                    appColorList = new List<ChromaAppColorObject>();
                }

                // Entries are matched by Title, not Id, so apps sharing a title share one cached
                // color.
                if (appColorList.Where(x => x.AppName == app.Title).FirstOrDefault() == null)
                {
                    // A null result falls through to the default cover art color, which is cached
                    // in its place so the game manager is not asked again for this title.
                    string currentAppColor = gameManagerClient.GetGameColorFromExe(app.ExePath);
                    if (currentAppColor != null)
                    {
                        appColorList.Add(new ChromaAppColorObject()
                        {
                            AppName = app.Title,
                            AppColor = currentAppColor
                        });

                        app.AppColor = UtilityFunctions.ConvertStringToColor(currentAppColor);
                    }
                    else
                    {
                        appColorList.Add(new ChromaAppColorObject()
                        {
                            AppName = app.Title,
                            AppColor = ApplicationSetting.GetApplicationSettingInstance().CoverArtDefaultColor
                        });

                        app.AppColor = UtilityFunctions.ConvertStringToColor(ApplicationSetting.GetApplicationSettingInstance().CoverArtDefaultColor);
                    }

                    // File.CreateText truncates the file, so the full list, old entries plus the
                    // new one, is written back.
                    string jsonColorList = JsonConvert.SerializeObject(appColorList);
                    using (StreamWriter sw = File.CreateText(chromaAppsColorInfoFile))
                    {
                        sw.Write(jsonColorList);
                    }
                }
                else
                {
                    var appColorObject = appColorList.Where(x => x.AppName == app.Title).FirstOrDefault();
                    app.AppColor = UtilityFunctions.ConvertStringToColor(appColorObject.AppColor);
                }
            }
            catch (Exception ex)
            {
                // Every failure, from icon extraction to file I/O, is only logged with the current
                // device name; the app keeps whatever logo or color was set before the failure.
                RzLogger.WriteLogs("Device Name: " + ApplicationSetting.GetApplicationSettingInstance().CurrentDevice.Name + Environment.NewLine + "Exception: " + Environment.NewLine + ex.ToString());
            }
        }

        /// <summary>
        /// The BitmapToImageSource
        /// </summary>
        /// <param name="bitmap">The bitmap<see cref="Bitmap"/></param>
        /// <returns>The <see cref="System.Windows.Media.Imaging.BitmapImage"/></returns>
        private System.Windows.Media.Imaging.BitmapImage BitmapToImageSource(Bitmap bitmap)
        {
            using (MemoryStream memory = new MemoryStream())
            {
                // Saving as BMP and rewinding to position 0 lets the decoder read the encoded
                // image from its start.
                bitmap.Save(memory, ImageFormat.Bmp);
                memory.Position = 0;
                System.Windows.Media.Imaging.BitmapImage bitmapimage = new System.Windows.Media.Imaging.BitmapImage();
                bitmapimage.BeginInit();
                bitmapimage.StreamSource = memory;
                // OnLoad makes EndInit decode the whole stream at once, so the image stays usable
                // after the using block disposes the memory stream.
                bitmapimage.CacheOption = System.Windows.Media.Imaging.BitmapCacheOption.OnLoad;
                bitmapimage.EndInit();

                return bitmapimage;
            }
        }

        /// <summary>
        /// The Drop
        /// </summary>
        /// <param name="dropInfo">The dropInfo<see cref="IDropInfo"/></param>
        void IDropTarget.Drop(IDropInfo dropInfo)
        {
            // The flag is cleared first, so a later DragOver offers nothing until the button is
            // pressed again.
            this.isDragButtonPressed = false;
            var sourceItem = dropInfo.Data as ChromaApp;
            var targetItem = dropInfo.TargetItem as ChromaApp;

            if (sourceItem != null && targetItem != null)
            {
                int fromIndex = this.GetChromaApps.ChromaApplications.IndexOf(sourceItem);
                int toIndex = this.GetChromaApps.ChromaApplications.IndexOf(targetItem);

                // If the indexes are the same then nothing changes.
                if (fromIndex != toIndex)
                {
                    // Moving down: inserting after the target leaves the original at fromIndex,
                    // which is then removed; e.g. in [A,B,C,D], dropping A on C inserts at 3
                    // giving [A,B,C,A,D], then removing index 0 gives [B,C,A,D].
                    if (fromIndex < toIndex)
                    {
                        this.GetChromaApps.ChromaApplications.Insert(toIndex + 1, sourceItem);
                        this.GetChromaApps.ChromaApplications.RemoveAt(fromIndex);
                    }
                    else
                    {
                        // Moving up: inserting at the target shifts the original one place right,
                        // so it is removed at fromIndex + 1; e.g. dropping D (3) on B (1) gives
                        // [A,D,B,C,D], then removing index 4 gives [A,D,B,C].
                        int removeIndex = fromIndex + 1;
                        // Count is still the size before the insert, so Count + 1 is the size
                        // afterwards and this checks that removeIndex will be a valid index then.
                        if (this.GetChromaApps.ChromaApplications.Count + 1 > removeIndex)
                        {
                            this.GetChromaApps.ChromaApplications.Insert(toIndex, sourceItem);
                            this.GetChromaApps.ChromaApplications.RemoveAt(removeIndex);
                        }
                    }

                    // Only the ids are sent to the SDK client, in the new order.
                    List<string> chromaOrderList = this.GetChromaApps.ChromaApplications.Select(i => i.Id).ToList();
                    this.chromaSDKClient.SetAppList(chromaOrderList);
                    // AllChromaApps is rebuilt from the list the client reports after SetAppList,
                    // not from the locally reordered collection; if the client returns null, it
                    // stays empty.
                    this.AllChromaApps.Clear();
                    var chromaSDK = this.chromaSDKClient.GetListSync();
                    if (chromaSDK != null && chromaSDK.ChromaApplications != null)
                    {
                        for (int i = 0; i < chromaSDK.ChromaApplications.Count; i++)
                        {
                            // Each SDK entry is copied field by field into a fresh ChromaApp,
                            // which gets its logo and color before being added.
                            ChromaApp app = new ChromaApp();
                            app.AppType = chromaSDK.ChromaApplications[i].AppType;
                            app.Description = chromaSDK.ChromaApplications[i].Description;
                            app.Developer = chromaSDK.ChromaApplications[i].Developer;
                            app.Enabled = chromaSDK.ChromaApplications[i].Enabled;
                            app.ExePath = chromaSDK.ChromaApplications[i].ExePath;
                            app.Id = chromaSDK.ChromaApplications[i].Id;
                            app.Title = chromaSDK.ChromaApplications[i].Title;
                            app.WebSite = chromaSDK.ChromaApplications[i].WebSite;
                            this.AssignImageandColor(app);
                            this.AllChromaApps.Add(app);
                        }
                    }
                }
            }
        }
    }
}
