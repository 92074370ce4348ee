/*
 * Turns chart and cell formatting into writer calls. Gradient styles and color blends become an
 * angle, a gradient kind and percentage color stops on a PaletteSink. Built-in number format
 * indices become format strings, and each trendline frame of a series is copied into a new host
 * trendline entry. Small color helpers set alpha from a percentage, force full opacity, or shift
 * brightness toward black or white. The class also implements the dispose pattern: Dispose4
 * releases aaqq and aaqr and records this in aaqy, so later calls do nothing more.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;

internal partial class CellStyleWriter : IDisposable
{
    /// <summary>
    /// Chooses an angle or corner and a stop pattern from the style and variant. Both linear
    /// families use one scheme: variant 1 runs color1 to color2 and variant 2 reverses it. Variant
    /// 3 puts color2 at the 50% midpoint between color1 ends, and any other variant, including 0 or
    /// negative, gives the mirror of variant 3.
    /// </summary>
    private void ApplyGradientStyle(PaletteSink sink, TextDirectionKind style, int variant, Color color1, Color color2)
    {
        if (style == TextDirectionKind.Horizontal || style == TextDirectionKind.FromTitle || style == TextDirectionKind.Vertical)
        {
            // Vertical gets angle 0, while Horizontal and FromTitle both get 90.
            if (style == TextDirectionKind.Vertical)
            {
                sink.SetAngle(0f);
            }
            else
            {
                sink.SetAngle(90f);
            }
            if (variant == 1)
            {
                sink.GetStops().Add(color1, 0f);
                sink.GetStops().Add(color2, 100f);
                return;
            }
            if (variant == 2)
            {
                sink.GetStops().Add(color2, 0f);
                sink.GetStops().Add(color1, 100f);
                return;
            }
            if (variant == 3)
            {
                sink.GetStops().Add(color1, 0f);
                sink.GetStops().Add(color2, 50f);
                sink.GetStops().Add(color1, 100f);
                return;
            }
            sink.GetStops().Add(color2, 0f);
            sink.GetStops().Add(color1, 50f);
            sink.GetStops().Add(color2, 100f);
            return;
        }
        if (style == TextDirectionKind.DiagonalUp || style == TextDirectionKind.DiagonalDown)
        {
            // DiagonalUp uses -45 and DiagonalDown 45, and the stop layout below matches the
            // linear branch above.
            if (style == TextDirectionKind.DiagonalUp)
            {
                sink.SetAngle(-45f);
            }
            else
            {
                sink.SetAngle(45f);
            }
            if (variant == 1)
            {
                sink.GetStops().Add(color1, 0f);
                sink.GetStops().Add(color2, 100f);
                return;
            }
            if (variant == 2)
            {
                sink.GetStops().Add(color2, 0f);
                sink.GetStops().Add(color1, 100f);
                return;
            }
            if (variant == 3)
            {
                sink.GetStops().Add(color1, 0f);
                sink.GetStops().Add(color2, 50f);
                sink.GetStops().Add(color1, 100f);
                return;
            }
            sink.GetStops().Add(color2, 0f);
            sink.GetStops().Add(color1, 50f);
            sink.GetStops().Add(color2, 100f);
            return;
        }
        // FromCorner always uses two stops, color1 at 0 and color2 at 100, with a rectangle
        // gradient. The variant picks only the corner, and any value other than 1 to 3 falls to
        // BottomRight.
        if (style == TextDirectionKind.FromCorner)
        {
            sink.GetStops().Add(color1, 0f);
            sink.GetStops().Add(color2, 100f);
            sink.SetGradientKind(GradientKind3.Rectangle);
            if (variant == 1)
            {
                sink.SetAngleKind(AngleKind.TopLeft);
                return;
            }
            if (variant == 2)
            {
                sink.SetAngleKind(AngleKind.TopRight);
                return;
            }
            if (variant == 3)
            {
                sink.SetAngleKind(AngleKind.BottomLeft);
                return;
            }
            sink.SetAngleKind(AngleKind.BottomRight);
            return;
        }
        // Every remaining style becomes a path gradient with no angle set. Only variant 1 keeps
        // color1 first; all other variants swap the two colors.
        sink.SetGradientKind(GradientKind3.Path);
        if (variant == 1)
        {
            sink.GetStops().Add(color1, 0f);
            sink.GetStops().Add(color2, 100f);
            return;
        }
        sink.GetStops().Add(color2, 0f);
        sink.GetStops().Add(color1, 100f);
    }

    /// <summary>
    /// Converts a ColorBlend and its angle into a linear gradient on the sink. Blend positions are
    /// fractions from 0 to 1 and become percentages. Positions must have at least as many entries
    /// as Colors, or the indexing throws.
    /// </summary>
    private void ApplyColorBlend(PaletteSink sink, ColorBlend blend, int angle)
    {
        int index;
        int reverseIndex;

        sink.SetGradientKind(GradientKind3.Linear);
        // Swaps 0 and 90 and maps 270 to 180; other angles, 180 included, pass through unchanged.
        if (angle == 90)
        {
            sink.SetAngle(0f);
        }
        else if (angle == 0)
        {
            sink.SetAngle(90f);
        }
        else if (angle == 270)
        {
            sink.SetAngle(180f);
        }
        else
        {
            sink.SetAngle((float) angle);
        }
        // Keeps forward order when the angle read back from the sink is 0 or 90, or when the input
        // was 270. Any other angle, such as 45 or 180, takes the reversed loop below.
        if (sink.GetAngle() == 90f || sink.GetAngle() == 0f || angle == 270)
        {
            for (index = 0; index < blend.Colors.Length; index++)
            {
                sink.GetStops().Add(blend.Colors[index], blend.Positions[index] * 100f);
            }
            return;
        }
        // Walks the colors from last to first and mirrors each position, so a stop at 0.25 becomes
        // 75 and ascending positions still produce stops rising from 0 to 100.
        for (reverseIndex = blend.Colors.Length - 1; reverseIndex >= 0; reverseIndex--)
        {
            sink.GetStops().Add(blend.Colors[reverseIndex], 100f - (blend.Positions[reverseIndex] * 100f));
        }
    }

    /// <summary>
    /// Maps a built-in number format index to its format string. isDate is true only for indices 14
    /// through 19. Indices 5, 6, 42 and 44 start with the current culture's currency symbol, so
    /// their result varies with the thread culture. Unknown indices, including 0 and negatives, go
    /// to the default branch.
    /// </summary>
    private string GetBuiltInFormat(int formatIndex, out bool isDate)
    {
        isDate = false;
        NumberFormatInfo numberFormat = NumberFormatInfo.CurrentInfo;
        switch (formatIndex)
        {
            case 1:
                return "";
            case 2:
                return "";
            case 3:
                return "";
            case 4:
                return "";
            case 5:
            case 6:
                return (numberFormat.CurrencySymbol + "");
            case 7:
            case 8:
                return "";
            case 9:
                return "";
            case 10:
                return "";
            case 11:
                return "";
            case 12:
                return "";
            case 13:
                return "";
            case 14:
                isDate = true;
                return "";
            case 15:
                isDate = true;
                return "";
            case 16:
                isDate = true;
                return "";
            case 17:
                isDate = true;
                return "";
            case 18:
                isDate = true;
                return "";
            case 19:
                isDate = true;
                return "";
            case 20:
                return "";
            case 21:
                return "";
            case 22:
                return "";
            case 23:
            case 24:
                return "";
            case 25:
            case 26:
                return "#%";
            case 27:
            case 36:
            case 50:
            case 52:
            case 57:
                return "";
            case 28:
            case 29:
            case 51:
            case 53:
            case 54:
            case 58:
                return "";
            case 30:
                return "";
            case 31:
                return "";
            case 32:
                return "";
            case 33:
                return "";
            case 34:
            case 55:
                return "";
            case 35:
            case 56:
                return "";
            case 37:
                return "";
            case 38:
                return "";
            case 39:
                return "";
            case 40:
                return "";
            case 41:
                return "";
            case 42:
                return (numberFormat.CurrencySymbol + "");
            case 43:
                return "";
            case 44:
                return (numberFormat.CurrencySymbol + "");
            case 45:
                return "";
            case 46:
                return "";
            case 47:
                return "";
            case 48:
                return "";
            default:
                return "";
        }
    }

    /// <summary>
    /// Adds one host trendline for each frame of the series, in frame order, and fills it from that
    /// frame. The index returned by Add is used to fetch the new entry before any property is set.
    /// </summary>
    private void WriteTrendlines(IPlotHost host, CellValue2 series)
    {
        foreach (FrameInfo frame in series.GetFrames())
        {
            TrendlineKind kind = ItemKeyFactory.ToTrendlineKind(frame.GetTrendType());
            int index = host.GetTrendlines().Add(kind);
            EntryBuilder entry = host.GetTrendlines().GetAt(index);
            entry.SetNameAuto(frame.IsNameAuto());
            // The explicit name is copied only when automatic naming is off; otherwise only the
            // auto flag is set.
            if (!frame.IsNameAuto())
            {
                entry.SetName(frame.GetName());
            }
            this.WriteBorder(frame, entry.GetBorder());
            // Order applies only to polynomial fits and period only to moving averages; other
            // kinds get neither.
            if (kind == TrendlineKind.Polynomial)
            {
                entry.SetOrder(frame.GetOrder());
            }
            else if (kind == TrendlineKind.MovingAverage)
            {
                entry.SetPeriod(frame.GetPeriod());
            }
            entry.SetForward(frame.GetForward());
            entry.SetBackward(frame.GetBackward());
            // The data label is formatted using the series chart type, since the frame carries
            // none.
            this.WriteFormatting(frame.GetDataLabel(), entry.GetDataLabel(), series.GetChartType());
            // The intercept is written only when the frame has one, so otherwise the entry keeps
            // its own value.
            if (frame.HasIntercept())
            {
                entry.SetIntercept(frame.GetIntercept());
            }
            entry.SetDisplayEquation(frame.GetDisplayEquation());
            entry.SetDisplayRSquared(frame.GetDisplayRSquared());
            entry.SetIncludeInLegend(frame.GetIncludeInLegend());
            entry.SetLineColor(frame.GetLineColor());
            entry.SetLineWidth(frame.GetLineWidth());
        }
    }

    /// <summary>
    /// Text style is written before borders, and both overloads follow this same two-step order.
    /// </summary>
    private void WriteStyle(ColorSwatch swatch, NodeOptions options)
    {
        this.WriteTextStyle(swatch, options.GetTextStyle());
        this.WriteBorders(swatch.GetBorders(), options.GetBorders());
        return;
    }

    private void WriteStyle(FontStyle2 fontStyle, CellOptions2 options)
    {
        this.WriteTextStyle(fontStyle, options.GetTextStyle());
        this.WriteBorders(fontStyle.GetBorders(), options.GetBorders());
        return;
    }

    /// <summary>
    /// Converts 0 to 100 into an alpha of 0 to 255 with integer division and keeps the RGB. For
    /// example, 50 gives 12750 / 100 = 127. A percentage outside 0 to 100 gives an alpha outside 0
    /// to 255, which Color.FromArgb rejects with an ArgumentException.
    /// </summary>
    private Color WithAlphaPercent(Color color, int percent)
    {
        return Color.FromArgb((percent * 0xff) / 100, color);
    }

    /// <summary>
    /// Drops any transparency by rebuilding the color with alpha 255 and the same red, green and
    /// blue.
    /// </summary>
    private Color Opaque(Color color)
    {
        return Color.FromArgb(0xff, color.R, color.G, color.B);
    }

    /// <summary>
    /// Treats level 0.5 as neutral: below it each channel is scaled toward black, and above it each
    /// is moved toward white. At exactly 0.5 the input is returned unchanged, alpha included. A
    /// changed color comes back fully opaque, because the three-argument FromArgb sets alpha to
    /// 255. For example, level 0.25 gives factor 0.5, so red 200 becomes 100.
    /// </summary>
    private Color AdjustBrightness(Color color, double level)
    {
        double factor;
        if (level < 0.5)
        {
            // Level should stay within 0 to 1; outside that range the channels leave 0 to 255 and
            // Color.FromArgb throws.
            factor = level * 2.0;
            color = Color.FromArgb((int) (color.R * factor), (int) (color.G * factor), (int) (color.B * factor));
        }
        else if (level > 0.5)
        {
            // For example, level 0.75 gives factor 0.5, so red 100 becomes 100 + 155 × 0.5 = 177
            // after truncation.
            factor = (level - 0.5) * 2.0;
            color = Color.FromArgb((int) (color.R + ((255 - color.R) * factor)), (int) (color.G + ((255 - color.G) * factor)), (int) (color.B + ((255 - color.B) * factor)));
        }
        return color;
    }

    /// <summary>
    /// Returns true for 14 kinds in the doughnut, radar, surface, cone and pyramid families, and
    /// false for every other kind.
    /// </summary>
    private bool IsSpecialKind(RecordKind2 kind)
    {
        switch (kind)
        {
            case RecordKind2.Doughnut:
            case RecordKind2.DoughnutExploded:
            case RecordKind2.Radar:
            case RecordKind2.RadarMarkers:
            case RecordKind2.RadarFilled:
            case RecordKind2.Surface3D:
            case RecordKind2.Surface3DNoColor:
            case RecordKind2.Cone:
            case RecordKind2.ConeStacked:
            case RecordKind2.Cone3D:
            case RecordKind2.Pyramid:
            case RecordKind2.PyramidStacked:
            case RecordKind2.PyramidStacked100:
            case RecordKind2.Pyramid3D:
                {
                    return true;
                }
        }
        return false;
    }

    /// <summary>
    /// The finalizer passes false, so aaqq and aaqr are not touched during finalization and only
    /// the aaqy flag is set.
    /// </summary>
    ~CellStyleWriter()
    {
        this.Dispose4(false);
    }

    /// <summary>
    /// Releases aaqq and aaqr, then suppresses finalization so the finalizer does not run for an
    /// instance already released.
    /// </summary>
    public void Dispose()
    {
        this.Dispose4(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// A second public entry point that does exactly what Dispose does.
    /// </summary>
    public void ReleaseResources()
    {
        this.Dispose();
    }

    protected virtual void Dispose4(bool disposing)
    {
        // aaqy makes disposal run once; every call after the first returns here.
        if (this.aaqy)
        {
            return;
        }
        // Only an explicit Dispose call releases aaqq and aaqr, and each is checked for null first
        // because either may be absent.
        if (disposing)
        {
            if (this.aaqq != null)
            {
                this.aaqq.Dispose();
            }
            if (this.aaqr != null)
            {
                this.aaqr.Dispose();
            }
        }
        // Set last, after the releases; if one of them throws, aaqy stays false and a later call
        // tries again.
        this.aaqy = true;
    }
}
