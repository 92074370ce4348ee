internal partial class SmileyFaceShape : ShapeBase2
{
    internal SmileyFaceShape(RenderContext2 context, float left, float top, spr័ shapeData) : base(context, left, top, shapeData)
    {
    }

    internal override void Draw()
    {
        // The current smoothing mode is kept so it can be restored after the text is drawn,
        // leaving the canvas as it was found.
        System.Drawing.Drawing2D.SmoothingMode previousMode = this.canvas.__n01485efd6a05ab365aec7ee8();
        this.canvas.ᜀ(System.Drawing.Drawing2D.SmoothingMode.AntiAlias);

        float faceLeft = this.fgh;
        float faceTop = this.top;
        float faceWidth = this.transform.ᜏ().Width;
        // The face rectangle starts at fgh and top, while the eyes and mouth below are placed from
        // transform.ᜈ() and transform.ᜭ().
        System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(faceLeft, faceTop, faceWidth, this.transform.ᜏ().Height);
        System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
        path.AddRectangle(bounds);
        // The brush is built from a path covering the face rectangle and is reused for the eyes.
        // The rectangle is filled first and then outlined with the pen.
        System.Drawing.Brush brush = BrushFactory3.ᜀ(this.transform.ᜮ(), path);
        System.Drawing.Pen pen = BrushFactory3.ᜀ(this.transform.ᜊ());
        this.canvas.ᜀ(brush, bounds);
        this.canvas.ᜀ(pen, bounds);
        this.transform.ᜮ().ᜀ();

        // Eyes sit at 30% and 60% across and 30% down, each sized to a tenth of the width and
        // height. For example, with width 200 at origin 0 and pivotOffset 0, the eyes start at x
        // 60 and 120 and are 20 wide.
        float leftEyeX = this.transform.ᜈ() + this.transform.ᜏ().Width * 0.3f + this.pivotOffset;
        float rightEyeX = this.transform.ᜈ() + this.transform.ᜏ().Width * 0.6f + this.pivotOffset;
        float eyeTop = this.transform.ᜭ() + this.transform.ᜏ().Height * 0.3f + this.pivotOffset;
        float eyeWidth = this.transform.ᜏ().Width * 0.1f;
        float eyeHeight = this.transform.ᜏ().Height * 0.1f;
        this.canvas.ᜀ(brush, leftEyeX, eyeTop, eyeWidth, eyeHeight);
        this.canvas.ᜀ(pen, leftEyeX, eyeTop, eyeWidth, eyeHeight);
        this.canvas.ᜀ(brush, rightEyeX, eyeTop, eyeWidth, eyeHeight);
        this.canvas.ᜀ(pen, rightEyeX, eyeTop, eyeWidth, eyeHeight);

        // These are offsets from the shape origin, which is added at each draw call. The mouth
        // spans 2/9 to 7/9 of the width and 70% to 80% of the height.
        float mouthLeft = 2f * this.transform.ᜏ().Width / 9f;
        float mouthTop = 7f * this.transform.ᜏ().Height / 10f;
        float mouthWidth = 5f * this.transform.ᜏ().Width / 9f;
        float mouthHeight = 1f * this.transform.ᜏ().Height / 10f;

        float curve;
        // With no adjustment list, or an empty one, the curve is half the mouth height. Otherwise
        // the first adjustment is scaled so that 10000 equals the full mouth height, and its sign
        // picks the direction of the mouth.
        if (this.transform.tnk == null || this.transform.tnk.ᜀ.Count <= 0)
        {
            curve = 0.5f * mouthHeight;
        }
        else
        {
            curve = System.Convert.ToSingle(this.transform.tnk.ᜀ[0]) / 10000f * mouthHeight;
        }

        float depth = System.Math.Abs(curve);
        float radius = 0f;
        float sweep = 0f;
        if (depth != 0f)
        {
            // The radius gives a circle whose chord of width mouthWidth has a rise of 2·depth, so
            // the curve runs from middleY−depth to middleY+depth. It never falls below
            // mouthWidth/2, so Asin gets at most 1. For example, width 100 and depth 10 give
            // radius 72.5 and sweep of about 43.6 degrees.
            radius = (16f * depth * depth + mouthWidth * mouthWidth) / 16f / depth;
            sweep = System.Convert.ToSingle(180d * System.Math.Asin((double)(mouthWidth / 2f / radius)) / System.Math.PI);
        }

        float middleY = mouthTop + mouthHeight / 2f;
        // A negative curve draws the top part of the circle, centred on 270 degrees, so it bows
        // upward. A positive curve draws the bottom part, centred on 90 degrees, so it bows
        // downward. A zero curve draws a straight line at middleY.
        if (curve < 0f)
        {
            float arcLeft = mouthLeft + mouthWidth / 2f - radius + this.pivotOffset + this.transform.ᜈ();
            this.canvas.ᜀ(pen, arcLeft, middleY - depth + this.pivotOffset + this.transform.ᜭ(), 2f * radius, 2f * radius, 270f - sweep, 2f * sweep);
        }
        else if (curve > 0f)
        {
            float arcLeft = mouthLeft + mouthWidth / 2f - radius + this.pivotOffset + this.transform.ᜈ();
            this.canvas.ᜀ(pen, arcLeft, middleY + depth - 2f * radius + this.pivotOffset + this.transform.ᜭ(), 2f * radius, 2f * radius, 90f - sweep, 2f * sweep);
        }
        else
        {
            this.canvas.ᜁ(pen, mouthLeft + this.pivotOffset + this.transform.ᜈ(), middleY + this.pivotOffset + this.transform.ᜭ(), mouthLeft + mouthWidth + this.pivotOffset + this.transform.ᜈ(), middleY + this.pivotOffset + this.transform.ᜭ());
        }

        // Text is drawn before the saved smoothing mode is restored, so it is also antialiased.
        base.DrawText();
        this.canvas.ᜀ(previousMode);
    }
}
/// <summary>
/// Holds four mutable doubles, each 0.0 until set. The properties store any value without checks.
/// </summary>
internal class CurveCoefficients
{
    private double coefficient1;
    private double coefficient2;
    private double coefficient3;
    private double coefficient4;

    internal double Coefficient1
    {
        get
        {
            return this.coefficient1;
        }
        set
        {
            this.coefficient1 = value;
        }
    }

    internal double Coefficient2
    {
        get
        {
            return this.coefficient2;
        }
        set
        {
            this.coefficient2 = value;
        }
    }

    internal double Coefficient3
    {
        get
        {
            return this.coefficient3;
        }
        set
        {
            this.coefficient3 = value;
        }
    }

    internal double Coefficient4
    {
        get
        {
            return this.coefficient4;
        }
        set
        {
            this.coefficient4 = value;
        }
    }
}
