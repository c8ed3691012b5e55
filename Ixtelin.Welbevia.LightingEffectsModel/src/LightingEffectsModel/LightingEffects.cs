/*
 * Models one lighting effect, or a group of them, as a bindable object: its name, image, flags,
 * type, type-specific settings, the regions it covers and the devices it applies to. Assigning a
 * new EffectType calls InitializePropertiesModel. That method deserializes the type's default
 * settings from an XML file in the UI settings folder and assigns them through the Properties
 * setter, so listeners get a Properties notification before the EffectType notification. Child
 * effects live in Groupeffects, and the constructor hooks that collection's CollectionChanged so
 * each added child gets IsPartofGroup set to true. Setters pass both the old and new values to
 * OnPropertyChanged from ObservableObjectModel, and IsVisible also asks PreviewDelegate to redraw
 * the preview.
 */
using System.ComponentModel;
using System.Collections.ObjectModel;
using Ixtelin.Welbevia.EffectPropertiesBase;
using System.Collections.Specialized;
using System.Windows.Media;
using System.Xml.Serialization;
using System.IO;
using Ixtelin.Synpase3.StaticEffectProperties;
using Ixtelin.Synpase3.BreathingEffectProperties;
using Ixtelin.Synpase3.FireEffectProperties;
using Ixtelin.Synpase3.ReactiveEffectProperties;
using Ixtelin.Synpase3.RippleEffectProperties;
using Ixtelin.Synpase3.SpectrumEffectProperties;
using Ixtelin.Synpase3.StarlightEffectProperties;
using Ixtelin.Synpase3.WaveEffectProperties;
using Ixtelin.Welbevia.Common;
using Ixtelin.Welbevia.PreviewEffectUtilities;
using Contract.LightingEffectsLib;
using System.Collections.Generic;
using System.Linq;

namespace Ixtelin.Welbevia.LightingEffectsModel
{
    using EffectPropertiesBase = Ixtelin.Welbevia.EffectPropertiesBase.EffectPropertiesBase;

    /// <summary>
    /// One lighting effect, or a group when Groupeffects holds children. Most setters raise a
    /// change notification only when the value really differs.
    /// </summary>
    public class LightingEffects : ObservableObjectModel
    {
        #region Private Member Variables

        private bool isVisible;
        private string imageName;
        private string effectName;
        private string groupName;
        private bool isMainGroup;
        private bool isSelected;
        private bool isPartofGroup;

        private bool isRenameEnabled;
        private bool isEnabled;
        private bool isExpanded;

        /// <summary>
        /// Backs Groupeffects. Only the collection created in the constructor carries the
        /// CollectionChanged handler that flags children.
        /// </summary>
        private ObservableCollection<LightingEffects> groupeffects;

        /// <summary>
        /// Starts as None. In this class only the constructor and the EffectType setter write it,
        /// and the setter reloads properties whenever the value changes.
        /// </summary>
        private EffectType effectType;
        private string uniqueEffectString;
        /// <summary>
        /// The settings object for the current type, whose concrete class depends on effectType
        /// (for example StaticEffectProperties for Static, RippleEffectProperties for Ripple).
        /// </summary>
        private EffectPropertiesBase properties;

        /// <summary>
        /// Backs RegionsList. It starts as an empty list rather than null.
        /// </summary>
        private List<EffectRegion> listRegions;

        private bool isChangeEffect;

        private bool isDeleteEffectEnabled;

        #endregion

        #region Properties

        /// <summary>
        /// A plain auto-property with no change notification, so neither replacing the list nor
        /// adding devices to it informs listeners. The constructor gives it an empty list.
        /// </summary>
        public List<DeviceInfo> objDevices { get; set; }




        #endregion

        #region Constructor

        /// <summary>
        /// Writes the backing fields directly, so construction raises no change notifications and
        /// triggers no preview refresh. IsMainGroup is the one exception: it goes through its
        /// setter, but the value is already false, so nothing is raised.
        /// </summary>
        public LightingEffects()
        {
            isChangeEffect = false;
            isVisible = true;
            isRenameEnabled = false;
            IsMainGroup = false;
            imageName = string.Empty;
            effectName = string.Empty;
            groupName = string.Empty;
            isSelected = false;
            isEnabled = true;
            isExpanded = false;
            // The collection must exist before the handler is attached below, because the
            // Groupeffects getter just returns this field and subscribing on null would throw
            // NullReferenceException.
            groupeffects = new ObservableCollection<LightingEffects>();
            effectType = EffectType.None;
            uniqueEffectString = string.Empty;
            // Subscribes to the collection built just above. If Groupeffects is later replaced
            // through its setter, the new collection has no handler and added children are not
            // marked IsPartofGroup.
            Groupeffects.CollectionChanged += new NotifyCollectionChangedEventHandler(Groupeffects_CollectionChanged);

            // effectType is NONE at this point, so the factory returns null. Callers must not
            // assume Properties is non-null on a new instance.
            properties = PropertiesFactory.getProperties(effectType);

            // Starts empty rather than null, so callers can add devices without a null check.
            objDevices = new List<DeviceInfo>();

            listRegions = new List<EffectRegion>();

            isDeleteEffectEnabled = false;
        }

        #endregion

        #region INotifyPropertyChanged

        /// <summary>
        /// Same compare-then-notify pattern as most setters here: assigning the current value
        /// raises nothing.
        /// </summary>
        public bool IsDeleteEffectEnabled
        {
            get
            {
                return isDeleteEffectEnabled;
            }
            set
            {
                if (isDeleteEffectEnabled != value)
                {
                    bool oldValue = isDeleteEffectEnabled;
                    isDeleteEffectEnabled = value;
                    OnPropertyChanged("IsDeleteEffectEnabled", oldValue, value);
                }
            }
        }

        /// <summary>
        /// The comparison is by reference. Adding or removing regions in the existing list raises
        /// no notification; only assigning a different list instance does.
        /// </summary>
        public List<EffectRegion> RegionsList
        {
            get
            {
                return listRegions;
            }
            set
            {
                if (listRegions != value)
                {
                    List<EffectRegion> oldValue = listRegions;
                    listRegions = value;
                    OnPropertyChanged("RegionsList", oldValue, value);
                }
            }
        }
        /// <summary>
        /// Plain flag with change notification. This class reads or acts on it nowhere else.
        /// </summary>
        public bool IsChangeEffect
        {
            get
            {
                return isChangeEffect;
            }
            set
            {
                if (isChangeEffect != value)
                {
                    bool oldValue = isChangeEffect;
                    isChangeEffect = value;
                    OnPropertyChanged("IsChangeEffect", oldValue, value);
                }
            }
        }

        public bool IsVisible
        {
            get
            {
                return isVisible;
            }
            set
            {
                // Assigning the current value skips both the notification and the preview refresh.
                if (isVisible != value)
                {
                    bool oldValue = isVisible;
                    isVisible = value;
                    OnPropertyChanged("IsVisible", oldValue, value);

                    // Hiding or showing an effect changes what is lit, so the preview is refreshed
                    // straight after the notification.
                    PreviewDelegate.SetPreview();
                }
            }
        }

        public bool IsRenameEnabled
        {
            get
            {
                return isRenameEnabled;
            }
            set
            {
                if (isRenameEnabled != value)
                {
                    bool oldValue = isRenameEnabled;
                    isRenameEnabled = value;
                    OnPropertyChanged("IsRenameEnabled", oldValue, value);
                }
            }
        }

        /// <summary>
        /// Set through this setter by the constructor, where it stays false and therefore raises
        /// nothing.
        /// </summary>
        public bool IsMainGroup
        {
            get
            {
                return isMainGroup;
            }
            set
            {
                if (isMainGroup != value)
                {
                    bool oldValue = isMainGroup;
                    isMainGroup = value;
                    OnPropertyChanged("IsMainGroup", oldValue, value);
                }
            }
        }

        public string GroupName
        {
            get
            {
                return groupName;
            }
            set
            {
                // String inequality compares contents, so assigning an equal string held in a
                // different instance raises nothing.
                if (groupName != value)
                {
                    string oldValue = groupName;
                    groupName = value;
                    OnPropertyChanged("GroupName", oldValue, value);
                }
            }
        }

        /// <summary>
        /// Nothing in this class checks that the value is actually unique; it is stored and
        /// notified like any other string.
        /// </summary>
        public string UniqueEffectString
        {
            get
            {
                return uniqueEffectString;
            }
            set
            {
                if (uniqueEffectString != value)
                {
                    string oldValue = uniqueEffectString;
                    uniqueEffectString = value;
                    OnPropertyChanged("UniqueEffectString", oldValue, value);
                }
            }
        }

        public string ImageName
        {
            get
            {
                return imageName;
            }
            set
            {
                if (imageName != value)
                {
                    string oldValue = imageName;
                    imageName = value;
                    OnPropertyChanged("ImageName", oldValue, value);
                }
            }
        }

        public string EffectName
        {
            get
            {
                return effectName;
            }
            set
            {
                if (effectName != value)
                {
                    string oldValue = effectName;
                    effectName = value;
                    OnPropertyChanged("EffectName", oldValue, value);
                }
            }
        }

        public bool IsSelected
        {
            get
            {
                return isSelected;
            }
            set
            {
                if (isSelected != value)
                {
                    bool oldValue = isSelected;
                    isSelected = value;
                    OnPropertyChanged("IsSelected", oldValue, value);
                }
            }
        }

        public EffectType EffectType
        {
            get
            {
                return effectType;
            }
            set
            {
                if (effectType != value)
                {
                    EffectType oldValue = effectType;
                    // The field changes before InitializePropertiesModel runs, so handlers of the
                    // Properties notification raised inside it already read the new type. If
                    // loading throws, effectType keeps the new value but no EffectType
                    // notification is raised.
                    effectType = value;
                    // Properties are reloaded from the type's default file before EffectType
                    // listeners run, so they see settings that match the new type. Setting the
                    // same type again does not reset them.
                    InitializePropertiesModel(effectType);
                    OnPropertyChanged("EffectType", oldValue, value);
                }
            }
        }

        /// <summary>
        /// The setter raises no change notification and does not move the CollectionChanged handler
        /// to the new collection.
        /// </summary>
        public ObservableCollection<LightingEffects> Groupeffects
        {
            get
            {
                return groupeffects;
            }
            set
            {
                groupeffects = value;
            }
        }

      
        /// <summary>
        /// Unlike the other setters, this one raises a notification even when the same instance is
        /// assigned again.
        /// </summary>
        public EffectPropertiesBase Properties
        {
            get
            {
                return properties;
            }
            set
            {
                EffectPropertiesBase oldValue = properties;
                // Null is accepted without a check and is notified like any other value.
                properties = value;

                OnPropertyChanged("Properties", oldValue, value);
            }
        }

        /// <summary>
        /// Set to true by the parent's Groupeffects_CollectionChanged when this effect is added to
        /// a group.
        /// </summary>
        public bool IsPartofGroup
        {
            get
            {
                return isPartofGroup;
            }
            set
            {
                if (isPartofGroup != value)
                {
                    bool oldValue = isPartofGroup;
                    isPartofGroup = value;
                    OnPropertyChanged("IsPartofGroup", oldValue, value);
                }
            }
        }

        public bool IsEnabled
        {
            get
            {
                return isEnabled;
            }
            set
            {
                if (isEnabled != value)
                {
                    bool oldValue = isEnabled;
                    isEnabled = value;
                    OnPropertyChanged("IsEnabled", oldValue, value);
                }
            }
        }


        /// <summary>
        /// Plain flag with change notification. This class uses it nowhere else.
        /// </summary>
        public bool IsExpanded
        {
            get
            {
                return isExpanded;
            }
            set
            {
                if (isExpanded != value)
                {
                    bool oldValue = isExpanded;
                    isExpanded = value;
                    OnPropertyChanged("IsExpanded", oldValue, value);
                }
            }
        }


        #endregion
        #region Computed Properties


        /// <summary>
        /// Only BREATHING and RZSPECTRUM have a colour here. Every other type gets default(Color),
        /// which is transparent black (all channels 0).
        /// </summary>
        public System.Windows.Media.Color DefaultLEDColor
        {
            // Computed from EffectType on every read. No DefaultLEDColor notification is raised
            // when EffectType changes. For example, Breathing gives Colors.Green (A=255, R=0,
            // G=128, B=0) and Static falls through to the default case.
            get
            {
                switch (EffectType)
                {
                    case EffectType.Breathing:
                        return Colors.Green;

                    case EffectType.Spectrum:
                        return Colors.Purple;

                    default:
                        return new System.Windows.Media.Color();
                }
            }
        }
        #endregion
        /// <summary>
        /// Marks each newly added child as part of a group. Only NewItems[0] is handled, so a
        /// multi-item add flags only its first item. Removing a child does not clear the flag.
        /// </summary>
        void Groupeffects_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only Add is handled; Remove, Replace, Move and Reset do nothing. The sender is the
            // group's own collection, and the added child is found in it by reference.
            if (e.Action == NotifyCollectionChangedAction.Add)
            {

                (((ObservableCollection<LightingEffects>)(sender)).Where(p => p == (LightingEffects)e.NewItems[0])).FirstOrDefault().IsPartofGroup = true;
            }
        }



        /// <summary>
        /// Replaces Properties with the saved defaults for the given type, read from
        /// Chroma_&lt;Type&gt;_Default.xml in the UI settings folder. AUDIOMETER, NONE and any type
        /// without a case leave Properties unchanged. A missing or malformed file throws out of the
        /// EffectType setter.
        /// </summary>
        public void InitializePropertiesModel(EffectType objType)
        {
            // Each case follows the same steps: build a serializer for the stored shape, open the
            // type's default file, deserialize it, and assign the result through the Properties
            // setter. A successful load therefore raises exactly one Properties notification.
            switch (objType)
            {
                case EffectType.Static:
                    {
                        // XmlSerializer maps the file's elements onto StaticEffectProperties by
                        // name, so the file's root element must match that type.
                        XmlSerializer reader = new XmlSerializer(typeof(StaticEffectProperties));

                        // The path is the settings folder, a backslash, then the file name, so it
                        // follows Windows path rules.
                        StreamReader file = new StreamReader(UtilityFunctions.GetUISettingsPath() + "\\" + "Chroma_Static_Default.xml");
                        // This instance is overwritten by the deserialized result below and is
                        // never used itself.
                        StaticEffectProperties staticModel = new StaticEffectProperties();

                        {
                            // If the XML does not match the expected shape, Deserialize throws
                            // InvalidOperationException before the assignment below, so Properties
                            // keeps its previous value.
                            staticModel = (StaticEffectProperties)reader.Deserialize(file);
                        }
                        // Going through the Properties setter rather than the field means
                        // listeners are notified of the new settings object.
                        this.Properties = staticModel;
                    }
                    break;
                // Same pattern as Static, using BreathingEffectProperties and
                // Chroma_Breathing_Default.xml.
                case EffectType.Breathing:
                    {
                        XmlSerializer reader = new XmlSerializer(typeof(BreathingEffectProperties));

                        StreamReader file = new StreamReader(UtilityFunctions.GetUISettingsPath() + "\\" + "Chroma_Breathing_Default.xml");

                        BreathingEffectProperties breathingModel = new BreathingEffectProperties();

                        {
                            breathingModel = (BreathingEffectProperties)reader.Deserialize(file);
                        }

                        this.Properties = breathingModel;
                    }
                    break;
                // Same pattern as Static, using FireEffectProperties and Chroma_Fire_Default.xml.
                case EffectType.Fire:
                    {
                        XmlSerializer reader = new XmlSerializer(typeof(FireEffectProperties));

                        StreamReader file = new StreamReader(UtilityFunctions.GetUISettingsPath() + "\\" + "Chroma_Fire_Default.xml");

                        FireEffectProperties fireModel = new FireEffectProperties();

                        {
                            fireModel = (FireEffectProperties)reader.Deserialize(file);
                        }

                        this.Properties = fireModel;
                    }
                    break;
                // Same pattern as Static, using ReactiveEffectProperties and
                // Chroma_Reactive_Default.xml.
                case EffectType.Reactive:
                    {
                        XmlSerializer reader = new XmlSerializer(typeof(ReactiveEffectProperties));

                        StreamReader file = new StreamReader(UtilityFunctions.GetUISettingsPath() + "\\" + "Chroma_Reactive_Default.xml");

                        ReactiveEffectProperties reactiveModel = new ReactiveEffectProperties();

                        {
                            reactiveModel = (ReactiveEffectProperties)reader.Deserialize(file);
                        }

                        this.Properties = reactiveModel;
                    }
                    break;
                case EffectType.Ripple:
                    {
                        // Ripple defaults are stored in a separate serializable shape and copied
                        // into the live properties type by MappingOnRefresh. Starlight and Wave
                        // below do the same.
                        XmlSerializer reader = new XmlSerializer(typeof(RippleEffectProperties_Serializable));

                        StreamReader file = new StreamReader(UtilityFunctions.GetUISettingsPath() + "\\" + "Chroma_Ripple_Default.xml");

                        RippleEffectProperties_Serializable rippleModel = new RippleEffectProperties_Serializable();

                        {
                            rippleModel = (RippleEffectProperties_Serializable)reader.Deserialize(file);
                        }

                        // A new live object receives the deserialized values through
                        // MappingOnRefresh instead of the serializable object being used as
                        // Properties.
                        RippleEffectProperties rippleProperties = new RippleEffectProperties();
                        rippleProperties.MappingOnRefresh(rippleModel);

                        // Assigned only after MappingOnRefresh returns, so the Properties
                        // notification carries the mapped object.
                        this.Properties = rippleProperties;

                    }
                    break;
                // Spectrum is deserialized straight into its live type, like Static, with no
                // mapping step.
                case EffectType.Spectrum:
                    {
                        XmlSerializer reader = new XmlSerializer(typeof(SpectrumEffectProperties));

                        StreamReader file = new StreamReader(UtilityFunctions.GetUISettingsPath() + "\\" + "Chroma_Spectrum_Default.xml");

                        SpectrumEffectProperties spectrumEffectModel = new SpectrumEffectProperties();

                        {
                            spectrumEffectModel = (SpectrumEffectProperties)reader.Deserialize(file);
                        }
                        this.Properties = spectrumEffectModel;
                    }
                    break;
                case EffectType.Starlight:
                    {
                        XmlSerializer reader = new XmlSerializer(typeof(StarlightEffectProperties_Serializable));

                        StreamReader file = new StreamReader(UtilityFunctions.GetUISettingsPath() + "\\" + "Chroma_Starlight_Default.xml");

                        StarlightEffectProperties_Serializable starlightModel = new StarlightEffectProperties_Serializable();

                        {
                            starlightModel = (StarlightEffectProperties_Serializable)reader.Deserialize(file);
                        }

                        // Same two-step load as Ripple: the serializable shape is read, then
                        // mapped into a new StarlightEffectProperties.
                        StarlightEffectProperties starlightProperties = new StarlightEffectProperties();
                        starlightProperties.MappingOnRefresh(starlightModel);
                        this.Properties = starlightProperties;
                    }
                    break;
                case EffectType.Wave:
                    {
                        // The type name is used exactly as declared in the referenced library.
                        XmlSerializer reader = new XmlSerializer(typeof(WaveEffectPoperties_Serializable));

                        StreamReader file = new StreamReader(UtilityFunctions.GetUISettingsPath() + "\\" + "Chroma_Wave_Default.xml");

                        WaveEffectPoperties_Serializable waveModel = new WaveEffectPoperties_Serializable();
                        {
                            waveModel = (WaveEffectPoperties_Serializable)reader.Deserialize(file);
                        }


                        // Same two-step load as Ripple: the serializable Wave shape is mapped into
                        // a new WaveEffectProperties before it is assigned.
                        WaveEffectProperties waveProperties = new WaveEffectProperties();
                        waveProperties.MappingOnRefresh(waveModel);
                        this.Properties = waveProperties;

                    }
                    break;
            }
        }
    }


}
