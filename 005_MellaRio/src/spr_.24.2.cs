/*
 * Computes a pie chart's slice geometry and label anchors inside a rectangle. The first pass sums
 * the absolute point values and finds the largest explosion percentage. The second pass builds one
 * pie path per slice, shifted out along its mid-angle. The third pass places each label at the
 * outer edge of its slice and can draw a leader line to it. The two slice loops advance their
 * angles in step, so each label lines up with its slice.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections;

internal partial struct spr᪴ {
    private static void ᜃ(hk A_0, ayr A_1, Rectangle A_2, aul A_3) {
        double centerX, centerY; GraphicsPath piePath; ArrayList slicePaths;
        double startAngle, sweep, midAngleBase, radius; int sliceIndex;
        bks slice; Rectangle sliceBounds;
        double angle, explosion, offset, offsetX, offsetY, sliceCenterX, sliceCenterY; double labelAngle; RectangleF pieBounds;
        int labelIndex; bks point; bph label; GraphicsPath slicePath;
        double share, labelShare, midAngle, midRadians, labelExplosion, anchorX, anchorY; RectangleF labelBounds; float leaderLength;
        int styleIndex; double total; sprἢ points; int index; double maxExplosion;
        A_1.ᜪ(); styleIndex = A_3.pae(); total = 0.0; maxExplosion = 0.0;
        points = A_3.ᜏ();
        for (index = 0; index < points.Count; index++) { total += Math.Abs(points.ᜀ(index).ᜎ()); maxExplosion = Math.Max(maxExplosion, (double)points.ᜁ(index).__n8e460346e8391531988bbcb9()); }
        // A zero total would divide by zero in every share, so nothing is laid out.
        if (total == 0.0) { return; }
        centerX = A_2.X + A_2.Width / 2.0; centerY = A_2.Y + A_2.Height / 2.0;
        piePath = new GraphicsPath(); slicePaths = new ArrayList();
        startAngle = A_3.__n844e20388dd97f9e974f1348() - 90.0f;
        sweep = 0.0;
        // GDI+ measures angles clockwise with y pointing down, while the offset math below
        // measures them counter-clockwise, so this base is the mirror of the start angle.
        midAngleBase = 90.0f - A_3.__n844e20388dd97f9e974f1348();
        // The radius is shrunk so the most exploded slice still fits the width: width 200 and
        // explosion 25 give 100 / 1.25 = 80, and 80 + 80 × 0.25 reaches 100.
        radius = A_2.Width / 2.0 / (1 + maxExplosion / 100.0);
        for (sliceIndex = 0; sliceIndex < points.Count; sliceIndex++) {
            points.ᜁ(sliceIndex).ᜠ(); sweep = ᜀ(points.ᜀ(sliceIndex).ᜎ(), total);
            angle = (midAngleBase - sweep / 2.0) * Math.PI / 180.0 %
                (2.0 * Math.PI);
            slice = points.ᜁ(sliceIndex);
            explosion = slice.__n8e460346e8391531988bbcb9() / 100.0f;
            offset = (double)radius * explosion;
            offsetX = offset * Math.Cos(angle);
            offsetY = offset * Math.Sin(angle);
            sliceCenterX = centerX + offsetX;
            // Subtracted because screen y grows downward.
            sliceCenterY = centerY - offsetY;
            sliceBounds = new Rectangle((int)(sliceCenterX - radius), (int)(sliceCenterY - radius),
                (int)(2.0 * radius), (int)(2.0 * radius));
            // Set after the bounds are built, so AddPie never gets a zero sweep.
            if (sweep == 0.0) { sweep = 0.001; }
            slicePath = new GraphicsPath();
            slicePath.AddPie(sliceBounds, (float)startAngle, (float)sweep);
            // The combined path only supplies the overall bounds; the separate list goes to the
            // leader-line drawing.
            piePath.AddPath(slicePath, false);
            slicePaths.Add(slicePath);
            slice.trf().ᜀ(slicePath); slice.ᜣ().ᜀ(slicePath);
            startAngle += sweep; midAngleBase -= sweep;
        }
        labelAngle = 90 - A_3.__n844e20388dd97f9e974f1348();
        pieBounds = sprữ.ᜀ(piePath);
        for (labelIndex = 0; labelIndex < points.Count; labelIndex++) {
            point = points.ᜁ(labelIndex);
            label = point.ᜠ();
            if (total == 0.0) { share = 0.01; }
            else { share = Math.Abs(point.__nf49f21b85715087a7275ff65()) / total; }
            labelShare = share;
            sweep = ᜀ(points.ᜀ(labelIndex).ᜎ(), total);
            midAngle = (labelAngle - sweep / 2.0) % 360.0;
            midRadians = midAngle * Math.PI / 180.0; label.vbl = midRadians;
            labelExplosion = point.__n8e460346e8391531988bbcb9() / 100.0f;
            // The anchor sits on the outer arc of the shifted slice, at (1 + explosion) × radius
            // from the centre.
            anchorX = (1.0 + labelExplosion) * radius * Math.Cos(midRadians);
            anchorY = (1.0 + labelExplosion) * radius * Math.Sin(midRadians);
            anchorX = centerX + anchorX; anchorY = centerY - anchorY;
            labelBounds = label.vbg;
            A_1.ᜀ(ref labelBounds);
            ᜀ(A_0, A_1, styleIndex, labelIndex, labelShare, labelBounds, 0.0);
            label.vbi = new PointF((float)anchorX, (float)anchorY);
            leaderLength = (float)(radius * whv);
            // Leader lines are drawn only when the chart flag is set and the label's mode equals
            // sprᵮ.ᜉ.
            if (A_3.__nb90eea43b1018d208bd0d121() && label.__n01485efd6a05ab365aec7ee8() == sprᵮ.ᜉ) {
                ᜀ(A_0, pieBounds, slicePaths, A_3.ozx(), labelBounds, label.vbi, leaderLength);
            }
            labelAngle -= sweep;
        }
    }
}
