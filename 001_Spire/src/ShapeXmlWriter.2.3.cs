internal sealed partial class ShapeXmlWriter : ShapeWriterBase
{
    /// <summary>
    /// Writes one wrapper element and fills it with every shared resource the registry holds, in a
    /// fixed order: images, linear gradients, radial gradients, patterns, textures, clips, line-end
    /// markers and finally the plain references. Each resource is written as its own element with
    /// its registry key as the first attribute, so it must run after the shapes have registered
    /// what they use, and the writer must be positioned where a child element is allowed.
    /// </summary>
    internal void WriteDefinitions(System.Xml.XmlWriter writer)
    {
        // Opens the wrapper element that holds all resources; the final WriteEndElement at the
        // bottom of the method closes it.
        writer.WriteStartElement(Spire.Presentation.Collections.AnimationEffectCollection.b("", 19));
        // The encoder is looked up once, before the image loop, so every raster image re-encoded
        // below shares it; it stays null if no installed encoder has the matching MIME type.
        System.Drawing.Imaging.ImageCodecInfo imageCodecInfo = null;
        System.Drawing.Imaging.ImageCodecInfo[] imageEncoders = System.Drawing.Imaging.ImageCodecInfo.GetImageEncoders();
        int num = 0;
        // Takes the first encoder whose MimeType matches and stops there; later matches are
        // ignored.
        while (num < imageEncoders.Length)
        {
            System.Drawing.Imaging.ImageCodecInfo candidate = imageEncoders[num];
            if (candidate.MimeType == Spire.Presentation.Collections.AnimationEffectCollection.b("", 19))
            {
                imageCodecInfo = candidate;
                break;
            }
            num++;
        }
        // One quality parameter, built once and reused for every image that is saved with the
        // encoder found above.
        System.Drawing.Imaging.EncoderParameters encoderParameters = new System.Drawing.Imaging.EncoderParameters(1);
        // The quality comes from FeatureFlags and is cast to long because the Quality encoder
        // parameter is built with the long overload.
        encoderParameters.Param[0] = new System.Drawing.Imaging.EncoderParameter(System.Drawing.Imaging.Encoder.Quality, (long)FeatureFlags.GetJpegQuality());

        // Entries whose value is not an ImageShape are skipped, so the Images table may hold other
        // kinds of values without breaking this loop.
        foreach (System.Collections.DictionaryEntry imageEntry in ResourceRegistry.Images)
        {
            ShapeXmlWriter.ImageShape imageShape = imageEntry.Value as ShapeXmlWriter.ImageShape;
            if (imageShape == null)
            {
                continue;
            }
            // Both strings stay null until a branch picks an output format; a null mimeType after
            // the vector block is what marks the image as raster.
            string mimeType = null;
            string formatName = null;
            BitmapImage source = imageShape.Source;
            byte[] array = source.GetData();
            // Vector images are not embedded as they are: they are drawn onto a bitmap at the
            // configured resolution and stored as PNG.
            if (source.IsVectorImage())
            {
                // Converts the shape size from document units to pixels; for example a width of
                // 1440 with a resolution of 96 and 1440 units per inch gives 96 pixels.
                System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(0f, 0f, imageShape.Width * FeatureFlags.GetResolution() / UnitsPerInch, imageShape.Height * FeatureFlags.GetResolution() / UnitsPerInch);
                // Rounds half up and clamps to at least one pixel so the Bitmap constructor never
                // gets a zero size: 0.4 gives 1, 12.4 gives 12 and 12.5 gives 13.
                int pixelWidth = bounds.Width < 1f ? 1 : (int)(bounds.Width + 0.5);
                int pixelHeight = bounds.Height < 1f ? 1 : (int)(bounds.Height + 0.5);
                // A 32-bit ARGB bitmap keeps the transparent background of the vector drawing,
                // which the PNG save below preserves.
                System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(pixelWidth, pixelHeight, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
                System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(bitmap);
                graphics.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
                graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                // SourceCopy writes the drawn pixels, alpha included, straight into the bitmap
                // instead of blending them with the empty background.
                graphics.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceCopy;
                graphics.DrawImage(imageShape.Source.ToImage(), bounds);
                // The Graphics object is released before the bitmap is saved, so drawing is
                // finished when the pixels are encoded.
                graphics.Dispose();
                System.IO.MemoryStream memoryStream4 = new System.IO.MemoryStream();
                bitmap.Save(memoryStream4, System.Drawing.Imaging.ImageFormat.Png);
                mimeType = Spire.Presentation.Collections.AnimationEffectCollection.b("", 19);
                formatName = Spire.Presentation.Collections.AnimationEffectCollection.b("", 19);
                // The rasterized PNG bytes replace the vector data read at the top of the loop,
                // and the bitmap is disposed once they are copied out.
                array = memoryStream4.ToArray();
                bitmap.Dispose();
            }
            // Every image element carries its registry key and a size string built from the shape
            // width and height; XmlConvert formats both numbers culture-invariantly.
            writer.WriteStartElement(Spire.Presentation.Collections.AnimationEffectCollection.b("", 19));
            writer.WriteAttributeString(Spire.Presentation.Collections.AnimationEffectCollection.b("", 19), (string)imageEntry.Key);
            writer.WriteAttributeString(Spire.Presentation.Collections.AnimationEffectCollection.b("", 19), string.Format(Spire.Presentation.Collections.AnimationEffectCollection.b("", 19), System.Xml.XmlConvert.ToString(imageShape.Width), System.Xml.XmlConvert.ToString(imageShape.Height)));
            writer.WriteAttributeString(Spire.Presentation.Collections.AnimationEffectCollection.b("", 19), Spire.Presentation.Collections.AnimationEffectCollection.b("", 19));
            // Only raster images reach this block; they are decoded to decide which encoding gives
            // the smallest result.
            if (mimeType == null)
            {
                array = source.GetData();
                System.Drawing.Image picture = System.Drawing.Image.FromStream(new System.IO.MemoryStream(array, false));
                // Images with an alpha channel go straight to PNG so transparency survives,
                // without the size comparison below.
                if (System.Drawing.Image.IsAlphaPixelFormat(picture.PixelFormat))
                {
                    System.IO.MemoryStream alphaStream = new System.IO.MemoryStream();
                    picture.Save(alphaStream, System.Drawing.Imaging.ImageFormat.Png);
                    mimeType = Spire.Presentation.Collections.AnimationEffectCollection.b("", 19);
                    formatName = Spire.Presentation.Collections.AnimationEffectCollection.b("", 19);
                    array = alphaStream.ToArray();
                }
                else
                {
                    // num3 stands for the size of keeping the original bytes; long.MaxValue means
                    // that option is ruled out, and it is only set to the real length when the
                    // source is already a JPEG.
                    long num3 = long.MaxValue;
                    if (picture.RawFormat.Guid == System.Drawing.Imaging.ImageFormat.Jpeg.Guid)
                    {
                        num3 = (long)array.Length;
                    }
                    System.IO.MemoryStream memoryStream = new System.IO.MemoryStream();
                    // Two candidates are produced from the decoded picture: a copy saved with the
                    // chosen encoder and quality, and a PNG copy.
                    picture.Save(memoryStream, imageCodecInfo, encoderParameters);
                    // The re-encoded size is inflated by 5 percent, so the original bytes win even
                    // when they are slightly larger; for example a 1000-byte re-encode gives num4
                    // 1050, and a 1020-byte original still counts as smaller.
                    long num4 = (long)(memoryStream.Length * 1.05);
                    System.IO.MemoryStream memoryStream2 = new System.IO.MemoryStream();
                    picture.Save(memoryStream2, System.Drawing.Imaging.ImageFormat.Png);
                    picture.Dispose();
                    // Choice for an original JPEG: when it beats num4, it is kept unless the PNG
                    // is strictly smaller; with num4 1050 and a 1040-byte PNG, a 1020-byte
                    // original is kept, while a 1045-byte original loses to the PNG.
                    if (num3 < num4)
                    {
                        // This branch keeps the array read from GetData unchanged and only sets
                        // the MIME and format strings.
                        if (num3 <= memoryStream2.Length)
                        {
                            mimeType = Spire.Presentation.Collections.AnimationEffectCollection.b("", 19);
                            formatName = Spire.Presentation.Collections.AnimationEffectCollection.b("", 19);
                        }
                        else
                        {
                            array = memoryStream2.ToArray();
                            mimeType = Spire.Presentation.Collections.AnimationEffectCollection.b("", 19);
                            formatName = Spire.Presentation.Collections.AnimationEffectCollection.b("", 19);
                        }
                    }
                    else if (num4 >= memoryStream2.Length)
                    {
                        array = memoryStream2.ToArray();
                        mimeType = Spire.Presentation.Collections.AnimationEffectCollection.b("", 19);
                        formatName = Spire.Presentation.Collections.AnimationEffectCollection.b("", 19);
                    }
                    else
                    {
                        array = memoryStream.ToArray();
                        mimeType = Spire.Presentation.Collections.AnimationEffectCollection.b("", 19);
                        formatName = Spire.Presentation.Collections.AnimationEffectCollection.b("", 19);
                    }
                    // Both candidate streams are closed whichever one was chosen; the chosen bytes
                    // were already copied out with ToArray.
                    memoryStream2.Close();
                    memoryStream.Close();
                }
            }
            // EncodeData turns the chosen bytes into the attribute text using the current
            // EncodingMode; when it returns null the inner element is left out, but the image
            // element is still closed below.
            string encoded = this.EncodeData(array, mimeType, formatName, EncodingMode);
            if (encoded != null)
            {
                // The inner element repeats the shape width and height and carries the encoded
                // data in its last attribute.
                writer.WriteStartElement(Spire.Presentation.Collections.AnimationEffectCollection.b("", 19));
                writer.WriteAttributeString(Spire.Presentation.Collections.AnimationEffectCollection.b("", 19), System.Xml.XmlConvert.ToString(imageShape.Width));
                writer.WriteAttributeString(Spire.Presentation.Collections.AnimationEffectCollection.b("", 19), System.Xml.XmlConvert.ToString(imageShape.Height));
                writer.WriteAttributeString(Spire.Presentation.Collections.AnimationEffectCollection.b("", 19), Spire.Presentation.Collections.AnimationEffectCollection.b("", 19));
                writer.WriteAttributeString(Spire.Presentation.Collections.AnimationEffectCollection.b("", 19), encoded);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        // Each linear gradient is written with a start point and an end point derived from its
        // length, offset and angle, followed by one child element per color stop.
        foreach (System.Collections.DictionaryEntry gradientEntry in ResourceRegistry.LinearGradients)
        {
            writer.WriteStartElement(Spire.Presentation.Collections.AnimationEffectCollection.b("", 19));
            writer.WriteAttributeString(Spire.Presentation.Collections.AnimationEffectCollection.b("", 19), (string)gradientEntry.Key);
            ShapeXmlWriter.GradientKey gradient = (ShapeXmlWriter.GradientKey)gradientEntry.Value;
            // num10 scales the gradient length down by 4096, num11 is half of that and sets the
            // distance from start to end, and num12 places the start point along the gradient
            // direction by Offset/256 of num10.
            float num10 = gradient.Length / 4096f;
            float num11 = num10 / 2f;
            float num12 = gradient.Offset * num10 / 256f;
            // The angle is in degrees and is converted to radians here. The start point is
            // truncated to whole units; for Length 409600, Offset 128 and Angle 0, num10 is 100
            // and num12 is 50, so the start is (50, 0).
            int num13 = (int)(num12 * System.Math.Cos(gradient.Angle / 180f * 3.141592653589793));
            int num14 = (int)(num12 * System.Math.Sin(gradient.Angle / 180f * 3.141592653589793));
            writer.WriteAttributeString(Spire.Presentation.Collections.AnimationEffectCollection.b("", 19), this.FormatRounded((float)num13));
            writer.WriteAttributeString(Spire.Presentation.Collections.AnimationEffectCollection.b("", 19), this.FormatRounded((float)num14));
            // The end point is the start point moved num11 further along the same direction; with
            // the numbers above num11 is 50 and the end is (100, 0). Both steps truncate, so small
            // lengths can collapse start and end onto the same point.
            num13 += (int)(num11 * System.Math.Cos(gradient.Angle / 180f * 3.141592653589793));
            num14 += (int)(num11 * System.Math.Sin(gradient.Angle / 180f * 3.141592653589793));
            writer.WriteAttributeString(Spire.Presentation.Collections.AnimationEffectCollection.b("", 19), this.FormatRounded((float)num13));
            writer.WriteAttributeString(Spire.Presentation.Collections.AnimationEffectCollection.b("", 19), this.FormatRounded((float)num14));
            writer.WriteAttributeString(Spire.Presentation.Collections.AnimationEffectCollection.b("", 19), Spire.Presentation.Collections.AnimationEffectCollection.b("", 19));
            writer.WriteAttributeString(Spire.Presentation.Collections.AnimationEffectCollection.b("", 19), Spire.Presentation.Collections.AnimationEffectCollection.b("", 19));
            // Stops are written in index order, each with its key cast to float as the position
            // and its color; the alpha attribute is added only when the color is not fully opaque.
            for (int i = 0; i < gradient.Stops.Count; i++)
            {
                writer.WriteStartElement(Spire.Presentation.Collections.AnimationEffectCollection.b("", 19));
                writer.WriteAttributeString(Spire.Presentation.Collections.AnimationEffectCollection.b("", 19), System.Xml.XmlConvert.ToString((float)gradient.Stops.GetKey(i)));
                System.Drawing.Color color2 = (System.Drawing.Color)gradient.Stops.GetByIndex(i);
                writer.WriteAttributeString(Spire.Presentation.Collections.AnimationEffectCollection.b("", 19), this.FormatRgb(color2));
                if (color2.A < 255)
                {
                    writer.WriteAttributeString(Spire.Presentation.Collections.AnimationEffectCollection.b("", 19), this.FormatAlpha(color2));
                }
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        // Each radial gradient is written with its center, radius and stops; a vertical stretch is
        // expressed through an extra attribute rather than by changing the radius.
        foreach (System.Collections.DictionaryEntry gradientEntry in ResourceRegistry.RadialGradients)
        {
            writer.WriteStartElement(Spire.Presentation.Collections.AnimationEffectCollection.b("", 19));
            writer.WriteAttributeString(Spire.Presentation.Collections.AnimationEffectCollection.b("", 19), (string)gradientEntry.Key);
            ShapeXmlWriter.GridSpec radial = (ShapeXmlWriter.GridSpec)gradientEntry.Value;
            // num7 is VerticalScale relative to 16, and the center Y is divided by it; for example
            // VerticalScale 32 gives num7 2, and a CenterY of 100 is written as 50.
            float num7 = radial.VerticalScale / 16f;
            float num8 = radial.CenterY / num7;
            writer.WriteAttributeString(Spire.Presentation.Collections.AnimationEffectCollection.b("", 19), this.FormatRounded((float)radial.CenterX));
            writer.WriteAttributeString(Spire.Presentation.Collections.AnimationEffectCollection.b("", 19), this.FormatRounded(num8));
            writer.WriteAttributeString(Spire.Presentation.Collections.AnimationEffectCollection.b("", 19), this.FormatRounded((float)radial.Radius));
            // The extra attribute is written only when the scale differs from 16, that is when
            // num7 is not 1; its value is the fixed prefix, then num7, then a closing parenthesis.
            if (radial.VerticalScale != 16)
            {
                writer.WriteAttributeString(Spire.Presentation.Collections.AnimationEffectCollection.b("", 19), Spire.Presentation.Collections.AnimationEffectCollection.b("", 19) + System.Xml.XmlConvert.ToString(num7) + ")");
            }
            writer.WriteAttributeString(Spire.Presentation.Collections.AnimationEffectCollection.b("", 19), Spire.Presentation.Collections.AnimationEffectCollection.b("", 19));
            writer.WriteAttributeString(Spire.Presentation.Collections.AnimationEffectCollection.b("", 19), Spire.Presentation.Collections.AnimationEffectCollection.b("", 19));
            // The stop loop matches the linear case: the key becomes a float position, and alpha
            // is written only for colors with A below 255.
            for (int j = 0; j < radial.Stops.Count; j++)
            {
                writer.WriteStartElement(Spire.Presentation.Collections.AnimationEffectCollection.b("", 19));
                writer.WriteAttributeString(Spire.Presentation.Collections.AnimationEffectCollection.b("", 19), System.Xml.XmlConvert.ToString((float)radial.Stops.GetKey(j)));
                System.Drawing.Color color3 = (System.Drawing.Color)radial.Stops.GetByIndex(j);
                writer.WriteAttributeString(Spire.Presentation.Collections.AnimationEffectCollection.b("", 19), this.FormatRgb(color3));
                if (color3.A < 255)
                {
                    writer.WriteAttributeString(Spire.Presentation.Collections.AnimationEffectCollection.b("", 19), this.FormatAlpha(color3));
                }
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        // Patterns and textures share the CacheEntry type and the same layout: an outer element
        // sized by the entry width and height times Scale, and one inner element of the same size
        // whose last attribute is the fixed prefix followed by the entry Id.
        foreach (System.Collections.DictionaryEntry patternEntry in ResourceRegistry.Patterns)
        {
            writer.WriteStartElement(Spire.Presentation.Collections.AnimationEffectCollection.b("", 19));
            writer.WriteAttributeString(Spire.Presentation.Collections.AnimationEffectCollection.b("", 19), (string)patternEntry.Key);
            ShapeXmlWriter.CacheEntry pattern = (ShapeXmlWriter.CacheEntry)patternEntry.Value;
            writer.WriteAttributeString(Spire.Presentation.Collections.AnimationEffectCollection.b("", 19), System.Xml.XmlConvert.ToString(pattern.Width * Scale));
            writer.WriteAttributeString(Spire.Presentation.Collections.AnimationEffectCollection.b("", 19), System.Xml.XmlConvert.ToString(pattern.Height * Scale));
            writer.WriteAttributeString(Spire.Presentation.Collections.AnimationEffectCollection.b("", 19), Spire.Presentation.Collections.AnimationEffectCollection.b("", 19));
            // The transform attribute is written only when FormatOrNull returns text for the entry
            // transform.
            string text4 = ShapeXmlWriter.ColorNameHelper.FormatOrNull(pattern.Transform);
            if (text4 != null)
            {
                writer.WriteAttributeString(Spire.Presentation.Collections.AnimationEffectCollection.b("", 19), text4);
            }
            writer.WriteStartElement(Spire.Presentation.Collections.AnimationEffectCollection.b("", 19));
            writer.WriteAttributeString(Spire.Presentation.Collections.AnimationEffectCollection.b("", 19), System.Xml.XmlConvert.ToString(pattern.Width * Scale));
            writer.WriteAttributeString(Spire.Presentation.Collections.AnimationEffectCollection.b("", 19), System.Xml.XmlConvert.ToString(pattern.Height * Scale));
            writer.WriteAttributeString(Spire.Presentation.Collections.AnimationEffectCollection.b("", 19), string.Concat(Spire.Presentation.Collections.AnimationEffectCollection.b("", 19), pattern.Id));
            writer.WriteEndElement();
            writer.WriteEndElement();
        }

        // Textures follow the pattern layout, but may also carry an origin offset.
        foreach (System.Collections.DictionaryEntry textureEntry in ResourceRegistry.Textures)
        {
            writer.WriteStartElement(Spire.Presentation.Collections.AnimationEffectCollection.b("", 19));
            writer.WriteAttributeString(Spire.Presentation.Collections.AnimationEffectCollection.b("", 19), (string)textureEntry.Key);
            ShapeXmlWriter.CacheEntry texture = (ShapeXmlWriter.CacheEntry)textureEntry.Value;
            // The offsets are scaled by Scale like the size, and each is written only when it is
            // nonzero, so an absent attribute means zero.
            if (texture.OffsetX != 0)
            {
                writer.WriteAttributeString(Spire.Presentation.Collections.AnimationEffectCollection.b("", 19), System.Xml.XmlConvert.ToString(texture.OffsetX * Scale));
            }
            if (texture.OffsetY != 0)
            {
                writer.WriteAttributeString(Spire.Presentation.Collections.AnimationEffectCollection.b("", 19), System.Xml.XmlConvert.ToString(texture.OffsetY * Scale));
            }
            // Width and height are always written, both here and on the inner element below, each
            // multiplied by Scale.
            writer.WriteAttributeString(Spire.Presentation.Collections.AnimationEffectCollection.b("", 19), System.Xml.XmlConvert.ToString(texture.Width * Scale));
            writer.WriteAttributeString(Spire.Presentation.Collections.AnimationEffectCollection.b("", 19), System.Xml.XmlConvert.ToString(texture.Height * Scale));
            writer.WriteAttributeString(Spire.Presentation.Collections.AnimationEffectCollection.b("", 19), Spire.Presentation.Collections.AnimationEffectCollection.b("", 19));
            string text9 = ShapeXmlWriter.ColorNameHelper.FormatOrNull(texture.Transform);
            if (text9 != null)
            {
                writer.WriteAttributeString(Spire.Presentation.Collections.AnimationEffectCollection.b("", 19), text9);
            }
            writer.WriteStartElement(Spire.Presentation.Collections.AnimationEffectCollection.b("", 19));
            writer.WriteAttributeString(Spire.Presentation.Collections.AnimationEffectCollection.b("", 19), System.Xml.XmlConvert.ToString(texture.Width * Scale));
            writer.WriteAttributeString(Spire.Presentation.Collections.AnimationEffectCollection.b("", 19), System.Xml.XmlConvert.ToString(texture.Height * Scale));
            writer.WriteAttributeString(Spire.Presentation.Collections.AnimationEffectCollection.b("", 19), string.Concat(Spire.Presentation.Collections.AnimationEffectCollection.b("", 19), texture.Id));
            writer.WriteEndElement();
            writer.WriteEndElement();
        }

        // Clips use the same outer and inner layout, but their coordinates go through
        // FormatRounded and are not multiplied by Scale; the inner element also gets one more
        // fixed attribute after its Id reference.
        foreach (System.Collections.DictionaryEntry clipEntry in ResourceRegistry.Clips)
        {
            writer.WriteStartElement(Spire.Presentation.Collections.AnimationEffectCollection.b("", 19));
            writer.WriteAttributeString(Spire.Presentation.Collections.AnimationEffectCollection.b("", 19), (string)clipEntry.Key);
            ShapeXmlWriter.ClipEntry clip = (ShapeXmlWriter.ClipEntry)clipEntry.Value;
            writer.WriteAttributeString(Spire.Presentation.Collections.AnimationEffectCollection.b("", 19), this.FormatRounded((float)clip.X));
            writer.WriteAttributeString(Spire.Presentation.Collections.AnimationEffectCollection.b("", 19), this.FormatRounded((float)clip.Y));
            writer.WriteAttributeString(Spire.Presentation.Collections.AnimationEffectCollection.b("", 19), this.FormatRounded((float)clip.Width));
            writer.WriteAttributeString(Spire.Presentation.Collections.AnimationEffectCollection.b("", 19), this.FormatRounded((float)clip.Height));
            writer.WriteAttributeString(Spire.Presentation.Collections.AnimationEffectCollection.b("", 19), Spire.Presentation.Collections.AnimationEffectCollection.b("", 19));
            string text6 = ShapeXmlWriter.ColorNameHelper.FormatOrNull(clip.Transform);
            if (text6 != null)
            {
                writer.WriteAttributeString(Spire.Presentation.Collections.AnimationEffectCollection.b("", 19), text6);
            }
            writer.WriteStartElement(Spire.Presentation.Collections.AnimationEffectCollection.b("", 19));
            writer.WriteAttributeString(Spire.Presentation.Collections.AnimationEffectCollection.b("", 19), this.FormatRounded((float)clip.Width));
            writer.WriteAttributeString(Spire.Presentation.Collections.AnimationEffectCollection.b("", 19), this.FormatRounded((float)clip.Height));
            writer.WriteAttributeString(Spire.Presentation.Collections.AnimationEffectCollection.b("", 19), string.Concat(Spire.Presentation.Collections.AnimationEffectCollection.b("", 19), clip.Id));
            writer.WriteAttributeString(Spire.Presentation.Collections.AnimationEffectCollection.b("", 19), Spire.Presentation.Collections.AnimationEffectCollection.b("", 19));
            writer.WriteEndElement();
            writer.WriteEndElement();
        }

        // Each marker describes a line end: the element gets fixed attributes 12 and 7, and its
        // shape comes from the end type, width and length codes.
        foreach (System.Collections.DictionaryEntry markerEntry in ResourceRegistry.Markers)
        {
            string markerId = (string)markerEntry.Key;
            ShapeXmlWriter.ColorCacheEntry marker = (ShapeXmlWriter.ColorCacheEntry)markerEntry.Value;
            // The size codes grow exponentially: code 0 gives 1 + 1 = 2, code 1 gives 3 and code 2
            // gives 5. Only the oval case below uses these values.
            int markerWidth = 1 + (1 << (int)marker.EndWidth);
            int markerLength = 1 + (1 << (int)marker.EndLength);
            writer.WriteStartElement(Spire.Presentation.Collections.AnimationEffectCollection.b("", 19));
            writer.WriteAttributeString(Spire.Presentation.Collections.AnimationEffectCollection.b("", 19), markerId);
            writer.WriteAttributeString(Spire.Presentation.Collections.AnimationEffectCollection.b("", 19), System.Xml.XmlConvert.ToString(12));
            writer.WriteAttributeString(Spire.Presentation.Collections.AnimationEffectCollection.b("", 19), System.Xml.XmlConvert.ToString(7));
            writer.WriteAttributeString(Spire.Presentation.Collections.AnimationEffectCollection.b("", 19), Spire.Presentation.Collections.AnimationEffectCollection.b("", 19));
            writer.WriteAttributeString(Spire.Presentation.Collections.AnimationEffectCollection.b("", 19), Spire.Presentation.Collections.AnimationEffectCollection.b("", 19));
            // The offset is negated for start markers, so the same stored value pushes start and
            // end caps in opposite directions along the line.
            float offset = marker.IsStart ? -marker.Offset : marker.Offset;
            // Only the four path-based end types and Oval produce a shape; any other type writes
            // no shape and goes straight to the next marker.
            switch (marker.EndType)
            {
                case LineEndTypeCode.Triangle:
                case LineEndTypeCode.Stealth:
                case LineEndTypeCode.Diamond:
                case LineEndTypeCode.Arrow:
                {
                    System.Text.StringBuilder pathData = new System.Text.StringBuilder();
                    float capInset;
                    // The cap outline is built from the end type and size codes; capInset is
                    // received but not used in this method.
                    System.Drawing.Drawing2D.GraphicsPath capPath = LineFormat2.CreateCapPath(marker.EndType, marker.EndWidth, marker.EndLength, out capInset);
                    // The matrix turns the cap a quarter turn and shifts it by offset along x. For
                    // a start marker a point (x, y) maps to (offset − y, x), for an end marker to
                    // (offset + y, −x), so the point (0, 1) lands at offset − 1 or offset + 1: the
                    // caps face opposite ways.
                    System.Drawing.Drawing2D.Matrix rotation = marker.IsStart
                        ? new System.Drawing.Drawing2D.Matrix(0f, 1f, -1f, 0f, offset, 0f)
                        : new System.Drawing.Drawing2D.Matrix(0f, -1f, 1f, 0f, offset, 0f);
                    capPath.Transform(rotation);
                    // The transformed path is written into the builder, which is passed for both
                    // builder arguments, and its text becomes the path attribute.
                    GeometryWriter.WritePath(capPath, pathData, pathData);
                    writer.WriteStartElement(Spire.Presentation.Collections.AnimationEffectCollection.b("", 19));
                    writer.WriteAttributeString(Spire.Presentation.Collections.AnimationEffectCollection.b("", 19), pathData.ToString());
                    // Arrow caps get two more fixed attributes that the other path-based caps do
                    // not.
                    if (marker.EndType == LineEndTypeCode.Arrow)
                    {
                        writer.WriteAttributeString(Spire.Presentation.Collections.AnimationEffectCollection.b("", 19), Spire.Presentation.Collections.AnimationEffectCollection.b("", 19));
                        writer.WriteAttributeString(Spire.Presentation.Collections.AnimationEffectCollection.b("", 19), Spire.Presentation.Collections.AnimationEffectCollection.b("", 19));
                    }
                    writer.WriteAttributeString(Spire.Presentation.Collections.AnimationEffectCollection.b("", 19), this.FormatRgb(marker.Color));
                    break;
                }
                // Oval ends are written as an ellipse with the size codes turned into radii, with
                // no path.
                case LineEndTypeCode.Oval:
                    writer.WriteStartElement(Spire.Presentation.Collections.AnimationEffectCollection.b("", 19));
                    // The offset attribute is left out when it is within 0.1 of zero.
                    if (System.Math.Abs(offset) > 0.1)
                    {
                        writer.WriteAttributeString(Spire.Presentation.Collections.AnimationEffectCollection.b("", 19), System.Xml.XmlConvert.ToString(offset));
                    }
                    // The radii are half the derived sizes; for example width code 1 gives
                    // markerWidth 3 and a radius of 1.5.
                    writer.WriteAttributeString(Spire.Presentation.Collections.AnimationEffectCollection.b("", 19), System.Xml.XmlConvert.ToString(markerWidth * 0.5));
                    writer.WriteAttributeString(Spire.Presentation.Collections.AnimationEffectCollection.b("", 19), System.Xml.XmlConvert.ToString(markerLength * 0.5));
                    writer.WriteAttributeString(Spire.Presentation.Collections.AnimationEffectCollection.b("", 19), this.FormatRgb(marker.Color));
                    break;
                default:
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                    continue;
            }
            // The alpha attribute lands on the shape element still open from the switch, and only
            // when the marker color is translucent; the two end calls then close the shape and
            // then the marker.
            if (marker.Color.A < 255)
            {
                writer.WriteAttributeString(Spire.Presentation.Collections.AnimationEffectCollection.b("", 19), this.FormatAlpha(marker.Color));
            }
            writer.WriteEndElement();
            writer.WriteEndElement();
        }

        // References are numbered by their position in the list, starting at 0, so the generated
        // ids depend on the order in which they were added.
        for (int index = 0; index < ResourceRegistry.References.Count; index++)
        {
            string reference = (string)ResourceRegistry.References[index];
            writer.WriteStartElement(Spire.Presentation.Collections.AnimationEffectCollection.b("", 19));
            // The id is the fixed prefix followed by the index, for example the prefix plus "0"
            // for the first reference.
            writer.WriteAttributeString(Spire.Presentation.Collections.AnimationEffectCollection.b("", 19), string.Concat(Spire.Presentation.Collections.AnimationEffectCollection.b("", 19), index));
            writer.WriteStartElement(Spire.Presentation.Collections.AnimationEffectCollection.b("", 19));
            // The target is the stored reference with "#" in front, forming a fragment reference
            // to an element id.
            writer.WriteAttributeString(Spire.Presentation.Collections.AnimationEffectCollection.b("", 19), "#" + reference);
            writer.WriteEndElement();
            writer.WriteEndElement();
        }
        // Closes the wrapper element opened at the start of the method, after every resource
        // group.
        writer.WriteEndElement();
    }
}
