/// <summary>
/// Logical operators numbered from 1: And 1, Or 2, Not 3.
/// </summary>
internal enum RegLogic
{
	And = 1,
	Or,
	Not
}
