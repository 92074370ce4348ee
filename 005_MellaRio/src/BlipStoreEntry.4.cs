/*
 * Holds one blip store entry: a fixed header of type bytes, size, offset, reference count and four
 * single-byte fields, an optional UTF-16 name, and an optional nested blip record. ReadBody
 * compares the bytes it has consumed with the record length in m_iLength to decide whether blip
 * data follows, then builds a BitmapBlip or MetafileBlip according to BlipType. WriteBody emits
 * the same header, lets the nested blip write itself, and seeks back to patch the size field with
 * the blip's byte count.
 */
using System;
using System.Text;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Collections.Generic;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;

/// <summary>
/// Blip Store Entry.
/// </summary>
[MsoRecordAttribute(MellaRio.Core.Parser.Biff_Records.MsoDrawing.MsoRecords.msofbtBSE)]
[CLSCompliant(false)]
internal class BlipStoreEntry : MsoRecord
{
    private byte m_win32Type;
    private byte m_macOsType;
    private uint m_size;
    private uint m_fileOffset;
    private uint m_referenceCount;
    private byte m_usage;
    private byte m_nameLength;
    private byte m_tag;
    private byte m_flags;
    private string m_strName;
    /// <summary>
    /// Nested blip record; ReadBody fills it only when BlipType is in one of the two static type
    /// arrays.
    /// </summary>
    private MsoRecord m_blipData;
    private int m_resourceIndex;
    private string m_fileLink;

    #region Methods
    /// <summary>
    /// Name starts as an empty string rather than null.
    /// </summary>
    public BlipStoreEntry(MsoRecord parent)
        : base(parent)
    {
        m_strName = string.Empty;
    }

    public BlipStoreEntry(MsoRecord parent, byte[] arrData, int iStart)
        : base(parent, arrData, iStart)
    {
        m_strName = string.Empty;
    }
    #endregion

    #region Properties

    [CLSCompliant(false)]
    public byte Win32Type
    {
        get { return m_win32Type; }
        set { m_win32Type = value; }
    }

    [CLSCompliant(false)]
    public byte MacOsType
    {
        get { return m_macOsType; }
        set { m_macOsType = value; }
    }

    [CLSCompliant(false)]
    public string Name
    {
        get { return m_strName; }
        set
        {
            this.m_strName = value;
            // The character count is cast to byte, which keeps only the low eight bits: a
            // 300-character name stores 44, and null stores 0.
            this.m_nameLength = (byte)((value == null) ? 0 : m_strName.Length);
        }
    }

    [CLSCompliant(false)]
    public uint Size
    {
        get { return m_size; }
        set { m_size = value; }
    }

    [CLSCompliant(false)]
    public uint FileOffset
    {
        get { return m_fileOffset; }
        set { m_fileOffset = value; }
    }

    [CLSCompliant(false)]
    public uint ReferenceCount
    {
        get { return m_referenceCount; }
        set { m_referenceCount = value; }
    }

    [CLSCompliant(false)]
    public MellaRio.Core.Parser.Biff_Records.MsoDrawing.MsoBlipUsage Usage
    {
        get { return (MsoBlipUsage)m_usage; }
        set { m_usage = (byte)value; }
    }

    [CLSCompliant(false)]
    public byte NameLength
    {
        get { return m_nameLength; }
    }

    [CLSCompliant(false)]
    public byte Tag
    {
        get { return m_tag; }
    }

    [CLSCompliant(false)]
    public byte Flags
    {
        get { return m_flags; }
    }

    [CLSCompliant(false)]
    public MellaRio.Core.Parser.Biff_Records.MsoDrawing.MsoBlipType BlipType
    {
        get { return (MellaRio.Core.Parser.Biff_Records.MsoDrawing.MsoBlipType)fbw(); }
        set { fbx((int)value); }
    }

    [CLSCompliant(false)]
    public BlipContent BlipData
    {
        // With the as-casts, the getter returns null when the stored record is not a BlipContent,
        // and the setter stores null for a value that is not an MsoRecord.
        get { return (object)m_blipData as BlipContent; }
        set { this.m_blipData = (object)value as MsoRecord; }
    }

    [CLSCompliant(false)]
    public override bool IsValid()
    {
        return true;
    }

    [CLSCompliant(false)]
    public int ResourceIndex
    {
        get { return m_resourceIndex; }
        set { m_resourceIndex = value; }
    }

    [CLSCompliant(false)]
    public string FileLink
    {
        get { return m_fileLink; }
        set { m_fileLink = value; }
    }
    #endregion

    #region Override Methods
    public override void WriteBody(Stream iStream, int iStreamPos, List<int> arrRecordPos, List<List<BiffRecordRaw>> arrContinueRecords)
    {
        // Zeroed so that a placeholder is written at sizePos; it is patched below once the blip's
        // length is known, and stays 0 when there is no blip.
        this.m_size = 0;
        this.m_nameLength = 0;

        // 36 adds up the header: two type bytes, 18 skipped bytes, three uint fields of four bytes
        // each, and four single bytes.
        m_iLength = 36;
        iStream.WriteByte(m_win32Type);
        iStream.WriteByte(m_macOsType);
        // These 18 bytes are stepped over by moving Position, not written; ReadBody skips the same
        // 18.
        iStream.Position += 18;

        long sizePos = iStream.Position;
        MsoRecord.fbz(iStream, m_size);
        MsoRecord.fbz(iStream, m_fileOffset);
        MsoRecord.fbz(iStream, m_referenceCount);

        iStream.WriteByte(m_usage);
        iStream.WriteByte(m_nameLength);
        iStream.WriteByte(m_tag);
        iStream.WriteByte(m_flags);

        if (this.m_nameLength > 0)
        {
            byte[] arrData = Encoding.Unicode.GetBytes(this.m_strName);
            int iStrLength = arrData.Length;
            iStream.Write(arrData, 0, iStrLength);

            m_iLength += iStrLength;
        }

        if (m_blipData != null)
        {
            long iDataPos = iStream.Position;
            m_blipData.__ne7f6c011776e8db7cd330b54(iStream);
            // The blip's size is how far the stream moved while it wrote itself: for example,
            // starting at 100 and ending at 1100 gives 1000, which is also added to the record
            // length.
            m_size = (uint)(iStream.Position - iDataPos);
            m_iLength += (int)m_size;

            iDataPos = iStream.Position;
            // Seek back to the size field to overwrite the placeholder, then restore the position
            // so that later writes continue after the blip data.
            iStream.Position = sizePos;

            MsoRecord.fbz(iStream, m_size);
            iStream.Position = iDataPos;
        }
    }

    public override void ReadBody(Stream iStorage)
    {
        this.m_win32Type = (byte)iStorage.ReadByte();
        this.m_macOsType = (byte)iStorage.ReadByte();
        iStorage.Position += 18;

        this.m_size = MsoRecord.fcd(iStorage);
        this.m_fileOffset = MsoRecord.fcd(iStorage);
        this.m_referenceCount = MsoRecord.fcd(iStorage);

        this.m_usage = (byte)iStorage.ReadByte();
        this.m_nameLength = (byte)iStorage.ReadByte();
        this.m_tag = (byte)iStorage.ReadByte();
        this.m_flags = (byte)iStorage.ReadByte();

        int iLength = 36;

        if (m_nameLength > 0)
        {
            // The name is read as m_nameLength bytes and decoded as UTF-16, so 8 bytes yield a
            // 4-character name.
            byte[] arrData = new byte[this.m_nameLength];
            iStorage.Read(arrData, 0, this.m_nameLength);

            m_strName = Encoding.Unicode.GetString(arrData, 0, arrData.Length);
            iLength += this.m_nameLength;
        }

        // When the header and name fill the whole record length, no blip follows.
        if (iLength == m_iLength)
        {
            m_blipData = null;
            return;
        }

        // DIB, PNG and JPEG are parsed as BitmapBlip, and EMF, PICT and WMF as MetafileBlip, from
        // the current stream position; any other type leaves m_blipData unchanged.
        if (Array.IndexOf(MsoBlipTypeArray_External, BlipType) != -1)
        {
            m_blipData = new BitmapBlip((MsoRecord)this, iStorage);
        }
        else
            if (Array.IndexOf(MsoBlipTypeArray_LinkFile, BlipType) != -1)
            {
                m_blipData = new MetafileBlip((MsoRecord)this, iStorage);
            }
    }


    protected override object __nef2d127de37b942baad06145()
    {
        // When a blip is present, the copy's blip field is replaced by what
        // __n6b86b273ff34fce19d6b804e returns for the original blip with the copy as parent.
        BlipStoreEntry retValue = (BlipStoreEntry)(base.__nef2d127de37b942baad06145());
        if(m_blipData != null)
            retValue.m_blipData = m_blipData.__n6b86b273ff34fce19d6b804e((MsoRecord)retValue);
        return retValue;
    }


    #endregion

    #region Methods
    /// <summary>
    /// EMF, JPEG, WMF and DIB get their own formats; every other type, PNG and PICT included, falls
    /// back to Png.
    /// </summary>
    public static ImageFormat ToImageFormat(MellaRio.Core.Parser.Biff_Records.MsoDrawing.MsoBlipType BlipType)
    {
        switch(BlipType)
        {
            case MellaRio.Core.Parser.Biff_Records.MsoDrawing.MsoBlipType.msoblipEMF:
                return System.Drawing.Imaging.ImageFormat.Emf;
            case MellaRio.Core.Parser.Biff_Records.MsoDrawing.MsoBlipType.msoblipJPEG:
                return System.Drawing.Imaging.ImageFormat.Jpeg;
            case MellaRio.Core.Parser.Biff_Records.MsoDrawing.MsoBlipType.msoblipWMF:
                return System.Drawing.Imaging.ImageFormat.Wmf;
            case MellaRio.Core.Parser.Biff_Records.MsoDrawing.MsoBlipType.msoblipDIB:
                return System.Drawing.Imaging.ImageFormat.Bmp;
            default:
                return System.Drawing.Imaging.ImageFormat.Png;
        }
    }
    #endregion

    #region Static Fields
    static MellaRio.Core.Parser.Biff_Records.MsoDrawing.MsoBlipType[] MsoBlipTypeArray_External = 
        new MellaRio.Core.Parser.Biff_Records.MsoDrawing.MsoBlipType[] {
								   MellaRio.Core.Parser.Biff_Records.MsoDrawing.MsoBlipType.msoblipDIB,
								   MellaRio.Core.Parser.Biff_Records.MsoDrawing.MsoBlipType.msoblipPNG,
								   MellaRio.Core.Parser.Biff_Records.MsoDrawing.MsoBlipType.msoblipJPEG
							   };

    /// <summary>
    /// This set is disjoint from the one above, so the order of the two checks in ReadBody does not
    /// change the result.
    /// </summary>
    static MellaRio.Core.Parser.Biff_Records.MsoDrawing.MsoBlipType[] MsoBlipTypeArray_LinkFile = 
        new MellaRio.Core.Parser.Biff_Records.MsoDrawing.MsoBlipType[] {
								   MellaRio.Core.Parser.Biff_Records.MsoDrawing.MsoBlipType.msoblipEMF,
								   MellaRio.Core.Parser.Biff_Records.MsoDrawing.MsoBlipType.msoblipPICT,
								   MellaRio.Core.Parser.Biff_Records.MsoDrawing.MsoBlipType.msoblipWMF
							   };
    #endregion
}
