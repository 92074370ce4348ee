namespace MellaRio
{
	/// <summary>
	/// The style of a line: a cell border (None to SlantedDashDot, the numbers a BIFF XF record stores
	/// them with) or a drawing / chart line (the others).
	/// </summary>
	public enum LineStyleType
	{
		None = 0,
		Thin = 1,
		Medium = 2,
		Dashed = 3,
		Dotted = 4,
		Thick = 5,
		Double = 6,
		Hair = 7,
		MediumDashed = 8,
		DashDot = 9,
		MediumDashDot = 10,
		DashDotDot = 11,
		MediumDashDotDot = 12,
		SlantedDashDot = 13,
		Solid = 14,
		LineSingle = 15,
		DottedRound = 16,
		HiLow = 17,
		LineThinThin = 18,
		LineThinThick = 19,
		LineThickThin = 20,
		LineThickBetweenThin = 21
	}
}
