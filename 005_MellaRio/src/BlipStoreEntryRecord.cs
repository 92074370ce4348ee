using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;

/// <summary>
/// Class BlipStoreEntryRecord.
/// </summary>
/// <seealso cref="BiffRecord" />
[System.CLSCompliant(false)]
[MsoRecordAttribute(MellaRio.Core.Parser.Biff_Records.MsoDrawing.MsoRecords.msofbtBSE)]
internal class BlipStoreEntryRecord : BiffRecord
{
	/// <summary>
	/// Initializes a new instance of the <see cref="BlipStoreEntryRecord" /> class.
	/// </summary>
	/// <param name="parent">The parent.</param>
	public BlipStoreEntryRecord(BiffRecord parent) : base(parent)
	{
        m_strName = string.Empty;
	}
    /// <summary>
    /// Initializes a new instance of the <see cref="BlipStoreEntryRecord" /> class.
    /// </summary>
    /// <param name="parent">The parent.</param>
    /// <param name="dataBuffer">The data buffer.</param>
    /// <param name="iOffset">The i offset.</param>
    public BlipStoreEntryRecord(BiffRecord parent, byte[] dataBuffer, int iOffset) :
        base(parent, dataBuffer, iOffset)
    {
        m_strName = string.Empty;
    }

    /// <summary>
    /// Gets or sets the Win32 blip type.
    /// </summary>
    /// <value>The Win32 blip type.</value>
    /// <returns>Byte.</returns>
    public byte Win32BlipType
    {
        get { return m_btWin32; }
        set { m_btWin32 = value; }
    }

    /// <summary>
    /// Gets or sets the Mac blip type.
    /// </summary>
    /// <value>The Mac blip type.</value>
    /// <returns>Byte.</returns>
    public byte MacBlipType
    {
        get { return m_btMac; }
        set { m_btMac = value; }
    }

    /// <summary>
    /// Gets or sets the name of the blip.
    /// </summary>
    /// <value>The name of the blip.</value>
    /// <returns>String.</returns>
    public string BlipName
    {
        get { return m_strName; }
        set
        {
            m_strName = value;
            // The name length is kept as a character count truncated to a byte. Names longer than
            // 255 characters wrap, for example 300 becomes 44.
            m_btNameLength =
            (byte) ((m_strName != null) ? m_strName.Length : 0);
        }
    }

    /// <summary>
    /// Gets or sets the size.
    /// </summary>
    /// <value>The size.</value>
    /// <returns>UInt32.</returns>
    public uint Size
    {
        get { return m_uiCb; }
        set { m_uiCb = value; }
    }

    /// <summary>
    /// Gets or sets the reference count.
    /// </summary>
    /// <value>The reference count.</value>
    /// <returns>UInt32.</returns>
    public uint RefCount
    {
        get { return m_uiReference; }
        set { m_uiReference = value; }
    }

    /// <summary>
    /// Gets the offset.
    /// </summary>
    /// <value>The offset.</value>
    /// <returns>UInt32.</returns>
    public uint Offset
    {
        get { return m_uiOffset; }
        set { m_uiOffset = value; }
    }

    /// <summary>
    /// Gets or sets the usage.
    /// </summary>
    /// <value>The usage.</value>
    /// <returns>Type: MsoBlipUsage.</returns>
    public MellaRio.Core.Parser.Biff_Records.MsoDrawing.MsoBlipUsage Usage
    {
        get { return (MellaRio.Core.Parser.Biff_Records.MsoDrawing.MsoBlipUsage) m_btUsage; }
        set { m_btUsage = (byte) value; }
    }

    /// <summary>
    /// Gets the length of the name.
    /// </summary>
    /// <value>The length of the name.</value>
    /// <returns>Byte.</returns>
    public byte NameLength
    {
        get { return m_btNameLength; }
    }

    /// <summary>
    /// Gets the trailer byte.
    /// </summary>
    /// <value>The trailer byte.</value>
    /// <returns>Byte.</returns>
    public byte TrailerByte
    {
        get { return m_bPad; }
    }

    /// <summary>
    /// Gets or sets the type of the blip.
    /// </summary>
    /// <value>The type of the blip.</value>
    /// <returns>Type: MsoBlipType.</returns>
    public MellaRio.Core.Parser.Biff_Records.MsoDrawing.MsoBlipType BlipType
    {
        get { return (MellaRio.Core.Parser.Biff_Records.MsoDrawing.MsoBlipType) Instance; }
        set { Instance = (int) value; }
    }

    /// <summary>
    /// Gets or sets the blip data.
    /// </summary>
    /// <value>The blip data.</value>
    /// <returns>Type: BlipPayload.</returns>
    public BlipPayload BlipData
    {
        get { return m_blip as BlipPayload; }
        set { m_blip = value as BiffRecord; }
    }

    /// <summary>
    /// Gets the tag byte.
    /// </summary>
    /// <value>The tag byte.</value>
    /// <returns>Byte.</returns>
    public byte TagByte
    {
        get { return m_btFlag; }
    }

    /// <summary>
    /// Gets or sets the label.
    /// </summary>
    /// <value>The label.</value>
    /// <returns>String.</returns>
    public string Label
    {
        get { return m_strFileName; }
        set { m_strFileName = value; }
    }

    /// <summary>
    /// Gets a value indicating whether the record is complete.
    /// </summary>
    /// <value>Always <c>true</c>.</value>
    public override bool IsComplete
    {
        get { return true; }
    }

    /// <summary>
    /// Gets or sets the padding value.
    /// </summary>
    /// <value>The padding value.</value>
    /// <returns>Int32.</returns>
    public int PaddingInt
    {
        get { return m_iSize; }
        set { m_iSize = value; }
    }

    /// <summary>
    /// Writes the record data to the stream.
    /// </summary>
    /// <param name="stream">The stream.</param>
    /// <param name="iPosition">The position.</param>
    /// <param name="arrModify">The raw modify.</param>
    /// <param name="arrRecords">The raw records.</param>
    public override void WriteRecordData(Stream stream, int iPosition,
        List<int> arrModify, List<List<MellaRio.Core.Parser.Biff_Records.BiffRecordRaw>> arrRecords)
    {
        long pos;

        // Size and name length are reset before writing, so the name is only written when BlipName
        // was never set on this path. The size field is written as zero here and patched once the
        // blip length is known.
        m_uiCb = 0;
        m_btNameLength = 0;

        // The fixed header counts as 0x24 bytes: the two type bytes, 18 skipped bytes, three
        // 4-byte values and four single bytes. The name and the blip bytes are added to this.
        m_iLength = 0x24;
        stream.WriteByte(m_btWin32);
        stream.WriteByte(m_btMac);
        stream.Position += 18;

        // This remembers where the size field starts, so it can be overwritten after the blip has
        // been written.
        pos = stream.Position;

        BiffRecord.Write(stream, m_uiCb);
        BiffRecord.Write(stream, m_uiReference);
        BiffRecord.Write(stream, m_uiOffset);
        stream.WriteByte(m_btUsage);
        stream.WriteByte(m_btNameLength);
        stream.WriteByte(m_btFlag);
        stream.WriteByte(m_bPad);

        if (m_btNameLength > 0)
        {
            // Encoding.Unicode writes two bytes per character, so the bytes written are twice
            // NameLength.
            byte[] arrName = Encoding.Unicode.GetBytes(m_strName);
            int iNameLength = arrName.Length;
            stream.Write(arrName, 0, iNameLength);
            m_iLength += iNameLength;
        }

        if (m_blip != null)
        {
            long position = stream.Position;
            m_blip.UpdateBuffer(stream);

            // The size is the number of bytes the blip actually wrote. For example, a blip that
            // moves the stream from 100 to 1,100 gives a size of 1,000.
            m_uiCb = (uint) (stream.Position - position);
            m_iLength += (int) m_uiCb;

            // This seeks back, overwrites the placeholder size, and then restores the end position
            // so later records follow the blip. The stream must be seekable.
            position = stream.Position;
            stream.Position = pos;
            BiffRecord.Write(stream, m_uiCb);
            stream.Position = position;
        }
    }

    /// <summary>
    /// Reads the record data from the stream.
    /// </summary>
    /// <param name="stream">The stream.</param>
    public override void ReadRecordData(Stream stream)
    {
        m_btWin32 = (byte) stream.ReadByte();
        m_btMac = (byte) stream.ReadByte();
        // These 18 bytes are skipped when reading and are not kept. On write they are skipped with
        // Position and not overwritten.
        stream.Position += 18;

        m_uiCb = BiffRecord.ReadUInt32(stream);
        m_uiReference = BiffRecord.ReadUInt32(stream);
        m_uiOffset = BiffRecord.ReadUInt32(stream);
        m_btUsage = (byte) stream.ReadByte();
        m_btNameLength = (byte) stream.ReadByte();
        m_btFlag = (byte) stream.ReadByte();
        m_bPad = (byte) stream.ReadByte();

        // This mirrors the fixed header length used on write. When the header plus the name fills
        // the whole record, no blip follows.
        int iLength = 0x24;

        if (m_btNameLength > 0)
        {
            // The name length byte is used here directly as a byte count, while on write it counts
            // characters.
            byte[] arrName = new byte[m_btNameLength];
            stream.Read(arrName, 0, m_btNameLength);
            m_strName = Encoding.Unicode.GetString(arrName, 0, arrName.Length);
            iLength += m_btNameLength;
        }

        // The entry carries no embedded blip when the record length equals the header plus the
        // name.
        if (iLength == m_iLength)
        {
            m_blip = null;
        }
        else if (Array.IndexOf(m_arrMetafile, BlipType) != -1)
        {
            m_blip = new BlipRecord(this, stream);
        }
        else if (Array.IndexOf(m_arrUnsMetafile, BlipType) != -1)
        {
            m_blip = new BitmapBlipRecord(this, stream);
        }
    }

    /// <summary>
    /// Converts the blip type to an image format.
    /// </summary>
    /// <param name="recType">Type of the record.</param>
    /// <returns>ImageFormat.</returns>
    public static ImageFormat ToImageFormat(MellaRio.Core.Parser.Biff_Records.MsoDrawing.MsoBlipType recType)
    {
        switch (recType)
        {
            case MellaRio.Core.Parser.Biff_Records.MsoDrawing.MsoBlipType.msoblipEMF:
                return System.Drawing.Imaging.ImageFormat.Emf;
            case MellaRio.Core.Parser.Biff_Records.MsoDrawing.MsoBlipType.msoblipJPEG:
                return System.Drawing.Imaging.ImageFormat.Jpeg;
            case MellaRio.Core.Parser.Biff_Records.MsoDrawing.MsoBlipType.msoblipWMF:
                return System.Drawing.Imaging.ImageFormat.Wmf;
            case MellaRio.Core.Parser.Biff_Records.MsoDrawing.MsoBlipType.msoblipDIB:
                return System.Drawing.Imaging.ImageFormat.Bmp;
            case MellaRio.Core.Parser.Biff_Records.MsoDrawing.MsoBlipType.msoblipPNG:
                return System.Drawing.Imaging.ImageFormat.Png;
        }
        // Types not listed, including PICT, map to PNG.
        return System.Drawing.Imaging.ImageFormat.Png;
    }

    /// <summary>
    /// Clones this instance together with its blip.
    /// </summary>
    /// <returns>BlipStoreEntryRecord.</returns>
    protected override object Clone()
    {
        // The blip is cloned with the copy as its new parent, so the two entries do not share one
        // blip object.
        BlipStoreEntryRecord dbs = (BlipStoreEntryRecord)base.Clone();

        if (m_blip != null)
            dbs.m_blip = m_blip.Clone(dbs);

        return dbs;
    }
    #region Fields

    private byte m_btWin32;
    private byte m_btMac;
    private uint m_uiCb;
    private uint m_uiReference;
    private uint m_uiOffset;
    private byte m_btUsage;
    private byte m_btNameLength;
    private byte m_btFlag;
    private byte m_bPad;
    private string m_strName;
    private BiffRecord m_blip;
    private int m_iSize;
    private string m_strFileName;

    private static readonly MellaRio.Core.Parser.Biff_Records.MsoDrawing.MsoBlipType[] m_arrMetafile =
        new MellaRio.Core.Parser.Biff_Records.MsoDrawing.MsoBlipType[]
        {
            MellaRio.Core.Parser.Biff_Records.MsoDrawing.MsoBlipType.msoblipDIB,
            MellaRio.Core.Parser.Biff_Records.MsoDrawing.MsoBlipType.msoblipPNG,
            MellaRio.Core.Parser.Biff_Records.MsoDrawing.MsoBlipType.msoblipJPEG,
        };
    private static readonly MellaRio.Core.Parser.Biff_Records.MsoDrawing.MsoBlipType[] m_arrUnsMetafile =
        new MellaRio.Core.Parser.Biff_Records.MsoDrawing.MsoBlipType[]
        {
            MellaRio.Core.Parser.Biff_Records.MsoDrawing.MsoBlipType.msoblipEMF,
            MellaRio.Core.Parser.Biff_Records.MsoDrawing.MsoBlipType.msoblipPICT,
            MellaRio.Core.Parser.Biff_Records.MsoDrawing.MsoBlipType.msoblipWMF,
        };

    #endregion
}
