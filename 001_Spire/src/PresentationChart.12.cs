internal partial class PresentationChart : ChartElementBase, Spire.Presentation.Charts.IChart {
    /// <summary>
    /// Copies one chart axis's settings onto the given scale object in a fixed order: number
    /// format, axis line, visibility, gridlines, title, scale limits and units, display unit, date
    /// units, log and reverse flags, tick labels and marks, crossing point, and last the label
    /// font, color and rotation. Most enum settings are turned into numeric casts through switch
    /// tables. Values that have no case leave the scale unchanged, so for those the scale keeps its
    /// earlier state. A null axis writes nothing.
    /// </summary>
    private void WriteAxis(Spire.Presentation.Charts.ChartAxis axis, AxisScale2 scale) {
        // A missing axis is not treated as an error; the scale keeps whatever it already holds.
        if (axis == null) return;

        // Assigned only inside the title branch, from whichever of the title's two text sources is
        // present.
        ActiveSlideWriter titleText;
        // Hold the label color taken from the axis's own text and from the chart-wide text body;
        // each stays unassigned unless its branch runs.
        System.Drawing.Color axisTextColor, bodyTextColor;

        // Label position 2 is written only when big is set; a cleared flag writes nothing, so it
        // never resets an earlier value.
        if (axis.big) scale.ahxl((LabelPosition)2);

        // The format is copied only when it differs both from the empty string and from the value
        // returned by TextLineFormatCollection.b("", 1); otherwise the scale keeps its own number
        // format.
        if (axis.NumberFormat != "")
            if (axis.NumberFormat != Spire.Presentation.Collections.TextLineFormatCollection.b("", 1)) {
                // bid goes to the same target just before the format string, so here a format is
                // never written without it.
                scale.__n785f3ec7eb32f30b90cd0fcf().__n5feceb66ffc86f38d952786c(axis.bid);
                scale.__n785f3ec7eb32f30b90cd0fcf().__n5feceb66ffc86f38d952786c(axis.NumberFormat);
            }

        // A null line fill skips this whole block. Fill types other than UnDefined, None and Solid
        // have no case, so they change nothing here.
        if (axis.ChartEffectFormat.Line.FillFormat != null) switch (axis.ChartEffectFormat.Line.FillFormat.FillType) {
                case Spire.Presentation.Drawing.FillFormatType.UnDefined:
                    // UnDefined maps to 1 and None to 0. Solid maps to 2 and is the only case that
                    // also writes a color.
                    scale.__n6b86b273ff34fce19d6b804e().__n5feceb66ffc86f38d952786c((SixAlignment)1);
                    break;
                case Spire.Presentation.Drawing.FillFormatType.None:
                    scale.__n6b86b273ff34fce19d6b804e().__n5feceb66ffc86f38d952786c((SixAlignment)0);
                    break;
                case Spire.Presentation.Drawing.FillFormatType.Solid:
                    scale.__n6b86b273ff34fce19d6b804e().__n5feceb66ffc86f38d952786c((SixAlignment)2);
                    // A plain color (SchemeColor None) is taken directly from bers.Color. A scheme
                    // color is looked up by its bezh index in the array returned by axrj().
                    // Because of the bounds check, an index of -1 or one past the end falls back
                    // to SolidFillColor.Color instead of throwing.
                    if (axis.ChartEffectFormat.Line.FillFormat.bers.SchemeColor == Spire.Presentation.Drawing.SchemeColor.None) scale.__n6b86b273ff34fce19d6b804e().__n5feceb66ffc86f38d952786c(axis.ChartEffectFormat.Line.FillFormat.bers.Color);
                    else if (axis.ChartEffectFormat.Line.FillFormat.SolidFillColor.bezh >= 0 && axis.ChartEffectFormat.Line.FillFormat.SolidFillColor.bezh < scale.ahxq().__ne629fa6598d732768f7c726b().ajrg().axrj().Length) {
                        System.Drawing.Color color = scale.ahxq().__ne629fa6598d732768f7c726b().ajrg().axrj()[axis.ChartEffectFormat.Line.FillFormat.SolidFillColor.bezh];
                        // The palette entry is wrapped in an adjuster and passed to the fill's
                        // ColorTransforms before bfan() reads the result, so the transforms stored
                        // on the line fill act on the palette color before it is written.
                        Spire.Presentation.Drawing.ColorFormat.ColorAdjuster colorfmt = new Spire.Presentation.Drawing.ColorFormat.ColorAdjuster(color);
                        axis.ChartEffectFormat.Line.FillFormat.bers.ColorTransforms.aqmh(colorfmt);
                        scale.__n6b86b273ff34fce19d6b804e().__n5feceb66ffc86f38d952786c(colorfmt.bfan());
                    }
                    else scale.__n6b86b273ff34fce19d6b804e().__n5feceb66ffc86f38d952786c(axis.ChartEffectFormat.Line.FillFormat.SolidFillColor.Color);

                    // The false flag follows the color for every solid fill, whichever of the
                    // three color sources was used.
                    scale.__n6b86b273ff34fce19d6b804e().__n5feceb66ffc86f38d952786c(false);
                    break;
            }
        // NaN marks an unset width, so the scale keeps its own line width unless the axis carries
        // a number.
        if (!float.IsNaN(axis.ChartEffectFormat.Line.Width)) scale.__n6b86b273ff34fce19d6b804e().__n6b86b273ff34fce19d6b804e().__n5feceb66ffc86f38d952786c(axis.ChartEffectFormat.Line.Width);

        // Visibility is written on every call, unlike most settings below, which are written only
        // when set.
        scale.__n4e07408562bedb8b60ce05c1(axis.IsVisible);
        Spire.Presentation.LineDashStyleType dest = axis.MajorGridTextLines.DashStyle;
        // Each dash style maps to a numeric code, and the System variants share codes with their
        // plain forms. SystemDash and Dash both give 0, SystemDot and Dot both give 10, and
        // SystemDashDot and DashDot both give 1, while SystemDashDotDot has its own 9. A style
        // without a case writes nothing.
        switch (dest) {
            case Spire.Presentation.LineDashStyleType.Solid:
                // Solid maps to 6.
                scale.__n4fc82b26aecb47d2868c4efb().__n6b86b273ff34fce19d6b804e().__n5feceb66ffc86f38d952786c((TextDirection2)6);
                break;
            case Spire.Presentation.LineDashStyleType.Dot:
                scale.__n4fc82b26aecb47d2868c4efb().__n6b86b273ff34fce19d6b804e().__n5feceb66ffc86f38d952786c((TextDirection2)10);
                break;
            case Spire.Presentation.LineDashStyleType.Dash:
                scale.__n4fc82b26aecb47d2868c4efb().__n6b86b273ff34fce19d6b804e().__n5feceb66ffc86f38d952786c((TextDirection2)0);
                break;
            case Spire.Presentation.LineDashStyleType.LargeDash:
                scale.__n4fc82b26aecb47d2868c4efb().__n6b86b273ff34fce19d6b804e().__n5feceb66ffc86f38d952786c((TextDirection2)2);
                break;
            case Spire.Presentation.LineDashStyleType.DashDot:
                scale.__n4fc82b26aecb47d2868c4efb().__n6b86b273ff34fce19d6b804e().__n5feceb66ffc86f38d952786c((TextDirection2)1);
                break;
            case Spire.Presentation.LineDashStyleType.LargeDashDot:
                scale.__n4fc82b26aecb47d2868c4efb().__n6b86b273ff34fce19d6b804e().__n5feceb66ffc86f38d952786c((TextDirection2)3);
                break;
            case Spire.Presentation.LineDashStyleType.LargeDashDotDot:
                scale.__n4fc82b26aecb47d2868c4efb().__n6b86b273ff34fce19d6b804e().__n5feceb66ffc86f38d952786c((TextDirection2)4);
                break;
            case Spire.Presentation.LineDashStyleType.SystemDash:
                scale.__n4fc82b26aecb47d2868c4efb().__n6b86b273ff34fce19d6b804e().__n5feceb66ffc86f38d952786c((TextDirection2)0);
                break;
            case Spire.Presentation.LineDashStyleType.SystemDot:
                scale.__n4fc82b26aecb47d2868c4efb().__n6b86b273ff34fce19d6b804e().__n5feceb66ffc86f38d952786c((TextDirection2)10);
                break;
            case Spire.Presentation.LineDashStyleType.SystemDashDot:
                scale.__n4fc82b26aecb47d2868c4efb().__n6b86b273ff34fce19d6b804e().__n5feceb66ffc86f38d952786c((TextDirection2)1);
                break;
            case Spire.Presentation.LineDashStyleType.SystemDashDotDot:
                scale.__n4fc82b26aecb47d2868c4efb().__n6b86b273ff34fce19d6b804e().__n5feceb66ffc86f38d952786c((TextDirection2)9);
                break;
        }
        // Only None and Solid major gridline fills are handled. None writes 0, and any other fill
        // type leaves the gridline fill untouched.
        if (axis.MajorGridTextLines.FillFormat.FillType == Spire.Presentation.Drawing.FillFormatType.None) scale.__n4fc82b26aecb47d2868c4efb().__n5feceb66ffc86f38d952786c((SixAlignment)0);
        else if (axis.MajorGridTextLines.FillFormat.FillType == Spire.Presentation.Drawing.FillFormatType.Solid) {
            // The 1 is written only when the current value reads 0, so a solid fill replaces a 0
            // with 1 but leaves any nonzero value as it is.
            if (scale.__n4fc82b26aecb47d2868c4efb().__nd4735e3a265e16eee03f5971() == 0) scale.__n4fc82b26aecb47d2868c4efb().__n5feceb66ffc86f38d952786c((SixAlignment)1);
            // This uses the same three-way color choice as the axis line: the direct color, the
            // palette entry at the bezh index with the transforms applied, or SolidFillColor.Color
            // when the index is out of range.
            if (axis.MajorGridTextLines.FillFormat.SolidFillColor.SchemeColor == Spire.Presentation.Drawing.SchemeColor.None) scale.__n4fc82b26aecb47d2868c4efb().__n5feceb66ffc86f38d952786c(axis.MajorGridTextLines.FillFormat.SolidFillColor.Color);
            else if (axis.MajorGridTextLines.FillFormat.SolidFillColor.bezh >= 0 && axis.MajorGridTextLines.FillFormat.SolidFillColor.bezh < scale.ahxq().__ne629fa6598d732768f7c726b().ajrg().axrj().Length) {
                System.Drawing.Color color = scale.ahxq().__ne629fa6598d732768f7c726b().ajrg().axrj()[axis.MajorGridTextLines.FillFormat.SolidFillColor.bezh];
                Spire.Presentation.Drawing.ColorFormat.ColorAdjuster colorfmt = new Spire.Presentation.Drawing.ColorFormat.ColorAdjuster(color);
                axis.MajorGridTextLines.FillFormat.bers.ColorTransforms.aqmh(colorfmt);
                scale.__n4fc82b26aecb47d2868c4efb().__n5feceb66ffc86f38d952786c(colorfmt.bfan());
            } else scale.__n4fc82b26aecb47d2868c4efb().__n5feceb66ffc86f38d952786c(axis.MajorGridTextLines.FillFormat.SolidFillColor.Color);
            // The trailing false is written for every solid gridline fill, as it is for the axis
            // line.
            scale.__n4fc82b26aecb47d2868c4efb().__n5feceb66ffc86f38d952786c(false);
        }
        // Minor gridlines react only to a None fill, which writes 0. A solid or other fill leaves
        // them as the scale had them.
        if (axis.MinorGridLines.FillFormat.FillType == Spire.Presentation.Drawing.FillFormatType.None) scale.__n6b51d431df5d7f141cbececc().__n5feceb66ffc86f38d952786c((SixAlignment)0);

        // Nothing about the title is written when HasTitle is false, so this method does not clear
        // a title already on the scale.
        if (axis.HasTitle) {
            // An empty Text writes the value returned by TextLineFormatCollection.b("", 1).
            // Otherwise the text comes from aton() on TextProperties cast to ActiveSlideWriter.
            scale.__n5f9c4ab08cac7457e9111a30().__n5feceb66ffc86f38d952786c(axis.Title.TextProperties.Text != "" ? (axis.Title.TextProperties as ActiveSlideWriter).aton() : Spire.Presentation.Collections.TextLineFormatCollection.b("", 1));
            // The font source prefers bcj over bch, while titleText just below prefers bch over
            // bcj. When both exist, the font and the color come from different sources.
            scale.__n5f9c4ab08cac7457e9111a30().__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(this.CreateFont(axis.Title.bcj != null ? axis.Title.bcj : axis.Title.bch, true, false));

            titleText = axis.Title.bch != null ? axis.Title.bch : axis.Title.bcj;
            // The color comes from the title's own solid fill. When that fill has no SolidColor,
            // it comes from the first paragraph's default fill instead. If neither solid fill is
            // present, no color is written. Both tests need at least one paragraph, so a title
            // with no paragraphs writes no color.
            if (titleText.__n4523540f1504cd17100c4835().Count > 0 && titleText.__n6b51d431df5d7f141cbececc() != null && titleText.__n6b51d431df5d7f141cbececc().Fill.FillType == Spire.Presentation.Drawing.FillFormatType.Solid)
                scale.__n5f9c4ab08cac7457e9111a30().__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(titleText.__n6b51d431df5d7f141cbececc().Fill.SolidColor != null ? titleText.__n6b51d431df5d7f141cbececc().Fill.SolidColor.Color : titleText.__n4523540f1504cd17100c4835()[0].ParagraphProperties.DefaultTextRangeProperties.Fill.SolidColor.Color);
            else if (titleText.__n4523540f1504cd17100c4835().Count > 0 && titleText.__n4523540f1504cd17100c4835()[0].ParagraphProperties.DefaultTextRangeProperties.Fill.FillType == Spire.Presentation.Drawing.FillFormatType.Solid) scale.__n5f9c4ab08cac7457e9111a30().__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(titleText.__n4523540f1504cd17100c4835()[0].ParagraphProperties.DefaultTextRangeProperties.Fill.SolidColor.Color);
            if (!float.IsNaN(axis.Title.Left)) {                                                                                                                                                           // Position X
                scale.__n5f9c4ab08cac7457e9111a30().__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(false);
                // Left is multiplied by 4000, truncated to an integer, divided by the width from
                // __n7902699be42c8a8e46fbbb45() and multiplied by 1.4. For Left 0.25 and a width
                // of 1000 this gives 1000 / 1000 * 1.4 = 1.4, stored as 1. A NaN Left skips both
                // this and the flag before it.
                scale.__n5f9c4ab08cac7457e9111a30().__n5feceb66ffc86f38d952786c().SetHeight((int)(((int)(axis.Title.Left * 4000f)) / scale.ahxq().__n7902699be42c8a8e46fbbb45().Width * 1.4));
            }
            if (!float.IsNaN(axis.Title.Top)) {                                                                                                                                                            // Position Y
                scale.__n5f9c4ab08cac7457e9111a30().__n5feceb66ffc86f38d952786c().__n6b86b273ff34fce19d6b804e(false);
                // Top uses the same formula against the height. Top 0.5 with a height of 2000
                // gives 2000 / 2000 * 1.4 = 1.4, stored as 1.
                scale.__n5f9c4ab08cac7457e9111a30().__n5feceb66ffc86f38d952786c().__n4e07408562bedb8b60ce05c1((int)(((int)(axis.Title.Top * 4000f)) / scale.ahxq().__n7902699be42c8a8e46fbbb45().Height * 1.4));
            }
            // Size is written only when both Height and Width are numbers. Unlike the position, it
            // has no 1.4 factor, so Height 0.5 against a height of 1000 gives 2000 / 1000 = 2.
            if (!float.IsNaN(axis.Title.Height) && !float.IsNaN(axis.Title.Width)) {                                                                                                                        // Width & Height
                scale.__n5f9c4ab08cac7457e9111a30().__n5feceb66ffc86f38d952786c().__nd4735e3a265e16eee03f5971(false);
                scale.__n5f9c4ab08cac7457e9111a30().__n5feceb66ffc86f38d952786c().__n6b86b273ff34fce19d6b804e(((int)(axis.Title.Height * 4000f)) / scale.ahxq().__n7902699be42c8a8e46fbbb45().Height);
                scale.__n5f9c4ab08cac7457e9111a30().__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(((int)(axis.Title.Width * 4000f)) / scale.ahxq().__n7902699be42c8a8e46fbbb45().Width);
            }
            // The title's rotation is atmt cast to int and written with its sign unchanged, unlike
            // the axis labels below, which negate it. A NaN atmt, or text properties of another
            // type, write nothing.
            if (axis.Title.TextProperties is ActiveSlideWriter && !float.IsNaN((axis.Title.TextProperties as ActiveSlideWriter).atmt)) scale.__n5f9c4ab08cac7457e9111a30().__n5feceb66ffc86f38d952786c((int)(axis.Title.TextProperties as ActiveSlideWriter).atmt);
        }

        // The major unit, maximum and minimum are each written only when their auto flag is off.
        // In each case a false flag is set first, and then the value is written as a double.
        if (!axis.IsAutoMajor) {
            scale.__n2c624232cdd221771294dfbb(false);
            scale.__nd4735e3a265e16eee03f5971((double)axis.MajorUnit);
        }
        if (!axis.IsAutoMax) {
            scale.__n7902699be42c8a8e46fbbb45(false);
            scale.__nef2d127de37b942baad06145((double)axis.MaxValue);
        }
        if (!axis.IsAutoMin) {
            scale.__ne7f6c011776e8db7cd330b54(false);
            scale.__nef2d127de37b942baad06145((double)axis.MinValue);
        }
        // The minor unit is written with no flag call before it.
        if (!axis.IsAutoMinor) scale.__n7902699be42c8a8e46fbbb45((double)axis.MinorUnit);
        // LogScale, and the IsLogScale and IsReversed flags further down, are written on every
        // call, whether or not the axis uses them.
        scale.__n2c624232cdd221771294dfbb((double)axis.LogScale);
        // Only Hundreds, Thousands, Millions, Billions and Trillions get their own codes (-2, -3,
        // -6, -9 and -12). TenThousands, HundredThousands, TenMillions, HundredMillions and any
        // other value all write 0.
        switch (axis.DisplayUnit) {
            case Spire.Presentation.Charts.ChartDisplayUnitType.Hundreds:
                scale.__neb1e33e8a81b697b75855af6().__n5feceb66ffc86f38d952786c((NegativeStep)(-2));
                break;
            case Spire.Presentation.Charts.ChartDisplayUnitType.Thousands:
                scale.__neb1e33e8a81b697b75855af6().__n5feceb66ffc86f38d952786c((NegativeStep)(-3));
                break;
            case Spire.Presentation.Charts.ChartDisplayUnitType.TenThousands:
            case Spire.Presentation.Charts.ChartDisplayUnitType.HundredThousands:
                scale.__neb1e33e8a81b697b75855af6().__n5feceb66ffc86f38d952786c((NegativeStep)0);
                break;
            case Spire.Presentation.Charts.ChartDisplayUnitType.Millions:
                scale.__neb1e33e8a81b697b75855af6().__n5feceb66ffc86f38d952786c((NegativeStep)(-6));
                break;
            case Spire.Presentation.Charts.ChartDisplayUnitType.TenMillions:
            case Spire.Presentation.Charts.ChartDisplayUnitType.HundredMillions:
            default:
                scale.__neb1e33e8a81b697b75855af6().__n5feceb66ffc86f38d952786c((NegativeStep)0);
                break;
            case Spire.Presentation.Charts.ChartDisplayUnitType.Billions:
                scale.__neb1e33e8a81b697b75855af6().__n5feceb66ffc86f38d952786c((NegativeStep)(-9));
                break;
            case Spire.Presentation.Charts.ChartDisplayUnitType.Trillions:
                scale.__neb1e33e8a81b697b75855af6().__n5feceb66ffc86f38d952786c((NegativeStep)(-12));
                break;
        }
        // Days, Months and Years map to 1, 2 and 3. Any other unit writes nothing and leaves the
        // scale's own value.
        Spire.Presentation.Charts.ChartBaseUnitType dest2 = axis.BaseUnitScale;
        switch (dest2) {
            case Spire.Presentation.Charts.ChartBaseUnitType.Days:
                scale.__n6b86b273ff34fce19d6b804e((PairedIndex)1);
                break;
            case Spire.Presentation.Charts.ChartBaseUnitType.Months:
                scale.__n6b86b273ff34fce19d6b804e((PairedIndex)2);
                break;
            case Spire.Presentation.Charts.ChartBaseUnitType.Years:
                scale.__n6b86b273ff34fce19d6b804e((PairedIndex)3);
                break;
        }
        // The major unit uses the same table as the base unit, but it is sent through the
        // PairedIndex overload of __nd4735e3a265e16eee03f5971.
        Spire.Presentation.Charts.ChartBaseUnitType dest3 = axis.MajorUnitScale;
        switch (dest3) {
            case Spire.Presentation.Charts.ChartBaseUnitType.Days:
                scale.__nd4735e3a265e16eee03f5971((PairedIndex)1);
                break;
            case Spire.Presentation.Charts.ChartBaseUnitType.Months:
                scale.__nd4735e3a265e16eee03f5971((PairedIndex)2);
                break;
            case Spire.Presentation.Charts.ChartBaseUnitType.Years:
                scale.__nd4735e3a265e16eee03f5971((PairedIndex)3);
                break;
        }
        scale.__nd4735e3a265e16eee03f5971(axis.IsLogScale);
        scale.__n4e07408562bedb8b60ce05c1(axis.IsReversed);
        // High, Low, NextToAxis and None map to 0 through 3. The ChartKind cast selects this ahxl
        // overload rather than the ones taking LabelPosition, FillKind3 or ValueKind.
        Spire.Presentation.Charts.TickLabelPositionType dest4 = axis.TickLabelPosition;
        switch (dest4) {
            case Spire.Presentation.Charts.TickLabelPositionType.TickLabelPositionHigh:
                scale.ahxl((ChartKind)0);
                break;
            case Spire.Presentation.Charts.TickLabelPositionType.TickLabelPositionLow:
                scale.ahxl((ChartKind)1);
                break;
            case Spire.Presentation.Charts.TickLabelPositionType.TickLabelPositionNextToAxis:
                scale.ahxl((ChartKind)2);
                break;
            case Spire.Presentation.Charts.TickLabelPositionType.TickLabelPositionNone:
                scale.ahxl((ChartKind)3);
                break;
        }
        // A zero offset is never written, so in that case the scale keeps its own offset.
        if (axis.LblOffset != 0) scale.__n785f3ec7eb32f30b90cd0fcf().__n5feceb66ffc86f38d952786c(axis.LblOffset);
        // Minor and major tick marks share one table (Cross 0, Inside 1, None 2, Outside 3) but go
        // to different methods. Any mark type without a case defaults to 2, the same as None.
        Spire.Presentation.Charts.TickMarkType dest5 = axis.MinorTickMark;
        switch (dest5) {
            case Spire.Presentation.Charts.TickMarkType.TickMarkCross:
                scale.__n6b86b273ff34fce19d6b804e((FillKind3)0);
                break;
            case Spire.Presentation.Charts.TickMarkType.TickMarkInside:
                scale.__n6b86b273ff34fce19d6b804e((FillKind3)1);
                break;
            case Spire.Presentation.Charts.TickMarkType.TickMarkNone:
                scale.__n6b86b273ff34fce19d6b804e((FillKind3)2);
                break;
            case Spire.Presentation.Charts.TickMarkType.TickMarkOutside:
                scale.__n6b86b273ff34fce19d6b804e((FillKind3)3);
                break;
            default:
                scale.__n6b86b273ff34fce19d6b804e((FillKind3)2);
                break;
        }
        Spire.Presentation.Charts.TickMarkType dest6 = axis.MajorTickMark;
        switch (dest6) {
            case Spire.Presentation.Charts.TickMarkType.TickMarkCross:
                scale.ahxl((FillKind3)0);
                break;
            case Spire.Presentation.Charts.TickMarkType.TickMarkInside:
                scale.ahxl((FillKind3)1);
                break;
            case Spire.Presentation.Charts.TickMarkType.TickMarkNone:
                scale.ahxl((FillKind3)2);
                break;
            case Spire.Presentation.Charts.TickMarkType.TickMarkOutside:
                scale.ahxl((FillKind3)3);
                break;
            default:
                scale.ahxl((FillKind3)2);
                break;
        }
        // Only Custom also writes a position, which is CrossAt as a double. Any crossing type
        // without a case writes nothing.
        Spire.Presentation.Charts.ChartCrossesType dest7 = axis.ChartCrossType;
        switch (dest7) {
            case Spire.Presentation.Charts.ChartCrossesType.AxisCrossesAtZero:
                scale.ahxl((ValueKind)0);
                break;
            case Spire.Presentation.Charts.ChartCrossesType.Maximum:
                scale.ahxl((ValueKind)1);
                break;
            case Spire.Presentation.Charts.ChartCrossesType.Custom:
                scale.ahxl((ValueKind)2);
                scale.__n6b86b273ff34fce19d6b804e((double)axis.CrossAt);
                break;
        }
        // The font is always resolved and written before any color is chosen, even when
        // TextProperties is null.
        scale.__n785f3ec7eb32f30b90cd0fcf().__n5feceb66ffc86f38d952786c(this.ResolveFont(axis.TextProperties, false, false, true));
        // The axis's own first paragraph wins when its cfm.clg is not TriState.Null. Otherwise
        // chartTextBody is tried under the same test, and its color is used only when its solid
        // color carries no color transforms.
        if (axis.TextProperties != null && axis.TextProperties.Paragraphs.Count > 0 && axis.TextProperties.Paragraphs[0].DefaultCharacterProperties != null && axis.TextProperties.Paragraphs[0].cfm.clg != Spire.Presentation.TriState.Null) {
            axisTextColor = this.ResolveFillColor(axis.TextProperties.Paragraphs[0].DefaultCharacterProperties.Fill, scale.ahxq().__ne629fa6598d732768f7c726b());
            // When ResolveFillColor returns Color.Empty, no color is written.
            if (axisTextColor != System.Drawing.Color.Empty) scale.__n785f3ec7eb32f30b90cd0fcf().__n5feceb66ffc86f38d952786c(axisTextColor);
        } else if (chartTextBody != null && chartTextBody.__n4523540f1504cd17100c4835().Count > 0 && chartTextBody.__n4523540f1504cd17100c4835()[0].DefaultCharacterProperties != null && chartTextBody.__n4523540f1504cd17100c4835()[0].cfm.clg != Spire.Presentation.TriState.Null) if (chartTextBody.__n4523540f1504cd17100c4835()[0].DefaultCharacterProperties.Fill.SolidColor.ColorTransforms.Count == 0) {
                bodyTextColor = this.ResolveFillColor(chartTextBody.__n4523540f1504cd17100c4835()[0].DefaultCharacterProperties.Fill, scale.ahxq().__ne629fa6598d732768f7c726b());
                if (bodyTextColor != System.Drawing.Color.Empty) scale.__n785f3ec7eb32f30b90cd0fcf().__n5feceb66ffc86f38d952786c(bodyTextColor);
            }
        // Label rotation comes from atmt, cast to int before it is negated, so 30.7 becomes 30 and
        // is written as -30.
        if (axis.TextProperties != null && !float.IsNaN((axis.TextProperties as ActiveSlideWriter).atmt)) {
            scale.__n785f3ec7eb32f30b90cd0fcf().__n6b86b273ff34fce19d6b804e((int)(axis.TextProperties as ActiveSlideWriter).atmt * -1);
            Spire.Presentation.VerticalTextType dest8 = axis.TextProperties.VerticalTextType;
            // Horizontal clears a flag and writes the same negated angle again. Vertical and
            // EastAsianVertical replace it with -90, so vertical text ignores atmt. Other types
            // keep the first write.
            switch (dest8) {
                case Spire.Presentation.VerticalTextType.Horizontal:
                    scale.__n785f3ec7eb32f30b90cd0fcf().__nd4735e3a265e16eee03f5971(false);
                    scale.__n785f3ec7eb32f30b90cd0fcf().__n6b86b273ff34fce19d6b804e((int)(axis.TextProperties as ActiveSlideWriter).atmt * -1);
                    break;
                case Spire.Presentation.VerticalTextType.Vertical:
                    scale.__n785f3ec7eb32f30b90cd0fcf().__nd4735e3a265e16eee03f5971(false);
                    scale.__n785f3ec7eb32f30b90cd0fcf().__n6b86b273ff34fce19d6b804e(-90);
                    break;
                case Spire.Presentation.VerticalTextType.EastAsianVertical:
                    scale.__n785f3ec7eb32f30b90cd0fcf().__nd4735e3a265e16eee03f5971(false);
                    scale.__n785f3ec7eb32f30b90cd0fcf().__n6b86b273ff34fce19d6b804e(-90);
                    break;
            }
            // After the rotation is set, a read of 1000 from __nef2d127de37b942baad06145 sets the
            // flag to true. Any other value leaves the flag as the switch above left it.
            if (scale.__n785f3ec7eb32f30b90cd0fcf().__nef2d127de37b942baad06145() == 1000) {
                scale.__n785f3ec7eb32f30b90cd0fcf().__nd4735e3a265e16eee03f5971(true);
            }
        }
    }
}
