/*
 * Empty public view model class with only a parameterless constructor and no state.
 */
namespace Welbevia.Macros.Plugins.InfoPanel
{
    public class InfoPanelViewModel
    {
        public InfoPanelViewModel() { }
    }
}
