/*
 * WriteShapes writes one wrapping element and fills it from the ResourceTables collections in a
 * fixed order: image shapes, gradient fills, color ramp fills, two tables of text segments, label
 * boxes, outline styles and finally a list of names. Each entry becomes one child element carrying
 * its table key, usually with a nested element inside, and each is closed before the next begins.
 * Images are the costliest part: they are either redrawn at a scaled size as PNG, or stored as
 * PNG, re-encoded JPEG or their original bytes, whichever the size comparison picks. The method
 * also reads the fields agjw, agjx and agkr and the helpers agkt, agku and EncodePayload.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using System.Xml;

internal sealed partial class PresentationSvgWriter : ChartElement2
{
    #region Methods (1)

    // Internal Methods (1) 

    internal void WriteShapes(XmlWriter writer)
    {
        // Wrapping element for every resource below; it stays open until the final
        // WriteEndElement, so all later elements nest inside it.
        writer.WriteStartElement("r");

        // The JPEG encoder is looked up once, before the loop, so every image re-encoded as JPEG
        // reuses the same codec and quality parameters.
        ImageCodecInfo jpegCodec = null;
        foreach (ImageCodecInfo codec in ImageCodecInfo.GetImageEncoders())
        {
            if (codec.MimeType == "image/jpeg")
            {
                jpegCodec = codec;
                break;
            }
        }

        // Encoder parameter for image quality
        EncoderParameters encoderParams = new EncoderParameters(1);
        // The quality value comes from ExportSettings.agik() and is cast to long to use the long
        // overload of the EncoderParameter constructor.
        encoderParams.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, (long)ExportSettings.agik());

        foreach (DictionaryEntry entry in ResourceTables.agjc)
        {
            // Entries whose value is not an ImageShape are skipped without writing anything.
            ImageShape shape = entry.Value as ImageShape;
            if (shape == null)
            {
                continue;
            }

            // A null formatName means no encoding has been chosen yet; the resampling branch sets
            // it, which makes the size comparison further down skip this image.
            string formatName = null;
            string formatTag = null;
            CachedImage cachedImage = shape.aglh;
            byte[] data = cachedImage.awjd();
            // When awje() is true the image is redrawn at its size scaled by agid()/agjw and
            // rounded; for example agli 200, agid() 96 and agjw 72 give 266.67, which becomes 267
            // pixels. Any size below 1 is clamped to 1 so the Bitmap never gets a zero dimension.
            if (cachedImage.awje())
            {
                RectangleF bounds = new RectangleF(0f, 0f,
                                                   shape.agli * ExportSettings.agid() / agjw,
                                                   shape.aglj * ExportSettings.agid() / agjw);
                int width = bounds.Width < 1f ? 1 : (int)(bounds.Width + 0.5);
                int height = bounds.Height < 1f ? 1 : (int)(bounds.Height + 0.5);

                Bitmap bitmap = new Bitmap(width, height, PixelFormat.Format32bppArgb);
                Graphics graphics = Graphics.FromImage(bitmap);
                graphics.CompositingQuality = CompositingQuality.HighQuality;
                graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                graphics.SmoothingMode = SmoothingMode.AntiAlias;
                // SourceCopy replaces destination pixels with the source pixels, alpha included,
                // instead of blending them onto the bitmap's transparent start state.
                graphics.CompositingMode = CompositingMode.SourceCopy;
                graphics.DrawImage(shape.aglh.awjg(), bounds);
                graphics.Dispose();

                MemoryStream resampledStream = new MemoryStream();
                // Resampled output is always PNG, which keeps any transparency from the drawn
                // image.
                bitmap.Save(resampledStream, ImageFormat.Png);
                formatName = "r";
                formatTag = "r";
                data = resampledStream.ToArray();
                bitmap.Dispose();
            }

            writer.WriteStartElement("r");
            writer.WriteAttributeString("r", (string)entry.Key);
            // Width and height are written from agli and aglj unscaled, formatted with XmlConvert
            // so the numbers do not depend on the current culture.
            writer.WriteAttributeString("r", string.Format("r",
                                                          XmlConvert.ToString(shape.agli),
                                                          XmlConvert.ToString(shape.aglj)));
            writer.WriteAttributeString("r", "r");

            if (formatName == null)
            {
                data = cachedImage.awjd();
                // The stream wraps the cached bytes read-only; the Image is disposed after both
                // trial encodings.
                Image image = Image.FromStream(new MemoryStream(data, false));
                // Formats with an alpha channel go straight to PNG, since JPEG cannot store
                // transparency.
                if (Image.IsAlphaPixelFormat(image.PixelFormat))
                {
                    // Alpha channel, must be saved as PNG
                    MemoryStream alphaStream = new MemoryStream();
                    image.Save(alphaStream, ImageFormat.Png);
                    formatName = "r";
                    formatTag = "r";
                    data = alphaStream.ToArray();
                }
                else
                {
                    // long.MaxValue keeps the original bytes out of the contest unless the source
                    // is already JPEG, in which case its byte count becomes a candidate.
                    long originalSize = long.MaxValue;
                    if (image.RawFormat.Guid == ImageFormat.Jpeg.Guid)
                    {
                        originalSize = data.Length;
                    }

                    // JPEG
                    MemoryStream jpegStream = new MemoryStream();
                    image.Save(jpegStream, jpegCodec, encoderParams);
                    // The JPEG size is inflated by 5% so PNG wins near ties; a 10000-byte JPEG
                    // counts as 10500, so a 10400-byte PNG is chosen.
                    long jpegSize = (long)(jpegStream.Length * 1.05);

                    MemoryStream pngStream = new MemoryStream();
                    image.Save(pngStream, ImageFormat.Png);
                    image.Dispose();

                    // The original JPEG is kept when it beats the inflated re-encode, unless the
                    // PNG is smaller still; with original 9000, JPEG 10000 (counted 10500) and PNG
                    // 9500, the original bytes are kept.
                    if (originalSize < jpegSize)
                    {
                        if (pngStream.Length < originalSize)
                        {
                            // PNG
                            data = pngStream.ToArray();
                            formatName = "r";
                            formatTag = "r";
                        }
                        else
                        {
                            // Original JPEG data
                            formatName = "r";
                            // data is left as the cached bytes, so the original encoding is
                            // written unchanged.
                            formatTag = "r";
                        }
                    }
                    else
                    {
                        // PNG is chosen when it is no larger than the inflated JPEG size, and the
                        // re-encoded JPEG otherwise.
                        if (pngStream.Length <= jpegSize)
                        {
                            // PNG
                            data = pngStream.ToArray();
                            formatName = "r";
                            formatTag = "r";
                        }
                        else
                        {
                            // JPEG
                            data = jpegStream.ToArray();
                            formatName = "r";
                            formatTag = "r";
                        }
                    }

                    // Both trial streams are closed only after ToArray has copied out whichever
                    // one was chosen.
                    pngStream.Close();
                    jpegStream.Close();
                }
            }

            // When EncodePayload returns null the nested element is left out, but the image's
            // outer element is still closed below.
            string payload = EncodePayload(data, formatName, formatTag, agkr);
            if (payload != null)
            {
                writer.WriteStartElement("r");
                writer.WriteAttributeString("r", XmlConvert.ToString(shape.agli));
                writer.WriteAttributeString("r", XmlConvert.ToString(shape.aglj));
                writer.WriteAttributeString("r", "r");
                writer.WriteAttributeString("r", payload);
                writer.WriteEndElement();
            }

            writer.WriteEndElement();
        }

        // Gradient fills: scale is agln/4096, and distance is aglo·scale/256 taken along the angle
        // agll in degrees, which gives the start point; the end point lies a further half scale
        // along the same angle. With agln 8192, aglo 512 and angle 0, scale is 2, distance is 4,
        // and the two points are (4,0) and (5,0).
        foreach (DictionaryEntry entry in ResourceTables.agjf)
        {
            writer.WriteStartElement("r");
            writer.WriteAttributeString("r", (string)entry.Key);
            GradientFill gradient = (GradientFill)entry.Value;
            float scale = gradient.agln / 4096f;
            float halfScale = scale / 2f;
            float distance = gradient.aglo * scale / 256f;
            int x = (int)(distance * Math.Cos(gradient.agll / 180f * Math.PI));
            int y = (int)(distance * Math.Sin(gradient.agll / 180f * Math.PI));
            writer.WriteAttributeString("r", agkt((float)x));
            writer.WriteAttributeString("r", agkt((float)y));
            // Each offset is truncated to int on its own, so a half scale below 1 adds nothing and
            // both points coincide.
            x += (int)(halfScale * Math.Cos(gradient.agll / 180f * Math.PI));
            y += (int)(halfScale * Math.Sin(gradient.agll / 180f * Math.PI));
            writer.WriteAttributeString("r", agkt((float)x));
            writer.WriteAttributeString("r", agkt((float)y));
            writer.WriteAttributeString("r", "r");
            writer.WriteAttributeString("r", "r");

            // Stops are written in the index order of aglm, its key as the offset; the opacity
            // attribute appears only for colors that are not fully opaque.
            for (int index = 0; index < gradient.aglm.Count; index++)
            {
                writer.WriteStartElement("r");
                writer.WriteAttributeString("r", XmlConvert.ToString((float)gradient.aglm.GetKey(index)));
                Color color = (Color)gradient.aglm.GetByIndex(index);
                writer.WriteAttributeString("r", agku(color));
                if (color.A < 255)
                {
                    writer.WriteAttributeString("r", agkt(color));
                }
                writer.WriteEndElement();
            }

            writer.WriteEndElement();
        }

        foreach (DictionaryEntry entry in ResourceTables.agjg)
        {
            writer.WriteStartElement("r");
            writer.WriteAttributeString("r", (string)entry.Key);
            ColorRampFill ramp = (ColorRampFill)entry.Value;
            // Color ramp fills: ratio is aglu/16 and the radius aglr is divided by it; with aglu
            // 32 the ratio is 2, a radius of 100 is written as 50, and the extra attribute
            // carrying the ratio is added. When aglu is exactly 16 the ratio is 1 and that
            // attribute is omitted.
            float ratio = ramp.aglu / 16f;
            float scaledRadius = ramp.aglr / ratio;
            writer.WriteAttributeString("r", agkt((float)ramp.aglq));
            writer.WriteAttributeString("r", agkt(scaledRadius));
            writer.WriteAttributeString("r", agkt((float)ramp.agls));
            if (ramp.aglu != 16)
            {
                writer.WriteAttributeString("r", "r" + XmlConvert.ToString(ratio) + ")");
            }
            writer.WriteAttributeString("r", "r");
            writer.WriteAttributeString("r", "r");

            // Stops follow the same rule as for gradients: aglp index order, with opacity only
            // when alpha is below 255.
            for (int index = 0; index < ramp.aglp.Count; index++)
            {
                writer.WriteStartElement("r");
                writer.WriteAttributeString("r", XmlConvert.ToString((float)ramp.aglp.GetKey(index)));
                Color color = (Color)ramp.aglp.GetByIndex(index);
                writer.WriteAttributeString("r", agku(color));
                if (color.A < 255)
                {
                    writer.WriteAttributeString("r", agkt(color));
                }
                writer.WriteEndElement();
            }

            writer.WriteEndElement();
        }

        // Text segments: both dimensions are scaled by agjx, the decoded text attribute is omitted
        // when StringCodec.agmm returns null, and the nested element repeats the dimensions and
        // appends aglv to a fixed prefix.
        foreach (DictionaryEntry entry in ResourceTables.agjh)
        {
            writer.WriteStartElement("r");
            writer.WriteAttributeString("r", (string)entry.Key);
            TextSegment segment = (TextSegment)entry.Value;
            writer.WriteAttributeString("r", XmlConvert.ToString(segment.agly * agjx));
            writer.WriteAttributeString("r", XmlConvert.ToString(segment.aglz * agjx));
            writer.WriteAttributeString("r", "r");
            string text = StringCodec.agmm(segment.agma);
            if (text != null)
            {
                writer.WriteAttributeString("r", text);
            }

            writer.WriteStartElement("r");
            writer.WriteAttributeString("r", XmlConvert.ToString(segment.agly * agjx));
            writer.WriteAttributeString("r", XmlConvert.ToString(segment.aglz * agjx));
            writer.WriteAttributeString("r", "r" + segment.aglv);
            writer.WriteEndElement();
            writer.WriteEndElement();
        }

        // Same layout as the previous table, with two extra values aglw and aglx written only when
        // they are nonzero.
        foreach (DictionaryEntry entry in ResourceTables.agji)
        {
            writer.WriteStartElement("r");
            writer.WriteAttributeString("r", (string)entry.Key);
            TextSegment segment = (TextSegment)entry.Value;
            if (segment.aglw != 0)
            {
                writer.WriteAttributeString("r", XmlConvert.ToString(segment.aglw * agjx));
            }
            if (segment.aglx != 0)
            {
                writer.WriteAttributeString("r", XmlConvert.ToString(segment.aglx * agjx));
            }
            writer.WriteAttributeString("r", XmlConvert.ToString(segment.agly * agjx));
            writer.WriteAttributeString("r", XmlConvert.ToString(segment.aglz * agjx));
            writer.WriteAttributeString("r", "r");
            string text = StringCodec.agmm(segment.agma);
            if (text != null)
            {
                writer.WriteAttributeString("r", text);
            }

            writer.WriteStartElement("r");
            writer.WriteAttributeString("r", XmlConvert.ToString(segment.agly * agjx));
            writer.WriteAttributeString("r", XmlConvert.ToString(segment.aglz * agjx));
            writer.WriteAttributeString("r", "r" + segment.aglv);
            writer.WriteEndElement();
            writer.WriteEndElement();
        }

        // Label boxes write four values through agkt; the nested element repeats only agme and
        // agmf and appends agmb to a prefix.
        foreach (DictionaryEntry entry in ResourceTables.agjj)
        {
            writer.WriteStartElement("r");
            writer.WriteAttributeString("r", (string)entry.Key);
            LabelBox label = (LabelBox)entry.Value;
            writer.WriteAttributeString("r", agkt((float)label.agmc));
            writer.WriteAttributeString("r", agkt((float)label.agmd));
            writer.WriteAttributeString("r", agkt((float)label.agme));
            writer.WriteAttributeString("r", agkt((float)label.agmf));
            writer.WriteAttributeString("r", "r");
            string text = StringCodec.agmm(label.agmg);
            if (text != null)
            {
                writer.WriteAttributeString("r", text);
            }

            writer.WriteStartElement("r");
            writer.WriteAttributeString("r", agkt((float)label.agme));
            writer.WriteAttributeString("r", agkt((float)label.agmf));
            writer.WriteAttributeString("r", "r" + label.agmb);
            writer.WriteAttributeString("r", "r");
            writer.WriteEndElement();
            writer.WriteEndElement();
        }

        foreach (DictionaryEntry entry in ResourceTables.agjd)
        {
            string key = (string)entry.Key;
            OutlineStyle outline = (OutlineStyle)entry.Value;
            // Each size is 1 plus a power of two, so aglc 3 gives 9; these two values are used
            // only by the Dot case.
            int width = 1 + (1 << (int)outline.aglc);
            int height = 1 + (1 << (int)outline.agld);
            writer.WriteStartElement("r");
            writer.WriteAttributeString("r", key);
            writer.WriteAttributeString("r", XmlConvert.ToString(12));
            writer.WriteAttributeString("r", XmlConvert.ToString(7));
            writer.WriteAttributeString("r", "r");
            writer.WriteAttributeString("r", "r");

            // The agle flag both negates the shift and chooses one of two quarter-turn matrices
            // that rotate in opposite directions before translating along x by shift.
            float shift = outline.agle ? -outline.aglg : outline.aglg;
            float patternSize;
            // Dash, DashDot and DashDotDot share one branch, LongDash builds the same rotated path
            // but adds two extra attributes, and Dot writes an element sized from half of width
            // and height.
            switch (outline.aglb)
            {
                case DashStyle2.Dash:
                case DashStyle2.DashDot:
                case DashStyle2.DashDotDot:
                {
                    StringBuilder pathData = new StringBuilder();
                    // BrushStyle.asko builds the path for the style from aglb, aglc and agld, and
                    // the path is then transformed in place by the matrix.
                    GraphicsPath path = BrushStyle.asko(outline.aglb, outline.aglc, outline.agld, out patternSize);
                    Matrix matrix = outline.agle
                        ? new Matrix(0f, 1f, -1f, 0f, shift, 0f)
                        : new Matrix(0f, -1f, 1f, 0f, shift, 0f);
                    path.Transform(matrix);
                    PathDataWriter.tfq(path, pathData, pathData);
                    writer.WriteStartElement("r");
                    writer.WriteAttributeString("r", pathData.ToString());
                    writer.WriteAttributeString("r", agku(outline.aglf));
                    if (outline.aglf.A < 255)
                    {
                        writer.WriteAttributeString("r", agkt(outline.aglf));
                    }
                    break;
                }
                case DashStyle2.Dot:
                    writer.WriteStartElement("r");
                    // The shift attribute is written only when its magnitude exceeds 0.1, so
                    // near-zero shifts are left out.
                    if (Math.Abs(shift) > 0.1)
                    {
                        writer.WriteAttributeString("r", XmlConvert.ToString(shift));
                    }
                    writer.WriteAttributeString("r", XmlConvert.ToString(width * 0.5));
                    writer.WriteAttributeString("r", XmlConvert.ToString(height * 0.5));
                    writer.WriteAttributeString("r", agku(outline.aglf));
                    if (outline.aglf.A < 255)
                    {
                        writer.WriteAttributeString("r", agkt(outline.aglf));
                    }
                    break;
                case DashStyle2.LongDash:
                {
                    StringBuilder pathData = new StringBuilder();
                    GraphicsPath path = BrushStyle.asko(outline.aglb, outline.aglc, outline.agld, out patternSize);
                    Matrix matrix = outline.agle
                        ? new Matrix(0f, 1f, -1f, 0f, shift, 0f)
                        : new Matrix(0f, -1f, 1f, 0f, shift, 0f);
                    path.Transform(matrix);
                    PathDataWriter.tfq(path, pathData, pathData);
                    writer.WriteStartElement("r");
                    writer.WriteAttributeString("r", pathData.ToString());
                    writer.WriteAttributeString("r", "r");
                    writer.WriteAttributeString("r", "r");
                    writer.WriteAttributeString("r", agku(outline.aglf));
                    if (outline.aglf.A < 255)
                    {
                        writer.WriteAttributeString("r", agkt(outline.aglf));
                    }
                    break;
                }
            }

            // The first call closes the element opened inside the switch case, and the second
            // closes the pattern element opened for this entry.
            writer.WriteEndElement();
            writer.WriteEndElement();
        }

        // Each name gets an id built from a prefix and its list index, so ids follow list order,
        // and its child points at the name through a "#" fragment.
        for (int index = 0; index < ResourceTables.agje.Count; index++)
        {
            string name = (string)ResourceTables.agje[index];
            writer.WriteStartElement("r");
            writer.WriteAttributeString("r", "r" + index);
            writer.WriteStartElement("r");
            writer.WriteAttributeString("r", "#" + name);
            writer.WriteEndElement();
            writer.WriteEndElement();
        }

        // Closes the wrapping element opened at the start of the method.
        writer.WriteEndElement();
    }

    #endregion Methods
}
