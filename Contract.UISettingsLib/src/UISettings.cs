using Contract.Common;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Contract.UISettingsLib
{
    /// <summary>
    /// Implements the UISettings feature.
    /// </summary>
    [Serializable]
    [DataContract]
    public class UISettings : IFeature, IEquatable<UISettings>, ICloneable
    {
        public static readonly String _name = "UISettings";
        public static readonly Guid _id = Guid.Parse("9289F8CA-65F3-4FE0-9863-67D8BDDD5C60");

        /// <summary>
        /// XmlIgnore keeps GenericFeature out of XML serialization while the data contract still
        /// carries it.
        /// </summary>
        [XmlIgnore]
        [DataMember(Order = 1)]
        public GenericFeature GenericFeature { get; set; }

        /// <summary>
        /// IsRequired makes data-contract deserialization fail when Settings is absent; an empty
        /// list still satisfies it.
        /// </summary>
        [DataMember(Order = 2, IsRequired=true)]
        public List<UISetting> Settings { get; set; }

        public UISettings()
        {
            // Name and Id are fixed here so every new instance identifies as this feature before
            // any device is assigned.
            GenericFeature = new GenericFeature();
            GenericFeature.Feature.Name = _name;
            GenericFeature.Feature.Id = _id;
            Settings = new List<UISetting>();
        }

        /// <summary>
        /// ICloneable
        /// </summary>
        object ICloneable.Clone()
        {
            return this.Clone();
        }

        /// <summary>
        /// Support deep (instead of shallow) cloning. 
        /// </summary>
        public UISettings Clone()
        {
            return this.Copy();
        }




        #region Copy Constructor

        /// <summary>
        /// Copy constructor for the UISettings feature.
        /// </summary>
        /// <param name="other">The object to copy from.</param>
        public UISettings(UISettings other)
        {
            // Both members are shared with other, not duplicated; changing the list or feature
            // through one instance changes the other.
            this.GenericFeature = other.GenericFeature;
            this.Settings = other.Settings;
        }

        #endregion

        public Device Device
        {
            get { return this.GenericFeature.Device; }
            set { this.GenericFeature.Device = value; }
        }

        public Feature Feature
        {
            get { return this.GenericFeature.Feature; }
        }

        /// <summary>
        /// Serves as a hash function for a particular type. 
        /// </summary>
        /// <returns>
        /// A hash code for the current System.Object.
        /// </returns>
        public override int GetHashCode()
        {
            unchecked
            {
                int hash = (19 * 87) + this.GenericFeature.GetHashCode();
                // Only GenericFeature is hashed, matching what Equals compares.
                return hash;
            }
        }


        /// <summary>
        /// Determines whether the specified System.Object is equal to the current System.Object. 
        /// </summary>
        /// <param name="obj">The object to compare with the current object.</param>
        /// <returns>true if the specified object is equal to the current object; otherwise, false.</returns>
        public override bool Equals(object obj)
        {
            var value = obj as UISettings;
            if (value == null)
            {
                return false;
            }

            return this.Equals(value);
        }


        /// <summary>
        /// Equality comparison for the specified type. 
        /// </summary>
        public bool Equals(UISettings other)
        {
            // Equality compares only GenericFeature; two features with different Settings lists
            // still count as equal.
            return (other != null) &&
                this.GenericFeature.Equals(other.GenericFeature);
                
        }


        /// <summary>
        /// Returns a description of the UISettings feature and parameters. 
        /// </summary>
        /// <returns>A string that represents the current UISettings feature.</returns>
        public override string ToString()
        {
            // Each setting is written through its own ToString, one per line; an empty list leaves
            // nothing after "Settings: ".
            var text = string.Join(Environment.NewLine, Settings);
            return GenericFeature + Environment.NewLine + "Settings: " + text;
        }
    }
}
