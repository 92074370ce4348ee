/*
 * Describes a preset shape drawn as two unfilled line segments across its frame, in separate
 * subpaths, with one adjust value setting where their inner ends sit on the frame's edges.
 */
#pragma warning disable 109
internal class LinePairShape : ShapeBase
{
    private const string AdjustName = "adj";

    public override ShapeKind Kind
    {
        get
        {
            return ShapeKind.LinePair;
        }
    }

    /// <summary>
    /// The copy is a new instance that receives just this one adjust value from the original.
    /// </summary>
    public override ShapeNode3 CreateCopy()
    {
        LinePairShape obj = new LinePairShape();
        obj.AdjustValues.SetValue(Spire.Presentation.Collections.TextLineFormatCollection.b("", 18), AdjustValues.GetValue(Spire.Presentation.Collections.TextLineFormatCollection.b("", 18)));
        return obj;
    }

    internal override GeometryPath BuildGeometry()
    {
        // The adjust value goes through Pin with 28569 and 100000, then to MultiplyDivide with the
        // frame height and 100000, giving the offset that both inner line ends derive from.
        double num = GeometryMath2.Pin(28569.0, AdjustValues.GetValue(Spire.Presentation.Collections.TextLineFormatCollection.b("", 15)), 100000.0);
        double num2 = GeometryMath2.MultiplyDivide(num, Frame.Bounds.Height, 100000.0);
        double num3 = GeometryMath2.AddSubtract(0.0, num2, 0.0);
        double num4 = GeometryMath2.AddSubtract(Frame.Bounds.Height, 0.0, num2);
        GeometryPath path = new GeometryPath(Frame.Bounds.Width, Frame.Bounds.Height, PathFillMode.None, false, true);
        // The first segment runs from the top-left corner to the right edge at num4, the second
        // from the left edge at num3 to the bottom-right corner; separate subpaths keep them
        // unjoined.
        path.StartSubpath();
        path.MoveTo(0.0, 0.0);
        path.LineTo(Frame.Bounds.Width, num4);
        path.StartSubpath();
        path.MoveTo(0.0, num3);
        path.LineTo(Frame.Bounds.Width, Frame.Bounds.Height);
        return path;
    }

    protected override void ApplyAttributes(GeometryMath2.GuideCollection guides)
    {
        // Registers the guide value 44445 for this shape.
        guides.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 8), 44445.0);
    }
}
