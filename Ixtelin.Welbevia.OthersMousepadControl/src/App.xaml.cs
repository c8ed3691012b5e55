using System.Windows;

namespace Ixtelin.Welbevia.OthersMousepadControl
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
    }
}
