/*
 * Holds per-device UI options that DeviceHelper reads from a DeviceInstance.json file with
 * Newtonsoft.Json. Properties missing from the JSON keep the initializers set here, so the lists
 * start empty rather than null.
 */
using Contract.BasicLightingEffectsLib;
using System.Collections.Generic;
using System.Dynamic;
using System.Net.Sockets;

namespace Ixtelin.Welbevia.Common
{
    public class DeviceInstance
    {
        public List<string> SupportedEffects { get; set; } = new List<string>();

        public bool IsChromaEnabled { get; set; } = true;
        
        public string OMG { get; set; } = string.Empty;
                
        public bool XYVisible { get; set; } = true;
        
        public bool HasButtons { get; set; } = true;
        
        public bool PlaceRegionBasedVertically { get; set; } = true;
        
        public int RemapCategoryType { get; set; } = -1;
        
        public string SysTrayImage { get; set; } = string.Empty;

        public uint ParentId { get; set; } 

        public bool CanReset { get; set; } 

        public bool IsModule { get; set; } = false;

        public bool IsOBMSupported { get; set; }

        public WaveDirection WaveDirection { get; set; } 

        public bool HasKeymappings { get; set; } 

        public List<uint> PollingRateList { get; set; } = new List<uint>();

        public bool IsRegionBased { get; set; }

        /// <summary>
        /// These are nullable so that an absent wave angle or split stays null and can be told
        /// apart from 0 or false.
        /// </summary>
        public uint? ChromaWaveAngle { get; set; }

        public bool? ChromaWaveSplit { get; set; }

        public bool DAStyleCalibration { get; set; } 

        public bool ShowMainControl { get; set; } = false;

        /// <summary>
        /// Stays at 10 unless the JSON supplies its own value.
        /// </summary>
        public int MinBatteryValue { get; set; } = 10;

        public bool IsRemapCategory { get; set; } = false; 
    }
}
