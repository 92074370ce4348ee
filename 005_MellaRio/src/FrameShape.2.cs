/*
 * Draws a ribbon banner as five separately built paths: a raised central band, two notched end
 * pieces, and two small folds joining the band to the ends. The draw method takes the box from
 * ShapeModel, makes one brush over that box and one pen, and asks the path method for parts 0 to
 * 4. It fills all five and then strokes all five, each group skipped on a flag of the fill or line
 * style, and finally calls a base method. The path method recomputes the fold height and centre
 * half-width from ShapeModel on every call and stores them in fields that each part reads.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// Ribbon shape drawn from five separate paths.
/// </summary>
internal class FrameShape : ShapeBase
{
    /// <summary>
    /// Both fields are overwritten at the start of every path call and are written nowhere else in
    /// this class, so they hold the sizes from the most recent call.
    /// </summary>
    private float halfCenterWidth;
    private float foldHeight;

    /// <summary>
    /// Initializes a new instance of the FrameShape class.
    /// </summary>
    internal FrameShape(RenderContext context, float offsetX, float offsetY, ShapeStyle2 style) : base(context, offsetX, offsetY, style)
    {
        // Sets ShapeModel.arll to 180 when armx() is false and to 0 when it is true, before any
        // drawing happens.
        if (!ShapeModel.armx())
        {
            ShapeModel.arll(180);
        }
        else
        {
            ShapeModel.arll(0);
        }
    }

    /// <summary>
    /// Implement drawing.
    /// </summary>
    internal override void __n5feceb66ffc86f38d952786c()
    {
        GraphicsPath bandPath;
        GraphicsPath leftEndPath;
        GraphicsPath rightEndPath;
        GraphicsPath leftFoldPath;
        GraphicsPath rightFoldPath;
        float x = ShapeModel.arlx();
        float y = ShapeModel.arly();
        float width = ShapeModel.arlu();
        float height = ShapeModel.arlv();
        RectangleF bounds = new RectangleF(x, y, width, height);
        GraphicsPath boundsPath = new GraphicsPath();
        boundsPath.AddRectangle(bounds);
        // The brush is created once, with the rectangle path of the whole box, and reused for all
        // five parts.
        Brush brush = DrawingHelper2.otf(ShapeModel.armc(), boundsPath);
        Pen pen = DrawingHelper2.otf(ShapeModel.armd());
        // The same four box values go to every part call, and only the part number changes which
        // piece comes back.
        bandPath = this.__n5feceb66ffc86f38d952786c(x, y, width, height, 0);
        leftEndPath = this.__n5feceb66ffc86f38d952786c(x, y, width, height, 1);
        rightEndPath = this.__n5feceb66ffc86f38d952786c(x, y, width, height, 2);
        leftFoldPath = this.__n5feceb66ffc86f38d952786c(x, y, width, height, 3);
        rightFoldPath = this.__n5feceb66ffc86f38d952786c(x, y, width, height, 4);
        // All fills come before any stroke, so an outline drawn for one part is not covered by the
        // fill of a part drawn later.
        if (!ShapeModel.armc().aefp())
        {
            Canvas.__n5feceb66ffc86f38d952786c(brush, bandPath);
            Canvas.__n5feceb66ffc86f38d952786c(brush, leftEndPath);
            Canvas.__n5feceb66ffc86f38d952786c(brush, rightEndPath);
            Canvas.__n5feceb66ffc86f38d952786c(brush, leftFoldPath);
            Canvas.__n5feceb66ffc86f38d952786c(brush, rightFoldPath);
        }
        // Strokes are skipped as a group when armd().akwo() returns true, which leaves the filled
        // parts without outlines.
        if (!ShapeModel.armd().akwo())
        {
            Canvas.__n5feceb66ffc86f38d952786c(pen, bandPath);
            Canvas.__n5feceb66ffc86f38d952786c(pen, leftEndPath);
            Canvas.__n5feceb66ffc86f38d952786c(pen, rightEndPath);
            Canvas.__n5feceb66ffc86f38d952786c(pen, leftFoldPath);
            Canvas.__n5feceb66ffc86f38d952786c(pen, rightFoldPath);
        }
        base.__n6b86b273ff34fce19d6b804e();
    }

    /// <summary>
    /// Generates the path of the ribbon part selected by part.
    /// </summary>
    /// <param name="left">The left edge.</param>
    /// <param name="top">The top edge.</param>
    /// <param name="width">The width.</param>
    /// <param name="height">The height.</param>
    /// <param name="part">0 for the band, 1 and 2 for the left and right ends, 3 for the left fold, any other value for the right fold.</param>
    public GraphicsPath __n5feceb66ffc86f38d952786c(float left, float top, float width, float height, int part)
    {
        GraphicsPath path = new GraphicsPath();
        if (ShapeModel.arlg == null || ShapeModel.arlg.mld.Count <= 0)
        {
            // By default the fold height is 16.667% of the model height and the centre half-width
            // is a quarter of the model width. For a 360 by 120 box, foldHeight is about 20 and
            // halfCenterWidth is 90.
            this.foldHeight = (ShapeModel.arlv() * 16667f) / 100000f;
            this.halfCenterWidth = (ShapeModel.arlu() / 2f) * 50000f / 100000f;
        }
        else
        {
            // With adjustment values present, a missing second value falls back to its default.
            this.foldHeight = ShapeModel.arlv() * Convert.ToSingle(ShapeModel.arlg.mld[0]) / 100000f;
            this.halfCenterWidth = (ShapeModel.arlu() / 2f) * (ShapeModel.arlg.mld.Count > 1 ? Convert.ToSingle(ShapeModel.arlg.mld[1]) : 50000f) / 100000f;
        }
        // These sizes come from ShapeModel.arlu() and arlv(), not from the width and height
        // arguments; the draw method passes those same model values, so the two agree there.
        // sideWidth is the width of each end piece beside the band, and foldDepth equals
        // foldHeight. In the 360 by 120 example, sideWidth is 90, bandTop is about 100 and
        // foldDepth is about 20.
        float sideWidth = (width / 2f) - this.halfCenterWidth;
        float bandTop = height - this.foldHeight;
        float foldDepth = height - bandTop;
        switch (part)
        {
            case 0:
                // Corner arcs are 0.0555 of the width wide and half a fold deep, so 0.0277 of the
                // width is the half-width where each straight edge begins. In the example each arc
                // box is about 20 by 10.
                path.AddArc(left + sideWidth, top + bandTop, 0.0555f * width, foldDepth / 2f, 180f, 90f);
                path.AddLine(left + sideWidth + (0.0277f * width), top + bandTop, (left + width) - (0.0277f * width) - sideWidth, top + bandTop);
                path.AddArc((left + width) - (0.0555f * width) - sideWidth, top + bandTop, 0.0555f * width, foldDepth / 2f, -90f, 90f);
                // Starting a new figure keeps the band's lower edge from joining the next outline.
                // That second figure climbs the right side, crosses the top with rounded corners
                // and drops down the left side.
                path.StartFigure();
                path.AddLine((left + width) - sideWidth, (top + height) - ((3f * foldDepth) / 4f), (left + width) - sideWidth, top + (foldDepth / 4f));
                path.AddArc((left + width) - (0.0555f * width) - sideWidth, top, 0.0555f * width, foldDepth / 2f, 0f, -90f);
                path.AddLine(((left + width) - sideWidth) - (0.0277f * width), top, left + sideWidth + (0.0277f * width), top);
                path.AddArc(left + sideWidth, top, 0.0555f * width, foldDepth / 2f, 270f, -90f);
                path.AddLine(left + sideWidth, top + (foldDepth / 4f), left + sideWidth, (top + height) - ((3f * foldDepth) / 4f));
                return path;

            case 1:
                // The left end runs at fold level from the outer edge to sideWidth and down to the
                // band's lower corner. It then curls through two arcs into the fold and cuts a V
                // notch back to the outer edge. In the example the notch point lies at (left + 45,
                // top + 70).
                path.AddLine(left, top + foldDepth, left + sideWidth, top + foldDepth);
                path.AddLine(left + sideWidth, top + foldDepth, left + sideWidth, (top + height) - ((3f * foldDepth) / 4f));
                path.AddArc(left + sideWidth, top + bandTop, 0.0555f * width, foldDepth / 2f, 180f, -90f);
                path.AddLine(left + sideWidth + (0.0277f * width), (top + height) - (foldDepth / 2f), left + sideWidth + (0.1f * width), (top + height) - (foldDepth / 2f));
                path.AddArc(left + sideWidth + (0.0722f * width), top + bandTop + (foldDepth / 2f), 0.0555f * width, foldDepth / 2f, 270f, 180f);
                path.AddLine(left, top + height, left + (0.125f * width), top + foldDepth + (bandTop / 2f));
                path.AddLine(left + (0.125f * width), top + foldDepth + (bandTop / 2f), left, top + foldDepth);
                path.CloseFigure();
                return path;

            case 2:
                // This is part 1 mirrored about the vertical centre, with the notch point at 0.875
                // of the width.
                path.AddLine(left + width, top + foldDepth, (left + width) - sideWidth, top + foldDepth);
                path.AddLine((left + width) - sideWidth, top + foldDepth, (left + width) - sideWidth, (top + height) - ((3f * foldDepth) / 4f));
                path.AddArc((left + width) - (0.0555f * width) - sideWidth, top + bandTop, 0.0555f * width, foldDepth / 2f, 0f, 90f);
                path.AddArc(((left + width) - sideWidth) - (0.1277f * width), top + bandTop + (foldDepth / 2f), 0.0555f * width, foldDepth / 2f, 270f, -180f);
                path.AddLine(left + width, top + height, left + (0.875f * width), top + foldDepth + (bandTop / 2f));
                path.AddLine(left + (0.875f * width), top + foldDepth + (bandTop / 2f), left + width, top + foldDepth);
                path.CloseFigure();
                return path;

            case 3:
                // The left fold is the curl under the band's lower-left corner, plus a second
                // figure. That figure is a vertical edge at sideWidth + 0.1277 of the width,
                // rising to bandTop, and a short top edge running back toward the band.
                path.AddArc(left + sideWidth, top + bandTop, 0.0555f * width, foldDepth / 2f, 270f, -180f);
                path.AddArc(left + sideWidth + (0.0722f * width), top + bandTop + (foldDepth / 2f), 0.0555f * width, foldDepth / 2f, 270f, 90f);
                path.StartFigure();
                path.AddLine(left + sideWidth + (0.1277f * width), (top + height) - (foldDepth / 4f), left + sideWidth + (0.1277f * width), top + bandTop);
                path.AddLine(left + sideWidth + (0.1277f * width), top + bandTop, left + sideWidth + (0.0277f * width), top + bandTop);
                return path;

            default:
                // This is part 3 mirrored for the right side, with every x measured back from the
                // right edge by sideWidth.
                path.AddArc((left + width) - (0.0555f * width) - sideWidth, top + bandTop, 0.0555f * width, foldDepth / 2f, 270f, 180f);
                path.AddArc(((left + width) - sideWidth) - (0.1277f * width), top + bandTop + (foldDepth / 2f), 0.0555f * width, foldDepth / 2f, 270f, -90f);
                path.StartFigure();
                path.AddLine(((left + width) - sideWidth) - (0.1277f * width), (top + height) - (foldDepth / 4f), ((left + width) - sideWidth) - (0.1277f * width), top + bandTop);
                path.AddLine(((left + width) - sideWidth) - (0.1277f * width), top + bandTop, ((left + width) - sideWidth) - (0.0277f * width), top + bandTop);
                return path;
        }
    }
}
