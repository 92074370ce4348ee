/// <summary>
/// Marker setting, either None (0) or Auto (1).
/// </summary>
internal enum MarkerType
{
	None,
	Auto
}
