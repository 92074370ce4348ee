/// <summary>
/// Single bits 1 to 64, plus 63 = 1|2|4|8|16|32, the first six bits together. Code64 lies outside
/// Code63.
/// </summary>
internal enum PermissionFlags2
{
	Code8 = 8,
	Code16 = 16,
	Code32 = 32,
	Code1 = 1,
	Code2 = 2,
	Code4 = 4,
	Code63 = 63,
	Code64 = 64
}
