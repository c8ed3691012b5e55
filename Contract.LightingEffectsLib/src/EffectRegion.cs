/*
 * Describes one region of an effect: which cells of which devices it covers, plus timing, color,
 * angle, speed and width settings. AddCell builds the per-device cell lists one cell at a time.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Contract.Common;

namespace Contract.LightingEffectsLib
{
    [Serializable]
    [DataContract]
    public class EffectRegion : ICloneable
    {
        [DataMember(Order = 1)]
        public SerializableDictionary<Device, List<DeviceCell>> Cells { get; set; }
        [DataMember(Order = 2)]
        public string Start { get; set; }
        [DataMember(Order = 3)]
        public bool RandomColor { get; set; }
        [DataMember(Order = 4)]
        public uint DurationMs { get; set; }
        [DataMember(Order = 5)]
        public uint Angle { get; set; }
        [DataMember(Order = 6)]
        public List<RzColor> Colors { get; set; }
        [DataMember(Order = 7)]
        public string End { get; set; }
        [DataMember(Order = 8)]
        public int Speed { get; set; }
        [DataMember(Order = 9)]
        public List<uint> Stops { get; set; }
        [DataMember(Order = 10)]
        public uint Cycle { get; set; }
        [DataMember(Order = 11)]
        public uint Pause { get; set; }
        /// <summary>
        /// Mode is private but marked DataMember, so DataContractSerializer still reads and writes
        /// it even though code outside the class cannot.
        /// </summary>
        [DataMember(Order = 12)]
        private string Mode { get; set; }
        /// <summary>
        /// This attribute belongs to Width below; the blank line does not detach it.
        /// </summary>
        [DataMember(Order = 13)]

        public uint Width { get; set; }
        [DataMember(Order = 14)]
        public string Duration { get; set; }
        [DataMember(Order = 15)]
        public bool Split { get; set; }
        /// <summary>
        /// Sets Width 100, Speed 5, Angle 90, Pause 0, Start "auto" and End "never", and Cycle
        /// starts at uint.MaxValue, the largest value the type holds. DurationMs, Duration,
        /// RandomColor, Split and Mode keep their type defaults.
        /// </summary>
        public EffectRegion()
        {
            Cells = new SerializableDictionary<Device, List<DeviceCell>>();
            Colors = new List<RzColor>();
            Stops = new List<uint>();
            Width = 100;
            Speed = 5;
            Cycle = uint.MaxValue;
            Angle = 90;
            Pause = 0;
            Start = "auto";
            End = "never";
        }

        object ICloneable.Clone()
        {
            return Clone();
        }

        public EffectRegion Clone()
        {
            return this.Copy();
        }

        public void AddCell(Device device,int row, int col)
        {
            var cell = new DeviceCell() { Row = row, Col = col };

            List<DeviceCell> cells;
            // The first cell for a device creates and stores its list, and later cells reuse that
            // list. Cells are appended without a duplicate check, so the same row and column can
            // appear twice.
            if (!Cells.ContainsKey(device))
            {
                cells = new List<DeviceCell>();
                Cells[device] = cells;
            }
            else
            {
                cells = Cells[device];
            }

            cells.Add(cell);
        }
    }
}
