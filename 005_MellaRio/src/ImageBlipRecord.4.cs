/*
 * Stores one image as a deflate-compressed blip record and converts it in both directions.
 * Assigning Image renders it into a metafile with SerializeImage. CompressData then hashes those
 * bytes into the 16-byte header, records the uncompressed and compressed sizes and keeps the
 * compressed bytes. Write emits the header, the sizes, the bounds, the EMU extent, the compression
 * and filter bytes and the compressed data, and sets the record length from what it wrote. Read
 * parses the same layout, inflates the payload into imageStream when it is deflated and decodes
 * the image from it; cloning copies that stream and clearing closes it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Xml.Schema;
using System.IO;
using System.Web;
using System.Security.Cryptography;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;

/// <summary>
/// Represents a blip record that holds a compressed image.
/// </summary>
[CLSCompliant(false)]
internal class ImageBlipRecord : RecordBase, IDisposable, IRecordHolder
{
	#region Constructors
	/// <summary>
	/// Creates an empty record; Image must be assigned before Write, because Write reads the image
	/// size.
	/// </summary>
	public ImageBlipRecord(RecordBase parent)
		: base(parent)
	{
	}

	/// <summary>
	/// Loads the record from provided array starting from given position.
	/// </summary>
	/// <param name="parent"></param>
	/// <param name="arrData"></param>
	/// <param name="iPosition"></param>
	public ImageBlipRecord(RecordBase parent, byte[] arrData, int iPosition)
		: base(parent, arrData, iPosition)
	{
	}

	public ImageBlipRecord(RecordBase parent, Stream stream)
		: base(parent, stream, (BiffContext)null)
	{
	}
	#endregion

	#region Properties

	/// <summary>
	/// Gets or sets the checksum of the image data.
	/// </summary>
	public byte[] Header
	{
		// Returns the stored array itself rather than a copy, so changing its bytes changes what
		// Write emits.
		get
		{
			return headerBytes;
		}
		set
		{
			if ( value == null)
				throw new ArgumentNullException( "Md5Checksum" );

			// The length check keeps the header at the 16 bytes that Read fills and Write emits.
			if ( value.Length != headerBytes.Length )
				throw new ArgumentOutOfRangeException( "Md5Checksum" );

			headerBytes = value;
		}
	}

	/// <summary>
	/// Gets or sets image
	/// </summary>
	public Image Image
	{
		get
		{
			return image;
		}
		set
		{
			if (value == null)
				throw new ArgumentNullException("Image");

			// Replacing the image recomputes the header hash, originalLength, compressedLength and
			// compressedData through CompressData. The serialized stream is closed afterwards
			// because only the compressed bytes are kept.
			image = value;
			MemoryStream memStream = SerializeImage(image);
			compressedData = CompressData(memStream, 0);
			memStream.Close();
		}
	}
	#endregion

	#region Write

	public override void Write( Stream stData, int iCountSaved, List<int> arrRecordsOrder, List<List<BiffRecordRaw>> recordStreams )
	{
		// Bounds always take the current image's pixel size at origin 0,0, and the extent is that
		// same size converted to EMU, so both follow the image rather than values read earlier.
		bounds.Y = 0;
		bounds.X = 0;
		bounds.Width = image.Width;
		bounds.Height = image.Height;

		extent.X = (int)ImageReader.ConvertUnits((double)image.Width, MellaRio.MeasureUnits.EMU);
		extent.Y = (int)ImageReader.ConvertUnits((double)image.Height, MellaRio.MeasureUnits.EMU);

		// A record that never got a type defaults to an EMF blip with instance 980, matching the
		// metafile that SerializeImage produces.
		if (RecordType == 0)
		{
			RecordType = MsoRecords.msofbtBlipEMF;
			Instance = 980;
		}

		compression = MsoBlipCompression.msoCompressionDeflate;

		// iCount tallies the bytes written: 16 header bytes, eight 4-byte integers and two single
		// bytes make 50, so a 1,000-byte payload gives m_iLength 1,050.
		int iCount = 0;
		stData.Write(headerBytes, 0, headerBytes.Length);
		iCount += headerBytes.Length;
		WriteInt32( stData, originalLength );
		iCount += 4;
		WriteInt32( stData, bounds.Left );
		iCount += 4;
		WriteInt32( stData, bounds.Top );
		iCount += 4;
		WriteInt32( stData, bounds.Right );
		iCount += 4;
		WriteInt32( stData, bounds.Bottom );
		iCount += 4;
		WriteInt32( stData, extent.X );
		iCount += 4;
		WriteInt32( stData, extent.Y );
		iCount += 4;
		WriteInt32( stData, compressedLength );
		iCount += 4;
		stData.WriteByte((byte)compression);
		iCount ++;
		stData.WriteByte((byte)filter);
		iCount ++;
		stData.Write(compressedData, 0, compressedData.Length);
		iCount += compressedData.Length;

		m_iLength = iCount;
	}

	#endregion

	#region Read

	public override void Read( Stream stData )
	{
		// The start position is kept so that the payload size can be derived as m_iLength minus
		// the fixed fields consumed.
		long iPosAfterHeader = stData.Position;

		stData.Read(headerBytes, 0, 16);
		ReadHeader(stData);

		int iX, iY, iRight, iBottom;

		originalLength = ReadInt32(stData);
		iX = ReadInt32(stData);
		iY = ReadInt32(stData);
		iRight = ReadInt32(stData);
		iBottom = ReadInt32(stData);
		bounds = Rectangle.FromLTRB(iX, iY, iRight, iBottom);

		iX = ReadInt32(stData);
		iY = ReadInt32(stData);
		extent = new Point(iX, iY);

		compressedLength = ReadInt32(stData);
		this.compression = (MsoBlipCompression)stData.ReadByte();
		this.filter = (MsoBlipFilter)stData.ReadByte();

		// Any stream left from an earlier Read is closed before a new one replaces it.
		if (imageStream != null)
		{
			imageStream.Close();
		}

		imageStream = new MemoryStream();

		// After the 50 fixed bytes, the rest of the record is payload; for example, m_iLength
		// 1,050 leaves 1,000 bytes. A negative rest, or one longer than what remains in stData,
		// throws before any buffer is allocated.
		long readedFromActuallData = (stData.Position - iPosAfterHeader);
		long lCountRest = m_iLength - readedFromActuallData;

		if (lCountRest < 0 || lCountRest > stData.Length - stData.Position)
			throw new ArgumentOutOfRangeException("Length");

		int countRest = (int)lCountRest;

		// SetLength makes the buffer's usable length equal countRest, so reading into GetBuffer
		// and then copying back out covers exactly the payload.
		MemoryStream memData = new MemoryStream(countRest);
		memData.SetLength(countRest);
		stData.Read(memData.GetBuffer(), 0, countRest);

		compressedData = new byte[memData.Length];
		memData.Read(compressedData, 0, (int)memData.Length);

		// Position goes back to 0 because copying into compressedData moved it to the end, and the
		// decompressor must start at the first byte.
		memData.Position = 0;

		// Deflated payloads are inflated in 32 KB chunks until the reader returns 0; any other
		// compression value is copied into imageStream unchanged.
		if (compression == MsoBlipCompression.msoCompressionDeflate)
		{
			CompressedStreamReader decompressor = new CompressedStreamReader(memData);
			byte[] arrData = new byte[32768];
			int iReaded;

			while ((iReaded = decompressor.Read(arrData, 0, arrData.Length)) > 0)
			{
				imageStream.Write(arrData, 0, iReaded);
			}
		}
		else
		{
			imageStream.Write(compressedData, 0, compressedData.Length);
		}

		// Rewound so that ImageReader decodes from the first byte.
		imageStream.Position = 0;
		image = ImageReader.GetImage(imageStream);
		memData.Close();
	}

	private void ReadHeader( Stream stData )
	{
	}

	#endregion

	#region IClone

	protected override object CloseCurrent()
	{
		// The clone gets its own copy of compressedData and of imageStream, rewound to 0. When the
		// source has an image, the clone's image is decoded from that copied stream.
		ImageBlipRecord clone = (ImageBlipRecord)base.CloseCurrent();
		clone.compressedData = ByteArrayUtil.CloneArray(compressedData);
		if (imageStream != null)
		{
			clone.imageStream = MellaRio.Core.Spreadsheet.UtilityMethods.CloneStream(imageStream);
			clone.imageStream.Position = 0;
		}
		if (image != null)
			clone.image = ImageReader.GetImage(clone.imageStream);
		return clone;
	}

	#endregion

	#region Resources

	protected override void ClearStream()
	{
		// Closing and nulling the stream lets a later Read or clone see that no decoded data is
		// held.
		if (imageStream != null)
		{
			imageStream.Close();
			imageStream = null;
		}
	}

	protected override void ReleaseResources()
	{
		try
		{
			if (imageStream != null)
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

	#region Fields

	/// <summary>
	/// Decoded image bytes from the last Read, or a clone's copy; null before that and after
	/// ClearStream.
	/// </summary>
	private MemoryStream imageStream;

	/// <summary>
	/// Payload bytes exactly as written after the 50 fixed bytes.
	/// </summary>
	private byte[] compressedData;

	/// <summary>
	/// Holds the hash of the serialized image from CompressData, or the 16 bytes read from the
	/// record.
	/// </summary>
	private byte[] headerBytes = new byte[16];

	/// <summary>
	/// Size of the serialized image before compression.
	/// </summary>
	private int originalLength;

	private Rectangle bounds;

	/// <summary>
	/// Image width and height in EMU, stored as X and Y.
	/// </summary>
	private Point extent;

	private int compressedLength;

	private MsoBlipCompression compression;

	private MsoBlipFilter filter = MsoBlipFilter.msofilterNone;

	private Image image;
	#endregion

	#region Helper
	public static MemoryStream SerializeImage(Image image)
	{
		// A null image yields null instead of an empty stream.
		if (image == null)
		{
			return null;
		}

		MemoryStream memStream = new MemoryStream();

		// The bitmap, one pixel larger than the image, only supplies the reference device context
		// for the metafile; the metafile itself records into memStream.
		using (Bitmap bitmap = new Bitmap(image.Width + 1, image.Height + 1))
		using (Graphics graph = Graphics.FromImage(bitmap))
		{
			IntPtr hdc = graph.GetHdc();
			GraphicsUnit graphUnit = GraphicsUnit.Pixel;
			RectangleF imgBounds = image.GetBounds(ref graphUnit);
			MetafileFrameUnit frameUnit = TranslateGraphicsUnits(graphUnit);
			using (Metafile metaFile = new Metafile(memStream, hdc, imgBounds, frameUnit))
			{
				graph.ReleaseHdc(hdc);
				using (Graphics metaGraphics = Graphics.FromImage(metaFile))
				{
					// Drawing bounds are one unit smaller than the image bounds; for example, 100
					// by 50 pixel bounds draw into a 99 by 49 rectangle.
					RectangleF rect = new RectangleF(
						imgBounds.X,
						imgBounds.Y,
						imgBounds.Width - 1,
						imgBounds.Height - 1);

					metaGraphics.DrawImage(image, rect);
				}
			}
		}

		// Rewound so that CompressData hashes the stream from its first byte.
		memStream.Position = 0;
		return memStream;
	}

	/// <summary>
	/// World maps to Pixel and Display maps to GdiCompatible; any unit without a case throws.
	/// </summary>
	private static MetafileFrameUnit TranslateGraphicsUnits(GraphicsUnit units)
	{
		switch (units)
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
				throw new Exception();
		}
	}

	private byte[] CompressData(
	  Stream stData,
	  int iCountSaved)
	{
		MemoryStream compressedMem = new MemoryStream();
		try
		{
			// If MD5 throws InvalidOperationException, a MACTripleDES hash overwrites as many
			// header bytes as it has instead. Hashing reads the stream to its end, which is why
			// the position is reset before compressing.
			new MD5CryptoServiceProvider().ComputeHash(stData).CopyTo(headerBytes, 0);
		}
		catch (InvalidOperationException)
		{
			new MACTripleDES().ComputeHash(stData).CopyTo(headerBytes, 0);
		}

		originalLength = (int)stData.Length;

		CompressedStreamWriter encoder =
			new CompressedStreamWriter(compressedMem, Spire.Compression.CompressionLevel.Best, false);
		int bufSize = 0;
		byte[] buffer = new byte[32768];
		stData.Position = 0;
		long length = stData.Length;

		// The final flag becomes true once the read position is within one byte of the end. For
		// 40,000 bytes, the first 32,768-byte chunk passes false and the second, 7,232-byte chunk
		// passes true.
		while ((bufSize = stData.Read(buffer, 0, 32768)) > 0)
		{
			encoder.Write(buffer, 0, bufSize, (stData.Position + 1 >= length));
		}

		compressedMem.Position = 0;
		// m_iLength takes iCountSaved, which the Image setter passes as 0; Write sets the written
		// length later.
		m_iLength = iCountSaved;
		compressedLength = (int)compressedMem.Length;

		byte[] arrRet = new byte[compressedMem.Length];
		compressedMem.Position = 0;
		compressedMem.Read(arrRet, 0, (int)compressedMem.Length);
		return arrRet;
	}

	#endregion
}
