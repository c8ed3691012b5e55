using System.Windows;

namespace Ixtelin.Welbevia.LightpacImportWindow
{
    /// <summary>
    /// App
    /// </summary>
    public partial class App : Application
    {
    }
}
