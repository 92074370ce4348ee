/// <summary>
/// Five sequential codes from 0. The numbers are compared, so keep them fixed.
/// </summary>
internal enum TimeUnit4
{
	Code0 = 0,
	Code1 = 1,
	Code2 = 2,
	Code3 = 3,
	Code4 = 4
}
