/*
 * Reads and writes a picture record. Parse reads a 16-byte hash, a header with sizes, bounds and
 * EMU size, a compression byte and a filter byte, then the picture bytes, which it inflates when
 * deflate is flagged before loading an Image from them. SetImage goes the other way: it redraws
 * the picture into an in-memory metafile, hashes it and deflates it into CompressedData.
 * _ParseStructure then writes the header and those bytes to a stream and stores the total in
 * m_iLength. The decoded bytes live in ImageStream, which cloning copies and ReleaseStream closes.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using Spire.Compression;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;
using MellaRio.Core.Spreadsheet;

[CLSCompliant(false)]
internal class BlipRecord : BiffRecord, IDisposable, IBiffRecord
{
	/// <summary>
	/// Decoded picture bytes from the last Parse, left at position 0 for loading; null until Parse
	/// runs and again after ReleaseStream.
	/// </summary>
	private System.IO.MemoryStream ImageStream;
	/// <summary>
	/// Picture bytes exactly as stored in the record, compressed or not; _ParseStructure writes
	/// them after the header.
	/// </summary>
	private byte[] CompressedData;
	/// <summary>
	/// Sized 16 bytes; SetHash rejects any other length and Parse reads 16 bytes into it.
	/// </summary>
	private byte[] Hash2 = new byte[16];
	/// <summary>
	/// UncompressedSize and DataLength are the metafile byte counts before and after deflating, set
	/// by CompressImage or read back by Parse.
	/// </summary>
	private int UncompressedSize;
	private System.Drawing.Rectangle Bounds;
	/// <summary>
	/// Picture size in EMU, held in a Point with X as the width and Y as the height.
	/// </summary>
	private System.Drawing.Point EmuSize;
	private int DataLength;
	private MellaRio.Core.Parser.Biff_Records.MsoDrawing.MsoBlipCompression Compression2;
	private MellaRio.Core.Parser.Biff_Records.MsoDrawing.MsoBlipFilter BlipFilter = MellaRio.Core.Parser.Biff_Records.MsoDrawing.MsoBlipFilter.msofilterNone;
	private Image Picture;
	public BlipRecord(BiffRecord iParent) : base(iParent)
	{
	}
	public BlipRecord(BiffRecord iParent, byte[] arrData, int iOffset) : base(iParent, arrData, iOffset)
	{
	}
	public BlipRecord(BiffRecord iParent, System.IO.Stream stream) : base(iParent, stream, (ReadOptions)null)
	{
	}
	public Image GetImage()
	{
		return Picture;
	}
	public void SetImage(Image value)
	{
		if (value == null)
			throw new ArgumentNullException("value");
		Picture = value;
		// CompressImage also refreshes Hash2, UncompressedSize and DataLength, so a SetHash call
		// made after SetImage overrides the computed hash.
		MemoryStream image = ConvertToMetafile(Picture);
		CompressedData = CompressImage(image, 0);
		// The metafile stream is only needed as compression input, so it is closed here.
		image.Close();
	}
	public byte[] Hash()
	{
		return Hash2;
	}
	public void SetHash(byte[] value)
	{
		if (value == null)
			throw new ArgumentNullException("value");
		// The length check keeps the hash at 16 bytes, which is the fixed count Parse reads back.
		if (value.Length != Hash2.Length)
			throw new ArgumentOutOfRangeException("value");
		Hash2 = value; 
	}
#region Overriden
	public override void _ParseStructure(Stream stream, int pos, System.Collections.Generic.List<int> continueIndices, System.Collections.Generic.List<System.Collections.Generic.List<BiffRecordRaw>> continueRangesRaw)
	{
		// This method writes rather than reads. Bounds and EMU size come from Picture, so Picture
		// must be set through SetImage or Parse, or this throws.
		Bounds.X = 0;
		Bounds.Y = 0;
		Bounds.Width = Picture.Width;
		Bounds.Height = Picture.Height;
		EmuSize.X = (int)ImageConverter.teu((double)Picture.Width, MellaRio.MeasureUnits.EMU);
		EmuSize.Y = (int)ImageConverter.teu((double)Picture.Height, MellaRio.MeasureUnits.EMU);
		// dvq and dvo are only given values here when dvp() returns 0; otherwise the existing
		// values are kept.
		if ((int)dvp() == 0)
		{
			dvq(MsoRecords.msofbtBlipEMF);
			dvo(980);
		}
		Compression2 = MsoBlipCompression.msoCompressionDeflate;
		// The header counted below is 16 + 4 + 16 + 8 + 4 + 1 + 1 = 50 bytes. m_iLength is
		// therefore 50 plus CompressedData.Length, e.g. 1050 for 1000 compressed bytes.
		int iRecordLength = 0;
		stream.Write(Hash2, 0, Hash2.Length);
		iRecordLength += Hash2.Length;
		WriteInt(stream, UncompressedSize);
		iRecordLength += 4;
		WriteInt(stream, Bounds.Left);
		iRecordLength += 4;
		WriteInt(stream, Bounds.Top);
		iRecordLength += 4;
		WriteInt(stream, Bounds.Right);
		iRecordLength += 4;
		WriteInt(stream, Bounds.Bottom);
		iRecordLength += 4;
		WriteInt(stream, EmuSize.X);
		iRecordLength += 4;
		WriteInt(stream, EmuSize.Y);
		iRecordLength += 4;
		WriteInt(stream, DataLength); 
		iRecordLength += 4;
		stream.WriteByte((byte)Compression2);
		iRecordLength++;
		stream.WriteByte((byte)BlipFilter);
		iRecordLength++;
		stream.Write(CompressedData, 0, CompressedData.Length);
		iRecordLength += CompressedData.Length;
		m_iLength = iRecordLength;
	}
	public override void Parse(System.IO.Stream stream) 
	{
		// Fields are read in the same order _ParseStructure writes them; recordPos lets the header
		// size be measured afterwards.
		long recordPos = stream.Position;
		stream.Read(Hash2, 0, 16);
		ParseImage(stream);
		UncompressedSize = ReadInt(stream);
		int left = ReadInt(stream);
		int top = ReadInt(stream);
		int right = ReadInt(stream);
		int bottom = ReadInt(stream);
		Bounds = Rectangle.FromLTRB(left, top, right, bottom);
		int x = ReadInt(stream);
		int y = ReadInt(stream);
		EmuSize =new Point(x, y);
		DataLength = ReadInt(stream);
		Compression2 = (MsoBlipCompression)stream.ReadByte();
		BlipFilter = (MsoBlipFilter)stream.ReadByte();
		// Any stream left from an earlier Parse is closed before it is replaced.
		if (ImageStream != null)
			ImageStream.Close();
		ImageStream = new MemoryStream();
		// offset is the header just consumed, so the picture bytes are whatever m_iLength holds
		// beyond it; e.g. m_iLength 1050 with a 50-byte header leaves 1000. A negative length, or
		// one larger than what is left in the stream, is rejected before any buffer is allocated.
		long offset = stream.Position - recordPos;
		long remaining = stream.Length - stream.Position;
		long recordImageLen = m_iLength - offset;
		if (recordImageLen < 0 || recordImageLen > remaining)
			throw new InvalidDataException("Picture record length does not match the available data.");
		int imageLen = (int)recordImageLen;
		MemoryStream msTemp = new MemoryStream(imageLen);
		msTemp.SetLength(imageLen);
		// Bytes go straight into msTemp's buffer while its position is still 0, so the next Read
		// copies them into CompressedData. The position is then reset so the inflater starts at
		// the beginning.
		stream.Read(msTemp.GetBuffer(), 0, imageLen);
		CompressedData = new byte[msTemp.Length];
		msTemp.Read(CompressedData, 0, (int)msTemp.Length);
		msTemp.Position = 0;
		// Deflated data is inflated in 32 KB chunks until the reader returns 0; any other
		// compression value is copied through unchanged.
		if (Compression2 == MsoBlipCompression.msoCompressionDeflate)
		{
			InflateReader dsRead = new InflateReader((Stream)msTemp);
			byte[] data = new byte[32768];
			int read;
			while ((read = dsRead.awex(data, 0, data.Length)) > 0)
				ImageStream.Write(data, 0, read);
		}
		else
			ImageStream.Write(CompressedData, 0, CompressedData.Length);
		ImageStream.Position = 0;
		Picture = ImageConverter.teu((Stream)ImageStream);
		msTemp.Close();
	}
#endregion

#region Methods
	private void ParseImage(Stream stream)
	{
		return;
	}
#endregion

#region Static Methods
	/// <summary>
	/// Returns null for a null image. Otherwise it returns a stream at position 0 holding a
	/// metafile that the image was drawn into, and the caller must close that stream.
	/// </summary>
	public static MemoryStream ConvertToMetafile(Image sourceImage)
	{
		MemoryStream tempStream = new MemoryStream();
		if (sourceImage != null)
		{
			//Create in memory bitmap in order to use it instead of forms
			using (Bitmap bmp = new Bitmap(sourceImage.Width + 1, sourceImage.Height + 1))
			{
				using (Graphics bmpGr = Graphics.FromImage(bmp))
				{
					IntPtr hdc = bmpGr.GetHdc();
					GraphicsUnit unit = GraphicsUnit.Pixel;
					RectangleF bounds = sourceImage.GetBounds(ref unit);
					MetafileFrameUnit metafileUnit = Metafile_frameUnit(unit);
					using (Metafile metafile = new Metafile(tempStream, hdc, bounds, metafileUnit))
					{
						// The handle is only needed to create the metafile, so it is released
						// before any drawing.
						bmpGr.ReleaseHdc(hdc);
						using (Graphics metaGrfx = Graphics.FromImage(metafile))
						{
							// The destination is one unit narrower and shorter than the bounds,
							// e.g. a 100 x 50 image is drawn into 99 x 49.
							RectangleF destRect = new RectangleF(bounds.X, bounds.Y, bounds.Width - 1, bounds.Height - 1);
							//First draw the original picture to the metafile Graphics
							metaGrfx.DrawImage(sourceImage, destRect);
						}
					}
				}
			}
			// The stream is rewound only after every using block has ended, so readers start at
			// the first metafile byte.
			tempStream.Position = 0;
			return tempStream;
		}
		else
			return null;
	}

	/// <summary>
	/// World and Pixel both map to Pixel and Display maps to GdiCompatible; a value outside the
	/// listed cases throws.
	/// </summary>
	static MetafileFrameUnit Metafile_frameUnit(GraphicsUnit SourceUnit)
	{
		switch (SourceUnit)
		{
			case GraphicsUnit.World:
				return MetafileFrameUnit.Pixel;
			case GraphicsUnit.Display:
				return MetafileFrameUnit.GdiCompatible;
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
			default:
				throw new Exception("Invalid GraphicsUnit");
		}
	}
	
	#endregion

	#region Compression stuff
	/// <summary>
	/// Compresses image data.
	/// </summary>
	/// <returns>Compressed data of image.</returns>
	private byte[] CompressImage(Stream stream, int iImageLength)
	{
		const int BUFFER_SIZE = 32768;
		MemoryStream msTemp = new MemoryStream();
		try
		{
			// The hash covers the whole uncompressed metafile. Hashing reads the stream to its
			// end, which is why the position is reset to 0 before compressing.
			new System.Security.Cryptography.MD5CryptoServiceProvider().ComputeHash(stream).CopyTo(Hash2, 0);
		}
		catch (InvalidOperationException)
		{
			new System.Security.Cryptography.MACTripleDES().ComputeHash(stream).CopyTo(Hash2, 0);
		}
		UncompressedSize = (int)stream.Length;
		DeflateWriter ds = new DeflateWriter(msTemp, CompressionLevel.Best, false);
		int read;
		byte[] data = new byte[BUFFER_SIZE];
		stream.Position = 0;
		long endPos = stream.Length;
		while ((read = stream.Read(data, 0, BUFFER_SIZE)) > 0)
			ds.awct(data, 0, read, ((stream.Position + 1) >= endPos));
		msTemp.Position = 0;
		// m_iLength gets the caller's value, which is 0 from SetImage; _ParseStructure later
		// overwrites it with the full record length.
		m_iLength = iImageLength;
		// DataLength is the deflated size, the same as the length of the returned array.
		DataLength = (int)msTemp.Length;
		byte[] arrRet = new byte[msTemp.Length];
		msTemp.Position = 0;
		msTemp.Read(arrRet, 0, (int)msTemp.Length);
		return arrRet;
	}
	#endregion

	#region Cloning
	protected override object RecordClone()
	{
		BlipRecord clone = (BlipRecord)base.RecordClone();
		// CompressedData and ImageStream are copied so the clone does not share them with this
		// record; Picture is then rebuilt from the clone's own stream.
		clone.CompressedData = ByteArrayCopier.rab(CompressedData);
		if( this.ImageStream != null )
		{
			clone.ImageStream = UtilityMethods.bajr(ImageStream);
			clone.ImageStream.Position = 0;
		}
		if( Picture != null )
			clone.Picture = ImageConverter.teu((Stream)clone.ImageStream);
		return clone;
	}

	protected override void ReleaseStream()
	{
		// The field is set to null after closing, so Parse and any later release skip it.
		if (ImageStream != null)
		{
			ImageStream.Close();
			ImageStream = null;
		}
	}

	protected override void Dispose2()
	{
		// base.Dispose2 sits in the finally block, so it still runs if the disposing step throws.
		try
		{
			if (ImageStream != null)
				Dispose();
		}
		finally
		{
			 base.Dispose2();
		}
	}
	#endregion
}
