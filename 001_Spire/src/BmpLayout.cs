/// <summary>
/// The layout of a bitmap saved in BMP form, read by BitmapPixels' BMP reader: the file's bytes, the pixel width,
/// the row count, the padded length of a row and the index of the first byte of the top row (rows are stored bottom-up).
/// </summary>
internal struct BmpLayout
{
    internal byte[] ByteArrayData;
    internal int PixelWidth;
    internal int RowsCount;
    internal int PackageLength;
    internal int StartIndex;
}
