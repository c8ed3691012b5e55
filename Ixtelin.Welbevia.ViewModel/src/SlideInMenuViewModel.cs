/*
 * Builds the slide-in menu's entries from an installed-modules XML file and exposes them, with the
 * selected entry, as bindable properties. The constructor creates the collection and fills it at
 * once, so the list is populated before any caller reads it. Each child of the XML root whose
 * first child has non-empty text becomes one item, and that text also looks up the item's image
 * name. A missing file is logged and leaves the list empty.
 */
using Ixtelin.Welbevia.Common;
using Ixtelin.Welbevia.Logging;
using Ixtelin.Welbevia.Model;
using Ixtelin.Welbevia.ViewModelCommon;
using System.Collections.ObjectModel;
using System.IO;
using System.Xml;

namespace Ixtelin.Welbevia.ViewModel
{
    public class SlideInMenuViewModel : ObservableObject
    {
        #region DATA MEMBERS
        private ObservableCollection<SlideInMenuModel> slideMenuItems;
        private SlideInMenuModel currentModule;
        #endregion


        #region METHODS
        #region PUBLIC METHODS
        /// <summary>
        /// Constructor
        /// </summary>
        public SlideInMenuViewModel()
        {
            // The collection must exist before LoadModules runs, since loading adds to it rather
            // than assigning it.
            slideMenuItems = new ObservableCollection<SlideInMenuModel>();
            LoadModules();
        }
        #endregion
        #endregion

        #region PUBLIC PROPERTIES
        /// <summary>
        /// Gets all slide in menu items
        /// </summary>
        public ObservableCollection<SlideInMenuModel> GetSlideMenuItems
        {
            get
            {
                return slideMenuItems;
            }

            set
            {
                slideMenuItems = value;
                // Only replacing the whole collection raises this notice; adding or removing items
                // relies on the collection's own change events.
                OnPropertyChanged("GetSlideMenuItems");
            }
        }

        /// <summary>
        /// Gets / Sets current module that selected in slideinmenu
        /// </summary>
        public SlideInMenuModel CurrentModule
        {
            get
            {
                return currentModule;
            }
            set
            {
                currentModule = value;
                OnPropertyChanged("CurrentModule");
            }
        }
        #endregion

        #region PRIVATE METHODS
        /// <summary>
        /// Loads modules that has ImageName and Name in xml file
        /// </summary>
        private void LoadModules()
        {
            // Skipping comments keeps comment nodes out of the document, so FirstChild below is
            // never a comment.
            XmlReaderSettings settings = new XmlReaderSettings { IgnoreComments = true };
            XmlDocument xml = new XmlDocument();
            try
            {
                using (XmlReader reader = XmlReader.Create(UtilityFunctions.GetBaseDirectoryPath() + "/InstalledModules.xml", settings))
                {
                    xml.Load(reader);
                    foreach (XmlNode node in xml.DocumentElement.ChildNodes)
                    {
                        // Children whose first child has empty text are skipped rather than added
                        // with a blank name.
                        if (!string.IsNullOrEmpty(node.FirstChild.InnerText))
                        {
                            slideMenuItems.Add(new SlideInMenuModel() { Name = node.FirstChild.InnerText, ImageName = UtilityFunctions.GetModuleChildValues(node.FirstChild.InnerText, "ImageName") });
                        }
                    }
                }
            }
            catch (FileNotFoundException)
            {
                // Only FileNotFoundException is handled here; other load errors propagate out of
                // the constructor.
                RzLogger.WriteLogs("Unable to Load Installed Module File");
            }
        }
        #endregion
    }
}
