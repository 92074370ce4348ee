using System.IO;
using System.Net;
using System.Reflection;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class ResourceLoader
{
    internal static byte[] LoadPackedResource18()
    {
        Stream stream = OpenManifestStream(RecordTableEnumerator.b("", 18));
        return StreamBytesReader.kbu(stream, true);
    }

    internal static byte[] LoadPackedResource10()
    {
        Stream stream = OpenManifestStream(RecordTableEnumerator.b("", 10));
        return StreamBytesReader.kbu(stream, true);
    }

    internal static byte[] LoadPackedResource2()
    {
        Stream stream = OpenManifestStream(RecordTableEnumerator.b("", 2));
        return StreamBytesReader.kbu(stream, true);
    }

    public static Stream OpenDefaultResourceStream()
    {
        return OpenManifestStream(RecordTableEnumerator.b("", 4));
    }

    public static byte[] ReadResourceBytes()
    {
        using (Stream stream = OpenDefaultResourceStream())
        {
            return StreamBytesReader.kbu(stream, false);
        }
    }

    internal static Stream OpenManifestStream(string resourceName)
    {
        return Assembly.GetCallingAssembly().GetManifestResourceStream(resourceName);
    }

    internal static Stream DownloadToMemoryStream(string url)
    {
        WebRequest request = WebRequest.Create(url);
        WebResponse response = request.GetResponse();
        MemoryStream memory = new MemoryStream();
        using (Stream responseStream = response.GetResponseStream())
        {
            BitFlagsHelper.aotx(responseStream, memory);
        }
        memory.Position = 0L;
        return memory;
    }
}
