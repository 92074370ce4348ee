internal partial class spr᩺ : __n208eb1d30645b263f7582b5b
{
    private const rq PictureShapeType = (rq)24;

    private const hd NativePictureKind = (hd)20;

    /// <summary>
    /// The item is put in ᜈ.ᜩ before ᜆ and ᜋ and put there again before ᜃ, so ᜃ sees this item in ᜩ
    /// whatever the earlier calls left in it; ᜃ and the ᜪ assignment run only when item.ᜠ() is true
    /// and item.ᜀ() returns a non-null value.
    /// </summary>
    private void ᜁ(sprᱡ item)
    {
        ᜈ.wmo = ᜱ;
        this.ᜀ(item);
        ᜈ.ᜩ = item;
        ᜈ.ᜆ();
        ᜈ.ᜋ();
        if (item.ᜠ() && item.ᜀ() != null)
        {
            ᜈ.ᜪ = item.ᜀ();
            ᜈ.ᜩ = item;
            ᜈ.ᜃ();
        }

        // ᜈ.ᜑ is set to null on both paths, so its value does not carry over to the next item.
        ᜈ.ᜑ = null;
    }

    /// <summary>
    /// The whole dispatch runs while holding the lock on xnq, so calls that share xnq draw one
    /// shape at a time. Types ᜅ, ᜈ and PictureShapeType go to the this.ᜀ(shape, ignoreBounds)
    /// overload, and all other types go to DrawShapeImage.
    /// </summary>
    private void ᜂ(kg shape, bool ignoreBounds)
    {
        int stringKey = 4;
        lock (xnq)
        {
            rq shapeType = shape.ᜁ();
            if (shapeType == rq.ᜅ || shapeType == rq.ᜈ || shapeType == PictureShapeType)
            {
                try
                {
                    this.ᜀ(shape, ignoreBounds);
                }
                catch (System.Exception)
                {
                    // The caught exception is dropped, and callers get only an xm carrying bsi.ᜀ
                    // and the text produced by b with stringKey.
                    throw new xm(bsi.ᜀ, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(@"锏拀掘χ悄慉扊匊㐀䔁䰂㜃㐄䐅䄆㰇㐈䨉㬊㘋㴌㘍㜎㜏㐐㬑㔒䀓怔拕䰖㜗Π㄰㘱㸲䈳㐴㔵Ӱ㔷ν㘮λ㬧", stringKey));
                }
            }
            else
            {
                try
                {
                    this.DrawShapeImage(shape, ignoreBounds);
                }
                catch (System.Exception)
                {
                    throw new xm(bsi.ᜍ, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("锏悙戉ί", stringKey));
                }
            }
        }
    }

    private void DrawShapeImage(kg shape, bool ignoreBounds)
    {
        // Position and size are the shape bounds times the per-axis factors ᜑ[0] (x) and ᜑ[1] (y),
        // then times 72/96 to turn 96-per-inch pixels into points. For example, Left 200 with ᜑ[0]
        // = 1.5 gives 300, then 225.
        ᜈ.wmu = (float)(shape.ᜂ().ᝐ().Left * ᜑ[0]) * 72f / 96f;
        ᜈ.wmv = (float)(shape.ᜂ().ᝐ().Top * ᜑ[1]) * 72f / 96f;
        // Width and height are raised to at least 1 before the 72/96 step, so they are never below
        // 0.75 here, while the imageBounds built further down have no such floor.
        ᜈ.wmb = System.Math.Max((float)(shape.ᜂ().ᝐ().Width * ᜑ[0]), 1f) * 72f / 96f;
        ᜈ.wma = System.Math.Max((float)(shape.ᜂ().ᝐ().Height * ᜑ[1]), 1f) * 72f / 96f;
        MellaRio.Core.Converter.Exporting.EMF.ConverterSetting setting = new MellaRio.Core.Converter.Exporting.EMF.ConverterSetting();
        setting.ImageFormat = ᜱ.ᜆ;
        // The picture's two size values are saved here and written back at the end of the method,
        // whether or not an image was added.
        int originalWidth = shape.ᜂ().ញ();
        int originalHeight = shape.ᜂ().epx();
        if (ᜈ.wma * ᜈ.wmb != 0f)
        {
            System.IO.MemoryStream stream = new System.IO.MemoryStream();
            if (shape.ᜁ() != PictureShapeType)
            {
                shape.ᜂ().ᜀ(stream, setting);
            }
            else
            {
                // Shapes of PictureShapeType are always exported as EMF, and every other type uses
                // the format in ᜱ.ᜆ.
                setting.ImageFormat = System.Drawing.Imaging.ImageFormat.Emf;
                shape.ᜂ().ᜀ(stream, setting);
            }

            stream.Seek(0L, System.IO.SeekOrigin.Begin);
            System.Drawing.RectangleF bounds = shape.ᜂ().ᝐ();
            // An image is added only when the unscaled bounds have a positive area, so a
            // zero-width or zero-height shape still gets exported to the stream but adds nothing
            // to ᜈ.
            if (bounds.Height * shape.ᜂ().ᝐ().Width > 0f)
            {
                // The ᜈ.wmc and ᜈ.wmd origin is added to the shape offset, giving page coordinates
                // in points.
                float x = ᜈ.wmc + ᜈ.wmu;
                float y = ᜈ.wmd + ᜈ.wmv;
                float width = (float)(shape.ᜂ().ᝐ().Width * ᜑ[0] * 72d / 96d);
                System.Drawing.RectangleF imageBounds = new System.Drawing.RectangleF(x, y, width, (float)(shape.ᜂ().ᝐ().Height * ᜑ[1] * 72d / 96d));
                __ne091590ee55907f97b31bcfa image;
                // The metafile path is used unless the picture kind equals NativePictureKind and
                // both eoy values are zero. Only in that case is the picture object from sprℽ.ᜁ
                // placed directly.
                if (shape.ᜂ().ᝑ() != NativePictureKind || shape.ᜂ().eoy().ᜉ() != 0 || shape.ᜂ().eoy().ᜀ() != 0)
                {
                    image = this.CreateMetafileShape(shape, stream, imageBounds);
                }
                else
                {
                    image = new __ne091590ee55907f97b31bcfa();
                    __ne091590ee55907f97b31bcfa picture = sprℽ.ᜁ(shape.ᜂ());
                    ((__n208eb1d30645b263f7582b5b)image).ᜁ((spr᱉)picture);
                    image.ᜀ(new sprⲗ());
                    // In this path, the transform gets only the ᜈ origin and the ᜑ factors, not
                    // imageBounds, unlike CreateMetafileShape, which receives imageBounds.
                    image.ᜀ().ᜀ(ᜈ.wmc, ᜈ.wmd);
                    image.ᜀ().ᜁ((float)ᜑ[0], (float)ᜑ[1]);
                }

                if (!ignoreBounds)
                {
                    // The rectangle is half a point larger than imageBounds on every side. For
                    // example, bounds of 10, 20, 100, 50 become 9.5, 19.5, 101, 51.
                    image.ᜀ(new __n030d291baa8f2b439b34b498(imageBounds.X - 0.5f, imageBounds.Y - 0.5f, imageBounds.Width + 1f, imageBounds.Height + 1f));
                }

                ᜈ.ᜀ((spr᱉)image);
            }

            stream.Seek(0L, System.IO.SeekOrigin.Begin);
        }

        shape.ᜂ().ᜎ(originalWidth);
        shape.ᜂ().epy(originalHeight);
    }

    /// <summary>
    /// Results are cached in xoc by picture index. A cache hit returns the same stream instance
    /// after rewinding it, so every caller shares one stream position.
    /// </summary>
    private System.IO.MemoryStream GetPictureStream(kg shape, int pictureIndex)
    {
        System.IO.MemoryStream stream = new System.IO.MemoryStream();
        if (xoc[pictureIndex] != null)
        {
            stream = (System.IO.MemoryStream)xoc[pictureIndex];
            stream.Seek(0L, System.IO.SeekOrigin.Begin);
            return stream;
        }

        // An out-of-range index, or picture data with no bytes, returns an empty stream that is
        // not cached.
        if (pictureIndex < 0 || pictureIndex >= xoa.jwx().ᜂ().Count)
        {
            stream.Seek(0L, System.IO.SeekOrigin.Begin);
            return stream;
        }

        sprᣜ pictureRecord = xoa.jwx().ᜂ().ᜀ(pictureIndex);
        sprᰅ pictureData = br.ᜀ(pictureRecord);
        if (pictureData.ᜀ() == null)
        {
            stream.Seek(0L, System.IO.SeekOrigin.Begin);
            return stream;
        }

        stream.Write(pictureData.ᜀ(), 0, pictureData.ᜀ().Length);
        stream.Seek(0L, System.IO.SeekOrigin.Begin);
        // When the detected format is ᜁ or ᜂ and the output format is EMF, the raw bytes are
        // returned undecoded. That stream is not stored in xoc, so later calls build it again.
        bns format = aaw.ᜀ(stream);
        if ((format == bns.ᜁ || format == bns.ᜂ) && ᜱ.ᜆ == System.Drawing.Imaging.ImageFormat.Emf)
        {
            return stream;
        }

        // Beyond this point, the picture is decoded by GDI+ and encoded again into a fresh stream.
        System.Drawing.Image image = System.Drawing.Image.FromStream(stream);
        stream = new System.IO.MemoryStream();
        if (shape != null && shape.ᜂ() != null && shape.ᜂ().ᜡ() != null && shape.ᜂ().ᜡ().enj != null)
        {
            MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor firstColor = shape.ᜂ().ᜡ().enj.ᜀ;
            MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor secondColor = shape.ᜂ().ᜡ().enj.ᜂ;
            // The colour key is applied only when both colours exist and at least one is not
            // empty. Only firstColor sets the key range, and secondColor serves just in this test.
            if (firstColor != null && secondColor != null && (firstColor.Color != System.Drawing.Color.Empty || secondColor.Color != System.Drawing.Color.Empty))
            {
                int tolerance = 24;
                System.Drawing.Imaging.ImageAttributes attributes = new System.Drawing.Imaging.ImageAttributes();
                // The key range is firstColor ±24 per channel, clamped to 0..255. For example, R =
                // 10 gives 0..34 and R = 250 gives 226..255. GDI+ makes pixels inside this range
                // transparent when drawing.
                System.Drawing.Color lowColor = System.Drawing.Color.FromArgb(
                    0,
                    firstColor.Color.R - tolerance >= 0 ? firstColor.Color.R - tolerance : 0,
                    firstColor.Color.G - tolerance >= 0 ? firstColor.Color.G - tolerance : 0,
                    firstColor.Color.B - tolerance >= 0 ? firstColor.Color.B - tolerance : 0);
                System.Drawing.Color highColor = System.Drawing.Color.FromArgb(
                    0,
                    firstColor.Color.R + tolerance <= 255 ? firstColor.Color.R + tolerance : 255,
                    firstColor.Color.G + tolerance <= 255 ? firstColor.Color.G + tolerance : 255,
                    firstColor.Color.B + tolerance <= 255 ? firstColor.Color.B + tolerance : 255);
                attributes.SetColorKey(lowColor, highColor);
                System.Drawing.Image keyedImage = new System.Drawing.Bitmap(image.Width, image.Height);
                System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(keyedImage);
                graphics.DrawImage(image, new System.Drawing.Rectangle(0, 0, keyedImage.Width, keyedImage.Height), 0, 0, keyedImage.Width, keyedImage.Height, System.Drawing.GraphicsUnit.Pixel, attributes);
                System.IO.MemoryStream keyedStream = new System.IO.MemoryStream();
                // The keyed result is saved as PNG so that the transparency survives being
                // reloaded.
                keyedImage.Save(keyedStream, System.Drawing.Imaging.ImageFormat.Png);
                image = System.Drawing.Image.FromStream(keyedStream);
            }
        }

        if (shape != null && shape.ᜂ() != null && shape.ᜂ().ᜡ() != null)
        {
            // The adjustments run in a fixed order: colour key, brightness, contrast, then
            // grayscale. Each one works on the output of the one before it.
            if (shape.ᜂ().ᜡ().ᜈ() != 0d)
            {
                image = this.ApplyBrightness(image, shape.ᜂ().ᜡ().ᜈ());
            }

            if (shape.ᜂ().ᜡ().ᜉ() != 0d)
            {
                image = this.ApplyContrast(image, shape.ᜂ().ᜡ().ᜉ());
            }

            if (shape.ᜂ().ᜡ().ᜀ())
            {
                shape.ᜂ().ᜡ().ᜅ();
            }

            if (shape.ᜂ().ᜡ().ᜆ())
            {
                image = this.ToGrayscale(image);
            }
        }

        // Images under 8 pixels in either direction go through aaw.ᜁ. Larger images go through
        // aaw.ᜀ, and only Format32bppRgb gets the extra 90L argument; the listed formats and the
        // default case make the same call.
        if (image.Width < 8 || image.Height < 8)
        {
            aaw.ᜁ(image, stream);
        }
        else
        {
            switch (image.PixelFormat)
            {
                case System.Drawing.Imaging.PixelFormat.Format32bppRgb:
                    aaw.ᜀ(image, stream, 90L);
                    break;
                case System.Drawing.Imaging.PixelFormat.Max:
                case System.Drawing.Imaging.PixelFormat.Indexed:
                case System.Drawing.Imaging.PixelFormat.Gdi:
                case System.Drawing.Imaging.PixelFormat.Format24bppRgb:
                case System.Drawing.Imaging.PixelFormat.Format4bppIndexed:
                case System.Drawing.Imaging.PixelFormat.Format8bppIndexed:
                case System.Drawing.Imaging.PixelFormat.Format48bppRgb:
                    aaw.ᜀ(image, stream);
                    break;
                default:
                    aaw.ᜀ(image, stream);
                    break;
            }
        }

        stream.Seek(0L, System.IO.SeekOrigin.Begin);
        // Only this fully processed stream is cached.
        xoc[pictureIndex] = stream;
        return stream;
    }

    private System.Drawing.Image ApplyBrightness(System.Drawing.Image image, double brightness)
    {
        // Convert.ToInt32 rounds to the nearest whole number, with halves going to the even
        // number. Each unit of 1000 adds 0.006 to R, G and B on the 0..1 scale of the colour
        // matrix. For example, 50000 gives level 50 and an offset of 0.3, about 76 of 255.
        int level = System.Convert.ToInt32(brightness / 1000d);
        float offset = 0.006f * level;
        float[][] matrix = new float[][]
        {
            new float[] { 1f, 0f, 0f, 0f, 0f },
            new float[] { 0f, 1f, 0f, 0f, 0f },
            new float[] { 0f, 0f, 1f, 0f, 0f },
            new float[] { 0f, 0f, 0f, 1f, 0f },
            new float[] { offset, offset, offset, 0f, 1f }
        };
        System.Drawing.Imaging.ColorMatrix colorMatrix = new System.Drawing.Imaging.ColorMatrix(matrix);
        System.Drawing.Imaging.ImageAttributes attributes = new System.Drawing.Imaging.ImageAttributes();
        attributes.SetColorMatrix(colorMatrix);
        // Graphics.FromImage does not accept indexed pixel formats, so such images are first
        // copied into a Bitmap. Other images are changed in place, and the same instance is
        // returned.
        if ((image.PixelFormat & System.Drawing.Imaging.PixelFormat.Indexed) != 0)
            image = new System.Drawing.Bitmap(image);
        System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(image);
        try
        {
            System.Drawing.Rectangle bounds = new System.Drawing.Rectangle(0, 0, image.Width, image.Height);
            graphics.DrawImage(image, bounds, 0, 0, image.Width, image.Height, System.Drawing.GraphicsUnit.Pixel, attributes);
        }
        finally
        {
            graphics.Dispose();
        }

        return image;
    }

    private System.Drawing.Image ApplyContrast(System.Drawing.Image image, double contrast)
    {
        // The value divided by 1000 becomes the channel multiplier, so 1000 leaves colours
        // unchanged. The offset (1 − scale)/2 keeps mid-grey at 0.5. For example, with 1500 the
        // scale is 1.5 and the offset −0.25, so 0.8 becomes 0.95.
        float factor = (float)contrast / 1000f;
        float scale = factor;
        float offset = (1f - scale) / 2f;
        float[][] matrix = new float[][]
        {
            new float[] { scale, 0f, 0f, 0f, 0f },
            new float[] { 0f, scale, 0f, 0f, 0f },
            new float[] { 0f, 0f, scale, 0f, 0f },
            new float[] { 0f, 0f, 0f, 1f, 0f },
            new float[] { offset, offset, offset, 0f, 1f }
        };
        System.Drawing.Imaging.ColorMatrix colorMatrix = new System.Drawing.Imaging.ColorMatrix(matrix);
        System.Drawing.Imaging.ImageAttributes attributes = new System.Drawing.Imaging.ImageAttributes();
        attributes.SetColorMatrix(colorMatrix);
        if ((image.PixelFormat & System.Drawing.Imaging.PixelFormat.Indexed) != 0)
            image = new System.Drawing.Bitmap(image);
        System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(image);
        try
        {
            System.Drawing.Rectangle bounds = new System.Drawing.Rectangle(0, 0, image.Width, image.Height);
            graphics.DrawImage(image, bounds, 0, 0, image.Width, image.Height, System.Drawing.GraphicsUnit.Pixel, attributes);
        }
        finally
        {
            graphics.Dispose();
        }

        return image;
    }

    private System.Drawing.Image ToGrayscale(System.Drawing.Image image)
    {
        // The input is always copied into a new Bitmap, which is changed and returned, and the
        // input image is left as it was.
        System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(image);
        // Each output channel becomes 0.299 R + 0.587 G + 0.114 B, the BT.601 luma weights, and
        // alpha passes through unchanged.
        float[][] matrix = new float[][]
        {
            new float[] { 0.299f, 0.299f, 0.299f, 0f, 0f },
            new float[] { 0.587f, 0.587f, 0.587f, 0f, 0f },
            new float[] { 0.114f, 0.114f, 0.114f, 0f, 0f },
            new float[] { 0f, 0f, 0f, 1f, 0f },
            new float[] { 0f, 0f, 0f, 0f, 1f }
        };
        System.Drawing.Imaging.ColorMatrix colorMatrix = new System.Drawing.Imaging.ColorMatrix(matrix);
        System.Drawing.Imaging.ImageAttributes attributes = new System.Drawing.Imaging.ImageAttributes();
        attributes.SetColorMatrix(colorMatrix, System.Drawing.Imaging.ColorMatrixFlag.Default, System.Drawing.Imaging.ColorAdjustType.Bitmap);
        System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(bitmap);
        try
        {
            System.Drawing.Rectangle bounds = new System.Drawing.Rectangle(0, 0, bitmap.Width, bitmap.Height);
            graphics.DrawImage(bitmap, bounds, 0, 0, bitmap.Width, bitmap.Height, System.Drawing.GraphicsUnit.Pixel, attributes);
        }
        finally
        {
            graphics.Dispose();
        }

        return bitmap;
    }

    /// <summary>
    /// The stream is chosen by the type from shape.ᜂ().ᜨ(). Charts are rendered fresh on each call,
    /// ᜈ and PictureShapeType pictures come from GetPictureStream, and any other type returns null.
    /// </summary>
    private System.IO.MemoryStream ᜀ(kg shape)
    {
        rq shapeType = shape.ᜂ().ᜨ();
        if (shapeType == rq.ᜅ)
        {
            xk chart = ((sprῂ)(object)shape.ᜂ()).ᜁ();
            float scale;
            float zoom = xnr.ᝇ().ᜤ() / 100f;
            // The zoom is used only when it lies strictly between ᜑ[1] and ᜑ[0]; otherwise the
            // mean of the two is used. For example, with ᜑ = {2, 1}, a zoom of 150 gives 1.5, and
            // a zoom of 100 also gives 1.5, from the mean. If ᜑ[1] ≥ ᜑ[0], only the mean can be
            // chosen.
            if (zoom > ᜑ[1] && zoom < ᜑ[0])
            {
                scale = zoom;
            }
            else
            {
                scale = (float)(ᜑ[0] + ᜑ[1]) / 2f;
            }

            int originalWidth = chart.jfq().ញ();
            int originalHeight = chart.jfq().epx();
            // The chart size is scaled by ᜑ/scale on each axis only for the export and then
            // restored. For example, width 400 with ᜑ[0] = 2 and scale 1.5 becomes 533.
            chart.jfq().ᜎ((int)(chart.jfq().ញ() * (ᜑ[0] / scale)));
            chart.jfq().epy((int)(chart.jfq().epx() * (ᜑ[1] / scale)));
            System.IO.MemoryStream stream = new System.IO.MemoryStream();
            chart.ᜀ(stream, ᜱ.ᜆ);
            stream.Seek(0L, System.IO.SeekOrigin.Begin);
            chart.jfq().ᜎ(originalWidth);
            chart.jfq().epy(originalHeight);
            return stream;
        }

        int pictureIndex;
        if (shapeType == rq.ᜈ)
        {
            // The stored index counts from one, so 1 is subtracted to give an index into xoc and
            // the picture list; a stored 0 gives −1.
            pictureIndex = ((rl)(object)shape.ᜂ()).ᜇ() - 1;
            return this.GetPictureStream(shape, pictureIndex);
        }

        if (shapeType == PictureShapeType)
        {
            pictureIndex = ((axe)(object)shape.ᜂ()).ᜊ() - 1;
            return this.GetPictureStream(shape, pictureIndex);
        }

        return null;
    }

    private __ne091590ee55907f97b31bcfa CreateMetafileShape(kg shape, System.IO.Stream stream, System.Drawing.RectangleF bounds)
    {
        // The metafile is loaded once at the shape's ᜬ/ᝁ size to read its own ᜌ size. The stream
        // is then rewound and the metafile loaded again at that size.
        __n3f3c72983a43705a0e9944a5 metafile = __n3f3c72983a43705a0e9944a5.ᜀ(new System.Drawing.PointF(0f, 0f), new System.Drawing.SizeF((float)shape.ᜂ().ᜬ(), (float)shape.ᜂ().ᝁ()), stream);
        System.Drawing.SizeF size = new System.Drawing.SizeF((float)metafile.ᜌ().ᜅ(), (float)metafile.ᜌ().ᜃ());
        stream.Position = 0L;
        metafile = __n3f3c72983a43705a0e9944a5.ᜀ(new System.Drawing.PointF(0f, 0f), size, stream);
        __ne091590ee55907f97b31bcfa image = new __ne091590ee55907f97b31bcfa();
        ((__n208eb1d30645b263f7582b5b)image).ᜁ((spr᱉)metafile);
        image.ᜀ(new sprⲗ());
        // The scale maps the metafile size onto bounds. For example, a bounds width of 225 over a
        // metafile width of 300 gives scaleX 0.75.
        float scaleX = (float)(bounds.Width / metafile.ᜌ().ᜅ());
        float scaleY = (float)(bounds.Height / metafile.ᜌ().ᜃ());
        image.ᜀ().ᜀ(bounds.X, bounds.Y);
        image.ᜀ().ᜁ(scaleX, scaleY);
        return image;
    }
}
