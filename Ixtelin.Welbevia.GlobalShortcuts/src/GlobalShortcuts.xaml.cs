/*
 * Lists the saved global shortcuts and lets the user record a key combination as a trigger, pick a
 * function for it, and save the pair through GlobalShortcutsClient. On construction it reads the
 * function list from a JSON file beside the assembly and loads the stored shortcuts;
 * updateBaseModel turns each stored Mapping into display text. Two keyboard hooks do the
 * recording: globalHookTrigger writes the trigger into the focused shortcut box and into
 * _globalShortcutTrigger, and globalHook writes the key a keyboard function should send into the
 * *_keyboardfunction fields. Choosing a function shows an editor, builds its model through
 * UpdateAssignmentUI and the GetSetObjIBaseModel setter, and sets the Save state; btnSave_Click
 * then turns that model back into a Mapping with getSelectedAssignmentModel, adds or edits the
 * shortcut, and reloads the list. Focus, click and panel handlers stop hooks and start them again
 * as the recording target changes.
 */
using Contract.Common;
using Contract.GlobalShortcutsLib;
using Contract.LightingEffectsLib;
using Contract.MacroLib;
using Contract.MappingsLib;
using global::Welbevia.Macros.Common.Utilities;
using Gma.System.MouseKeyHook;
using Newtonsoft.Json;
using Ixtelin.Welbevia.ButtonAssignment;
using Ixtelin.Welbevia.Common;
using Ixtelin.Welbevia.Logging;
using Ixtelin.Welbevia.Model;
using Ixtelin.Welbevia.TurboMode;
using Ixtelin.Welbevia.ViewModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Markup;
using MouseFunction = Ixtelin.Welbevia.ButtonAssignment.MouseFunction;
using Windows8Charms = Ixtelin.Welbevia.ButtonAssignment.Windows8Charms;
using InputType = Contract.MappingsLib.InputType;

namespace Ixtelin.Welbevia.GlobalShortcuts
{
	/// <summary>
	/// Interaction logic for GlobalShortcuts.xaml
	/// </summary>
	public partial class GlobalShortcuts : UserControl, IComponentConnector, IStyleConnector
	{
		/// <summary>
		/// Display text of the combination being recorded. Both key-down handlers reset it at the
		/// start of each accepted key, so it only ever holds the modifiers held at that moment plus
		/// the current key.
		/// </summary>
		private string pressedKeyName = string.Empty;

		/// <summary>
		/// DataContext of the whole control. It holds the function list from ShortcutFunctions.txt
		/// and the observable GlobalShortcutsList that listbox_Shortcuts shows.
		/// </summary>
		private GlobalShortcutModel objGlobalShortcutModel;

		/// <summary>
		/// Backing field of GetSetObjIBaseModel. It holds the model of the editor on screen, and
		/// the setter replaces it with a new copy each time.
		/// </summary>
		private IBaseModel getSetObjIBaseModel;

		/// <summary>
		/// Used only by the switch-lighting editor, to list lightpacs and read the active one.
		/// </summary>
		private LightingEffectsClient effectsClient;

		/// <summary>
		/// Looks up a macro's name for display in updateBaseModel, and lists macros (name and id
		/// only) for the macro editor.
		/// </summary>
		private MacroClient objMacroClient;

		/// <summary>
		/// Supplies the profiles of the current device to the switch-profile editor.
		/// </summary>
		private ProfileControllerClient objProfileControllerClient;

		/// <summary>
		/// Hook that records the key a keyboard function will send. It is subscribed when the
		/// keyboard editor is chosen, or when the trigger box loses focus while the first function
		/// is selected.
		/// </summary>
		private IKeyboardMouseEvents globalHook;

		/// <summary>
		/// Scan code of the last key seen by the trigger hook. Together with virtualKey it builds
		/// the trigger's display name.
		/// </summary>
		private ushort scanCode;

		private ushort virtualKey;

		/// <summary>
		/// Set to Extended_00 for extended keys and None otherwise, by the trigger hook.
		/// </summary>
		private ExtendedKey extendedKey;

		/// <summary>
		/// Modifier flags of the last trigger key, with Extended_Key added for extended keys. This
		/// value is copied into _globalShortcutTrigger.Modifier.
		/// </summary>
		private Modifier modifier;

		/// <summary>
		/// Key-to-send values captured by GlobalHook_KeyDownExt and written into
		/// KeyGroup.KeyAssignment on save. Zero and None in all four fields means no key has been
		/// captured since the edit click reset them.
		/// </summary>
		private ushort scanCode_keyboardfunction;

		private ushort virtualKey_keyboardfunction;

		private ExtendedKey extendedKey_keyboardfunction;

		private Modifier modifier_keyboardfunction;

		/// <summary>
		/// Text of the last recorded key or trigger. It is null until the first accepted key down,
		/// and both key-up handlers skip their work while it is null.
		/// </summary>
		private string originalCombination;

		/// <summary>
		/// Converts scan codes to key names and HID codes, and formats a stored shortcut as text.
		/// </summary>
		private KeyboardKeysClient _keyLib;

		/// <summary>
		/// Persistence for shortcuts. Get, Add, Edit and Remove are all called through this one
		/// instance.
		/// </summary>
		private GlobalShortcutsClient objGlobalShortcutsClient;

		/// <summary>
		/// The trigger being recorded or edited. SetupGlobalHooks and the edit click each replace
		/// it, the trigger hook fills it, and btnSave_Click and ObjTBox_LostFocus copy from it.
		/// </summary>
		private GlobalShortcut _globalShortcutTrigger;

		/// <summary>
		/// Hook that records the trigger combination into the focused shortcut box.
		/// </summary>
		private IKeyboardMouseEvents globalHookTrigger;

		/// <summary>
		/// Created in the constructor. It is a separate instance from the TurboModeModel objects
		/// assigned to TurboModeControl.DataContext.
		/// </summary>
		private TurboModeModel objLocalMouseModel;

		/// <summary>
		/// Combination texts that count as no shortcut at all. The trigger hook clears a recorded
		/// text that equals one of these exactly.
		/// </summary>
		private List<string> excludedKeys;

		/// <summary>
		/// Modifier names counted by GlobalHookTrigger_KeyUpExt; a recorded text with more than one
		/// of them is discarded.
		/// </summary>
		private List<string> modifierKeys;

        public GlobalShortcuts()
		{
			// Must run first, because LoadFunctionsList and LoadExistingGlobalShortcuts set
			// ItemsSource on named controls that exist only after the XAML is loaded.
			InitializeComponent();
			objGlobalShortcutModel = new GlobalShortcutModel();
			effectsClient = new LightingEffectsClient();
			objProfileControllerClient = new ProfileControllerClient();
			objMacroClient = new MacroClient();
			_keyLib = new KeyboardKeysClient();
			objGlobalShortcutsClient = new GlobalShortcutsClient();
			// Each of the two loaders depends on the clients created just above.
			LoadFunctionsList();
			LoadExistingGlobalShortcuts();
			// Bound after the loaders have filled the model, so the bindings see populated lists.
			base.DataContext = objGlobalShortcutModel;
			// These lists are filled after loading, which causes no problem because only the hook
			// handlers read them, and those run later.
			excludedKeys = new List<string>();
			modifierKeys = new List<string>();
			AddExcludedKeys();
			AddModifierKeys();
			objLocalMouseModel = new TurboModeModel();
		}

		/// <summary>
		/// Matching is an exact, case- and space-sensitive List.Contains against the text the
		/// trigger hook builds. That is why some entries end in "+" and others in "+ " with a
		/// trailing space.
		/// </summary>
		private void AddExcludedKeys()
		{
			excludedKeys.Add("Ctrl");
			excludedKeys.Add("Ctrl +");
			excludedKeys.Add("Alt + Ctrl");
			excludedKeys.Add("Shift");
			excludedKeys.Add("Shift + ");
			excludedKeys.Add("Alt + Shift");
			excludedKeys.Add("Right Shift");
			excludedKeys.Add("Right Shift + ");
			excludedKeys.Add("Alt + Right Shift");
			excludedKeys.Add("Right Ctrl");
			excludedKeys.Add("Right Ctrl +");
			excludedKeys.Add("Alt + Right Ctrl");
		}

		/// <summary>
		/// GlobalHookTrigger_KeyUpExt compares these names with each '+'-separated part of the
		/// recorded text after removing all spaces from the part.
		/// </summary>
		private void AddModifierKeys()
		{
			modifierKeys.Add("Ctrl");
			modifierKeys.Add("Right Ctrl");
			modifierKeys.Add("Alt");
			modifierKeys.Add("Right Alt");
			modifierKeys.Add("Shift");
			modifierKeys.Add("Right Shift");
		}

		/// <summary>
		/// Reads ShortcutFunctions.txt from the directory of the executing assembly and
		/// deserializes it as a JSON list of AssignmentFunctions. The list becomes the function
		/// ListBox's source, with the first entry selected. A missing file makes the StreamReader
		/// constructor throw, which propagates out of the constructor.
		/// </summary>
		private void LoadFunctionsList()
		{
			string empty = string.Empty;
			using (StreamReader streamReader = new StreamReader(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "/ShortcutFunctions.txt"))
			{
				empty = streamReader.ReadToEnd();
			}
			if (empty != null)
			{
				// The deserialized list is stored on the model as well as bound directly. The edit
				// click and save code read function names from the ListBox items.
				objGlobalShortcutModel.GetSetFunctionList = JsonConvert.DeserializeObject<List<AssignmentFunctions>>(empty);
				ButtonAssignmentFunctions.ItemsSource = objGlobalShortcutModel.GetSetFunctionList;
				// Index 0 is the default function, and txtGlobalShortcut_LostFocus restarts the
				// key-to-send hook only while SelectedIndex is 0.
				ButtonAssignmentFunctions.SelectedIndex = 0;
			}
		}

		/// <summary>
		/// Fetches every stored shortcut and rebuilds the rows: each row wraps its backend
		/// GlobalShortcut, gets its function text from updateBaseModel, and gets its trigger text
		/// from GetKeyText. This runs at construction and again after each save, so rows always
		/// reflect what the client returned.
		/// </summary>
		private void LoadExistingGlobalShortcuts()
		{
			if (objGlobalShortcutsClient != null)
			{
                Contract.GlobalShortcutsLib.GlobalShortcuts globalShortcuts = objGlobalShortcutsClient.Get();
				// The same collection instance is cleared and refilled instead of being replaced.
				// Anything already bound to it keeps working.
				objGlobalShortcutModel.GlobalShortcutsList.Clear();
				foreach (GlobalShortcut globalShortcutList in globalShortcuts.GlobalShortcutList)
				{
					GlobalShortcutObject globalShortcutObject = new GlobalShortcutObject();
					// The backend object is kept on the row. Edit, inline save, duplicate and
					// delete all read the row's Guid, Mapping and Modifier from it.
					globalShortcutObject.Backend_GlobalShortcutItem = globalShortcutList;
					globalShortcutObject.IsSelected = false;
					updateBaseModel(globalShortcutObject, globalShortcutList.Mapping);
					globalShortcutObject.Shortcut = _keyLib.GetKeyText(globalShortcutList, 2u);
					objGlobalShortcutModel.GlobalShortcutsList.Add(globalShortcutObject);
				}
			}
            // Runs even when the client field is null, so the ListBox is always bound to the
            // model's collection.
            listbox_Shortcuts.ItemsSource = objGlobalShortcutModel.GlobalShortcutsList;
		}

		/// <summary>
		/// Fills the row's AssignmentType (an uppercased resource string) and AssignmentValue (a
		/// localized name) from the Mapping's group and its enum value. Groups with no branch, and
		/// enum values with no case, leave the fields unchanged. On edit, these display strings go
		/// back into UpdateAssignmentUI, which finds the editor selection by case-insensitive name
		/// match; a name that matches no entry leaves the selection null.
		/// </summary>
		private void updateBaseModel(GlobalShortcutObject objShortcut, Mapping objMapping)
		{
			if (objMapping.MappingGroup == MappingGroup.Mouse)
			{
				// TryFindResource returns null for an unknown key, so each resource key used for
				// AssignmentType must exist, or ToString throws.
				objShortcut.AssignmentType = Application.Current.TryFindResource("Function_MOUSE_FUNCTION").ToString().ToUpper();
				switch (objMapping.MouseGroup.MouseAssignment)
				{
				// The stored names differ from the display names: Click shows as left click, Menu
				// as right click, ScrollClick as middle click. getSelectedAssignmentModel maps the
				// same pairs back on save.
				case MouseAssignment.Click:
					objShortcut.AssignmentValue = UtilityFunctions.GetLocalizedValue(MouseAssignmentType.LeftClick);
					break;
				case MouseAssignment.Menu:
					objShortcut.AssignmentValue = UtilityFunctions.GetLocalizedValue(MouseAssignmentType.RightClick);
					break;
				case MouseAssignment.ScrollClick:
					objShortcut.AssignmentValue = UtilityFunctions.GetLocalizedValue(MouseAssignmentType.MiddleClick);
					break;
				case MouseAssignment.ScrollDown:
					objShortcut.AssignmentValue = UtilityFunctions.GetLocalizedValue(MouseAssignmentType.ScrollDown);
					break;
				case MouseAssignment.DpiLoop:
					objShortcut.AssignmentValue = UtilityFunctions.GetLocalizedValue(MouseAssignmentType.DPILoop);
					break;
				case MouseAssignment.DpiCycle:
					objShortcut.AssignmentValue = UtilityFunctions.GetLocalizedValue(MouseAssignmentType.DPICycle);
					break;
				case MouseAssignment.Previous:
					objShortcut.AssignmentValue = UtilityFunctions.GetLocalizedValue(MouseAssignmentType.BackClick);
					break;
				case MouseAssignment.Next:
					objShortcut.AssignmentValue = UtilityFunctions.GetLocalizedValue(MouseAssignmentType.ForwardClick);
					break;
				case MouseAssignment.ScrollLeft:
					objShortcut.AssignmentValue = UtilityFunctions.GetLocalizedValue(MouseAssignmentType.ScrollLeft);
					break;
				case MouseAssignment.ScrollRight:
					objShortcut.AssignmentValue = UtilityFunctions.GetLocalizedValue(MouseAssignmentType.ScrollRight);
					break;
				}
			}
			else if (objMapping.MappingGroup == MappingGroup.Sensitivity)
			{
				// Each sensitivity value maps to one display name. getSelectedAssignmentModel uses
				// the same pairs in reverse: DPI_CycleUp to SensitivityCycle, DPI_CycleDown to
				// SensitivityLoop, DPI_OnTheFLy to AdjustSensitivity.
				objShortcut.AssignmentType = Application.Current.TryFindResource("GlobalShortCutsSensitivityType").ToString().ToUpper();
				if (objMapping.SensitivityGroup.SensitivityAssignment == SensitivityAssignment.DPI_OnTheFLy)
				{
					objShortcut.AssignmentValue = UtilityFunctions.GetLocalizedValue(SensitivityAssignmentType.AdjustSensitivity);
				}
				else if (objMapping.SensitivityGroup.SensitivityAssignment == SensitivityAssignment.DPI_Up)
				{
					objShortcut.AssignmentValue = UtilityFunctions.GetLocalizedValue(SensitivityAssignmentType.IncreaseSensitivity);
				}
				else if (objMapping.SensitivityGroup.SensitivityAssignment == SensitivityAssignment.DPI_Down)
				{
					objShortcut.AssignmentValue = UtilityFunctions.GetLocalizedValue(SensitivityAssignmentType.DecreaseSensitivity);
				}
				else if (objMapping.SensitivityGroup.SensitivityAssignment == SensitivityAssignment.DPI_CycleUp)
				{
					objShortcut.AssignmentValue = UtilityFunctions.GetLocalizedValue(SensitivityAssignmentType.SensitivityCycle);
				}
				else if (objMapping.SensitivityGroup.SensitivityAssignment == SensitivityAssignment.DPI_CycleDown)
				{
					objShortcut.AssignmentValue = UtilityFunctions.GetLocalizedValue(SensitivityAssignmentType.SensitivityLoop);
				}
				else if (objMapping.SensitivityGroup.SensitivityAssignment == SensitivityAssignment.DPI_Clutch)
				{
					objShortcut.AssignmentValue = UtilityFunctions.GetLocalizedValue(SensitivityAssignmentType.SensitivityClutch);
				}
			}
			else
			{
				if (objMapping.MappingGroup == MappingGroup.Win8Charms)
				{
					// Charm values are shown by their localized names. Setting shows as Settings,
					// AppBar as AllAppCommands, and AllChamrs as AllCharms.
					objShortcut.AssignmentType = Application.Current.TryFindResource("Function_WINDOWS_8_CHARMS").ToString().ToUpper();
					switch (objMapping.Windows8CharmsGroup.Windows8CharmsAssignment)
					{
					case Windows8CharmsAssignment.Search:
						objShortcut.AssignmentValue = UtilityFunctions.GetLocalizedValue(Windows8CharmsAssignmentType.Search);
						break;
					case Windows8CharmsAssignment.Share:
						objShortcut.AssignmentValue = UtilityFunctions.GetLocalizedValue(Windows8CharmsAssignmentType.Share);
						break;
					case Windows8CharmsAssignment.Start:
						objShortcut.AssignmentValue = UtilityFunctions.GetLocalizedValue(Windows8CharmsAssignmentType.Start);
						break;
					case Windows8CharmsAssignment.Device:
						objShortcut.AssignmentValue = UtilityFunctions.GetLocalizedValue(Windows8CharmsAssignmentType.Device);
						break;
					case Windows8CharmsAssignment.Setting:
						objShortcut.AssignmentValue = UtilityFunctions.GetLocalizedValue(Windows8CharmsAssignmentType.Settings);
						break;
					case Windows8CharmsAssignment.LockPc:
						objShortcut.AssignmentValue = UtilityFunctions.GetLocalizedValue(Windows8CharmsAssignmentType.LockPC);
						break;
					case Windows8CharmsAssignment.AppBar:
						objShortcut.AssignmentValue = UtilityFunctions.GetLocalizedValue(Windows8CharmsAssignmentType.AllAppCommands);
						break;
					case Windows8CharmsAssignment.AllChamrs:
						objShortcut.AssignmentValue = UtilityFunctions.GetLocalizedValue(Windows8CharmsAssignmentType.AllCharms);
						break;
					case Windows8CharmsAssignment.StartScreen:
						objShortcut.AssignmentValue = UtilityFunctions.GetLocalizedValue(Windows8CharmsAssignmentType.StartScreen);
						break;
					case Windows8CharmsAssignment.HideWindow:
						objShortcut.AssignmentValue = UtilityFunctions.GetLocalizedValue(Windows8CharmsAssignmentType.HideWindow);
						break;
					case Windows8CharmsAssignment.ZoomIn:
						objShortcut.AssignmentValue = UtilityFunctions.GetLocalizedValue(Windows8CharmsAssignmentType.ZoomIn);
						break;
					case Windows8CharmsAssignment.ZoomComplete:
						objShortcut.AssignmentValue = UtilityFunctions.GetLocalizedValue(Windows8CharmsAssignmentType.ZoomComplete);
						break;
					case Windows8CharmsAssignment.Zoom:
						objShortcut.AssignmentValue = UtilityFunctions.GetLocalizedValue(Windows8CharmsAssignmentType.Zoom);
						break;
					}
				}
				else if (objMapping.MappingGroup == MappingGroup.Keyboard)
				{
					// The value is RzKeyConverter's name for the stored modifier followed by the
					// key library's name for the stored scan code. The extended flag and virtual
					// key help choose that name. This is the same format GlobalHook_KeyDownExt
					// builds in its text variable. With no KeyGroup the value is an empty string.
					objShortcut.AssignmentType = Application.Current.TryFindResource("Function_KEYBOARD_FUNCTION").ToString().ToUpper();
					string empty = string.Empty;
					if (objMapping.KeyGroup != null)
					{
						empty = RzKeyConverter.GetRzModifierName((int)objMapping.KeyGroup.KeyAssignment.Modifier);
						empty += _keyLib.GetKeyName(objMapping.KeyGroup.KeyAssignment.Scancode, objMapping.KeyGroup.KeyAssignment.Modifier.HasFlag(Modifier.Extended_Key), objMapping.KeyGroup.KeyAssignment.VirtualKey);
					}
					objShortcut.AssignmentValue = empty;
				}
				else if (objMapping.MappingGroup == MappingGroup.Macro)
				{
					objShortcut.AssignmentType = Application.Current.TryFindResource("Function_MACRO").ToString().ToUpper();
					// The macro is fetched by id to show its current name. The playback option
					// goes into AssignmentSubValue, and the edit click passes the two on joined by
					// "|".
					Macro macro = objMacroClient.Get(objMapping.MacroGroup.Id);
					objShortcut.AssignmentValue = macro.Name;
					switch (objMapping.MacroGroup.MacroPlaybackOption)
					{
					case MacroPlaybackOption.Once:
						objShortcut.AssignmentSubValue = UtilityFunctions.GetLocalizedValue(PlayBackOptionsEnum.PRESS);
						break;
					case MacroPlaybackOption.ContinuousHeld:
						objShortcut.AssignmentSubValue = UtilityFunctions.GetLocalizedValue(PlayBackOptionsEnum.HOLD);
						break;
					case MacroPlaybackOption.ContinuousToggle:
						objShortcut.AssignmentSubValue = UtilityFunctions.GetLocalizedValue(PlayBackOptionsEnum.TOGGLE);
						break;
					// NTimes is shown as PRESS_RELEASE. getSelectedAssignmentModel maps
					// PRESS_RELEASE back to NTimes.
					case MacroPlaybackOption.NTimes:
						objShortcut.AssignmentSubValue = UtilityFunctions.GetLocalizedValue(PlayBackOptionsEnum.PRESS_RELEASE);
						break;
					case MacroPlaybackOption.Sequence:
						objShortcut.AssignmentSubValue = UtilityFunctions.GetLocalizedValue(PlayBackOptionsEnum.SEQUENCE);
						break;
					}
				}
				else if (objMapping.MappingGroup == MappingGroup.Multimedia)
				{
					objShortcut.AssignmentType = Application.Current.TryFindResource("Function_MULTIMEDIA").ToString().ToUpper();
					switch (objMapping.MultimediaGroup.MultimediaAssignment)
					{
					case MultimediaAssignment.VolumeUp:
						objShortcut.AssignmentValue = UtilityFunctions.GetLocalizedValue(MultimediaAssignmentType.VolumeUp);
						break;
					case MultimediaAssignment.VolumeDown:
						objShortcut.AssignmentValue = UtilityFunctions.GetLocalizedValue(MultimediaAssignmentType.VolumeDown);
						break;
					case MultimediaAssignment.Play:
						objShortcut.AssignmentValue = UtilityFunctions.GetLocalizedValue(MultimediaAssignmentType.MediaPlay);
						break;
					case MultimediaAssignment.Stop:
						objShortcut.AssignmentValue = UtilityFunctions.GetLocalizedValue(MultimediaAssignmentType.MediaStop);
						break;
					case MultimediaAssignment.PrevTrack:
						objShortcut.AssignmentValue = UtilityFunctions.GetLocalizedValue(MultimediaAssignmentType.PreviousTrack);
						break;
					case MultimediaAssignment.NextTrack:
						objShortcut.AssignmentValue = UtilityFunctions.GetLocalizedValue(MultimediaAssignmentType.NextTrack);
						break;
					case MultimediaAssignment.Pause:
						objShortcut.AssignmentValue = UtilityFunctions.GetLocalizedValue(MultimediaAssignmentType.MediaPause);
						break;
					// MediaUnmute and MuteVolume share one display name, Mute, so the row does not
					// show which of the two is stored.
					case MultimediaAssignment.MediaUnmute:
					case MultimediaAssignment.MuteVolume:
						objShortcut.AssignmentValue = UtilityFunctions.GetLocalizedValue(MultimediaAssignmentType.Mute);
						break;
					case MultimediaAssignment.HomeBrowserLaunch:
						objShortcut.AssignmentValue = UtilityFunctions.GetLocalizedValue(MultimediaAssignmentType.Browser);
						break;
					case MultimediaAssignment.EmailLaunch:
						objShortcut.AssignmentValue = UtilityFunctions.GetLocalizedValue(MultimediaAssignmentType.Email);
						break;
					}
				}
				else if (objMapping.MappingGroup == MappingGroup.Win8Shortcuts)
				{
					// These values appear under the Windows shortcuts heading. Run shows as
					// RunDialog and LockPC as LockMachine, matching the reverse mapping on save.
					objShortcut.AssignmentType = Application.Current.TryFindResource("Function_WINDOWS_SHORTCUTS").ToString().ToUpper();
					switch (objMapping.WindowsShortcutGroup.WindowsShortcutAssignment)
					{
					case WindowsShortcutAssignment.MinimizeApp:
						objShortcut.AssignmentValue = UtilityFunctions.GetLocalizedValue(WindowsShortcutAssignmentType.MinimizeApp);
						break;
					case WindowsShortcutAssignment.MaximizeRestoreApp:
						objShortcut.AssignmentValue = UtilityFunctions.GetLocalizedValue(WindowsShortcutAssignmentType.MaximizeRestoreApp);
						break;
					case WindowsShortcutAssignment.Run:
						objShortcut.AssignmentValue = UtilityFunctions.GetLocalizedValue(WindowsShortcutAssignmentType.RunDialog);
						break;
					case WindowsShortcutAssignment.LockPC:
						objShortcut.AssignmentValue = UtilityFunctions.GetLocalizedValue(WindowsShortcutAssignmentType.LockMachine);
						break;
					case WindowsShortcutAssignment.MouseLeftButton:
						objShortcut.AssignmentValue = UtilityFunctions.GetLocalizedValue(WindowsShortcutAssignmentType.MouseLeftButton);
						break;
					case WindowsShortcutAssignment.MouseRigthButton:
						objShortcut.AssignmentValue = UtilityFunctions.GetLocalizedValue(WindowsShortcutAssignmentType.MouseRigthButton);
						break;
					case WindowsShortcutAssignment.MouseMiddleButton:
						objShortcut.AssignmentValue = UtilityFunctions.GetLocalizedValue(WindowsShortcutAssignmentType.MouseMiddleButton);
						break;
					case WindowsShortcutAssignment.MouseScrollDown:
						objShortcut.AssignmentValue = UtilityFunctions.GetLocalizedValue(WindowsShortcutAssignmentType.MouseScrollDown);
						break;
					case WindowsShortcutAssignment.MouseScrollUp:
						objShortcut.AssignmentValue = UtilityFunctions.GetLocalizedValue(WindowsShortcutAssignmentType.MouseScrollUp);
						break;
					case WindowsShortcutAssignment.ShowDesktop:
						objShortcut.AssignmentValue = UtilityFunctions.GetLocalizedValue(WindowsShortcutAssignmentType.ShowDesktop);
						break;
					case WindowsShortcutAssignment.SnapAppLeft:
						objShortcut.AssignmentValue = UtilityFunctions.GetLocalizedValue(WindowsShortcutAssignmentType.SnapAppLeft);
						break;
					case WindowsShortcutAssignment.SnapAppRight:
						objShortcut.AssignmentValue = UtilityFunctions.GetLocalizedValue(WindowsShortcutAssignmentType.SnapAppRight);
						break;
					case WindowsShortcutAssignment.MaximizeAllWindows:
						objShortcut.AssignmentValue = UtilityFunctions.GetLocalizedValue(WindowsShortcutAssignmentType.MaximizeAllWindows);
						break;
					case WindowsShortcutAssignment.RestoreAllWindows:
						objShortcut.AssignmentValue = UtilityFunctions.GetLocalizedValue(WindowsShortcutAssignmentType.RestoreAllWindows);
						break;
					}
				}
				else if (objMapping.MappingGroup == MappingGroup.TextBlock)
				{
					// The stored text is shown as is; the edit click passes it back as the text
					// editor's value.
					objShortcut.AssignmentType = Application.Current.TryFindResource("Function_Text").ToString().ToUpper();
					objShortcut.AssignmentValue = objMapping.TextBlockGroup.Text;
				}
				else if (objMapping.MappingGroup == MappingGroup.Launch)
				{
					objShortcut.AssignmentType = Application.Current.TryFindResource("Function_LAUNCH_PROGRAM").ToString().ToUpper();
					// A program shows only the part after the last backslash. For example, a Path
					// of C:\Tools\app.exe splits into "C:", "Tools", "app.exe", and "app.exe" is
					// shown. The Url is shown only when Path is empty.
					if (objMapping.LaunchGroup.Path != "")
					{
						string text = objMapping.LaunchGroup.Path.Split('\\')[objMapping.LaunchGroup.Path.Split('\\').Length - 1];
						objShortcut.AssignmentValue = text;
					}
					else if (objMapping.LaunchGroup.Url != "")
					{
						objShortcut.AssignmentValue = objMapping.LaunchGroup.Url;
					}
				}
				else if (objMapping.MappingGroup == MappingGroup.Lightpac)
				{
					objShortcut.AssignmentType = Application.Current.TryFindResource("Function_Switch").ToString().ToUpper();
					// The lightpac name is shown. On edit, UpdateAssignmentUI selects the lightpac
					// whose Name equals this text.
					objShortcut.AssignmentValue = objMapping.LightpacGroup.Name;
				}
			}
		}

		/// <summary>
		/// Scrolls by the raw wheel delta: a forward notch with Delta 120 lowers the vertical
		/// offset by 120. Marking the event handled stops the matching bubbling wheel event, so
		/// inner controls do not scroll a second time.
		/// </summary>
		private void listScroller_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
		{
			ScrollViewer scrollViewer = (ScrollViewer)sender;
			scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset - e.Delta);
			e.Handled = true;
		}

		/// <summary>
		/// Only the first newly selected function is used. The factory builds its editor from the
		/// function name; a null editor leaves an empty string as content. The editor is placed
		/// before UpdateAssignmentUI runs because the sensitivity branch casts
		/// ButtonAssignmentContent.Content. CheckInputAssignments runs after it because it casts
		/// the model that UpdateAssignmentUI stored.
		/// </summary>
		private void ButtonAssignmentSubList_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (e.AddedItems.Count > 0)
			{
				AssignmentFunctions assignmentFunctions = e.AddedItems[0] as AssignmentFunctions;
				BtnAssignmentScreenInterface btnAssignmentScreenInterface = ButtonAssignmentFactory.CreateandReturnObj(assignmentFunctions.FunctionName);
				// Turbo settings are hidden first. UpdateAssignmentUI shows them again for the
				// keyboard function, and the mouse branch below shows them with a fresh model.
				TurboModeControl.Visibility = Visibility.Hidden;
				if (btnAssignmentScreenInterface != null)
				{
					ButtonAssignmentContent.Content = btnAssignmentScreenInterface;
					UpdateAssignmentUI(assignmentFunctions.FunctionName, string.Empty);
					CheckInputAssignments(btnAssignmentScreenInterface);
				}
				else
				{
					ButtonAssignmentContent.Content = "";
				}
				// Every function item's IsSelected flag is rewritten, so only items whose
				// FunctionName equals the chosen one stay marked.
				foreach (AssignmentFunctions item in ((ListBox)sender).Items)
				{
					if (item.FunctionName == assignmentFunctions.FunctionName)
					{
						item.IsSelected = true;
					}
					else
					{
						item.IsSelected = false;
					}
				}
				// The key-to-send hook of an earlier selection or focus loss is released first, so
				// at most one is running.
				RemoveHooks();
				// A function with no editor starts no hook and shows no turbo settings.
				if (btnAssignmentScreenInterface != null && btnAssignmentScreenInterface.GetType() == typeof(KeyboardFunction))
				{
					// The new hook replaces the disposed one kept in globalHook. Its key-down and
					// key-up handlers fill the *_keyboardfunction fields and the editor's
					// txtKeyCode text.
					globalHook = Hook.GlobalEvents();
					globalHook.KeyDownExt += GlobalHook_KeyDownExt;
					globalHook.KeyUpExt += GlobalHook_KeyUpExt;
				}
				else if (btnAssignmentScreenInterface != null && btnAssignmentScreenInterface.GetType() == typeof(MouseFunction))
				{
					// Each mouse selection starts with a new TurboModeModel, and
					// getSelectedAssignmentModel reads turbo state and speed from this DataContext
					// on save.
					TurboModeControl.DataContext = new TurboModeModel();
					TurboModeControl.Visibility = Visibility.Visible;
				}
			}
		}

		/// <summary>
		/// The setter never stores the object it is given. It creates a new instance of the same
		/// concrete type, copies the listed properties across, and stores that copy. List
		/// properties are copied by reference, so the copy and the original share the same lists. A
		/// type with no branch leaves the previous model in place, and a null value throws at
		/// GetType.
		/// </summary>
		public IBaseModel GetSetObjIBaseModel
		{
			get
			{
				return getSetObjIBaseModel;
			}
			set
			{
				if (value.GetType() == typeof(KeyboardFunctionModel))
				{
					// Only RebindKeyTo is carried over; the keyboard editor's other state lives in
					// the *_keyboardfunction fields.
					getSetObjIBaseModel = new KeyboardFunctionModel();
					((KeyboardFunctionModel)getSetObjIBaseModel).RebindKeyTo = ((KeyboardFunctionModel)value).RebindKeyTo;
				}
				else if (value.GetType() == typeof(TextFunctionModel))
				{
					getSetObjIBaseModel = new TextFunctionModel();
					((TextFunctionModel)getSetObjIBaseModel).TextValue = ((TextFunctionModel)value).TextValue;
				}
				else if (value.GetType() == typeof(MouseFunctionModel))
				{
					getSetObjIBaseModel = new MouseFunctionModel();
					((MouseFunctionModel)getSetObjIBaseModel).Functions = ((MouseFunctionModel)value).Functions;
					((MouseFunctionModel)getSetObjIBaseModel).SelectedFunction = ((MouseFunctionModel)value).SelectedFunction;
				}
				else if (value.GetType() == typeof(SensitivityModel))
				{
					// Stage values are copied one by one into the new model's own Stage, which
					// therefore has to exist on both objects.
					getSetObjIBaseModel = new SensitivityModel();
					((SensitivityModel)getSetObjIBaseModel).SensitivityTypes = ((SensitivityModel)value).SensitivityTypes;
					((SensitivityModel)getSetObjIBaseModel).SelectedType = ((SensitivityModel)value).SelectedType;
					((SensitivityModel)getSetObjIBaseModel).Stage.IsXYSensitivityEnabled = ((SensitivityModel)value).Stage.IsXYSensitivityEnabled;
					((SensitivityModel)getSetObjIBaseModel).Stage.XValue = ((SensitivityModel)value).Stage.XValue;
					((SensitivityModel)getSetObjIBaseModel).Stage.YValue = ((SensitivityModel)value).Stage.YValue;
					((SensitivityModel)getSetObjIBaseModel).SensitivityStages = ((SensitivityModel)value).SensitivityStages;
				}
				else if (value.GetType() == typeof(MacrosConfigrationModel))
				{
					// Of all the models, only the macro copy gets the PropertyChanged subscription
					// here. The launch, text and keyboard copies are subscribed later, in
					// CheckInputAssignments.
					getSetObjIBaseModel = new MacrosConfigrationModel();
					((MacrosConfigrationModel)getSetObjIBaseModel).PlaybackOptions = ((MacrosConfigrationModel)value).PlaybackOptions;
					((MacrosConfigrationModel)getSetObjIBaseModel).SelectedPlybackOption = ((MacrosConfigrationModel)value).SelectedPlybackOption;
					((MacrosConfigrationModel)getSetObjIBaseModel).SelectedMacro = ((MacrosConfigrationModel)value).SelectedMacro;
					((MacrosConfigrationModel)getSetObjIBaseModel).AvailableMacros = ((MacrosConfigrationModel)value).AvailableMacros;
					((MacrosConfigrationModel)getSetObjIBaseModel).RepeatCount = ((MacrosConfigrationModel)value).RepeatCount;
					((MacrosConfigrationModel)getSetObjIBaseModel).PropertyChanged += GlobalShortcuts_PropertyChanged;
				}
				else if (value.GetType() == typeof(LaunchProgramsModel))
				{
					getSetObjIBaseModel = new LaunchProgramsModel();
					((LaunchProgramsModel)getSetObjIBaseModel).ProgramPath = ((LaunchProgramsModel)value).ProgramPath;
					((LaunchProgramsModel)getSetObjIBaseModel).SiteAddress = ((LaunchProgramsModel)value).SiteAddress;
				}
				else if (value.GetType() == typeof(MultimediaModel))
				{
					getSetObjIBaseModel = new MultimediaModel();
					((MultimediaModel)getSetObjIBaseModel).MultimediaFunctions = ((MultimediaModel)value).MultimediaFunctions;
					((MultimediaModel)getSetObjIBaseModel).SelectedFunction = ((MultimediaModel)value).SelectedFunction;
				}
				else if (value.GetType() == typeof(Windows8CharmsModel))
				{
					getSetObjIBaseModel = new Windows8CharmsModel();
					((Windows8CharmsModel)getSetObjIBaseModel).CharmsList = ((Windows8CharmsModel)value).CharmsList;
					((Windows8CharmsModel)getSetObjIBaseModel).SelectedCharm = ((Windows8CharmsModel)value).SelectedCharm;
				}
				else if (value.GetType() == typeof(WindowsShortcutsModel))
				{
					getSetObjIBaseModel = new WindowsShortcutsModel();
					((WindowsShortcutsModel)getSetObjIBaseModel).ShortcutsList = ((WindowsShortcutsModel)value).ShortcutsList;
					((WindowsShortcutsModel)getSetObjIBaseModel).SelectedShortcut = ((WindowsShortcutsModel)value).SelectedShortcut;
				}
				else if (value.GetType() == typeof(SwitchProfileModel))
				{
					getSetObjIBaseModel = new SwitchProfileModel();
					((SwitchProfileModel)getSetObjIBaseModel).AllProfiles = ((SwitchProfileModel)value).AllProfiles;
					((SwitchProfileModel)getSetObjIBaseModel).SelectedProfile = ((SwitchProfileModel)value).SelectedProfile;
				}
				else if (value.GetType() == typeof(SwitchLightingModel))
				{
					getSetObjIBaseModel = new SwitchLightingModel();
					((SwitchLightingModel)getSetObjIBaseModel).AllLightpacs = ((SwitchLightingModel)value).AllLightpacs;
					((SwitchLightingModel)getSetObjIBaseModel).SelectedLightpac = ((SwitchLightingModel)value).SelectedLightpac;
				}
				// The getter is read, so the editor's DataContext is the new copy, not the object
				// that was passed in.
				ButtonAssignmentContent.DataContext = GetSetObjIBaseModel;
			}
		}

		/// <summary>
		/// One handler serves the macro, launch, text and keyboard models. The property name alone
		/// decides which model type the sender is cast to. The launch, text and keyboard branches
		/// only choose between enabling and disabling Save and Cancel, and enabling still requires
		/// trigger text.
		/// </summary>
		private void GlobalShortcuts_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "SelectedMacro")
			{
				UpdateMacroPaybackSettings(((MacrosConfigrationModel)sender).SelectedMacro, ((MacrosConfigrationModel)sender).PlaybackOptions);
				// The option lists are refreshed first, so Id 4 exists for sequence macros before
				// it is looked up. If it is absent, FirstOrDefault yields null. Other macros get
				// the first remaining option.
				if (((MacrosConfigrationModel)sender).SelectedMacro.Type == MacroType.Sequence)
				{
					((MacrosConfigrationModel)sender).SelectedPlybackOption = ((MacrosConfigrationModel)sender).PlaybackOptions.Where((PlaybackOption p) => p.Id == 4).FirstOrDefault();
				}
				else
				{
					((MacrosConfigrationModel)sender).SelectedPlybackOption = ((MacrosConfigrationModel)sender).PlaybackOptions[0];
				}
			}
			else if (e.PropertyName == "ProgramPath" || e.PropertyName == "SiteAddress")
			{
				// Launch is ready either as a chosen program with a non-empty path or as a chosen
				// website with a non-empty address. Whichever mode is not chosen is ignored.
				if ((((LaunchProgramsModel)sender).ProgramPath != string.Empty && ((LaunchProgramsModel)sender).ProgramPath != null && ((LaunchProgramsModel)sender).SelectedProgram) || (((LaunchProgramsModel)sender).SelectedWebsite && ((LaunchProgramsModel)sender).SiteAddress != string.Empty && ((LaunchProgramsModel)sender).SiteAddress != null))
				{
					EnableCancelSaveButton();
				}
				else
				{
					DisableCancelSaveButton();
				}
			}
			else if (e.PropertyName == "TextValue")
			{
				if (((TextFunctionModel)sender).TextValue != string.Empty && ((TextFunctionModel)sender).TextValue != null)
				{
					EnableCancelSaveButton();
				}
				else
				{
					DisableCancelSaveButton();
				}
			}
			else if (e.PropertyName == "RebindKeyTo")
			{
				if (((KeyboardFunctionModel)sender).RebindKeyTo != string.Empty && ((KeyboardFunctionModel)sender).RebindKeyTo != null)
				{
					EnableCancelSaveButton();
				}
				else
				{
					DisableCancelSaveButton();
				}
			}
		}

		/// <summary>
		/// Compares cChoice, ignoring case, with the resource name of each function type. The
		/// matching branch builds a new model, preselects the entry named by assignment when it is
		/// not empty, and stores it through the GetSetObjIBaseModel setter, which copies it.
		/// assignment is empty for a new shortcut and is the row's display value on edit. A choice
		/// that matches no branch leaves the current model in place.
		/// </summary>
		public void UpdateAssignmentUI(string cChoice, string assignment)
		{
			// Turbo is hidden first, and of all the branches only the keyboard one shows it again.
			TurboModeControl.Visibility = Visibility.Hidden;
			if (cChoice.ToUpper().Equals(Application.Current.TryFindResource("Function_MOUSE_FUNCTION").ToString().ToUpper()))
			{
				MouseFunctionModel mouseFunctionModel = new MouseFunctionModel();
				if (assignment != string.Empty)
				{
					// Find gives null when no function name matches, leaving SelectedFunction
					// unset.
					mouseFunctionModel.SelectedFunction = mouseFunctionModel.Functions.Find((Model.MouseFunction a) => a.Function.ToUpper() == assignment.ToUpper());
				}
				GetSetObjIBaseModel = mouseFunctionModel;
			}
			else if (cChoice.ToUpper().Equals(Application.Current.TryFindResource("Function_KEYBOARD_FUNCTION").ToString().ToUpper()))
			{
				KeyboardFunctionModel keyboardFunctionModel = new KeyboardFunctionModel();
				if (assignment != string.Empty)
				{
					keyboardFunctionModel.RebindKeyTo = assignment;
				}
				GetSetObjIBaseModel = keyboardFunctionModel;
				TurboModeControl.Visibility = Visibility.Visible;
			}
			else if (cChoice.ToUpper().Equals(Application.Current.TryFindResource("Function_Text").ToString().ToUpper()))
			{
				TextFunctionModel textFunctionModel = new TextFunctionModel();
				if (assignment != string.Empty)
				{
					textFunctionModel.TextValue = assignment;
				}
				GetSetObjIBaseModel = textFunctionModel;
			}
			else if (cChoice.ToUpper().Equals(Application.Current.TryFindResource("GlobalShortCutsSensitivityType").ToString().ToUpper()))
			{
				// This branch reads the editor from the content area, so that content must already
				// be a GlobalShortCutSensitivityType. It subscribes the editor's device list and
				// enables Save directly, although enabling still requires trigger text.
				GlobalShortCutSensitivityType globalShortCutSensitivityType = (GlobalShortCutSensitivityType)ButtonAssignmentContent.Content;
				GetSetObjIBaseModel = new SensitivityModel();
				globalShortCutSensitivityType.ddlDevicesList.SelectionChanged += DdlDevicesList_SelectionChanged;
				EnableCancelSaveButton();
			}
			else if (cChoice.ToUpper().Equals(Application.Current.TryFindResource("Function_MACRO").ToString().ToUpper()))
			{
				MacrosConfigrationModel macrosConfigrationModel = new MacrosConfigrationModel();
				// The first macro is preselected when any exist. SelectedMacro is set here, before
				// the setter adds the PropertyChanged subscription, so the playback option is
				// chosen inline instead of through GlobalShortcuts_PropertyChanged.
				macrosConfigrationModel.AvailableMacros = objMacroClient.GetAllNameAndIdOnly();
				if (macrosConfigrationModel.AvailableMacros.Count > 0)
				{
					macrosConfigrationModel.SelectedMacro = macrosConfigrationModel.AvailableMacros.FirstOrDefault();
					UpdateMacroPaybackSettings(macrosConfigrationModel.SelectedMacro, macrosConfigrationModel.PlaybackOptions);
					if (macrosConfigrationModel.SelectedMacro.Type == MacroType.Sequence)
					{
						// Id 4 is the sequence option that UpdateMacroPaybackSettings has just
						// added for sequence macros.
						macrosConfigrationModel.SelectedPlybackOption = macrosConfigrationModel.PlaybackOptions.Where((PlaybackOption p) => p.Id == 4).FirstOrDefault();
					}
					else
					{
						macrosConfigrationModel.SelectedPlybackOption = macrosConfigrationModel.PlaybackOptions[0];
					}
				}
				GetSetObjIBaseModel = macrosConfigrationModel;
			}
			else if (cChoice.ToUpper().Equals(Application.Current.TryFindResource("Function_SWITCH_PROFILE").ToString().ToUpper()))
			{
				SwitchProfileModel switchProfileModel = new SwitchProfileModel();
				// Profiles come from the device held in the shared ApplicationSetting instance.
				// When any exist they are sorted by name and the first is selected.
				switchProfileModel.AllProfiles = objProfileControllerClient.GetProfilesByDeviceHandle(ApplicationSetting.GetApplicationSettingInstance().CurrentDevice.Handle);
				if (switchProfileModel.AllProfiles.Count > 0)
				{
					switchProfileModel.AllProfiles = switchProfileModel.AllProfiles.OrderBy((Profile q) => q.Name).ToList();
					switchProfileModel.SelectedProfile = switchProfileModel.AllProfiles[0];
				}
				GetSetObjIBaseModel = switchProfileModel;
			}
			else if (cChoice.ToUpper().Equals(Application.Current.TryFindResource("Function_Switch").ToString().ToUpper()))
			{
				SwitchLightingModel switchLightingModel = new SwitchLightingModel();
				// The active lightpac is preselected when lightpacs exist. A stored name in
				// assignment then overrides it, and FirstOrDefault gives null if no lightpac has
				// that name.
				switchLightingModel.AllLightpacs = effectsClient.LoadLightPacsSync();
				if (switchLightingModel.AllLightpacs != null && switchLightingModel.AllLightpacs.Count > 0)
				{
					switchLightingModel.SelectedLightpac = effectsClient.GetActiveLightPacSync();
				}
				if (assignment != string.Empty)
				{
					IEnumerable<LightingEffects> source = switchLightingModel.AllLightpacs.Where((LightingEffects P) => P.Name == assignment);
					switchLightingModel.SelectedLightpac = source.FirstOrDefault();
				}
				GetSetObjIBaseModel = switchLightingModel;
			}
			else if (cChoice.ToUpper().Equals(Application.Current.TryFindResource("Function_LAUNCH_PROGRAM").ToString().ToUpper()))
			{
				LaunchProgramsModel launchProgramsModel = new LaunchProgramsModel();
				if (assignment != string.Empty)
				{
					// The ".exe" test ignores case. "app.EXE" becomes a program path with the
					// program option chosen; any other text becomes a site address with the
					// website option chosen.
					if (assignment.ToLower().EndsWith(".exe"))
					{
						launchProgramsModel.ProgramPath = assignment;
						launchProgramsModel.SelectedProgram = true;
						launchProgramsModel.SelectedWebsite = false;
					}
					else
					{
						launchProgramsModel.SiteAddress = assignment;
						launchProgramsModel.SelectedProgram = false;
						launchProgramsModel.SelectedWebsite = true;
					}
				}
				GetSetObjIBaseModel = launchProgramsModel;
			}
			else if (cChoice.ToUpper().Equals(Application.Current.TryFindResource("Function_MULTIMEDIA").ToString().ToUpper()))
			{
				MultimediaModel multimediaModel = new MultimediaModel();
				if (assignment != string.Empty)
				{
					multimediaModel.SelectedFunction = multimediaModel.MultimediaFunctions.Find((MultimediaFunction a) => a.Function.ToUpper() == assignment.ToUpper());
				}
				GetSetObjIBaseModel = multimediaModel;
			}
			else if (cChoice.ToUpper().Equals(Application.Current.TryFindResource("Function_WINDOWS_8_CHARMS").ToString().ToUpper()))
			{
				Windows8CharmsModel windows8CharmsModel = new Windows8CharmsModel();
				if (assignment != string.Empty)
				{
					windows8CharmsModel.SelectedCharm = windows8CharmsModel.CharmsList.Find((Model.Windows8Charms a) => a.Name.ToUpper() == assignment.ToUpper());
				}
				GetSetObjIBaseModel = windows8CharmsModel;
			}
			else if (cChoice.ToUpper().Equals(Application.Current.TryFindResource("Function_WINDOWS_SHORTCUTS").ToString().ToUpper()))
			{
				WindowsShortcutsModel windowsShortcutsModel = new WindowsShortcutsModel();
				// Entries with these Ids are taken out of this editor's list. If an Id is not
				// present, FirstOrDefault gives null and Remove changes nothing.
				windowsShortcutsModel.ShortcutsList.Remove(windowsShortcutsModel.ShortcutsList.Where((WindowsShortcut p) => p.Id == 5).FirstOrDefault());
				windowsShortcutsModel.ShortcutsList.Remove(windowsShortcutsModel.ShortcutsList.Where((WindowsShortcut p) => p.Id == 7).FirstOrDefault());
				windowsShortcutsModel.ShortcutsList.Remove(windowsShortcutsModel.ShortcutsList.Where((WindowsShortcut p) => p.Id == 8).FirstOrDefault());
				windowsShortcutsModel.ShortcutsList.Remove(windowsShortcutsModel.ShortcutsList.Where((WindowsShortcut p) => p.Id == 9).FirstOrDefault());
				windowsShortcutsModel.ShortcutsList.Remove(windowsShortcutsModel.ShortcutsList.Where((WindowsShortcut p) => p.Id == 10).FirstOrDefault());
				windowsShortcutsModel.ShortcutsList.Remove(windowsShortcutsModel.ShortcutsList.Where((WindowsShortcut p) => p.Id == 10).FirstOrDefault());
				windowsShortcutsModel.ShortcutsList.Remove(windowsShortcutsModel.ShortcutsList.Where((WindowsShortcut p) => p.Id == 11).FirstOrDefault());
				windowsShortcutsModel.ShortcutsList.Remove(windowsShortcutsModel.ShortcutsList.Where((WindowsShortcut p) => p.Id == 12).FirstOrDefault());
				windowsShortcutsModel.ShortcutsList.Remove(windowsShortcutsModel.ShortcutsList.Where((WindowsShortcut p) => p.Id == 13).FirstOrDefault());
				windowsShortcutsModel.ShortcutsList.Remove(windowsShortcutsModel.ShortcutsList.Where((WindowsShortcut p) => p.Id == 14).FirstOrDefault());
				if (assignment != string.Empty)
				{
					// Matches on the entry's Shourtcut text, ignoring case, against the stored
					// display value.
					windowsShortcutsModel.SelectedShortcut = windowsShortcutsModel.ShortcutsList.Find((WindowsShortcut a) => a.Shourtcut.ToUpper() == assignment.ToUpper());
				}
				GetSetObjIBaseModel = windowsShortcutsModel;
			}
		}

		/// <summary>
		/// Replaces the application-wide CurrentDevice with a DeviceInfo built from the first added
		/// PluginModel, then asks the sensitivity editor to reload its limits for that device.
		/// Other code that reads CurrentDevice, such as the switch-profile branch, sees the new
		/// device afterwards.
		/// </summary>
		private void DdlDevicesList_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			ApplicationSetting.GetApplicationSettingInstance().CurrentDevice = new DeviceInfo
			{
				Edition_ID = ((PluginModel)e.AddedItems[0]).EditionID,
				Product_ID = ((PluginModel)e.AddedItems[0]).ProductID,
				Handle = ((PluginModel)e.AddedItems[0]).Handle,
				Layout = ((PluginModel)e.AddedItems[0]).Layout,
				Serial_Number = ((PluginModel)e.AddedItems[0]).SerialNumber,
				Vendor_ID = ((PluginModel)e.AddedItems[0]).VendorID
			};
			((GlobalShortCutSensitivityType)ButtonAssignmentContent.Content).LoadLimits();
		}

		/// <summary>
		/// Changes the given option collection in place. Id 3 is removed every time. A sequence
		/// macro gets a localized "Play_Sequence" option with Id 4 unless an option with that
		/// resource text is already there. A non-sequence macro loses Id 4. A null macro only loses
		/// Id 3. For example, options with Ids 1, 2 and 3 become 1, 2 and 4 for a sequence macro,
		/// and then 1 and 2 after switching to a normal macro.
		/// </summary>
		private void UpdateMacroPaybackSettings(Macro objMacro, ObservableCollection<PlaybackOption> options)
		{
			options.Remove(options.Where((PlaybackOption p) => p.Id == 3).FirstOrDefault());
			if (objMacro != null)
			{
				if (objMacro.Type == MacroType.Sequence)
				{
					// The duplicate check compares option text with the resource string, not the
					// Id.
					if (options.Where((PlaybackOption t) => t.Option.Equals(Application.Current.TryFindResource("Play_Sequence").ToString())).Count() > 0)
					{
						return;
					}
					// Culture "en-US" takes the text from EnglishDictionary and every other
					// culture from OthersDictionary. First throws if the dictionary has no
					// "Play_Sequence" key.
					if (ApplicationSetting.GetApplicationSettingInstance().CurrentCulture == "en-US")
					{
						options.Add(new PlaybackOption
						{
							Option = ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where((KeyValuePair<string, string> x) => x.Key == "Play_Sequence").First().Value,
							Id = 4
						});
					}
					else
					{
						options.Add(new PlaybackOption
						{
							Option = ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where((KeyValuePair<string, string> x) => x.Key == "Play_Sequence").First().Value,
							Id = 4
						});
					}
				}
				else if (options.Where((PlaybackOption p) => p.Id == 4).FirstOrDefault() != null)
				{
					options.Remove(options.Where((PlaybackOption p) => p.Id == 4).FirstOrDefault());
				}
			}
		}

		/// <summary>
		/// Closes the panel without touching either hook, unlike the Cancel button.
		/// </summary>
		private void btnCloseActionPanel_Click(object sender, RoutedEventArgs e)
		{
			ClosePanelAssignments();
		}

		/// <summary>
		/// Stops the key-to-send hook before closing. The trigger hook is left as it is.
		/// </summary>
		private void btnButtonAssignmentCancel_Click(object sender, RoutedEventArgs e)
		{
			RemoveHooks();
			ClosePanelAssignments();
		}

		/// <summary>
		/// Save and Cancel are always switched off together.
		/// </summary>
		private void DisableCancelSaveButton()
		{
			btnSave.IsEnabled = false;
			btnButtonAssignmentCancel.IsEnabled = false;
		}

		/// <summary>
		/// Does nothing when the trigger box is empty, so no path can enable Save without a
		/// recorded shortcut. It never disables anything itself.
		/// </summary>
		private void EnableCancelSaveButton()
		{
			if (txtGlobalShortcut.Text != string.Empty)
			{
				btnSave.IsEnabled = true;
				btnButtonAssignmentCancel.IsEnabled = true;
			}
		}

		private void btnSave_Click(object sender, RoutedEventArgs e)
		{
			// Saving requires a trigger, recorded or taken from the edited row, a trigger
			// modifier other than None, and a non-empty shortcut text. Otherwise the click does
			// nothing.
			if (_globalShortcutTrigger != null && _globalShortcutTrigger.Modifier.ToString() != "None" && txtGlobalShortcut.Text != string.Empty)
			{
				// Both buttons are off during the save. After the panel closes and clears the box,
				// the last line's enable call finds empty text and leaves them off.
				DisableCancelSaveButton();
				// The saved object is built fresh from the trigger. KeyInput is cloned, so later
				// recordings into _globalShortcutTrigger do not change it; MouseInput is assigned
				// as the same reference.
				GlobalShortcut globalShortcut = new GlobalShortcut();
				globalShortcut.Modifier = _globalShortcutTrigger.Modifier;
				globalShortcut.Mapping.InputType = _globalShortcutTrigger.Mapping.InputType;
				switch (globalShortcut.Mapping.InputType)
				{
				case InputType.MouseInput:
					globalShortcut.Mapping.MouseInput = _globalShortcutTrigger.Mapping.MouseInput;
					break;
				case InputType.KeyInput:
					globalShortcut.Mapping.KeyInput = _globalShortcutTrigger.Mapping.KeyInput.Clone();
					break;
				}
				globalShortcut.Mapping.IsDefault = false;
				// Writes the function part of the Mapping from the editor model on screen.
				getSelectedAssignmentModel(globalShortcut);
				// No selected row means a new shortcut. With a row selected, the row's Guid is
				// kept and Edit replaces that stored shortcut.
				if (listbox_Shortcuts.SelectedItem == null)
				{
					objGlobalShortcutsClient.Add(globalShortcut);
				}
				else
				{
					// Reading DataContext requires the selected item to have a generated
					// ListBoxItem container; a missing one makes the cast null and this line
					// throws.
					GlobalShortcutObject globalShortcutObject = (GlobalShortcutObject)(listbox_Shortcuts.ItemContainerGenerator.ContainerFromItem(listbox_Shortcuts.SelectedItem) as ListBoxItem).DataContext;
					globalShortcut.Guid = globalShortcutObject.Backend_GlobalShortcutItem.Guid;
					objGlobalShortcutsClient.Edit(globalShortcutObject.Backend_GlobalShortcutItem.Guid, globalShortcut);
				}
				// Reloading rebuilds every row from the client. Both hooks then stop, and
				// ClosePanelAssignments clears the box and the selection.
				LoadExistingGlobalShortcuts();
				RemoveHooks();
				RemoveGlobalHooks();
				ClosePanelAssignments();
				EnableCancelSaveButton();
			}
		}

		/// <summary>
		/// Dispatches on the exact runtime type of the editor model and writes one group of the
		/// Mapping. Most branches compare the selected display name, uppercased, with each
		/// localized name; if nothing matches, the group keeps its default assignment. The
		/// keyboard, text and launch branches return early.
		/// </summary>
		private void getSelectedAssignmentModel(GlobalShortcut objShortcut)
		{
			if (GetSetObjIBaseModel.GetType() == typeof(MouseFunctionModel))
			{
				objShortcut.Mapping.IsDefault = false;
				objShortcut.Mapping.MouseGroup = new MouseGroup();
				objShortcut.Mapping.MappingGroup = MappingGroup.Mouse;
				// Turbo state and speed come from TurboModeControl.DataContext, which the mouse
				// selection and the mouse edit path both set to a TurboModeModel.
				objShortcut.Mapping.MouseGroup.TurboMode.IsTurbo = ((TurboModeModel)TurboModeControl.DataContext).IsEnabled;
				objShortcut.Mapping.MouseGroup.TurboMode.KeysPerSecond = ((TurboModeModel)TurboModeControl.DataContext).TurboSpeed;
				// The first matching name wins. TiltRight and TiltLeft store the same values as
				// ScrollRight and ScrollLeft, so updateBaseModel later shows such a row under the
				// scroll names.
				if (((MouseFunctionModel)GetSetObjIBaseModel).SelectedFunction.Function.ToUpper() == UtilityFunctions.GetLocalizedValue(MouseAssignmentType.LeftClick).ToUpper())
				{
					objShortcut.Mapping.MouseGroup.MouseAssignment = MouseAssignment.Click;
				}
				else if (((MouseFunctionModel)GetSetObjIBaseModel).SelectedFunction.Function.ToUpper() == UtilityFunctions.GetLocalizedValue(MouseAssignmentType.RightClick).ToUpper())
				{
					objShortcut.Mapping.MouseGroup.MouseAssignment = MouseAssignment.Menu;
				}
				else if (((MouseFunctionModel)GetSetObjIBaseModel).SelectedFunction.Function.ToUpper() == UtilityFunctions.GetLocalizedValue(MouseAssignmentType.ScrollLeft).ToUpper())
				{
					objShortcut.Mapping.MouseGroup.MouseAssignment = MouseAssignment.ScrollLeft;
				}
				else if (((MouseFunctionModel)GetSetObjIBaseModel).SelectedFunction.Function.ToUpper() == UtilityFunctions.GetLocalizedValue(MouseAssignmentType.ScrollRight).ToUpper())
				{
					objShortcut.Mapping.MouseGroup.MouseAssignment = MouseAssignment.ScrollRight;
				}
				else if (((MouseFunctionModel)GetSetObjIBaseModel).SelectedFunction.Function.ToUpper() == UtilityFunctions.GetLocalizedValue(MouseAssignmentType.DPICycle).ToUpper())
				{
					objShortcut.Mapping.MouseGroup.MouseAssignment = MouseAssignment.DpiCycle;
				}
				else if (((MouseFunctionModel)GetSetObjIBaseModel).SelectedFunction.Function.ToUpper() == UtilityFunctions.GetLocalizedValue(MouseAssignmentType.DPILoop).ToUpper())
				{
					objShortcut.Mapping.MouseGroup.MouseAssignment = MouseAssignment.DpiLoop;
				}
				else if (((MouseFunctionModel)GetSetObjIBaseModel).SelectedFunction.Function.ToUpper() == UtilityFunctions.GetLocalizedValue(MouseAssignmentType.MiddleClick).ToUpper())
				{
					objShortcut.Mapping.MouseGroup.MouseAssignment = MouseAssignment.ScrollClick;
				}
				else if (((MouseFunctionModel)GetSetObjIBaseModel).SelectedFunction.Function.ToUpper() == UtilityFunctions.GetLocalizedValue(MouseAssignmentType.BackClick).ToUpper())
				{
					objShortcut.Mapping.MouseGroup.MouseAssignment = MouseAssignment.Previous;
				}
				else if (((MouseFunctionModel)GetSetObjIBaseModel).SelectedFunction.Function.ToUpper() == UtilityFunctions.GetLocalizedValue(MouseAssignmentType.ForwardClick).ToUpper())
				{
					objShortcut.Mapping.MouseGroup.MouseAssignment = MouseAssignment.Next;
				}
				else if (((MouseFunctionModel)GetSetObjIBaseModel).SelectedFunction.Function.ToUpper() == UtilityFunctions.GetLocalizedValue(MouseAssignmentType.ScrollDown).ToUpper())
				{
					objShortcut.Mapping.MouseGroup.MouseAssignment = MouseAssignment.ScrollDown;
				}
				else if (((MouseFunctionModel)GetSetObjIBaseModel).SelectedFunction.Function.ToUpper() == UtilityFunctions.GetLocalizedValue(MouseAssignmentType.TiltRight).ToUpper())
				{
					objShortcut.Mapping.MouseGroup.MouseAssignment = MouseAssignment.ScrollRight;
				}
				else if (((MouseFunctionModel)GetSetObjIBaseModel).SelectedFunction.Function.ToUpper() == UtilityFunctions.GetLocalizedValue(MouseAssignmentType.TiltLeft).ToUpper())
				{
					objShortcut.Mapping.MouseGroup.MouseAssignment = MouseAssignment.ScrollLeft;
				}
			}
			else if (GetSetObjIBaseModel.GetType() == typeof(SensitivityModel))
			{
				objShortcut.Mapping.IsDefault = false;
				objShortcut.Mapping.MappingGroup = MappingGroup.Sensitivity;
				objShortcut.Mapping.SensitivityGroup = new SensitivityGroup();
				if (((SensitivityModel)GetSetObjIBaseModel).SelectedType.Type.Trim().ToUpper() == UtilityFunctions.GetLocalizedValue(SensitivityAssignmentType.AdjustSensitivity).ToUpper())
				{
					objShortcut.Mapping.SensitivityGroup.SensitivityAssignment = SensitivityAssignment.DPI_OnTheFLy;
					// Only the adjust case stores the independent X/Y flag and both values, taken
					// from the sensitivity editor's DPI model. Convert.ToUInt32 throws if a value
					// is negative or out of range.
					objShortcut.Mapping.SensitivityGroup.Independent = ((GlobalShortCutSensitivityType)ButtonAssignmentContent.Content).GetMouseDPIModel.IsXYSensitivity;
					objShortcut.Mapping.SensitivityGroup.X = Convert.ToUInt32(((GlobalShortCutSensitivityType)ButtonAssignmentContent.Content).GetMouseDPIModel.X);
					objShortcut.Mapping.SensitivityGroup.Y = Convert.ToUInt32(((GlobalShortCutSensitivityType)ButtonAssignmentContent.Content).GetMouseDPIModel.Y);
				}
				else if (((SensitivityModel)GetSetObjIBaseModel).SelectedType.Type.Trim().ToUpper() == UtilityFunctions.GetLocalizedValue(SensitivityAssignmentType.IncreaseSensitivity).ToUpper())
				{
					objShortcut.Mapping.SensitivityGroup.SensitivityAssignment = SensitivityAssignment.DPI_Up;
				}
				else if (((SensitivityModel)GetSetObjIBaseModel).SelectedType.Type.Trim().ToUpper() == UtilityFunctions.GetLocalizedValue(SensitivityAssignmentType.DecreaseSensitivity).ToUpper())
				{
					objShortcut.Mapping.SensitivityGroup.SensitivityAssignment = SensitivityAssignment.DPI_Down;
				}
				else if (((SensitivityModel)GetSetObjIBaseModel).SelectedType.Type.Trim().ToUpper() == UtilityFunctions.GetLocalizedValue(SensitivityAssignmentType.SensitivityCycle).ToUpper())
				{
					objShortcut.Mapping.SensitivityGroup.SensitivityAssignment = SensitivityAssignment.DPI_CycleUp;
				}
				else if (((SensitivityModel)GetSetObjIBaseModel).SelectedType.Type.Trim().ToUpper() == UtilityFunctions.GetLocalizedValue(SensitivityAssignmentType.SensitivityLoop).ToUpper())
				{
					objShortcut.Mapping.SensitivityGroup.SensitivityAssignment = SensitivityAssignment.DPI_CycleDown;
				}
				else if (((SensitivityModel)GetSetObjIBaseModel).SelectedType.Type.Trim().ToUpper() == UtilityFunctions.GetLocalizedValue(SensitivityAssignmentType.SensitivityClutch).ToUpper())
				{
					objShortcut.Mapping.SensitivityGroup.SensitivityAssignment = SensitivityAssignment.DPI_Clutch;
				}
			}
			else
			{
				if (GetSetObjIBaseModel.GetType() == typeof(KeyboardFunctionModel))
				{
					objShortcut.Mapping.MappingGroup = MappingGroup.Keyboard;
					objShortcut.Mapping.IsDefault = false;
					// When editing a row and no key has been captured since the last reset (all four
					// values at zero or none), the values are taken from the edited row's KeyGroup.
					// After that, the KeyGroup is rebuilt from the captured fields.
					if (listbox_Shortcuts.SelectedItem != null && scanCode_keyboardfunction == 0 && virtualKey_keyboardfunction == 0 && extendedKey_keyboardfunction == ExtendedKey.None && modifier_keyboardfunction == Modifier.None)
					{
						KeyAssignment keyAssignment = ((GlobalShortcutObject)listbox_Shortcuts.SelectedItem).Backend_GlobalShortcutItem.Mapping.KeyGroup.KeyAssignment;
						scanCode_keyboardfunction = keyAssignment.Scancode;
						virtualKey_keyboardfunction = keyAssignment.VirtualKey;
						extendedKey_keyboardfunction = keyAssignment.ExtendedKey;
						modifier_keyboardfunction = keyAssignment.Modifier;
					}
					objShortcut.Mapping.KeyGroup = new KeyGroup();
					objShortcut.Mapping.KeyGroup.KeyAssignment = new KeyAssignment();
					objShortcut.Mapping.KeyGroup.KeyAssignment.Scancode = scanCode_keyboardfunction;
					objShortcut.Mapping.KeyGroup.KeyAssignment.ExtendedKey = extendedKey_keyboardfunction;
					objShortcut.Mapping.KeyGroup.KeyAssignment.Modifier = modifier_keyboardfunction;
					objShortcut.Mapping.KeyGroup.KeyAssignment.VirtualKey = virtualKey_keyboardfunction;
					return;
				}
				if (GetSetObjIBaseModel.GetType() == typeof(MacrosConfigrationModel))
				{
					MacrosConfigrationModel macrosConfigrationModel = GetSetObjIBaseModel as MacrosConfigrationModel;
					objShortcut.Mapping.IsDefault = false;
					objShortcut.Mapping.MappingGroup = MappingGroup.Macro;
					objShortcut.Mapping.MacroGroup = new MacroGroup();
					objShortcut.Mapping.MacroGroup.Id = macrosConfigrationModel.SelectedMacro.Guid;
					objShortcut.Mapping.MacroGroup.RepeatCount = macrosConfigrationModel.RepeatCount;
					if (macrosConfigrationModel.SelectedPlybackOption.Option.ToUpper() == UtilityFunctions.GetLocalizedValue(PlayBackOptionsEnum.HOLD).ToUpper())
					{
						objShortcut.Mapping.MacroGroup.MacroPlaybackOption = MacroPlaybackOption.ContinuousHeld;
					}
					else if (macrosConfigrationModel.SelectedPlybackOption.Option.ToUpper() == UtilityFunctions.GetLocalizedValue(PlayBackOptionsEnum.PRESS).ToUpper())
					{
						objShortcut.Mapping.MacroGroup.MacroPlaybackOption = MacroPlaybackOption.Once;
					}
					else if (macrosConfigrationModel.SelectedPlybackOption.Option.ToUpper() == UtilityFunctions.GetLocalizedValue(PlayBackOptionsEnum.PRESS_RELEASE).ToUpper())
					{
						objShortcut.Mapping.MacroGroup.MacroPlaybackOption = MacroPlaybackOption.NTimes;
					}
					else if (macrosConfigrationModel.SelectedPlybackOption.Option.ToUpper() == UtilityFunctions.GetLocalizedValue(PlayBackOptionsEnum.SEQUENCE).ToUpper())
					{
						objShortcut.Mapping.MacroGroup.MacroPlaybackOption = MacroPlaybackOption.Sequence;
					}
					else if (macrosConfigrationModel.SelectedPlybackOption.Option.ToUpper() == UtilityFunctions.GetLocalizedValue(PlayBackOptionsEnum.TOGGLE).ToUpper())
					{
						objShortcut.Mapping.MacroGroup.MacroPlaybackOption = MacroPlaybackOption.ContinuousToggle;
					}
				}
				else if (GetSetObjIBaseModel.GetType() == typeof(MultimediaModel))
				{
					objShortcut.Mapping.IsDefault = false;
					objShortcut.Mapping.MappingGroup = MappingGroup.Multimedia;
					objShortcut.Mapping.MultimediaGroup = new MultimediaGroup();
					if (((MultimediaModel)GetSetObjIBaseModel).SelectedFunction.Function.Trim().ToUpper() == UtilityFunctions.GetLocalizedValue(MultimediaAssignmentType.MediaPlay).ToUpper())
					{
						objShortcut.Mapping.MultimediaGroup.MultimediaAssignment = MultimediaAssignment.Play;
					}
					else if (((MultimediaModel)GetSetObjIBaseModel).SelectedFunction.Function.Trim().ToUpper() == UtilityFunctions.GetLocalizedValue(MultimediaAssignmentType.VolumeDown).ToUpper())
					{
						objShortcut.Mapping.MultimediaGroup.MultimediaAssignment = MultimediaAssignment.VolumeDown;
					}
					else if (((MultimediaModel)GetSetObjIBaseModel).SelectedFunction.Function.Trim().ToUpper() == UtilityFunctions.GetLocalizedValue(MultimediaAssignmentType.VolumeUp).ToUpper())
					{
						objShortcut.Mapping.MultimediaGroup.MultimediaAssignment = MultimediaAssignment.VolumeUp;
					}
					else if (((MultimediaModel)GetSetObjIBaseModel).SelectedFunction.Function.Trim().ToUpper() == UtilityFunctions.GetLocalizedValue(MultimediaAssignmentType.MediaStop).ToUpper())
					{
						objShortcut.Mapping.MultimediaGroup.MultimediaAssignment = MultimediaAssignment.Stop;
					}
					else if (((MultimediaModel)GetSetObjIBaseModel).SelectedFunction.Function.Trim().ToUpper() == UtilityFunctions.GetLocalizedValue(MultimediaAssignmentType.NextTrack).ToUpper())
					{
						objShortcut.Mapping.MultimediaGroup.MultimediaAssignment = MultimediaAssignment.NextTrack;
					}
					else if (((MultimediaModel)GetSetObjIBaseModel).SelectedFunction.Function.Trim().ToUpper() == UtilityFunctions.GetLocalizedValue(MultimediaAssignmentType.PreviousTrack).ToUpper())
					{
						objShortcut.Mapping.MultimediaGroup.MultimediaAssignment = MultimediaAssignment.PrevTrack;
					}
					else if (((MultimediaModel)GetSetObjIBaseModel).SelectedFunction.Function.Trim().ToUpper() == UtilityFunctions.GetLocalizedValue(MultimediaAssignmentType.MediaPause).ToUpper())
					{
						objShortcut.Mapping.MultimediaGroup.MultimediaAssignment = MultimediaAssignment.Pause;
					}
					else if (((MultimediaModel)GetSetObjIBaseModel).SelectedFunction.Function.Trim().ToUpper() == UtilityFunctions.GetLocalizedValue(MultimediaAssignmentType.Mute).ToUpper())
					{
						// Mute is stored as either MuteVolume or MediaUnmute, chosen by the
						// group's current value, and updateBaseModel shows both as Mute.
						if (objShortcut.Mapping.MultimediaGroup != null)
						{
							if (objShortcut.Mapping.MultimediaGroup.MultimediaAssignment == MultimediaAssignment.MuteVolume)
							{
								objShortcut.Mapping.MultimediaGroup.MultimediaAssignment = MultimediaAssignment.MediaUnmute;
							}
							else
							{
								objShortcut.Mapping.MultimediaGroup.MultimediaAssignment = MultimediaAssignment.MuteVolume;
							}
						}
					}
					else if (((MultimediaModel)GetSetObjIBaseModel).SelectedFunction.Function.Trim().ToUpper() == UtilityFunctions.GetLocalizedValue(MultimediaAssignmentType.Browser).ToUpper())
					{
						objShortcut.Mapping.MultimediaGroup.MultimediaAssignment = MultimediaAssignment.HomeBrowserLaunch;
					}
					else if (((MultimediaModel)GetSetObjIBaseModel).SelectedFunction.Function.Trim().ToUpper() == UtilityFunctions.GetLocalizedValue(MultimediaAssignmentType.Email).ToUpper())
					{
						objShortcut.Mapping.MultimediaGroup.MultimediaAssignment = MultimediaAssignment.EmailLaunch;
					}
				}
				else if (GetSetObjIBaseModel.GetType() == typeof(Windows8CharmsModel))
				{
					objShortcut.Mapping.IsDefault = false;
					objShortcut.Mapping.MappingGroup = MappingGroup.Win8Charms;
					objShortcut.Mapping.Windows8CharmsGroup = new Windows8CharmsGroup();
					// Unlike the other groups, these checks are separate ifs, so each one runs. If
					// two localized names were equal, the later check would win.
					if (((Windows8CharmsModel)GetSetObjIBaseModel).SelectedCharm.Name.Trim().ToUpper() == UtilityFunctions.GetLocalizedValue(Windows8CharmsAssignmentType.Search).ToUpper())
					{
						objShortcut.Mapping.Windows8CharmsGroup.Windows8CharmsAssignment = Windows8CharmsAssignment.Search;
					}
					if (((Windows8CharmsModel)GetSetObjIBaseModel).SelectedCharm.Name.Trim().ToUpper() == UtilityFunctions.GetLocalizedValue(Windows8CharmsAssignmentType.Share).ToUpper())
					{
						objShortcut.Mapping.Windows8CharmsGroup.Windows8CharmsAssignment = Windows8CharmsAssignment.Share;
					}
					if (((Windows8CharmsModel)GetSetObjIBaseModel).SelectedCharm.Name.Trim().ToUpper() == UtilityFunctions.GetLocalizedValue(Windows8CharmsAssignmentType.Start).ToUpper())
					{
						objShortcut.Mapping.Windows8CharmsGroup.Windows8CharmsAssignment = Windows8CharmsAssignment.Start;
					}
					if (((Windows8CharmsModel)GetSetObjIBaseModel).SelectedCharm.Name.Trim().ToUpper() == UtilityFunctions.GetLocalizedValue(Windows8CharmsAssignmentType.Device).ToUpper())
					{
						objShortcut.Mapping.Windows8CharmsGroup.Windows8CharmsAssignment = Windows8CharmsAssignment.Device;
					}
					if (((Windows8CharmsModel)GetSetObjIBaseModel).SelectedCharm.Name.Trim().ToUpper() == UtilityFunctions.GetLocalizedValue(Windows8CharmsAssignmentType.Settings).ToUpper())
					{
						objShortcut.Mapping.Windows8CharmsGroup.Windows8CharmsAssignment = Windows8CharmsAssignment.Setting;
					}
					if (((Windows8CharmsModel)GetSetObjIBaseModel).SelectedCharm.Name.Trim().ToUpper() == UtilityFunctions.GetLocalizedValue(Windows8CharmsAssignmentType.LockPC).ToUpper())
					{
						objShortcut.Mapping.Windows8CharmsGroup.Windows8CharmsAssignment = Windows8CharmsAssignment.LockPc;
					}
					if (((Windows8CharmsModel)GetSetObjIBaseModel).SelectedCharm.Name.Trim().ToUpper() == UtilityFunctions.GetLocalizedValue(Windows8CharmsAssignmentType.AllAppCommands).ToUpper())
					{
						objShortcut.Mapping.Windows8CharmsGroup.Windows8CharmsAssignment = Windows8CharmsAssignment.AppBar;
					}
					if (((Windows8CharmsModel)GetSetObjIBaseModel).SelectedCharm.Name.Trim().ToUpper() == UtilityFunctions.GetLocalizedValue(Windows8CharmsAssignmentType.AllCharms).ToUpper())
					{
						objShortcut.Mapping.Windows8CharmsGroup.Windows8CharmsAssignment = Windows8CharmsAssignment.AllChamrs;
					}
					if (((Windows8CharmsModel)GetSetObjIBaseModel).SelectedCharm.Name.Trim().ToUpper() == UtilityFunctions.GetLocalizedValue(Windows8CharmsAssignmentType.StartScreen).ToUpper())
					{
						objShortcut.Mapping.Windows8CharmsGroup.Windows8CharmsAssignment = Windows8CharmsAssignment.StartScreen;
					}
					if (((Windows8CharmsModel)GetSetObjIBaseModel).SelectedCharm.Name.Trim().ToUpper() == UtilityFunctions.GetLocalizedValue(Windows8CharmsAssignmentType.HideWindow).ToUpper())
					{
						objShortcut.Mapping.Windows8CharmsGroup.Windows8CharmsAssignment = Windows8CharmsAssignment.HideWindow;
					}
					if (((Windows8CharmsModel)GetSetObjIBaseModel).SelectedCharm.Name.Trim().ToUpper() == UtilityFunctions.GetLocalizedValue(Windows8CharmsAssignmentType.ZoomIn).ToUpper())
					{
						objShortcut.Mapping.Windows8CharmsGroup.Windows8CharmsAssignment = Windows8CharmsAssignment.ZoomIn;
					}
					if (((Windows8CharmsModel)GetSetObjIBaseModel).SelectedCharm.Name.Trim().ToUpper() == UtilityFunctions.GetLocalizedValue(Windows8CharmsAssignmentType.ZoomComplete).ToUpper())
					{
						objShortcut.Mapping.Windows8CharmsGroup.Windows8CharmsAssignment = Windows8CharmsAssignment.ZoomComplete;
					}
					if (((Windows8CharmsModel)GetSetObjIBaseModel).SelectedCharm.Name.Trim().ToUpper() == UtilityFunctions.GetLocalizedValue(Windows8CharmsAssignmentType.Zoom).ToUpper())
					{
						objShortcut.Mapping.Windows8CharmsGroup.Windows8CharmsAssignment = Windows8CharmsAssignment.Zoom;
					}
				}
				else if (GetSetObjIBaseModel.GetType() == typeof(WindowsShortcutsModel))
				{
					objShortcut.Mapping.IsDefault = false;
					objShortcut.Mapping.MappingGroup = MappingGroup.Win8Shortcuts;
					objShortcut.Mapping.WindowsShortcutGroup = new WindowsShortcutGroup();
					// Names are trimmed and uppercased before comparison, so trailing spaces in
					// the list entries do not stop a match.
					if (((WindowsShortcutsModel)GetSetObjIBaseModel).SelectedShortcut.Shourtcut.Trim().ToUpper() == UtilityFunctions.GetLocalizedValue(WindowsShortcutAssignmentType.MinimizeApp).ToUpper())
					{
						objShortcut.Mapping.WindowsShortcutGroup.WindowsShortcutAssignment = WindowsShortcutAssignment.MinimizeApp;
					}
					else if (((WindowsShortcutsModel)GetSetObjIBaseModel).SelectedShortcut.Shourtcut.Trim().ToUpper() == UtilityFunctions.GetLocalizedValue(WindowsShortcutAssignmentType.MaximizeRestoreApp).ToUpper())
					{
						objShortcut.Mapping.WindowsShortcutGroup.WindowsShortcutAssignment = WindowsShortcutAssignment.MaximizeRestoreApp;
					}
					else if (((WindowsShortcutsModel)GetSetObjIBaseModel).SelectedShortcut.Shourtcut.Trim().ToUpper() == UtilityFunctions.GetLocalizedValue(WindowsShortcutAssignmentType.RunDialog).ToUpper())
					{
						objShortcut.Mapping.WindowsShortcutGroup.WindowsShortcutAssignment = WindowsShortcutAssignment.Run;
					}
					else if (((WindowsShortcutsModel)GetSetObjIBaseModel).SelectedShortcut.Shourtcut.Trim().ToUpper() == UtilityFunctions.GetLocalizedValue(WindowsShortcutAssignmentType.LockMachine).ToUpper())
					{
						objShortcut.Mapping.WindowsShortcutGroup.WindowsShortcutAssignment = WindowsShortcutAssignment.LockPC;
					}
					else if (((WindowsShortcutsModel)GetSetObjIBaseModel).SelectedShortcut.Shourtcut.Trim().ToUpper() == UtilityFunctions.GetLocalizedValue(WindowsShortcutAssignmentType.MouseLeftButton).ToUpper())
					{
						objShortcut.Mapping.WindowsShortcutGroup.WindowsShortcutAssignment = WindowsShortcutAssignment.MouseLeftButton;
					}
					else if (((WindowsShortcutsModel)GetSetObjIBaseModel).SelectedShortcut.Shourtcut.Trim().ToUpper() == UtilityFunctions.GetLocalizedValue(WindowsShortcutAssignmentType.MouseRigthButton).ToUpper())
					{
						objShortcut.Mapping.WindowsShortcutGroup.WindowsShortcutAssignment = WindowsShortcutAssignment.MouseRigthButton;
					}
					else if (((WindowsShortcutsModel)GetSetObjIBaseModel).SelectedShortcut.Shourtcut.Trim().ToUpper() == UtilityFunctions.GetLocalizedValue(WindowsShortcutAssignmentType.MouseMiddleButton).ToUpper())
					{
						objShortcut.Mapping.WindowsShortcutGroup.WindowsShortcutAssignment = WindowsShortcutAssignment.MouseMiddleButton;
					}
					else if (((WindowsShortcutsModel)GetSetObjIBaseModel).SelectedShortcut.Shourtcut.Trim().ToUpper() == UtilityFunctions.GetLocalizedValue(WindowsShortcutAssignmentType.MouseScrollDown).ToUpper())
					{
						objShortcut.Mapping.WindowsShortcutGroup.WindowsShortcutAssignment = WindowsShortcutAssignment.MouseScrollDown;
					}
					else if (((WindowsShortcutsModel)GetSetObjIBaseModel).SelectedShortcut.Shourtcut.Trim().ToUpper() == UtilityFunctions.GetLocalizedValue(WindowsShortcutAssignmentType.MouseScrollUp).ToUpper())
					{
						objShortcut.Mapping.WindowsShortcutGroup.WindowsShortcutAssignment = WindowsShortcutAssignment.MouseScrollUp;
					}
					else if (((WindowsShortcutsModel)GetSetObjIBaseModel).SelectedShortcut.Shourtcut.Trim().ToUpper() == UtilityFunctions.GetLocalizedValue(WindowsShortcutAssignmentType.ShowDesktop).ToUpper())
					{
						objShortcut.Mapping.WindowsShortcutGroup.WindowsShortcutAssignment = WindowsShortcutAssignment.ShowDesktop;
					}
					else if (((WindowsShortcutsModel)GetSetObjIBaseModel).SelectedShortcut.Shourtcut.Trim().ToUpper() == UtilityFunctions.GetLocalizedValue(WindowsShortcutAssignmentType.SnapAppLeft).ToUpper())
					{
						objShortcut.Mapping.WindowsShortcutGroup.WindowsShortcutAssignment = WindowsShortcutAssignment.SnapAppLeft;
					}
					else if (((WindowsShortcutsModel)GetSetObjIBaseModel).SelectedShortcut.Shourtcut.Trim().ToUpper() == UtilityFunctions.GetLocalizedValue(WindowsShortcutAssignmentType.SnapAppRight).ToUpper())
					{
						objShortcut.Mapping.WindowsShortcutGroup.WindowsShortcutAssignment = WindowsShortcutAssignment.SnapAppRight;
					}
					else if (((WindowsShortcutsModel)GetSetObjIBaseModel).SelectedShortcut.Shourtcut.Trim().ToUpper() == UtilityFunctions.GetLocalizedValue(WindowsShortcutAssignmentType.MaximizeAllWindows).ToUpper())
					{
						objShortcut.Mapping.WindowsShortcutGroup.WindowsShortcutAssignment = WindowsShortcutAssignment.MaximizeAllWindows;
					}
					else if (((WindowsShortcutsModel)GetSetObjIBaseModel).SelectedShortcut.Shourtcut.Trim().ToUpper() == UtilityFunctions.GetLocalizedValue(WindowsShortcutAssignmentType.RestoreAllWindows).ToUpper())
					{
						objShortcut.Mapping.WindowsShortcutGroup.WindowsShortcutAssignment = WindowsShortcutAssignment.RestoreAllWindows;
					}
				}
				else
				{
					if (GetSetObjIBaseModel.GetType() == typeof(TextFunctionModel))
					{
						objShortcut.Mapping.MappingGroup = MappingGroup.TextBlock;
						// A new Guid is made for the text block on every save, so editing a text
						// shortcut gives it a new id.
						objShortcut.Mapping.TextBlockGroup.Text = ((TextFunctionModel)GetSetObjIBaseModel).TextValue;
						objShortcut.Mapping.TextBlockGroup.Id = Guid.NewGuid();
						objShortcut.Mapping.IsDefault = false;
						return;
					}
					if (GetSetObjIBaseModel.GetType() == typeof(LaunchProgramsModel))
					{
						objShortcut.Mapping.IsDefault = false;
						objShortcut.Mapping.MappingGroup = MappingGroup.Launch;
						objShortcut.Mapping.LaunchGroup = new LaunchGroup();
						// Path is filled from FileName, not from ProgramPath. The unused field is
						// set to empty, so a program and a website are never stored together. If
						// neither option is chosen, both stay as the new LaunchGroup left them.
						objShortcut.Mapping.LaunchGroup.Id = Guid.NewGuid();
						if (((LaunchProgramsModel)GetSetObjIBaseModel).SelectedProgram)
						{
							if (((LaunchProgramsModel)GetSetObjIBaseModel).ProgramPath != "")
							{
								objShortcut.Mapping.LaunchGroup.Path = ((LaunchProgramsModel)GetSetObjIBaseModel).FileName;
							}
							objShortcut.Mapping.LaunchGroup.Url = string.Empty;
							return;
						}
						if (((LaunchProgramsModel)GetSetObjIBaseModel).SelectedWebsite)
						{
							if (((LaunchProgramsModel)GetSetObjIBaseModel).SiteAddress != "")
							{
								objShortcut.Mapping.LaunchGroup.Url = ((LaunchProgramsModel)GetSetObjIBaseModel).SiteAddress;
							}
							objShortcut.Mapping.LaunchGroup.Path = string.Empty;
							return;
						}
					}
					else if (GetSetObjIBaseModel.GetType() == typeof(SwitchLightingModel))
					{
						objShortcut.Mapping.MappingGroup = MappingGroup.Lightpac;
						objShortcut.Mapping.IsDefault = false;
						// The selected LightingEffects object itself becomes the group, and
						// updateBaseModel later shows its Name.
						objShortcut.Mapping.LightpacGroup = ((SwitchLightingModel)GetSetObjIBaseModel).SelectedLightpac;
					}
				}
			}
		}

		/// <summary>
		/// Acts only when the panel is collapsed (Width 0), opening it at 227. It stops the trigger
		/// hook, clears the box, clears the row selection so Save adds a new shortcut, and starts
		/// turbo settings from a new model.
		/// </summary>
		private void btnOpenFunctionPanel_Click(object sender, RoutedEventArgs e)
		{
			if (pnlButtonAssignments.Width == 0.0)
			{
				UtilityFunctions.ShowHideButtonMapping(pnlButtonAssignments, true, false, false, null, 227.0);
				RemoveGlobalHooks();
				txtGlobalShortcut.Text = string.Empty;
				listbox_Shortcuts.SelectedIndex = -1;
				TurboModeControl.DataContext = new TurboModeModel();
			}
		}

		[DllImport("user32.dll")]
		private static extern IntPtr GetForegroundWindow();

		[DllImport("user32.dll", SetLastError = true)]
		private static extern int GetWindowThreadProcessId(IntPtr handle, out int processId);

		/// <summary>
		/// True only when the foreground window belongs to this process and the turbo control's
		/// text box is not focused. The hooks use this to ignore keys typed in other applications
		/// or into the turbo speed box. A zero window handle returns false.
		/// </summary>
		public bool ApplicationIsActivated()
		{
			IntPtr foregroundWindow = GetForegroundWindow();
			if (foregroundWindow == IntPtr.Zero)
			{
				return false;
			}
			int id = Process.GetCurrentProcess().Id;
			GetWindowThreadProcessId(foregroundWindow, out int processId);
			return processId == id && !TurboModeControl.IsTextBoxFocused();
		}

		/// <summary>
		/// On release, the editor's txtKeyCode is set back to originalCombination: the key's own
		/// text, without the held-modifier names added on key down. For example, if key K has no
		/// modifier name and Left Shift is held, key down shows "Shift + K" and key up shows just
		/// the text for K.
		/// </summary>
		private void GlobalHook_KeyUpExt(object sender, KeyEventArgsExt e)
		{
			if (ApplicationIsActivated() && e.KeyCode != System.Windows.Forms.Keys.LWin && e.KeyCode != System.Windows.Forms.Keys.RWin && e.KeyCode != System.Windows.Forms.Keys.VolumeDown && e.KeyCode != System.Windows.Forms.Keys.VolumeUp && e.KeyCode != System.Windows.Forms.Keys.VolumeMute && e.KeyCode != System.Windows.Forms.Keys.Sleep && e.KeyCode != System.Windows.Forms.Keys.Snapshot && e.KeyData != (System.Windows.Forms.Keys.F16 | System.Windows.Forms.Keys.F17) && ButtonAssignmentContent.Content != null && ButtonAssignmentContent.Content != (object)string.Empty && ButtonAssignmentContent.Content.GetType() == typeof(KeyboardFunction) && originalCombination != null)
			{
				((TextBlock)((StackPanel)((KeyboardFunction)UtilityFunctions.FindVisualChild<ContentPresenter>(ButtonAssignmentContent).Content).Content).FindName("txtKeyCode")).Text = originalCombination;
			}
		}

		/// <summary>
		/// Records the key a keyboard function will send, while this application is in front.
		/// Navigation keys, Space, F4, Escape and Enter are marked handled so the hook suppresses
		/// them. Focus then moves to Cancel, so no text box takes the keystroke.
		/// </summary>
		private void GlobalHook_KeyDownExt(object sender, KeyEventArgsExt e)
		{
			if (ApplicationIsActivated())
			{
				if (e.KeyCode == System.Windows.Forms.Keys.Prior || e.KeyCode == System.Windows.Forms.Keys.Next || e.KeyCode == System.Windows.Forms.Keys.Tab || e.KeyCode == System.Windows.Forms.Keys.Down || e.KeyCode == System.Windows.Forms.Keys.Home || e.KeyCode == System.Windows.Forms.Keys.Up || e.KeyCode == System.Windows.Forms.Keys.End || e.KeyCode == System.Windows.Forms.Keys.Left || e.KeyCode == System.Windows.Forms.Keys.Right || e.KeyCode == System.Windows.Forms.Keys.Space || e.KeyCode == System.Windows.Forms.Keys.F4 || e.KeyCode == System.Windows.Forms.Keys.Escape || e.KeyCode == System.Windows.Forms.Keys.Return)
				{
					e.Handled = true;
				}
				Keyboard.Focus(btnButtonAssignmentCancel);
				if (e.KeyCode != System.Windows.Forms.Keys.LWin && e.KeyCode != System.Windows.Forms.Keys.RWin && e.KeyCode != System.Windows.Forms.Keys.VolumeDown && e.KeyCode != System.Windows.Forms.Keys.VolumeUp && e.KeyCode != System.Windows.Forms.Keys.VolumeMute && e.KeyCode != System.Windows.Forms.Keys.Sleep && e.KeyData != (System.Windows.Forms.Keys.F16 | System.Windows.Forms.Keys.F17))
				{
					// The names of the previous key are discarded, so the display only shows what
					// is held now.
					originalCombination = string.Empty;
					pressedKeyName = string.Empty;
					scanCode_keyboardfunction = (ushort)e.ScanCode;
					virtualKey_keyboardfunction = (ushort)e.KeyCode;
					// Modifier flags come from RzKeyConverter for this key code alone. Held Shift,
					// Ctrl or Alt keys change only the display text, not the stored modifier.
					int rzModifier = RzKeyConverter.GetRzModifier((int)e.KeyCode);
					modifier_keyboardfunction = (Modifier)rzModifier;
					// Extended keys are stored as ExtendedKey.Extended_00 with the Extended modifier
					// flag set, and GetKeyName uses that flag to choose the key's name.
					if (e.IsExtended)
					{
						extendedKey_keyboardfunction = ExtendedKey.Extended_00;
						modifier_keyboardfunction |= Modifier.Extended_Key;
					}
					else
					{
						extendedKey_keyboardfunction = ExtendedKey.None;
					}
					string rzModifierName = RzKeyConverter.GetRzModifierName(rzModifier);
					string text = rzModifierName + _keyLib.GetKeyName(scanCode_keyboardfunction, modifier_keyboardfunction.HasFlag(Modifier.Extended_Key), virtualKey_keyboardfunction);
					// Left keys are checked before right ones. Because the string was just reset,
					// the Contains checks only stop a name being added twice within this call.
					// With Left Shift and Left Ctrl held and a key whose text is "A", the result
					// is "Shift + Ctrl + A".
					if (Keyboard.IsKeyDown(Key.LeftShift) && !pressedKeyName.Contains("Shift"))
					{
						pressedKeyName += "Shift + ";
					}
					if (Keyboard.IsKeyDown(Key.RightShift) && !pressedKeyName.Contains("Right Shift"))
					{
						pressedKeyName += "Right Shift + ";
					}
					if (Keyboard.IsKeyDown(Key.LeftCtrl) && !pressedKeyName.Contains("Ctrl"))
					{
						pressedKeyName += "Ctrl + ";
					}
					if (Keyboard.IsKeyDown(Key.RightCtrl) && !pressedKeyName.Contains("Right Ctrl"))
					{
						pressedKeyName += "Right Ctrl + ";
					}
					if (Keyboard.IsKeyDown(Key.LeftAlt) && !pressedKeyName.Contains("Alt"))
					{
						pressedKeyName += "Alt + ";
					}
					if (Keyboard.IsKeyDown(Key.RightAlt) && !pressedKeyName.Contains("Right Alt"))
					{
						pressedKeyName += "Right Alt + ";
					}
					if (!pressedKeyName.Contains(text))
					{
						pressedKeyName += text;
					}
					// When the key has a modifier name of its own, its text alone replaces the
					// held-modifier names.
					if (rzModifierName != string.Empty)
					{
						pressedKeyName = text;
					}
					// The text box is only written while the keyboard editor is the content and
					// its ContentPresenter can be found.
					if (ButtonAssignmentContent.Content != null && ButtonAssignmentContent.Content != (object)string.Empty && ButtonAssignmentContent.Content.GetType() == typeof(KeyboardFunction) && UtilityFunctions.FindVisualChild<ContentPresenter>(ButtonAssignmentContent) != null)
					{
						((TextBlock)((StackPanel)((KeyboardFunction)UtilityFunctions.FindVisualChild<ContentPresenter>(ButtonAssignmentContent).Content).Content).FindName("txtKeyCode")).Text = pressedKeyName;
					}
					// Saved for the key-up handler, which shows this text after release.
					originalCombination = text;
				}
			}
		}

		/// <summary>
		/// Unsubscribes both handlers and then disposes the hook. The field keeps the disposed
		/// instance, so a later call repeats both steps on it.
		/// </summary>
		private void RemoveHooks()
		{
			if (globalHook != null)
			{
				globalHook.KeyDownExt -= GlobalHook_KeyDownExt;
				globalHook.KeyUpExt -= GlobalHook_KeyUpExt;
				globalHook.Dispose();
			}
		}

		/// <summary>
		/// Each trigger session starts with a new _globalShortcutTrigger and a new hook, and the
		/// caret moves to the end of the box that getFocusedTextBox returns.
		/// </summary>
		private void SetupGlobalHooks()
		{
			_globalShortcutTrigger = new GlobalShortcut();
			globalHookTrigger = Hook.GlobalEvents();
			globalHookTrigger.KeyDownExt += GlobalHook_KeyDownExtTrigger;
			globalHookTrigger.KeyUpExt += GlobalHookTrigger_KeyUpExt;
			TextBox focusedTextBox = getFocusedTextBox();
			focusedTextBox.CaretIndex = focusedTextBox.Text.Length;
		}

		/// <summary>
		/// Called when the panel opens, after a save, on focus loss, and by the trigger handler
		/// when no target box exists.
		/// </summary>
		private void RemoveGlobalHooks()
		{
			if (globalHookTrigger != null)
			{
				globalHookTrigger.KeyDownExt -= GlobalHook_KeyDownExtTrigger;
				globalHookTrigger.KeyUpExt -= GlobalHookTrigger_KeyUpExt;
				// The same pattern applies here: unsubscribe, then dispose, and keep the
				// reference. globalHookTrigger therefore stays non-null once a session has
				// started.
				globalHookTrigger.Dispose();
			}
		}

		/// <summary>
		/// Switches recording from the key to send to the trigger.
		/// </summary>
		private void txtGlobalShortcut_GotFocus(object sender, RoutedEventArgs e)
		{
			RemoveHooks();
			SetupGlobalHooks();
		}

		/// <summary>
		/// Both hooks stop. While the panel is open and the default first function is selected, the
		/// key-to-send hook starts again so the keyboard editor keeps recording.
		/// </summary>
		private void txtGlobalShortcut_LostFocus(object sender, RoutedEventArgs e)
		{
			RemoveHooks();
			RemoveGlobalHooks();
			if (pnlButtonAssignments.Width != 0.0 && ButtonAssignmentFunctions.SelectedIndex == 0)
			{
				globalHook = Hook.GlobalEvents();
				globalHook.KeyDownExt += GlobalHook_KeyDownExt;
				globalHook.KeyUpExt += GlobalHook_KeyUpExt;
			}
		}

		/// <summary>
		/// Returns the main box when it has focus. Otherwise it returns the selected row's
		/// "txtGlobalShortcut_listItem" box, whether or not that box has focus, and First throws if
		/// the row has none. It returns null when the selected item has no generated container.
		/// </summary>
		private TextBox getFocusedTextBox()
		{
			if (txtGlobalShortcut.IsFocused)
			{
				return txtGlobalShortcut;
			}
			ListBoxItem listBoxItem = listbox_Shortcuts.ItemContainerGenerator.ContainerFromItem(listbox_Shortcuts.SelectedItem) as ListBoxItem;
			if (listBoxItem != null)
			{
				return (from TextBox p in UtilityFunctions.FindVisualChildren<TextBox>(listBoxItem)
						where p.Name == "txtGlobalShortcut_listItem"
						select p).First();
			}
			return null;
		}

		/// <summary>
		/// Records the trigger into the target box. The same navigation keys as the key-to-send
		/// hook, plus A, are suppressed while this application is in front. Any other key still
		/// reaches the code below even when another application is in front.
		/// </summary>
		private void GlobalHook_KeyDownExtTrigger(object sender, KeyEventArgsExt e)
		{
			if (ApplicationIsActivated() && (e.KeyCode == System.Windows.Forms.Keys.Prior || e.KeyCode == System.Windows.Forms.Keys.Next || e.KeyCode == System.Windows.Forms.Keys.Tab || e.KeyCode == System.Windows.Forms.Keys.Down || e.KeyCode == System.Windows.Forms.Keys.Home || e.KeyCode == System.Windows.Forms.Keys.Up || e.KeyCode == System.Windows.Forms.Keys.End || e.KeyCode == System.Windows.Forms.Keys.Left || e.KeyCode == System.Windows.Forms.Keys.Right || e.KeyCode == System.Windows.Forms.Keys.Space || e.KeyCode == System.Windows.Forms.Keys.F4 || e.KeyCode == System.Windows.Forms.Keys.Escape || e.KeyCode == System.Windows.Forms.Keys.Return || e.KeyCode == System.Windows.Forms.Keys.A))
			{
				e.Handled = true;
			}
			// With no target box there is nothing to record into, so the hook stops itself.
			TextBox focusedTextBox = getFocusedTextBox();
			if (focusedTextBox == null)
			{
				RemoveGlobalHooks();
				return;
			}
			// The box is cleared and focused before the new text is built, so each key replaces
			// the previous combination.
			focusedTextBox.Text = string.Empty;
			Keyboard.Focus(focusedTextBox);
			if (e.KeyCode != System.Windows.Forms.Keys.LWin && e.KeyCode != System.Windows.Forms.Keys.RWin && e.KeyCode != System.Windows.Forms.Keys.VolumeDown && e.KeyCode != System.Windows.Forms.Keys.VolumeUp && e.KeyCode != System.Windows.Forms.Keys.VolumeMute && e.KeyCode != System.Windows.Forms.Keys.Sleep && e.KeyData != (System.Windows.Forms.Keys.F16 | System.Windows.Forms.Keys.F17))
			{
				originalCombination = string.Empty;
				pressedKeyName = string.Empty;
				scanCode = (ushort)e.ScanCode;
				virtualKey = (ushort)e.KeyCode;
				int rzModifier = RzKeyConverter.GetRzModifier((int)e.KeyCode);
				modifier = (Modifier)rzModifier;
				if (modifier == Modifier.None)
				{
					modifier = Modifier.None;
				}
				if (e.IsExtended)
				{
					extendedKey = ExtendedKey.Extended_00;
					modifier |= Modifier.Extended_Key;
				}
				else
				{
					extendedKey = ExtendedKey.None;
				}
				string rzModifierName = RzKeyConverter.GetRzModifierName(rzModifier);
				string text = rzModifierName + _keyLib.GetKeyName(scanCode, modifier.HasFlag(Modifier.Extended_Key), virtualKey);
				if (Keyboard.IsKeyDown(Key.LeftShift) && !pressedKeyName.Contains("Shift"))
				{
					pressedKeyName += "Shift + ";
				}
				if (Keyboard.IsKeyDown(Key.RightShift) && !pressedKeyName.Contains("Right Shift"))
				{
					pressedKeyName += "Right Shift + ";
				}
				if (Keyboard.IsKeyDown(Key.LeftCtrl) && !pressedKeyName.Contains("Ctrl"))
				{
					pressedKeyName += "Ctrl + ";
				}
				if (Keyboard.IsKeyDown(Key.RightCtrl) && !pressedKeyName.Contains("Right Ctrl"))
				{
					pressedKeyName += "Right Ctrl + ";
				}
				if (Keyboard.IsKeyDown(Key.LeftAlt) && !pressedKeyName.Contains("Alt"))
				{
					pressedKeyName += "Alt + ";
				}
				if (Keyboard.IsKeyDown(Key.RightAlt) && !pressedKeyName.Contains("Right Alt"))
				{
					pressedKeyName += "Right Alt + ";
				}
				if (!pressedKeyName.Contains(text))
				{
					pressedKeyName += text;
				}
				if (rzModifierName != string.Empty)
				{
					pressedKeyName = text;
				}
				else if (rzModifier == 0 && text != "Alt" && !text.Contains("Ctrl") && !text.Contains("Shift"))
				{
					pressedKeyName = "Alt + " + text;
				}
				// A text made only of modifiers, as listed in excludedKeys, is turned into an
				// empty box.
				if (excludedKeys.Contains(pressedKeyName))
				{
					pressedKeyName = string.Empty;
				}
				focusedTextBox.Text = pressedKeyName;
				focusedTextBox.CaretIndex = focusedTextBox.Text.Length;
				focusedTextBox.SelectionLength = 0;
				// This is the same text shown in the box; the key-up handler puts it back and
				// checks it for duplicates.
				originalCombination = pressedKeyName;
				_globalShortcutTrigger.Mapping.InputType = InputType.KeyInput;
				// The trigger is always recorded as key input. Its Modifier comes from this key's
				// own flags plus Extended_Key, and btnSave_Click refuses a trigger whose Modifier
				// is None.
				_globalShortcutTrigger.Mapping.KeyGroup.KeyAssignment.VirtualKey = (ushort)e.KeyCode;
				_globalShortcutTrigger.Modifier = modifier;
				ushort HIDPage = 0;
				ushort HIDId = 0;
				// HID page, id and extended state are updated only when the scan code converts. If
				// the conversion fails, KeyInput keeps the values from the earlier key.
				if (_keyLib.MakeCodeToHIDString((ushort)e.ScanCode, e.IsExtended, ref HIDPage, ref HIDId))
				{
					_globalShortcutTrigger.Mapping.KeyInput.HID_Page = HIDPage;
					_globalShortcutTrigger.Mapping.KeyInput.HID_Id = HIDId;
					if (e.IsExtended)
					{
						_globalShortcutTrigger.Mapping.KeyInput.ExtendedKey = ExtendedKey.Extended_00;
					}
					else
					{
						_globalShortcutTrigger.Mapping.KeyInput.ExtendedKey = ExtendedKey.None;
					}
				}
			}
		}

		private void GlobalHookTrigger_KeyUpExt(object sender, KeyEventArgsExt e)
		{
			// Key-up events outside the application, for the keys that are never recorded, or
			// before any key has been recorded, leave the box as it is. Snapshot is also ignored
			// here, though it is not ignored on key down.
			if (!ApplicationIsActivated() || originalCombination == null || e.KeyCode == System.Windows.Forms.Keys.LWin || e.KeyCode == System.Windows.Forms.Keys.RWin || e.KeyCode == System.Windows.Forms.Keys.VolumeDown || e.KeyCode == System.Windows.Forms.Keys.VolumeUp || e.KeyCode == System.Windows.Forms.Keys.VolumeMute || e.KeyCode == System.Windows.Forms.Keys.Sleep || e.KeyCode == System.Windows.Forms.Keys.Snapshot || e.KeyData == (System.Windows.Forms.Keys.F16 | System.Windows.Forms.Keys.F17))
			{
				return;
			}
			// Example: a recorded text "Ctrl + Alt + K" splits at '+' into "Ctrl ", " Alt " and "
			// K". With spaces removed, two parts are in modifierKeys, so num is 2 and the text is
			// cleared.
			int num = 0;
			string[] array = originalCombination.Split('+');
			if (array.Count() > 0)
			{
				string[] array2 = array;
				foreach (string text in array2)
				{
					if (modifierKeys.Contains(text.Replace(" ", "")))
					{
						num++;
					}
				}
			}
			if (num > 1)
			{
				originalCombination = string.Empty;
			}
			// The box is rewritten with the kept or cleared text, and its caret moves to the end.
			TextBox focusedTextBox = getFocusedTextBox();
			focusedTextBox.Text = originalCombination;
			focusedTextBox.CaretIndex = focusedTextBox.Text.Length;
			// A text that equals any row's shortcut, ignoring spaces, is tagged "invalid".
			// ObjTBox_LostFocus then refuses to save that row.
			if (!ValidateSameShortcuts(focusedTextBox.Text))
			{
				focusedTextBox.Tag = "invalid";
			}
			else
			{
				focusedTextBox.Tag = "";
			}
		}

		/// <summary>
		/// Resets a row's action popup each time it opens: the delete confirmation is hidden and
		/// the delete button is shown. The popup is the first Popup in the radio button's parent
		/// Grid.
		/// </summary>
		private void btnActions_Checked(object sender, RoutedEventArgs e)
		{
			Popup popup = (from p in ((Grid)((RadioButton)sender).Parent).Children.OfType<Popup>()
						   select p).First();
			(from p in ((StackPanel)((Border)popup.Child).Child).Children.OfType<Grid>()
			 where p.Name == "stcDeleteConfirmation"
			 select p).First().Visibility = Visibility.Hidden;
			(from p in ((StackPanel)((Border)popup.Child).Child).Children.OfType<Button>()
			 where p.Name == "btn_GlobalShortcut_Delete"
			 select p).First().Visibility = Visibility.Visible;
		}

		/// <summary>
		/// Opens a row for editing. The popup closes and the row is selected, so Save will call
		/// Edit. The panel opens if it is collapsed. The function text, editor, model, function
		/// highlight, trigger text and trigger object are then all rebuilt from the row's backend
		/// shortcut.
		/// </summary>
		private void btn_GlobalShortcut_Edit_Click(object sender, RoutedEventArgs e)
		{
			Popup popup = (Popup)((Border)((StackPanel)((Button)sender).Parent).Parent).Parent;
			popup.IsOpen = false;
			ListBoxItem listBoxItem = UtilityFunctions.FindParent<ListBoxItem>(popup);
			listBoxItem.IsSelected = true;
			if (pnlButtonAssignments.Width == 0.0)
			{
				UtilityFunctions.ShowHideButtonMapping(pnlButtonAssignments, true, false, false, null, 227.0);
				RemoveHooks();
				RemoveGlobalHooks();
				txtGlobalShortcut.Text = string.Empty;
			}
			GlobalShortcutObject globalShortcutObject = (GlobalShortcutObject)listBoxItem.DataContext;
			// A key recorded earlier must not stand in for this row's key when saving.
			scanCode_keyboardfunction = 0;
			virtualKey_keyboardfunction = 0;
			extendedKey_keyboardfunction = ExtendedKey.None;
			modifier_keyboardfunction = Modifier.None;
			// Sensitivity has no case here, so such a row leaves text empty and the factory
			// receives an empty name.
			string text = string.Empty;
			switch (globalShortcutObject.Backend_GlobalShortcutItem.Mapping.MappingGroup)
			{
			case MappingGroup.Mouse:
				text = Application.Current.TryFindResource("Function_MOUSE_FUNCTION").ToString();
				break;
			case MappingGroup.Win8Charms:
				text = Application.Current.TryFindResource("Function_WINDOWS_8_CHARMS").ToString();
				break;
			case MappingGroup.Keyboard:
				text = Application.Current.TryFindResource("Function_KEYBOARD_FUNCTION").ToString();
				break;
			case MappingGroup.Macro:
				text = Application.Current.TryFindResource("Function_MACRO").ToString();
				break;
			case MappingGroup.Multimedia:
				text = Application.Current.TryFindResource("Function_MULTIMEDIA").ToString();
				break;
			case MappingGroup.Win8Shortcuts:
				text = Application.Current.TryFindResource("Function_WINDOWS_SHORTCUTS").ToString();
				break;
			case MappingGroup.TextBlock:
				text = Application.Current.TryFindResource("Function_Text").ToString();
				break;
			case MappingGroup.Launch:
				text = Application.Current.TryFindResource("Function_LAUNCH_PROGRAM").ToString();
				break;
			case MappingGroup.Lightpac:
				text = Application.Current.TryFindResource("Function_Switch").ToString();
				break;
			}
			// The editor is built from the same resource text used as a function name in the
			// selection handler.
			BtnAssignmentScreenInterface btnAssignmentScreenInterface = ButtonAssignmentFactory.CreateandReturnObj(text);
			TurboModeControl.Visibility = Visibility.Hidden;
			if (btnAssignmentScreenInterface != null)
			{
				ButtonAssignmentContent.Content = btnAssignmentScreenInterface;
				switch (globalShortcutObject.Backend_GlobalShortcutItem.Mapping.MappingGroup)
				{
				case MappingGroup.Mouse:
				{
					// The stored speed is copied only when turbo is on. Otherwise the new model
					// keeps its default speed.
					UpdateAssignmentUI(Application.Current.TryFindResource("Function_MOUSE_FUNCTION").ToString(), globalShortcutObject.AssignmentValue);
					TurboModeModel turboModeModel = new TurboModeModel();
					turboModeModel.IsEnabled = globalShortcutObject.Backend_GlobalShortcutItem.Mapping.MouseGroup.TurboMode.IsTurbo;
					if (turboModeModel.IsEnabled)
					{
						turboModeModel.TurboSpeed = globalShortcutObject.Backend_GlobalShortcutItem.Mapping.MouseGroup.TurboMode.KeysPerSecond;
					}
					TurboModeControl.DataContext = turboModeModel;
					TurboModeControl.Visibility = Visibility.Visible;
					break;
				}
				case MappingGroup.Win8Charms:
					UpdateAssignmentUI(Application.Current.TryFindResource("Function_WINDOWS_8_CHARMS").ToString(), globalShortcutObject.AssignmentValue);
					break;
				case MappingGroup.Keyboard:
					UpdateAssignmentUI(Application.Current.TryFindResource("Function_KEYBOARD_FUNCTION").ToString(), globalShortcutObject.AssignmentValue);
					break;
				case MappingGroup.Macro:
					// The macro branch receives the name and the playback option joined by "|".
					UpdateAssignmentUI(Application.Current.TryFindResource("Function_MACRO").ToString(), globalShortcutObject.AssignmentValue + "|" + globalShortcutObject.AssignmentSubValue);
					break;
				case MappingGroup.Multimedia:
					UpdateAssignmentUI(Application.Current.TryFindResource("Function_MULTIMEDIA").ToString(), globalShortcutObject.AssignmentValue);
					break;
				case MappingGroup.Win8Shortcuts:
					UpdateAssignmentUI(Application.Current.TryFindResource("Function_WINDOWS_SHORTCUTS").ToString(), globalShortcutObject.AssignmentValue);
					break;
				case MappingGroup.TextBlock:
					UpdateAssignmentUI(Application.Current.TryFindResource("Function_Text").ToString(), globalShortcutObject.AssignmentValue);
					break;
				case MappingGroup.Launch:
					UpdateAssignmentUI(Application.Current.TryFindResource("Function_LAUNCH_PROGRAM").ToString(), globalShortcutObject.AssignmentValue);
					break;
				case MappingGroup.Lightpac:
					UpdateAssignmentUI(Application.Current.TryFindResource("Function_Switch").ToString(), globalShortcutObject.AssignmentValue);
					break;
				}
				CheckInputAssignments(btnAssignmentScreenInterface);
			}
			else
			{
				ButtonAssignmentContent.Content = "";
			}
			// Only the items' IsSelected flags change; the ListBox's SelectedIndex stays as it
			// was.
			foreach (AssignmentFunctions item in ButtonAssignmentFunctions.Items)
			{
				if (item.FunctionName == text)
				{
					item.IsSelected = true;
				}
				else
				{
					item.IsSelected = false;
				}
			}
			txtGlobalShortcut.Text = globalShortcutObject.Shortcut;
			// The stored trigger is copied into a new _globalShortcutTrigger, so saving without
			// recording a new combination keeps the old one.
			_globalShortcutTrigger = new GlobalShortcut();
			_globalShortcutTrigger.Modifier = globalShortcutObject.Backend_GlobalShortcutItem.Modifier;
			_globalShortcutTrigger.Mapping.InputType = globalShortcutObject.Backend_GlobalShortcutItem.Mapping.InputType;
			// As in btnSave_Click, KeyInput is cloned and MouseInput is shared by reference.
			switch (globalShortcutObject.Backend_GlobalShortcutItem.Mapping.InputType)
			{
			case InputType.MouseInput:
				_globalShortcutTrigger.Mapping.MouseInput = globalShortcutObject.Backend_GlobalShortcutItem.Mapping.MouseInput;
				break;
			case InputType.KeyInput:
				_globalShortcutTrigger.Mapping.KeyInput = globalShortcutObject.Backend_GlobalShortcutItem.Mapping.KeyInput.Clone();
				break;
			}
		}

		/// <summary>
		/// Saves a trigger recorded directly in a row's box. Tag is null until the trigger key-up
		/// handler sets it, so a box that never saw an accepted key-up saves nothing, and neither
		/// does one tagged "invalid". A row with an empty Guid (a duplicate) is added; any other
		/// row is edited. The trigger hook stops in every case.
		/// </summary>
		private void ObjTBox_LostFocus(object sender, RoutedEventArgs e)
		{
			if (((TextBox)sender).Tag != null && ((TextBox)sender).Text != string.Empty && ((TextBox)sender).Tag.ToString() != "invalid" && ((TextBox)sender).DataContext.GetType() == typeof(GlobalShortcutObject))
			{
				GlobalShortcutObject globalShortcutObject = (GlobalShortcutObject)((TextBox)sender).DataContext;
				globalShortcutObject.Backend_GlobalShortcutItem.Modifier = _globalShortcutTrigger.Modifier;
				globalShortcutObject.Backend_GlobalShortcutItem.Mapping.InputType = _globalShortcutTrigger.Mapping.InputType;
				switch (globalShortcutObject.Backend_GlobalShortcutItem.Mapping.InputType)
				{
				case InputType.MouseInput:
					globalShortcutObject.Backend_GlobalShortcutItem.Mapping.MouseInput = _globalShortcutTrigger.Mapping.MouseInput;
					break;
				case InputType.KeyInput:
					globalShortcutObject.Backend_GlobalShortcutItem.Mapping.KeyInput = _globalShortcutTrigger.Mapping.KeyInput.Clone();
					break;
				}
				if (globalShortcutObject.Backend_GlobalShortcutItem.Guid != Guid.Empty)
				{
					objGlobalShortcutsClient.Edit(globalShortcutObject.Backend_GlobalShortcutItem.Guid, globalShortcutObject.Backend_GlobalShortcutItem);
				}
				else
				{
					objGlobalShortcutsClient.Add(globalShortcutObject.Backend_GlobalShortcutItem);
				}
			}
			RemoveGlobalHooks();
		}

		/// <summary>
		/// Focusing a row's box replaces any running hooks with a new trigger session.
		/// </summary>
		private void ObjTBox_GotFocus(object sender, RoutedEventArgs e)
		{
			RemoveHooks();
			RemoveGlobalHooks();
			SetupGlobalHooks();
		}

		/// <summary>
		/// Duplicates a row locally. A deep copy is used so the new row shares nothing with the
		/// source. The Guid is cleared so its first inline save goes through Add, and the trigger
		/// text is emptied so a new trigger must be recorded before it is stored.
		/// </summary>
		private void btn_GlobalShortcut_Duplicate_Click(object sender, RoutedEventArgs e)
		{
			Popup popup = (Popup)((Border)((StackPanel)((Button)sender).Parent).Parent).Parent;
			popup.IsOpen = false;
			GlobalShortcutObject globalShortcutObject = UtilityFunctions.DeepCopy<GlobalShortcutObject>((GlobalShortcutObject)UtilityFunctions.FindParent<ListBoxItem>(popup).DataContext);
			globalShortcutObject.Backend_GlobalShortcutItem.Guid = Guid.Empty;
			globalShortcutObject.Shortcut = string.Empty;
			objGlobalShortcutModel.GlobalShortcutsList.Add(globalShortcutObject);
		}

		/// <summary>
		/// Only swaps the delete button for its confirmation; btnDeleteProfile_Click does the
		/// removal.
		/// </summary>
		private void btn_GlobalShortcut_Delete_Click(object sender, RoutedEventArgs e)
		{
			(from p in ((StackPanel)((Button)sender).Parent).Children.OfType<Grid>()
			 where p.Name == "stcDeleteConfirmation"
			 select p).First().Visibility = Visibility.Visible;
			((Button)sender).Visibility = Visibility.Hidden;
		}

		/// <summary>
		/// Removes the row's shortcut through the client and then from the list. Any exception ends
		/// the handler without a message, and if Remove throws, the row stays listed.
		/// </summary>
		private void btnDeleteProfile_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				GlobalShortcutObject globalShortcutObject = (GlobalShortcutObject)((Button)sender).DataContext;
				objGlobalShortcutsClient.Remove(globalShortcutObject.Backend_GlobalShortcutItem);
				objGlobalShortcutModel.GlobalShortcutsList.Remove(globalShortcutObject);
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Sets the Save state and the extra links for a new editor, reading the model
		/// UpdateAssignmentUI stored. Fixed-choice editors enable at once. Macro and lighting
		/// editors depend on what is available. Launch, text and keyboard editors start disabled
		/// and subscribe their stored model copy, so later edits go through
		/// GlobalShortcuts_PropertyChanged. Enabling still requires trigger text.
		/// </summary>
		private void CheckInputAssignments(BtnAssignmentScreenInterface ObjInterface)
		{
			launchCharacterMap.Visibility = Visibility.Hidden;
			configureLightpacs.Visibility = Visibility.Hidden;
			if (ObjInterface is MouseFunction || ObjInterface is MultiMedia || ObjInterface is Windows8Charms || ObjInterface is WindowsShortCuts)
			{
				EnableCancelSaveButton();
			}
			else if (ObjInterface.GetType() == typeof(AssignMacro))
			{
				if (((MacrosConfigrationModel)GetSetObjIBaseModel).AvailableMacros.Count == 0)
				{
					DisableCancelSaveButton();
				}
				else
				{
					EnableCancelSaveButton();
				}
			}
			else if (ObjInterface.GetType() == typeof(SwitchLighting))
			{
				configureLightpacs.Visibility = Visibility.Visible;
				if (((SwitchLightingModel)GetSetObjIBaseModel).AllLightpacs == null || ((SwitchLightingModel)GetSetObjIBaseModel).AllLightpacs.Count == 0)
				{
					DisableCancelSaveButton();
				}
				else
				{
					EnableCancelSaveButton();
				}
			}
			else if (ObjInterface.GetType() == typeof(LaunchProgram))
			{
				((LaunchProgramsModel)GetSetObjIBaseModel).PropertyChanged += GlobalShortcuts_PropertyChanged;
				DisableCancelSaveButton();
			}
			else if (ObjInterface.GetType() == typeof(TextFunction))
			{
				launchCharacterMap.Visibility = Visibility.Visible;
				((TextFunctionModel)GetSetObjIBaseModel).PropertyChanged += GlobalShortcuts_PropertyChanged;
				DisableCancelSaveButton();
			}
			else if (ObjInterface.GetType() == typeof(KeyboardFunction))
			{
				((KeyboardFunctionModel)GetSetObjIBaseModel).PropertyChanged += GlobalShortcuts_PropertyChanged;
				DisableCancelSaveButton();
			}
		}

		/// <summary>
		/// Collapses the panel when it is open. The box and row selection are always cleared, so
		/// the next Save adds a new shortcut unless a row is selected again.
		/// </summary>
		private void ClosePanelAssignments()
		{
			if (pnlButtonAssignments.Width != 0.0)
			{
				UtilityFunctions.ShowHideButtonMapping(pnlButtonAssignments, false, false, false, null, 227.0);
			}
			txtGlobalShortcut.Text = "";
			listbox_Shortcuts.SelectedIndex = -1;
		}

		/// <summary>
		/// Returns false when any row's shortcut equals the text after spaces are removed from
		/// both; the comparison is case-sensitive. "Ctrl+K" and "Ctrl + K" therefore count as the
		/// same. An empty text matches any row whose shortcut is empty, such as a fresh duplicate.
		/// </summary>
		private bool ValidateSameShortcuts(string shortcutString)
		{
			bool result = true;
			foreach (GlobalShortcutObject globalShortcuts in objGlobalShortcutModel.GlobalShortcutsList)
			{
				if (globalShortcuts.Shortcut.Replace(" ", "") == shortcutString.Replace(" ", ""))
				{
					result = false;
				}
			}
			return result;
		}

		/// <summary>
		/// Clicking the panel raises LostFocus on the focused shortcut box without moving keyboard
		/// focus. Its handlers (stopping hooks, inline save) run as if it had lost focus. The check
		/// requires the focused element's exact type to be TextBox.
		/// </summary>
		private void MainPanel_MouseDown(object sender, MouseButtonEventArgs e)
		{
			IInputElement focusedElement = Keyboard.FocusedElement;
			if (focusedElement != null && focusedElement.GetType() == typeof(TextBox))
			{
				if (txtGlobalShortcut.IsKeyboardFocused)
				{
					txtGlobalShortcut.RaiseEvent(new RoutedEventArgs(UIElement.LostFocusEvent, txtGlobalShortcut));
				}
				else
				{
                    TextBox focusedTextBox = getFocusedTextBox();
                    if (focusedTextBox != null && focusedTextBox.IsKeyboardFocused)
                    {
                        focusedTextBox.RaiseEvent(new RoutedEventArgs(UIElement.LostFocusEvent, focusedTextBox));
                    }
                }
			}
		}

		/// <summary>
		/// Shared by the main box and the row boxes. When the main box is not focused, the sender
		/// is treated as a row box: its row is selected and its focus handlers are attached. A new
		/// trigger session starts in either case.
		/// </summary>
		private void txtGlobalShortcut_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			RemoveHooks();
			RemoveGlobalHooks();
			if (!txtGlobalShortcut.IsKeyboardFocused)
			{
				ListBoxItem listBoxItem = UtilityFunctions.FindParent<ListBoxItem>((TextBox)sender);
				if (listBoxItem != null)
				{
					listBoxItem.IsSelected = true;
					// Handlers from an earlier click are removed first, so each focus change runs
					// them once.
					((TextBox)sender).GotFocus -= ObjTBox_GotFocus;
					((TextBox)sender).LostFocus -= ObjTBox_LostFocus;
					((TextBox)sender).GotFocus += ObjTBox_GotFocus;
					((TextBox)sender).LostFocus += ObjTBox_LostFocus;
				}
			}
			SetupGlobalHooks();
		}

		/// <summary>
		/// Applies the same per-editor rules as CheckInputAssignments and
		/// GlobalShortcuts_PropertyChanged, with the added rule that an empty trigger box disables
		/// Save and Cancel.
		/// </summary>
		private void txtGlobalShortcut_TextChanged(object sender, TextChangedEventArgs e)
		{
			// When a function has no editor, the content is the string "" and there is nothing to
			// check.
			BtnAssignmentScreenInterface btnAssignmentScreenInterface = ButtonAssignmentContent.Content as BtnAssignmentScreenInterface;
			if (btnAssignmentScreenInterface == null)
			{
				return;
			}
			if (btnAssignmentScreenInterface is MouseFunction || btnAssignmentScreenInterface is MultiMedia || btnAssignmentScreenInterface is Windows8Charms || btnAssignmentScreenInterface is WindowsShortCuts)
			{
				if (txtGlobalShortcut.Text != string.Empty)
				{
					EnableCancelSaveButton();
				}
				else
				{
					DisableCancelSaveButton();
				}
			}
			else if (btnAssignmentScreenInterface.GetType() == typeof(AssignMacro))
			{
				if (((MacrosConfigrationModel)GetSetObjIBaseModel).AvailableMacros.Count > 0 && txtGlobalShortcut.Text != string.Empty)
				{
					EnableCancelSaveButton();
				}
				else
				{
					DisableCancelSaveButton();
				}
			}
			else if (btnAssignmentScreenInterface.GetType() == typeof(SwitchLighting))
			{
				if (((SwitchLightingModel)GetSetObjIBaseModel).AllLightpacs == null || ((SwitchLightingModel)GetSetObjIBaseModel).AllLightpacs.Count == 0)
				{
					DisableCancelSaveButton();
				}
				else if (txtGlobalShortcut.Text != string.Empty)
				{
					EnableCancelSaveButton();
				}
				else
				{
					DisableCancelSaveButton();
				}
			}
			else if (btnAssignmentScreenInterface.GetType() == typeof(LaunchProgram))
			{
				if ((((LaunchProgramsModel)GetSetObjIBaseModel).ProgramPath != string.Empty && ((LaunchProgramsModel)GetSetObjIBaseModel).ProgramPath != null && ((LaunchProgramsModel)GetSetObjIBaseModel).SelectedProgram) || (((LaunchProgramsModel)GetSetObjIBaseModel).SelectedWebsite && ((LaunchProgramsModel)GetSetObjIBaseModel).SiteAddress != string.Empty && ((LaunchProgramsModel)GetSetObjIBaseModel).SiteAddress != null))
				{
					if (txtGlobalShortcut.Text != string.Empty)
					{
						EnableCancelSaveButton();
					}
					else
					{
						DisableCancelSaveButton();
					}
				}
				else
				{
					DisableCancelSaveButton();
				}
			}
			else if (btnAssignmentScreenInterface.GetType() == typeof(TextFunction))
			{
				if (((TextFunctionModel)GetSetObjIBaseModel).TextValue != string.Empty && ((TextFunctionModel)GetSetObjIBaseModel).TextValue != null && txtGlobalShortcut.Text != string.Empty)
				{
					EnableCancelSaveButton();
				}
				else
				{
					DisableCancelSaveButton();
				}
			}
			else if (btnAssignmentScreenInterface.GetType() == typeof(KeyboardFunction))
			{
				if (((KeyboardFunctionModel)GetSetObjIBaseModel).RebindKeyTo != string.Empty && ((KeyboardFunctionModel)GetSetObjIBaseModel).RebindKeyTo != null && txtGlobalShortcut.Text != string.Empty)
				{
					EnableCancelSaveButton();
				}
				else
				{
					DisableCancelSaveButton();
				}
			}
		}

		/// <summary>
		/// Typed keys never change the box directly; its text comes only from the trigger hook.
		/// </summary>
		private void txtGlobalShortcut_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
		{
			e.Handled = true;
		}

		/// <summary>
		/// Starts the character map for the text editor. If it fails to start, the exception is
		/// logged with the current device name and nothing else happens.
		/// </summary>
		private void launchCharacterMap_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			try
			{
				Process.Start("charmap.exe");
			}
			catch (Exception ex)
			{
				RzLogger.WriteLogs("Device Name: " + ApplicationSetting.GetApplicationSettingInstance().CurrentDevice.Name + Environment.NewLine + "Exception: " + Environment.NewLine + ex.ToString());
			}
		}

		/// <summary>
		/// Points the main window's tab menu at the lighting module so lightpacs can be set up.
		/// Type is the key of the first pluginListDictionary entry whose value is 21, or null if
		/// there is none.
		/// </summary>
		private void configureLightpacs_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			((TabMenuVM)((DynamicTabMenuControl.TabMenu)Window.GetWindow(this).FindName("MainTabMenu")).DataContext).CurentPlugin = new PluginModel
			{
				Name = Application.Current.TryFindResource(Constants.IXTELIN_CHROMA_MODULE).ToString().ToUpper(),
				PluginCode = Constants.IXTELIN_CHROMA_MODULE,
				Type = UtilityFunctions.pluginListDictionary.Where((KeyValuePair<string, int> p) => p.Value == 21).Select((KeyValuePair<string, int> p) => p.Key).FirstOrDefault()
			};
		}
	}
}
