/*
 * Drives a WPF control that lists Chroma SDK apps and games and lets the user filter, search, page
 * through three intro pages, and turn apps or the global state on or off. InitilizeChromaApps
 * fetches the list from ChromaSDKClient into the view model's AllChromaApps master list, restores
 * the saved filter choices into the radio buttons and checkboxes, then calls viewOptions_Click.
 * That method copies the master list into GetChromaApps.ChromaApplications, filters it and binds
 * it to the list box, and searching narrows that filtered collection further. The enable and
 * disable handlers change a displayed copy, mirror the flag into the master list by title and pass
 * it to the SDK client. Filter choices are written back to the shared ApplicationSetting singleton
 * on every rebuild, and a reload runs at construction and on each SDK app update event, both times
 * through the UI dispatcher.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Navigation;
using Contract.ChromaSDKLib;
using Ixtelin.Welbevia.Advanced.ViewModel;
using Ixtelin.Welbevia.Common;
using Ixtelin.Welbevia.Logging;
using Ixtelin.Welbevia.Model;

namespace Ixtelin.Welbevia.ChromaApps
{
    public partial class ChromaAppsControl : UserControl
    {
        /// <summary>
        /// Source of the app list, and the target of global and per-app enable changes.
        /// </summary>
        private ChromaSDKClient chromaSDKClient;
        /// <summary>
        /// Becomes the control's DataContext. AllChromaApps holds one entry per app from the last
        /// fetch, and GetChromaApps.ChromaApplications holds the filtered copies the list box
        /// shows.
        /// </summary>
        private ChromaAppsVM ObjChromaAppsVM;
        /// <summary>
        /// Raises OnChromSDKAppUpdated, which triggers a full reload of the list.
        /// </summary>
        private ApplicationEventsClient _applicationEventsClient;
        private GameManagerClient objGameManagerClient;

        public ChromaAppsControl()
        {
            // Must run first so the named elements (radio buttons, pages, list box) exist before
            // any later step touches them.
            this.InitializeComponent();
            // Merges the culture's string resources before the UI is shown, so localized resource
            // lookups resolve.
            this.SetLanguageDictionary();
            this._applicationEventsClient = new ApplicationEventsClient();
            this.chromaSDKClient = new ChromaSDKClient();
            this.ObjChromaAppsVM = new ChromaAppsVM();
            this.objGameManagerClient = new GameManagerClient();
            // The task is not awaited, so the constructor returns while the load is still pending.
            // The reload is sent to the UI dispatcher because InitilizeChromaApps writes to
            // controls and to collections bound to them.
            var t1 = Task.Run(() =>
            {
                // The async delegate runs as an Action, so Invoke returns at its first await. The
                // rest of InitilizeChromaApps then resumes on the dispatcher after GetList
                // completes.
                Application.Current.Dispatcher.Invoke(new Action(async delegate
                {
                    await this.InitilizeChromaApps();
                }));
            });
            // Set after the load is queued. Bindings still see the view model's collections,
            // because the load fills them in place.
            base.DataContext = this.ObjChromaAppsVM;
            // Every later SDK app update reruns the whole load: fetch, restore filters and rebuild
            // the list.
            this._applicationEventsClient.OnChromSDKAppUpdated += new ApplicationEventsClient.ChromSDKAppUpdated(this.OnChromSDKAppUpdated);
            // Starts the pager on page one, so only the right arrow is usable.
            this.ShowFirstPageBydefault();
        }

        /// <summary>
        /// Refreshes only the filter label text for the checked radio button, for example after a
        /// language change. It does not rebuild the list. If no radio button is checked it leaves
        /// the label unchanged.
        /// </summary>
        public void UpdateSelectedViewOptionLanguage()
        {
            if (this.allRB.IsChecked == true)
            {
                // The culture "en-US" reads from EnglishDictionary and any other culture reads
                // from OthersDictionary. First() throws if the key is missing from the chosen
                // dictionary.
                if (ApplicationSetting.GetApplicationSettingInstance().CurrentCulture == "en-US")
                {
                    this.viewOptionsTxtBlock.Text = ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "optionAll").First().Value;
                    return;
                }
                this.viewOptionsTxtBlock.Text = ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "optionAll").First().Value;
                return;
            }
            else
            {
                if (this.appsRB.IsChecked == true)
                {
                    if (ApplicationSetting.GetApplicationSettingInstance().CurrentCulture == "en-US")
                    {
                        this.viewOptionsTxtBlock.Text = ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "optionApps").First().Value;
                        return;
                    }
                    this.viewOptionsTxtBlock.Text = ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "optionApps").First().Value;
                    return;
                }
                else
                {
                    if (this.gamesRB.IsChecked != true)
                    {
                        return;
                    }
                    if (ApplicationSetting.GetApplicationSettingInstance().CurrentCulture == "en-US")
                    {
                        this.viewOptionsTxtBlock.Text = ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "optionGames").First().Value;
                        return;
                    }
                    this.viewOptionsTxtBlock.Text = ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "optionGames").First().Value;
                    return;
                }
            }
        }

        /// <summary>
        /// Sets the pager to page one. Only the first indicator ellipse is enabled and the left
        /// arrow is disabled. The other pages are not collapsed here, so their starting visibility
        /// comes from the markup.
        /// </summary>
        private void ShowFirstPageBydefault()
        {
            this.firstPage.Visibility = Visibility.Visible;
            this.moveLeft.IsEnabled = false;
            this.firstEllipse.IsEnabled = true;
            this.secEllipse.IsEnabled = false;
            this.thirdEllipse.IsEnabled = false;
            this.moveRight.IsEnabled = true;
        }

        /// <summary>
        /// Handler for the application events client. The returned task finishes when
        /// Dispatcher.Invoke returns, which is at the first await inside InitilizeChromaApps, not
        /// when the reload is done.
        /// </summary>
        private async Task OnChromSDKAppUpdated()
        {
            await Task.Run(() =>
            {
                Application.Current.Dispatcher.Invoke(new Action(async delegate
                {
                    await this.InitilizeChromaApps();
                }));
            });
        }

        /// <summary>
        /// Public entry point that reloads everything from the SDK client. It fills AllChromaApps,
        /// copies GlobalEnabled and Device into the view model, restores the saved filter controls,
        /// and ends by rebuilding the visible list through viewOptions_Click.
        /// </summary>
        public async Task InitilizeChromaApps()
        {
            // Both collections are cleared after the await, right before refilling, so a repeated
            // reload never leaves duplicates behind.
            RzLogger.WriteLine("ChromaApps Backend GetList() Called");
            // The await resumes on the dispatcher that started the call, so the collection and
            // control updates below run on the UI thread.
            ChromaSDK getChromaSDKState = await this.chromaSDKClient.GetList();
            RzLogger.WriteLine("ChromaApps Backend GetList() Completed");
            this.ObjChromaAppsVM.AllChromaApps.Clear();
            this.ObjChromaAppsVM.GetChromaApps.ChromaApplications.Clear();
            // A null result leaves both lists empty. The filter controls are still restored and
            // the list box still rebinds, so the view shows an empty list.
            if (getChromaSDKState != null)
            {
                this.ObjChromaAppsVM.GetChromaApps.GlobalEnabled = getChromaSDKState.GlobalEnabled;
                this.ObjChromaAppsVM.GetChromaApps.Device = getChromaSDKState.Device;
                if (getChromaSDKState.ChromaApplications != null)
                {
                    RzLogger.WriteLine("ChromaApps List Start");
                    // Each SDK entry is copied field by field into a new ChromaApp model.
                    // AssignImageandColor is applied before the entry joins AllChromaApps, so the
                    // logo and color exist when viewOptions_Click later copies AppColor and
                    // AppLogo.
                    for (int i = 0; i < getChromaSDKState.ChromaApplications.Count; i++)
                    {
                        ChromaApp chromaApp = new ChromaApp();
                        chromaApp.AppType = getChromaSDKState.ChromaApplications[i].AppType;
                        chromaApp.Description = getChromaSDKState.ChromaApplications[i].Description;
                        chromaApp.Developer = getChromaSDKState.ChromaApplications[i].Developer;
                        chromaApp.Enabled = getChromaSDKState.ChromaApplications[i].Enabled;
                        chromaApp.ExePath = getChromaSDKState.ChromaApplications[i].ExePath;
                        chromaApp.Id = getChromaSDKState.ChromaApplications[i].Id;
                        chromaApp.Title = getChromaSDKState.ChromaApplications[i].Title;
                        chromaApp.WebSite = getChromaSDKState.ChromaApplications[i].WebSite;
                        this.ObjChromaAppsVM.AssignImageandColor(chromaApp);
                        RzLogger.WriteLine(string.Concat(new object[]
                        {
                            "ChromaApp => Name: ",
                            chromaApp.Title,
                            ", Category: ",
                            chromaApp.AppType
                        }));
                        this.ObjChromaAppsVM.AllChromaApps.Add(chromaApp);
                    }
                    RzLogger.WriteLine("ChromaApps List End");
                }
            }
            // The radio buttons are restored before viewOptions_Click runs, because that method
            // writes the checked radio back into ChromaAppsFilterValue. Restoring them afterwards
            // would overwrite the saved choice. A saved value other than "All", "Apps" or "Games"
            // leaves the radio buttons as they are.
            if (ApplicationSetting.GetApplicationSettingInstance().ChromaAppsFilterValue == "All")
            {
                this.allRB.IsChecked = new bool?(true);
            }
            else
            {
                if (ApplicationSetting.GetApplicationSettingInstance().ChromaAppsFilterValue == "Apps")
                {
                    this.appsRB.IsChecked = new bool?(true);
                }
                else
                {
                    if (ApplicationSetting.GetApplicationSettingInstance().ChromaAppsFilterValue == "Games")
                    {
                        this.gamesRB.IsChecked = new bool?(true);
                    }
                }
            }
            // Restores both checkboxes from settings. viewOptions_Click reads disabledCB to decide
            // whether disabled apps are hidden.
            this.disabledCB.IsChecked = new bool?(ApplicationSetting.GetApplicationSettingInstance().ShowDisabledApps);
            this.compatibleCB.IsChecked = new bool?(ApplicationSetting.GetApplicationSettingInstance().ShowCompatibleApps);
            // Called with null sender and args. viewOptions_Click ignores both, so this is a plain
            // rebuild using the current control state.
            this.viewOptions_Click(null, null);
        }

        /// <summary>
        /// Loads the culture's StringResources XAML from the CommonControls assembly into this
        /// control's merged dictionaries. An empty or null culture adds nothing.
        /// </summary>
        private void SetLanguageDictionary()
        {
            try
            {
                string strCurrentCulture = ApplicationSetting.GetApplicationSettingInstance().CurrentCulture;
                if (!String.IsNullOrEmpty(strCurrentCulture))
                {
                    // The pack URI is built from the culture name. For culture "de-DE" the file is
                    // StringResources.de-DE.xaml, and a missing file throws when Source is set.
                    string uriString = "pack://application:,,,/Ixtelin.Welbevia.CommonControls;component/Strings/StringResources." + strCurrentCulture + ".xaml";
                    ResourceDictionary dictionary = new ResourceDictionary();
                    dictionary.Source = new Uri(uriString, UriKind.Absolute);
                    this.Resources.MergedDictionaries.Add(dictionary);
                }
            }
            catch (Exception ex)
            {
                RzLogger.WriteLogs("Device Name: " + ApplicationSetting.GetApplicationSettingInstance().CurrentDevice.Name + Environment.NewLine + "Exception: " + Environment.NewLine + ex.ToString());
            }
        }

        /// <summary>
        /// Only opens the filter popup. The filter is applied when viewOptions_Click runs.
        /// </summary>
        private void viewOptionsBtn_Click(object sender, RoutedEventArgs e)
        {
            this.popupViewOptions.IsOpen = true;
        }

        private void ObjDoubleAnimation_Completed(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// The pager has three pages and moves one page per click. The second page is checked first
        /// and the method returns at once, so a single click never moves two pages. On the first
        /// page neither branch matches and nothing changes.
        /// </summary>
        private void MoveToLeftPage_Click(object sender, RoutedEventArgs e)
        {
            if (this.secPage.Visibility == Visibility.Visible)
            {
                this.firstPage.Visibility = Visibility.Visible;
                this.thirdPage.Visibility = Visibility.Collapsed;
                this.secPage.Visibility = Visibility.Collapsed;
                this.firstEllipse.IsEnabled = true;
                this.secEllipse.IsEnabled = false;
                this.thirdEllipse.IsEnabled = false;
                this.moveLeft.IsEnabled = false;
                this.moveRight.IsEnabled = true;
                return;
            }
            // Going from page three to page two re-enables both arrows, because both directions
            // are possible from the middle page.
            if (this.thirdPage.Visibility == Visibility.Visible)
            {
                this.secPage.Visibility = Visibility.Visible;
                this.thirdPage.Visibility = Visibility.Collapsed;
                this.firstPage.Visibility = Visibility.Collapsed;
                this.firstEllipse.IsEnabled = false;
                this.secEllipse.IsEnabled = true;
                this.thirdEllipse.IsEnabled = false;
                this.moveRight.IsEnabled = true;
                this.moveLeft.IsEnabled = true;
            }
        }

        /// <summary>
        /// Mirrors the left move. The first page is checked first with an early return, so moving
        /// from page one to page two does not also fall into the page-two branch and skip to page
        /// three. On page three nothing happens.
        /// </summary>
        private void MoveToRightPage_Click(object sender, RoutedEventArgs e)
        {
            if (this.firstPage.Visibility == Visibility.Visible)
            {
                this.firstPage.Visibility = Visibility.Collapsed;
                this.thirdPage.Visibility = Visibility.Collapsed;
                this.secPage.Visibility = Visibility.Visible;
                this.firstEllipse.IsEnabled = false;
                this.secEllipse.IsEnabled = true;
                this.thirdEllipse.IsEnabled = false;
                this.moveLeft.IsEnabled = true;
                this.moveRight.IsEnabled = true;
                return;
            }
            if (this.secPage.Visibility == Visibility.Visible)
            {
                this.secPage.Visibility = Visibility.Collapsed;
                this.thirdPage.Visibility = Visibility.Visible;
                this.firstPage.Visibility = Visibility.Collapsed;
                this.firstEllipse.IsEnabled = false;
                this.secEllipse.IsEnabled = false;
                this.thirdEllipse.IsEnabled = true;
                // The right arrow is disabled on the last page, just as the left arrow is disabled
                // on page one.
                this.moveRight.IsEnabled = false;
                this.moveLeft.IsEnabled = true;
            }
        }

        /// <summary>
        /// Swaps the list for the detail view and binds both detail panels to the selected
        /// ChromaApp. That object is a filtered copy, not the master entry. A null selection, such
        /// as when ItemsSource is replaced, leaves the current view unchanged.
        /// </summary>
        private void chromaAppsListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (((ListBox)sender).SelectedItem != null)
            {
                this.chromaAppsBorder.Visibility = Visibility.Collapsed;
                this.startInfogrid.Visibility = Visibility.Collapsed;
                this.enableAppsBorder.Visibility = Visibility.Visible;
                this.itemDescriptionPanel.Visibility = Visibility.Visible;
                this.enableAppsBorder.DataContext = (ChromaApp)((ListBox)sender).SelectedItem;
                this.itemDescriptionPanel.DataContext = (ChromaApp)((ListBox)sender).SelectedItem;
            }
        }

        /// <summary>
        /// Sends the toggle's new checked state to the SDK as the global enable flag. The view
        /// model's GlobalEnabled is not changed here.
        /// </summary>
        private async void ChromaAppsToggleButton_Click(object sender, RoutedEventArgs e)
        {
            if ((sender as ToggleButton).IsChecked == true)
            {
                await this.chromaSDKClient.SetGlobalState(true);
            }
            else
            {
                await this.chromaSDKClient.SetGlobalState(false);
            }
        }

        /// <summary>
        /// The toggle's DataContext is the displayed copy. Enabled is also set on the AllChromaApps
        /// entry with the same Title, so the next rebuild in viewOptions_Click keeps the new state.
        /// If two apps share a title, only the first match is updated.
        /// </summary>
        private void EnableAppToggleButton_Click(object sender, RoutedEventArgs e)
        {
            if ((sender as ToggleButton).IsChecked == true)
            {
                if (this.ObjChromaAppsVM.AllChromaApps.Where((ChromaApp x) => x.Title == ((ChromaApp)((ToggleButton)sender).DataContext).Title).FirstOrDefault() != null)
                {
                    this.ObjChromaAppsVM.AllChromaApps.Where((ChromaApp x) => x.Title == ((ChromaApp)((ToggleButton)sender).DataContext).Title).FirstOrDefault().Enabled = true;
                }
                // The SDK call uses the app's Id, not its Title, so the SDK target does not depend
                // on the title lookup above.
                this.chromaSDKClient.SetAppState(((ChromaApp)((ToggleButton)sender).DataContext).Id, true);
            }
            else
            {
                if (this.ObjChromaAppsVM.AllChromaApps.Where((ChromaApp x) => x.Title == ((ChromaApp)((ToggleButton)sender).DataContext).Title).FirstOrDefault() != null)
                {
                    this.ObjChromaAppsVM.AllChromaApps.Where((ChromaApp x) => x.Title == ((ChromaApp)((ToggleButton)sender).DataContext).Title).FirstOrDefault().Enabled = false;
                }
                this.chromaSDKClient.SetAppState(((ChromaApp)((ToggleButton)sender).DataContext).Id, false);
            }
        }

        /// <summary>
        /// Reverses chromaAppsListBox_SelectionChanged, showing the list and start info again. It
        /// clears IsSelected on the app bound to the close button.
        /// </summary>
        private void AppInfoCloseButton_Click(object sender, RoutedEventArgs e)
        {
            this.enableAppsBorder.Visibility = Visibility.Collapsed;
            this.itemDescriptionPanel.Visibility = Visibility.Collapsed;
            this.chromaAppsBorder.Visibility = Visibility.Visible;
            this.startInfogrid.Visibility = Visibility.Visible;
            ((ChromaApp)((Button)sender).DataContext).IsSelected = false;
        }

        /// <summary>
        /// Case-insensitive substring match done by upper-casing both sides. It searches only the
        /// current filtered collection, so the search and the view filter combine. An empty box
        /// matches every item, because any string contains the empty string.
        /// </summary>
        private void searchBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // When nothing matches, the list is hidden and the no-result panel is shown, and
            // ItemsSource keeps its previous value.
            if (this.ObjChromaAppsVM.GetChromaApps.ChromaApplications.Where((ChromaApp x) => x.Title.ToUpper().Contains(this.searchBox.Text.ToUpper())).Count<ChromaApp>() == 0)
            {
                this.chromaAppsListBox.Visibility = Visibility.Collapsed;
                this.noAppFoundPanel.Visibility = Visibility.Visible;
                return;
            }
            this.chromaAppsListBox.Visibility = Visibility.Visible;
            this.noAppFoundPanel.Visibility = Visibility.Collapsed;
            // ItemsSource gets a lazy LINQ query, which is re-evaluated against ChromaApplications
            // and the search text each time the list box enumerates it.
            this.chromaAppsListBox.ItemsSource = from x in this.ObjChromaAppsVM.GetChromaApps.ChromaApplications
                                                 where x.Title.ToUpper().Contains(this.searchBox.Text.ToUpper())
                                                 select x;
        }

        /// <summary>
        /// Rebuilds the visible list from AllChromaApps. It saves the chosen filter and checkbox
        /// states, builds fresh copies of every app, keeps only the chosen AppType, and drops
        /// disabled apps when disabledCB is unchecked. For example, with app A (Application,
        /// enabled), game B (enabled) and game C (disabled), Games checked and disabledCB
        /// unchecked: all three are copied, the type filter keeps B and C, and the enabled filter
        /// leaves only B.
        /// </summary>
        private void viewOptions_Click(object sender, RoutedEventArgs e)
        {
            // Clearing the search first makes the rebuilt list start unfiltered by text. This may
            // fire searchBox_TextChanged, but its ItemsSource is replaced at the end of this
            // method.
            this.searchBox.Text = string.Empty;
            if (this.allRB.IsChecked == true)
            {
                ApplicationSetting.GetApplicationSettingInstance().ChromaAppsFilterValue = "All";
                // Convert.ToBoolean maps an unchecked or indeterminate checkbox to false. The
                // compatible flag is saved, but this method does not filter on it.
                ApplicationSetting.GetApplicationSettingInstance().ShowDisabledApps = Convert.ToBoolean(this.disabledCB.IsChecked);
                ApplicationSetting.GetApplicationSettingInstance().ShowCompatibleApps = Convert.ToBoolean(this.compatibleCB.IsChecked);
                if (ApplicationSetting.GetApplicationSettingInstance().CurrentCulture == "en-US")
                {
                    this.viewOptionsTxtBlock.Text = ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "optionAll").First().Value;
                }
                else
                {
                    this.viewOptionsTxtBlock.Text = ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "optionAll").First().Value;
                }
                // The displayed items are new ChromaApp copies, not the master entries. The enable
                // handlers therefore write the flag back to AllChromaApps, or a rebuild would
                // bring back the old state.
                this.ObjChromaAppsVM.GetChromaApps.ChromaApplications.Clear();
                ChromaApp chromaApp;
                for (int i = 0; i < this.ObjChromaAppsVM.AllChromaApps.Count; i++)
                {
                    chromaApp = new ChromaApp();
                    chromaApp.AppType = this.ObjChromaAppsVM.AllChromaApps[i].AppType;
                    chromaApp.Description = this.ObjChromaAppsVM.AllChromaApps[i].Description;
                    chromaApp.Developer = this.ObjChromaAppsVM.AllChromaApps[i].Developer;
                    chromaApp.Enabled = this.ObjChromaAppsVM.AllChromaApps[i].Enabled;
                    chromaApp.ExePath = this.ObjChromaAppsVM.AllChromaApps[i].ExePath;
                    chromaApp.Id = this.ObjChromaAppsVM.AllChromaApps[i].Id;
                    chromaApp.Title = this.ObjChromaAppsVM.AllChromaApps[i].Title;
                    chromaApp.WebSite = this.ObjChromaAppsVM.AllChromaApps[i].WebSite;
                    chromaApp.AppColor = this.ObjChromaAppsVM.AllChromaApps[i].AppColor;
                    chromaApp.AppLogo = this.ObjChromaAppsVM.AllChromaApps[i].AppLogo;
                    // Device types are copied one by one into the new object's own
                    // SupportedDeviceTypes. A null source list is skipped.
                    if (this.ObjChromaAppsVM.AllChromaApps[i].SupportedDeviceTypes != null)
                    {
                        for (int k = 0; k < this.ObjChromaAppsVM.AllChromaApps[i].SupportedDeviceTypes.Count; k++)
                        {
                            chromaApp.SupportedDeviceTypes.Add(this.ObjChromaAppsVM.AllChromaApps[i].SupportedDeviceTypes[k]);
                        }
                    }
                    this.ObjChromaAppsVM.GetChromaApps.ChromaApplications.Add(chromaApp);
                }
                // The check is == false, so an indeterminate (null) checkbox shows disabled apps,
                // just like a checked one.
                if (this.disabledCB.IsChecked == false)
                {
                    // The Where result becomes a new ObservableCollection and replaces the
                    // property. The list box is rebound to the new instance at the end of the
                    // method.
                    this.ObjChromaAppsVM.GetChromaApps.ChromaApplications = new ObservableCollection<ChromaApp>(from x in this.ObjChromaAppsVM.GetChromaApps.ChromaApplications
                                                                                                               where x.Enabled
                                                                                                               select x);
                }
            }
            else
            {
                if (this.appsRB.IsChecked == true)
                {
                    ApplicationSetting.GetApplicationSettingInstance().ChromaAppsFilterValue = "Apps";
                    ApplicationSetting.GetApplicationSettingInstance().ShowDisabledApps = Convert.ToBoolean(this.disabledCB.IsChecked);
                    ApplicationSetting.GetApplicationSettingInstance().ShowCompatibleApps = Convert.ToBoolean(this.compatibleCB.IsChecked);
                    if (ApplicationSetting.GetApplicationSettingInstance().CurrentCulture == "en-US")
                    {
                        this.viewOptionsTxtBlock.Text = ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "optionApps").First().Value;
                    }
                    else
                    {
                        this.viewOptionsTxtBlock.Text = ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "optionApps").First().Value;
                    }
                    this.ObjChromaAppsVM.GetChromaApps.ChromaApplications.Clear();
                    for (int j = 0; j < this.ObjChromaAppsVM.AllChromaApps.Count; j++)
                    {
                        ChromaApp chromaApp = new ChromaApp();
                        chromaApp.AppType = this.ObjChromaAppsVM.AllChromaApps[j].AppType;
                        chromaApp.Description = this.ObjChromaAppsVM.AllChromaApps[j].Description;
                        chromaApp.Developer = this.ObjChromaAppsVM.AllChromaApps[j].Developer;
                        chromaApp.Enabled = this.ObjChromaAppsVM.AllChromaApps[j].Enabled;
                        chromaApp.ExePath = this.ObjChromaAppsVM.AllChromaApps[j].ExePath;
                        chromaApp.Id = this.ObjChromaAppsVM.AllChromaApps[j].Id;
                        chromaApp.Title = this.ObjChromaAppsVM.AllChromaApps[j].Title;
                        chromaApp.WebSite = this.ObjChromaAppsVM.AllChromaApps[j].WebSite;
                        chromaApp.AppColor = this.ObjChromaAppsVM.AllChromaApps[j].AppColor;
                        chromaApp.AppLogo = this.ObjChromaAppsVM.AllChromaApps[j].AppLogo;
                        if (this.ObjChromaAppsVM.AllChromaApps[j].SupportedDeviceTypes != null)
                        {
                            for (int k = 0; k < this.ObjChromaAppsVM.AllChromaApps[j].SupportedDeviceTypes.Count; k++)
                            {
                                chromaApp.SupportedDeviceTypes.Add(this.ObjChromaAppsVM.AllChromaApps[j].SupportedDeviceTypes[k]);
                            }
                        }
                        this.ObjChromaAppsVM.GetChromaApps.ChromaApplications.Add(chromaApp);
                    }
                    // Unlike the All branch, Apps keeps only ApplicationType.Application entries
                    // before the disabled filter is applied.
                    this.ObjChromaAppsVM.GetChromaApps.ChromaApplications = new ObservableCollection<ChromaApp>(from x in this.ObjChromaAppsVM.GetChromaApps.ChromaApplications
                                                                                                                where x.AppType == Contract.ChromaSDKLib.ApplicationType.Application
                                                                                                                select x);
                    if (this.disabledCB.IsChecked == false)
                    {
                        this.ObjChromaAppsVM.GetChromaApps.ChromaApplications = new ObservableCollection<ChromaApp>(from x in this.ObjChromaAppsVM.GetChromaApps.ChromaApplications
                                                                                                                    where x.Enabled
                                                                                                                    select x);
                    }
                }
                else
                {
                    if (this.gamesRB.IsChecked == true)
                    {
                        ApplicationSetting.GetApplicationSettingInstance().ChromaAppsFilterValue = "Games";
                        ApplicationSetting.GetApplicationSettingInstance().ShowDisabledApps = Convert.ToBoolean(this.disabledCB.IsChecked);
                        ApplicationSetting.GetApplicationSettingInstance().ShowCompatibleApps = Convert.ToBoolean(this.compatibleCB.IsChecked);
                        if (ApplicationSetting.GetApplicationSettingInstance().CurrentCulture == "en-US")
                        {
                            this.viewOptionsTxtBlock.Text = ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "optionGames").First().Value;
                        }
                        else
                        {
                            this.viewOptionsTxtBlock.Text = ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "optionGames").First().Value;
                        }
                        this.ObjChromaAppsVM.GetChromaApps.ChromaApplications.Clear();
                        for (int i = 0; i < this.ObjChromaAppsVM.AllChromaApps.Count; i++)
                        {
                            ChromaApp chromaApp = new ChromaApp();
                            chromaApp.AppType = this.ObjChromaAppsVM.AllChromaApps[i].AppType;
                            chromaApp.Description = this.ObjChromaAppsVM.AllChromaApps[i].Description;
                            chromaApp.Developer = this.ObjChromaAppsVM.AllChromaApps[i].Developer;
                            chromaApp.Enabled = this.ObjChromaAppsVM.AllChromaApps[i].Enabled;
                            chromaApp.ExePath = this.ObjChromaAppsVM.AllChromaApps[i].ExePath;
                            chromaApp.Id = this.ObjChromaAppsVM.AllChromaApps[i].Id;
                            chromaApp.Title = this.ObjChromaAppsVM.AllChromaApps[i].Title;
                            chromaApp.WebSite = this.ObjChromaAppsVM.AllChromaApps[i].WebSite;
                            chromaApp.AppColor = this.ObjChromaAppsVM.AllChromaApps[i].AppColor;
                            chromaApp.AppLogo = this.ObjChromaAppsVM.AllChromaApps[i].AppLogo;
                            if (this.ObjChromaAppsVM.AllChromaApps[i].SupportedDeviceTypes != null)
                            {
                                for (int j = 0; j < this.ObjChromaAppsVM.AllChromaApps[i].SupportedDeviceTypes.Count; j++)
                                {
                                    chromaApp.SupportedDeviceTypes.Add(this.ObjChromaAppsVM.AllChromaApps[i].SupportedDeviceTypes[j]);
                                }
                            }
                            this.ObjChromaAppsVM.GetChromaApps.ChromaApplications.Add(chromaApp);
                        }
                        // Games keeps only ApplicationType.Game entries, and the disabled filter
                        // follows as in the other branches.
                        this.ObjChromaAppsVM.GetChromaApps.ChromaApplications = new ObservableCollection<ChromaApp>(from x in this.ObjChromaAppsVM.GetChromaApps.ChromaApplications
                                                                                                                    where x.AppType == Contract.ChromaSDKLib.ApplicationType.Game
                                                                                                                    select x);
                        if (this.disabledCB.IsChecked == false)
                        {
                            this.ObjChromaAppsVM.GetChromaApps.ChromaApplications = new ObservableCollection<ChromaApp>(from x in this.ObjChromaAppsVM.GetChromaApps.ChromaApplications
                                                                                                                        where x.Enabled
                                                                                                                        select x);
                        }
                    }
                }
            }
            // Runs after the filter values are written to ApplicationSetting, even when no radio
            // button was checked and the list was not rebuilt.
            UtilityFunctions.UpdateSetting();
            // Rebinding is needed because the filter steps above replace the collection instance
            // instead of changing it in place.
            this.chromaAppsListBox.ItemsSource = this.ObjChromaAppsVM.GetChromaApps.ChromaApplications;
            this.chromaAppsListBox.Visibility = Visibility.Visible;
            // Resets the no-result state that searchBox_TextChanged may have left, since the
            // search box is now empty.
            this.noAppFoundPanel.Visibility = Visibility.Collapsed;
            RzLogger.WriteLine("ChromaApps UI Completed");
        }

        private void Drag_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Only raises the drag flag on the view model. This control neither reads nor clears
            // it.
            this.ObjChromaAppsVM.IsDragButtonPressed = true;
        }

        /// <summary>
        /// Labels the grid's popupRightClick popup as Enable or Disable from the app's current
        /// Enabled flag, using localized resources followed by the title, then opens it. First()
        /// throws if the grid has no popup with that name. Marking the event handled stops the
        /// right-click from reaching parent elements.
        /// </summary>
        private void chromaAppGrid_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            Popup popup = ((Grid)sender).Children.OfType<Popup>().Where((Popup p) => p.Name == "popupRightClick").First<Popup>();
            if (popup != null && popup.DataContext != null)
            {
                if (((ChromaApp)popup.DataContext).Enabled)
                {
                    ((TextBlock)((Border)popup.Child).Child).Text = Application.Current.TryFindResource("Disable") + " " + ((ChromaApp)popup.DataContext).Title;
                }
                else
                {
                    ((TextBlock)((Border)popup.Child).Child).Text = Application.Current.TryFindResource("Enable") + " " + ((ChromaApp)popup.DataContext).Title;
                }
                popup.IsOpen = true;
            }
            e.Handled = true;
        }

        /// <summary>
        /// Menu action from the right-click popup that flips the bound app's Enabled flag. Like the
        /// toggle handler, it mirrors the flag into the AllChromaApps entry with the same Title and
        /// sends the new state to the SDK by Id.
        /// </summary>
        private void DisableApp_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (((ChromaApp)((Border)sender).DataContext).Enabled)
            {
                ((ChromaApp)((Border)sender).DataContext).Enabled = false;
                if (this.ObjChromaAppsVM.AllChromaApps.Where((ChromaApp x) => x.Title == ((ChromaApp)((Border)sender).DataContext).Title).FirstOrDefault() != null)
                {
                    this.ObjChromaAppsVM.AllChromaApps.Where((ChromaApp x) => x.Title == ((ChromaApp)((Border)sender).DataContext).Title).FirstOrDefault().Enabled = false;
                }
                this.chromaSDKClient.SetAppState(((ChromaApp)((Border)sender).DataContext).Id, false);
            }
            else
            {
                ((ChromaApp)((Border)sender).DataContext).Enabled = true;
                if (this.ObjChromaAppsVM.AllChromaApps.Where((ChromaApp x) => x.Title == ((ChromaApp)((Border)sender).DataContext).Title).FirstOrDefault() != null)
                {
                    this.ObjChromaAppsVM.AllChromaApps.Where((ChromaApp x) => x.Title == ((ChromaApp)((Border)sender).DataContext).Title).FirstOrDefault().Enabled = true;
                }
                this.chromaSDKClient.SetAppState(((ChromaApp)((Border)sender).DataContext).Id, true);
            }
            // The clicked Border must be the popup's direct child for this cast to work. Closing
            // the popup ends the menu after one action.
            Popup popup = (Popup)((Border)sender).Parent;
            if (popup != null)
            {
                popup.IsOpen = false;
            }
            e.Handled = true;
        }

        /// <summary>
        /// Opens a fixed workshop page through the shell's default handler. The event is marked
        /// handled so parent elements do not react to the click.
        /// </summary>
        private void AppsGrid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Process.Start("https://www.workshop.example/chroma-workshop/apps");
            e.Handled = true;
        }

        private void ProfilesGrid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Process.Start("https://www.workshop.example/chroma-workshop/profiles");
            e.Handled = true;
        }

        private void GamesGrid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Process.Start("https://www.workshop.example/chroma-workshop/integrations");
            e.Handled = true;
        }

        /// <summary>
        /// Opens the main workshop page through the shell's default handler.
        /// </summary>
        private void ChromaWorkshopButton_Click(object sender, RoutedEventArgs e)
        {
            Process.Start("https://www.workshop.example/chroma-workshop");
        }

        /// <summary>
        /// If the link's target looks like an email address (name, "@", domain, then one or more
        /// two- or three-letter dotted suffixes), it is opened as a mailto link. Any other target
        /// is passed to the shell as it is.
        /// </summary>
        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            Hyperlink hyperlink = sender as Hyperlink;
            if (hyperlink == null)
            {
                return;
            }
            // Any exception from building the target or starting the process is caught and
            // ignored, so a failed launch leaves the control unchanged.
            try
            {
                if (Regex.IsMatch(hyperlink.NavigateUri.ToString(), "^([\\w\\.\\-]+)@([\\w\\-]+)((\\.(\\w){2,3})+)$"))
                {
                    Process.Start("mailto:" + hyperlink.NavigateUri.ToString());
                }
                else
                {
                    Process.Start(hyperlink.NavigateUri.ToString());
                }
            }
            catch (Exception ex)
            {
            }
        }
    }
}
