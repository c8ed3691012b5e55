/*
 * Holds the panel viewmodels behind the main view, each created when the model is constructed;
 * MainViewModel reads and replaces them through its properties.
 */
using Welbevia.Macros.Plugins.DevicesPanel;
using Welbevia.Macros.Plugins.InfoPanel;
using Welbevia.Macros.Plugins.MacroList;

namespace Welbevia.Macros.Plugins.Main
{
    /// <summary>
    /// This is the model for main view.
    /// </summary>
    class MainModel
    {
        /// <summary>
        /// Set through MainViewModel.DevicesPanel so that the change is raised to bindings;
        /// assigning here directly raises nothing.
        /// </summary>
        public DevicesPanelViewModel devicesPanelVM { get; set; } = new DevicesPanelViewModel();
        /// <summary>
        /// Set through MainViewModel.MacroList, which raises the change notification.
        /// </summary>
        public MacroListViewModel macroListVM { get; set; } = new MacroListViewModel();
        public InfoPanelViewModel infoPanelVM { get; set; } = new InfoPanelViewModel();
    }
}
