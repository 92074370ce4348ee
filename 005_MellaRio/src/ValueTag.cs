/// <summary>
/// What a <see cref="FormatPart"/> holds, and what a number-format section writer (ValueWriterBase's
/// version, the one that takes a ValueDescriptor) reports as its <c>Encoding</c>: Formatted while no section
/// has written the result yet (the state a cleared result starts in), then the kind of text written. The
/// hashed members are named as their callers name them.
/// </summary>
internal enum ValueTag
{
	Formatted,
	Text,
	Literal,
	DateTime,
	ᜁ,
	ᜂ,
	ᜃ,
	ᜇ
}
