// ComObjectStream calls the COM stream's methods by their IStream names (Read, Write, Seek,
// SetSize, Commit); IComStream declares them as ReadBytes, WriteBytes, SeekPosition, SetStreamSize
// and CommitChanges. Each name here hands on to the declared method.
internal static class IComStreamNames
{
    internal static int Read(this IComStream stream, byte[] buffer, uint count, ref uint bytesRead) => stream.ReadBytes(buffer, count, ref bytesRead);

    internal static int Write(this IComStream stream, byte[] buffer, uint count, ref uint bytesWritten) => stream.WriteBytes(buffer, count, ref bytesWritten);

    internal static int Seek(this IComStream stream, long offset, System.IO.SeekOrigin origin, out long newPosition) => stream.SeekPosition(offset, origin, out newPosition);

    internal static int SetSize(this IComStream stream, ulong size) => stream.SetStreamSize(size);

    internal static int Commit(this IComStream stream, uint flags) => stream.CommitChanges(flags);
}
