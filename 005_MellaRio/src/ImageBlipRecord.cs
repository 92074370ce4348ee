/*
 * Stores one picture as an Office-drawing blip record: a 16-byte hash, the original size, bounds,
 * the extent in EMU, the compressed size, a compression byte and a filter byte, then the picture
 * data. Setting Picture renders the image into an in-memory metafile with GetStream, and
 * CompressStream then hashes and deflates it, filling md5Hash, originalSize, blipSize and
 * compressedData. GetStoreData writes those fields in a fixed order and needs picture to be set
 * first, because it reads the picture's width and height. ReadFromStream reads the same layout,
 * treats the rest of m_iLength as data, inflates it when the compression byte says deflate, and
 * rebuilds picture from the result held in compressedStream.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Drawing;
using Imaging = System.Drawing.Imaging;
using System.Security.Cryptography;
using MellaRio;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;
using Spire.Compression;


[CLSCompliant(false)]
internal class ImageBlipRecord : BiffRecordBase, IDisposable, IRecordData
{
    /// <summary>
    /// Uncompressed picture bytes filled by ReadFromStream; CloneImpl deep-copies it and
    /// ReleaseStream closes it.
    /// </summary>
    private MemoryStream compressedStream;
    /// <summary>
    /// Bytes that GetStoreData writes after the header: CompressStream's deflate output, or the raw
    /// data section read by ReadFromStream.
    /// </summary>
    private byte[] compressedData;
    /// <summary>
    /// Always 16 bytes, because the Hash setter rejects any other length.
    /// </summary>
    private byte[] md5Hash;
    private int originalSize;
    private Rectangle bounds;
    private Point extent;
    /// <summary>
    /// Length of the deflated data, set by CompressStream or read from the record.
    /// </summary>
    private int blipSize;
    private MsoBlipCompression compression;
    private MsoBlipFilter filter;
    private Image picture;

    /// <summary>
    /// Every constructor starts with a zeroed 16-byte hash and no filter.
    /// </summary>
    public ImageBlipRecord(BiffRecordBase parent)
        : base(parent)
    {
        md5Hash = new byte[16];
        filter = MsoBlipFilter.msofilterNone;
    }


    public ImageBlipRecord(BiffRecordBase parent, byte[] arrBytes, int iOffset)
        : base(parent, arrBytes, iOffset)
    {
        md5Hash = new byte[16];
        filter = MsoBlipFilter.msofilterNone;
    }


    public ImageBlipRecord(BiffRecordBase parent, Stream stream)
        : base(parent, stream, null)
    {
        md5Hash = new byte[16];
        filter = MsoBlipFilter.msofilterNone;
    }


    public Image Picture
    {
        get
        {
            return picture;
        }
        set
        {
            if (value == null)
                throw new ArgumentNullException("Value");

            Stream stream;

            // The image is converted and deflated at once, so the hash, the sizes and
            // compressedData follow the last image assigned.
            picture = value;
            stream = GetStream(picture);
            compressedData = CompressStream(stream, 0);
            stream.Close();
        }
    }


    public byte[] Hash
    {
        get
        {
            return md5Hash;
        }
        set
        {
            if (value != null)
            {
                // The caller's array is stored by reference, not copied.
                if (value.Length != md5Hash.Length)
                    throw new ArgumentOutOfRangeException("Value");

                md5Hash = value;
            }
            else
                throw new ArgumentNullException("Value");
        }
    }


    /// <summary>
    /// Bounds are rebuilt from the picture's pixel size on every save, and the extent is that size
    /// converted to EMU.
    /// </summary>
    public override void GetStoreData(Stream stream, int iOffset, List<int> listRecordTypes, List<List<BiffRecordRaw>> listChildRecords)
    {
        bounds.Y = 0;
        bounds.X = 0;
        bounds.Width = picture.Width;
        bounds.Height = picture.Height;
        extent.X = (int)UnitConverter.ConvertFromPixel(picture.Width, MeasureUnits.EMU);
        extent.Y = (int)UnitConverter.ConvertFromPixel(picture.Height, MeasureUnits.EMU);

        // A record type of zero means none is set, so it becomes the EMF blip type with instance
        // 980. A type that is already set is kept.
        if (RecordType == 0)
        {
            RecordType = MsoRecords.msofbtBlipEMF;
            Instance = 980;
        }

        compression = MsoBlipCompression.msoCompressionDeflate;

        // The header is 16 hash bytes, eight 4-byte ints and two single bytes, so 50 bytes come
        // before the data.
        int length = 0;

        stream.Write(md5Hash, 0, md5Hash.Length);
        length += md5Hash.Length;

        WriteInt(stream, originalSize);
        length += 4;

        // Right and Bottom are X+Width and Y+Height, so a 100x50 picture writes 0, 0, 100, 50.
        WriteInt(stream, bounds.Left);
        length += 4;

        WriteInt(stream, bounds.Top);
        length += 4;

        WriteInt(stream, bounds.Right);
        length += 4;

        WriteInt(stream, bounds.Bottom);
        length += 4;

        WriteInt(stream, extent.X);
        length += 4;

        WriteInt(stream, extent.Y);
        length += 4;

        WriteInt(stream, blipSize);
        length += 4;

        stream.WriteByte((byte)compression);
        length += 1;

        stream.WriteByte((byte)filter);
        length += 1;

        stream.Write(compressedData, 0, compressedData.Length);
        length += compressedData.Length;

        // The record length becomes the bytes written, for example 50 + 1000 for 1000 compressed
        // bytes.
        m_iLength = length;
    }


    /// <summary>
    /// m_iLength must already hold this record's data length, because the data section is sized
    /// from it. Fields are read in the order GetStoreData writes them.
    /// </summary>
    public override void ReadFromStream(Stream stream)
    {
        long startPos = stream.Position;

        stream.Read(md5Hash, 0, 16);
        ReadDataFromBuf(stream);

        originalSize = ReadInt(stream);

        int left = ReadInt(stream);
        int top = ReadInt(stream);
        int right = ReadInt(stream);
        int bottom = ReadInt(stream);

        bounds = Rectangle.FromLTRB(left, top, right, bottom);

        left = ReadInt(stream);
        top = ReadInt(stream);

        extent = new Point(left, top);

        blipSize = ReadInt(stream);
        compression = (MsoBlipCompression)stream.ReadByte();
        filter = (MsoBlipFilter)stream.ReadByte();

        if (compressedStream != null)
            compressedStream.Close();

        compressedStream = new MemoryStream();

        // The bytes used since the record started are subtracted from m_iLength. For example, 1050
        // - 50 leaves 1000 bytes of data.
        long streamPosition = stream.Position - startPos;
        long lRecordLength = m_iLength - streamPosition;

        // A negative remainder, one larger than int, or, on a seekable stream, one past the
        // stream's end is rejected before any buffer is allocated.
        if (lRecordLength < 0 || lRecordLength > int.MaxValue ||
            (stream.CanSeek && lRecordLength > stream.Length - stream.Position))
            throw new ArgumentOutOfRangeException("stream", "Record length does not match the data in the stream.");

        int iRecordLength = (int)lRecordLength;

        MemoryStream ms = new MemoryStream(iRecordLength);
        // SetLength makes GetBuffer expose iRecordLength bytes, so the source stream can fill them
        // directly.
        ms.SetLength(iRecordLength);

        stream.Read(ms.GetBuffer(), 0, iRecordLength);

        compressedData = new byte[ms.Length];
        ms.Read(compressedData, 0, (int)ms.Length);
        // Copying into compressedData moved ms to its end, so it is rewound here for the Inflater
        // to read from the start.
        ms.Position = 0;

        // Data that is not deflated is kept as it is. Deflated data is inflated in 32 KB chunks
        // until Read returns 0.
        if (compression != MsoBlipCompression.msoCompressionDeflate)
        {
            compressedStream.Write(compressedData, 0, compressedData.Length);
        }
        else
        {
            Inflater inflatingStream = new Inflater(ms);
            int iReceived;
            byte[] readBuffer = new byte[32768];

            while ((iReceived = inflatingStream.Read(readBuffer, 0, readBuffer.Length)) > 0)
            {
                compressedStream.Write(readBuffer, 0, iReceived);
            }
        }

        // The stream is rewound so the image is decoded from its first byte.
        compressedStream.Position = 0;
        picture = UnitConverter.GetImageFromStream(compressedStream);
        ms.Close();
    }

    private void ReadDataFromBuf(Stream stream)
    {
        return;
    }

    /// <summary>
    /// Returns null for a null picture. Otherwise the picture is drawn into a new metafile recorded
    /// into ms, and the one-pixel-larger bitmap only supplies the reference device context.
    /// </summary>
    public static MemoryStream GetStream(Image picture)
    {
        if (picture == null)
            return null;
        MemoryStream ms = new MemoryStream();

        int panelHeight = picture.Height;
        int panelWidth = picture.Width;
        using (Bitmap offscreenImage = new Bitmap(panelWidth + 1, panelHeight + 1))
        {
            using (Graphics grfx = Graphics.FromImage(offscreenImage))
            {
                IntPtr hdc = grfx.GetHdc();
                GraphicsUnit unit = GraphicsUnit.Pixel;
                RectangleF bounds = picture.GetBounds(ref unit);
                Imaging.MetafileFrameUnit munit = GetFromGraphicsUnit(unit);
                Imaging.Metafile metaFile = new Imaging.Metafile(ms,
                    hdc, bounds, munit);
                try
                {
                    // The device context is released as soon as the metafile has been created from
                    // it.
                    grfx.ReleaseHdc(hdc);
                    using (Graphics mg = Graphics.FromImage(metaFile))
                    {
                        RectangleF rect = new RectangleF(bounds.X,
                            bounds.Y, bounds.Width - 1, bounds.Height - 1);
                        mg.DrawImage(picture,rect);
                    }
                }
                finally
                {
                    // The drawing Graphics is disposed before the metafile, and ms is rewound only
                    // after both.
                    if (metaFile != null) ((IDisposable)metaFile).Dispose();
                }
            }
        }
        ms.Position = 0;
        return ms;

    }

    /// <summary>
    /// World is treated as Pixel, and any unit without a case throws.
    /// </summary>
    static Imaging.MetafileFrameUnit GetFromGraphicsUnit(GraphicsUnit unit)
    {
        switch (unit)
        {
            case GraphicsUnit.Pixel:
                return Imaging.MetafileFrameUnit.Pixel;
            case GraphicsUnit.Millimeter:
                return Imaging.MetafileFrameUnit.Millimeter;
            case GraphicsUnit.Display:
                return Imaging.MetafileFrameUnit.GdiCompatible;
            default:
                throw new Exception("No Such Unit");
            case GraphicsUnit.World:
                return Imaging.MetafileFrameUnit.Pixel;
            case GraphicsUnit.Point:
                return Imaging.MetafileFrameUnit.Point;
            case GraphicsUnit.Inch:
                return Imaging.MetafileFrameUnit.Inch;
            case GraphicsUnit.Document:
                return Imaging.MetafileFrameUnit.Document;
        }
    }

    /// <summary>
    /// The hash is computed over the whole stream. If MD5 throws InvalidOperationException, a
    /// MACTripleDES result is used instead, and its 8 bytes fill only the start of md5Hash.
    /// </summary>
    private byte[] CompressStream(Stream stream, int iOffset)
    {
        MemoryStream streamForCompress = new MemoryStream();

        try
        {
            new MD5CryptoServiceProvider().ComputeHash(stream).CopyTo(md5Hash, 0);
        }
        catch (InvalidOperationException)
        {
            new MACTripleDES().ComputeHash(stream).CopyTo(md5Hash, 0);
        }
        originalSize = (int)stream.Length;

        DeflateWriter deflater = new DeflateWriter(streamForCompress, CompressionLevel.Best, false);
        int iBytesRed = 0;
        byte[] arrBuffer = new byte[32768];
        // Hashing read the stream to its end, so it is rewound before deflating.
        stream.Position = 0;
        long UncompressedStreamSize = stream.Length;

        while ((iBytesRed = stream.Read(arrBuffer, 0, 32768)) > 0)
        {
            // The final flag is set on the chunk that reaches the end. For a 40000-byte stream the
            // first chunk ends at 32768 (false) and the second at 40000 (true).
            deflater.Write(arrBuffer, 0, iBytesRed, (stream.Position + 1 >= UncompressedStreamSize));
        }

        streamForCompress.Position = 0;
        // This is only a placeholder length (0 from the Picture setter); GetStoreData sets the
        // real length.
        m_iLength = iOffset;
        blipSize = (int)streamForCompress.Length;

        byte[] arrCompressedData = new byte[streamForCompress.Length];
        streamForCompress.Position = 0;
        streamForCompress.Read(arrCompressedData, 0, (int)streamForCompress.Length);
        return arrCompressedData;
    }

    /// <summary>
    /// The data and the stream are deep-copied, and the clone's picture is decoded from its own
    /// stream, so it shares no image object with the source.
    /// </summary>
    protected override object CloneImpl()
    {
        ImageBlipRecord record = (ImageBlipRecord)base.CloneImpl();

        record.compressedData = ArrayCopyHelper.CloneArray(compressedData);
        if (compressedStream != null)
        {
            record.compressedStream = UtilityMethods.CloneStream(compressedStream);
            record.compressedStream.Position = 0;
        }

        if (picture != null)
            record.picture = UnitConverter.GetImageFromStream(record.compressedStream);

        return record;
    }

    /// <summary>
    /// Closes the uncompressed stream and clears the field, so later calls do nothing.
    /// </summary>
    protected override void ReleaseStream()
    {
        if (compressedStream != null)
        {
            compressedStream.Close();
            compressedStream = null;
        }
    }

    /// <summary>
    /// Dispose runs only while compressedStream exists, and the finally makes sure the base release
    /// always runs.
    /// </summary>
    protected override void ReleaseResources()
    {
        try
        {
            if (compressedStream != null)
                Dispose();
        }
        finally
        {
            base.ReleaseResources();
        }
    }
}
