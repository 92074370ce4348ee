/// <summary>
/// The parts of an encoded file path of an external reference (the virtual path of MS-XLS): the
/// directory and volume marks are the control characters FilePath writes into the path (ToChar),
/// and None, Internal, External and AddIn tell what the path names.
/// </summary>
internal enum AttributeFlags2
{
	None = 0,
	Volume = 1,
	SameVolume = 2,
	DownDirectory = 3,
	UpDirectory = 4,
	StartupDirectory = 6,
	AltStartupDirectory = 7,
	LibraryDirectory = 8,
	Internal = 9,
	External = 10,
	AddIn = 11
}
