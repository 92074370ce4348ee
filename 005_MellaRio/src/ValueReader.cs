/// <summary>
/// A third delegate type with the byte-code-and-position signature, kept separate from ValueHandler
/// and ValueProcessor.
/// </summary>
internal delegate int ValueReader(byte code, long position);
