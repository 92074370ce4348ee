/// <summary>
/// Three vertical alignments: Top 0, Middle 1, Bottom 2.
/// </summary>
internal enum VAlignment2
{
	Top,
	Middle,
	Bottom
}
