/*
 * Empty model class: it holds no state and has only a parameterless constructor.
 */
namespace Welbevia.Macros.Plugins.InfoPanel
{
    class InfoPanelModel
    {
        public InfoPanelModel() { }
    }
}
