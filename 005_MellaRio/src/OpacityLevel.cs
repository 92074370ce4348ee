/// <summary>
/// Codes start at 1, so default(OpacityLevel) is 0 and has no name.
/// </summary>
internal enum OpacityLevel
{
	Code1 = 1,
	Code2 = 2,
	Code3 = 3
}
