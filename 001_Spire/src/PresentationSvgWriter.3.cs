/*
 * Writes filled rectangles and cropped pictures as XML elements through the shared Writer, with
 * element and attribute names coming from TextLineFormatCollection.b. The rectangle methods skip
 * invisible shapes, and they can swap certain gradient fills for a reference from GetFillReference
 * before Save writes the brush. The picture methods turn a crop rectangle in image units into a
 * scaled placement plus four inset values, and the element points at an ID from GetImageID. Each
 * method calls ResetState before it writes its element.
 */
using System;
using System.Drawing;
using System.IO;
using Spire.Presentation.Converter;
using System.Xml;
using Spire.Presentation.Converter.Entity;
using Spire.Presentation.Collections;

internal sealed partial class PresentationSvgWriter : ChartElement2
{
    /// <summary>
    /// Writes one element for an integer rectangle, but only when the brush is visible or the body
    /// has a fill other than NoFill.
    /// </summary>
    public override void WriteRectangleShape(Rectangle rect, BrushStyle brush, CellBody body)
    {
        bool hasBrush = brush != null && brush.IsVisible();
        bool hasFill = body != null && body.GetFillType() != FillType.NoFill;
        // If there is neither a visible brush nor a fill, nothing is written, and ResetState is
        // not called either.
        if (!hasBrush && !hasFill)
        {
            return;
        }
        ResetState();
        string fillRef = null;
        // The swap to a reference only happens for gradient fills when ExportSettings does not
        // report native gradient output.
        if (body != null && body.GetFillType() == FillType.Gradient && !ExportSettings.IsGradientNative())
        {
            FillKind2 kind = body.GetFillKind();
            // A Shape kind is swapped only when it has no gradient object, while Linear, Radial,
            // Rectangle and Path kinds are always swapped.
            if ((kind == FillKind2.Shape && body.GetGradient() == null)
                || kind == FillKind2.Linear
                || kind == FillKind2.Radial
                || kind == FillKind2.Rectangle
                || kind == FillKind2.Path)
            {
                GetFillReference(body, out fillRef);
                // The body is cleared, so Save gets null for it and the fill is carried only by
                // the reference attribute written below.
                body = null;
            }
        }
        Writer.WriteStartElement(TextLineFormatCollection.b("", 7));
        // The reference attribute is written only when a swap took place, so a solid fill or a
        // native gradient leaves it off.
        if (fillRef != null)
        {
            Writer.WriteAttributeString(TextLineFormatCollection.b("", 7), fillRef);
        }
        // The integer coordinates are cast to float so they pass through the same Convert
        // formatting as the RectangleF overload.
        Writer.WriteAttributeString(TextLineFormatCollection.b("", 7), Convert((float)rect.X));
        Writer.WriteAttributeString(TextLineFormatCollection.b("", 7), Convert((float)rect.Y));
        Writer.WriteAttributeString(TextLineFormatCollection.b("", 7), Convert((float)rect.Width));
        Writer.WriteAttributeString(TextLineFormatCollection.b("", 7), Convert((float)rect.Height));
        // Save runs after the geometry attributes and before WriteEndElement, so anything it
        // writes lands on this element.
        Save(brush, true, body);
        Writer.WriteEndElement();
    }

    /// <summary>
    /// Works the same way as WriteRectangleShape for a float rectangle, but uses its own encoded
    /// names.
    /// </summary>
    public override void WriteRectangleFShape(RectangleF rect, BrushStyle brush, CellBody body)
    {
        bool hasBrush = brush != null && brush.IsVisible();
        bool hasFill = body != null && body.GetFillType() != FillType.NoFill;
        if (!hasBrush && !hasFill)
        {
            return;
        }
        ResetState();
        string fillRef = null;
        if (body != null && body.GetFillType() == FillType.Gradient && !ExportSettings.IsGradientNative())
        {
            FillKind2 kind = body.GetFillKind();
            if ((kind == FillKind2.Shape && body.GetGradient() == null)
                || kind == FillKind2.Linear
                || kind == FillKind2.Radial
                || kind == FillKind2.Rectangle
                || kind == FillKind2.Path)
            {
                GetFillReference(body, out fillRef);
                body = null;
            }
        }
        Writer.WriteStartElement(TextLineFormatCollection.b("", 5));
        if (fillRef != null)
        {
            Writer.WriteAttributeString(TextLineFormatCollection.b("", 5), fillRef);
        }
        Writer.WriteAttributeString(TextLineFormatCollection.b("", 5), Convert(rect.X));
        Writer.WriteAttributeString(TextLineFormatCollection.b("", 5), Convert(rect.Y));
        Writer.WriteAttributeString(TextLineFormatCollection.b("", 5), Convert(rect.Width));
        Writer.WriteAttributeString(TextLineFormatCollection.b("", 5), Convert(rect.Height));
        Save(brush, true, body);
        Writer.WriteEndElement();
    }

    /// <summary>
    /// Places a picture so that only its clipRect part, given in image units, fills rect on the
    /// output.
    /// </summary>
    public override void WritePicture(PictureShape2 picture, RectangleF rect, RectangleF clipRect, ImageOptions options)
    {
        float imageWidth = picture.GetWidth();
        float imageHeight = picture.GetHeight();
        // For EMF images, the size is taken from the bitmap's pixel bounds, and the crop is first
        // limited to those bounds.
        if (picture.GetFormat() == System.Drawing.Imaging.ImageFormat.Emf)
        {
            Image bitmap = picture.GetImage();
            GraphicsUnit pixel = GraphicsUnit.Pixel;
            RectangleF bounds = bitmap.GetBounds(ref pixel);
            imageWidth = bounds.Width;
            imageHeight = bounds.Height;
            RectangleF cropArea = clipRect;
            clipRect.Intersect(bounds);
            // rect shrinks in proportion to the part of the crop that survived the intersection.
            // For example, with crop (0,0,100,100), bounds (10,10,80,80) and rect (0,0,200,200),
            // the new rect is (20,20,160,160).
            rect =
                new RectangleF(rect.X + (clipRect.X - cropArea.X) / cropArea.Width * rect.Width,
                rect.Y + (clipRect.Y - cropArea.Y) / cropArea.Height * rect.Height,
                clipRect.Width / cropArea.Width * rect.Width,
                clipRect.Height / cropArea.Height * rect.Height);

            // The crop is moved so that it is measured from the bounds' origin. In the example
            // above it becomes (0,0,80,80).
            clipRect.X -= bounds.X;
            clipRect.Y -= bounds.Y;
        }
        // ResetState runs before the size check, so it still happens when nothing is written.
        ResetState();
        // An empty crop or target would make the scale divisions below zero or meaningless, so the
        // method writes nothing.
        if (clipRect.Width <= 0f || clipRect.Height <= 0f || rect.Width <= 0f || rect.Height <= 0f)
        {
            return;
        }

        // rw and rh are the full image's size at the target scale, and x and y move it so the
        // crop's corner sits on rect. For example, a 100x50 image with crop (10,0,50,50) and rect
        // (0,0,200,100) gives rw=400, rh=100, x=-40 and y=0.
        float rw = imageWidth * rect.Width / clipRect.Width;
        float rh = imageHeight * rect.Height / clipRect.Height;
        float x = rect.X - clipRect.X / imageWidth * rw;
        float y = rect.Y - clipRect.Y / imageHeight * rh;
        // The insets are the scaled widths outside the crop on each side. In the example above,
        // il=40, ir=160, it=0 and ib=0, which leaves 200 visible.
        float il = clipRect.Left / imageWidth * rw;
        float ir = (1f - clipRect.Right / imageWidth) * rw;
        float it = clipRect.Top / imageHeight * rh;
        float ib = (1f - clipRect.Bottom / imageHeight) * rh;
        // A crop that reaches past the image edge gives a negative inset, which is set to zero
        // here.
        if (il < 0f)
        {
            il = 0f;
        }
        if (it < 0f)
        {
            it = 0f;
        }
        if (ir < 0f)
        {
            ir = 0f;
        }
        if (ib < 0f)
        {
            ib = 0f;
        }
        // The image ID is requested with the scaled full size, rw by rh.
        string id = GetImageID(picture, rw, rh);
        Writer.WriteStartElement(TextLineFormatCollection.b("", 11));
        Writer.WriteAttributeString(TextLineFormatCollection.b("", 11), Convert(x));
        Writer.WriteAttributeString(TextLineFormatCollection.b("", 11), Convert(y));
        Writer.WriteAttributeString(TextLineFormatCollection.b("", 11), Convert(rw));
        Writer.WriteAttributeString(TextLineFormatCollection.b("", 11), Convert(rh));
        // The inset attribute is written only when at least one side is actually cut off.
        if (il > 0f || ir > 0f || it > 0f || ib > 0f)
        {
            // The insets go in top, right, bottom, left order, and each is cut to an int.
            Writer.WriteAttributeString(TextLineFormatCollection.b("", 11), TextLineFormatCollection.b("", 11) + XmlConvert.ToString((int)it) + "," + XmlConvert.ToString((int)ir) + "," + XmlConvert.ToString((int)ib) + "," + XmlConvert.ToString((int)il) + ")");
        }
        Writer.WriteAttributeString(TextLineFormatCollection.b("", 11), TextLineFormatCollection.b("", 11));
        Writer.WriteAttributeString(TextLineFormatCollection.b("", 11), TextLineFormatCollection.b("", 11) + id);
        Writer.WriteEndElement();
    }

    /// <summary>
    /// Works the same way as WritePicture for encoded image data, with the format checked by
    /// comparing its name string.
    /// </summary>
    public override void WriteEncodedPicture(EmbeddedImage imageData, RectangleF rect, RectangleF clipRect, ImageOptions options)
    {
        float imageWidth = imageData.GetWidth();
        float imageHeight = imageData.GetHeight();
        if (imageData.GetFormatName() == TextLineFormatCollection.b("", 15))
        {
            Image bitmap = imageData.GetImage();
            GraphicsUnit pixel = GraphicsUnit.Pixel;
            RectangleF bounds = bitmap.GetBounds(ref pixel);
            imageWidth = bounds.Width;
            imageHeight = bounds.Height;
            RectangleF cropArea = clipRect;
            clipRect.Intersect(bounds);
            rect =
                new RectangleF(rect.X + (clipRect.X - cropArea.X) / cropArea.Width * rect.Width,
                rect.Y + (clipRect.Y - cropArea.Y) / cropArea.Height * rect.Height,
                clipRect.Width / cropArea.Width * rect.Width,
                clipRect.Height / cropArea.Height * rect.Height);

            clipRect.X -= bounds.X;
            clipRect.Y -= bounds.Y;
        }
        ResetState();
        if (clipRect.Width <= 0f || clipRect.Height <= 0f || rect.Width <= 0f || rect.Height <= 0f)
        {
            return;
        }

        float rw = imageWidth * rect.Width / clipRect.Width;
        float rh = imageHeight * rect.Height / clipRect.Height;
        float x = rect.X - clipRect.X / imageWidth * rw;
        float y = rect.Y - clipRect.Y / imageHeight * rh;
        float il = clipRect.Left / imageWidth * rw;
        float ir = (1f - clipRect.Right / imageWidth) * rw;
        float it = clipRect.Top / imageHeight * rh;
        float ib = (1f - clipRect.Bottom / imageHeight) * rh;
        if (il < 0f)
        {
            il = 0f;
        }
        if (it < 0f)
        {
            it = 0f;
        }
        if (ir < 0f)
        {
            ir = 0f;
        }
        if (ib < 0f)
        {
            ib = 0f;
        }
        // As in WritePicture, the ID comes from the full scaled size rather than the visible part.
        string id = GetImageID(imageData, rw, rh);
        Writer.WriteStartElement(TextLineFormatCollection.b("", 15));
        Writer.WriteAttributeString(TextLineFormatCollection.b("", 15), Convert(x));
        Writer.WriteAttributeString(TextLineFormatCollection.b("", 15), Convert(y));
        Writer.WriteAttributeString(TextLineFormatCollection.b("", 15), Convert(rw));
        Writer.WriteAttributeString(TextLineFormatCollection.b("", 15), Convert(rh));
        // The insets are truncated, so a side cut by less than one unit is written as 0.
        if (il > 0f || ir > 0f || it > 0f || ib > 0f)
        {
            Writer.WriteAttributeString(TextLineFormatCollection.b("", 15), TextLineFormatCollection.b("", 15) + XmlConvert.ToString((int)it) + "," + XmlConvert.ToString((int)ir) + "," + XmlConvert.ToString((int)ib) + "," + XmlConvert.ToString((int)il) + ")");
        }
        Writer.WriteAttributeString(TextLineFormatCollection.b("", 15), TextLineFormatCollection.b("", 15));
        Writer.WriteAttributeString(TextLineFormatCollection.b("", 15), TextLineFormatCollection.b("", 15) + id);
        Writer.WriteEndElement();
    }
}
