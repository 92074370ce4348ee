/*
 * Copies styling from the spreadsheet model into the exporter's color, fill and gradient targets.
 * The two WriteContent overloads are the entry points: each writes the text style with
 * WriteTextStyle, then the shape fill with WriteFillProperties. WriteFillProperties hands gradient
 * fills to WriteGradientStops and picture fills to WriteOutlineProperties. ApplyFadeAnimation and
 * WriteGradientBlend build gradient stop lists from two colors or a ColorBlend.
 * FormatCurrencySymbol maps a format index to currency text, WriteChartItems fills one point
 * format per chart data point, and ApplyAlpha and ToOpaqueColor adjust alpha.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.IO;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class EmfImageExporter : IDisposable
{
    /// <summary>
    /// A null style leaves the target untouched. Otherwise the converted style.ᜊ() value and the
    /// style.ᜍ() value are always written, colors only when style.ᜊ() is sprⱭ.Run, and the fill
    /// only when style.ᜋ() is true.
    /// </summary>
    private void WriteTextStyle(BorderStyle4 style, IColorStyle target)
    {
        if (style == null)
        {
            return;
        }
        target.ᜀ(UnitConverter.ᜀ(style.ᜊ()));
        if (style.ᜊ() == sprⱭ.Run)
        {
            Color foreColor = style.ᜎ();
            // Empty colors are skipped so the target keeps what it had. Alpha comes from style.ᜉ()
            // as a percent, so 50 gives an alpha of 127.
            if (!foreColor.IsEmpty)
            {
                target.ᜀ(ApplyAlpha(style.ᜎ(), style.ᜉ()));
            }
            Color backColor = style.ᜑ();
            if (!backColor.IsEmpty)
            {
                target.ᜁ(ApplyAlpha(style.ᜑ(), style.ᜉ()));
            }
        }
        if (style.ᜋ())
        {
            WriteFillProperties(style.ᜐ(), target);
        }
        target.ᜀ(style.ᜍ());
    }

    /// <summary>
    /// The fill kind is written first, then the details go into the gradient object read from
    /// target.ᜂ(). Any other fill type returns without writing anything, not even a kind. fill must
    /// not be null, because fill.ᜈ() is called without a check.
    /// </summary>
    private void WriteFillProperties(ShapeFill fill, IColorStyle target)
    {
        GradientFill gradient = target.ᜂ();
        switch (fill.ᜈ())
        {
            case FillType.Solid2:
                target.ᜀ(FillKind2.ᜅ);
                // Both colors are forced to alpha 255 by ToOpaqueColor, so any transparency on the
                // source colors is dropped here.
                Color foreColor = ToOpaqueColor(fill.xli().ᜑ());
                Color backColor = ToOpaqueColor(fill.xli().ᜎ());
                gradient.ᜀ(foreColor, backColor, UnitConverter.ᜀ(fill.ᜐ()));
                return;
            case FillType.Gradient2:
                target.ᜀ(FillKind2.ᜃ);
                WriteGradientStops(fill.ᜍ(), gradient.ᜀ());
                return;
            case FillType.Picture:
                target.ᜀ(FillKind2.ᜄ);
                // Image.FromStream throws ArgumentException on bytes it cannot decode, and by then
                // the picture fill kind has already been written to the target.
                byte[] data = fill.ᜁ().ᜆ();
                MemoryStream stream = new MemoryStream(data);
                Image image = Image.FromStream(stream);
                // Outline settings go to gradient.ᜁ() before the decoded image is assigned to the
                // same object.
                WriteOutlineProperties(fill, fill.ᜁ(), gradient.ᜁ());
                gradient.ᜁ().ᜀ(image);
                return;
            default:
                return;
        }
    }

    /// <summary>
    /// Three header values come first, then one stop per source stop in source order. Alpha is
    /// converted from a percent with integer math, so 40 gives 40*255/100 = 102. Only R, G and B
    /// are taken from the stop color.
    /// </summary>
    private void WriteGradientStops(GradientSource source, GradientWriter writer)
    {
        writer.ᜀ((float)source.ᜎ());
        writer.ᜀ(UnitConverter.ᜀ(source.ᜉ()));
        writer.ᜀ(UnitConverter.ᜀ(source.ᜌ()));
        for (int i = 0; i < source.ᜄ().Count; i++)
        {
            sprⱱ stop = source.ᜄ().ᜀ(i);
            int red = stop.ᜃ().Color.R;
            int green = stop.ᜃ().Color.G;
            int blue = stop.ᜃ().Color.B;
            Color color = Color.FromArgb(stop.ᜀ() * 255 / 100, red, green, blue);
            writer.ᜂ().ᜀ(color, (float)stop.ᜂ());
        }
    }

    /// <summary>
    /// The fill.xli().ᜉ() value is written even when attributes is null. After that, attributes.ᜄ()
    /// picks one of two branches: six values from attributes.ᜋ(), or six values from
    /// attributes.ᜀ().
    /// </summary>
    private void WriteOutlineProperties(ShapeFill fill, AttributeSet attributes, IFillSettings settings)
    {
        settings.ᜀ(fill.xli().ᜉ());
        if (attributes == null)
        {
            return;
        }
        settings.ᜀ(attributes.ᜄ());
        if (attributes.ᜄ())
        {
            settings.ᜀ(attributes.ᜋ().ᜅ());
            settings.ᜁ(attributes.ᜋ().ᜀ());
            settings.ᜂ(attributes.ᜋ().ᜄ());
            settings.ᜃ(attributes.ᜋ().ᜃ());
            settings.ᜀ(UnitConverter.ᜀ(attributes.ᜋ().ᜂ()));
            settings.ᜀ(UnitConverter.ᜀ(attributes.ᜋ().ᜁ()));
            return;
        }
        settings.ᜀ(UnitConverter.ᜀ(attributes.ᜀ().ᜈ()));
        settings.ᜄ(attributes.ᜀ().ᜇ());
        settings.ᜅ(attributes.ᜀ().ᜉ());
        settings.ᜆ(attributes.ᜀ().ᜆ());
        settings.ᜇ(attributes.ᜀ().ᜅ());
        settings.ᜈ(attributes.ᜀ().ᜄ());
    }

    /// <summary>
    /// Kinds ᜄ, ᜆ and ᜅ get an angle of 90, or 0 for ᜅ. The default kind and ᜁ get -45 or 45.
    /// Variant 1 runs first to second, 2 runs second to first, 3 runs first, second, first with the
    /// middle stop at 50, and any other value runs second, first, second. Kind ᜃ always gets two
    /// stops and uses the variant to pick the path type. Any remaining kind writes sprᴫ.ᜃ and two
    /// stops, reversed unless variant is 1.
    /// </summary>
    private void ApplyFadeAnimation(GradientWriter writer, EffectKind kind, int variant, Color first, Color second)
    {
        if (kind == EffectKind.ᜄ || kind == EffectKind.ᜆ || kind == EffectKind.ᜅ)
        {
            writer.ᜀ(kind == EffectKind.ᜅ ? 0f : 90f);
            switch (variant)
            {
                case 1:
                    writer.ᜂ().ᜀ(first, 0f);
                    writer.ᜂ().ᜀ(second, 100f);
                    return;
                case 2:
                    writer.ᜂ().ᜀ(second, 0f);
                    writer.ᜂ().ᜀ(first, 100f);
                    return;
                case 3:
                    writer.ᜂ().ᜀ(first, 0f);
                    writer.ᜂ().ᜀ(second, 50f);
                    writer.ᜂ().ᜀ(first, 100f);
                    return;
                default:
                    writer.ᜂ().ᜀ(second, 0f);
                    writer.ᜂ().ᜀ(first, 50f);
                    writer.ᜂ().ᜀ(second, 100f);
                    return;
            }
        }
        if (kind == default(EffectKind) || kind == EffectKind.ᜁ)
        {
            writer.ᜀ(kind == default(EffectKind) ? -45f : 45f);
            switch (variant)
            {
                case 1:
                    writer.ᜂ().ᜀ(first, 0f);
                    writer.ᜂ().ᜀ(second, 100f);
                    return;
                case 2:
                    writer.ᜂ().ᜀ(second, 0f);
                    writer.ᜂ().ᜀ(first, 100f);
                    return;
                case 3:
                    writer.ᜂ().ᜀ(first, 0f);
                    writer.ᜂ().ᜀ(second, 50f);
                    writer.ᜂ().ᜀ(first, 100f);
                    return;
                default:
                    writer.ᜂ().ᜀ(second, 0f);
                    writer.ᜂ().ᜀ(first, 50f);
                    writer.ᜂ().ᜀ(second, 100f);
                    return;
            }
        }
        if (kind == EffectKind.ᜃ)
        {
            writer.ᜂ().ᜀ(first, 0f);
            writer.ᜂ().ᜀ(second, 100f);
            writer.ᜀ(sprᴫ.ᜁ);
            switch (variant)
            {
                case 1:
                    writer.ᜀ(PathType.ᜀ);
                    return;
                case 2:
                    writer.ᜀ(PathType.ᜁ);
                    return;
                case 3:
                    writer.ᜀ(PathType.ᜂ);
                    return;
                default:
                    writer.ᜀ(PathType.ᜃ);
                    return;
            }
        }
        writer.ᜀ(sprᴫ.ᜃ);
        if (variant == 1)
        {
            writer.ᜂ().ᜀ(first, 0f);
            writer.ᜂ().ᜀ(second, 100f);
            return;
        }
        writer.ᜂ().ᜀ(second, 0f);
        writer.ᜂ().ᜀ(first, 100f);
    }

    /// <summary>
    /// Input angles are remapped as 90 to 0, 0 to 90 and 270 to 180. Any other angle is passed
    /// through unchanged.
    /// </summary>
    private void WriteGradientBlend(GradientWriter writer, ColorBlend blend, int angle)
    {
        writer.ᜀ(sprᴫ.ᜀ);
        if (angle == 90)
        {
            writer.ᜀ(0f);
        }
        else if (angle == 0)
        {
            writer.ᜀ(90f);
        }
        else if (angle == 270)
        {
            writer.ᜀ(180f);
        }
        else
        {
            writer.ᜀ((float)angle);
        }
        // Writer values of 0 and 90 keep the blend's order, with positions scaled to percent. The
        // angle == 270 test is needed because both 270 and an input of 180 end up writing 180f,
        // and only 270 keeps the forward order.
        if (writer.ᜁ() == 90f || writer.ᜁ() == 0f || angle == 270)
        {
            for (int i = 0; i < blend.Colors.Length; i++)
            {
                writer.ᜂ().ᜀ(blend.Colors[i], blend.Positions[i] * 100f);
            }
            return;
        }
        // Other angles emit the stops in reverse with their positions mirrored. With angle 45 and
        // positions 0, 0.25, 1, the stops come out at 0, 75 and 100. Positions is read at the same
        // index as Colors.
        for (int i = blend.Colors.Length - 1; i >= 0; i--)
        {
            writer.ᜂ().ᜀ(blend.Colors[i], 100f - blend.Positions[i] * 100f);
        }
    }

    /// <summary>
    /// isSuffix is set to true only for indexes 14 to 19. Indexes 5, 6, 42 and 44 put the current
    /// culture's currency symbol first, and indexes that share a case label return the same text.
    /// Any unlisted index returns an empty string with isSuffix false.
    /// </summary>
    private string FormatCurrencySymbol(int formatIndex, out bool isSuffix)
    {
        // isSuffix is an out parameter, so it is set before any return.
        isSuffix = false;
        // CurrentInfo follows the current thread's culture, so the symbol prefixed in cases 5, 6,
        // 42 and 44 changes with it.
        NumberFormatInfo format = NumberFormatInfo.CurrentInfo;
        switch (formatIndex)
        {
            case 1:
                return RecordTableEnumerator.b("", 19);
            case 2:
                return RecordTableEnumerator.b("", 19);
            case 3:
                return RecordTableEnumerator.b("", 19);
            case 4:
                return RecordTableEnumerator.b("", 19);
            case 5:
            case 6:
                return format.CurrencySymbol + RecordTableEnumerator.b("", 19);
            case 7:
            case 8:
                return RecordTableEnumerator.b("", 19);
            case 9:
                return RecordTableEnumerator.b("", 19);
            case 10:
                return RecordTableEnumerator.b("", 19);
            case 11:
                return RecordTableEnumerator.b("", 19);
            case 12:
                return RecordTableEnumerator.b("", 19);
            case 13:
                return RecordTableEnumerator.b("", 19);
            case 14:
                isSuffix = true;
                return RecordTableEnumerator.b("", 19);
            case 15:
                isSuffix = true;
                return RecordTableEnumerator.b("", 19);
            case 16:
                isSuffix = true;
                return RecordTableEnumerator.b("", 19);
            case 17:
                isSuffix = true;
                return RecordTableEnumerator.b("", 19);
            case 18:
                isSuffix = true;
                return RecordTableEnumerator.b("", 19);
            case 19:
                isSuffix = true;
                return RecordTableEnumerator.b("", 19);
            case 20:
                return RecordTableEnumerator.b("", 19);
            case 21:
                return RecordTableEnumerator.b("", 19);
            case 22:
                return RecordTableEnumerator.b("", 19);
            case 23:
            case 24:
                return RecordTableEnumerator.b("", 19);
            case 25:
            case 26:
                return RecordTableEnumerator.b("", 19);
            case 27:
            case 36:
            case 50:
            case 52:
            case 57:
                return RecordTableEnumerator.b("", 19);
            case 28:
            case 29:
            case 51:
            case 53:
            case 54:
            case 58:
                return RecordTableEnumerator.b("", 19);
            case 30:
                return RecordTableEnumerator.b("", 19);
            case 31:
                return RecordTableEnumerator.b("", 19);
            case 32:
                return RecordTableEnumerator.b("", 19);
            case 33:
                return RecordTableEnumerator.b("", 19);
            case 34:
            case 55:
                return RecordTableEnumerator.b("", 19);
            case 35:
            case 56:
                return RecordTableEnumerator.b("", 19);
            case 37:
                return RecordTableEnumerator.b("", 19);
            case 38:
                return RecordTableEnumerator.b("", 19);
            case 39:
                return RecordTableEnumerator.b("", 19);
            case 40:
                return RecordTableEnumerator.b("", 19);
            case 41:
                return RecordTableEnumerator.b("", 19);
            case 42:
                return format.CurrencySymbol + RecordTableEnumerator.b("", 19);
            case 43:
                return RecordTableEnumerator.b("", 19);
            case 44:
                return format.CurrencySymbol + RecordTableEnumerator.b("", 19);
            case 45:
                return RecordTableEnumerator.b("", 19);
            case 46:
                return RecordTableEnumerator.b("", 19);
            case 47:
                return RecordTableEnumerator.b("", 19);
            case 48:
                return RecordTableEnumerator.b("", 19);
            default:
                return "";
        }
    }

    /// <summary>
    /// Each data point has its type converted, and context.ᜍ() supplies a format index for that
    /// type and then the format at that index. Properties are copied onto the format in a fixed
    /// order.
    /// </summary>
    private void WriteChartItems(ChartContext context, ChartSeriesNode data)
    {
        foreach (DataPoint2 point in data.ᝃ())
        {
            PointType pointType = UnitConverter.ᜀ(point.ᜍ());
            int formatIndex = context.ᜍ().ᜀ(pointType);
            PointFormat format = context.ᜍ().ᜀ(formatIndex);
            format.ᜂ(point.ᜃ());
            // point.ᜀ() is copied only when point.ᜃ() is false.
            if (!point.ᜃ())
            {
                format.ᜀ(point.ᜀ());
            }
            // This is an explicit cast, so a point that is not an AttributeSet2 throws
            // InvalidCastException.
            ApplyStyleProperties((AttributeSet2)point, format.ᜀ());
            // Only types ᜄ and ᜃ get an extra type-specific value. Every other type skips straight
            // to the shared properties.
            if (pointType == PointType.ᜄ)
            {
                format.ᜀ(point.ᜑ());
            }
            else if (pointType == PointType.ᜃ)
            {
                format.ᜁ(point.ᜇ());
            }
            format.ᜁ(point.ᜏ());
            format.ᜀ(point.ᜄ());
            // Cell content is written with data.ᝍ(), which is the same for every point in the
            // series.
            WriteCellContent(point.ᜌ(), format.ᜌ(), data.ᝍ());
            // point.ᜂ() is copied only when point.ᜊ() is true.
            if (point.ᜊ())
            {
                format.ᜂ(point.ᜂ());
            }
            format.ᜀ(point.ᜆ());
            format.ᜁ(point.ᜐ());
            format.ᜂ(point.ᜎ());
        }
    }

    /// <summary>
    /// The text style goes to provider.ᜁ() and the fill to provider.ᜀ(). body.ᜅ() must not be null,
    /// because WriteFillProperties does not check for it.
    /// </summary>
    private void WriteContent(ShapeTextBody body, IStyleProvider provider)
    {
        WriteTextStyle((BorderStyle4)body, provider.ᜁ());
        WriteFillProperties(body.ᜅ(), provider.ᜀ());
    }

    /// <summary>
    /// This does the same two steps as the ShapeTextBody overload, using the cell and the writer's
    /// two targets.
    /// </summary>
    private void WriteContent(TableCell cell, CellWriter writer)
    {
        WriteTextStyle((BorderStyle4)cell, writer.ᜁ());
        WriteFillProperties(cell.ᜅ(), writer.ᜀ());
    }

    private Color ApplyAlpha(Color color, int percent)
    {
        // percent*255/100 uses integer division, so 100 gives 255 and 50 gives 127. A percent
        // above 100 or below 0 gives a value outside 0 to 255, for example 101 gives 257, and
        // Color.FromArgb throws ArgumentException.
        return Color.FromArgb(percent * 255 / 100, color);
    }

    private Color ToOpaqueColor(Color color)
    {
        // R, G and B are kept and alpha is set to 255, whatever the input alpha was.
        return Color.FromArgb(255, (int)color.R, (int)color.G, (int)color.B);
    }
}
