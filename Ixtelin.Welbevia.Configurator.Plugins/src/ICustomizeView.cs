using System;
using System.Windows.Controls;
using Contract.Common;

namespace Ixtelin.Welbevia.Configurator.Plugins
{
    /// <summary>
    /// A device's customize view (the keys of the device drawn with their assignments, and its
    /// profile list), as a plug-in gives it (IRzConfiguratorPlugin.GetCustomizeView) and as the
    /// device screen (188) and the macro customize screen (351) drive it. The dataContext arguments
    /// are the view model of the screen that hosts the view.
    /// </summary>
    public interface ICustomizeView
    {
        /// <summary>The view itself, to place in the hosting screen.</summary>
        UserControl GetUserContrl();

        void SetDataContext(object dataContext);

        /// <summary>Binds every key to its current assignment text.</summary>
        void AssignmentBinding();

        /// <summary>The device model the view shows (an ObservableObjectModel).</summary>
        object GetDeviceObject();

        /// <summary>The view's button groups (an ObservableCollection of ButtonGroup).</summary>
        object GetSetButtonGroup(object dataContext);

        /// <summary>The name of the action of the key selected in the view.</summary>
        string GetButtonActionName(object dataContext);

        void SetIsDual(bool isDual, object dataContext);

        bool GetIsFromMacro(object dataContext);

        void SetIsFromMacro(bool isFromMacro, object dataContext);

        void SetMacroName(string macroName);

        void ClearProfileList();

        void AddProfileInProfileList(Profile profile, object dataContext);

        Profile GetSelectedProfile();

        void SetSelectedProfile(Profile profile, object dataContext);

        /// <summary>Selects the profile with that id after the device switched to it.</summary>
        void SetProfileOnProfileChangeMapping(Guid profileId, object dataContext);
    }
}
