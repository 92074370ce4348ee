/*
 * Holds a bitmap record's header fields and its pixels as a Bitmap, and converts between the two
 * in both directions. ReadBody parses the header from the record bytes, copies the pixel rows into
 * unmanaged memory and wraps them in a Bitmap with bottom-up row order. That memory stays in avlw
 * while the Bitmap uses it and is freed when SetImage replaces the image. Serialize works the
 * other way, through ExportImageData and FillHeader, and passes any data beyond MaximumRecordSize
 * to vsd().
 */
using MellaRio.Core.Parser.Biff_Records;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

[CLSCompliant(false)]
internal partial class BitmapRecord : BiffRecordBase
{
	public ushort GetSignature()
	{
		return this.avln;
	}
	public void SetSignature(ushort value)
	{
		this.avln = value;
	}
	public ushort GetVersion()
	{
		return this.avlo;
	}
	public void SetVersion(ushort value)
	{
		this.avlo = value;
	}
	public int GetDataLength()
	{
		return this.avlp;
	}
	public void SetDataLength(int value)
	{
		this.avlp = value;
	}
	public int GetDataOffset()
	{
		return this.avlq;
	}
	public void SetDataOffset(int value)
	{
		this.avlq = value;
	}
	public ushort GetWidth()
	{
		return this.avlr;
	}
	public void SetWidth(ushort value)
	{
		this.avlr = value;
	}
	public ushort GetHeight()
	{
		return this.avls;
	}
	public void SetHeight(ushort value)
	{
		this.avls = value;
	}
	public ushort GetPlanes()
	{
		return this.avlt;
	}
	public void SetPlanes(ushort value)
	{
		this.avlt = value;
	}
	public ushort GetBitCount()
	{
		return this.avlu;
	}
	public void SetBitCount(ushort value)
	{
		this.avlu = value;
	}
	public Bitmap GetImage()
	{
		return this.avlv;
	}
	public void SetImage(Bitmap value)
	{
		if (value == null)
		{
			throw new ArgumentNullException("value");
		}
		// Releases the unmanaged buffer that ReadBody allocated for the old image, then zeroes the
		// field so a later call does not free it again.
		if (this.avlw.ToInt64() != 0L)
		{
			Marshal.FreeHGlobal(this.avlw);
			this.avlw = IntPtr.Zero;
		}
		this.avlv = value;
		// Width and Height follow the new image so the header and the row loop in ExportImageData
		// match it; the casts truncate sizes above 65535.
		this.avlr = (ushort)this.GetImage().Width;
		this.avls = (ushort)this.GetImage().Height;
	}
	/// <summary>
	/// Bit count 24 matches the Format24bppRgb used on read and write, and DataOffset 12 puts pixel
	/// data at byte 20, right after the 20-byte header.
	/// </summary>
	public BitmapRecord()
	{
		this.avln = 9;
		this.avlo = 1;
		this.avlq = 12;
		this.avlt = 1;
		this.avlu = 24;
	}
	public BitmapRecord(int iOffset) : base(iOffset)
	{
		this.avln = 9;
		this.avlo = 1;
		this.avlq = 12;
		this.avlt = 1;
		this.avlu = 24;
	}
	public override void ReadBody()
	{
		base.__nd4735e3a265e16eee03f5971();
		this.avln = BiffRecordRaw.GetUInt16(this.esk, 0);
		this.avlo = BiffRecordRaw.GetUInt16(this.esk, 2);
		this.avlp = BiffRecordRaw.GetInt32(this.esk, 4);
		this.avlq = BiffRecordRaw.GetInt32(this.esk, 8);
		this.avlr = BiffRecordRaw.GetUInt16(this.esk, 12);
		this.avls = BiffRecordRaw.GetUInt16(this.esk, 14);
		this.avlt = BiffRecordRaw.GetUInt16(this.esk, 16);
		this.avlu = BiffRecordRaw.GetUInt16(this.esk, 18);
		// Each row holds 3 bytes per pixel, padded up to a multiple of 4; for width 5, 15 bytes
		// round up to 16.
		int num = 3 * (int)this.avlr;
		int num2 = num % 4;
		if (num2 != 0)
		{
			num += 4 - num2;
		}
		// Pixel data starts 8 bytes past DataOffset; offsets and lengths are checked in 64-bit
		// arithmetic, so out-of-range header values raise ArgumentOutOfRangeException instead of
		// overflowing.
		long startIndexLong = 8L + (long)this.GetDataOffset();
		if (this.GetDataOffset() < 0 || startIndexLong > (long)this.esk.Length)
		{
			throw new ArgumentOutOfRangeException("DataOffset");
		}
		int startIndex = (int)startIndexLong;
		long available = (long)this.esk.Length - startIndexLong;
		// The number of bytes copied from the record is DataLength minus DataOffset, and that
		// count must fit in what remains after the start index.
		long num3Long = (long)this.GetDataLength() - (long)this.GetDataOffset();
		if (num3Long < 0L || num3Long > available)
		{
			throw new ArgumentOutOfRangeException("DataLength");
		}
		int num3 = (int)num3Long;
		long required = (long)num * (long)this.avls;
		if (required > available)
		{
			throw new ArgumentOutOfRangeException("Height");
		}
		// The buffer is at least stride times height and stays zero past the copied bytes, so the
		// Bitmap can read every row even when the record carries fewer bytes.
		int size = Math.Max(num3, (int)required);
		byte[] pixels = new byte[size];
		Buffer.BlockCopy(this.esk, startIndex, pixels, 0, num3);
		IntPtr intPtr = Marshal.AllocHGlobal(Math.Max(size, 1));
		Marshal.Copy(pixels, 0, intPtr, size);
		// Scan0 points at the last row and the stride is negative, so the first stored row becomes
		// the bottom of the image; with 48 bytes and stride 16, scan is the buffer start plus 32.
		IntPtr scan = new IntPtr(intPtr.ToInt64() + (long)size - (long)num);
		try
		{
			this.avlv = new Bitmap((int)this.avlr, (int)this.avls, -num, PixelFormat.Format24bppRgb, scan);
		}
		catch
		{
			// Nothing else owns the buffer if Bitmap construction fails, so it is freed before
			// rethrowing.
			Marshal.FreeHGlobal(intPtr);
			throw;
		}
		this.avlw = intPtr;
	}
	public override void Serialize(MellaRio.ExcelVersion ver)
	{
		// ExportImageData also updates DataLength, so it has to run before FillHeader writes the
		// header.
		byte[] data = this.ExportImageData();
		this.AutoGrowData = true;
		int length = data.Length;
		// Total length is the pixel bytes plus the header span (8 + DataOffset); it is capped at
		// MaximumRecordSize, and the first chunk of pixels fills whatever the header leaves.
		int num2 = this.m_iLength = length + this.GetDataOffset() + 8;
		this.m_iLength = (num2 > this.MaximumRecordSize) ? this.MaximumRecordSize : num2;
		int num3 = this.FillHeader();
		this.__n5feceb66ffc86f38d952786c(num3, data, 0, this.m_iLength - num3);
		base.__n5feceb66ffc86f38d952786c(ver);
		// Pixels that did not fit, from index num4 onward, go to vsd().mph, and the record length
		// is then read from vsd().mpc().
		if (num2 > this.MaximumRecordSize)
		{
			int num4 = this.m_iLength - num3;
			int num5 = length - num4;
			this.vsd().mph(data, num4, num5);
			this.m_iLength = this.vsd().mpc();
		}
	}
	/// <summary>
	/// Copies the image as 24bpp rows into a packed array in bottom-up order and sets DataLength to
	/// that size plus 8; with a positive stride it starts at the last row and steps back one stride
	/// per row.
	/// </summary>
	private byte[] ExportImageData()
	{
		BitmapData bitmapData = this.avlv.LockBits(new Rectangle(0, 0, this.avlv.Width, this.avlv.Height), ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);
		int stride = bitmapData.Stride;
		int num5 = Math.Abs(stride);
		int num6 = Math.Abs(stride) * this.avlv.Height;
		this.avlp = num6 + 8;
		byte[] array2 = new byte[num6];
		IntPtr intPtr2 = bitmapData.Scan0;
		if (stride > 0)
		{
			intPtr2 = new IntPtr(intPtr2.ToInt64() + (long)num6 - (long)stride);
		}
		else
		{
			intPtr2 = new IntPtr(intPtr2.ToInt64() - (long)num6);
		}
		int num7 = 0;
		int num8 = 0;
		while (num7 < (int)this.avls)
		{
			Marshal.Copy(intPtr2, array2, num8, num5);
			intPtr2 = new IntPtr(intPtr2.ToInt64() - (long)stride);
			num7++;
			num8 += num5;
		}
		this.avlv.UnlockBits(bitmapData);
		return array2;
	}
	private int FillHeader()
	{
		this.__n5feceb66ffc86f38d952786c(0, this.avln);
		this.__n5feceb66ffc86f38d952786c(2, this.avlo);
		this.etc(4, this.avlp);
		this.etc(8, this.avlq);
		this.__n5feceb66ffc86f38d952786c(12, this.avlr);
		this.__n5feceb66ffc86f38d952786c(14, this.avls);
		this.__n5feceb66ffc86f38d952786c(16, this.avlt);
		this.__n5feceb66ffc86f38d952786c(18, this.avlu);
		// Returns where pixel data begins, which is 20 with the default DataOffset.
		int num = 8 + this.GetDataOffset();
		return num;
	}
}
