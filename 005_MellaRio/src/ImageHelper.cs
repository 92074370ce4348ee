/*
 * Identifies an image's format from its leading bytes, reads its pixel size and resolution into a
 * PictureInfo, builds and strips BMP, WMF and placeable-WMF byte layouts, and wraps a few
 * System.Drawing operations. For detection, DetectFileFormat and DetectStreamFormat take a 64-byte
 * header and pass it to DetectFormatFromBytes, which runs the Is* predicates in a fixed order; the
 * first predicate that matches decides the kind. LoadPictureFile and ParsePictureBytes feed that
 * kind into ParsePictureByKind, which hands the bytes to one per-format parser. DefaultDpi is
 * shared static state that several parsers and CreateBitmap fall back on.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
internal partial class ImageHelper {
    /// <summary>
    /// Dividing a pixels-per-meter value by this gives dots per inch. For example, 3780 /
    /// 39.37007874015748 ≈ 96.01.
    /// </summary>
    private const double InchesPerMeter = 39.37007874015748;

    /// <summary>
    /// The static constructor sets this to 96 before any member runs. It is public and writable, so
    /// a change affects every later placeholder PictureInfo, every zero-resolution fallback in
    /// ParsePlaceableHeader, and every bitmap that CreateBitmap makes.
    /// </summary>
    public static float DefaultDpi;

    /// <summary>
    /// Every member is static, so the private constructor keeps other classes from creating
    /// instances.
    /// </summary>
    private ImageHelper() {
    }

    /// <summary>
    /// The stream is disposed in the finally block whether detection returns or throws. The null
    /// check covers a null result from FileStreams.oaz.
    /// </summary>
    public static ImageKind DetectFileFormat(String path) {
        System.IO.Stream stream = FileStreams.oaz(path);
        try {
            return DetectStreamFormat(stream);
        } finally {
            if (stream != null)
                stream.Dispose();
        }
    }

    /// <summary>
    /// The stream must be seekable. It is rewound before the read so detection always sees offset
    /// 0, and rewound again afterwards so the caller can read the content from the start.
    /// </summary>
    public static ImageKind DetectStreamFormat(Stream stm) {
        stm.Position = 0;
        Byte[] header = new Byte[64];
        // Read may return fewer than 64 bytes for a short stream. The rest of the array then stays
        // zero, so every predicate still gets a full 64-byte buffer and never runs out of data.
        stm.Read(header, 0, header.Length);
        stm.Position = 0;
        return DetectFormatFromBytes(header);
    }

    /// <summary>
    /// The checks run in this order and the first match wins, so moving one changes which kind is
    /// reported for bytes that satisfy more than one predicate. An array shorter than a predicate
    /// reads makes BinaryReader throw EndOfStreamException. IsRiffContainer, for example, needs 44
    /// bytes.
    /// </summary>
    public static ImageKind DetectFormatFromBytes(Byte[] bin) {

        if (IsTgaHeader(bin))
            return ImageKind.Wmf;

        if (IsPlaceableWmf(bin))
            return ImageKind.Wmf;

        if (IsRiffContainer(bin))
            return ImageKind.Emf;

        if (IsJpegSignature(bin))
            return ImageKind.Jpeg;

        if (IsGifSignature(bin))
            return ImageKind.Png;

        if (IsBmpHeader(bin))
            return ImageKind.Bitmap;

        if (IsMetafileHeader(bin))
            return ImageKind.Pict;

        if (IsGifPrefix(bin))
            return ImageKind.Gif;

        if (IsTiffHeader(bin))
            return ImageKind.Tiff;

        return ImageKind.None;
    }

    public static String FormatToName(System.Drawing.Imaging.ImageFormat format) {
        return FormatKindToName(ToFormatKind(format));
    }

    public static System.Drawing.Imaging.ImageFormat NameToImageFormat(String type) {
        return ToImageFormat(ParseFormatName(type));
    }

    /// <summary>
    /// Every kind listed returns the result of the same call. Any value not listed, including None,
    /// throws InvalidOperationException.
    /// </summary>
    public static String FormatKindToName(ImageKind kind) {
        switch (kind) {
            case ImageKind.Emf:
            case ImageKind.Wmf:
            case ImageKind.Pict:
            case ImageKind.Jpeg:
            case ImageKind.Png:
            case ImageKind.Bitmap:
            case ImageKind.Gif:
            case ImageKind.Tiff:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6);
            default:
                throw new InvalidOperationException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6));
        }
    }

    /// <summary>
    /// A null type throws NullReferenceException at ToLower, and for any non-null string the null
    /// test always passes. The lookup dictionary lives in LookupTables.bavh and is built on the
    /// first call only. Later calls reuse it.
    /// </summary>
    public static ImageKind ParseFormatName(String type) {
        String name;
        if ((name = type.ToLower()) != null) {
            if (LookupTables.bavh == null)
                LookupTables.bavh = new Dictionary<string, int>(10)
				{
					{ MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), 0 },
					{ MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), 1 },
					{ MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), 2 },
					{ MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), 3 },
					{ MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), 4 },
					{ MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), 5 },
					{ MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), 6 },
					{ MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), 7 },
					{ MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), 8 },
					{ MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), 9 },
				};
            int index;
            // An unknown name falls through to None. Indices 2 and 3 both give Jpeg, and 8 and 9
            // both give Tiff, so two table entries lead to each of those kinds.
            if (LookupTables.bavh.TryGetValue(name, out index)) {
                switch (index) {
                    case 0:
                        return ImageKind.Bitmap;
                    case 1:
                        return ImageKind.Emf;
                    case 2:
                        return ImageKind.Jpeg;
                    case 3:
                        return ImageKind.Jpeg;
                    case 4:
                        return ImageKind.Png;
                    case 5:
                        return ImageKind.Wmf;
                    case 6:
                        return ImageKind.Pict;
                    case 7:
                        return ImageKind.Gif;
                    case 8:
                        return ImageKind.Tiff;
                    case 9:
                        return ImageKind.Tiff;
                }
            }
        }
        return ImageKind.None;
    }

    /// <summary>
    /// ImageFormat.Equals compares the format GUIDs. A format not tested here, such as Icon or
    /// MemoryBmp, gives None, and FormatToName then throws inside FormatKindToName.
    /// </summary>
    public static ImageKind ToFormatKind(System.Drawing.Imaging.ImageFormat format) {
        if (format.Equals(System.Drawing.Imaging.ImageFormat.Gif))
            return ImageKind.Gif;
        if (format.Equals(System.Drawing.Imaging.ImageFormat.Tiff))
            return ImageKind.Tiff;
        if (format.Equals(System.Drawing.Imaging.ImageFormat.Png))
            return ImageKind.Png;
        if (format.Equals(System.Drawing.Imaging.ImageFormat.Wmf))
            return ImageKind.Wmf;
        if (format.Equals(System.Drawing.Imaging.ImageFormat.Emf))
            return ImageKind.Emf;
        if (format.Equals(System.Drawing.Imaging.ImageFormat.Bmp))
            return ImageKind.Bitmap;
        if (format.Equals(System.Drawing.Imaging.ImageFormat.Jpeg))
            return ImageKind.Jpeg;
        return ImageKind.None;
    }

    /// <summary>
    /// Pict and None have no System.Drawing counterpart here and throw, so NameToImageFormat throws
    /// for any name that ParseFormatName maps to them.
    /// </summary>
    public static System.Drawing.Imaging.ImageFormat ToImageFormat(ImageKind type) {
        switch (type) {
            case ImageKind.Bitmap:
                return System.Drawing.Imaging.ImageFormat.Bmp;
            case ImageKind.Emf:
                return System.Drawing.Imaging.ImageFormat.Emf;
            case ImageKind.Gif:
                return System.Drawing.Imaging.ImageFormat.Gif;
            case ImageKind.Jpeg:
                return System.Drawing.Imaging.ImageFormat.Jpeg;
            case ImageKind.Png:
                return System.Drawing.Imaging.ImageFormat.Png;
            case ImageKind.Tiff:
                return System.Drawing.Imaging.ImageFormat.Tiff;
            case ImageKind.Wmf:
                return System.Drawing.Imaging.ImageFormat.Wmf;
            default:
                throw new InvalidOperationException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
        }
    }

    /// <summary>
    /// The whole file is read into a byte array through StreamWrapper.jtt before parsing. The file
    /// stream is disposed even if parsing throws.
    /// </summary>
    public static PictureInfo LoadPictureFile(String file) {
        System.IO.Stream stream = File.OpenRead(file);
        try {
            return ParsePictureBytes(StreamWrapper.jtt(stream, false));
        } finally {
            if (stream != null)
                stream.Dispose();
        }
    }

    public static PictureInfo ParsePictureBytes(byte[] bin) {
        return ParsePictureByKind(bin, DetectFormatFromBytes(bin));
    }

    /// <summary>
    /// Each supported kind goes to one parser. Any other kind, including None, gets a 100 by 100
    /// placeholder at DefaultDpi rather than an exception.
    /// </summary>
    public static PictureInfo ParsePictureByKind(byte[] bin, ImageKind kind) {
        switch (kind) {
            case ImageKind.Pict:
                return ParseScreenDescriptor(bin);
            case ImageKind.Jpeg:
                return ParseJpegInfo(bin);
            case ImageKind.Png:
                return ParseEmfFile(bin);
            case ImageKind.Bitmap:
                return ParsePlaceableHeader(bin);
            case ImageKind.Gif:
                return ParseSizedImage(bin);
            default:
                return PictureInfo.zrl(100, 100, DefaultDpi, DefaultDpi);
        }
    }

    /// <summary>
    /// Both accepted values have equal high and low bytes, so the little-endian read by
    /// BinaryReader matches them whatever order the file uses.
    /// </summary>
    public static bool IsTiffHeader(byte[] bin) {
        MemoryStream stream = new MemoryStream(bin);
        try {
            BinaryReader reader = new BinaryReader(stream);
            Int16 id = reader.ReadInt16();
            Boolean isTiff;
            switch (id) {
                case 0x4949:
                    isTiff = true;
                    break;
                case 0x4D4D:
                    isTiff = true;
                    break;
                default:
                    isTiff = false;
                    break;
            }
            return isTiff;
        } finally {
            if (stream != null)
                stream.Dispose();
        }
    }

    /// <summary>
    /// The first two bytes are read as one little-endian UInt16 and compared with a single value.
    /// The remaining bytes are not examined.
    /// </summary>
    public static bool IsJpegSignature(byte[] bin) {

        MemoryStream stream = new MemoryStream(bin);
        try {
            BinaryReader reader = new BinaryReader(stream);

            UInt16 id = reader.ReadUInt16();

            if (id == 55551) {
                return true;
            }
            return false;
        } finally {
            if (stream != null)
                stream.Dispose();
        }
    }

    /// <summary>
    /// The first eight bytes are checked as two little-endian UInt32 values. The second value is
    /// read only when the first matches.
    /// </summary>
    public static bool IsGifSignature(byte[] bin) {
        MemoryStream stream = new MemoryStream(bin);
        try {
            BinaryReader reader = new BinaryReader(stream);
            UInt32 first = reader.ReadUInt32();
            if (first != 1196314761)
                return false;

            UInt32 second = reader.ReadUInt32();
            return (second == 169478669);
        } finally {
            if (stream != null)
                stream.Dispose();
        }
    }

    /// <summary>
    /// The header has to pass every structural check to be accepted: a magic word, a consistent
    /// data offset, a known header size, one plane and a standard bit depth.
    /// </summary>
    public static bool IsBmpHeader(byte[] bin) {
        MemoryStream stream = new MemoryStream(bin);
        try {
            BinaryReader reader = new BinaryReader(stream);

            // 'B' 'M'
            if (reader.ReadUInt16() != 0x4D42)
                return false;

            // The file length and pixel-data offset follow the magic word, with a four-byte field
            // between them that is skipped.
            UInt32 uFileLength = reader.ReadUInt32();
            reader.ReadUInt32();
            UInt32 uOffBits = reader.ReadUInt32();

            // A stored file length of 0 is accepted as is. Otherwise the pixel-data offset may not
            // lie beyond the file length.
            if (uFileLength != 0 && uOffBits > uFileLength)
                return false;

            UInt32 uStructSize = reader.ReadUInt32();
            bool isCoreHeader = uStructSize == 12;

            // A 12-byte header is accepted. Any other header size below 16 is rejected.
            if (!isCoreHeader && uStructSize < 16)
                return false;

            // With a 12-byte header, width and height take four bytes together; otherwise they
            // take four bytes each. In both cases the plane count that follows is read from the
            // right offset.
            if (isCoreHeader) {
                reader.ReadUInt32();
            } else {
                reader.ReadInt32();
                reader.ReadInt32();
            }

            if (reader.ReadUInt16() != 1)
                return false;

            UInt16 bitCount = reader.ReadUInt16();
            return bitCount == 1 || bitCount == 4 || bitCount == 8
                || bitCount == 16 || bitCount == 24 || bitCount == 32;
        } finally {
            if (stream != null)
                stream.Dispose();
        }
    }

    /// <summary>
    /// Masking keeps the low 24 bits of the little-endian Int32, so only the first three bytes are
    /// compared and the fourth can be anything.
    /// </summary>
    public static bool IsGifPrefix(byte[] bin) {
        bool result;
        MemoryStream stream = new MemoryStream(bin);
        try {
            BinaryReader reader = new BinaryReader(stream);

            Int32 nIdentifier;

            nIdentifier = reader.ReadInt32() & 0x00ffffff;

            result = (nIdentifier == 4606279);
        } finally {
            if (stream != null)
                stream.Dispose();
        }
        return result;
    }

    /// <summary>
    /// Five 16-bit words, which is 10 bytes, are skipped. The word at offset 10 goes through
    /// ByteOrder.anoc: 273 is accepted at once, 17 needs the next word to give 767, and anything
    /// else is rejected.
    /// </summary>
    public static bool IsMetafileHeader(byte[] bin) {
        MemoryStream stream = new MemoryStream(bin);
        try {
            BinaryReader reader = new BinaryReader(stream);
            reader.ReadUInt16();
            reader.ReadUInt16();
            reader.ReadUInt16();
            reader.ReadUInt16();
            reader.ReadUInt16();

            Int32 version = ByteOrder.anoc(reader.ReadUInt16());
            if (version == 273)
                return true;
            if (version != 17)
                return false;

            Int32 versionNumber = ByteOrder.anoc(reader.ReadUInt16());
            return (versionNumber == 767);
        } finally {
            if (stream != null)
                stream.Dispose();
        }
    }

    /// <summary>
    /// This predicate is not part of the DetectFormatFromBytes chain. It compares only the first
    /// two bytes, widened to UInt32, with 40.
    /// </summary>
    public static bool IsDibHeader(byte[] bin) {
        MemoryStream stream = new MemoryStream(bin);
        try {
            BinaryReader reader = new BinaryReader(stream);
            UInt32 headerSize = reader.ReadUInt16();
            return (headerSize == 40);
        } finally {
            if (stream != null)
                stream.Dispose();
        }
    }

    /// <summary>
    /// The first word must be 0 or 1 and the second must be 9. Then 12 bytes are skipped (2 + 4 + 2
    /// + 4), and the word at offset 16 must be 0, so at least 18 bytes are needed.
    /// </summary>
    public static bool IsTgaHeader(byte[] bin) {
        MemoryStream stream = new MemoryStream(bin);
        try {
            BinaryReader reader = new BinaryReader(stream);

            Int32 type = reader.ReadInt16();
            if (type != 0 && type != 1)
                return false;

            Int32 headerSize = reader.ReadInt16();
            if (headerSize != 9)
                return false;

            reader.ReadInt16();
            reader.ReadInt32();
            reader.ReadInt16();
            reader.ReadInt32();
            Int32 numberOfMembers = reader.ReadInt16();

            return (numberOfMembers == 0);
        } finally {
            if (stream != null)
                stream.Dispose();
        }
    }

    /// <summary>
    /// WritePlaceableHeader writes the words 0xCDD7 then 0x9AC6, which read back as this UInt32
    /// (0x9AC6CDD7 = 2596720087). The following 16-bit word must be 0, and WritePlaceableHeader
    /// also writes 0 there.
    /// </summary>
    public static bool IsPlaceableWmf(byte[] bin) {
        MemoryStream stream = new MemoryStream(bin);
        try {
            BinaryReader reader = new BinaryReader(stream);
            uint key;
            bool isPlaceable;

            key = reader.ReadUInt32();

            if (key == 2596720087) {
                // Continue to check for a placeable WMF header.
                Int16 handle = reader.ReadInt16();

                if (handle != 0) {
                    isPlaceable = false;
                } else {
                    isPlaceable = true;
                }
            } else {
                isPlaceable = false;
            }
            return isPlaceable;
        } finally {
            if (stream != null)
                stream.Dispose();
        }
    }

    /// <summary>
    /// Returns true for exactly the bytes the first two checks in DetectFormatFromBytes would
    /// accept.
    /// </summary>
    public static bool IsKnownHeader(byte[] bin) {

        return (IsTgaHeader(bin) || IsPlaceableWmf(bin));
    }

    /// <summary>
    /// The first UInt32 must be 1. The signature is then read at the fixed offset 40 and not after
    /// the first field, so the input needs at least 44 bytes.
    /// </summary>
    public static bool IsRiffContainer(byte[] bin) {
        MemoryStream stream = new MemoryStream(bin);
        try {
            BinaryReader reader = new BinaryReader(stream);
            UInt32 dwType = reader.ReadUInt32();
            if (dwType == 1) {
                reader.BaseStream.Position = 40;
                UInt32 dwSignature = reader.ReadUInt32();
                if (dwSignature == 1179469088) {
                    return true;
                }
            }
            return false;
        } finally {
            if (stream != null)
                stream.Dispose();
        }
    }

    /// <summary>
    /// Returns a new array that is 14 bytes longer than bin, with a file header placed before the
    /// unchanged input. StripBitmapHeader reverses this.
    /// </summary>
    public static byte[] PrefixBitmapHeader(byte[] bin) {
        MemoryStream stream = new MemoryStream(bin);
        try {
            BinaryReader reader = new BinaryReader(stream);
            return BuildBitmapFile(reader, bin.Length);
        } finally {
            if (stream != null)
                stream.Dispose();
        }
    }

    /// <summary>
    /// Copying starts at the reader's current position, so the caller positions the reader on the
    /// header. dataSize bytes are copied, and a short read leaves the tail zero.
    /// </summary>
    private static byte[] BuildBitmapFile(BinaryReader reader, Int32 dataSize) {

        Int32 pos = (Int32)reader.BaseStream.Position;

        // Save position, read bitmap header.
        ImageHeader header = new ImageHeader();
        header.aclv(reader);
        // Rewinding puts the header bytes themselves into the copy, so the output is the 14-byte
        // file header followed by the original header and data.
        reader.BaseStream.Position = pos;

        // Add a bitmap file header to bitmap data
        byte[] data = new byte[14 + dataSize];

        MemoryStream stream = new MemoryStream(data);
        try {
            BinaryWriter writer = new BinaryWriter(stream);
            ChunkHeader fileHeader = new ChunkHeader();

            fileHeader.nxq = (UInt32)(14 + dataSize); /* bmp file size. */
            // 54 plus the value of header.aclv() is the same offset BuildBitmapFileWithData
            // produces as 14 + 40 + header.aclv().
            fileHeader.nxt = (UInt32)(54 + header.aclv());    /* File header size + info header size. */
            fileHeader.nxu(writer);
            writer.Flush();

            reader.Read(data, 14, dataSize);
            return data;
        }
        finally {
            if (stream != null)
                stream.Dispose();
        }
    }

    /// <summary>
    /// offset is measured from the reader position at entry, where the header starts, and marks
    /// where the dataSize bytes of pixel data begin. The output holds a 14-byte file header, the
    /// header rewritten, the color table of header.aclv() bytes, then the pixel data.
    /// </summary>
    public static byte[] BuildBitmapFileWithData(BinaryReader reader, Int32 offset, Int32 dataSize) {
        Int64 pos = reader.BaseStream.Position;

        ImageHeader header = new ImageHeader();
        header.aclv(reader);
        Int32 headerSize = 40 + header.aclv();

        Byte[] colorTable = reader.ReadBytes(header.aclv());

        // The header and color table have already been read, so this jump skips any bytes between
        // them and the pixel data.
        reader.BaseStream.Position = pos + offset;

        Byte[] newBin = new Byte[14 + headerSize + dataSize];
        MemoryStream ms = new MemoryStream(newBin);
        try {
            BinaryWriter writer = new BinaryWriter(ms);

            ChunkHeader fileHeader = new ChunkHeader();

            fileHeader.nxq = (UInt32)(14 + headerSize + dataSize); // bmp file size.
            fileHeader.nxt = (UInt32)(14 + headerSize);      // File header size + info header size.
            fileHeader.nxu(writer);

            header.aclv(writer);

            writer.Write(colorTable);

            writer.Flush();

            // The pixel data goes straight into the array behind the MemoryStream, just past the
            // headers the writer flushed above.
            reader.Read(newBin, 14 + headerSize, dataSize);
            return newBin;
        } finally {
            if (ms != null)
                ms.Dispose();
        }
    }

    /// <summary>
    /// Drops the 14-byte prefix that PrefixBitmapHeader adds. An input shorter than 14 bytes gives
    /// a negative length, and the array allocation throws.
    /// </summary>
    public static byte[] StripBitmapHeader(byte[] bin) {
        byte[] result = new byte[bin.Length - 14];
        System.Array.Copy(bin, 14, result, 0, result.Length);
        return result;
    }

    /// <summary>
    /// The MemoryStream is left open on purpose, because a GDI+ image built with FromStream needs
    /// its stream for as long as the image lives.
    /// </summary>
    public static Bitmap ReadBitmap(BinaryReader reader, Int32 dataSize) {
        MemoryStream stream = new MemoryStream(BuildBitmapFile(reader, dataSize));
        return (Bitmap)Bitmap.FromStream(stream);
    }

    /// <summary>
    /// Only decoding failures are swallowed and give null. Exceptions thrown while
    /// BuildBitmapFileWithData reads the input still reach the caller.
    /// </summary>
    public static Bitmap TryReadBitmap(BinaryReader reader, Int32 offset, Int32 dataSize) {
        MemoryStream stream = new MemoryStream(BuildBitmapFileWithData(reader, offset, dataSize));
        Bitmap decoded = null;
        try {
            decoded = (Bitmap)Bitmap.FromStream(stream);
        }
        catch (Exception) {
        }
        return decoded;
    }

    /// <summary>
    /// Accepts only one plane at 1 bit per pixel. pixels holds height rows of rowBytes bytes each,
    /// stored top row first, and index row * rowBytes + col must stay inside it.
    /// </summary>
    public static byte[] EncodeIndexedImage(Int32 width,
                                  Int32 height,
                                  Int32 xPelsPerMeter,
                                  Int32 yPelsPerMeter,
                                  Int32 planes,
                                  Int32 bitCount,
                                  Int32 rowBytes,
                                  byte[] pixels) {
        if (planes != 1)
            throw new Exception(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18));
        if (bitCount != 1)
            throw new Exception(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18));

        // Pixel data starts at offset 62, after the file header, the info header and the 8-byte
        // color table. The buffer allows twice pixels.Length for the padded rows, so height times
        // the padded row size must fit, or writing past the array throws. Bytes that are never
        // written stay zero.
        Int32 length = 62 + pixels.Length * 2;
        byte[] newBits = new byte[length];

        MemoryStream stream = new MemoryStream(newBits);
        try {
            BinaryWriter writer = new BinaryWriter(stream);

            ChunkHeader fileHeader = new ChunkHeader();

            fileHeader.nxq = (UInt32)length;
            fileHeader.nxt = 62;    /* length of headers */
            fileHeader.nxu(writer);

            ImageHeader infoHeader = new ImageHeader();
            infoHeader.acll = width;
            infoHeader.aclm = height;
            infoHeader.acln = (ushort)planes;
            infoHeader.aclo = (ushort)bitCount;
            infoHeader.aclr = xPelsPerMeter;
            infoHeader.acls = yPelsPerMeter;
            infoHeader.aclv(writer);

            // Two-entry color table: black and white.
            writer.Write((UInt32)0);
            writer.Write((UInt32)0x00FFFFFF);
            writer.Flush();

            // Example: with rowBytes 5, if the padded row comes out as 8, then padding is 3 and
            // each stored row ends in three zero bytes.
            Int32 paddedRow = ByteOrder.anoc((long)rowBytes, 4);
            Int32 padding = paddedRow - rowBytes;
            // Writing starts at the pixel-data offset recorded in the file header, which is 62.
            Int32 pos = (int)fileHeader.nxt;

            /* rows are stored bottom-up, each padded to a 4-byte boundary */
            for (Int32 row = height - 1; row >= 0; row--) {
                // The outer loop walks the source rows from last to first, so the first stored row
                // is the bottom row of the image.
                for (Int32 col = 0; col < rowBytes; col++) {
                    Int32 index = row * rowBytes + col;
                    newBits[pos] = pixels[index];
                    pos++;
                }
                for (Int32 pad = 0; pad < padding; pad++) {
                    newBits[pos] = 0;
                    pos++;
                }
            }
        } finally {
            if (stream != null)
                stream.Dispose();
        }

        return newBits;
    }

    /// <summary>
    /// Reads the info header that follows the 14-byte file header and converts its pixels-per-meter
    /// fields to DPI through InchesPerMeter. For example, 2835 per meter gives about 72.0.
    /// </summary>
    public static PictureInfo ParsePlaceableHeader(byte[] bin) {
        MemoryStream stream = new MemoryStream(bin);
        try {
            stream.Position = 14;
            BinaryReader reader = new BinaryReader(stream);

            ImageHeader header = new ImageHeader();
            header.aclv(reader);
            PictureInfo info = PictureInfo.zrl(header.acll, header.aclm, header.aclr / InchesPerMeter, header.acls / InchesPerMeter);

            // A header that stores no resolution would give 0 here. Zero values reported by zrt
            // and zru are replaced with DefaultDpi through zrr and zrl.
            if (info.zrt() == 0) {
                info.zrr(DefaultDpi);
            }
            if (info.zru() == 0) {
                info.zrl(DefaultDpi);
            }
            return info;
        } finally {
            if (stream != null)
                stream.Dispose();
        }
    }

    /// <summary>
    /// Width and height are read as two little-endian 16-bit values at offsets 6 and 8. Resolution
    /// is always DefaultDpi.
    /// </summary>
    public static PictureInfo ParseSizedImage(byte[] bin) {
        MemoryStream stream = new MemoryStream(bin);
        try {
            stream.Position = 6;
            BinaryReader reader = new BinaryReader(stream);

            UInt16 width = reader.ReadUInt16();
            UInt16 height = reader.ReadUInt16();
            return PictureInfo.zrl((Int32)width, (Int32)height, DefaultDpi, DefaultDpi);

        } finally {
            if (stream != null)
                stream.Dispose();
        }
    }

    /// <summary>
    /// Walks a chunk list that starts at offset 8. Each chunk is a 4-byte length read with ajjw, a
    /// 4-character type, its data, and 4 more bytes. The loop stops when a stopping chunk is found
    /// or the stream ends.
    /// </summary>
    public static PictureInfo ParseEmfFile(byte[] bin) {
        PictureInfo info = PictureInfo.zrl();
        MemoryStream stream = new MemoryStream(bin);
        try {
            BinaryReader2 reader = new BinaryReader2(stream);

            stream.Position = 8;
            bool done = false;
            while (!done && stream.Position < stream.Length) {
                UInt32 chunkLength = reader.ajjw();
                String chunkType = new string(reader.ajjv(4));
                if (chunkType == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17)) {
                    info.zrr(reader.ajjv());
                    info.zrl(reader.ajjv());
                    // With the two reads taking 8 bytes, this rewinds to the start of the chunk
                    // data, so the common skip below lands on the next chunk's length field.
                    stream.Seek(-8, System.IO.SeekOrigin.Current);
                } else if (chunkType == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17)) {
                    UInt32 xPixelsPerUnit = reader.ajjw();
                    UInt32 yPixelsPerUnit = reader.ajjw();
                    byte unit = reader.ajjz();
                    // Only unit 1 is converted, from per-meter to DPI, for example 3780 / 39.37 ≈
                    // 96.01. For any other unit the values are ignored, but the walk still ends.
                    if (unit == 1) {
                        info.zrr(xPixelsPerUnit / InchesPerMeter);
                        info.zrl(yPixelsPerUnit / InchesPerMeter);
                    }
                    done = true;
                } else if (chunkType == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17)) {
                    done = true;
                }
                // This skips the chunk data plus the 4 trailing bytes. A branch that reads more
                // than it rewinds sets done, so the landing spot matters only on the branches that
                // keep looping.
                stream.Seek((long)(chunkLength + 4u), System.IO.SeekOrigin.Current);
            }
            return info;
        } finally {
            if (stream != null)
                stream.Dispose();
        }
    }

    /// <summary>
    /// Scans JPEG segments from offset 2 until the first start-of-frame marker, which supplies the
    /// size. Resolution comes from the APP0 or APP1 segments seen before it, with 96 as the
    /// fallback. The loop has no other exit, so data without a frame marker ends only in an
    /// exception from the reader.
    /// </summary>
    public static PictureInfo ParseJpegInfo(byte[] bin) {
        MemoryStream stream = new MemoryStream(bin);
        try {
            PictureInfo info = PictureInfo.zrl();
            BinaryReader2 reader = new BinaryReader2(stream);
            // The first 16-bit value is read and discarded before the marker loop starts.
            reader.ajjy();
            UInt16 marker = reader.ajjy();
            while (true) {
                // Example: 0xFFC2 matches the range 0xFFC0 to 0xFFCF, while 0xFFC4 also masks to
                // 0xFFC0 but is excluded explicitly, and so is 0xFFCC.
                if ((marker & 0xFFF0) == 0xFFC0 && marker != 0xFFC4 && marker != 0xFFCC) {
                    // Start of frame: fill in defaults and read the image size.
                    if (info.zrt() == 0) {
                        info.zrr(96d);
                    }
                    if (info.zru() == 0) {
                        info.zrl(96d);
                    }
                    // Skips the 2-byte segment length and the 1-byte precision, so the two 16-bit
                    // values read next are the frame dimensions, passed to zrl and then zrr.
                    stream.Seek(3, System.IO.SeekOrigin.Current);
                    info.zrl((int)reader.ajjy());
                    info.zrr((int)reader.ajjy());
                    return info;
                }

                // Segments handled by ProcessMarker have already moved the stream past themselves,
                // so only unhandled segments are skipped here.
                if (!ProcessMarker(marker, reader, info)) {
                    UInt16 segmentLength = reader.ajjy();
                    if (segmentLength < 2)
                        throw new InvalidDataException();
                    // The stored length counts its own two bytes. A length of 16 therefore skips
                    // 14 bytes of content, and a length below 2 would move backwards, which is why
                    // it throws.
                    stream.Seek((long)(segmentLength - 2), System.IO.SeekOrigin.Current);
                }
                marker = reader.ajjy();
            }
        } finally {
            if (stream != null)
                stream.Dispose();
        }
    }

    /// <summary>
    /// A true return tells ParseJpegInfo that the segment has been consumed and the stream sits at
    /// the next marker.
    /// </summary>
    private static Boolean ProcessMarker(UInt16 marker, BinaryReader2 reader, PictureInfo image) {
        switch (marker) {
            case 0xFFE0:
                ReadJfifSegment(reader, image);
                return true;

            case 0xFFE1:
                ReadExifSegment(reader, image);
                return true;
        }
        return false;
    }

    /// <summary>
    /// start is taken before the length field, because the segment length is counted from there.
    /// The final assignment depends on that to land on the next marker, however much of the segment
    /// was read.
    /// </summary>
    private static void ReadJfifSegment(BinaryReader2 reader, PictureInfo image) {
        long start = reader.ajju().Position;
        UInt16 segmentLength = reader.ajjy();
        if (segmentLength < 2)
            throw new InvalidDataException();
        // Skips the 5-byte identifier and the 2-byte version, so the next byte read is the density
        // unit.
        reader.ajju().Seek(7, System.IO.SeekOrigin.Current);
        byte units = reader.ajjz();
        UInt16 xDensity = reader.ajjy();
        UInt16 yDensity = reader.ajjy();

        // Unit 1 stores the densities as they are. Unit 2 multiplies by 2.54, so 118 per
        // centimetre becomes 299.72. Any other unit leaves the values alone and the 96 fallback
        // below applies.
        switch (units) {
            case 1:
                image.zrr((double)xDensity);
                image.zrl((double)yDensity);
                break;
            case 2:
                image.zrr(xDensity * 2.54);
                image.zrl(yDensity * 2.54);
                break;
        }

        if (image.zrt() == 0) {
            image.zrr(96d);
        }
        if (image.zru() == 0) {
            image.zrl(96d);
        }

        reader.ajju().Position = start + segmentLength;
    }

    /// <summary>
    /// Reads horizontal and vertical resolution from the first image directory of an embedded TIFF
    /// block, when the 6-character identifier starts with the expected prefix. The stream is then
    /// repositioned to the end of the segment, whatever was read.
    /// </summary>
    private static void ReadExifSegment(BinaryReader2 reader, PictureInfo image) {
        long start = reader.ajju().Position;
        UInt16 segmentLength = reader.ajjy();
        if (segmentLength < 2)
            throw new InvalidDataException();
        String identifier = new string(reader.ajjv(6));

        if (identifier.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9))) {
            // Offsets inside the TIFF block are relative to this position, where the byte-order
            // mark starts.
            long tiffStart = reader.ajju().Position;
            Int16 byteOrder = reader.ajjx();
            Boolean bigEndian = byteOrder == 0x4D4D;

            ReadUInt16Ordered(reader, bigEndian);
            UInt32 offset = ReadUInt32Ordered(reader, bigEndian);
            // Eight bytes have been read since tiffStart (2 for byte order, 2 skipped, 4 for the
            // offset), so seeking offset - 8 lands at tiffStart + offset. An offset of 8 seeks 0.
            reader.ajju().Seek((long)(offset - 8u), System.IO.SeekOrigin.Current);

            UInt16 entryCount = ReadUInt16Ordered(reader, bigEndian);
            // Each 12-byte entry is a 2-byte tag, a 2-byte type, a 4-byte count and a 4-byte
            // value. For the two resolution tags the value is an offset to a rational.
            for (Int32 i = 0; i < entryCount; i++) {
                UInt16 tag = ReadUInt16Ordered(reader, bigEndian);
                ReadUInt16Ordered(reader, bigEndian);
                ReadUInt32Ordered(reader, bigEndian);
                UInt32 value = ReadUInt32Ordered(reader, bigEndian);

                if (tag == 0x11A)
                    image.zrr(ReadRational(reader, tiffStart + value, bigEndian));
                if (tag == 0x11B)
                    image.zrl(ReadRational(reader, tiffStart + value, bigEndian));
            }
        }

        reader.ajju().Position = start + segmentLength;
    }

    /// <summary>
    /// The position is saved and restored, so the directory loop in ReadExifSegment continues from
    /// the next entry.
    /// </summary>
    private static double ReadRational(BinaryReader2 reader, long position, Boolean bigEndian) {
        long current = reader.ajju().Position;
        reader.ajju().Position = position;

        UInt32 high = ReadUInt32Ordered(reader, bigEndian);
        UInt32 low = ReadUInt32Ordered(reader, bigEndian);

        reader.ajju().Position = current;

        // A zero denominator gives 0, which callers treat as an unset resolution.
        if (low == 0)
            return 0;

        // Both operands are UInt32, so the quotient is truncated before widening to double. 300/1
        // gives 300, but 72/5 gives 14.
        return high / low;
    }

    private static UInt16 ReadUInt16Ordered(BinaryReader2 reader, Boolean bigEndian) {
        UInt16 value = reader.ajjy();
        if (!bigEndian)
            value = ByteOrder.anoc(value);
        return value;
    }

    private static UInt32 ReadUInt32Ordered(BinaryReader2 reader, Boolean bigEndian) {
        UInt32 value = reader.ajjw();
        if (!bigEndian)
            value = ByteOrder.anod(value);
        return value;
    }

    /// <summary>
    /// Skips one 16-bit word, then reads four words through ByteOrder.anoc and derives width and
    /// height from their differences with Rounding.awip.
    /// </summary>
    public static PictureInfo ParseScreenDescriptor(byte[] bin) {
        MemoryStream stream = new MemoryStream(bin);
        try {
            BinaryReader reader = new BinaryReader(stream);
            reader.ReadUInt16();
            Int32 top = ByteOrder.anoc(reader.ReadUInt16());
            Int32 left = ByteOrder.anoc(reader.ReadUInt16());
            Int32 bottom = ByteOrder.anoc(reader.ReadUInt16());
            Int32 right = ByteOrder.anoc(reader.ReadUInt16());
            Int32 width = Rounding.awip((double)(right - left));
            Int32 height = Rounding.awip((double)(bottom - top));
            return PictureInfo.zrl(left, top, right, bottom, width, height);
        } finally {
            if (stream != null)
                stream.Dispose();
        }
    }

    /// <summary>
    /// Writes a 22-byte prefix before bin: two magic words, a zero word, four 16-bit values from
    /// info, one from zrt, two zero words and the checksum. IsPlaceableWmf recognises this prefix,
    /// and StripPlaceableHeader removes exactly 22 bytes.
    /// </summary>
    public static byte[] WritePlaceableHeader(byte[] bin, PictureInfo info) {
        using (MemoryStream ms = new MemoryStream()) {
            // No strings or chars are written, so the Unicode encoding given to the writer has no
            // effect on the output.
            using (BinaryWriter bw = new BinaryWriter(ms, System.Text.Encoding.Unicode)) {
                // The checksum is the XOR of the 16-bit words before it. Zero words are left out
                // because XOR with 0 changes nothing, and only the low 16 bits are kept when it is
                // written.
                Int32 checksum = 0;

                bw.Write((UInt16)0xCDD7);
                checksum ^= 0xCDD7;
                bw.Write((UInt16)0x9AC6);
                checksum ^= 0x9AC6;
                bw.Write((Int16)0);
                bw.Write((Int16)info.zrm());
                checksum ^= info.zrm();
                bw.Write((Int16)info.zro());
                checksum ^= info.zro();
                bw.Write((Int16)info.zrq());
                checksum ^= info.zrq();
                bw.Write((Int16)info.zrp());
                checksum ^= info.zrp();
                bw.Write((Int16)info.zrt());
                checksum ^= (int)info.zrt();
                bw.Write((Int16)0);
                bw.Write((Int16)0);
                bw.Write((UInt16)checksum);

                bw.Write(bin);

                return ms.ToArray();
            }
        }
    }

    /// <summary>
    /// Input without the placeable prefix is returned as the same array, not as a copy.
    /// </summary>
    public static byte[] StripPlaceableHeader(byte[] bin) {
        if (IsPlaceableWmf(bin)) {
            byte[] result = new byte[bin.Length - 22];
            System.Array.Copy(bin, 22, result, 0, result.Length);
            return result;
        }
        return bin;
    }

    /// <summary>
    /// Takes a full BMP file and wraps its header, color table and pixel data in a single
    /// StretchDIB record, placed inside a minimal WMF that sets up the mapping and window and saves
    /// and restores the drawing context.
    /// </summary>
    public static byte[] ConvertToWmf(byte[] bin) {
        // by using bmp file header info
        MemoryStream stream = new MemoryStream(bin);
        BinaryReader reader = new BinaryReader(stream);
        ChunkHeader fileHeader = new ChunkHeader();
        fileHeader.nxu(reader);
        ImageHeader header = new ImageHeader();
        header.aclv(reader);
        // Rewinding 40 bytes returns to the start of the info header. Copying bin.Length - 14
        // bytes from there assumes the info header starts right after the 14-byte file header.
        stream.Seek(-40, System.IO.SeekOrigin.Current);
        Byte[] dib = new Byte[bin.Length - 14];
        stream.Read(dib, 0, dib.Length);

        // size in words of the StretchDIB record
        Int32 recordSize = (dib.Length + 26 + 1) / 2;

        // Record sizes are counted in 16-bit words. The fixed part of StretchDIB is 26 bytes (size
        // 4, function 2, raster op 4, eight 16-bit fields), and 1 is added before halving so an
        // odd byte count rounds up. A 1001-byte DIB gives 514 words.
        MemoryStream ms = new MemoryStream();
        BinaryWriter bw = new BinaryWriter(ms);

        bw.Write((UInt16)0x0001);    // wmf type
        bw.Write((UInt16)0x0009);    // wmf header size
        bw.Write((UInt16)0x0300);    // wmf version
        // 30 is the 9-word header plus the records before StretchDIB (4 + 5 + 5 + 3 + 4 words).
        // The 4 and 3 are RestoreDC and the end record.
        bw.Write((UInt32)(30 + recordSize + 4 + 3));  // wmf size in words
        bw.Write((UInt16)0x0000);    // number of objects
        // The StretchDIB record is the largest one only while the DIB is longer than a few words,
        // which holds for any real bitmap.
        bw.Write((UInt32)recordSize);     // largest record
        bw.Write((UInt16)0x0000);    // number of members

        // SetMapMode
        bw.Write((UInt32)0x0004);
        bw.Write((UInt16)0x0103);
        bw.Write((UInt16)0x0008);

        // SetWindowOrg
        bw.Write((UInt32)0x0005);
        bw.Write((UInt16)0x020B);
        bw.Write((UInt16)0x0000);
        bw.Write((UInt16)0x0000);

        // SetWindowExt
        bw.Write((UInt32)0x0005);
        bw.Write((UInt16)0x020C);
        // The extent is written as height + 1 then width + 1. BuildEmptyWmf writes the same record
        // with width first.
        bw.Write((UInt16)(header.aclm + 1));   // Height
        bw.Write((UInt16)(header.acll + 1));   // Width

        // SaveDC
        bw.Write((UInt32)0x0003);
        bw.Write((UInt16)0x001E);

        // SetStretchBltMode
        bw.Write((UInt32)0x0004);
        bw.Write((UInt16)0x0107);
        bw.Write((UInt16)0x0004);

        // StretchDIB
        bw.Write((UInt32)recordSize);
        bw.Write((UInt16)0x0B41);
        bw.Write((UInt32)0x00CC0020);   // SRCCOPY
        bw.Write((UInt16)header.aclm);   // Source height
        bw.Write((UInt16)header.acll);   // Source width
        bw.Write((UInt16)0x0000);   // ySrc = 0
        bw.Write((UInt16)0x0000);   // xSrc = 0
        bw.Write((UInt16)header.aclm);   // Destination height
        bw.Write((UInt16)header.acll);   // Destination width
        bw.Write((UInt16)0x0000);   // yDest = 0
        bw.Write((UInt16)0x0000);   // xDest = 0
        bw.Write(dib);              // The actual dib data
        // When this writes a pad byte, the record length matches the word count rounded up in
        // recordSize.
        if (ByteOrder.anod((long)dib.Length))
            bw.Write((byte)0);

        // RestoreDC
        bw.Write((UInt32)0x0004);
        bw.Write((UInt16)0x0127);
        // -1 as a 16-bit value restores the most recently saved context, which is the one saved by
        // the SaveDC record above.
        bw.Write((UInt16)0xFFFF);

        // End of file
        bw.Write((UInt32)(0x0003));
        bw.Write((UInt16)0x0000);
        bw.Close();

        Byte[] newBin = ms.ToArray();

        return newBin;
    }

    /// <summary>
    /// Builds a WMF with no drawing: the header, then SetMapMode, SetWindowOrg, SetWindowExt and an
    /// end record. 26 is the total in words: 9 + 4 + 5 + 5 + 3.
    /// </summary>
    public static byte[] BuildEmptyWmf(Int32 width, Int32 height) {
        MemoryStream ms = new MemoryStream();
        BinaryWriter bw = new BinaryWriter(ms);

        bw.Write((UInt16)(0x0001));
        bw.Write((UInt16)(0x0009));
        bw.Write((UInt16)(0x0300));
        bw.Write((UInt32)(26));
        bw.Write((UInt16)(0));
        // The largest record here is a 5-word window record.
        bw.Write((UInt32)(0x0005));
        bw.Write((UInt16)(0));

        bw.Write((UInt32)(0x0004));
        bw.Write((UInt16)(0x0103));
        bw.Write((UInt16)(0x0008));

        bw.Write((UInt32)(0x0005));
        bw.Write((UInt16)(0x20B));
        bw.Write((UInt16)(0));
        bw.Write((UInt16)(0));

        bw.Write((UInt32)(0x0005));
        bw.Write((UInt16)(0x20C));
        bw.Write((UInt16)(width + 1));
        bw.Write((UInt16)(height + 1));

        bw.Write((UInt32)(0x0003));
        bw.Write((UInt16)(0));

        bw.Close();

        return ms.ToArray();
    }

    /// <summary>
    /// Every bitmap made here is 32-bit ARGB and starts at DefaultDpi. The helpers below then copy
    /// the source image's own resolution onto it.
    /// </summary>
    public static Bitmap CreateBitmap(Int32 width, Int32 height) {
        Bitmap bitmap = new Bitmap(width, height, PixelFormat.Format32bppArgb);
        bitmap.SetResolution(DefaultDpi, DefaultDpi);
        return bitmap;
    }

    /// <summary>
    /// Filling with white first means any transparent areas of the source come out white in the
    /// copy.
    /// </summary>
    internal static Bitmap CloneBitmap(Bitmap source) {
        Bitmap result = CreateBitmap(source.Width, source.Height);
        result.SetResolution(source.HorizontalResolution, source.VerticalResolution);
        Graphics graphics = Graphics.FromImage(result);
        graphics.Clear(Color.White);
        graphics.DrawImage(source, 0, 0);
        return result;
    }

    /// <summary>
    /// Drawing over a white fill removes transparency before saving as BMP. The Graphics and the
    /// temporary bitmap are not disposed here.
    /// </summary>
    internal static void SaveAsBmp(Image image, Stream output) {
        Bitmap result = CreateBitmap(image.Width, image.Height);
        result.SetResolution(image.HorizontalResolution, image.VerticalResolution);
        Graphics graphics = Graphics.FromImage(result);
        graphics.Clear(Color.White);
        graphics.DrawImage(image, 0, 0);
        result.Save(output, System.Drawing.Imaging.ImageFormat.Bmp);
    }

    /// <summary>
    /// There is no white fill here, so transparent areas of the source stay transparent in the PNG.
    /// </summary>
    internal static void SaveAsPng(Image image, Stream output) {
        Bitmap result = CreateBitmap(image.Width, image.Height);
        result.MakeTransparent();
        result.SetResolution(image.HorizontalResolution, image.VerticalResolution);
        Graphics graphics = Graphics.FromImage(result);
        graphics.DrawImage(image, 0, 0);
        result.Save(output, System.Drawing.Imaging.ImageFormat.Png);
        graphics.Dispose();
    }

    /// <summary>
    /// The cast throws InvalidCastException for images that are not a Bitmap. Bytes are stored
    /// column by column as A, R, G, B, so pixel (x, y) starts at (x * height + y) * 4. With height
    /// 3, pixel (1, 2) starts at byte 20.
    /// </summary>
    public static byte[] GetRawPixels(Image image) {
        Int32 width = image.Size.Width;
        Int32 height = image.Size.Height;
        Bitmap bitmap = (Bitmap)image;
        byte[] pixels = new byte[width * height * 4];
        int index = 0;
        for (int x = 0; x < width; x++) {
            for (int y = 0; y < height; y++) {
                Color pixel = bitmap.GetPixel(x, y);
                pixels[index++] = pixel.A;
                pixels[index++] = pixel.R;
                pixels[index++] = pixel.G;
                pixels[index++] = pixel.B;
            }
        }
        return pixels;
    }

    /// <summary>
    /// Returns the first encoder whose MIME type matches exactly, or null when there is none.
    /// </summary>
    public static ImageCodecInfo FindEncoder(String mimeType) {
        ImageCodecInfo[] encoders;
        encoders = ImageCodecInfo.GetImageEncoders();
        for (var i = 0; i < encoders.Length; ++i) {
            if (encoders[i].MimeType == mimeType)
                return encoders[i];
        }
        return null;
    }

    /// <summary>
    /// quality is passed as a long, and the Quality parameter is the only encoder parameter
    /// supplied.
    /// </summary>
    public static void SaveAsJpeg(Image image, Stream output, long quality) {
        EncoderParameter ep = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, quality);
        ImageCodecInfo ici = FindEncoder(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18));
        EncoderParameters eps = new EncoderParameters(1);
        eps.Param[0] = ep;
        image.Save(output, ici, eps);
    }

    /// <summary>
    /// Works like CloneBitmap but accepts any Image and places it at the origin through a Point.
    /// </summary>
    public static Image CopyToWhiteBackground(Image image) {
        Bitmap result = CreateBitmap(image.Width, image.Height);
        result.SetResolution(image.HorizontalResolution, image.VerticalResolution);
        Graphics graphics = Graphics.FromImage(result);
        graphics.Clear(Color.White);
        graphics.DrawImage(image, new Point(0, 0));
        return result;
    }

    /// <summary>
    /// Flags is an int, so its ToString gives decimal digits. Enum.Parse accepts that numeric text,
    /// and the ImageFlags ToString that follows gives comma-separated flag names, for example
    /// "HasAlpha, ColorSpaceRgb".
    /// </summary>
    public static string GetFlagsText(Image img) {
        ImageFlags itype = (ImageFlags)Enum.Parse(typeof(ImageFlags), img.Flags.ToString());
        return itype.ToString();
    }

    /// <summary>
    /// Tests the flag-name text from GetFlagsText for either of two substrings. No bitwise test is
    /// made.
    /// </summary>
    public static bool HasAlphaFlags(Image img) {
        var flags = GetFlagsText(img);

        if (flags.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16)) > -1 || flags.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16)) > -1)
            return true;

        return false;
    }

    /// <summary>
    /// scanFraction is clamped to the range 0.5 to 1. The image is redrawn at its original size
    /// into a 24-bit RGB bitmap, so any alpha is lost. curImage is disposed, so the caller must not
    /// use it after this call.
    /// </summary>
    public static Bitmap ScaleBitmap(Bitmap curImage, double scanFraction) {
        if (scanFraction > 1)
            scanFraction = 1;

        if (scanFraction < 0.5)
            scanFraction = 0.5;

        Bitmap monoImage = new Bitmap(curImage.Width, curImage.Height, PixelFormat.Format24bppRgb);

        Graphics monoGraphics = Graphics.FromImage(monoImage);

        if (scanFraction == 0.5) {
            monoGraphics.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighSpeed;
            monoGraphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighSpeed;
            monoGraphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor;
        }

        // Exactly 1 selects bicubic interpolation. Any other value in the clamped range selects
        // bilinear, and these settings are applied after the block above.
        if (scanFraction == 1) {
            monoGraphics.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
            monoGraphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            monoGraphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
        } else {
            monoGraphics.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
            monoGraphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            monoGraphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBilinear;
        }

        Rectangle fromR = new Rectangle(0, 0, curImage.Width, curImage.Height);
        monoGraphics.DrawImage(curImage, fromR);

        // A copy is returned because the drawing target is disposed on the next lines.
        Bitmap bitmap = new Bitmap(monoImage);

        monoGraphics.Dispose();
        monoImage.Dispose();
        curImage.Dispose();

        return bitmap;
    }

    /// <summary>
    /// Unlike CreateBitmap, no resolution is set here, so the bitmap keeps the GDI+ default.
    /// </summary>
    public static Bitmap CreateArgbBitmap(Int32 width, Int32 height) {
        Bitmap bitmap = new Bitmap(width, height, PixelFormat.Format32bppArgb);
        return bitmap;
    }

    /// <summary>
    /// Runs before the first use of any member, so DefaultDpi is 96 before any parser or bitmap
    /// helper reads it.
    /// </summary>
    static ImageHelper() {
        DefaultDpi = 96f;
    }
}
