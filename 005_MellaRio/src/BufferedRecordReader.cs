/// <summary>
/// Adds no behavior of its own; its constructor only forwards source and parent to the base class.
/// </summary>
internal class BufferedRecordReader : XfCollection {
    internal BufferedRecordReader(BufferSource source, object parent) : base(source, parent) {
    }
}
