/*
 * Copies an embedded-object shape from the presentation model into an element of a converter
 * container, translating geometry, fill, rotation, visibility and line formatting.
 * ApplyShapeFormat first has the container create the element through AddEmbeddedObject and then
 * only mutates that element, so every later step depends on that creation having happened. Each
 * formatting step maps one source enum onto its converter counterpart through a switch. A value
 * with no matching case leaves the element's setting as it was, unless that switch has a default
 * branch.
 */
using System;
using System.Drawing;
using Spire.Presentation;
using Spire.Presentation.Converter.Entity;
using Spire.Presentation.Drawing;

internal sealed partial class PresentationLoader
{
    /// <summary>
    /// Builds one converter element for the given shape inside the container and formats it;
    /// nothing is returned, the result lives in the container.
    /// </summary>
    private void ApplyShapeFormat(EmbeddedObjectShape shape, Container2 container)
    {
        // Without object data no element is created and no formatting runs, so such shapes are
        // dropped from the output rather than added empty.
        if (shape.GetObjectData() == null)
        {
            return;
        }

        // Each coordinate is truncated to an integer before being multiplied by 8, so X = 10.7
        // becomes 10 and then 80; fractional parts are lost before scaling, not after.
        ShapeElement2 element = container.AddEmbeddedObject((int)shape.X * 8, (int)shape.Y * 8, (int)shape.Width * 8, (int)shape.Height * 8, shape.GetObjectType(), shape.GetObjectData());
        // The source id and alternative text are carried over so the element keeps the shape's
        // identity and accessibility text.
        element.SetId(shape.GetId());
        element.SetAlternativeText(shape.AlternativeText);

        // Only the fill type is set here; any fill type outside the five listed cases is marked
        // NotSupported instead of being left unset.
        switch (shape.Fill.FillType)
        {
            case FillFormatType.None:
                element.GetFill().SetFillType(FillType.NoFill);
                break;
            case FillFormatType.Solid:
                element.GetFill().SetFillType(FillType.Solid);
                break;
            case FillFormatType.Gradient:
                element.GetFill().SetFillType(FillType.Gradient);
                break;
            case FillFormatType.Pattern:
                element.GetFill().SetFillType(FillType.Pattern);
                break;
            case FillFormatType.Picture:
                element.GetFill().SetFillType(FillType.Picture);
                break;
            default:
                element.GetFill().SetFillType(FillType.NotSupported);
                break;
        }

        // The fore color is applied only when its name differs from that of Color.Empty, so a
        // shape whose solid color equals Color.Empty keeps the element's default fore color; this
        // runs whatever the fill type is.
        Color color = shape.Fill.SolidColor.Color;
        if (color.Name != Color.Empty.Name)
        {
            element.GetFill().SetForeColor(shape.Fill.SolidColor.Color);
        }

        // A missing transform is handled the same as an unflipped one, so the rotation is copied
        // as is; only a flipped transform shifts it, e.g. Rotation 30 becomes -150. The cast
        // truncates fractional degrees.
        if (shape.Transform == null)
        {
            ((PathRenderer)element).SetRotation((int)shape.Rotation);
        }
        else if (!shape.Transform.IsFlipped())
        {
            ((PathRenderer)element).SetRotation((int)shape.Rotation);
        }
        else
        {
            ((PathRenderer)element).SetRotation((int)shape.Rotation - 180);
        }

        // Visibility is copied directly from the source shape.
        element.SetHidden(shape.IsHidden);

        // Only a solid line fill turns the outline visible; other line fill types leave the
        // element's visibility setting untouched.
        if (shape.Line.FillType == FillFormatType.Solid)
        {
            element.GetLineFormat().SetVisible(true);
        }

        // None and Solid both map to a solid dash, so a shape with no dash style still gets a
        // continuous line.
        switch (shape.Line.DashStyle)
        {
            case LineDashStyleType.None:
                element.GetLineFormat().SetDashStyle(DozenCode.Solid);
                break;
            case LineDashStyleType.Solid:
                element.GetLineFormat().SetDashStyle(DozenCode.Solid);
                break;
            case LineDashStyleType.Dot:
                element.GetLineFormat().SetDashStyle(DozenCode.Dot);
                break;
            case LineDashStyleType.Dash:
                element.GetLineFormat().SetDashStyle(DozenCode.Dash);
                break;
            case LineDashStyleType.LargeDash:
                element.GetLineFormat().SetDashStyle(DozenCode.LongDash);
                break;
            case LineDashStyleType.DashDot:
                element.GetLineFormat().SetDashStyle(DozenCode.DashDot);
                break;
            case LineDashStyleType.LargeDashDot:
                element.GetLineFormat().SetDashStyle(DozenCode.LongDashDot);
                break;
            case LineDashStyleType.LargeDashDotDot:
                break;
            case LineDashStyleType.SystemDash:
                element.GetLineFormat().SetDashStyle(DozenCode.ShortDash);
                break;
            case LineDashStyleType.SystemDot:
                element.GetLineFormat().SetDashStyle(DozenCode.ShortDot);
                break;
            case LineDashStyleType.SystemDashDot:
                element.GetLineFormat().SetDashStyle(DozenCode.ShortDashDot);
                break;
            case LineDashStyleType.SystemDashDotDot:
                element.GetLineFormat().SetDashStyle(DozenCode.ShortDashDotDot);
                break;
        }

        // A join style of None falls back to Bevel, the same result as an explicit Bevel.
        switch (shape.Line.JoinStyle)
        {
            case LineJoinType.None:
                element.GetLineFormat().SetJoinStyle(LineJoinKind.Bevel);
                break;
            case LineJoinType.Round:
                element.GetLineFormat().SetJoinStyle(LineJoinKind.Round);
                break;
            case LineJoinType.Bevel:
                element.GetLineFormat().SetJoinStyle(LineJoinKind.Bevel);
                break;
            case LineJoinType.Miter:
                element.GetLineFormat().SetJoinStyle(LineJoinKind.Miter);
                break;
        }

        // None and Single both give a single compound line; ThinThin maps to Double and
        // ThickBetweenThin to Triple.
        switch (shape.Line.Style)
        {
            case TextLineStyle.None:
                element.GetLineFormat().SetCompoundStyle(ZOrder.Single);
                break;
            case TextLineStyle.Single:
                element.GetLineFormat().SetCompoundStyle(ZOrder.Single);
                break;
            case TextLineStyle.ThinThin:
                element.GetLineFormat().SetCompoundStyle(ZOrder.Double);
                break;
            case TextLineStyle.ThinThick:
                element.GetLineFormat().SetCompoundStyle(ZOrder.ThinThick);
                break;
            case TextLineStyle.ThickThin:
                element.GetLineFormat().SetCompoundStyle(ZOrder.ThickThin);
                break;
            case TextLineStyle.ThickBetweenThin:
                element.GetLineFormat().SetCompoundStyle(ZOrder.Triple);
                break;
        }

        // NoEnd maps to an open arrowhead, and any unlisted end type falls back to no arrowhead
        // through the default branch.
        switch (shape.Line.LineBeginType)
        {
            case LineEndType.None:
                element.GetLineFormat().SetBeginArrowType(DashStyle2.None);
                break;
            case LineEndType.TriangleArrowHead:
                element.GetLineFormat().SetBeginArrowType(DashStyle2.Triangle);
                break;
            case LineEndType.StealthArrow:
                element.GetLineFormat().SetBeginArrowType(DashStyle2.Stealth);
                break;
            case LineEndType.Diamond:
                element.GetLineFormat().SetBeginArrowType(DashStyle2.Diamond);
                break;
            case LineEndType.Oval:
                element.GetLineFormat().SetBeginArrowType(DashStyle2.Oval);
                break;
            case LineEndType.NoEnd:
                element.GetLineFormat().SetBeginArrowType(DashStyle2.Open);
                break;
            default:
                element.GetLineFormat().SetBeginArrowType(DashStyle2.None);
                break;
        }

        // A begin width of None is treated as Narrow; unlisted widths leave the element's begin
        // width unchanged.
        switch (shape.Line.LineBeginWidth)
        {
            case LineEndWidth.None:
                element.GetLineFormat().SetBeginArrowWidth(Orientation2.Narrow);
                break;
            case LineEndWidth.Narrow:
                element.GetLineFormat().SetBeginArrowWidth(Orientation2.Narrow);
                break;
            case LineEndWidth.Medium:
                element.GetLineFormat().SetBeginArrowWidth(Orientation2.Medium);
                break;
            case LineEndWidth.Wide:
                element.GetLineFormat().SetBeginArrowWidth(Orientation2.Wide);
                break;
        }

        // The arrow length is taken from the end length and set through a single setter, with None
        // treated as Short.
        switch (shape.Line.LineEndLength)
        {
            case LineEndLength.None:
                element.GetLineFormat().SetArrowLength(TextAnchor.Short);
                break;
            case LineEndLength.Short:
                element.GetLineFormat().SetArrowLength(TextAnchor.Short);
                break;
            case LineEndLength.Medium:
                element.GetLineFormat().SetArrowLength(TextAnchor.Medium);
                break;
            case LineEndLength.Long:
                element.GetLineFormat().SetArrowLength(TextAnchor.Long);
                break;
        }

        // The end arrowhead uses the same mapping as the begin arrowhead, including Open for NoEnd
        // and None as the default.
        switch (shape.Line.LineEndType)
        {
            case LineEndType.None:
                element.GetLineFormat().SetEndArrowType(DashStyle2.None);
                break;
            case LineEndType.TriangleArrowHead:
                element.GetLineFormat().SetEndArrowType(DashStyle2.Triangle);
                break;
            case LineEndType.StealthArrow:
                element.GetLineFormat().SetEndArrowType(DashStyle2.Stealth);
                break;
            case LineEndType.Diamond:
                element.GetLineFormat().SetEndArrowType(DashStyle2.Diamond);
                break;
            case LineEndType.Oval:
                element.GetLineFormat().SetEndArrowType(DashStyle2.Oval);
                break;
            case LineEndType.NoEnd:
                element.GetLineFormat().SetEndArrowType(DashStyle2.Open);
                break;
            default:
                element.GetLineFormat().SetEndArrowType(DashStyle2.None);
                break;
        }

        // The end width mirrors the begin width mapping, with None again treated as Narrow.
        switch (shape.Line.LineEndWidth)
        {
            case LineEndWidth.None:
                element.GetLineFormat().SetEndArrowWidth(Orientation2.Narrow);
                break;
            case LineEndWidth.Narrow:
                element.GetLineFormat().SetEndArrowWidth(Orientation2.Narrow);
                break;
            case LineEndWidth.Medium:
                element.GetLineFormat().SetEndArrowWidth(Orientation2.Medium);
                break;
            case LineEndWidth.Wide:
                element.GetLineFormat().SetEndArrowWidth(Orientation2.Wide);
                break;
        }
    }
}
