/// <summary>
/// Three marker shapes: None 0, Square 1, Circle 2.
/// </summary>
internal enum MarkerShape
{
	None,
	Square,
	Circle
}
