/*
 * Reads the header and first image file directory of a TIFF image from a byte array or a
 * ByteReader, keeping width, height, resolution and the layout tags in fields. Parse runs once
 * from the constructor and seeks to offsets measured from the stream position where the image
 * starts, so the image may sit inside a larger stream. Tags that are missing keep their field
 * defaults, which the Width, Height and IsSupported getters then read. IsSupported accepts the
 * image only if the resolution unit is allowed and one of the five layout checks matches the
 * parsed photometric value, bit depths and compression.
 */
using System.IO;

internal class TiffImage
{
    private const ushort DefaultSamplesPerPixel = 1;
    private const ushort DefaultNumberOfInks = 4;
    /// <summary>
    /// Stream position when the reader was handed over; every IFD and value offset in the file is
    /// added to it.
    /// </summary>
    private readonly long startOffset;
    private uint width;
    private uint height;
    private double xResolution;
    private double yResolution;
    private PixelLayout photometric = PixelLayout.Undefined;
    private PlanarConfiguration resolutionUnit = PlanarConfiguration.Inch;
    private Compression compression = Compression.None;
    private MergeMode planarConfiguration = MergeMode.Contiguous;
    private SampleFormat inkSet = SampleFormat.Cmyk;
    private ushort samplesPerPixel = DefaultSamplesPerPixel;
    private ushort numberOfInks = DefaultNumberOfInks;
    /// <summary>
    /// Holds a single zero until tag 258 is read, so the [0] checks in the layout getters see a
    /// depth of zero for files without that tag.
    /// </summary>
    private ushort[] bitsPerSample = new ushort[1];

    public TiffImage(byte[] data)
        : this(new ByteReader(new MemoryStream(data)))
    {
    }

    public TiffImage(ByteReader reader)
    {
        // The current position is taken before Parse consumes anything, which makes it the origin
        // for all later seeks.
        this.startOffset = reader.aknt().Position;
        this.Parse(reader);
    }

    private void Parse(ByteReader reader)
    {
        // Only the value 0x4D4D selects big-endian reads; any other value falls through to the
        // little-endian path.
        bool bigEndian = reader.aknw() == 0x4D4D;
        ushort magic = ReadUInt16(reader, bigEndian);
        // Without the magic number 42 parsing stops and every field keeps its default.
        if (magic != 42)
        {
            return;
        }

        uint ifdOffset = ReadUInt32(reader, bigEndian);
        // Only this first directory is read; the offset to any following directory is never
        // followed.
        reader.aknt().Position = this.startOffset + ifdOffset;
        ushort entryCount = ReadUInt16(reader, bigEndian);
        long entryPosition = reader.aknt().Position;

        // entryPosition is moved forward by the 12-byte entry size before the entry is read, so
        // the next pass seeks to the next entry however far the value reads or offset jumps
        // carried the stream.
        for (int i = 0; i < entryCount; i++)
        {
            reader.aknt().Position = entryPosition;
            entryPosition += 12L;
            ushort tag = ReadUInt16(reader, bigEndian);
            ushort type = ReadUInt16(reader, bigEndian);
            uint count = ReadUInt32(reader, bigEndian);

            // An entry holds its value inline unless the value needs more than four bytes: more
            // than 4 bytes or characters, more than 2 shorts, more than 1 long, or any rational,
            // which is always 8 bytes and is always stored at an offset.
            bool valueIsOffset =
                ((type == 1 || type == 2) && count > 4u) ||
                (type == 3 && count > 2u) ||
                (type == 4 && count > 1u) ||
                type == 5;
            if (valueIsOffset)
            {
                uint valueOffset = ReadUInt32(reader, bigEndian);
                reader.aknt().Position = this.startOffset + valueOffset;
            }

            // Tags not listed here are skipped, since the next pass seeks past them anyway.
            switch (tag)
            {
                case 256:
                    // Type 3 is a 16-bit short; every other type is read as a 32-bit value.
                    this.width = type == 3 ? ReadUInt16(reader, bigEndian) : ReadUInt32(reader, bigEndian);
                    break;
                case 257:
                    this.height = type == 3 ? ReadUInt16(reader, bigEndian) : ReadUInt32(reader, bigEndian);
                    break;
                case 258:
                    this.bitsPerSample = ReadUInt16Array(reader, bigEndian, count);
                    break;
                case 259:
                    this.compression = (Compression)ReadUInt16(reader, bigEndian);
                    break;
                case 262:
                    this.photometric = (PixelLayout)ReadUInt16(reader, bigEndian);
                    break;
                case 277:
                    this.samplesPerPixel = ReadUInt16(reader, bigEndian);
                    break;
                case 282:
                    this.xResolution = ReadRational(reader, bigEndian);
                    break;
                case 283:
                    this.yResolution = ReadRational(reader, bigEndian);
                    break;
                case 284:
                    this.planarConfiguration = (MergeMode)ReadUInt16(reader, bigEndian);
                    break;
                case 296:
                    this.resolutionUnit = (PlanarConfiguration)ReadUInt16(reader, bigEndian);
                    break;
                case 332:
                    this.inkSet = (SampleFormat)ReadUInt16(reader, bigEndian);
                    break;
                case 334:
                    this.numberOfInks = ReadUInt16(reader, bigEndian);
                    break;
            }
        }
    }

    public static bool HasTiffSignature(byte[] data)
    {
        // BinaryReader reads little-endian, but both accepted markers are made of two equal bytes,
        // so either byte order gives the same number; input shorter than two bytes makes ReadInt16
        // throw EndOfStreamException.
        using (MemoryStream input = new MemoryStream(data))
        {
            int byteOrder = new BinaryReader(input).ReadInt16();
            return byteOrder == 0x4949 || byteOrder == 0x4D4D;
        }
    }

    private static ushort ReadUInt16(ByteReader reader, bool bigEndian)
    {
        // The value is returned as read for big-endian files and passed through ByteSwap.wnd for
        // little-endian ones; ReadUInt32 follows the same rule.
        ushort value = reader.aknx();
        if (bigEndian)
        {
            return value;
        }
        return ByteSwap.wnd(value);
    }

    private static uint ReadUInt32(ByteReader reader, bool bigEndian)
    {
        uint value = reader.aknv();
        if (bigEndian)
        {
            return value;
        }
        return ByteSwap.wnd(value);
    }

    private static ushort[] ReadUInt16Array(ByteReader reader, bool bigEndian, uint count)
    {
        Stream stream = reader.aknt();
        // Counts whole 16-bit values left in the stream, so the array is never sized from a count
        // the data cannot hold; with 6 bytes left, count 3 passes and count 4 throws.
        long available = (stream.Length - stream.Position) / 2;
        if (count > available)
        {
            throw new EndOfStreamException();
        }
        ushort[] values = new ushort[(int)count];
        for (int index = 0; index < values.Length; index++)
        {
            values[index] = ReadUInt16(reader, bigEndian);
        }
        return values;
    }

    private static double ReadRational(ByteReader reader, bool bigEndian)
    {
        uint numerator = ReadUInt32(reader, bigEndian);
        uint denominator = ReadUInt32(reader, bigEndian);
        // A zero denominator yields 0 instead of a division error.
        if (denominator == 0u)
        {
            return 0u;
        }
        // The division is done on unsigned integers before widening to double, so 300/1 gives 300
        // and 1/3 gives 0.
        return numerator / denominator;
    }

    public int Width
    {
        get
        {
            // A width of zero, including a missing tag 256, is reported as 100; Height does the
            // same for tag 257.
            if (this.width == 0u)
            {
                return 100;
            }
            return (int)this.width;
        }
    }

    public int Height
    {
        get
        {
            if (this.height == 0u)
            {
                return 100;
            }
            return (int)this.height;
        }
    }

    public double XResolution
    {
        get { return this.xResolution; }
    }

    public double YResolution
    {
        get { return this.yResolution; }
    }

    public bool IsSupported
    {
        get
        {
            // Any resolution unit other than None, Inch or Centimeter rejects the image before the
            // layout checks run.
            if (this.resolutionUnit != PlanarConfiguration.None
                && this.resolutionUnit != PlanarConfiguration.Inch
                && this.resolutionUnit != PlanarConfiguration.Centimeter)
            {
                return false;
            }
            return this.IsBilevel || this.IsGrayscale || this.IsPalette || this.IsRgb || this.IsCmyk;
        }
    }

    private bool IsBilevel
    {
        get
        {
            if (this.photometric != PixelLayout.WhiteIsZero && this.photometric != PixelLayout.BlackIsZero)
            {
                return false;
            }
            // Depth 0 is accepted so that a file without tag 258, which leaves the default single
            // zero in place, still counts as bilevel.
            if (this.bitsPerSample[0] != 0 && this.bitsPerSample[0] != 1)
            {
                return false;
            }
            return this.compression == Compression.None
                || this.compression == Compression.CcittRle
                || this.compression == Compression.CcittFax3
                || this.compression == Compression.CcittFax4
                || this.compression == Compression.Lzw
                || this.compression == Compression.PackBits;
        }
    }

    private bool IsGrayscale
    {
        get
        {
            if (this.photometric != PixelLayout.WhiteIsZero && this.photometric != PixelLayout.BlackIsZero)
            {
                return false;
            }
            if (this.bitsPerSample[0] != 4 && this.bitsPerSample[0] != 8 && this.bitsPerSample[0] != 16)
            {
                return false;
            }
            return this.compression == Compression.None
                || this.compression == Compression.Lzw
                || this.compression == Compression.PackBits;
        }
    }

    private bool IsPalette
    {
        get
        {
            if (this.photometric != PixelLayout.Palette)
            {
                return false;
            }
            if (this.bitsPerSample[0] != 1 && this.bitsPerSample[0] != 4 && this.bitsPerSample[0] != 8)
            {
                return false;
            }
            return this.compression == Compression.None
                || this.compression == Compression.Lzw
                || this.compression == Compression.PackBits;
        }
    }

    private bool IsRgb
    {
        get
        {
            if (this.photometric != PixelLayout.Rgb)
            {
                return false;
            }
            if (this.planarConfiguration != MergeMode.Contiguous)
            {
                return false;
            }
            // With samplesPerPixel defaulting to 1 and bitsPerSample defaulting to one entry, both
            // tags must agree on the sample count; for example three depths with samplesPerPixel 3
            // pass.
            if (this.bitsPerSample.Length != this.samplesPerPixel)
            {
                return false;
            }
            if (!this.HasUniformBitsPerSample)
            {
                return false;
            }
            return this.compression == Compression.None
                || this.compression == Compression.Lzw
                || this.compression == Compression.OldJpeg
                || this.compression == Compression.PackBits;
        }
    }

    private bool IsCmyk
    {
        get
        {
            if (this.photometric != PixelLayout.Separated)
            {
                return false;
            }
            if (this.planarConfiguration != MergeMode.Contiguous)
            {
                return false;
            }
            if (this.inkSet != SampleFormat.Cmyk)
            {
                return false;
            }
            // Both the ink set and the ink count default to the CMYK values, so a Separated image
            // lacking tags 332 and 334 still passes these two checks.
            if (this.numberOfInks != DefaultNumberOfInks)
            {
                return false;
            }
            if (this.bitsPerSample.Length != this.samplesPerPixel)
            {
                return false;
            }
            if (!this.HasUniformBitsPerSample)
            {
                return false;
            }
            return this.compression == Compression.None
                || this.compression == Compression.Lzw
                || this.compression == Compression.OldJpeg
                || this.compression == Compression.PackBits;
        }
    }

    private bool HasUniformBitsPerSample
    {
        get
        {
            // The first depth must be 8 or 16, and the loop then requires every depth to equal it;
            // [8, 8, 8] is uniform while [8, 8, 16] and [4, 4, 4] are not.
            bool uniform = this.bitsPerSample[0] == 8 || this.bitsPerSample[0] == 16;
            for (int index = 0; index < this.bitsPerSample.Length; index++)
            {
                uniform = uniform && this.bitsPerSample[index] == this.bitsPerSample[0];
            }
            return uniform;
        }
    }
}
