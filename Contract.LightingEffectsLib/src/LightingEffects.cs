/*
 * Holds one lighting effect setting as a feature. Effect name, mode, colors, direction, duration,
 * speed and width apply to the listed devices, alongside an optional device layout, effect layers
 * and LED boxes. The Feature is created once in the constructor with a fixed name and id.
 * SupportedEffects is recomputed on each read by asking the LightingEffectsList singleton, which
 * maps product ids to effect names, for the effects that all of Devices share. Equals compares
 * only a subset of the basic fields and the colors in order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.ComponentModel;
using System.Xml.Serialization;
using Contract.Common;
using Contract.LedBoxLib;

namespace Contract.LightingEffectsLib
{
    [Serializable]
    [DataContract]
    public class LightingEffects : IFeature, IEquatable<LightingEffects>, ICloneable
    {

        /// <summary>
        /// Created only in the constructor and exposed through the read-only Feature property.
        /// </summary>
        private readonly Feature _feature;
        private Device _device;

        private List<string> _supportedEffects;
        private List<Profile> _profiles;
        private DeviceLayout _deviceLayout;
        private List<EffectLayer> _effectLayers;

        public static readonly string _name = "LightingEffects";
        public static readonly Guid _id = Guid.Parse("03BEC892-2C22-4990-8000-A8CFB1A4C25B");

        [DataMember(Order = 1)] //keep order for serialization.
        public string Mode { get; set; }

        [DataMember(Order = 2)]
        public string Effect { get; set; }

        [DataMember(Order = 3)]
        public List<Device> Devices { get; set; }

        [DataMember(Order = 4)]
        public List<RzColor> Colors { get; set; }

        [DataMember(Order = 5)]
        public string Direction { get; set; }

        [DataMember(Order = 6)]
        public string Duration { get; set; }

        [DataMember(Order = 7)]
        public bool RandomColor { get; set; }

        /// <summary>
        /// Each read returns a new list built from Devices, so a set value never survives a get.
        /// A list returned or set earlier is left as it is.
        /// </summary>
        [DataMember(Order = 8)]
        [XmlIgnore]
        public List<string> SupportedEffects
        {
            get {
                _supportedEffects = LightingEffectsList.Instance().GetSupportedEffects(this.Devices);
                return _supportedEffects;
            }
            set { _supportedEffects = value; }
        }

        [DataMember(Order = 9)]
        [XmlIgnore]
        public List<Profile> Profiles
        {
            get { return _profiles; }
            set { _profiles = value; }
        }

        /// <summary>
        /// The getter creates an empty layout whenever the field is null, so it never returns null,
        /// even after null was set.
        /// </summary>
        [DataMember(Order = 10)]
        public DeviceLayout DeviceLayout {
            get
            {
                if (_deviceLayout == null)
                {
                    _deviceLayout = new DeviceLayout();
                }
                return _deviceLayout;
            }
            set
            {
                _deviceLayout = value;
            }
        }

        /// <summary>
        /// Uses the same lazy creation as DeviceLayout, so reading never yields null.
        /// </summary>
        [DataMember(Order = 11)]
        public List<EffectLayer> EffectLayers
        {
            get
            {
                if (_effectLayers == null)
                {
                    _effectLayers = new List<EffectLayer>();
                }
                return _effectLayers;
            }
            set
            {
                _effectLayers = value;
            }
        }

        [DataMember(Order = 12, IsRequired = true)]
        public Guid Guid { get; set; }

        [DataMember(Order = 13, IsRequired = true)]
        public string Name { get; set; }

        [DataMember(Order = 14)]
        public int Version { get; set; }

        /// <summary>
        /// The initializer runs on construction, so a new instance starts with an empty list.
        /// </summary>
        [DataMember(Order = 15, IsRequired = false )]
        public List<LedBox> LedBoxList { get; set; } = new List<LedBox>();

        /// <summary>
        /// DefaultValue is metadata only. Nothing here sets Speed or Width, so a new instance holds
        /// 0, not -1.
        /// </summary>
        [DataMember(Order = 16, IsRequired = false)]
        [DefaultValue(-1)]
        public int Speed { get; set; }

        [DataMember(Order = 17, IsRequired = false)]
        [DefaultValue(-1)]
        public int Width { get; set; }

        /// <summary>
        /// Version starts at 2, Mode at "basic" and Guid at Guid.Empty, so HasValue stays false
        /// until a Guid is assigned. Effect, Direction and Duration start null.
        /// </summary>
        public LightingEffects()
        {
            _feature = new Feature();
            Feature.Name = _name;
            Feature.Id = _id;


            Version = 2;
            Devices = new List<Device>();
            Colors = new List<RzColor>();
            RandomColor = false;
            _supportedEffects = new List<string>();
            _profiles = new List<Profile>();
            Mode = "basic";
            Guid = Guid.Empty;
        }

        object ICloneable.Clone()
        {
            return Clone();
        }

        public LightingEffects Clone()
        {
            return this.Copy();
        }

        public override string ToString()
        {

            return "Effect: " + Effect + Environment.NewLine + "Duration : " + Duration;
        }
        #region HelperMethods
        /// <summary>
        /// True once Guid holds anything other than Guid.Empty.
        /// </summary>
        public bool HasValue()
        {
            return !Guid.Equals(Guid.Empty);
        }

        #endregion HelperMethods

        #region IFeature members

        public Device Device
        {
            get { return _device; }
            set { _device = value; }
        }

        public Feature Feature
        {
            get
            {
                return this._feature;
            }
        }

        /// <summary>
        /// Compares Effect, Duration, RandomColor, Direction and the color count, then each color
        /// pair by index, so the same colors in another order differ. Mode, Devices, Name, Version,
        /// layout, layers, LED boxes, Speed and Width are ignored. string.Equals treats two nulls
        /// as equal. Only this typed overload is defined; Equals(object) and GetHashCode are not
        /// overridden here, so object-based comparisons stay by reference.
        /// </summary>
        public bool Equals(LightingEffects other)
        {
            //Important: Do not use Guid in equals checking (Legacy reasons)
            var temp = (other != null && 
                string.Equals(Effect, other.Effect) &&
                string.Equals(Duration, other.Duration) &&
                RandomColor.Equals(other.RandomColor) &&
                string.Equals(Direction, other.Direction) &&
                Colors.Count.Equals(other.Colors.Count));

            if (temp)
            {
                for (var i = 0; i < Colors.Count; i++)
                {
                    if (!Colors[i].Equals(other.Colors[i]))
                    {
                        // Colors do not match!
                        return false;
                    }
                }
                // Colors match !
                return temp;
            }
            return false;
        }

        #endregion IFeature members
    }

    /// <summary>
    /// Fixed catalog of effect names per product id, plus a list of ids counted as chroma devices.
    /// Both are built once in the private constructor and reached only through Instance.
    /// </summary>
    public class LightingEffectsList
    {
        private static LightingEffectsList _instance;
        IDictionary<uint, string[]> effectsMap = new Dictionary<uint, string[]>();
        private IList<uint> _chromaDevices = new List<uint>();

        private LightingEffectsList()
        {
            _chromaDevices.Add(0x203);
            effectsMap[0x203] = new string[] { "static", "breathing", "spectrum", "reactive", "wave", "ripple", "fire", "starlight", "none" };
            effectsMap[0x216] = new string[] { "static", "breathing", "spectrum", "reactive", "wave", "ripple", "fire", "starlight", "none" };
            _chromaDevices.Add(0x216);
            effectsMap[0x221] = new string[] { "static", "breathing", "spectrum", "reactive", "wave", "ripple", "fire", "starlight", "none" };
            _chromaDevices.Add(0x221);

            // These two ids get effect arrays but are not added to _chromaDevices, so
            // IsChromaEnabledDevice returns false for them.
            effectsMap[0x214] = new string[] { "static", "wave", "breathing", "starlight", "ripple", "reactive", "none" };
            effectsMap[0x10D] = new string[] { "static", "wave", "breathing", "starlight", "ripple", "reactive", "none" };

            effectsMap[0x3E] = new string[] { "static", "breathing", "spectrum", "reactive", "none" };
            _chromaDevices.Add(0x3E);
            effectsMap[0x43] = new string[] { "static", "breathing", "spectrum", "reactive", "none" };
            _chromaDevices.Add(0x43);
            effectsMap[0x44] = new string[] { "static", "breathing", "spectrum", "reactive", "wave", "none" };
            _chromaDevices.Add(0x44);
            effectsMap[0x46] = new string[] { "static", "breathing", "spectrum", "reactive", "wave", "none" };
            _chromaDevices.Add(0x46);
            effectsMap[0x59] = new string[] { "static", "breathing", "spectrum", "reactive", "wave"};
            _chromaDevices.Add(0x59);
            effectsMap[0x5A] = new string[] { "static", "breathing", "spectrum", "reactive", "wave" };
            _chromaDevices.Add(0x5A);
            effectsMap[0x60] = new string[] { "static", "breathing", "spectrum", "reactive", "wave" };
            _chromaDevices.Add(0x60);
            effectsMap[0x63] = new string[] { "static", "breathing", "spectrum", "reactive" };
            _chromaDevices.Add(0x63);
            effectsMap[0x64] = new string[] { "static", "breathing", "spectrum", "reactive" };
            _chromaDevices.Add(0x64);
            effectsMap[0x6A] = new string[] { "static", "breathing", "spectrum", "reactive" };
            _chromaDevices.Add(0x6A);
            effectsMap[0xC00] = new string[] {"static", "wave", "breathing", "spectrum", "none"};
            _chromaDevices.Add(0xC00);

            effectsMap[0xF09] = new string[] { "static", "wave", "breathing", "spectrum", "starlight" };
            _chromaDevices.Add(0xF09);
            
            effectsMap[0xF08] = new string[] { "static", "wave", "breathing", "spectrum", "starlight" };
            _chromaDevices.Add(0xF08);
            
            effectsMap[0xF0C] = new string[] { "static", "wave", "breathing", "spectrum"};
            _chromaDevices.Add(0xF0C);
            
            effectsMap[0x22B] = new string[] { "static", "breathing", "spectrum", "reactive", "wave", "ripple", "fire", "starlight" };
            _chromaDevices.Add(0x22B);
            effectsMap[0x22C] = new string[] { "static", "breathing", "spectrum", "reactive", "wave", "ripple", "fire", "starlight" };
            _chromaDevices.Add(0x22C);
            effectsMap[0x22A] = new string[] { "static", "breathing", "spectrum", "reactive", "wave", "ripple", "fire", "starlight" };
            _chromaDevices.Add(0x22A);
            
            effectsMap[0xF04] = new string[] { "static", "wave", "breathing", "spectrum" };
            _chromaDevices.Add(0xF04);

            effectsMap[0x301] = new string[] { "static", "breathing", "spectrum" };
            _chromaDevices.Add(0x301);

        }

        /// <summary>
        /// Creates the catalog on the first call and returns that same instance afterwards.
        /// </summary>
        public static LightingEffectsList Instance()
        {
            if (_instance == null)
            {
                _instance = new LightingEffectsList();
            }
            return _instance;
        }

        /// <summary>
        /// Counts how many devices list each effect name, then keeps only the names whose count
        /// equals devices.Count, meaning every listed device supports them. A device whose
        /// Product_ID has no entry adds nothing but still counts toward devices.Count, so one
        /// unknown device empties the result, as does an empty list. Example: 0x63 and 0x3E give
        /// static, breathing, spectrum and reactive a count of 2 each and none a count of 1, so
        /// none is dropped. A null list throws.
        /// </summary>
        public List<string> GetSupportedEffects(List<Device> devices)
        {
            var supportedEffects = new List<string>();
            IDictionary<string, int> counts = new Dictionary<string, int>();
            devices.ForEach(device =>
            {
                if(!effectsMap.ContainsKey(device.Product_ID)) { return; }
                foreach (var support in effectsMap[device.Product_ID])
                {
                    if (counts.ContainsKey(support))
                    {
                        counts[support]++;
                        continue;
                    }
                    counts[support] = 1;
                }
            });

            foreach (var effect in counts)
            {
                if (devices.Count == effect.Value)
                {
                    supportedEffects.Add(effect.Key);
                }
            }
            return supportedEffects;
        }

        /// <summary>
        /// Returns a new list on every call, so a caller may change it without affecting later
        /// calls.
        /// </summary>
        public List<string> GetSupportedChromaEffects()
        {
            return new List<string>() { "static", "breathing", "spectrum", "reactive", "wave", "ripple", "fire", "starlight", "none" };
        }

        public bool IsChromaEnabledDevice(Device device)
        {
            // A null device gives false. Otherwise the device's Product_ID is searched linearly in
            // _chromaDevices.
            return device != null && _chromaDevices.Any(x => x == device.Product_ID);
        }
    }
}
