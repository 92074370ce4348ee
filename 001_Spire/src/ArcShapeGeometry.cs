/*
 * Builds an Arc-kind geometry of two open subpaths with PathFillMode2.None, one near the top and
 * one near the bottom of the frame given by eny().adwj(), where eni() sets horizontal positions
 * and enj() vertical ones. Two keyed values drive it: the defaults method stores them in the
 * context, Clone copies them between enp() stores, and the path builder reads them back, all under
 * the same two key literals.
 */
using System;

internal class ArcShapeGeometry : ShapeGeometryBase
{
    public override ShapeKindEnum ShapeKind()
    {
        return ShapeKindEnum.Arc;
    }

    /// <summary>
    /// Clones a new instance
    /// </summary>
    public override CopyableShape Clone()
    {
        int level = 14;
        ArcShapeGeometry result = new ArcShapeGeometry();
        // Each value is read from this.enp() and written into result.enp() under the same key
        // literal, so the copy keeps the source's current settings.
        result.enp().__n5feceb66ffc86f38d952786c(Spire.Presentation.Collections.TextLineFormatCollection.b("AFPvljMeaMXu28SBKD6OS9wjS7s3k5cic+zDRLdOIa5WeQkTpD6IrUQE02yENN8y", level), this.enp().__n5feceb66ffc86f38d952786c(Spire.Presentation.Collections.TextLineFormatCollection.b("AFPvljMeaMXu28SBKD6OS9wjS7s3k5cic+zDRLdOIa5WeQkTpD6IrUQE02yENN8y", level)));
        result.enp().__n5feceb66ffc86f38d952786c(Spire.Presentation.Collections.TextLineFormatCollection.b("EPvzgKGRv2EUg7QpHcZf94QGfWWE+rGMZ0paD0hSLpmVJt6S+L1UAGZVDHRqxucI", level), this.enp().__n5feceb66ffc86f38d952786c(Spire.Presentation.Collections.TextLineFormatCollection.b("EPvzgKGRv2EUg7QpHcZf94QGfWWE+rGMZ0paD0hSLpmVJt6S+L1UAGZVDHRqxucI", level)));
        return result;
    }

    internal override GeometryPath __n5feceb66ffc86f38d952786c()
    {
        double adj1, adj2, topY, depth, topUp, topDown, bottomY, bottomUp, bottomDown, shift, halfShift, absShift, leftShift, startX, rightShift, endX, thirdX, ctrl1X, ctrl2X, lowStartX, lowEndX, ctrl3X, ctrl4X, rightEdge, midShift;

        int level = 2;
        // Both keyed values pass through GeometryMath.enp with fixed arguments before any
        // coordinate uses them: 0 and 20000 for the first, -10000 and 10000 for the second.
        adj1 = GeometryMath.enp(0, this.enp().__n5feceb66ffc86f38d952786c(Spire.Presentation.Collections.TextLineFormatCollection.b("AFPvljMeaMXu28SBKD6OS9wjS7s3k5cic+zDRLdOIa5WeQkTpD6IrUQE02yENN8y", level)), 20000.0);
        adj2 = GeometryMath.enp(-10000.0, this.enp().__n5feceb66ffc86f38d952786c(Spire.Presentation.Collections.TextLineFormatCollection.b("EPvzgKGRv2EUg7QpHcZf94QGfWWE+rGMZ0paD0hSLpmVJt6S+L1UAGZVDHRqxucI", level)), 10000.0);

        topY = GeometryMath.enq(eny().adwj().enj(), adj1, 100000.0);
        depth = GeometryMath.enq(topY, 10.0, 3.0);
        topUp = GeometryMath.enr(topY, 0.0, depth);
        topDown = GeometryMath.enr(topY, depth, 0.0);

        // bottomY is taken from the opposite edge of enj() using topY, and both curves share depth
        // for their upward and downward control offsets.
        bottomY = GeometryMath.enr(eny().adwj().enj(), 0.0, topY);
        bottomUp = GeometryMath.enr(bottomY, 0.0, depth);
        bottomDown = GeometryMath.enr(bottomY, depth, 0.0);

        shift = GeometryMath.enq(eny().adwj().eni(), adj2, 100000.0);

        halfShift = GeometryMath.enq(eny().adwj().eni(), adj2, 50000.0);
        absShift = Math.Abs(shift);

        // leftShift and rightShift come from ent with the 0 and halfShift arguments swapped. The
        // lower curve uses them the opposite way round from the upper one, with rightShift at its
        // start and leftShift at its end.
        leftShift = GeometryMath.ent(halfShift, 0.0, halfShift);
        startX = GeometryMath.enr(0.0, 0.0, leftShift);
        rightShift = GeometryMath.ent(halfShift, halfShift, 0.0);
        endX = GeometryMath.enr(eny().adwj().eni(), 0.0, rightShift);

        // thirdX is shared by both curves: each first control x is enr of its curve's start x and
        // thirdX, and each second control x is ens of that control x, the curve's end x and 2.
        thirdX = GeometryMath.ens(leftShift, endX, 3);
        ctrl1X = GeometryMath.enr(startX, thirdX, 0.0);
        ctrl2X = GeometryMath.ens(ctrl1X, endX, 2.0);

        lowStartX = GeometryMath.enr(0.0, rightShift, 0.0);
        lowEndX = GeometryMath.enr(eny().adwj().eni(), leftShift, 0.0);
        ctrl3X = GeometryMath.enr(lowStartX, thirdX, 0.0);
        ctrl4X = GeometryMath.ens(ctrl3X, lowEndX, 2);

        rightEdge = GeometryMath.enr(eny().adwj().eni(), 0.0, absShift);
        midShift = GeometryMath.enr(eny().adwj().eni() / 2.0, shift, 0.0);

        GeometryPath path = new GeometryPath(eny().adwj().eni(), eny().adwj().enj(), PathFillMode2.None, false, true);

        path.ahht();
        path.ahhq(startX, topY);
        path.ahhq(new Point2D2(ctrl1X, topUp), new Point2D2(ctrl2X, topDown), new Point2D2(endX, topY));
        path.ahht();
        path.ahhq(lowStartX, bottomY);
        path.ahhq(new Point2D2(ctrl3X, bottomUp), new Point2D2(ctrl4X, bottomDown), new Point2D2(lowEndX, bottomY));

        return path;
    }

    protected override void __n5feceb66ffc86f38d952786c(GeometryMath.GeometryContext context)
    {
        int level = 3;
        context.__n5feceb66ffc86f38d952786c(Spire.Presentation.Collections.TextLineFormatCollection.b("AFPvljMeaMXu28SBKD6OS9wjS7s3k5cic+zDRLdOIa5WeQkTpD6IrUQE02yENN8y", level), 12500);
        context.__n5feceb66ffc86f38d952786c(Spire.Presentation.Collections.TextLineFormatCollection.b("EPvzgKGRv2EUg7QpHcZf94QGfWWE+rGMZ0paD0hSLpmVJt6S+L1UAGZVDHRqxucI", level), 0);
    }
}
