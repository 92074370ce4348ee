/*
 * Builds the outline of a shape that reports the UpDownArrowCallout kind: a full-width band across
 * the middle, with one arrow rising to the top centre and another falling to the bottom centre.
 * Four stored adjustment values are each combined with limits taken from the width and height. The
 * results become x positions on either side of the horizontal centre and y positions for the arrow
 * bases and the band edges, which are then walked as one path of 18 points. The context override
 * registers the default adjustment entries.
 */
using System;

using Spire.Presentation.Collections;

internal class OctagonShape : spr6271
{
    public OctagonShape(spr13198 owner) : base(owner)
    {
    }

    public override spr11677 Kind
    {
        get
        {
            return spr11677.UpDownArrowCallout;
        }
    }

    public override Slide2 __n5feceb66ffc86f38d952786c()
    {
        // Here, as in later lines, the smaller of width and height comes from Math.Min; for a 200
        // by 100 shape it is 100.
        double maxArrowWidth = GeometryMath.enq((double)50000.0, this.eqf().adwj().eni(), System.Math.Min(this.eqf().adwj().enj(), this.eqf().adwj().eni()));
        double arrowWidth = GeometryMath.enp((double)0.0, this.enp().__n5feceb66ffc86f38d952786c(TextLineFormatCollection.b("", 5)), maxArrowWidth);
        // maxShaftWidth is derived from arrowWidth, so it must be computed after it, and the shaft
        // limit follows the arrow width.
        double maxShaftWidth = GeometryMath.enq(arrowWidth, (double)2.0, (double)1.0);
        double shaftWidth = GeometryMath.enp((double)0.0, this.enp().__n5feceb66ffc86f38d952786c(TextLineFormatCollection.b("", 5)), maxShaftWidth);
        double maxArrowHeight = GeometryMath.enq((double)50000.0, this.eqf().adwj().enj(), System.Math.Min(this.eqf().adwj().enj(), this.eqf().adwj().eni()));
        double arrowHeight = GeometryMath.enp((double)0.0, this.enp().__n5feceb66ffc86f38d952786c(TextLineFormatCollection.b("", 5)), maxArrowHeight);
        // arrowRatio uses the already derived arrowHeight and half the height, then feeds
        // maxBoxHeight, so boxHeight depends on the arrow height and must come after it.
        double arrowRatio = GeometryMath.enq(arrowHeight, System.Math.Min(this.eqf().adwj().enj(), this.eqf().adwj().eni()), this.eqf().adwj().enj() / 2.0);
        double maxBoxHeight = GeometryMath.enr((double)100000.0, (double)0.0, arrowRatio);
        double boxHeight = GeometryMath.enp((double)0.0, this.enp().__n5feceb66ffc86f38d952786c(TextLineFormatCollection.b("", 5)), maxBoxHeight);
        // Both half widths come from the smaller side, not from the width alone, so on a 200 by
        // 100 shape they derive from 100.
        double arrowHalfWidth = GeometryMath.enq(System.Math.Min(this.eqf().adwj().enj(), this.eqf().adwj().eni()), arrowWidth, (double)100000.0);
        double shaftHalfWidth = GeometryMath.enq(System.Math.Min(this.eqf().adwj().enj(), this.eqf().adwj().eni()), shaftWidth, (double)200000.0);
        // All four x positions start from the horizontal centre width / 2 (100 for a width of
        // 200); the half width is the third operand for the left values and the second for the
        // right values.
        double arrowLeft = GeometryMath.enr(this.eqf().adwj().eni() / 2.0, (double)0.0, arrowHalfWidth);
        double shaftLeft = GeometryMath.enr(this.eqf().adwj().eni() / 2.0, (double)0.0, shaftHalfWidth);
        double shaftRight = GeometryMath.enr(this.eqf().adwj().eni() / 2.0, shaftHalfWidth, (double)0.0);
        double arrowRight = GeometryMath.enr(this.eqf().adwj().eni() / 2.0, arrowHalfWidth, (double)0.0);
        double topArrowBase = GeometryMath.enq(System.Math.Min(this.eqf().adwj().enj(), this.eqf().adwj().eni()), arrowHeight, (double)100000.0);
        // bottomArrowBase is derived from the full height and topArrowBase, so both arrows share
        // one arrow height.
        double bottomArrowBase = GeometryMath.enr(this.eqf().adwj().enj(), (double)0.0, topArrowBase);
        double boxHalfHeight = GeometryMath.enq(this.eqf().adwj().enj(), boxHeight, (double)200000.0);
        // boxTop and boxBottom start from the vertical centre height / 2, with boxHalfHeight
        // placed in opposite operands, following the same pattern as the left and right x values.
        double boxTop = GeometryMath.enr(this.eqf().adwj().enj() / 2.0, (double)0.0, boxHalfHeight);
        double boxBottom = GeometryMath.enr(this.eqf().adwj().enj() / 2.0, boxHalfHeight, (double)0.0);
        Slide2 path = new Slide2(this.eqf());
        // The path is given the full width and height before any point is added.
        path.erg(this.eqf().adwj().eni(), this.eqf().adwj().enj(), PathFillMode2.None, false, true);
        // Points run from the band's left edge, over the top arrow to its apex at (width / 2, 0),
        // down the right band edge, through the bottom apex at (width / 2, height) and back to the
        // left edge.
        path.erf((double)0.0, boxTop);
        path.erg(shaftLeft, boxTop);
        path.erg(shaftLeft, topArrowBase);
        path.erg(arrowLeft, topArrowBase);
        path.erg(this.eqf().adwj().eni() / 2.0, (double)0.0);
        path.erg(arrowRight, topArrowBase);
        path.erg(shaftRight, topArrowBase);
        path.erg(shaftRight, boxTop);
        path.erg(this.eqf().adwj().eni(), boxTop);
        path.erg(this.eqf().adwj().eni(), boxBottom);
        path.erg(shaftRight, boxBottom);
        path.erg(shaftRight, bottomArrowBase);
        path.erg(arrowRight, bottomArrowBase);
        path.erg(this.eqf().adwj().eni() / 2.0, this.eqf().adwj().enj());
        path.erg(arrowLeft, bottomArrowBase);
        path.erg(shaftLeft, bottomArrowBase);
        path.erg(shaftLeft, boxBottom);
        path.erg((double)0.0, boxBottom);
        path.eri();
        // The spr8906 spans from (0, boxTop) to (width, boxBottom), so it covers the full-width
        // band and not the arrows.
        path.erg(new spr8906((double)0.0, boxTop, this.eqf().adwj().eni(), boxBottom));
        return path;
    }

    protected override void __n5feceb66ffc86f38d952786c(GeometryMath.GeometryContext context)
    {
        // Registers four default entries in this order: 25000, 25000, 25000 and 48123.
        context.__n5feceb66ffc86f38d952786c(TextLineFormatCollection.b("", 19), (double)25000.0);
        context.__n5feceb66ffc86f38d952786c(TextLineFormatCollection.b("", 19), (double)25000.0);
        context.__n5feceb66ffc86f38d952786c(TextLineFormatCollection.b("", 19), (double)25000.0);
        context.__n5feceb66ffc86f38d952786c(TextLineFormatCollection.b("", 19), (double)48123.0);
    }
}
