using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Contract.Common;

namespace Contract.BasicLightingEffectsLib
{
    /// <summary>Abstraction of the Basic Lighting Effects Feature.</summary>
    [Serializable]
    [DataContract]
    [SuppressMessage("Microsoft.Design", "CA1034:NestedTypesShouldNotBeVisible", Justification = "This class is a data holder only.")]
    [SuppressMessage("Microsoft.Design", "CA1044:PropertiesShouldNotBeWriteOnly", Justification = "This class is used for serialization.")]
    public class BasicLightingEffects : IFeature, ICloneable, IEquatable<BasicLightingEffects>
    {
        private readonly Feature _feature;

        /// <summary>
        /// Initializes a new instance of the <see cref="BasicLightingEffects"/> class.
        /// </summary>
        public BasicLightingEffects()
        {
            _feature = new Feature();
            // Static field initializers run before any instance constructor, so _name and _id are
            // already set here even though they are declared further down.
            _feature.Name = _name;
            _feature.Id = _id;
            Version = 1;
            Profile = new Profile();
            Effects = new List<BasicLightingEffect>();
        }

        /// <summary>
        /// Profile travels with DataContract serialization but is left out of XML output. Device
        /// below, which forwards into Profile, is also XmlIgnore'd for the same reason.
        /// </summary>
        [DataMember(Order = 1)]
        [XmlIgnore]
        public Profile Profile { get; set; }

        [XmlIgnore]
        public Device Device
        {
            // This forwards to Profile, so it throws if Profile has been set to null. The
            // constructor always creates one.
            get { return Profile.Device; }
            set { Profile.Device = value; }
        }

        /// <summary>Gets the version of Device Configuration this class is written to.</summary>
        [DataMember(Order = 2)]
        [DefaultValue(1)]
        public int Version { get; set; }

        /// <summary>
        /// IsRequired means a DataContract payload without Effects fails to deserialize, rather
        /// than leaving the constructor's empty list in place.
        /// </summary>
        [DataMember(Order = 3, IsRequired = true)]
        public List<BasicLightingEffect> Effects { get; set; }
        
        /// <summary>Gets this feature's name.</summary>
        public static readonly String _name = "BasicLightingEffects";

        /// <summary>Gets this feature's guid.</summary>
        public static readonly Guid _id = Guid.Parse("613413C4-4A9F-4F7F-A43E-4E87C08880B6");

        #region IFeature Members

        public Feature Feature
        {
            get { return _feature; }
        }

        #endregion

        #region ICloneable

        /// <summary>Creates a new <see cref="BasicLightingEffects"/> that is a copy of the current instance.</summary>
        object ICloneable.Clone()
        {
            // The explicit interface member returns the strongly typed copy, so callers holding
            // the concrete type avoid a cast.
            return Clone();
        }

        /// <summary>Creates a new <see cref="BasicLightingEffects"/> that is a copy of the current instance.</summary>
        public BasicLightingEffects Clone()
        {
            return this.Copy();
        }

        #endregion

        #region IEquatable

        public override int GetHashCode()
        {
            unchecked // Overflow is fine, just wrap
            {
                // The fields are mixed in a fixed order, so reordering these lines changes every
                // hash value. Starting from 19 and multiplying by 87 each step spreads each field
                // across the result, and unchecked lets the products wrap.
                int hash = 19;
                hash = (hash * 87) + Feature.GetHashCode();
                hash = (hash * 87) + Version.GetHashCode();
                hash = (hash * 87) + Profile.GetHashCode();
                hash = (hash * 87) + Effects.GetHashCode();
                return hash;
            }
        }

        /// <summary>Determines whether the specified <see cref="object"/> is equal to the current <see cref="BasicLightingEffects"/>.</summary>
        /// <param name="obj">The object to compare with the current instance.</param>
        /// <returns>True if the specified <see cref="object"/> is equal to the current instance, false otherwise.</returns>
        public override bool Equals(Object obj)
        {
            var other = obj as BasicLightingEffects;
            // The "as" cast also rejects unrelated types, so comparing against any other object
            // type returns false instead of throwing.
            if (other == null)
                return false;

            return this.Equals(other);
        }

        /// <summary>Determines whether the specified <see cref="BasicLightingEffects"/> is equal to the current instance.</summary>
        /// <param name="other">The <see cref="BasicLightingEffects"/> to compare with the current instance.</param>
        public bool Equals(BasicLightingEffects other)
        {
            if (other == null)
                return false;

            // Equality depends only on Feature and Effects; Version and Profile are not compared.
            return Feature.Equals(other.Feature)
                && other.Effects != null && Effects.SequenceEqual(other.Effects);
        }

        #endregion

        public override string ToString()
        {
            // Feature is never null because it is readonly and created in the constructor, so the
            // concatenation always has a header line.
            return Feature + Environment.NewLine + Effects.ToString();
        }
    }

    /// <summary>Abstraction of Basic Lighting Effects.</summary>
    [Serializable]
    [DataContract]
    public class BasicLightingEffect : IEquatable<BasicLightingEffect>, ICloneable
    {
        /// <summary>Gets or sets the index of the region the effect is applied to.</summary>
        [DataMember(Order = 1)]
        [DefaultValue(0)]
        public UInt32 RegionId { get; set; }

        /// <summary>
        /// Gets or sets a list of supported effects: "wave", "static", "ripple", "reactive", "starlight", "breathing".
        /// Effects that can be implemented by more than one method (like static), the effect with the least number of parameters is used
        /// This order is significant. Iterate over the effects and choose the first option we find.
        /// For example: Static if red=green=blue, then Reactive if only time value present, then Starlight, then Ripple
        /// </summary>
        [DataMember(Order = 2)]
        [DefaultValue("")]
        public String Effect { get; set; }

        /// <summary>
        /// Gets or sets st of color used for effects "Reactive", "Starlight" and "Breathing". These effects support a random color mode which has empty color list.
        /// </summary>
        [DataMember(Order = 3)]
        public List<RzColor> Colors { get; set; }

        /// <summary>Gets or sets the direction of the effect.</summary>
        [DataMember(Order = 4)]
        [DefaultValue("")]
        public String Direction { get; set; }

        public bool ShouldSerializeDirection()
        {
            // XmlSerializer calls this ShouldSerialize method by name, so Direction is written
            // only for "wave" effects. A null Effect throws here.
            return Effect.Equals("wave");
        }

        /// <summary>Gets or sets time duration of the effect. Valid for the following effects "Reactive", "Starlight"and "Breathing".</summary>
        [DataMember(Order = 5)]
        [DefaultValue("")]
        public String Duration { get; set; }

        /// <summary>Gets or sets a flag indicating whether the random mode is set. In this mode the colors are choosen randomly by the firmware.</summary>
        [DataMember(Order = 6)]
        [DefaultValue(false)]
        public Boolean RandomColor { get; set; }

        public BasicLightingEffect()
        {
            // These defaults match the DefaultValue attributes, so XmlSerializer omits any
            // property still holding its default when writing.
            RegionId = 0;
            Effect = "";
            // An empty list together with RandomColor is how the random-colour mode of reactive,
            // starlight and breathing is represented, so Colors should stay non-null but may be
            // empty.
            Colors = new List<RzColor>();
            Direction = "";
            Duration = "";
            RandomColor = false;
        }

        #region ICloneable

        /// <summary>Creates a new <see cref="BasicLightingEffect"/> that is a copy of the current instance.</summary>
        object ICloneable.Clone()
        {
            return Clone();
        }

        /// <summary>Creates a new <see cref="BasicLightingEffect"/> that is a copy of the current instance.</summary>
        public BasicLightingEffect Clone()
        {
            return this.Copy();
        }

        #endregion

        #region IEquatable

        public override int GetHashCode()
        {
            unchecked // Overflow is fine, just wrap
            {
                // This uses the same 19/87 mixing as the feature class; wrap-around on overflow is
                // expected. Effect, Duration and Direction must be non-null or this throws.
                int hash = 19;
                hash = (hash * 87) + RegionId.GetHashCode();
                hash = (hash * 87) + Effect.GetHashCode();
                hash = (hash * 87) + Duration.GetHashCode();
                hash = (hash * 87) + Direction.GetHashCode();
                hash = (hash * 87) + Colors.GetHashCode();
                hash = (hash * 87) + RandomColor.GetHashCode();
                return hash;
            }
        }

        /// <summary>Determines whether the specified <see cref="object"/> is equal to the current <see cref="BasicLightingEffect"/>.</summary>
        /// <param name="obj">The object to compare with the current instance.</param>
        /// <returns>True if the specified <see cref="object"/> is equal to the current instance, false otherwise.</returns>
        public override bool Equals(Object obj)
        {
            var other = obj as BasicLightingEffect;
            if (other == null)
                return false;

            return this.Equals(other);
        }

        /// <summary>Determines whether the specified <see cref="BasicLightingEffect"/> is equal to the current instance.</summary>
        /// <param name="other">The <see cref="BasicLightingEffect"/> to compare with the current instance.</param>
        public bool Equals(BasicLightingEffect other)
        {
            // Effect names must match exactly (ordinal, case-sensitive), and Effect must be
            // non-null or this throws. After that, only the fields the named effect uses are
            // compared. For example, two "wave" effects with the same Direction are equal even if
            // their Colors differ. Any Effect name not listed below compares equal once the names
            // match.
            if (other == null || !Effect.Equals(other.Effect))
                return false;
            var equal = true;
            switch (Effect)
            {
                case "wave":
                    equal &= Direction.Equals(other.Direction);
                    break;
                case "static":
                case "ripple":
                    equal &= other.Colors != null && Colors.SequenceEqual(other.Colors);
                    break;
                case "reactive":
                    equal &= Duration.Equals(other.Duration) && other.Colors != null && Colors.SequenceEqual(other.Colors);
                    break;
                case "starlight":
                case "breathing":
                    equal &= Duration.Equals(other.Duration) && RandomColor.Equals(other.RandomColor) && other.Colors != null && Colors.SequenceEqual(other.Colors);
                    break;
            }

            return equal;
        }

        public override string ToString()
        {
            // Only the effect name is shown, so different regions or colours print the same text.
            return "Effect: " + Effect;
        }

        #endregion
    }
}
