using System.Windows;

namespace Ixtelin.Welbevia.SaveRemappedButton
{
    public partial class App : Application
    {
    }
}
