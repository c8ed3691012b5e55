using System;
using System.Runtime.Serialization;

namespace Contract.MacroLib
{
	/// <summary>
	/// Mouse button event represents a mouse button press or release.
	/// </summary>
	[Serializable]
	[DataContract]
	public class MouseButtonEvent : ICloneable, IEquatable<MouseButtonEvent>
	{
		/// <summary>
		/// Specifies which button has been pressed
		/// </summary>
		[DataMember(Order = 1, IsRequired = true)]
		public ushort MouseButton { get; set; }

		/// <summary>
		/// Indicates whether the button was pressed or released
		/// </summary>
		[DataMember(Order = 2, IsRequired = true)]
		public ushort State { get; set; }

		/// <summary>
		/// Create a new mouse button event
		/// </summary>
		public MouseButtonEvent()
		{
			// Button 0 is what HasValue treats as no button.
			MouseButton = 0;
			State = 0;
		}

		/// <summary>
		/// Explicit implementation so callers on MouseButtonEvent get the typed Clone below.
		/// </summary>
		object ICloneable.Clone()
		{
			return Clone();
		}

		/// <summary>
		/// Create a copy of this object
		/// </summary>
		public MouseButtonEvent Clone()
		{
			return this.Copy();
		}

		/// <summary>
		/// Checks to see if this class contains data
		/// </summary>
		/// <returns>Returns true if data is present</returns>
		public bool HasValue()
		{
			// Only the button decides presence; a State with button 0 still counts as no data.
			return !MouseButton.Equals(0);
		}

		/// <summary>
		/// Returns the object's hash value
		/// </summary>
		/// <returns>Returns object hash value</returns>
		public override int GetHashCode()
		{
			// For example, button 1 and State 0 give (1653 + 1) * 87 + 0 = 143898.
			return unchecked(	19 *
								87 +
								MouseButton.GetHashCode()) *
								87 +
								State.GetHashCode();
		}

		/// <summary>
		/// Returns true if this object is equal to the passed object
		/// </summary>
		/// <param name="obj">Object to compare</param>
		/// <returns>Returns true if both objects are the same</returns>
		public override bool Equals(object obj)
		{
			MouseButtonEvent event2 = obj as MouseButtonEvent;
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
		public bool Equals(MouseButtonEvent other)
		{
			// Equality uses the same two fields as the hash, so equal events always hash alike.
			if (other != null &&
				MouseButton.Equals( other.MouseButton ) &&
				State.Equals(other.State))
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
			return	"MouseButton: " + MouseButton + Environment.NewLine +
					"State: " + State;
		}
	}
}
