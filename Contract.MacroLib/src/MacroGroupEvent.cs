using System;
using System.Runtime.Serialization;
using System.ComponentModel;

namespace Contract.MacroLib
{
	/// <summary>
	/// Macro group event tells the program to run the specied macro
	/// </summary>
	[Serializable]
	[DataContract]
	public class MacroGroupEvent : ICloneable
	{
		/// <summary>
		/// Macro group guid
		/// </summary>
		[DataMember(Order = 1)]
		public Guid Guid { get; set; }
		/// <summary>
		/// Serializers that follow the ShouldSerialize naming pattern leave out an empty Guid.
		/// </summary>
		public bool ShouldSerializeGuid() { return !Guid.Equals( Guid.Empty ); }

		
		/// <summary>
		/// Macro group name
		/// </summary>
		[DataMember(Order = 2)]
		[DefaultValue("")]
		public string Name { get; set; }

		/// <summary>
		/// Create a new macroGroup
		/// </summary>
		public MacroGroupEvent()
		{
			// An empty Guid is what HasValue treats as no target macro.
			Guid = Guid.Empty;
			Name = String.Empty;
		}

		/// <summary>
		/// Explicit implementation so callers on MacroGroupEvent get the typed Clone below.
		/// </summary>
		object ICloneable.Clone()
		{
			return Clone();
		}

		/// <summary>
		/// Create a copy of this object
		/// </summary>
		public MacroGroupEvent Clone()
		{
			return this.Copy();
		}

		/// <summary>
		/// Checks to see if this class contains data
		/// </summary>
		/// <returns>Returns true if data is present</returns>
		public bool HasValue()
		{
			// Only the Guid decides presence; a name with an empty Guid still counts as no data.
			return !Guid.Equals( Guid.Empty );
		}

		/// <summary>
		/// Returns the object's hash value
		/// </summary>
		/// <returns>Returns object hash value</returns>
		public override int GetHashCode()
		{
			// Both Guid and Name enter the hash, matching Equals.
			return unchecked(	19 *
								87 +
								Guid.GetHashCode()) *
								87 +
								Name.GetHashCode();
		}

		/// <summary>
		/// Returns true if this object is equal to the passed object
		/// </summary>
		/// <param name="obj">Object to compare</param>
		/// <returns>Returns true if both objects are the same</returns>
		public override bool Equals(object obj)
		{
			MacroGroupEvent event2 = obj as MacroGroupEvent;
			if (event2 == null)
			{
				return false;
			}

			return Equals(event2);
		}

		/// <summary>
		/// Returns true if this object is the same as the passed object compared by value
		/// </summary>
		/// <param name="other">Object to compare with</param>
		/// <returns>Returns true if both objects are the same</returns>
		public bool Equals(MacroGroupEvent other)
		{
			// Name must not be null here, or this call throws. Unlike Macro, the Guid alone does
			// not make two groups equal.
			if (	other != null && 
					Guid.Equals(other.Guid) &&
					Name.Equals(other.Name) )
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
			return  "Guid: " + Guid + Environment.NewLine +
					"Name: " + Name;
		}
	}
}
