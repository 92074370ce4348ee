/// <summary>
/// CodeMinus1 is -1, so the underlying type must stay signed.
/// </summary>
internal enum LayoutDirection
{
	Code3 = 3,
	Code2 = 2,
	CodeMinus1 = -1,
	Code4 = 4,
	Code0 = 0,
	Code5 = 5,
	Code1 = 1
}
