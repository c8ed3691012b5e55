/*
 * Models an audio input-source feature as a data-contract class that pairs a GenericFeature with
 * the selected source mode. The parameterless constructor stamps the fixed name and id into that
 * feature. Equality, hashing and ToString all combine the GenericFeature with the mode. Clone
 * copies through ObjectExtensions.Copy, while the copy constructor shares the other instance's
 * GenericFeature.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Contract;
using Contract.Common;

namespace Contract
{
    namespace Audio
    {
        namespace InputSourceLib
        {
            /// <summary>
            /// Invalid is -1, so default(InputSourceMode) is USB rather than Invalid; the
            /// constructor therefore sets Invalid explicitly.
            /// </summary>
            public enum InputSourceMode
            {
                [EnumMember]
                Invalid                 = -1,
                [EnumMember]
                USB                     =  0,
                [EnumMember]
                AUX                     =  1,
                [EnumMember]
                BLUETOOTH               =  2,
                [EnumMember]
                OPTICAL                 =  3
            }

            [Serializable]
            [DataContract]
            public class InputSource
                : IFeature, IEquatable<InputSource>, ICloneable
            {
                public static readonly string _name = "InputSource";
                public static readonly Guid _id = Guid.Parse("EDBDE008-58F9-49BF-B0A2-C8A20A2EAAE4");

                /// <summary>
                /// XmlSerializer skips this property, but data-contract serialization writes it
                /// first.
                /// </summary>
                [DataMember(Order=1)]
                [XmlIgnore]
                public GenericFeature GenericFeature { get; set; }

                /// <summary>
                /// DefaultValue only informs serializers and designers; the constructor assigns the
                /// real starting value.
                /// </summary>
                [DataMember(Order=2)]
                [DefaultValue(InputSourceMode.Invalid)]
                public InputSourceMode InputSourceMode
                {
                    get; set;
                }

                public InputSource()
                {
                    GenericFeature                      = new GenericFeature();
                    GenericFeature.Feature.Name         = _name;
                    GenericFeature.Feature.Id           = _id;

                    InputSourceMode                     = InputSourceMode.Invalid; 
                }

                object ICloneable.Clone()
                {
                    return Clone();
                }

                public InputSource Clone()
                {
                    return ObjectExtensions.Copy<InputSource>(this);
                }

                public InputSource(InputSource other)
                {
                    // Copies the reference, so both instances share one GenericFeature, and
                    // setting Device on either changes both. A null other throws here.
                    GenericFeature                                  = other.GenericFeature;
                    InputSourceMode                                 = other.InputSourceMode;
                }

                public Device Device
                {
                    // Device and Feature forward to GenericFeature and throw if it has been set to
                    // null.
                    get                     { return GenericFeature.Device; }
                    set                     { GenericFeature.Device = value; }
                }

                public Feature Feature      { get { return GenericFeature.Feature; } }

                public override int GetHashCode()
                {
                    // Unchecked lets overflow wrap instead of throwing. With a GenericFeature hash
                    // of 0 and AUX, the result is (1653 + 0) * 87 + 1 = 143812.
                    unchecked
                    {
                        return      ( 19 * 87   +   GenericFeature.GetHashCode() )  *  87
                                    +  InputSourceMode.GetHashCode();
                    }
                }

                public override bool Equals(object obj)
                {
                    InputSource other = obj as InputSource;

                    if (other == null)
                        return false;

                    // Delegates to the typed overload, so both Equals paths compare the same
                    // fields.
                    return Equals(other);
                }

                public bool Equals(InputSource other)
                {
                    if (other == null)
                        return false;

                    // Relies on GenericFeature's own Equals and throws if this instance's
                    // GenericFeature is null.
                    if (!GenericFeature.Equals(other.GenericFeature))
                        return false;

                    if (!InputSourceMode.Equals(other.InputSourceMode))
                        return false;

                    return true;
                }

                public override string ToString()
                {
                    return  
                            GenericFeature + Environment.NewLine +
                            "InputSourceMode: " + InputSourceMode;
                }

            }
        }
    }
}
