/*
 * Holds the display and state data for one slide-in menu entry, and builds a WPF pack URI for its
 * image.
 */
using Ixtelin.Welbevia.Common;

namespace Ixtelin.Welbevia.Model
{
    public class SlideInMenuModel : ObservableObjectModel
    {
        public string Name { get; set; }
        
        public bool IsEnabled { get; set; }

        public string ImageName { get; set; }

        public bool IsLoginMandatory { get; set; }

        public bool IsInstalled { get; set; }
        public string HoveredImageName { get; set; }

        /// <summary>
        /// Appends ImageName unchanged to a fixed image folder in the CommonResources assembly, so
        /// "a.png" resolves to ".../Images/Macros/a.png".
        /// </summary>
        public string ImagePath
        {
            get { return @"pack://application:,,,/Ixtelin.Welbevia.CommonResources;component/Images/Macros/" + ImageName; }
        }

    }
}
