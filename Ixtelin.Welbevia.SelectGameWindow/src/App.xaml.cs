using System.Windows;

namespace Ixtelin.Welbevia.SelectGameWindow
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
    }
}
