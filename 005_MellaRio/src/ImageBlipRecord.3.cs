/*
 * Converts pictures to and from the blip records stored in a spreadsheet drawing stream. Setting
 * Picture renders the image into a metafile, then ReadMsoBlip hashes it into the unique id,
 * records its size and deflates it into CompressedData. SerializeContent writes that header and
 * payload. Parse reads them back, inflates the payload into DecodedStream when it is deflated, and
 * rebuilds the image from it. CloneImpl gives the copy its own payload, decoded stream and image.
 */
#region Namespaces

using System;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Collections.Generic;
using System.Security.Cryptography;

#endregion

using MellaRio;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;
using Spire.Compression;

/// <summary>
/// Provides methods and properties for working with Blips.
/// </summary>
[CLSCompliant(false)]
internal class ImageBlipRecord : BiffStreamRecord, IDisposable, IRecordClone
{
	#region Fields

	/// <summary>
	/// Sixteen-byte identifier. It is filled with a hash of the metafile bytes in ReadMsoBlip, and
	/// the UniqueId setter only accepts arrays of this same length.
	/// </summary>
	private byte[] UniqueId2 = new byte[16];
	private int OriginalSize;
	private Rectangle Bounds;
	private Point Offset;
	/// <summary>
	/// After compression this holds the deflated payload length, not a set of option bits.
	/// </summary>
	private int Flags;
	/// <summary>
	/// Holds the uncompressed image bytes produced by Parse. The decoded image and clones are
	/// rebuilt from it, and ReleaseStream closes it.
	/// </summary>
	private Stream DecodedStream = null;
	private Image Image2 = null;
	private byte[] CompressedData = null;
	private MsoBlipCompression Compression2;
	private MsoBlipFilter Filter = MsoBlipFilter.msofilterNone ;

	#endregion

	#region .ctor

	public ImageBlipRecord (BiffStreamRecord doc) : base( doc)
	{
	}

	public ImageBlipRecord (BiffStreamRecord doc, byte[] rawData, int length)
		: base(doc, rawData, length)
	{
	}

	public ImageBlipRecord (BiffStreamRecord doc, System.IO.Stream stream)
		: base(doc, stream, (ParentRecordContext)null)
	{
	}

	#endregion

	#region Properties
	/// <summary>
	/// Gets or sets an image that encapsulates a bitmap.
	/// </summary>
	public Image Picture
	{
		get
		{
			return Image2;
		}
		set
		{
			// Rejecting null here keeps CompressedData from being built from a missing image.
			if (value == null)
				throw new ArgumentNullException(Resources.ImageParameterDescription);
			Image2 = value;

			MemoryStream ms = ImageToMemoryStream(Image2);

			// Passing zero also resets m_iLength to zero. SerializeContent sets the real length
			// again when the record is written.
			CompressedData = ReadMsoBlip(ms, 0);
			ms.Close();
		}
	}

	/// <summary>
	/// Gets or sets the unique identifier.
	/// </summary>
	public byte[] UniqueId
	{
		get
		{
			return UniqueId2;
		}
		set
		{
			if (value == null)
				throw new ArgumentNullException(Resources.RawDataParameterDescription);
			if (value.Length != UniqueId2.Length)
				throw new ArgumentOutOfRangeException(Resources.UIDParameterDescription);
			UniqueId2 = value;
		}
	}
	#endregion

	#region Methods

	///<exclude/>
	public override void SerializeContent(Stream stream, int index, List<int> ids, List<List<MellaRio.Core.Parser.Biff_Records.BiffRecordRaw>> blips)
	{
		// Bounds are always written as the full pixel rectangle from (0,0), so Right and Bottom
		// equal the image width and height.
		Bounds.Y = 0;
		Bounds.X = 0;
		Bounds.Width = Image2.Width;
		Bounds.Height = Image2.Height;
		Offset.X = (int)ImageConverter.ConvertFromPixels(Image2.Width, MeasureUnits.EMU);
		Offset.Y = (int)ImageConverter.ConvertFromPixels(Image2.Height, MeasureUnits.EMU);

		// A record with no type yet is written as an EMF blip with instance 980, which matches the
		// metafile content produced by ImageToMemoryStream.
		if (GetRecordType() == 0)
		{
			SetRecordType(MsoRecords.msofbtBlipEMF);
			SetInstance(980);
		}

		// The payload always comes from ReadMsoBlip, so it is marked as deflated whatever
		// compression was read earlier.
		Compression2 = MsoBlipCompression.msoCompressionDeflate;

		// The header is 16 id bytes, eight four-byte integers and two flag bytes, 50 bytes in all.
		// A 1000-byte payload gives m_iLength = 1050.
		int length = 0;
		stream.Write(UniqueId2, 0, UniqueId2.Length);
		length += UniqueId2.Length;
		Write(stream, OriginalSize);
		length += 4;
		Write(stream, Bounds.Left);
		length += 4;
		Write(stream, Bounds.Top);
		length += 4;
		Write(stream, Bounds.Right);
		length += 4;
		Write(stream, Bounds.Bottom);
		length += 4;
		Write(stream, Offset.X);
		length += 4;
		Write(stream, Offset.Y);
		length += 4;
		Write(stream, Flags);
		length += 4;
		stream.WriteByte((byte)Compression2);
		length++;
		stream.WriteByte((byte)Filter);
		length++;
		stream.Write(CompressedData, 0, CompressedData.Length);
		length += CompressedData.Length;

		m_iLength = length;
	}

	///<exclude/>
	public override void Parse(Stream stream)
	{
		// startPos lets the header size be measured, so the payload length can be derived from the
		// record length set beforehand.
		long startPos = stream.Position;
		stream.Read(UniqueId2, 0, 16);
		ReadResized(stream);

		OriginalSize = ReadInt32(stream);

		int left = ReadInt32(stream);
		int top = ReadInt32(stream);
		int right = ReadInt32(stream);
		int bottom = ReadInt32(stream);
		Bounds = Rectangle.FromLTRB(left, top, right, bottom);

		left = ReadInt32(stream);
		top = ReadInt32(stream);
		Offset = new Point(left, top);

		Flags = ReadInt32(stream);

		Compression2 = (MsoBlipCompression)stream.ReadByte();
		Filter = (MsoBlipFilter)stream.ReadByte();

		if (DecodedStream != null)
			DecodedStream.Close();

		DecodedStream = new MemoryStream();

		// For example, m_iLength = 1050 and a 50-byte header leave 1000 payload bytes. A negative
		// count, or one longer than the rest of the stream, raises InvalidDataException.
		int rdLen = (int)(stream.Position - startPos);
		long remaining = m_iLength - (long)rdLen;
		if (remaining < 0 || remaining > stream.Length - stream.Position)
			throw new InvalidDataException();
		int prLen = (int)remaining;

		MemoryStream ms = new MemoryStream(prLen);
		ms.SetLength(prLen);
		stream.Read(ms.GetBuffer(), 0, prLen);


		// ms is still at position 0 after its buffer was filled directly, so this copies the whole
		// payload. The position is then reset so the inflater starts at the beginning.
		CompressedData = new byte[ms.Length];
		ms.Read(CompressedData, 0, (int)ms.Length);
		ms.Position = 0;

		// Payloads that are not deflated are taken as already decoded and copied unchanged.
		if (Compression2 != MsoBlipCompression.msoCompressionDeflate)
		{
			DecodedStream.Write(CompressedData, 0, CompressedData.Length);
		}
		else
		{
			InflateReader inf = new InflateReader(ms);

			byte[] buff = new byte[32768];
			int r;

			while ((r = inf.Read(buff, 0, buff.Length)) > 0)
			{
				DecodedStream.Write(buff, 0, r);
			}
		}
		// Rewinding is needed so the image is read from the first decoded byte.
		DecodedStream.Position = 0;

		Image2 = ImageConverter.FromStream(DecodedStream);

		ms.Close();
	}

	private void ReadResized(Stream stream)
	{
	}

	///<exclude/>
	public static MemoryStream ImageToMemoryStream(Image img)
	 {
		// A null image yields a null stream rather than an exception.
		if(img == null)
			return null;

		MemoryStream mem = new MemoryStream();
		
		int h, w;
		h = img.Height;
		w = img.Width;

		// The bitmap is one pixel larger in each direction and only supplies a device context for
		// the metafile's reference device.
		using (Bitmap t = new Bitmap( w+1, h+1))
		using(Graphics graph = Graphics.FromImage(t))
		{
			IntPtr ptr = graph.GetHdc();
			GraphicsUnit unit = GraphicsUnit.Pixel;
			RectangleF rgn = img.GetBounds(ref unit);
			MetafileFrameUnit fr = GDIToMetafileFrameUnit(unit);
			using(Metafile meta = new Metafile(mem, ptr, rgn, fr))
			{
				// The device context is released before another Graphics draws into the metafile.
				graph.ReleaseHdc(ptr);
				using (Graphics g = Graphics.FromImage(meta))
				{
					RectangleF rect = new RectangleF(rgn.X, rgn.Y, rgn.Width - 1, rgn.Height - 1);
					g.DrawImage(img, rect);
				}
			}
		}
		// The stream is rewound so callers such as ReadMsoBlip read the metafile from its start.
		mem.Position = 0;
		return mem;
	}
	///<exclude/>
	private static MetafileFrameUnit GDIToMetafileFrameUnit(GraphicsUnit unit )
	{
		// World is mapped to Pixel as well, and any unit not listed raises an exception.
		switch(unit)
		{
			case GraphicsUnit.Display:
				return MetafileFrameUnit.GdiCompatible;
			case GraphicsUnit.Inch:
				return MetafileFrameUnit.Inch;
			case GraphicsUnit.Document:
				return MetafileFrameUnit.Document;
			case GraphicsUnit.Millimeter:
				return MetafileFrameUnit.Millimeter;
			case GraphicsUnit.Pixel:
				return MetafileFrameUnit.Pixel;
			case GraphicsUnit.Point:
				return MetafileFrameUnit.Point;
			case GraphicsUnit.World:
				return MetafileFrameUnit.Pixel;
		}
		throw new Exception(Resources.UnsupportedGDIFrameUnit);
	}

	private byte[] ReadMsoBlip(Stream stream, int length)
	{
		MemoryStream deflate = new MemoryStream();

		try
		{
			// The hash reads the stream to its end, which is why it is rewound before compressing.
			// If MD5 raises InvalidOperationException, a MACTripleDES hash is copied in instead.
			new MD5CryptoServiceProvider().ComputeHash(stream).CopyTo(UniqueId2, 0);
		}
		catch (InvalidOperationException)
		{
			new MACTripleDES().ComputeHash(stream).CopyTo(UniqueId2, 0);
		}

		OriginalSize = (int)stream.Length;

		DeflateWriter dt = new DeflateWriter(deflate, CompressionLevel.Best ,false);
		int read = 0;
		byte[] buff = new byte[32768];

		stream.Position = 0;
		long len = stream.Length;
		while ((read = stream.Read(buff, 0, 32768)) > 0)
		{
			// The last argument marks the final chunk. For a 40000-byte stream, the first read of
			// 32768 is not final, but the second read of 7232 reaches position 40000 and is final.
			dt.Write(buff, 0, read, stream.Position + 1 >= len);
		}

		deflate.Position = 0;
		m_iLength = length;
		Flags = (int)deflate.Length;

		byte[] ret = new byte[deflate.Length];
		deflate.Position = 0;
		deflate.Read(ret, 0, (int)deflate.Length);

		return ret;

	}

	#endregion

	#region Cloning

	protected override object CloneImpl()
	{
		// The base clone is followed by copies of the payload and decoded stream, so disposing one
		// record does not close the other's stream.
		ImageBlipRecord msoBlip = (ImageBlipRecord)base.CloneImpl();
		msoBlip.CompressedData = RecordCopier.CopyArray(CompressedData);
		if (DecodedStream != null)
		{
			msoBlip.DecodedStream = UtilityMethods.CloneStream(DecodedStream);
			msoBlip.DecodedStream.Position = 0;
		}
		if (Image2 != null)
			msoBlip.Image2 = ImageConverter.FromStream(msoBlip.DecodedStream);

		return msoBlip;
	}

	#endregion

	#region  IDispose implementation

	protected override void ReleaseStream()
	{
		// Nulling the field keeps a later close or dispose from touching an already closed stream.
		if(DecodedStream != null)
		{
			DecodedStream.Close();
			DecodedStream = null;
		}
	}

	protected override void DisposeManaged()
	{
		try
		{
			if (DecodedStream != null)
				Dispose();
		}
		finally
		{
			base.DisposeManaged();
		}
	}

	#endregion
}
