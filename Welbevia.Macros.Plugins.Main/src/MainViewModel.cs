using Welbevia.Macros.Common.MVVM;
using Welbevia.Macros.Plugins.DevicesPanel;
using Welbevia.Macros.Plugins.InfoPanel;
using Welbevia.Macros.Plugins.MacroList;

namespace Welbevia.Macros.Plugins.Main
{
    /// <summary>
    /// This is the viewmodel of main view.
    /// </summary>
    public class MainViewModel : ObservableObject
    {
        /// <summary>
        /// Holds the sub-viewmodels so the view binds through this class without owning them.
        /// </summary>
        private MainModel mainM;

        /// <summary>
        /// This is the constructor of main viewmodel.
        /// </summary>
        public MainViewModel()
        {
            mainM = new MainModel();
        }

        /// <summary>
        /// This provides the binding properties for main view.
        /// </summary>
        public MainViewModel MainView
        {
            get
            {
                // Returns itself so XAML can bind through a MainView path, e.g.
                // MainView.MacroList.
                return this;
            }
        }
        public DevicesPanelViewModel DevicesPanel
        {
            get { return mainM.devicesPanelVM; }
            // Raising the change lets bound panels pick up a replaced viewmodel instance.
            set { mainM.devicesPanelVM = value; RaisePropertyChanged(nameof(DevicesPanel)); }
        }

        public MacroListViewModel MacroList
        {
            get { return mainM.macroListVM; }
            set { mainM.macroListVM = value; RaisePropertyChanged(nameof(MacroList)); }
        }
    }
}
