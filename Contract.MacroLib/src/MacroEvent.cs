using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ComponentModel;

namespace Contract.MacroLib
{
	/// <summary>
	/// Macro event represents a single event of the macro, it may contain KeyBoard, MouseButton,
	/// MouseMove, Text, and Command data.
	/// </summary>
	[Serializable]
	[DataContract]
	public class MacroEvent : ICloneable, IEquatable<MacroEvent>
	{
		/// <summary>
		/// Specifies the type this event represents
		/// </summary>
		[DataMember(Order = 1)]
		[DefaultValue(0)]
		public uint Type { get; set; }

		/// <summary>
		/// Specifies the delay from when the macro will be ran and the current time
		/// </summary>
		[DataMember(Order = 2)]
		[DefaultValue(0)]
		public uint Delay { get; set; }

		/// <summary>
		/// Represents a keyboard event see KeyBoardEvent.cs for more details.
		/// </summary>
		[DataMember(Order = 3)]
		public KeyBoardEvent KeyEvent { get; set; }
		/// <summary>
		/// Type codes 1 to 7 select which sub-event is written: 1 key, 2 mouse button, 3 movement,
		/// 4 text, 5 command, 6 loop, 7 macro group. Others are left out when their type differs or
		/// they hold no data.
		/// </summary>
		public bool ShouldSerializeKeyEvent() { return ( Type == 1 && (KeyEvent?.HasValue() ?? false )); }


		/// <summary>
		/// Represents a mouse button event see MouseButtonEvent.cs for more details.
		/// </summary>
		[DataMember(Order = 4)]
		public MouseButtonEvent MouseEvent { get; set; }
		public bool ShouldSerializeMouseEvent() { return ( Type == 2 && (MouseEvent?.HasValue() ?? false )); }



		/// <summary>
		/// Represents a mouse move event see MouseMovementEvent.cs for more details.
		/// </summary>
		[DataMember(Order = 5)]
		public List<MouseMovementEvent> MouseMovement { get; set; }
		/// <summary>
		/// MouseMovement must not be null here, or Count throws; an empty list is not written.
		/// </summary>
		public bool ShouldSerializeMouseMovement() { return (Type == 3 && MouseMovement.Count > 0); }


		/// <summary>
		/// Represents a text event see TextEvent.cs for more details.
		/// </summary>
		[DataMember(Order = 6)]
		public TextEvent Text { get; set; }
		public bool ShouldSerializeText() { return (Type == 4 && (Text?.HasValue() ?? false )); }


		/// <summary>
		/// Represents a command event see CommandEvent.cs for more details.
		/// </summary>
		[DataMember(Order = 7)]
		public CommandEvent Command { get; set; }
		public bool ShouldSerializeCommand() { return (Type == 5 && (Command?.HasValue() ?? false )); }


		/// <summary>
		/// Represents a loop event see LoopEvent.cs for more details.
		/// </summary>
		[DataMember(Order = 8)]
		public LoopEvent Loop { get; set; }
		public bool ShouldSerializeLoop() { return (Type == 6 && (Loop?.HasValue() ?? false )); }


		/// <summary>
		/// Macro group
		/// </summary>
		[DataMember(Order = 9)]
		public MacroGroupEvent MacroGroup { get; set; }
		public bool ShouldSerializeMacroGroup() { return (Type == 7 && (MacroGroup?.HasValue() ?? false )); }


		/// <summary>
		/// Create a new macro event
		/// </summary>
		public MacroEvent()
		{
			// Every sub-event starts as an empty instance so Equals, GetHashCode and ToString can
			// call into them without null checks.
			Type = 0;
			Delay = 0;
			KeyEvent = new KeyBoardEvent();
			MouseEvent = new MouseButtonEvent();
			MouseMovement = new List<MouseMovementEvent>();
			Text = new TextEvent();
			Command = new CommandEvent();
			Loop = new LoopEvent();
			MacroGroup = new MacroGroupEvent();
		}

		/// <summary>
		/// Explicit implementation so callers on MacroEvent get the typed Clone below.
		/// </summary>
		object ICloneable.Clone()
		{
			return Clone();
		}

		/// <summary>
		/// Create a copy of this object
		/// </summary>
		public MacroEvent Clone()
		{
			return this.Copy();
		}

		/// <summary>
		/// Returns the object's hash value
		/// </summary>
		/// <returns>Returns object hash value</returns>
		public override int GetHashCode()
		{
			// MouseMovement is left out of the hash. Equal events still hash alike because Equals
			// compares a superset of these fields.
			return unchecked((((((((	19 *
									87 +
									Type.GetHashCode()) *
									87 +
									Delay.GetHashCode()) *
									87 +
									KeyEvent.GetHashCode()) *
									87 +
									MouseEvent.GetHashCode()) *
									87 +
									Text.GetHashCode()) *
									87 +
									Command.GetHashCode()) *
									87 +
									Loop.GetHashCode()) *
									87 +
									MacroGroup.GetHashCode());
		}

		/// <summary>
		/// Returns true if this object is equal to the passed object
		/// </summary>
		/// <param name="obj">Object to compare</param>
		/// <returns>Returns true if both objects are the same</returns>
		public override bool Equals(object obj)
		{
			MacroEvent event2 = obj as MacroEvent;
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
		public bool Equals(MacroEvent other)
		{
			// Movements must match element by element and in the same order; a different count is
			// unequal at once.
			if (other != null)
			{
				if (MouseMovement.Count.Equals(other.MouseMovement.Count))
				{
					for (int i = 0; i < MouseMovement.Count; i++)
					{
						if (!MouseMovement[i].Equals(other.MouseMovement[i]))
						{
							return false;
						}
					}
				}
				else
				{
					return false;
				}
			}

			// A null other skips the list check above and fails here. Each sub-event must be
			// non-null on this side.
			if (	other != null &&
					Type.Equals(other.Type) &&
					Delay.Equals(other.Delay) &&
					KeyEvent.Equals(other.KeyEvent) &&
					MouseEvent.Equals(other.MouseEvent) && 
					Text.Equals(other.Text) &&
					Command.Equals(other.Command) &&
					Loop.Equals(other.Loop) &&
					MacroGroup.Equals(other.MacroGroup) )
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
			// Each movement is shown through its own ToString, one per line.
			string eventString = string.Join(Environment.NewLine, MouseMovement);

			return  "Type: " + Type + Environment.NewLine +
					"Delay: " + Delay + Environment.NewLine +
					"KeyEvent: " + KeyEvent + Environment.NewLine +
					"MouseEvent: " + MouseEvent + Environment.NewLine +
					"MouseMovement: " + eventString + Environment.NewLine +
					"Text: " + Text + Environment.NewLine +
					"Command: " + Command + Environment.NewLine +
					"Loop: " + Loop + Environment.NewLine +
					"MacroGroup: " + MacroGroup;
		}
	}
}
