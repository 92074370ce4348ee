/*
 * Identifies image formats from their leading bytes, reads pixel size and resolution from image
 * headers, and builds or rewrites raw BMP and WMF byte layouts, alongside GDI+ helpers for
 * drawing, saving and resizing. Detection funnels through DetectFormatFromBytes, which runs its
 * signature tests in a fixed order and returns the first match. LoadPictureFromBytes passes that
 * result to DecodePicture, which dispatches to a per-format header reader that returns a
 * DpiRectangle. The JPEG reader walks markers and hands density segments to the JFIF and Exif
 * helpers, which share its stream and must leave it at the next marker. DefaultDpi is shared
 * mutable state used wherever a format gives no resolution.
 */
using System.Drawing.Imaging;
using System.IO;
using System.Drawing;
using System;
using System.Drawing.Drawing2D;
using System.Text;

/// <summary>
/// Provides static necessary functions to test and work on images
/// </summary>
internal class BitmapFactory
{
    /// <summary>
    /// Divides a pixels-per-meter value to get dots per inch; for example 3780 / 39.37 is about
    /// 96.01.
    /// </summary>
    private const double InchesPerMeter = 39.37007874015748;

    /// <summary>
    /// WMF record function numbers written by EncodeWmfBitmap and CreateBlankWmf; each record's
    /// function word is one of these.
    /// </summary>
    private const int META_SAVEDC = 0x001E;
    private const int META_SETMAPMODE = 0x0103;
    private const int META_SETSTRETCHBLTMODE = 0x0107;
    private const int META_RESTOREDC = 0x0127;
    private const int META_SETWINDOWORG = 0x020B;
    private const int META_SETWINDOWEXT = 0x020C;
    private const int META_DIBSTRETCHBLT = 0x0B41;

    /// <summary>
    /// Public and mutable, so changing it alters the fallback resolution for every later load and
    /// every bitmap made by CreateDpiBitmap.
    /// </summary>
    public static float DefaultDpi = 96f;

    /// <summary>
    /// Private constructor: the class only exposes static members and is never instantiated.
    /// </summary>
    private BitmapFactory()
    { }

    #region Identifying image functions

    public static ImageFormat2 DetectFormatFromPath(string path)
    {
        // The stream is disposed when detection returns, so only the detected format leaves this
        // method.
        using (Stream binaryStream = UriHelper.OpenFileStream(path))
        {
            return DetectFormatFromStream(binaryStream);
        }
    }

    /// <summary>
    /// The stream must be seekable. Position is reset before reading so detection always starts at
    /// byte 0, and reset again afterwards so the caller can reread the whole stream.
    /// </summary>
    public static ImageFormat2 DetectFormatFromStream(Stream stream)
    {
        stream.Position = 0;
        // 64 bytes covers every test, the deepest being IsEmf, which reads 4 bytes at offset 40.
        // If the stream is shorter, Read fills fewer bytes and the rest of the buffer stays zero.
        byte[] b = new byte[64];
        stream.Read(b, 0, b.Length);
        stream.Position = 0;
        return DetectFormatFromBytes(b);
    }

    /// <summary>
    /// Order matters because the first passing test wins; the two WMF layouts are tried before EMF
    /// and the loose two-byte TIFF test runs last. Each test reads through a BinaryReader, so an
    /// array too short for a test throws EndOfStreamException rather than returning Unknown.
    /// </summary>
    public static ImageFormat2 DetectFormatFromBytes(byte[] data)
    {
        if (IsStandardWmf(data))
            return ImageFormat2.Wmf;
        if (IsPlaceableWmf(data))
            return ImageFormat2.Wmf;
        if (IsEmf(data))
            return ImageFormat2.Emf;
        if (IsJpeg(data))
            return ImageFormat2.Jpeg;
        if (IsPng(data))
            return ImageFormat2.Png;
        if (IsBmp(data))
            return ImageFormat2.Bmp;
        if (IsVersionedHeader(data))
            return ImageFormat2.Pict;
        if (IsGif(data))
            return ImageFormat2.Gif;
        if (IsTiff(data))
            return ImageFormat2.Tiff;
        return ImageFormat2.Unknown;
    }

    /// <summary>
    /// Round trip through ImageFormat2; a GDI+ format with no match here, such as Icon, becomes
    /// Unknown and GetKindName then throws InvalidOperationException.
    /// </summary>
    public static string GetFormatName(ImageFormat imgFormat)
    {
        return GetKindName(ToImageKind(imgFormat));
    }

    /// <summary>
    /// Unrecognised text maps to Unknown, and ToImageFormat throws for that; it also throws for
    /// Pict, which has no GDI+ counterpart in that switch.
    /// </summary>
    public static ImageFormat ParseImageFormat(string imageType)
    {
        return ToImageFormat(ParseImageKind(imageType));
    }

    public static string GetKindName(ImageFormat2 imgType)
    {
        // Unknown and any other value outside the listed cases reach the default branch and throw
        // instead of returning a name.
        switch (imgType)
        {
            case ImageFormat2.Emf:
                return ImageFormatString.Emf;
            case ImageFormat2.Wmf:
                return ImageFormatString.Wmf;
            case ImageFormat2.Pict:
                return "";
            case ImageFormat2.Jpeg:
                return ImageFormatString.Jpeg;
            case ImageFormat2.Png:
                return ImageFormatString.Png;
            case ImageFormat2.Bmp:
                return ImageFormatString.Bmp;
            case ImageFormat2.Gif:
                return ImageFormatString.Gif;
            case ImageFormat2.Tiff:
                return ImageFormatString.Tiff;
            default:
                throw new System.InvalidOperationException("Undefined image type");
        }
    }

    public static ImageFormat2 ParseImageKind(string s)
    {
        // A null argument throws NullReferenceException here. Lower-casing makes the lookup
        // case-insensitive.
        string cmp = s.ToLower();

        int index;
        // The table maps a name to an index, and the switch below turns the index into a format; a
        // name missing from the table returns Unknown without reaching the switch.
        if (!LookupTables.ImageKindIndex.TryGetValue(cmp, out index))
            return ImageFormat2.Unknown;

        switch (index)
        {
            // Indices 2 and 3 both give Jpeg and 8 and 9 both give Tiff, so two table entries lead
            // to each of those formats.
            case 0:
                return ImageFormat2.Bmp;
            case 1:
                return ImageFormat2.Emf;
            case 2:
            case 3:
                return ImageFormat2.Jpeg;
            case 4:
                return ImageFormat2.Png;
            case 5:
                return ImageFormat2.Wmf;
            case 6:
                return ImageFormat2.Pict;
            case 7:
                return ImageFormat2.Gif;
            case 8:
            case 9:
                return ImageFormat2.Tiff;
            default:
                return ImageFormat2.Unknown;
        }
    }

    #region Conversions between System.ImageFormat and ImageFormat2

    /// <summary>
    /// Converts from ImageFormat to ImageFormat2
    /// </summary>
    /// <param name="f">ImageFormat</param>
    /// <returns>ImageFormat2</returns>
    public static ImageFormat2 ToImageKind(ImageFormat f)
    {
        // ImageFormat.Equals compares the format Guid, so a format obtained from a loaded image
        // matches the static instances here.
        if (f.Equals(ImageFormat.Bmp))
            return ImageFormat2.Bmp;
        else if (f.Equals(ImageFormat.Tiff))
            return ImageFormat2.Tiff;
        else if (f.Equals(ImageFormat.Png))
            return ImageFormat2.Png;
        else if (f.Equals(ImageFormat.Wmf))
            return ImageFormat2.Wmf;
        else if (f.Equals(ImageFormat.Jpeg))
            return ImageFormat2.Jpeg;
        else if (f.Equals(ImageFormat.Gif))
            return ImageFormat2.Gif;
        else if (f.Equals(ImageFormat.Emf))
            return ImageFormat2.Emf;
        else
            return ImageFormat2.Unknown;
    }

    /// <summary>
    /// Converts from ImageFormat2 to ImageFormat
    /// </summary>
    public static ImageFormat ToImageFormat(ImageFormat2 type)
    {
        // Pict and Unknown have no case and throw InvalidOperationException.
        switch (type)
        {
            case ImageFormat2.Emf:
                return ImageFormat.Emf;

            case ImageFormat2.Bmp:
                return ImageFormat.Bmp;

            case ImageFormat2.Jpeg:
                return ImageFormat.Jpeg;

            case ImageFormat2.Gif:
                return ImageFormat.Gif;

            case ImageFormat2.Tiff:
                return ImageFormat.Tiff;

            case ImageFormat2.Png:
                return ImageFormat.Png;

            case ImageFormat2.Wmf:
                return ImageFormat.Wmf;

            default:
                throw new System.InvalidOperationException("Undefined image type");
        }
    }
    #endregion

    #endregion

    #region Reading image from stream functions

    public static DpiRectangle LoadPictureFromFile(string fileName)
    {
        using (Stream stream = File.OpenRead(fileName))
        {
            // The whole file is read into memory, and format detection and header parsing then
            // both work on that array.
            return LoadPictureFromBytes(StreamHelper.ReadStreamBytes(stream, false));
        }
    }

    public static DpiRectangle LoadPictureFromBytes(byte[] imgData)
    {
        // Detection and decoding use the same array; the array is read from offset 0 both times.
        return DecodePicture(imgData, DetectFormatFromBytes(imgData));
    }

    public static DpiRectangle DecodePicture(byte[] imgData, ImageFormat2 imageType)
    {
        // Pict data is handled by the WMF-style bounds reader. Wmf, Emf, Tiff and Unknown all fall
        // to the default, a fixed 100 by 100 size at DefaultDpi.
        switch (imageType)
        {
            case ImageFormat2.Pict:
                return LoadWmfPicture(imgData);
            case ImageFormat2.Jpeg:
                return LoadJpegPicture(imgData);
            case ImageFormat2.Png:
                return LoadPngPicture(imgData);
            case ImageFormat2.Bmp:
                return LoadDibPicture(imgData);
            case ImageFormat2.Gif:
                return LoadGifPicture(imgData);
            default:
                return DpiRectangle.Create(100, 100, (double)DefaultDpi, (double)DefaultDpi);
        }
    }

    /// <summary>
    /// Only the first two bytes are checked; both accepted values are the standard TIFF byte order
    /// marks, so either endianness passes.
    /// </summary>
    public static bool IsTiff(byte[] data)
    {
        using (MemoryStream ms = new MemoryStream(data))
        using (BinaryReader br = new BinaryReader(ms))
        {
            int byteOrder = br.ReadInt16();
            return byteOrder == 0x4949 || byteOrder == 0x4D4D;
        }
    }

    public static bool IsJpeg(byte[] data)
    {
        using (MemoryStream ms = new MemoryStream(data))
        using (BinaryReader br = new BinaryReader(ms))
        {
            // BinaryReader is little-endian, so the constant holds the second file byte in its
            // high half and the first byte in its low half.
            uint head = br.ReadUInt16();
            return head == 0xD8FF;
        }
    }

    public static bool IsPng(byte[] data)
    {
        using (MemoryStream ms = new MemoryStream(data))
        using (BinaryReader br = new BinaryReader(ms))
        {
            // The eight-byte signature is compared as two little-endian dwords; both halves must
            // match.
            if (br.ReadUInt32() != 0x474E5089)
                return false;

            return br.ReadUInt32() == 0x0A1A0A0D;
        }
    }

    public static bool IsBmp(byte[] data)
    {
        using (MemoryStream ms = new MemoryStream(data))
        using (BinaryReader br = new BinaryReader(ms))
        {
            // The two-byte type field must match before any header field is trusted.
            if (br.ReadUInt16() != 0x4D42)
                return false;

            uint fileSize = br.ReadUInt32();
            br.ReadUInt32();
            uint offBits = br.ReadUInt32();
            // A zero file size is accepted, since the field may be left zero; otherwise the pixel
            // data offset may not lie past the stated file size.
            if (fileSize != 0 && offBits > fileSize)
                return false;

            // A header size of 12 selects the short core layout; any other value below 16 is
            // rejected as too small.
            uint headerSize = br.ReadUInt32();
            bool isCoreHeader = headerSize == 12;
            if (!isCoreHeader && headerSize < 16)
                return false;

            // The core header holds width and height as two 16-bit values, read together as one
            // dword; larger headers hold them as two 32-bit values.
            if (isCoreHeader)
            {
                br.ReadUInt32();
            }
            else
            {
                br.ReadInt32();
                br.ReadInt32();
            }

            // Planes must be 1 and bit count one of the listed depths; for example a bit count of
            // 2 fails the test.
            if (br.ReadUInt16() != 1)
                return false;

            switch (br.ReadUInt16())
            {
                case 1:
                case 4:
                case 8:
                case 16:
                case 24:
                case 32:
                    return true;

                default:
                    return false;
            }
        }
    }

    public static bool IsGif(byte[] data)
    {
        using (MemoryStream ms = new MemoryStream(data))
        using (BinaryReader br = new BinaryReader(ms))
        {
            // Only the low three bytes of the first little-endian dword are compared, so the
            // fourth byte, the first version digit, is ignored.
            int i = br.ReadInt32() & 0x00FFFFFF;

            bool result = (i == 0x464947);

            return result;
        }
    }

    public static bool IsVersionedHeader(byte[] data)
    {
        using (MemoryStream ms = new MemoryStream(data))
        using (BinaryReader br = new BinaryReader(ms))
        {
            // Skips the first ten bytes, five 16-bit words, to reach the version word.
            br.ReadUInt16();
            br.ReadUInt16();
            br.ReadUInt16();
            br.ReadUInt16();
            br.ReadUInt16();

            // The version word is byte-swapped before comparison. 0x0111 passes alone; 0x0011
            // passes only when the following swapped word is 0x02FF; any other value fails.
            int version = BitFlagHelper3.SwapBytes(br.ReadUInt16());
            if (version == 0x0111)
                return true;
            if (version != 0x0011)
                return false;

            return BitFlagHelper3.SwapBytes(br.ReadUInt16()) == 0x02FF;
        }
    }

    public static bool IsDibHeader(byte[] data)
    {
        using (MemoryStream ms = new MemoryStream(data))
        using (BinaryReader br = new BinaryReader(ms))
        {
            // Reads only the low 16 bits of the header-size field and accepts exactly 40.
            uint size = br.ReadUInt16();
            return size == 40;
        }
    }

    public static bool IsStandardWmf(byte[] data)
    {
        using (MemoryStream ms = new MemoryStream(data))
        using (BinaryReader br = new BinaryReader(ms))
        {
            // The standard WMF header starts with a file type of 0 or 1 and a header size of 9, in
            // 16-bit words.
            int fileType = br.ReadInt16();
            if (fileType != 0 && fileType != 1)
                return false;

            if (br.ReadInt16() != 9)
                return false;

            // Skips the version, file size, object count and largest-record fields, so the final
            // read lands on the parameter count, which must be zero.
            br.ReadInt16();
            br.ReadInt32();
            br.ReadInt16();
            br.ReadInt32();

            return br.ReadInt16() == 0;
        }
    }

    public static bool IsPlaceableWmf(byte[] data)
    {
        using (MemoryStream ms = new MemoryStream(data))
        using (BinaryReader br = new BinaryReader(ms))
        {
            // The placeable header key is written as two little-endian words by WrapInPlaceableWmf
            // and read back here as one dword; the word after it must be zero.
            if (br.ReadUInt32() != 0x9AC6CDD7)
                return false;

            return br.ReadInt16() == 0;
        }
    }

    /// <summary>
    /// Accepts either layout, the same two tests DetectFormatFromBytes runs first.
    /// </summary>
    public static bool IsWmf(byte[] data)
    {
        if (!IsStandardWmf(data))
        {
            return IsPlaceableWmf(data);
        }
        else
        {
            return true;
        }
    }

    public static bool IsEmf(byte[] data)
    {
        using (MemoryStream ms = new MemoryStream(data))
        using (BinaryReader br = new BinaryReader(ms))
        {
            // The first dword, the type of the first record, must be 1, and the signature dword at
            // offset 40 must match; the data therefore needs at least 44 bytes.
            if (br.ReadUInt32() != 1)
                return false;

            br.BaseStream.Position = 40;
            return br.ReadUInt32() == 0x464D4520;
        }
    }

    #endregion

    #region Images read manipulation

    /// <summary>
    /// The whole array is treated as one DIB, header first, and it gets a file header in front.
    /// </summary>
    public static byte[] ConvertDibToBitmap(byte[] dibData)
    {
        using (MemoryStream ms = new MemoryStream(dibData))
        {
            BinaryReader br = new BinaryReader(ms);
            return BuildBitmapFromDib(br, dibData.Length);
        }
    }

    private static byte[] BuildBitmapFromDib(System.IO.BinaryReader br, int bmpLen)
    {
        // The header is read only to learn the palette size; the position is then restored so the
        // copy below includes the header itself.
        int p = (int)br.BaseStream.Position;

        DibInfoHeader bitmapHeader = new DibInfoHeader();
        bitmapHeader.Read(br);

        br.BaseStream.Position = p;

        //The resultant buffer
        byte[] buffer = new byte[14 + bmpLen];

        using (System.IO.MemoryStream ms = new System.IO.MemoryStream(buffer))
        {
            System.IO.BinaryWriter bw = new System.IO.BinaryWriter(ms);

            //Writes file header
            BitmapFileHeader fh = new BitmapFileHeader();
            fh.FileSize = (uint)(14 + bmpLen);
            // Pixel data is taken to start after the 14-byte file header, a 40-byte info header
            // and the palette; for an 8-bit DIB with a 1024-byte palette that gives 1078.
            fh.OffBits = (uint)(54 + bitmapHeader.PaletteSize());
            fh.Write(bw);

            bw.Flush();

            // The file header was flushed into the same buffer, so this read fills the remainder,
            // from offset 14, with bmpLen bytes of the DIB.
            br.Read(buffer, 14, bmpLen);
            return buffer;
        }
    }

    /// <summary>
    /// Builds a BMP from the icon's header and palette followed by the mask bits, not the colour
    /// bits: after reading the palette the reader skips to offsetLoc + bmpLen, where the mask of
    /// maskLen bytes begins.
    /// </summary>
    public static byte[] BuildBitmapFromIcon(System.IO.BinaryReader br, int bmpLen, int maskLen)
    {
        int offsetLoc = (int)br.BaseStream.Position;

        DibInfoHeader bitmapHeader = new DibInfoHeader();
        bitmapHeader.Read(br);

        //Calculates the bitmap header length
        int headLen = 40 + bitmapHeader.PaletteSize();
        byte[] palette = br.ReadBytes(bitmapHeader.PaletteSize());
        // Jumps over the whole colour bitmap, header included, since bmpLen is measured from
        // offsetLoc.
        br.BaseStream.Position = offsetLoc + bmpLen;

        //The resultant buffer
        byte[] buffer = new byte[14 + headLen + maskLen];

        using (System.IO.MemoryStream ms = new System.IO.MemoryStream(buffer))
        {
            System.IO.BinaryWriter bw = new System.IO.BinaryWriter(ms);

            //Writes file header
            BitmapFileHeader fh = new BitmapFileHeader();
            fh.FileSize = (uint)(14 + headLen + maskLen);
            fh.OffBits = (uint)(14 + headLen);
            fh.Write(bw);

            //Writes bitmap header
            bitmapHeader.Write(bw);

            // The palette copied from the icon is written straight after the info header, so the
            // mask pixels start at 14 + headLen as OffBits states.
            bw.Write(palette);

            bw.Flush();

            // The mask bytes go after the file header, info header and palette already in the
            // buffer.
            br.Read(buffer, 14 + headLen, maskLen);
            return buffer;
        }
    }

    public static byte[] StripBitmapFileHeader(byte[] imageData)
    {
        // Drops the 14-byte file header and leaves a bare DIB; an input shorter than 14 bytes
        // gives a negative length, which throws.
        byte[] newDatas = new byte[imageData.Length - 14];
        System.Array.Copy(imageData, 14, newDatas, 0, newDatas.Length);
        return newDatas;
    }

    public static System.Drawing.Bitmap ReadBitmapFromDib(System.IO.BinaryReader br, int bmpLen)
    {
        // The MemoryStream is left open on purpose: GDI+ needs the stream to stay alive for as
        // long as an Image built by FromStream is used.
        System.IO.MemoryStream ms = new System.IO.MemoryStream(BuildBitmapFromDib(br, bmpLen));
        return (Bitmap)System.Drawing.Image.FromStream(ms);
    }

    public static System.Drawing.Bitmap ReadBitmapFromIcon(System.IO.BinaryReader br, int bmpLen, int maskLen)
    {
        // Any decoding failure is swallowed and yields null, so callers must check the result.
        System.IO.MemoryStream ms = new System.IO.MemoryStream(BuildBitmapFromIcon(br, bmpLen, maskLen));
        System.Drawing.Bitmap result = null;
        try
        {
            result = (Bitmap)System.Drawing.Image.FromStream(ms);
        }
        catch
        {
            // if a problem occurs, returns a null object
        }
        return result;
    }

    public static byte[] EncodeIndexedDib(int width, int height, int xPelsPerMeter, int yPelsPerMeter, int planes, int bitCount, int rowLength, byte[] imgData)
    {
        // Only a single plane at 1 bit per pixel is accepted; any other value throws.
        if (planes != 1)
        {
            throw new Exception("X is out of range");
        }
        if (bitCount != 1)
        {
            throw new Exception("Y is out of range");
        }
        // 62 bytes of headers are 14 for the file header, 40 for the info header and 8 for a
        // two-entry palette. Pixel space is sized at twice the input length, which leaves room for
        // row padding.
        int totalLen = 62 + 2 * imgData.Length;
        byte[] buff = new byte[totalLen];

        using (var ms = new System.IO.MemoryStream(buff))
        {
            var bw = new System.IO.BinaryWriter(ms);

            BitmapFileHeader fileHeader = new BitmapFileHeader();
            fileHeader.FileSize = (uint)totalLen;
            fileHeader.OffBits = 62;
            fileHeader.Write(bw);

            DibInfoHeader bitsHeader = new DibInfoHeader();
            bitsHeader.Width = width;
            bitsHeader.Height = height;
            bitsHeader.Planes = (ushort)planes;
            bitsHeader.BitCount = (ushort)bitCount;
            bitsHeader.XPelsPerMeter = xPelsPerMeter;
            bitsHeader.YPelsPerMeter = yPelsPerMeter;
            bitsHeader.Write(bw);

            // Two palette entries, 4 bytes each: index 0 is black and index 1 is white, stored in
            // blue, green, red, reserved order.
            bw.Write(0);
            bw.Write(0xFFFFFF);
            bw.Flush();

            // Each output row is rowLength bytes of pixels followed by zero bytes up to the
            // aligned length returned by AlignTo.
            int alignedLen = BitFlagHelper3.AlignTo((long)rowLength, 4);
            int padding = alignedLen - rowLength;
            int reverseIntLocation = (int)fileHeader.OffBits;
            // Rows are copied last to first because a BMP with positive height stores the bottom
            // row first; input row height - 1 lands directly at offset 62.
            int k = height - 1;

            while (k >= 0)
            {
                int j = 0;

                while (j < rowLength)
                {
                    int p = k * rowLength + j;
                    buff[reverseIntLocation] = imgData[p];
                    ++reverseIntLocation;
                    ++j;
                }

                int i = 0;
                while (i < padding)
                {
                    buff[reverseIntLocation] = 0;
                    ++reverseIntLocation;
                    ++i;
                }
                --k;
            }
        }

        return buff;
    }

    public static DpiRectangle LoadDibPicture(byte[] data)
    {
        using (MemoryStream stream = new MemoryStream(data))
        {
            stream.Position = 14;

            BinaryReader binaryReader = new BinaryReader(stream);
            DibInfoHeader header = new DibInfoHeader();
            header.Read(binaryReader);

            // The info header follows the 14-byte file header; its resolution is in pixels per
            // meter and is divided by InchesPerMeter, so 3780 becomes about 96 dpi.
            DpiRectangle result = DpiRectangle.Create(header.Width, header.Height, header.XPelsPerMeter / InchesPerMeter, header.YPelsPerMeter / InchesPerMeter);
            // A zero resolution field is replaced by DefaultDpi for each axis on its own.
            if (result.HorizontalDpi2() == 0)
                result.HorizontalDpi2((double)DefaultDpi);
            if (result.VerticalDpi2() == 0)
                result.VerticalDpi2((double)DefaultDpi);

            return result;
        }
    }

    public static DpiRectangle LoadGifPicture(byte[] dat)
    {
        using (MemoryStream stream = new MemoryStream(dat))
        {
            // Width and height are little-endian 16-bit values right after the six-byte signature
            // and version; the format has no resolution, so DefaultDpi is used.
            stream.Position = 6;

            BinaryReader reader = new BinaryReader(stream);

            ushort width = reader.ReadUInt16();
            ushort height = reader.ReadUInt16();

            return DpiRectangle.Create((int)width, (int)height, (double)DefaultDpi, (double)DefaultDpi);
        }
    }

    public static DpiRectangle LoadPngPicture(byte[] data)
    {
        DpiRectangle result = DpiRectangle.Create();
        using (MemoryStream stream = new MemoryStream(data))
        {
            ByteReader reader = new ByteReader(stream);
            // Chunk walking starts after the eight-byte signature; each chunk is length,
            // four-character type, data, then a four-byte CRC.
            stream.Position = 8;
            bool done = false;

            while (!done && stream.Position < stream.Length)
            {
                uint chunkLength = reader.ReadUInt32();
                string chunkType = new string(reader.ReadChars(4));

                if (chunkType == "")
                {
                    // Width and height are read from the chunk data, then the stream steps back 8
                    // bytes so the common skip of chunkLength + 4 below still lands on the next
                    // chunk.
                    result.Width2(reader.ReadInt32());
                    result.Height2(reader.ReadInt32());
                    stream.Seek(-8, SeekOrigin.Current);
                }
                else if (chunkType == "")
                {
                    // Two per-unit pixel densities and a unit byte; only unit 1, per meter, is
                    // converted to dpi, and any other unit leaves the resolution unset.
                    uint pixelsPerUnitX = reader.ReadUInt32();
                    uint pixelsPerUnitY = reader.ReadUInt32();
                    byte unit = reader.ReadByte();
                    if (unit == 1)
                    {
                        result.HorizontalDpi2(pixelsPerUnitX / InchesPerMeter);
                        result.VerticalDpi2(pixelsPerUnitY / InchesPerMeter);
                    }
                    // The walk stops here, so the stream offset left by the partial read no longer
                    // matters.
                    done = true;
                }
                else if (chunkType == "")
                {
                    done = true;
                }

                // Skips the chunk data plus its four-byte CRC.
                stream.Seek((long)(chunkLength + 4u), SeekOrigin.Current);
            }

            return result;
        }
    }

    public static DpiRectangle LoadJpegPicture(byte[] data)
    {
        using (MemoryStream stream = new MemoryStream(data))
        {
            DpiRectangle result = DpiRectangle.Create();
            ByteReader reader = new ByteReader(stream);
            // Skips the first two bytes of the file, then reads the first marker.
            reader.ReadUInt16();
            ushort marker = reader.ReadUInt16();

            while (true)
            {
                // Markers 0xFFC0 to 0xFFCF, apart from 0xFFC4 and 0xFFCC, are frame headers
                // carrying the image size; the walk ends at the first one.
                if ((marker & 0xFFF0) == 0xFFC0 && marker != 0xFFC4 && marker != 0xFFCC)
                {
                    // Frame-header branch: any resolution not set by an earlier density segment
                    // falls back to 96 here.
                    if (result.HorizontalDpi2() == 0)
                        result.HorizontalDpi2(96.0);
                    if (result.VerticalDpi2() == 0)
                        result.VerticalDpi2(96.0);

                    // Skips the two-byte segment length and the one-byte sample precision; height
                    // comes before width in the frame header.
                    stream.Seek(3, SeekOrigin.Current);
                    result.Height2((int)reader.ReadUInt16());
                    result.Width2((int)reader.ReadUInt16());
                    return result;
                }

                // Density segments are consumed by their own readers, which leave the stream at
                // the next marker; any other segment is skipped by its length minus 2, because the
                // length field counts its own two bytes.
                if (!ReadDensitySegment(marker, reader, result))
                {
                    ushort segmentLength = reader.ReadUInt16();
                    stream.Seek((long)(segmentLength - 2), SeekOrigin.Current);
                }

                marker = reader.ReadUInt16();
            }
        }
    }

    private static bool ReadDensitySegment(ushort marker, ByteReader reader, DpiRectangle result)
    {
        // Returns true only when it consumed the segment, telling LoadJpegPicture not to skip it a
        // second time.
        if (marker == 0xFFE0)
        {
            ReadJfifDensity(reader, result);
            return true;
        }
        if (marker == 0xFFE1)
        {
            ReadExifDensity(reader, result);
            return true;
        }
        return false;
    }

    private static void ReadJfifDensity(ByteReader reader, DpiRectangle result)
    {
        ushort segmentLength = reader.ReadUInt16();
        // Skips the five-byte identifier and the two-byte version to reach the units byte.
        reader.GetStream().Seek(7, SeekOrigin.Current);
        byte units = reader.ReadByte();
        ushort xDensity = reader.ReadUInt16();
        ushort yDensity = reader.ReadUInt16();

        // Units 1 are already dots per inch; units 2 are dots per centimeter, so 118 becomes 118 *
        // 2.54 = 299.72. Units 0 or other values leave the values unset, and the fallback below
        // gives 96.
        switch (units)
        {
            case 1:
                result.HorizontalDpi2((double)xDensity);
                result.VerticalDpi2((double)yDensity);
                break;

            case 2:
                result.HorizontalDpi2(xDensity * 2.54);
                result.VerticalDpi2(yDensity * 2.54);
                break;
        }

        if (result.HorizontalDpi2() == 0)
            result.HorizontalDpi2(96.0);
        if (result.VerticalDpi2() == 0)
            result.VerticalDpi2(96.0);

        // 14 bytes have been consumed from the segment: length 2, skipped 7, units 1, densities 4.
        // Seeking length - 14 lands on the next marker.
        reader.GetStream().Seek((long)(segmentLength - 14), SeekOrigin.Current);
    }

    private static void ReadExifDensity(ByteReader reader, DpiRectangle result)
    {
        // Taken before the length field, so segmentStart + segmentLength is the next marker
        // whatever the parsing below reads.
        long segmentStart = reader.GetStream().Position;
        ushort segmentLength = reader.ReadUInt16();
        string identifier = new string(reader.ReadChars(6));

        if (identifier.StartsWith(""))
        {
            // IFD offsets and value offsets are relative to this position, the start of the byte
            // order mark.
            long tiffStart = reader.GetStream().Position;
            short byteOrder = reader.ReadInt16();
            bool bigEndian = byteOrder == 0x4D4D;
            ReadTiffUInt16(reader, bigEndian);
            uint ifdOffset = ReadTiffUInt32(reader, bigEndian);
            // Eight bytes past tiffStart have been read, the byte order mark, the second header
            // word and the offset itself, so seeking ifdOffset - 8 puts the stream at tiffStart +
            // ifdOffset.
            reader.GetStream().Seek((long)(ifdOffset - 8u), SeekOrigin.Current);

            ushort entryCount = ReadTiffUInt16(reader, bigEndian);
            // Each entry is 12 bytes: tag, type, count and value offset. Only tags 282 and 283 are
            // used, the horizontal and vertical value respectively.
            for (int n = 0; n < entryCount; n++)
            {
                ushort tag = ReadTiffUInt16(reader, bigEndian);
                ReadTiffUInt16(reader, bigEndian);
                ReadTiffUInt32(reader, bigEndian);
                uint valueOffset = ReadTiffUInt32(reader, bigEndian);

                if (tag == 282)
                    result.HorizontalDpi2(ReadRational(reader, tiffStart + valueOffset, bigEndian));
                if (tag == 283)
                    result.VerticalDpi2(ReadRational(reader, tiffStart + valueOffset, bigEndian));
            }
        }

        // Always repositions to the segment end, whether or not the identifier matched or the
        // entries were read.
        reader.GetStream().Position = segmentStart + segmentLength;
    }

    private static double ReadRational(ByteReader reader, long offset, bool bigEndian)
    {
        // The current position is saved and restored so the caller's entry-by-entry walk continues
        // from the same place.
        long position = reader.GetStream().Position;
        reader.GetStream().Position = offset;
        uint numerator = ReadTiffUInt32(reader, bigEndian);
        uint denominator = ReadTiffUInt32(reader, bigEndian);
        reader.GetStream().Position = position;
        // A zero denominator returns 0, which callers treat as no resolution found.
        if (denominator == 0)
            return 0;
        // Both operands are uint, so this is integer division before widening to double; 300/1
        // gives 300 and 145/2 gives 72.
        return numerator / denominator;
    }

    private static ushort ReadTiffUInt16(ByteReader reader, bool bigEndian)
    {
        ushort value = reader.ReadUInt16();
        // Values are byte-swapped for any byte order mark other than 0x4D4D.
        if (!bigEndian)
            value = BitFlagHelper3.SwapBytes(value);
        return value;
    }

    private static uint ReadTiffUInt32(ByteReader reader, bool bigEndian)
    {
        uint value = reader.ReadUInt32();
        if (!bigEndian)
            value = BitFlagHelper3.SwapBytes(value);
        return value;
    }

    public static DpiRectangle LoadWmfPicture(byte[] data)
    {
        using (MemoryStream stream = new MemoryStream(data))
        {
            BinaryReader reader = new BinaryReader(stream);
            // Skips one word, then reads four byte-swapped words as top, left, bottom and right.
            reader.ReadUInt16();

            int top = BitFlagHelper3.SwapBytes(reader.ReadUInt16());
            int left = BitFlagHelper3.SwapBytes(reader.ReadUInt16());
            int bottom = BitFlagHelper3.SwapBytes(reader.ReadUInt16());
            int right = BitFlagHelper3.SwapBytes(reader.ReadUInt16());

            // Size is the difference of the bounds; top 0, left 0, bottom 480, right 640 gives 640
            // by 480.
            int width = MathUtil.Round((double)(right - left));
            int height = MathUtil.Round((double)(bottom - top));

            return DpiRectangle.Create(left, top, right, bottom, width, height);
        }
    }

    public static byte[] WrapInPlaceableWmf(byte[] wmfData, DpiRectangle bounds)
    {
        using (MemoryStream ms = new MemoryStream())
        {
            // Prepends a 22-byte placeable header: key as two words, a zero handle, four bounds
            // words, a units-per-inch word, a reserved dword and a checksum word.
            BinaryWriter bw = new BinaryWriter(ms, Encoding.Unicode);
            // The checksum is the XOR of the ten words before it; the handle and reserved words
            // are zero and leave the XOR unchanged, so they are not folded in.
            int checksum = 0;

            bw.Write((ushort)0xCDD7);
            checksum ^= 0xCDD7;
            bw.Write((ushort)0x9AC6);
            checksum ^= 0x9AC6;
            bw.Write((short)0);
            bw.Write((short)bounds.X2());
            checksum ^= bounds.X2();
            bw.Write((short)bounds.Y2());
            checksum ^= bounds.Y2();
            bw.Write((short)bounds.Right());
            checksum ^= bounds.Right();
            bw.Write((short)bounds.Bottom());
            checksum ^= bounds.Bottom();
            // The horizontal dpi is truncated to a short and written as the units-per-inch field.
            bw.Write((short)bounds.HorizontalDpi2());
            checksum ^= (int)bounds.HorizontalDpi2();
            bw.Write((short)0);
            bw.Write((short)0);
            bw.Write((ushort)checksum);

            bw.Write(wmfData);

            return ms.ToArray();
        }
    }

    public static byte[] StripPlaceableHeader(byte[] bmpArray)
    {
        // Data without the placeable key is returned as is; otherwise the 22 bytes
        // WrapInPlaceableWmf adds are removed.
        if (!IsPlaceableWmf(bmpArray))
        {
            return bmpArray;
        }
        byte[] picData = new byte[bmpArray.Length - 22];
        Array.Copy(bmpArray, 22, picData, 0, picData.Length);
        return picData;
    }

    public static byte[] EncodeWmfBitmap(byte[] bmpArray)
    {
        MemoryStream bmpStream = new MemoryStream(bmpArray);

        BinaryReader bmpReader = new BinaryReader(bmpStream);

        BitmapFileHeader fileHeader = new BitmapFileHeader();

        // The file and info headers are read only to get width and height; stepping back 40 bytes
        // puts the stream at the info header, so picData is the whole DIB without its file header.
        fileHeader.Read(bmpReader);

        DibInfoHeader bitsHeader = new DibInfoHeader();

        bitsHeader.Read(bmpReader);

        bmpStream.Seek(-40, SeekOrigin.Current);

        byte[] picData = new byte[bmpArray.Length - 14];

        bmpStream.Read(picData, 0, picData.Length);

        // Record size in 16-bit words: 26 bytes of record fields before the DIB plus the DIB,
        // rounded up. A 1000-byte DIB gives 513 words and a 1001-byte DIB gives 514, matching the
        // pad byte added below.
        int bufferSize = (picData.Length + 26 + 1) / 2;

        MemoryStream ms = new MemoryStream();

        BinaryWriter bw = new BinaryWriter(ms);

        bw.Write((ushort)0x0001); //IO.Type
        bw.Write((ushort)0x0009); //IO.HeadSize
        bw.Write((ushort)0x0300); //IO.Version
        // Total size in words: the header 9 plus the five records before the bitmap, 4 + 5 + 5 + 3
        // + 4 = 30, then the bitmap record, a 4-word restore record and a 3-word end record.
        bw.Write((uint)(30 + bufferSize + 4 + 3)); //IO.Size
        bw.Write((ushort)0); //IO.NumOfObjects
        bw.Write((uint)bufferSize); //IO.MaxRecord
        bw.Write((ushort)0); //IO.NumOfParms

        // Each record is a dword size in words, a function word, then parameters.
        bw.Write((uint)4);
        bw.Write((ushort)(META_SETMAPMODE));
        bw.Write((ushort)8);

        bw.Write((uint)5);
        bw.Write((ushort)(META_SETWINDOWORG));
        bw.Write((ushort)0);
        bw.Write((ushort)0);

        bw.Write((uint)5);
        bw.Write((ushort)(META_SETWINDOWEXT));
        // WMF record parameters are stored last argument first, so the vertical value comes before
        // the horizontal one.
        bw.Write((ushort)(bitsHeader.Height + 1));
        bw.Write((ushort)(bitsHeader.Width + 1));

        bw.Write((uint)3);
        bw.Write((ushort)(META_SAVEDC));

        bw.Write((uint)4);
        bw.Write((ushort)(META_SETSTRETCHBLTMODE));
        bw.Write((ushort)4);

        bw.Write((uint)bufferSize);
        bw.Write((ushort)(META_DIBSTRETCHBLT));

        // Raster operation dword of the stretch record; source height, width, y and x follow, then
        // the same for the destination, all last argument first.
        bw.Write((uint)13369376);

        bw.Write((ushort)bitsHeader.Height);
        bw.Write((ushort)bitsHeader.Width);

        bw.Write((ushort)0);
        bw.Write((ushort)0);

        bw.Write((ushort)(bitsHeader.Height));
        bw.Write((ushort)(bitsHeader.Width));

        bw.Write((ushort)(0));
        bw.Write((ushort)(0));

        bw.Write((byte[])picData);

        // Records must be a whole number of words, so an odd-length DIB gets one zero pad byte.
        if (BitFlagHelper3.IsOdd((long)picData.Length))
        {
            bw.Write((byte)0);
        }

        bw.Write((uint)4);
        bw.Write((ushort)(META_RESTOREDC));
        // A restore argument of 0xFFFF, -1, restores the state saved by the earlier save record.
        bw.Write((ushort)(0xFFFF));

        // The three-word record with function 0 ends the metafile.
        bw.Write((uint)3);
        bw.Write((ushort)(0));

        bw.Close();

        byte[] buffer = ms.ToArray();
        return buffer;
    }

    public static byte[] CreateBlankWmf(int width, int height)
    {
        MemoryStream ms = new MemoryStream();

        BinaryWriter bw = new BinaryWriter(ms);

        bw.Write((ushort)0x0001); //IO.Type
        bw.Write((ushort)0x0009); //IO.HeadSize
        bw.Write((ushort)0x0300); //IO.Version

        // 26 words: a 9-word header plus records of 4, 5, 5 and 3 words; 5 is the largest record.
        bw.Write((uint)26); //IO.Size
        bw.Write((ushort)0); //IO.NumOfObjects
        bw.Write((uint)5); //IO.MaxRecord

        bw.Write((ushort)0); //IO.NumOfParms

        bw.Write((uint)4);
        bw.Write((ushort)(META_SETMAPMODE));
        bw.Write((ushort)8);

        bw.Write((uint)5);
        bw.Write((ushort)(META_SETWINDOWORG));
        bw.Write((ushort)0);
        bw.Write((ushort)0);

        bw.Write((uint)5);
        bw.Write((ushort)(META_SETWINDOWEXT));
        bw.Write((ushort)(width + 1));
        bw.Write((ushort)(height + 1));

        bw.Write((uint)3);
        bw.Write((ushort)0);

        bw.Close();

        byte[] buffer = ms.ToArray();
        return buffer;
    }

    public static Bitmap CreateDpiBitmap(int width, int height)
    {
        Bitmap bmp = new Bitmap(width, height, PixelFormat.Format32bppArgb);
        // Sets DefaultDpi; the callers in this class then overwrite it with the source image's
        // resolution.
        bmp.SetResolution(DefaultDpi, DefaultDpi);
        return bmp;
    }

    /// <summary>
    /// Copies the bitmap onto a white background.
    /// </summary>
    /// <param name="bmp">original bitmap</param>
    /// <returns>bitmap drawn on white</returns>
    internal static Bitmap CopyBitmapOnWhite(Bitmap bmp)
    {
        // Clearing to white before drawing replaces transparent pixels with white in the copy.
        Bitmap nonTransBitmap = CreateDpiBitmap(bmp.Width, bmp.Height);
        nonTransBitmap.SetResolution(bmp.HorizontalResolution, bmp.VerticalResolution);
        using (Graphics g = Graphics.FromImage(nonTransBitmap))
        {
            g.Clear(Color.White);
            g.DrawImage(bmp, 0, 0);
        }

        return nonTransBitmap;
    }

    /// <summary>
    /// Draws the image onto a white background and saves it as BMP.
    /// </summary>
    /// <param name="bmp">original image</param>
    /// <param name="s">target stream</param>
    internal static void SaveAsBmp(Image bmp, Stream s)
    {
        Bitmap nonTransBitmap = CreateDpiBitmap(bmp.Width, bmp.Height);
        nonTransBitmap.SetResolution(bmp.HorizontalResolution, bmp.VerticalResolution);
        using (Graphics g = Graphics.FromImage(nonTransBitmap))
        {
            g.Clear(Color.White);
            g.DrawImage(bmp, 0, 0);
            // The canvas is saved while the Graphics is still open; the stream receives a
            // white-backed BMP.
            nonTransBitmap.Save(s, ImageFormat.Bmp);
        }
    }

    /// <summary>
    /// Draws the image onto a transparent background and saves it as PNG.
    /// </summary>
    /// <param name="bmp">original image</param>
    /// <param name="s">target stream</param>
    internal static void SaveAsPng(Image bmp, Stream s)
    {
        Bitmap bitmap = CreateDpiBitmap(bmp.Width, bmp.Height);
        // The canvas stays transparent where the source draws nothing, and PNG keeps that alpha
        // channel.
        bitmap.MakeTransparent();
        bitmap.SetResolution(bmp.HorizontalResolution, bmp.VerticalResolution);
        using (Graphics g = Graphics.FromImage(bitmap))
        {
            g.DrawImage(bmp, 0, 0);
        }

        bitmap.Save(s, ImageFormat.Png);
    }

    public static byte[] GetArgbPixelBytes(System.Drawing.Image image)
    {
        int width = image.Size.Width;
        int height = image.Size.Height;
        // The cast throws InvalidCastException for an Image that isn't a Bitmap.
        Bitmap bm = (Bitmap)image;

        byte[] bits = new byte[width * height * 4];

        int j = 0;
        // The outer loop is columns and the inner loop rows, so bytes are ordered column by
        // column: for a 2 by 2 image, (0,0), (0,1), (1,0), (1,1), each as A, R, G, B.
        for (int k = 0; k < width; k++)
        {
            for (int h = 0; h < height; h++)
            {
                System.Drawing.Color color = bm.GetPixel(k, h);
                bits[j++] = color.A;
                bits[j++] = color.R;
                bits[j++] = color.G;
                bits[j++] = color.B;
            }
        }

        return bits;
    }

    /// <summary>
    /// Get image Codec information
    /// </summary>
    /// <param name="strMimeType">Image mime type</param>
    /// <returns>return image codec information</returns>
    public static ImageCodecInfo FindEncoder(string strMimeType)
    {
        ImageCodecInfo[] infos = ImageCodecInfo.GetImageEncoders();

        for (int i = 0; i < infos.Length; i++)
        {
            // The MIME type comparison is exact and case-sensitive; null is returned when no
            // installed encoder matches.
            if (infos[i].MimeType == strMimeType)
            {
                return infos[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Save image with quality parameter
    /// </summary>
    /// <param name="image">The Image to save.</param>
    /// <param name="stream">Stream.</param>
    /// <param name="quality">Quality for 100 lossless compression(compression).</param>
    public static void SaveAsJpeg(Image image, Stream stream, long quality)
    {
        // One parameter, the quality value, is passed to the JPEG encoder located by its MIME
        // type.
        EncoderParameter parameter = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, quality);
        ImageCodecInfo jpegCI = FindEncoder("image/jpeg");
        EncoderParameters parameters = new EncoderParameters(1);
        parameters.Param[0] = parameter;
        image.Save(stream, jpegCI, parameters);
    }

    /// <summary>
    /// Draws the image onto a white background.
    /// </summary>
    /// <param name="image">The Image to draw.</param>
    /// <returns>Image</returns>
    public static Image DrawOnWhiteCanvas(Image image)
    {
        Bitmap src = CreateDpiBitmap(image.Width, image.Height);
        src.SetResolution(image.HorizontalResolution, image.VerticalResolution);

        using (Graphics g = Graphics.FromImage(src))
        {
            g.Clear(Color.White);
            g.DrawImage(image, new Point(0, 0));
        }

        return src;
    }

    public static string GetImageFlagsText(Image image)
    {
        // Parsing the flags' own text and printing it back yields the enum's text for the combined
        // flags, comma-separated when several are set.
        return System.Enum.Parse(typeof(ImageFlags), image.Flags.ToString()).ToString();
    }

    public static bool HasAlphaFlag(Image image)
    {
        string thisMark;

        thisMark = GetImageFlagsText(image);
        // Any flag name containing Alpha makes the result true straight away.
        if (thisMark.IndexOf("Alpha") > -1)
        {
            return true;
        }

        if (thisMark.IndexOf("") <= -1)
        {
            return false;
        }

        return true;
    }

    #region Shrink Pictures for Speed

    public static Bitmap ResizeBitmap(Bitmap img, double picScale)
    {
        // The scale is clamped to the range 0.5 to 1 and only picks the drawing quality; the
        // output keeps the input's width and height. For example 0.3 becomes 0.5 and 2 becomes 1.
        if (picScale > 1)
            picScale = 1;
        else if (picScale < 0.5)
            picScale = 0.5;

        // Create a new bitmap
        Bitmap newBitmap = new Bitmap(img.Width, img.Height, PixelFormat.Format24bppRgb);
        Graphics gr = Graphics.FromImage(newBitmap);

        // 0.5 takes the nearest-neighbour, high-speed settings, 0.75 takes bilinear and exactly 1
        // takes bicubic.
        if (picScale == 0.5) // Must be low quality for speed
        {
            gr.InterpolationMode = InterpolationMode.NearestNeighbor;
            gr.CompositingQuality = CompositingQuality.HighSpeed;
            gr.SmoothingMode = SmoothingMode.HighSpeed;
        }
        else if (picScale != 1)
        {
            gr.InterpolationMode = InterpolationMode.HighQualityBilinear;
            gr.CompositingQuality = CompositingQuality.HighQuality;
            gr.SmoothingMode = SmoothingMode.HighQuality;
        }
        else
        {
            gr.InterpolationMode = InterpolationMode.HighQualityBicubic;
            gr.CompositingQuality = CompositingQuality.HighQuality;
            gr.SmoothingMode = SmoothingMode.HighQuality;
        }

        Rectangle rc = new Rectangle(0, 0, img.Width, img.Height);
        gr.DrawImage(img, rc);

        // The result is a new Bitmap copied from the canvas, so the canvas and its Graphics can be
        // disposed first.
        Bitmap newImage2 = new Bitmap(newBitmap);
        gr.Dispose();
        newBitmap.Dispose();

        // The input bitmap is disposed here; callers must not use it after this call.
        img.Dispose();
        return newImage2;
    }

    public static Bitmap CreateArgbBitmap(int width, int height)
    {
        // Unlike CreateDpiBitmap, no resolution is set, so the bitmap keeps the GDI+ default.
        return new Bitmap(width, height, PixelFormat.Format32bppArgb);
    }

    #endregion

    #endregion
}
