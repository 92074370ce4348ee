/*
 * Keeps a binary part's image bytes, filling the part's ᜃ buffer from its stream when it is empty,
 * and decodes them on demand into a System.Drawing image held only by a weak reference. Image and
 * Data hand out clones, so callers cannot alter the cached image or the stored bytes. Size,
 * position and resolution come from LoadImage, which those getters run first while nothing has
 * been loaded.
 */
using System;
using System.Drawing;
using System.IO;
using System.Text;
using Spire.Presentation.Drawing;

internal class PictureImageData : IImageData
{
	internal BinaryPart Source;

	private WeakReference cachedImage;

	internal IPresentationHost Container;

	internal float ResolutionX;

	internal float ResolutionY;

	internal Rectangle Bounds;

	private bool isLoaded;

	System.Drawing.Image IImageData.Image
	{
		get
		{
			return (System.Drawing.Image)GetCachedImage().Clone();
		}
	}

	byte[] IImageData.Data
	{
		get
		{
			return (byte[])Source.ᜃ.Clone();
		}
	}

	string IImageData.ContentType
	{
		get
		{
			return Source.ᜂ;
		}
	}

	int IImageData.Width
	{
		get
		{
			if (!isLoaded)
			{
				LoadImage();
			}
			return Bounds.Width;
		}
	}

	int IImageData.Height
	{
		get
		{
			if (!isLoaded)
			{
				LoadImage();
			}
			return Bounds.Height;
		}
	}

	int IImageData.X
	{
		get
		{
			if (!isLoaded)
			{
				LoadImage();
			}
			return Bounds.X;
		}
	}

	int IImageData.Y
	{
		get
		{
			if (!isLoaded)
			{
				LoadImage();
			}
			return Bounds.Y;
		}
	}

	internal PictureImageData(BinaryPart part, ContextBase context)
	{
		Source = part;
		// The stream is read only when the buffer is missing; otherwise the existing bytes are
		// reused and only the back link at the end is set.
		if (Source.ᜃ == null)
		{
			Source.ᜃ = new byte[Source.ᜄ.ᜢ()];
			Stream stream = Source.ᜄ.__nf1d07b80994e46a0992108fb();
			try
			{
				int offset = 0;
				// Read may return fewer bytes than asked, so this loops until the buffer is full
				// or the stream ends; with a 10-byte buffer, reads of 6 then 4 leave offset at 10
				// and stop.
				while (true)
				{
					int read = stream.Read(Source.ᜃ, offset, Source.ᜃ.Length - offset);
					offset += read;
					if (read <= 0 || Source.ᜃ.Length - offset <= 0)
					{
						break;
					}
				}
				part.ᜄ = null;
			}
			finally
			{
				stream?.Dispose();
			}
		}
		part.ᜇ = this;
	}

	internal PictureImageData(BinaryPart part, ContextBase context, System.Drawing.Image image, Rectangle bounds)
		: this(part, context)
	{
		// These bounds are replaced if Width, Height, X, Y or GetResolution later run LoadImage,
		// since isLoaded stays false here.
		cachedImage = new WeakReference(image);
		Bounds = bounds;
	}

	internal uint GetSize()
	{
		return (uint)Source.ᜁ();
	}

	internal string GetName()
	{
		return Source.tmk;
	}

	internal byte[] GetData()
	{
		return Source.ᜃ;
	}

	internal System.Drawing.Image GetCachedImage()
	{
		System.Drawing.Image image = null;
		if (cachedImage != null)
		{
			image = cachedImage.Target as System.Drawing.Image;
		}
		if (image == null)
		{
			image = LoadImage();
		}
		// A collected image is decoded again from the stored bytes, so the object returned may
		// differ between calls.
		cachedImage = new WeakReference(image);
		return image;
	}

	public int GetByteCount()
	{
		return (int)GetSize();
	}

	private System.Drawing.Image LoadImage()
	{
		MemoryStream stream = new MemoryStream(Source.ᜃ, writable: false);
		System.Drawing.Image image = System.Drawing.Image.FromStream(stream);
		isLoaded = true;
		ResolutionX = image.HorizontalResolution;
		ResolutionY = image.VerticalResolution;
		if (image is Bitmap)
		{
			// The copy keeps the decoded resolution and no longer depends on the stream, which is
			// closed before returning.
			Bitmap bitmap = new Bitmap(image);
			bitmap.SetResolution(ResolutionX, ResolutionY);
			image.Dispose();
			image = bitmap;
		}
		// Only a content type equal to this fixed string takes its bounds from BitmapTiler; if
		// that throws, the error is logged and the full image size is used.
		if (Source.ᜂ == Encoding.ASCII.GetString(new byte[9] { 255, 216, 255, 224, 0, 16, 74, 70, 73 }))
		{
			try
			{
				byte[] data = stream.ToArray();
				BoundingBox2 box = BitmapTiler.ᜀ(data);
				Bounds = new Rectangle(box.ᜌ(), box.ᜉ(), box.ᜁ(), box.ᜎ());
			}
			catch (Exception ex)
			{
				ErrorLogger.ᜀ(ex);
				Bounds = new Rectangle(0, 0, image.Width, image.Height);
			}
		}
		else
		{
			Bounds = new Rectangle(0, 0, image.Width, image.Height);
		}
		stream.Close();
		return image;
	}

	internal PointF GetResolution()
	{
		if (!isLoaded)
		{
			LoadImage();
		}
		return new PointF(ResolutionX, ResolutionY);
	}
}
