/*
 * Walks a group's child shapes and writes each into a `Container2`, choosing the conversion by the
 * child's runtime type and recursing into nested groups with the same container, resolver, fonts
 * and styles. `ConvertShapes` serves master slides with a shorter list of types.
 * `ConvertShapeTree` serves ordinary slides: it also adds images from picture placeholders on the
 * layout slide, and it handles tables, connectors and charts. Charts go to `ConvertShapeFill`,
 * which draws them into a bitmap. That bitmap is stored through the resolver and placed as a
 * picture whose fill, line, rotation and hidden settings are copied from the chart.
 */
using Spire.Presentation;
using Spire.Presentation.Converter.Entity;
using Spire.Presentation.Drawing;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;

internal sealed partial class PresentationLoader
{
    /// <summary>
    /// The type tests are separate `if` statements, not `else if`. A child that passes more than
    /// one test is converted by each matching branch.
    /// </summary>
    private void ConvertShapes(MasterSlide master, GroupShape group, Container2 container, EntryResolver resolver, Dictionary<int, TextFont> Fonts, Dictionary<string, TextStyle> Styles)
    {
        ShapeCollection shapes = group.Shapes;
        if (shapes.Count > 0)
        {
            int num = 0;
            while (num < shapes.Count)
            {
                if (shapes[num] is TextShape2)
                {
                    TextShape2 item = shapes[num] as TextShape2;
                    if (item != null)
                    {
                        // A text shape is skipped only when it is a rectangle with no visible
                        // line, no fill, and no text frame or empty text. For example, a rectangle
                        // with Line UnDefined, Fill None and text "" fails all four tests, but the
                        // same rectangle with a Solid line is converted.
                        if ((((item.GetTextFrame() != null) && (item.ShapeType == ShapeType.Rectangle)) && (item.GetTextFrame().Text != ""))
                            || ((item.Line.FillType != FillFormatType.UnDefined) && (item.Line.FillType != FillFormatType.None))
                            || ((item.Fill.FillType != FillFormatType.None) && (item.Fill.FillType != FillFormatType.UnDefined))
                            || (item.ShapeType != ShapeType.Rectangle))
                        {
                            // A Group fill is replaced in place with a Solid fill in the parent
                            // group's solid colour. This changes the source shape, so any later
                            // read of it sees Solid.
                            if (item.Fill.FillType == FillFormatType.Group)
                            {
                                item.Fill.FillType = FillFormatType.Solid;
                                item.Fill.SolidColor.Color = group.Fill.SolidColor.Color;
                            }
                            this.ConvertShape(master, item, container, resolver, Fonts, Styles);
                        }
                    }
                }
                if (shapes[num] is GroupShape)
                {
                    GroupShape shape = shapes[num] as GroupShape;
                    this.ConvertShapes(master, shape, container, resolver, Fonts, Styles);
                }
                if (shapes[num] is SlidePicture)
                {
                    SlidePicture picture = shapes[num] as SlidePicture;
                    this.CopyPictureShape(picture, resolver, container);
                }
                if (shapes[num] is GraphicFrameEntry)
                {
                    GraphicFrameEntry frame = shapes[num] as GraphicFrameEntry;
                    this.ExportShapeStyle(frame, container);
                }
                if (shapes[num] is EmbeddedObjectShape)
                {
                    EmbeddedObjectShape embedded = shapes[num] as EmbeddedObjectShape;
                    this.ApplyShapeFormat(embedded, container);
                }
                num++;
            }
        }
    }

    /// <summary>
    /// Slide version of the walk. `Align` is passed through only to `WriteShape`.
    /// </summary>
    private void ConvertShapeTree(SlideContext assignedSlide, GroupShape group, Container2 container, EntryResolver resolver, Dictionary<int, TextFont> Fonts, uint Align, Dictionary<string, TextStyle> Styles)
    {
        ShapeCollection shapes = group.Shapes;
        if (shapes.Count > 0)
        {
            int num = 0;
            while (num < shapes.Count)
            {
                if (shapes[num] is TextShape2)
                {
                    TextShape2 shape2 = shapes[num] as TextShape2;
                    if (shape2 != null)
                    {
                        // For a placeholder with index above zero, every layout-slide shape with
                        // the same placeholder index is checked. Of those, only Picture
                        // placeholders with an embedded image pass, and each such match adds its
                        // own picture.
                        if ((shape2.Placeholder != null) && (shape2.Placeholder.Index > 0u))
                        {
                            foreach (Shape current in assignedSlide.GetLayoutSlide().Shapes)
                            {
                                if (current.Placeholder != null)
                                {
                                    if (shape2.Placeholder.Index == current.Placeholder.Index)
                                    {
                                        PlaceholderType type = current.Placeholder.Type;
                                        if ((type != PlaceholderType.Body) && (type == PlaceholderType.Picture))
                                        {
                                            IImageData picture = current.Fill.PictureFill.Picture.EmbedImage;
                                            if (picture != null)
                                            {
                                                // The image is copied into a new `Bitmap` for the
                                                // `ImagePart`. The `ImagePart` is appended to the
                                                // resolver's image list, and its index ties the
                                                // picture entry to it.
                                                Bitmap image = new Bitmap(picture.Image);
                                                ImagePart imagePart = new ImagePart(resolver, image);
                                                resolver.GetImages().Add(imagePart);
                                                // Bounds come from the slide shape, not the layout
                                                // shape. Each value is truncated to int, then
                                                // multiplied by 8, so X 12.7 gives 96.
                                                container.AddPicture(imagePart.GetIndex(), ((int) shape2.X) * 8, ((int) shape2.Y) * 8, ((int) shape2.Width) * 8, ((int) shape2.Height) * 8);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        if ((((shape2.GetTextFrame() != null) && (shape2.ShapeType == ShapeType.Rectangle)) && (shape2.GetTextFrame().Text != ""))
                            || ((shape2.Line.FillType != FillFormatType.UnDefined) && (shape2.Line.FillType != FillFormatType.None))
                            || ((shape2.Fill.FillType != FillFormatType.None) && (shape2.Fill.FillType != FillFormatType.UnDefined))
                            || (shape2.ShapeType != ShapeType.Rectangle))
                        {
                            if (shape2.Fill.FillType == FillFormatType.Group)
                            {
                                shape2.Fill.FillType = FillFormatType.Solid;
                                shape2.Fill.SolidColor.Color = group.Fill.SolidColor.Color;
                            }
                            // The cast to `ActiveSlide` throws `InvalidCastException` if
                            // `assignedSlide` is some other `SlideContext` type.
                            this.WriteShape((ActiveSlide) assignedSlide, shape2, container, resolver, Fonts, Align, Styles);
                        }
                    }
                }
                if (shapes[num] is GroupShape)
                {
                    GroupShape shape = shapes[num] as GroupShape;
                    this.ConvertShapeTree(assignedSlide, shape, container, resolver, Fonts, Align, Styles);
                }
                if (shapes[num] is SlidePicture)
                {
                    SlidePicture picture2 = shapes[num] as SlidePicture;
                    this.CopyPictureShape(picture2, resolver, container);
                }
                if (shapes[num] is PictureShape3)
                {
                    PictureShape3 pictureShape = shapes[num] as PictureShape3;
                    this.ConvertPictureShape(pictureShape, container);
                }
                if (shapes[num] is ConnectorShape2)
                {
                    ConnectorShape2 connector = shapes[num] as ConnectorShape2;
                    this.ConvertAutoShape(connector, container);
                }
                if (shapes[num] is DefaultTable)
                {
                    DefaultTable table = shapes[num] as DefaultTable;
                    this.ConvertCell(assignedSlide, table, container, resolver, Fonts, Styles);
                }
                if (shapes[num] is GraphicFrameEntry)
                {
                    GraphicFrameEntry frame = shapes[num] as GraphicFrameEntry;
                    this.ExportShapeStyle(frame, container);
                }
                if (shapes[num] is EmbeddedObjectShape)
                {
                    EmbeddedObjectShape embedded = shapes[num] as EmbeddedObjectShape;
                    this.ApplyShapeFormat(embedded, container);
                }
                if (shapes[num] is PresentationChart)
                {
                    PresentationChart chart = shapes[num] as PresentationChart;
                    this.ConvertShapeFill(assignedSlide, chart, container, resolver);
                }
                num++;
            }
        }
    }

    /// <summary>
    /// Draws the chart into a bitmap and places that bitmap as a picture at the chart's bounds. The
    /// chart's fill, line and rotation settings are then copied onto the picture.
    /// </summary>
    private void ConvertShapeFill(SlideContext source, PresentationChart chart, Container2 container, EntryResolver resolver)
    {
        SizeF size = GetSlideSize().Size;
        // The bitmap's longer side is 256 pixels, and the shorter side follows the slide's aspect
        // ratio, rounded up. For a 720×540 slide, width wins, giving 256 × ceil(256·540/720) = 256
        // × 192. A square slide takes the second branch and gives 256 × 256.
        Size size2 = (size.Width > size.Height) ? new Size(0x100, (int) Math.Ceiling((double) ((256f * size.Height) / size.Width))) : new Size((int) Math.Ceiling((double) ((256f * size.Width) / size.Height)), 0x100);
        Hashtable mappings = new Hashtable();
        Bitmap image = new Bitmap(size2.Width, size2.Height, PixelFormat.Format32bppRgb);
        image.SetResolution(96f, 96f);
        // The canvas gets the slide's own width and height along with the smaller bitmap.
        BitmapCanvas2 canvas = new BitmapCanvas2(image, size.Width, size.Height);
        try
        {
            // Paints a white background before drawing, since the 32bpp RGB bitmap starts with no
            // content.
            canvas.FillRectangle(new RectangleF(-1f, -1f, size.Width, size.Height), (BrushStyle) null, new CellBody(Color.White));
            RenderOptions options = new RenderOptions();
            RenderContext4 renderer = new RenderContext4(source, mappings, options);
            chart.Draw(canvas, renderer);
        }
        finally
        {
            // The canvas is disposed even if `Draw` throws. The bitmap is not disposed, because it
            // goes on to the `ImagePart`.
            if (canvas != null)
            {
                ((IDisposable) canvas).Dispose();
            }
        }
        ImagePart imagePart = new ImagePart(resolver, image);
        // Here the index comes from the value `Add` returns, where the placeholder path used
        // `imagePart.GetIndex()`.
        int item = resolver.GetImages().Add(imagePart);
        FillWriter writer = container.AddPicture(item, ((int) chart.X) * 8, ((int) chart.Y) * 8, ((int) chart.Width) * 8, ((int) chart.Height) * 8);
        // Group and any unlisted fill type both map to NotSupported.
        switch (chart.GetFill().FillType)
        {
            case FillFormatType.None:
                writer.GetFillFormat().SetFillType(FillType.NoFill);
                break;

            case FillFormatType.Solid:
                writer.GetFillFormat().SetFillType(FillType.Solid);
                break;

            case FillFormatType.Gradient:
                writer.GetFillFormat().SetFillType(FillType.Gradient);
                break;

            case FillFormatType.Pattern:
                writer.GetFillFormat().SetFillType(FillType.Pattern);
                break;

            case FillFormatType.Picture:
                writer.GetFillFormat().SetFillType(FillType.Picture);
                break;

            case FillFormatType.Group:
                writer.GetFillFormat().SetFillType(FillType.NotSupported);
                break;

            default:
                writer.GetFillFormat().SetFillType(FillType.NotSupported);
                break;
        }
        // RotateWithShape is written only when the tri-state holds a value. With Null, the writer
        // keeps whatever it already has.
        if (chart.GetFill().RotateWithShape != TriState.Null)
        {
            EffectWriter fillFormat = writer.GetFillFormat();
            fillFormat.SetRotateWithShape(chart.GetFill().RotateWithShape == TriState.True);
        }
        // The solid colour is copied whatever the fill type is.
        writer.GetFillFormat().SetColor(chart.GetFill().SolidColor.Color);
        // A gradient style not listed here leaves the gradient shape unset.
        switch (chart.GetFill().Gradient.GradientStyle)
        {
            case GradientStyle.None:
                writer.GetFillFormat().SetGradientShape(FillKind2.None);
                break;

            case GradientStyle.FromCorner1:
                writer.GetFillFormat().SetGradientShape(FillKind2.FromCorner1);
                break;

            case GradientStyle.FromCorner2:
                writer.GetFillFormat().SetGradientShape(FillKind2.FromCorner2);
                break;

            case GradientStyle.FromCorner3:
                writer.GetFillFormat().SetGradientShape(FillKind2.FromCorner3);
                break;

            case GradientStyle.FromCorner4:
                writer.GetFillFormat().SetGradientShape(FillKind2.FromCorner4);
                break;

            case GradientStyle.FromCenter:
                writer.GetFillFormat().SetGradientShape(FillKind2.FromCenter);
                break;
        }
        // Line visibility is written only for a Solid line. For any other line fill, or a null
        // line, the line format is left unchanged.
        if ((chart.Line != null) && (chart.Line.FillType == FillFormatType.Solid))
        {
            LineStyleTarget lineFormat = writer.GetLineFormat();
            if (chart.Line.IsNoLine)
            {
                lineFormat.SetVisible(false);
            }
            else
            {
                lineFormat.SetVisible(true);
            }
        }
        // A flipped chart has 180 subtracted from its truncated rotation, so 30 becomes -150. An
        // unflipped chart keeps 30.
        if ((chart.FlipState != null) && chart.FlipState.IsFlipped())
        {
            ((PathRenderer) writer).SetRotation(((int) chart.Rotation) - 180);
        }
        else
        {
            ((PathRenderer) writer).SetRotation((int) chart.Rotation);
        }
        // Written last, after the picture's other settings.
        writer.SetHidden(chart.IsHidden);
    }
}
