using System;
using System.Runtime.Serialization;

namespace Contract.MacroLib
{
	/// <summary>
	/// Text event holds the text that will be typed when this event is executed
	/// </summary>
	[Serializable]
	[DataContract]
	public class TextEvent : ICloneable, IEquatable<TextEvent>
	{
		/// <summary>
		/// Text that will be typed
		/// </summary>
		[DataMember(Order = 1, IsRequired = true)]
		public string Text { get; set; }

		/// <summary>
		/// Create a new text event
		/// </summary>
		public TextEvent()
		{
			// IsRequired makes the data contract serializer reject input without Text, but
			// constructors are not run on reading.
			Text = String.Empty;
		}

		/// <summary>
		/// Explicit implementation so callers on TextEvent get the typed Clone below.
		/// </summary>
		object ICloneable.Clone()
		{
			return Clone();
		}

		/// <summary>
		/// Create a copy of this object
		/// </summary>
		public TextEvent Clone()
		{
			return this.Copy();
		}

		/// <summary>
		/// Checks to see if this class contains data
		/// </summary>
		/// <returns>Returns true if data is present</returns>
		public bool HasValue()
		{
			// An empty string counts as no data, so ShouldSerializeText in MacroEvent leaves this
			// event out.
			return !Text.Equals(String.Empty);
		}

		/// <summary>
		/// Returns the object's hash value
		/// </summary>
		/// <returns>Returns object hash value</returns>
		public override int GetHashCode()
		{
			// The hash is the seed 1653 plus the text's hash.
			return unchecked(	19 *
								87 +
								Text.GetHashCode());
		}

		/// <summary>
		/// Returns true if this object is equal to the passed object
		/// </summary>
		/// <param name="obj">Object to compare</param>
		/// <returns>Returns true if both objects are the same</returns>
		public override bool Equals(object obj)
		{
			TextEvent event2 = obj as TextEvent;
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
		public bool Equals(TextEvent other)
		{
			// Text must not be null here, or this call throws; the comparison is ordinal and
			// case-sensitive.
			return	other != null && 
					Text.Equals(other.Text);
		}

		/// <summary>
		/// Returns a string represention of this object
		/// </summary>
		/// <returns>String representation</returns>
		public override string ToString()
		{
			return  "Text: " + Text;
		}
	}
}
