/*
 * Turns one macro XML document, given as UTF-8 bytes, into a Macro of mouse and keyboard events.
 * Each event carries the delay set by the latest DELAY element before it. Keyboard HID strings are
 * converted to make codes through keyboardKeys. The finished macro is saved first through the data
 * resolver and then through the device resolver, and only success at both yields true.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Linq;

using Microsoft.Win32;
using Common.Internal;
using Common.MacroLib;
using Common.KeyboardKeysLib;

namespace Common.ImportExport
{
    public class MacroImporter : IMacroImport
    {
        #region Attributes
        private readonly ITextLogger _logger;
        private readonly IDataMacroResolver dataMacroResolver;
        private readonly IDeviceMacroResolver deviceMacroResolver;
        private readonly IKeyboardKeys keyboardKeys;
        #endregion
        #region Constructors

        public MacroImporter(ITextLogger logger, IDataMacroResolver dataMacroResolver, IDeviceMacroResolver deviceMacroResolver, IKeyboardKeys keyboardKeys)
        {
            _logger = logger;
            this.dataMacroResolver = dataMacroResolver;
            this.deviceMacroResolver = deviceMacroResolver;
            this.keyboardKeys = keyboardKeys;
        }
        #endregion


        /// <summary>
        /// Parses one macro XML document and stores it. Returns false when there are no MOUSE or
        /// KEYBOARD Event elements, when a store step fails, or on any exception.
        /// </summary>
        public bool ImportS2(byte[] arrMacro)
        {
            bool r = false;
            try
            {
                XElement xmacroObj;
                // A document containing a DTD throws under Prohibit, which the catch turns into
                // false; the null resolver keeps external resources from being fetched.
                var settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
                using (var reader = XmlReader.Create(new StringReader(System.Text.Encoding.UTF8.GetString(arrMacro)), settings))
                {
                    xmacroObj = XElement.Load(reader);
                }
                Contract.MacroLib.Macro macro = new Contract.MacroLib.Macro();

                // A missing MacroName or UUID element makes Element return null, so .Value throws;
                // a malformed UUID makes Guid.Parse throw, and both end in false.
                macro.Name = xmacroObj.Element("MacroName").Value;
                macro.Guid = Guid.Parse(xmacroObj.Element("UUID").Value);

                // Descendants matches Event elements at any depth, not only those directly under
                // EventList.
                var events = xmacroObj.Descendants("Event");

                // Delay carries forward: for DELAY 50, KEYBOARD, MOUSE, DELAY 10, KEYBOARD the
                // stored delays are 50, 50 and 10, and events before any DELAY get 0.
                UInt32 delay = 0;
                foreach (var @event in events)
                {
                    var macroEvent = new Contract.MacroLib.MacroEvent();
                    string idStr = @event.Attribute("id").Value;

                    switch (idStr)
                    {
                        //Mouse
                        //Mouse buttons don't have a HID value
                        case "MOUSE":
                            macroEvent.Type = (UInt32)Contract.MacroLib.MacroEventType.MouseEvent;
                            macroEvent.Delay = delay;
                            // Button is read as hex ("0A" gives 10), while State is read as
                            // decimal.
                            macroEvent.MouseEvent.MouseButton = Convert.ToUInt16(@event.Element("Button").Value, 16);
                            macroEvent.MouseEvent.State = UInt16.Parse(@event.Element("State").Value);
                            break;

                        case "KEYBOARD":
                            macroEvent.Type = (UInt32)Contract.MacroLib.MacroEventType.KeyEvent;
                            macroEvent.Delay = delay;
                            macroEvent.KeyEvent.State = UInt16.Parse(@event.Element("State").Value);

                            string hidstr = @event.Element("HID").Value;
                            // The HID text needs at least six characters, because the low part is
                            // the four characters from index 2: "07001E" gives 0x07 and 0x001E; a
                            // shorter string throws and the import fails.
                            UInt16 hidhi = Convert.ToUInt16(hidstr.Substring(0, 2), 16);
                            UInt16 hidlow = Convert.ToUInt16(hidstr.Substring(2, 4), 16);

                            ushort make_code = 0;
                            bool is_e0 = false;

                            // The make code and extended flag come back through ref, and the
                            // initial 0 and false are stored unless the call assigns them.
                            keyboardKeys.HIDPairToMakeCode(hidhi, hidlow, ref make_code, ref is_e0);

                            macroEvent.KeyEvent.Makecode = make_code;
                            macroEvent.KeyEvent.IsExtended = is_e0;
                            break;

                        case "DELAY":
                            // Parsed as UInt16, so values above 65535 throw; continue keeps DELAY
                            // out of the event list.
                            delay = UInt16.Parse(@event.Element("Delay").Value);
                            continue;

                        default:
                            // Unknown ids are skipped without an event or a log entry.
                            continue;
                    }

                    macro.MacroEvents.Add(macroEvent);
                }

                // With no mouse or keyboard events nothing is stored or logged, and r stays false.
                if (macro.MacroEvents.Count > 0)
                {
                    if (dataMacroResolver.Add(macro))
                    {
                        // The device add runs only after the storage add succeeds; a device
                        // failure does not undo the storage add here.
                        if (deviceMacroResolver.Add(macro))
                        {
                            r = true;
                        }
                        else
                        {
                            _logger.Error("Failed to add Name: {0} Guid {1} macro to device!", macro.Name, macro.Guid);
                        }
                    }
                    else
                    {
                        _logger.Error("Failed to add Name: {0} Guid {1} macro to storage!", macro.Name, macro.Guid);
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.Error(ex.Message);
                return false;
            }

            return r;
        }
    }
}
