using System;
using System.Runtime.Serialization;
using System.ComponentModel;

namespace Contract.MacroLib
{
	/// <summary>
	/// Loop event tells the macro how many times to repeat a macro or key event
	/// </summary>
	[Serializable]
	[DataContract]
	public class LoopEvent : ICloneable, IEquatable<LoopEvent>
	{
		/// <summary>
		/// Loop event type
		/// </summary>
		[DataMember(Order = 1)]
		[DefaultValue(0)]
		public ushort Type { get; set; }

		/// <summary>
		/// Loop count
		/// </summary>
		[DataMember(Order = 2)]
		[DefaultValue(0)]
		public uint Count { get; set; }

		/// <summary>
		/// Constructor
		/// </summary>
		public LoopEvent()
		{
			Type = 0;
			Count = 0;
		}

		/// <summary>
		/// Explicit implementation so callers on LoopEvent get the typed Clone below.
		/// </summary>
		object ICloneable.Clone()
		{
			return Clone();
		}

		/// <summary>
		/// Create a copy of this object
		/// </summary>
		public LoopEvent Clone()
		{
			return this.Copy();
		}

		/// <summary>
		/// Checks to see if this class contains data
		/// </summary>
		/// <returns>Returns true if data is present</returns>
		public bool HasValue()
		{
			// Type 0 with Count 0 is the only empty loop; any non-zero Type counts as data even
			// with a zero count.
			if ( Type.Equals(0) )
			{
				return !Count.Equals( 0u );
			}

			return true;
		}

		/// <summary>
		/// Returns the object's hash value
		/// </summary>
		/// <returns>Returns object hash value</returns>
		public override int GetHashCode()
		{
			// For example, Type 1 and Count 3 give (1653 + 1) * 87 + 3 = 143901.
			return unchecked(	19 *
								87 +
								Type.GetHashCode()) *
								87 +
								Count.GetHashCode();
		}

		/// <summary>
		/// Returns true if this object is equal to the passed object
		/// </summary>
		/// <param name="obj">Object to compare</param>
		/// <returns>Returns true if both objects are the same</returns>
		public override bool Equals(object obj)
		{
			LoopEvent event2 = obj as LoopEvent;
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
		public bool Equals(LoopEvent other)
		{
			// Equality uses the same two fields as the hash, so equal loops always hash alike.
			if (other != null &&
				Type.Equals(other.Type) &&
				Count.Equals(other.Count))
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
			return	"Type: " + Type + Environment.NewLine +
					"Count: " + Count;
		}
	}
}
