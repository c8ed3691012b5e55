using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net.Http;
using Accounts.Offline;
using Common.Storage;
using Contract.GlobalShortcutsLib;
using Contract.MappingsLib;
using Ixtelin.Welbevia.Common;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// The global shortcuts screen (053) against the host started in process (MacroHost, which
    /// joins 147's controller, 353's manager and 077's storage resolver).
    /// </summary>
    [Collection("Lighting engine")]
    public class GlobalShortcutsTests
    {
        // Two shortcuts saved as the screen saves them are listed, one edited and one deleted; an
        // add without a body is refused. The account's shortcuts start and end empty.
        [Fact]
        public void TwoShortcutsAreAddedListedEditedAndDeletedAndAMissingBodyIsAnError()
        {
            var stored = Path.Combine(new OfflineAccounts().SettingsRoot, Utility._GLOBALSHORTCUTS);
            if (Directory.Exists(stored)) Directory.Delete(stored, true);
            try
            {
                Assert.Equal("True True 2 | True True 1 Left_Shift notepad.exe | 500 GlobalShortcut instance is null.",
                    MacroHost.Run<GlobalShortcutsUi>((host, ui) => ui.RoundTrip()));
            }
            finally
            {
                if (Directory.Exists(stored)) Directory.Delete(stored, true);
            }
        }
    }

    /// <summary>The screen's side: 210's client, reaching the host over HTTP.</summary>
    public class GlobalShortcutsUi : MarshalByRefObject
    {
        // What btnSave_Click sends: a modifier and a key, and the action picked (here a launch).
        private static GlobalShortcut Shortcut(Modifier modifier, string path)
        {
            var shortcut = new GlobalShortcut { Modifier = modifier };
            shortcut.Mapping.InputType = InputType.KeyInput;
            shortcut.Mapping.KeyInput = new KeyInput { HID_Page = 7, HID_Id = 0x29 };
            shortcut.Mapping.MappingGroup = MappingGroup.Launch;
            shortcut.Mapping.LaunchGroup = new LaunchGroup { Id = Guid.NewGuid(), Path = path };
            return shortcut;
        }

        /// <summary>
        /// "added added count | edited deleted count modifier path" of what the service lists,
        /// then the status and message of an add with an empty body.
        /// </summary>
        public string RoundTrip()
        {
            var client = new GlobalShortcutsClient();
            string added = client.Add(Shortcut(Modifier.Left_Ctrl, "calc.exe")) + " " + client.Add(Shortcut(Modifier.Left_Alt, "mspaint.exe"));
            var listed = client.Get().GlobalShortcutList;

            var first = listed.Single(x => x.Modifier == Modifier.Left_Ctrl);
            var edited = Shortcut(Modifier.Left_Shift, "notepad.exe");
            edited.Guid = first.Guid;
            bool taken = client.Edit(first.Guid, edited);
            bool deleted = client.Remove(listed.Single(x => x.Modifier == Modifier.Left_Alt));
            var left = client.Get().GlobalShortcutList;

            using (var http = new HttpClient())
            {
                var empty = http.PostAsync(ConfigurationManager.AppSettings["uri"] + "/api/GlobalShortcuts/addglobalshortcut", new StringContent("")).Result;
                return added + " " + listed.Count + " | " + taken + " " + deleted + " " + left.Count + " " + left[0].Modifier + " " + left[0].Mapping.LaunchGroup.Path +
                    " | " + (int)empty.StatusCode + " " + empty.Content.ReadAsStringAsync().Result.Trim('"');
            }
        }
    }
}
