/*
 * Stores a picture as a drawing blip record that holds a Windows metafile, deflate-compressed.
 * Setting Image redraws the picture into an in-memory metafile, hashes it into the 16-byte uid and
 * compresses it. Save then writes a fixed 50-byte header followed by the compressed bytes. Parse
 * reads the same layout back, inflates the payload when its compression byte says deflate, and
 * loads the picture from the result. m_pictureStream holds the decoded bytes after Parse and is
 * released by DisposeResources.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Security.Cryptography;
using Spire.Compression;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;

[CLSCompliant(false)]
internal partial class MetafileBlipRecord : BiffRecordBase2, IDisposable, IBlipData
{
	/// <summary>
	/// Each constructor creates a 16-byte uid buffer, which Compress or Parse later fills, and
	/// marks the blip as unfiltered.
	/// </summary>
	public MetafileBlipRecord(BiffRecordBase2 parent) : base(parent)
	{
		m_uid = new byte[16];
		m_filter = MsoBlipFilter.msofilterNone;
	}

	public MetafileBlipRecord(BiffRecordBase2 parent, byte[] data, int offset) : base(parent, data, offset)
	{
		m_uid = new byte[16];
		m_filter = MsoBlipFilter.msofilterNone;
	}

	public MetafileBlipRecord(BiffRecordBase2 parent, Stream stream) : base(parent, stream, (BiffReadContext)null)
	{
		m_uid = new byte[16];
		m_filter = MsoBlipFilter.msofilterNone;
	}

	public Image Image
	{
		get {
			return m_picture;
		}
		// Storing a new picture also rebuilds the uid, both sizes and the compressed payload
		// through Compress, so Save can use them without further steps.
		set {
			if (value == null) {
				throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\b\t\u001e\u000b\u0006\n\u0011\n", 5));
			}
			m_picture = value;
			var metafile = ConvertToMetafile(m_picture);
			m_compressedData = Compress(metafile, 0);
			metafile.Close();
		}
	}

	public byte[] Header {
		get {
			return m_uid;
		}
		// Only a non-null array of exactly the uid's length (16) is accepted, and the caller's
		// array is kept rather than copied.
		set {
			if (value != null) {
			} else {
				throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
			}
			if (value.Length == m_uid.Length) {
			} else {
				throw new ArgumentOutOfRangeException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
			}
			m_uid = value;
		}
	}

	/// <summary>
	/// Requires Image to be set first: the bounds and the EMU size are recomputed from the
	/// picture's pixel size, while the uid and both sizes come from the last Compress or Parse. The
	/// header is 16 uid + 4 + 16 bounds + 8 size + 4 + 1 + 1 = 50 bytes, so 1000 compressed bytes
	/// give m_iLength 1050.
	/// </summary>
	public override void Save(Stream stream, int offset, List<int> breaks, List<List<BiffRecordRaw>> records)
	{
		m_bounds = new Rectangle(0, 0, m_picture.Width, m_picture.Height);
		m_sizeInEmu = new Point((int)UnitConverter.ConvertFromPixels(m_picture.Width, MellaRio.MeasureUnits.EMU), (int)UnitConverter.ConvertFromPixels(m_picture.Height, MellaRio.MeasureUnits.EMU));
		// A record with no type yet is given the EMF blip type and its instance value.
		if (RecordType() == 0) {
			SetRecordType(MsoRecords.msofbtBlipEMF);
			SetInstance(980);
		}
		m_compression = MsoBlipCompression.msoCompressionDeflate;
		int length = 0;
		stream.Write(m_uid, 0, m_uid.Length);
		length += m_uid.Length;
		WriteInt32(stream, m_uncompressedSize);
		length += 4;
		WriteInt32(stream, m_bounds.Left);
		length += 4;
		WriteInt32(stream, m_bounds.Top);
		length += 4;
		WriteInt32(stream, m_bounds.Right);
		length += 4;
		WriteInt32(stream, m_bounds.Bottom);
		length += 4;
		WriteInt32(stream, m_sizeInEmu.X);
		length += 4;
		WriteInt32(stream, m_sizeInEmu.Y);
		length += 4;
		WriteInt32(stream, m_compressedSize);
		length += 4;
		stream.WriteByte((byte)m_compression);
		length++;
		stream.WriteByte((byte)m_filter);
		length++;
		stream.Write(m_compressedData, 0, m_compressedData.Length);
		length += m_compressedData.Length;
		m_iLength = length;
	}

	/// <summary>
	/// m_iLength must already hold the record length, because the payload size is derived from it.
	/// </summary>
	public override void Parse(Stream stream)
	{
		long start = stream.Position;
		stream.Read(m_uid, 0, 16);
		m_uncompressedSize = ReadInt32(stream);
		int left = ReadInt32(stream);
		int top = ReadInt32(stream);
		int right = ReadInt32(stream);
		int bottom = ReadInt32(stream);
		m_bounds = Rectangle.FromLTRB(left, top, right, bottom);
		int x = ReadInt32(stream);
		int y = ReadInt32(stream);
		m_sizeInEmu = new Point(x, y);
		m_compressedSize = ReadInt32(stream);
		m_compression = (MsoBlipCompression)stream.ReadByte();
		m_filter = (MsoBlipFilter)stream.ReadByte();
		if (m_pictureStream != null) {
			m_pictureStream.Close();
		}
		m_pictureStream = new MemoryStream();
		var consumed = stream.Position - start;
		// Payload is the record length minus the 50 header bytes, capped by what the stream still
		// holds and never negative. For example, m_iLength 1050 gives 1000 bytes.
		var remaining = (int)Math.Max(0L, Math.Min(m_iLength - consumed, stream.Length - stream.Position));
		var data = new MemoryStream(remaining);
		data.SetLength(remaining);
		stream.Read(data.GetBuffer(), 0, remaining);
		m_compressedData = new byte[data.Length];
		// The copy into m_compressedData reads from position 0, so rewinding afterwards is what
		// lets the decompressor start at the first byte.
		data.Read(m_compressedData, 0, (int)data.Length);
		data.Position = 0;
		if (m_compression == MsoBlipCompression.msoCompressionDeflate) {
			var decompressor = new DeflateCompressor(data);
			var buffer = new byte[32768];
			var read = 0;
			while ((read = decompressor.Read(buffer, 0, buffer.Length)) > 0) {
				m_pictureStream.Write(buffer, 0, read);
			}
		} else {
			m_pictureStream.Write(m_compressedData, 0, m_compressedData.Length);
		}
		m_pictureStream.Position = 0;
		m_picture = UnitConverter.LoadImage(m_pictureStream);
		data.Close();
	}

	/// <summary>
	/// Hashes the whole source first, which leaves it at its end, so it must be rewound before
	/// compressing. If MD5 throws InvalidOperationException, a MACTripleDES hash is copied into the
	/// uid instead.
	/// </summary>
	private byte[] Compress(Stream source, int recordLength)
	{
		var result = new MemoryStream();
		try {
			new MD5CryptoServiceProvider().ComputeHash(source).CopyTo(m_uid, 0);
		} catch (InvalidOperationException) {
			new MACTripleDES().ComputeHash(source).CopyTo(m_uid, 0);
		}
		m_uncompressedSize = (int)source.Length;
		var compressor = new DeflateWriter(result, CompressionLevel.Best, false);
		var read = 0;
		var buffer = new byte[32768];
		source.Position = 0;
		var sourceLength = source.Length;
		while ((read = source.Read(buffer, 0, 32768)) > 0) {
			// A block is flagged as final once the read reaches the end. For 40000 bytes, the
			// first 32768-byte block is not final and the 7232-byte remainder is.
			compressor.WriteBlock(buffer, 0, read, source.Position + 1 >= sourceLength);
		}
		result.Position = 0;
		m_iLength = recordLength;
		m_compressedSize = (int)result.Length;
		var bytes = new byte[result.Length];
		result.Position = 0;
		result.Read(bytes, 0, (int)result.Length);
		return bytes;
	}

	/// <summary>
	/// Returns null for a null image; otherwise returns a stream rewound to 0 that holds the
	/// metafile.
	/// </summary>
	public static MemoryStream ConvertToMetafile(Image image)
	{
		if (image == null) {
			return null;
		}
		var result = new MemoryStream();
		int height = image.Height;
		int width = image.Width;
		// The bitmap only supplies a device context to base the metafile on; it is drawn on
		// nowhere.
		var bitmap = new Bitmap(width + 1, height + 1);
		try {
			var graphics = Graphics.FromImage(bitmap);
			try {
				var hdc = graphics.GetHdc();
				var unit = GraphicsUnit.Pixel;
				var bounds = image.GetBounds(ref unit);
				var frameUnit = GetFrameUnit(unit);
				var metafile = new Metafile(result, hdc, bounds, frameUnit);
				try {
					graphics.ReleaseHdc(hdc);
					using (var metafileGraphics = Graphics.FromImage(metafile))
					{
						// The image is drawn one unit smaller than its bounds on each axis.
						var target = new RectangleF(bounds.X, bounds.Y, bounds.Width - 1f, bounds.Height - 1f);
						metafileGraphics.DrawImage(image, target);
					}
				}
				finally {
					// The metafile is disposed before the stream is rewound and returned, so all
					// its records are in the stream by then.
					if (metafile != null) {
						metafile.Dispose();
					}
				}
			}
			finally {
				if (graphics != null) {
					graphics.Dispose();
				}
			}
		}
		finally {
			if (bitmap != null) {
				bitmap.Dispose();
			}
		}
		result.Position = 0;
		return result;
	}

	private static MetafileFrameUnit GetFrameUnit(GraphicsUnit unit)
	{
		// World maps to Pixel, the same as Pixel itself; any unit not listed throws.
		switch (unit) {
			case GraphicsUnit.World:
			return MetafileFrameUnit.Pixel;

			case GraphicsUnit.Millimeter:
			return MetafileFrameUnit.Millimeter;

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
		}
		throw new Exception(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("q}0\u000e\u001bx0NKh\u0005\u0015G{\u0010T@,͋\n", 1));
	}

	protected override object CloneRecord()
	{
		// The payload and the decoded stream are copied, and the clone's picture is loaded from
		// its own stream rather than taken from the original's Image object.
		var result = (MetafileBlipRecord)base.CloneRecord();
		result.m_compressedData = DeepCopyHelper.CopyByteArray(m_compressedData);
		if (m_pictureStream != null) {
			result.m_pictureStream = MellaRio.Core.Spreadsheet.UtilityMethods.CloneStream(m_pictureStream);
			result.m_pictureStream.Position = 0;
		}
		if (m_picture != null) {
			result.m_picture = UnitConverter.LoadImage(result.m_pictureStream);
		}
		return result;
	}

	/// <summary>
	/// Only the decoded stream is released here; m_picture is left as it is.
	/// </summary>
	protected override void DisposeResources()
	{
		if (m_pictureStream != null) {
			m_pictureStream.Close();
			m_pictureStream = null;
		}
	}

	/// <summary>
	/// Dispose runs only while a decoded stream is still held, and the base finalizer runs even if
	/// that throws.
	/// </summary>
	protected override void Finalize()
	{
		try {
			if (m_pictureStream != null) {
				Dispose();
			}
		}
		finally {
			base.Finalize();
		}
	}
}
