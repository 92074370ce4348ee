// GuidConverter: a GUID from the first 16 bytes of a picture record's data (its unique id). Written from its caller.
using System;

internal static class GuidConverter
{
    internal static Guid FromBytes(byte[] data)
    {
        if (data.Length == 16)
        {
            return new Guid(data);
        }
        byte[] bytes = new byte[16];
        Array.Copy(data, bytes, Math.Min(16, data.Length));
        return new Guid(bytes);
    }
}
