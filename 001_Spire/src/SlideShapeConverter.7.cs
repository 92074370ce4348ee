/*
 * Copies a master slide's background and shapes into a converter document picked by index from the
 * locator. The fill kind is set first, then a later block for that kind adds its detail: gradient
 * stops, pattern colors and style, a solid color, or an embedded picture registered with the
 * locator. The document's shape list is then cleared and rebuilt by walking the slide's shapes and
 * passing each one to the writer for its type. Text shapes and groups also receive a text-style
 * table built here and the caller's font dictionary.
 */
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using Spire.Presentation;
using Spire.Presentation.Collections;
using Spire.Presentation.Drawing;

internal sealed partial class SlideShapeConverter
{
    /// <summary>
    /// The fonts dictionary is not read here; it is only passed on to the text-shape and group
    /// conversions below.
    /// </summary>
    private void WriteBackground(CellLocator locator, int index, MasterSlide slide, Dictionary<int, TextFont> fonts)
    {
        // The item at index must be a Document, because the result of the cast is used below with
        // no null check.
        Document document = locator.GetDocuments().GetItem(index) as Document;
        // Records the source slide's ID on the target document before any fill or shape content is
        // written.
        document.SetSlideId(slide.SlideID);

        // Only the fill kind is set here; colors, stops, pattern and image come from the blocks
        // below. A new FillFormatType needs a case here and, if it carries data, its own block.
        // Unlisted types become NotSupported and get no further detail.
        switch (slide.SlideBackground.Fill.FillType)
        {
            case FillFormatType.None:
                document.GetBackground().GetFill().Apply(Spire.Presentation.Converter.Entity.FillType.NoFill);
                break;
            case FillFormatType.Solid:
                document.GetBackground().GetFill().Apply(Spire.Presentation.Converter.Entity.FillType.Solid);
                break;
            case FillFormatType.Gradient:
                document.GetBackground().GetFill().Apply(Spire.Presentation.Converter.Entity.FillType.Gradient);
                break;
            case FillFormatType.Pattern:
                document.GetBackground().GetFill().Apply(Spire.Presentation.Converter.Entity.FillType.Pattern);
                break;
            case FillFormatType.Picture:
                document.GetBackground().GetFill().Apply(Spire.Presentation.Converter.Entity.FillType.Picture);
                break;
            default:
                document.GetBackground().GetFill().Apply(Spire.Presentation.Converter.Entity.FillType.NotSupported);
                break;
        }

        if (slide.SlideBackground.Fill.FillType == FillFormatType.Gradient)
        {
            int stopCount = slide.SlideBackground.Fill.Gradient.GradientStops.Count;
            // The ColorBlend is sized to the stop count, so Colors and Positions each have one
            // slot per stop. With zero stops no blend is applied, and the fill stays Gradient with
            // no stop data.
            ColorBlend blend = new ColorBlend(stopCount);
            if (stopCount > 0)
            {
                for (int stopIndex = 0; stopIndex < slide.SlideBackground.Fill.Gradient.GradientStops.Count; stopIndex++)
                {
                    GradientStop stop = slide.SlideBackground.Fill.Gradient.GradientStops[stopIndex];
                    System.Drawing.Color stopColor = stop.Color.Color;
                    // A stop whose color name matches Color.Empty's leaves its Colors slot at the
                    // array default, but its position is still copied. For example, two stops at 0
                    // and 1 with the second one empty give Colors = {first color, default} and
                    // Positions = {0, 1}.
                    if (stopColor.Name != System.Drawing.Color.Empty.Name)
                    {
                        blend.Colors[stopIndex] = stop.Color.Color;
                    }
                    blend.Positions[stopIndex] = stop.Position;
                }
                // The blend is applied once, after every slot has been filled.
                document.GetBackground().GetFill().Apply(blend);
            }
        }

        if (slide.SlideBackground.Fill.FillType == FillFormatType.Pattern)
        {
            // The background color goes through Apply and the foreground through Set; swapping
            // these two calls would swap the pattern's two colors.
            document.GetBackground().GetFill().Apply(slide.SlideBackground.Fill.Pattern.BackgroundColor.Color);
            document.GetBackground().GetFill().Set(slide.SlideBackground.Fill.Pattern.ForegroundColor.Color);
            FillCode code;
            // This is a name-for-name mapping. Any PatternFillType not listed falls to
            // FillCode.None, so a newly handled pattern must be added here or it is written as
            // None.
            switch (slide.SlideBackground.Fill.Pattern.PatternType)
            {
                case PatternFillType.Percent05: code = FillCode.Percent05; break;
                case PatternFillType.Percent10: code = FillCode.Percent10; break;
                case PatternFillType.Percent20: code = FillCode.Percent20; break;
                case PatternFillType.Percent25: code = FillCode.Percent25; break;
                case PatternFillType.Percent30: code = FillCode.Percent30; break;
                case PatternFillType.Percent40: code = FillCode.Percent40; break;
                case PatternFillType.Percent50: code = FillCode.Percent50; break;
                case PatternFillType.Percent60: code = FillCode.Percent60; break;
                case PatternFillType.Percent70: code = FillCode.Percent70; break;
                case PatternFillType.Percent75: code = FillCode.Percent75; break;
                case PatternFillType.Percent80: code = FillCode.Percent80; break;
                case PatternFillType.Percent90: code = FillCode.Percent90; break;
                case PatternFillType.DarkHorizontal: code = FillCode.DarkHorizontal; break;
                case PatternFillType.DarkVertical: code = FillCode.DarkVertical; break;
                case PatternFillType.DarkDownwardDiagonal: code = FillCode.DarkDownwardDiagonal; break;
                case PatternFillType.DarkUpwardDiagonal: code = FillCode.DarkUpwardDiagonal; break;
                case PatternFillType.SmallCheckerBoard: code = FillCode.SmallCheckerBoard; break;
                case PatternFillType.Trellis: code = FillCode.Trellis; break;
                case PatternFillType.LightHorizontal: code = FillCode.LightHorizontal; break;
                case PatternFillType.LightVertical: code = FillCode.LightVertical; break;
                case PatternFillType.LightDownwardDiagonal: code = FillCode.LightDownwardDiagonal; break;
                case PatternFillType.LightUpwardDiagonal: code = FillCode.LightUpwardDiagonal; break;
                case PatternFillType.SmallGrid: code = FillCode.SmallGrid; break;
                case PatternFillType.DottedDiamond: code = FillCode.DottedDiamond; break;
                case PatternFillType.WideDownwardDiagonal: code = FillCode.WideDownwardDiagonal; break;
                case PatternFillType.WideUpwardDiagonal: code = FillCode.WideUpwardDiagonal; break;
                case PatternFillType.DashedUpwardDiagonal: code = FillCode.DashedUpwardDiagonal; break;
                case PatternFillType.DashedDownwardDiagonal: code = FillCode.DashedDownwardDiagonal; break;
                case PatternFillType.NarrowVertical: code = FillCode.NarrowVertical; break;
                case PatternFillType.NarrowHorizontal: code = FillCode.NarrowHorizontal; break;
                case PatternFillType.DashedVertical: code = FillCode.DashedVertical; break;
                case PatternFillType.DashedHorizontal: code = FillCode.DashedHorizontal; break;
                case PatternFillType.LargeConfetti: code = FillCode.LargeConfetti; break;
                case PatternFillType.LargeGrid: code = FillCode.LargeGrid; break;
                case PatternFillType.HorizontalBrick: code = FillCode.HorizontalBrick; break;
                case PatternFillType.LargeCheckerBoard: code = FillCode.LargeCheckerBoard; break;
                case PatternFillType.SmallConfetti: code = FillCode.SmallConfetti; break;
                case PatternFillType.Zigzag: code = FillCode.Zigzag; break;
                case PatternFillType.SolidDiamond: code = FillCode.SolidDiamond; break;
                case PatternFillType.DiagonalBrick: code = FillCode.DiagonalBrick; break;
                case PatternFillType.OutlinedDiamond: code = FillCode.OutlinedDiamond; break;
                case PatternFillType.Plaid: code = FillCode.Plaid; break;
                case PatternFillType.Sphere: code = FillCode.Sphere; break;
                case PatternFillType.Weave: code = FillCode.Weave; break;
                case PatternFillType.DottedGrid: code = FillCode.DottedGrid; break;
                case PatternFillType.Divot: code = FillCode.Divot; break;
                case PatternFillType.Shingle: code = FillCode.Shingle; break;
                case PatternFillType.Wave: code = FillCode.Wave; break;
                default: code = FillCode.None; break;
            }
            document.GetBackground().GetFill().Set(code);
        }

        if (slide.SlideBackground.Fill.FillType == FillFormatType.Solid)
        {
            // Solid fills need only the one color; the fill kind was already set by the first
            // switch.
            document.GetBackground().GetFill().Set(slide.SlideBackground.Fill.SolidColor.Color);
        }

        if (slide.SlideBackground.Fill.FillType == FillFormatType.Picture)
        {
            // When there is no embedded image, the fill kind stays Picture but no image index or
            // flag is set.
            IImageData imageData = slide.SlideBackground.Fill.PictureFill.Picture.EmbedImage;
            if (imageData != null)
            {
                // A new Bitmap is built from the embedded image before it is wrapped in an
                // ImagePart tied to the locator.
                System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(imageData.Image);
                ImagePart imagePart = new ImagePart(locator, bitmap);
                // AddImage returns the index that the fill stores, so the fill refers to the image
                // by its position in the locator's image list rather than holding the bitmap
                // itself.
                int imageIndex = locator.ColorSchemeAccess().AddImage(imagePart);
                document.GetBackground().GetFill().Set(imageIndex);
                // The flag is applied only after the image index has been stored.
                document.GetBackground().GetFill().Apply(true);
            }
        }

        ShapeCollection shapes = slide.Shapes;
        // The list is cleared so each call rebuilds it from the slide instead of adding to what an
        // earlier call left.
        document.GetShapes().Clear();
        // The table is built fresh on each call and shared by every text and group conversion
        // below. Each entry is added only when its key is not yet present, so an earlier style
        // wins over a later one for the same key.
        Dictionary<string, TextStyle> textStyles = new Dictionary<string, TextStyle>();
        if (!textStyles.ContainsKey(TextLineFormatCollection.b("", 7)))
        {
            textStyles[TextLineFormatCollection.b("", 7)] = slide.GetTitleStyle();
        }
        if (!textStyles.ContainsKey(TextLineFormatCollection.b("", 7)))
        {
            textStyles[TextLineFormatCollection.b("", 7)] = slide.GetTheme();
        }
        if (!textStyles.ContainsKey(TextLineFormatCollection.b("", 7)))
        {
            textStyles[TextLineFormatCollection.b("", 7)] = slide.GetBodyStyle();
        }

        // Each type test is a separate if rather than else-if, so a shape that is an instance of
        // more than one tested type goes through every matching writer, in this order.
        for (int shapeIndex = 0; shapeIndex < shapes.Count; shapeIndex++)
        {
            if (shapes[shapeIndex] is TextShape2)
            {
                TextShape2 textShape = shapes[shapeIndex] as TextShape2;
                // Text shapes with no text frame, or whose text contains any of the three marker
                // strings, are skipped and never written.
                if (textShape != null
                    && textShape.GetTextFrame() != null
                    && !textShape.GetTextFrame().Text.Contains(TextLineFormatCollection.b("", 7))
                    && !textShape.GetTextFrame().Text.Contains(TextLineFormatCollection.b("", 7))
                    && !textShape.GetTextFrame().Text.Contains(TextLineFormatCollection.b("", 7)))
                {
                    // The slide and style table are passed along with the shape, so the conversion
                    // can use the master's styles.
                    ConvertShape(slide, textShape, document.GetShapes(), locator, fonts, textStyles);
                }
            }

            if (shapes[shapeIndex] is SlidePicture)
            {
                SlidePicture picture = shapes[shapeIndex] as SlidePicture;
                // Pictures are written straight into the document's shape list and also get the
                // locator.
                WritePictureShape(picture, locator, document.GetShapes());
            }

            if (shapes[shapeIndex] is AutoShape)
            {
                AutoShape autoShape = shapes[shapeIndex] as AutoShape;
                // AutoShapes get only the target shape list, with no locator, fonts or styles.
                WriteShapeStyle(autoShape, document.GetShapes());
            }

            if (shapes[shapeIndex] is ConnectorShape)
            {
                ConnectorShape connector = shapes[shapeIndex] as ConnectorShape;
                // Connectors likewise get only the target shape list.
                WriteShape(connector, document.GetShapes());
            }

            if (shapes[shapeIndex] is GroupShape)
            {
                GroupShape group = shapes[shapeIndex] as GroupShape;
                // Groups receive the same slide, locator, fonts and style table as top-level text
                // shapes, so their contents are converted with the same inputs.
                CollectShapeFills(slide, group, document.GetShapes(), locator, fonts, textStyles);
            }
        }
    }
}
