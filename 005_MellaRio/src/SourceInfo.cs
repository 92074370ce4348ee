// ReSharper disable InconsistentNaming

internal class SourceInfo
{
	/// <summary>
	/// Plain data holder with no behaviour; every field stays null until assigned.
	/// </summary>
	internal CellEntry5 Header;

	internal string Caption;

	internal string Format;

	internal string Kind;
}
