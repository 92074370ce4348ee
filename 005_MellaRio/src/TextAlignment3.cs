/// <summary>
/// A cell's text alignment, horizontal or vertical, as the cell styles, readers, writers and text
/// layout name it. General to Distributed are the horizontal codes 0 to 7 of the file format
/// (RecordCodeLookup.ResolveValueKind maps the vertical codes onto Top, Center, Bottom, Justify and
/// Distributed); None is 9, the value the alignment writer skips.
/// </summary>
internal enum TextAlignment3
{
	General = 0,
	Left = 1,
	Center = 2,
	Right = 3,
	Fill = 4,
	Justify = 5,
	CenterAcrossSelection = 6,
	Distributed = 7,
	Top = 8,
	None = 9,
	Bottom = 10,
	Overflow = 11,
	LeftIndent = 12,
	Default = General,
	CenterAcross = CenterAcrossSelection,
}
