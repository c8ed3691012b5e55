using System;
using System.Runtime.Serialization;
using System.ComponentModel;

namespace Contract.MacroLib
{
	/// <summary>
	/// Command event, which represents a command ran by this program
	/// </summary>
	[Serializable]
	[DataContract]
	public class CommandEvent : ICloneable, IEquatable<CommandEvent>
	{
		/// <summary>
		/// Command of this event
		/// </summary>
		[DataMember(Order = 1)]
		[DefaultValue("")]
		public string Command { get; set; }

		/// <summary>
		/// Create a new commandEvent
		/// </summary>
		public CommandEvent()
		{
			// Null is never stored by this constructor, but deserialization does not run
			// constructors, so a missing member can leave Command null.
			Command = String.Empty;
		}

		/// <summary>
		/// Explicit implementation so callers on CommandEvent get the typed Clone below.
		/// </summary>
		object ICloneable.Clone()
		{
			return Clone();
		}

		/// <summary>
		/// Create a copy of this object
		/// </summary>
		public CommandEvent Clone()
		{
			return this.Copy();
		}

		/// <summary>
		/// Checks to see if this class contains data
		/// </summary>
		/// <returns>Returns true if data is present</returns>
		public bool HasValue()
		{
			// An empty command counts as no data, so ShouldSerializeCommand in MacroEvent leaves
			// this event out.
			return !Command.Equals(String.Empty);
		}

		/// <summary>
		/// Returns the object's hash value
		/// </summary>
		/// <returns>Returns object hash value</returns>
		public override int GetHashCode()
		{
			// 19 * 87 is the constant seed 1653, so the hash is 1653 plus the command's hash.
			return unchecked(19 * 87) + Command.GetHashCode();
		}

		/// <summary>
		/// Returns true if this object is equal to the passed object
		/// </summary>
		/// <param name="obj">Object to compare</param>
		/// <returns>Returns true if both objects are the same</returns>
		public override bool Equals(object obj)
		{
			CommandEvent event2 = obj as CommandEvent;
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
		public bool Equals(CommandEvent other)
		{
			// Command must not be null here, or this call throws; a null other returns false
			// first.
			return	other != null &&
					Command.Equals(other.Command);
		}

		/// <summary>
		/// Returns a string represention of this object
		/// </summary>
		/// <returns>String representation</returns>
		public override string ToString()
		{
			return "Command: " + Command;
		}
	}
}
