using System.Runtime.Serialization;

namespace Contract.MacroLib
{
	/// <summary>
	/// The values of MacroEvent.Type: each names the sub-event that MacroEvent carries and
	/// serializes for that type (see the ShouldSerialize methods in MacroEvent.cs).
	/// </summary>
	[DataContract]
	public enum MacroEventType : uint
	{
		[EnumMember]
		Invalid = 0,
		[EnumMember]
		KeyEvent = 1,
		[EnumMember]
		MouseEvent = 2,
		[EnumMember]
		MouseMovement = 3,
		[EnumMember]
		Text = 4,
		[EnumMember]
		Command = 5,
		[EnumMember]
		Loop = 6,
		[EnumMember]
		MacroGroup = 7,
	}
}
