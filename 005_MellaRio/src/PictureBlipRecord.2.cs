/*
 * Holds one picture as a blip record. The picture moves through three forms: an Image, a metafile
 * stream, and a 16-byte checksum plus a deflate-compressed payload. SetPicture converts and
 * compresses the image, and Serialize writes a 50-byte header followed by the payload. Parse reads
 * the same layout, inflates the payload into m_mtmsStreamResult and loads the Image from it.
 * Serialize reads m_imgPicture and m_arrCompressedPicture, so it needs SetPicture or Parse to have
 * run first.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Security.Cryptography;
using Spire.Compression;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;
using MellaRio.Core.Spreadsheet;

[CLSCompliant(false)]
internal partial class PictureBlipRecord : RecordBase, IDisposable, IBinaryRecord
{
    /// <summary>
    /// Chunk size for both the compression and decompression copy loops. Example: 70000
    /// uncompressed bytes are inflated as 32768, 32768, then 4464.
    /// </summary>
    private const int DataBlockSize = 32768;

    /// <summary>
    /// Decompressed bytes from Parse. CloneInternal reuses them to rebuild the clone's image, and
    /// ClosePictureStream and ReleaseResources release them.
    /// </summary>
    private MemoryStream m_mtmsStreamResult;
    private byte[] m_arrCompressedPicture;
    /// <summary>
    /// Always 16 bytes long: SetUid rejects any other length, and the constructors allocate this
    /// size.
    /// </summary>
    private byte[] m_arrChecksum;
    private int m_iUncompressedSize;
    private Rectangle m_rectBounds;
    private Point m_imageSize;
    /// <summary>
    /// CompressPicture sets this to the compressed payload length. Parse reads it back from the
    /// header.
    /// </summary>
    private int m_iReference;
    private MsoBlipCompression m_foxxCompression;
    private MsoBlipFilter m_foxxFilter;
    private Image m_imgPicture;

    public PictureBlipRecord(RecordBase workbook)
        : base(workbook)
    {
        m_arrChecksum = new byte[16];

        m_foxxFilter = MsoBlipFilter.msofilterNone;
    }

    public PictureBlipRecord(RecordBase workbook, byte[] data, int pos)
        : base(workbook, data, pos)
    {
        m_arrChecksum = new byte[16];

        m_foxxFilter = MsoBlipFilter.msofilterNone;
    }

    public PictureBlipRecord(RecordBase workbook, Stream stream)
        : base(workbook, stream, (ReadContext)null)
    {
        m_arrChecksum = new byte[16];

        m_foxxFilter = MsoBlipFilter.msofilterNone;
    }

    public Image GetPicture()
    {
        return m_imgPicture;
    }

    /// <summary>
    /// Throws on null. On success it replaces the checksum, the uncompressed size, m_iReference and
    /// the payload, and resets m_iLength to 0.
    /// </summary>
    public void SetPicture(Image value)
    {
        if (value == null)
            throw new ArgumentNullException("value");

        m_imgPicture = value;

        MemoryStream ms = ConvetImageTometaFile(m_imgPicture);
        m_arrCompressedPicture = CompressPicture(ms, 0);
        ms.Close();
    }

    public byte[] GetUid()
    {
        return m_arrChecksum;
    }

    public void SetUid(byte[] value)
    {
        if (value == null)
            throw new ArgumentNullException("value");
        if (value.Length != m_arrChecksum.Length)
            throw new ArgumentOutOfRangeException("value");

        m_arrChecksum = value;
    }

    /// <summary>
    /// Header layout: 16 checksum bytes, eight 4-byte integers and two single bytes, which adds up
    /// to 50 bytes. The payload follows. Example: a 1000-byte payload gives m_iLength = 1050.
    /// </summary>
    public override void Serialize(Stream stream, int continueRecordsSize, List<int> continuePositions, List<List<BiffRecordRaw>> continueRecords)
    {
        // The bounds always start at the origin, so Right and Bottom equal the image width and
        // height.
        m_rectBounds.Y = 0;
        m_rectBounds.X = 0;
        m_rectBounds.Width = m_imgPicture.Width;
        m_rectBounds.Height = m_imgPicture.Height;

        m_imageSize.X = (int)FeatureCheck.sti(m_imgPicture.Width, MeasureUnits.EMU);
        m_imageSize.Y = (int)FeatureCheck.sti(m_imgPicture.Height, MeasureUnits.EMU);

        // Only when dmm() returns 0 does the record get msofbtBlipEMF through dmn and the value
        // 980 through dml.
        if (dmm() == 0)
        {
            dmn(MsoRecords.msofbtBlipEMF);
            dml(980);
        }

        // Always written as deflate, matching what CompressPicture produces.
        m_foxxCompression = MsoBlipCompression.msoCompressionDeflate;
        int count = 0;

        stream.Write(m_arrChecksum, 0, m_arrChecksum.Length);
        count += m_arrChecksum.Length;

        RecordBase.dmn(stream, m_iUncompressedSize); count += 4;

        RecordBase.dmn(stream, m_rectBounds.Left); count += 4;

        RecordBase.dmn(stream, m_rectBounds.Top); count += 4;

        RecordBase.dmn(stream, m_rectBounds.Right); count += 4;

        RecordBase.dmn(stream, m_rectBounds.Bottom); count += 4;

        RecordBase.dmn(stream, m_imageSize.X); count += 4;

        RecordBase.dmn(stream, m_imageSize.Y); count += 4;

        RecordBase.dmn(stream, m_iReference); count += 4;

        stream.WriteByte((byte)m_foxxCompression); count++;
        stream.WriteByte((byte)m_foxxFilter); count++;
        stream.Write(m_arrCompressedPicture, 0, m_arrCompressedPicture.Length); count += m_arrCompressedPicture.Length;

        m_iLength = count;
    }

    /// <summary>
    /// Expects the stream at the record body and m_iLength set to the body size. Any previous
    /// decompressed stream is closed before it is replaced.
    /// </summary>
    public override void Parse(Stream stream)
    {
        long position = stream.Position;
        stream.Read(m_arrChecksum, 0, 16);
        processChecksum(stream);

        m_iUncompressedSize = RecordBase.dmq(stream);
        int left = RecordBase.dmq(stream);
        int top = RecordBase.dmq(stream);
        int right = RecordBase.dmq(stream);
        int bottom = RecordBase.dmq(stream);
        m_rectBounds = Rectangle.FromLTRB(left, top, right, bottom);
        left = RecordBase.dmq(stream);
        top = RecordBase.dmq(stream);
        m_imageSize = new Point(left, top);

        m_iReference = RecordBase.dmq(stream);
        m_foxxCompression = (MsoBlipCompression)stream.ReadByte();

        m_foxxFilter = (MsoBlipFilter)stream.ReadByte();

        if (m_mtmsStreamResult != null)
            m_mtmsStreamResult.Close();

        m_mtmsStreamResult = new MemoryStream();

        // Subtracts the bytes consumed by the header (50 for the layout above) from m_iLength to
        // get the payload size. A negative size, or one larger than what is left in the stream,
        // throws InvalidDataException.
        long writedSize = stream.Position - position;
        long lNeedSize = m_iLength - writedSize;
        if (lNeedSize < 0 || lNeedSize > stream.Length - stream.Position)
            throw new InvalidDataException();
        int nNeedSize = (int)lNeedSize;

        if (m_iUncompressedSize < 0)
            throw new InvalidDataException();

        MemoryStream ms = new MemoryStream(nNeedSize);

        // SetLength makes GetBuffer expose exactly nNeedSize writable bytes, so stream.Read can
        // fill it directly.
        ms.SetLength(nNeedSize);

        stream.Read(ms.GetBuffer(), 0, nNeedSize);

        m_arrCompressedPicture = new byte[ms.Length];
        ms.Read(m_arrCompressedPicture, 0, (int)ms.Length);
        // ms is rewound because the copy above read it to the end, and the inflater must start at
        // byte 0.
        ms.Position = 0;

        if (m_foxxCompression == MsoBlipCompression.msoCompressionDeflate)
        {
            DeflateReader dsDecompression = new DeflateReader(ms);

            byte[] arrBuffer = new byte[DataBlockSize];
            int nCount;
            int nRemaining = m_iUncompressedSize;
            // Stops when the declared uncompressed size has been produced or the reader returns 0.
            // As a result, the output never exceeds m_iUncompressedSize.
            while (nRemaining > 0 && (nCount = dsDecompression.avno(arrBuffer, 0, Math.Min(arrBuffer.Length, nRemaining))) > 0)
            {
                m_mtmsStreamResult.Write(arrBuffer, 0, nCount);
                nRemaining -= nCount;
            }
        }
        else
        {
            // Any compression value other than deflate is treated as raw image bytes.
            m_mtmsStreamResult.Write(m_arrCompressedPicture, 0, m_arrCompressedPicture.Length);
        }

        m_mtmsStreamResult.Position = 0;

        m_imgPicture = FeatureCheck.sti(m_mtmsStreamResult);
        ms.Close();
    }

    private void processChecksum(Stream stream)
    {
    }

    /// <summary>
    /// Returns null for a null picture. Otherwise it returns a new stream, rewound to 0, that the
    /// caller must close.
    /// </summary>
    public static MemoryStream ConvetImageTometaFile(Image picture)
    {
        if (picture == null)
            return null;
        MemoryStream stream = new MemoryStream();

        int iImageHeight,
            iImageWidth;

        iImageHeight = picture.Height;
        iImageWidth = picture.Width;

        // The bitmap exists only to provide a device context for the Metafile constructor. The HDC
        // is released right after the metafile is created and before drawing starts.
        using (Bitmap img = new Bitmap(iImageWidth + 1, iImageHeight + 1))
        using (Graphics graphics = Graphics.FromImage(img))
        {
            IntPtr intptr = graphics.GetHdc();

            GraphicsUnit gu = GraphicsUnit.Pixel;

            RectangleF bounds = picture.GetBounds(ref gu);

            MetafileFrameUnit fu = FromImageGraphicsUnit(gu);

            using (Metafile grmatamgs = new Metafile(stream, intptr, bounds, fu))
            {
                graphics.ReleaseHdc(intptr);

                using (Graphics imageGraphics = Graphics.FromImage(grmatamgs))
                {
                    // The destination is one unit smaller in each dimension than the picture's own
                    // bounds.
                    RectangleF r = new RectangleF(bounds.X, bounds.Y, bounds.Width - 1, bounds.Height - 1);
                    imageGraphics.DrawImage(picture, r);
                }
            }
        }

        stream.Position = 0;
        return stream;
    }

    /// <summary>
    /// World and Pixel both map to Pixel, and Display maps to GdiCompatible. The exception can only
    /// come from a value outside GraphicsUnit's seven named members.
    /// </summary>
    private static MetafileFrameUnit FromImageGraphicsUnit(GraphicsUnit gu)
    {
        switch (gu)
        {
            case GraphicsUnit.World:
                return MetafileFrameUnit.Pixel;
            case GraphicsUnit.Pixel:
                return MetafileFrameUnit.Pixel;
            case GraphicsUnit.Point:
                return MetafileFrameUnit.Point;
            case GraphicsUnit.Inch:
                return MetafileFrameUnit.Inch;
            case GraphicsUnit.Document:
                return MetafileFrameUnit.Document;
            case GraphicsUnit.Millimeter:
                return MetafileFrameUnit.Millimeter;
            case GraphicsUnit.Display:
                return MetafileFrameUnit.GdiCompatible;
            default:
                throw new Exception(ExceptionMessages.InternalError);
        }
    }

    /// <summary>
    /// Hashes the stream from its current position, then rewinds it, because hashing leaves it at
    /// the end. It then deflates the stream in 32768-byte blocks and returns the compressed bytes.
    /// </summary>
    private byte[] CompressPicture(Stream stream, int nOffset)
    {
        MemoryStream ms = new MemoryStream();

        try
        {
            new MD5CryptoServiceProvider().ComputeHash(stream).CopyTo(m_arrChecksum, 0);
        }
        catch (InvalidOperationException)
        {
            // If MD5 throws InvalidOperationException, a MACTripleDES hash is copied into the
            // start of m_arrChecksum instead.
            new MACTripleDES().ComputeHash(stream).CopyTo(m_arrChecksum, 0);
        }

        m_iUncompressedSize = (int)stream.Length;

        DeflateWriter ds = new DeflateWriter(ms, CompressionLevel.Best, false);

        int nCount;
        byte[] arrBuffer = new byte[DataBlockSize];

        stream.Position = 0;
        long length = stream.Length;

        while ((nCount = stream.Read(arrBuffer, 0, DataBlockSize)) > 0)
        {
            // The final flag becomes true when at most one byte remains unread after this block.
            ds.avlk(arrBuffer, 0, nCount, (stream.Position + 1) >= length);
        }

        ms.Position = 0;
        // m_iLength is reset to the given offset here. Serialize later sets it to the real written
        // size.
        m_iLength = nOffset;

        m_iReference = (int)ms.Length;
        byte[] arrResult = new byte[ms.Length];

        ms.Position = 0;
        ms.Read(arrResult, 0, (int)ms.Length);

        return arrResult;
    }

    /// <summary>
    /// The clone gets its own payload array and stream through ArrayCloner.qox and
    /// UtilityMethods.azrd. Its image is then rebuilt from the clone's stream rather than taken
    /// from this instance.
    /// </summary>
    protected override object CloneInternal()
    {
        PictureBlipRecord res = (PictureBlipRecord)base.CloneInternal();
        res.m_arrCompressedPicture = ArrayCloner.qox(m_arrCompressedPicture);
        if (m_mtmsStreamResult != null)
        {
            res.m_mtmsStreamResult = UtilityMethods.azrd(m_mtmsStreamResult);
            res.m_mtmsStreamResult.Position = 0;
        }

        if (m_imgPicture != null)
            res.m_imgPicture = FeatureCheck.sti(res.m_mtmsStreamResult);

        return res;
    }

    protected override void ClosePictureStream()
    {
        // Setting the field to null makes repeated calls do nothing.
        if (m_mtmsStreamResult != null)
        {
            m_mtmsStreamResult.Close();
            m_mtmsStreamResult = null;
        }
    }

    protected override void ReleaseResources()
    {
        // base.ReleaseResources runs in finally, so the base class is released even if Dispose
        // throws. Dispose is called only while a decompressed stream exists.
        try
        {
            if (m_mtmsStreamResult != null)
                Dispose();
        }
        finally
        {
            base.ReleaseResources();
        }
    }
}
