/*
 * Turns drawing shapes into ShapeStyle objects and hands them to an EMF-based render context that
 * writes an image to a stream, a file or a bitmap. Each export method first sends chart shapes to
 * the chart's own export. For other shapes it maps the shape's kind to a template, runs
 * BuildElement to fill the style, zeroes the offsets of a style whose IsChild is false, and stops
 * if CanRender fails. BuildElement recurses into groups and calls the Apply helpers. These copy
 * margins, size, text, fill, line, arrows, adjustments, shadow and paths into the style, using Map
 * functions that translate one enum family into another. The class holds no state beyond two
 * constants, so each call works only on the shape and style it is given.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using MellaRio.Core.Converter.Exporting.EMF;

/// <summary>
/// Builds render styles for drawing shapes and exports them as images.
/// </summary>
internal class ElementRenderer
{
    /// <summary>
    /// Inclusive integer range of adjust-value kinds that ApplyAdjustments keeps. A kind numbered
    /// 326 or 337 is skipped even when the shape holds a value for it.
    /// </summary>
    private const int FirstAdjustValue = 327;
    private const int LastAdjustValue = 336;

    /// <summary>
    /// Measures a shape without rendering it. Charts take their rectangle from the chart's own
    /// shape spans and pixel sizes. Every other kind builds a full style and asks it for its
    /// bounds.
    /// </summary>
    internal static RectangleF GetBounds(DrawingShape shape)
    {
        // Charts bypass BuildElement entirely, so none of the margin, fill or text logic below
        // affects their bounds.
        if (shape.GetAlignment() == NodeKind.Chart)
        {
            WorkbookContext2 chart = ((BaseRecord)shape).Target;
            return new RectangleF((float)chart.GetShape().ComputeColumnSpan(), (float)chart.GetShape().ComputeRowSpan(), (float)chart.GetShape().ComputeWidthPixels(), (float)chart.GetShape().ComputeHeightPixels());
        }
        ShapeStyle style = new ShapeStyle(MapElementKind(shape.GetAlignment()));
        BuildElement(shape, style);
        // CalculateBounds is called only after BuildElement has filled the style, and GetBounds
        // then returns the result of that calculation.
        style.CalculateBounds();
        return style.GetBounds();
    }

    /// <summary>
    /// Renders the shape into the stream using the format from the settings, then reports the
    /// style's offsets. A chart is exported by the chart itself and always reports (0, 0).
    /// </summary>
    internal static PointF ExportAndMeasure(Stream stream, ConverterSetting settings, DrawingShape shape)
    {
        if (shape.GetAlignment() == NodeKind.Chart)
        {
            WorkbookContext2 chart = ((BaseRecord)shape).Target;
            chart.Export(stream, settings);
            return new PointF(0f, 0f);
        }
        ShapeStyle style = new ShapeStyle(MapElementKind(shape.GetAlignment()));
        BuildElement(shape, style);
        // A style whose IsChild is false is drawn at its own origin, so the offsets BuildElement
        // took from the sheet or parent chain are cleared before rendering.
        if (!style.IsChild)
        {
            style.SetOffsetX(0f);
            style.SetOffsetY(0f);
        }
        // Nothing is written to the stream when the style cannot render or when no context is
        // created; both cases return PointF.Empty.
        if (!style.CanRender())
            return PointF.Empty;
        ImageFormat format = settings.ImageFormat;
        RenderContext2 context = CreateRenderContext(shape, style, stream, format, settings);
        if (context == null)
            return PointF.Empty;
        // Close is what finishes the output to the stream; the context is not used after this.
        context.Close();
        // The offsets returned are those left after the reset above, so a style whose IsChild is
        // false reports (0, 0) here.
        return new PointF(style.GetOffsetX(), style.GetOffsetY());
    }

    /// <summary>
    /// Same path as ExportToStream, but the caller gives only an image format. A fresh
    /// ConverterSetting is built to carry it, so every other setting keeps its default.
    /// </summary>
    internal static void ExportToStreamByFormat(Stream stream, ImageFormat format, DrawingShape shape)
    {
        if (shape.GetAlignment() == NodeKind.Chart)
        {
            WorkbookContext2 chart = ((BaseRecord)shape).Target;
            chart.Export(stream, format);
            return;
        }
        ShapeStyle style = new ShapeStyle(MapElementKind(shape.GetAlignment()));
        BuildElement(shape, style);
        if (!style.IsChild)
        {
            style.SetOffsetX(0f);
            style.SetOffsetY(0f);
        }
        if (!style.CanRender())
            return;
        ConverterSetting settings = new ConverterSetting();
        settings.ImageFormat = format;
        RenderContext2 context = CreateRenderContext(shape, style, stream, format, settings);
        if (context != null)
            context.Close();
    }

    /// <summary>
    /// Writes the shape to a file whose image format comes from the file name's extension. A chart
    /// shape is exported by the chart itself with the given settings.
    /// </summary>
    internal static void ExportToFile(string fileName, ConverterSetting settings, DrawingShape shape)
    {
        if (shape.GetAlignment() == NodeKind.Chart)
        {
            WorkbookContext2 chart = ((BaseRecord)shape).Target;
            chart.Export(fileName, settings);
            return;
        }
        ShapeStyle style = new ShapeStyle(MapElementKind(shape.GetAlignment()));
        BuildElement(shape, style);
        if (!style.IsChild)
        {
            style.SetOffsetX(0f);
            style.SetOffsetY(0f);
        }
        if (!style.CanRender())
            return;
        // Bmp is the fallback passed to the resolver and is used when the extension does not pick
        // another format.
        ImageFormat format = ImageFormat.Bmp;
        format = ImageFormatResolver.ResolveImageFormat(Path.GetExtension(fileName), format);
        // FileMode.Create makes a new file or truncates an existing one. The using block closes
        // the file after the context has been closed.
        using (FileStream stream = new FileStream(fileName, FileMode.Create))
        {
            RenderContext2 context = CreateRenderContext(shape, style, stream, format, settings);
            if (context != null)
                context.Close();
        }
    }

    /// <summary>
    /// Renders into a caller-owned stream using the format in the settings. The stream is neither
    /// closed nor disposed here.
    /// </summary>
    internal static void ExportToStream(Stream stream, ConverterSetting settings, DrawingShape shape)
    {
        if (shape.GetAlignment() == NodeKind.Chart)
        {
            WorkbookContext2 chart = ((BaseRecord)shape).Target;
            chart.Export(stream, settings);
            return;
        }
        ShapeStyle style = new ShapeStyle(MapElementKind(shape.GetAlignment()));
        BuildElement(shape, style);
        if (!style.IsChild)
        {
            style.SetOffsetX(0f);
            style.SetOffsetY(0f);
        }
        if (!style.CanRender())
            return;
        ImageFormat format = settings.ImageFormat;
        RenderContext2 context = CreateRenderContext(shape, style, stream, format, settings);
        if (context != null)
            context.Close();
    }

    /// <summary>
    /// Renders into a Bitmap instead of a stream. It returns null when the style cannot render or
    /// no context is created, and returns the chart's own bitmap for chart shapes.
    /// </summary>
    internal static Bitmap RenderToBitmap(ConverterSetting settings, DrawingShape shape)
    {
        if (shape.GetAlignment() == NodeKind.Chart)
        {
            WorkbookContext2 chart = ((BaseRecord)shape).Target;
            return chart.Export(settings);
        }
        ShapeStyle style = new ShapeStyle(MapElementKind(shape.GetAlignment()));
        BuildElement(shape, style);
        if (!style.IsChild)
        {
            style.SetOffsetX(0f);
            style.SetOffsetY(0f);
        }
        if (!style.CanRender())
            return null;
        ImageFormat format = ImageFormat.Bmp;
        // A null stream and Bmp format are passed, so the output is taken from the context through
        // ToBitmap and not written anywhere.
        RenderContext2 context = CreateRenderContext(shape, style, null, format, settings);
        if (context == null)
            return null;
        // The context is not closed on this path; the bitmap is read straight from it.
        return context.ToBitmap();
    }

    /// <summary>
    /// Creates the render context at the factory's default resolution, with a pixel size rounded up
    /// from the style's bounds. For example, bounds of 10.2 by 7.0 give a 11 by 7 surface. The
    /// style is passed as the part holder that the context draws from.
    /// </summary>
    private static RenderContext2 CreateRenderContext(DrawingShape shape, ShapeStyle style, Stream stream, ImageFormat format, ConverterSetting settings)
    {
        int resolution = EmfGraphicsFactory.DefaultResolution;
        RenderContext2 context = EmfGraphicsFactory.CreateContext(resolution, (int)Math.Ceiling((double)style.GetBounds().Width), (int)Math.Ceiling((double)style.GetBounds().Height), format, settings, stream, (IPartHolder)style);
        return context;
    }

    /// <summary>
    /// Adds up the position of a shape nested in groups by walking from the shape up through each
    /// parent. It returns a two-element array of x and y.
    /// </summary>
    internal static float[] GetOffsets(DrawingShape shape)
    {
        float offsetX = 0f;
        float offsetY = 0f;
        // The loop runs while the shape's Tag holds a parent. The topmost shape's own sheet
        // position is not added.
        while (shape.IsTagDefault)
        {
            DrawingShape parent = (DrawingShape)shape.Tag;
            // Each anchor coordinate is scaled against the parent's pixel size over 4000. For
            // example, a parent 400 pixels wide with an anchor left of 1000 adds 400 * 1000 / 4000
            // = 100 to x.
            offsetX += parent.ComputeWidthPixels() * shape.Commands.GetAnchor().GetLeft() / 4000f;
            offsetY += parent.ComputeHeightPixels() * shape.Commands.GetAnchor().GetTop() / 4000f;
            shape = parent;
        }
        float[] offsets = new float[2];
        offsets[0] = offsetX;
        offsets[1] = offsetY;
        return offsets;
    }

    /// <summary>
    /// Fills a style from a shape, and is the core shared by every entry point and by group
    /// recursion. The order is margins, then the early exits, then position and size, then
    /// kind-specific helpers, and last fill, line and flip. Any early exit leaves the style with
    /// margins only.
    /// </summary>
    internal static void BuildElement(DrawingShape shape, ShapeStyle style)
    {
        BorderBuilder textMargins = shape.GetTextMargins();
        TextMetrics margins = new TextMetrics();
        // Auto margins become zero, so text is laid out against the shape edge.
        if (textMargins.IsAutoMargin())
        {
            margins.SetLeftMargin(0d);
            margins.SetTopMargin(0d);
            margins.SetRightMargin(0d);
            margins.SetBottomMargin(0d);
        }
        else
        {
            // Explicit margins are scaled by the DPI over 72. For example, a 72 margin at 144 DPI
            // becomes 144.
            margins.SetLeftMargin(textMargins.GetLeftMargin() * (shape.Options.GetDpiX() / 72));
            margins.SetTopMargin(textMargins.GetTopMargin() * (shape.Options.GetDpiY() / 72));
            margins.SetRightMargin(textMargins.GetRightMargin() * (shape.Options.GetDpiY() / 72));
            margins.SetBottomMargin(textMargins.GetBottomMargin() * (shape.Options.GetDpiY() / 72));
        }
        // Margins are stored before any early return, so even a style with no template or a hidden
        // shape carries them.
        style.SetMargins(margins);
        // A template of None comes from MapElementKind for an unmapped kind; such a style gets no
        // size, fill or line.
        if (style.GetTemplate() == ShapeTemplate.None)
            return;
        // Shapes with unusable sizes and hidden shapes stop here, which also skips ApplyFill,
        // ApplyLine and ApplyFlip at the end.
        if (!IsRenderable(shape))
            return;
        if (shape.IsHidden())
            return;

        // The rotated bounds are computed for every kind, but only their width and height at
        // indexes 2 and 3 are used, and only for shapes that are not lines or connectors.
        int[] bounds = shape.GetRotatedBounds(shape.RoundedRotation);
        // A shape inside a group takes its position from the parent chain. A top-level shape takes
        // it from its column and row spans on the sheet.
        if (shape.IsTagDefault)
        {
            float[] offsets = GetOffsets(shape);
            style.SetOffsetX(offsets[0]);
            style.SetOffsetY(offsets[1]);
        }
        else
        {
            style.SetOffsetX((float)shape.ComputeColumnSpan());
            style.SetOffsetY((float)shape.ComputeRowSpan());
        }
        // Lines, straight connectors and non-primitives use the unrotated pixel size. Their width
        // or height may be zero, and a rotated box would not match their endpoints.
        if (shape.GetOwner() == FormatCode.Line || shape.GetOwner() == FormatCode.StraightConnector || shape.GetOwner() == FormatCode.NotPrimitive)
        {
            style.SetWidth((float)shape.ComputeWidthPixels());
            style.SetHeight((float)shape.ComputeHeightPixels());
        }
        else
        {
            style.SetWidth((float)bounds[2]);
            style.SetHeight((float)bounds[3]);
        }
        style.IsLocked = shape.IsLocked;
        style.SetShapeType(shape.GetStyle());

        switch (shape.GetAlignment())
        {
            // Orders the group's children by z-order with an insertion sort so that lower z-order
            // children are built and added first.
            case NodeKind.Group:
                {
                    Folder2 folder = (Folder2)shape;
                    ArrayList children = new ArrayList();
                    DrawingShape[] items = folder.ToArray();
                    for (int index = 0; index < items.Length; index++)
                    {
                        DrawingShape item = items[index];
                        // The first child seeds the list. Each later child is inserted before the
                        // first entry with a strictly greater z-order, or appended if there is
                        // none.
                        if (children.Count == 0)
                        {
                            children.Add(item);
                            continue;
                        }
                        bool inserted = false;
                        for (int position = 0; position < children.Count; position++)
                        {
                            DrawingShape other = (DrawingShape)children[position];
                            // Because the test is strictly greater, children with equal z-order
                            // keep their array order. For example, z-orders 3, 1, 3, 2 end up as
                            // 1, 2, 3, 3 with the first 3 ahead of the second.
                            if (other.GetZOrder() > item.GetZOrder())
                            {
                                children.Insert(position, item);
                                inserted = true;
                                break;
                            }
                        }
                        if (!inserted)
                            children.Add(item);
                    }
                    for (int index = 0; index < children.Count; index++)
                    {
                        DrawingShape child = (DrawingShape)children[index];
                        ShapeStyle childStyle = new ShapeStyle(MapElementKind(child.GetAlignment()));
                        // Parent and IsChild are set before the recursive call, so the child's own
                        // BuildElement and the later export steps see it as nested.
                        childStyle.Parent = style;
                        childStyle.IsChild = true;
                        // Chart children keep a reference to their chart on the style, so the
                        // group's drawing can reach the chart through its child style.
                        if (child.GetAlignment() == NodeKind.Chart)
                        {
                            childStyle.IsChart = true;
                            childStyle.Chart = ((BaseRecord)children[index]).Target;
                        }
                        BuildElement(child, childStyle);
                        style.Children.Add(childStyle);
                    }
                    break;
                }
            // Lines get arrowheads and flip mode but no text or rotation.
            case NodeKind.Line:
                {
                    StyleProperties2 line = (StyleProperties2)shape;
                    ApplyArrows(line, style);
                    ApplyFlipMode(shape, style);
                    break;
                }
            case NodeKind.Arc:
                {
                    ConnectorShape connector = (ConnectorShape)shape;
                    ApplyText(connector.GetOrCreateHelper(), style);
                    ApplyRotation(shape, style);
                    break;
                }
            case NodeKind.Polygon:
                {
                    CopyableFormat polygon = (CopyableFormat)shape;
                    ApplyText(polygon.GetOrCreateHelper(), style);
                    break;
                }
            // Rectangles map to the AutoShape template. They keep their source shape and receive
            // flip mode, text, adjust values and rotation, but no arrows, shadow or paths.
            case NodeKind.Rectangle:
                style.SourceShape = shape;
                ApplyFlipMode(shape, style);
                ApplyText(shape.GetOrCreateHelper(), style);
                ApplyAdjustments(shape, style);
                ApplyRotation(shape, style);
                break;
            case NodeKind.Oval:
                {
                    ArrowShape8 oval = (ArrowShape8)shape;
                    ApplyText(oval.GetOrCreateHelper(), style);
                    break;
                }
            case NodeKind.Button:
                {
                    LegendRecord button = (LegendRecord)shape;
                    ApplyText(button.GetOrCreateHelper(), style);
                    break;
                }
            // Pictures and OLE objects only record their source shape; their content is read from
            // it later and not copied into the style here.
            case NodeKind.Picture:
            case NodeKind.OleObject:
                style.SourceShape = shape;
                break;
            // Text boxes receive the fullest set of helpers apart from ApplyTextFormat, which only
            // AutoShape receives.
            case NodeKind.TextBox:
                style.SourceShape = shape;
                ApplyFlipMode(shape, style);
                ApplyArrows((ChartTitleRecord)shape, style);
                ApplyAdjustments(shape, style);
                ApplyText(shape.GetOrCreateHelper(), style);
                ApplyRotation(shape, style);
                ApplyShadow(shape, style);
                ApplyPaths(shape, style);
                break;
            case NodeKind.Label:
                {
                    StateTracker label = (StateTracker)shape;
                    ApplyText(label.GetOrCreateHelper(), style);
                    // A label's vertical alignment comes from its resolved state; an unmapped
                    // state falls back to Top.
                    style.SetVerticalAlignment(MapVerticalAlign(label.ResolveState()));
                    break;
                }
            case NodeKind.CheckBox:
                {
                    ColorRecord checkBox = (ColorRecord)shape;
                    ApplyText(checkBox.GetOrCreateHelper(), style);
                    // Check boxes sit at Top unless the shape reports vertical centering.
                    if (!checkBox.IsVerticallyCentered())
                        style.SetVerticalAlignment(VerticalAlignKind.Top);
                    else
                        style.SetVerticalAlignment(VerticalAlignKind.Center);
                    break;
                }
            case NodeKind.Comment:
                {
                    CommentShape comment = (CommentShape)shape;
                    ApplyText(comment.GetOrCreateHelper(), style);
                    break;
                }
            // List boxes draw rows from a worksheet range. A null or empty input range leaves the
            // item list untouched.
            case NodeKind.ListBox:
                {
                    ColumnWidthHost listBox = (ColumnWidthHost)shape;
                    if (listBox.GetInputRange() == null || listBox.GetInputRange() == "")
                        break;
                    // Rows run from FirstRow to LastRow inclusive in one column. For example, rows
                    // 2 to 5 add four item texts in that order.
                    for (int row = listBox.GetInputArea().FirstRow; row <= listBox.GetInputArea().LastRow; row++)
                    {
                        string itemText = listBox.Metrics.GetWorksheet().GetCell(row, listBox.GetInputArea().Column, false).GetText();
                        style.GetListItems().Add(itemText);
                    }
                    // A non-null item collection on the list box replaces the list just filled
                    // from the cells.
                    if (listBox.GetItems() != null)
                        style.SetListItems((IList)listBox.GetItems());
                    break;
                }
            case NodeKind.OptionButton:
                {
                    FlagNode optionButton = (FlagNode)shape;
                    ApplyText(optionButton.GetOrCreateHelper(), style);
                    break;
                }
            // Combo boxes fill their items from the worksheet range in the same way, then copy the
            // current selection if there is one.
            case NodeKind.ComboBox:
                {
                    CellRecord comboBox = (CellRecord)shape;
                    if (comboBox.GetInputRange() == null || comboBox.GetInputRange() == "")
                        break;
                    for (int row = comboBox.GetInputArea().FirstRow; row <= comboBox.GetInputArea().LastRow; row++)
                    {
                        string itemText = comboBox.Metrics.GetWorksheet().GetCell(row, comboBox.GetInputArea().Column, false).GetText();
                        style.GetListItems().Add(itemText);
                    }
                    if (comboBox.GetSelection() != null)
                        style.SetSelection(comboBox.GetSelection());
                    break;
                }
            // Group boxes take their text from the content's text frame rather than from
            // GetOrCreateHelper.
            case NodeKind.GroupBox:
                {
                    File2 groupBox = (File2)shape;
                    ApplyText(groupBox.GetContent().GetTextFrame(), style);
                    break;
                }
            // AutoShape is the only kind that also gets ApplyTextFormat. ApplyFlipMode and
            // ApplyFlip both read the same transform.
            case NodeKind.AutoShape:
                style.SourceShape = shape;
                ApplyFlipMode(shape, style);
                ApplyArrows((GridItem)shape, style);
                ApplyAdjustments(shape, style);
                ApplyText(shape.GetOrCreateHelper(), style);
                ApplyRotation(shape, style);
                ApplyShadow(shape, style);
                ApplyPaths(shape, style);
                ApplyTextFormat(shape, style);
                break;
            default:
                break;
        }

        // Fill, line and flip run for every kind that reached this point, including kinds with no
        // case above.
        ApplyFill(shape, style);
        ApplyLine(shape, style);
        ApplyFlip(shape, style);
    }

    /// <summary>
    /// Stores the two flip flags directly. ApplyFlipMode encodes the same transform as a single
    /// number for some kinds.
    /// </summary>
    private static void ApplyFlip(DrawingShape shape, ShapeStyle style)
    {
        style.SetFlipHorizontal(shape.Commands.GetTransform().IsFlippedHorizontally());
        style.SetFlipVertical(shape.Commands.GetTransform().IsFlippedVertically());
    }

    /// <summary>
    /// Decides whether a shape has a size worth drawing, with looser rules for line-like shapes.
    /// </summary>
    private static bool IsRenderable(DrawingShape shape)
    {
        FormatCode shapeType = shape.GetStyle();
        // Line-like shapes may be zero in one direction, for example 0 by 50 for a vertical line,
        // but not zero in both and not negative in either.
        if (shapeType == FormatCode.NotPrimitive || shapeType == FormatCode.Line || shapeType == FormatCode.StraightConnector || shapeType == FormatCode.BentConnector3)
        {
            if (shape.ComputeWidthPixels() == 0 && shape.ComputeHeightPixels() == 0)
                return false;
            if (shape.ComputeWidthPixels() < 0)
                return false;
            return shape.ComputeHeightPixels() >= 0;
        }
        // Every other shape needs both sides positive, so a 0 by 50 rectangle is skipped.
        if (shape.ComputeWidthPixels() <= 0)
            return false;
        return shape.ComputeHeightPixels() > 0;
    }

    /// <summary>
    /// Converts a transparency fraction into an alpha value, truncated. For example, 0.25 gives (1
    /// - 0.25) * 255 = 191.25, so alpha 191, and 0 gives a fully opaque 255.
    /// </summary>
    private static Color ApplyTransparency(double transparency, Color color)
    {
        return Color.FromArgb((int)((1d - transparency) * 255d), color);
    }

    /// <summary>
    /// Copies the shape's fill into the style by fill type. An invisible fill returns at once and
    /// leaves the style's fill as built.
    /// </summary>
    private static void ApplyFill(DrawingShape shape, ShapeStyle style)
    {
        if (!shape.GetFillFormat().IsVisible())
            return;
        ArrayDecoder fill = shape.GetFillData();
        StyleOptions options = style.GetFill().GetOptions();
        style.GetFill().SetOptions(options);
        switch (fill.GetFillType())
        {
            // Automatic fill becomes opaque white, and the options object is cleared so only the
            // color applies.
            case BitFormat.Automatic:
                style.GetFill().SetNoFill(false);
                style.GetFill().SetColor(ApplyTransparency(0d, Color.White));
                style.GetFill().SetOptions(null);
                return;
            case BitFormat.None:
                style.GetFill().SetNoFill(true);
                return;
            // Solid fill carries its own transparency into the alpha channel, and the options are
            // cleared as for automatic fill.
            case BitFormat.Solid:
                style.GetFill().SetNoFill(false);
                style.GetFill().SetColor(ApplyTransparency(fill.GetSolidFill().GetTransparency(), fill.GetSolidFill().GetColor()));
                style.GetFill().SetOptions(null);
                return;
            // Gradient and picture fills write into the options fetched above rather than into the
            // fill color.
            case BitFormat.Gradient:
                style.GetFill().SetNoFill(false);
                ApplyGradient(shape, options.GetGradient());
                return;
            case BitFormat.Picture:
                {
                    style.GetFill().SetNoFill(false);
                    ApplyPicture(fill, options.GetPictureSettings());
                    // Tiling or stretch settings are applied even when there is no image data.
                    // Without data, no image is set.
                    if (fill.GetPictureFill() == null || fill.GetPictureFill().GetImageData() == null)
                        return;
                    byte[] data = fill.GetPictureFill().GetImageData();
                    // The memory stream is left open because an Image created with
                    // Image.FromStream needs its stream for as long as the image is used.
                    MemoryStream imageStream = new MemoryStream(data);
                    Image image = Image.FromStream(imageStream);
                    // The image is passed together with the style's size.
                    options.SetImage(image, style.GetSize());
                    return;
                }
            // Pattern colors with zero alpha are made opaque, so a hatch never draws in invisible
            // ink.
            case BitFormat.Pattern:
                style.GetFill().SetNoFill(false);
                options.SetPattern(EnsureOpaque(shape.GetFillFormat().GetForeColor()), EnsureOpaque(shape.GetFillFormat().GetBackColor()), MapHatchStyle(fill.GetPattern()));
                return;
            default:
                return;
        }
    }

    /// <summary>
    /// Copies either the tiling settings or the stretch settings of a picture fill, never both. A
    /// missing picture fill changes nothing.
    /// </summary>
    private static void ApplyPicture(ArrayDecoder fill, ParagraphFormat picture)
    {
        FormatHolder pictureFill = fill.GetPictureFill();
        if (pictureFill == null)
            return;
        picture.SetTiled(pictureFill.IsTiled());
        // A tiled fill takes offsets, scales, alignment and flip, then returns before the stretch
        // block.
        if (pictureFill.IsTiled())
        {
            picture.SetTileOffsetX(pictureFill.GetTile().GetOffsetX());
            picture.SetTileOffsetY(pictureFill.GetTile().GetOffsetY());
            picture.SetTileScaleX(pictureFill.GetTile().GetScaleX());
            picture.SetTileScaleY(pictureFill.GetTile().GetScaleY());
            picture.SetTileAlignment(MapSmoothingMode(pictureFill.GetTile().GetAlignment()));
            picture.SetTileFlip(MapCompositingMode(pictureFill.GetTile().GetFlip()));
            return;
        }
        // A non-tiled fill takes the stretch mode, the four fill edges and the DPI.
        picture.SetStretchMode(MapPatternType(pictureFill.GetStretch().GetMode()));
        picture.SetFillLeft(pictureFill.GetStretch().GetLeft());
        picture.SetFillTop(pictureFill.GetStretch().GetTop());
        picture.SetFillRight(pictureFill.GetStretch().GetRight());
        picture.SetFillBottom(pictureFill.GetStretch().GetBottom());
        picture.SetDpi(pictureFill.GetStretch().GetDpi());
    }

    /// <summary>
    /// Only Center and Right are mapped explicitly; every other value becomes Left.
    /// </summary>
    private static TextAlignment5 MapHorizontalAlignment(ColorKind2 alignment)
    {
        switch (alignment)
        {
            case ColorKind2.Center:
                return TextAlignment5.Center;
            case ColorKind2.Right:
                return TextAlignment5.Right;
            default:
                return TextAlignment5.Left;
        }
    }

    /// <summary>
    /// Middle, Bottom and Justify map across; anything else anchors text at the top.
    /// </summary>
    private static PatternStyle MapVerticalTextAlignment(TextAlignment4 alignment)
    {
        switch (alignment)
        {
            case TextAlignment4.Middle:
                return PatternStyle.Middle;
            case TextAlignment4.Bottom:
                return PatternStyle.Bottom;
            case TextAlignment4.Justify:
                return PatternStyle.Justify;
            default:
                return PatternStyle.Top;
        }
    }

    /// <summary>
    /// Default and Context are treated as Horizontal. An unlisted direction falls to Stacked.
    /// </summary>
    private static BorderStyle MapTextDirection(RecordKind2 direction)
    {
        switch (direction)
        {
            case RecordKind2.Horizontal:
            case RecordKind2.Default:
            case RecordKind2.Context:
                return BorderStyle.Horizontal;
            case RecordKind2.Vertical:
                return BorderStyle.Vertical;
            case RecordKind2.Upward:
                return BorderStyle.Upward;
            case RecordKind2.Downward:
                return BorderStyle.Downward;
            case RecordKind2.VerticalRtl:
                return BorderStyle.VerticalRtl;
            case RecordKind2.EastAsian:
                return BorderStyle.EastAsian;
            default:
                return BorderStyle.Stacked;
        }
    }

    /// <summary>
    /// Copies angle, mode, direction and color stops from the shape's gradient. A missing gradient
    /// leaves the target untouched.
    /// </summary>
    private static void ApplyGradient(DrawingShape shape, ColorStopTarget target)
    {
        if (shape.GetFillData().GetGradient() == null)
            return;
        GradientFill gradient = shape.GetFillData().GetGradient();
        target.SetAngle((float)gradient.Angle);
        target.SetGradientMode(MapFillType(gradient.Mode));
        target.SetGradientDirection(MapTabAlignment(gradient.Direction));
        for (int index = 0; index < gradient.Stops.Count; index++)
        {
            ColorSettings stop = gradient.Stops.GetItem(index);
            int red = stop.GetColor().Color.R;
            int green = stop.GetColor().Color.G;
            int blue = stop.GetColor().Color.B;
            // The stop's whole-number scale becomes alpha through integer arithmetic. For example,
            // 50 gives 50 * 255 / 100 = 127, and 100 gives 255.
            Color color = Color.FromArgb(stop.GetWholeScale() * 255 / 100, red, green, blue);
            // Each stop keeps its RGB values and is added with its scale as position, in the
            // gradient's order.
            target.GetStops().Add(color, (float)stop.GetScale());
        }
    }

    /// <summary>
    /// Unknown modes fall back to Rectangular, the same value the explicit Rectangular case
    /// returns.
    /// </summary>
    internal static FillMode5 MapFillType(FillMode2 mode)
    {
        switch (mode)
        {
            case FillMode2.Linear:
                return FillMode5.Linear;
            case FillMode2.Radial:
                return FillMode5.Radial;
            case FillMode2.Rectangular:
                return FillMode5.Rectangular;
            case FillMode2.Path:
                return FillMode5.Path;
            default:
                return FillMode5.Rectangular;
        }
    }

    /// <summary>
    /// Known stretch kinds map one to one; anything else becomes Custom.
    /// </summary>
    internal static SheetViewMode MapPatternType(PathShapeKind kind)
    {
        switch (kind)
        {
            case PathShapeKind.None:
                return SheetViewMode.None;
            case PathShapeKind.Stretch:
                return SheetViewMode.Stretch;
            case PathShapeKind.Tile:
                return SheetViewMode.Tile;
            case PathShapeKind.Fit:
                return SheetViewMode.Fit;
            case PathShapeKind.Fill:
                return SheetViewMode.Fill;
            default:
                return SheetViewMode.Custom;
        }
    }

    /// <summary>
    /// Copies the outline of the shape into the style's line. Visibility is recorded first, so a
    /// hidden line is marked hidden even though nothing else is copied.
    /// </summary>
    private static void ApplyLine(DrawingShape shape, ShapeStyle style)
    {
        style.GetLine().SetHidden(!shape.GetLineProperties().Visible);
        if (!shape.GetLineProperties().Visible)
            return;
        ShapeProperties line = shape.GetLineProperties();
        style.GetLine().SetDashStyle(MapLineDash(line.Alignment));
        style.GetLine().SetCompoundStyle(MapCompoundStyle(line.Mode));
        // The width is scaled by DPI over 72 and rounded half up. For example, 0.75 at 96 DPI
        // gives 1.0 + 0.5, truncated to 1.
        style.GetLine().SetWidth((float)(int)(line.LineWidth * shape.Options.GetDpiY() / 72d + 0.5));
        // Any line that rounds below 1, such as 0.25 at 96 DPI giving 0, is drawn 1 pixel wide so
        // it stays visible.
        if (style.GetLine().GetWidth() < 1f)
            style.GetLine().SetWidth(1f);
        // The line's opacity goes through ApplyTransparency, so a value of 0 makes the line fully
        // opaque.
        style.GetLine().SetColor(ApplyTransparency(line.Opacity, line.BorderColor));
    }

    /// <summary>
    /// Copies arrowhead type, width and length for both line ends through the arrow Map functions.
    /// Unknown inputs become no arrow, narrow width and short length.
    /// </summary>
    private static void ApplyArrows(StyleProperties2 line, ShapeStyle style)
    {
        style.GetLine().SetBeginArrowType(MapArrowType(line.GetPrimaryFlag()));
        style.GetLine().SetEndArrowWidth(MapArrowWidth(line.GetSecondaryCount()));
        style.GetLine().SetBeginArrowLength(MapArrowLength(line.GetPrimaryCount()));
        style.GetLine().SetEndArrowType(MapArrowType(line.GetSecondaryFlag()));
        style.GetLine().SetBeginArrowWidth(MapArrowWidth(line.GetTertiaryFlag()));
        style.GetLine().SetEndArrowLength(MapArrowLength(line.GetTertiaryCount()));
    }

    /// <summary>
    /// Copies text, font, color, alignment, direction and rich-text runs into the style. Null or
    /// empty text returns before anything is set, so such a shape keeps the style's default text
    /// settings.
    /// </summary>
    private static void ApplyText(AttributeInfo text, ShapeStyle style)
    {
        if (text.GetText() == null)
            return;
        if (text.GetText() == "")
            return;
        style.SetText(text.GetText());
        // Font and color are set only when a font source exists; the color is forced opaque with
        // alpha 255.
        if (text.GetFontSource() != null)
        {
            style.SetFont(CreateFont(text.GetFont()));
            style.SetTextColor(Color.FromArgb(255, text.GetFont().GetColor()));
        }
        style.SetHorizontalAlignment(MapHorizontalAlignment(text.GetHorizontalAlignment()));
        style.SetTextAnchor(MapVerticalTextAlignment(text.GetVerticalAlignment()));
        style.SetTextDirection(MapTextDirection(text.GetTextDirection()));
        // Plain text ends here. Rich text goes on to override the font or add captions.
        if (!text.HasRichText())
            return;
        ArrayList runs = text.GetRuns();
        // A single run replaces the font but adds no caption and leaves the text color from above.
        if (runs.Count == 1)
        {
            TextRun2 singleRun = (TextRun2)runs[0];
            style.SetFont(CreateFont(singleRun.GetFont()));
            return;
        }
        // With several runs, each becomes a caption built from its slice of the text, its own font
        // and an opaque color.
        for (int index = 0; index < runs.Count; index++)
        {
            TextRun2 run = (TextRun2)runs[index];
            // Start and length index into the full text. For example, runs (0,5) and (5,6) over
            // "Hello World" give "Hello" and " World".
            string part = text.GetText().Substring(run.GetStart(), run.GetLength());
            Font font = CreateFont(run.GetFont());
            // The style's text color is overwritten on every pass, so the last run's color is the
            // one left on the style.
            style.SetTextColor(Color.FromArgb(255, run.GetFont().GetColor()));
            CaptionItem caption = new CaptionItem(part, font, Color.FromArgb(255, run.GetFont().GetColor()), ColorMode.Rgb);
            style.GetCaptions().Add(caption);
        }
    }

    /// <summary>
    /// Encodes the flip state as one number: 1 for no flip, 2 for vertical only, 3 for both, 4 for
    /// horizontal only.
    /// </summary>
    private static void ApplyFlipMode(DrawingShape shape, ShapeStyle style)
    {
        bool flipVertical = shape.Commands.GetTransform().IsFlippedVertically();
        bool flipHorizontal = shape.Commands.GetTransform().IsFlippedHorizontally();
        if (!flipVertical && !flipHorizontal)
            style.FlipMode = 1;
        else if (flipVertical && flipHorizontal)
            style.FlipMode = 3;
        else if (flipVertical)
            style.FlipMode = 2;
        else
            style.FlipMode = 4;
    }

    /// <summary>
    /// Builds a GDI+ font from name, size and flags. The flags are combined with bitwise OR, so
    /// bold italic text gets both.
    /// </summary>
    internal static Font CreateFont(FontInfo4 font)
    {
        FontStyle style = FontStyle.Regular;
        if (font.IsBold())
            style |= FontStyle.Bold;
        if (font.IsItalic())
            style |= FontStyle.Italic;
        if (font.IsStrikeout())
            style |= FontStyle.Strikeout;
        // Any non-zero underline kind turns on underline; GDI+ has a single underline style.
        if ((int)font.GetUnderline() != 0)
            style |= FontStyle.Underline;
        double size = font.GetSize();
        return new Font(font.GetName(), (float)size, style);
    }

    /// <summary>
    /// Only a fully transparent color is changed, to alpha 255 with the same RGB; partial
    /// transparency is kept.
    /// </summary>
    private static Color EnsureOpaque(Color color)
    {
        if (color.A == 0)
            return Color.FromArgb(255, color);
        return color;
    }

    /// <summary>
    /// Chooses the style template for a shape kind. Rectangle and AutoShape share the AutoShape
    /// template, and any unlisted kind gets None, which makes BuildElement stop after margins.
    /// </summary>
    internal static ShapeTemplate MapElementKind(NodeKind kind)
    {
        switch (kind)
        {
            case NodeKind.Group:
                return ShapeTemplate.Group;
            case NodeKind.Line:
                return ShapeTemplate.Line;
            case NodeKind.Arc:
                return ShapeTemplate.Arc;
            case NodeKind.Polygon:
                return ShapeTemplate.Polygon;
            case NodeKind.Rectangle:
                return ShapeTemplate.AutoShape;
            case NodeKind.Chart:
                return ShapeTemplate.Chart;
            case NodeKind.Oval:
                return ShapeTemplate.Oval;
            case NodeKind.Button:
                return ShapeTemplate.Button;
            case NodeKind.Picture:
                return ShapeTemplate.Picture;
            case NodeKind.TextBox:
                return ShapeTemplate.TextBox;
            case NodeKind.Label:
                return ShapeTemplate.Label;
            case NodeKind.CheckBox:
                return ShapeTemplate.CheckBox;
            case NodeKind.Comment:
                return ShapeTemplate.Comment;
            case NodeKind.ListBox:
                return ShapeTemplate.ListBox;
            case NodeKind.OptionButton:
                return ShapeTemplate.OptionButton;
            case NodeKind.ComboBox:
                return ShapeTemplate.ComboBox;
            case NodeKind.OleObject:
                return ShapeTemplate.OleObject;
            case NodeKind.GroupBox:
                return ShapeTemplate.GroupBox;
            case NodeKind.ScrollBar:
                return ShapeTemplate.ScrollBar;
            case NodeKind.AutoShape:
                return ShapeTemplate.AutoShape;
            default:
                return ShapeTemplate.None;
        }
    }

    /// <summary>
    /// Unlisted dash kinds fall back to LongDashDot, not Solid.
    /// </summary>
    private static DashCapStyle MapLineDash(FillType2 dash)
    {
        switch (dash)
        {
            case FillType2.Solid:
                return DashCapStyle.Solid;
            case FillType2.RoundDot:
                return DashCapStyle.RoundDot;
            case FillType2.SquareDot:
                return DashCapStyle.SquareDot;
            case FillType2.Dash:
                return DashCapStyle.Dash;
            case FillType2.DashDot:
                return DashCapStyle.DashDot;
            case FillType2.LongDash:
                return DashCapStyle.LongDash;
            case FillType2.LongDashDot:
                return DashCapStyle.LongDashDot;
            case FillType2.LongDashDotDot:
                return DashCapStyle.LongDashDotDot;
            default:
                return DashCapStyle.LongDashDot;
        }
    }

    /// <summary>
    /// Unlisted compound kinds become Single.
    /// </summary>
    private static CompoundStyle MapCompoundStyle(BandInput compound)
    {
        switch (compound)
        {
            case BandInput.Single:
                return CompoundStyle.Single;
            case BandInput.Double:
                return CompoundStyle.Double;
            case BandInput.ThickThin:
                return CompoundStyle.ThickThin;
            case BandInput.ThinThick:
                return CompoundStyle.ThinThick;
            case BandInput.Triple:
                return CompoundStyle.Triple;
            default:
                return CompoundStyle.Single;
        }
    }

    /// <summary>
    /// Unlisted arrow kinds become None, so no arrowhead is drawn.
    /// </summary>
    private static BorderState MapArrowType(DataFormatKind arrow)
    {
        switch (arrow)
        {
            case DataFormatKind.Triangle:
                return BorderState.Triangle;
            case DataFormatKind.Stealth:
                return BorderState.Stealth;
            case DataFormatKind.Diamond:
                return BorderState.Diamond;
            case DataFormatKind.Oval:
                return BorderState.Oval;
            case DataFormatKind.Open:
                return BorderState.Open;
            default:
                return BorderState.None;
        }
    }

    /// <summary>
    /// Unlisted widths become Narrow, the same as the explicit Narrow case.
    /// </summary>
    private static ZoomMode MapArrowWidth(Rotation2 width)
    {
        switch (width)
        {
            case Rotation2.Narrow:
                return ZoomMode.Narrow;
            case Rotation2.Medium:
                return ZoomMode.Medium;
            case Rotation2.Wide:
                return ZoomMode.Wide;
            default:
                return ZoomMode.Narrow;
        }
    }

    /// <summary>
    /// Unlisted lengths become Short.
    /// </summary>
    private static LabelBlock MapArrowLength(Alignment2 length)
    {
        switch (length)
        {
            case Alignment2.Short:
                return LabelBlock.Short;
            case Alignment2.Medium:
                return LabelBlock.Medium;
            case Alignment2.Long:
                return LabelBlock.Long;
            default:
                return LabelBlock.Short;
        }
    }

    /// <summary>
    /// Unlisted edges become Top.
    /// </summary>
    private static VerticalAlignKind MapVerticalAlign(BorderEdge edge)
    {
        switch (edge)
        {
            case BorderEdge.Top:
                return VerticalAlignKind.Top;
            case BorderEdge.Center:
                return VerticalAlignKind.Center;
            case BorderEdge.Bottom:
                return VerticalAlignKind.Bottom;
            default:
                return VerticalAlignKind.Top;
        }
    }

    /// <summary>
    /// Each pattern maps to the GDI+ hatch of the same name; an unlisted pattern becomes Cross.
    /// </summary>
    private static HatchStyle MapHatchStyle(FillPattern4 pattern)
    {
        switch (pattern)
        {
            case FillPattern4.Percent05:
                return HatchStyle.Percent05;
            case FillPattern4.Percent10:
                return HatchStyle.Percent10;
            case FillPattern4.Percent20:
                return HatchStyle.Percent20;
            case FillPattern4.Percent30:
                return HatchStyle.Percent30;
            case FillPattern4.Percent40:
                return HatchStyle.Percent40;
            case FillPattern4.Percent50:
                return HatchStyle.Percent50;
            case FillPattern4.Percent60:
                return HatchStyle.Percent60;
            case FillPattern4.Percent70:
                return HatchStyle.Percent70;
            case FillPattern4.Percent75:
                return HatchStyle.Percent75;
            case FillPattern4.Percent80:
                return HatchStyle.Percent80;
            case FillPattern4.Percent90:
                return HatchStyle.Percent90;
            case FillPattern4.Percent25:
                return HatchStyle.Percent25;
            case FillPattern4.LightDownwardDiagonal:
                return HatchStyle.LightDownwardDiagonal;
            case FillPattern4.LightUpwardDiagonal:
                return HatchStyle.LightUpwardDiagonal;
            case FillPattern4.DarkDownwardDiagonal:
                return HatchStyle.DarkDownwardDiagonal;
            case FillPattern4.DarkUpwardDiagonal:
                return HatchStyle.DarkUpwardDiagonal;
            case FillPattern4.WideDownwardDiagonal:
                return HatchStyle.WideDownwardDiagonal;
            case FillPattern4.WideUpwardDiagonal:
                return HatchStyle.WideUpwardDiagonal;
            case FillPattern4.LightVertical:
                return HatchStyle.LightVertical;
            case FillPattern4.LightHorizontal:
                return HatchStyle.LightHorizontal;
            case FillPattern4.NarrowVertical:
                return HatchStyle.NarrowVertical;
            case FillPattern4.NarrowHorizontal:
                return HatchStyle.NarrowHorizontal;
            case FillPattern4.DarkVertical:
                return HatchStyle.DarkVertical;
            case FillPattern4.DarkHorizontal:
                return HatchStyle.DarkHorizontal;
            case FillPattern4.DashedDownwardDiagonal:
                return HatchStyle.DashedDownwardDiagonal;
            case FillPattern4.DashedUpwardDiagonal:
                return HatchStyle.DashedUpwardDiagonal;
            case FillPattern4.DashedVertical:
                return HatchStyle.DashedVertical;
            case FillPattern4.DashedHorizontal:
                return HatchStyle.DashedHorizontal;
            case FillPattern4.SmallConfetti:
                return HatchStyle.SmallConfetti;
            case FillPattern4.LargeConfetti:
                return HatchStyle.LargeConfetti;
            case FillPattern4.ZigZag:
                return HatchStyle.ZigZag;
            case FillPattern4.Wave:
                return HatchStyle.Wave;
            case FillPattern4.DiagonalBrick:
                return HatchStyle.DiagonalBrick;
            case FillPattern4.HorizontalBrick:
                return HatchStyle.HorizontalBrick;
            case FillPattern4.Weave:
                return HatchStyle.Weave;
            case FillPattern4.Plaid:
                return HatchStyle.Plaid;
            case FillPattern4.Divot:
                return HatchStyle.Divot;
            case FillPattern4.DottedGrid:
                return HatchStyle.DottedGrid;
            case FillPattern4.DottedDiamond:
                return HatchStyle.DottedDiamond;
            case FillPattern4.Shingle:
                return HatchStyle.Shingle;
            case FillPattern4.Trellis:
                return HatchStyle.Trellis;
            case FillPattern4.Sphere:
                return HatchStyle.Sphere;
            case FillPattern4.SmallGrid:
                return HatchStyle.SmallGrid;
            case FillPattern4.Cross:
                return HatchStyle.Cross;
            case FillPattern4.SmallCheckerBoard:
                return HatchStyle.SmallCheckerBoard;
            case FillPattern4.LargeCheckerBoard:
                return HatchStyle.LargeCheckerBoard;
            case FillPattern4.OutlinedDiamond:
                return HatchStyle.OutlinedDiamond;
            case FillPattern4.SolidDiamond:
                return HatchStyle.SolidDiamond;
            default:
                return HatchStyle.Cross;
        }
    }

    /// <summary>
    /// Unlisted print modes become DashDotDot, not Solid.
    /// </summary>
    internal static GradientStyle2 MapDashStyle(PrintMode mode)
    {
        switch (mode)
        {
            case PrintMode.Solid:
                return GradientStyle2.Solid;
            case PrintMode.Dash:
                return GradientStyle2.Dash;
            case PrintMode.Dot:
                return GradientStyle2.Dot;
            case PrintMode.DashDot:
                return GradientStyle2.DashDot;
            case PrintMode.DashDotDot:
                return GradientStyle2.DashDotDot;
            case PrintMode.Custom:
                return GradientStyle2.Custom;
            default:
                return GradientStyle2.DashDotDot;
        }
    }

    /// <summary>
    /// Maps a numeric direction 1 to 4 to a gradient corner. Any other value, including 0 or 5,
    /// becomes FromTopLeft like 1.
    /// </summary>
    internal static GradientDirection MapTabAlignment(int direction)
    {
        switch (direction)
        {
            case 1:
                return GradientDirection.FromTopLeft;
            case 2:
                return GradientDirection.FromTopRight;
            case 3:
                return GradientDirection.FromBottomLeft;
            case 4:
                return GradientDirection.FromBottomRight;
            default:
                return GradientDirection.FromTopLeft;
        }
    }

    /// <summary>
    /// Ten alignments map by name; an unlisted value becomes Top.
    /// </summary>
    internal static ShapeKind2 MapSmoothingMode(LineStyle3 alignment)
    {
        switch (alignment)
        {
            case LineStyle3.TopLeft:
                return ShapeKind2.TopLeft;
            case LineStyle3.Top:
                return ShapeKind2.Top;
            case LineStyle3.TopRight:
                return ShapeKind2.TopRight;
            case LineStyle3.Left:
                return ShapeKind2.Left;
            case LineStyle3.Center:
                return ShapeKind2.Center;
            case LineStyle3.Right:
                return ShapeKind2.Right;
            case LineStyle3.BottomLeft:
                return ShapeKind2.BottomLeft;
            case LineStyle3.Bottom:
                return ShapeKind2.Bottom;
            case LineStyle3.BottomRight:
                return ShapeKind2.BottomRight;
            case LineStyle3.Stretch:
                return ShapeKind2.Stretch;
            default:
                return ShapeKind2.Top;
        }
    }

    /// <summary>
    /// Unlisted flip values become Vertical.
    /// </summary>
    internal static FillStyle3 MapCompositingMode(BorderStyle7 flip)
    {
        switch (flip)
        {
            case BorderStyle7.None:
                return FillStyle3.None;
            case BorderStyle7.Horizontal:
                return FillStyle3.Horizontal;
            case BorderStyle7.Vertical:
                return FillStyle3.Vertical;
            case BorderStyle7.Both:
                return FillStyle3.Both;
            default:
                return FillStyle3.Vertical;
        }
    }

    /// <summary>
    /// Overload for AutoShape, reading arrow settings from the shape's line properties; the body
    /// matches the ChartTitleRecord overload.
    /// </summary>
    private static void ApplyArrows(GridItem shape, ShapeStyle style)
    {
        style.GetLine().SetBeginArrowType(MapArrowType(shape.GetLineProperties().Justification));
        style.GetLine().SetEndArrowWidth(MapArrowWidth(shape.GetLineProperties().Spacing));
        style.GetLine().SetBeginArrowLength(MapArrowLength(shape.GetLineProperties().Dash));
        style.GetLine().SetEndArrowType(MapArrowType(shape.GetLineProperties().Indent));
        style.GetLine().SetBeginArrowWidth(MapArrowWidth(shape.GetLineProperties().Scale));
        style.GetLine().SetEndArrowLength(MapArrowLength(shape.GetLineProperties().Cap));
    }

    /// <summary>
    /// Overload used for text boxes; it reads the same line-property fields as the GridItem
    /// overload.
    /// </summary>
    private static void ApplyArrows(ChartTitleRecord shape, ShapeStyle style)
    {
        style.GetLine().SetBeginArrowType(MapArrowType(shape.GetLineProperties().Justification));
        style.GetLine().SetEndArrowWidth(MapArrowWidth(shape.GetLineProperties().Spacing));
        style.GetLine().SetBeginArrowLength(MapArrowLength(shape.GetLineProperties().Dash));
        style.GetLine().SetEndArrowType(MapArrowType(shape.GetLineProperties().Indent));
        style.GetLine().SetBeginArrowWidth(MapArrowWidth(shape.GetLineProperties().Scale));
        style.GetLine().SetEndArrowLength(MapArrowLength(shape.GetLineProperties().Cap));
    }

    /// <summary>
    /// Collects the shape's adjust values into a new collection on the style, replacing any earlier
    /// one.
    /// </summary>
    private static void ApplyAdjustments(DrawingShape shape, ShapeStyle style)
    {
        style.Adjustments = new PresetCollection();
        DeviceConfig values = shape.GetAdjustValues();
        // Enum.GetValues lists the kinds in ascending numeric order, so the adjustments are added
        // in that order.
        foreach (PageSetupKind kind in Enum.GetValues(typeof(PageSetupKind)))
        {
            // A kind is kept only if the shape has a value for it and its number lies in the
            // constant range; each kept entry records its kind number and value.
            if (!values.HasChannel(kind))
                continue;
            if ((int)kind < FirstAdjustValue)
                continue;
            if ((int)kind > LastAdjustValue)
                continue;
            int value = values.ReadChannel(kind);
            ShapeAdjustment adjustment = new ShapeAdjustment();
            adjustment.SetIndex((int)kind);
            adjustment.SetValue(value);
            style.Adjustments.Items.Add(adjustment);
        }
    }

    /// <summary>
    /// Copies the rotation as an int. If the rotation has a fractional part, the cast drops it
    /// toward zero.
    /// </summary>
    private static void ApplyRotation(DrawingShape shape, ShapeStyle style)
    {
        style.SetRotation((int)shape.Rotation);
    }

    /// <summary>
    /// Copies blur, distance, direction, color, scale, visibility, alignment and preset from the
    /// shape's adapter into a new shadow object on every call.
    /// </summary>
    private static void ApplyShadow(DrawingShape shape, ShapeStyle style)
    {
        ViewAdapter source = shape.CreateAdapter();
        EffectSettings shadow = new EffectSettings();
        shadow.SetBlur(source.GetBlur());
        shadow.SetDistance(source.GetDistance());
        shadow.SetDirection(source.GetDirection());
        shadow.SetColor(source.GetColor());
        shadow.SetScale(source.GetScale());
        shadow.SetVisible(source.IsVisible());
        shadow.SetAlignment(MapShadowAlignment(source.GetAlignment()));
        shadow.SetPreset(MapShadowPreset(source.GetPreset()));
        style.SetShadow(shadow);
    }

    /// <summary>
    /// Seven alignments map by name; any other value, including ones past BottomLeft, becomes Top.
    /// </summary>
    private static AlignMode MapShadowAlignment(AlignModeSource alignment)
    {
        switch (alignment)
        {
            case AlignModeSource.TopLeft:
                return AlignMode.TopLeft;
            case AlignModeSource.Top:
                return AlignMode.Top;
            case AlignModeSource.TopRight:
                return AlignMode.TopRight;
            case AlignModeSource.Left:
                return AlignMode.Left;
            case AlignModeSource.Center:
                return AlignMode.Center;
            case AlignModeSource.Right:
                return AlignMode.Right;
            case AlignModeSource.BottomLeft:
                return AlignMode.BottomLeft;
            default:
                return AlignMode.Top;
        }
    }

    /// <summary>
    /// Passes the value through as a charset when it is between 136 and 175 inclusive or equal to
    /// 255; any other value, such as 0 or 200, becomes 145.
    /// </summary>
    private static FontCharset MapShadowPreset(CharsetSource preset)
    {
        int value = (int)preset;
        if ((value >= 136 && value <= 175) || value == 255)
            return (FontCharset)value;
        return (FontCharset)145;
    }

    /// <summary>
    /// Turns the shape's geometry paths into path elements with segments, keeping only stroked
    /// paths, and stores them as one group on the style.
    /// </summary>
    private static void ApplyPaths(DrawingShape shape, ShapeStyle style)
    {
        ArrayList paths = shape.GetGeometry().GetPaths();
        ShapeGroup group = new ShapeGroup();
        ArrayList elements = new ArrayList();
        // With no paths the style's paths are left as they were. If every path is unstroked, an
        // empty group is still stored.
        if (paths.Count == 0)
            return;
        foreach (ShapeInfo2 path in paths)
        {
            // Each stroked path keeps its own width and height, and each command becomes a segment
            // holding its mapped kind and point list.
            if (!path.IsStroked)
                continue;
            ArrayList segments = new ArrayList();
            PathElement element = new PathElement();
            ArrayList commands = path.GetCommands();
            foreach (PointPath command in commands)
            {
                ShapeData2 segment = new ShapeData2();
                segment.Shape = MapPathCommand(command.GetKind());
                segment.Items = command.GetPoints();
                segments.Add(segment);
            }
            element.SetSegments(segments);
            element.SetHeight(path.Height);
            element.SetWidth(path.Width);
            elements.Add(element);
        }
        group.SetPaths(elements);
        style.SetPaths(group);
    }

    /// <summary>
    /// Copies the values read from the shape's cursor into a new ShapeStyleValues, field by field,
    /// and stores it on the style. Only AutoShape calls this.
    /// </summary>
    private static void ApplyTextFormat(DrawingShape shape, ShapeStyle style)
    {
        ParameterAccessor source = shape.CreateCursor();
        ShapeStyleValues format = new ShapeStyleValues();
        format.Style = MapWrapStyle(source.GetMode());
        format.LineColor = source.GetHighlightColor();
        format.FillColor = source.GetShadowColor();
        format.IsVisible = source.IsEnabled();
        format.IsLocked = source.IsLocked();
        format.Rotation = source.GetWidthInches();
        format.Opacity = source.GetHeightInches();
        format.DashLength = source.GetTopInches();
        format.GapLength = source.GetBottomInches();
        format.Scale = source.GetScaleFactor();
        format.MarginRight = source.GetGain();
        format.MarginBottom = source.GetOffset();
        format.ShadowBlur = source.GetRatio();
        format.MarginLeft = source.GetMaximum();
        format.GlowRadius = source.GetMinimum();
        format.MarginTop = source.GetStep();
        format.ShadowOffsetX = source.GetMarginInches();
        format.ShadowOffsetY = source.GetOffsetInches();
        format.StrokeWidth = source.GetDepth();
        style.SetTextFormat(format);
    }

    /// <summary>
    /// The five drawing commands map by name; anything else becomes Close.
    /// </summary>
    private static LineStyle2 MapPathCommand(FontScript command)
    {
        switch (command)
        {
            case FontScript.MoveTo:
                return LineStyle2.MoveTo;
            case FontScript.LineTo:
                return LineStyle2.LineTo;
            case FontScript.ArcTo:
                return LineStyle2.ArcTo;
            case FontScript.QuadBezierTo:
                return LineStyle2.QuadBezierTo;
            case FontScript.CubicBezierTo:
                return LineStyle2.CubicBezierTo;
            default:
                return LineStyle2.Close;
        }
    }

    /// <summary>
    /// Unlisted wrap kinds become Square, the same as the explicit Square case.
    /// </summary>
    private static FillStyle2 MapWrapStyle(FrameKindSource wrap)
    {
        switch (wrap)
        {
            case FrameKindSource.None:
                return FillStyle2.None;
            case FrameKindSource.Square:
                return FillStyle2.Square;
            case FrameKindSource.Tight:
                return FillStyle2.Tight;
            case FrameKindSource.Through:
                return FillStyle2.Through;
            case FrameKindSource.TopAndBottom:
                return FillStyle2.TopAndBottom;
            case FrameKindSource.Inline:
                return FillStyle2.Inline;
            default:
                return FillStyle2.Square;
        }
    }
}
