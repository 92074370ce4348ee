/// <summary>
/// Axis crossing choices: Auto is 1, so Maximum is 2.
/// </summary>
internal enum IfCrossType
{
	Auto = 1,
	Maximum
}
