/*
 * Holds a drawing blip whose image is stored as EMF. Setting PreviewImage converts the image to
 * EMF, hashes it into alfm and deflates it into alfl. The write override serializes hash, sizes,
 * bounds, compression, filter and data in one order, and the read override parses that same order.
 * Reading inflates the data into alfk and decodes alft from it. alfn holds the uncompressed size
 * and alfq the compressed size, both set by Compress.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Security.Cryptography;

using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;

internal partial class PictureBlipRecord :
    RecordBase,
	IDisposable,
	IBlipRecord
{
    /// <summary>
    /// Every constructor starts with a zeroed 16-byte hash and no filter, and the Hash setter
    /// insists on that length.
    /// </summary>
    public PictureBlipRecord(RecordBase parent) :
		base(parent)
	{
		alfm = new byte[16];
		alfs = MsoBlipFilter.msofilterNone;
	}

    public PictureBlipRecord(RecordBase parent, byte[] data, int iOffset) :
		base(parent, data, iOffset)
	{
		alfm = new byte[16];
		alfs = MsoBlipFilter.msofilterNone;
	}

	public PictureBlipRecord(RecordBase parent, Stream stream) :
		base(parent, stream, (RecordReadOptions)null)
	{
		alfm = new byte[16];
		alfs = MsoBlipFilter.msofilterNone;
	}

	public Image PreviewImage
	{
		get{	return alft;	}
		// The converted EMF stream is closed once Compress has copied its result into alfl.
		set
		{
			if (value == null)
			{
                throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u0092ες\u0001ίη\u0017φϋ\u0004φϊϋΕω\u0001ΌίΝρι\u0015ϋΈΈ", 14));
			}
			alft = value;
			MemoryStream stream = PictureBlipRecord.ConvertToEmf(alft);
			alfl = Compress(stream, 0);
			stream.Close();
		}
	}

	/// <summary>
	/// 16-byte checksum value that is used to detect the presence of duplicates in the collection object. 
	/// </summary>
	public byte[] Hash
	{
		get{	return alfm;	}
		set
		{
            if (value == null) throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u0001ί\u0005φϋ\u0004φϊϋΝρι\u0011ςΜΝΘΓρΎρΈΙϊρω\u0001ί", 17));
            // The array is stored, not copied, so a later Compress writes the new hash into the
            // caller's array.
            if (value.Length != alfm.Length) throw new ArgumentOutOfRangeException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u0001ί\u0005φϋ\u0004φϊϋΝγόν\u0011ςΜΝΘΓρΎρΈΙϊρω\u0001ί", 17));

			alfm = value;
		}
	}

    /// <summary>
    /// The header is 16 + 8 × 4 + 2 = 50 bytes, so m_iLength ends as 50 plus alfl.Length. alft must
    /// be set beforehand because its size feeds the bounds and the EMU point.
    /// </summary>
    public override void __n5feceb66ffc86f38d952786c(Stream stream, int iOffset, List<int> arrBreaks, List<List<BiffRecordRaw>> arrRecords)
	{
		alfo.Y = 0;
		alfo.X = 0;
		alfo.Width = alft.Width;
		alfo.Height = alft.Height;
		alfp.X = (int)ImageConverter.sxy(alft.Width, MellaRio.MeasureUnits.EMU);
		alfp.Y = (int)ImageConverter.sxy(alft.Height, MellaRio.MeasureUnits.EMU);

		// Only a zero dqn() is replaced: dqo gets the EMF blip type and dqm gets 980. A nonzero
		// value is kept.
		if (dqn() == 0)
		{
            this.dqo(MsoRecords.msofbtBlipEMF);
            dqm(980);
		}

		alfr = MsoBlipCompression.msoCompressionDeflate;
		
		int iSize = 0;

		stream.Write(alfm, 0, alfm.Length);
		iSize += alfm.Length;

		RecordBase.dqo(stream, alfn);
		iSize += 4;

		// write document rect
		RecordBase.dqo(stream, alfo.Left);
		iSize += 4;

		RecordBase.dqo(stream, alfo.Top);
		iSize += 4;

		RecordBase.dqo(stream, alfo.Right);
		iSize += 4;

		RecordBase.dqo(stream, alfo.Bottom);
		iSize += 4;

		RecordBase.dqo(stream, alfp.X);
		iSize += 4;

		RecordBase.dqo(stream, alfp.Y);
		iSize += 4;

		RecordBase.dqo(stream, alfq);
		iSize += 4;

		stream.WriteByte((byte)alfr);
		iSize++;

		stream.WriteByte((byte)alfs);
		iSize++;

		stream.Write(alfl, 0, alfl.Length);
		iSize += alfl.Length;

		m_iLength = iSize;
	}

    /// <summary>
    /// After the header, the rest of the record (m_iLength minus the bytes read so far) is blip
    /// data. alfl keeps those bytes as stored. alfk receives them inflated when the compression
    /// byte is deflate, and unchanged otherwise. alft is then decoded from alfk.
    /// </summary>
    public override void __n5feceb66ffc86f38d952786c(Stream stream)
	{
		long lStart = stream.Position;
		stream.Read(alfm, 0, 16);

		alfn = RecordBase.dqr(stream);

		int iLeft = RecordBase.dqr(stream);
		int iTop = RecordBase.dqr(stream);
		int iRight = RecordBase.dqr(stream);
		int iBottom = RecordBase.dqr(stream);

		alfo = Rectangle.FromLTRB(iLeft, iTop,
			iRight, iBottom);

		iLeft = RecordBase.dqr(stream);
		iTop = RecordBase.dqr(stream);
		alfp = new Point(iLeft, iTop);

		alfq = RecordBase.dqr(stream);

		alfr = (MsoBlipCompression)stream.ReadByte();
        alfs = (MsoBlipFilter)(stream.ReadByte());

		// A stream from an earlier read is closed before a new one replaces it.
		if (alfk != null)
		{
			alfk.Close();
		}

		alfk = new MemoryStream();

		long iDif = stream.Position - lStart;

		long lRecSize = m_iLength - iDif;

		// Example: with m_iLength 40 and 50 header bytes read, lRecSize is -10 and the exception
		// is thrown before any buffer is allocated.
		if (lRecSize < 0 || lRecSize > int.MaxValue ||
			(stream.CanSeek && lRecSize > stream.Length - stream.Position))
		{
			throw new ArgumentOutOfRangeException("m_iLength");
		}

		int iRecSize = (int)lRecSize;

		MemoryStream data = new MemoryStream(iRecSize);
		data.SetLength(iRecSize);
		stream.Read(data.GetBuffer(), 0, iRecSize);
		
		// Convert buffer to byte array
		alfl = new byte[data.Length];
		data.Read(alfl, 0, (int)data.Length);
		// Copying into alfl read data to its end, so it is rewound for the inflater.
		data.Position = 0;

		if (alfr == MsoBlipCompression.msoCompressionDeflate)
		{
			InflateStream deflate = new InflateStream(data);

			byte[] buf = new byte[32768];
			int iRead = 0;

			while ((iRead = deflate.avub(buf, 0, buf.Length)) > 0)
				alfk.Write(buf, 0, iRead);
		}
		else
		{
			alfk.Write(alfl, 0, alfl.Length);
		}

		// Rewound so the image decoder starts at the first byte.
		alfk.Position = 0;
		alft = ImageConverter.sxy(alfk);
	
		data.Close();
	}

    /// <summary>
    /// Returns null for a null image. Otherwise returns a new stream, positioned at 0, that the
    /// caller must close. The bitmap, one pixel larger than the image, only supplies the device
    /// context the Metafile constructor needs as a reference.
    /// </summary>
    public static MemoryStream ConvertToEmf(Image image) {
		if (image == null)
		{
			return null;
		}
		
		MemoryStream result = new MemoryStream();

		int iHeight = image.Height;
	    int w = image.Width;
	    using (Bitmap bitmap = new Bitmap(w + 1, iHeight + 1)) {
            // Draw image on the temporary image
            using (Graphics graphics = Graphics.FromImage(bitmap)) {
                // To create an EMF from an Image, we first create an EMF which is the same size in pixels as the image...
                IntPtr hdc = graphics.GetHdc();
                GraphicsUnit unit = GraphicsUnit.Pixel; // Instead of hardcoding GraphicsUnit.Pixel, pull the native unit of image with GetBounds
                RectangleF bounds = image.GetBounds(ref unit);

                // Convert the Graphics object's unit type to a Metafile's frame unit type (This isn't as simple as a direct cast)
                MetafileFrameUnit munit = GetFrameUnit(unit);

                using (Metafile mf = new Metafile(result, hdc, bounds, munit)) {
                    // The device context is needed only while the Metafile is built, so it is
                    // released before drawing starts.
                    graphics.ReleaseHdc(hdc);
                    // Second, draw the image onto the EMF 
                    using (Graphics graph = Graphics.FromImage(mf)) {
                        // Adjust the width by substracting 1, to ensure the full image appears on the EMF
                        RectangleF destRect = new RectangleF(bounds.X, bounds.Y, bounds.Width - 1, bounds.Height - 1);
                        graph.DrawImage(image, destRect);
                    }
                }
            }
        }

		result.Position = 0;

		return result;
	}

    /// <summary>
    /// World maps to Pixel and Display to GdiCompatible; any unit not listed throws.
    /// </summary>
    private static MetafileFrameUnit GetFrameUnit(GraphicsUnit unit) {
        switch (unit) {
                case GraphicsUnit.World: return MetafileFrameUnit.Pixel;
                case GraphicsUnit.Display: return MetafileFrameUnit.GdiCompatible;
                case GraphicsUnit.Pixel: return MetafileFrameUnit.Pixel;
                case GraphicsUnit.Point: return MetafileFrameUnit.Point;
                case GraphicsUnit.Inch: return MetafileFrameUnit.Inch;
                case GraphicsUnit.Document: return MetafileFrameUnit.Document;
                case GraphicsUnit.Millimeter: return MetafileFrameUnit.Millimeter;
                default: throw new Exception(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ŭΧΡδ΢ΝϊΊςέ\u0001Θ΢Ν", 15));
        }
    }

    /// <summary>
	/// Compresses data using Deflate method.
	/// </summary>
	/// <param name="data">Data to be compressed.</param>
	/// <param name="iLength">Record length to set.</param>
	/// <returns>Compessed data.</returns>
	private byte[] Compress(Stream data, int iLength)
	{
		// Hashes the whole stream into alfm and records its length in alfn. Then deflates it in 32
		// KB chunks, stores the compressed size in alfq and sets m_iLength from iLength. Returns
		// the compressed bytes.
		byte[] result = null;

		MemoryStream stream = new MemoryStream();

		try
		{
			MD5CryptoServiceProvider provider = new MD5CryptoServiceProvider();
			byte[] hash = provider.ComputeHash(data);
			hash.CopyTo(alfm, 0);
		}
		catch (InvalidOperationException)	// FIPS-Compliant
		{
			// When MD5CryptoServiceProvider cannot be created, MACTripleDES computes the value
			// instead, and it is copied to the start of alfm.
			MACTripleDES provider = new MACTripleDES();
			byte[] hash = provider.ComputeHash(data);
			hash.CopyTo(alfm, 0);
		}

		alfn = (int)data.Length;

		// Create ZLib compessor
		DeflateStream compressor = new DeflateStream(stream, Spire.Compression.CompressionLevel.Best, false);

		int iRead = 0;
		byte[] buf = new byte[32768];

		// ComputeHash read the stream to its end, so it is rewound before compression reads it
		// again.
		data.Position = 0;
		long lDataLength = data.Length;

		while ((iRead = data.Read(buf, 0, buf.Length)) > 0)
		{
			// Example: for 40000 bytes, the first read ends at 32768, which is not last. The
			// second ends at 40000, which is.
			bool bIsLast = data.Position + 1 >= lDataLength;

			compressor.avrx(buf, 0, iRead, bIsLast);
		}

		stream.Position = 0;

		m_iLength = iLength;

		alfq = (int)stream.Length;
		result = new byte[stream.Length];

        stream.Position = 0;
		stream.Read(result, 0, (int)stream.Length);
	
		return result;
	}

	#region ICloneable interface implementation

	protected override object __nef2d127de37b942baad06145() {
        // alfl and alfk go through ArrayCopier.qth and UtilityMethods.azwz. The clone's image is
        // rebuilt from the clone's alfk rather than assigned from alft.
        PictureBlipRecord clone = (PictureBlipRecord)base.__nef2d127de37b942baad06145();

		clone.alfl = ArrayCopier.qth(alfl);
		if (alfk != null)
		{
			clone.alfk = MellaRio.Core.Spreadsheet.UtilityMethods.azwz(alfk);
			clone.alfk.Position = 0;
		}
		if (alft != null)
		{
			clone.alft = ImageConverter.sxy(clone.alfk);
		}
        return clone;
	}
	#endregion

    /// <summary>
    /// A later read creates a fresh stream.
    /// </summary>
    protected override void ResetStream() {
        if (alfk != null) {
            alfk.Close();
            alfk = null;
        }
    }

    #region IDisposable interface implementation

	/// <summary>
	/// Dispose runs only while alfk is set. base.ReleaseResources runs even if Dispose throws.
	/// </summary>
	protected override void ReleaseResources()
	{
		try
		{
            if (alfk != null) {
               Dispose();
            }
		}
		finally
		{
			base.ReleaseResources();
		}
	}
	#endregion
}
