/*
 * Holds one image record of a drawing: a picture paired with a 16-byte UID and a header of
 * position and size fields, read from and written to a binary stream. Setting Image records the
 * picture as a metafile through InitStream, then ConvertToByteArray hashes those bytes into the
 * UID and deflate-compresses them into m_arrData. Serialize writes the header followed by
 * m_arrData and stores the byte count in m_iLength. ParseStructure reads the same layout back,
 * relying on m_iLength already holding the record length to know how many data bytes follow,
 * inflates them when marked compressed and rebuilds a bitmap. The decoded stream kept in
 * m_memImgBlip belongs to the record and is closed by CloseStream and ReleaseResources.
 */
using System;
using System.Collections.Generic;
using MellaRio.Core.Parser.Biff_Records;
using System.IO;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;
using System.Drawing;
using System.Drawing.Imaging;
using System.Security.Cryptography;
using MellaRio.Core.Spreadsheet;
using Spire.Compression;

[CLSCompliant(false)]
internal partial class ImageBlip : BiffRecordBase, IDisposable, IBlipRecord
{
    #region Ctor

    public ImageBlip(BiffRecordBase shStart)
        : base(shStart)
    {
        // Every constructor allocates the 16-byte UID buffer that ParseStructure reads into and
        // ConvertToByteArray copies a hash into, and starts with no blip filter.
        m_bUID = new byte[16];
        m_enumBlipFilter = MsoBlipFilter.msofilterNone;
    }

    public ImageBlip(BiffRecordBase shStart, byte[] arrData, int iOffset)
        : base(shStart, arrData, iOffset)
    {
        m_bUID = new byte[16];
        m_enumBlipFilter = MsoBlipFilter.msofilterNone;
    }

    public ImageBlip(BiffRecordBase shStart, Stream oStream)
        : base(shStart, oStream, (DrawingContext)null)
    {
        m_bUID = new byte[16];
        m_enumBlipFilter = MsoBlipFilter.msofilterNone;
    }
    #endregion

    #region Property
    /// <summary>
    /// Image
    /// </summary>
    public Image Image
    {
        get { return m_imgBlip; }
        set
        {
            if (value == null)
                throw new ArgumentNullException("Image");

            m_imgBlip = value;
            // The setter's work happens here: the picture is recorded as a metafile, hashed into
            // the UID and compressed, so m_arrData, m_bUID and m_iOIdRef all change together with
            // the image.
            MemoryStream tempStream = InitStream(m_imgBlip);
            m_arrData = ConvertToByteArray(tempStream, 0);
            tempStream.Close();
        }
    }

    /// <summary>
    /// UID
    /// </summary>
    public byte[] Uid
    {
        get { return m_bUID; }
        set
        {
            if (value == null)
                throw new ArgumentNullException("UID");

            // Only a 16-byte array is accepted, matching the length Serialize writes; the given
            // array itself is kept rather than copied.
            if (value.Length != m_bUID.Length)
                throw new ArgumentOutOfRangeException("UID");

            m_bUID = value;
        }
    }
    #endregion

    #region Methods

    #region Public

    /// <summary>
    /// Serialize image blip record 
    /// </summary>
    /// <param name="stream"></param>
    /// <param name="iOffset"></param>
    /// <param name="listCountSerializedSegment"></param>
    public override void Serialize(Stream stream, int iOffset, List<int> listCountSerializedSegment, List<List<BiffRecordRaw>> listEachSegmentData)
    {
        // Assumes an image has been set or parsed. The OLE rectangle runs from the origin to the
        // pixel size, so a 200x100 image writes Left 0, Top 0, Right 200, Bottom 100.
        m_rectangleOleSize.Y = 0;
        m_rectangleOleSize.X = 0;
        m_rectangleOleSize.Width = m_imgBlip.Width;
        m_rectangleOleSize.Height = m_imgBlip.Height;
        // The pixel size is also written converted to EMU, in the two fields after the rectangle.
        m_size.X = (int)UnitConverter.ConvertFromPixel(m_imgBlip.Width, MellaRio.MeasureUnits.EMU);
        m_size.Y = (int)UnitConverter.ConvertFromPixel(m_imgBlip.Height, MellaRio.MeasureUnits.EMU);

        // A record still carrying type 0 has never been given one, so it is marked as an EMF blip
        // before being written.
        if (GetRecordType() == 0)
        {
            SetRecordType(MsoRecords.msofbtBlipEMF);
            SetInstance(980);
        }

        //refresh the compress type
        this.m_enumCompressionType = MsoBlipCompression.msoCompressionDeflate;

        // Byte layout written below: 16 UID bytes, eight 32-bit values, a compression byte, a
        // filter byte, then the data. That is 50 header bytes, so 1000 data bytes give a length of
        // 1050.
        int iCount = 0;

        stream.Write(m_bUID, 0, m_bUID.Length);
        iCount += m_bUID.Length;

        WriteInt32(stream, m_iOIdRef);
        iCount += 4;

        WriteInt32(stream, m_rectangleOleSize.Left);
        iCount += 4;

        WriteInt32(stream, m_rectangleOleSize.Top);
        iCount += 4;

        WriteInt32(stream, m_rectangleOleSize.Right);
        iCount += 4;

        WriteInt32(stream, m_rectangleOleSize.Bottom);
        iCount += 4;

        WriteInt32(stream, m_size.X);
        iCount += 4;

        WriteInt32(stream, m_size.Y);
        iCount += 4;

        // This field holds the compressed length set by ConvertToByteArray, while m_iOIdRef holds
        // the uncompressed length.
        WriteInt32(stream, m_sizeOriginal);
        iCount += 4;

        stream.WriteByte((byte)m_enumCompressionType);
        iCount++;
        stream.WriteByte((byte)m_enumBlipFilter);
        iCount++;

        stream.Write(m_arrData, 0, m_arrData.Length);
        iCount += m_arrData.Length;

        // The total is kept as the record length, the same value ParseStructure later uses to work
        // out how many data bytes follow the header.
        m_iLength = iCount;
    }

    /// <summary>
    /// Parse image blip record 
    /// </summary>
    /// <param name="stream"></param>
    public override void ParseStructure(Stream stream)
    {
        // The start position is kept so the header bytes consumed can be subtracted from the
        // record length further down.
        long iCount = stream.Position;
        //Read header
        stream.Read(m_bUID, 0, 16);
        ReadBlipData(stream);

        m_iOIdRef = ReadInt32(stream);

        int nLeft = ReadInt32(stream);
        int nTop = ReadInt32(stream);
        int nRight = ReadInt32(stream);
        int nBottom = ReadInt32(stream);
        m_rectangleOleSize = Rectangle.FromLTRB(nLeft, nTop, nRight, nBottom);

        int x = ReadInt32(stream);
        int y = ReadInt32(stream);
        m_size = new Point(x, y);

        m_sizeOriginal = ReadInt32(stream);

        m_enumCompressionType = (MsoBlipCompression)stream.ReadByte();
        m_enumBlipFilter = (MsoBlipFilter)stream.ReadByte();

        if (m_memImgBlip != null)
            m_memImgBlip.Close();
        m_memImgBlip = new MemoryStream();

        // With the 50-byte header read, a record length of 1050 leaves 1000 data bytes.
        long iTemp = stream.Position - iCount;
        long lSize = m_iLength - iTemp;
        // A negative size, one too large for an int, or one larger than what remains in a seekable
        // stream is rejected before any buffer is allocated.
        if (lSize < 0 || lSize > int.MaxValue || (stream.CanSeek && lSize > stream.Length - stream.Position))
            throw new InvalidDataException("Invalid image blip record length.");
        int iSize = (int)lSize;

        MemoryStream streamOle = new MemoryStream(iSize);
        streamOle.SetLength(iSize);
        // The bytes are read straight into the buffer of the stream sized above; streamOle is
        // still at position 0, so the next Read copies all of them into m_arrData.
        stream.Read(streamOle.GetBuffer(), 0, iSize);
        m_arrData = new byte[streamOle.Length];
        streamOle.Read(m_arrData, 0, (int)streamOle.Length);
        // Rewound so the inflater reads the compressed bytes from their start.
        streamOle.Position = 0;

        //not compress
        if (m_enumCompressionType != MsoBlipCompression.msoCompressionDeflate)
        {
            m_memImgBlip.Write(m_arrData, 0, m_arrData.Length);
        }
        else
        {
            // Data is inflated in 32 KB chunks, so the output size is checked as it grows instead
            // of after the whole stream is expanded.
            InflateStream inStream = new InflateStream(streamOle);
            byte[] arrReadBuf = new byte[32768];
            long lTotalRead = 0;

            while (true)
            {
                int iRead = inStream.Read(arrReadBuf, 0, arrReadBuf.Length);
                if (iRead <= 0)
                    break;
                lTotalRead += iRead;
                // A positive m_iOIdRef is treated as the declared uncompressed size; output beyond
                // it stops parsing. A value of zero or less turns the check off.
                if (m_iOIdRef > 0 && lTotalRead > m_iOIdRef)
                    throw new InvalidDataException("Image blip data exceeds its declared size.");
                m_memImgBlip.Write(arrReadBuf, 0, iRead);
            }
        }

        m_memImgBlip.Position = 0;
        // Rewound first because the bitmap is decoded from the start of the stream that was just
        // filled.
        m_imgBlip = UnitConverter.ConvertToBitmap(m_memImgBlip);
        streamOle.Close();
    }

    /// <summary>
    /// Convert Image to memory stream
    /// </summary>
    /// <param name="pImage"></param>
    /// <returns></returns>
    public static MemoryStream InitStream(Image pImage)
    {
        if (pImage == null)
            return null;
        MemoryStream tempStream = new MemoryStream();

        // Null input returns null from the line above. The bitmap is one pixel larger than the
        // image and serves only as a device context for recording the metafile.
        using (Bitmap EmptyBitmap = new Bitmap(pImage.Width + 1, pImage.Height + 1))
        using (Graphics graphic = Graphics.FromImage(EmptyBitmap))
        {
            // The metafile constructor needs this device handle, so the handle is released only
            // after the metafile exists.
            IntPtr replaceHdc = graphic.GetHdc();
            GraphicsUnit m_unit = GraphicsUnit.Pixel;
            RectangleF rect = pImage.GetBounds(ref m_unit);
            MetafileFrameUnit frameUnit = GetMetaFrameUnit(m_unit);
            using (Metafile mf = new Metafile(tempStream, replaceHdc, rect, frameUnit))
            {
                graphic.ReleaseHdc(replaceHdc);
                using (Graphics etgGraph = Graphics.FromImage(mf))
                {
                    // The target rectangle is one unit smaller in width and height than the image
                    // bounds.
                    RectangleF rectNew = new RectangleF(rect.X, rect.Y, rect.Width - 1, rect.Height - 1);
                    etgGraph.DrawImage(pImage, rectNew);
                }
            }
        }
        // Rewound so the caller's hashing and compression start at the first byte of the recorded
        // metafile.
        tempStream.Position = 0;
        return tempStream;
    }
    #endregion

    #region Protected
    /// <summary>
    /// Clone
    /// </summary>
    /// <returns></returns>
    protected override object InternalClone()
    {
        ImageBlip obj = (ImageBlip)base.InternalClone();
        obj.m_arrData = ArrayCopier.CloneArray(m_arrData);

        // The clone gets its own copies of the data array and decoded stream, so closing one
        // record does not affect the other.
        if (m_memImgBlip != null)
        {
            obj.m_memImgBlip = UtilityMethods.GetCloneStream(m_memImgBlip);
            obj.m_memImgBlip.Position = 0;
        }

        if (m_imgBlip != null)
        {
            // The clone's bitmap is decoded again from the cloned stream instead of sharing the
            // source bitmap.
            obj.m_imgBlip = UnitConverter.ConvertToBitmap(obj.m_memImgBlip);
        }

        return obj;
    }

    /// <summary>
    /// Close the image stream
    /// </summary>
    protected override void CloseStream()
    {
        if (m_memImgBlip != null)
        {
            m_memImgBlip.Close();
            m_memImgBlip = null;
        }
    }

    /// <summary>
    /// Release resources
    /// </summary>
    protected override void ReleaseResources()
    {
        try
        {
            // Dispose is only called while the decoded stream is still open.
            if (m_memImgBlip != null)
                Dispose();
        }
        finally
        {
            // Runs in finally, so the base resources are released even if Dispose throws.
            base.ReleaseResources();
        }
    }
    #endregion

    #region Private
    private void ReadBlipData(Stream stream)
    {
        return;
    }

    /// <summary>
    /// Get metafile frame unit
    /// </summary>
    /// <param name="m_unit"></param>
    /// <returns></returns>
    private static MetafileFrameUnit GetMetaFrameUnit(GraphicsUnit m_unit)
    {
        switch (m_unit)
        {
            // World units are recorded as pixels and Display as GDI-compatible units; every other
            // named unit maps to the frame unit of the same name.
            case GraphicsUnit.World:
                {
                    return MetafileFrameUnit.Pixel;
                }
            case GraphicsUnit.Display:
                {
                    return MetafileFrameUnit.GdiCompatible;
                }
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
            // All seven named GraphicsUnit values are handled above, so only a value outside the
            // enum reaches this throw.
            default:
                {
                    throw new Exception();
                }
        }
    }

    /// <summary>
    /// Convert stream to compressed byte array.
    /// </summary>
    /// <param name="stream"></param>
    private byte[] ConvertToByteArray(Stream stream, int iAdditionalSize)
    {
        MemoryStream streamResult = new MemoryStream();

        /* MD5 may be unavailable under a FIPS policy; MACTripleDES is used instead. */
        try
        {
            // The hash reads the stream from its current position to its end; MD5 yields 16 bytes
            // and fills the UID completely.
            MD5 md5 = new MD5CryptoServiceProvider();
            byte[] uid = md5.ComputeHash(stream);
            uid.CopyTo(m_bUID, 0);
        }
        catch (InvalidOperationException)
        {
            // MACTripleDES yields an 8-byte hash, so only the first half of the UID is overwritten
            // in this case.
            var macTripleDes = new MACTripleDES();
            var uid = macTripleDes.ComputeHash(stream);
            uid.CopyTo(m_bUID, 0);
        }

        //Write original size
        m_iOIdRef = (int)stream.Length;

        //Calc compressed size
        DeflateStream comprStream = new DeflateStream(streamResult, CompressionLevel.Best, false);
        // The stream is compressed in 32 KB reads after being rewound, since hashing left it at
        // its end.
        byte[] arrBuff = new byte[32768];

        stream.Position = 0;
        long iPosition = stream.Length;
        while (true)
        {
            int iTempRead = stream.Read(arrBuff, 0, 32768);
            if (iTempRead <= 0)
                break;
            // The last argument marks the final block: for a 70000-byte stream the reads end at
            // 32768, 65536 and 70000, and only the third is flagged.
            comprStream.Write(arrBuff, 0, iTempRead, (stream.Position + 1 >= iPosition));
        }

        //write compress data
        streamResult.Position = 0;
        // The record length is set to the extra size passed in, here 0, until Serialize counts the
        // real total.
        m_iLength = iAdditionalSize;
        // The compressed length is stored in the field Serialize writes just before the
        // compression byte.
        m_sizeOriginal = (int)streamResult.Length;
        byte[] arrResult = new byte[streamResult.Length];
        streamResult.Position = 0;
        streamResult.Read(arrResult, 0, (int)streamResult.Length);
        return arrResult;
    }
    #endregion

    #endregion

}
