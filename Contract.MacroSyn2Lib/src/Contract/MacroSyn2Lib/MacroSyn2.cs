/*
 * Turns a deserialized XML macro into a Macro. XmlSerializer fills MacroSyn2 from a "Macro" root
 * holding a name, a UUID and an EventList of Event items. ConvertToMacro then walks the events in
 * document order. A DELAY event stores a pending delay; the next MOUSE or KEYBOARD event takes
 * that delay, becomes a MacroEvent and clears it. Equality is based on identity fields only: name
 * and guid for the macro, and id for an event.
 */
using System;
using System.Security.Permissions;
using System.Xml;
using System.Xml.Serialization;
using System.ServiceModel;
using Contract.MacroLib;
using ValdeNia_KeyboardKeysWrapper;


namespace Contract.MacroSyn2Lib
{
    /// <summary>
    /// Syn2 Macro object used for reading macro files
    /// </summary>
    [XmlSerializerFormat]
    [XmlRoot("Macro")]
    public class MacroSyn2 : IEquatable<MacroSyn2>
    {
        [XmlElement("MacroName", Order = 1)]
        public string Name { get; set; } = "";

        /// <summary>
        /// Gets or sets the list of events.
        /// </summary>
        /// <value>The macro events.</value>
        [XmlArray("EventList", Order = 3)]
        public Event[] MacroEvents { get; set; }

        [XmlElement("UUID", Order=2)]
        public Guid Guid { get; set; } = Guid.Empty;

        /// <summary>
        /// Initializes a new instance of the <see cref="MacroSyn2"/> class.
        /// </summary>
        public MacroSyn2()
        {
            Name = string.Empty;
            Guid = Guid.Empty;
        }

        /// <summary>
        /// XmlSerializer uses the ShouldSerialize{Property} convention, so the UUID element is
        /// written only when Guid is not empty.
        /// </summary>
        public bool ShouldSerializeGuid()
        {
            return !Guid.Equals(System.Guid.Empty);
        }

        public override int GetHashCode()
        {
            // The hash combines the same two fields that Equals compares, so equal macros get
            // equal hashes.
            return (19 * 87 + Name.GetHashCode()) * 87 + Guid.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            MacroSyn2 m = obj as MacroSyn2;
            if (m == null)
                return false;

            return Equals(m);
        }

        public bool Equals(MacroSyn2 other)
        {
            if (other == null)
                return false;
            // string.Equals with no comparison argument is ordinal and case-sensitive, so "Macro1"
            // and "macro1" are different names.
            if(Name.Equals(other.Name) == false)
                return false;
            return Guid.Equals(other.Guid);
        }

        public override string ToString()
        {
            string events = string.Join<Event>(Environment.NewLine, MacroEvents);

            return "Name: " + Name + Environment.NewLine +
                    "Guid: " + Guid + Environment.NewLine +
                    "Events: " + events;
        }

        public Macro ConvertToMacro()
        {
            Macro m = new Macro()
            {
                Name = this.Name,
                Guid = this.Guid,
                Type = MacroType.Normal
            };
            
            KeyboardKeysWrapper k = new KeyboardKeysWrapper();
            // Holds the delay for the next input event. Consecutive DELAY events overwrite it
            // rather than add up: DELAY 50 followed by DELAY 30 and then KEYBOARD gives a key
            // event with Delay 30.
            uint ms = 0;
            foreach (Event ev in MacroEvents)
            {
                switch (ev.Id)
                {
                    case "DELAY":
                        ms = (ev.Delay != null) ? UInt32.Parse(ev.Delay) : 0;
                        break;
                    case "MOUSE":
                        // Button is read as hexadecimal and State as decimal, and both are cast
                        // down to ushort.
                        uint btn = (ev.MouseButton != null) ? Convert.ToUInt32(ev.MouseButton, 16) : 0;
                        uint state = (ev.State != null) ? Convert.ToUInt32(ev.State) : 0;
                        MouseButtonEvent mevent = new MouseButtonEvent() { MouseButton = (ushort)btn, State = (ushort)state };
                        MacroEvent mac = new MacroEvent() { Type = (uint)MacroEventType.MouseEvent, Delay = ms, MouseEvent = mevent };
                        m.MacroEvents.Add(mac);
                        // Resetting here applies a delay only to the event directly after it.
                        ms = 0;
                        break;
                    case "KEYBOARD":
                        // HID is read as hexadecimal; its high 16 bits form the first half of the
                        // pair and its low 16 bits the second. For example, "00040000" gives
                        // 0x0004 and 0x0000, which HidPairToMakeCode turns into a make code and an
                        // extended flag through its ref parameters.
                        uint hid = (ev.HID != null) ? Convert.ToUInt32(ev.HID,16) : 0;
                        uint _state = (ev.State != null) ? UInt32.Parse(ev.State) : 0;
                        ushort _vkey = (ushort)((hid >> 16) & 0x0000FFFF);
                        ushort _modifier = (ushort)(hid & 0x0000FFFF);
                        ushort makecode = 0x0;
                        bool isExtended = false;
                        k.HidPairToMakeCode(_vkey, _modifier, ref makecode, ref isExtended);
                        KeyBoardEvent keyEvt = new KeyBoardEvent() { Makecode = makecode, IsExtended = isExtended?true:false, State = (ushort)_state };
                        MacroEvent me = new MacroEvent() { Type=(uint)MacroEventType.KeyEvent, Delay = ms, KeyEvent = keyEvt };
                        m.MacroEvents.Add(me);
                        ms = 0;
                        break;
                }
            }
           return m;
        }
          
    }

    [XmlSerializerFormat]
    public class Event : IEquatable<Event>
    {
        [XmlAttribute("id")]
        public string Id;
        [XmlElement]
        public string Delay;
        [XmlElement("Button")]
        public string MouseButton;
        [XmlElement]
        public string HID;
        [XmlElement("Mod")]
        public string Modifier;
        [XmlElement]
        public string State;
        
        public override int GetHashCode()
        { 
            // Only Id feeds the hash, which matches Equals.
            return 19 * 87 + Id.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            Event ev = obj as Event;
            if (ev == null)
                return false;

            return Equals(ev);
        }

        public bool Equals(Event other)
        {
            if (other == null)
                return false;
			// Two events with the same Id are equal even when their delay, button, HID or state
			// differ.
			return Id.Equals(other.Id);
        }

        public override string ToString()
        {
            return "\tId: " + Id;
        }
    }

}
