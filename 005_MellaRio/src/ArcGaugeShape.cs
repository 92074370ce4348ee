/// <summary>
/// Paints inside the element's box a filled and outlined rectangle, two small marks in its upper
/// part, and a line in its lower part that is either straight or an arc. The first adjustment value
/// sets how much the line bends. Anti-aliasing is switched on first. The earlier smoothing mode is
/// put back as the very last step, after base.LayoutContent, so that call also runs with
/// anti-aliasing.
/// </summary>
internal class ArcGaugeShape : ShapeElement
{
    internal ArcGaugeShape(RenderContext context, float x, float y, ShapeStyle3 style) : base(context, x, y, style)
    {
    }
    internal override void __n5feceb66ffc86f38d952786c()
    {
        System.Drawing.Drawing2D.SmoothingMode previousMode = this.graphics.__n8527a891e224136950ff32ca();
        this.graphics.__n5feceb66ffc86f38d952786c(System.Drawing.Drawing2D.SmoothingMode.AntiAlias);
        System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(this.positionX, this.positionY, this.element.armr().Width, this.element.armr().Height);
        System.Drawing.Drawing2D.GraphicsPath boundsPath = new System.Drawing.Drawing2D.GraphicsPath();
        boundsPath.AddRectangle(bounds);
        System.Drawing.Brush brush = ShapeGeometry2.CreatePathBrush(this.element.arms(), boundsPath);
        System.Drawing.Pen pen = ShapeGeometry2.CreatePen(this.element.armt());
        this.graphics.__n5feceb66ffc86f38d952786c(brush, bounds);
        this.graphics.__n5feceb66ffc86f38d952786c(pen, bounds);
        this.element.arms().aegh();
        // Each mark is 10% of the box in width and height. It sits at 30% of the height and at 30%
        // or 60% of the width, measured from armn()/armo() plus rotationOffset. The brush pass
        // runs before the pen pass, so the outline stays on top. A 90×100 box gives 9×10 marks at
        // offsets (27, 30) and (54, 30).
        this.graphics.__n5feceb66ffc86f38d952786c(brush, this.element.armn() + this.element.armr().Width * 0.3f + this.rotationOffset, this.element.armo() + this.element.armr().Height * 0.3f + this.rotationOffset, this.element.armr().Width * 0.1f, this.element.armr().Height * 0.1f);
        this.graphics.__n5feceb66ffc86f38d952786c(pen, this.element.armn() + this.element.armr().Width * 0.3f + this.rotationOffset, this.element.armo() + this.element.armr().Height * 0.3f + this.rotationOffset, this.element.armr().Width * 0.1f, this.element.armr().Height * 0.1f);
        this.graphics.__n5feceb66ffc86f38d952786c(brush, this.element.armn() + this.element.armr().Width * 0.6f + this.rotationOffset, this.element.armo() + this.element.armr().Height * 0.3f + this.rotationOffset, this.element.armr().Width * 0.1f, this.element.armr().Height * 0.1f);
        this.graphics.__n5feceb66ffc86f38d952786c(pen, this.element.armn() + this.element.armr().Width * 0.6f + this.rotationOffset, this.element.armo() + this.element.armr().Height * 0.3f + this.rotationOffset, this.element.armr().Width * 0.1f, this.element.armr().Height * 0.1f);
        // The line's band spans 2/9 to 7/9 of the width and 70% to 80% of the height. A 90×100 box
        // gives left 20, width 50, top 70 and height 10.
        float mouthLeft = 2f * this.element.armr().Width / 9f;
        float mouthTop = 7f * this.element.armr().Height / 10f;
        float mouthWidth = 5f * this.element.armr().Width / 9f;
        float mouthHeight = 1f * this.element.armr().Height / 10f;
        float curve = 0f;
        float radius = 0f;
        float halfAngle = 0f;
        // The bend is read in ten-thousandths of the band height, so 5000 equals the half-height
        // default. Negative values bend the other way, and zero leads to the straight branch
        // below.
        if (this.element.arlw != null && this.element.arlw.mls.Count > 0)
        {
            curve = System.Convert.ToSingle(this.element.arlw.mls[0]) / 10000f * mouthHeight;
        }
        else
        {
            curve = 0.5f * mouthHeight;
        }
        float depth = System.Math.Abs(curve);
        if (depth != 0f)
        {
            // This is the radius of a circle whose arc spans the band width with a rise of
            // 2·depth. Width 50 and depth 5 give 2900 / 16 / 5 = 36.25, and asin(25 / 36.25) gives
            // a half angle of about 43.6 degrees. The radius is at least half the width, which
            // keeps the asin argument within range.
            radius = (16f * depth * depth + mouthWidth * mouthWidth) / 16f / depth;
            halfAngle = System.Convert.ToSingle(180d * System.Math.Asin((double)(mouthWidth / 2f / radius)) / System.Math.PI);
        }
        if (curve < 0f)
        {
            this.graphics.__n5feceb66ffc86f38d952786c(pen, mouthLeft + mouthWidth / 2f - radius + this.rotationOffset + this.element.armn(), mouthTop + mouthHeight / 2f - depth + this.rotationOffset + this.element.armo(), 2f * radius, 2f * radius, 270f - halfAngle, 2f * halfAngle);
        }
        else if (curve > 0f)
        {
            // For a positive bend, the circle's box is placed so its lowest point lands at the
            // band middle plus depth. In the 90×100 example that is 70 + 5 + 5 = 80, and the angle
            // arguments centre on 90 instead of 270.
            this.graphics.__n5feceb66ffc86f38d952786c(pen, mouthLeft + mouthWidth / 2f - radius + this.rotationOffset + this.element.armn(), mouthTop + mouthHeight / 2f + depth - 2f * radius + this.rotationOffset + this.element.armo(), 2f * radius, 2f * radius, 90f - halfAngle, 2f * halfAngle);
        }
        else
        {
            this.graphics.__n6b86b273ff34fce19d6b804e(pen, mouthLeft + this.rotationOffset + this.element.armn(), mouthTop + mouthHeight / 2f + this.rotationOffset + this.element.armo(), mouthLeft + mouthWidth + this.rotationOffset + this.element.armn(), mouthTop + mouthHeight / 2f + this.rotationOffset + this.element.armo());
        }
        base.LayoutContent();
        this.graphics.__n5feceb66ffc86f38d952786c(previousMode);
    }

}
