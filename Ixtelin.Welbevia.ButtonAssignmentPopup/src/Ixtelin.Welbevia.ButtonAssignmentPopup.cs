namespace Ixtelin.Welbevia.ButtonAssignmentPopup {
    
    
    /// <summary>
    /// App
    /// </summary>
    public partial class App : System.Windows.Application {
    }
}
