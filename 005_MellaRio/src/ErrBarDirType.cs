internal enum ErrBarDirType
{
	/// <summary>
	/// Error bar orientations, where Both is the zero default.
	/// </summary>
	Both,
	Horizontal,
	Vertical
}
