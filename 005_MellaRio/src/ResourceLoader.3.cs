/*
 * Supplies embedded manifest resources and downloaded content as streams or byte arrays. Each
 * embedded resource name comes from RecordTableEnumerator.b with a numeric selector.
 * OpenManifestResource looks that name up in its calling assembly. The Read methods turn the
 * stream into bytes with StreamHelper.jjc, and DownloadResourceStream buffers a whole web response
 * in memory.
 */
using MellaRio.Core.Spreadsheet.Collections;

internal partial class ResourceLoader
{
	internal static byte[] ReadPackedResourceTen()
	{
		return StreamHelper.jjc(ResourceLoader.OpenManifestResource(RecordTableEnumerator.b("", 10)), true);
	}

	internal static byte[] ReadPackedResourceEight()
	{
		return StreamHelper.jjc(ResourceLoader.OpenManifestResource(RecordTableEnumerator.b("", 8)), true);
	}

	internal static byte[] ReadPackedResourceOne()
	{
		return StreamHelper.jjc(ResourceLoader.OpenManifestResource(RecordTableEnumerator.b("", 1)), true);
	}

	public static System.IO.Stream OpenDefaultResource()
	{
		return ResourceLoader.OpenManifestResource(RecordTableEnumerator.b("", 15));
	}

	public static byte[] ReadDefaultResourceBytes()
	{
		byte[] bytes;
		using (System.IO.Stream stream = ResourceLoader.OpenDefaultResource())
		{
			// ReadDefaultResourceBytes passes false here, while the other Read methods pass true,
			// and its using block disposes the stream after jjc returns.
			bytes = StreamHelper.jjc(stream, false);
		}
		return bytes;
	}

	internal static System.IO.Stream OpenManifestResource(string resourceName)
	{
		// GetManifestResourceStream returns null when the assembly has no resource with that name.
		return System.Reflection.Assembly.GetCallingAssembly().GetManifestResourceStream(resourceName);
	}

	internal static System.IO.Stream DownloadResourceStream(string url)
	{
		// Copies the entire response body into a MemoryStream and disposes the response stream
		// once the copy ends.
		System.Net.WebRequest webRequest = System.Net.WebRequest.Create(url);
		System.Net.WebResponse response = webRequest.GetResponse();
		System.IO.MemoryStream memoryStream = new System.IO.MemoryStream();
		System.IO.Stream responseStream = response.GetResponseStream();
		using (System.IO.Stream inputStream = responseStream)
		{
			StreamCopier.amzh(inputStream, memoryStream);
		}
		// Rewinds the buffer after the copy, so the caller reads from the first byte and not from
		// the end.
		memoryStream.Position = 0L;
		return memoryStream;
	}
}
