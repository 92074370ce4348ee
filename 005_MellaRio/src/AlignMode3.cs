/// <summary>
/// Values are compared as numbers; default is Code0. Keep them fixed.
/// </summary>
internal enum AlignMode3
{
	Code0 = 0,
	Code1 = 1,
	Code2 = 2
}
