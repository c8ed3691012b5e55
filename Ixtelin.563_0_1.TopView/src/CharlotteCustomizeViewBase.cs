using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Contract.Common;
using Ixtelin.Welbevia.Configurator.Plugins;
using Ixtelin.Welbevia.Model;
using Ixtelin.Welbevia.ViewModel;

namespace Ixtelin.Welbevia.CharlotteCustomizeView
{
    /// <summary>
    /// The Charlotte keyboard top view as the device screen (188 MainControl) and the macro
    /// customize screen (351) drive it through ICustomizeView. The keys are the buttons of the
    /// selected profile (CharlotteProfile reads them from ButtonAssignmentList_Charlotte_&lt;layout&gt;.txt),
    /// shown in the view's KeyList; a click on a key names it in Charlotte.ButtonActionName, which
    /// MainControl watches to open that key's assignment. The dataContext arguments are the
    /// CharlotteVM of the hosting screen; each layout view (one per keyboard language) derives
    /// from this class and supplies its XAML.
    /// </summary>
    public abstract class CharlotteCustomizeViewBase : UserControl, ICustomizeView
    {
        private string macroName = string.Empty;

        /// <summary>The items control that shows one element per key (named KeyList in each view's XAML).</summary>
        protected abstract ItemsControl KeyItems { get; }

        /// <summary>The name of the macro being bound, set by the macro customize screen.</summary>
        public string MacroName
        {
            get { return macroName; }
        }

        public UserControl GetUserContrl()
        {
            return this;
        }

        public void SetDataContext(object dataContext)
        {
            DataContext = dataContext;
        }

        /// <summary>
        /// Shows the visible keys of every button group of the selected profile with their current
        /// assignment; the list is set again so that a new profile or a reloaded mapping shows.
        /// </summary>
        public void AssignmentBinding()
        {
            CharlotteVM vm = GetVM(null);
            if (KeyItems == null)
            {
                return;
            }
            if (vm == null || vm.GetCharlotte.SelectedProfile == null || vm.GetCharlotte.SelectedProfile.GetSetButtonGroup == null)
            {
                KeyItems.ItemsSource = null;
                return;
            }
            List<ButtonModel> keys = vm.GetCharlotte.SelectedProfile.GetSetButtonGroup
                .Where(g => g.ButtonList != null)
                .SelectMany(g => g.ButtonList)
                .Where(b => b.IsVisible)
                .ToList();
            KeyItems.ItemsSource = null;
            KeyItems.ItemsSource = keys;
        }

        public object GetDeviceObject()
        {
            CharlotteVM vm = GetVM(null);
            return vm == null ? null : vm.GetCharlotte;
        }

        public object GetSetButtonGroup(object dataContext)
        {
            CharlotteVM vm = GetVM(dataContext);
            if (vm == null || vm.GetCharlotte.SelectedProfile == null)
            {
                return new ObservableCollection<ButtonGroup>();
            }
            return vm.GetCharlotte.SelectedProfile.GetSetButtonGroup;
        }

        public string GetButtonActionName(object dataContext)
        {
            CharlotteVM vm = GetVM(dataContext);
            return vm == null ? string.Empty : vm.GetCharlotte.ButtonActionName;
        }

        public void SetIsDual(bool isDual, object dataContext)
        {
            CharlotteVM vm = GetVM(dataContext);
            if (vm != null && vm.GetCharlotte.SelectedProfile != null)
            {
                vm.GetCharlotte.SelectedProfile.IsDualMode = isDual;
            }
        }

        public bool GetIsFromMacro(object dataContext)
        {
            CharlotteVM vm = GetVM(dataContext);
            return vm != null && vm.GetCharlotte.IsFromMacro;
        }

        public void SetIsFromMacro(bool isFromMacro, object dataContext)
        {
            CharlotteVM vm = GetVM(dataContext);
            if (vm != null)
            {
                vm.GetCharlotte.IsFromMacro = isFromMacro;
            }
        }

        public void SetMacroName(string macroName)
        {
            this.macroName = macroName ?? string.Empty;
        }

        public void ClearProfileList()
        {
            CharlotteVM vm = GetVM(null);
            if (vm != null)
            {
                vm.GetCharlotte.GetProfileList.Clear();
            }
        }

        public void AddProfileInProfileList(Profile profile, object dataContext)
        {
            CharlotteVM vm = GetVM(dataContext);
            if (vm == null || profile == null)
            {
                return;
            }
            // A profile already in the list (same id) is not added twice.
            if (vm.GetCharlotte.GetProfileList.Any(p => p.DeviceProfile != null && p.DeviceProfile.ProfileId == profile.ProfileId))
            {
                return;
            }
            vm.GetCharlotte.GetProfileList.Add(new CharlotteProfile
            {
                DeviceProfile = profile,
                ProfileNameLocal = profile.Name
            });
        }

        public Profile GetSelectedProfile()
        {
            CharlotteVM vm = GetVM(null);
            if (vm == null || vm.GetCharlotte.SelectedProfile == null)
            {
                return null;
            }
            return vm.GetCharlotte.SelectedProfile.DeviceProfile;
        }

        public void SetSelectedProfile(Profile profile, object dataContext)
        {
            if (profile != null)
            {
                SelectProfile(profile.ProfileId, dataContext);
            }
        }

        public void SetProfileOnProfileChangeMapping(Guid profileId, object dataContext)
        {
            SelectProfile(profileId, dataContext);
        }

        /// <summary>
        /// A click on a key names it in ButtonActionName. The name is first set to "dummy" (which
        /// the screens ignore) so that clicking the key already named raises the change again.
        /// Disabled keys (e.g. the Windows key in gaming mode) do nothing.
        /// </summary>
        protected void Key_Click(object sender, RoutedEventArgs e)
        {
            ButtonModel key = (sender as FrameworkElement)?.DataContext as ButtonModel;
            CharlotteVM vm = GetVM(null);
            if (key == null || vm == null || key.IsDisabled)
            {
                return;
            }
            vm.GetCharlotte.ButtonActionName = "dummy";
            vm.GetCharlotte.ButtonActionName = key.ButtonKey;
        }

        private void SelectProfile(Guid profileId, object dataContext)
        {
            CharlotteVM vm = GetVM(dataContext);
            if (vm == null)
            {
                return;
            }
            CharlotteProfile match = vm.GetCharlotte.GetProfileList.FirstOrDefault(p => p.DeviceProfile != null && p.DeviceProfile.ProfileId == profileId);
            if (match != null)
            {
                vm.GetCharlotte.SelectedProfile = match;
            }
        }

        private CharlotteVM GetVM(object dataContext)
        {
            return (dataContext ?? DataContext) as CharlotteVM;
        }
    }
}
