/// <summary>
/// It has the same signature as ValueHandler but is a distinct delegate type, and the two do not
/// convert implicitly.
/// </summary>
internal delegate int ValueProcessor(byte code, long position);
