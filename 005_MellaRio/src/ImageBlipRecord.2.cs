/*
 * Holds one picture record of a drawing layer: it turns an Image into a metafile, deflates it and
 * writes it behind a fixed header, and reads such a record back into an Image. Setting Picture
 * runs GetRAWData to record the image as a metafile, then GetStoreData hashes, measures and
 * compresses those bytes, filling hash, dataLength, size and compressedData. SerializeContent
 * writes these fields with the picture's bounds and extent, and sets m_iLength to the bytes
 * written. ParseStructure reads the same layout, uses m_iLength to size the payload, and inflates
 * it into inflatedStream to rebuild the Image.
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

[CLSCompliant(false)]
internal class ImageBlipRecord : MsoRecordBase, IDisposable, ISerializableRecord
{
    /// <summary>
    /// Decoded picture bytes from the last ParseStructure call; DoClone copies it and ReleaseData
    /// closes it.
    /// </summary>
    private Stream inflatedStream;
    /// <summary>
    /// Payload as stored in the record: deflated metafile bytes after a Picture set, or the raw
    /// payload read by ParseStructure.
    /// </summary>
    private byte[] compressedData;
    /// <summary>
    /// 16-byte digest of the uncompressed picture data, written at the head of the record.
    /// </summary>
    private byte[] hash;
    /// <summary>
    /// Length in bytes of the uncompressed picture data.
    /// </summary>
    private int dataLength;
    private Rectangle bounds;
    private Point extent;
    /// <summary>
    /// Length in bytes of the compressed payload.
    /// </summary>
    private int size;
    private MsoBlipCompression compression;
    private MsoBlipFilter blipFilter;
    private Image picture;

    #region Constructors
    /// <summary>
    /// Each constructor starts with a zeroed 16-byte hash, the length the Hash setter enforces, and
    /// no blip filter.
    /// </summary>
    public ImageBlipRecord(MsoRecordBase Parent)
        : base(Parent)
    {
        hash = new byte[0x10];
        blipFilter = MsoBlipFilter.msofilterNone;
    }

    public ImageBlipRecord(MsoRecordBase Parent, byte[] Buffer, int Offset)
        : base(Parent, Buffer, Offset)
    {
        hash = new byte[0x10];
        blipFilter = MsoBlipFilter.msofilterNone;
    }
    public ImageBlipRecord(MsoRecordBase Parent, Stream DataStream)
        : base(Parent, DataStream, (RecordParent)null)
    {
        hash = new byte[0x10];
        blipFilter = MsoBlipFilter.msofilterNone;
    }
    #endregion

    #region Properties
    public Image Picture
    {
        get
        {
            return picture;
        }
        // Takes a non-null Image and re-encodes it at once, so hash, dataLength, size and
        // compressedData match the last picture set.
        set
        {
            if (value == null)
            {
                throw new ArgumentNullException("Image");
            }
            picture = value;

            using (MemoryStream os = GetRAWData(picture))
            // Set RAW data
            {
                compressedData = GetStoreData(os, 0);
                os.Close();
            }

        }
    }
    public byte[] Hash
    {
        get
        {
            return hash;
        }
        // Requires exactly 16 bytes; the array reference is stored, not copied.
        set
        {
            if (value == null)
            {
                throw new ArgumentNullException("UID");
            }
            if (value.Length != hash.Length)
            {
                throw new ArgumentOutOfRangeException("UID");
            }
            hash = value;
        }
    }
    #endregion

    #region Overrides
    /// <summary>
    /// Expects picture and compressedData to be set, through the Picture setter or ParseStructure.
    /// The header is 50 bytes: 16 of hash, eight Int32 values (data length, four bound edges, two
    /// extent values, compressed size), then the compression and filter bytes; the payload follows,
    /// so m_iLength ends as 50 plus the payload length.
    /// </summary>
    public override void SerializeContent(Stream stream, int Offset, List<int> arrPositionOffset, List<List<BiffRecordRaw>> arrData)
    {
        // Bounds are rebuilt from the picture size; a 200x100 picture gives left 0, top 0, right
        // 200, bottom 100.
        bounds.Y = (0);
        bounds.X = (0);
        bounds.Width = picture.Width;
        bounds.Height = picture.Height;


        extent.X = (int)ImageConverter.ConvertToEMU(picture.Width, MeasureUnits.EMU);
        extent.Y = (int)ImageConverter.ConvertToEMU(picture.Height, MeasureUnits.EMU);

        // A record type of 0 means none was given, so the record defaults to an EMF blip with
        // instance 980.
        if (GetRecordType() == 0)
        {
            SetRecordType(MsoRecords.msofbtBlipEMF);
            SetInstance(980);
        }

        // The header always names deflate, the compression GetStoreData applies.
        compression = MsoBlipCompression.msoCompressionDeflate;

        int iWritten = 0;

        stream.Write(hash, 0, hash.Length);
        iWritten += hash.Length;

        WriteValue(stream, dataLength);
        iWritten += 4;

        WriteValue(stream, bounds.Left);
        iWritten += 4;

        WriteValue(stream, bounds.Top);
        iWritten += 4;

        WriteValue(stream, bounds.Right);
        iWritten += 4;

        WriteValue(stream, bounds.Bottom);
        iWritten += 4;

        WriteValue(stream, extent.X);
        iWritten += 4;

        WriteValue(stream, extent.Y);
        iWritten += 4;

        WriteValue(stream, size);
        iWritten += 4;

        stream.WriteByte((byte)compression);
        iWritten++;

        stream.WriteByte((byte)blipFilter);
        iWritten++;

        stream.Write(compressedData, 0, compressedData.Length);
        iWritten += compressedData.Length;
        m_iLength = iWritten;
    }

    /// <summary>
    /// Reads the header in the order SerializeContent writes it; m_iLength must already hold the
    /// record's content length, since the payload size is derived from it.
    /// </summary>
    public override void ParseStructure(Stream stream)
    {
        long iStartPosition = stream.Position;

        stream.Read(hash, 0, 0x10);

        ReadExtra(stream);

        dataLength = ReadValueInt32(stream);

        int left = ReadValueInt32(stream);
        int top = ReadValueInt32(stream);
        int right = ReadValueInt32(stream);
        int bottom = ReadValueInt32(stream);
        bounds = Rectangle.FromLTRB(left, top, right, bottom);

        left = ReadValueInt32(stream);
        top = ReadValueInt32(stream);
        extent = new Point(left, top);

        size = ReadValueInt32(stream);

        compression = (MsoBlipCompression)stream.ReadByte();
        blipFilter = (MsoBlipFilter)stream.ReadByte();

        // Closes any stream left from an earlier parse before replacing it.
        if (inflatedStream != null)
        {
            inflatedStream.Close();
        }
        inflatedStream = new MemoryStream();

        // Skip header
        long iOffset = stream.Position - iStartPosition;

        // The payload is what remains of the record after the header; m_iLength 1050 with the
        // 50-byte header leaves 1000 bytes.
        long iRecordLength = m_iLength - iOffset;

        // Rejects a negative size, or one larger than the bytes left in the stream, before
        // allocating.
        if (iRecordLength < 0 || iRecordLength > stream.Length - stream.Position)
        {
            throw new InvalidDataException("Picture record size is out of range.");
        }

        int iRecordSize = (int)iRecordLength;

        MemoryStream dataBuffer = new MemoryStream(iRecordSize);


        // SetLength makes the buffer's length match, so the read into GetBuffer lands inside it
        // and the copy below gets every byte; the direct read leaves Position at 0.
        dataBuffer.SetLength(iRecordSize);
        stream.Read(dataBuffer.GetBuffer(), 0, iRecordSize);

        compressedData = new byte[dataBuffer.Length];

        dataBuffer.Read(compressedData, 0, (int)dataBuffer.Length);
        // Rewinds after the copy so the inflater reads the payload from its start.
        dataBuffer.Position = 0;

        // A payload not marked deflate is taken as the picture bytes unchanged; a deflated one is
        // inflated in 32 KB chunks until Read returns 0.
        if (compression != MsoBlipCompression.msoCompressionDeflate)
        {
            inflatedStream.Write(compressedData, 0, compressedData.Length);
        }
        else
        {
            InflateStream inflater = new InflateStream(dataBuffer);
            byte[] buffer = new byte[32768];
            int count;

            while ((count = inflater.Read(buffer, 0, buffer.Length)) > 0)
            {
                inflatedStream.Write(buffer, 0, count);
            }
        }
        inflatedStream.Position = 0;
        picture = ImageConverter.ByteToImage(inflatedStream);
        dataBuffer.Close();
    }

    /// <summary>
    /// Read all extra data. Not used in this class - just stub here.
    /// </summary>
    /// <param name="stream"></param>
    private void ReadExtra(Stream stream)
    {
        // Stub method - do nothing
    }

    /// <summary>
    /// Hashes the picture stream, records its length, deflates it and returns the compressed bytes,
    /// also setting size and resetting m_iLength to iRemaining. ComputeHash reads the stream to its
    /// end, which is why the stream is rewound before compressing.
    /// </summary>
    private byte[] GetStoreData(Stream stream, int iRemaining)
    {
        MemoryStream zipStream = new MemoryStream();

        try
        {
            MD5 md5 = new MD5CryptoServiceProvider();
            md5.ComputeHash(stream).CopyTo(hash, 0);
        }
        catch (InvalidOperationException) // using in FIPS environment
        {
            // When MD5 cannot be created, a MACTripleDES value is copied into hash instead.
            MACTripleDES md5 = new MACTripleDES();
            md5.ComputeHash(stream).CopyTo(hash, 0);
        }

        dataLength = (int)stream.Length;

        DeflateStream zStream = new DeflateStream(zipStream, CompressionLevel.Best, false);

        int count = 0;
        const int BUF_SIZE = 32768;
        byte[] buffer = new byte[BUF_SIZE];

        stream.Position = 0;

        long streamLength = stream.Length;

        while (true)
        {
            count = stream.Read(buffer, 0, BUF_SIZE);
            if (count <= 0)
                break;

            // The last argument flags the final chunk, the one whose read reaches the end of the
            // stream.
            zStream.AddBytes(buffer, 0, count, stream.Position + 1 >= streamLength);
        }
        zipStream.Position = 0;

        m_iLength = iRemaining;
        size = (int)zipStream.Length;

        // The compressed bytes are copied out of the memory stream into an array of exactly their
        // length.
        byte[] outputBuffer = new byte[zipStream.Length];
        zipStream.Position = 0;
        zipStream.Read(outputBuffer, 0, (int)zipStream.Length);

        return outputBuffer;
    }



    /// <summary>
    /// Gets Raw data as System.IO.Stream
    /// </summary>
    /// <param name="Image">Image to get data from</param>
    /// <returns>Stream with Image data</returns>
    public static MemoryStream GetRAWData(Image Image)
    {
        // Returns null for a null image; otherwise the returned stream holds a metafile recording
        // of the image, rewound to 0.
        if (Image == null)
            return null;

        MemoryStream stream = new MemoryStream();

        int nHorzInches = Image.Height;
        int nVertInches = Image.Width;

        // A bitmap one pixel larger than the image supplies the device context the Metafile
        // constructor takes as its reference.
        using (Bitmap hMemDC = new Bitmap(nVertInches + 1, nHorzInches + 1))
        using (Graphics graphics1 = Graphics.FromImage(hMemDC))
        {
            IntPtr hDC = graphics1.GetHdc();

            GraphicsUnit gUnit = GraphicsUnit.Pixel;
            // GetBounds reports its unit through gUnit, which GetFrameUnit maps to the metafile
            // frame unit.
            RectangleF ImageBounds = Image.GetBounds(ref gUnit);

            MetafileFrameUnit frameUnit = GetFrameUnit(gUnit);

            // The metafile writes into stream; the device context is released once the metafile
            // exists, pairing the GetHdc call above.
            using (Metafile metafile = new Metafile(stream, hDC, ImageBounds, frameUnit))
            {
                // Release DC
                graphics1.ReleaseHdc(hDC);

                // Get a Graphics object
                using (Graphics graphics = Graphics.FromImage(metafile))
                {
                    RectangleF destRect = new RectangleF(ImageBounds.Left, ImageBounds.Top, ImageBounds.Width - 1, ImageBounds.Height - 1);
                    // Playback the Metafile
                    graphics.DrawImage(Image, destRect);
                }
            }
        }
        stream.Position = 0;
        return stream;
    }

    /// <summary>
    /// Maps a GraphicsUnit to the matching metafile frame unit; World counts as Pixel, Display as
    /// GdiCompatible, and any other unit throws.
    /// </summary>
    static MetafileFrameUnit GetFrameUnit(GraphicsUnit gUnit)
    {
        switch (gUnit)
        {
            case GraphicsUnit.World:
            case GraphicsUnit.Pixel:
                return MetafileFrameUnit.Pixel;
            case GraphicsUnit.Display:
                return MetafileFrameUnit.GdiCompatible;
            case GraphicsUnit.Point:
                return MetafileFrameUnit.Point;
            case GraphicsUnit.Inch:
                return MetafileFrameUnit.Inch;
            case GraphicsUnit.Document:
                return MetafileFrameUnit.Document;
            case GraphicsUnit.Millimeter:
                return MetafileFrameUnit.Millimeter;
            default:
                throw new Exception("Invalid GraphicsUnit");
        }
    }
    #endregion
    #region Clone

    /// <summary>
    /// Deep-copies the payload and the decoded stream so the clone shares no buffers, and rebuilds
    /// its Image from the cloned stream instead of sharing the Image object.
    /// </summary>
    protected override object DoClone()
    {
        ImageBlipRecord objCloned = (ImageBlipRecord)base.DoClone();

        objCloned.compressedData = ArrayCloner.CloneArray(compressedData);

        // Copy original image data stream
        if (inflatedStream != null)
        {
            objCloned.inflatedStream = MellaRio.Core.Spreadsheet.UtilityMethods.CloneStream(inflatedStream);
            objCloned.inflatedStream.Position = 0;
        }

        // replace image with a new one from data stream
        if (picture != null)
        {
            objCloned.picture = ImageConverter.ByteToImage(objCloned.inflatedStream);
        }

        return objCloned;
    }
    #endregion

    #region Dispose

    /// <summary>
    /// Closes and drops the decoded stream; the null check makes repeated calls harmless.
    /// </summary>
    protected override void ReleaseData()
    {
        if (inflatedStream != null)
        {
            inflatedStream.Close();
            inflatedStream = null;
        }
    }

    /// <summary>
    /// Disposes only while a decoded stream is open; the finally block runs the base release even
    /// if Dispose throws.
    /// </summary>
    protected override void ReleaseResources()
    {
        try
        {
            if (inflatedStream != null)
            {
                Dispose();
            }
        }
        finally
        {
            base.ReleaseResources();
        }
    }
    #endregion
}
