/*
 * Two BIFF record classes that map fixed byte layouts onto fields. BookBoolRecord holds one 16-bit
 * value: ParseStructure reads it and InfillInternalData writes it back. BitmapRecord holds a
 * 20-byte header followed by 24-bit pixel rows stored bottom row first. LoadFields decodes the
 * header and wraps the pixels in a Bitmap backed by unmanaged memory that the record keeps.
 * WriteRecord reverses this through ParseImage and InfillData, and bytes beyond MaximumRecordSize
 * are appended after the base write. SetImage replaces the image and releases that memory.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

#region BookBoolRecord

[CLSCompliant(false)]
[BiffRecord(TBIFFRecord.BookBool)]
partial class BookBoolRecord : BiffRecordRaw
{
    /// <summary>
    /// Offset 0 and width 2 match the read in ParseStructure and the write in InfillInternalData.
    /// </summary>
    [BiffField(0, 2)]
    private UInt16 m_save_link_values;

    public UInt16 GetOptionFlags()
    {
        return m_save_link_values;
    }

    public void SetOptionFlags(UInt16 value)
    {
        m_save_link_values = value;
    }

    public override int GetMinimumSize()
    {
        return 2;
    }

    public override int GetDataSize()
    {
        return 2;
    }

    public BookBoolRecord()
    {
    }

    public BookBoolRecord(System.IO.Stream stream, out int recordCode)
        : base(stream, out recordCode)
    {
    }

    public BookBoolRecord(int hotstoreSize)
        : base(hotstoreSize)
    {
    }

    public override void ParseStructure(DataProvider data, int offset, int recordCode, ExcelVersion version)
    {
        m_save_link_values = data.ReadUInt16(offset);
    }

    public override void InfillInternalData(DataProvider data, int offset, ExcelVersion version)
    {
        data.WriteUInt16(offset, m_save_link_values);
        // The record length is fixed at the two bytes just written.
        m_iLength = 0x00000002;
    }
}

#endregion

#region BitmapRecord

/// <summary>
/// Represents BITMAP record.
/// </summary>
[CLSCompliant(false)]
[BiffRecord(TBIFFRecord.Bitmap)]
class BitmapRecord : SharedVariableData
{
    #region Const
    /// <summary>
    /// Pixel data starts at this position plus GetDataOffset(). With the default offset of 12 this
    /// gives byte 20, just past the header.
    /// </summary>
    private const int DATA_POSITION = 8;
    #endregion

    #region Fields
    [BiffField(0, 2)]
    private UInt16 m_cCol = 0x0009;
    [BiffField(2, 2)]
    private UInt16 m_rwMic = 0x0001;
    [BiffField(4, 4, true)]
    private Int32 m_cbOffset;
    /// <summary>
    /// The default value of 12 is what GetDataOffset returns, which places the pixels right after
    /// the 20-byte header.
    /// </summary>
    [BiffField(8, 4, true)]
    private Int32 m_cbSize = 0x0000000C;
    [BiffField(12, 2)]
    private UInt16 m_width;
    [BiffField(14, 2)]
    private UInt16 m_height;
    [BiffField(16, 2)]
    private UInt16 m_cPlanes = 0x0001;
    [BiffField(18, 2)]
    private UInt16 m_cBitsPixel = 0x0018;
    /// <summary>
    /// The image is either built over m_ptr by LoadFields or supplied through SetImage.
    /// </summary>
    private Bitmap m_bitmap;

    /// <summary>
    /// Unmanaged pixel buffer behind the Bitmap made by LoadFields. A Bitmap created from a scan
    /// pointer does not copy the pixels, so this buffer must outlive the image.
    /// </summary>
    private IntPtr m_ptr;
    #endregion

    #region Properties

    public UInt16 GetFormatVersion()
    {
        return m_cCol;
    }

    public void SetFormatVersion(UInt16 value)
    {
        m_cCol = value;
    }

    public UInt16 GetDeviceType()
    {
        return m_rwMic;
    }

    public void SetDeviceType(UInt16 value)
    {
        m_rwMic = value;
    }

    /// <summary>
    /// The size of the BMP file in bytes.
    /// </summary>
    public Int32 GetTotalSize()
    {
        return m_cbOffset;
    }

    public void SetTotalSize(Int32 value)
    {
        m_cbOffset = value;
    }

    /// <summary>
    /// The offset of the data from the beginning of the BMP file.
    /// </summary>
    public Int32 GetDataOffset()
    {
        return m_cbSize;
    }

    public void SetDataOffset(Int32 value)
    {
        m_cbSize = value;
    }

    /// <summary>
    /// Specifies the width of the image in pixels.
    /// </summary>
    public UInt16 GetWidth()
    {
        return m_width;
    }

    public void SetWidth(UInt16 value)
    {
        m_width = value;
    }

    /// <summary>
    /// Specifies the height of the image in pixels.
    /// </summary>
    public UInt16 GetHeight()
    {
        return m_height;
    }

    public void SetHeight(UInt16 value)
    {
        m_height = value;
    }

    public UInt16 GetColorPlanes()
    {
        return m_cPlanes;
    }

    public void SetColorPlanes(UInt16 value)
    {
        m_cPlanes = value;
    }

    public UInt16 GetBitsPerPixel()
    {
        return m_cBitsPixel;
    }

    public void SetBitsPerPixel(UInt16 value)
    {
        m_cBitsPixel = value;
    }

    /// <summary>
    /// Gets image of this record.
    /// </summary>
    public Bitmap GetImage()
    {
        return m_bitmap;
    }

    /// <summary>
    /// Sets image of this record.
    /// </summary>
    public void SetImage(Bitmap value)
    {
        if (value == null)
            throw new ArgumentNullException("value");

        // Frees the buffer that backed the previous image before it is dropped.
        if (m_ptr != IntPtr.Zero)
        {
            Marshal.FreeHGlobal(m_ptr);
            m_ptr = IntPtr.Zero;
        }

        m_bitmap = value;
        // The casts to UInt16 keep only the low 16 bits of a larger width or height.
        m_width = (UInt16)GetImage().Width;
        m_height = (UInt16)GetImage().Height;
    }
    #endregion

    #region Constructors
    /// <summary>
    /// Creates a new instance of BitmapRecord
    /// </summary>
    public BitmapRecord()
    {
    }

    /// <summary>
    /// Creates a new instance of BitmapRecord and fills it from stream data.
    /// </summary>
    /// <param name="stream">Stream to read record from.</param>
    /// <param name="recordCode">Returns read record code.</param>
    public BitmapRecord(Stream stream, out int recordCode)
        : base(stream, out recordCode)
    {
    }

    /// <summary>
    /// Creates a new instance of BitmapRecord with default sizes.
    /// </summary>
    /// <param name="hotstoreSize">Length of hot data in bytes.</param>
    public BitmapRecord(int hotstoreSize)
        : base(hotstoreSize)
    {
    }

    #endregion

    #region Methods

    /// <summary>
    /// Reads the fields and the image from the record data.
    /// </summary>
    public override void LoadFields()
    {
        base.LoadFields();
        m_cCol = GetUInt16(m_data, 0);
        m_rwMic = GetUInt16(m_data, 2);
        m_cbOffset = GetInt32(m_data, 4);
        m_cbSize = GetInt32(m_data, 8);
        m_width = GetUInt16(m_data, 12);
        m_height = GetUInt16(m_data, 14);
        m_cPlanes = GetUInt16(m_data, 16);
        m_cBitsPixel = GetUInt16(m_data, 18);

        // Each 24-bit row takes 3 bytes per pixel, padded up to a multiple of 4. For a width of 5
        // that is 15 bytes, plus 1 byte of padding, so the stride is 16.
        int iStride = 3 * m_width;
        int iRemainder = iStride % 4;
        if (iRemainder != 0)
        {
            iRemainder = 4 - iRemainder;
            iStride += iRemainder;
        }

        // The number of pixel bytes is GetTotalSize() minus GetDataOffset(). They are read
        // starting at DATA_POSITION plus GetDataOffset(), and the range is checked in long
        // arithmetic before any copy.
        long lSize = (long)GetTotalSize() - GetDataOffset();
        long lStart = (long)DATA_POSITION + GetDataOffset();
        if (GetDataOffset() < 0 || lSize < 0 || lStart + lSize > m_data.Length)
            throw new ArgumentOutOfRangeException("m_data", "Bitmap data exceeds record size.");
        int iSize = (int)lSize;
        int iStart = (int)lStart;

        long lRequired = (long)iStride * m_height;
        if (lRequired > int.MaxValue)
            throw new ArgumentOutOfRangeException("m_data", "Bitmap dimensions are too large.");
        // The buffer is at least stride times height, so the Bitmap never reads past it even when
        // the record holds fewer bytes. Any missing rows stay zero.
        int iAlloc = (int)Math.Max(iSize, lRequired);

        byte[] arrPixels = new byte[iAlloc];
        Buffer.BlockCopy(m_data, iStart, arrPixels, 0, iSize);
        IntPtr ptr = Marshal.AllocHGlobal(iAlloc);
        Marshal.Copy(arrPixels, 0, ptr, iAlloc);
        // Rows are stored bottom row first. Starting at the last row and using a negative stride
        // makes that row the top row of the image.
        IntPtr ptrTopRow = new IntPtr(ptr.ToInt64() + iAlloc - iStride);
        m_bitmap = new Bitmap(m_width, m_height, -iStride, PixelFormat.Format24bppRgb, ptrTopRow);
        m_ptr = ptr;
    }

    /// <summary>
    /// Writes the fields and the image into the record data.
    /// </summary>
    /// <param name="version">Excel version to write for.</param>
    public override void WriteRecord(ExcelVersion version)
    {
        byte[] arrData = ParseImage();
        AutoGrowData = true;
        int iDataLength = arrData.Length;
        // The full length is the pixel bytes, plus GetDataOffset(), plus 8. For a 5 by 2 image
        // this is 32 + 12 + 8 = 52. The record length is then capped at MaximumRecordSize.
        int iFullLength = iDataLength + GetDataOffset() + DATA_POSITION;
        m_iLength = iFullLength;
        m_iLength = Math.Min(m_iLength, MaximumRecordSize);

        int iPos = InfillData();
        // Only the pixel bytes that fit between the header and the capped length go into the
        // record itself.
        SetBytes(iPos, arrData, 0, m_iLength - iPos);
        base.WriteRecord(version);

        if (iFullLength > MaximumRecordSize)
        {
            // The pixel bytes that did not fit are appended after the base write, and the length
            // becomes the builder's total.
            int iWritten = m_iLength - iPos;
            int iRest = iDataLength - iWritten;
            GetBuilder().AppendBytes(arrData, iWritten, iRest);
            m_iLength = GetBuilder().GetTotal();
        }
    }

    /// <summary>
    /// Parses image data.
    /// </summary>
    /// <returns>Image rows, starting from the bottom row.</returns>
    private byte[] ParseImage()
    {
        BitmapData data = m_bitmap.LockBits(new Rectangle(0, 0, m_bitmap.Width, m_bitmap.Height),
            ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);

        int iStride = data.Stride;
        int iAbs = Math.Abs(iStride);
        int iFullLength = Math.Abs(iStride) * m_bitmap.Height;
        // Stores the pixel byte count plus 8 in the field that GetTotalSize returns.
        m_cbOffset = iFullLength + DATA_POSITION;

        byte[] arrData = new byte[iFullLength];
        IntPtr pPtr = data.Scan0;

        if (iStride <= 0)
        {
            pPtr = new IntPtr(pPtr.ToInt64() - iFullLength);
        }
        else
        {
            // With a positive stride, this points at the bottom row. Each step then moves up one
            // row, so the output is bottom row first, matching the layout LoadFields reads.
            pPtr = new IntPtr(pPtr.ToInt64() + iFullLength - iStride);
        }

        // The loop count uses m_height, which SetImage and LoadFields keep equal to the bitmap
        // height.
        for (int i = 0, iPos = 0; i < m_height; i++)
        {
            Marshal.Copy(pPtr, arrData, iPos, iAbs);

            pPtr = new IntPtr(pPtr.ToInt64() - iStride);
            iPos += iAbs;
        }

        m_bitmap.UnlockBits(data);
        return arrData;
    }

    /// <summary>
    /// Updates Data array.
    /// </summary>
    private int InfillData()
    {
        SetUInt16(0, m_cCol);
        SetUInt16(2, m_rwMic);
        SetInt32(4, m_cbOffset);
        SetInt32(8, m_cbSize);
        SetUInt16(12, m_width);
        SetUInt16(14, m_height);
        SetUInt16(16, m_cPlanes);
        SetUInt16(18, m_cBitsPixel);

        // Returns where pixel data starts, so WriteRecord knows where to place the image bytes.
        return DATA_POSITION + GetDataOffset();
    }

    #endregion
}
#endregion
