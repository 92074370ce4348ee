/*
 * Copies one master slide into the converter's slide model: the background fill is translated
 * first, then the slide's shapes are rebuilt in their original order. The background step maps the
 * source fill kind to the converter's FillType and copies colors, gradient stops, a pattern code
 * or an embedded picture. Pictures go into the converter's shared image list, and the background
 * keeps only the returned index. Shapes are handed to other PresentationLoader helpers by runtime
 * type; text and group shapes also get the caller's font dictionary and a style table built here.
 * The converter must already hold a slide at the given index before this runs.
 */
using System;
using System.Collections.Generic;
using Spire.Presentation.Converter.Entity;
using System.Drawing;
using System.Drawing.Drawing2D;
using Spire.Presentation;
using Spire.Presentation.Collections;
using Spire.Presentation.Drawing;

internal sealed partial class PresentationLoader
{
    /// <summary>
    /// Converts the background and the shapes of the slide.
    /// </summary>
    /// <param name="objConverter">The obj converter.</param>
    /// <param name="slideIndex">Index of the slide.</param>
    /// <param name="slide">The slide.</param>
    /// <param name="fonts">The fonts.</param>
    private void ConvertSlide(EntryResolver objConverter, int slideIndex, MasterSlide slide, Dictionary<int, TextFont> fonts)
    {
        // Precondition: the entry at slideIndex must be a ConvertedSlide. The as cast yields null
        // for any other type, and the next line would then throw NullReferenceException.
        ConvertedSlide convertedSlide = objConverter.GetSlides().GetSlide(slideIndex) as ConvertedSlide;

        // The source slide's ID is carried over so the converted slide stays linked to its source.
        convertedSlide.SetSlideId(slide.SlideID);

        // Only the background fill is translated here. Each case below writes into the same fill
        // object of the converted slide's background.
        FillFormatType fillType = slide.SlideBackground.Fill.FillType;
        switch (fillType)
        {
            // No fill maps straight to NoFill, and no colors are copied.
            case FillFormatType.None:
                convertedSlide.GetBackground().GetFill().SetFillType(FillType.NoFill);
                break;
            // A solid fill needs just one color, taken from the source SolidColor.
            case FillFormatType.Solid:
                convertedSlide.GetBackground().GetFill().SetFillType(FillType.Solid);
                convertedSlide.GetBackground().GetFill().SetColor(slide.SlideBackground.Fill.SolidColor.Color);
                break;
            // The fill type is set to Gradient even when there are no stops. In that case
            // SetGradient is skipped and no gradient data is written.
            case FillFormatType.Gradient:
                convertedSlide.GetBackground().GetFill().SetFillType(FillType.Gradient);
                // ColorBlend(n) allocates Colors and Positions arrays of length n, so the stops
                // below fill them index by index. The index stays within bounds because n is the
                // stop count.
                ColorBlend gradientColor = new ColorBlend(slide.SlideBackground.Fill.Gradient.GradientStops.Count);
                if (slide.SlideBackground.Fill.Gradient.GradientStops.Count > 0)
                {
                    int gradientIndex = 0;
                    // Stops are copied in collection order. Stop k lands in slot k of both arrays,
                    // so colors and positions stay paired.
                    foreach (GradientStop stop in slide.SlideBackground.Fill.Gradient.GradientStops)
                    {
                        Color stopColor = stop.Color.Color;
                        // A stop whose color name equals Color.Empty's name is not copied, and its
                        // slot keeps the array's default Color. Its position is still written, so
                        // the slot count never shrinks.
                        if (stopColor.Name != Color.Empty.Name)
                            gradientColor.Colors[gradientIndex] = stop.Color.Color;
                        // Positions are copied as given, with no sorting or clamping. For example,
                        // stops at 0 and 1 give Positions {0, 1}.
                        gradientColor.Positions[gradientIndex] = stop.Position;
                        gradientIndex++;
                    }
                    // The blend is passed only after every stop has been copied.
                    convertedSlide.GetBackground().GetFill().SetGradient(gradientColor);
                }
                break;
            // A pattern fill carries two colors and a pattern code.
            case FillFormatType.Pattern:
                convertedSlide.GetBackground().GetFill().SetFillType(FillType.Pattern);
                // The source background color goes to SetBackColor and the foreground color to
                // SetColor, so a consumer reads the foreground as the fill's main color.
                convertedSlide.GetBackground().GetFill().SetBackColor(slide.SlideBackground.Fill.Pattern.BackgroundColor.Color);
                convertedSlide.GetBackground().GetFill().SetColor(slide.SlideBackground.Fill.Pattern.ForegroundColor.Color);
                // Each named pattern maps to a PictureEffect value from 1 to 48, in the order
                // listed below. For example, Percent25 becomes 4 and Wave becomes 48. Any pattern
                // not listed falls to the default and becomes 0.
                switch (slide.SlideBackground.Fill.Pattern.PatternType)
                {
                    // The casts write the raw number into PictureEffect, so the numeric order here
                    // is the mapping, whatever names PictureEffect gives those values.
                    case PatternFillType.Percent05:
                        convertedSlide.GetBackground().GetFill().SetPattern((PictureEffect)1);
                        break;
                    case PatternFillType.Percent10:
                        convertedSlide.GetBackground().GetFill().SetPattern((PictureEffect)2);
                        break;
                    case PatternFillType.Percent20:
                        convertedSlide.GetBackground().GetFill().SetPattern((PictureEffect)3);
                        break;
                    case PatternFillType.Percent25:
                        convertedSlide.GetBackground().GetFill().SetPattern((PictureEffect)4);
                        break;
                    case PatternFillType.Percent30:
                        convertedSlide.GetBackground().GetFill().SetPattern((PictureEffect)5);
                        break;
                    case PatternFillType.Percent40:
                        convertedSlide.GetBackground().GetFill().SetPattern((PictureEffect)6);
                        break;
                    case PatternFillType.Percent50:
                        convertedSlide.GetBackground().GetFill().SetPattern((PictureEffect)7);
                        break;
                    case PatternFillType.Percent60:
                        convertedSlide.GetBackground().GetFill().SetPattern((PictureEffect)8);
                        break;
                    case PatternFillType.Percent70:
                        convertedSlide.GetBackground().GetFill().SetPattern((PictureEffect)9);
                        break;
                    case PatternFillType.Percent75:
                        convertedSlide.GetBackground().GetFill().SetPattern((PictureEffect)10);
                        break;
                    case PatternFillType.Percent80:
                        convertedSlide.GetBackground().GetFill().SetPattern((PictureEffect)11);
                        break;
                    case PatternFillType.Percent90:
                        convertedSlide.GetBackground().GetFill().SetPattern((PictureEffect)12);
                        break;
                    case PatternFillType.DarkHorizontal:
                        convertedSlide.GetBackground().GetFill().SetPattern((PictureEffect)13);
                        break;
                    case PatternFillType.DarkVertical:
                        convertedSlide.GetBackground().GetFill().SetPattern((PictureEffect)14);
                        break;
                    case PatternFillType.DarkDownwardDiagonal:
                        convertedSlide.GetBackground().GetFill().SetPattern((PictureEffect)15);
                        break;
                    case PatternFillType.DarkUpwardDiagonal:
                        convertedSlide.GetBackground().GetFill().SetPattern((PictureEffect)16);
                        break;
                    case PatternFillType.SmallCheckerBoard:
                        convertedSlide.GetBackground().GetFill().SetPattern((PictureEffect)17);
                        break;
                    case PatternFillType.Trellis:
                        convertedSlide.GetBackground().GetFill().SetPattern((PictureEffect)18);
                        break;
                    case PatternFillType.LightHorizontal:
                        convertedSlide.GetBackground().GetFill().SetPattern((PictureEffect)19);
                        break;
                    case PatternFillType.LightVertical:
                        convertedSlide.GetBackground().GetFill().SetPattern((PictureEffect)20);
                        break;
                    case PatternFillType.LightDownwardDiagonal:
                        convertedSlide.GetBackground().GetFill().SetPattern((PictureEffect)21);
                        break;
                    case PatternFillType.LightUpwardDiagonal:
                        convertedSlide.GetBackground().GetFill().SetPattern((PictureEffect)22);
                        break;
                    case PatternFillType.SmallGrid:
                        convertedSlide.GetBackground().GetFill().SetPattern((PictureEffect)23);
                        break;
                    case PatternFillType.DottedDiamond:
                        convertedSlide.GetBackground().GetFill().SetPattern((PictureEffect)24);
                        break;
                    case PatternFillType.WideDownwardDiagonal:
                        convertedSlide.GetBackground().GetFill().SetPattern((PictureEffect)25);
                        break;
                    case PatternFillType.WideUpwardDiagonal:
                        convertedSlide.GetBackground().GetFill().SetPattern((PictureEffect)26);
                        break;
                    case PatternFillType.DashedUpwardDiagonal:
                        convertedSlide.GetBackground().GetFill().SetPattern((PictureEffect)27);
                        break;
                    case PatternFillType.DashedDownwardDiagonal:
                        convertedSlide.GetBackground().GetFill().SetPattern((PictureEffect)28);
                        break;
                    case PatternFillType.NarrowVertical:
                        convertedSlide.GetBackground().GetFill().SetPattern((PictureEffect)29);
                        break;
                    case PatternFillType.NarrowHorizontal:
                        convertedSlide.GetBackground().GetFill().SetPattern((PictureEffect)30);
                        break;
                    case PatternFillType.DashedVertical:
                        convertedSlide.GetBackground().GetFill().SetPattern((PictureEffect)31);
                        break;
                    case PatternFillType.DashedHorizontal:
                        convertedSlide.GetBackground().GetFill().SetPattern((PictureEffect)32);
                        break;
                    case PatternFillType.LargeConfetti:
                        convertedSlide.GetBackground().GetFill().SetPattern((PictureEffect)33);
                        break;
                    case PatternFillType.LargeGrid:
                        convertedSlide.GetBackground().GetFill().SetPattern((PictureEffect)34);
                        break;
                    case PatternFillType.HorizontalBrick:
                        convertedSlide.GetBackground().GetFill().SetPattern((PictureEffect)35);
                        break;
                    case PatternFillType.LargeCheckerBoard:
                        convertedSlide.GetBackground().GetFill().SetPattern((PictureEffect)36);
                        break;
                    case PatternFillType.SmallConfetti:
                        convertedSlide.GetBackground().GetFill().SetPattern((PictureEffect)37);
                        break;
                    case PatternFillType.Zigzag:
                        convertedSlide.GetBackground().GetFill().SetPattern((PictureEffect)38);
                        break;
                    case PatternFillType.SolidDiamond:
                        convertedSlide.GetBackground().GetFill().SetPattern((PictureEffect)39);
                        break;
                    case PatternFillType.DiagonalBrick:
                        convertedSlide.GetBackground().GetFill().SetPattern((PictureEffect)40);
                        break;
                    case PatternFillType.OutlinedDiamond:
                        convertedSlide.GetBackground().GetFill().SetPattern((PictureEffect)41);
                        break;
                    case PatternFillType.Plaid:
                        convertedSlide.GetBackground().GetFill().SetPattern((PictureEffect)42);
                        break;
                    case PatternFillType.Sphere:
                        convertedSlide.GetBackground().GetFill().SetPattern((PictureEffect)43);
                        break;
                    case PatternFillType.Weave:
                        convertedSlide.GetBackground().GetFill().SetPattern((PictureEffect)44);
                        break;
                    case PatternFillType.DottedGrid:
                        convertedSlide.GetBackground().GetFill().SetPattern((PictureEffect)45);
                        break;
                    case PatternFillType.Divot:
                        convertedSlide.GetBackground().GetFill().SetPattern((PictureEffect)46);
                        break;
                    case PatternFillType.Shingle:
                        convertedSlide.GetBackground().GetFill().SetPattern((PictureEffect)47);
                        break;
                    case PatternFillType.Wave:
                        convertedSlide.GetBackground().GetFill().SetPattern((PictureEffect)48);
                        break;
                    // Pattern types not covered above still get a pattern code, 0, so the fill
                    // never keeps an unset pattern.
                    default:
                        convertedSlide.GetBackground().GetFill().SetPattern((PictureEffect)0);
                        break;
                }
                break;
            // The fill type is set to Picture before the image is checked. With no embedded image,
            // the background stays Picture-typed but gets no image index, and HasPicture is not
            // set.
            case FillFormatType.Picture:
                convertedSlide.GetBackground().GetFill().SetFillType(FillType.Picture);

                {
                    // Only the embedded image is used; a picture fill without EmbedImage
                    // contributes nothing further.
                    IImageData image = slide.SlideBackground.Fill.PictureFill.Picture.EmbedImage;
                    if (image != null)
                    {
                        // Bitmap(Image) draws the source image into a new Bitmap, so the ImagePart
                        // owns its own pixel copy.
                        Bitmap bitmap = new Bitmap(image.Image);
                        ImagePart imageData = new ImagePart(objConverter, bitmap);
                        // Add returns the position of the image in the converter's image list. The
                        // background stores that number rather than the bitmap itself.
                        int imageIndex = objConverter.GetImages().Add(imageData);
                        convertedSlide.GetBackground().GetFill().SetImageIndex(imageIndex);
                        // HasPicture is set only after a valid index is stored, so a true flag
                        // means the index refers to a real image.
                        convertedSlide.GetBackground().GetFill().SetHasPicture(true);
                    }
                }

                break;
            // Any other fill kind is marked NotSupported instead of being dropped, so later code
            // can tell it apart from NoFill.
            default:
                convertedSlide.GetBackground().GetFill().SetFillType(FillType.NotSupported);
                break;
        }

        ShapeCollection shapes = slide.Shapes;
        // The converted shape list is cleared first, so running the conversion again on the same
        // slide replaces its shapes instead of appending duplicates.
        convertedSlide.GetShapes().Clear();
        // The style table is built fresh for each call and handed to text and group conversion. It
        // is not kept on the loader.
        Dictionary<string, TextStyle> paraStyleList = new Dictionary<string, TextStyle>();
        // The title, body and other styles are each stored only if their key from
        // TextLineFormatCollection.b is not yet present. A key already stored keeps the style that
        // was written first.
        if (!paraStyleList.ContainsKey(TextLineFormatCollection.b("", 2)))
            paraStyleList[TextLineFormatCollection.b("", 2)] = slide.GetTitleStyle();
        if (!paraStyleList.ContainsKey(TextLineFormatCollection.b("", 2)))
            paraStyleList[TextLineFormatCollection.b("", 2)] = slide.GetBodyStyle();
        if (!paraStyleList.ContainsKey(TextLineFormatCollection.b("", 2)))
            paraStyleList[TextLineFormatCollection.b("", 2)] = slide.GetOtherStyle();

        // Shapes are visited by index in collection order, so converted shapes are appended in the
        // same order as the source.
        for (int index = 0; index < shapes.Count; index++)
        {
            // The type checks below are separate if statements, not else-if, so a shape matching
            // more than one type is handed to each matching helper. A shape matching none is not
            // converted.
            if (shapes[index] is TextShape2)
            {
                TextShape2 textShape = shapes[index] as TextShape2;
                // A text shape is converted only when it has a text frame and its text contains
                // none of the three strings from TextLineFormatCollection.b. Shapes without a
                // frame are skipped.
                if (textShape != null
                    && textShape.GetTextFrame() != null
                    && !textShape.GetTextFrame().Text.Contains(TextLineFormatCollection.b("", 2))
                    && !textShape.GetTextFrame().Text.Contains(TextLineFormatCollection.b("", 2))
                    && !textShape.GetTextFrame().Text.Contains(TextLineFormatCollection.b("", 2)))
                {
                    // Text conversion receives the slide, the fonts dictionary and the style
                    // table, and appends its result to the converted shape list.
                    this.ConvertShape(slide, textShape, convertedSlide.GetShapes(), objConverter, fonts, paraStyleList);
                }
            }
            // Picture shapes go to CopyPictureShape with the converter, which appends them to the
            // converted shape list.
            if (shapes[index] is SlidePicture)
            {
                SlidePicture imageShape = shapes[index] as SlidePicture;
                this.CopyPictureShape(imageShape, objConverter, convertedSlide.GetShapes());
            }
            // Graphic frames are passed with just the target shape list and get no converter,
            // fonts or styles.
            if (shapes[index] is GraphicFrameEntry)
            {
                GraphicFrameEntry frameShape = shapes[index] as GraphicFrameEntry;
                this.ExportShapeStyle(frameShape, convertedSlide.GetShapes());
            }
            // Embedded objects, like graphic frames, are handled with only the target shape list.
            if (shapes[index] is EmbeddedObjectShape)
            {
                EmbeddedObjectShape embeddedShape = shapes[index] as EmbeddedObjectShape;
                this.ApplyShapeFormat(embeddedShape, convertedSlide.GetShapes());
            }
            // Group shapes are expanded through ConvertShapes, and their children are added to the
            // same flat list as the top-level shapes.
            if (shapes[index] is GroupShape)
            {
                GroupShape groupShape = shapes[index] as GroupShape;
                // The group conversion receives the same fonts and style table as text shapes, so
                // text inside groups uses the same title, body and other styles.
                this.ConvertShapes(slide, groupShape, convertedSlide.GetShapes(), objConverter, fonts, paraStyleList);
            }
        }
    }

}
