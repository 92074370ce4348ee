internal enum FunctionCategory
{
	/// <summary>
	/// Function category codes, numbered the same way as ErrMasterType. None is -1, Customizing
	/// jumps to 11, and Lambda 30 follows Reserved 29.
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
	Reserved = 29,
}
