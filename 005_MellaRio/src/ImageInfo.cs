/// <summary>
/// Holds an image's name, MIME type, location and raw bytes.
/// </summary>
internal class ImageInfo
{
    internal string name;
    internal string mimeType;
    internal string location;
    internal byte[] data;

    public ImageInfo()
    {
    }
}
