/*
 * Builds a wavy banner outline from two cubic Bézier curves, one across the top and one back along
 * the bottom. Geometry is read from the shape's own left, top, width and height, not from the
 * bounds argument. Adjustment values use a 21600-unit scale: one sets the wave height as a
 * fraction of the height, the other sets a horizontal shift measured from 10800. A shape whose
 * type differs from its preset type gets an empty path.
 */
using System;

internal class ScrollShape2 : ShapeRenderer3
{
    internal ScrollShape2(RenderContext2 context, float x, float y, ShapeStyle style)
        : base(context, x, y, style)
    {
    }

    internal override System.Drawing.Drawing2D.GraphicsPath CreatePath(System.Drawing.RectangleF bounds)
    {
        // The bounds passed in are not used; all four numbers come from this.Shape.
        var left = this.Shape.GetLeft();
        var top = this.Shape.GetTop();
        var width = this.Shape.GetWidth();
        var height = this.Shape.GetHeight();
        return CreatePath(left, top, width, height);
    }

    private System.Drawing.Drawing2D.GraphicsPath CreatePath(float left, float top, float width, float height)
    {
        var path = new System.Drawing.Drawing2D.GraphicsPath();
        var waveHeight = 0.0f;
        var shift = 0.0f;
        // With no adjustments, the wave height is 2880/21600 of the height, so a height of 216
        // gives 28.8, and the shift is 0. Two adjustments give the wave height first and the shift
        // second. A single adjustment is read as the shift unless its kind is 327, in which case
        // it is read as the wave height.
        switch (this.Shape.Geometry.ShapeAdjustments.Count)
        {
            case 1:
                if (((ShapeAdjustment)this.Shape.Geometry.ShapeAdjustments[0]).GetKind() != 327)
                {
                    waveHeight = 2880.0f * height / 21600f;
                    // The shift is centred on 10800: a value of 12960 with a width of 100 gives
                    // (12960 − 10800) × 100 / 21600 = 10, and values below 10800 give a negative
                    // shift.
                    shift = (Convert.ToSingle(((ShapeAdjustment)this.Shape.Geometry.ShapeAdjustments[0]).GetValue()) - 10800.0f) * width / 21600f;
                }
                else
                {
                    waveHeight = Convert.ToSingle(((ShapeAdjustment)this.Shape.Geometry.ShapeAdjustments[0]).GetValue()) * height / 21600f;
                    shift = 0.0f * width / 21600f;
                }
                break;
            case 2:
                waveHeight = Convert.ToSingle(((ShapeAdjustment)this.Shape.Geometry.ShapeAdjustments[0]).GetValue()) * height / 21600f;
                shift = (Convert.ToSingle(((ShapeAdjustment)this.Shape.Geometry.ShapeAdjustments[1]).GetValue()) - 10800.0f) * width / 21600f;
                break;
            default:
                waveHeight = 2880.0f * height / 21600f;
                shift = 0.0f * width / 21600f;
                break;
        }

        // The curves span the width minus twice the absolute shift. For example, width 100 and
        // shift 10 give a span of 80.
        var span = width - 2 * System.Math.Abs(shift);
        // The adjustments are read before this check, so an empty path is returned only after they
        // have been evaluated.
        if (this.Shape.GetShapeType() != this.Shape.GetPresetShapeType())
        {
            return path;
        }

        // A negative shift starts the top curve 2|shift| in from the left and ends it at the right
        // edge, while the bottom curve runs from left+span back to the left edge. A positive shift
        // mirrors this horizontally.
        if (shift < 0)
        {
            path.AddBezier(left + (2 * System.Math.Abs(shift)), top + waveHeight, left + (2 * System.Math.Abs(shift)) + (span / 2), top - (2 * waveHeight), left + (2 * System.Math.Abs(shift)) + (span / 2), top + (4 * waveHeight), left + width, top + waveHeight);
            path.AddBezier(left + span, top + height - waveHeight, left + span / 2, top + height + (2 * waveHeight), left + span / 2, top + height - (4 * waveHeight), left, top + height - waveHeight);
            path.CloseFigure();
        }
        else
        {
            // The control points sit 2 × waveHeight above and 4 × waveHeight below the curve ends,
            // which bends each curve into an S shape. The second Bézier continues the same figure,
            // so the two curves are joined by a straight side, and CloseFigure adds the opposite
            // side.
            path.AddBezier(left, top + waveHeight, left + span / 2, top - (2 * waveHeight), left + 1 * span / 2, top + 4 * waveHeight, left + span, top + waveHeight);
            path.AddBezier(left + width, top + height - waveHeight, left + 2 * System.Math.Abs(shift) + 1 * span / 2, top + height + (2 * waveHeight), left + 2 * System.Math.Abs(shift) + span / 2, top + height - (4 * waveHeight), left + 2 * System.Math.Abs(shift), top + height - waveHeight);
            path.CloseFigure();
        }

        return path;
    }
}
