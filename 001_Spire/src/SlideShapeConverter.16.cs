/*
 * Converts one Spire.Presentation AutoShape into drawing commands on a DrawingWriter that the
 * supplied PathSegmentFactory creates. The method first works out two corner points from the
 * shape's position and size, taking group flips into account, and hands them to the factory. It
 * then pushes settings into three parts of that writer: the fill format, a single line-format
 * writer fetched once and reused for every outline setting, and the geometry preset. Each Spire
 * enum value is mapped one case at a time to a converter enum or a preset number. The method
 * returns nothing, so every result reaches the output only through the writer the factory created.
 */
using System;
using System.Drawing.Drawing2D;
using System.Linq;

internal sealed partial class SlideShapeConverter
{
    /// <summary>
    /// The shape must have non-null Fill, Line and GroupSpaceFrame. A Gradient fill also needs a
    /// non-null Gradient, and a solid fill or outline needs its solid colour objects. The method is
    /// not guarded against any of these being null and dereferences them directly. Settings are
    /// written in a fixed sequence: box, width, fill type, hidden flag, colours, gradient, preset,
    /// line style, dash, then both line ends.
    /// </summary>
    private void WriteShapeStyle(AutoShape shape, PathSegmentFactory pathFactory)
    {
        // The cast binds before the multiplication, so each coordinate is truncated to an integer
        // first and then scaled by 8. For example, X = 10.7 and Y = 3.2 give the point (80, 24).
        // The fractional part is dropped before scaling, not after.
        System.Drawing.Point point = new System.Drawing.Point((int)shape.X * 8, (int)shape.Y * 8);
        // Both fields of this point start at (0, 0) and are overwritten by the flip branches
        // below. This second point is the opposite corner of the shape's box.
        System.Drawing.Point point2 = default(System.Drawing.Point);
        // With a horizontal flip, the far corner is placed to the left of the start point rather
        // than to the right. Take X = 10 and Width = 5.9: the start X is 80 and the width term is
        // (int)5.9 * 8 = 40. The second X is therefore 40 when flipped and 120 when not. The point
        // pair itself, not just its magnitude, carries the flip to the writer.
        if (shape.GroupSpaceFrame.IsFlipX)
        {
            point2.X = point.X - (int)shape.Width * 8;
        }
        else
        {
            point2.X = point.X + (int)shape.Width * 8;
        }
        // The same rule applies vertically. With Y = 3 and Height = 2, the start Y is 24 and the
        // second Y is 8 when flipped or 40 when not.
        if (shape.GroupSpaceFrame.IsFlipY)
        {
            point2.Y = point.Y - (int)shape.Height * 8;
        }
        else
        {
            point2.Y = point.Y + (int)shape.Height * 8;
        }
        // The writer is built from the two corners, and every later call configures this same
        // instance.
        DrawingWriter commandList = pathFactory.CreateDrawingWriter(point, point2);
        // The line-format writer is fetched once and held in a local. All outline settings below,
        // whether SetValue or SetOption, go to this one object.
        LineFormatWriter lineFormat = commandList.GetLineFormat();
        double lineWidth;
        // A NaN width, which the shape reports when it has no explicit width, falls back to 1. Any
        // other value, including 0 or a negative width, is passed through unchanged.
        if (double.IsNaN(shape.Line.Width))
        {
            lineWidth = 1d;
        }
        else
        {
            lineWidth = shape.Line.Width;
        }
        // This is the double overload of SetValue. The same lineFormat object is later given a
        // bool, a Color and several enum values through other overloads, so the argument type
        // alone selects which setting is written.
        lineFormat.SetValue(lineWidth);
        // This maps the source fill kind one-to-one onto the converter's FillType. Any fill kind
        // not listed, such as group or a value added later, becomes NotSupported rather than being
        // dropped.
        switch (shape.Fill.FillType)
        {
            case Spire.Presentation.Drawing.FillFormatType.None:
                commandList.GetFillFormat().SetFill(Spire.Presentation.Converter.Entity.FillType.NoFill);
                break;
            case Spire.Presentation.Drawing.FillFormatType.Solid:
                commandList.GetFillFormat().SetFill(Spire.Presentation.Converter.Entity.FillType.Solid);
                break;
            case Spire.Presentation.Drawing.FillFormatType.Gradient:
                commandList.GetFillFormat().SetFill(Spire.Presentation.Converter.Entity.FillType.Gradient);
                break;
            case Spire.Presentation.Drawing.FillFormatType.Pattern:
                commandList.GetFillFormat().SetFill(Spire.Presentation.Converter.Entity.FillType.Pattern);
                break;
            case Spire.Presentation.Drawing.FillFormatType.Picture:
                commandList.GetFillFormat().SetFill(Spire.Presentation.Converter.Entity.FillType.Picture);
                break;
            // This default branch means the fill format always receives exactly one FillType call,
            // whatever the source fill is.
            default:
                commandList.GetFillFormat().SetFill(Spire.Presentation.Converter.Entity.FillType.NotSupported);
                break;
        }
        // Visibility is copied independently of fill and line, so a hidden shape still gets its
        // full style written.
        commandList.SetHidden(shape.IsHidden);
        // A colour is written only for solid fills. Gradient, pattern, picture and none fills
        // leave the fill colour untouched here. Gradients carry their colours through the blend
        // below instead.
        if (shape.Fill.FillType == Spire.Presentation.Drawing.FillFormatType.Solid)
        {
            commandList.GetFillFormat().SetColor(shape.Fill.SolidColor.Color);
        }
        // The outline colour is set only when the line fill is Solid. The bool passed first goes
        // through the bool overload of SetValue. Non-solid outlines keep whatever the writer
        // started with for both settings.
        if (shape.Line.FillType == Spire.Presentation.Drawing.FillFormatType.Solid)
        {
            // The bool and Color overloads are always called as a pair, so the colour is never
            // written without the flag.
            lineFormat.SetValue(true);
            lineFormat.SetValue(shape.Line.SolidFillColor.Color);
        }
        // A gradient gets further SetFill calls on top of the FillType set earlier: one with a
        // FillKind for the direction style, and one with a ColorBlend when stops exist.
        if (shape.Fill.FillType == Spire.Presentation.Drawing.FillFormatType.Gradient)
        {
            // Each corner and centre style maps to its own FillKind. Styles not listed, such as a
            // linear style, fall to FillKind.Default.
            switch (shape.Fill.Gradient.GradientStyle)
            {
                // Style None still produces a SetFill call, using FillKind.None, so the direction
                // call happens for every gradient.
                case Spire.Presentation.Drawing.GradientStyle.None:
                    commandList.GetFillFormat().SetFill(FillKind.None);
                    break;
                case Spire.Presentation.Drawing.GradientStyle.FromCorner1:
                    commandList.GetFillFormat().SetFill(FillKind.TopLeftDiagonal);
                    break;
                case Spire.Presentation.Drawing.GradientStyle.FromCorner2:
                    commandList.GetFillFormat().SetFill(FillKind.TopRightDiagonal);
                    break;
                case Spire.Presentation.Drawing.GradientStyle.FromCorner3:
                    commandList.GetFillFormat().SetFill(FillKind.BottomLeftDiagonal);
                    break;
                case Spire.Presentation.Drawing.GradientStyle.FromCorner4:
                    commandList.GetFillFormat().SetFill(FillKind.BottomRightDiagonal);
                    break;
                case Spire.Presentation.Drawing.GradientStyle.FromCenter:
                    commandList.GetFillFormat().SetFill(FillKind.FromCenter);
                    break;
                // This default catches every gradient style without its own case, so the FillKind
                // call is never skipped.
                default:
                    commandList.GetFillFormat().SetFill(FillKind.Default);
                    break;
            }
            // ColorBlend allocates Colors and Positions arrays of exactly the stop count. The loop
            // below fills them by index, so each stop lands in the slot with the same index.
            ColorBlend colorBlend = new ColorBlend(shape.Fill.Gradient.GradientStops.Count);
            // With no stops, no blend is passed to the writer, and the gradient carries only its
            // FillKind.
            if (shape.Fill.Gradient.GradientStops.Count > 0)
            {
                for (int index = 0; index < shape.Fill.Gradient.GradientStops.Count; index++)
                {
                    Spire.Presentation.Drawing.GradientStop stop = shape.Fill.Gradient.GradientStops[index];
                    System.Drawing.Color color = stop.Color.Color;
                    // A stop whose colour name matches Color.Empty's name is not copied. Its slot
                    // keeps the array's default Color value, which is Color.Empty.
                    if (color.Name != System.Drawing.Color.Empty.Name)
                    {
                        colorBlend.Colors[index] = color;
                    }
                    // The position is copied even when the colour was skipped, so the Positions
                    // and Colors arrays stay aligned index for index.
                    colorBlend.Positions[index] = stop.Position;
                }
                // The blend is passed only after every stop has been written, so the writer never
                // sees a partly filled array.
                commandList.GetFillFormat().SetFill(colorBlend);
            }
        }
        // The value -1 means no preset. Any shape type without a case below keeps -1, and the
        // geometry preset is then never touched.
        int presetIndex = -1;
        // Each listed ShapeType is turned into the integer preset index expected by
        // SetPresetIndex. The numbers are not in enum order, so they have to be looked up case by
        // case, not computed.
        switch (shape.ShapeType)
        {
            // Custom maps to 0. Because 0 still passes the >= 0 check below, a custom shape does
            // get a preset call, with index 0.
            case Spire.Presentation.ShapeType.Custom:
                presetIndex = 0;
                break;
            case Spire.Presentation.ShapeType.Line:
                presetIndex = 20;
                break;
            case Spire.Presentation.ShapeType.Triangle:
                presetIndex = 5;
                break;
            case Spire.Presentation.ShapeType.RightTriangle:
                presetIndex = 6;
                break;
            case Spire.Presentation.ShapeType.Rectangle:
                presetIndex = 1;
                break;
            case Spire.Presentation.ShapeType.Diamond:
                presetIndex = 4;
                break;
            case Spire.Presentation.ShapeType.Parallelogram:
                presetIndex = 7;
                break;
            case Spire.Presentation.ShapeType.Pentagon:
                presetIndex = 56;
                break;
            case Spire.Presentation.ShapeType.Hexagon:
                presetIndex = 9;
                break;
            case Spire.Presentation.ShapeType.Octagon:
                presetIndex = 10;
                break;
            case Spire.Presentation.ShapeType.FourPointedStar:
                presetIndex = 187;
                break;
            case Spire.Presentation.ShapeType.FivePointedStar:
                presetIndex = 12;
                break;
            case Spire.Presentation.ShapeType.EightPointedStar:
                presetIndex = 58;
                break;
            case Spire.Presentation.ShapeType.SixteenPointedStar:
                presetIndex = 59;
                break;
            case Spire.Presentation.ShapeType.TwentyFourPointedStar:
                presetIndex = 92;
                break;
            case Spire.Presentation.ShapeType.ThirtyTwoPointedStar:
                presetIndex = 60;
                break;
            case Spire.Presentation.ShapeType.RoundCornerRectangle:
                presetIndex = 2;
                break;
            case Spire.Presentation.ShapeType.Plaque:
                presetIndex = 21;
                break;
            case Spire.Presentation.ShapeType.Ellipse:
                presetIndex = 3;
                break;
            case Spire.Presentation.ShapeType.HomePlate:
                presetIndex = 15;
                break;
            case Spire.Presentation.ShapeType.Chevron:
                presetIndex = 55;
                break;
            case Spire.Presentation.ShapeType.BlockArc:
                presetIndex = 95;
                break;
            case Spire.Presentation.ShapeType.Donut:
                presetIndex = 23;
                break;
            case Spire.Presentation.ShapeType.NoSmoking:
                presetIndex = 57;
                break;
            case Spire.Presentation.ShapeType.RightArrow:
                presetIndex = 13;
                break;
            case Spire.Presentation.ShapeType.LeftArrow:
                presetIndex = 66;
                break;
            case Spire.Presentation.ShapeType.UpArrow:
                presetIndex = 68;
                break;
            case Spire.Presentation.ShapeType.DownArrow:
                presetIndex = 67;
                break;
            case Spire.Presentation.ShapeType.NotchedRightArrow:
                presetIndex = 94;
                break;
            case Spire.Presentation.ShapeType.LeftRightArrow:
                presetIndex = 69;
                break;
            case Spire.Presentation.ShapeType.UpDownArrow:
                presetIndex = 70;
                break;
            case Spire.Presentation.ShapeType.CalloutLeftArrow:
                presetIndex = 77;
                break;
            case Spire.Presentation.ShapeType.CalloutRightArrow:
                presetIndex = 78;
                break;
            case Spire.Presentation.ShapeType.CalloutUpArrow:
                presetIndex = 79;
                break;
            case Spire.Presentation.ShapeType.CalloutDownArrow:
                presetIndex = 80;
                break;
            case Spire.Presentation.ShapeType.CalloutLeftRightArrow:
                presetIndex = 81;
                break;
            case Spire.Presentation.ShapeType.CalloutUpDownArrow:
                presetIndex = 82;
                break;
            case Spire.Presentation.ShapeType.CurvedRightArrow:
                presetIndex = 102;
                break;
            case Spire.Presentation.ShapeType.CurvedLeftArrow:
                presetIndex = 103;
                break;
            case Spire.Presentation.ShapeType.CurvedUpArrow:
                presetIndex = 104;
                break;
            case Spire.Presentation.ShapeType.CurvedDownArrow:
                presetIndex = 105;
                break;
            case Spire.Presentation.ShapeType.Cube:
                presetIndex = 16;
                break;
            case Spire.Presentation.ShapeType.Can:
                presetIndex = 22;
                break;
            case Spire.Presentation.ShapeType.LightningBolt:
                presetIndex = 73;
                break;
            case Spire.Presentation.ShapeType.Sun:
                presetIndex = 183;
                break;
            case Spire.Presentation.ShapeType.Moon:
                presetIndex = 184;
                break;
            case Spire.Presentation.ShapeType.SmileyFace:
                presetIndex = 96;
                break;
            case Spire.Presentation.ShapeType.IrregularSeal1:
                presetIndex = 71;
                break;
            case Spire.Presentation.ShapeType.IrregularSeal2:
                presetIndex = 72;
                break;
            case Spire.Presentation.ShapeType.FoldedCorner:
                presetIndex = 65;
                break;
            case Spire.Presentation.ShapeType.Bevel:
                presetIndex = 84;
                break;
            case Spire.Presentation.ShapeType.CurvedArc:
                presetIndex = 19;
                break;
            case Spire.Presentation.ShapeType.LeftBracket:
                presetIndex = 85;
                break;
            case Spire.Presentation.ShapeType.RightBracket:
                presetIndex = 86;
                break;
            case Spire.Presentation.ShapeType.LeftBrace:
                presetIndex = 87;
                break;
            case Spire.Presentation.ShapeType.RightBrace:
                presetIndex = 88;
                break;
            case Spire.Presentation.ShapeType.BracketPair:
                presetIndex = 185;
                break;
            case Spire.Presentation.ShapeType.BracePair:
                presetIndex = 186;
                break;
            case Spire.Presentation.ShapeType.BentConnector2:
                presetIndex = 33;
                break;
            case Spire.Presentation.ShapeType.BentConnector3:
                presetIndex = 34;
                break;
            case Spire.Presentation.ShapeType.BentConnector4:
                presetIndex = 35;
                break;
            case Spire.Presentation.ShapeType.BentConnector5:
                presetIndex = 36;
                break;
            case Spire.Presentation.ShapeType.CurvedConnector2:
                presetIndex = 37;
                break;
            case Spire.Presentation.ShapeType.CurvedConnector3:
                presetIndex = 38;
                break;
            case Spire.Presentation.ShapeType.CurvedConnector4:
                presetIndex = 39;
                break;
            case Spire.Presentation.ShapeType.CurvedConnector5:
                presetIndex = 40;
                break;
            case Spire.Presentation.ShapeType.Callout1:
                presetIndex = 41;
                break;
            case Spire.Presentation.ShapeType.Callout2:
                presetIndex = 42;
                break;
            case Spire.Presentation.ShapeType.Callout3:
                presetIndex = 43;
                break;
            case Spire.Presentation.ShapeType.Callout1WithAccent:
                presetIndex = 44;
                break;
            case Spire.Presentation.ShapeType.Callout2WithAccent:
                presetIndex = 45;
                break;
            case Spire.Presentation.ShapeType.Callout3WithAccent:
                presetIndex = 46;
                break;
            case Spire.Presentation.ShapeType.Callout1WithBorder:
                presetIndex = 47;
                break;
            case Spire.Presentation.ShapeType.Callout2WithBorder:
                presetIndex = 48;
                break;
            case Spire.Presentation.ShapeType.Callout3WithBorder:
                presetIndex = 49;
                break;
            case Spire.Presentation.ShapeType.Callout1WithBorderAndAccent:
                presetIndex = 50;
                break;
            case Spire.Presentation.ShapeType.Callout2WithBorderAndAccent:
                presetIndex = 51;
                break;
            case Spire.Presentation.ShapeType.Callout3WithBorderAndAccent:
                presetIndex = 52;
                break;
            case Spire.Presentation.ShapeType.CalloutWedgeRectangle:
                presetIndex = 61;
                break;
            case Spire.Presentation.ShapeType.CalloutWedgeRoundRectangle:
                presetIndex = 62;
                break;
            case Spire.Presentation.ShapeType.CalloutWedgeEllipse:
                presetIndex = 63;
                break;
            case Spire.Presentation.ShapeType.CalloutCloud:
                presetIndex = 106;
                break;
            case Spire.Presentation.ShapeType.Ribbon:
                presetIndex = 53;
                break;
            case Spire.Presentation.ShapeType.Ribbon2:
                presetIndex = 54;
                break;
            case Spire.Presentation.ShapeType.EllipseRibbon:
                presetIndex = 107;
                break;
            case Spire.Presentation.ShapeType.EllipseRibbon2:
                presetIndex = 108;
                break;
            case Spire.Presentation.ShapeType.VerticalScroll:
                presetIndex = 97;
                break;
            case Spire.Presentation.ShapeType.HorizontalScroll:
                presetIndex = 98;
                break;
            case Spire.Presentation.ShapeType.Wave:
                presetIndex = 64;
                break;
            case Spire.Presentation.ShapeType.DoubleWave:
                presetIndex = 188;
                break;
            case Spire.Presentation.ShapeType.Plus:
                presetIndex = 11;
                break;
            case Spire.Presentation.ShapeType.ProcessFlow:
                presetIndex = 109;
                break;
            case Spire.Presentation.ShapeType.DecisionFlow:
                presetIndex = 110;
                break;
            case Spire.Presentation.ShapeType.InputOutputFlow:
                presetIndex = 111;
                break;
            case Spire.Presentation.ShapeType.PredefinedProcessFlow:
                presetIndex = 112;
                break;
            case Spire.Presentation.ShapeType.InternalStorageFlow:
                presetIndex = 113;
                break;
            case Spire.Presentation.ShapeType.DocumentFlow:
                presetIndex = 114;
                break;
            case Spire.Presentation.ShapeType.MultiDocumentFlow:
                presetIndex = 115;
                break;
            case Spire.Presentation.ShapeType.TerminatorFlow:
                presetIndex = 116;
                break;
            case Spire.Presentation.ShapeType.PreparationFlow:
                presetIndex = 117;
                break;
            case Spire.Presentation.ShapeType.ManualInputFlow:
                presetIndex = 118;
                break;
            case Spire.Presentation.ShapeType.ManualOperationFlow:
                presetIndex = 119;
                break;
            case Spire.Presentation.ShapeType.ConnectorFlow:
                presetIndex = 120;
                break;
            case Spire.Presentation.ShapeType.PunchedCardFlow:
                presetIndex = 121;
                break;
            case Spire.Presentation.ShapeType.PunchedTapeFlow:
                presetIndex = 122;
                break;
            case Spire.Presentation.ShapeType.SummingJunctionFlow:
                presetIndex = 123;
                break;
            case Spire.Presentation.ShapeType.OrFlow:
                presetIndex = 124;
                break;
            case Spire.Presentation.ShapeType.CollateFlow:
                presetIndex = 125;
                break;
            case Spire.Presentation.ShapeType.SortFlow:
                presetIndex = 126;
                break;
            case Spire.Presentation.ShapeType.ExtractFlow:
                presetIndex = 127;
                break;
            case Spire.Presentation.ShapeType.MergeFlow:
                presetIndex = 128;
                break;
            case Spire.Presentation.ShapeType.OnlineStorageFlow:
                presetIndex = 130;
                break;
            case Spire.Presentation.ShapeType.MagneticTapeFlow:
                presetIndex = 131;
                break;
            case Spire.Presentation.ShapeType.MagneticDiskFlow:
                presetIndex = 132;
                break;
            case Spire.Presentation.ShapeType.MagneticDrumFlow:
                presetIndex = 133;
                break;
            case Spire.Presentation.ShapeType.DisplayFlow:
                presetIndex = 134;
                break;
            case Spire.Presentation.ShapeType.DelayFlow:
                presetIndex = 135;
                break;
            case Spire.Presentation.ShapeType.AlternateProcessFlow:
                presetIndex = 176;
                break;
            case Spire.Presentation.ShapeType.OffPageConnectorFlow:
                presetIndex = 177;
                break;
            case Spire.Presentation.ShapeType.HomeButton:
                presetIndex = 190;
                break;
            case Spire.Presentation.ShapeType.HelpButton:
                presetIndex = 191;
                break;
            case Spire.Presentation.ShapeType.InformationButton:
                presetIndex = 192;
                break;
            case Spire.Presentation.ShapeType.ForwardOrNextButton:
                presetIndex = 193;
                break;
            case Spire.Presentation.ShapeType.BackOrPreviousButton:
                presetIndex = 194;
                break;
            case Spire.Presentation.ShapeType.EndButton:
                presetIndex = 195;
                break;
            case Spire.Presentation.ShapeType.BeginningButton:
                presetIndex = 196;
                break;
            case Spire.Presentation.ShapeType.ReturnButton:
                presetIndex = 197;
                break;
            case Spire.Presentation.ShapeType.DocumentButton:
                presetIndex = 198;
                break;
            case Spire.Presentation.ShapeType.SoundButton:
                presetIndex = 199;
                break;
            case Spire.Presentation.ShapeType.MovieButton:
                presetIndex = 200;
                break;
        }
        // Only mapped shape types reach SetPresetIndex. The chain GetShapeProperties, GetGeometry,
        // GetPreset is walked only in that case.
        if (presetIndex >= 0)
        {
            commandList.GetShapeProperties().GetGeometry().GetPreset().SetPresetIndex(presetIndex);
        }
        // Line style None is written as Single, the same as Single itself. Styles without a case
        // produce no call, so the writer keeps its prior line style.
        switch (shape.Line.Style)
        {
            // None and Single share one target, so these two inputs cannot be told apart after
            // conversion.
            case Spire.Presentation.TextLineStyle.None:
                lineFormat.SetValue(LineStyleValue.Single);
                break;
            case Spire.Presentation.TextLineStyle.Single:
                lineFormat.SetValue(LineStyleValue.Single);
                break;
            case Spire.Presentation.TextLineStyle.ThinThin:
                lineFormat.SetValue(LineStyleValue.ThinThin);
                break;
            case Spire.Presentation.TextLineStyle.ThinThick:
                lineFormat.SetValue(LineStyleValue.ThinThick);
                break;
            case Spire.Presentation.TextLineStyle.ThickThin:
                lineFormat.SetValue(LineStyleValue.ThickThin);
                break;
            case Spire.Presentation.TextLineStyle.ThickBetweenThin:
                lineFormat.SetValue(LineStyleValue.ThickBetweenThin);
                break;
        }
        // This dash mapping always makes exactly one SetOption call, because of the default
        // branch. Unknown dash styles are written as Solid.
        switch (shape.Line.DashStyle)
        {
            // None is treated as Solid, so a shape with no dash setting still gets an explicit
            // solid pattern.
            case Spire.Presentation.LineDashStyleType.None:
                lineFormat.SetOption(DashPatternKind.Solid);
                break;
            case Spire.Presentation.LineDashStyleType.Solid:
                lineFormat.SetOption(DashPatternKind.Solid);
                break;
            case Spire.Presentation.LineDashStyleType.Dot:
                lineFormat.SetOption(DashPatternKind.Dot);
                break;
            case Spire.Presentation.LineDashStyleType.Dash:
                lineFormat.SetOption(DashPatternKind.Dash);
                break;
            case Spire.Presentation.LineDashStyleType.LargeDash:
                lineFormat.SetOption(DashPatternKind.LargeDash);
                break;
            case Spire.Presentation.LineDashStyleType.DashDot:
                lineFormat.SetOption(DashPatternKind.DashDot);
                break;
            case Spire.Presentation.LineDashStyleType.LargeDashDot:
                lineFormat.SetOption(DashPatternKind.LargeDashDot);
                break;
            case Spire.Presentation.LineDashStyleType.LargeDashDotDot:
                lineFormat.SetOption(DashPatternKind.LargeDashDotDot);
                break;
            case Spire.Presentation.LineDashStyleType.SystemDash:
                lineFormat.SetOption(DashPatternKind.SystemDash);
                break;
            case Spire.Presentation.LineDashStyleType.SystemDashDot:
                lineFormat.SetOption(DashPatternKind.SystemDashDot);
                break;
            // Dash values not listed, including any newer styles, fall back to Solid rather than
            // leaving the dash unset.
            default:
                lineFormat.SetOption(DashPatternKind.Solid);
                break;
        }
        // The begin-length mapping uses SetValue, with None treated as Short. Lengths with no case
        // produce no call. The end-length mapping further down uses SetOption with the same enum,
        // so the choice of overload is what separates the two.
        switch (shape.Line.LineBeginLength)
        {
            case Spire.Presentation.LineEndLength.None:
                lineFormat.SetValue(LineEndLengthKind.Short);
                break;
            case Spire.Presentation.LineEndLength.Short:
                lineFormat.SetValue(LineEndLengthKind.Short);
                break;
            case Spire.Presentation.LineEndLength.Medium:
                lineFormat.SetValue(LineEndLengthKind.Medium);
                break;
            case Spire.Presentation.LineEndLength.Long:
                lineFormat.SetValue(LineEndLengthKind.Long);
                break;
        }
        // The join mapping turns None into Bevel. Join types without a case leave the join unset.
        switch (shape.Line.JoinStyle)
        {
            // None and Bevel both become Bevel, so an absent join and an explicit bevel are
            // written the same way.
            case Spire.Presentation.LineJoinType.None:
                lineFormat.SetValue(LineJoinKind.Bevel);
                break;
            case Spire.Presentation.LineJoinType.Round:
                lineFormat.SetValue(LineJoinKind.Round);
                break;
            case Spire.Presentation.LineJoinType.Bevel:
                lineFormat.SetValue(LineJoinKind.Bevel);
                break;
            case Spire.Presentation.LineJoinType.Miter:
                lineFormat.SetValue(LineJoinKind.Miter);
                break;
        }
        // The line-begin decoration is written through SetOption. Every value not listed,
        // including the source's own None, becomes NoneArrowHead through the default. NoEnd has
        // its own case and stays distinct from None.
        switch (shape.Line.LineBeginType)
        {
            case Spire.Presentation.LineEndType.TriangleArrowHead:
                lineFormat.SetOption(LineEndKind.OpenArrowHead);
                break;
            case Spire.Presentation.LineEndType.StealthArrow:
                lineFormat.SetOption(LineEndKind.StealthArrowHead);
                break;
            case Spire.Presentation.LineEndType.Diamond:
                lineFormat.SetOption(LineEndKind.DiamondArrowHead);
                break;
            case Spire.Presentation.LineEndType.Oval:
                lineFormat.SetOption(LineEndKind.OvalArrowHead);
                break;
            case Spire.Presentation.LineEndType.NoEnd:
                lineFormat.SetOption(LineEndKind.NoEndArrowHead);
                break;
            // This default means the begin decoration is always set, even for end types that have
            // no counterpart in LineEndKind.
            default:
                lineFormat.SetOption(LineEndKind.NoneArrowHead);
                break;
        }
        // The begin width goes through SetOption, with None treated as Narrow. Widths with no case
        // produce no call.
        switch (shape.Line.LineBeginWidth)
        {
            case Spire.Presentation.LineEndWidth.None:
                lineFormat.SetOption(LineEndWidthKind.Narrow);
                break;
            case Spire.Presentation.LineEndWidth.Narrow:
                lineFormat.SetOption(LineEndWidthKind.Narrow);
                break;
            case Spire.Presentation.LineEndWidth.Medium:
                lineFormat.SetOption(LineEndWidthKind.Medium);
                break;
            case Spire.Presentation.LineEndWidth.Wide:
                lineFormat.SetOption(LineEndWidthKind.Wide);
                break;
        }
        // The end length uses SetOption, while the begin length above used SetValue. Swapping the
        // overload changes which setter receives the value. None is again treated as Short.
        switch (shape.Line.LineEndLength)
        {
            case Spire.Presentation.LineEndLength.None:
                lineFormat.SetOption(LineEndLengthKind.Short);
                break;
            case Spire.Presentation.LineEndLength.Short:
                lineFormat.SetOption(LineEndLengthKind.Short);
                break;
            case Spire.Presentation.LineEndLength.Medium:
                lineFormat.SetOption(LineEndLengthKind.Medium);
                break;
            case Spire.Presentation.LineEndLength.Long:
                lineFormat.SetOption(LineEndLengthKind.Long);
                break;
        }
        // The end decoration mirrors the begin mapping case for case but goes through SetValue
        // rather than SetOption. Unlisted values become NoneArrowHead.
        switch (shape.Line.LineEndType)
        {
            case Spire.Presentation.LineEndType.TriangleArrowHead:
                lineFormat.SetValue(LineEndKind.OpenArrowHead);
                break;
            case Spire.Presentation.LineEndType.StealthArrow:
                lineFormat.SetValue(LineEndKind.StealthArrowHead);
                break;
            case Spire.Presentation.LineEndType.Diamond:
                lineFormat.SetValue(LineEndKind.DiamondArrowHead);
                break;
            case Spire.Presentation.LineEndType.Oval:
                lineFormat.SetValue(LineEndKind.OvalArrowHead);
                break;
            case Spire.Presentation.LineEndType.NoEnd:
                lineFormat.SetValue(LineEndKind.NoEndArrowHead);
                break;
            default:
                lineFormat.SetValue(LineEndKind.NoneArrowHead);
                break;
        }
        // The end width uses SetValue, while the begin width used SetOption. None becomes Narrow,
        // and widths with no case leave the setting as it was.
        switch (shape.Line.LineEndWidth)
        {
            case Spire.Presentation.LineEndWidth.None:
                lineFormat.SetValue(LineEndWidthKind.Narrow);
                break;
            case Spire.Presentation.LineEndWidth.Narrow:
                lineFormat.SetValue(LineEndWidthKind.Narrow);
                break;
            case Spire.Presentation.LineEndWidth.Medium:
                lineFormat.SetValue(LineEndWidthKind.Medium);
                break;
            case Spire.Presentation.LineEndWidth.Wide:
                lineFormat.SetValue(LineEndWidthKind.Wide);
                break;
        }
    }
}
