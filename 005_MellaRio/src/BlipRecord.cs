/*
 * Reads and writes a picture record made of a fixed header followed by image bytes that are
 * usually deflated. Read parses the header, copies the rest of the record as compressed bytes,
 * inflates them when the compression byte says deflate, and decodes the result into an Image.
 * Setting Picture goes the other way: ImageToStream redraws the image into a metafile stream, and
 * ComputeSignature hashes that stream into the UID, records its size and deflates it. WriteContent
 * then emits the header and those bytes, so Picture must be set or Read must have run before it is
 * called.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;

/// <summary>
/// Metafile blip record: header followed by the compressed image data.
/// </summary>
[CLSCompliant(false)]
internal class BlipRecord : BiffRecord4, IDisposable, BlipPayload
{

	/// <summary>
	/// Unique identifier of the blip (checksum of the uncompressed data)
	/// </summary>
	private byte[] m_uid;

	/// <summary>
	/// Size of decompressed image
	/// </summary>
	private int m_uncompressedSize;

	/// <summary>
	/// Compressed image data
	/// </summary>
	private byte[] m_compressedData;

	/// <summary>
	/// Decompressed image data
	/// </summary>
	private MemoryStream m_decompressed;

	/// <summary>
	/// Decoded image
	/// </summary>
	private Image m_image;

	/// <summary>
	/// The image bounding rectangle in device units
	/// </summary>
	private Rectangle m_bounds;

	/// <summary>
	/// Size of the image in EMUs
	/// </summary>
	private Point m_size;

	/// <summary>
	/// Size of the compressed data
	/// </summary>
	private int m_savedSize;

	/// <summary>
	/// Type of compression
	/// </summary>
	private MsoBlipCompression m_compression;

	/// <summary>
	/// Blip filter
	/// </summary>
	private MsoBlipFilter m_filter;
	public Image Picture
	{
		get
		{
			return m_image;
		}
		set
		{
			// remember image in byte array
			if ( value == null )
				throw new System.ArgumentNullException();
			// The hash, uncompressed size, saved size and deflated bytes are all recomputed here
			// from the metafile form of the image, not from the caller's original encoding.
			m_image = value;
			MemoryStream ms = BlipRecord.ImageToStream(m_image);
			m_compressedData = this.ComputeSignature(ms, 0);
			ms.Close();
		}
	}
	public byte[] Uid
	{
		get
		{
			return m_uid;
		}
		set
		{
			if ( value == null )
				throw new System.ArgumentNullException();
			// Only an array of the current UID length, 16 bytes from the constructors, is
			// accepted.
			if ( value.Length != m_uid.Length )
				throw new System.ArgumentOutOfRangeException();
			m_uid = value;
		}
	}

	public BlipRecord(BiffRecord4 parent)
		: base(parent)
	{
		m_uid = new byte[16];
		m_filter = MsoBlipFilter.msofilterNone;
	}

	public BlipRecord( BiffRecord4 parent, byte[] data, int pos ): base(parent,data,pos)
	{
		m_uid = new byte[16];
		m_filter = MsoBlipFilter.msofilterNone;
	}

	public BlipRecord( BiffRecord4 parent, Stream stream ): base(parent,stream, null)
	{
		m_uid = new byte[16];
		m_filter = MsoBlipFilter.msofilterNone;
	}

	public override void WriteContent(Stream stream, int offset, System.Collections.Generic.List<int> piclen, System.Collections.Generic.List<System.Collections.Generic.List<MellaRio.Core.Parser.Biff_Records.BiffRecordRaw>> list)
	{
		// fill structs
		m_bounds.Y = 0;
		m_bounds.X = 0;
		m_bounds.Width = m_image.Width;
		m_bounds.Height = m_image.Height;

		// The EMU size is derived from the pixel size on every write, so values read from an
		// earlier header are overwritten.
		m_size.X = (int)(UnitConverter.ConvertFromPixel((double)(m_image.Width), MellaRio.MeasureUnits.EMU));
		m_size.Y = (int)(UnitConverter.ConvertFromPixel((double)m_image.Height, MellaRio.MeasureUnits.EMU));

		// A record that has no type yet gets the EMF blip type and instance 980 as its default.
		if ( this.RecordType == 0 )
		{
			this.RecordType = MsoRecords.msofbtBlipEMF;
			this.Instance = 980;
		}

		// write contents
		m_compression = MsoBlipCompression.msoCompressionDeflate;
		// The layout is a 16-byte UID, seven 4-byte integers and two single bytes, so the header
		// is 50 bytes; with 1000 compressed bytes the record length becomes 1050.
		int iLength = 0; // current length
		// write record contents
		stream.Write(m_uid, 0, m_uid.Length);
		iLength += m_uid.Length;
		BiffRecord4.WriteInt32(stream, m_uncompressedSize);
		iLength += 4;

		// With X and Y forced to 0 above, this writes 0, 0, Width, Height, which Read turns back
		// into a rectangle with Rectangle.FromLTRB.
		BiffRecord4.WriteInt32(stream, m_bounds.Left);
		iLength += 4;
		BiffRecord4.WriteInt32(stream, m_bounds.Top);
		iLength += 4;
		BiffRecord4.WriteInt32(stream, m_bounds.Right);
		iLength += 4;
		BiffRecord4.WriteInt32(stream, m_bounds.Bottom);
		iLength += 4;

		BiffRecord4.WriteInt32(stream, m_size.X);
		iLength += 4;
		BiffRecord4.WriteInt32(stream, m_size.Y);
		iLength += 4;

		BiffRecord4.WriteInt32(stream, m_savedSize);
		iLength += 4;

		stream.WriteByte((byte)m_compression);
		++iLength;
		stream.WriteByte((byte)m_filter);
		++iLength;

		stream.Write(m_compressedData, 0, m_compressedData.Length);
		iLength += m_compressedData.Length;

		m_iLength = iLength;
	}

	/// <summary>
	/// (!) Stream position must be after header Reads record
	/// </summary>
	/// <param name="stream"></param>
	public override void Read( Stream stream )
	{
		MemoryStream ms;
		InflateReader ds;
		byte[] buffer;
		// The start position is kept so the bytes consumed by the header can be subtracted from
		// the record length later.
		long begin = stream.Position;

		stream.Read(m_uid, 0, 16);
		this.ReadSecondaryUID(stream);
		m_uncompressedSize = BiffRecord4.ReadInt32(stream);

		int left = BiffRecord4.ReadInt32(stream);
		int top = BiffRecord4.ReadInt32(stream);
		int right = BiffRecord4.ReadInt32(stream);
		int bottom = BiffRecord4.ReadInt32(stream);
		m_bounds = Rectangle.FromLTRB(left, top, right, bottom);

		int x = BiffRecord4.ReadInt32(stream);
		int y = BiffRecord4.ReadInt32(stream);
		m_size = new Point(x, y);

		m_savedSize = BiffRecord4.ReadInt32(stream);

		m_compression = (MsoBlipCompression)stream.ReadByte(); // (1) Type of compression
		m_filter = (MsoBlipFilter)stream.ReadByte(); // (1) Type of blip filter

		// release previously decompressed data
		if ( m_decompressed != null )
			m_decompressed.Close();

		// now decompress the rest of image data
		m_decompressed = new MemoryStream(); // for decompressed data
		long streampos = stream.Position - begin;
		long available = stream.Length - stream.Position;
		// The image part is the record length minus the header bytes already read, capped by what
		// the stream still holds; for example, a 1050-byte record with a 50-byte header gives
		// 1000, and a negative availability counts as 0.
		int imagesize = (int)Math.Min((long)this.m_iLength - streampos, Math.Max(available, 0));

		ms = new MemoryStream(imagesize); // for compressed data
		ms.SetLength(imagesize);

		// Bytes are read straight into the MemoryStream's buffer, and its length was set
		// beforehand so the buffer has room for them.
		stream.Read(ms.GetBuffer(), 0, imagesize);
		m_compressedData = new byte[ms.Length]; // save compressed image
		ms.Read(m_compressedData, 0, (int)ms.Length);
		// Rewinding lets the inflater or the plain copy start from the first compressed byte.
		ms.Position = 0;

		switch ( m_compression ) // Type of compression
		{
			case MsoBlipCompression.msoCompressionDeflate:
				ds = new InflateReader(ms);
				buffer = new byte[32768];
				int rd;
				// Inflation stops once the declared uncompressed size has been produced or the
				// reader returns 0; a negative or zero declared size produces no output.
				long remaining = Math.Max(m_uncompressedSize, 0);
				while ( remaining > 0 && (rd = ds.Read(buffer, 0, (int)Math.Min(buffer.Length, remaining))) > 0 )
				{
					m_decompressed.Write(buffer, 0, rd);
					remaining -= rd;
				}
				break;
			default: // no compression
				// Any compression value other than deflate is treated as raw image bytes and
				// copied unchanged.
				m_decompressed.Write(m_compressedData, 0, m_compressedData.Length);
				break;
		}

		m_decompressed.Position = 0; // fetch back decompressed data
		m_image = UnitConverter.StreamToImage(m_decompressed);
		ms.Close();
	}

	private void ReadSecondaryUID( Stream stream )
	{
	}

	public static MemoryStream ImageToStream( Image img )
	{
		if ( img == null )
			return null;
		MemoryStream ms = new MemoryStream();
		int height = img.Height;
		int width = img.Width;
		// The temporary bitmap only supplies a device context for the metafile to reference; it is
		// one pixel larger than the image in each direction.
		using ( Bitmap bmp = new Bitmap(width + 1, height + 1) )
		using ( Graphics tmpg = Graphics.FromImage(bmp) )
		{
			IntPtr hdc = tmpg.GetHdc();
			System.Drawing.GraphicsUnit pixel = GraphicsUnit.Pixel;
			RectangleF rectf = img.GetBounds(ref pixel);
			// The metafile records into ms, using the image's own pixel bounds as its frame.
			using ( Metafile metafile = new Metafile(ms, hdc, rectf, ConvertGraphicsUnitForMetafile(pixel)) )
			{
				// The device context is released once the metafile has been created, before
				// drawing into the metafile begins.
				tmpg.ReleaseHdc(hdc);
				using ( Graphics g = Graphics.FromImage(metafile) )
				{
					// The destination is one unit smaller in width and height than the frame
					// reported by GetBounds.
					RectangleF destRect = new RectangleF(rectf.X, rectf.Y, rectf.Width - 1, rectf.Height - 1);
					g.DrawImage(img, destRect);
				}
			}
		}
		// Rewinding lets the caller hash and read the metafile from its first byte.
		ms.Position = 0;
		return ms;
	}

	private static System.Drawing.Imaging.MetafileFrameUnit ConvertGraphicsUnitForMetafile( System.Drawing.GraphicsUnit unit )
	{
		switch ( unit )
		{
			case GraphicsUnit.Pixel:
				return System.Drawing.Imaging.MetafileFrameUnit.Pixel;

			case GraphicsUnit.Millimeter:
				return System.Drawing.Imaging.MetafileFrameUnit.Millimeter;

			case GraphicsUnit.Display:
				return System.Drawing.Imaging.MetafileFrameUnit.GdiCompatible;

			// World units have no metafile equivalent here and are treated as pixels; any unit not
			// listed throws.
			case GraphicsUnit.World:
				return System.Drawing.Imaging.MetafileFrameUnit.Pixel;

			case GraphicsUnit.Point:
				return System.Drawing.Imaging.MetafileFrameUnit.Point;

			case GraphicsUnit.Inch:
				return System.Drawing.Imaging.MetafileFrameUnit.Inch;

			case GraphicsUnit.Document:
				return System.Drawing.Imaging.MetafileFrameUnit.Document;

			default:
				throw new Exception("Bad GraphicsUnit");
		}
	}

	private byte[] ComputeSignature( Stream stream, int iSecondaryUIDSize )
	{
		MemoryStream memstream = new MemoryStream();

		try
		{
			// The hash of the whole stream is copied into the front of m_uid; if the MD5 provider
			// throws InvalidOperationException, the fallback hash is used instead.
			new System.Security.Cryptography.MD5CryptoServiceProvider().ComputeHash(stream).CopyTo(m_uid, 0);
		}
		catch ( System.InvalidOperationException )
		{
			new System.Security.Cryptography.MACTripleDES().ComputeHash(stream).CopyTo(m_uid, 0);
		}

		// remember the uncompressed size
		m_uncompressedSize = (int)stream.Length;

		DeflateWriter ds = new DeflateWriter(memstream, Spire.Compression.CompressionLevel.Best, false);

		int readin;
		byte[] buffer = new byte[32768];
		// ComputeHash leaves the stream at its end, so it is rewound before deflating.
		stream.Position = 0;
		long len = stream.Length; // safe

		while ( (readin = stream.Read(buffer, 0, 32768)) > 0 )
			ds.WriteBytes(buffer, 0, readin, stream.Position + 1 >= len /* EOS */);

		memstream.Position = 0;
		// The length is reset to the secondary UID size, and WriteContent recalculates it when the
		// record is written.
		m_iLength = iSecondaryUIDSize;
		m_savedSize = (int)memstream.Length;

		byte[] ret = new byte[memstream.Length];
		memstream.Position = 0;
		memstream.Read(ret, 0, (int)memstream.Length);
		return ret;
	}

	protected override object CloneInternal()
	{
		BlipRecord dib = (BlipRecord)base.CloneInternal();
		dib.m_compressedData = CloneHelper.CloneByteArray(m_compressedData);
		if ( m_decompressed != null )
		{
			// The clone gets its own decompressed stream, rewound, so the two records never share
			// a position.
			dib.m_decompressed = MellaRio.Core.Spreadsheet.UtilityMethods.GetStream(m_decompressed);
			dib.m_decompressed.Position = 0;
		}
		if ( m_image != null )
			dib.m_image = UnitConverter.StreamToImage(dib.m_decompressed);
		return dib;
	}

	protected override void ReleaseResources()
	{
		if ( m_decompressed != null )
		{
			m_decompressed.Close();
			m_decompressed = null;
		}
	}

	/// <summary>
	/// Dispose runs only while the decompressed stream is still held, and base.Finalize runs even
	/// if Dispose throws.
	/// </summary>
	protected override void Finalize()
	{
		try
		{
			if ( m_decompressed != null )
				Dispose();
		}
		finally
		{
			base.Finalize();
		}
	}
}
