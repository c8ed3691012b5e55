using System;
using System.Runtime.Serialization;
using System.ComponentModel;

namespace Contract.MacroLib
{
	/// <summary>
	/// Macro shortcut represents a key code together with its modifiers.
	/// </summary>
	[Serializable]
	[DataContract]
	public class MacroShortcut : ICloneable, IEquatable<MacroShortcut>
	{
		/// <summary>
		/// Key code
		/// </summary>
		[DataMember(Order = 1)]
		[DefaultValue(0)]
		public int KeyCode { get; set; }

		/// <summary>
		/// Specifys the modifiers which are commonly tied to shortcuts
		/// </summary>
		[DataMember(Order = 2)]
		[DefaultValue(0)]
		public int Modifier { get; set; }

		/// <summary>
		/// Determines if this event happened on the extended keyboard such as numeric keypad
		/// </summary>
		[DataMember(Order = 3)]
		[DefaultValue(false)]
		public bool IsExtended { get; set; }

		/// <summary>
		/// Create a new macro shortcut
		/// </summary>
		public MacroShortcut()
		{
			// Zero key code, zero modifier and not extended is the empty shortcut.
			KeyCode = 0;
			Modifier = 0;
			IsExtended = false;
		}

		/// <summary>
		/// Explicit implementation so callers on MacroShortcut get the typed Clone below.
		/// </summary>
		object ICloneable.Clone()
		{
			return Clone();
		}

		/// <summary>
		/// Create a copy of this object
		/// </summary>
		public MacroShortcut Clone()
		{
			return this.Copy();
		}

		/// <summary>
		/// Returns the object's hash value
		/// </summary>
		/// <returns>Returns object hash value</returns>
		public override int GetHashCode()
		{
			// Seed 1653, then multiply by 87 before adding each field, so the same values in
			// different fields give different hashes.
			return unchecked(((	19 *
								87 +
								KeyCode.GetHashCode()) *
								87 +
								Modifier.GetHashCode()) *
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
			MacroShortcut event2 = obj as MacroShortcut;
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
		public bool Equals(MacroShortcut other)
		{
			// Equality uses the same three fields as the hash, so equal shortcuts always hash
			// alike.
			if (other != null &&
				KeyCode.Equals(other.KeyCode) &&
				Modifier.Equals(other.Modifier) &&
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
			return	"KeyCode: " + KeyCode + Environment.NewLine +
					"Modifier: " + Modifier + Environment.NewLine +
					"IsExtended: " + IsExtended.ToString();
		}
	}
}
