/// <summary>
/// Holds a double value with an integer count, both zero in a default instance.
/// </summary>
internal struct Measurement
{
	internal double Value;

	internal int Count;
}
