/// <summary>
/// Four integer edge offsets, left, top, right and bottom, all zero by default.
/// </summary>
internal struct Padding2
{
	internal int Left;

	internal int Top;

	internal int Right;

	internal int Bottom;
}
