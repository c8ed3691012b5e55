/*
 * Holds a program path, a site address, a file name and two selection flags, each behind a
 * property that calls OnPropertyChanged with the property name, the old value and the new value,
 * but only when the value really changes. Compare matches two instances by type, program path and
 * site address only. GetObjectType reports the runtime type.
 */
namespace Ixtelin.Welbevia.Model
{
    using Ixtelin.Welbevia.Common;
    using System;

    public class LaunchProgramsModel : ObservableObjectModel, IBaseModel
    {
        private string fileName;

        private string programPath;

        private string siteAddress;

        private bool selectedProgram;

        private bool selectedWebsite;

        /// <summary>
        /// Path and address start as empty strings, but fileName is left null until it is set.
        /// </summary>
        public LaunchProgramsModel()
        {
            programPath = string.Empty;
            siteAddress = string.Empty;
            selectedProgram = false;
            selectedWebsite = false;
        }

        public bool SelectedProgram
        {
            get
            {
                return selectedProgram;
            }
            set
            {
                if (selectedProgram != value)
                {
                    // The local copy shadows the field and keeps the old value before the field is
                    // overwritten, so the notification carries both values; setting the same value
                    // raises nothing.
                    var selectedProgram = this.selectedProgram;
                    this.selectedProgram = value;
                    OnPropertyChanged("SelectedProgram", selectedProgram, value);
                }
            }
        }

        public string FileName
        {
            get
            {
                return fileName;
            }
            set
            {
                if (fileName != value)
                {
                    var fileName = this.fileName;
                    this.fileName = value;
                    OnPropertyChanged("FileName", fileName, value);
                }
            }
        }

        public bool SelectedWebsite
        {
            get
            {
                return selectedWebsite;
            }
            set
            {
                if (selectedWebsite != value)
                {
                    var selectedWebsite = this.selectedWebsite;
                    this.selectedWebsite = value;
                    OnPropertyChanged("SelectedWebsite", selectedWebsite, value);
                }
            }
        }

        public string ProgramPath
        {
            get
            {
                return programPath;
            }
            set
            {
                if (programPath != value)
                {
                    // The same capture-then-assign order as the other setters, so listeners get
                    // the previous path.
                    var text = programPath;
                    programPath = value;
                    OnPropertyChanged("ProgramPath", text, value);
                }
            }
        }

        public string SiteAddress
        {
            get
            {
                return siteAddress;
            }
            set
            {
                if (siteAddress != value)
                {
                    var text = siteAddress;
                    siteAddress = value;
                    OnPropertyChanged("SiteAddress", text, value);
                }
            }
        }

        public Type GetObjectType()
        {
            return GetType();
        }

        public bool Compare(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            // The exact type test means a subclass instance never matches. Paths are compared with
            // string equality, so a case difference counts as a mismatch. FileName and both flags
            // are not compared, so two models that differ only in those fields still match.
            if (obj.GetType() == typeof(LaunchProgramsModel) && ProgramPath == ((LaunchProgramsModel)obj).ProgramPath && SiteAddress == ((LaunchProgramsModel)obj).SiteAddress)
            {
                return true;
            }

            return false;
        }
    }
}
