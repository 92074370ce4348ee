using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Drawing;
using System.Security.Cryptography;
using MellaRio.Core.Parser;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;

/// <summary>
/// Represents an embedded picture record.
/// </summary>
[CLSCompliant(false)]
internal class EmbeddedPicture : RecordBase, IDisposable, IRecordHolder
{
    #region Constructors

    /// <summary>
    /// The public constructor. Initializes the class with
    /// the parent class object.
    /// </summary>
    /// <param name="parentRecord">The parent object</param>
    public EmbeddedPicture(RecordBase parentRecord)
        : base(parentRecord)
    {
        this.uid = new byte[16];
        this.segmentTerminator = 0xFF;  // don't forget!!!
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="EmbeddedPicture"/> class.
    /// </summary>
    /// <param name="parentRecord">The parent object.</param>
    /// <param name="data">The data.</param>
    /// <param name="offset">The offset.</param>
    public EmbeddedPicture(RecordBase parentRecord, byte[] data, int offset)
        : base(parentRecord, data, offset)
    {
        this.uid = new byte[16];
        this.segmentTerminator = 0xFF;  // don't forget!!!
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="EmbeddedPicture"/> class.
    /// </summary>
    /// <param name="parentRecord">The parent object.</param>
    /// <param name="stream">The stream.</param>
    public EmbeddedPicture(RecordBase parentRecord, Stream stream)
        : base(parentRecord, stream, null)
    {
        this.uid = new byte[16];
        this.segmentTerminator = 0xFF;  // don't forget!!!
    }


    #endregion Constructors

    #region Properties
    /// <summary>
    /// Gets/Sets the picture object.
    /// </summary>
    /// <value>Image object</value>
    public Image Picture
    {
        get { return this.image; }
        set
        {
            if (value == null)
                throw new ArgumentNullException("image");

            this.image = value;
            CalculateMD5();
        }
    }

    /// <summary>
    /// Gets/Sets the hash of the picture.
    /// </summary>
    /// <value>Hash bytes</value>
    public byte[] Hash
    {
        get { return this.uid; }
        set
        {
            if (value == null)
                throw new ArgumentNullException("MD5");
            if (value.Length != this.uid.Length)
                throw new ArgumentOutOfRangeException("MD5");

            this.uid = value;
        }
    }
    /// <summary>
    /// Gets/Sets the segment terminator.
    /// </summary>
    /// <value>Terminator byte</value>
    public byte Option
    {
        get { return this.segmentTerminator; }
        set { this.segmentTerminator = value; }
    }

    /// <summary>
    /// Gets/Sets the length of the data in front of the image.
    /// </summary>
    /// <value>The data length.</value>
    public int DataLength
    {
        get { return this.remainSize; }
        set { this.remainSize = value; }
    }

    /// <summary>
    /// Gets a value indicating whether the picture is a device independent bitmap.
    /// </summary>
    /// <returns>
    /// 	<c>true</c> if the picture is a DIB;
    /// otherwise, <c>false</c>.
    /// </returns>
    public bool IsDibImage()
    {
        BlipRecord blip = this.ParentMsoDrawingGroup as BlipRecord;
        return blip.MsoBlipType == MsoBlipType.msoblipDIB;
    }
    #endregion Properties

    #region Public Methods

    public override void Serialize(Stream stream, int from, List<int> cutIndexes, List<List<BiffRecordRaw>> oldSeries)
    {
        if (RecordType == 0)
            RecordType = MsoRecords.msofbtBlipPNG;

        // With ExcelBIFF8 in the separated IMG file, Md5 encoded part
        // and segment terminator should be present. 
        m_iLength = 0;
        stream.Write(this.uid, 0, 16);
        m_iLength += 16;
        stream.WriteByte(this.segmentTerminator);
        m_iLength += 1;

        int begin, end;
        int readed;
        byte[] data;

        begin = IsDibImage() ? 14 : 0;
        MemoryStream imgStream = new MemoryStream();
        this.image.Save(imgStream, BlipRecord.GetMsoBlipImgFormat((this.ParentMsoDrawingGroup as BlipRecord).MsoBlipType));
        imgStream.Position = 0;
        end = (int)imgStream.Length;
        data = new byte[10240];
        imgStream.Position = begin;
        from = begin;

        while (from < end)
        {
            readed = imgStream.Read(data, 0, 10240);

            stream.Write(data, 0, readed);
            from += readed;
        }

        m_iLength += end - begin;
    }

    public override void ParseData(Stream reader)
    {
        if (reader == null)
            throw new ArgumentNullException("stream");

        reader.Read(uid, 0, 16);
        int lengthBeforeB = GetRecordSize(reader) + 16;

        segmentTerminator = (byte)reader.ReadByte();
        lengthBeforeB++;

        remainSize = lengthBeforeB;

        InitializeBinaryData(reader, lengthBeforeB);

        this.image = ImageReader.ConvertFromStream(memoryStream);
    }

    private int GetRecordSize(Stream reader)
    {
        return 0;
    }

    #endregion Public Methods

    #region Private Methods

    protected override object CloneInternal()
    {
        EmbeddedPicture retValue = (EmbeddedPicture)base.CloneInternal();

        if (this.uid != null)
            retValue.uid = ByteArrayUtil.Clone(this.uid);
        if (this.memoryStream != null)
            retValue.memoryStream = UtilityMethods.Clone(this.memoryStream);
        if (this.image != null)
        {
            if (this.memoryStream != null)
                retValue.image = ImageReader.ConvertFromStream(retValue.memoryStream);
            else
                retValue.image = (Image)this.image.Clone();
        }

        return retValue;
    }

    /// <summary>
    /// Initializes the binary data.
    /// </summary>
    /// <param name="stream">The stream.</param>
    /// <param name="offset">The offset.</param>
    private void InitializeBinaryData(Stream stream, int offset)
    {
        if (stream == null)
            throw new ArgumentNullException("data");

        if (this.memoryStream != null)
            this.memoryStream.Close();

        int size = m_iLength - offset;
        bool isDib = IsDibImage();
        int fileSize = size + (isDib ? 14 : 0);
        this.memoryStream = new MemoryStream(size + 14);
        int remain = size;

        if (isDib)
        {
            uint recordSize = RecordBase.ReadUInt32(stream);
            stream.Position = stream.Position - 4;      //Point back

            SerializeBlip(this.memoryStream, fileSize, recordSize, GetSizeOfDifferentStates(stream, offset));
        }

        byte[] buffer = new byte[10240];
        int readed;

        while ((readed = stream.Read(buffer, 0, Math.Min(10240, remain))) > 0)
        {
            this.memoryStream.Write(buffer, 0, readed);
            remain -= readed;
        }

        this.memoryStream.Position = 0;
    }

    private uint GetSizeOfDifferentStates(Stream data, int dataOffset)
    {
        byte[] buffer = new byte[4];

        if (data == null)
            throw new ArgumentNullException("data");

        data.Position += 32;
        data.Read(buffer, 0, 4);
        data.Position -= 32 + 4;

        return BitConverter.ToUInt32(buffer, 0);
    }

    private void CalculateMD5()
    {
        MemoryStream stream = new MemoryStream();

        image.Save(stream, BlipRecord.GetMsoBlipImgFormat(((ParentMsoDrawingGroup as BlipRecord)).MsoBlipType));
        stream.Position = 0;
        try
        {
            MD5CryptoServiceProvider provider = new MD5CryptoServiceProvider();
            provider.ComputeHash(stream).CopyTo(this.uid, 0);
        }
        catch (InvalidOperationException)
        {
            /*FIPS Exception*/
            MACTripleDES provider = new MACTripleDES();	// optional (FIPS Exception)
            provider.ComputeHash(stream).CopyTo(this.uid, 0);
        }
    }

    /// <summary>
    /// Writes the bitmap file header to the stream.
    /// </summary>
    /// <param name="stream">The stream.</param>
    /// <param name="recordID">The total file size.</param>
    /// <param name="recordSize">Size of the record.</param>
    /// <param name="size">The size.</param>
    public static void SerializeBlip
        (MemoryStream stream, int recordID, uint recordSize, uint size)
    {
        // Write header
        byte[] arrHeader = BitConverter.GetBytes(recordID);
        stream.Write(SIGNATURE, 0, SIGNATURE.Length);
        stream.Write(arrHeader, 0, arrHeader.Length);
        stream.Write(IDENTIFIER, 0, IDENTIFIER.Length);
        uint newSize = (uint)(recordSize + 2 + 12 + (size * 4));
        arrHeader = BitConverter.GetBytes(newSize);
        stream.Write(arrHeader, 0, arrHeader.Length);
    }

    protected override void ReleaseStream()
    {
        if (this.memoryStream != null)
        {
            this.memoryStream.Close();
            this.memoryStream = null;
        }
    }

    #endregion Private Methods

    #region Fields

    private byte[] uid;
    private byte segmentTerminator;
    private int remainSize;
    private Image image;
    private MemoryStream memoryStream;

    #endregion Fields

    #region Consts

    private readonly static byte[] SIGNATURE = new byte[] { 0x42, 0x4D };
    private readonly static byte[] IDENTIFIER = new byte[4];

    #endregion Consts
}
