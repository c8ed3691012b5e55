/*
 * Holds a speaker volume setting, an unsigned level and a mute flag, next to a BasicFeature that
 * carries the device and the feature's name and id. Members are serialized in DataMember order:
 * BasicFeature, then Value, then Mute. Device and Feature read through to BasicFeature, and
 * equality, hashing and text output combine the same three members.
 */
using System;
using System.Runtime.Serialization;
using Contract.Common;

namespace Contract.Basic.SpeakerVolume
{
    [DataContract]
    [Serializable]
    public class BasicSpeakerVolume : IFeature, IEquatable<BasicSpeakerVolume>
    {
        [DataMember(Order = 1)]
        public BasicFeature BasicFeature { get; set; }

        [DataMember(Order = 2)]
        public uint Value { get; set; }

        [DataMember(Order = 3)]
        public bool Mute { get; set; }

        public static readonly string _name = "BasicSpeakerVolume";
        public static readonly Guid _id = Guid.Parse("C83B31DC-DF2F-4CD0-836B-D4281BB2F732");

        /// <summary>
        /// Builds a fresh BasicFeature and stamps the shared _name and _id onto its Feature, so
        /// default instances identify as this feature; the level starts at 0, unmuted.
        /// </summary>
        public BasicSpeakerVolume( )
        {
            BasicFeature = new BasicFeature();
            BasicFeature.Feature.Name = _name;
            BasicFeature.Feature.Id = _id;
            Value = 0;
            Mute = false;
        }

        /// <summary>
        /// Takes other's BasicFeature as it is instead of building a new one as the default
        /// constructor does; a null other throws.
        /// </summary>
        public BasicSpeakerVolume ( BasicSpeakerVolume other )
        {
            BasicFeature = other.BasicFeature;
            Value = other.Value;
            Mute = other.Mute;
        }

        public Device Device
        {
            get
            {
                return BasicFeature.Device;
            }

            set
            {
                BasicFeature.Device = value;
            }
        }  

        public Feature Feature
        {
            get
            {
                return BasicFeature.Feature;
            }
        } 
           
        public override int GetHashCode ( )
        {
            // Seeds with 19 * 87 = 1653, then multiplies by 87 and adds each member's hash, using
            // the same members Equals compares.
            return ((((unchecked(19 * 87) + BasicFeature.GetHashCode()) * 87 + Value.GetHashCode()) * 87 + Mute.GetHashCode()));
        }

        public override bool Equals ( object obj )
        {
            // The as cast makes null or an object of any other type compare unequal.
            var rhs = obj as BasicSpeakerVolume;
            return (rhs == null) ? false : Equals(rhs);
        } 

        public bool Equals ( BasicSpeakerVolume other )
        {
            // BasicFeature is compared through its own Equals, so two separately created
            // instances with the same content, Value and Mute are equal.
            return ((other != null) && object.Equals(BasicFeature, other.BasicFeature) && (Value == other.Value) && (Mute == other.Mute));
        } 

        public override string ToString ( )
        {
            return BasicFeature + System.Environment.NewLine + "Value: " + Value + Environment.NewLine + "Mute: " + Mute.ToString();
        }      
    }
}
