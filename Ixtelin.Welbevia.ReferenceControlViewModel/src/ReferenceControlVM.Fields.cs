using Ixtelin.Welbevia.Model;

namespace Ixtelin.Welbevia.ReferenceControlViewModel
{
    /// <summary>
    /// Backing field of the Reference property declared in the class's other file.
    /// </summary>
    public partial class ReferenceControlVM
    {
        private ReferenceModel reference;
    }
}
