/*
 * Builds a shape that reports the Stop kind as two open polylines. The top polyline runs along the
 * top boundary between leftX and rightX, and its slanted ends drop to topY; the bottom one mirrors
 * it against the bottom boundary. One stored adjustment value sets how far the slanted ends reach
 * vertically. Clone copies one stored entry into a new instance.
 */
using Spire.Presentation.Collections;

internal class TriangleShape : ShapeGeometryBase
{
    public override ShapeKindEnum Kind
    {
        get
        {
            return ShapeKindEnum.Stop;
        }
    }

    public override CopyableShape Clone()
    {
        TriangleShape copy = new TriangleShape();
        copy.enp().__n5feceb66ffc86f38d952786c(TextLineFormatCollection.b("", 13), this.enp().__n5feceb66ffc86f38d952786c(TextLineFormatCollection.b("", 13)));
        return copy;
    }

    public TriangleShape()
    {
    }

    internal override GeometryPath __n5feceb66ffc86f38d952786c()
    {
        double adjust = GeometryMath.enp((double)14286.0, this.enp().__n5feceb66ffc86f38d952786c(TextLineFormatCollection.b("", 16)), (double)50000.0);
        // thirdWidth comes from the width with the operands 1 and 3; leftX is then taken against 0
        // and rightX against the full width.
        double thirdWidth = GeometryMath.enq(this.eny().adwj().eni(), (double)1.0, (double)3.0);
        // Both topY and bottomY come from edgeHeight, measured against 0 and against the full
        // height, so the two polylines mirror each other vertically.
        double edgeHeight = GeometryMath.enq(adjust, this.eny().adwj().enj(), (double)100000.0);
        double leftX = GeometryMath.enr((double)0.0, thirdWidth, (double)0.0);
        double rightX = GeometryMath.enr(this.eny().adwj().eni(), (double)0.0, thirdWidth);
        double topY = GeometryMath.enr((double)0.0, edgeHeight, (double)0.0);
        double bottomY = GeometryMath.enr(this.eny().adwj().enj(), (double)0.0, edgeHeight);
        GeometryPath path = new GeometryPath(this.eny().adwj().eni(), this.eny().adwj().enj(), PathFillMode2.None, false, true);
        // Each polyline begins with its own ahht call, so the top and bottom pieces stay separate
        // rather than forming one outline.
        path.ahht();
        path.ahhq((double)0.0, topY);
        path.ahhl(leftX, (double)0.0);
        path.ahhl(rightX, (double)0.0);
        path.ahhl(this.eny().adwj().eni(), topY);
        path.ahht();
        path.ahhq((double)0.0, bottomY);
        path.ahhl(leftX, this.eny().adwj().enj());
        path.ahhl(rightX, this.eny().adwj().enj());
        path.ahhl(this.eny().adwj().eni(), bottomY);
        return path;
    }

    protected override void __n5feceb66ffc86f38d952786c(GeometryMath.GeometryContext context)
    {
        // Registers the default entry of 25000, used when no stored value has been set.
        context.__n5feceb66ffc86f38d952786c(TextLineFormatCollection.b("", 18), (double)25000.0);
    }
}
