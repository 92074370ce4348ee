/// <summary>
/// Returns an int for a byte code, a long position and an item whose type derives from
/// ChartElement.
/// </summary>
internal delegate int ConstrainedValueHandler<T>(byte code, long position, T item) where T : ChartElement;
