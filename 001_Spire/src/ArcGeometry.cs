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
        startAngle = GuideFormula.Pin(0, this.Adjustments.GetValue(Spire.Presentation.Collections.TextLineFormatCollection.DecodeText("\u202eצۢޞࣚजڞ஢Ⴎ᎖", 1)), 2.1599999E7);
        overHalf = GuideFormula.AddSubtract(startAngle, 0, 1.08E7);
        underHalf = GuideFormula.AddSubtract(1.08E7, 0, startAngle);
        remainder = GuideFormula.AddSubtract(2.16E7, 0, startAngle);
        lowerSweep = GuideFormula.IfElse(underHalf, underHalf, 1.0799999E7);
        halfSweep = GuideFormula.IfElse(overHalf, remainder, lowerSweep);
        sweepAngle = GuideFormula.MultiplyDivide(halfSweep, 2, 1);
        widthSine = GuideFormula.Sin(this.Frame.Size.Width / 2, this.Adjustments.GetValue(Spire.Presentation.Collections.TextLineFormatCollection.DecodeText("\u202eצۢޞࣚजڞ஢Ⴎ᎖", 1)));
        heightCosine = GuideFormula.Cos(this.Frame.Size.Height / 2, this.Adjustments.GetValue(Spire.Presentation.Collections.TextLineFormatCollection.DecodeText("\u202eצۢޞࣚजڞ஢Ⴎ᎖", 1)));
        offsetX = GuideFormula.Cat2(this.Frame.Size.Width / 2, heightCosine, widthSine);
        offsetY = GuideFormula.Sat2(this.Frame.Size.Height / 2, heightCosine, widthSine);
        startX = GuideFormula.AddSubtract(this.Frame.Size.Width / 2, offsetX, 0);
        startY = GuideFormula.AddSubtract(this.Frame.Size.Height / 2, offsetY, 0);
        GeometryPath path;
        path = new GeometryPath(this.Frame.Size.Width, this.Frame.Size.Height, PathFillMode.Normal, false, true);
        path.BeginFigure();
        path.MoveTo(startX, startY);
        path.ArcTo(this.Frame.Size.Height / 2, this.Frame.Size.Width / 2, startAngle, sweepAngle);

        return path;
    }

    protected override void InitializeAdjustments(GuideFormula.AdjustValues values)
    {
        values.SetValue(Spire.Presentation.Collections.TextLineFormatCollection.DecodeText("\u202eצۢޞࣚजڞ஢Ⴎ᎖", 7), 1.08E7);
    }

    #endregion
}
