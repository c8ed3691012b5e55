using System;
using System.Runtime.Serialization;
using System.ComponentModel;

namespace Contract.MacroLib
{
	/// <summary>
	/// Represents a mouse move event
	/// </summary>
	[Serializable]
	[DataContract]
	public class MouseMovementEvent : ICloneable, IEquatable<MouseMovementEvent>
	{
		/// <summary>
		/// Type of mouse movement, relative or absolute
		/// </summary>
		[DataMember(Order = 1)]
		[DefaultValue(0)]
		public uint Type { get; set; }

		/// <summary>
		/// X cordinates on screen
		/// </summary>
		[DataMember(Order = 2)]
		[DefaultValue(0)]
		public int X { get; set; }

		/// <summary>
		/// Y cordinates on screen
		/// </summary>
		[DataMember(Order = 3)]
		[DefaultValue(0)]
		public int Y { get; set; }

		/// <summary>
		/// Time to hold mouse may not be implemented by driver
		/// </summary>
		[DataMember(Order = 4)]
		[DefaultValue(0)]
		public uint Delay { get; set; }

		/// <summary>
		/// Create a new mouse movment
		/// </summary>
		public MouseMovementEvent()
		{
			// All zeros is the default movement; this class has no HasValue, so MacroEvent only
			// checks whether the list is empty.
			Type = 0;
			X = 0;
			Y = 0;
			Delay = 0;
		}

		/// <summary>
		/// Explicit implementation so callers on MouseMovementEvent get the typed Clone below.
		/// </summary>
		object ICloneable.Clone()
		{
			return Clone();
		}

		/// <summary>
		/// Create a copy of this object
		/// </summary>
		public MouseMovementEvent Clone()
		{
			return this.Copy();
		}

		/// <summary>
		/// Returns the object's hash value
		/// </summary>
		/// <returns>Returns object hash value</returns>
		public override int GetHashCode()
		{
			// For example, Type 0, X 10, Y 20 and Delay 0 give (((1653 * 87 + 10) * 87 + 20) * 87)
			// = 1088510697, with wrap-around allowed by unchecked.
			return unchecked(((( 19 *
								87 +
								Type.GetHashCode()) *
								87 +
								X.GetHashCode()) *
								87 +
								Y.GetHashCode()) *
								87 +
								Delay.GetHashCode());
		}

		/// <summary>
		/// Returns true if this object is equal to the passed object
		/// </summary>
		/// <param name="obj">Object to compare</param>
		/// <returns>Returns true if both objects are the same</returns>
		public override bool Equals(object obj)
		{
			MouseMovementEvent event2 = obj as MouseMovementEvent;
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
		public bool Equals(MouseMovementEvent other)
		{
			// Equality uses the same four fields as the hash, so equal movements always hash
			// alike.
			if (other != null &&
				Type.Equals( other.Type ) &&
				X.Equals(other.X) &&
				Y.Equals(other.Y) && 
				Delay.Equals(other.Delay))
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
					"X: " + X + Environment.NewLine +
					"Y: " + Y + Environment.NewLine +
					"Delay: " + Delay;
		}
	}
}
