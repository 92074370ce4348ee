/*
 * Reads data from the calling assembly's manifest resources and fetches data over the network into
 * memory. The three Load methods and OpenEmbeddedStream get their resource names from
 * RecordTableEnumerator.b. OpenEmbeddedStream and LoadEmbeddedBytesFirst use the same name, and
 * ReadAllBytes reads that stream and disposes it itself. DownloadToStream buffers a whole response
 * in a MemoryStream.
 */
using System;
using System.IO;
using System.Reflection;
using System.Net;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio;

internal partial class ResourceLoader
{
    // Methods
    internal static byte[] LoadEmbeddedBytesFirst()
    {
        return StreamHelper.ReadStreamBytes(ResourceLoader.GetEmbeddedResourceStream(RecordTableEnumerator.b("", 3)), true);
    }

    internal static byte[] LoadEmbeddedBytesSecond()
    {
        return StreamHelper.ReadStreamBytes(ResourceLoader.GetEmbeddedResourceStream(RecordTableEnumerator.b("", 11)), true);
    }

    internal static byte[] LoadEmbeddedBytesThird()
    {
        return StreamHelper.ReadStreamBytes(ResourceLoader.GetEmbeddedResourceStream(RecordTableEnumerator.b("", 14)), true);
    }

    public static Stream OpenEmbeddedStream()
    {
        return ResourceLoader.GetEmbeddedResourceStream(RecordTableEnumerator.b("", 3));
    }

    public static byte[] ReadAllBytes()
    {
        byte[] buffer;
        Stream manifestResourceStream = ResourceLoader.OpenEmbeddedStream();
        try
        {
            // Passes false to ReadStreamBytes, where the Load methods pass true; here the finally
            // block disposes the stream.
            buffer = StreamHelper.ReadStreamBytes(manifestResourceStream, false);
        }
        finally
        {
            if (manifestResourceStream != null)
            {
                ((IDisposable)manifestResourceStream).Dispose();
            }
        }
        return buffer;
    }

    internal static Stream GetEmbeddedResourceStream(string resourceName)
    {
        // GetCallingAssembly resolves to the assembly of the code that called this method, and
        // GetManifestResourceStream returns null when no resource has the given name.
        return Assembly.GetCallingAssembly().GetManifestResourceStream(resourceName);
    }

    internal static Stream DownloadToStream(string url)
    {
        WebRequest request = WebRequest.Create(url);
        WebResponse response = request.GetResponse();
        MemoryStream stream = new MemoryStream();
        Stream responseStream = response.GetResponseStream();
        try
        {
            // aous receives the response stream and the memory buffer; the response stream is
            // disposed afterwards even if that call throws.
            BitFlagHelper3.aous(responseStream, stream);
        }
        finally
        {
            if (responseStream != null)
            {
                ((IDisposable)responseStream).Dispose();
            }
        }
        // Rewinds the buffer so the caller reads the downloaded bytes from the start.
        stream.Position = 0L;
        return stream;
    }
}
