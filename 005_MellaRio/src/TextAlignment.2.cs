/// <summary>
/// Byte-backed horizontal text alignments, from Left 0 to General 5.
/// </summary>
internal enum TextAlignment : byte
{
	Left,
	Center,
	Right,
	Justify,
	Distributed,
	General
}
