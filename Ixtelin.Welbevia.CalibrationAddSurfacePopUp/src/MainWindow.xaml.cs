/*
 * Runs a pop-up where the user picks a mouse-mat surface for one device, registers it with the
 * sensor-calibration backend, and follows calibration until it completes, fails or stops. The
 * constructor builds the list from the backend's surfaces and an XML name map. Hover, click, key
 * and selection handlers each swap one panel resource into MatStack to show the chosen entry. A
 * calibrate or add click calls AddSurface, which registers a new Surface, adds a matching entry to
 * the DataContext's CalibrationModel collection and starts calibration. Status events then move
 * the panel on through a state kept in previousstatus, and failure or stop paths roll the added
 * entry back unless the window was opened to recalibrate.
 */
using Contract.Common;
using Contract.SensorCalibrationLib;
using Contract.SwapMouseButtonsLib;
using Ixtelin.Welbevia.Common;
using Ixtelin.Welbevia.Logging;
using Ixtelin.Welbevia.Model;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Ixtelin.Welbevia.CalibrationAddSurfacePopUp
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        Cursor objCursor;
        /// <summary>
        /// Set to true only by the two-argument constructor. It makes AddSurface reuse a stored
        /// surface instead of adding one, and it stops the failure and stop paths from removing a
        /// mat.
        /// </summary>
        private bool isRecalibrationCall = false;
        /// <summary>
        /// Mat passed to the two-argument constructor; its MatID is the key used to find the stored
        /// surface in _sensorCalibration.Surfaces.
        /// </summary>
        private ZalriNo recalibratematitem;
        /// <summary>
        /// Loaded from MouseMatsURLs.xml in InitializeBackend. Its MOUSEMAT nodes map a normalised
        /// name attribute to a display key, and that key to a url for the Learn More button.
        /// </summary>
        System.Xml.XmlDocument document;
        DeviceInfo objDevice;
        /// <summary>
        /// Backend client used to load, add, delete and write surfaces and to start and stop
        /// calibration for objDevice.Handle.
        /// </summary>
        SensorCalibrationClient _sensorCalibrationClient;
        SwapMouseButtonsClient _swapMouseButtonsClient;

        /// <summary>
        /// Snapshot fetched once in InitializeBackend; AddSurface and ShowCompletionWindow change
        /// its active surface and write it back with Set.
        /// </summary>
        SensorCalibration _sensorCalibration;
        /// <summary>
        /// Entries shown in SurfaceList. InitializeBackend replaces this with a sorted copy, and
        /// the selection handlers match selected items against it by MatName.
        /// </summary>
        ObservableCollection<ZalriNo> matcollection;
        /// <summary>
        /// One candidate Surface per matcollection entry, linked by Surface.Id equal to the entry's
        /// MatID; AddSurface copies the SurfaceID of the chosen candidate.
        /// </summary>
        List<Surface> surfaceCollection;
        /// <summary>
        /// Shared event source; its status handler is attached in MainWindow_Loaded and detached in
        /// MainWindow_Unloaded.
        /// </summary>
        DeviceEventsClient dec;

        /// <summary>
        /// Assigned from outside the window. AddSurface and RemoveMat both set its Visibility, so
        /// it must be set before either runs.
        /// </summary>
        public StackPanel GetSetLiffOffStackPanel { get; set; }

        /// <summary>
        /// The value -1 is not a named status and means no status has been seen since the last
        /// selection or retry; every selection handler resets to it.
        /// </summary>
        private CalibrationStatus previousstatus = (CalibrationStatus)(-1); //This variable has been introdued to avoid race condition between add and overspeed message from backedn.


        /// <summary>
        /// Builds the list and binds it. Handler attachment for keys and status events is left to
        /// MainWindow_Loaded.
        /// </summary>
        public MainWindow(DeviceInfo device)
        {

            InitializeComponent();
            objDevice = device;
            _sensorCalibrationClient = new SensorCalibrationClient();
            _swapMouseButtonsClient = new SwapMouseButtonsClient();
            matcollection = new ObservableCollection<ZalriNo>();
            surfaceCollection = new List<Surface>();
            // Must run before ItemsSource is assigned, because InitializeBackend replaces
            // matcollection with a new sorted collection; binding earlier would show the old
            // unsorted instance.
            InitializeBackend();
            SurfaceList.ItemsSource = matcollection;
            // Index 0 is the entry MainWindow_Loaded reads to fill the mat panel.
            SurfaceList.SelectedIndex = 0;
            dec = DeviceEventsClient.getInstance();
            this.Loaded += MainWindow_Loaded;
            this.Unloaded += MainWindow_Unloaded;
            objCursor = Cursor;
            // Static event, so it is detached in MainWindow_Unloaded to stop the closed window
            // from being called.
            UtilityFunctions.LanguageChange += UtilityFunctions_LanguageChange;
        }

        /// <summary>
        /// Refreshes each list entry's translations, then, when the custom add panel is found under
        /// MatStack, rebuilds its shown name with the new language's base text.
        /// </summary>
        private void UtilityFunctions_LanguageChange()
        {
            if (matcollection != null)
            {
                foreach (var item in matcollection)
                {
                    item.UpdateTranslations();
                }
            }

            // Returns null when another panel is showing, in which case no label is updated.
            DependencyObject parent = UtilityFunctions.FindChild(MatStack, "CustomAddSurfaceStack");//to get CustomAddSurfaceStack

            if (parent != null)
            {
                DependencyObject dependmatName = UtilityFunctions.FindChild(parent, "customMatName");
                var custommatnameitems = ((CalibrationModel)DataContext).GetDeviceMatCollection.Where(p => p.MatType == MatType.Custom.ToString());
                // With no custom mats in the model yet, the label becomes the base text followed
                // by 1.
                if (custommatnameitems.Count() == 0)
                {
                    ((TextBlock)dependmatName).Text = $"{Application.Current.TryFindResource("MouseMat1").ToString()} 1";
                }
                else
                {

                    // Same numbering as getNextCustomMatName: the number ending the
                    // highest-numbered custom name is parsed, then incremented.
                    int matno = int.Parse(custommatnameitems.OrderBy(p => p.MatName.Length).ThenBy(p => p.MatName).Last().MatName.Split(' ').Last());
                    ((TextBlock)dependmatName).Text = string.Format("{0} {1}", Application.Current.TryFindResource("MouseMat1").ToString(), matno + 1);
                }
            }
        }

        /// <summary>
        /// Escape cancels: the arrow cursor comes back, the just-added mat is rolled back,
        /// calibration is stopped and the pop-up closes.
        /// </summary>
        private void MainWindow_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                Mouse.OverrideCursor = Cursors.Arrow;
                // The rollback is skipped when recalibrating, since no mat was added, and when the
                // completed panel shows, so a finished calibration keeps its mat.
                if (!isRecalibrationCall && (MatStack.Children[0] as StackPanel).Name != "ClaibrationCompletedStack")
                {
                    RemoveMat();
                    SelectDefault();
                }
                // StopCalibration runs on a thread-pool task, so the window closes without waiting
                // for the backend call.
                Task.Run(() =>
                {
                    _sensorCalibrationClient.StopCalibration(objDevice.Handle);

                });
                CLosePopUp();
            }
        }

        /// <summary>
        /// Detaches the three handlers attached in the constructor and MainWindow_Loaded.
        /// </summary>
        private void MainWindow_Unloaded(object sender, RoutedEventArgs e)
        {
            UtilityFunctions.LanguageChange -= UtilityFunctions_LanguageChange;
            dec.OnCalibrationStatusChanged -= Dec_OnCalibrationStatusChanged;
            this.PreviewKeyDown -= MainWindow_KeyDown;
        }

        

        /// <summary>
        /// Builds the selectable list. It holds each Ixtelin surface the device supports but does
        /// not yet have, plus one custom entry unless the product ID is in the excluded set.
        /// matcollection and surfaceCollection are filled in step and share Ids, which AddSurface
        /// later relies on.
        /// </summary>
        void InitializeBackend()
        {
            RzLogger.WriteLogs("RequestToBackend, " + objDevice.Name + ", Calibration, SetAndLoadDevice");
            RzLogger.FunctionExecutionTimeLog("RequestToBackend, " + objDevice.Name + ", Calibration, SetAndLoadDevice");
            
            // The XML is read from the UI settings folder; a missing file makes the constructor
            // throw.
            document = new System.Xml.XmlDocument();            
            System.IO.StreamReader streamReader = new System.IO.StreamReader(UtilityFunctions.GetUISettingsPath() + "\\MouseMatsURLs.xml");
            document.Load(streamReader);

            // Synchronous backend call, so the constructor waits for it to return.
            _sensorCalibration = _sensorCalibrationClient.GetByDeviceHandleSync(objDevice.Handle);

            //getting all ixtelin surfaces form Backend
            foreach (var item in _sensorCalibration.IxtelinSurfaces)
            {

                // Surfaces the device already has are left out, so the list only offers new ones.
                if (_sensorCalibration.Surfaces.Exists(p => p.SurfaceID == item) == false)
                {
                    SurfaceID result = (SurfaceID)(-1);
                    // The value is round-tripped through its text so only names valid in SurfaceID
                    // pass, and result > 0 drops zero and negative values.
                    if (Enum.TryParse(item.ToString(), out result) == true) // Convert SurfaceID.ToString to to SurfaceID
                    {
                        if (result > 0)
                        {
                            // The new Guid is the link between this candidate and the list entry
                            // through MatID.
                            Surface surface = new Surface() { Id = Guid.NewGuid(), SurfaceID = result, Name = result.ToString(), IsCalibrated = false };

                            surfaceCollection.Add(surface);

                            ZalriNo mat = new ZalriNo();
                            mat.MatName = surface.Name;
                            mat.MatID = surface.Id;
                            mat.MatNameID = surface.SurfaceID.ToString();
                            mat.IsCalibrated = surface.IsCalibrated;
                            // The image URI is built from MatNameID; if it cannot be loaded,
                            // MainWindow_Loaded and ShowIxtelinMatStack fall back to the
                            // default-mat image in their catch blocks.
                            mat.MatImage = "pack://application:,,,/Ixtelin.Welbevia.CommonResources;component/Images/IxtelinMats/" + mat.MatNameID + ".png";
                            mat.MatLink = "http://www.mousemats.example/gaming-mouse-mats";

                            matcollection.Add(mat);
                        }
                    }

                }

            }

            //Adding custom Mat 
            if (objDevice.Product_ID != 90
                && objDevice.Product_ID != 99
                && objDevice.Product_ID != 97
                && objDevice.Product_ID != 98
                && objDevice.Product_ID != 106
                && objDevice.Product_ID != 107)
            {
                // The custom candidate has no Name; AddSurface gives the registered surface a
                // numbered name instead.
                Surface customSurface = new Surface() { Id = Guid.NewGuid(), IsCalibrated = false, SurfaceID = SurfaceID.Custom };
                surfaceCollection.Add(customSurface);
                matcollection.Add(new ZalriNo()
                {
                    MatName = Application.Current.TryFindResource("customMAT").ToString(),
                    LanguageKey = "customMAT",
                    MatImage = "pack://application:,,,/Ixtelin.Welbevia.CommonResources;component/Images/IxtelinMats/default-mat.png",
                    MatType = MatType.Custom.ToString(),
                    MatNameID = SurfaceID.Custom.ToString(),
                    MatID = customSurface.Id
                });
            }


            // Normalises names to uppercase without underscores so they can match the XML name
            // attribute; for example A_B becomes AB.
            matcollection.ToList().ForEach(p => p.MatName = p.MatName.ToUpper());
            matcollection.ToList().ForEach(p => p.MatName = p.MatName.Replace("_", ""));

            // Each name found in the XML is replaced by that node's key attribute. Names not found
            // stay in their uppercase form, and the custom entry keeps its uppercase resource text
            // unless the map renames it.
            foreach (var item in matcollection)
            {
                var mouseMatXMLNode = document.SelectSingleNode("//MOUSEMAT[@name='" + item.MatName + "']");
                if (mouseMatXMLNode != null)
                {
                    item.MatName = mouseMatXMLNode.Attributes["key"].Value;
                }
            }



            // Sorted by the final display names; this new instance is the one the constructor
            // binds.
            this.matcollection = new ObservableCollection<ZalriNo>(matcollection.OrderBy(x => x.MatName));

            // After the sort the custom entry is moved to the end. It is found by comparing both
            // sides in uppercase; the two-argument constructor relies on this entry being last.
            if (matcollection.Where(x => x.MatName.ToUpper() == Application.Current.TryFindResource("customMAT").ToString().ToUpper()).FirstOrDefault() != null)
            {
                ZalriNo custom = matcollection.Where(x => x.MatName.ToUpper() == Application.Current.TryFindResource("customMAT").ToString().ToUpper()).FirstOrDefault();
                matcollection.Remove(custom);
                matcollection.Add(custom);
            }

        }

        void SetLanguageDictionary()
        {
        }


        //Adding Custom Mat
        public MainWindow(ZalriNo custommat, DeviceInfo device) : this(device)
        {
            isRecalibrationCall = true;
            recalibratematitem = custommat;
            // Picks the last entry, which InitializeBackend made the custom one when it is
            // present.
            SurfaceList.SelectedIndex = SurfaceList.ItemsSource.Cast<object>().Count() - 1;
            SurfaceList.IsEnabled = false;
            StackPanel customstack = (StackPanel)this.FindResource("CustomAddSurfaceStack");
            MatStack.Children.Clear();
            ((TextBlock)UtilityFunctions.FindChild(customstack, "customMatName")).Text = custommat.MatName;
            MatStack.Children.Add(customstack);
        }

        /// <summary>
        /// Attaches the key and status handlers, then fills the mat panel from the selected entry,
        /// which is index 0 from the constructor.
        /// </summary>
        private void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            this.PreviewKeyDown += MainWindow_KeyDown;
            dec.OnCalibrationStatusChanged += Dec_OnCalibrationStatusChanged;
            ZalriNo SelectedMat = (ZalriNo)SurfaceList.SelectedItem;

            // An empty list returns here, after the handlers are already attached.
            if (null == SelectedMat)
                return;

            MatBtn.SetResourceReference(Button.ContentProperty, "Calibrate");
            MatDescription1.SetResourceReference(TextBlock.TextProperty, "MatDescription1");
            MatDescription2.SetResourceReference(TextBlock.TextProperty, "MatDescription2");
            MatName.Text = SelectedMat.MatName;


            try
            {
                // Any failure to build or load the image URI falls back to the default-mat image.
                MatImage.Source = new BitmapImage(new Uri(@SelectedMat.MatImage.ToString()));
            }
            catch (Exception ex)
            {
                MatImage.Source = new BitmapImage(new Uri(@"pack://application:,,,/Ixtelin.Welbevia.CommonResources;component/Images/IxtelinMats/default-mat.png"));

            }

            // Handedness is copied into the model only when both the swap settings and the
            // DataContext exist.
            var mouseButtonswap = _swapMouseButtonsClient.GetByDeviceHandle(objDevice.Handle);
            if (mouseButtonswap != null)
            {
                if (this.DataContext != null)
                {
                    ((CalibrationModel)this.DataContext).IsRightHanded = mouseButtonswap.RightHandedMouse;
                }
            }

            // When the custom entry is the only one, its panel is shown at once instead of the
            // standard mat panel.
            if (matcollection.Count == 1)
            {
                if (matcollection[0].MatType == MatType.Custom.ToString())
                {
                    ShowCustomStack();
                }
            }

        }

        /// <summary>
        /// Status state machine. Branches are tested in order and the first match wins. Any pair
        /// not listed, such as NormalSpeed after Started, changes nothing, not even previousstatus.
        /// </summary>
        private void Dec_OnCalibrationStatusChanged(CalibrationStatus Status)
        {
            // Invoke runs the block on the UI thread and waits, so previousstatus and the panels
            // are only touched there.
            Application.Current.Dispatcher.Invoke(
                new Action(() =>
                    {
                        // Each status first closes the overspeed message and hides the cursor;
                        // later branches reopen the message or restore the arrow.
                        messageOverspeed.IsOpen = false;
                        Mouse.OverrideCursor = Cursors.None;
                        // A first Started moves to the progress panel through Start. A second
                        // Started in a row counts as failure; for example Started then Started
                        // shows the failed panel and rolls back the mat.
                        if (Status == CalibrationStatus.Started)
                        {
                            if (previousstatus == CalibrationStatus.Started)
                            {
                                btnClose.IsEnabled = true;
                                previousstatus = Status;
                                if (isRecalibrationCall == false)
                                {
                                    RemoveMat();
                                    SelectDefault();
                                }
                                ShowCalibrationFailed();
                            }
                            else
                            {
                                Start();
                            }
                            previousstatus = Status;
                        }


                        else if ((int)previousstatus == -1 && Status == CalibrationStatus.Halted)
                        {
                            btnClose.IsEnabled = true;
                            previousstatus = Status;
                            if (isRecalibrationCall == false)
                            {
                                RemoveMat();
                                SelectDefault();
                            }
                            ShowCalibrationFailed();
                        }
                        else if ((int)previousstatus == -1 && (Status == CalibrationStatus.NormalSpeed || Status == CalibrationStatus.OverSpeed))
                        {
                            previousstatus = Status;
                            Start();
                        }

                        else if ((previousstatus == CalibrationStatus.Started || previousstatus == CalibrationStatus.NormalSpeed || previousstatus == CalibrationStatus.OverSpeed) && Status == CalibrationStatus.Halted)
                        {
                            btnClose.IsEnabled = true;
                            previousstatus = Status;
                            ShowCompletionWindow();
                        }
                        else if ((previousstatus == CalibrationStatus.Started || previousstatus == CalibrationStatus.NormalSpeed || previousstatus == CalibrationStatus.OverSpeed) && (int)Status == -1)
                        {
                            btnClose.IsEnabled = true;
                            previousstatus = Status;
                            if (isRecalibrationCall == false)
                            {
                                RemoveMat();
                                SelectDefault();
                            }
                            ShowCalibrationFailed();
                        }
                        else if (Status == CalibrationStatus.Reset)
                        {
                            btnClose.IsEnabled = true;
                            previousstatus = Status;
                            ShowCalibrationFailed();
                            if (isRecalibrationCall == false)
                            {
                                RemoveMat();
                                SelectDefault();
                            }
                        }
                        else if (Status == CalibrationStatus.OverSpeed)
                        {
                            previousstatus = Status;
                            messageOverspeed.IsOpen = true;
                            Mouse.OverrideCursor = Cursors.None;
                        }
                        else if (previousstatus == CalibrationStatus.OverSpeed && Status == CalibrationStatus.NormalSpeed)
                        {
                            previousstatus = Status;
                            messageOverspeed.IsOpen = false;
                            Mouse.OverrideCursor = Cursors.None;
                        }
                        else if (Status == CalibrationStatus.Stopped)
                        {
                            previousstatus = Status;
                            if (isRecalibrationCall == false)
                            {
                                RemoveMat();
                                SelectDefault();
                            }

                            CLosePopUp();

                        }
                    }));
        }

        /// <summary>
        /// Restores the main window's opacity to 1 after closing.
        /// </summary>
        private void CLosePopUp()
        {
            Close();
            Application.Current.MainWindow.Opacity = 1;
        }

        /// <summary>
        /// Clears every selection in the model, then selects the IsDefault entry or, without one,
        /// the first. The model collection must not be empty, since First throws on an empty
        /// sequence.
        /// </summary>
        private void SelectDefault()
        {
            ((CalibrationModel)this.DataContext).GetDeviceMatCollection.ToList().ForEach(p => p.IsSelected = false);
            List<ZalriNo> mats = ((CalibrationModel)this.DataContext).GetDeviceMatCollection.ToList();
            (mats.Where(p => p.IsDefault == true).FirstOrDefault() ?? mats.First()).IsSelected = true;
        }

        /// <summary>
        /// Shows the failed panel, restores the arrow cursor and re-enables the list that the
        /// calibrate paths disabled.
        /// </summary>
        private void ShowCalibrationFailed()
        {
            Mouse.OverrideCursor = Cursors.Arrow;
            StackPanel MatCalibrationFailedStack = (StackPanel)this.FindResource("ClaibrationFailedStack");
            MatStack.Children.Clear();
            MatStack.Children.Add(MatCalibrationFailedStack);
            SurfaceList.IsEnabled = true;
        }

        /// <summary>
        /// Closes without stopping calibration or rolling back, unlike Escape.
        /// </summary>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
            Application.Current.MainWindow.Opacity = 1.0;
        }


        /// <summary>
        /// The selected display name is looked up by the XML key attribute, which InitializeBackend
        /// wrote into MatName, and the node's url is opened. Names without a node do nothing, and
        /// exceptions are only logged.
        /// </summary>
        private void btnLearnMore_Click(object sender, RoutedEventArgs e)
        {
            try
            {

                //Launch Ixtelin Mat Link for user Pages link
                ZalriNo SelectedMat = (ZalriNo)SurfaceList.SelectedItem;
                var mouseMatXMLNode = document.SelectSingleNode("//MOUSEMAT[@key='" + SelectedMat.MatName + "']");
                if (mouseMatXMLNode != null)
                {
                    Process.Start(mouseMatXMLNode.Attributes["url"].Value);
                }
            }
            catch (Exception ex)
            {
                RzLogger.WriteLogs("Mat URL:" + Environment.NewLine + ex.ToString());
            }
        }


        /// <summary>
        /// Disables Close until a status event re-enables it, registers the surface, then either
        /// starts calibration with the left-click prompt or closes.
        /// </summary>
        private void MatBtn_Click(object sender, RoutedEventArgs e)
        {
            btnClose.IsEnabled = false;
            Surface calibratedSurface = AddSurface();
            if (null != calibratedSurface)
            {
                // AddSurface builds new surfaces with IsCalibrated false; the close branch depends
                // on the surface it returns when recalibrating or on what the backend leaves in it
                // through ref.
                if (calibratedSurface.IsCalibrated == false)
                {
                    _sensorCalibrationClient.StartCalibration(objDevice.Handle, calibratedSurface);
                    Mouse.OverrideCursor = Cursors.None;
                    SurfaceList.IsEnabled = false;
                    StackPanel IxtelinClickStack = (StackPanel)this.FindResource("IxtelinLeftClickStack");
                    MatStack.Children.Clear();
                    MatStack.Children.Add(IxtelinClickStack);
                }
                else
                {
                    Close();
                    Application.Current.MainWindow.Opacity = 1.0;
                }
            }
            // With a one-entry list, the first IsAddButton item in the model, if any, is removed.
            if (matcollection.Count == 1)
            {
                if (((CalibrationModel)this.DataContext).GetDeviceMatCollection.Any(p => p.IsAddButton))
                {
                    ZalriNo addcustommatbutton = ((CalibrationModel)this.DataContext).GetDeviceMatCollection.First(p => p.IsAddButton);
                    ((CalibrationModel)this.DataContext).GetDeviceMatCollection.Remove(addcustommatbutton);
                }
            }
        }

        /// <summary>
        /// In the recalibration path it returns the stored surface without a backend add. Otherwise
        /// it registers a copy of the chosen candidate under a new Id, adds a matching entry to the
        /// model, makes the new surface active and writes the calibration back. Returns null when
        /// the backend refuses the add.
        /// </summary>
        private Surface AddSurface()
        {
            if (isRecalibrationCall)
            {
                // The recalibrated mat's MatID must exist among the stored surfaces, since First
                // throws otherwise.
                return _sensorCalibration.Surfaces.Where(p => p.Id == recalibratematitem.MatID).First();
            }
            ZalriNo MatItem = (ZalriNo)SurfaceList.SelectedItem;
            MatItem.IsSelected = true;
            ((CalibrationModel)this.DataContext).GetDeviceMatCollection.ToList().ForEach(p => p.IsSelected = false);
            // Every list entry has a candidate with the same Id, because InitializeBackend fills
            // both collections together.
            Surface surfact = surfaceCollection.Where(p => p.Id == MatItem.MatID).FirstOrDefault();
            Surface surface = new Surface() { Id = Guid.NewGuid(), SurfaceID = surfact.SurfaceID, Name = surfact.SurfaceID.ToString(), IsCalibrated = false };
            ZalriNo mat = new ZalriNo()
            {
                MatImage = MatItem.MatImage,
                IsSelected = true,
                MatName = MatItem.MatName.ToUpper(),
                MatType = MatItem.MatType,
                MatID = surface.Id,
                MatNameID = MatItem.MatNameID
            };
            // Custom mats get the next numbered name and a calibration date; other mats keep the
            // candidate's SurfaceID text as Name.
            if (MatItem.MatType == MatType.Custom.ToString())
            {
                mat.MatName = getNextCustomMatName().ToUpper();
                surface.Name = mat.MatName;
                // The date is formatted as day, abbreviated month and year in en-US. The
                // lowercased month text is then used as a resource key to get the localised month,
                // and the whole is title-cased with en-US rules. A missing month resource leaves
                // an empty middle part.
                surface.CalibrationDate = DateTime.Now.ToString("dd MMM yyyy", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
                string[] datearray = surface.CalibrationDate.Split(' ');
                surface.CalibrationDate = datearray[0] + " " + Application.Current.TryFindResource(datearray[1].ToLower())?.ToString() + " " + datearray[2];
                System.Globalization.TextInfo textInfo = new System.Globalization.CultureInfo("en-US", false).TextInfo;
                surface.CalibrationDate = textInfo.ToTitleCase((surface.CalibrationDate).ToLower());
                mat.CalibrationDate = surface.CalibrationDate;
            }
            // surface is passed by ref, so the Id written as ActiveSurfaceGuid is whatever the
            // call leaves in it.
            if (_sensorCalibrationClient.AddSurface(objDevice.Handle, ref surface) == true)
            {
                ((CalibrationModel)this.DataContext).GetDeviceMatCollection.Add(mat);
                // A model count of 2 collapses the lift-off panel and any other count shows it;
                // RemoveMat applies the same rule.
                if (((CalibrationModel)this.DataContext).GetDeviceMatCollection.Count == 2)
                {
                    GetSetLiffOffStackPanel.Visibility = Visibility.Collapsed;
                }
                else
                {
                    GetSetLiffOffStackPanel.Visibility = Visibility.Visible;
                }
                _sensorCalibration.ActiveSurfaceGuid = surface.Id;
                // State is set to 1 with the new active surface, and both are written back in one
                // Set call.
                _sensorCalibration.State = 1;
                _sensorCalibrationClient.Set(_sensorCalibration);

                ((CalibrationModel)this.DataContext).GetDeviceMatCollection.Move(((CalibrationModel)this.DataContext).GetDeviceMatCollection.Count - 2, ((CalibrationModel)this.DataContext).GetDeviceMatCollection.Count - 1);
                return surface;
            }
            else
                return null;
        }


        /// <summary>
        /// Attached by Start to the standard progress bar; each load starts a new 50 ms timer.
        /// </summary>
        private void ProgressBar_Loaded(object sender, RoutedEventArgs e)
        {

            System.Timers.Timer timer = new System.Timers.Timer();
            timer.Elapsed += ATimer_Elapsed;
            timer.Interval = 50;
            timer.Enabled = true;

        }

        /// <summary>
        /// Runs on a timer thread, so the bar is updated through the dispatcher. Each tick adds 1
        /// to the progress bar at child index 3 of the current panel and stops at 140, which from 0
        /// is 140 ticks or about 7 seconds. The timer also stops once the panel has fewer than four
        /// children.
        /// </summary>
        private void ATimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    var progress = MatStack.Children[0] as StackPanel;
                    if (progress.Children.Count > 3 && (ProgressBar)progress.Children[3] != null)
                    {
                        ((ProgressBar)progress.Children[3]).Value += 1;
                        if (((ProgressBar)progress.Children[3]).Value == 140)
                        {
                            ((System.Timers.Timer)sender).Stop();
                        }
                    }
                    else
                    {
                        ((System.Timers.Timer)sender).Stop();
                    }

                }));
        }

        /// <summary>
        /// Restores the arrow cursor and, when recalibrating, stamps the stored surface and its
        /// list mat with today's date, makes it active and selects it. It then swaps in the
        /// completed panel only if a progress panel is showing.
        /// </summary>
        private void ShowCompletionWindow()
        {

            Mouse.OverrideCursor = Cursors.Arrow;

            if (isRecalibrationCall)
            {
                // This date is the uppercase day, month and year in the current culture, without
                // the localisation AddSurface applies to new custom mats.
                _sensorCalibration.Surfaces.Where(p => p.Id == recalibratematitem.MatID).First().CalibrationDate = DateTime.Now.ToString("dd MMM yyyy").ToUpper();
                _sensorCalibration.ActiveSurfaceGuid = _sensorCalibration.Surfaces.Where(p => p.Id == recalibratematitem.MatID).First().Id;
                _sensorCalibrationClient.Set(_sensorCalibration);
                recalibratematitem.CalibrationDate = DateTime.Now.ToString("dd MMM yyyy").ToUpper();
                ((CalibrationModel)this.DataContext).GetDeviceMatCollection.ToList().ForEach(p => p.IsSelected = false);
                ((CalibrationModel)this.DataContext).GetDeviceMatCollection.ToList().Where(o => o.MatID == recalibratematitem.MatID).FirstOrDefault().IsSelected = true;
                recalibratematitem.IsSelected = true;
            }
            StackPanel test = MatStack.Children[0] as StackPanel;

            if (test.Name == "CustomClaibrationStack" || test.Name == "ClaibrationStack")
            {
                StackPanel MatCalibrationCompletedStack = (StackPanel)this.FindResource("ClaibrationCompletedStack");
                MatStack.Children.Clear();
                MatStack.Children.Add(MatCalibrationCompletedStack);
                SurfaceList.IsEnabled = true;
            }

        }

        /// <summary>
        /// Closes after completion; the mat stays because no rollback runs here.
        /// </summary>
        private void CalCompleteClose_Click(object sender, RoutedEventArgs e)
        {
            Mouse.OverrideCursor = Cursors.Arrow;
            Close();
            Application.Current.MainWindow.Opacity = 1.0;
        }

        /// <summary>
        /// The next custom name is the base text plus (highest number + 1). The number ending the
        /// highest-numbered name (longest, then highest-sorting) is read, so "Mat 9" gives "Mat 10"
        /// and "Mat 10" gives "Mat 11". int.Parse throws if a custom name does not end in a number.
        /// </summary>
        private string getNextCustomMatName()
        {
            var custommatnameitems = ((CalibrationModel)this.DataContext).GetDeviceMatCollection.Where(p => p.MatType == MatType.Custom.ToString());
            if (custommatnameitems.Count() == 0)
            {
                return $"{Application.Current.TryFindResource("MouseMat1").ToString()} 1";
            }
            int matno = int.Parse(custommatnameitems.OrderBy(p => p.MatName.Length).ThenBy(p => p.MatName).Last().MatName.Split(' ').Last());
            var nexttName = String.Format("{0} {1}", Application.Current.TryFindResource("MouseMat1").ToString(), matno + 1);
            return nexttName;

        }




        /// <summary>
        /// Hovering a list item resets the status state, shows the custom or standard panel for it
        /// and makes it the selection.
        /// </summary>
        private void ListBoxItem_MouseEnter(object sender, MouseEventArgs e)
        {
            previousstatus = (CalibrationStatus)(-1);
            ListBoxItem lbi = ((ListBoxItem)sender);
            try
            {
                string selectedmatname = ((ZalriNo)lbi.DataContext).MatName;
                var mat = matcollection.Where(p => p.MatName == selectedmatname).FirstOrDefault();
                if (mat != null)
                {
                    // The custom entry is recognised by its uppercase resource text, as
                    // InitializeBackend left it.
                    if (mat.MatName == Application.Current.TryFindResource("customMAT").ToString().ToUpper())
                    {
                        ShowCustomStack();
                    }
                    else
                    {
                        ShowIxtelinMatStack(mat);
                    }

                    SurfaceList.SelectedItem = lbi.DataContext;

                }
            }
            catch (Exception ex)
            {
                RzLogger.WriteLogs("Mouse Calibration: " + Environment.NewLine + "Exception: " + Environment.NewLine + ex.ToString());
            }
        }

        /// <summary>
        /// Puts the named mainMatStack back into MatStack and fills it. Entries with IsCalibrated
        /// show the add button text and an empty second description; the others show the calibrate
        /// texts.
        /// </summary>
        private void ShowIxtelinMatStack(ZalriNo selectedMat)
        {
            MatStack.Children.Clear();
            MatStack.Children.Add(mainMatStack);
            if (selectedMat.IsCalibrated == false)
            {
                MatBtn.SetResourceReference(Button.ContentProperty, "Calibrate");
                MatDescription1.SetResourceReference(TextBlock.TextProperty, "MatDescription1");
                MatDescription2.SetResourceReference(TextBlock.TextProperty, "MatDescription2");
            }
            else
            {
                MatBtn.SetResourceReference(Button.ContentProperty, "AddCaps");
                MatDescription1.SetResourceReference(TextBlock.TextProperty, "MatDescription1Add");
                MatDescription2.Text = "";
            }
            MatName.Text = selectedMat.MatName;

            try
            {
                MatImage.Source = new BitmapImage(new Uri(@selectedMat.MatImage.ToString()));
            }
            catch (Exception ex)
            {
                MatImage.Source = new BitmapImage(new Uri(@"pack://application:,,,/Ixtelin.Welbevia.CommonResources;component/Images/IxtelinMats/default-mat.png"));

            }
        }




        /// <summary>
        /// The custom panel's name label shows the recalibrated mat's name, or otherwise the next
        /// numbered custom name from the current model.
        /// </summary>
        private void ShowCustomStack()
        {
            StackPanel customstack = (StackPanel)this.FindResource("CustomAddSurfaceStack");
            MatStack.Children.Clear();
            DependencyObject dependmatName = UtilityFunctions.FindChild(customstack, "customMatName");
            if (isRecalibrationCall)
            {
                ((TextBlock)dependmatName).Text = recalibratematitem.MatName;
            }
            else
            {
                ((TextBlock)dependmatName).Text = getNextCustomMatName();
            }
            MatStack.Children.Add(customstack);


        }



        /// <summary>
        /// Builds a fixed list of thirteen sample entries, the last one custom, with uppercased
        /// names. Unlike InitializeBackend it sets no MatID and applies no XML mapping.
        /// </summary>
        private ObservableCollection<ZalriNo> GetDummySurfaces()
        {
            ObservableCollection<ZalriNo> observableCollection = new ObservableCollection<ZalriNo>();
            ZalriNo mat = new ZalriNo();
            mat.MatName = "Ixtelin Destructor 2";
            mat.MatImage = "pack://application:,,,/Ixtelin.Welbevia.CommonResources;component/Images/IxtelinMats/ixtelin-destructor.png";
            mat.MatLink = "http://www.mousemats.example/gaming-mouse-mats/ixtelin-destructor-2";
            observableCollection.Add(mat);

            ZalriNo mat1 = new ZalriNo();
            mat1.MatName = "Ixtelin Firefly";
            mat1.MatImage = "pack://application:,,,/Ixtelin.Welbevia.CommonResources;component/Images/IxtelinMats/rzrfirefly.png";
            mat1.MatLink = "http://www.mousemats.example/gaming-mouse-mats/ixtelin-firefly";
            observableCollection.Add(mat1);

            ZalriNo mat2 = new ZalriNo();
            mat2.MatName = "Ixtelin Firefly Cloth";
            mat2.MatImage = "pack://application:,,,/Ixtelin.Welbevia.CommonResources;component/Images/IxtelinMats/fireflycloth.png";
            mat2.MatLink = "http://www.mousemats.example/gaming-mouse-mats/ixtelin-firefly-cloth-edition";
            observableCollection.Add(mat2);

            ZalriNo mat3 = new ZalriNo();
            mat3.MatName = "Ixtelin Goliathus Control";
            mat3.MatImage = "pack://application:,,,/Ixtelin.Welbevia.CommonResources;component/Images/IxtelinMats/ixtelin-goliathus-control.png";
            mat3.MatLink = "http://www.mousemats.example/gaming-mouse-mats/ixtelin-goliathus-control";
            observableCollection.Add(mat3);

            ZalriNo mat4 = new ZalriNo();
            mat4.MatName = "Ixtelin Goliathus Speed";
            mat4.MatImage = "pack://application:,,,/Ixtelin.Welbevia.CommonResources;component/Images/IxtelinMats/ixtelin-goliathus-speed.png";
            mat4.MatLink = "http://www.mousemats.example/gaming-mouse-mats/ixtelin-goliathus-speed";
            observableCollection.Add(mat4);

            ZalriNo mat5 = new ZalriNo();
            mat5.MatName = "Ixtelin Invicta Control";
            mat5.MatImage = "pack://application:,,,/Ixtelin.Welbevia.CommonResources;component/Images/IxtelinMats/ixtelin-invicta.png";
            mat5.MatLink = "http://www.mousemats.example/gaming-mouse-mats/ixtelin-invicta";
            observableCollection.Add(mat5);

            ZalriNo mat6 = new ZalriNo();
            mat6.MatName = "Ixtelin Invicta Speed";
            mat6.MatImage = "pack://application:,,,/Ixtelin.Welbevia.CommonResources;component/Images/IxtelinMats/ixtelin-invicta.png";
            mat6.MatLink = "http://www.mousemats.example/gaming-mouse-mats/ixtelin-invicta";
            observableCollection.Add(mat6);

            ZalriNo mat7 = new ZalriNo();
            mat7.MatName = "Ixtelin Kabuto";
            mat7.MatImage = "pack://application:,,,/Ixtelin.Welbevia.CommonResources;component/Images/IxtelinMats/ixtelin-kabuto.png";
            mat7.MatLink = "http://www.mousemats.example/gaming-mouse-mats/ixtelin-kabuto";
            observableCollection.Add(mat7);

            ZalriNo mat8 = new ZalriNo();
            mat8.MatName = "Ixtelin Manticor";
            mat8.MatImage = "pack://application:,,,/Ixtelin.Welbevia.CommonResources;component/Images/IxtelinMats/ixtelin-manticor.png";
            mat8.MatLink = "http://www.mousemats.example/gaming-mouse-mats/ixtelin-manticor";
            observableCollection.Add(mat8);

            ZalriNo mat9 = new ZalriNo();
            mat9.MatName = "Ixtelin Megasoma 2";
            mat9.MatImage = "pack://application:,,,/Ixtelin.Welbevia.CommonResources;component/Images/IxtelinMats/ixtelin-megasoma-2.png";
            mat9.MatLink = "http://www.mousemats.example/gaming-mouse-mats/ixtelin-megasoma-2";
            observableCollection.Add(mat9);

            ZalriNo mat10 = new ZalriNo();
            mat10.MatName = "Ixtelin Sphex";
            mat10.MatImage = "pack://application:,,,/Ixtelin.Welbevia.CommonResources;component/Images/IxtelinMats/ixtelin-sphex.png";
            mat10.MatLink = "http://www.mousemats.example/gaming-mouse-mats/ixtelin-sphex";
            observableCollection.Add(mat10);

            ZalriNo mat11 = new ZalriNo();
            mat11.MatName = "Ixtelin Vespula";
            mat11.MatImage = "pack://application:,,,/Ixtelin.Welbevia.CommonResources;component/Images/IxtelinMats/ixtelin-vespula.png";
            mat11.MatLink = "http://www.mousemats.example/gaming-mouse-mats/ixtelin-vespula";
            observableCollection.Add(mat11);

            /*
             * Add custom mat also along with above mats.
             * */
            ZalriNo mat12 = new ZalriNo();
            mat12.MatName = Application.Current.TryFindResource("customMAT").ToString();
            mat12.MatImage = "pack://application:,,,/Ixtelin.Welbevia.CommonResources;component/Images/IxtelinMats/default-mat.png";
            mat12.MatLink = "";
            mat12.MatType = MatType.Custom.ToString();
            observableCollection.Add(mat12);

            observableCollection.ToList().ForEach(p => p.MatName = p.MatName.ToUpper());

            return observableCollection;
        }

        /// <summary>
        /// Hides the cursor and locks Close and the list before registering the custom surface; on
        /// success it starts calibration and shows the custom left-click prompt.
        /// </summary>
        private void addCustomMat_Click(object sender, RoutedEventArgs e)
        {
            Mouse.OverrideCursor = Cursors.None;
            btnClose.IsEnabled = false;
            SurfaceList.IsEnabled = false;
            Surface calibratedSurface = AddSurface();
            if (null != calibratedSurface)
            {
                _sensorCalibrationClient.StartCalibration(objDevice.Handle, calibratedSurface);
                StackPanel IxtelinClickStack = (StackPanel)this.FindResource("CustomLeftClickStack");
                MatStack.Children.Clear();
                MatStack.Children.Add(IxtelinClickStack);
            }
        }

        /// <summary>
        /// Swaps a left-click prompt panel for the matching progress panel. Any other panel is left
        /// as it is, and exceptions are caught without action.
        /// </summary>
        void Start()
        {
            try
            {
                StackPanel startImg = MatStack.Children[0] as StackPanel;
                if (startImg.Name == "IxtelinLeftClickStack")
                {
                    StackPanel MatCalibrationCompleteStack = (StackPanel)this.FindResource("ClaibrationStack");
                    MatStack.Children.Clear();
                    MatStack.Children.Add(MatCalibrationCompleteStack);
                    ((ProgressBar)(MatStack.Children[0] as StackPanel).Children[3]).Loaded += ProgressBar_Loaded;
                }
                else if (startImg.Name == "CustomLeftClickStack")
                {
                    StackPanel MatCalibrationCompleteStack = (StackPanel)this.FindResource("CustomClaibrationStack");
                    MatStack.Children.Clear();
                    MatStack.Children.Add(MatCalibrationCompleteStack);
                }
            }
            catch(Exception ex)
            {

            }
        }

        private void MatStack_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// Closes the halted message and, for a custom selection, shows the custom add panel again
        /// with the next name.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            messageHalted.IsOpen = false;
            if (((ZalriNo)SurfaceList.SelectedItem).MatType == MatType.Custom.ToString())
            {
                StackPanel customstack = (StackPanel)this.FindResource("CustomAddSurfaceStack");
                MatStack.Children.Clear();
                DependencyObject dependmatName = UtilityFunctions.FindChild(customstack, "customMatName");
                ((TextBlock)dependmatName).Text = getNextCustomMatName();
                MatStack.Children.Add(customstack);
            }


        }

        /// <summary>
        /// Closes without stopping calibration; the failure paths have already rolled back the mat
        /// when that applies.
        /// </summary>
        private void btnCalibrationFailedCancel_Click(object sender, RoutedEventArgs e)
        {
            Mouse.OverrideCursor = Cursors.Arrow;
            CLosePopUp();
        }

        /// <summary>
        /// Finds the entry to roll back and deletes it on the backend, removing it from the model
        /// only when Delete returns true. Even when the delete fails it resets LiftOffRange to 3
        /// and updates the lift-off panel with the count-of-2 rule.
        /// </summary>
        private void RemoveMat()
        {
            ZalriNo tempmat = GetTempSurface();
            Mouse.OverrideCursor = Cursors.Arrow;
            // Nothing to roll back, or the lookup threw; only the cursor is restored.
            if (null == tempmat)
                return;
            if (_sensorCalibrationClient.Delete(objDevice.Handle, tempmat.MatID) == true)
            {
                ((CalibrationModel)this.DataContext).GetDeviceMatCollection.Remove(tempmat);
            }

            ((CalibrationModel)this.DataContext).LiftOffRange = 3;
            if (((CalibrationModel)this.DataContext).GetDeviceMatCollection.Count == 2)
            {
                GetSetLiffOffStackPanel.Visibility = Visibility.Collapsed;
            }
            else
            {
                GetSetLiffOffStackPanel.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// For custom surfaces the newest one is taken as the highest-numbered name (longest, then
        /// highest-sorting) with the same NameID. For Ixtelin mats the first match is taken.
        /// Returns null on any exception.
        /// </summary>
        private ZalriNo GetTempSurface()
        {

            try
            {
                return ((ZalriNo)SurfaceList.SelectedItem).MatType == MatType.Custom.ToString() ?
             ((CalibrationModel)this.DataContext).GetDeviceMatCollection.Where(p => p.MatNameID == ((ZalriNo)SurfaceList.SelectedItem).MatNameID).OrderBy(p => p.MatName.Length).ThenBy(p => p.MatName).LastOrDefault()
            : ((CalibrationModel)this.DataContext).GetDeviceMatCollection.Where(p => p.MatNameID == ((ZalriNo)SurfaceList.SelectedItem).MatNameID).FirstOrDefault();
            }
            catch(Exception ex)
            {
                RzLogger.WriteLogs("Mouse Calibration: " + Environment.NewLine + "Stack Trace: " + Environment.NewLine + ex.ToString());
                return null;
            }
        }

        /// <summary>
        /// Resets the state so the next Started counts as first, then shows the panel for the
        /// current selection again.
        /// </summary>
        private void btnCalibrationFailedTryAgain_Click(object sender, RoutedEventArgs e)
        {
            previousstatus = (CalibrationStatus)(-1);
            if (((ZalriNo)SurfaceList.SelectedItem).MatType == MatType.Custom.ToString())
            {
                ShowCustomStack();
            }
            else
            {
                ShowIxtelinMatStack((ZalriNo)SurfaceList.SelectedItem);
            }
        }

        /// <summary>
        /// Shows the panel for the new selection. A null SelectedItem throws inside the try and is
        /// only logged.
        /// </summary>
        private void SurfaceList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            previousstatus = (CalibrationStatus)(-1);
            try
            {
                ZalriNo selectedsurface = ((ZalriNo)((ListBox)sender).SelectedItem);
                string selectedmatname = (selectedsurface).MatName;
                var mat = matcollection.Where(p => p.MatName == selectedmatname).FirstOrDefault();
                if (mat != null)
                {
                    if (mat.MatName == Application.Current.TryFindResource("customMAT").ToString().ToUpper())
                    {
                        ShowCustomStack();
                    }
                    else
                    {
                        ShowIxtelinMatStack(mat);
                    }
                }



            }
            catch (Exception ex)
            {
                RzLogger.WriteLogs("Mouse Calibration: " + Environment.NewLine + "Exception: " + Environment.NewLine + ex.ToString());
            }
        }


        /// <summary>
        /// Walks up the visual tree from the child's parent and returns the first ancestor of type
        /// T, or null at the root; the child itself is never tested.
        /// </summary>
        public static T FindParent<T>(FrameworkElement child) where T : DependencyObject
        {
            T parent = null;

            DependencyObject currentParent = VisualTreeHelper.GetParent(child);

            while (currentParent != null)
            {
                if (currentParent is T)
                {
                    parent = (T)currentParent;
                    break;
                }
                currentParent = VisualTreeHelper.GetParent(currentParent);
            }

            return parent;
        }

        private void SurfaceList_KeyDown(object sender, KeyEventArgs e)
        {
            // With one item or none, keys fall through to the ListBox's own handling.
            if (SurfaceList.Items.Count > 1)
            {
                switch (e.Key)
                {
                    case Key.Up:
                        // MoveCurrentToPrevious returns false past the first item, which is then
                        // made current, so Up stops at the top; Down stops at the bottom the same
                        // way.
                        if (SurfaceList.Items.MoveCurrentToPrevious() == false)
                            SurfaceList.Items.MoveCurrentToFirst();
                        e.Handled = true;
                        break;
                    case Key.Down:
                        if (SurfaceList.Items.MoveCurrentToNext() == false)
                            SurfaceList.Items.MoveCurrentToLast();
                        e.Handled = true;
                        break;
                    default:
                        return;
                }



                // The container of SelectedItem gets focus, and its panel is then shown as in the
                // other selection handlers.
                ListBoxItem lbi = (ListBoxItem)SurfaceList.ItemContainerGenerator.ContainerFromItem(SurfaceList.SelectedItem);
                lbi.Focus();
                previousstatus = (CalibrationStatus)(-1);
                try
                {
                    ZalriNo selectedsurface = ((ZalriNo)lbi.DataContext);
                    string selectedmatname = (selectedsurface).MatName;
                    var mat = matcollection.Where(p => p.MatName == selectedmatname).FirstOrDefault();
                    if (mat != null)
                    {
                        if (mat.MatName == Application.Current.TryFindResource("customMAT").ToString().ToUpper())
                        {
                            ShowCustomStack();
                        }
                        else
                        {
                            ShowIxtelinMatStack(mat);
                        }
                        SurfaceList.SelectedItem = selectedsurface;
                    }



                }
                catch (Exception ex)
                {
                    RzLogger.WriteLogs("Mouse Calibration: " + Environment.NewLine + "Exception: " + Environment.NewLine + ex.ToString());
                }
            }
        }

        /// <summary>
        /// A left press on an item shows its panel and selects it, as on hover.
        /// </summary>
        private void itemList_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            previousstatus = (CalibrationStatus)(-1);
            ListBoxItem lbi = ((ListBoxItem)sender);
            try
            {
                string selectedmatname = ((ZalriNo)lbi.DataContext).MatName;
                var mat = matcollection.Where(p => p.MatName == selectedmatname).FirstOrDefault();
                if (mat != null)
                {
                    if (mat.MatName == Application.Current.TryFindResource("customMAT").ToString().ToUpper())
                    {
                        ShowCustomStack();
                    }
                    else
                    {
                        ShowIxtelinMatStack(mat);
                    }

                    SurfaceList.SelectedItem = lbi.DataContext;

                }
            }
            catch (Exception ex)
            {
                RzLogger.WriteLogs("Mouse Calibration: " + Environment.NewLine + "Exception: " + Environment.NewLine + ex.ToString());
            }

        }

        /// <summary>
        /// Preview runs before the ListBox handles the press, so it shows the panel for the
        /// selection as it was before the click.
        /// </summary>
        private void SurfaceList_PreviewMouseDown(object sender, MouseButtonEventArgs e )
        {
            previousstatus = (CalibrationStatus)(-1);
            ZalriNo selectedmat = (ZalriNo)SurfaceList.SelectedItem;
            try
            {
                string selectedmatname = selectedmat.MatName;
                var mat = matcollection.Where(p => p.MatName == selectedmatname).FirstOrDefault();
                if (mat != null)
                {
                    if (mat.MatName == Application.Current.TryFindResource("customMAT").ToString().ToUpper())
                    {
                        ShowCustomStack();
                    }
                    else
                    {
                        ShowIxtelinMatStack(mat);
                    }
                    SurfaceList.SelectedItem = selectedmat;

                }
            }
            catch (Exception ex)
            {
                RzLogger.WriteLogs("Mouse Calibration: " + Environment.NewLine + "Exception: " + Environment.NewLine + ex.ToString());
            }
        }

        /// <summary>
        /// Left-button presses on the window drag it.
        /// </summary>
        private void AddSurfaceWindow_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
                this.DragMove();
        }

        private void IxtelinLeftClickStack_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {

            // For Product_ID 90 only, releasing the left button on the prompt sets previousstatus
            // to Started and advances the panel locally, without waiting for a Started event.
            if ((MatStack.Children[0] as StackPanel).Name == "IxtelinLeftClickStack" && objDevice.Product_ID == 90)
            {
                previousstatus = CalibrationStatus.Started;
                Start();
            }
        }





    }
}
