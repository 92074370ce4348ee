using System.IO;

/// <summary>
/// Base of objects that can be written into a stream.
/// </summary>
internal abstract class StreamSerializer
{
    #region Internal methods
    internal abstract void WriteTo(RecordWriter writer);

    /// <summary>
    /// Writes the object into a new memory stream.
    /// </summary>
    internal MemoryStream SerializeToStream()
    {
        // The stream is returned positioned at its end, so a caller must seek to zero before
        // reading it back.
        MemoryStream ms = new MemoryStream();
        RecordWriter writer = new RecordWriter(ms);
        // The writer is neither flushed nor disposed here, so WriteTo must leave all data in the
        // stream itself.
        WriteTo(writer);
        return ms;
    }
    #endregion Internal methods
}
