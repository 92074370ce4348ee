internal enum GridlineKind
{
	/// <summary>
	/// Chart gridline choices by major or minor rank and by direction.
	/// </summary>
	None,
	Major,
	Minor,
	MajorAndMinor,
	Horizontal,
	Vertical,
	Depth,
	All
}
