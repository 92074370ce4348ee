/// <summary>
/// Builds an open elliptical-arc outline inscribed in the shape frame from one start-angle
/// adjustment, using DrawingML-style guide formulas. InitializeAdjustments seeds the default value.
/// CreatePath clamps the stored angle, derives a sweep and a start point on the ellipse, and emits
/// a single figure made of a MoveTo and an ArcTo. CloneGeometry carries the adjustment into a fresh
/// instance.
/// </summary>
internal class ArcGeometry : PresetGeometry {

    #region Fields
    private const string AdjustmentName = "adj";
    #endregion

    #region Properties

    public override GeometryShapeType ShapeType
    {
        get
        {
            return GeometryShapeType.Arc;
        }
    }

    #endregion

    #region Methods

    public override Geometry CloneGeometry()
    {
        ArcGeometry copy = new ArcGeometry();
        // A new instance holds its own default adjustment, so the value read from this instance is
        // written over it.
        copy.Adjustments.SetValue(Spire.Presentation.Collections.TextLineFormatCollection.DecodeText("\u202eצۢޞࣚजڞ஢Ⴎ᎖", 17), this.Adjustments.GetValue(Spire.Presentation.Collections.TextLineFormatCollection.DecodeText("\u202eצۢޞࣚजڞ஢Ⴎ᎖", 17)));
        return copy;
    }

    internal override GeometryPath CreatePath()
    {
        double startAngle;
        double overHalf;
        double underHalf;
        double remainder;
        double lowerSweep;
        double halfSweep;
        double sweepAngle;
        double widthSine;
        double heightCosine;
        double offsetX;
        double offsetY;
        double startX;
        double startY;
        // Clamps the adjustment to the range from 0 to just under a full turn of 2.16E7, so
        // negative adjustments become 0.
        startAngle = FormulaTerm.Pin(0, this.Adjustments.GetValue(Spire.Presentation.Collections.TextLineFormatCollection.DecodeText("\u202eצۢޞࣚजڞ஢Ⴎ᎖", 1)), 2.1599999E7);
        overHalf = FormulaTerm.AddSubtract(startAngle, 0, 1.08E7);
        underHalf = FormulaTerm.AddSubtract(1.08E7, 0, startAngle);
        remainder = FormulaTerm.AddSubtract(2.16E7, 0, startAngle);
        lowerSweep = FormulaTerm.IfElse(underHalf, underHalf, 1.0799999E7);
        // Reading IfElse as the guide '?:' operator, a start of 5.4E6 gives halfSweep 5.4E6, and a
        // start of 1.62E7 gives 2.16E7 - 1.62E7 = 5.4E6; either way the sweep below is 1.08E7.
        halfSweep = FormulaTerm.IfElse(overHalf, remainder, lowerSweep);
        sweepAngle = FormulaTerm.MultiplyDivide(halfSweep, 2, 1);
        widthSine = FormulaTerm.Sin(this.Frame.Size.Width / 2, this.Adjustments.GetValue(Spire.Presentation.Collections.TextLineFormatCollection.DecodeText("\u202eצۢޞࣚजڞ஢Ⴎ᎖", 1)));
        heightCosine = FormulaTerm.Cos(this.Frame.Size.Height / 2, this.Adjustments.GetValue(Spire.Presentation.Collections.TextLineFormatCollection.DecodeText("\u202eצۢޞࣚजڞ஢Ⴎ᎖", 1)));
        offsetX = FormulaTerm.Cat2(this.Frame.Size.Width / 2, heightCosine, widthSine);
        offsetY = FormulaTerm.Sat2(this.Frame.Size.Height / 2, heightCosine, widthSine);
        // Moves the offset from the ellipse centre into frame coordinates.
        startX = FormulaTerm.AddSubtract(this.Frame.Size.Width / 2, offsetX, 0);
        startY = FormulaTerm.AddSubtract(this.Frame.Size.Height / 2, offsetY, 0);
        GeometryPath path;
        path = new GeometryPath(this.Frame.Size.Width, this.Frame.Size.Height, PathFillMode.Normal, false, true);
        path.BeginFigure();
        path.MoveTo(startX, startY);
        path.ArcTo(this.Frame.Size.Height / 2, this.Frame.Size.Width / 2, startAngle, sweepAngle);

        return path;
    }

    /// <summary>
    /// Seeds a start angle of 1.08E7, which is half of the 2.16E7 full turn that CreatePath pins
    /// against.
    /// </summary>
    protected override void InitializeAdjustments(FormulaTerm.AdjustValues values)
    {
        values.SetValue(Spire.Presentation.Collections.TextLineFormatCollection.DecodeText("\u202eצۢޞࣚजڞ஢Ⴎ᎖", 7), 1.08E7);
    }

    #endregion
}
