/*
 * Turns a function name chosen on the button assignment screen into a new screen object that
 * implements BtnAssignmentScreenInterface. The choice is compared, ignoring case, against text
 * held in the running WPF application's resources. Each key is tried in a fixed order and the
 * first match wins. Anything unmatched falls back to the macro screen.
 */
using Ixtelin.Welbevia.Model;
using System;
using System.Windows;

namespace Ixtelin.Welbevia.ButtonAssignment
{
    public static class ButtonAssignmentFactory
    {
        /// <summary>
        /// cChoice must not be null, since ToUpper is called on it directly. FindResource throws
        /// when a key is not in the application's resources, so every key checked before the
        /// matching one must be defined, or the call fails even for a valid choice.
        /// </summary>
        public static BtnAssignmentScreenInterface CreateandReturnObj(string cChoice)
        {
            // This starting null is always replaced, because the final else covers every remaining
            // case, so the method never returns null.
            BtnAssignmentScreenInterface objFactory = null;

            // Both sides are uppercased with the current culture before comparing. For example, a
            // choice of "abc" matches a resource "ABC" because both become "ABC".
            if (cChoice.ToUpper().Equals(Application.Current.FindResource("Function_DEFAULT").ToString().ToUpper()))
            {
                objFactory = new DefaultButtonAssignment();
            }

            else if (cChoice.ToUpper().Equals(Application.Current.FindResource("Function_MOUSE_FUNCTION").ToString().ToUpper()))
            {
                objFactory = new MouseFunction();
            }

            else if (cChoice.ToUpper().Equals(Application.Current.FindResource("Function_KEYBOARD_FUNCTION").ToString().ToUpper()))
            {
                objFactory = new KeyboardFunction();
            }

            else if (cChoice.ToUpper().Equals(Application.Current.FindResource("Function_SENSITIVITY").ToString().ToUpper()))
            {
                objFactory = new SensitivityType();
            }

            else if (cChoice.ToUpper().Equals(Application.Current.FindResource("Function_INTERDEVICE").ToString().ToUpper()))
            {
                objFactory = new InterDevice();
            }

            else if (cChoice.ToUpper().Equals(Application.Current.FindResource("Function_MACRO").ToString().ToUpper()))
            {
                objFactory = new AssignMacro();
            }
            else if (cChoice.ToUpper().Equals(Application.Current.FindResource("GlobalShortCutsSensitivityType").ToString().ToUpper()))
            {
                // This key has no Function_ prefix, so it must be defined in the resources under
                // exactly this name.
                objFactory = new GlobalShortCutSensitivityType();
            }

            else if (cChoice.ToUpper().Equals(Application.Current.FindResource("Function_SWITCH_PROFILE").ToString().ToUpper()))
            {
                objFactory = new SwitchProfile();
            }

            else if (cChoice.ToUpper().Equals(Application.Current.FindResource("Function_SWITCH_KEYMAP").ToString().ToUpper()))
            {
                // Written in full because the namespace is spelled Synpase3 here, unlike Welbevia
                // elsewhere; correcting it alone would not compile.
                objFactory = new SwitchKeymap();
            }

            else if (cChoice.ToUpper().Equals(Application.Current.FindResource("Function_Switch").ToString().ToUpper()))
            {
                // The lighting switch screen is selected by the plain "Function_Switch" key. It is
                // checked after the profile and keymap keys.
                objFactory = new SwitchLighting();
            }

            else if (cChoice.ToUpper().Equals(Application.Current.FindResource("Function_LAUNCH_PROGRAM").ToString().ToUpper()))
            {
                objFactory = new LaunchProgram();
            }

            else if (cChoice.ToUpper().Equals(Application.Current.FindResource("Function_MULTIMEDIA").ToString().ToUpper()))
            {
                objFactory = new MultiMedia();
            }

            else if (cChoice.ToUpper().Equals(Application.Current.FindResource("Function_WINDOWS_8_CHARMS").ToString().ToUpper()))
            {
                objFactory = new Windows8Charms();
            }

            else if (cChoice.ToUpper().Equals(Application.Current.FindResource("Function_WINDOWS_SHORTCUTS").ToString().ToUpper()))
            {
                objFactory = new WindowsShortCuts();
            }

            else if (cChoice.ToUpper().Equals(Application.Current.FindResource("Function_DISABLE").ToString().ToUpper()))
            {
                objFactory = new DisableControl();
            }

            else if (cChoice.ToUpper().Equals(Application.Current.FindResource("Function_IXTELIN_HYPERSHIFT").ToString().ToUpper()))
            {
                objFactory = new HypershiftControl();
            }

            else if (cChoice.ToUpper().Equals(Application.Current.FindResource("Function_Text").ToString().ToUpper()))
            {
                objFactory = new TextFunction();
            }

            else if (cChoice.ToUpper().Equals(Application.Current.FindResource("Function_JOYSTICK").ToString().ToUpper()))
            {
                objFactory = new JoystickControl();
            }

            else if (cChoice.ToUpper().Equals(Application.Current.FindResource("Function_DIAL_MULTI_FUNCTION").ToString().ToUpper()))
            {
                objFactory = new DialMultiFunctionControl();
            }

            else
            {
                // Any text that matches no resource, including an empty string, gets the same
                // AssignMacro screen as Function_MACRO. A caller therefore cannot tell an unknown
                // choice apart from a macro choice.
                objFactory = new AssignMacro();
            }

            // Each call builds a fresh instance, so callers never share screen state between
            // calls.
            return objFactory;
        }
    }
}
