/*
 * Draws a rectangle with a two-segment bent line (tip to bend to start) attached to it, where the
 * line's points may lie outside the rectangle. The constructor applies a mirroring matrix to
 * this.ffz chosen by this.ᜅ.tmt. GetPath builds the outline for a given bounds, and Draw computes
 * the same point offsets to place the text area before handing everything to ShapeRenderer. Both
 * methods derive the three points from this.ᜅ in the same way, so a change to one derivation must
 * be copied to the other.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class FlippedShape : ShapeBase
{
    internal FlippedShape(ShapeContext context, float x, float y, spr៌ format)
        : base(context, x, y, format)
    {
        // Value 3 mirrors both axes, 2 only y and 4 only x; each matrix negates an axis and
        // translates by the size from this.ᜅ.ᜣ() so the flipped content stays in the same box.
        // Other values add no matrix.
        switch (this.ᜅ.tmt)
        {
            case 3:
                Matrix flipBoth = new Matrix(-1f, 0.0f, 0.0f, -1f, this.ᜅ.ᜣ().Width, this.ᜅ.ᜣ().Height);
                this.ffz.ᜁ(flipBoth);
                break;
            case 2:
                Matrix flipVertical = new Matrix(1f, 0.0f, 0.0f, -1f, 0.0f, this.ᜅ.ᜣ().Height);
                this.ffz.ᜁ(flipVertical);
                break;
            case 4:
                Matrix flipHorizontal = new Matrix(-1f, 0.0f, 0.0f, 1f, this.ᜅ.ᜣ().Width, 0.0f);
                this.ffz.ᜁ(flipHorizontal);
                break;
        }
    }

    internal override GraphicsPath GetPath(RectangleF bounds)
    {
        GraphicsPath path = new GraphicsPath();
        float x = bounds.X;
        float y = bounds.Y;
        float width = bounds.Width;
        float height = bounds.Height;
        float tipX;
        float tipY;
        float startX;
        float startY;
        float bendX;
        float bendY;
        // With at least six entries in tnf.ᜀ, each point comes from a pair stored y first (indices
        // 0-1 start, 2-3 bend, 4-5 tip), given in 1/100000 of tni() for x and of ᜡ() for y, so
        // 50000 gives half. Otherwise fixed fractions are used.
        if (this.ᜅ.tnf != null && this.ᜅ.tnf.ᜀ.Count > 5)
        {
            tipX = Convert.ToSingle(this.ᜅ.tnf.ᜀ[5]) / 100000f * this.ᜅ.tni();
            tipY = Convert.ToSingle(this.ᜅ.tnf.ᜀ[4]) / 100000f * this.ᜅ.ᜡ();
            startX = Convert.ToSingle(this.ᜅ.tnf.ᜀ[1]) / 100000f * this.ᜅ.tni();
            startY = Convert.ToSingle(this.ᜅ.tnf.ᜀ[0]) / 100000f * this.ᜅ.ᜡ();
            bendX = Convert.ToSingle(this.ᜅ.tnf.ᜀ[3]) / 100000f * this.ᜅ.tni();
            bendY = Convert.ToSingle(this.ᜅ.tnf.ᜀ[2]) / 100000f * this.ᜅ.ᜡ();
        }
        else
        {
            tipX = -0.46667f * this.ᜅ.tni();
            tipY = 1.125f * this.ᜅ.ᜡ();
            startX = -0.08333f * this.ᜅ.tni();
            startY = 0.1875f * this.ᜅ.ᜡ();
            bendX = -0.16667f * this.ᜅ.tni();
            bendY = 0.1875f * this.ᜅ.ᜡ();
        }
        // Nested conditionals take the minimum and maximum over the three points on each axis.
        float minX = bendX > (tipX > startX ? startX : tipX) ? (tipX > startX ? startX : tipX) : bendX;
        float maxX = bendX < (tipX < startX ? startX : tipX) ? (tipX < startX ? startX : tipX) : bendX;
        float minY = bendY > (tipY > startY ? startY : tipY) ? (tipY > startY ? startY : tipY) : bendY;
        float maxY = bendY < (tipY < startY ? startY : tipY) ? (tipY < startY ? startY : tipY) : bendY;
        // A negative minimum becomes a shift that moves the rectangle and all points so the
        // leftmost or topmost point lands at zero. With the defaults and tni() = 120, tipX ≈ -56,
        // startX = -10 and bendX = -20, so offsetX ≈ 56. With ᜡ() and the bounds height both 80,
        // tipY = 90 and startY = bendY = 15, so offsetY = 0 and overflowY = 90 - 80 = 10.
        float offsetX = minX < 0f ? -minX : 0f;
        float overflowX = maxX > width ? maxX - width : 0f;
        float overflowY = maxY > height ? maxY - height : 0f;
        float offsetY = minY < 0f ? -minY : 0f;
        // When ᜩ() is true the x coordinates are mirrored across the width, and the shift becomes
        // the overflow past the right edge, measured from the extents before mirroring; tnr() does
        // the same for y.
        if (this.ᜅ.ᜩ())
        {
            tipX = -tipX + width;
            startX = -startX + width;
            bendX = -bendX + width;
            offsetX = overflowX;
        }
        if (this.ᜅ.tnr())
        {
            tipY = -tipY + height;
            startY = -startY + height;
            bendY = -bendY + height;
            offsetY = overflowY;
        }
        RectangleF rectangleF = new RectangleF(x + offsetX, y + offsetY, width, height);
        path.AddRectangle(rectangleF);
        // The rectangle is a closed figure, so the first line starts a new one; StartFigure keeps
        // the second segment as its own figure.
        path.AddLine(x + tipX + offsetX, y + tipY + offsetY, x + bendX + offsetX, y + bendY + offsetY);
        path.StartFigure();
        path.AddLine(x + bendX + offsetX, y + bendY + offsetY, x + startX + offsetX, y + startY + offsetY);
        return path;
    }

    internal override void Draw()
    {
        float x = this.ᜅ.ᜈ();
        float y = this.ᜅ.ᜭ();
        float width = this.ᜅ.tni();
        float height = this.ᜅ.ᜡ();
        float tipX;
        float tipY;
        float startX;
        float startY;
        float bendX;
        float bendY;
        if (this.ᜅ.tnf != null && this.ᜅ.tnf.ᜀ.Count > 5)
        {
            tipX = Convert.ToSingle(this.ᜅ.tnf.ᜀ[5]) / 100000f * this.ᜅ.tni();
            tipY = Convert.ToSingle(this.ᜅ.tnf.ᜀ[4]) / 100000f * this.ᜅ.ᜡ();
            startX = Convert.ToSingle(this.ᜅ.tnf.ᜀ[1]) / 100000f * this.ᜅ.tni();
            startY = Convert.ToSingle(this.ᜅ.tnf.ᜀ[0]) / 100000f * this.ᜅ.ᜡ();
            bendX = Convert.ToSingle(this.ᜅ.tnf.ᜀ[3]) / 100000f * this.ᜅ.tni();
            bendY = Convert.ToSingle(this.ᜅ.tnf.ᜀ[2]) / 100000f * this.ᜅ.ᜡ();
        }
        else
        {
            tipX = -0.46667f * this.ᜅ.tni();
            tipY = 1.125f * this.ᜅ.ᜡ();
            startX = -0.08333f * this.ᜅ.tni();
            startY = 0.1875f * this.ᜅ.ᜡ();
            bendX = -0.16667f * this.ᜅ.tni();
            bendY = 0.1875f * this.ᜅ.ᜡ();
        }
        float minX = bendX > (tipX > startX ? startX : tipX) ? (tipX > startX ? startX : tipX) : bendX;
        float maxX = bendX < (tipX < startX ? startX : tipX) ? (tipX < startX ? startX : tipX) : bendX;
        float minY = bendY > (tipY > startY ? startY : tipY) ? (tipY > startY ? startY : tipY) : bendY;
        float maxY = bendY < (tipY < startY ? startY : tipY) ? (tipY < startY ? startY : tipY) : bendY;
        float offsetX = minX < 0f ? -minX : 0f;
        float overflowX = maxX > width ? maxX - width : 0f;
        float overflowY = maxY > height ? maxY - height : 0f;
        float offsetY = minY < 0f ? -minY : 0f;
        // Draw repeats the offset choice but does not mirror the points; the shifted box is used
        // as the text area.
        if (this.ᜅ.ᜩ())
            offsetX = overflowX;
        if (this.ᜅ.tnr())
            offsetY = overflowY;
        RectangleF textBounds = new RectangleF(x + offsetX, y + offsetY, width, height);
        // Unless this.ᜅ.ᜊ().ᜊ() is true, the box shrinks by half of ᜊ().ᜃ() on every side.
        if (!this.ᜅ.ᜊ().ᜊ())
            textBounds.Inflate(-(this.ᜅ.ᜊ().ᜃ() / 2f), -(this.ᜅ.ᜊ().ᜃ() / 2f));
        float indent = ShapeRenderer.ᜀ(this.ᜅ.ᜨ());
        // The indent from ShapeRenderer moves the box right for kinds ᜇ and ᜉ, keeping its width,
        // and narrows it for kind 0 and ᜈ; any other kind leaves it unchanged.
        if (this.ᜅ.tnj() == ShapeKind.ᜇ || this.ᜅ.tnj() == ShapeKind.ᜉ)
            textBounds.X += indent;
        else if (this.ᜅ.tnj() == 0 || this.ᜅ.tnj() == ShapeKind.ᜈ)
            textBounds.Width -= indent;
        ShapeRenderer.ᜀ(this.ffz, this.ᜅ, textBounds, this.ᜅ.tnn(), this.ᜅ.tnl(), this.ᜅ.ᜨ(), this.ᜅ.ᜐ(), this.ᜅ.tnj(), this.ᜅ.ᜢ());
    }
}
