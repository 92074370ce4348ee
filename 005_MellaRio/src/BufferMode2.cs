/// <summary>
/// Code3 equals Code1 | Code2, and 4 and 8 are single bits. Keep values fixed.
/// </summary>
internal enum BufferMode2
{
	Code0 = 0,
	Code1 = 1,
	Code2 = 2,
	Code3 = 3,
	Code4 = 4,
	Code8 = 8
}
