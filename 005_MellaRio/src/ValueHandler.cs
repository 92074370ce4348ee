/// <summary>
/// Takes a byte code and a long position and returns an int, with no item argument.
/// </summary>
internal delegate int ValueHandler(byte code, long position);
