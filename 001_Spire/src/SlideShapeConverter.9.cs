/*
 * Converts one Spire.Presentation connector into a shape built by a PathSegmentFactory, copying
 * its geometry, fill, rotation, visibility and line formatting. ConvertConnectorShape first asks
 * the factory for a new ConvertedShape from the connector's bounds and geometry. It then pushes
 * one source property at a time onto that shape, through its fill-format and line sub-objects.
 * Each Spire enum goes through its own switch into the converter's own enum kinds. Nothing is
 * returned, so the result exists only inside whatever the factory keeps.
 */
using System.Drawing;
using Spire.Presentation;
using Spire.Presentation.Drawing;

internal sealed partial class SlideShapeConverter
{
    /// <summary>
    /// The factory must be ready to accept shapes. Every setter afterwards targets the single shape
    /// it returns, so the order of the property blocks does not change the result.
    /// </summary>
    private void ConvertConnectorShape(ConnectorShape shape, PathSegmentFactory elementConverter)
    {
        // Each local holds one property read from the source connector, so that value can be
        // switched on once.
        ConvertedShape dmlSp;
        FillFormatType fillType;
        Color color;
        LineDashStyleType dashStyle;
        LineJoinType joinStyle;
        TextLineStyle style;
        LineEndType beginType;
        LineEndWidth beginWidth;
        LineEndLength beginLength;
        LineEndType endType;
        LineEndWidth endWidth;

        // A connector without geometry is skipped entirely and adds nothing to the factory, so
        // later null checks on the geometry are unnecessary.
        if (shape.GetGeometry() == null)
            return;
        // Each coordinate is cast to int before it is multiplied, so fractions are dropped first.
        // For example, X = 10.7 becomes 10 and then 80, while Width = 3.2 becomes 3 and then 24.
        dmlSp = elementConverter.AddShape((int)shape.X * 8, (int)shape.Y * 8, (int)shape.Width * 8, (int)shape.Height * 8, shape.GetShapeType(), shape.GetGeometry());
        dmlSp.AddBlackWhiteMode(shape.GetBlackWhiteMode());
        // This overload receives the alternative text, while the later call with IsHidden receives
        // a boolean. The two calls set different properties.
        dmlSp.AddProperty(shape.AlternativeText);
        fillType = shape.Fill.FillType;
        // Fill kinds without a case here become NotSupported rather than being left unset, so the
        // fill format always gets a type.
        switch (fillType)
        {
            case FillFormatType.None:
                dmlSp.GetFillFormat().AddFillType(Spire.Presentation.Converter.Entity.FillType.NoFill);
                break;
            case FillFormatType.Solid:
                dmlSp.GetFillFormat().AddFillType(Spire.Presentation.Converter.Entity.FillType.Solid);
                break;
            case FillFormatType.Gradient:
                dmlSp.GetFillFormat().AddFillType(Spire.Presentation.Converter.Entity.FillType.Gradient);
                break;
            case FillFormatType.Pattern:
                dmlSp.GetFillFormat().AddFillType(Spire.Presentation.Converter.Entity.FillType.Pattern);
                break;
            case FillFormatType.Picture:
                dmlSp.GetFillFormat().AddFillType(Spire.Presentation.Converter.Entity.FillType.Picture);
                break;
            default:
                dmlSp.GetFillFormat().AddFillType(Spire.Presentation.Converter.Entity.FillType.NotSupported);
                break;
        }
        color = shape.Fill.SolidColor.Color;
        // Colours are compared by name, so a solid colour is added only when its name differs from
        // that of Color.Empty. The fill type chosen above is written whatever the colour.
        if (color.Name != Color.Empty.Name)
            dmlSp.GetFillFormat().AddColor(shape.Fill.SolidColor.Color);
        // The cast to PathExtruder throws InvalidCastException if the factory returned another
        // ConvertedShape type. A missing Transform is treated like an unflipped one. A flipped
        // transform shifts the truncated angle by -180, so Rotation 30.6 becomes 30 and then -150.
        if (shape.Transform == null)
            ((PathExtruder)dmlSp).AddRotation((int)shape.Rotation);
        else if (shape.Transform.IsFlipped())
            ((PathExtruder)dmlSp).AddRotation((int)shape.Rotation - 180);
        else
            ((PathExtruder)dmlSp).AddRotation((int)shape.Rotation);
        dmlSp.AddProperty(shape.IsHidden);
        // Only a solid line fill sets the line's fill flag. Any other line fill type adds nothing,
        // leaving the line's fill at whatever the shape starts with.
        if (shape.Line.FillType == FillFormatType.Solid)
            dmlSp.GetLine().AddFill(true);
        dashStyle = shape.Line.DashStyle;
        // None is written as Solid, so an unset dash still produces a solid pattern. Styles
        // without a case add no dash at all.
        switch (dashStyle)
        {
            case LineDashStyleType.None:
                dmlSp.GetLine().AddDash(DashPatternKind.Solid);
                break;
            case LineDashStyleType.Solid:
                dmlSp.GetLine().AddDash(DashPatternKind.Solid);
                break;
            case LineDashStyleType.Dot:
                dmlSp.GetLine().AddDash(DashPatternKind.Dot);
                break;
            case LineDashStyleType.Dash:
                dmlSp.GetLine().AddDash(DashPatternKind.Dash);
                break;
            case LineDashStyleType.LargeDash:
                dmlSp.GetLine().AddDash(DashPatternKind.LargeDash);
                break;
            case LineDashStyleType.DashDot:
                dmlSp.GetLine().AddDash(DashPatternKind.DashDot);
                break;
            case LineDashStyleType.LargeDashDot:
                dmlSp.GetLine().AddDash(DashPatternKind.LargeDashDot);
                break;
            case LineDashStyleType.LargeDashDotDot:
                break;
            case LineDashStyleType.SystemDash:
                dmlSp.GetLine().AddDash(DashPatternKind.SystemDash);
                break;
            case LineDashStyleType.SystemDot:
                dmlSp.GetLine().AddDash(DashPatternKind.SystemDot);
                break;
            case LineDashStyleType.SystemDashDot:
                dmlSp.GetLine().AddDash(DashPatternKind.SystemDashDot);
                break;
            case LineDashStyleType.SystemDashDotDot:
                dmlSp.GetLine().AddDash(DashPatternKind.SystemDashDotDot);
                break;
            default:
                break;
        }
        joinStyle = shape.Line.JoinStyle;
        // A None join is written as Bevel, the same as an explicit Bevel. Join types without a
        // case leave the join unset.
        switch (joinStyle)
        {
            case LineJoinType.None:
                dmlSp.GetLine().AddJoinType(LineJoinKind.Bevel);
                break;
            case LineJoinType.Round:
                dmlSp.GetLine().AddJoinType(LineJoinKind.Round);
                break;
            case LineJoinType.Bevel:
                dmlSp.GetLine().AddJoinType(LineJoinKind.Bevel);
                break;
            case LineJoinType.Miter:
                dmlSp.GetLine().AddJoinType(LineJoinKind.Miter);
                break;
            default:
                break;
        }
        style = shape.Line.Style;
        // None and Single both become a single line. Compound styles keep their own kind, and
        // unlisted values add no style.
        switch (style)
        {
            case TextLineStyle.None:
                dmlSp.GetLine().AddLineStyle(LineStyleValue.Single);
                break;
            case TextLineStyle.Single:
                dmlSp.GetLine().AddLineStyle(LineStyleValue.Single);
                break;
            case TextLineStyle.ThinThin:
                dmlSp.GetLine().AddLineStyle(LineStyleValue.ThinThin);
                break;
            case TextLineStyle.ThinThick:
                dmlSp.GetLine().AddLineStyle(LineStyleValue.ThinThick);
                break;
            case TextLineStyle.ThickThin:
                dmlSp.GetLine().AddLineStyle(LineStyleValue.ThickThin);
                break;
            case TextLineStyle.ThickBetweenThin:
                dmlSp.GetLine().AddLineStyle(LineStyleValue.ThickBetweenThin);
                break;
            default:
                break;
        }
        beginType = shape.Line.LineBeginType;
        // Unlike the dash, join and style blocks, this one writes a head end for every value,
        // because unlisted values fall back to LineEndKind.None.
        switch (beginType)
        {
            case LineEndType.None:
                dmlSp.GetLine().AddHeadEnd(LineEndKind.None);
                break;
            case LineEndType.TriangleArrowHead:
                dmlSp.GetLine().AddHeadEnd(LineEndKind.Triangle);
                break;
            case LineEndType.StealthArrow:
                dmlSp.GetLine().AddHeadEnd(LineEndKind.Stealth);
                break;
            case LineEndType.Diamond:
                dmlSp.GetLine().AddHeadEnd(LineEndKind.Diamond);
                break;
            case LineEndType.Oval:
                dmlSp.GetLine().AddHeadEnd(LineEndKind.Oval);
                break;
            case LineEndType.NoEnd:
                dmlSp.GetLine().AddHeadEnd(LineEndKind.Arrow);
                break;
            default:
                dmlSp.GetLine().AddHeadEnd(LineEndKind.None);
                break;
        }
        beginLength = shape.Line.LineBeginLength;
        // None and Short both map to Small, and Long maps to Large, so only three lengths reach
        // the output. Unlisted values add no head length.
        switch (beginLength)
        {
            case LineEndLength.None:
                dmlSp.GetLine().AddHeadLength(LineEndLengthKind.Small);
                break;
            case LineEndLength.Short:
                dmlSp.GetLine().AddHeadLength(LineEndLengthKind.Small);
                break;
            case LineEndLength.Medium:
                dmlSp.GetLine().AddHeadLength(LineEndLengthKind.Medium);
                break;
            case LineEndLength.Long:
                dmlSp.GetLine().AddHeadLength(LineEndLengthKind.Large);
                break;
            default:
                break;
        }
        beginWidth = shape.Line.LineBeginWidth;
        // The head width follows the same three-step scale: None and Narrow become Small, and Wide
        // becomes Large.
        switch (beginWidth)
        {
            case LineEndWidth.None:
                dmlSp.GetLine().AddHeadWidth(LineEndWidthKind.Small);
                break;
            case LineEndWidth.Narrow:
                dmlSp.GetLine().AddHeadWidth(LineEndWidthKind.Small);
                break;
            case LineEndWidth.Medium:
                dmlSp.GetLine().AddHeadWidth(LineEndWidthKind.Medium);
                break;
            case LineEndWidth.Wide:
                dmlSp.GetLine().AddHeadWidth(LineEndWidthKind.Large);
                break;
            default:
                break;
        }
        endType = shape.Line.LineEndType;
        // The tail end uses the same mapping as the head end, including the fallback to None, so
        // both ends of the connector are always set.
        switch (endType)
        {
            case LineEndType.None:
                dmlSp.GetLine().AddTailEnd(LineEndKind.None);
                break;
            case LineEndType.TriangleArrowHead:
                dmlSp.GetLine().AddTailEnd(LineEndKind.Triangle);
                break;
            case LineEndType.StealthArrow:
                dmlSp.GetLine().AddTailEnd(LineEndKind.Stealth);
                break;
            case LineEndType.Diamond:
                dmlSp.GetLine().AddTailEnd(LineEndKind.Diamond);
                break;
            case LineEndType.Oval:
                dmlSp.GetLine().AddTailEnd(LineEndKind.Oval);
                break;
            case LineEndType.NoEnd:
                dmlSp.GetLine().AddTailEnd(LineEndKind.Arrow);
                break;
            default:
                dmlSp.GetLine().AddTailEnd(LineEndKind.None);
                break;
        }
        endWidth = shape.Line.LineEndWidth;
        // The tail width uses the same scale as the head width. Any value without a case leaves
        // the tail width unset.
        switch (endWidth)
        {
            case LineEndWidth.None:
                dmlSp.GetLine().AddTailWidth(LineEndWidthKind.Small);
                break;
            case LineEndWidth.Narrow:
                dmlSp.GetLine().AddTailWidth(LineEndWidthKind.Small);
                break;
            case LineEndWidth.Medium:
                dmlSp.GetLine().AddTailWidth(LineEndWidthKind.Medium);
                break;
            case LineEndWidth.Wide:
                dmlSp.GetLine().AddTailWidth(LineEndWidthKind.Large);
                break;
            default:
                break;
        }
    }
}
