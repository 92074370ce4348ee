/*
 * Holds an image container's raw bytes and turns them into a System.Drawing.Image only when first
 * needed. The constructor fills the container's byte buffer from its stream source if the buffer
 * is empty, then registers itself on the container. Each image getter calls checknull first, which
 * decodes the bytes once, records the DPI and keeps the result in a field. The byte getters return
 * the buffer directly or a cloned copy.
 */
using System.IO;
using System.Drawing;
internal partial class ImagePart
{
    internal ImageContainer Source;
    private Image image;
    internal PresentationContext Metadata;
    internal float horizontalDpi;
    internal float verticalDpi;
    internal ImagePart(ImageContainer data, PartContext id)
    {
        this.Source = data;

        // Reads only when the buffer is still null, so a container whose bytes are already loaded
        // is not read again.
        if (this.Source.gcb == null)
        {
            Stream stream = this.Source.gca.__ncd70bea023f752a0564abb6e();
            try
            {
                // The buffer is sized from the reported length. The loop stops when it is full or
                // when Read returns 0, and any bytes not reached stay zero.
                this.Source.gcb = new byte[this.Source.gca.__n8722616204217eddb39e7df9()];
                int int_Length = 0;
                do
                {
                    int byteread = stream.Read(this.Source.gcb, int_Length,
                                               this.Source.gcb.Length - int_Length
                        );
                    int_Length += byteread;
                    if (byteread <= 0)
                    {
                        break;
                    }
                } while (this.Source.gcb.Length - int_Length > 0);
                // Cleared only after a read that did not throw. On an exception the finally block
                // still disposes the stream.
                data.gca = null;
            }
            finally
            {
                if (stream != null)
                {
                    stream.Dispose();
                }
            }
        }
        // Links the container back to this part.
        data.gcd = this;
    }
    internal ImagePart(ImageContainer data, PartContext id, Image img) : this(data, id)
    {
        // With the image already set, checknull returns at once and the bytes are not decoded.
        this.image = img;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal uint GetDataSize()
    {
        return (uint)this.Source.gcf();
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal string GetSourceName()
    {
        return this.Source.gbz;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal byte[] GetData()
    {
        return this.Source.gcb;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal Image GetImage()
    {
        checknull();
        return this.image;
    }
    public override int GetHashCode()
    {
        // Uses the data size as the hash, so parts whose data has the same size share a hash code.
        return (int)GetDataSize();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public string GetSourceKey()
    {
        return this.Source.gcc;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public byte[] GetDataCopy()
    {
        return (byte[])this.Source.gcb.Clone();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public Image GetImageCopy()
    {
        checknull();
        // Returns a clone so the caller can dispose it without affecting the cached image.
        return (Image)(this.image.Clone());
    }
    private void checknull()
    {
        if (this.image != null)
        {
            return;
        }
        // The MemoryStream wraps the existing buffer read-only instead of copying it.
        MemoryStream byteformate = new MemoryStream(this.Source.gcb, false);
        this.image = Image.FromStream(byteformate);
        // Resolution is read from the decoded image before it is replaced below, and GetDpi
        // reports these stored values.
        this.horizontalDpi = this.image.HorizontalResolution;
        this.verticalDpi = this.image.VerticalResolution;
        // GDI+ needs the source stream to stay open for the life of an Image made by FromStream.
        // Copying a bitmap into a new Bitmap frees it from the stream, so the stream can be closed
        // afterwards.
        if (this.image is Bitmap)
        {
            Image oldvalue = this.image;
            this.image = new Bitmap(this.image);
            oldvalue.Dispose();
        }
        byteformate.Close();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public int GetWidth()
    {
        checknull();
        return this.image.Width;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public int GetHeight()
    {
        checknull();
        return this.image.Height;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal PointF GetDpi()
    {
        checknull();
        return new PointF(this.horizontalDpi, this.verticalDpi);
    }
}
