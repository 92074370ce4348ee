/// <summary>
/// Integer values zero, one, two and eight; three through seven are skipped.
/// </summary>
internal enum SizeKind
{
	Value0 = 0,
	Value1 = 1,
	Value2 = 2,
	Value8 = 8
}
