using System;
using System.Runtime.Serialization;
using System.ComponentModel;

namespace Contract.MacroLib
{
	/// <summary>
	/// Keyboard event is the most basic building block of a macro, 
	/// it represents a single key or character.
	/// </summary>
	[Serializable]
	[DataContract]
	public class KeyBoardEvent : ICloneable, IEquatable<KeyBoardEvent>
	{
		/// <summary>
		/// Hardward scan code for the key  - Makecode
		/// </summary>
		[DataMember(Order = 1)]
		[DefaultValue(0)]
		public ushort Makecode { get; set; }

		/// <summary>
		/// Up or down state
		/// </summary>
		[DataMember(Order = 2)]
		[DefaultValue(0)]
		public ushort State { get; set; }

		/// <summary>
		/// Determines if this event happened on the extended keyboard such as numeric keypad
		/// </summary>
		[DataMember(Order = 3)]
		[DefaultValue(false)]
		public bool IsExtended { get; set; }

		/// <summary>
		/// Create a new keybord event
		/// </summary>
		public KeyBoardEvent()
		{
			// A zero Makecode is what HasValue treats as no key.
			Makecode = 0;
			State = 0;
			IsExtended = false;
		}

		/// <summary>
		/// Explicit implementation so callers on KeyBoardEvent get the typed Clone below.
		/// </summary>
		object ICloneable.Clone()
		{
			return Clone();
		}

		/// <summary>
		/// Create a copy of this object
		/// </summary>
		public KeyBoardEvent Clone()
		{
			return this.Copy();
		}

		/// <summary>
		/// Checks to see if this class contains data
		/// </summary>
		/// <returns>Returns true if data is present</returns>
		public bool HasValue()
		{
			// Only the scan code decides presence; State and IsExtended alone do not count as
			// data.
			return !Makecode.Equals(0);
		}

		/// <summary>
		/// Returns the object's hash value
		/// </summary>
		/// <returns>Returns object hash value</returns>
		public override int GetHashCode()
		{
			// For example, Makecode 30, State 0, not extended gives ((1653 + 30) * 87 + 0) * 87 +
			// 0 = 12738627.
			return unchecked(((	19 *
								87 +
								Makecode.GetHashCode()) *
								87 +
								State.GetHashCode()) *
								87 +
								IsExtended.GetHashCode());
		}

		/// <summary>
		/// Returns true if this object is equal to the passed object
		/// </summary>
		/// <param name="obj">Object to compare</param>
		/// <returns>Returns true if both objects are the same</returns>
		public override bool Equals(object obj)
		{
			KeyBoardEvent event2 = obj as KeyBoardEvent;
			if (event2 == null)
			{
				return false;
			}
			
			return Equals( event2 );
		}

		/// <summary>
		/// Returns true if this object is the same as the passed object compared by value
		/// </summary>
		/// <param name="other">Object to compare with</param>
		/// <returns>Returns true if both objects are the same</returns>
		public bool Equals( KeyBoardEvent other )
		{
			// Equality uses the same three fields as the hash, so equal events always hash alike.
			if (other != null &&
				Makecode.Equals(other.Makecode) &&
				State.Equals(other.State) && 
				IsExtended.Equals(other.IsExtended))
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
			return	"Makecode: " + Makecode + Environment.NewLine +
					"State: " + State + Environment.NewLine +
					"IsExtended: " + IsExtended.ToString();
		}
	}
}
