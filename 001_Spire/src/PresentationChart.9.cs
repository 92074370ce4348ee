/*
 * Copies fill and outline settings from the chart's presentation format objects into a ChartModel.
 * ApplyFill works through four sources in a fixed order: the chart's EffectFormat line, the
 * EffectFormat fill, the PlotArea.bdc line and the PlotArea.bdc fill. Each source writes to its
 * own part of the model, reached through an accessor chain. Solid, gradient and (for the
 * EffectFormat fill only) pattern fills are carried over, and every other fill type is written as
 * SixAlignment.None. ToHatchStyle converts presentation pattern types to GDI+ HatchStyle values,
 * and ToShadeStyle converts gradient directions to SixPhase values.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using Spire.Presentation.Charts;
using Spire.Presentation.Collections;
using Spire.Presentation.Drawing;

internal partial class PresentationChart : ChartElementBase, IChart
{
    /// <summary>
    /// The four switch blocks do not depend on each other, except that the plot-area gradient
    /// branch can return early; that return skips nothing after it because that block comes last.
    /// </summary>
    private void ApplyFill(ChartModel model)
    {
        if (EffectFormat.Line.FillFormat.FillType == FillFormatType.Solid)
        {
            // The theme's Accent1 color is written first as a default, so a solid line with a null
            // SolidFillColor still gets a color; when SolidFillColor is set, the next call
            // overwrites it.
            model.__n1a6562590ef19d1045d06c40().__n6b86b273ff34fce19d6b804e().__n5feceb66ffc86f38d952786c(Parent.Parent.akfh.ColorScheme.Accent1.Color);
            if (EffectFormat.Line.SolidFillColor != null)
            {
                model.__n1a6562590ef19d1045d06c40().__n6b86b273ff34fce19d6b804e().__n5feceb66ffc86f38d952786c(EffectFormat.Line.SolidFillColor.Color);
            }
            // The style is written after the color, and the boolean false is written last, for the
            // same line settings object on the model.
            model.__n1a6562590ef19d1045d06c40().__n6b86b273ff34fce19d6b804e().__n5feceb66ffc86f38d952786c(SixAlignment.Solid);
            model.__n1a6562590ef19d1045d06c40().__n6b86b273ff34fce19d6b804e().__n5feceb66ffc86f38d952786c(false);
        }
        else
        {
            // Gradient, pattern and every other non-solid line type end up here, so only solid
            // lines are carried into the model.
            model.__n1a6562590ef19d1045d06c40().__n6b86b273ff34fce19d6b804e().__n5feceb66ffc86f38d952786c(SixAlignment.None);
        }

        switch (EffectFormat.Fill.FillType)
        {
            case FillFormatType.Solid:
                // Solid fills take their color from EffectFormat.Fill.beuk, not from a
                // SolidFillColor property as the line branch above does.
                model.__n1a6562590ef19d1045d06c40().__n5feceb66ffc86f38d952786c().__n6b86b273ff34fce19d6b804e(EffectFormat.Fill.beuk.Color);
                model.__n1a6562590ef19d1045d06c40().__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(SixAlignment.Solid);
                break;
            case FillFormatType.Gradient:
                {
                    model.__n1a6562590ef19d1045d06c40().__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(SixAlignment.Gradient);
                    // GradientShape is cast straight to GradientKind, so the conversion depends on
                    // the two enums sharing numeric values.
                    model.__n1a6562590ef19d1045d06c40().__n5feceb66ffc86f38d952786c().__nd4735e3a265e16eee03f5971().__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c((GradientKind)EffectFormat.Fill.Gradient.GradientShape);
                    GradientStopCollection gradientStops = EffectFormat.Fill.Gradient.GradientStops;
                    // Stops are added in collection order, each with its own color and position.
                    // An empty collection adds none, and unlike the plot-area branch this loop
                    // does not return early.
                    for (int i = 0; i < gradientStops.Count; i++)
                    {
                        Color color = gradientStops[i].Color.Color;
                        float position = gradientStops[i].Position;
                        model.__n1a6562590ef19d1045d06c40().__n5feceb66ffc86f38d952786c().__nd4735e3a265e16eee03f5971().__n5feceb66ffc86f38d952786c().__nd4735e3a265e16eee03f5971().__n5feceb66ffc86f38d952786c(color, position);
                    }
                    break;
                }
            case FillFormatType.Pattern:
                // The pattern is written in one call with foreground color, background color and
                // the converted hatch style. For example, a Trellis pattern arrives here as
                // HatchStyle.Trellis.
                model.aggu().athx().vcq().__n5feceb66ffc86f38d952786c(EffectFormat.Fill.Pattern.ForegroundColor.Color, EffectFormat.Fill.Pattern.BackgroundColor.Color, ToHatchStyle(EffectFormat.Fill.Pattern.PatternType));
                break;
            default:
                // Every fill type that is not Solid, Gradient or Pattern is recorded as no fill.
                model.__n1a6562590ef19d1045d06c40().__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(SixAlignment.None);
                break;
        }

        // The plot-area line works like the chart line above: only a solid fill is carried over,
        // and anything else becomes None.
        switch (PlotArea.bdc.Line.FillFormat.FillType)
        {
            case FillFormatType.Solid:
            {
                IFormatSettings lineSettings = model.__nb17ef6d19c7a5b1ee83b907c().__n6b86b273ff34fce19d6b804e();
                Color lineColor;
                // A scheme color is passed to Parent.bti to obtain a concrete Color. Any other
                // color type is used as stored.
                if (PlotArea.bdc.Line.FillFormat.SolidFillColor.ColorTypePptx == ColorType2.Scheme)
                {
                    lineColor = Parent.bti(PlotArea.bdc.Line.FillFormat.SolidFillColor.SchemeColor).Color;
                }
                else
                {
                    lineColor = PlotArea.bdc.Line.FillFormat.SolidFillColor.Color;
                }
                lineSettings.__n5feceb66ffc86f38d952786c(lineColor);
                // The color is written through lineSettings before the style and the false flag
                // are set on the same settings object.
                model.__nb17ef6d19c7a5b1ee83b907c().__n6b86b273ff34fce19d6b804e().__n5feceb66ffc86f38d952786c(SixAlignment.Solid);
                model.__nb17ef6d19c7a5b1ee83b907c().__n6b86b273ff34fce19d6b804e().__n5feceb66ffc86f38d952786c(false);
                break;
            }
            default:
                model.__nb17ef6d19c7a5b1ee83b907c().__n6b86b273ff34fce19d6b804e().__n5feceb66ffc86f38d952786c(SixAlignment.None);
                break;
        }

        // This switch has no Pattern case, so a patterned plot-area fill ends up in the default
        // branch as None.
        switch (PlotArea.bdc.Fill.FillType)
        {
            case FillFormatType.Solid:
                model.__nb17ef6d19c7a5b1ee83b907c().__n5feceb66ffc86f38d952786c().__n6b86b273ff34fce19d6b804e(PlotArea.bdc.Fill.beuk.Color);
                model.__nb17ef6d19c7a5b1ee83b907c().__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(SixAlignment.Solid);
                break;
            case FillFormatType.Gradient:
                {
                    model.__nb17ef6d19c7a5b1ee83b907c().__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(SixAlignment.Gradient);
                    // The gradient shape and the stops come from
                    // __n624b60c58c9d8bfb6ff1886c().Fill, while the switch itself tests
                    // PlotArea.bdc.Fill.FillType.
                    model.__nb17ef6d19c7a5b1ee83b907c().__n5feceb66ffc86f38d952786c().__nd4735e3a265e16eee03f5971().__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c((GradientKind)__n624b60c58c9d8bfb6ff1886c().Fill.Gradient.GradientShape);
                    // This return leaves the whole method, not just the switch. With zero stops
                    // the gradient kind stays set but no stops are added.
                    if (__n624b60c58c9d8bfb6ff1886c().Fill.Gradient.GradientStops.Count == 0)
                    {
                        return;
                    }
                    GradientStopCollection gradientStops = __n624b60c58c9d8bfb6ff1886c().Fill.Gradient.GradientStops;
                    for (int i = 0; i < gradientStops.Count; i++)
                    {
                        Color color = gradientStops[i].Color.Color;
                        float position = gradientStops[i].Position;
                        model.__nb17ef6d19c7a5b1ee83b907c().__n5feceb66ffc86f38d952786c().__nd4735e3a265e16eee03f5971().__n5feceb66ffc86f38d952786c().__nd4735e3a265e16eee03f5971().__n5feceb66ffc86f38d952786c(color, position);
                    }
                    break;
                }
            default:
                model.__nb17ef6d19c7a5b1ee83b907c().__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(SixAlignment.None);
                break;
        }
    }

    /// <summary>
    /// Most pattern types map to the HatchStyle with the same name. Some do not:
    /// DarkDownwardDiagonal and DarkUpwardDiagonal map to the Dashed diagonal styles,
    /// DownwardDiagonal and UpwardDiagonal map to the Wide diagonal styles, and Zigzag maps to
    /// ZigZag. Any value not listed falls back to Percent05.
    /// </summary>
    private HatchStyle ToHatchStyle(PatternFillType patternType)
    {
        return patternType switch
        {
            PatternFillType.Percent05 => HatchStyle.Percent05,
            PatternFillType.Percent10 => HatchStyle.Percent10,
            PatternFillType.Percent20 => HatchStyle.Percent20,
            PatternFillType.Percent25 => HatchStyle.Percent25,
            PatternFillType.Percent30 => HatchStyle.Percent30,
            PatternFillType.Percent40 => HatchStyle.Percent40,
            PatternFillType.Percent50 => HatchStyle.Percent50,
            PatternFillType.Percent60 => HatchStyle.Percent60,
            PatternFillType.Percent70 => HatchStyle.Percent70,
            PatternFillType.Percent75 => HatchStyle.Percent75,
            PatternFillType.Percent80 => HatchStyle.Percent80,
            PatternFillType.Percent90 => HatchStyle.Percent90,
            PatternFillType.DarkHorizontal => HatchStyle.DarkHorizontal,
            PatternFillType.DarkVertical => HatchStyle.DarkVertical,
            PatternFillType.DarkDownwardDiagonal => HatchStyle.DashedDownwardDiagonal,
            PatternFillType.DarkUpwardDiagonal => HatchStyle.DashedUpwardDiagonal,
            PatternFillType.SmallCheckerBoard => HatchStyle.SmallCheckerBoard,
            PatternFillType.Trellis => HatchStyle.Trellis,
            PatternFillType.LightHorizontal => HatchStyle.LightHorizontal,
            PatternFillType.LightVertical => HatchStyle.LightVertical,
            PatternFillType.LightDownwardDiagonal => HatchStyle.LightDownwardDiagonal,
            PatternFillType.LightUpwardDiagonal => HatchStyle.LightUpwardDiagonal,
            PatternFillType.SmallGrid => HatchStyle.SmallGrid,
            PatternFillType.DottedDiamond => HatchStyle.DottedDiamond,
            PatternFillType.WideDownwardDiagonal => HatchStyle.WideDownwardDiagonal,
            PatternFillType.WideUpwardDiagonal => HatchStyle.WideUpwardDiagonal,
            PatternFillType.DashedUpwardDiagonal => HatchStyle.DashedUpwardDiagonal,
            PatternFillType.DashedDownwardDiagonal => HatchStyle.DashedDownwardDiagonal,
            PatternFillType.NarrowVertical => HatchStyle.NarrowVertical,
            PatternFillType.NarrowHorizontal => HatchStyle.NarrowHorizontal,
            PatternFillType.DashedVertical => HatchStyle.DashedVertical,
            PatternFillType.DashedHorizontal => HatchStyle.DashedHorizontal,
            PatternFillType.LargeConfetti => HatchStyle.LargeConfetti,
            PatternFillType.LargeGrid => HatchStyle.LargeGrid,
            PatternFillType.HorizontalBrick => HatchStyle.HorizontalBrick,
            PatternFillType.LargeCheckerBoard => HatchStyle.LargeCheckerBoard,
            PatternFillType.SmallConfetti => HatchStyle.SmallConfetti,
            PatternFillType.Zigzag => HatchStyle.ZigZag,
            PatternFillType.SolidDiamond => HatchStyle.SolidDiamond,
            PatternFillType.DiagonalBrick => HatchStyle.DiagonalBrick,
            PatternFillType.OutlinedDiamond => HatchStyle.OutlinedDiamond,
            PatternFillType.Plaid => HatchStyle.Plaid,
            PatternFillType.Sphere => HatchStyle.Sphere,
            PatternFillType.Weave => HatchStyle.Weave,
            PatternFillType.DottedGrid => HatchStyle.DottedGrid,
            PatternFillType.Divot => HatchStyle.Divot,
            PatternFillType.Shingle => HatchStyle.Shingle,
            PatternFillType.Wave => HatchStyle.Wave,
            PatternFillType.Horizontal => HatchStyle.Horizontal,
            PatternFillType.Vertical => HatchStyle.Vertical,
            PatternFillType.Cross => HatchStyle.Cross,
            PatternFillType.DownwardDiagonal => HatchStyle.WideDownwardDiagonal,
            PatternFillType.UpwardDiagonal => HatchStyle.WideUpwardDiagonal,
            PatternFillType.DiagonalCross => HatchStyle.DiagonalCross,
            _ => HatchStyle.Percent05,
        };
    }

    /// <summary>
    /// FromCorner1 to FromCorner4 map in turn to TopLeft, TopRight, BottomLeft and BottomRight, and
    /// FromCenter maps to Center. None and any unlisted value give SixPhase.None.
    /// </summary>
    private SixPhase ToShadeStyle(GradientStyle gradientStyle)
    {
        return gradientStyle switch
        {
            GradientStyle.None => SixPhase.None,
            GradientStyle.FromCorner1 => SixPhase.TopLeft,
            GradientStyle.FromCorner2 => SixPhase.TopRight,
            GradientStyle.FromCorner3 => SixPhase.BottomLeft,
            GradientStyle.FromCorner4 => SixPhase.BottomRight,
            GradientStyle.FromCenter => SixPhase.Center,
            _ => SixPhase.None,
        };
    }
}
