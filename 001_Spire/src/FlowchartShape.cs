internal class FlowchartShape : PresetGeometry
{
    public override PathBuilder2 BuildPath()
    {
        double radiusX, radiusY, centerY, outerDx, middleDx, innerDx, upperDy, lowerDy, bottomDy, farLeft, left, nearLeft, nearRight, right, farRight, upper, lower, bottom, textBottom;
        PathBuilder2 path;
        radiusX = GeometryFormulas.MulDiv(Context().Bounds().Width() / 2d, this.Adjustments().Value(Spire.Presentation.Collections.TextLineFormatCollection.Decode("", 14)), 100000d);
        radiusY = GeometryFormulas.MulDiv(Context().Bounds().Height() / 2d, this.Adjustments().Value(Spire.Presentation.Collections.TextLineFormatCollection.Decode("", 14)), 100000d);
        centerY = GeometryFormulas.MulDiv(Context().Bounds().Height() / 2d, this.Adjustments().Value(Spire.Presentation.Collections.TextLineFormatCollection.Decode("", 14)), 100000d);
        outerDx = GeometryFormulas.MulDiv(radiusX, 97493d, 100000d);
        middleDx = GeometryFormulas.MulDiv(radiusX, 78183d, 100000d);
        innerDx = GeometryFormulas.MulDiv(radiusX, 43388d, 100000d);
        upperDy = GeometryFormulas.MulDiv(radiusY, 62349d, 100000d);
        lowerDy = GeometryFormulas.MulDiv(radiusY, 22252d, 100000d);
        bottomDy = GeometryFormulas.MulDiv(radiusY, 90097d, 100000d);
        farLeft = GeometryFormulas.AddSub(Context().Bounds().Width() / 2d, 0d, outerDx);
        left = GeometryFormulas.AddSub(Context().Bounds().Width() / 2d, 0d, middleDx);
        nearLeft = GeometryFormulas.AddSub(Context().Bounds().Width() / 2d, 0d, innerDx);
        nearRight = GeometryFormulas.AddSub(Context().Bounds().Width() / 2d, innerDx, 0d);
        right = GeometryFormulas.AddSub(Context().Bounds().Width() / 2d, middleDx, 0d);
        farRight = GeometryFormulas.AddSub(Context().Bounds().Width() / 2d, outerDx, 0d);
        upper = GeometryFormulas.AddSub(centerY, 0d, upperDy);
        lower = GeometryFormulas.AddSub(centerY, lowerDy, 0d);
        bottom = GeometryFormulas.AddSub(centerY, bottomDy, 0d);
        textBottom = GeometryFormulas.AddSub(Context().Bounds().Height(), 0d, upper);
        path = new PathBuilder2(Context());
        path.Add(Context().Bounds().Width(), Context().Bounds().Height(), PathFillMode.Normal, false, true);
        path.MoveTo(farLeft, lower);
        path.Add(left, upper);
        path.Add(Context().Bounds().Width() / 2d, 0d);
        path.Add(right, upper);
        path.Add(farRight, lower);
        path.Add(nearRight, bottom);
        path.Add(nearLeft, bottom);
        path.Close();
        path.Add(new ArcSegment3(left, upper, right, textBottom));
        return path;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override PresetShapeType Kind()
    {
        return PresetShapeType.Heptagon;
    }

    protected override void InitAdjustments(GeometryFormulas.GuideBuilder guides)
    {
        guides.Add(Spire.Presentation.Collections.TextLineFormatCollection.Decode("", 18), 102572d);
        guides.Add(Spire.Presentation.Collections.TextLineFormatCollection.Decode("", 18), 105210d);
    }

    public FlowchartShape(ShapeContext context) : base(context)
    {
    }
}
