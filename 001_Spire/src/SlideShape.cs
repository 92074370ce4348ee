/*
 * Turns a slide's drawing calls into a tree of output elements, each tagged with the transform
 * that was current when it was drawn. Paths and rectangles become path builders, images become
 * image elements in their own sublist, and text becomes measured text elements. Every element is
 * added to one root list, and the constructor scales that list from the given size to its size in
 * points. Fill, stroke, bounds and the two hyperlinks are shared fields: each drawing call sets
 * the fill, stroke and bounds, and the hyperlinks stay in force from their setter until they are
 * cleared.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using LanvoDex.General.Paper.Drawing.Rendering.Ps;
using Spire.Presentation;
using Spire.Presentation.Drawing;

internal partial class SlideShape : ShapeRenderer3
{
    /// <summary>
    /// Size2 must be assigned before ApplyScale, which divides by it. A zero width or height makes
    /// that scale an infinite or NaN float rather than throwing an exception.
    /// </summary>
    internal SlideShape(int width, int height, float left, float top, bool preserveVector)
        : base(null)
    {
        Elements2 = new ElementList();
        Left2 = left;
        Top2 = top;
        PreserveVector = preserveVector;
        SizeF smallSize = new SizeF((float)MathUtil.ToPoints(width, 72.0),
            (float)MathUtil.ToPoints(height, 72.0));
        Size2 = new SizeF(width, height);
        Transform2 = new TransformMatrix();
        Bounds2 = new RectangleF(0f, 0f, 0f, 0f);
        ApplyScale(smallSize);
    }

    /// <summary>
    /// The path's bounds are taken before any widening, so a hover or click hyperlink covers the
    /// geometry and not the outline of the line. Subpaths are split at each Start point and then
    /// rebuilt into a single builder, so they share one fill and fill mode.
    /// </summary>
    public override void DrawPath(GraphicsPath path, LineFormat2 lineFormat, ShapeFill fill)
    {
        bool hasStroke = false;
        bool hasFill = false;
        Bounds2 = path.GetBounds();
        FillMode fillMode = FillMode.Alternate;
        if (fill != null && fill.FillType() != FillFormatType.None)
        {
            Fill2 = fill.RenderDefault();
            hasFill = true;
        }
        if (lineFormat != null && lineFormat.HasLine())
        {
            // With no arrowheads at either end the line is drawn as a normal stroke. Otherwise the
            // path itself is replaced by its widened outline.
            if (lineFormat.EndType() == LineEndType.None && lineFormat.BeginType() == LineEndType.None)
            {
                Stroke = lineFormat.GetStrokePen();
                hasStroke = true;
            }
            else
            {
                Pen pen = lineFormat.GetPen();
                path.Widen(pen);
                // The widened outline is filled with the line colour only when no fill was passed.
                // Winding mode is used so that overlapping parts of the outline fill solid instead
                // of cancelling out.
                if (fill == null)
                {
                    Fill2 = new SolidBrushSource(ColorUtil.ToColorValue(lineFormat.Color()));
                    hasFill = true;
                    Stroke = null;
                    fillMode = FillMode.Winding;
                }
            }
        }
        // PathTypes comes back as raw bytes, so it is cast to the enum for the bitwise tests
        // below.
        PointF[] pathPoints = path.PathPoints;
        PathPointType[] pathTypes = new PathPointType[path.PathTypes.Length];
        int index = 0;
        while (index < path.PathTypes.Length)
        {
            pathTypes[index] = (PathPointType)path.PathTypes[index];
            index++;
        }
        PathRecorder2 recorder = null;
        ArrayList recorders = new ArrayList();
        int pointIndex = 0;
        // Each Start point opens a new recorder, and later points go to the latest one. Any points
        // before the first Start are dropped because the recorder is still null.
        while (pointIndex < pathTypes.Length)
        {
            if (pathTypes[pointIndex] == PathPointType.Start)
            {
                recorder = new PathRecorder2();
                recorders.Add(recorder);
            }
            if (recorder != null)
            {
                // CloseSubpath is a flag combined with the point type, so it is tested with a mask
                // and not with equality.
                if ((pathTypes[pointIndex] & PathPointType.CloseSubpath) == PathPointType.CloseSubpath)
                {
                    recorder.Closed(true);
                }
                recorder.AddPoint(pathPoints[pointIndex], pathTypes[pointIndex]);
            }
            pointIndex++;
        }
        PathBuilder3 builder = new PathBuilder3();
        foreach (PathRecorder2 item in recorders)
        {
            PathBuilder.BuildPath(ref builder, item.GetPoints(), item.GetPathTypes(), item.Closed());
        }
        Draw(builder, hasStroke, hasFill, fillMode);
    }

    /// <summary>
    /// Converts the integer rectangle to float and uses the float overload.
    /// </summary>
    public override void DrawRectangle(Rectangle bounds, LineFormat2 lineFormat, ShapeFill fill)
    {
        DrawRectangle(new RectangleF(bounds.X, bounds.Y, bounds.Width, bounds.Height), lineFormat, fill);
    }

    /// <summary>
    /// The fill and stroke are chosen the same way as in DrawPath, but arrowheads are not
    /// considered. The stroke pen is always used whenever a line is present.
    /// </summary>
    public override void DrawRectangle(RectangleF bounds, LineFormat2 lineFormat, ShapeFill fill)
    {
        Bounds2 = bounds;
        bool hasStroke = false;
        bool hasFill = false;
        if (fill != null && fill.FillType() != FillFormatType.None)
        {
            Fill2 = fill.RenderDefault();
            hasFill = true;
        }
        if (lineFormat != null && lineFormat.HasLine())
        {
            Stroke = lineFormat.GetStrokePen();
            hasStroke = true;
        }
        PathBuilder3 shape = PathBuilder3.FromRectangle(bounds);
        Draw(shape, hasStroke, hasFill);
    }

    /// <summary>
    /// Converts the integer rectangle to float and forwards it with the same line and fill.
    /// </summary>
    public override void UpdateBounds(Rectangle bounds, LineFormat2 lineFormat, ShapeFill fill)
    {
        ApplyBoundsCore(new RectangleF(bounds.X, bounds.Y, bounds.Width, bounds.Height), lineFormat, fill);
    }

    /// <summary>
    /// Records the bounds for hyperlinks and emits a rectangle path built from the fill and line
    /// rules used by DrawRectangle.
    /// </summary>
    public override void ApplyBounds(RectangleF bounds, LineFormat2 lineFormat, ShapeFill fill)
    {
        Bounds2 = bounds;
        bool hasStroke = false;
        bool hasFill = false;
        if (fill != null && fill.FillType() != FillFormatType.None)
        {
            Fill2 = fill.RenderDefault();
            hasFill = true;
        }
        if (lineFormat != null && lineFormat.HasLine())
        {
            Stroke = lineFormat.GetStrokePen();
            hasStroke = true;
        }
        PathBuilder3 shape = PathBuilder3.FromRectangle(bounds);
        Draw(shape, hasStroke, hasFill);
    }

    /// <summary>
    /// The image goes into its own sublist that carries a Clone of the current transform. Because
    /// the list captures the transform at draw time, later changes to the transform do not move an
    /// image that has already been drawn.
    /// </summary>
    public override void DrawImage(PictureBase picture, RectangleF destination, RectangleF source, ImageAttributes attributes)
    {
        SizeF targetSize = new SizeF(destination.Width, destination.Height);
        ElementList elements = new ElementList();
        byte[] data = GetImageBytes(picture, targetSize);
        // Without attributes, the image gets an all-zero BoundingBox.
        BoundingBox matrix = (attributes != null) ? attributes.GetBoundingBox() : new BoundingBox(0.0, 0.0, 0.0, 0.0);
        ImageElement image = new ImageElement(destination.Location, destination.Size, data, matrix);
        elements.Add(image);
        elements.SetTransform(GetTransform().Clone());
        Elements2.Add(elements);
    }

    public override void DrawImage(BitmapImageData imageData, RectangleF destination, RectangleF source, ImageAttributes attributes)
    {
    }

    public override void DrawImage(BitmapImageData imageData, RectangleF destination, ImageAttributes attributes)
    {
        SizeF targetSize = new SizeF(destination.Width, destination.Height);
        ElementList elements = new ElementList();
        byte[] data = GetImageBytes(imageData, targetSize);
        BoundingBox matrix = (attributes != null) ? attributes.GetBoundingBox() : new BoundingBox(0.0, 0.0, 0.0, 0.0);
        ImageElement image = new ImageElement(destination.Location, destination.Size, data, matrix);
        elements.Add(image);
        elements.SetTransform(GetTransform().Clone());
        Elements2.Add(elements);
    }

    private void DrawText(TextRun2 textRun, ShapeFill fill, LineFormat2 lineFormat, Color color, PointF location, string text, float spacing)
    {
        if (text.Length > 1 && text[0] == '\u202d' && text[text.Length - 1] == '\u202c')
        {
            text = text.Substring(1, text.Length - 2);
        }
        TextElement element;
        using (TextMeasurer4 measurer = new TextMeasurer4())
        {
            Font font = new Font(textRun.GetFontName(), textRun.GetFontSize(), textRun.GetFontStyle());
            SizeF sizeF;
            // Measurement is serialised through the shared lock object, so concurrent renderers do
            // not measure at the same time.
            lock (LockProvider.GetLock())
            {
                sizeF = measurer.MeasureString(text, font);
            }
            ArgbColorValue colorValue = new ArgbColorValue(color.ToArgb());
            ArgbColorValue defaultValue = ArgbColorValue.Default;
            element = new TextElement(textRun, colorValue, defaultValue, location, text, sizeF, spacing);
        }
        element.SetTransform(GetTransform().Clone());
        element.SetLocation(location);
        // The location is a baseline point, so the hyperlink box starts one ascent above it. For
        // example, a location y of 100 with an ascent of 12 gives a box top of 88. Bounds2 is
        // overwritten here, so the link covers this text run.
        if (CurrentHyperlink != null && CurrentHyperlink.Address != null)
        {
            PointF elementLocation = element.GetLocation();
            PointF pointF = element.GetLocation();
            PointF location2 = new PointF(elementLocation.X, pointF.Y - element.GetRun().GetAscent());
            Bounds2 = new RectangleF(location2, element.GetSize());
            element.SetHyperlink(BuildHyperlink(CurrentHyperlink));
        }
        Elements2.Add(element);
    }

    public override void DrawString(string text, RectangleF bounds, TextStyle2 style)
    {
        int index = 0;
        while (index < text.Length)
        {
            if (text[index] == '\u200d' || text[index] == '\u202d' || text[index] == '\u202e' || text[index] == '\u202c')
            {
                StringBuilder stringBuilder = new StringBuilder();
                int charIndex = 0;
                while (charIndex < text.Length)
                {
                    if (text[charIndex] != '\u200d' && text[charIndex] != '\u202d' && text[charIndex] != '\u202e' && text[charIndex] != '\u202c')
                    {
                        stringBuilder.Append(text[charIndex]);
                    }
                    charIndex++;
                }
                text = stringBuilder.ToString();
                break;
            }
            index++;
        }
        FontHolder fontHolder = style.GetFontHolder();
        Color color = style.GetColor();
        // When there is no fill, a message is written, but the text is still drawn below using the
        // style's colour.
        if (style.GetFill() == null)
        {
            Console.WriteLine("Documents with ligatures are not supported. Skipping string.");
        }
        else
        {
            Brush brush = style.GetFill().CreateBrush();
            // A solid brush supplies its colour directly. For a gradient, the channels of all its
            // colours are averaged; any other brush keeps the style's colour.
            if (brush is SolidBrush)
            {
                color = ((SolidBrush)brush).Color;
            }
            else
            {
                if (brush is LinearGradientBrush)
                {
                    LinearGradientBrush linearGradientBrush = (LinearGradientBrush)brush;
                    int alpha = 0;
                    int red = 0;
                    int green = 0;
                    int blue = 0;
                    // The averages use integer division, so they truncate. For example, opaque
                    // (255,0,0) and (0,0,255) average to (255,127,0,127). An empty colour array
                    // leaves every channel at zero.
                    if (linearGradientBrush.InterpolationColors != null)
                    {
                        int colorIndex = 0;
                        while (colorIndex < linearGradientBrush.InterpolationColors.Colors.Length)
                        {
                            alpha += linearGradientBrush.InterpolationColors.Colors[colorIndex].A;
                            red += linearGradientBrush.InterpolationColors.Colors[colorIndex].R;
                            green += linearGradientBrush.InterpolationColors.Colors[colorIndex].G;
                            blue += linearGradientBrush.InterpolationColors.Colors[colorIndex].B;
                            colorIndex++;
                        }
                        if (linearGradientBrush.InterpolationColors.Colors.Length > 0)
                        {
                            alpha /= linearGradientBrush.InterpolationColors.Colors.Length;
                            red /= linearGradientBrush.InterpolationColors.Colors.Length;
                            green /= linearGradientBrush.InterpolationColors.Colors.Length;
                            blue /= linearGradientBrush.InterpolationColors.Colors.Length;
                        }
                    }
                    else
                    {
                        int colorIndex = 0;
                        while (colorIndex < linearGradientBrush.LinearColors.Length)
                        {
                            alpha += linearGradientBrush.LinearColors[colorIndex].A;
                            red += linearGradientBrush.LinearColors[colorIndex].R;
                            green += linearGradientBrush.LinearColors[colorIndex].G;
                            blue += linearGradientBrush.LinearColors[colorIndex].B;
                            colorIndex++;
                        }
                        if (linearGradientBrush.LinearColors.Length > 0)
                        {
                            alpha /= linearGradientBrush.LinearColors.Length;
                            red /= linearGradientBrush.LinearColors.Length;
                            green /= linearGradientBrush.LinearColors.Length;
                            blue /= linearGradientBrush.LinearColors.Length;
                        }
                    }
                    color = Color.FromArgb(alpha, red, green, blue);
                }
            }
        }
        // The scale is a percentage. The baseline offset, scaled by it, moves the start point up.
        // For example, a scale of 50 with an offset of 10 lifts the text by 5.
        float scale = style.GetScale() / 100f;
        PointF location = bounds.Location;
        location.Y -= style.GetBaselineOffset() * scale;
        // The font size is multiplied by 4/3, the ratio of 96 to 72, so a size of 12 becomes 16.
        TextRun2 glyphFont = ((ITextFactory)FontCatalog.GetInstance()).CreateTextRun(fontHolder.GetName(), fontHolder.GetSize() * 1.3333334f, fontHolder.GetStyle());
        DrawText(glyphFont, style.GetFill(), style.GetLineFormat(), color, location, text, style.GetSpacing());
    }

    /// <summary>
    /// The click hyperlink is read only by DrawText. It stays attached to every later text run
    /// until it is cleared.
    /// </summary>
    public override void SetClickHyperlink(ClickHyperlink hyperlink)
    {
        CurrentHyperlink = hyperlink;
    }

    public override void ClearCurrentHyperlink()
    {
        CurrentHyperlink = null;
    }

    /// <summary>
    /// The hover hyperlink is read only by Draw, so it applies to shapes drawn until it is cleared.
    /// </summary>
    public override void SetHoverHyperlink(ClickHyperlink hyperlink)
    {
        HoverHyperlink = hyperlink;
    }

    public override void ClearHoverHyperlink()
    {
        HoverHyperlink = null;
    }

    protected override void UpdateClip()
    {
    }

    public override float GetLeft()
    {
        return Left2;
    }

    public override float GetTop()
    {
        return Top2;
    }

    /// <summary>
    /// The stored float size is truncated toward zero.
    /// </summary>
    public override int Width()
    {
        return (int)Size2.Width;
    }

    public override int Height()
    {
        return (int)Size2.Height;
    }

    protected override TransformMatrix GetTransform()
    {
        return Transform2;
    }

    /// <summary>
    /// Stores a Clone, so later changes to the caller's matrix do not affect this renderer, and
    /// then runs UpdateClip, which is empty here.
    /// </summary>
    protected override void SetTransform(TransformMatrix transform)
    {
        Transform2 = transform.Clone();
        UpdateClip();
    }

    internal ElementList GetElements()
    {
        return Elements2;
    }

    /// <summary>
    /// Sets the root list's transform to a pure scale from the given size to the point size, with
    /// no rotation or offset. Every child element is nested under it.
    /// </summary>
    private void ApplyScale(SizeF size)
    {
        float scaleX = size.Width / Size2.Width;
        float scaleY = size.Height / Size2.Height;
        Elements2.SetTransform(new TransformMatrix(scaleX, 0f, 0f, scaleY, 0f, 0f));
    }

    private void Draw(PathBuilder3 shape, bool hasStroke, bool hasFill)
    {
        Draw(shape, hasStroke, hasFill, FillMode.Alternate);
    }

    /// <summary>
    /// Fill2 and Stroke may still hold values from an earlier call. The flags decide which of them
    /// apply, and the other is explicitly cleared on the builder. When neither flag is set, nothing
    /// is added.
    /// </summary>
    private void Draw(PathBuilder3 shape, bool hasStroke, bool hasFill, FillMode fillMode)
    {
        if (!hasStroke && !hasFill)
        {
            return;
        }
        if (hasFill)
        {
            shape.SetFill(Fill2);
        }
        else
        {
            shape.SetFill(null);
        }
        if (hasStroke)
        {
            shape.SetStroke(Stroke);
        }
        else
        {
            shape.SetStroke(null);
        }
        if (HoverHyperlink != null)
        {
            shape.SetHyperlink(BuildHyperlink(HoverHyperlink));
        }
        shape.SetFillMode(fillMode);
        shape.SetTransform(GetTransform().Clone());
        Elements2.Add(shape);
    }

    /// <summary>
    /// Uses Bounds2 as the link's active area, so the drawing call must set the bounds before this
    /// runs. GotoSlide converts the 1-based slide number to a 0-based index, so slide 3 becomes 2.
    /// Action types that are not listed, and GotoSlide without a target, return null.
    /// </summary>
    private BulletPosition BuildHyperlink(ClickHyperlink hyperlink)
    {
        BulletPosition result = null;
        switch (hyperlink.ActionType)
        {
            case HyperlinkActionType.Hyperlink:
            case HyperlinkActionType.OpenPresentation:
            case HyperlinkActionType.OpenFile:
                result = new BulletPosition(Bounds2, hyperlink.Address);
                break;
            case HyperlinkActionType.GotoFirstSlide:
                result = new BulletPosition(Bounds2, ApsJumpType.JumpToFirstSlide);
                break;
            case HyperlinkActionType.GotoPrevSlide:
                result = new BulletPosition(Bounds2, ApsJumpType.JumpToPreviousSlide);
                break;
            case HyperlinkActionType.GotoNextSlide:
                result = new BulletPosition(Bounds2, ApsJumpType.JumpToNextSlide);
                break;
            case HyperlinkActionType.GotoLastSlide:
                result = new BulletPosition(Bounds2, ApsJumpType.JumpToLastSlide);
                break;
            case HyperlinkActionType.GotoLastViewedSlide:
                result = new BulletPosition(Bounds2, ApsJumpType.JumpToLastSlideVisited);
                break;
            case HyperlinkActionType.GotoSlide:
                {
                    LoadedSlide targetSlide = hyperlink.TargetSlide;
                    if (targetSlide != null)
                    {
                        result = new BulletPosition(Bounds2, targetSlide.GetSlideNumber() - 1);
                    }
                    break;
                }
        }
        return result;
    }

    /// <summary>
    /// Converts the data through ConvertMetafile at one eighth of the target size. For example, a
    /// target of 800 by 600 gives 100 by 75.
    /// </summary>
    private static byte[] Rasterize(byte[] data, SizeF size)
    {
        SizeF newSize = new SizeF(size.Width / 8f, size.Height / 8f);
        return ImageInfoReader.ConvertMetafile(data, newSize, true);
    }

    /// <summary>
    /// Color.Empty means there is no transparent colour, so the bytes come back untouched.
    /// Otherwise the image is decoded, the colour is made transparent, and the result is re-encoded
    /// as PNG so the alpha survives.
    /// </summary>
    private static byte[] ApplyTransparency(byte[] data, Color transparentColor)
    {
        if (transparentColor == Color.Empty)
        {
            return data;
        }
        MemoryStream inputStream = new MemoryStream(data);
        Bitmap bitmap = new Bitmap(inputStream);
        bitmap.MakeTransparent(transparentColor);
        Guid guid = bitmap.RawFormat.Guid;
        // JPEG, EXIF and in-memory bitmaps also go through ReplaceColor with the colour and the
        // value 99.
        if (guid.Equals(ImageFormat.Jpeg.Guid) || guid.Equals(ImageFormat.Exif.Guid) || guid.Equals(ImageFormat.MemoryBmp.Guid))
        {
            TransformConverter.ReplaceColor(bitmap, transparentColor, 99);
        }
        MemoryStream memoryStream = new MemoryStream();
        bitmap.Save(memoryStream, ImageFormat.Png);
        // The stream is rewound after saving, because Save leaves the position at the end and Read
        // would otherwise copy nothing.
        memoryStream.Position = 0L;
        bitmap.Dispose();
        byte[] array = new byte[memoryStream.Length];
        memoryStream.Read(array, 0, array.Length);
        memoryStream.SetLength(0L);
        return array;
    }

    private byte[] GetImageBytes(PictureBase picture, SizeF targetSize)
    {
        byte[] array = picture.GetBytes();
        // Only EMF and WMF pictures go through Rasterize, and only when PreserveVector is set. The
        // picture's fill colour is then used as its transparent colour.
        if ((picture.Format() == ImageFormat.Emf || picture.Format() == ImageFormat.Wmf) && PreserveVector)
        {
            array = Rasterize(array, targetSize);
        }
        return ApplyTransparency(array, picture.FillColor());
    }

    private byte[] GetImageBytes(BitmapImageData imageData, SizeF targetSize)
    {
        byte[] array = imageData.RawData();
        // The extension check is an exact, case-sensitive string match. Passing Color.Empty means
        // these bytes never get transparency applied.
        if ((imageData.GetExtension() == ".emf" || imageData.GetExtension() == ".webp") && PreserveVector)
        {
            array = Rasterize(array, targetSize);
        }
        return ApplyTransparency(array, Color.Empty);
    }
}
