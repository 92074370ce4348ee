/// <summary>
/// Error codes numbered 2 through 19 with no gaps; zero and one have no name, so the default value
/// of this enum is unnamed.
/// </summary>
internal enum ErrorCode4
{
	Code2 = 2,
	Code3 = 3,
	Code4 = 4,
	Code5 = 5,
	Code6 = 6,
	Code7 = 7,
	Code8 = 8,
	Code9 = 9,
	Code10 = 0xA,
	Code11 = 0xB,
	Code12 = 0xC,
	Code13 = 0xD,
	Code14 = 0xE,
	Code15 = 0xF,
	Code16 = 0x10,
	Code17 = 0x11,
	Code18 = 0x12,
	Code19 = 0x13
}
