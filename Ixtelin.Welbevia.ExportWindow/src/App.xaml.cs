using System.Windows;

namespace Ixtelin.Welbevia.ExportWindow
{
    public partial class App : Application
    {
    }
}
