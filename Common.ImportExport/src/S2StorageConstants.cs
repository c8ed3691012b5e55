namespace Common.ImportExport
{
    /// <summary>
    /// Holds the element and attribute names of the macro XML, matching the literal strings
    /// MacroImporter reads, such as MacroName, UUID, Event and its id attribute, and the MOUSE,
    /// KEYBOARD and DELAY id values.
    /// </summary>
    public class S2StorageConstants
    {
        // Key strings used in the xml file
        public const string XML_MACRO = "Macro";
        public const string XML_MACRO_NAME = "MacroName";
        public const string XML_MACRO_ID = "UUID";
        public const string XML_MACRO_EVENTS = "EventList";
        public const string XML_MACRO_EVENT = "Event";
        public const string XML_MACRO_EVENT_ID = "id";
        public const string XML_MACRO_EVENT_IDTYPE_MOUSE = "MOUSE";
        public const string XML_MACRO_EVENT_IDTYPE_DELAY = "DELAY";
        public const string XML_MACRO_EVENT_IDTYPE_KEY = "KEYBOARD";
        public const string XML_MACRO_EVENT_BUTTON = "Button";
        public const string XML_MACRO_EVENT_STATE = "State";
        public const string XML_MACRO_EVENT_DELAY = "Delay";
        public const string XML_MACRO_EVENT_HID = "HID";
        public const string XML_MACRO_EVENT_MOD = "Mod";
    }
}
