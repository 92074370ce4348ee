internal enum BiffRecordType
{
	/// <summary>
	/// Sheet and substream kinds with explicit, unordered codes. None is 0 and Unknown is 255.
	/// </summary>
	Globals = 1,
	VbModule = 6,
	Worksheet = 7,
	Chart = 8,
	MacroSheet = 9,
	Workspace = 11,
	Dialog = 12,
	Table = 17,
	Pivot = 13,
	Scenario = 14,
	Module = 5,
	Query = 15,
	Style = 16,
	None = 0,
	Unknown = 255,
	Shape = 20,
	Picture = 21,
	Comment = 22,
	Extended = 30,
}
