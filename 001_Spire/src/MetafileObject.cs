/*
 * Holds a picture as a deflate-compressed metafile plus the bounds, sizes and flags stored beside
 * it in the record. It can be built by copying another record, by re-recording a GDI+ Metafile
 * into a fresh EMF, or from raw file bytes. ReadRecordContent and WriteRecordContent use the same
 * field order. LoadMetafile and GetStreamBytes put a 22-byte header from BuildHeader in front of
 * the WriteTo output. WriteImageData and GetImageData undo the compression according to mode.
 */
using System;
using System.Drawing;
using System.IO;
using System.Drawing.Imaging;
using LanvoDex.General.Paper.Drawing.Ps;
using Spire.Presentation.Collections;

internal class MetafileObject : ImageRecord2
{
	private int dataSize;
	private int left;
	private int top;
	private int right;
	private int bottom;
	private int emuWidth;
	private int emuHeight;
	private MetafileMode mode;
	private byte flags;

	internal MetafileObject()
	{
	}

	/// <summary>
	/// Copies the payload into a new array and rebuilds Uid from its bytes, so the new record does
	/// not share the source's payload array.
	/// </summary>
	public MetafileObject(MetafileObject oepaqRecord)
	{
		this.GetHead().Index = oepaqRecord.GetHead().Index;
		this.GetHead().Level = oepaqRecord.GetHead().Level;

		byte[] buf = new byte[oepaqRecord.Payload.Length];
		Array.Copy(oepaqRecord.Payload, buf, buf.Length);
		this.Payload = buf;

		this.Uid = new System.Guid(oepaqRecord.Uid.ToByteArray());
		// A Guid is 16 bytes, so a 100-byte payload gives a head size of 16 + 1 + 100 = 117.
		this.GetHead().Size = this.Uid.ToByteArray().Length + 1 + buf.Length;
		mode = oepaqRecord.mode;
		dataSize = oepaqRecord.dataSize;
		right = oepaqRecord.right;
		top = oepaqRecord.top;
		left = oepaqRecord.left;
		bottom = oepaqRecord.bottom;
		emuWidth = oepaqRecord.emuWidth;
		emuHeight = oepaqRecord.emuHeight;
		flags = oepaqRecord.flags;
	}

	internal MetafileObject(Metafile metafile)
	{
		int id = 16;
		this.GetHead().Index = 61466;
		this.GetHead().Level = 980;

		Rectangle rect = metafile.GetMetafileHeader().Bounds;
		Bitmap bmp = null;
		// Retries bitmap allocation, dividing the rectangle by 10 after each failure, and throws
		// only when both sides are already under 300. For example, 4000x3000 fails and becomes
		// 400x300, then 40x30, and a failure at 40x30 throws.
		while (true)
		{
			try
			{
				bmp = new Bitmap(rect.Width, rect.Height, metafile.PixelFormat);
				break;
			}
			catch (Exception ex)
			{
				if (rect.Width < 300 && rect.Height < 300)
				{
					throw new Exception(AnimationEffectCollection.DecryptString("", id), ex);
				}
				//Bitmap分配内存不足缩小一定倍数
				GraphicsUtils.LogException(ex);
				rect.X = rect.Left / 10;
				rect.Y = rect.Top / 10;
				rect.Width = rect.Width / 10;
				rect.Height = rect.Height / 10;
				continue;
			}
		}
		Graphics bitmapGraph = Graphics.FromImage(bmp);
		bitmapGraph.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
		bitmapGraph.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
		bitmapGraph.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
		IntPtr propIntPtrHDC = bitmapGraph.GetHdc();
		MemoryStream metaStream = new MemoryStream();

		// The bitmap's device context only serves as the reference for the new EMF-only metafile,
		// so it is released as soon as the metafile exists.
		Metafile metafileMeta = new Metafile(metaStream, propIntPtrHDC, EmfType.EmfOnly);
		bitmapGraph.ReleaseHdc(propIntPtrHDC);
		Graphics metafileGraph = Graphics.FromImage(metafileMeta);

		metafileGraph.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
		metafileGraph.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
		metafileGraph.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;

		metafileGraph.DrawImage(metafile, rect);

		// Disposing the recording metafile completes the EMF data in metaStream, so this must come
		// before ToArray.
		metafileMeta.Dispose();
		byte[] arrayData = metaStream.ToArray();
		Payload = PsZipCodec.Compress(arrayData, PsZipMethod.Deflate);
		// Uid and dataSize both come from the uncompressed EMF bytes, not from the compressed
		// payload.
		SetUid(arrayData);
		dataSize = arrayData.Length;
		left = rect.Left;
		top = rect.Top;
		right = rect.Right;
		bottom = rect.Bottom;
		// One unit of the rectangle becomes 12700 EMUs, so a width of 100 is stored as 1270000.
		emuWidth = rect.Width * 12700;
		emuHeight = rect.Height * 12700;
		mode = MetafileMode.Deflate;
		flags = 0xFE;
	}

	internal MetafileObject(Metafile metafile, Stream stream)
	{
		byte[] arrayData = new byte[stream.Length];
		stream.Read(arrayData, 0, arrayData.Length);

		int offset = 0;
		// EMF data gets one Index/Level pair. Anything else is treated as WMF and gets the other
		// pair.
		if (ImageInfoReader.IsEmf(arrayData))
		{
			GetHead().Index = 61466;
			GetHead().Level = 980;
		}
		else
		{
			this.GetHead().Index = 61467;
			this.GetHead().Level = 534;
			int placeableKey = EndianBinaryCodec.ReadUInt16At(arrayData, 0);
			int placeableVal = EndianBinaryCodec.ReadUInt16At(arrayData, 2);
			// A match with the same key that BuildHeader writes means the data starts with a
			// 22-byte header, which offset skips.
			if (placeableKey == 0xCDD7 && placeableVal == 0x9AC6)
			{
				offset = 22;
			}
		}

		MemoryStream contentStream = new MemoryStream();
		try
		{
			contentStream.Write(arrayData, offset, arrayData.Length - offset);
			Payload = PsZipCodec.Compress(stream, PsZipMethod.Deflate);
		}
		finally
		{
			if (contentStream != null)
			{
				contentStream.Dispose();
			}
		}

		// dataSize counts the whole input array, including any 22-byte header.
		dataSize = arrayData.Length;
		Rectangle picturePropVal = metafile.GetMetafileHeader().Bounds;
		left = picturePropVal.Left;
		top = picturePropVal.Top;
		right = picturePropVal.Right;
		bottom = picturePropVal.Bottom;
		emuWidth = picturePropVal.Width * 12700;
		emuHeight = picturePropVal.Height * 12700;
		mode = MetafileMode.Deflate;
		flags = 0xFE;
		SetUid(arrayData);
	}

	/// <summary>
	/// Builds a 22-byte header: the key, a zero word, the four bounds as 16-bit words, 96, two zero
	/// words, and a checksum that XORs every earlier 16-bit word. Bounds wider than 16 bits are
	/// truncated. With bounds 0,0,100,100, the checksum is 0x5711 ^ 100 ^ 100 ^ 96 = 0x5771.
	/// </summary>
	internal byte[] BuildHeader()
	{
		byte[] hdrArray = new byte[22];
		ushort uCRCValue = 0;
		EndianBinaryCodec.WriteUInt32At(hdrArray, 0, 0x9AC6CDD7);
		uCRCValue ^= 0xCDD7;
		uCRCValue ^= 0x9AC6;
		EndianBinaryCodec.WriteUInt16At(hdrArray, 4, 0);
		EndianBinaryCodec.WriteUInt16At(hdrArray, 6, left);
		uCRCValue ^= (ushort)left;
		EndianBinaryCodec.WriteUInt16At(hdrArray, 8, top);
		uCRCValue ^= (ushort)top;
		EndianBinaryCodec.WriteUInt16At(hdrArray, 10, right);
		uCRCValue ^= (ushort)right;
		EndianBinaryCodec.WriteUInt16At(hdrArray, 12, bottom);
		uCRCValue ^= (ushort)bottom;
		EndianBinaryCodec.WriteUInt16At(hdrArray, 14, 96);
		uCRCValue ^= 96;
		EndianBinaryCodec.WriteUInt16At(hdrArray, 16, 0);
		EndianBinaryCodec.WriteUInt16At(hdrArray, 18, 0);
		EndianBinaryCodec.WriteUInt16At(hdrArray, 20, uCRCValue);
		return hdrArray;
	}

	internal byte[] GetStreamBytes()
	{
		byte[] bytes = BuildHeader();
		MemoryStream memStream = new MemoryStream();
		memStream.Write(bytes, 0, bytes.Length);
		// The header is written first, so the result is the header followed by the WriteTo output.
		WriteTo(memStream);
		return memStream.ToArray();
	}

	internal Metafile LoadMetafile()
	{
		byte[] bytes = BuildHeader();
		MemoryStream memStream = new MemoryStream();
		memStream.Write(bytes, 0, bytes.Length);
		WriteTo(memStream);
		// The stream is rewound so that Metafile.FromStream reads from the header. A load failure
		// is logged and yields null instead of an exception.
		memStream.Position = 0;
		Metafile MetafileVal = null;
		try
		{
			MetafileVal = (Metafile)Metafile.FromStream(memStream);
		}
		catch (Exception ex)
		{
			GraphicsUtils.LogException(ex);
		}
		return MetafileVal;
	}

	internal override void WriteImageData(Stream dataStream)
	{
		byte[] pictureData;
		// Deflate payloads are inflated and None payloads are written as they are. Any other mode
		// throws here, while GetImageData returns null for it.
		switch (mode)
		{
			case MetafileMode.Deflate:
				pictureData = PsZipCodec.Decompress(Payload, 0, PsZipMethod.Deflate);
				dataStream.Write(pictureData, 0, pictureData.Length);
				break;
			case MetafileMode.None:
				dataStream.Write(Payload, 0, Payload.Length);
				break;
			default:
				throw new Exception(AnimationEffectCollection.DecryptString("", 14));
		}
	}

	internal override byte[] GetImageData()
	{
		byte[] recordData = null;
		switch (mode)
		{
			case MetafileMode.Deflate:
				recordData = PsZipCodec.Decompress(Payload, 0, PsZipMethod.Deflate);
				break;
			case MetafileMode.None:
				recordData = Payload;
				break;
			default:
				recordData = null;
				break;
		}
		return recordData;
	}

	/// <summary>
	/// sizeVal is not used. The metafile is built from the WriteTo output alone, without the
	/// BuildHeader prefix, and any failure is logged and gives null.
	/// </summary>
	internal override Image CreateImage(SizeF sizeVal)
	{
		try
		{
			MemoryStream memStream = new MemoryStream();
			WriteTo(memStream);
			memStream.Position = 0;
			return new Metafile(memStream);
		}
		catch (Exception ex)
		{
			GraphicsUtils.LogException(ex);
		}

		return null;
	}

	protected override void ReadRecordContent(BinaryReader reader)
	{
		// nReadLen marks where the record body starts, so the end of the record can be found from
		// the head size.
		int nReadLen = (int)reader.BaseStream.Position;
		// When the low bit of Level is set, an extra 16 bytes are skipped and the bit is cleared,
		// so a later write emits only the single Uid.
		if ((GetHead().Level & 0x0001) > 0)
		{
			reader.ReadBytes(16);
			GetHead().Level &= ~0x0001;
		}

		Uid = ImageRecord2.ReadUid(reader);
		dataSize = reader.ReadInt32();
		left = reader.ReadInt32();
		top = reader.ReadInt32();
		right = reader.ReadInt32();
		bottom = reader.ReadInt32();
		emuWidth = reader.ReadInt32();
		emuHeight = reader.ReadInt32();
		int nLen = reader.ReadInt32();
		mode = (MetafileMode)reader.ReadByte();
		flags = reader.ReadByte();
		// The payload may not pass the head's size or the stream's end. For example, with a start
		// of 100, a head size of 80 and a stream length of 150, the limit is 150.
		long recordEnd = Math.Min((long)nReadLen + this.GetHead().Size, reader.BaseStream.Length);
		if (nLen < 0 || nLen > recordEnd - reader.BaseStream.Position)
		{
			throw new InvalidDataException();
		}
		Payload = reader.ReadBytes(nLen);
		// Position is set to the record's declared end, so any bytes after the payload are
		// skipped.
		reader.BaseStream.Position = nReadLen + this.GetHead().Size;
	}
	/// <summary>
	/// Writes the same field order that ReadRecordContent reads: the 16-byte Uid, eight 32-bit
	/// integers, the mode and flags bytes, then the payload.
	/// </summary>
	protected override void WriteRecordContent(BinaryWriter writer)
	{
		writer.Write(Uid.ToByteArray());
		writer.Write(dataSize);
		writer.Write(left);
		writer.Write(top);
		writer.Write(right);
		writer.Write(bottom);
		writer.Write(emuWidth);
		writer.Write(emuHeight);
		writer.Write(Payload.Length);
		writer.Write((byte)mode); //Compression
		writer.Write(flags);
		writer.Write(Payload);
	}

	internal override int GetRecordLen()
	{
		// 32 covers the eight 32-bit integers and 2 covers the mode and flags bytes. A 100-byte
		// payload gives 8 + 16 + 32 + 2 + 100 = 158.
		int nLen = 8 + Uid.ToByteArray().Length + 32 + 2 + Payload.Length;
		return nLen;
	}

	internal MetafileMode Mode
	{
		get { return mode; }
	}
}
