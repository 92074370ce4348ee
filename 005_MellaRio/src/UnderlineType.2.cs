/// <summary>
/// Underline styles, from None 0 to Words 9.
/// </summary>
internal enum UnderlineType
{
	None,
	Single,
	Double,
	Dotted,
	Dashed,
	DotDash,
	DotDotDash,
	Thick,
	Wave,
	Words
}
