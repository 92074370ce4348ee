internal enum ErrMasterType
{
	/// <summary>
	/// Function category codes with gaps. None is -1, Commands is 9 and Customizing is 11, and
	/// Forecast 25 comes after Dynamic 24.
	/// </summary>
	None = -1,
	Financial,
	DateTime,
	MathTrig,
	Statistical,
	Lookup,
	Database,
	Text,
	Logical,
	Information,
	Commands,
	Customizing = 11,
	MacroControl,
	DdeExternal = 14,
	UserDefined,
	Engineering,
	Cube,
	Compatibility,
	Web = 19,
	Analysis,
	Forecast = 25,
	Dynamic = 24,
	Lambda = 30,
	Reserved = 29
}
