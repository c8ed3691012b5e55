// Stand-in for the device-side resolvers of the lighting engine (not in the repo) that apply
// lighting effects to the hardware: IDeviceFeatureResolver<LightingEffects> (130, 030, 171),
// <BasicLightingEffects> (320, 165) and <LogoLightingEffect> (126). They run the effect on
// LightingModule; Set fails for a device the engine does not have.
using System.Linq;
using Common.Internal;
using Contract.BasicLightingEffectsLib;
using Contract.Common;
using Contract.LightingEffectsLib;
using Contract.LogoLightingEffectLib;
using ValdeNia_ManagedCommon;

namespace ChromaEngine
{
    /// <summary>
    /// Quick effects and light packs: the effect runs on every region of every listed device; the
    /// test effect "blink" only on the region the device names.
    /// </summary>
    public class LightingEffectsDeviceResolver : IDeviceFeatureResolver<LightingEffects>
    {
        public int Id { get; set; } = (int)LightingModule.Feature_GetModulePid();

        public bool Add(ref LightingEffects item) { return false; }

        public bool Delete(LightingEffects item) { return false; }

        public bool Set(LightingEffects item)
        {
            if (item == null) return false;
            var devices = (item.Devices != null && item.Devices.Count > 0) ? item.Devices : (item.Device != null ? new System.Collections.Generic.List<Device> { item.Device } : null);
            if (devices == null) return false;

            string effect = item.Effect;
            if (string.IsNullOrEmpty(effect))
            {
                // A light pack from Chroma Studio: its top visible layer names the effect.
                var layer = item.EffectLayers.LastOrDefault(x => x.Visible && !string.IsNullOrEmpty(x.Effect));
                effect = layer != null ? layer.Effect : "static";
            }
            var colors = item.Colors != null ? item.Colors.ToArray() : new RzColor[0];

            bool result = true;
            foreach (var device in devices)
            {
                if (device == null) { result = false; continue; }
                using (var instance = new CDeviceInstM(device))
                {
                    uint? region = effect == "blink" ? device.RegionId : null;
                    result &= LightingModule.Lighting_SetEffect(instance.DeviceInst(), region, effect, colors);
                }
            }
            return result;
        }

        /// <summary>
        /// The effect the device's first region runs.
        /// </summary>
        public bool Get(ref LightingEffects item)
        {
            var device = item?.Device ?? item?.Devices?.FirstOrDefault();
            if (device == null) return false;
            using (var instance = new CDeviceInstM(device))
            {
                string effect;
                RzColor[] colors;
                if (!LightingModule.Lighting_GetEffect(instance.DeviceInst(), 0, out effect, out colors)) return false;
                item.Effect = effect;
                item.Colors = colors.ToList();
                return true;
            }
        }
    }

    /// <summary>
    /// Basic lighting: each listed effect runs on its region.
    /// </summary>
    public class BasicLightingDeviceResolver : IDeviceFeatureResolver<BasicLightingEffects>
    {
        public int Id { get; set; } = (int)LightingModule.Feature_GetModulePid();

        public bool Add(ref BasicLightingEffects item) { return false; }

        public bool Delete(BasicLightingEffects item) { return false; }

        public bool Set(BasicLightingEffects item)
        {
            if (item == null || item.Device == null || item.Effects == null || item.Effects.Count == 0) return false;
            using (var instance = new CDeviceInstM(item.Device))
            {
                bool result = true;
                foreach (var effect in item.Effects)
                {
                    result &= LightingModule.Lighting_SetEffect(instance.DeviceInst(), effect.RegionId, effect.Effect, effect.Colors?.ToArray());
                }
                return result;
            }
        }

        public bool Get(ref BasicLightingEffects item)
        {
            if (item == null || item.Device == null) return false;
            using (var instance = new CDeviceInstM(item.Device))
            {
                uint count;
                if (!LightingModule.Lighting_GetNumRegions(instance.DeviceInst(), out count)) return false;
                item.Effects.Clear();
                for (uint region = 0; region < count; region++)
                {
                    string effect;
                    RzColor[] colors;
                    if (LightingModule.Lighting_GetEffect(instance.DeviceInst(), region, out effect, out colors))
                    {
                        var basic = new BasicLightingEffect { RegionId = region, Effect = effect };
                        basic.Colors.AddRange(colors);
                        item.Effects.Add(basic);
                    }
                }
                return true;
            }
        }
    }

    /// <summary>
    /// Logo lighting: the effect runs on the device's last region, the logo.
    /// </summary>
    public class LogoLightingDeviceResolver : IDeviceFeatureResolver<LogoLightingEffect>
    {
        public int Id { get; set; } = (int)LightingModule.Feature_GetModulePid();

        public bool Add(ref LogoLightingEffect item) { return false; }

        public bool Delete(LogoLightingEffect item) { return false; }

        public bool Set(LogoLightingEffect item)
        {
            if (item == null || item.Device == null) return false;
            using (var instance = new CDeviceInstM(item.Device))
            {
                uint count;
                if (!LightingModule.Lighting_GetNumRegions(instance.DeviceInst(), out count) || count == 0) return false;
                return LightingModule.Lighting_SetEffect(instance.DeviceInst(), count - 1, item.Effect, item.Colors?.ToArray());
            }
        }

        public bool Get(ref LogoLightingEffect item)
        {
            if (item == null || item.Device == null) return false;
            using (var instance = new CDeviceInstM(item.Device))
            {
                uint count;
                string effect;
                RzColor[] colors;
                if (!LightingModule.Lighting_GetNumRegions(instance.DeviceInst(), out count) || count == 0) return false;
                if (!LightingModule.Lighting_GetEffect(instance.DeviceInst(), count - 1, out effect, out colors)) return false;
                item.Effect = effect;
                item.Colors = colors.ToList();
                return true;
            }
        }
    }
}
