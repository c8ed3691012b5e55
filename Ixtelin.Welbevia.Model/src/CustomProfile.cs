/*
 * Pairs a Profile with view state: selection, macro-loading and macro-search flags, an
 * invalid-mapping flag and the list of macro wrappers. Every setter compares with !=, keeps the
 * old value, assigns, then calls OnPropertyChanged with name, old and new value, so handlers
 * reading the property see the new value and repeated assignments raise nothing.
 */
using System.Collections.ObjectModel;
using Contract.Common;
using Ixtelin.Welbevia.Common;

namespace Ixtelin.Welbevia.Model
{
    public partial class CustomProfile : ObservableObjectModel
    {
        public CustomProfile()
        {
            // All flags start false and the list starts empty rather than null, so bindings can
            // enumerate CustomMacrosList before any macros are loaded.
            profile = new Profile();
            isSelected = false;
            isMacrosLoaded = false;
            hasInvalidMappings = false;
            isFindingMacros = false;
            customMacrosList = new ObservableCollection<CustomMacro>();
        }
        public Profile Profile
        {
            get { return profile; }
            set
            {
                // Null is accepted; the check uses Profile's != operator, which is a reference
                // comparison unless Profile overloads it.
                if (profile != value)
                {
                    Profile old = profile;
                    profile = value;
                    OnPropertyChanged("Profile", old, value);
                }
            }
        }
        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                if (isSelected != value)
                {
                    bool old = isSelected;
                    isSelected = value;
                    OnPropertyChanged("IsSelected", old, value);
                }
            }
        }
        public bool IsMacrosLoaded
        {
            get { return isMacrosLoaded; }
            set
            {
                if (isMacrosLoaded != value)
                {
                    bool old = isMacrosLoaded;
                    isMacrosLoaded = value;
                    OnPropertyChanged("IsMacrosLoaded", old, value);
                }
            }
        }
        public bool HasInvalidMappings
        {
            get { return hasInvalidMappings; }
            set
            {
                if (hasInvalidMappings != value)
                {
                    bool old = hasInvalidMappings;
                    hasInvalidMappings = value;
                    OnPropertyChanged("HasInvalidMappings", old, value);
                }
            }
        }
        public bool IsFindingMacros
        {
            get { return isFindingMacros; }
            set
            {
                if (isFindingMacros != value)
                {
                    bool old = isFindingMacros;
                    isFindingMacros = value;
                    OnPropertyChanged("IsFindingMacros", old, value);
                }
            }
        }
        public ObservableCollection<CustomMacro> CustomMacrosList
        {
            get { return customMacrosList; }
            set
            {
                // Only replacing the whole collection raises this event; item additions and
                // removals come through the collection's own CollectionChanged, and handlers
                // attached to the old collection do not move to the new one.
                if (customMacrosList != value)
                {
                    ObservableCollection<CustomMacro> old = customMacrosList;
                    customMacrosList = value;
                    OnPropertyChanged("CustomMacrosList", old, value);
                }
            }
        }
    }

}
