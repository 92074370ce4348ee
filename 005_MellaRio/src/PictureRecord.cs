/*
 * Holds one embedded picture: its type code (Depth), its pixel size and resolution, a store entry
 * keyed by a digest of the bytes, and a PictureInfo that carries the bytes. Load turns raw image
 * bytes into this state: ParseHeader sniffs the kind and size, metafile kinds are compressed, JPEG
 * and PNG are kept as they are, and other images are re-saved as PNG. LoadRecords reads the same
 * state back from a serialized record, and WriteTo and Serialize write the store entry and the
 * embedded record using that same field layout. GetPayload and DetectFormat map Depth back to
 * usable bytes and an ImageFormat.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

internal class PictureRecord
{
    private BlipStoreEntry header;
    private PictureInfo info;
    private int width;
    private int height;
    private int dpi;
    /// <summary>
    /// Type code that every switch in this class branches on; it starts at 5 and LoadRecords leaves
    /// it unchanged when the record instance is not one of its listed values.
    /// </summary>
    private byte depth = 5;

    /// <summary>
    /// Uses the same resolution for both axes.
    /// </summary>
    internal PictureRecord(byte[] data, int dpi)
    {
        this.Load(data, dpi, dpi);
    }

    /// <summary>
    /// Builds an empty record at 96 dpi with no data, so DetectFormat returns Bmp and RecordLength
    /// is 36 until data is loaded.
    /// </summary>
    internal PictureRecord()
    {
        this.dpi = 96;
        this.header = new BlipStoreEntry();
        this.info = new PictureInfo(this);
    }

    /// <summary>
    /// Maps Depth to a format, falling back to Bmp when there is no data or the code is unknown.
    /// </summary>
    public ImageFormat DetectFormat()
    {
        if (this.Info == null || this.Info.Data == null)
        {
            return ImageFormat.Bmp;
        }
        switch (this.Depth)
        {
            case 0:
            case 1:
            case 32:
            case 255:
                // These codes carry no fixed format, so the bytes are decoded with GDI+ to read
                // the format; undecodable data makes this throw.
                return PictureRecord.GetRawFormat(this.Info.Data);
            case 2:
            case 4:
                return ImageFormat.Emf;
            case 3:
                return ImageFormat.Wmf;
            case 5:
                return ImageFormat.Jpeg;
            case 6:
                return ImageFormat.Png;
            case 253:
                return ImageFormat.Gif;
            default:
                return ImageFormat.Bmp;
        }
    }

    /// <summary>
    /// Returns stored bytes directly for raster codes, rebuilds metafiles from the compressed data
    /// using the stored size, dpi and uncompressed length, and adds a header for code 7; any other
    /// code gives null.
    /// </summary>
    internal byte[] GetPayload()
    {
        byte[] data = this.Info.Data;
        if (data == null)
        {
            return null;
        }
        switch (this.Depth)
        {
            case 0:
            case 1:
            case 5:
            case 6:
            case 32:
            case 252:
            case 253:
            case 254:
            case 255:
                return data;
            case 2:
                // Codes 2, 3 and 4 differ only in the two flags: (false, false), (true, false) and
                // (false, true).
                return RecordFactory.RestoreMetafile(false, false, this.Width, this.Height, this.Dpi, data, this.Info.UncompressedSize);
            case 3:
                return RecordFactory.RestoreMetafile(true, false, this.Width, this.Height, this.Dpi, data, this.Info.UncompressedSize);
            case 4:
                return RecordFactory.RestoreMetafile(false, true, this.Width, this.Height, this.Dpi, data, this.Info.UncompressedSize);
            case 7:
                return PictureRecord.WrapBitmap(data);
            default:
                return null;
        }
    }

    internal void LoadDefault(byte[] data)
    {
        this.Load(data, 96, 96);
    }

    /// <summary>
    /// Replaces all state from raw image bytes; header, info, depth, dpi and size are all rebuilt,
    /// so nothing from an earlier load survives.
    /// </summary>
    internal void Load(byte[] data, int dpiX, int dpiY)
    {
        int length = data.Length;
        MemoryStream stream = new MemoryStream(data);
        int[] values = PictureRecord.ParseHeader(stream, dpiX, dpiY);
        // ParseHeader returns kind, width, height, dpi and a flag that is 0 when the reported dpi
        // is 96.
        byte kind = (byte)values[0];
        int pixelWidth = values[1];
        int pixelHeight = values[2];
        switch (kind)
        {
            case 2:
            case 3:
            case 4:
                // ParseHeader left the stream after any skipped prefix, so only the remaining
                // bytes are compressed, and length becomes this uncompressed count for
                // PictureInfo.
                length = (int)(stream.Length - stream.Position);
                data = new byte[length];
                stream.Read(data, 0, data.Length);
                data = RecordFactory.Compress(data);
                break;
            case 5:
            case 6:
                // JPEG and PNG bytes are stored unchanged; ParseHeader seeked back to 0 for these
                // kinds, so the full stream is read.
                data = new byte[(int)stream.Length];
                stream.Read(data, 0, data.Length);
                break;
            default:
                // Every other kind is re-saved as PNG and stored with code 6, so code 253 never
                // reaches the store entry from this path.
                if (kind == 253)
                {
                    kind = 6;
                    MemoryStream pngStream = new MemoryStream();
                    Bitmap bitmap = (Bitmap)Image.FromStream(stream);
                    if (values[4] == 0)
                    {
                        // Forcing 96 dpi before saving keeps the PNG's resolution in step with the
                        // sizes recomputed just below.
                        bitmap.SetResolution(96f, 96f);
                    }
                    bitmap.Save(pngStream, ImageFormat.Png);
                    bitmap.Dispose();
                    if (values[4] == 0)
                    {
                        MetafileInfo converted = MetafileParser.Parse(pngStream.ToArray());
                        // Size is taken from the converted PNG and scaled by dpi/72; for example,
                        // a width of 72 at dpiX 96 gives 72*96/72+0.5 = 96.5, truncated to 96.
                        pixelWidth = (int)(converted.Width * dpiX / 72d + 0.5);
                        pixelHeight = (int)(converted.Height * dpiY / 72d + 0.5);
                    }
                    pngStream.Position = 0L;
                    MemoryStream output = new MemoryStream();
                    // The encoder gets the original bytes and reads the PNG stream, and its output
                    // replaces data; the PNG stream must be rewound first.
                    ImageEncoder encoder = new ImageEncoder(data, output);
                    encoder.Encode(pngStream);
                    pngStream.Close();
                    data = output.ToArray();
                    output.Close();
                }
                else
                {
                    kind = 6;
                    MemoryStream pngStream = new MemoryStream();
                    Bitmap bitmap = (Bitmap)Image.FromStream(stream);
                    if (values[4] == 0)
                    {
                        bitmap.SetResolution(96f, 96f);
                    }
                    bitmap.Save(pngStream, ImageFormat.Png);
                    bitmap.Dispose();
                    data = pngStream.ToArray();
                    if (values[4] == 0)
                    {
                        MetafileInfo converted = MetafileParser.Parse(data);
                        pixelWidth = (int)(converted.Width * dpiX / 72d + 0.5);
                        pixelHeight = (int)(converted.Height * dpiY / 72d + 0.5);
                    }
                    pngStream.Close();
                }
                break;
        }
        // The digest of the final stored bytes becomes the store entry uid, and both platform type
        // bytes take the same kind code.
        byte[] digest = DataCodec.ComputeDigest(data);
        this.header = new BlipStoreEntry();
        this.header.Uid = digest;
        this.depth = kind;
        this.header.WindowsType = kind;
        this.header.MacType = kind;
        this.info = new PictureInfo(this, data, length);
        // Dpi comes from the image header, not from the dpiX or dpiY arguments.
        this.dpi = values[3];
        this.height = pixelHeight;
        this.width = pixelWidth;
    }

    /// <summary>
    /// Reads the whole stream to detect the kind and size, then positions the stream where Load
    /// should start reading.
    /// </summary>
    internal static int[] ParseHeader(Stream stream, int dpiX, int dpiY)
    {
        int[] result = new int[5];
        // Kind defaults to 1, so an unknown or unreadable image is treated as code 1.
        result[0] = 1;
        byte[] buffer = null;
        try
        {
            buffer = new byte[(int)stream.Length];
            stream.Read(buffer, 0, buffer.Length);
            ImageKind kind = MetafileParser.GetKind(buffer);
            MetafileInfo metafile = MetafileParser.GetInfo(buffer);
            switch (kind)
            {
                case ImageKind.Unknown:
                case ImageKind.Other:
                    result[0] = 1;
                    break;
                case ImageKind.Emf:
                    result[0] = 2;
                    break;
                case ImageKind.Wmf:
                    result[0] = 3;
                    break;
                case ImageKind.Pict:
                    result[0] = 4;
                    break;
                case ImageKind.Jpeg:
                    result[0] = 5;
                    break;
                case ImageKind.Png:
                    result[0] = 6;
                    break;
                case ImageKind.Bitmap:
                    result[0] = 254;
                    break;
                case ImageKind.Gif:
                    result[0] = 253;
                    break;
            }
            // Size is scaled by dpi/72 and rounded; for example, a height of 144 at dpiY 96 gives
            // 192.
            result[1] = (int)(metafile.Width * dpiX / 72d + 0.5);
            result[2] = (int)(metafile.Height * dpiY / 72d + 0.5);
            result[3] = (int)metafile.Dpi;
            // A flag of 0 means exactly 96 dpi was reported; Load uses it to decide whether to
            // normalize resolution.
            result[4] = result[3] == 96 ? 0 : 1;
        }
        catch (Exception)
        {
            // Any parse failure returns the entries filled so far without seeking, leaving the
            // stream at the end.
            return result;
        }
        if (!stream.CanSeek)
        {
            return result;
        }
        // Kinds other than 3 are rewound to the start.
        if (result[0] != 3)
        {
            stream.Seek(0L, SeekOrigin.Begin);
            return result;
        }
        // For kind 3 data that starts with this exact 32-bit value, the first 22 bytes are skipped
        // so that Load compresses only what follows.
        if (buffer == null || BitConverter.ToInt32(buffer, 0) == -1698247209)
        {
            stream.Seek(22L, SeekOrigin.Begin);
        }
        else
        {
            stream.Seek(0L, SeekOrigin.Begin);
        }
        return result;
    }

    /// <summary>
    /// Rescales size[1] and size[2] in place by target/source and returns the same array; a zero
    /// source, codes 2, 4 and 7, and codes 3 and 254 without scaleMetafile are all returned
    /// unchanged.
    /// </summary>
    internal static int[] ScaleDimensions(int[] size, bool scaleMetafile, double sourceX, double sourceY, int targetX, int targetY)
    {
        if (sourceX == 0d || sourceY == 0d)
        {
            return size;
        }
        switch (size[0])
        {
            case 2:
            case 4:
            case 7:
                return size;
            case 3:
            case 254:
                if (!scaleMetafile)
                {
                    return size;
                }
                break;
        }
        // Example: a width of 100 with targetX 96 and sourceX 72 gives 133.33+0.5, truncated to
        // 133.
        size[1] = (int)(size[1] * targetX / sourceX + 0.5);
        size[2] = (int)(size[2] * targetY / sourceY + 0.5);
        return size;
    }

    /// <summary>
    /// Decodes the bytes with GDI+ only to read RawFormat; this throws if the bytes are not an
    /// image GDI+ can read.
    /// </summary>
    internal static ImageFormat GetRawFormat(byte[] data)
    {
        Stream memoryStream = new MemoryStream(data);
        Image image = System.Drawing.Image.FromStream(memoryStream);
        return image.RawFormat;
    }

    /// <summary>
    /// Data whose first two bytes are 66 and 77 is returned as is; otherwise a 54-byte-longer
    /// buffer is built with those two bytes, its total length at offset 2, the value 54 at offset
    /// 10, and the input copied from offset 14.
    /// </summary>
    internal static byte[] WrapBitmap(byte[] data)
    {
        if (data[0] == 66 && data[1] == 77)
        {
            return data;
        }
        byte[] numArray;
        try
        {
            int num1 = BitConverter.ToInt32(data, 20);
            numArray = new byte[(int)data.Length + 54];
            numArray[0] = 66;
            numArray[1] = 77;
            Array.Copy(BitConverter.GetBytes((int)numArray.Length), 0, numArray, 2, 4);
            numArray[10] = 54;
            Array.Copy(data, 0, numArray, 14, (int)data.Length);
        }
        catch
        {
            numArray = data;
        }
        return numArray;
    }

    /// <summary>
    /// Copies the store entry, info, depth and size from other into fresh objects; dpi keeps this
    /// instance's value.
    /// </summary>
    internal void CopyFrom(PictureRecord other)
    {
        this.header = new BlipStoreEntry();
        this.header.CopyFrom(other.Header);
        this.depth = other.depth;
        this.info = new PictureInfo(this);
        this.info.CopyFrom(other.info);
        this.height = other.height;
        this.width = other.width;
    }

    /// <summary>
    /// Size of the store entry: 36 bytes, plus the info size and an 8-byte record header when the
    /// info size is nonzero.
    /// </summary>
    internal uint RecordSize
    {
        get
        {
            uint size = this.info.Size;
            if (size != 0u)
            {
                return size + 8u + 36u;
            }
            return 36u;
        }
    }

    /// <summary>
    /// Same total as RecordSize, but computed from the data length and keyed on whether data is
    /// present.
    /// </summary>
    internal int RecordLength
    {
        get
        {
            if (this.Info.Data == null)
            {
                return 36;
            }
            return this.info.DataLength + 8 + 36;
        }
    }

    /// <summary>
    /// Writes the 8-byte header and 36-byte store entry, then, if data is present, the embedded
    /// record header and its fixed fields; the data bytes themselves are not copied here.
    /// </summary>
    internal void WriteTo(byte[] buffer)
    {
        ushort value = 2;
        // Low nibble 2 with Depth above it; for example, Depth 6 gives 0x62.
        value |= (ushort)(this.depth << 4);
        Array.Copy(BitConverter.GetBytes(value), 0, buffer, 0, 2);
        buffer[2] = 7;
        buffer[3] = 240;
        uint size = this.Info.Size;
        if (size != 0u)
        {
            // The length field counts the entry plus the embedded record and its 8-byte header.
            Array.Copy(BitConverter.GetBytes(size + 8u + 36u), 0, buffer, 4, 4);
        }
        else
        {
            Array.Copy(BitConverter.GetBytes(size + 36u), 0, buffer, 4, 4);
        }
        int offset = 8;
        buffer[offset] = this.header.WindowsType;
        buffer[offset + 1] = this.header.MacType;
        offset += 2;
        Array.Copy(this.header.Uid, 0, buffer, offset, 16);
        offset += 16;
        Array.Copy(BitConverter.GetBytes(this.header.Tag), 0, buffer, offset, 2);
        Array.Copy(BitConverter.GetBytes(size + 8u), 0, buffer, offset + 2, 4);
        Array.Copy(BitConverter.GetBytes(this.header.ReferenceCount), 0, buffer, offset + 6, 4);
        buffer[offset + 14] = this.header.Usage;
        buffer[offset + 15] = 0;
        // Bytes 36 to 39 are skipped and keep whatever the caller's buffer held; the embedded
        // record starts at offset 44.
        offset += 18;
        if (this.Info.Data == null)
        {
            return;
        }
        value = (ushort)(this.Info.Instance << 4);
        Array.Copy(BitConverter.GetBytes(value), 0, buffer, offset, 2);
        value = this.Info.RecordType;
        Array.Copy(BitConverter.GetBytes(value), 0, buffer, offset + 2, 2);
        Array.Copy(BitConverter.GetBytes(size), 0, buffer, offset + 4, 4);
        offset += 8;
        // The second uid is written only when LoadRecords or a caller set it.
        if (this.info.Uid != null)
        {
            Array.Copy(this.info.Uid, 0, buffer, offset, this.info.Uid.Length);
            offset += this.info.Uid.Length;
        }
        Array.Copy(this.header.Uid, 0, buffer, offset, 16);
        offset += 16;
        if (!this.Info.IsMetafile)
        {
            // Non-metafile records end their fixed part with a single marker byte.
            buffer[offset] = this.Info.Marker;
            return;
        }
        Array.Copy(BitConverter.GetBytes(this.Info.UncompressedSize), 0, buffer, offset, 4);
        offset += 4;
        Array.Copy(BitConverter.GetBytes(0), 0, buffer, offset, 4);
        Array.Copy(BitConverter.GetBytes(0), 0, buffer, offset + 4, 4);
        int extent = this.Width;
        // For code 3 at a dpi other than 96, the stored extent is scaled by dpi/96; for example,
        // width 200 at 72 dpi is written as 150, and LoadRecords reverses this.
        if (this.Depth == 3 && this.dpi != 96)
        {
            extent = (int)(extent * this.dpi / 96f + 0.5);
        }
        Array.Copy(BitConverter.GetBytes(extent), 0, buffer, offset + 8, 4);
        extent = this.Height;
        if (this.Depth == 3 && this.dpi != 96)
        {
            extent = (int)(extent * this.dpi / 96f + 0.5);
        }
        Array.Copy(BitConverter.GetBytes(extent), 0, buffer, offset + 12, 4);
        offset += 16;
        // Pixels at 96 per unit are scaled by 914400; for example, width 96 gives 914400.
        extent = (int)(this.Width / 96f * 914400f + 0.5);
        Array.Copy(BitConverter.GetBytes(extent), 0, buffer, offset, 4);
        extent = (int)(this.Height / 96f * 914400f + 0.5);
        Array.Copy(BitConverter.GetBytes(extent), 0, buffer, offset + 4, 4);
        offset += 8;
        extent = this.Info.Data.Length;
        Array.Copy(BitConverter.GetBytes(extent), 0, buffer, offset, 4);
        offset += 4;
        buffer[offset] = this.Info.Compression;
        buffer[offset + 1] = this.Info.Filter;
    }

    /// <summary>
    /// Builds the embedded record alone (8-byte header, uids, fixed fields, then data) in a buffer
    /// sized Info.Size + 8, so Info.Size must cover every field written here or Array.Copy throws.
    /// </summary>
    internal byte[] Serialize()
    {
        uint size = this.Info.Size;
        byte[] buffer = new byte[(int)size + 8];
        int offset = 0;
        ushort value = (ushort)(this.Info.Instance << 4);
        Array.Copy(BitConverter.GetBytes(value), 0, buffer, offset, 2);
        value = this.Info.RecordType;
        Array.Copy(BitConverter.GetBytes(value), 0, buffer, offset + 2, 2);
        Array.Copy(BitConverter.GetBytes(size), 0, buffer, offset + 4, 4);
        offset += 8;
        if (this.info.Uid != null)
        {
            Array.Copy(this.info.Uid, 0, buffer, offset, this.info.Uid.Length);
            offset += this.info.Uid.Length;
        }
        Array.Copy(this.header.Uid, 0, buffer, offset, 16);
        offset += 16;
        if (!this.Info.IsMetafile)
        {
            buffer[offset] = this.Info.Marker;
            // Unlike WriteTo, this path advances past the marker so that the data follows it.
            offset++;
        }
        else
        {
            Array.Copy(BitConverter.GetBytes(this.Info.UncompressedSize), 0, buffer, offset, 4);
            offset += 4;
            Array.Copy(BitConverter.GetBytes(0), 0, buffer, offset, 4);
            Array.Copy(BitConverter.GetBytes(0), 0, buffer, offset + 4, 4);
            int extent = this.Width;
            if (this.Depth == 3 && this.dpi != 96)
            {
                extent = (int)(extent * this.dpi / 96f + 0.5);
            }
            Array.Copy(BitConverter.GetBytes(extent), 0, buffer, offset + 8, 4);
            extent = this.Height;
            if (this.Depth == 3 && this.dpi != 96)
            {
                extent = (int)(extent * this.dpi / 96f + 0.5);
            }
            Array.Copy(BitConverter.GetBytes(extent), 0, buffer, offset + 12, 4);
            offset += 16;
            extent = (int)(this.Width / 96f * 914400f + 0.5);
            Array.Copy(BitConverter.GetBytes(extent), 0, buffer, offset, 4);
            extent = (int)(this.Height / 96f * 914400f + 0.5);
            Array.Copy(BitConverter.GetBytes(extent), 0, buffer, offset + 4, 4);
            offset += 8;
            extent = this.Info.Data.Length;
            Array.Copy(BitConverter.GetBytes(extent), 0, buffer, offset, 4);
            offset += 4;
            buffer[offset] = this.Info.Compression;
            buffer[offset + 1] = this.Info.Filter;
            offset += 2;
        }
        if (this.Info.Data != null)
        {
            Array.Copy(this.Info.Data, 0, buffer, offset, this.Info.Data.Length);
        }
        return buffer;
    }

    /// <summary>
    /// Rebuilds state from a serialized embedded record using the dpi given; the uid is recomputed
    /// from the data instead of read from the record.
    /// </summary>
    internal void LoadRecords(byte[] data, int dpi)
    {
        this.dpi = dpi;
        this.header = new BlipStoreEntry();
        this.info = new PictureInfo(this);
        int offset = 0;
        PictureInfo picture = this.info;
        // The instance is the upper 12 bits of the first 16-bit word.
        picture.Instance = (short)(BitConverter.ToUInt16(data, offset) >> 4);
        picture.RecordType = BitConverter.ToUInt16(data, offset + 2);
        short instance = picture.Instance;
        // Each listed value and the one after it map to the same code; any other instance keeps
        // the current Depth.
        switch (instance)
        {
            case 534:
            case 535:
                this.Depth = 3;
                break;
            case 980:
            case 981:
                this.Depth = 2;
                break;
            case 1130:
            case 1131:
                this.Depth = 5;
                break;
            case 1346:
            case 1347:
            case 1760:
            case 1761:
            case 1960:
            case 1961:
                this.Depth = 6;
                break;
        }
        offset += 8;
        bool hasSecondUid = false;
        switch (this.Depth)
        {
            case 4:
                // A second uid is present only when the instance is the base value plus one; for
                // example, under code 6, 1761 sets it and 1760 does not.
                hasSecondUid = (picture.Instance ^ 1346) == 1;
                break;
            case 6:
                hasSecondUid = (picture.Instance ^ 1760) == 1;
                break;
            case 7:
                hasSecondUid = (picture.Instance ^ 1960) == 1;
                break;
        }
        if (!picture.IsMetafile)
        {
            if (hasSecondUid)
            {
                picture.Uid = new byte[16];
                Array.Copy(data, offset, picture.Uid, 0, 16);
                offset += 16;
            }
            // The 16-byte uid is skipped, and the marker byte follows it.
            picture.Marker = data[offset + 16];
            offset += 17;
        }
        else
        {
            offset += 16;
            if (hasSecondUid)
            {
                picture.Uid = new byte[16];
                Array.Copy(data, offset, picture.Uid, 0, 16);
                offset += 16;
            }
            picture.UncompressedSize = BitConverter.ToInt32(data, offset);
            offset += 4;
            // Difference between the third and first 32-bit values of the 16-byte block that
            // follows the uncompressed size.
            int boundsWidth = BitConverter.ToInt32(data, offset + 8) - BitConverter.ToInt32(data, offset);
            offset += 16;
            // The integer product is divided before the 0.5 is added; for example, 914400 at dpi
            // 96 gives 96.
            this.Width = (int)(BitConverter.ToInt32(data, offset) * dpi / 914400 + 0.5);
            this.Height = (int)(BitConverter.ToInt32(data, offset + 4) * dpi / 914400 + 0.5);
            if (this.Depth == 3 && this.Width != 0)
            {
                // For code 3, dpi is recovered from the stored extent; for example, 150*96/200 =
                // 72, the inverse of the scaling in WriteTo.
                this.Dpi = boundsWidth * 96 / this.Width;
            }
            offset += 8;
            // Skips the two scaled extents and the data-length field, which is not needed because
            // the data runs to the end of the input.
            offset += 4;
            picture.Compression = data[offset];
            picture.Filter = data[offset + 1];
            offset += 2;
        }
        // Everything after the fixed fields is taken as data.
        int length = data.Length - offset;
        picture.Data = new byte[length];
        Array.Copy(data, offset, picture.Data, 0, length);
        byte[] digest = DataCodec.ComputeDigest(picture.Data);
        this.Header.Uid = digest;
        if (this.Info.IsMetafile)
        {
            return;
        }
        if (this.Depth == 7)
        {
            // For code 7, width and height are the 32-bit values at offsets 4 and 8 of the data.
            this.Width = BitConverter.ToInt32(picture.Data, 4);
            this.Height = BitConverter.ToInt32(picture.Data, 8);
            return;
        }
        try
        {
            // Any failure while measuring is ignored, leaving Width and Height as they were.
            int[] size = ImageSizeReader.Measure(this.Depth == 254, picture.Data, dpi);
            this.Width = size[0];
            this.Height = size[1];
        }
        catch
        {
        }
    }

    internal PictureInfo Info
    {
        get
        {
            return this.info;
        }
    }

    internal BlipStoreEntry Header
    {
        get
        {
            return this.header;
        }
    }

    /// <summary>
    /// Returns the digest uid of the store entry, not the picture bytes.
    /// </summary>
    internal byte[] Data
    {
        get
        {
            return this.header.Uid;
        }
    }

    /// <summary>
    /// Both this method and AddUsage increment the store entry's ReferenceCount by one.
    /// </summary>
    internal void AddReference()
    {
        this.Header.ReferenceCount++;
    }

    internal void AddUsage()
    {
        this.Header.ReferenceCount++;
    }

    internal int Width
    {
        get
        {
            return this.width;
        }
        set
        {
            this.width = value;
        }
    }

    internal int Height
    {
        get
        {
            return this.height;
        }
        set
        {
            this.height = value;
        }
    }

    internal int Dpi
    {
        get
        {
            return this.dpi;
        }
        set
        {
            this.dpi = value;
        }
    }

    internal byte Depth
    {
        get
        {
            return this.depth;
        }
        set
        {
            this.depth = value;
        }
    }
}
