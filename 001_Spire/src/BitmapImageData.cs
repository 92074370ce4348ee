/*
 * Holds an encoded image from a package resource and decodes it on demand. The constructor makes
 * sure the resource's bytes are in memory and points the resource's Tag back at this object.
 * CreateImage decodes those bytes, records resolution and Bounds, and sets loaded, which the size,
 * position and Resolution getters check before answering. The decoded image is held only through a
 * WeakReference, so LoadImage may decode again after a garbage collection.
 */
using System;
using System.Drawing;
using System.IO;
using Spire.Presentation.Collections;
using Spire.Presentation.Drawing;

internal class BitmapImageData : IImageData
{
    internal CachedResource Resource;

    private WeakReference image;

    internal PresentationContext Master;

    internal float ResolutionX;

    internal float ResolutionY;

    internal Rectangle Bounds;

    private bool loaded;

    internal BitmapImageData(CachedResource resource, PresentationPackage package)
    {
        this.Resource = resource;

        // Bytes are read once per resource: after the copy Entry is cleared, and later instances
        // find Data already set.
        if (Resource.Data == null)
        {
            Resource.Data = new byte[Resource.Entry.Length];
            using (var stream = Resource.Entry.GetStream())
            {
                int count = 0;
                // Loops because Read may return fewer bytes than asked. It stops when the
                // Entry.Length buffer is full or the stream ends, and in that case the remaining
                // bytes stay zero.
                while (Resource.Data.Length - count > 0)
                {
                    int read = stream.Read(Resource.Data, count, Resource.Data.Length - count);
                    count = count + read;
                    if (read <= 0)
                    {
                        break;
                    }
                }
                resource.Entry = null;
            }
        }

        resource.Tag = this;
    }

    internal BitmapImageData(CachedResource resource, PresentationPackage package, Image image, Rectangle bounds) :
        this(resource, package)
    {
        // The Bounds given here is replaced by the header or pixel size the first time CreateImage
        // runs.
        this.image = new WeakReference(image);
        this.Bounds = bounds;
    }

    internal uint ResourceKey { get { return (uint)Resource.GetStamp(); } }

    internal string ResourceName { get { return Resource.Source; } }

    internal byte[] RawData { get { return Resource.Data; } }

    /// <summary>
    /// Returns the weakly held image if it is still alive and otherwise decodes a fresh one. Either
    /// way the result is wrapped again so the next call can reuse it.
    /// </summary>
    internal Image LoadImage
    {
        get
        {
            Image image = null;
            if (this.image != null)
            {
                image = this.image.Target as Image;
            }
            if (image == null)
            {
                image = CreateImage();
            }
            this.image = new WeakReference(image);
            return image;
        }
    }

    public override int GetHashCode()
    {
        return (int)ResourceKey;
    }

    string IImageData.ContentType { get { return Resource.Location; } }

    /// <summary>
    /// Returns a copy so callers cannot change the bytes shared through Resource.
    /// </summary>
    byte[] IImageData.Data { get { return (byte[])Resource.Data.Clone(); } }

    Image IImageData.Image { get { return (Image)LoadImage.Clone(); } }

    private Image CreateImage()
    {
        MemoryStream stream = new MemoryStream(Resource.Data, false);
        Image image = Image.FromStream(stream);
        loaded = true;
        ResolutionX = image.HorizontalResolution;
        ResolutionY = image.VerticalResolution;
        // Copying into a new Bitmap gives an image that no longer reads from the memory stream,
        // and SetResolution carries over the DPI read from the source.
        if (image is Bitmap)
        {
            var bmp = new Bitmap(image);
            bmp.SetResolution(ResolutionX, ResolutionY);
            image.Dispose();
            image = bmp;
        }
        // For this one content type, Bounds comes from the physical dimensions in the image
        // header. If reading the header throws, the pixel size is used instead.
        if (Resource.Location == AnimationEffectCollection.b("", 17))
        {
            try
            {
                byte[] buffer = stream.ToArray();
                ImageBoundsInfo headerData = ImageInfoReader.GetHeaderData(buffer);
                Bounds = new Rectangle(headerData.PhysicalDimentions_Left, headerData.PhysicalDimentions_Top, headerData.PhysicalDimentions_Width, headerData.PhysicalDimentions_Height);
            }
            catch (Exception exception)
            {
                GraphicsUtils.LogException(exception);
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

    int IImageData.Width
    {
        get
        {
            // Only Bounds is needed, so the image decoded here is not kept.
            if (!loaded)
            {
                CreateImage();
            }
            return Bounds.Width;
        }
    }

    int IImageData.Height
    {
        get
        {
            if (!loaded)
            {
                CreateImage();
            }
            return Bounds.Height;
        }
    }

    int IImageData.X
    {
        get
        {
            if (!loaded)
            {
                CreateImage();
            }
            return Bounds.X;
        }
    }

    int IImageData.Y
    {
        get
        {
            if (!loaded)
            {
                CreateImage();
            }
            return Bounds.Y;
        }
    }

    internal PointF Resolution
    {
        get
        {
            if (!loaded)
            {
                CreateImage();
            }
            return new PointF(ResolutionX, ResolutionY);
        }
    }
}
