/*
 * Holds the image source for a picture: either a reference to embedded image data (EmbedData) or
 * an external link (ImageUrl), together with an ordered collection of image transform effects.
 * Instances are filled from a document node (LoadFromContext), from PictureData, or by copying
 * another PictureShape, and are written back through EmbedInto. For drawing, CreateImage builds
 * the transformed bitmap and caches it in the render context, and RenderImage then makes a
 * power-of-two downsampled copy sized for the output. Transparency is stored as a
 * TransparencyEffect inside the transform collection rather than as a field of its own.
 */
namespace Spire.Presentation
{
    using Spire.Presentation.Collections;
    using Spire.Presentation.Drawing;
    using Spire.Presentation.Drawing.ColorFormat;
    using System;
    using System.Drawing;

    public class PictureShape : IActiveSlide
    {
        private const string ImageRelationshipType = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/image";
        /// <summary>
        /// External image link; empty values are turned into null by the loader and the Url setter,
        /// so other code tests only for null.
        /// </summary>
        internal string ImageUrl;
        /// <summary>
        /// Embedded image entry; when set, EmbedInto and EmbedImage use it in preference to
        /// ImageUrl.
        /// </summary>
        internal PartEntry EmbedData;
        /// <summary>
        /// Owner that Slide and Presentation are taken from.
        /// </summary>
        private IActiveSlide parent;
        /// <summary>
        /// Effects applied in order when the image is drawn; created in every constructor so it is
        /// never null.
        /// </summary>
        private ImageTransformEffectCollection transforms;

        internal PictureShape(ElementNode node, IActiveSlide owner)
        {
            this.parent = owner;
            this.transforms = new ImageTransformEffectCollection(this);
            this.LoadFromContext(node);
        }

        internal PictureShape(IActiveSlide owner)
        {
            this.parent = owner;
            this.transforms = new ImageTransformEffectCollection(this);
        }

        /// <summary>
        /// Takes the source's embed entry and effect objects; ImageUrl is left unset here.
        /// </summary>
        internal PictureShape(IActiveSlide owner, PictureShape source)
        {
            this.parent = owner;
            this.EmbedData = source.EmbedData;
            this.transforms = new ImageTransformEffectCollection(this);
            foreach (ImageTransformBase effect in source.transforms)
            {
                this.transforms.Add(effect);
            }
        }

        /// <summary>
        /// The effect list is cleared before copying, so effects already on this picture do not
        /// stay alongside the source's effects.
        /// </summary>
        internal void CopyFrom(PictureShape source)
        {
            this.ImageUrl = source.ImageUrl;
            this.EmbedData = source.EmbedData;
            this.transforms.Clear();
            foreach (ImageTransformBase current in source.transforms)
            {
                this.transforms.Add(current);
            }
        }

        /// <summary>
        /// A null argument leaves every field unchanged.
        /// </summary>
        internal void LoadFromData(PictureData data)
        {
            if (data != null)
            {
                this.EmbedData = data.belx;
                this.ImageUrl = data.Url;
                this.transforms.Clear();
                foreach (ImageTransformBase current in data.ImageTransform)
                {
                    this.transforms.Add(current);
                }
            }
            else
            {
                return;
            }
        }

        /// <summary>
        /// Each attribute that has a value is passed through the node's
        /// dcf().daj().axyf(...).bayb() chain before use; a missing or empty attribute becomes
        /// null, and the effects are loaded from the same node last.
        /// </summary>
        internal void LoadFromContext(ElementNode node)
        {
            string embedId = node.dcg(TextLineFormatCollection.b("", 10), TextLineFormatCollection.b("", 10), null);
            if ((embedId != null) && (embedId.Length > 0))
            {
                embedId = node.dcf().daj().axyf(embedId).bayb();
                this.EmbedData = node.dcf().czw.dgp(embedId);
            }
            else
            {
                this.EmbedData = null;
            }
            this.ImageUrl = node.dcg(TextLineFormatCollection.b("", 10), TextLineFormatCollection.b("", 10), null);
            if ((this.ImageUrl != null) && (this.ImageUrl.Length > 0))
            {
                this.ImageUrl = node.dcf().daj().axyf(this.ImageUrl).bayb();
            }
            else
            {
                this.ImageUrl = null;
            }
            this.transforms.bevg(node);
        }

        /// <summary>
        /// Creates a child element named elementName and writes exactly one image reference into
        /// it, chosen by priority: embedded data, then a non-empty URL written as a link, then the
        /// presentation's NoEmbedImage placeholder. The effects are written after the reference.
        /// </summary>
        internal void EmbedInto(ElementNode node, string elementName)
        {
            string tagName = TextLineFormatCollection.b("", 13);
            node = node.__nd4735e3a265e16eee03f5971(elementName, elementName, tagName);
            if (this.EmbedData != null)
            {
                PropertyEntry embedEntry = node.dcf().daj().axyc(TextLineFormatCollection.b("", 13), this.EmbedData.aeqx);
                node.dch(TextLineFormatCollection.b("", 13), TextLineFormatCollection.b("", 13), embedEntry.bayd());
            }
            else if ((this.ImageUrl != null) && (this.ImageUrl.Length > 0))
            {
                PropertyEntry linkEntry = node.dcf().daj().axyd(TextLineFormatCollection.b("", 13), this.ImageUrl, TriState.True);
                node.dch(TextLineFormatCollection.b("", 13), TextLineFormatCollection.b("", 13), linkEntry.bayd());
            }
            else
            {
                PropertyEntry placeholderEntry = node.dcf().daj().axyc(TextLineFormatCollection.b("", 13), this.Presentation.ccg.akim().NoEmbedImage.aqlc.aeqx);
                node.dch(TextLineFormatCollection.b("", 13), TextLineFormatCollection.b("", 13), placeholderEntry.bayd());
            }
            this.transforms.bevh(node);
        }

        /// <summary>
        /// The getter returns the image held by the embed entry, or null when there is none.
        /// </summary>
        public IImageData EmbedImage
        {
            get
            {
                if (this.EmbedData != null)
                {
                    return (EmbeddedImage) this.EmbedData.aerd;
                }
                return null;
            }
            set
            {
                if (value != null)
                {
                    // An image whose owner (aqle) differs from this presentation's ccg is rejected
                    // with DocumentEditException rather than being referenced.
                    if ((value as EmbeddedImage).aqle != this.Presentation.ccg)
                    {
                        throw new DocumentEditException(TextLineFormatCollection.b("", 9));
                    }
                    this.EmbedData = (value as EmbeddedImage).aqlc;
                }
                else
                {
                    this.EmbedData = null;
                }
            }
        }

        public string Url
        {
            get
            {
                return this.ImageUrl;
            }
            set
            {
                // Null and empty strings are both stored as null.
                if ((value != null) && (value.Length != 0))
                {
                    this.ImageUrl = value;
                }
                else
                {
                    this.ImageUrl = null;
                }
            }
        }

        internal ImageTransformEffectCollection ImageTransform
        {
            get
            {
                return this.transforms;
            }
        }

        /// <summary>
        /// Returns the image from CreateImage, or a smaller cached copy of it when the image is
        /// much larger than the output needs.
        /// </summary>
        internal CachedImage RenderImage(Camera camera, SizeF size, RenderContext4 context, ActiveSlide slide, ColorAdjuster adjuster)
        {
            CachedImage image = this.CreateImage(context, slide, adjuster);
            // Without a context, or with an infinite context scale, the full image is returned
            // unchanged.
            if ((context == null) || float.IsInfinity(context.aifk()))
            {
                return image;
            }
            float scaleX;
            float scaleY;
            // The camera maps the unit X and Y axes, and the scale is divided by the length of
            // each mapped axis; a camera that stretches X by 2 halves scaleX.
            if (camera != null)
            {
                PointF[] axes = new PointF[] { new PointF(1f, 0f), new PointF(0f, 1f) };
                CameraUtil.fgu(camera, axes);
                scaleX = (float) (context.aifk() / Math.Sqrt((double) ((axes[0].X * axes[0].X) + (axes[0].Y * axes[0].Y))));
                scaleY = (float) (context.aifk() / Math.Sqrt((double) ((axes[1].X * axes[1].X) + (axes[1].Y * axes[1].Y))));
            }
            else
            {
                scaleX = scaleY = context.aifk();
            }
            int divisorX = 1;
            // The target is the size times the scale, divided by 72 and then doubled; a zero
            // result becomes 1 so the loops below can finish.
            float targetWidth = ((size.Width * scaleX) / 72f) * 2f;
            float targetHeight = ((size.Height * scaleY) / 72f) * 2f;
            if (targetWidth == 0f)
            {
                targetWidth = 1f;
            }
            if (targetHeight == 0f)
            {
                targetHeight = 1f;
            }
            // Divisors double until the image measure divided by the divisor is no larger than the
            // target; for 1000 against a target of 300 the values go 1, 2, 4, giving 250.
            while ((((float) image.awjh()) / ((float) divisorX)) > targetWidth)
            {
                divisorX *= 2;
            }
            int divisorY = 1;
            while ((((float) image.awji()) / ((float) divisorY)) > targetHeight)
            {
                divisorY *= 2;
            }
            // When one divisor is exactly twice the other, the larger one is brought down to
            // match, so the copy keeps its proportions and the reduced axis keeps more resolution.
            if (divisorX == (2 * divisorY))
            {
                divisorX = divisorY;
            }
            else if (divisorY == (2 * divisorX))
            {
                divisorY = divisorX;
            }
            if ((divisorX == 1) && (divisorY == 1))
            {
                return image;
            }
            // The cache key combines the image's awjl() value with both divisors, so each scaling
            // of an image is built once per context.
            string key = string.Format(TextLineFormatCollection.b("", 13), image.awjl(), divisorX, divisorY);
            CachedImage scaled = context.aiff(key);
            if (scaled == null)
            {
                Image source = image.awjg();
                // Each side is divided by its divisor and rounded; for example, 1000x800 with
                // divisors 4 and 4 gives 250x200.
                Size scaledSize = new Size((int) Math.Round((double) (((float) source.Width) / ((float) divisorX))), (int) Math.Round((double) (((float) source.Height) / ((float) divisorY))));
                scaled = new CachedImage(new Bitmap(source, scaledSize), key);
                context.aiff(key, scaled);
            }
            return scaled;
        }

        /// <summary>
        /// Keys the result on the embedded image's aqlk() value joined with ':' and the effects'
        /// key for this slide and adjuster, so changing either one gives a new cache entry.
        /// </summary>
        internal CachedImage CreateImage(RenderContext4 context, ActiveSlide slide, ColorAdjuster adjuster)
        {
            CachedImage item = null;
            string key = (this.EmbedImage as EmbeddedImage).aqlk() + ':' + this.ImageTransform.bfkm(slide, adjuster);
            // Pixel budget used when there is no context; a context supplies its own through
            // aifi().
            float maxPixels = 3000000f;
            if (context != null)
            {
                item = context.aiff(key);
                maxPixels = context.aifi();
            }
            if (item != null)
            {
                // On a cache hit, awjj is called with the key before the cached item is returned.
                item.awjj(key);
                return item;
            }
            item = new CachedImage(this.EmbedImage.Data, key);
            bool flag = false;
            if (context != null)
            {
                // flag comes from the context's aifg(); when the image reports awje(), it must
                // also pass aifh().
                flag = context.aifg();
                if (flag && item.awje())
                {
                    flag &= context.aifh();
                }
            }
            // The bitmap is rebuilt only when there are effects or flag is set; otherwise the
            // decoded image is cached as it is.
            if ((this.ImageTransform.Count != 0) || flag)
            {
                Size size = item.awjg().Size;
                bool downscaled = false;
                if (item.awje())
                {
                    // Images above the budget are scaled by sqrt(budget/area), which keeps the
                    // aspect ratio; 4000x3000 (12M) with a 3M budget gives a ratio of 0.5 and
                    // 2000x1500, with each side at least 1. Images within the budget are enlarged
                    // ten times instead.
                    if ((((float) size.Width) * ((float) size.Height)) > maxPixels)
                    {
                        downscaled = true;
                        float ratio = (float) Math.Sqrt((double) ((maxPixels / size.Width) / size.Height));
                        size = new Size((int) Math.Round((double) (size.Width * ratio)), (int) Math.Round((double) (size.Height * ratio)));
                        if (size.Width < 1)
                        {
                            size.Width = 1;
                        }
                        if (size.Height < 1)
                        {
                            size.Height = 1;
                        }
                    }
                    else
                    {
                        size.Width *= 10;
                        size.Height *= 10;
                    }
                }
                Bitmap bitmap = new Bitmap(item.awjg(), size.Width, size.Height);
                if (downscaled)
                {
                    // Resolution is reduced in the same proportion as the pixel size (96 dpi at
                    // half width becomes 48), so the physical size stays the same.
                    bitmap.SetResolution((item.awjg().HorizontalResolution * bitmap.Width) / item.awjg().Width, (item.awjg().VerticalResolution * bitmap.Height) / item.awjg().Height);
                }
                // The first decoded image is disposed once the bitmap has been copied from it, and
                // its place is taken by the transformed result stored under the same key.
                item.Dispose();
                item = new CachedImage(this.ImageTransform.bevg(slide, adjuster, bitmap, flag), key);
            }
            if (context != null)
            {
                context.aiff(key, item);
            }
            return item;
        }

        public int Transparency
        {
            // Reads the first TransparencyEffect whose aprq is not NaN and returns 100 minus that
            // value (aprq 75 gives 25); with no such effect the result is 0.
            get
            {
                if (this.ImageTransform.beuy != null)
                {
                    foreach (ImageTransformBase effect in this.ImageTransform.beuy)
                    {
                        TransparencyEffect transparency = effect as TransparencyEffect;
                        if ((transparency != null) && !float.IsNaN(transparency.aprq))
                        {
                            return (int) (100f - transparency.aprq);
                        }
                    }
                }
                return 0;
            }
            set
            {
                // The value is clamped to 0–100; if the effect list (beuy) is null, the call does
                // nothing.
                if (value > 100)
                {
                    value = 100;
                }
                if (value < 0)
                {
                    value = 0;
                }
                if (this.ImageTransform.beuy == null)
                {
                    return;
                }
                TransparencyEffect transparency = null;
                foreach (ImageTransformBase effect in this.ImageTransform.beuy)
                {
                    transparency = effect as TransparencyEffect;
                    if (transparency != null)
                    {
                        break;
                    }
                }
                // The first TransparencyEffect found is updated in place; if there is none, a new
                // one holding 100 − value is appended, so setting 30 stores 70.
                if (transparency != null)
                {
                    transparency.aprq = 100 - value;
                }
                else
                {
                    transparency = new TransparencyEffect((float) (100 - value));
                    this.ImageTransform.beuy.Add(transparency);
                }
            }
        }

        /// <summary>
        /// Slide and Presentation are passed through from the owner supplied at construction.
        /// </summary>
        public ActiveSlide Slide
        {
            get
            {
                return this.parent.Slide;
            }
        }

        public Presentation Presentation
        {
            get
            {
                return this.parent.Presentation;
            }
        }
    }
}
