/// <summary>
/// Cell value kinds numbered from zero, with Unknown fixed at 100.
/// </summary>
internal enum XCT
{
	Empty,
	Number,
	String,
	Boolean,
	Error,
	Date,
	Blank,
	Formula,
	Array,
	Reference,
	Unknown = 100
}
