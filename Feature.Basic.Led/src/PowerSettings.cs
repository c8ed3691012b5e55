/*
 * Three unsigned power values for an LED, all zero after construction. ToString writes one
 * labelled line per value, with no trailing newline, and BasicLed.ToString embeds that text.
 */
namespace Feature.Basic.Led
{
    using System;

    public class PowerSettings
    {
        public PowerSettings()
        {
            DisplayState = 0;
            IdleState = 0;
            IdleValue = 0;
        }

        public uint DisplayState
        {
            get;
            set;
        }

        public uint IdleState
        {
            get;
            set;
        }

        public uint IdleValue
        {
            get;
            set;
        }

        public override string ToString()
        {
            return "DisplayState: " + DisplayState + Environment.NewLine +
                "IdleState: " + IdleState + Environment.NewLine +
                "IdleValue: " + IdleValue;
        }
    }
}
