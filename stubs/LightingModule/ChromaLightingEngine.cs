// Stand-in for the managed face of the device-side Chroma lighting engine (not in the repo): the
// implementation of Common.LightingLib IChromaLightingState and Contract.LightingEffectsLib
// ILivePreview / IMultiRegionSupport that 023, 130, 320 and 347 are given. It registers every
// connected device with LightingModule and answers from LightingModule's state.
using System;
using System.Collections.Generic;
using System.Linq;
using Common.DeviceDetection;
using Common.Internal;
using Common.LightingLib;
using Contract.Common;
using Contract.LedBoxLib;
using Contract.LightingEffectsLib;
using ValdeNia_ManagedCommon;

namespace ChromaEngine
{
    public class ChromaLightingEngine : IChromaLightingState, ILivePreview, IMultiRegionSupport, IDisposable
    {
        private readonly ITextLogger _logger;
        private readonly IDeviceDetection _detection;

        public ChromaLightingEngine(ITextLogger logger, IDeviceDetection detection, IThreadSafeList<ConnectedDevice> devices)
        {
            _logger = logger;
            _detection = detection;

            LightingModule.Feature_Init();

            if (_detection != null)
            {
                _detection.DeviceAdded += DeviceAdded;
                _detection.DeviceRemoved += DeviceRemoved;
            }

            foreach (var connected in devices.List)
            {
                if (connected.Device != null) LightingModule.Feature_AddDevice(new CDeviceInst(connected.Device));
            }
        }

        private void DeviceAdded(DeviceDetection_EventArgs args)
        {
            if (args.Device != null) LightingModule.Feature_AddDevice(new CDeviceInst(args.Device));
        }

        private void DeviceRemoved(DeviceDetection_EventArgs args)
        {
            if (args.Device != null) LightingModule.Feature_RemoveDevice(new CDeviceInst(args.Device));
        }

        #region IChromaLightingState

        public bool SetState(bool state, Device device)
        {
            using (var instance = new CDeviceInstM(device))
            {
                return LightingModule.Lighting_SetState(instance.DeviceInst(), state);
            }
        }

        public void DisableActiveEngine()
        {
            LightingModule.Lighting_StopEffects();
        }

        public bool ConnectDevice(bool connect, Device device)
        {
            using (var instance = new CDeviceInstM(device))
            {
                return LightingModule.Lighting_Connect(instance.DeviceInst(), connect);
            }
        }

        #endregion

        #region ILivePreview

        /// <summary>
        /// The frame as a rows x columns RzColor array; null for a device the engine does not have.
        /// </summary>
        public Array GetCurrentFrame(Device device)
        {
            using (var instance = new CDeviceInstM(device))
            {
                return LightingModule.Lighting_GetFrame(instance.DeviceInst());
            }
        }

        /// <summary>
        /// One pixel per LED; empty for a device the engine does not have.
        /// </summary>
        public List<FramePixel> GetFrame(Device device)
        {
            var pixels = new List<FramePixel>();
            var frame = GetCurrentFrame(device) as RzColor[,];
            if (frame == null)
            {
                _logger?.Warn("GetFrame: no frame for {0}", device);
                return pixels;
            }

            for (int row = 0; row < frame.GetLength(0); row++)
            {
                for (int col = 0; col < frame.GetLength(1); col++)
                {
                    pixels.Add(new FramePixel { Row = row, Col = col, Color = frame[row, col] });
                }
            }
            return pixels;
        }

        #endregion

        #region IMultiRegionSupport

        public uint GetNumRegions(Device device)
        {
            using (var instance = new CDeviceInstM(device))
            {
                uint count;
                return LightingModule.Lighting_GetNumRegions(instance.DeviceInst(), out count) ? count : 0;
            }
        }

        public bool GetStrips(Device device, ref List<LedStrip> ledStrips)
        {
            using (var instance = new CDeviceInstM(device))
            {
                int count, leds;
                if (!LightingModule.Lighting_GetStrips(instance.DeviceInst(), out count, out leds)) return false;
                ledStrips = ledStrips ?? new List<LedStrip>();
                for (uint port = 0; port < count; port++)
                {
                    ledStrips.Add(new LedStrip { StripPort = port, StripLEDCount = leds, IsConnected = true });
                }
                return true;
            }
        }

        public bool GetActiveRegions(Device device, ref List<uint> ledRegions)
        {
            using (var instance = new CDeviceInstM(device))
            {
                uint[] regions;
                if (!LightingModule.Lighting_GetActiveRegions(instance.DeviceInst(), out regions)) return false;
                ledRegions = ledRegions ?? new List<uint>();
                ledRegions.AddRange(regions);
                return true;
            }
        }

        #endregion

        public void Dispose()
        {
            if (_detection != null)
            {
                _detection.DeviceAdded -= DeviceAdded;
                _detection.DeviceRemoved -= DeviceRemoved;
            }
            LightingModule.Feature_DeInit();
        }
    }
}
