internal sealed partial class ShapeXmlWriter : ShapeWriterBase
{
    /// <summary>
    /// Writes one wrapper element and then, in a fixed order, one child element per entry of each
    /// ResourceTables collection: images (agji), RotatedShape entries (agjl), FontEntry entries
    /// (agjm), two TextRun tables (agjn, agjo), ShapeBounds (agjp), ColorEntry markers (agjj) and
    /// finally the agjk reference list. Every section writes only through the passed writer, and
    /// each element it opens is closed before the next entry starts, so the sections can be
    /// reordered only as whole loops.
    /// </summary>
    internal void WriteContent(global::System.Xml.XmlWriter writer)
    {
        // This element stays open for the whole method and is closed by the final WriteEndElement,
        // so every element written below is nested inside it.
        writer.WriteStartElement(ShapeWriterBase.b("\u202D\u202E\u202A\u202E\u202D\u202A\u202D\u202A\u202E"));
        // Stays null unless some installed encoder has a matching MIME type; it is later handed to
        // image.Save together with encoderParameters.
        global::System.Drawing.Imaging.ImageCodecInfo codec = null;
        global::System.Drawing.Imaging.ImageCodecInfo[] encoders = global::System.Drawing.Imaging.ImageCodecInfo.GetImageEncoders();
        // Linear search over the installed encoders; the break keeps the first match, so a later
        // encoder with the same MIME type is never chosen.
        for (int i = 0; i < encoders.Length; i++)
        {
            global::System.Drawing.Imaging.ImageCodecInfo encoder = encoders[i];
            if (!(encoder.MimeType == ShapeWriterBase.b("\u2027\u2027\u2027")))
            {
                continue;
            }
            codec = encoder;
            break;
        }
        // A single Quality parameter, built once and reused for every image that is re-encoded in
        // the loop below.
        global::System.Drawing.Imaging.EncoderParameters encoderParameters = new global::System.Drawing.Imaging.EncoderParameters(1);
        encoderParameters.Param[0] = new global::System.Drawing.Imaging.EncoderParameter(global::System.Drawing.Imaging.Encoder.Quality, (long)UnitConverter.agiq());

        // Each entry whose value is not an ImageEntry is skipped, so the table may hold other
        // value types without breaking this loop.
        foreach (global::System.Collections.DictionaryEntry item in ResourceTables.agji)
        {
            ImageEntry imageEntry = item.Value as ImageEntry;
            if (imageEntry == null)
            {
                continue;
            }
            string mimeType = null;
            string extension = null;
            // The raw bytes come from the relation first; for the rasterised case below they are
            // replaced by the PNG output.
            ImageRelation relation = imageEntry.agln;
            byte[] data = relation.awji();
            // When awjj() is true the image returned by awjl() is redrawn into a new bitmap sized
            // from the entry's aglo/aglp, and mimeType is set here, so the re-encoding block
            // further down is skipped for this entry.
            if (relation.awjj())
            {
                // Both sides use the same conversion, aglo or aglp times UnitConverter.agij()
                // divided by agkc, and the drawing rectangle starts at the origin.
                global::System.Drawing.RectangleF bounds = new global::System.Drawing.RectangleF(0f, 0f, imageEntry.aglo * UnitConverter.agij() / agkc, imageEntry.aglp * UnitConverter.agij() / agkc);
                // Sizes are rounded half up to whole pixels with a minimum of one: a width of 0.4
                // gives 1, 12.5 gives 13, 12.49 gives 12, so the Bitmap constructor never gets a
                // zero side.
                int width = ((bounds.Width < 1f) ? 1 : ((int)(bounds.Width + 0.5)));
                int height = ((bounds.Height < 1f) ? 1 : ((int)(bounds.Height + 0.5)));
                // 32-bit ARGB keeps an alpha channel, which the PNG save below preserves.
                global::System.Drawing.Bitmap bitmap = new global::System.Drawing.Bitmap(width, height, global::System.Drawing.Imaging.PixelFormat.Format32bppArgb);
                global::System.Drawing.Graphics graphics = global::System.Drawing.Graphics.FromImage(bitmap);
                graphics.CompositingQuality = global::System.Drawing.Drawing2D.CompositingQuality.HighQuality;
                graphics.InterpolationMode = global::System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                graphics.SmoothingMode = global::System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                // SourceCopy writes source pixels, alpha included, over the transparent bitmap
                // instead of blending them.
                graphics.CompositingMode = global::System.Drawing.Drawing2D.CompositingMode.SourceCopy;
                graphics.DrawImage(imageEntry.agln.awjl(), bounds);
                graphics.Dispose();
                // The rasterised bitmap is always stored as PNG, and mimeType and extension are
                // set to the same pair the other PNG branches use.
                global::System.IO.MemoryStream memoryStream = new global::System.IO.MemoryStream();
                bitmap.Save(memoryStream, global::System.Drawing.Imaging.ImageFormat.Png);
                mimeType = ShapeWriterBase.b("\u202B\u202E\u202B");
                extension = ShapeWriterBase.b("\u202A\u202D\u202D\u202A\u202E");
                data = memoryStream.ToArray();
                bitmap.Dispose();
            }
            // One element per image; its attributes come from the table key and the entry's aglo
            // and aglp, and it is closed only after the optional inner element.
            writer.WriteStartElement(ShapeWriterBase.b("\u202E\u202E\u202B\u202B\u202A\u202F\u202F\u202A\u202F\u202C\u202F"));
            // The table key is cast to string, so keys of agji must be strings.
            writer.WriteAttributeString(ShapeWriterBase.b("\u202F"), (string)item.Key);
            // Both values are the unscaled aglo and aglp, formatted culture-independently by
            // XmlConvert before being placed into the format string.
            writer.WriteAttributeString(ShapeWriterBase.b("\u202F\u202E\u202F"), string.Format(ShapeWriterBase.b("\u2023\u2023\u2024\u2025"), global::System.Xml.XmlConvert.ToString(imageEntry.aglo), global::System.Xml.XmlConvert.ToString(imageEntry.aglp)));
            // This constant is the same string as the extension assigned for PNG output, whatever
            // format is actually chosen below.
            writer.WriteAttributeString(ShapeWriterBase.b("\u202F\u202B\u202D\u202F\u202B"), ShapeWriterBase.b("\u202A\u202D\u202D\u202A\u202E"));
            // mimeType is still null only when the rasterising branch did not run, so this block
            // picks a format for the relation's own bytes.
            if (mimeType == null)
            {
                // The bytes are fetched again from the relation; the image is decoded from a
                // read-only stream over them.
                data = relation.awji();
                global::System.Drawing.Image image = global::System.Drawing.Image.FromStream(new global::System.IO.MemoryStream(data, writable: false));
                // Images with an alpha pixel format always go to PNG, with no size comparison, so
                // transparency survives.
                if (global::System.Drawing.Image.IsAlphaPixelFormat(image.PixelFormat))
                {
                    global::System.IO.MemoryStream alphaStream = new global::System.IO.MemoryStream();
                    image.Save(alphaStream, global::System.Drawing.Imaging.ImageFormat.Png);
                    image.Dispose();
                    mimeType = ShapeWriterBase.b("\u202B\u202E\u202B");
                    extension = ShapeWriterBase.b("\u202A\u202D\u202D\u202A\u202E");
                    data = alphaStream.ToArray();
                }
                else
                {
                    // long.MaxValue means the source was not JPEG, which makes the test below
                    // always true, so non-JPEG sources are never kept as they are.
                    long originalLength = long.MaxValue;
                    // Only a JPEG source has its original byte count considered as a candidate to
                    // keep unchanged.
                    if (image.RawFormat.Guid == global::System.Drawing.Imaging.ImageFormat.Jpeg.Guid)
                    {
                        originalLength = data.Length;
                    }
                    // The image is encoded both ways, with the chosen codec and quality and as
                    // PNG, and the two lengths are compared below.
                    global::System.IO.MemoryStream jpegStream = new global::System.IO.MemoryStream();
                    image.Save(jpegStream, codec, encoderParameters);
                    // The codec output length is padded by 5 percent, so PNG wins ties within that
                    // margin: a 10000-byte codec result gives a limit of 10500, and a PNG of up to
                    // 10500 bytes is preferred.
                    long jpegLimit = (long)(jpegStream.Length * 1.05);
                    // This second encoding is made for every non-alpha image, because its length
                    // is needed in each branch below.
                    global::System.IO.MemoryStream pngStream = new global::System.IO.MemoryStream();
                    image.Save(pngStream, global::System.Drawing.Imaging.ImageFormat.Png);
                    image.Dispose();
                    // Example with an original JPEG of 10000 bytes, codec output 8000 (limit 8400)
                    // and PNG 9000: the original is at least the limit, and 8400 < 9000, so the
                    // codec output is used; with a PNG of 8000 the PNG would be used.
                    if (originalLength >= jpegLimit)
                    {
                        // Between the two fresh encodings, PNG is taken when its length is at most
                        // the padded codec length.
                        if (jpegLimit >= pngStream.Length)
                        {
                            data = pngStream.ToArray();
                            mimeType = ShapeWriterBase.b("\u202B\u202E\u202B");
                            extension = ShapeWriterBase.b("\u202A\u202D\u202D\u202A\u202E");
                        }
                        else
                        {
                            // The re-encoded bytes and the second mime/extension pair replace the
                            // original data.
                            data = jpegStream.ToArray();
                            mimeType = ShapeWriterBase.b("\u202E\u202B\u202E");
                            extension = ShapeWriterBase.b("\u202A\u202E\u202A\u202B\u2027\u202E");
                        }
                    }
                    else if (originalLength <= pngStream.Length)
                    {
                        // Reached only for a JPEG source smaller than the padded codec output and
                        // no larger than the PNG, for example original 8200, limit 8400, PNG
                        // 12000; data still holds the untouched original bytes, labelled with the
                        // codec's pair.
                        mimeType = ShapeWriterBase.b("\u202E\u202B\u202E");
                        extension = ShapeWriterBase.b("\u202A\u202E\u202A\u202B\u2027\u202E");
                    }
                    else
                    {
                        // A small JPEG source that is still larger than the PNG, for example
                        // original 8200, limit 8400, PNG 8100, is replaced by the PNG.
                        data = pngStream.ToArray();
                        mimeType = ShapeWriterBase.b("\u202B\u202E\u202B");
                        extension = ShapeWriterBase.b("\u202A\u202D\u202D\u202A\u202E");
                    }
                    // Both encodings are copied out with ToArray before these streams are closed,
                    // so data does not depend on them.
                    pngStream.Close();
                    jpegStream.Close();
                }
            }
            // agkx is passed through unchanged; a null result leaves the image element without its
            // inner child, but the element itself is still closed.
            string encoded = EncodeData(data, mimeType, extension, agkx);
            if (encoded != null)
            {
                writer.WriteStartElement(ShapeWriterBase.b("\u202D\u202F\u202B\u202E\u202F\u202E\u202B\u202D\u202C\u202D"));
                // Width and height are written unscaled here, unlike the rasterised bitmap, whose
                // size went through the agij()/agkc conversion.
                writer.WriteAttributeString(ShapeWriterBase.b("\u202C\u202D\u202D"), global::System.Xml.XmlConvert.ToString(imageEntry.aglo));
                writer.WriteAttributeString(ShapeWriterBase.b("\u202C\u202E\u202A"), global::System.Xml.XmlConvert.ToString(imageEntry.aglp));
                writer.WriteAttributeString(ShapeWriterBase.b("\u202C\u202B\u202B"), ShapeWriterBase.b("\u202B\u202E\u202B"));
                writer.WriteAttributeString(ShapeWriterBase.b("\u202E\u202E\u202E\u202E\u202C\u202B\u202B\u202C\u202C\u202F\u202C\u202B\u202F\u2027\u202B\u202F\u2027\u202D\u202A\u202E\u202C"), encoded);
                writer.WriteEndElement();
            }
            // Closes the per-image element opened before the format choice, in both the encoded
            // and the null case.
            writer.WriteEndElement();
        }

        // Each entry must be a RotatedShape with a string key; the casts throw on anything else.
        foreach (global::System.Collections.DictionaryEntry item in ResourceTables.agjl)
        {
            writer.WriteStartElement(ShapeWriterBase.b("\u202D\u202C\u202A\u202F\u202D\u202B\u202E\u202C\u202D\u202A\u202E"));
            writer.WriteAttributeString(ShapeWriterBase.b("\u202D\u202E\u202F\u202A"), (string)item.Key);
            RotatedShape shape = (RotatedShape)item.Value;
            // Example with aglt 8192: scale is 2 and halfScale 1; with aglu 512, distance is
            // 512*2/256 = 4.
            float scale = shape.aglt / 4096f;
            float halfScale = scale / 2f;
            float distance = shape.aglu * scale / 256f;
            // aglr is taken as degrees and converted to radians; each component is truncated
            // toward zero, so with distance 4 and aglr 90 the cosine term gives x = 0 and y = 4.
            int x = (int)(distance * global::System.Math.Cos(shape.aglr / 180f * global::System.Math.PI));
            int y = (int)(distance * global::System.Math.Sin(shape.aglr / 180f * global::System.Math.PI));
            writer.WriteAttributeString(ShapeWriterBase.b("\u202E\u202C"), FormatRoundedFloat((float)x));
            writer.WriteAttributeString(ShapeWriterBase.b("\u202E\u202F"), FormatRoundedFloat((float)y));
            // The second point continues from the truncated first point by halfScale in the same
            // direction: with the numbers above and aglr 0 it becomes (5, 0); each added component
            // is truncated again.
            x += (int)(halfScale * global::System.Math.Cos(shape.aglr / 180f * global::System.Math.PI));
            y += (int)(halfScale * global::System.Math.Sin(shape.aglr / 180f * global::System.Math.PI));
            writer.WriteAttributeString(ShapeWriterBase.b("\u202E\u202B"), FormatRoundedFloat((float)x));
            writer.WriteAttributeString(ShapeWriterBase.b("\u202A\u202A\u202E"), FormatRoundedFloat((float)y));
            // Two further attributes carry one fixed string value for every entry.
            writer.WriteAttributeString(ShapeWriterBase.b("\u202F\u202C\u202C"), ShapeWriterBase.b("\u202B\u202B"));
            writer.WriteAttributeString(ShapeWriterBase.b("\u202F\u202D"), ShapeWriterBase.b("\u202B\u202B"));
            // agls is read by position with GetKey and GetByIndex, so stops come out in the list's
            // own order; keys are cast to float and values to Color.
            for (int i = 0; i < shape.agls.Count; i++)
            {
                writer.WriteStartElement(ShapeWriterBase.b("\u202F\u202A\u202B\u202C\u202A\u202B\u202E\u202E"));
                // XmlConvert writes the float culture-independently, so a decimal comma never
                // appears.
                writer.WriteAttributeString(ShapeWriterBase.b("\u202C\u202D\u202E\u202B"), global::System.Xml.XmlConvert.ToString((float)shape.agls.GetKey(i)));
                global::System.Drawing.Color color = (global::System.Drawing.Color)shape.agls.GetByIndex(i);
                writer.WriteAttributeString(ShapeWriterBase.b("\u202A\u202E\u202F\u202D\u202A"), FormatRgbColor(color));
                // The opacity attribute is written only for colours that are not fully opaque; an
                // alpha of 255 leaves it out.
                if (color.A < 255)
                {
                    writer.WriteAttributeString(ShapeWriterBase.b("\u202A\u202D\u202C\u202F"), FormatAlphaPercent(color));
                }
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        // Same stop-list pattern as the previous section, but for FontEntry values with a
        // different set of geometry attributes.
        foreach (global::System.Collections.DictionaryEntry item in ResourceTables.agjm)
        {
            writer.WriteStartElement(ShapeWriterBase.b("\u202E\u202C\u202E\u202E\u202C\u202F\u202F\u202A\u202D\u202F\u202A\u202A"));
            writer.WriteAttributeString(ShapeWriterBase.b("\u202A"), (string)item.Key);
            FontEntry gradient = (FontEntry)item.Value;
            // ratio is agma relative to 16: agma 32 gives 2, agma 8 gives 0.5.
            float ratio = gradient.agma / 16f;
            // The second written value is aglx divided by ratio, for example aglx 100 with agma 32
            // gives 50; with agma 16 it stays 100.
            float scaled = gradient.aglx / ratio;
            writer.WriteAttributeString(ShapeWriterBase.b("\u202A\u202A\u202A"), FormatRoundedFloat((float)gradient.aglw));
            writer.WriteAttributeString(ShapeWriterBase.b("\u202A\u202A\u202B"), FormatRoundedFloat(scaled));
            writer.WriteAttributeString(ShapeWriterBase.b("\u202B\u202A\u202C"), FormatRoundedFloat((float)gradient.agly));
            // When agma is 16 the ratio is 1 and the extra attribute is left out; otherwise its
            // value is a prefix, the ratio and a closing parenthesis, for example ratio 2 written
            // as "2" before ")".
            if (gradient.agma != 16)
            {
                writer.WriteAttributeString(ShapeWriterBase.b("\u202D\u202D\u202C\u202F"), string.Concat(ShapeWriterBase.b("\u202C\u202B\u202E\u202B"), global::System.Xml.XmlConvert.ToString(ratio), ")"));
            }
            // Fixed values, identical for every FontEntry.
            writer.WriteAttributeString(ShapeWriterBase.b("\u202E\u202C\u202B\u202B"), ShapeWriterBase.b("\u202E\u202B"));
            writer.WriteAttributeString(ShapeWriterBase.b("\u202B\u202F"), ShapeWriterBase.b("\u202E\u202B"));
            // Stops are written in aglv's positional order, with the same colour and opacity rules
            // as the RotatedShape stops.
            for (int i = 0; i < gradient.aglv.Count; i++)
            {
                writer.WriteStartElement(ShapeWriterBase.b("\u202E\u202A\u202C\u202E\u202A\u202A\u202A\u202B"));
                writer.WriteAttributeString(ShapeWriterBase.b("\u202E\u202F\u202D\u202A"), global::System.Xml.XmlConvert.ToString((float)gradient.aglv.GetKey(i)));
                global::System.Drawing.Color color = (global::System.Drawing.Color)gradient.aglv.GetByIndex(i);
                writer.WriteAttributeString(ShapeWriterBase.b("\u202A\u202E\u202F\u202D\u202A"), FormatRgbColor(color));
                if (color.A < 255)
                {
                    writer.WriteAttributeString(ShapeWriterBase.b("\u202C\u202F\u202C\u202E\u202B\u202F\u202A\u202C"), FormatAlphaPercent(color));
                }
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        // Each TextRun becomes an element holding one nested child that repeats its scaled size
        // and carries a reference built from agmb.
        foreach (global::System.Collections.DictionaryEntry item in ResourceTables.agjn)
        {
            writer.WriteStartElement(ShapeWriterBase.b("\u202E\u202A\u202F\u202F\u202C\u202F\u202F\u202C\u252D\u202B\u2031\u202F\u202A"));
            writer.WriteAttributeString(ShapeWriterBase.b("\u202E\u202F\u202A\u202A"), (string)item.Key);
            TextRun run = (TextRun)item.Value;
            // agme and agmf are multiplied by agkd here and again on the nested child, so both
            // elements carry the same size.
            writer.WriteAttributeString(ShapeWriterBase.b("\u202E\u202D\u202E\u202B"), global::System.Xml.XmlConvert.ToString(run.agme * agkd));
            writer.WriteAttributeString(ShapeWriterBase.b("\u202E\u202D\u202E\u202A"), global::System.Xml.XmlConvert.ToString(run.agmf * agkd));
            // This constant is the same string that the agjk loop at the end uses as the prefix
            // for its generated identifiers.
            writer.WriteAttributeString(ShapeWriterBase.b("\u202E\u202F\u202B\u202D"), ShapeWriterBase.b("\u202F\u253B\u253A\u2097\u202E\u252E\u252A\u252F\u202A\u252A\u202E\u2097\u2031\u2033\u202A\u202C"));
            // The attribute is written only when KeyEncoder.agms returns a non-null string for
            // agmg.
            string encodedKey = KeyEncoder.agms(run.agmg);
            if (encodedKey != null)
            {
                writer.WriteAttributeString(ShapeWriterBase.b("\u202F\u202B\u202F\u202F\u202F\u202B\u202D\u202C\u252F\u202C\u202F\u2028\u202F\u202F\u202F\u202C\u202E\u202F"), encodedKey);
            }
            // The nested element repeats the scaled width and height of the run and closes before
            // its parent.
            writer.WriteStartElement(ShapeWriterBase.b("\u202D\u202F\u202B\u202E\u202F\u202E\u202B\u202D\u202C\u202D"));
            writer.WriteAttributeString(ShapeWriterBase.b("\u202C\u202D\u202D"), global::System.Xml.XmlConvert.ToString(run.agme * agkd));
            writer.WriteAttributeString(ShapeWriterBase.b("\u202C\u202E\u202A"), global::System.Xml.XmlConvert.ToString(run.agmf * agkd));
            // agmb is appended directly to a fixed prefix via string.Concat, so no separator or
            // escaping is added beyond what XmlWriter does for attribute text.
            writer.WriteAttributeString(ShapeWriterBase.b("\u202E\u202E\u202E\u202E\u202C\u202B\u202B\u202C\u202C\u202F\u202C\u202B\u202F\u2027\u202B\u202F\u2027\u202D\u202A\u202E\u202C"), string.Concat(ShapeWriterBase.b("\u202F\u202B\u252F\u202B\u202E\u202A\u202C\u2097\u202D\u2097\u2097\u2525\u252E\u252B\u202A\u202F\u202C\u202A\u2030\u252D\u202D\u252E\u202A\u2097\u202E\u202D\u252E\u2097\u202C\u202E\u2097\u202A\u202E\u252B\u2097\u252F\u202C"), run.agmb));
            writer.WriteEndElement();
            // Closes the per-run element, so each run yields exactly two elements.
            writer.WriteEndElement();
        }

        // Identical to the agjn section except for the two attributes that are written only when
        // agmc or agmd is non-zero.
        foreach (global::System.Collections.DictionaryEntry item in ResourceTables.agjo)
        {
            writer.WriteStartElement(ShapeWriterBase.b("\u202E\u202A\u202F\u202F\u202C\u202F\u202F\u202C\u252D\u202B\u2031\u202F\u202A"));
            writer.WriteAttributeString(ShapeWriterBase.b("\u202E\u202F\u202A\u202A"), (string)item.Key);
            TextRun run = (TextRun)item.Value;
            // A zero agmc or agmd leaves its attribute out rather than writing 0.
            if (run.agmc != 0)
            {
                writer.WriteAttributeString(ShapeWriterBase.b("\u252A\u202C\u202A\u202E\u202C\u202E\u202A"), global::System.Xml.XmlConvert.ToString(run.agmc * agkd));
            }
            if (run.agmd != 0)
            {
                writer.WriteAttributeString(ShapeWriterBase.b("\u252A\u202C\u202A\u202E\u202C\u202E\u2024"), global::System.Xml.XmlConvert.ToString(run.agmd * agkd));
            }
            writer.WriteAttributeString(ShapeWriterBase.b("\u202E\u202D\u202E\u202B"), global::System.Xml.XmlConvert.ToString(run.agme * agkd));
            writer.WriteAttributeString(ShapeWriterBase.b("\u202E\u202D\u202E\u202A"), global::System.Xml.XmlConvert.ToString(run.agmf * agkd));
            writer.WriteAttributeString(ShapeWriterBase.b("\u202E\u202F\u202B\u202D"), ShapeWriterBase.b("\u202F\u253B\u253A\u2097\u202E\u252E\u252A\u252F\u202A\u252A\u202E\u2097\u2031\u2033\u202A\u202C"));
            string encodedKey = KeyEncoder.agms(run.agmg);
            if (encodedKey != null)
            {
                writer.WriteAttributeString(ShapeWriterBase.b("\u202F\u202B\u202F\u202F\u202F\u202B\u202D\u202C\u252F\u202C\u202F\u2028\u202F\u202F\u202F\u202C\u202E\u202F"), encodedKey);
            }
            writer.WriteStartElement(ShapeWriterBase.b("\u202D\u202F\u202B\u202E\u202F\u202E\u202B\u202D\u202C\u202D"));
            writer.WriteAttributeString(ShapeWriterBase.b("\u202C\u202D\u202D"), global::System.Xml.XmlConvert.ToString(run.agme * agkd));
            writer.WriteAttributeString(ShapeWriterBase.b("\u202C\u202E\u202A"), global::System.Xml.XmlConvert.ToString(run.agmf * agkd));
            writer.WriteAttributeString(ShapeWriterBase.b("\u202E\u202E\u202E\u202E\u202C\u202B\u202B\u202C\u202C\u202F\u202C\u202B\u202F\u2027\u202B\u202F\u2027\u202D\u202A\u202E\u202C"), string.Concat(ShapeWriterBase.b("\u202F\u202B\u252F\u202B\u202E\u202A\u202C\u2097\u202D\u2097\u2097\u2525\u252E\u252B\u202A\u202F\u202C\u202A\u2030\u252D\u202D\u252E\u202A\u2097\u202E\u202D\u252E\u2097\u202C\u202E\u2097\u202A\u202E\u252B\u2097\u252F\u202C"), run.agmb));
            writer.WriteEndElement();
            writer.WriteEndElement();
        }

        // Same two-level layout as the run sections, built from ShapeBounds values: four geometry
        // attributes, an optional encoded key, then a child holding the size and an agmh
        // reference.
        foreach (global::System.Collections.DictionaryEntry item in ResourceTables.agjp)
        {
            writer.WriteStartElement(ShapeWriterBase.b("\u202E\u202D\u202E\u252B\u202E\u202F\u2030\u202E\u252A\u202A\u202C\u252B\u202C\u202F"));
            writer.WriteAttributeString(ShapeWriterBase.b("\u252C"), (string)item.Key);
            // agmi, agmj, agmk and agml are cast to float before formatting, so FormatRoundedFloat
            // decides the written precision.
            ShapeBounds shapeBounds = (ShapeBounds)item.Value;
            writer.WriteAttributeString(ShapeWriterBase.b("\u252A\u202C\u202A\u202E\u202C\u202E\u202A"), FormatRoundedFloat((float)shapeBounds.agmi));
            writer.WriteAttributeString(ShapeWriterBase.b("\u252A\u202C\u202A\u202E\u202C\u202E\u2024"), FormatRoundedFloat((float)shapeBounds.agmj));
            writer.WriteAttributeString(ShapeWriterBase.b("\u202B\u202A\u202C"), FormatRoundedFloat((float)shapeBounds.agmk));
            writer.WriteAttributeString(ShapeWriterBase.b("\u202B\u202A\u202D"), FormatRoundedFloat((float)shapeBounds.agml));
            // This fixed attribute is written on both the outer element and its child.
            writer.WriteAttributeString(ShapeWriterBase.b("\u202C\u202A\u202B\u202E\u252B\u2024\u202E\u202D\u252E\u202D\u202A\u202D\u252B\u202A\u202F\u252F\u252D"), ShapeWriterBase.b("\u202D\u2025\u2028\u202D\u202A\u2028\u2026\u252C\u202C\u2028\u202D\u202F\u2025\u202D\u2025\u202B\u2526\u2528\u2524\u2526"));
            // As in the run sections, the encoded-key attribute is omitted when KeyEncoder.agms
            // returns null.
            string encodedKey = KeyEncoder.agms(shapeBounds.agmm);
            if (encodedKey != null)
            {
                writer.WriteAttributeString(ShapeWriterBase.b("\u202F\u202B\u202F\u202F\u202F\u202B\u202D\u202C\u252F\u202C\u202F\u2028\u202F\u202F\u202F\u202C\u202E\u202F"), encodedKey);
            }
            // The child repeats agmk and agml and appends agmh to a fixed prefix.
            writer.WriteStartElement(ShapeWriterBase.b("\u202E\u202D\u202E\u252B\u202E\u202F\u2030\u202E"));
            writer.WriteAttributeString(ShapeWriterBase.b("\u202B\u202A\u202C"), FormatRoundedFloat((float)shapeBounds.agmk));
            writer.WriteAttributeString(ShapeWriterBase.b("\u202B\u202A\u202D"), FormatRoundedFloat((float)shapeBounds.agml));
            writer.WriteAttributeString(ShapeWriterBase.b("\u202E\u202E\u202E\u202E\u202C\u202B\u202B\u202C\u202C\u202F\u202C\u202B\u202F\u2027\u202B\u202F\u2027\u202D\u202A\u202E\u202C"), string.Concat(ShapeWriterBase.b("\u202C\u2528\u202D\u2025\u202B\u2524\u202B\u2526\u2528\u202E\u202F\u202D\u252B\u252E\u252B\u252D\u202A\u252F\u202F\u2525\u202D\u252C\u2524\u202F\u252B\u202B\u2526"), shapeBounds.agmh));
            writer.WriteAttributeString(ShapeWriterBase.b("\u202C\u202A\u202B\u202E\u252B\u2024\u202E\u202D\u252E\u202D\u202A\u202D\u252B\u202A\u202F\u252F\u252D"), ShapeWriterBase.b("\u202D\u2025\u2028\u202D\u202A\u2028\u2026\u252C\u202C\u2028\u202D\u202F\u2025\u202D\u2025\u202B\u2526\u2528\u2524\u2526"));
            writer.WriteEndElement();
            writer.WriteEndElement();
        }

        // Each ColorEntry yields an outer element plus exactly one child chosen by its aglh kind
        // in the switch below.
        foreach (global::System.Collections.DictionaryEntry item in ResourceTables.agjj)
        {
            string key = (string)item.Key;
            ColorEntry marker = (ColorEntry)item.Value;
            // Both sizes are one plus a power of two: agli 3 gives 1 + 8 = 9 and agli 0 gives 2;
            // only the Oval case uses them.
            int markerWidth = 1 + (1 << (int)marker.agli);
            int markerHeight = 1 + (1 << (int)marker.aglj);
            writer.WriteStartElement(ShapeWriterBase.b("\u202C\u202D\u202D\u202B\u202F\u202E\u202A\u202E\u202A\u202C\u202E"));
            writer.WriteAttributeString(ShapeWriterBase.b("\u202F"), key);
            // Fixed numeric and string attributes, the same for every marker.
            writer.WriteAttributeString(ShapeWriterBase.b("\u202A\u202A"), global::System.Xml.XmlConvert.ToString(12));
            writer.WriteAttributeString(ShapeWriterBase.b("\u202E\u202A"), global::System.Xml.XmlConvert.ToString(7));
            writer.WriteAttributeString(ShapeWriterBase.b("\u202B\u202E\u202B"), ShapeWriterBase.b("\u202A\u202D\u202D\u202A\u202E"));
            writer.WriteAttributeString(ShapeWriterBase.b("\u202C\u202D\u202E\u202B"), ShapeWriterBase.b("\u2029\u2028\u202B\u202A\u2029\u202D\u2029\u202D\u202C\u2029\u202B\u202E\u202C\u2029\u202C\u2029\u202D\u202B\u202E\u202C\u202C\u202F\u2028\u202E\u202D\u2028\u202C"));
            // aglk flips both the sign of the aglm offset and the rotation direction of the
            // matrices below.
            float offset = (marker.aglk ? (-marker.aglm) : marker.aglm);
            float pathLength;
            // The Triangle, Stealth, Diamond and Arrow cases differ only in the attributes written
            // after the shared path step; Oval writes radii instead of path data, and each case
            // opens exactly one child element.
            switch (marker.aglh)
            {
            case LineEndKind.Triangle:
            {
                global::System.Text.StringBuilder pathData = new global::System.Text.StringBuilder();
                global::System.Drawing.Drawing2D.GraphicsPath path = BrushOptions.askt(marker.aglh, marker.agli, marker.aglj, out pathLength);
                // Matrix(m11, m12, m21, m22, dx, dy) maps (x, y) to (m11*x + m21*y + dx, m12*x +
                // m22*y + dy): with aglk set, (1, 0) goes to (offset, 1), and otherwise to
                // (offset, -1), so the two choices are opposite quarter-turns shifted by offset
                // along x.
                global::System.Drawing.Drawing2D.Matrix matrix = (marker.aglk ? new global::System.Drawing.Drawing2D.Matrix(0f, 1f, -1f, 0f, offset, 0f) : new global::System.Drawing.Drawing2D.Matrix(0f, -1f, 1f, 0f, offset, 0f));
                path.Transform(matrix);
                // The transformed path is turned into text in pathData, which becomes the path
                // attribute of the child element.
                GraphicsPathWriter.tfw(path, pathData, pathData);
                writer.WriteStartElement(ShapeWriterBase.b("\u202E\u202E\u202E\u202F\u202F\u202C\u202A\u202C\u202A\u202C\u202B\u202E\u202B\u202B\u252A\u202A\u202E\u202E\u202D\u202D\u202B\u202D\u202D\u2024\u2028\u202E\u2024\u2029\u202D\u202D\u202C\u202A"));
                writer.WriteAttributeString(ShapeWriterBase.b("\u202B\u202E\u202B"), pathData.ToString());
                writer.WriteAttributeString(ShapeWriterBase.b("\u202C\u202B\u202B"), FormatRgbColor(marker.agll));
                if (marker.agll.A < 255)
                {
                    writer.WriteAttributeString(ShapeWriterBase.b("\u202F\u202A\u202E\u202D\u202B\u202E\u202B\u202A"), FormatAlphaPercent(marker.agll));
                }
                break;
            }
            case LineEndKind.Stealth:
            {
                global::System.Text.StringBuilder pathData = new global::System.Text.StringBuilder();
                global::System.Drawing.Drawing2D.GraphicsPath path = BrushOptions.askt(marker.aglh, marker.agli, marker.aglj, out pathLength);
                global::System.Drawing.Drawing2D.Matrix matrix = (marker.aglk ? new global::System.Drawing.Drawing2D.Matrix(0f, 1f, -1f, 0f, offset, 0f) : new global::System.Drawing.Drawing2D.Matrix(0f, -1f, 1f, 0f, offset, 0f));
                path.Transform(matrix);
                GraphicsPathWriter.tfw(path, pathData, pathData);
                writer.WriteStartElement(ShapeWriterBase.b("\u202E\u202E\u202E\u202F\u202F\u202C\u202A\u202C\u202A\u202C\u202B\u202E\u202B\u202B\u252A\u202A\u202E\u202E\u202D\u202D\u202B\u202D\u202D\u2024\u2028\u202E\u2024\u2029\u202D\u202D\u202C\u202A"));
                writer.WriteAttributeString(ShapeWriterBase.b("\u202B\u202E\u202B"), pathData.ToString());
                writer.WriteAttributeString(ShapeWriterBase.b("\u202C\u202B\u202B"), FormatRgbColor(marker.agll));
                if (marker.agll.A < 255)
                {
                    writer.WriteAttributeString(ShapeWriterBase.b("\u202F\u202A\u202E\u202D\u202B\u202E\u202B\u202A"), FormatAlphaPercent(marker.agll));
                }
                break;
            }
            case LineEndKind.Diamond:
            {
                global::System.Text.StringBuilder pathData = new global::System.Text.StringBuilder();
                global::System.Drawing.Drawing2D.GraphicsPath path = BrushOptions.askt(marker.aglh, marker.agli, marker.aglj, out pathLength);
                global::System.Drawing.Drawing2D.Matrix matrix = (marker.aglk ? new global::System.Drawing.Drawing2D.Matrix(0f, 1f, -1f, 0f, offset, 0f) : new global::System.Drawing.Drawing2D.Matrix(0f, -1f, 1f, 0f, offset, 0f));
                path.Transform(matrix);
                GraphicsPathWriter.tfw(path, pathData, pathData);
                writer.WriteStartElement(ShapeWriterBase.b("\u202E\u202E\u202E\u202F\u202F\u202C\u202A\u202C\u202A\u202C\u202B\u202E\u202B\u202B\u252A\u202A\u202E\u202E\u202D\u202D\u202B\u202D\u202D\u2024\u2028\u202E\u2024\u2029\u202D\u202D\u202C\u202A"));
                writer.WriteAttributeString(ShapeWriterBase.b("\u202B\u202E\u202B"), pathData.ToString());
                writer.WriteAttributeString(ShapeWriterBase.b("\u202C\u202B\u202B"), FormatRgbColor(marker.agll));
                if (marker.agll.A < 255)
                {
                    writer.WriteAttributeString(ShapeWriterBase.b("\u202F\u202A\u202E\u202D\u202B\u202E\u202B\u202A"), FormatAlphaPercent(marker.agll));
                }
                break;
            }
            // The only case without a path; its radii are half the computed sizes, so agli 3 gives
            // markerWidth 9 and a radius of 4.5.
            case LineEndKind.Oval:
                writer.WriteStartElement(ShapeWriterBase.b("\u202A\u202F\u202D\u202E\u202E\u202C\u202E\u202D\u202C\u202F\u202B\u202D\u202F\u202E\u202C\u202B\u202A\u252F\u252A\u202A\u202E\u202F\u202B\u202C\u202D\u2030\u202D\u202E\u2031\u202C\u202A\u202A\u2024\u202D\u202D\u202B\u2024\u202D\u202E\u202A\u2024\u202C\u202F\u2028\u202C\u2024\u202E\u202A\u202A\u2024\u202B\u2029\u2024\u2030\u202A\u252D\u202E\u202F\u202E\u252D"));
                // Offsets whose magnitude is 0.1 or less are left out, so values that differ from
                // zero only by rounding produce no attribute.
                if (global::System.Math.Abs(offset) > 0.1)
                {
                    writer.WriteAttributeString(ShapeWriterBase.b("\u202D\u202A\u202C\u202A\u202B\u202F\u202B\u202F"), global::System.Xml.XmlConvert.ToString(offset));
                }
                // The int size is multiplied by the double 0.5, so odd sizes such as 9 are written
                // with a fractional part.
                writer.WriteAttributeString(ShapeWriterBase.b("\u202F\u202E\u202E\u202F\u2028\u202F\u202F\u202C\u252B\u202F\u2028\u202C\u202E\u202E\u252D\u202B\u202E\u202B\u202A"), global::System.Xml.XmlConvert.ToString(markerWidth * 0.5));
                writer.WriteAttributeString(ShapeWriterBase.b("\u202F\u202B\u202F\u202F\u202F\u202B\u202D\u202C\u252F\u202C\u202F\u2028\u202F\u202F\u202F\u202C\u202E\u202F"), global::System.Xml.XmlConvert.ToString(markerHeight * 0.5));
                writer.WriteAttributeString(ShapeWriterBase.b("\u202C\u202B\u202B"), FormatRgbColor(marker.agll));
                if (marker.agll.A < 255)
                {
                    writer.WriteAttributeString(ShapeWriterBase.b("\u202F\u202A\u202E\u202D\u202B\u202E\u202B\u202A"), FormatAlphaPercent(marker.agll));
                }
                break;
            // Arrow writes a fixed value where the other path cases write the colour, and puts the
            // colour under a different attribute instead.
            case LineEndKind.Arrow:
            {
                global::System.Text.StringBuilder pathData = new global::System.Text.StringBuilder();
                global::System.Drawing.Drawing2D.GraphicsPath path = BrushOptions.askt(marker.aglh, marker.agli, marker.aglj, out pathLength);
                global::System.Drawing.Drawing2D.Matrix matrix = (marker.aglk ? new global::System.Drawing.Drawing2D.Matrix(0f, 1f, -1f, 0f, offset, 0f) : new global::System.Drawing.Drawing2D.Matrix(0f, -1f, 1f, 0f, offset, 0f));
                path.Transform(matrix);
                GraphicsPathWriter.tfw(path, pathData, pathData);
                writer.WriteStartElement(ShapeWriterBase.b("\u202E\u202E\u202E\u202F\u202F\u202C\u202A\u202C\u202A\u202C\u202B\u202E\u202B\u202B\u252A\u202A\u202E\u202E\u202D\u202D\u202B\u202D\u202D\u2024\u2028\u202E\u2024\u2029\u202D\u202D\u202C\u202A"));
                writer.WriteAttributeString(ShapeWriterBase.b("\u202B\u202E\u202B"), pathData.ToString());
                writer.WriteAttributeString(ShapeWriterBase.b("\u202C\u202B\u202B"), ShapeWriterBase.b("\u202E\u202A\u202F\u202A\u202D\u202D\u202A\u202E"));
                writer.WriteAttributeString(ShapeWriterBase.b("\u202A\u202A\u202D\u202E\u252B\u202E\u202A\u202C\u202C\u252D"), ShapeWriterBase.b("\u202E\u202C"));
                writer.WriteAttributeString(ShapeWriterBase.b("\u202E\u202E\u202F\u202A\u202C\u252D\u202A\u202C\u202B\u202D\u252D\u202C\u202F\u2028\u202C\u202E\u202A\u202C\u202C\u202D\u252E\u202B\u202F\u202F\u202E\u252D"), FormatRgbColor(marker.agll));
                if (marker.agll.A < 255)
                {
                    writer.WriteAttributeString(ShapeWriterBase.b("\u202F\u202A\u202E\u202D\u202B\u202E\u202B\u202A"), FormatAlphaPercent(marker.agll));
                }
                break;
            }
            }
            // The first call closes the child opened by the case, the second closes the marker
            // element opened before the switch.
            writer.WriteEndElement();
            writer.WriteEndElement();
        }

        // agjk is read by index, and each position i yields an element whose identifier is the
        // fixed prefix followed by i, for example the prefix plus "0" for the first entry.
        for (int i = 0; i < ResourceTables.agjk.Count; i++)
        {
            string reference = (string)ResourceTables.agjk[i];
            writer.WriteStartElement(ShapeWriterBase.b("\u202A\u202E\u202F\u202F\u202C\u202F\u202F\u202C\u202C"));
            // i is appended with string.Concat, so identifiers follow the list order and change if
            // entries are inserted or removed.
            writer.WriteAttributeString(ShapeWriterBase.b("\u202E\u202F\u202A\u202A"), string.Concat(ShapeWriterBase.b("\u202F\u253B\u253A\u2097\u202E\u252E\u252A\u252F\u202A\u252A\u202E\u2097\u2031\u2033\u202A\u202C"), i));
            writer.WriteStartElement(ShapeWriterBase.b("\u202F\u202A\u202E\u202A\u202B\u202C\u202C\u202A\u202C\u202D"));
            // Each stored string is written as a fragment reference by prefixing "#", so the
            // stored values must not already start with it.
            writer.WriteAttributeString(ShapeWriterBase.b("\u202C\u202C\u202B\u202D\u202A\u202D\u202C\u252D\u202C\u202E\u202C\u252B\u202A\u202E\u202A"), "#" + reference);
            writer.WriteEndElement();
            writer.WriteEndElement();
        }
        // Closes the wrapper element opened at the start of the method.
        writer.WriteEndElement();
    }
}
