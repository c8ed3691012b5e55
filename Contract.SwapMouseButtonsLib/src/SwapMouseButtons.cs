/*
 * Describes the mouse-button swap feature as a data object that holds a GenericFeature, which
 * carries its name, id and device, plus a RightHandedMouse flag. The default constructor builds a
 * new GenericFeature and stamps the fixed name and id into its Feature. The copy constructor
 * reuses the other instance's GenericFeature. Device and Feature read through to that
 * GenericFeature, so it must be set before either is used. Equality, hashing and ToString combine
 * the same two parts.
 */
using System;
using System.Runtime.Serialization;
using System.ComponentModel;

using Contract.Common;
using System.Xml.Serialization;

namespace Contract.SwapMouseButtonsLib
{
    /// <summary>
    /// ViewModel of SwapMouseButtons, which is the DataContract between ViewModel and View.
    /// 
    /// See also DataContract in 
    /// http://msdn.microsoft.com/en-us/library/system.runtime.serialization.datacontractattribute.aspx 
    /// and DataMember on the properties with Attribute, which defines the DataMember to be Order = 1, 2 etc. 
    /// </summary>
    [Serializable]
    [DataContract]
    public class SwapMouseButtons : IFeature, IEquatable<SwapMouseButtons>, ICloneable
    {
        public static readonly string _name = "SwapMouseButtons";
        public static readonly Guid _id = Guid.Parse("5C97461C-E31F-437D-A87E-7591893420FC");

        public SwapMouseButtons()
        {
            GenericFeature = new GenericFeature();

            GenericFeature.Feature.Name = _name;
            GenericFeature.Feature.Id = _id;

            // This matches DefaultValue(true). XmlSerializer omits the element when the value is
            // true, and a deserialized object keeps true from this constructor.
            RightHandedMouse = true;
        }

        object ICloneable.Clone()
        {
            return Clone();
        }

        public SwapMouseButtons Clone()
        {
            return this.Copy();
        }

        /// <summary>
        /// Shallow Copy constructor
        /// </summary>
        /// <param name="other"></param>
        public SwapMouseButtons(SwapMouseButtons other)
        {
            // Both objects now share one GenericFeature, so a Device or Feature change made
            // through either one is seen by the other.
            GenericFeature = other.GenericFeature;
            RightHandedMouse = other.RightHandedMouse;
        }

        [XmlIgnore]
        public Device Device
        {
            get
            {
                return GenericFeature.Device;
            }
            set
            {
                GenericFeature.Device = value;
            }
        }

        public Feature Feature
        {
            get
            {
                return GenericFeature.Feature;
            }
        }

        /// <summary>
        /// Only DataContract serialization writes this. XmlSerializer skips it and also skips the
        /// read-only Feature, so RightHandedMouse is the only XML element.
        /// </summary>
        [XmlIgnore]
        [DataMember(Order = 1)]
        public GenericFeature GenericFeature { get; set; }

        [DataMember(Order = 2)]
        [DefaultValue(true)]
        public bool RightHandedMouse { get; set; }

        public override int GetHashCode()
        {
            // The hash is seeded with 19 and multiplied by 87 for each field. Under default
            // unchecked arithmetic, overflow wraps instead of throwing.
            int hash = 19;

            hash = hash * 87 + this.GenericFeature.GetHashCode();
            hash = hash * 87 + this.RightHandedMouse.GetHashCode();

            return hash;
        }

        public override bool Equals(object obj)
        {
            SwapMouseButtons castObj = obj as SwapMouseButtons;

            if (castObj == null)
            {
                return false;
            }
            return this.Equals(castObj);
        }
        
        /// <summary>
        /// Two instances match when their GenericFeatures are Equal and their flags agree, the same
        /// two parts that GetHashCode combines.
        /// </summary>
        public bool Equals(SwapMouseButtons other)
        {
            return other != null
                && this.GenericFeature.Equals(other.GenericFeature)
                && this.RightHandedMouse == other.RightHandedMouse
                ;
        }

        /// <summary>
        /// Method for easier debuggen, not important
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            string returnValue = "";

            returnValue += this.GenericFeature;
            returnValue += Environment.NewLine + "RightHandedMouse: " + this.RightHandedMouse;

            return returnValue;
        }
    }
}
