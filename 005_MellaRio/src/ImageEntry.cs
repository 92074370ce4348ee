/*
 * Holds one image's bytes with its generated file name and string id.
 */
using System.Drawing.Imaging;

internal class ImageEntry
{
    internal byte[] Data;

    internal string FileName;

    internal string Location;

    internal object Tag = null;
}
