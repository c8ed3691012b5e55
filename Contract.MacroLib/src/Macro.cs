using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace Contract.MacroLib
{
	/// <summary>
	/// Invalid is -1, so the default value 0 is Normal, not Invalid.
	/// </summary>
	[DataContract]
	public enum MacroType
	{
		[EnumMember]
		Invalid = -1,
		[EnumMember]
		Normal,
		[EnumMember]
		Sequence,
	}

	/// <summary>
	/// A macro is a represention of a macro. It contains the macro name, type, guid, and a
	/// list of the events associated with it.
	/// </summary>
	[Serializable]
	[DataContract]
	public class Macro : ICloneable, IEquatable<Macro>
	{
		/// <summary>
		/// Macro name
		/// </summary>
		[DataMember(Order = 1)]
		[DefaultValue("")]
		public string Name { get; set; }

		/// <summary>
		/// Macro guid
		/// </summary>
		[DataMember(Order = 2)]
		public Guid Guid { get; set; }

		/// <summary>
		/// Serializers that follow the ShouldSerialize naming pattern leave out an empty Guid.
		/// </summary>
		public bool ShouldSerializeGuid() { return !Guid.Equals( Guid.Empty ); }


		/// <summary>
		/// Macro type
		/// </summary>
		[DataMember(Order = 3)]
		[DefaultValue( MacroType.Normal )]
		public MacroType Type { get; set; }


		/// <summary>
		/// Events that belong to this macro
		/// </summary>
		[DataMember(Order = 4, IsRequired=true)]
		public List<MacroEvent> MacroEvents { get; set; }

		/// <summary>
		/// Create a new macro with an empty Guid
		/// </summary>
		public Macro()
		{
			// Deserialization does not run this constructor, so Name and MacroEvents may be null
			// after reading data that lacks them.
			Name = string.Empty;
			Guid = Guid.Empty;
			Type = MacroType.Normal;
			MacroEvents = new List<MacroEvent>();
		}

		/// <summary>
		/// Explicit implementation so callers on Macro get the typed Clone below.
		/// </summary>
		object ICloneable.Clone()
		{
			return Clone();
		}

		/// <summary>
		/// Create a copy of this object
		/// </summary>
		public Macro Clone()
		{
			return this.Copy();
		}

		/// <summary>
		/// Returns the object's hash value
		/// </summary>
		/// <returns>Returns object hash value</returns>
		public override int GetHashCode()
		{
			// Only Name and Guid enter the hash, to match Equals, which ignores Type and
			// MacroEvents.
			return unchecked(	19 *
								87 +
								Name.GetHashCode()) *
								87 +
								Guid.GetHashCode();
		}

		/// <summary>
		/// Returns true if this object is equal to the passed object
		/// </summary>
		/// <param name="obj">Object to compare</param>
		/// <returns>Returns true if both objects are the same</returns>
		public override bool Equals(object obj)
		{
			Macro macro = obj as Macro;
			if (macro == null)
			{
				return false;
			}

			return Equals(macro);
		}

		/// <summary>
		/// Returns true if this object is the same as the passed object compared by value
		/// </summary>
		/// <param name="other">Object to compare with</param>
		/// <returns>Returns true if both objects are the same</returns>
		public bool Equals(Macro other)
		{
			// Two macros with the same Name and Guid are equal even when their types or events
			// differ. Name must not be null.
			if (	other != null &&
					Name.Equals(other.Name) &&
					Guid.Equals(other.Guid) )
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Returns a string represention of this object
		/// </summary>
		/// <returns>String representation</returns>
		public override string ToString()
		{
			// Each event is shown through its own ToString; an empty list leaves "Events: " with
			// nothing after it.
			string eventString = string.Join( Environment.NewLine, MacroEvents );

			return  "Name: " + Name + Environment.NewLine +
					"Guid: " + Guid + Environment.NewLine +
					"Type: " + Type.ToString() + Environment.NewLine +
					"Events: " + eventString;
		}
	}
}
