/*
 * Builds the outline of a right-pointing arrow whose tail has a V-shaped notch. CreateShape reads
 * two guide values, clamps them, derives the shaft edges, the start of the head and the notch
 * depth from the geometry size, then traces one closed eight-point figure and sets the text
 * rectangle. Render writes default guide values of 50000.
 */
using System;

internal class NotchedRightArrow : ShapeBase3
{
    private const string Adjust1Name = "adj1";

    private const string Adjust2Name = "adj2";

    public NotchedRightArrow(Shape shape) : base(shape)
    {
    }

    public override ShapeKind ShapeType
    {
        get { return ShapeKind.NotchedRightArrow; }
    }

    public override PathBuilder2 CreateShape()
    {
        int temCtn = 4;

        // Serves as the upper limit when the second guide value is clamped two steps below.
        double objParcpath = GeometryMath2.MultiplyDivide(100000d, this.GetGeometry().Size.Width, Math.Min(this.GetGeometry().Size.Height, this.GetGeometry().Size.Width));

        double objInnerHeight = GeometryMath2.Pin(0d, this.GetGuides().GetValue(Spire.Presentation.Collections.TextLineFormatCollection.GetText("", temCtn)), 100000d);

        double objInnerParcpath = GeometryMath2.Pin(0d, this.GetGuides().GetValue(Spire.Presentation.Collections.TextLineFormatCollection.GetText("", temCtn)), objParcpath);

        double objWidth = GeometryMath2.MultiplyDivide(Math.Min(this.GetGeometry().Size.Height, this.GetGeometry().Size.Width), objInnerParcpath, 100000d);

        double x = GeometryMath2.AddSubtract(this.GetGeometry().Size.Width, 0d, objWidth);

        double widthABaon = GeometryMath2.MultiplyDivide(this.GetGeometry().Size.Height, objInnerHeight, 200000d);

        double pHorizontal = GeometryMath2.AddSubtract(this.GetGeometry().Size.Height / 2.0, 0.0, widthABaon);

        double dia2 = GeometryMath2.AddSubtract(this.GetGeometry().Size.Height / 2.0, widthABaon, 0.0);

        double width1BD = GeometryMath2.MultiplyDivide(widthABaon, objWidth, this.GetGeometry().Size.Height / 2.0);

        double zVertical = GeometryMath2.AddSubtract(this.GetGeometry().Size.Width, 0.0, width1BD);

        PathBuilder2 temP = new PathBuilder2(this.GetGeometry());

        temP.AddPath(this.GetGeometry().Size.Width, this.GetGeometry().Size.Height,
                       PathFigureType.Normal, false, true);

        // Runs along the shaft top to x, up to the head's top corner, out to the tip at mid-height
        // on the right edge, down to the bottom corner, back along the shaft bottom and in to the
        // notch point at (width1BD, mid-height); for example, a 200 by 100 box with x = 150,
        // pHorizontal = 25 and dia2 = 75 puts the tip at (200, 50).
        temP.PathMoveTo(0.0, pHorizontal);
        temP.LineTo(x, pHorizontal);
        temP.LineTo(x, 0.0);
        temP.LineTo(this.GetGeometry().Size.Width, this.GetGeometry().Size.Height / 2.0);
        temP.LineTo(x, this.GetGeometry().Size.Height);
        temP.LineTo(x, dia2);
        temP.LineTo(0.0, dia2);
        temP.LineTo(width1BD, this.GetGeometry().Size.Height / 2.0);
        temP.PathClose();

        // The text box runs from the notch point to zVertical horizontally and between the two
        // shaft edges vertically, so text stays inside the shaft.
        temP.SetTextRect(new GuideSet(width1BD, pHorizontal, zVertical, dia2));

        return temP;
    }

    protected override void Render(GeometryMath2.GuideCollection guides)
    {
        int temCtn = 3;

        guides.SetValue(Spire.Presentation.Collections.TextLineFormatCollection.GetText("", temCtn), 50000.0);
        guides.SetValue(Spire.Presentation.Collections.TextLineFormatCollection.GetText("", temCtn), 50000.0);
    }
}
