/*
 * Copies formatting and geometry from one page onto the render context's shapes, text writers,
 * images and layouts, for either of two page kinds. RenderFrame picks the model path or the data
 * path from the document settings. Each path takes one page from a fresh PageEnumerator and sizes
 * the frame, the inner frame and the canvas. It then pushes fonts, fills, colours and images to
 * the writers, and finally walks the layout collection, pairing each layout with its entry through
 * a sorted-key search. RenderIfNeeded runs a lighter preload pass for deferred drawing. Many
 * coordinates are rescaled into a 4000-unit space, and each of the three page-reading methods
 * releases the page cache in a finally block once a page was obtained.
 */
using System.Drawing;

internal class LayerRenderer
{
    /// <summary>
    /// Chooses between the model and the data rendering path from the document settings; the
    /// drawContent flag is passed on to both.
    /// </summary>
    internal void RenderFrame(IRenderContext context, bool drawContent)
    {
        if (context.GetDocument().GetSettings().UsesPageModel())
        {
            RenderModelPage(context, drawContent);
            return;
        }
        RenderDataPage(context, drawContent);
    }

    private void RenderDataPage(IRenderContext context, bool drawContent)
    {
        // The enumerator is created per call and disposed when the using block ends, after the
        // finally block below has released the page cache.
        using (PageEnumerator enumerator = new PageEnumerator(null))
        {
            PageData page = null;
            try
            {
                // A null page means there is nothing to render; returning here leaves the context
                // untouched, and the finally block skips the release because page is still null.
                page = enumerator.NextDataPage(context);
                if (page == null)
                {
                    return;
                }
                Rectangle bounds = page.GetBounds();
                Rectangle frame = page.GetFrame().GetRectangle();
                // The frame shape's outer bounds follow the frame rectangle when the page uses a
                // frame and the full page bounds otherwise, while the inner bounds below are
                // always the frame rectangle, so without a frame the outer and inner boxes can
                // differ.
                if (page.UsesFrame())
                {
                    context.GetFrameShape().SetBounds(frame.X, frame.Y, frame.Width, frame.Height);
                }
                else
                {
                    context.GetFrameShape().SetBounds(bounds.X, bounds.Y, bounds.Width, bounds.Height);
                }
                context.GetFrameShape().SetInnerBounds(frame.X, frame.Y, frame.Width, frame.Height);
                Rectangle plotArea = page.GetPlotArea().GetArea().GetRectangle();
                Canvas canvas = context.GetCanvas();
                // The canvas takes the plot area rectangle as is, with no rescaling.
                canvas.SetBounds(plotArea.X, plotArea.Y, plotArea.Width, plotArea.Height);
                // Text formats and label images go to the four writers first; the StyleNode passes
                // that follow write font, fill, rotation and colour to the same writers
                // afterwards.
                ApplyPageFormat(context, page);
                ApplyFormat(context.GetTitleWriter(), (StyleNode)page.GetTitle());
                // Primary and secondary writers get the three-argument overload, which also
                // handles pattern and axis directions; title and subtitle use the two-argument
                // form, which only copies properties each writer reports having.
                ApplyFormat(context.GetPrimaryWriter(), page.GetPrimaryStyle(), page.HasAutoStyle());
                ApplyFormat(context.GetSubtitleWriter(), (StyleNode)page.GetSubtitle());
                ApplyFormat(context.GetSecondaryWriter(), page.GetSecondaryStyle(), page.HasAutoStyle());
                ImageFormat image = context.GetImageFormat();
                if (image != null)
                {
                    // A linked image takes its source path from the page only when that path is
                    // non-empty; otherwise the image keeps whatever source it already had.
                    if (image.IsLinked() && page.GetImageSource().GetPath() != "")
                    {
                        image.SetSource(page.GetImageSource().GetPath());
                    }
                    // Crop and placement are applied only once the image has a non-empty source;
                    // unlike the per-label images in ApplyFormat(ContentWriter, TextPart), the
                    // page-level crop rectangle is used without rescaling.
                    if (image.GetSource() != null && image.GetSource() != "")
                    {
                        Rectangle crop = page.GetImageArea().GetPlacement().GetCropRectangle();
                        image.SetCrop(crop.X, crop.Y, crop.Width, crop.Height);
                        Rectangle placement = page.GetImageArea().GetPlacement().GetRectangle();
                        image.SetBounds(placement.X, placement.Y, placement.Width, placement.Height);
                        ((ShapeFormat)image).SetLeft(placement.X);
                        ((ShapeFormat)image).SetTop(placement.Y);
                    }
                }
                // Layout formatting runs last, after all writers are set, pairing each layout with
                // a data entry through FindEntry.
                ApplyFormat(context.GetLayout(), page.GetEntries());
            }
            finally
            {
                // Runs on a normal return, on the early return and on exceptions, so a page
                // obtained from the enumerator has its cache released whenever one exists.
                if (page != null && page.GetCache() != null)
                {
                    page.GetCache().Release();
                }
            }
        }
    }

    /// <summary>
    /// Pushes each of the four text parts to its matching writer: primary label, secondary label,
    /// title and subtitle.
    /// </summary>
    private void ApplyPageFormat(IRenderContext context, PageData page)
    {
        ApplyFormat(context.GetPrimaryWriter(), page.GetPrimaryLabel());
        ApplyFormat(context.GetSecondaryWriter(), page.GetSecondaryLabel());
        ApplyFormat(context.GetTitleWriter(), page.GetTitle());
        ApplyFormat(context.GetSubtitleWriter(), page.GetSubtitle());
    }

    /// <summary>
    /// The text format is always converted and set; the image step is skipped when the writer has
    /// no image format.
    /// </summary>
    private void ApplyFormat(ContentWriter writer, TextPart part)
    {
        writer.Set(TextConverter2.Convert(part.GetTextFormat()));
        ImageFormat image = writer.GetImageFormat();
        if (image == null)
        {
            return;
        }
        if (image.IsLinked() && part.GetImageSource().GetPath() != "")
        {
            image.SetSource(part.GetImageSource().GetPath());
        }
        if (image.GetSource() != null && image.GetSource() != "")
        {
            Rectangle crop = part.GetImageArea().GetPlacement().Crop;
            // Crop values are rescaled by 4000 over the part's scale with integer division, which
            // truncates: a crop X of 2 with scale width 3 gives 8000 / 3 = 2666, where
            // ScaleRectangle would round to 2667. A zero scale width or height throws
            // DivideByZeroException here.
            crop.X = crop.X * 4000 / part.GetScale().GetWidth();
            crop.Y = crop.Y * 4000 / part.GetScale().GetHeight();
            crop.Width = crop.Width * 4000 / part.GetScale().GetWidth();
            crop.Height = crop.Height * 4000 / part.GetScale().GetHeight();
            image.SetCrop(crop.X, crop.Y, crop.Width, crop.Height);
            // Placement bounds are not rescaled; left and top are also written through the
            // ShapeFormat view, repeating the placement's X and Y.
            Rectangle placement = part.GetImageArea().GetPlacement().GetRectangle();
            image.SetBounds(placement.X, placement.Y, placement.Width, placement.Height);
            ((ShapeFormat)image).SetLeft(placement.X);
            ((ShapeFormat)image).SetTop(placement.Y);
        }
    }

    /// <summary>
    /// Same frame, canvas and writer setup as the data path, plus line metrics, per-label images
    /// and the model's full shape and layout formatting at the end.
    /// </summary>
    private void RenderModelPage(IRenderContext context, bool drawContent)
    {
        using (PageEnumerator enumerator = new PageEnumerator(null))
        {
            PageModel model = null;
            try
            {
                // A null model returns early without changing anything in the context.
                model = enumerator.NextModelPage(context);
                if (model == null)
                {
                    return;
                }
                Rectangle bounds = model.GetBounds();
                Rectangle frame = model.GetFrame().GetRectangle();
                if (model.UsesFrame())
                {
                    context.GetFrameShape().SetBounds(frame.X, frame.Y, frame.Width, frame.Height);
                }
                else
                {
                    context.GetFrameShape().SetBounds(bounds.X, bounds.Y, bounds.Width, bounds.Height);
                }
                context.GetFrameShape().SetInnerBounds(frame.X, frame.Y, frame.Width, frame.Height);
                Rectangle plotArea = model.GetPlotArea().GetArea().GetRectangle();
                Canvas canvas = context.GetCanvas();
                canvas.SetBounds(plotArea.X, plotArea.Y, plotArea.Width, plotArea.Height);
                ApplyFormat(context.GetTitleWriter(), (StyleNode)model.GetTitle());
                ApplyFormat(context.GetPrimaryWriter(), model.GetPrimaryStyle(), model.HasAutoStyle());
                ApplyFormat(context.GetSubtitleWriter(), (StyleNode)model.GetSubtitle());
                ApplyFormat(context.GetSecondaryWriter(), model.GetSecondaryStyle(), model.HasAutoStyle());
                // Line metrics are written only when the model uses a frame; see WriteLineMetrics.
                WriteLineMetrics(context, model);
                ImageFormat image = context.GetImageFormat();
                if (image != null)
                {
                    if (image.IsLinked() && model.GetImageSource().GetPath() != "")
                    {
                        image.SetSource(model.GetImageSource().GetPath());
                    }
                    // Only crop and bounds are set here; the ShapeFormat left and top written on
                    // the data path are not set.
                    if (image.GetSource() != null && image.GetSource() != "")
                    {
                        Rectangle crop = model.GetImageArea().GetPlacement().GetCropRectangle();
                        image.SetCrop(crop.X, crop.Y, crop.Width, crop.Height);
                        Rectangle placement = model.GetImageArea().GetPlacement().GetRectangle();
                        image.SetBounds(placement.X, placement.Y, placement.Width, placement.Height);
                    }
                }
                // ApplyImage repeats the label-image step of ApplyFormat(ContentWriter, TextPart)
                // for each of the four writers, without setting a text format.
                ApplyImage(context.GetPrimaryWriter(), model.GetPrimaryLabel());
                ApplyImage(context.GetSecondaryWriter(), model.GetSecondaryLabel());
                ApplyImage(context.GetTitleWriter(), model.GetTitle());
                ApplyImage(context.GetSubtitleWriter(), model.GetSubtitle());
                // Shape, text-element and layout formatting come last; this overload returns at
                // once for a null model, which cannot reach here after the check above.
                ApplyPageFormat(context, model);
            }
            finally
            {
                if (model != null && model.GetCache() != null)
                {
                    model.GetCache().Release();
                }
            }
        }
    }

    /// <summary>
    /// Handles crop and placement the same way as the TextPart overload, with integer-truncated
    /// rescaling of the crop by 4000 over the element's scale, but does not set the ShapeFormat
    /// left and top. For example, a crop width of 600 at scale width 1200 gives 2000.
    /// </summary>
    private void ApplyImage(ContentWriter writer, TextElement element)
    {
        ImageFormat image = writer.GetImageFormat();
        if (image == null)
        {
            return;
        }
        if (image.IsLinked() && element.GetImageSource().GetPath() != "")
        {
            image.SetSource(element.GetImageSource().GetPath());
        }
        if (image.GetSource() != null && image.GetSource() != "")
        {
            Rectangle crop = element.GetImageArea().GetPlacement().Crop;
            crop.X = crop.X * 4000 / element.GetScale().GetWidth();
            crop.Y = crop.Y * 4000 / element.GetScale().GetHeight();
            crop.Width = crop.Width * 4000 / element.GetScale().GetWidth();
            crop.Height = crop.Height * 4000 / element.GetScale().GetHeight();
            image.SetCrop(crop.X, crop.Y, crop.Width, crop.Height);
            Rectangle placement = element.GetImageArea().GetPlacement().GetRectangle();
            image.SetBounds(placement.X, placement.Y, placement.Width, placement.Height);
        }
    }

    /// <summary>
    /// A pattern is copied only when the writer has a pattern and either its fill mode is 0 or the
    /// style kind is Automatic; for kind None the axis directions and depth are left alone, while
    /// font, fill, rotation and colour are always copied.
    /// </summary>
    private void ApplyFormat(ContentWriter writer, StyleNode style, bool autoStyle)
    {
        if (writer.GetFillMode() == 0 || style.GetKind() == NodeKind.Automatic)
        {
            if (writer.HasPattern())
            {
                writer.Set(style.GetPattern());
            }
        }
        writer.Set(style.GetFont());
        writer.Set((object)style.GetFill());
        if (style.GetKind() != NodeKind.None)
        {
            // Vertical mode feeds the orientation and horizontal mode the direction, each mapped
            // through ToAxisDirection, so any mode other than Forward or Backward becomes Default.
            writer.SetOrientation(ToAxisDirection(style.GetVerticalMode()));
            writer.SetDirection(ToAxisDirection(style.GetHorizontalMode()));
        }
        writer.SetOrientation(style.GetRotation());
        writer.SetColor((object)style.GetColor());
        if (style.GetKind() != NodeKind.None)
        {
            writer.Set(ToAxisDirection(style.GetDepthMode()));
        }
    }

    /// <summary>
    /// Visibility is always copied; font, fill, rotation and colour are each copied only when the
    /// writer reports having that property.
    /// </summary>
    private void ApplyFormat(ContentWriter writer, StyleNode style)
    {
        writer.SetVisible(style.GetVisibility());
        if (writer.HasFont())
        {
            writer.Set(style.GetFont());
        }
        if (writer.HasFill())
        {
            writer.Set((object)style.GetFill());
        }
        if (writer.HasRotation())
        {
            writer.SetOrientation(style.GetRotation());
        }
        if (writer.HasColor())
        {
            writer.SetColor((object)style.GetColor());
        }
    }

    /// <summary>
    /// Tries the position equal to the requested index first: if the item stored there carries that
    /// index, it is returned directly; otherwise a sort-key search over the whole range follows. An
    /// index at or past Count returns null without searching.
    /// </summary>
    private ItemEntry FindItem(LabelCollection items, int index)
    {
        if (index >= items.Count)
        {
            return null;
        }
        ItemEntry item = items.GetItem(index);
        if (item.GetIndex() != index)
        {
            return FindItem(items, index, 0, items.Count - 1);
        }
        return item;
    }

    /// <summary>
    /// Bisects over the range from low to high, assuming sort keys ascend with position; ranges of
    /// one or two items are compared directly. Trace with keys 0, 2, 5, 7, 9 and index 7: low 0 and
    /// high 4 give key 7 between 0 and 9, the middle item 2 has key 5, 7 is greater, so the search
    /// recurses on 3..3, whose single key 7 matches.
    /// </summary>
    private ItemEntry FindItem(LabelCollection items, int index, int low, int high)
    {
        switch (high - low)
        {
            case 0:
                {
                    ItemEntry only = items.GetItem(low);
                    if (index != only.GetSortKey())
                    {
                        return null;
                    }
                    return only;
                }
            case 1:
                {
                    ItemEntry first = items.GetItem(low);
                    ItemEntry last = items.GetItem(high);
                    if (index == first.GetSortKey())
                    {
                        return first;
                    }
                    if (index != last.GetSortKey())
                    {
                        return null;
                    }
                    return last;
                }
        }
        ItemEntry lowItem = items.GetItem(low);
        ItemEntry highItem = items.GetItem(high);
        // A key above the high end cannot be in range; an exact hit on the high end returns at
        // once.
        if (index > highItem.GetSortKey())
        {
            return null;
        }
        if (index == highItem.GetSortKey())
        {
            return highItem;
        }
        // When the key lies strictly between both ends, the middle item decides the half. The next
        // range skips both the middle and the end already compared, hence high - 1 or low + 1, and
        // a half that would be empty returns null.
        if (index > lowItem.GetSortKey() && index < highItem.GetSortKey())
        {
            int middle = (high + low) / 2;
            ItemEntry middleItem = items.GetItem(middle);
            if (index > middleItem.GetSortKey())
            {
                if (high - middle != 1)
                {
                    return FindItem(items, index, middle + 1, high - 1);
                }
                return null;
            }
            if (index == middleItem.GetSortKey())
            {
                return middleItem;
            }
            if (middle - low != 1)
            {
                return FindItem(items, index, low + 1, middle - 1);
            }
            return null;
        }
        // Here index is at or below the low key, so only an exact match at low can succeed.
        if (index != lowItem.GetSortKey())
        {
            return null;
        }
        return lowItem;
    }

    /// <summary>
    /// Maps each coordinate into 4000 units across the scale's width or height, rounding by adding
    /// 0.5 before the int cast: X 2 with width 3 gives 2666.67 + 0.5, cast to 2667. The cast
    /// truncates toward zero, so a negative -0.8 becomes -0.3 and then 0.
    /// </summary>
    private Rectangle ScaleRectangle(Rectangle rectangle, ScaleInfo scale)
    {
        Rectangle result = Rectangle.Empty;
        result.X = (int)(rectangle.X * 4000f / scale.GetWidth() + 0.5);
        result.Y = (int)(rectangle.Y * 4000f / scale.GetHeight() + 0.5);
        result.Width = (int)(rectangle.Width * 4000f / scale.GetWidth() + 0.5);
        result.Height = (int)(rectangle.Height * 4000f / scale.GetHeight() + 0.5);
        return result;
    }

    /// <summary>
    /// Converts the model's line geometry into the 4000-unit space, using the model width for
    /// horizontal values and the model height for vertical ones, and rounding as ScaleRectangle
    /// does. Nothing is written when the model has no frame.
    /// </summary>
    private void WriteLineMetrics(IRenderContext context, PageModel model)
    {
        if (!model.UsesFrame())
        {
            return;
        }
        LineWriter lineWriter = context.GetLineWriter();
        LineInfo line = model.GetLineInfo();
        lineWriter.SetStart((int)(line.GetStart() * 4000f / model.GetWidth() + 0.5));
        // Top is the centre minus half the thickness: centre 100, thickness 20 and height 2000
        // give (100 - 10) * 4000 / 2000 = 180, plus 0.5, cast to 180.
        lineWriter.SetTop((int)((line.GetCenter() - line.GetThickness() / 2f) * 4000f / model.GetHeight() + 0.5));
        lineWriter.SetEnd((int)(line.GetEnd() * 4000f / model.GetWidth() + 0.5));
        lineWriter.SetThickness((int)(line.GetThickness() * 4000f / model.GetHeight() + 0.5));
        // Spacing is scaled by the width, like start and end.
        lineWriter.SetSpacing((int)(line.GetSpacing() * 4000f / model.GetWidth() + 0.5));
    }

    /// <summary>
    /// Forward and Backward map to their matching direction; every other mode maps to Default.
    /// </summary>
    private AxisDirection ToAxisDirection(AxisMode mode)
    {
        switch (mode)
        {
            case AxisMode.Forward:
                return AxisDirection.Forward;
            case AxisMode.Backward:
                return AxisDirection.Backward;
        }
        return AxisDirection.Default;
    }

    /// <summary>
    /// Only deferred drawing runs the preload pass; every other draw mode goes to SkipRender.
    /// </summary>
    internal void RenderIfNeeded(IRenderContext context)
    {
        if (context.GetDrawMode() == DrawMode.Deferred)
        {
            PrepareModelPage(context);
            return;
        }
        SkipRender(context);
    }

    private void PrepareModelPage(IRenderContext context)
    {
        using (PageEnumerator enumerator = new PageEnumerator(null))
        {
            // Preload is set before NextModelPage is called, so it is in effect for that call.
            enumerator.Preload = true;
            PageModel model = null;
            try
            {
                model = enumerator.NextModelPage(context);
                // ApplyPageFormat is called before the null check because it returns at once for a
                // null model.
                ApplyPageFormat(context, model);
                // Only a model with a background and an unfilled frame resets the background
                // image: its source is set to an empty string and its bounds to zero. The frame
                // shape then gets the model bounds as its outer box and the frame rectangle as its
                // inner box.
                if (model != null && !model.GetFrame().IsFilled() && model.HasBackground())
                {
                    context.GetBackgroundFormat().SetSource("");
                    context.GetBackgroundFormat().SetBounds(0, 0, 0, 0);
                    Rectangle rectangle = model.GetBounds();
                    context.GetFrameShape().SetBounds(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
                    rectangle = model.GetFrame().GetRectangle();
                    context.GetFrameShape().SetInnerBounds(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
                }
            }
            finally
            {
                if (model != null && model.GetCache() != null)
                {
                    model.GetCache().Release();
                }
            }
        }
    }

    /// <summary>
    /// Formats the plot, frame and canvas shapes from their cells, the background image only when
    /// the context has an image format, then the four text writers and the layouts. The line and
    /// marker writers are formatted only when the context's shape kind has a fill, and that test is
    /// computed before any formatting starts.
    /// </summary>
    private void ApplyPageFormat(IRenderContext context, PageModel model)
    {
        if (model == null)
        {
            return;
        }
        bool hasFill = ShapeHelper.HasFill(context.GetShapeKind());
        ApplyFormat((ShapeFormat)context.GetPlotShape(), model.GetPlotFrame(), context);
        ApplyFormat((ShapeFormat)context.GetFrameShape(), model.GetFrame(), context);
        ApplyFormat((ShapeFormat)context.GetCanvas(), model.GetPlotArea().GetArea(), context);
        if (context.GetImageFormat() != null)
        {
            ApplyFormat((ShapeFormat)context.GetBackgroundFormat(), model.GetImageArea().GetPlacement(), context);
        }
        ApplyFormat(context.GetPrimaryWriter(), model.GetPrimaryLabel());
        ApplyFormat(context.GetSecondaryWriter(), model.GetSecondaryLabel());
        ApplyFormat(context.GetTitleWriter(), model.GetTitle());
        ApplyFormat(context.GetSubtitleWriter(), model.GetSubtitle());
        ApplyFormat(context.GetLayout(), model.GetLabels(), model);
        if (!hasFill)
        {
            return;
        }
        // The frame fill was already applied above while its style was still None; promoting it to
        // Solid afterwards makes any later call to the fill overloads on this sink return without
        // changes.
        if (context.GetFrameShape().GetFill().GetFillStyle() == FillStyle.None)
        {
            context.GetFrameShape().GetFill().SetFillStyle(FillStyle.Solid);
        }
        // Major lines feed the line writer and minor lines the marker writer, each as fill and
        // then line.
        ApplyFormat((ColorSink)context.GetLineWriter(), model.GetMajorLines().GetFill());
        ApplyFormat(context.GetLineWriter().GetLine(), model.GetMajorLines().GetLine(), context);
        ApplyFormat((ColorSink)context.GetMarkerWriter(), model.GetMinorLines().GetFill());
        ApplyFormat(context.GetMarkerWriter().GetLine(), model.GetMinorLines().GetLine(), context);
    }

    /// <summary>
    /// Applies a cell's fill and line to a shape, each through the guarded overloads below.
    /// </summary>
    private void ApplyFormat(ShapeFormat shape, CellData data, IRenderContext context)
    {
        ApplyFormat(shape.GetFill(), data.GetFill());
        ApplyFormat(shape.GetLine(), data.GetLine(), context);
    }

    /// <summary>
    /// Acts only on a sink whose fill style is still None. For gradient, pattern, picture, texture
    /// and tile fills, and for an empty colour, the source fill is marked hidden and the sink is
    /// left unchanged; any other kind with a colour copies that colour to the sink.
    /// </summary>
    private void ApplyFormat(ColorSink sink, FillSource fill)
    {
        if (sink.GetFillStyle() != FillStyle.None)
        {
            return;
        }
        switch (fill.GetKind())
        {
            case FillKind.Gradient:
            case FillKind.Pattern:
            case FillKind.Picture:
            case FillKind.Texture:
            case FillKind.Tile:
                fill.SetVisibility(Visibility.Hidden);
                return;
        }
        Color color = fill.GetColor();
        if (color.IsEmpty)
        {
            fill.SetVisibility(Visibility.Hidden);
            return;
        }
        sink.SetColor(fill.GetColor());
    }

    /// <summary>
    /// Runs only while the writer's anchor mode is 0; an empty source colour sets the anchor mode
    /// to Hidden and stops. Otherwise the colour is copied, and so is the width unless the writer
    /// has a fixed width or the source width is 0. The width is scaled by 72 over the document
    /// resolution, so a width of 4 at 96 becomes 3.
    /// </summary>
    private void ApplyFormat(TextWriter writer, TextSource source, IRenderContext context)
    {
        if (writer.GetAnchorMode() != 0)
        {
            return;
        }
        Color color = source.GetColor();
        if (color.IsEmpty)
        {
            writer.SetAnchorMode(AnchorMode.Hidden);
            return;
        }
        writer.SetColor(source.GetColor());
        if (writer.HasFixedWidth())
        {
            return;
        }
        if (source.GetWidth().GetValue() == 0d)
        {
            return;
        }
        writer.SetWidth(source.GetWidth().GetValue() * 72d / context.GetDocument().GetResolution());
    }

    /// <summary>
    /// Converts and sets the text format only while the writer's text mode is 0; fill and line go
    /// through their own guarded overloads, and the line step reads the resolution from the
    /// writer's own context.
    /// </summary>
    private void ApplyFormat(SeriesWriter writer, FrameSource source)
    {
        if (writer.GetTextMode() == 0)
        {
            writer.SetTextFormat(TextConverter2.Convert(source.GetTextFormat()));
        }
        ApplyFormat(writer.GetFill(), source.GetFill());
        ApplyFormat(writer.GetLine(), source.GetLine(), writer.GetContext());
    }

    /// <summary>
    /// Elements without a format are skipped entirely. Image and marker shapes are formatted from
    /// their placements and then promoted from fill style None to Solid; the text line follows, and
    /// the element's border is applied to both the writer's border and its outline.
    /// </summary>
    private void ApplyFormat(ContentWriter writer, TextElement element)
    {
        if (!element.HasFormat())
        {
            return;
        }
        if (writer.GetImageFormat() != null)
        {
            ApplyFormat((ShapeFormat)writer.GetImageShape(), element.GetImageArea().GetPlacement(), writer.GetContext());
            if (writer.GetImageShape().GetFill().GetFillStyle() == FillStyle.None)
            {
                writer.GetImageShape().GetFill().SetFillStyle(FillStyle.Solid);
            }
        }
        if (writer.GetMarker() != null)
        {
            ApplyFormat((ShapeFormat)writer.GetMarkerShape(), element.GetMarkerArea().GetPlacement(), writer.GetContext());
            if (writer.GetMarkerShape().GetFill().GetFillStyle() == FillStyle.None)
            {
                writer.GetMarkerShape().GetFill().SetFillStyle(FillStyle.Solid);
            }
        }
        ApplyFormat(writer.GetTextLine(), element.GetTextLine(), writer.GetContext());
        ApplyFormat(writer.GetBorder(), element.GetBorder(), writer.GetContext());
        ApplyFormat(writer.GetOutline(), element.GetBorder(), writer.GetContext());
    }

    /// <summary>
    /// For each layout, finds the label entry whose key matches the layout's index and skips
    /// layouts that have none. Series-level fill, line and text apply only to shape kinds that are
    /// not point-styled. Per-label shapes are formatted when they carry any custom part or the kind
    /// is point-styled, so point-styled layouts are styled per label rather than per series.
    /// </summary>
    private void ApplyFormat(LayoutCollection layouts, LabelCollection labels, PageModel model)
    {
        for (int i = 0; i < layouts.Count; i++)
        {
            LayoutSource layout = layouts.GetLayout(i);
            ItemEntry entry = FindItem(labels, layout.GetIndex());
            if (entry == null)
            {
                continue;
            }
            layout.SetMode(entry.GetMode());
            if (!ShapeHelper.IsPointStyled(layout.GetShapeKind()))
            {
                ApplyFormat(layout.GetFill(), entry.GetFill());
                ApplyFormat(layout.GetLine(), entry.GetLine(), layouts.GetContext());
                ApplyFormat(layout.GetTextFormat(), entry.GetTextSource());
            }
            // Labels and shapes are paired by position j; a missing label or shape skips only that
            // pair.
            for (int j = 0; j < entry.GetLabels().Count; j++)
            {
                LabelItem label = entry.GetLabelList().GetLabel(j);
                LabelShape shape = layout.GetShapes().GetShape(j);
                if (shape == null || label == null)
                {
                    continue;
                }
                shape.SetManualLayout(label.GetManualLayout());
                shape.SetImageSource(label.GetImageSource());
                // Layout rectangles are scaled into 4000 units by the entry's scale and truncated
                // by the int cast rather than rounded: X 250 at scale width 1000 gives 1000.
                float x = label.GetLayoutRectangle().X * 4000f / entry.GetScale().GetWidth();
                float y = label.GetLayoutRectangle().Y * 4000f / entry.GetScale().GetHeight();
                float width = label.GetLayoutRectangle().Width * 4000f / entry.GetScale().GetWidth();
                float height = label.GetLayoutRectangle().Height * 4000f / entry.GetScale().GetHeight();
                shape.SetPosition((int)x, (int)y);
                shape.SetSize((int)width, (int)height);
                if (shape.GetCustomFill() != null || shape.GetCustomLine() != null || shape.GetCustomText() != null || ShapeHelper.IsPointStyled(layout.GetShapeKind()))
                {
                    ApplyFormat(shape.GetFill(), label.GetFill());
                    ApplyFormat(shape.GetLine(), label.GetLine(), layouts.GetContext());
                    ApplyFormat(shape.GetTextFormat(), label.GetTextFormat());
                }
                // Labels whose layout is hidden keep their position and size but get no image crop
                // or bounds.
                if (!label.GetLayout().IsVisible())
                {
                    continue;
                }
                Rectangle crop = label.GetLayout().GetArea().Crop;
                // The crop is widened by LabelMargin on both sides vertically and, for horizontal
                // layouts, horizontally too: Y 100 and height 50 become Y 100 - LabelMargin and
                // height 50 + 2 * LabelMargin.
                if (label.GetLayout().IsHorizontal())
                {
                    crop.X -= LayoutConstants.LabelMargin;
                    crop.Width += 2 * LayoutConstants.LabelMargin;
                }
                crop.Y -= LayoutConstants.LabelMargin;
                crop.Height += 2 * LayoutConstants.LabelMargin;
                // Unlike the position above, crop and frame are scaled by the model itself and
                // rounded through ScaleRectangle.
                Rectangle scaledCrop = ScaleRectangle(crop, (ScaleInfo)model);
                shape.GetImageFormat().SetCrop(scaledCrop.X, scaledCrop.Y, scaledCrop.Width, scaledCrop.Height);
                Rectangle frame = label.GetLayout().GetArea().Frame;
                Rectangle scaledFrame = ScaleRectangle(frame, (ScaleInfo)model);
                shape.GetImageFormat().SetBounds(scaledFrame.X, scaledFrame.Y, scaledFrame.Width, scaledFrame.Height);
            }
            // Border k takes its line from cell k; a null cell leaves that border unchanged.
            for (int k = 0; k < layout.GetBorders().Count; k++)
            {
                BorderItem border = layout.GetBorders().GetBorder(k);
                CellItem cell = entry.GetCells().GetCell(k);
                if (cell == null)
                {
                    continue;
                }
                ApplyFormat((TextWriter)border, cell.GetLineSource(), layouts.GetContext());
            }
        }
    }

    private void SkipRender(IRenderContext context)
    {
    }

    /// <summary>
    /// Applies a border source's fill and line to a shape through the guarded overloads.
    /// </summary>
    private void ApplyFormat(ShapeFormat shape, BorderSource source, IRenderContext context)
    {
        ApplyFormat(shape.GetFill(), source.GetFill());
        ApplyFormat(shape.GetLine(), source.GetLine(), context);
    }

    /// <summary>
    /// Like the FillSource overload but with no fill-kind check: a sink whose style is None gets
    /// the colour when it is not empty; otherwise the source fill is marked hidden.
    /// </summary>
    private void ApplyFormat(ColorSink sink, FillSettings fill)
    {
        if (sink.GetFillStyle() != FillStyle.None)
        {
            return;
        }
        Color color = fill.GetColor();
        if (!color.IsEmpty)
        {
            sink.SetColor(fill.GetColor());
            return;
        }
        fill.SetVisibility(Visibility.Hidden);
    }

    /// <summary>
    /// Follows the same rules as the TextSource overload: active only while the anchor mode is 0,
    /// hidden on an empty colour, and the width is scaled by 72 over the document resolution unless
    /// fixed or 0.
    /// </summary>
    private void ApplyFormat(TextWriter writer, LineSource source, IRenderContext context)
    {
        if (writer.GetAnchorMode() != 0)
        {
            return;
        }
        Color color = source.GetColor();
        if (color.IsEmpty)
        {
            writer.SetAnchorMode(AnchorMode.Hidden);
            return;
        }
        writer.SetColor(source.GetColor());
        if (writer.HasFixedWidth())
        {
            return;
        }
        if (source.GetWidth().GetValue() == 0d)
        {
            return;
        }
        writer.SetWidth(source.GetWidth().GetValue() * 72d / context.GetDocument().GetResolution());
    }

    /// <summary>
    /// Same as the FrameSource overload, taking its text format, fill and line from a visual
    /// source.
    /// </summary>
    private void ApplyFormat(SeriesWriter writer, VisualSource source)
    {
        if (writer.GetTextMode() == 0)
        {
            writer.SetTextFormat(TextConverter2.Convert(source.GetTextFormat()));
        }
        ApplyFormat(writer.GetFill(), source.GetFill());
        ApplyFormat(writer.GetLine(), source.GetLine(), writer.GetContext());
    }

    /// <summary>
    /// Data-page counterpart of the label-collection overload: series-level fill, line and text are
    /// always applied, and styles are paired with shapes by position. Shapes are styled per item
    /// only when they carry a custom fill, line or text, and no crop, image bounds or border
    /// formatting happens here.
    /// </summary>
    private void ApplyFormat(LayoutCollection layouts, EntryCollection entries)
    {
        for (int i = 0; i < layouts.Count; i++)
        {
            LayoutSource layout = layouts.GetLayout(i);
            EntryData entry = FindEntry(entries, layout.GetIndex());
            if (entry == null)
            {
                continue;
            }
            layout.SetMode(entry.GetMode());
            ApplyFormat(layout.GetFill(), entry.GetFill());
            ApplyFormat(layout.GetLine(), entry.GetLine(), layouts.GetContext());
            ApplyFormat(layout.GetTextFormat(), entry.GetTextSource());
            for (int j = 0; j < entry.GetStyles().Count; j++)
            {
                SheetStyle style = entry.GetStyles().GetStyle(j);
                LabelShape shape = layout.GetShapes().GetShape(j);
                if (shape == null || style == null)
                {
                    continue;
                }
                shape.SetManualLayout(style.GetManualLayout());
                shape.SetImageSource(style.GetImageSource());
                // Scaled and truncated as in the label-collection overload.
                float x = style.GetLayoutRectangle().X * 4000f / entry.GetScale().GetWidth();
                float y = style.GetLayoutRectangle().Y * 4000f / entry.GetScale().GetHeight();
                float width = style.GetLayoutRectangle().Width * 4000f / entry.GetScale().GetWidth();
                float height = style.GetLayoutRectangle().Height * 4000f / entry.GetScale().GetHeight();
                shape.SetPosition((int)x, (int)y);
                shape.SetSize((int)width, (int)height);
                if (shape.GetCustomFill() != null || shape.GetCustomLine() != null || shape.GetCustomText() != null)
                {
                    ApplyFormat(shape.GetFill(), style.GetFill());
                    ApplyFormat(shape.GetLine(), style.GetLine(), layouts.GetContext());
                    ApplyFormat(shape.GetTextFormat(), style.GetTextFormat());
                }
            }
        }
    }

    /// <summary>
    /// Uses the same direct-position check and fallback search as FindItem, over entries.
    /// </summary>
    private EntryData FindEntry(EntryCollection entries, int index)
    {
        if (index >= entries.Count)
        {
            return null;
        }
        EntryData entry = entries.GetEntry(index);
        if (entry.GetIndex() != index)
        {
            return FindEntry(entries, index, 0, entries.Count - 1);
        }
        return entry;
    }

    /// <summary>
    /// Uses the same bisection as the FindItem search, relying on entry sort keys ascending with
    /// position. With keys 1, 4, 6 and index 4, the three-item range skips the direct cases, the
    /// middle entry at position 1 has key 4, and it is returned.
    /// </summary>
    private EntryData FindEntry(EntryCollection entries, int index, int low, int high)
    {
        switch (high - low)
        {
            case 0:
                {
                    EntryData only = entries.GetEntry(low);
                    if (index != only.GetSortKey())
                    {
                        return null;
                    }
                    return only;
                }
            case 1:
                {
                    EntryData first = entries.GetEntry(low);
                    EntryData last = entries.GetEntry(high);
                    if (index == first.GetSortKey())
                    {
                        return first;
                    }
                    if (index != last.GetSortKey())
                    {
                        return null;
                    }
                    return last;
                }
        }
        EntryData lowEntry = entries.GetEntry(low);
        EntryData highEntry = entries.GetEntry(high);
        if (index > highEntry.GetSortKey())
        {
            return null;
        }
        if (index == highEntry.GetSortKey())
        {
            return highEntry;
        }
        if (index > lowEntry.GetSortKey() && index < highEntry.GetSortKey())
        {
            int middle = (high + low) / 2;
            EntryData middleEntry = entries.GetEntry(middle);
            if (index > middleEntry.GetSortKey())
            {
                if (high - middle != 1)
                {
                    return FindEntry(entries, index, middle + 1, high - 1);
                }
                return null;
            }
            if (index == middleEntry.GetSortKey())
            {
                return middleEntry;
            }
            if (middle - low != 1)
            {
                return FindEntry(entries, index, low + 1, middle - 1);
            }
            return null;
        }
        if (index != lowEntry.GetSortKey())
        {
            return null;
        }
        return lowEntry;
    }
}
