namespace Contract.System.PerformanceModeLib
{
	/// <summary>
	/// Explicit values are part of the contract; the numbering has a gap below 3, so keep existing
	/// numbers when adding members.
	/// </summary>
	public enum PerformanceModeType
	{
		Invalid = -1,
		Gaming_Opt = 3,
		VR_Opt = 4,
		Balanced = 5,
		Ultrabook = 6,
		Productivity = 7,
		Gaming = 8,
		// The device's own (on-board) mode, set by 099 when no default file exists.
		OnBoard = 9
	}
}
