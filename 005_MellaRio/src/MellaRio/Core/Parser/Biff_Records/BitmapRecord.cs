/*
 * Reads and writes a BIFF bitmap record: a 20-byte header (format, planes, data end and start
 * offsets, width, height, resolution, bits per pixel) followed by padded 24-bit pixel rows.
 * ParseFields reads the header from m_data, checks the offsets, copies the pixel bytes into
 * unmanaged memory and wraps them in a Bitmap with the rows flipped top to bottom. WriteTo
 * reverses this: GetData pulls the rows out bottom-up, GetFixedDataSize writes the header, and any
 * bytes past MaximumRecordSize are appended to the data storage.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace MellaRio.Core.Parser.Biff_Records
{
  [BiffRecord(TBIFFRecord.Bitmap)]
  [CLSCompliant(false)]
  internal class BitmapRecord : BiffRecordBase3
  {
    private ushort m_imageFormat;
    private ushort m_planes;
    private int m_dataEnd;
    private int m_dataStart;
    private ushort m_width;
    private ushort m_height;
    private ushort m_resolution;
    private ushort m_bitsPerPixel;
    private Bitmap m_image;
    /// <summary>
    /// Unmanaged buffer holding the pixels of a parsed m_image. The Bitmap reads the pixels from
    /// this memory, so it must live as long as that image; only the Image setter frees it.
    /// </summary>
    private IntPtr m_pImageData;

    public ushort ImageFormat
    {
      get { return m_imageFormat; }
      set { m_imageFormat = value; }
    }

    public ushort Planes
    {
      get { return m_planes; }
      set { m_planes = value; }
    }

    public int DataEnd
    {
      get { return m_dataEnd; }
      set { m_dataEnd = value; }
    }

    public int DataStart
    {
      get { return m_dataStart; }
      set { m_dataStart = value; }
    }

    public ushort Width
    {
      get { return m_width; }
      set { m_width = value; }
    }

    public ushort Height
    {
      get { return m_height; }
      set { m_height = value; }
    }

    public ushort Resolution
    {
      get { return m_resolution; }
      set { m_resolution = value; }
    }

    public ushort BitsPerPixel
    {
      get { return m_bitsPerPixel; }
      set { m_bitsPerPixel = value; }
    }

    public Bitmap Image
    {
      get { return m_image; }
      set
      {
        if (value == null)
        {
          throw new ArgumentNullException("value");
        }
        // The old buffer is released when a caller-supplied image replaces the parsed one.
        if (m_pImageData != IntPtr.Zero)
        {
          Marshal.FreeHGlobal(m_pImageData);
          m_pImageData = IntPtr.Zero;
        }

        m_image = value;
        // The ushort casts keep only the low 16 bits of the image size.
        Width = (ushort)Image.Width;
        Height = (ushort)Image.Height;
      }
    }

    public BitmapRecord()
    {
      ImageFormat = 9;
      Planes = 1;
      // DataStart 12 puts the pixels at 8 + 12 = 20, right after the 20-byte header.
      DataStart = 12;
      Resolution = 1;
      BitsPerPixel = 24;
    }

    public BitmapRecord( int id )
        : base( id )
    {
      ImageFormat = 9;
      Planes = 1;
      DataStart = 12;
      Resolution = 1;
      BitsPerPixel = 24;
    }

    public override void ParseFields()
    {
      base.ParseFields();

      ImageFormat = BiffRecordRaw.GetUInt16( m_data, 0 );
      Planes = BiffRecordRaw.GetUInt16( m_data, 2 );
      DataEnd = BiffRecordRaw.GetInt32( m_data, 4 );
      DataStart = BiffRecordRaw.GetInt32( m_data, 8 );
      Width = BiffRecordRaw.GetUInt16( m_data, 12 );
      Height = BiffRecordRaw.GetUInt16( m_data, 14 );
      Resolution = BiffRecordRaw.GetUInt16( m_data, 16 );
      BitsPerPixel = BiffRecordRaw.GetUInt16( m_data, 18 );

      // Each 24-bit row is padded to a multiple of 4 bytes, e.g. Width 5 gives 15 bytes, 3 left
      // over, 1 pad byte, stride 16.
      int stride = 3 * Width;
      int extra = stride % 4;
      if (extra != 0)
      {
        extra = 4 - extra;
        stride += extra;
      }

      if (DataStart < 0 || DataEnd < DataStart)
      {
        throw new ArgumentOutOfRangeException( "DataEnd" );
      }

      int cb = DataEnd - DataStart;
      // The sum is computed in long so that large offsets cannot overflow past the length check.
      if (m_data == null || 8L + DataStart + cb > m_data.Length)
      {
        throw new ArgumentOutOfRangeException( "DataEnd" );
      }

      // All padded rows must fit inside the pixel range, or the Bitmap would read past the copied
      // buffer.
      if ((long)stride * Height > cb)
      {
        throw new ArgumentOutOfRangeException( "Height" );
      }

      int index = 8 + DataStart;
      IntPtr buffer = Marshal.AllocHGlobal( cb );
      Marshal.Copy( m_data, index, buffer, cb );
      m_image =
          new Bitmap( (int)Width,
                      (int)Height,
                      stride,
                      PixelFormat.Format24bppRgb,
                      buffer );
      // Rotating 180 degrees and then mirroring horizontally amounts to a vertical flip, turning
      // the stored bottom-up rows into top-down order.
      m_image.RotateFlip( RotateFlipType.Rotate180FlipX );
      m_pImageData = buffer;
    }

    public override void WriteTo( ExcelVersion version )
    {
      byte[] data = GetData();
      AutoGrowData = true;
      int dataLength = data.Length;
      // The full length may exceed one record, so only the capped part is placed in the record
      // body.
      int fullLength = m_iLength = dataLength + DataStart + 8;
      m_iLength = fullLength > MaximumRecordSize ? MaximumRecordSize : fullLength;
      int iFixedDataSize = GetFixedDataSize();
      SetBytes( iFixedDataSize, data, 0, m_iLength - iFixedDataSize );
      base.WriteTo( version );

      // Pixel bytes that did not fit under MaximumRecordSize are appended after the base write,
      // and m_iLength is then set to the storage length.
      if (fullLength > MaximumRecordSize)
      {
        int written = m_iLength - iFixedDataSize;
        int rest = dataLength - written;
        GetDataStorage().Append( data, written, rest );
        m_iLength = GetDataStorage().GetLength();
      }
    }

    private byte[] GetData()
    {
      BitmapData bmData = m_image.LockBits(
          new Rectangle( 0, 0, m_image.Width, m_image.Height ),
          ImageLockMode.ReadOnly,
          PixelFormat.Format24bppRgb );

      int stride = bmData.Stride;
      int unsignedStride = Math.Abs( stride );
      int bufferCb = Math.Abs( stride ) * m_image.Height;

      byte[] rawData = new byte[bufferCb];
      int destIndex = 0;

      IntPtr ptrCurr = bmData.Scan0;
      // With a positive stride the walk starts at the last row and moves backwards, so rows come
      // out bottom-up as ParseFields expects.
      if (stride > 0)
      {
        ptrCurr = (IntPtr)(ptrCurr.ToInt64() + bufferCb - stride);
      }
      else
      {
        ptrCurr = (IntPtr)(ptrCurr.ToInt64() - bufferCb);
      }

      for (int i = 0; i < Height; i++)
      {
        Marshal.Copy( ptrCurr, rawData, destIndex, unsignedStride );
        ptrCurr = (IntPtr)(ptrCurr.ToInt64() - stride);
        destIndex += unsignedStride;
      }

      m_image.UnlockBits( bmData );

      return rawData;
    }

    private int GetFixedDataSize()
    {
      SetUInt16( 0, m_imageFormat );
      SetUInt16( 2, m_planes );
      SetInt32( 4, m_dataEnd );
      SetInt32( 8, m_dataStart );
      SetUInt16( 12, m_width );
      SetUInt16( 14, m_height );
      SetUInt16( 16, m_resolution );
      SetUInt16( 18, m_bitsPerPixel );

      // Pixel bytes start 8 + DataStart bytes into the record, which is 20 with the default
      // DataStart.
      return 8 + DataStart;
    }
  }
}
