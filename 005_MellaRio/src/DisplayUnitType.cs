internal enum DisplayUnitType
{
	/// <summary>
	/// Axis display units. Millions follows HundredThousands = 4 and so is 5.
	/// </summary>
	TenMillions = 6,
	Thousands = 2,
	Hundreds = 1,
	HundredThousands = 4,
	Millions,
	Billions = 8,
	TenThousands = 3,
	HundredMillions = 7,
	None = 0,
	Trillions = 9
}
