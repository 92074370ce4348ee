/// <summary>
/// Collects drawing calls into a graphics context and text runs, then renders them as one page to
/// the output stream, either as a metafile or as a raster image in the requested format. Text
/// drawing works out an aligned start point inside the layout box and records each string in the
/// current container with its transform, font, color and baseline point. ExportPage wraps
/// _graphicsContext in a PageSurface sized in points and chooses the output path by comparing the
/// image format with Emf. Image, clipping and path overrides record nothing here, AddImageContainer
/// returns null, and DrawRegion throws NotSupportedException.
/// </summary>
internal class EmfBitmapExporter : BaseEmfConverter {

    public EmfBitmapExporter(int width, int height, System.Drawing.Imaging.ImageFormat format, MellaRio.Core.Converter.Exporting.EMF.ConverterSetting setting, System.IO.Stream stream, EmfStreamFinalizer finalizer)
        : base(width, height, format, setting, stream, finalizer) { }

    public override System.Drawing.Bitmap AddImageContainer() {
        return null;
    }

    public override void DrawImage(System.Drawing.Image image, System.Drawing.Rectangle destRect, int srcX, int srcY, int srcWidth, int srcHeight, System.Drawing.GraphicsUnit srcUnit) {
    }

    public override void DrawRegion(System.Drawing.Brush brush, System.Drawing.Region region) {
        throw new System.NotSupportedException();
    }

    protected override void SetClip(System.Drawing.Region region, System.Drawing.Drawing2D.CombineMode combineMode) {
    }

    protected override void DrawString(string text, System.Drawing.Font font, System.Drawing.Brush brush, float x, float y, float width, float height, System.Drawing.StringFormat stringFormat) {
        if (font == null) {
            throw new System.ArgumentNullException(MellaRio.Core.Parser.Biff_Records.FilePassRecord.DecodeString(@"", 17));
        }

        if (brush == null) {
            throw new System.ArgumentNullException(MellaRio.Core.Parser.Biff_Records.FilePassRecord.DecodeString(@"", 17));
        }

        // Alignment is applied only when a format is given and its LineAlignment is not Near, so
        // with Near line alignment even a centered horizontal Alignment leaves x unchanged.
        if (stringFormat != null && stringFormat.LineAlignment != System.Drawing.StringAlignment.Near) {
            System.Drawing.SizeF size = MeasureString(text, font, new System.Drawing.SizeF(width, height));
            float boundWidth = width;
            float boundHeight = height;

            // An unbounded width makes the box zero-sized, so Center or Far alignment gives a
            // negative shift that is then ignored, and the text stays at x and y.
            if (float.IsPositiveInfinity(width)) {
                boundWidth = boundHeight = 0f;
            }

            if ((stringFormat.FormatFlags & System.Drawing.StringFormatFlags.DirectionVertical) != 0) {
                throw new System.ArgumentNullException(MellaRio.Core.Parser.Biff_Records.FilePassRecord.DecodeString(@"", 17));
            }

            float xAdjust = 0, yAdjust = 0;

            switch (stringFormat.LineAlignment) {
                case System.Drawing.StringAlignment.Center:
                    // Centers the measured text vertically, for example a box 100 high with text
                    // 20 high gives yAdjust (100 - 20) / 2 = 40.
                    yAdjust = (boundHeight - size.Height) / 2f;
                    break;

                case System.Drawing.StringAlignment.Far:
                    yAdjust = boundHeight - size.Height;
                    break;

                default:
                    break;
            }

            if (stringFormat.Alignment == System.Drawing.StringAlignment.Center) {
                xAdjust = (boundWidth - size.Width) / 2f;
            }
            else if (stringFormat.Alignment == System.Drawing.StringAlignment.Far) {
                xAdjust = boundWidth - size.Width;
            }

            // Only positive shifts are applied, so text larger than its box starts at the box
            // origin instead of moving up or left.
            if (xAdjust > 0f) {
                x += xAdjust;
            }

            if (yAdjust > 0f) {
                y += yAdjust;
            }
        }

        DrawString(text, font, brush, x, y);
    }

    /// <summary>
    /// Returns the font size in points multiplied by FontScale; Pixel and Display sizes are
    /// converted with the horizontal DPI, and any other unit throws NotSupportedException.
    /// </summary>
    private float SizeBoundFont(System.Drawing.Font font) {
        float size;

        switch (font.Unit) {
            case System.Drawing.GraphicsUnit.Point:
                size = font.Size;
                break;

            case System.Drawing.GraphicsUnit.Pixel:
            case System.Drawing.GraphicsUnit.Display:
                size = (float)ValueConverter.PixelsToPoints(font.Size, GetHorizontalDpi());
                break;

            default:
                throw new System.NotSupportedException();
        }
        return size * FontScale;
    }

    protected override void DrawImage(float x, float y, float width, float height,
            System.Drawing.Image image) {
    }

    /// <summary>
    /// Builds one text run from the current transform, the string, a registry font, a color and a
    /// start point, then adds it to the current container.
    /// </summary>
    private void DrawString(string str, System.Drawing.Font font, System.Drawing.Brush brush, float x, float y) {
        TextRunBuilder builder = new TextRunBuilder();
        // Takes a clone of the current matrix, so the run keeps the transform in force when the
        // string was drawn.
        builder.Add(BaseEmfConverter.ToTransform(_graphicsState.GetMatrix().Clone()));
        builder.Add(str);
        builder.Add(((FontRegistry)ServiceLocator.GetInstance()).GetFont(font.Name, SizeBoundFont(font), font.Style));

        // Only a SolidBrush passes on its color; any other brush type is drawn as black.
        if (brush is System.Drawing.SolidBrush) {
            builder.Add(ColorConverter.Convert(((System.Drawing.SolidBrush)brush).Color));
        }
        else {
            builder.Add(ColorConverter.Convert(System.Drawing.Color.Black));
        }

        // The font ascent is added to y, so the recorded point is the text baseline and not the
        // top of the layout box; both coordinates are converted with LogicalToDeviceUnits.
        builder.Add(new System.Drawing.PointF(LogicalToDeviceUnits(x), LogicalToDeviceUnits(y + builder.GetFont().GetAscent())));
        ((ElementContainer)_currentContainer).Add(builder);
    }

    /// <summary>
    /// The overload that takes a resolution returns the value unchanged, while the one-argument
    /// overload converts it using the horizontal DPI.
    /// </summary>
    internal override float ToDeviceUnits(float v, float horzRes) {
        return v;
    }

    internal override float ToDeviceUnits(float v) {
        return LogicalToDeviceUnits(v, GetHorizontalDpi());
    }

    private void FillPath(System.Drawing.Pen pen, System.Drawing.Brush brush, System.Drawing.Drawing2D.GraphicsPath path) {
    }

    /// <summary>
    /// Closes any open group before handing out the context, then either sets a 0.75 scale
    /// transform or scales the existing transform by 0.75 on both axes.
    /// </summary>
    public override GraphicsContext CreateGraphicsContext() {
        if (_openGroup != null) {
            _openGroup.Close();
        }

        if (_graphicsContext.GetTransform() == null) {
            _graphicsContext.SetTransform(new Transform(0.75f, 0f, 0f, 0.75f, 0f, 0f));
        }
        else {
            _graphicsContext.GetTransform().Scale(0.75f, 0.75f);
        }
        return _graphicsContext;
    }

    public override void ExportPage() {
        // The page size is taken from the pixel width and height, converted to points with the
        // horizontal and vertical DPI respectively.
        float width = (float)ValueConverter.PixelsToPoints(_width, GetHorizontalDpi());
        float height = (float)ValueConverter.PixelsToPoints(_height, GetVerticalDpi());
        PageSurface page = new PageSurface(new System.Drawing.SizeF(width, height), 0);
        page.Add(_graphicsContext);
        System.Drawing.GraphicsUnit unit = System.Drawing.GraphicsUnit.Pixel;

        // Emf output goes to the metafile path, and every other format is rasterized and written
        // with Bitmap.Save.
        if (_imageFormat.Equals(System.Drawing.Imaging.ImageFormat.Emf)) {
            SaveAsHeaderlessWMF(page, unit);
        }
        else {
            SaveAsBitmap(page, unit);
        }
    }

    private void SaveAsBitmap(PageSurface page, System.Drawing.GraphicsUnit unit) {
        System.Drawing.Bitmap bmp = null;
        System.Drawing.Graphics graphics = null;

        try {
            // The bitmap has the export size in pixels; the Bitmap constructor throws
            // ArgumentException if either size is zero.
            bmp = new System.Drawing.Bitmap(_width, _height);

            graphics = System.Drawing.Graphics.FromImage(bmp);
            graphics.PageUnit = unit;

            PageRenderer renderer = new PageRenderer();
            renderer.Render(page, graphics);
            bmp.Save(_stream, _imageFormat);
        }
        finally {
            // Disposes the Graphics before the bitmap it draws on.
            if (graphics != null) {
                graphics.Dispose();
            }
            if (bmp != null) {
                bmp.Dispose();
            }
        }
    }

    /// <summary>
    /// Renders the page into a metafile written to _stream, with a 1 by 1 bitmap at _resolution
    /// providing the reference device context.
    /// </summary>
    private void SaveAsHeaderlessWMF(PageSurface page, System.Drawing.GraphicsUnit unit) {
        System.Drawing.Bitmap bmp = null;
        System.Drawing.Graphics gfx = null;
        System.IntPtr hdc = System.IntPtr.Zero;

        System.Drawing.Imaging.Metafile wmf = null;
        System.Drawing.Graphics graphics = null;
        try {
            bmp = new System.Drawing.Bitmap(1, 1);
            bmp.SetResolution(_resolution, _resolution);

            gfx = System.Drawing.Graphics.FromImage(bmp);
            hdc = gfx.GetHdc();

            // The frame rectangle covers _width by _height in pixel units, and its records are
            // written to _stream.
            wmf = new System.Drawing.Imaging.Metafile(_stream, hdc,
                    new System.Drawing.RectangleF(0, 0, _width, _height),
                    System.Drawing.Imaging.MetafileFrameUnit.Pixel,
                    MetafileBase.DefaultEmfType);

            graphics = System.Drawing.Graphics.FromImage(wmf);
            graphics.PageUnit = unit;

            PageRenderer renderer = new PageRenderer();
            renderer.Render(page, graphics);
        }
        finally {
            if (wmf != null) {
                wmf.Dispose();
            }

            if (graphics != null) {
                graphics.Dispose();
            }

            // The device context is released before gfx is disposed, since a Graphics whose HDC is
            // still held must not be used or disposed first.
            if (hdc != System.IntPtr.Zero) {
                gfx.ReleaseHdc(hdc);
            }

            if (gfx != null) {
                gfx.Dispose();
            }

            if (bmp != null) {
                bmp.Dispose();
            }
        }
    }
}
