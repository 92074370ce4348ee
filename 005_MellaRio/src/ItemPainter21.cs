/*
 * Draws a rectangle with a pointed wedge running out to a tip, placed by two adjustment values in
 * 1/100000 units of the shape's width and height, with defaults of -20473 and 61957. The
 * constructor chooses a flip or mirror matrix from element.arlj and passes it to graphics.
 * CreateOutline turns the tip into a seven-point polygon, or returns a plain rectangle when a
 * custom tip falls inside the box. LayoutContent repeats the same tip and sector maths with the
 * element's own size to find where the body, and so the text, sits. It then shrinks that area by
 * border, padding and one character and hands it to ShapeGeometry2.DrawRotatedText, so the sector
 * rules in both methods must change together.
 */
using System;

internal class ItemPainter21 : ShapeElement {
    /// <summary>
    /// The base constructor runs first, so element and graphics are ready when the switch reads
    /// element.arlj and applies the matrix for later drawing.
    /// </summary>
    internal ItemPainter21(RenderContext context, float left, float top, ShapeStyle3 style)
        : base(context, left, top, style) {
        // Each matrix adds back the width or height from element.arnp() after negating an axis, so
        // the flipped drawing stays over its box instead of landing at negative coordinates.
        // Values other than 2, 3 and 4 leave graphics unchanged.
        switch (element.arlj) {
            case 3:
                // Flip X and Y Axis.
                var flipBoth = new System.Drawing.Drawing2D.Matrix(-1, 0, 0, -1, element.arnp().Width, element.arnp().Height);
                graphics.__n6b86b273ff34fce19d6b804e(flipBoth);
                break;
            case 2:
                // Flip Y Axis.
                var flipVertical = new System.Drawing.Drawing2D.Matrix(1, 0, 0, -1, 0, element.arnp().Height);
                graphics.__n6b86b273ff34fce19d6b804e(flipVertical);
                break;
            case 4:
                // Mirror Y Axis.
                var mirror = new System.Drawing.Drawing2D.Matrix(-1, 0, 0, 1, element.arnp().Width, 0);
                graphics.__n6b86b273ff34fce19d6b804e(mirror);
                break;
        }
    }

    /// <summary>
    /// Builds the outline from the tip position. It works out the tip's angle, picks one of eight
    /// sectors bounded by the box diagonals, and traces the tip, one base point of the wedge, the
    /// four body corners, the other base point, then closes back to the tip.
    /// </summary>
    internal override System.Drawing.Drawing2D.GraphicsPath CreateOutline(System.Drawing.RectangleF bounds) {
        var path = new System.Drawing.Drawing2D.GraphicsPath();
        float tipX = 0;
        float tipY = 0;
        float adjustX = 0;
        float adjustY = 0;
        var points = new System.Drawing.PointF[7];
        // With no adjustment list, or fewer than two values, the default adjustments are used. The
        // rectangle shortcut is not checked here, but the default tip is at 0.70473·Width and
        // 1.11957·Height, below the box, so a wedge is still drawn.
        if (element.arlw == null || element.arlw.mls.Count <= 1) {
            adjustX = -20473;
            adjustY = 61957;
            // Math.Abs turns -0.20473 into 0.20473, so with Width 100 tipX is 50 + 20.473 =
            // 70.473.
            tipX = bounds.Width/2 + bounds.Width*Math.Abs(-0.20473f);
            tipY = bounds.Height/2 + bounds.Height*Math.Abs(0.61957f);
        }
        else {
            // Only mls[0] and mls[1] are read; any further values are ignored.
            adjustX = Convert.ToSingle(element.arlw.mls[0]);
            adjustY = Convert.ToSingle(element.arlw.mls[1]);
            // The tip is half the size plus the absolute offset, so tipX ≥ Width/2 and tipY ≥
            // Height/2. The sign survives only in adjustX and adjustY. For example, 30000 on a
            // width of 200 gives 100 + 60 = 160.
            tipX = bounds.Width/2 + bounds.Width*Math.Abs(Convert.ToSingle(element.arlw.mls[0])/100000);
            tipY = bounds.Height/2 + bounds.Height*Math.Abs(Convert.ToSingle(element.arlw.mls[1])/100000);
            // A tip inside the box leaves nothing for a wedge to reach, so the outline is just the
            // rectangle.
            if (tipX <= bounds.Width && tipY <= bounds.Height) {
                path.AddRectangle(bounds);
                return path;
            }
        }
        // This is the diagonal's angle from the vertical: Width = Height gives 45°, and Width =
        // 2·Height gives about 63.4°.
        var diagonalAngle = (float)(Math.Atan(bounds.Width/bounds.Height)*180/Math.PI);
        float tipAngle = 0;
        // atan(tipY/tipX) always lies between 0° and 90°, and the signs of the adjustments move it
        // into a quadrant. A zero adjustment matches none of the first three tests and falls to
        // the 360 − angle case.
        if (adjustX > 0 && adjustY > 0) {
            tipAngle = (float)(Math.Atan(tipY/tipX)*180/Math.PI);
        }
        else if (adjustX < 0 && adjustY > 0) {
            tipAngle = 180 - (float)(Math.Atan(tipY/tipX)*180/Math.PI);
        }
        else if (adjustX < 0 && adjustY < 0) {
            tipAngle = 180 + (float)(Math.Atan(tipY/tipX)*180/Math.PI);
        }
        else {
            tipAngle = 360 - (float)(Math.Atan(tipY/tipX)*180/Math.PI);
        }
        // The tip sits right of the upper-right diagonal. The wedge rises from the right edge
        // between 0.83 and 0.58 of the height, and the points run tip, bottom-right, bottom-left,
        // top-left, top-right.
        if (tipAngle > 0 && tipAngle < 90 - diagonalAngle) {
            points[0] = new System.Drawing.PointF(bounds.X + tipX, bounds.Y + tipY);
            points[1] = new System.Drawing.PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height*0.83f);
            points[2] = new System.Drawing.PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height);
            points[3] = new System.Drawing.PointF(bounds.X, bounds.Y + bounds.Height);
            points[4] = new System.Drawing.PointF(bounds.X, bounds.Y);
            points[5] = new System.Drawing.PointF(bounds.X + bounds.Width, bounds.Y);
            points[6] = new System.Drawing.PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height*0.58f);
        }
        else if (tipAngle > 90 - diagonalAngle && tipAngle < 90) {
            points[0] = new System.Drawing.PointF(bounds.X + tipX, bounds.Y + tipY);
            points[1] = new System.Drawing.PointF(bounds.X + bounds.Width*0.58f, bounds.Y + bounds.Height);
            points[2] = new System.Drawing.PointF(bounds.X, bounds.Y + bounds.Height);
            points[3] = new System.Drawing.PointF(bounds.X, bounds.Y);
            points[4] = new System.Drawing.PointF(bounds.X + bounds.Width, bounds.Y);
            points[5] = new System.Drawing.PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height);
            points[6] = new System.Drawing.PointF(bounds.X + bounds.Width*0.83f, bounds.Y + bounds.Height);
        }
        else if (tipAngle > 90 && tipAngle < 90 + diagonalAngle) {
            // When the tip is further left than a box width, the body moves right by shiftX so
            // that the tip lands on bounds.X and the body spans shiftX to tipX.
            if (tipX > bounds.Width) {
                var shiftX = tipX - bounds.Width;
                points[0] = new System.Drawing.PointF(bounds.X, tipY + bounds.Y);
                points[1] = new System.Drawing.PointF(shiftX + 0.17f*bounds.Width + bounds.X, bounds.Height + bounds.Y);
                points[2] = new System.Drawing.PointF(shiftX + bounds.X, bounds.Height + bounds.Y);
                points[3] = new System.Drawing.PointF(shiftX + bounds.X, bounds.Y);
                points[4] = new System.Drawing.PointF(tipX + bounds.X, bounds.Y);
                points[5] = new System.Drawing.PointF(tipX + bounds.X, bounds.Height + bounds.Y);
                points[6] = new System.Drawing.PointF(shiftX + 0.42f*bounds.Width + bounds.X, bounds.Height + bounds.Y);
            }
            else {
                // Width − tipX mirrors the tip to the left of centre, because tipX was measured as
                // if the tip were on the right.
                points[0] = new System.Drawing.PointF(bounds.X + bounds.Width - tipX, tipY + bounds.Y);
                points[1] = new System.Drawing.PointF(0.17f*bounds.Width + bounds.X, bounds.Height + bounds.Y);
                points[2] = new System.Drawing.PointF(bounds.X, bounds.Height + bounds.Y);
                points[3] = new System.Drawing.PointF(bounds.X, bounds.Y);
                points[4] = new System.Drawing.PointF(bounds.Width + bounds.X, bounds.Y);
                points[5] = new System.Drawing.PointF(bounds.Width + bounds.X, bounds.Height + bounds.Y);
                points[6] = new System.Drawing.PointF(0.42f*bounds.Width + bounds.X, bounds.Height + bounds.Y);
            }
        }
        else if (tipAngle > 90 + diagonalAngle && tipAngle < 180) {
            var shiftX = tipX - bounds.Width;
            points[0] = new System.Drawing.PointF(bounds.X, tipY + bounds.Y);
            points[1] = new System.Drawing.PointF(shiftX + bounds.X, bounds.Height*0.58f + bounds.Y);
            points[2] = new System.Drawing.PointF(shiftX + bounds.X, bounds.Y);
            points[3] = new System.Drawing.PointF(tipX + bounds.X, bounds.Y);
            points[4] = new System.Drawing.PointF(tipX + bounds.X, bounds.Y + bounds.Height);
            points[5] = new System.Drawing.PointF(shiftX + bounds.X, bounds.Height + bounds.Y);
            points[6] = new System.Drawing.PointF(shiftX + bounds.X, bounds.Height*0.83f + bounds.Y);
        }
        else if (tipAngle > 180 && tipAngle < 180 + (90 - diagonalAngle)) {
            // If the tip is also higher than a box height, the body moves down by shiftY as well,
            // which puts the tip at the top-left corner of bounds. The wedge sits on the body's
            // left edge at 0.17–0.42 of the height.
            if (tipY > bounds.Height) {
                var shiftX = tipX - bounds.Width;
                var shiftY = tipY - bounds.Height;
                points[0] = new System.Drawing.PointF(bounds.X, bounds.Y);
                points[1] = new System.Drawing.PointF(shiftX + bounds.X, bounds.Height*0.17f + shiftY + bounds.Y);
                points[2] = new System.Drawing.PointF(shiftX + bounds.X, shiftY + bounds.Y);
                points[3] = new System.Drawing.PointF(tipX + bounds.X, shiftY + bounds.Y);
                points[4] = new System.Drawing.PointF(tipX + bounds.X, bounds.Y + tipY);
                points[5] = new System.Drawing.PointF(shiftX + bounds.X, tipY + bounds.Y);
                points[6] = new System.Drawing.PointF(shiftX + bounds.X, bounds.Height*0.42f + shiftY + bounds.Y);
            }
            else {
                var shiftX = tipX - bounds.Width;
                // Height − tipY mirrors the tip above centre, and the body moves only sideways.
                points[0] = new System.Drawing.PointF(bounds.X, bounds.Height - tipY + bounds.Y);
                points[1] = new System.Drawing.PointF(shiftX + bounds.X, bounds.Height*0.17f + bounds.Y);
                points[2] = new System.Drawing.PointF(shiftX + bounds.X, bounds.Y);
                points[3] = new System.Drawing.PointF(tipX + bounds.X, bounds.Y);
                points[4] = new System.Drawing.PointF(tipX + bounds.X, bounds.Y + bounds.Height);
                points[5] = new System.Drawing.PointF(shiftX + bounds.X, bounds.Height + bounds.Y);
                points[6] = new System.Drawing.PointF(shiftX + bounds.X, bounds.Height*0.42f + bounds.Y);
            }
        }
        else if (tipAngle > 180 + (90 - diagonalAngle) && tipAngle < 270) {
            if (tipX > bounds.Width) {
                var shiftX = tipX - bounds.Width;
                var shiftY = tipY - bounds.Height;
                points[0] = new System.Drawing.PointF(bounds.X, bounds.Y);
                points[1] = new System.Drawing.PointF(shiftX + 0.42f*bounds.Width + bounds.X, shiftY + bounds.Y);
                points[2] = new System.Drawing.PointF(tipX + bounds.X, shiftY + bounds.Y);
                points[3] = new System.Drawing.PointF(tipX + bounds.X, tipY + bounds.Y);
                points[4] = new System.Drawing.PointF(shiftX + bounds.X, bounds.Y + tipY);
                points[5] = new System.Drawing.PointF(shiftX + bounds.X, shiftY + bounds.Y);
                points[6] = new System.Drawing.PointF(shiftX + 0.17f*bounds.Width + bounds.X, shiftY + bounds.Y);
            }
            else {
                var shiftY = tipY - bounds.Height;
                // Width − tipX mirrors the tip left of centre, and the body moves down by shiftY
                // so the tip can sit at the top of bounds.
                points[0] = new System.Drawing.PointF(bounds.X + bounds.Width - tipX, bounds.Y);
                points[1] = new System.Drawing.PointF(0.42f*bounds.Width + bounds.X, shiftY + bounds.Y);
                points[2] = new System.Drawing.PointF(bounds.Width + bounds.X, shiftY + bounds.Y);
                points[3] = new System.Drawing.PointF(bounds.Width + bounds.X, tipY + bounds.Y);
                points[4] = new System.Drawing.PointF(bounds.X, bounds.Y + tipY);
                points[5] = new System.Drawing.PointF(bounds.X, shiftY + bounds.Y);
                points[6] = new System.Drawing.PointF(bounds.Width*0.17f + bounds.X, shiftY + bounds.Y);
            }
        }
        else if (tipAngle > 270 && tipAngle < 270 + diagonalAngle) {
            // The tip is above and to the right, so the wedge leaves the top edge between 0.83 and
            // 0.58 of the width.
            var shiftY = tipY - bounds.Height;
            points[0] = new System.Drawing.PointF(bounds.X + tipX, bounds.Y);
            points[1] = new System.Drawing.PointF(0.83f*bounds.Width + bounds.X, shiftY + bounds.Y);
            points[2] = new System.Drawing.PointF(bounds.Width + bounds.X, shiftY + bounds.Y);
            points[3] = new System.Drawing.PointF(bounds.Width + bounds.X, tipY + bounds.Y);
            points[4] = new System.Drawing.PointF(bounds.X, bounds.Y + tipY);
            points[5] = new System.Drawing.PointF(bounds.X, shiftY + bounds.Y);
            points[6] = new System.Drawing.PointF(0.58f*bounds.Width + bounds.X, shiftY + bounds.Y);
        }
        else if (tipAngle > 270 + diagonalAngle && tipAngle < 360) {
            // The tip is to the right and upward. The wedge uses the right edge at 0.42–0.17 of
            // the height, and the body moves down by shiftY when the tip is higher than a box
            // height.
            if (tipY > bounds.Height) {
                var shiftY = tipY - bounds.Height;
                points[0] = new System.Drawing.PointF(bounds.X + tipX, bounds.Y);
                points[1] = new System.Drawing.PointF(bounds.Width + bounds.X, 0.42f*bounds.Height + shiftY + bounds.Y);
                points[2] = new System.Drawing.PointF(bounds.Width + bounds.X, tipY + bounds.Y);
                points[3] = new System.Drawing.PointF(bounds.X, tipY + bounds.Y);
                points[4] = new System.Drawing.PointF(bounds.X, bounds.Y + shiftY);
                points[5] = new System.Drawing.PointF(bounds.Width + bounds.X, shiftY + bounds.Y);
                points[6] = new System.Drawing.PointF(bounds.Width + bounds.X, shiftY + bounds.Height*0.17f + bounds.Y);
            }
            else {
                points[0] = new System.Drawing.PointF(bounds.X + tipX, bounds.Y + bounds.Height - tipY);
                points[1] = new System.Drawing.PointF(bounds.Width + bounds.X, 0.42f*bounds.Height + bounds.Y);
                points[2] = new System.Drawing.PointF(bounds.Width + bounds.X, bounds.Height + bounds.Y);
                points[3] = new System.Drawing.PointF(bounds.X, bounds.Height + bounds.Y);
                points[4] = new System.Drawing.PointF(bounds.X, bounds.Y);
                points[5] = new System.Drawing.PointF(bounds.Width + bounds.X, bounds.Y);
                points[6] = new System.Drawing.PointF(bounds.Width + bounds.X, bounds.Height*0.17f + bounds.Y);
            }
        }
        // AddPolygon already closes its figure, and CloseFigure keeps the path closed for any
        // figure added after it.
        path.AddPolygon(points);
        path.CloseFigure();
        return path;
    }

    /// <summary>
    /// Works out where the text goes. It reproduces CreateOutline's tip, angle and shifts with
    /// element.armk() and element.arml() in place of the bounds size, so the text follows the body
    /// when the body is moved to make room for the tip.
    /// </summary>
    internal override void LayoutContent() {
        float tipX = 0;
        float tipY = 0;
        float adjustX = 0;
        float adjustY = 0;
        // These are the same defaults as in the outline, and they must match it or the text will
        // drift off the body.
        if (element.arlw == null || element.arlw.mls.Count <= 1) {
            adjustX = -20473;
            adjustY = 61957;
            tipX = element.armk()/2f + element.armk()*Math.Abs(-0.20473f);
            tipY = element.arml()/2f + element.arml()*Math.Abs(0.61957f);
        }
        else {
            adjustX = Convert.ToSingle(element.arlw.mls[0]);
            adjustY = Convert.ToSingle(element.arlw.mls[1]);
            tipX = element.armk()/2f + element.armk()*Math.Abs(Convert.ToSingle(element.arlw.mls[0])/100000);
            tipY = element.arml()/2f + element.arml()*Math.Abs(Convert.ToSingle(element.arlw.mls[1])/100000);
        }
        var diagonalAngle = (float)(Math.Atan(element.armk()/element.arml())*180/Math.PI);
        float tipAngle = 0;
        if (adjustX > 0 && adjustY > 0) {
            tipAngle = (float)(Math.Atan(tipY/tipX)*180/Math.PI);
        }
        else if (adjustX < 0 && adjustY > 0) {
            tipAngle = 180 - (float)(Math.Atan(tipY/tipX)*180/Math.PI);
        }
        else if (adjustX < 0 && adjustY < 0) {
            tipAngle = 180 + (float)(Math.Atan(tipY/tipX)*180/Math.PI);
        }
        else {
            tipAngle = 360 - (float)(Math.Atan(tipY/tipX)*180/Math.PI);
        }
        System.Drawing.RectangleF textBounds = new System.Drawing.RectangleF();
        // Unlike CreateOutline, this inside-the-box test also covers the default values, but those
        // never pass it, because tipY is 1.11957·arml().
        if (tipX <= element.armk() && tipY <= element.arml()) {
            textBounds = element.armr();
        }
        else if (tipAngle > 0 && tipAngle < 90 - diagonalAngle) {
            textBounds = element.armr();
        }
        else if (tipAngle > 90 - diagonalAngle && tipAngle < 90) {
            textBounds = element.armr();
        }
        else if (tipAngle > 90 && tipAngle < 90 + diagonalAngle) {
            // This matches the outline's shift. For example, if tipX is 130 on a width of 100, the
            // text box starts 30 further right, at element.armn() + 30.
            if (tipX > element.armk()) {
                var shiftX = tipX - element.armk();
                textBounds = new System.Drawing.RectangleF(element.armn() + shiftX, element.armo(), element.armr().Width, element.armr().Height);
            }
            else {
                textBounds = element.armr();
            }
        }
        else if (tipAngle > 90 + diagonalAngle && tipAngle < 180) {
            var shiftX = tipX - element.armk();
            textBounds = new System.Drawing.RectangleF(element.armn() + shiftX, element.armo(), element.armr().Width, element.armr().Height);
        }
        else if (tipAngle > 180 && tipAngle < 180 + (90 - diagonalAngle)) {
            // When the tip is both far left and high, the body moved right and down, so both
            // shifts apply here.
            if (tipY > element.arml()) {
                var shiftX = tipX - element.armk();
                var shiftY = tipY - element.arml();
                textBounds = new System.Drawing.RectangleF(element.armn() + shiftX, element.armo() + shiftY, element.armr().Width, element.armr().Height);
            }
            else {
                var shiftX = tipX - element.armk();
                textBounds = new System.Drawing.RectangleF(element.armn() + shiftX, element.armo(), element.armr().Width, element.armr().Height);
            }
        }
        else if (tipAngle > 180 + (90 - diagonalAngle) && tipAngle < 270) {
            if (tipX > element.armk()) {
                var shiftX = tipX - element.armk();
                var shiftY = tipY - element.arml();
                textBounds = new System.Drawing.RectangleF(element.armn() + shiftX, element.armo() + shiftY, element.armr().Width, element.armr().Height);
            }
            else {
                // Only the vertical shift applies, because the outline mirrored the tip to the
                // left of centre and left the body's x alone.
                var shiftY = tipY - element.arml();
                textBounds = new System.Drawing.RectangleF(element.armn(), element.armo() + shiftY, element.armr().Width, element.armr().Height);
            }
        }
        else if (tipAngle > 270 && tipAngle < 270 + diagonalAngle) {
            var shiftY = tipY - element.arml();
            textBounds = new System.Drawing.RectangleF(element.armn(), element.armo() + shiftY, element.armr().Width, element.armr().Height);
        }
        else if (tipAngle > 270 + diagonalAngle && tipAngle < 360) {
            if (tipY > element.arml()) {
                var shiftY = tipY - element.arml();
                textBounds = new System.Drawing.RectangleF(element.armn(), element.armo() + shiftY, element.armr().Width, element.armr().Height);
            }
            else {
                textBounds = element.armr();
            }
        }
        // RectangleF is a struct, so textArea is a separate copy, and textBounds keeps the
        // unpadded position for the flip matrices below.
        var textArea = textBounds;
        // Unless armt().akxe() is true, the area shrinks by half of armt().akxk() on every side. A
        // value of 4 takes 2 off each edge and 4 off the width and height.
        if (!element.armt().akxe()) {
            textArea.Inflate(-(element.armt().akxk()/2f), -(element.armt().akxk()/2f));
        }
        var padding = ShapeGeometry2.GetFontPadding(element.armu());
        // Justify, Distributed and Left alignments move the left edge in by the font padding.
        // Right and JustifyLow take the padding off the width, which moves the right edge in.
        if (element.armw() == ShapeKind2.Justify || element.armw() == ShapeKind2.Distributed || element.armw() == ShapeKind2.Left) {
            textArea.X += padding;
        }
        else if (element.armw() == ShapeKind2.Right || element.armw() == ShapeKind2.JustifyLow) {
            textArea.Width -= padding;
        }
        // One width of the text's first character is kept free when there is room. Measured at 12
        // wide, a 100-wide area becomes 88, but a 20-wide area stays 20 because 20 is not more
        // than 24.
        if (element.arng() != null && element.arng().Length > 0) {
            var firstChar = element.arng().Substring(0, 1);
            var format = new System.Drawing.StringFormat(System.Drawing.StringFormat.GenericTypographic);
            var charSize = graphics.__n5feceb66ffc86f38d952786c(firstChar, element.armu(), new System.Drawing.SizeF(Int32.MaxValue, Int32.MaxValue),
                                                                format);
            var charWidth = charSize.Width;
            if (textArea.Width > 2*charWidth) {
                textArea.Width -= charWidth;
            }
        }
        float offsetX = 0;
        float offsetY = 0;
        // Offsets are computed only when arll exists and its armi() is 0. Otherwise both stay 0
        // and the area does not move.
        if (element.arll != null && (int)element.arll.armi() == 0) {
            ShapeElement.ComputeOffset(element, out offsetX, out offsetY);
        }
        textArea.X -= offsetX;
        textArea.Y -= offsetY;
        // For arlj 2 both axes are negated, and the x translation also adds the body's sideways
        // shift (textBounds.X − armn()), so text on a moved body mirrors about the moved box.
        // Value 3 adds no further matrix here.
        if (element.arlj == 2) {
            var flipBoth = new System.Drawing.Drawing2D.Matrix(-1, 0, 0, -1, element.arnp().Width + textBounds.X - element.armn(),
                                                               element.arnp().Height);
            graphics.__n6b86b273ff34fce19d6b804e(flipBoth);
        }
        else if (element.arlj == 4) {
            // For arlj 4 the drawing moves left by the same amount the text box was shifted right,
            // for example 30 when shiftX is 30, on top of the mirror applied in the constructor.
            var shift = new System.Drawing.Drawing2D.Matrix(1, 0, 0, 1, -textBounds.X + element.armn(), 0);
            graphics.__n6b86b273ff34fce19d6b804e(shift);
        }
        // Every adjustment above ends in textArea, which is passed here with the text from
        // element.arng() and the font and alignment values used earlier.
        ShapeGeometry2.DrawRotatedText(graphics, element, textArea, element.arng(), element.arna(), element.armu(), element.armv(),
                                       element.armw(), element.army());
    }
}
