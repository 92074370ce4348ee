/*
 * Static helpers that move bytes between streams and into arrays. CopyStream reads from the
 * current position in 4096-byte chunks until Read returns 0, writing each chunk as it arrives.
 * ReadAllBytes rewinds seekable streams, then reads in one call when Length is nonzero, or copies
 * through a MemoryStream when Length is 0. ReadFileBytes opens a file read-only with read sharing
 * and disposes it even if reading throws.
 */
using System;
using System.IO;

class StreamHelper2
{
    public static void CopyStream(Stream stmRead, Stream stmWrite)
    {
        byte[] buf;
        if (stmRead == null)
            throw new ArgumentNullException("stmRead");
        if (stmWrite == null)
            throw new ArgumentNullException("stmWrite");
        buf = new byte[4096];
        int i = 0;
        while ((i = stmRead.Read(buf, 0, buf.Length)) > 0)
        {
            stmWrite.Write(buf, 0, i);
        }
    }
    internal static byte[] ReadAllBytes(Stream stream, bool closeStream)
    {
        byte[] res = null;
        int length = (int)stream.Length;
        if (length != 0)
        {
            res = new byte[length];
            if (stream.CanSeek)
            {
                stream.Position = 0;
            }
            stream.Read(res, 0, length);
            // closeStream is acted on only in this branch; the zero-length path below leaves the
            // stream open.
            if (closeStream)
            {
                stream.Close();
            }
            return res;
        }
        if (stream.CanSeek)
        {
            stream.Position = 0;
        }
        res = new byte[4096];
        int count = 0;
        MemoryStream ms = new MemoryStream();
        // With Length reported as 0, the data is read until Read returns 0, and the MemoryStream
        // grows to hold whatever arrives.
        while ((count = stream.Read(res, 0, res.Length)) > 0)
        {
            ms.Write(res, 0, count);
        }
        return ms.ToArray();
    }
    internal static byte[] ReadFileBytes(string path)
    {
        FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read);
        byte[] res;
        try
        {
            res = new byte[fs.Length];
            fs.Read(res, 0, res.Length);
        }
        finally
        {
            if (fs != null)
                ((IDisposable)fs).Dispose();
        }
        return res;
    }
}
