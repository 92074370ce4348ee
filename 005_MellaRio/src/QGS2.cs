/*
 * Encodes System.Drawing images to a stream as JPEG or TIFF, and reads and writes the sector
 * allocation table of a compound file. SaveTiff converts the image to 1bpp when a bilevel
 * compression is asked for, saves the first frame and returns an ImageEncodingState holding that
 * frame, the compression and the encoder parameters. For a multi-page TIFF, the caller must pass
 * multiPage true to SaveTiff, then call AppendFrame once per further page and finish with
 * FinishMultiFrame, which reuse that state. RecordStream2 fills its list of 32-bit sector entries
 * in ReadRecords, and WriteRecords writes the list back followed by the marker entries for the
 * table's own sectors.
 */
using System;
using System.Text;
using System.Drawing.Imaging;
using System.Drawing;
using System.IO;

partial class ImageEncoder
{
    private ImageEncoder()
    {
    }

    #region Methods
    public static void SaveJpeg(Image sourceImage, Stream stream, int quality)
    {
        var codec = GetEncoderInfo(ImageFormat.Jpeg);
        var parameter = new EncoderParameters(1);
        // The quality value goes to the JPEG codec unchecked; the codec works on a 0 to 100 scale.
        parameter.Param[0] = new System.Drawing.Imaging.EncoderParameter(System.Drawing.Imaging.Encoder.Quality, (long)quality);
        sourceImage.Save(stream, codec, parameter);
    }


    public static ImageEncodingState SaveTiff(Image sourceImage, Stream stream, CompressionType compression, bool multiPage)
    {
        // The CCITT and RLE encoders are applied to 1bpp images, so any other pixel format is
        // reduced to black and white first.
        if (IsBilevelCompression(compression) && sourceImage.PixelFormat != PixelFormat.Format1bppIndexed)
        {
            sourceImage = ConvertToBlackWhite((Bitmap)sourceImage);
        }

        EncoderParameters parameters = GetTiffParameters(compression, multiPage);
        ImageCodecInfo codec = GetEncoderInfo(ImageFormat.Tiff);
        sourceImage.Save(stream, codec, parameters);

        var token = new ImageEncodingState();
        token.SetFirstFrame(sourceImage);
        token.SetCompression(compression);
        token.SetParameters(parameters);
        return token;
    }


    public static void AppendFrame(Image sourceImage, ImageEncodingState token)
    {
        if (IsBilevelCompression(token.GetCompression()) && sourceImage.PixelFormat != PixelFormat.Format1bppIndexed)
        {
            sourceImage = ConvertToBlackWhite((Bitmap)sourceImage);
        }

        // Param[0] holds the SaveFlag set by GetTiffParameters in multi-page mode; swapping its
        // value to FrameDimensionPage makes SaveAdd append this image as a new page of the stream
        // opened by SaveTiff.
        token.GetParameters().Param[0] = new EncoderParameter(
            token.GetParameters().Param[0].Encoder, (long)EncoderValue.FrameDimensionPage);

        token.GetFirstFrame().SaveAdd(sourceImage, token.GetParameters());
    }


    public static void FinishMultiFrame(ImageEncodingState token)
    {
        // A Flush SaveFlag closes the multi-frame file; frames added after this are not part of
        // it.
        token.GetParameters().Param[0] = new EncoderParameter(
            token.GetParameters().Param[0].Encoder, (long)EncoderValue.Flush);

        token.GetFirstFrame().SaveAdd(token.GetParameters());
    } 
    #endregion

    #region Auxiliary methods
    /// <summary>
    /// new Bitmap(width, height) is 32bpp ARGB, so the redraw gives ConvertToBlackWhite the byte
    /// layout it reads, while keeping the resolution.
    /// </summary>
    static Bitmap RecreateBitmap(Bitmap originalImage)
    {
        Bitmap bitmap = new Bitmap(originalImage.Width, originalImage.Height);
        bitmap.SetResolution(originalImage.HorizontalResolution, originalImage.VerticalResolution);


        Graphics graphics = Graphics.FromImage(bitmap);
        graphics.DrawImage(originalImage, new Point(0, 0));

        return bitmap;
    }
    

    /// <summary>
    /// Thresholds each pixel by HSL brightness: above 0.5 sets its bit, which is white in the
    /// default 1bpp palette, and anything else stays 0 (black).
    /// </summary>
    static Bitmap ConvertToBlackWhite(Bitmap original)
    {
        int copiedBytes;
        int pixelByteIndex;

        BitmapData originalAsBits;
        BitmapData newAsBits;

        byte[] rgbBuffer;
        byte[] pixelBuffer;
        int resultBufferIndex;
        int pixelBufferLine;
        int rgbBufferLine;
        byte pendingByte;
        int pendingPixelShift;
        Color pixel;
        byte r;
        byte g;
        byte b;
        byte a;

        // The loop below reads four bytes per pixel in B, G, R, A order, which holds only for
        // 32bpp ARGB data.
        if (original.PixelFormat != PixelFormat.Format32bppArgb)
        {
            original = RecreateBitmap(original);
        }

        originalAsBits = original.LockBits(new Rectangle(0, 0, original.Width, original.Height),
            ImageLockMode.ReadOnly, original.PixelFormat);

        Bitmap target = new Bitmap(originalAsBits.Width, original.Height, PixelFormat.Format1bppIndexed);
        target.SetResolution(original.HorizontalResolution, original.VerticalResolution);
        newAsBits = target.LockBits(new Rectangle(0, 0, target.Width, target.Height),
            ImageLockMode.ReadWrite, PixelFormat.Format1bppIndexed);

        pendingPixelShift = 0;
        // This is the count of padding bytes per 1bpp row; for a width of 10 the row needs 2 bytes
        // and the stride is 4, so 2 bytes are skipped after each row but the last.
        rgbBufferLine = newAsBits.Stride - (newAsBits.Width + 7) / 8;  // Raster line must be DWORD alligned. Shift to new line upon crossing DWORD boundary.

        copiedBytes = originalAsBits.Stride * originalAsBits.Height;
        rgbBuffer = new byte[copiedBytes];
        // A 32bpp stride is already a multiple of four, so source rows hold no padding and
        // pixelByteIndex can run on across rows.
        System.Runtime.InteropServices.Marshal.Copy(originalAsBits.Scan0, rgbBuffer, 0, copiedBytes);
        original.UnlockBits(originalAsBits);

        copiedBytes = newAsBits.Stride * newAsBits.Height;
        pixelBuffer = new byte[copiedBytes];
        // The target buffer is read back first so that padding bytes keep whatever the bitmap
        // holds when it is written back.
        System.Runtime.InteropServices.Marshal.Copy(newAsBits.Scan0, pixelBuffer, 0, copiedBytes);

        pixelByteIndex = 0;
        resultBufferIndex = 0;
        pixelBufferLine = 0;
        for (pixelBufferLine = 0; pixelBufferLine < originalAsBits.Height; ++pixelBufferLine)
        {
            pendingByte = 0;
            for (int pixelIndex = 0; pixelIndex < originalAsBits.Width; ++pixelIndex)
            {
                b = rgbBuffer[pixelByteIndex++];
                g = rgbBuffer[pixelByteIndex++];
                r = rgbBuffer[pixelByteIndex++];
                a = rgbBuffer[pixelByteIndex++];

                pixel = Color.FromArgb(a, r, g, b);

                if (pixel.GetBrightness() > 0.5f)
                {
                    // Pixels fill a byte from the high bit down: the first pixel of a group sets
                    // 0x80, the eighth sets 0x01.
                    pendingByte |= (byte)(0x80 >> pendingPixelShift);
                }

                ++pendingPixelShift;
                if (pendingPixelShift == 8)
                {
                    pixelBuffer[resultBufferIndex++] = pendingByte;
                    pendingPixelShift = 0;
                    pendingByte = 0;
                }
            }

            // A row whose width is not a multiple of 8 leaves a partly filled byte; with width 10
            // the last two pixels go out as a second byte with only its top two bits in use.
            if (pendingPixelShift > 0)
            {
                pixelBuffer[resultBufferIndex++] = pendingByte;
                pendingPixelShift = 0;
                pendingByte = 0;
            }
            if (pixelBufferLine < originalAsBits.Height - 1)
            {
                resultBufferIndex += rgbBufferLine;
            }
        }

        System.Runtime.InteropServices.Marshal.Copy(pixelBuffer, 0, newAsBits.Scan0, copiedBytes);
        target.UnlockBits(newAsBits);

        return target;
    }


    static EncoderParameters GetTiffParameters(CompressionType compression, bool multipage)
    {
        // The compression is always sent; the multi-page form puts the SaveFlag first because
        // AppendFrame and FinishMultiFrame rewrite Param[0].
        var compressionParameter = new EncoderParameter(System.Drawing.Imaging.Encoder.Compression, (long)(int)GetCompression(compression));
        if (multipage)
        {
            var parameters = new EncoderParameters(2);
            parameters.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.SaveFlag, (long)EncoderValue.MultiFrame);
            parameters.Param[1] = compressionParameter;
            return parameters;
        }

        // The parameterless EncoderParameters has room for one parameter.
        var singlePageParameters = new EncoderParameters();
        singlePageParameters.Param[0] = compressionParameter;
        return singlePageParameters;
    }


    static EncoderValue GetCompression(CompressionType compression)
    {
        // A CompressionType missing from EncoderMap yields null here, and unboxing that throws.
        return (EncoderValue)EncoderMap[compression];
    }


    static ImageCodecInfo GetEncoderInfo(ImageFormat format)
    {
        var encoders = ImageCodecInfo.GetImageEncoders();
        for (int encoderIndex = 0; encoderIndex < encoders.Length; ++encoderIndex)
        {
            // Encoders are matched by format GUID; the first match wins.
            if (encoders[encoderIndex].FormatID == format.Guid)
            {
                return encoders[encoderIndex];
            }
        }
        throw new ArgumentException("Tidak ada codec image " + format + " tersedia.");
    }

    static bool IsBilevelCompression(CompressionType compression)
    {
        switch (compression)
        {
            case CompressionType.CcittGroup3FaxEncoding:
            case CompressionType.CcittGroup4FaxEncoding:
            case CompressionType.ModifiedHuffman:
                return true;
            default:
                return false;
        }
    }
    /// <summary>
    /// Filled once by the static constructor and only read afterwards.
    /// </summary>
    static readonly System.Collections.Hashtable EncoderMap;

    static ImageEncoder()
    {
        EncoderMap = new System.Collections.Hashtable();
        EncoderMap.Add(CompressionType.None, EncoderValue.CompressionNone);
        EncoderMap.Add(CompressionType.ModifiedHuffman, EncoderValue.CompressionRle);
        EncoderMap.Add(CompressionType.Lzw, EncoderValue.CompressionLZW);
        EncoderMap.Add(CompressionType.CcittGroup3FaxEncoding, EncoderValue.CompressionCCITT3);
        EncoderMap.Add(CompressionType.CcittGroup4FaxEncoding, EncoderValue.CompressionCCITT4);
    }
    #endregion
}

/// <summary>
/// A list of 32-bit allocation entries, read from and written to the compound file stream, with
/// header supplying sector counts and start positions.
/// </summary>
class RecordStream2 : UIntList
{
    private const uint FatSectorMarker = 0xFFFFFFFD;
    private const uint DifatSectorMarker = 0xFFFFFFFC;

    private readonly Stream tiffFile;
    private readonly CompoundFileHeader header;

    internal RecordStream2(Stream tiffFile, CompoundFileHeader header)
    {
        this.tiffFile = tiffFile;
        this.header = header;
    }

    internal void ReadRecords()
    {
        const int NrOfHeaderBytesPerRead = 512;
        // A 512-byte sector holds 128 four-byte entries.
        const int IDsPerSector = NrOfHeaderBytesPerRead / 4;

        uint sectorIndex = 0;
        byte[] headerBytes;
        BinaryReader headerReader;
        int fatIndex;
        // sectorLocations gives the file location of each table sector; the loop below reads
        // header.DirectoryStartSector of them in order.
        UIntList sectorLocations = RecordIndexer.LoadSectorIndex(tiffFile, header.DirectoryStartSector, header.MiniFatStart, header.DifatCount);

        headerBytes = new byte[NrOfHeaderBytesPerRead];
        headerReader = new BinaryReader(new MemoryStream(headerBytes), Encoding.Unicode);

        while (sectorIndex < header.DirectoryStartSector)
        {
            tiffFile.Position = OffsetCalculator.GetSectorOffset(sectorLocations.GetAt(sectorIndex), true);
            tiffFile.Read(headerBytes, 0, NrOfHeaderBytesPerRead);

            // The reader shares headerBytes, so rewinding it makes each sector's fresh bytes
            // readable.
            headerReader.BaseStream.Position = 0;

            for (fatIndex = 0; fatIndex < IDsPerSector; fatIndex++)
            {
                Add(headerReader.ReadUInt32());
            }

            ++sectorIndex;
        }
    }


    /// <summary>
    /// The Conditional attribute removes calls to this method unless DEBUG is defined.
    /// </summary>
    [System.Diagnostics.Conditional("DEBUG")]
    internal void DumpRecords()
    {
        using (StreamWriter writer = new StreamWriter(@"c:\work\test\records\64.txt"))
        {
            for (uint sectorIndex = 0; sectorIndex < Count(); sectorIndex++)
            {
                writer.WriteLine(string.Format("{0}-fat:{1}:{1:X4}", sectorIndex,
                    GetAt(sectorIndex), GetAt(sectorIndex)));
            }
        }
    }


    internal void WriteRecords()
    {
        // These match the compound file layout with 512-byte sectors: 128 entries per FAT sector,
        // 127 per DIFAT sector because its last entry links to the next, and 109 DIFAT entries in
        // the header.
        const int FatEntriesPerFatSector = 128;
        const int DifatEntriesPerDifatSector = 127;
        const int DifatEntriesInHeader = 109;

        MemoryStream headerStream;
        BinaryWriter writer;

        uint startSectorPosition;
        int nrOfEntries;
        int nrOfFatSectors;
        int nrOfDifatSectors;
        int totalFatSectors;
        int entryIndex;

        headerStream = ToStream();
        writer = new BinaryWriter(tiffFile, Encoding.Unicode);
        // Records the sector where the entries begin, before anything is written, so
        // SaveSectorIndex can locate them.
        startSectorPosition = OffsetCalculator.GetSectorIndex(tiffFile.Position, true);

        nrOfEntries = Count();
        nrOfFatSectors = ValueHelpers.SafeDivide((long)nrOfEntries, FatEntriesPerFatSector);
        // Recomputed with the FAT sectors' own entries added, since the table must also mark the
        // sectors that hold it.
        nrOfFatSectors = ValueHelpers.SafeDivide((long)(nrOfEntries + nrOfFatSectors), FatEntriesPerFatSector);

        tiffFile.Write(headerStream.GetBuffer(), 0, (int)headerStream.Length);

        for (entryIndex = 0; entryIndex < nrOfFatSectors; entryIndex++)
        {
            // Each table sector is flagged with the FAT sector marker in the entries that follow
            // the data.
            writer.Write(FatSectorMarker);
        }

        totalFatSectors = ValueHelpers.SafeDivide((long)(nrOfEntries + nrOfFatSectors), FatEntriesPerFatSector);
        // Only when the table needs more than 109 sectors do extra DIFAT sectors appear, and they
        // too need entries.
        if (totalFatSectors > DifatEntriesInHeader)
        {
            nrOfDifatSectors = ValueHelpers.SafeDivide((long)(totalFatSectors - DifatEntriesInHeader), DifatEntriesPerDifatSector);

            for (entryIndex = 0; entryIndex < nrOfDifatSectors; entryIndex++)
            {
                writer.Write(FatSectorMarker);
            }

            for (entryIndex = 0; entryIndex < nrOfDifatSectors; entryIndex++)
            {
                writer.Write(DifatSectorMarker);
            }

            // The sector count is recomputed once more to cover the DIFAT entries just written.
            totalFatSectors = ValueHelpers.SafeDivide((long)(nrOfEntries + nrOfFatSectors + nrOfDifatSectors), FatEntriesPerFatSector);
        }

        // DirectoryStartSector here holds the table sector count, the same field ReadRecords uses
        // as its loop bound.
        header.DirectoryStartSector = totalFatSectors;
        // Pads to a sector boundary before SaveSectorIndex records where the table sectors lie.
        OffsetCalculator.PadSector(writer);
        RecordIndexer.SaveSectorIndex(tiffFile, startSectorPosition, totalFatSectors, header);
    }
}
