/*
 * Builds the path of a shape that reports the CascadeUp kind from one stored adjustment value, as
 * two separate line segments across the full width. Each segment begins with its own ahht call.
 * Clone copies one stored adjustment entry into a fresh instance.
 */
using Spire.Presentation.Collections;

internal class PentagonShape : ShapeGeometryBase
{
    public override ShapeKindEnum Kind
    {
        get
        {
            return ShapeKindEnum.CascadeUp;
        }
    }

    public override CopyableShape Clone()
    {
        PentagonShape copy = new PentagonShape();
        copy.enp().__n5feceb66ffc86f38d952786c(TextLineFormatCollection.b("", 0), this.enp().__n5feceb66ffc86f38d952786c(TextLineFormatCollection.b("", 0)));
        return copy;
    }

    public PentagonShape()
    {
    }

    internal override GeometryPath __n5feceb66ffc86f38d952786c()
    {
        // adjust combines the stored entry with 28570 and 100000. rise then combines adjust with
        // the height, and quarter comes from the height left over after rise, taken with the
        // operands 1 and 4.
        double adjust = GeometryMath.enp((double)28570.0, this.enp().__n5feceb66ffc86f38d952786c(TextLineFormatCollection.b("", 18)), (double)100000.0);
        double rise = GeometryMath.enq(adjust, this.eny().adwj().enj(), (double)100000.0);
        double rightY = GeometryMath.enr((double)0.0, rise, (double)0.0);
        double remaining = GeometryMath.enr(this.eny().adwj().enj(), (double)0.0, rise);
        double quarter = GeometryMath.enq(remaining, (double)1.0, (double)4.0);
        double leftY = GeometryMath.enr((double)0.0, quarter, (double)0.0);
        GeometryPath path = new GeometryPath(this.eny().adwj().eni(), this.eny().adwj().enj(), PathFillMode2.None, false, true);
        path.ahht();
        // The first segment runs from (0, leftY) on the left edge to the top-right corner (width,
        // 0); the second runs from the bottom-left corner (0, height) to (width, rightY).
        path.ahhq((double)0.0, leftY);
        path.ahhl(this.eny().adwj().eni(), 0.0);
        path.ahht();
        path.ahhq((double)0.0, this.eny().adwj().enj());
        path.ahhl(this.eny().adwj().eni(), rightY);
        return path;
    }

    protected override void __n5feceb66ffc86f38d952786c(GeometryMath.GeometryContext context)
    {
        // Registers the default entry 44444, which applies when no stored value has been set.
        context.__n5feceb66ffc86f38d952786c(TextLineFormatCollection.b("", 15), (double)44444.0);
    }
}
