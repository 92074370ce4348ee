/// <summary>
/// Seven sequential codes from 0. The numbers are compared, so keep them fixed.
/// </summary>
internal enum SeverityLevel
{
	Code0 = 0,
	Code1 = 1,
	Code2 = 2,
	Code3 = 3,
	Code4 = 4,
	Code5 = 5,
	Code6 = 6
}
