/*
 * Picture shape that can be built from a metafile, bitmap, stream, file path or another picture.
 * Its name is a prefix string followed by its position among its slide's shapes.
 */
using Spire.Presentation.Collections;
using System.Drawing;
using System.IO;
using System.Drawing.Imaging;

internal sealed class PictureShape3 : PictureBase
{
    internal PictureShape3(PresentationDocument document, ImageRecord2 image) : base(document, image)
    {
    }

    public PictureShape3(PresentationDocument document, Metafile metafile) : this(document, new MetafileObject(metafile))
    {
    }

    public PictureShape3(PresentationDocument document, Bitmap bitmap) : this(document, new ImageRecord(bitmap))
    {
    }

    public PictureShape3(PresentationDocument document, Stream stream) : base(document, stream)
    {
    }

    internal PictureShape3(PresentationDocument document, Stream stream, bool ownsStream) : base(document, stream, ownsStream)
    {
    }

    /// <summary>
    /// This is the only public constructor that opens its own stream, and it passes ownsStream as
    /// true.
    /// </summary>
    public PictureShape3(PresentationDocument document, string fileName) : this(document, new FileStream(fileName, FileMode.Open, FileAccess.Read), true)
    {
    }

    internal PictureShape3(PresentationDocument document, PictureBase source) : base(document, source)
    {
    }

    internal override string Name
    {
        get
        {
            string prefix = AnimationEffectCollection.b("", 0);
            short index = FindOwnIndex();
            return string.Concat(prefix, index.ToString());
        }
    }

    /// <summary>
    /// The scan compares by reference, so an equal but distinct shape never matches. A shape that
    /// is absent also gets 0, which is the same as the first shape, so two names can coincide.
    /// </summary>
    internal short FindOwnIndex()
    {
        UnsynchronizedCollection shapes = slide.Mapper();
        for (short index = 0; index < shapes.Count; index++)
        {
            if (object.ReferenceEquals(shapes.GetItem(index), this))
            {
                return index;
            }
        }
        return 0;
    }
}
