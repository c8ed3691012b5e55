using System.Windows;

namespace Ixtelin.Welbevia.BrameZa
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
    }
}
