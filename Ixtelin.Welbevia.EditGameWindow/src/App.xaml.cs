using System.Windows;

namespace Ixtelin.Welbevia.EditGameWindow
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
    }

}
