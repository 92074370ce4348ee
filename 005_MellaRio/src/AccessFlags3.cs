/// <summary>
/// The last value is 0x4000000B, which is 0x40000000 | 8 | 2 | 1. It overlaps Code1, Code2 and
/// Code8.
/// </summary>
internal enum AccessFlags3
{
	Code0 = 0,
	Code1 = 1,
	Code2 = 2,
	Code4 = 4,
	Code8 = 8,
	Code1073741835 = 1073741835
}
