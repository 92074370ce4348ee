/// <summary>
/// The unconstrained counterpart of ConstrainedValueHandler: it takes any T item with a byte code
/// and position and returns an int.
/// </summary>
internal delegate int GenericValueHandler<T>(byte code, long position, T item);
