internal enum HAlignment2
{
	/// <summary>
	/// Three horizontal alignments: Left 0, Center 1, Right 2.
	/// </summary>
	Left,
	Center,
	Right
}
