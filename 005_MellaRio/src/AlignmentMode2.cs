/// <summary>
/// Written from its callers, which use it for several settings: the reading order of a cell's
/// text (Context 0, LeftToRight 1, RightToLeft 2: the values the alignment records store), the fill
/// mode of a line (None, Solid, Gradient), an orientation (Horizontal, Vertical) and a few
/// placement modes.
/// </summary>
internal enum AlignmentMode2
{
	Context = 0,
	LeftToRight = 1,
	RightToLeft = 2,
	None,
	Solid,
	Gradient,
	Horizontal,
	Vertical,
	Manual,
	Custom,
	Centered,
	Center,
	AutomaticExceptTables
}
