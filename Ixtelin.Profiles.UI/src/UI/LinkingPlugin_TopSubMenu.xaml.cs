/*
 * Keeps this control's profile list in step with the backend for the current plugin. The lighting
 * module gets light packs through the lighting client, and any other plugin gets device profiles
 * through the profile client. After each change, the affected observable collection is rebuilt
 * sorted by name and assigned again to deviceProfiles.ItemsSource. Deleting a row asks the backend
 * first, then reselects the first remaining item and points gamesListPanel at it. The file also
 * maps a PluginModel onto backend device objects and exposes tab and mouse-state properties.
 */
using Ixtelin.Welbevia.Common;
using Ixtelin.Welbevia.Model;
using Contract.Common;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace Ixtelin.ValtaRio.UI
{
    public partial class MainControl : UserControl, CommonNavigationalPropertiesInterface
    {
        /// <summary>
        /// Does nothing when no plugin is selected; otherwise merges backend items into the
        /// existing collection instead of replacing it, so entries already present keep their data.
        /// </summary>
        private async Task ReloadProfiles()
        {
            if (currentPlugin != null)
            {
                // Lowercasing both sides makes the plugin-code match case-insensitive.
                if (currentPlugin.PluginCode.ToLower()
                        .Equals(Constants.IXTELIN_CHROMA_MODULE.ToLower()))
                {
                    List<Contract.LightingEffectsLib.LightingEffects> list = await this.objLightingControllerClient.LoadLightPacs();

                    // Only Guids missing from the current collection produce new entries, so
                    // calling this twice adds no duplicates; the loop only adds and removes
                    // nothing.
                    foreach (Guid guid in list.Select(x => x.Guid)
                                              .Except(chromaEffectAndLinkedGames.Select(x => x.ObjProfile.Guid))
                                              .ToList())
                    {
                        ChromaEffectAndLinkedGames obj = new ChromaEffectAndLinkedGames();
                        // The Guid was taken from list itself, so this lookup finds the matching
                        // light pack.
                        obj.ObjProfile = list.Where(x => x.Guid == guid).FirstOrDefault();

                        chromaEffectAndLinkedGames.Add(obj);
                    }

                    // Sorting builds a new collection instance, which is why ItemsSource must be
                    // reassigned on the next line; the list would otherwise stay bound to the old,
                    // unsorted instance.
                    chromaEffectAndLinkedGames = new ObservableCollection<ChromaEffectAndLinkedGames>(chromaEffectAndLinkedGames.OrderBy(x => x.ObjProfile.Name).ToList());

                    deviceProfiles.ItemsSource = chromaEffectAndLinkedGames;
                }
                else
                {
                    // When the device has no profiles, nothing is fetched and the current
                    // ItemsSource is left as it is.
                    if (this.objProfileControllerClient.GetCountByDeviceHandle(currentPlugin.Handle) > 0)
                    {
                        // Which profiles count as already present depends on how Profile defines
                        // equality for Except.
                        List<Profile> profilesFromBackend = this.objProfileControllerClient.GetProfilesByDeviceHandle(currentPlugin.Handle).Except(profileAndLinkedGames.Select(x => x.ObjProfile)).ToList();
                        for (int i = 0; i < profilesFromBackend.Count; i++)
                        {
                            ProfileAndLinkedGames obj = new ProfileAndLinkedGames();
                            obj.ObjProfile = profilesFromBackend[i];

                            profileAndLinkedGames.Add(obj);
                        }

                        profileAndLinkedGames = new ObservableCollection<ProfileAndLinkedGames>(profileAndLinkedGames.OrderBy(x => x.ObjProfile.Name).ToList());

                        deviceProfiles.ItemsSource = profileAndLinkedGames;
                    }
                }

            }
        }

        /// <summary>
        /// Leaves delete-confirmation mode for one row. It relies on a layout where the button sits
        /// in a StackPanel inside a Grid, and that Grid has children named optionsBtn and
        /// deletePanel.
        /// </summary>
        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            var stackPanel = ((StackPanel)((Button)sender).Parent);
            Button btnOption = ((Grid)stackPanel.Parent).Children.OfType<Button>().Where(p => p.Name == "optionsBtn").First();
            if (btnOption != null)
            {
                btnOption.Visibility = Visibility.Visible;
            }

            StackPanel deletePanel = ((Grid)stackPanel.Parent).Children.OfType<StackPanel>().Where(p => p.Name == "deletePanel").First();
            if (deletePanel != null)
            {
                deletePanel.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// The item type in the button's DataContext decides which backend performs the delete;
        /// async void is the event-handler form.
        /// </summary>
        private async void DelButton_Click(object sender, RoutedEventArgs e)
        {
            Button btn = (Button)sender;
            if (btn.DataContext is ProfileAndLinkedGames)
            {
                ProfileAndLinkedGames pg = (ProfileAndLinkedGames)btn.DataContext;
                Profile tmpProfile = pg.ObjProfile;
                // The row leaves the collection only if the backend reports success, but the
                // re-sort and reselection below run either way.
                if (this.objProfileControllerClient.Delete(tmpProfile))
                {
                    this.profileAndLinkedGames.Remove((ProfileAndLinkedGames)btn.DataContext);
                }
                this.profileAndLinkedGames = new ObservableCollection<ProfileAndLinkedGames>(profileAndLinkedGames.OrderBy(x => x.ObjProfile.Name).ToList());

                // All selection flags are cleared before the first item is marked, so at most one
                // entry ends up selected.
                List<ProfileAndLinkedGames> selected = this.profileAndLinkedGames.Where(item => item.IsProfileSelected).ToList();
                selected.ForEach(item => item.IsProfileSelected = false);
                if (this.profileAndLinkedGames.Count > 0)
                {
                    this.profileAndLinkedGames[0].IsProfileSelected = true;
                }

                deviceProfiles.ItemsSource = profileAndLinkedGames;

                // Receives the first profile, or null when the list is now empty.
                gamesListPanel.DataContext = this.profileAndLinkedGames.FirstOrDefault();
            }
            else if (btn.DataContext is ChromaEffectAndLinkedGames)
            {
                ChromaEffectAndLinkedGames pg = (ChromaEffectAndLinkedGames)btn.DataContext;
                Contract.LightingEffectsLib.LightingEffects tmpProfile = pg.ObjProfile;
                // Light packs are deleted by Guid rather than by object.
                if (this.objLightingControllerClient.DeleteLightPac(tmpProfile.Guid))
                {
                    this.chromaEffectAndLinkedGames.Remove((ChromaEffectAndLinkedGames)btn.DataContext);
                }
                this.chromaEffectAndLinkedGames = new ObservableCollection<ChromaEffectAndLinkedGames>(chromaEffectAndLinkedGames.OrderBy(x => x.ObjProfile.Name).ToList());

                List<ChromaEffectAndLinkedGames> selected = this.chromaEffectAndLinkedGames.Where(item => item.IsProfileSelected).ToList();
                selected.ForEach(item => item.IsProfileSelected = false);
                if (this.chromaEffectAndLinkedGames.Count > 0)
                {
                    this.chromaEffectAndLinkedGames[0].IsProfileSelected = true;
                }

                deviceProfiles.ItemsSource = chromaEffectAndLinkedGames;

                gamesListPanel.DataContext = this.chromaEffectAndLinkedGames.FirstOrDefault();

                // After a delete, the new first effect is applied to the device, as long as any
                // remain.
                if (this.chromaEffectAndLinkedGames.Count > 0)
                {
                    await this.objLightingControllerClient.SetAsync(this.chromaEffectAndLinkedGames[0].ObjProfile);
                }
            }
        }

        public PluginModel PluginModelObject { get; set; }

        /// <summary>
        /// Write-only; switches the visible tab of tbPluginSubMenu.
        /// </summary>
        public int SelectedTab
        {
            set
            {
                tbPluginSubMenu.SelectedIndex = value;
            }
        }

        /// <summary>
        /// Plain wrapper over the isMouseDown field, with no side effects.
        /// </summary>
        public bool IsMouseDown
        {
            get
            {
                 return isMouseDown; 
            }
            set 
            { 
                 isMouseDown = value; 
            }
        }

        /// <summary>
        /// Plain wrapper over the isMouseUp field, with no side effects.
        /// </summary>
        public bool IsMouseUp
        {
            get 
            {
                 return isMouseUp;
            }
            set 
            { 
                 isMouseUp = value;
            }
        }

        /// <summary>
        /// Builds a Contract.Common.Device from the plugin. Negative numeric values clamp to 0, so
        /// ProductID -1 becomes 0. EditionID uses a greater-than-zero test, so both 0 and -3 give
        /// 0. Name and SerialNumber pass through unchanged.
        /// </summary>
        private Contract.Common.Device GetBackendDeviceObjectFromPlugin(PluginModel plugin)
        {
            Contract.Common.Device objDevice = new Contract.Common.Device()
            {
                Edition_ID = plugin.EditionID > 0 ? plugin.EditionID : 0,
                Name = plugin.Name == "" ? "" : plugin.Name,
                Product_ID = plugin.ProductID < 0 ? 0 : plugin.ProductID,
                Serial_Number = plugin.SerialNumber == "" ? "" : plugin.SerialNumber,
                Type = plugin.TypeValue < 0 ? 0 : plugin.TypeValue,
                Vendor_ID = plugin.VendorID < 0 ? 0 : plugin.VendorID,
                Layout = plugin.Layout < 0 ? 0 : plugin.Layout,
                Handle = plugin.Handle < 0 ? 0 : plugin.Handle
            };
            return objDevice;
        }

        /// <summary>
        /// Same field mapping and clamping as GetBackendDeviceObjectFromPlugin, but the result is a
        /// DeviceInfo.
        /// </summary>
        private DeviceInfo GetDeviceFromPlugin(PluginModel plugin)
        {
            DeviceInfo objDevice = new DeviceInfo()
            {
                Edition_ID = plugin.EditionID > 0 ? plugin.EditionID : 0,
                Name = plugin.Name == "" ? "" : plugin.Name,
                Product_ID = plugin.ProductID < 0 ? 0 : plugin.ProductID,
                Serial_Number = plugin.SerialNumber == "" ? "" : plugin.SerialNumber,
                Type = plugin.TypeValue < 0 ? 0 : plugin.TypeValue,
                Vendor_ID = plugin.VendorID < 0 ? 0 : plugin.VendorID,
                Layout = plugin.Layout < 0 ? 0 : plugin.Layout,
                Handle = plugin.Handle < 0 ? 0 : plugin.Handle
            };
            return objDevice;
        }
    }
}
