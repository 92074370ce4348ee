namespace MellaRio
{
	/// <summary>
	/// The fill pattern of a cell: the numbers a BIFF XF record stores (None to Percent05), then the
	/// fills that only the newer formats know.
	/// </summary>
	public enum ExcelPatternType
	{
		None = 0,
		Solid = 1,
		Percent50 = 2,
		Percent75 = 3,
		Percent25 = 4,
		DarkHorizontal = 5,
		DarkVertical = 6,
		DarkDownwardDiagonal = 7,
		DarkUpwardDiagonal = 8,
		ForwardDiagonal = 9,
		Percent70 = 10,
		Horizontal = 11,
		Vertical = 12,
		LightDownwardDiagonal = 13,
		LightUpwardDiagonal = 14,
		Angle = 15,
		Percent60 = 16,
		Percent10 = 17,
		Percent05 = 18,
		Gradient = 19
	}
}
