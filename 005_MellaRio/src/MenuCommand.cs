/// <summary>
/// Covers 0–18 without gaps, declared out of order. Only the values matter, not the position.
/// </summary>
internal enum MenuCommand
{
	Code9 = 9,
	Code8 = 8,
	Code18 = 18,
	Code17 = 17,
	Code4 = 4,
	Code2 = 2,
	Code3 = 3,
	Code5 = 5,
	Code0 = 0,
	Code7 = 7,
	Code1 = 1,
	Code10 = 10,
	Code16 = 16,
	Code14 = 14,
	Code15 = 15,
	Code11 = 11,
	Code13 = 13,
	Code12 = 12,
	Code6 = 6
}
