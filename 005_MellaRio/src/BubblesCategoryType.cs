internal enum BubblesCategoryType
{
	/// <summary>
	/// How bubble sizes are read: as area (0) or width (1).
	/// </summary>
	Area,
	Width
}
