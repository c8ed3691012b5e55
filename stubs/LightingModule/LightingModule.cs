// Stand-in for the native lighting engine LightingModule (C++, linked into the lighting plug-in
// that 023 Resolver belongs to). These machines have no lighting hardware, so the engine keeps per
// device what it would drive: the brightness (0-100, overall and per region), the on/off state,
// whether the device is connected to the engine, and the effect each region runs. Frames are
// rendered from that state for the live preview. A device must be added (Feature_AddDevice) after
// Feature_Init before anything can be set on it; calls for other devices fail.
using System;
using System.Collections.Generic;
using System.Linq;
using Contract.Common;

public static class LightingModule
{
    /// <summary>Module product id: 0, the generic engine that serves every device.</summary>
    public const uint MODULE_PID = 0;

    public const uint MAX_BRIGHTNESS = 100;

    private class Effect
    {
        public string Name;
        public RzColor[] Colors;
    }

    private class DeviceState
    {
        public CDeviceInst Inst;
        public int Rows;
        public int Cols;
        public uint NumRegions;
        public int StripCount;
        public int StripLedCount;
        public uint Brightness = MAX_BRIGHTNESS;
        public bool On = true;
        public bool Connected = true;
        public Dictionary<uint, uint> RegionBrightness = new Dictionary<uint, uint>();
        public Dictionary<uint, Effect> Effects = new Dictionary<uint, Effect>();
    }

    private static readonly object _lock = new object();
    private static int _initCount;
    private static readonly Dictionary<long, DeviceState> _devices = new Dictionary<long, DeviceState>();

    public static bool Feature_Init()
    {
        lock (_lock)
        {
            _initCount++;
            return true;
        }
    }

    /// <summary>
    /// The last DeInit drops every device.
    /// </summary>
    public static bool Feature_DeInit()
    {
        lock (_lock)
        {
            if (_initCount == 0) return false;
            if (--_initCount == 0) _devices.Clear();
            return true;
        }
    }

    public static uint Feature_GetModulePid()
    {
        return MODULE_PID;
    }

    /// <summary>
    /// Adding a device that is already there keeps its state.
    /// </summary>
    public static bool Feature_AddDevice(CDeviceInst inst)
    {
        if (inst == null) return false;
        lock (_lock)
        {
            if (_initCount == 0) return false;
            if (!_devices.ContainsKey(inst.Handle))
            {
                _devices[inst.Handle] = CreateState(inst);
            }
            return true;
        }
    }

    public static bool Feature_RemoveDevice(CDeviceInst inst)
    {
        if (inst == null) return false;
        lock (_lock)
        {
            return _devices.Remove(inst.Handle);
        }
    }

    public static bool Lighting_SetBrightness(CDeviceInst inst, uint brightness)
    {
        return With(inst, d => { d.Brightness = Math.Min(brightness, MAX_BRIGHTNESS); });
    }

    public static bool Lighting_GetBrightness(CDeviceInst inst, out uint brightness)
    {
        uint value = 0;
        bool ok = With(inst, d => { value = d.Brightness; });
        brightness = value;
        return ok;
    }

    public static bool Lighting_SetRegionBrightness(CDeviceInst inst, uint region, uint brightness)
    {
        bool inRange = false;
        bool ok = With(inst, d =>
        {
            inRange = region < d.NumRegions;
            if (inRange) d.RegionBrightness[region] = Math.Min(brightness, MAX_BRIGHTNESS);
        });
        return ok && inRange;
    }

    public static bool Lighting_GetRegionBrightness(CDeviceInst inst, uint region, out uint brightness)
    {
        uint value = 0;
        bool inRange = false;
        bool ok = With(inst, d =>
        {
            inRange = region < d.NumRegions;
            if (inRange && !d.RegionBrightness.TryGetValue(region, out value)) value = MAX_BRIGHTNESS;
        });
        brightness = value;
        return ok && inRange;
    }

    /// <summary>
    /// Switches the device's LEDs on or off without touching its effects.
    /// </summary>
    public static bool Lighting_SetState(CDeviceInst inst, bool on)
    {
        return With(inst, d => { d.On = on; });
    }

    public static bool Lighting_GetState(CDeviceInst inst, out bool on)
    {
        bool value = false;
        bool ok = With(inst, d => { value = d.On; });
        on = value;
        return ok;
    }

    /// <summary>
    /// A disconnected device is no longer driven by the engine; its frame stays dark.
    /// </summary>
    public static bool Lighting_Connect(CDeviceInst inst, bool connect)
    {
        return With(inst, d => { d.Connected = connect; });
    }

    /// <summary>
    /// Runs an effect on one region, or on every region when region is null. "none" turns the
    /// region dark. A region the device does not have fails.
    /// </summary>
    public static bool Lighting_SetEffect(CDeviceInst inst, uint? region, string effect, RzColor[] colors)
    {
        if (string.IsNullOrEmpty(effect)) return false;
        bool inRange = true;
        bool ok = With(inst, d =>
        {
            var e = new Effect { Name = effect.ToLowerInvariant(), Colors = (colors ?? new RzColor[0]).Where(c => c != null).Select(c => new RzColor { Red = c.Red, Green = c.Green, Blue = c.Blue }).ToArray() };
            if (region.HasValue)
            {
                inRange = region.Value < d.NumRegions;
                if (inRange) d.Effects[region.Value] = e;
            }
            else
            {
                for (uint r = 0; r < d.NumRegions; r++) d.Effects[r] = e;
            }
        });
        return ok && inRange;
    }

    public static bool Lighting_GetEffect(CDeviceInst inst, uint region, out string effect, out RzColor[] colors)
    {
        string name = null;
        RzColor[] value = null;
        bool ok = With(inst, d =>
        {
            Effect e;
            if (d.Effects.TryGetValue(region, out e))
            {
                name = e.Name;
                value = e.Colors.Select(c => new RzColor { Red = c.Red, Green = c.Green, Blue = c.Blue }).ToArray();
            }
        });
        effect = name;
        colors = value ?? new RzColor[0];
        return ok && name != null;
    }

    /// <summary>
    /// Stops every running effect on every device.
    /// </summary>
    public static void Lighting_StopEffects()
    {
        lock (_lock)
        {
            foreach (var d in _devices.Values) d.Effects.Clear();
        }
    }

    public static bool Lighting_GetNumRegions(CDeviceInst inst, out uint numRegions)
    {
        uint value = 0;
        bool ok = With(inst, d => { value = d.NumRegions; });
        numRegions = value;
        return ok;
    }

    /// <summary>
    /// LED strip ports of the device (LED boxes have them; other devices have none).
    /// </summary>
    public static bool Lighting_GetStrips(CDeviceInst inst, out int stripCount, out int ledsPerStrip)
    {
        int count = 0, leds = 0;
        bool ok = With(inst, d => { count = d.StripCount; leds = d.StripLedCount; });
        stripCount = count;
        ledsPerStrip = leds;
        return ok;
    }

    /// <summary>
    /// Regions that are lit: an effect other than "none" at a brightness above 0.
    /// </summary>
    public static bool Lighting_GetActiveRegions(CDeviceInst inst, out uint[] regions)
    {
        uint[] value = null;
        bool ok = With(inst, d =>
        {
            var list = new List<uint>();
            for (uint r = 0; r < d.NumRegions; r++)
            {
                Effect e;
                if (d.Effects.TryGetValue(r, out e) && e.Name != "none" && RegionLevel(d, r) > 0) list.Add(r);
            }
            value = list.ToArray();
        });
        regions = value ?? new uint[0];
        return ok;
    }

    /// <summary>
    /// The colours the device shows now, one per LED in a rows x columns grid; null for a device
    /// the engine does not have. Regions take contiguous bands of LEDs in row order.
    /// </summary>
    public static RzColor[,] Lighting_GetFrame(CDeviceInst inst)
    {
        RzColor[,] frame = null;
        With(inst, d =>
        {
            frame = new RzColor[d.Rows, d.Cols];
            int cells = d.Rows * d.Cols;
            double phase = (DateTime.UtcNow.TimeOfDay.TotalMilliseconds / 20.0) % 360.0;
            for (int row = 0; row < d.Rows; row++)
            {
                for (int col = 0; col < d.Cols; col++)
                {
                    uint region = (uint)((row * d.Cols + col) * d.NumRegions / cells);
                    frame[row, col] = Render(d, region, col, phase);
                }
            }
        });
        return frame;
    }

    private static RzColor Render(DeviceState d, uint region, int col, double phase)
    {
        Effect e;
        if (!d.On || !d.Connected || !d.Effects.TryGetValue(region, out e) || e.Name == "none")
        {
            return new RzColor();
        }

        RzColor color;
        switch (e.Name)
        {
            case "spectrum":
                color = Hue(phase);
                break;
            case "wave":
                color = Hue((phase + col * 360.0 / Math.Max(1, d.Cols)) % 360.0);
                break;
            default:
                // static, breathing, reactive, ripple, starlight, fire, blink...: the effect's
                // first colour, green when it has none.
                color = e.Colors.Length > 0 ? e.Colors[0] : new RzColor { Green = 0xFF };
                break;
        }

        uint level = RegionLevel(d, region);
        return new RzColor
        {
            Red = (byte)(color.Red * level / (MAX_BRIGHTNESS * MAX_BRIGHTNESS)),
            Green = (byte)(color.Green * level / (MAX_BRIGHTNESS * MAX_BRIGHTNESS)),
            Blue = (byte)(color.Blue * level / (MAX_BRIGHTNESS * MAX_BRIGHTNESS))
        };
    }

    /// <summary>
    /// Device brightness times region brightness (0..100*100).
    /// </summary>
    private static uint RegionLevel(DeviceState d, uint region)
    {
        uint regionBrightness;
        if (!d.RegionBrightness.TryGetValue(region, out regionBrightness)) regionBrightness = MAX_BRIGHTNESS;
        return d.Brightness * regionBrightness;
    }

    private static RzColor Hue(double degrees)
    {
        double h = degrees / 60.0;
        double x = 1 - Math.Abs(h % 2 - 1);
        double r = 0, g = 0, b = 0;
        if (h < 1) { r = 1; g = x; }
        else if (h < 2) { r = x; g = 1; }
        else if (h < 3) { g = 1; b = x; }
        else if (h < 4) { g = x; b = 1; }
        else if (h < 5) { r = x; b = 1; }
        else { r = 1; b = x; }
        return new RzColor { Red = (byte)(r * 255), Green = (byte)(g * 255), Blue = (byte)(b * 255) };
    }

    /// <summary>
    /// Grid and regions by device type: 1 mouse (scroll wheel and logo), 2 keyboard, 3 headset
    /// (two ear cups), 4 keypad, 5 mouse mat, 7 LED box (four strip ports); anything else one LED.
    /// </summary>
    private static DeviceState CreateState(CDeviceInst inst)
    {
        var d = new DeviceState { Inst = inst };
        switch (inst.Type)
        {
            case 1: d.Rows = 9; d.Cols = 7; d.NumRegions = 2; break;
            case 2: d.Rows = 6; d.Cols = 22; d.NumRegions = 1; break;
            case 3: d.Rows = 1; d.Cols = 2; d.NumRegions = 2; break;
            case 4: d.Rows = 4; d.Cols = 5; d.NumRegions = 1; break;
            case 5: d.Rows = 1; d.Cols = 15; d.NumRegions = 1; break;
            case 7: d.Rows = 4; d.Cols = 16; d.NumRegions = 4; d.StripCount = 4; d.StripLedCount = 16; break;
            default: d.Rows = 1; d.Cols = 1; d.NumRegions = 1; break;
        }
        return d;
    }

    private static bool With(CDeviceInst inst, Action<DeviceState> action)
    {
        if (inst == null) return false;
        lock (_lock)
        {
            DeviceState d;
            if (_initCount == 0 || !_devices.TryGetValue(inst.Handle, out d)) return false;
            action(d);
            return true;
        }
    }
}
