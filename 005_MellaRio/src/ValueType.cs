/// <summary>
/// How a value is set: Auto, Fixed or Percent.
/// </summary>
internal enum ValueType
{
	Auto,
	Fixed,
	Percent
}
