using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Drawing.Imaging;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;

/// <summary>The record specifies the BLIP</summary>
[ClientTextbox(MsoRecords.msofbtBSE), CLSCompliant(false)]
internal partial class BlipStoreEntry : MsoRecord
{

    /// <summary>Creates a new instance of BlipStoreEntry Record</summary>
    public BlipStoreEntry(MsoRecord previous) : base(previous) {m_strName = string.Empty;}

    /// <summary>Creates a new instance of BlipStoreEntry Record</summary>
    public BlipStoreEntry(MsoRecord previous, byte[] data, int offset) : base(previous, data, offset) { m_strName = string.Empty; }

    static BlipStoreEntry()
    {
        // These two lists decide which blip record class ReadFrom uses for the embedded picture.
        s_bitmapBlipTypes = new MsoBlipType[] { MsoBlipType.msoblipDIB, MsoBlipType.msoblipPNG, MsoBlipType.msoblipJPEG };
        s_metafileBlipTypes = new MsoBlipType[] { MsoBlipType.msoblipEMF, MsoBlipType.msoblipPICT, MsoBlipType.msoblipWMF };
    }
    #region Properies

    /// <summary>Gets or sets the Windows blip type of BlipStoreEntry Record </summary>
    public byte Win32Type
    {get { return m_btWin32;}set { m_btWin32 = value;}}
    /// <summary>Gets or sets the Mac OS blip type of BlipStoreEntry Record </summary>
    public byte MacType
    {get { return m_btMacOS;}set { m_btMacOS = value;}}
    /// <summary>Gets or sets the name of BlipStoreEntry Record </summary>
    public string Name
    {
        get { return m_strName; }
        set
        {
            m_strName = value;
            // The byte cast keeps only the low 8 bits of the length, so a 300-character name is
            // stored as 44. A null name gives 0.
            m_btNameLength = value != null ? (byte)m_strName.Length : (byte)0;
        }
    }
    /// <summary>Gets or sets the size of the embedded blip </summary>
    public uint DataSize
    {get { return m_uiSize;}set { m_uiSize = value;}}
    /// <summary>Gets or sets the reference count </summary>
    public uint ReferenceCount
    {get { return m_uiRefCount;}set { m_uiRefCount = value;}}
    /// <summary>Gets or sets the offset in the delay stream </summary>
    public uint StreamOffset
    {get { return m_uiDelayOffset;}set { m_uiDelayOffset = value;}}
    /// <summary>Gets or sets the usage of the blip </summary>
    public MsoBlipUsage Usage
    {get { return (MsoBlipUsage)m_btUsage;}set { m_btUsage = (byte)value;}}
    /// <summary>Gets the length of the name </summary>
    public byte NameLength
    {get { return m_btNameLength;}}
    /// <summary>Gets the flags of BlipStoreEntry Record </summary>
    public byte Flags
    {get { return m_btFlags;}}
    /// <summary>Gets the reserved byte of BlipStoreEntry Record </summary>
    public byte Reserved
    {get { return m_btReserved;}}
    /// <summary>Gets or sets the blip type of BlipStoreEntry Record </summary>
    public MsoBlipType BlipType
    {get { return (MsoBlipType) Instance; }set { Instance = (int)value; }}
    /// <summary>Gets or sets the embedded BLIP </summary>
    public BlipContent BlipRecord
    {get { return m_decoratedRecord as BlipContent; }set { m_decoratedRecord = value as MsoRecord; }}
 #endregion
    #region Impelmentation of abstract base class methods
    /// <summary>
    /// Checks whether MSORecord has child Records
    /// </summary>
    /// <returns>true - Can have; false - Cannot have Child Records</returns>
    public override bool HasContent
    {
        // Always true, because the entry may carry an embedded blip record.
        get { return true; }
    }
    #endregion
    #region Properties
    /// <summary>
    /// Gets or sets the blip index.
    /// </summary>
    public int BlipIndex
    {
        get { return m_iBlipIndex; }
        set { m_iBlipIndex = value; }
    }
    /// <summary>
    /// Path of the linked file.
    /// </summary>
    public string LinkPath
    {
        get { return m_strLinkPath; }
        set { m_strLinkPath = value; }
    }
 #endregion
    /// <summary>
    /// Saves MsoRecord into stream. Stream position must be set at the beginning of the record.
    /// </summary>
    /// <param name="stream">Stream to save record into.</param>
    /// <param name="iMaxRecordSize">Maximum size of drawing record (if differs from file max size on chart sheets)</param>
    /// <param name="breachRecordIdx">Indices of break records</param>
    /// <param name="delayedRecords">some delayed records</param>
    public override void WriteTo(Stream stream, int iMaxRecordSize, List<int> breachRecordIdx, List<List<BiffRecordRaw>> delayedRecords)
    {
        // Size and name length are reset before writing. The name length is always written as
        // zero, so no name bytes follow the 36-byte header; the size is patched later if a blip is
        // saved.
        m_uiSize = 0;
        m_btNameLength = 0;
        // 0x24 is the 36-byte fixed header. The saved blip's byte count is added to it below.
        m_iLength = 0x24;

        stream.WriteByte(m_btWin32);
        stream.WriteByte(m_btMacOS);
        // These 18 bytes are skipped, not written, so whatever the stream already holds there
        // stays.
        stream.Position += 18;
        // Remember where the size field starts so it can be rewritten once the blip's real size is
        // known.
        var preSize = stream.Position;
        MsoRecord.WriteUInt32(stream, m_uiSize);
        MsoRecord.WriteUInt32(stream, m_uiRefCount);
        MsoRecord.WriteUInt32(stream, m_uiDelayOffset);

        stream.WriteByte(m_btUsage);

        stream.WriteByte(m_btNameLength);

        stream.WriteByte(m_btFlags);
        stream.WriteByte(m_btReserved);

        if (m_decoratedRecord != null)
        {
            // Measure the blip by the stream advance. For example, a blip that saves 1000 bytes
            // gives a size of 1000 and a record length of 36 + 1000 = 1036.
            var currentPos = stream.Position;
            m_decoratedRecord.Save(stream);
            m_uiSize = (uint)(stream.Position - currentPos);
            m_iLength += (int)m_uiSize;

            currentPos = stream.Position;
            // Go back to the size field, write the measured size, then return to the end so later
            // records follow the blip.
            stream.Position = preSize;
            MsoRecord.WriteUInt32(stream, m_uiSize);
            stream.Position = currentPos;
        }
    }
    /// <summary>
    /// Reads MsoRecord from stream. Stream position must be set at the beginning of the record.
    /// </summary>
    /// <param name="stream">Stream to read Record from.</param>
    public override void ReadFrom(Stream stream)
    {
        m_btWin32 = (byte)stream.ReadByte();
        m_btMacOS = (byte)stream.ReadByte();
        // Skips the same 18 bytes that WriteTo leaves untouched.
        stream.Position += 18;
        m_uiSize = MsoRecord.ReadUInt32(stream);
        m_uiRefCount = MsoRecord.ReadUInt32(stream);
        m_uiDelayOffset = MsoRecord.ReadUInt32(stream);

        m_btUsage = (byte)stream.ReadByte();

        m_btNameLength = (byte)stream.ReadByte();

        m_btFlags = (byte)stream.ReadByte();
        m_btReserved = (byte)stream.ReadByte();

        // The fixed header is 36 bytes, the same as 0x24 in WriteTo.
        var readSize = 36;
        if (m_btNameLength > 0)
        {
            var fileNameBytes = new byte[m_btNameLength];
            stream.Read(fileNameBytes, 0, m_btNameLength);
            // The name length counts bytes, and they are decoded as UTF-16, so 10 bytes give 5
            // characters.
            m_strName = Encoding.Unicode.GetString(fileNameBytes, 0, fileNameBytes.Length);
            readSize += m_btNameLength;
        }

        // If the record holds only the header and name, there is no embedded blip.
        if (readSize == m_iLength)
        {
            m_decoratedRecord = null;
            return;
        }
        // Bitmap types are read as compressed blips and metafile types as uncompressed ones. Any
        // other type leaves the decorated record unchanged.
        if (Array.IndexOf(s_bitmapBlipTypes, BlipType) != -1)
        {
            m_decoratedRecord = new CompressedBlipRecord(this, stream);
            return;
        }
        if (Array.IndexOf(s_metafileBlipTypes, BlipType) != -1)
        {
            m_decoratedRecord = new UncompressedBlipRecord(this, stream);
        }
    }
    /// <summary>
    /// Converts Blip Type to Image format
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public static ImageFormat ToImageFormat(MsoBlipType type)
    {
        switch (type)
        {
            case MsoBlipType.msoblipEMF:
                {
                    return ImageFormat.Emf;
                }
            case MsoBlipType.msoblipJPEG:
                {
                    return ImageFormat.Jpeg;
                }
            case MsoBlipType.msoblipWMF:
                {
                    return ImageFormat.Wmf;
                }
            case MsoBlipType.msoblipDIB:
                {
                    return ImageFormat.Bmp;
                }
            // PICT, PNG and any unlisted type all map to PNG.
            case MsoBlipType.msoblipPICT:
            case MsoBlipType.msoblipPNG:
            default:
                {
                    return ImageFormat.Png;
                }

        }
    }

    #region CloneMembers
    /// <summary>
    /// Cloning data members.
    /// </summary>
    /// <returns></returns>
protected override object CloneMembers()        {
        var bstore = (BlipStoreEntry) base.CloneMembers();
        if (m_decoratedRecord != null)
        {
            // The embedded blip is cloned with the new entry as its parent, so the copy does not
            // share it with the source.
            bstore.m_decoratedRecord = m_decoratedRecord.Clone(bstore);
        }
        return bstore;
    }

 #endregion CloneMembers
}
