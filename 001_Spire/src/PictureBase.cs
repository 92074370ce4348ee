/*
 * Wraps one image belonging to a presentation document. The image record can be built from a
 * bitmap, a metafile, a stream, a file or another picture. Each constructor caches a pixel width
 * and height that start at 1, reading the size either from a parsed header or by decoding the
 * bytes with System.Drawing. Format is always read live from imageData, and SaveTo, Thumbnail,
 * RenderImage, Width and Height all branch on it, with WMF handled specially.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;

internal abstract class PictureBase
{
	internal PresentationDocument slide;

	internal ImageRecord2 imageData;

	/// <summary>
	/// Cached size. It stays at 1 when neither the header reader nor decoding yields a size; for
	/// WMF, Width and Height ignore it.
	/// </summary>
	protected float width;

	protected float height;

	private Color fillColor;

	internal abstract string FileExtension { get; }

	/// <summary>
	/// Raster records are probed with StreamHeaderReader over their bytes, and metafile records are
	/// decoded as an Image. Any other record type keeps the 1x1 default.
	/// </summary>
	internal PictureBase(PresentationDocument document, ImageRecord2 data)
	{
		fillColor = Color.Empty;
		CheckDocument(document);
		slide = document;
		imageData = data;
		width = 1f;
		height = 1f;
		byte[] array = GetBytes();
		if (data is ImageRecord)
		{
			MemoryStream memoryStream = new MemoryStream(array, writable: false);
			StreamHeaderReader headerReader = new StreamHeaderReader(memoryStream);
			if (headerReader.iwc())
			{
				width = headerReader.ivn();
				height = headerReader.ivo();
			}
			memoryStream.Close();
		}
		if (data is MetafileObject)
		{
			MemoryStream stream2 = new MemoryStream(array, writable: false);
			Image image2 = null;
			try
			{
				image2 = Image.FromStream(stream2);
			}
			catch (Exception ex2)
			{
				// A metafile that fails to decode is only logged, so construction still succeeds
				// with the 1x1 size.
				GraphicsUtils.LogException(ex2);
			}
			if (image2 != null)
			{
				width = image2.Width;
				height = image2.Height;
				image2.Dispose();
			}
			stream2.Close();
		}
		imageData.bxg().kre(imageData.__nef2d127de37b942baad06145() - 8);
	}

	public PictureBase(PresentationDocument document, Metafile metafile)
		: this(document, new MetafileObject(metafile))
	{
	}

	public PictureBase(PresentationDocument document, Bitmap bitmap)
		: this(document, new ImageRecord(bitmap))
	{
	}

	/// <summary>
	/// closeStream is false, so the caller's stream is left open.
	/// </summary>
	public PictureBase(PresentationDocument document, Stream stream)
		: this(document, stream, false)
	{
	}

	/// <summary>
	/// Copies the stream from its current position into memory in 4096-byte chunks. The buffer is
	/// pre-sized from stream.Length, so the stream must report a length.
	/// </summary>
	internal PictureBase(PresentationDocument document, Stream stream, bool closeStream)
	{
		fillColor = Color.Empty;
		CheckDocument(document);
		slide = document;
		width = 1f;
		height = 1f;
		byte[] array = new byte[4096];
		MemoryStream memoryStream = new MemoryStream((int)stream.Length);
		int num;
		while ((num = stream.Read(array, 0, array.Length)) > 0)
		{
			memoryStream.Write(array, 0, num);
		}
		memoryStream.Position = 0L;
		StreamHeaderReader headerReader = new StreamHeaderReader(memoryStream);
		// When the header is recognised, the size comes from it and the bytes become an
		// ImageRecord without any GDI+ decode.
		if (headerReader.iwc())
		{
			width = headerReader.ivn();
			height = headerReader.ivo();
			memoryStream.Position = 0L;
			imageData = new ImageRecord(memoryStream);
			if (closeStream)
			{
				stream.Close();
			}
			return;
		}
		memoryStream.Position = 0L;
		// Unlike the record constructor, a decode failure here is not caught and propagates to the
		// caller.
		Image image = Image.FromStream(memoryStream);
		width = image.Width;
		height = image.Height;
		memoryStream.Position = 0L;
		if (image.RawFormat.Equals(ImageFormat.Wmf) || image.RawFormat.Equals(ImageFormat.Emf))
		{
			imageData = new MetafileObject((Metafile)image, memoryStream);
		}
		else
		{
			imageData = new ImageRecord(memoryStream);
		}
		image.Dispose();
		memoryStream.Close();
		if (closeStream)
		{
			stream.Close();
		}
	}

	/// <summary>
	/// Opens the file read-only and passes closeStream true, so the FileStream is closed after its
	/// bytes are copied.
	/// </summary>
	public PictureBase(PresentationDocument document, string fileName)
		: this(document, new FileStream(fileName, FileMode.Open, FileAccess.Read), true)
	{
	}

	/// <summary>
	/// Pict and metafile records are copied through their copy constructors. Dib records are
	/// written with bxf into a buffer sized by __nef2d127de37b942baad06145, then read back with bxe
	/// against the new document. Other formats are rebuilt from ToBytes with the same Format.
	/// </summary>
	internal PictureBase(PresentationDocument document, PictureBase source)
	{
		fillColor = Color.Empty;
		CheckDocument(document);
		slide = document;
		switch (source.imageData.Format)
		{
		case ImageDataMode.Pict:
			imageData = new EmbeddedImageRecord((EmbeddedImageRecord)source.imageData);
			break;
		case ImageDataMode.Emf:
		case ImageDataMode.Wmf:
			imageData = new MetafileObject((MetafileObject)source.imageData);
			break;
		case ImageDataMode.Dib:
		{
			byte[] data = new byte[source.imageData.__nef2d127de37b942baad06145()];
			MemoryStream dataStream = new MemoryStream(data);
			BinaryWriter writer = new BinaryWriter(dataStream);
			source.imageData.bxf(writer);
			ImageRecord record = new ImageRecord();
			dataStream.Seek(0L, SeekOrigin.Begin);
			BinaryReader reader = new BinaryReader(dataStream);
			record.bxe(document, reader);
			imageData = record;
			break;
		}
		default:
		{
			byte[] buffer = source.imageData.ToBytes();
			MemoryStream input = new MemoryStream(buffer, writable: false);
			imageData = new ImageRecord(input, source.imageData.Format);
			input.Close();
			break;
		}
		}
		// The copy keeps the source's Uid value. It also takes the raw width and height fields,
		// not the screen-based WMF values.
		imageData.Uid = new Guid(source.imageData.Uid.ToByteArray());
		width = source.width;
		height = source.height;
	}

	public void SaveTo(Stream stream)
	{
		// WMF is written as the metafile's own stream bytes; every other format goes through
		// WriteTo.
		if (Format == ImageFormat.Wmf)
		{
			byte[] array = ((MetafileObject)imageData).GetStreamBytes();
			stream.Write(array, 0, array.Length);
			return;
		}
		imageData.WriteTo(stream);
	}

	public Image Thumbnail
	{
		get
		{
			if (Format == ImageFormat.Wmf)
			{
				return ((MetafileObject)imageData).LoadMetafile();
			}
			if (Format == ImageFormat.Exif)
			{
				return null;
			}
			return imageData.RenderImage(new SizeF(0f, 0f));
		}
	}

	internal byte[] GetBytes()
	{
		return imageData.ToBytes();
	}

	internal Image RenderImage(SizeF size)
	{
		if (Format == ImageFormat.Wmf)
		{
			return ((MetafileObject)imageData).LoadMetafile();
		}
		if (Format == ImageFormat.Exif)
		{
			return null;
		}
		return imageData.RenderImage(size);
	}

	public PresentationDocument Slide
	{
		get
		{
			return slide;
		}
	}

	public ImageFormat Format
	{
		get
		{
			return imageData.GetImageFormat();
		}
	}

	internal float Width
	{
		get
		{
			if (Format == ImageFormat.Wmf)
			{
				// For WMF the cached width is ignored and the primary screen's width is reported
				// instead.
				return Screen.PrimaryScreen.Bounds.Width;
			}
			return width;
		}
	}

	internal float Height
	{
		get
		{
			if (Format == ImageFormat.Wmf)
			{
				return Screen.PrimaryScreen.Bounds.Height;
			}
			return height;
		}
	}

	internal Color FillColor
	{
		get
		{
			return fillColor;
		}
	}

	internal void SetFillColor(Color color)
	{
		fillColor = color;
	}

	/// <summary>
	/// A null document throws ProcessingException before slide or imageData is assigned.
	/// </summary>
	private static void CheckDocument(PresentationDocument document)
	{
		int key = 7;
		if (document == null)
		{
			throw new ProcessingException(Spire.Presentation.Collections.AnimationEffectCollection.b("", key));
		}
	}
}
