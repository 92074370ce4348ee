/// <summary>
/// Cell text style choices: normal, bold, italic, underline or strikeout.
/// </summary>
internal enum CellStyleKind
{
	Normal,
	Bold,
	Italic,
	Underline,
	Strikeout
}
