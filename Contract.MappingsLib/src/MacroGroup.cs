/*
 * Holds one macro setting as a data contract: an Id, a playback option and a repeat count, with
 * value equality over all three. The parameterless constructor sets the same values the
 * DefaultValue attributes name, so serializers that drop defaults write a fresh group with nothing
 * extra. HasValue treats an empty Id as no macro, whatever the other two fields hold.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace Contract.MappingsLib
{
    [DataContract]
    [Serializable]
    public class MacroGroup: IEquatable<MacroGroup>, ICloneable
    {
        [DataMember(Order = 1)]
        public Guid Id { get; set; }
        /// <summary>
        /// Serializers that follow the ShouldSerialize naming convention, such as XmlSerializer,
        /// omit Id when it is Guid.Empty.
        /// </summary>
        public bool ShouldSerializeId()
        {
            return !Id.Equals(Guid.Empty);
        }

        [DataMember(Order = 2)]
        [DefaultValue(MacroPlaybackOption.Invalid)]
        public MacroPlaybackOption MacroPlaybackOption { get; set; }

        [DataMember(Order = 3)]
        [DefaultValue(0)]
        public int RepeatCount { get; set; }

        public MacroGroup()
        {
            Id = Guid.Empty;
            MacroPlaybackOption = MacroPlaybackOption.Invalid;
            RepeatCount = 0;
        }

        object ICloneable.Clone()
        {
            return Clone();
        }

        /// <summary>
        /// Delegates to a Copy extension method; the copy constructor below is a separate
        /// member-by-member copy.
        /// </summary>
        public MacroGroup Clone()
        {
            return this.Copy();
        }

        public bool HasValue()
        {
            return !Id.Equals(Guid.Empty);
        }

        public MacroGroup(MacroGroup other)
        {
            Id = other.Id;
            MacroPlaybackOption = other.MacroPlaybackOption;
            RepeatCount = other.RepeatCount;
        }

        public override Int32 GetHashCode()
        {
            unchecked
            {
                // Starts from seed 1653 (19 * 87) and folds in the three field hashes, multiplying
                // by 87 each time; unchecked makes any overflow wrap instead of throw. Equal
                // groups always hash alike because Equals compares the same three fields.
                return (((19 * 87) + Id.GetHashCode()) * 87 + MacroPlaybackOption.GetHashCode()) * 87 + RepeatCount.GetHashCode();
            }
        }

        public override bool Equals(Object obj)
        {
            return Equals(obj as MacroGroup);
        }

        public bool Equals(MacroGroup other)
        {
            if (other != null)
            {
                if (Id.Equals(other.Id))
                {
                    if (MacroPlaybackOption.Equals(other.MacroPlaybackOption))
                    {
                        return RepeatCount.Equals(other.RepeatCount);
                    }
                }
            }
            return false;
        }

        public override String ToString()
        {
            return "Macro Id: " + Id + Environment.NewLine + "Macro Playback Option: " + MacroPlaybackOption + Environment.NewLine + "Repeat Count: " + RepeatCount;
        }
    }
}
