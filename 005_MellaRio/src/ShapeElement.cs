/// <summary>
/// Paints a text box: it fills and outlines the box, then works out the rectangle for the text and
/// hands it to LabelLayout3.DrawRotatedText. LayoutContent drives the work and passes ShapeData to
/// DrawBackground as the style, so both methods read the same object. When arnl() is non-zero and
/// arkz is set, each method replaces its rectangle with one spanning its four corners after they
/// pass through CellBorderRenderer.ampk about the rectangle's centre.
/// </summary>
class TextBoxPainter : ShapePainter2 {
    internal TextBoxPainter(RenderContext2 context, float originX, float originY, ShapeStyle5 style) : base(context, originX, originY, style) {
    }
    private void DrawBackground(RenderContext2 context, ShapeStyle5 style) {
        System.Drawing.RectangleF bounds = ShapeData.arnm();
        bool rotated = false;
        if (ShapeData.arnl() != 0) {
            if (ShapeData.arkz) {
                float centerX = bounds.X + bounds.Width / 2f;
                float centerY = bounds.Y + bounds.Height / 2f;
                System.Drawing.PointF[] corners = new System.Drawing.PointF[4];
                corners[0] = CellBorderRenderer.ampk((float)ShapeData.arnl(), new System.Drawing.PointF(bounds.X, bounds.Y), new System.Drawing.PointF(centerX, centerY));
                corners[1] = CellBorderRenderer.ampk((float)ShapeData.arnl(), new System.Drawing.PointF(bounds.X + bounds.Width, bounds.Y), new System.Drawing.PointF(centerX, centerY));
                corners[2] = CellBorderRenderer.ampk((float)ShapeData.arnl(), new System.Drawing.PointF(bounds.X, bounds.Y + bounds.Height), new System.Drawing.PointF(centerX, centerY));
                corners[3] = CellBorderRenderer.ampk((float)ShapeData.arnl(), new System.Drawing.PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height), new System.Drawing.PointF(centerX, centerY));
                System.Drawing.PointF min = CellBorderRenderer.ampm(corners);
                System.Drawing.PointF max = CellBorderRenderer.ampk(corners);
                bounds = new System.Drawing.RectangleF(min.X, min.Y, max.X - min.X, max.Y - min.Y);
                rotated = true;
            }
        }
        // The brush is built from a path around the plain arnm() rectangle, but the fill goes into
        // bounds, which may be the replaced box. When aeha() on arnn() is true, the fill is
        // skipped.
        if (!style.arnn().aeha()) {
            System.Drawing.Drawing2D.GraphicsPath fillPath = new System.Drawing.Drawing2D.GraphicsPath();
            fillPath.AddRectangle(style.arnm());
            System.Drawing.Brush brush = LabelLayout3.CreatePathBrush(style.arnn(), fillPath);
            context.__n6b86b273ff34fce19d6b804e(brush, bounds);
        }
        // When akxz() on arno() is true, no outline is drawn and the flags below are left
        // untouched.
        if (style.arno().akxz()) {
            return;
        }
        ProtectionFlag savedStart = style.arno().akyg();
        ProtectionFlag savedEnd = style.arno().akyi();
        // The values from akyg and akyi are saved, and akya and akxy are given
        // default(ProtectionFlag) before CreatePen, so the pen is built with the defaults. The
        // saved values go back through akya and akxy once the outline is drawn.
        style.arno().akya(default(ProtectionFlag));
        style.arno().akxy(default(ProtectionFlag));
        System.Drawing.Pen pen = LabelLayout3.CreatePen(style.arno());
        // When rotated is not set, the outline starts at arok() if akyf() is at most 1, and at
        // arni(), arnj() otherwise; both sizes are arnf() by arng(). When rotated is set, the
        // replaced bounds are used either way.
        if (style.arno().akyf() <= 1f) {
            if (!rotated) {
                context.__nd4735e3a265e16eee03f5971(pen, style.arok().X, style.arok().Y, style.arnf(), style.arng());
            } else {
                context.__nd4735e3a265e16eee03f5971(pen, bounds.X, bounds.Y, bounds.Width, bounds.Height);
            }
        } else {
            if (!rotated) {
                context.__nd4735e3a265e16eee03f5971(pen, style.arni(), style.arnj(), style.arnf(), style.arng());
            } else {
                context.__nd4735e3a265e16eee03f5971(pen, bounds.X, bounds.Y, bounds.Width, bounds.Height);
            }
        }
        style.arno().akya(savedStart);
        style.arno().akxy(savedEnd);
    }
    internal override void LayoutContent() {
        // The fill and outline are drawn first, so the text lands on top of them.
        DrawBackground(Graphics, ShapeData);
        System.Drawing.RectangleF bounds = ShapeData.arnm();
        if (!ShapeData.arno().akxz()) {
            // When an outline is drawn, the text box shrinks by half of akyf() on each side. For
            // example, an akyf() of 2 takes 1 off every edge, so width and height each lose 2.
            bounds.Inflate(-(ShapeData.arno().akyf() / 2f), -(ShapeData.arno().akyf() / 2f));
        }
        // A box shorter than arnp().Height grows to that height and moves up by half the
        // difference, which keeps its centre. A height of 10 against 16 moves Y up by 3.
        if (bounds.Height < ShapeData.arnp().Height) {
            float offset = (ShapeData.arnp().Height - bounds.Height) / 2f;
            bounds = new System.Drawing.RectangleF(bounds.X, bounds.Y - offset, bounds.Width, (float)ShapeData.arnp().Height);
        }
        float spacing = LabelLayout3.LineSpacing(ShapeData.arnp());
        // Left kinds shift the whole box right by the spacing without changing its width. Right
        // kinds narrow it from the right, and other kinds leave it as is.
        if (ShapeData.arnr() == ShapeKind2.Left || ShapeData.arnr() == ShapeKind2.LeftIndent) {
            bounds.X += spacing;
        } else if (ShapeData.arnr() == ShapeKind2.Right || ShapeData.arnr() == ShapeKind2.RightIndent) {
            bounds.Width -= spacing;
        }
        bounds.X += (float)ShapeData.armz().aegp();
        bounds.Y += (float)ShapeData.armz().aegr();
        // Uses the same corner mapping as DrawBackground, here about the centre of the adjusted
        // text box, after the offsets from armz() are applied.
        if (ShapeData.arnl() != 0 && ShapeData.arkz) {
            float centerX = bounds.X + bounds.Width / 2f;
            float centerY = bounds.Y + bounds.Height / 2f;
            System.Drawing.PointF[] corners = new System.Drawing.PointF[4];
            corners[0] = CellBorderRenderer.ampk((float)ShapeData.arnl(), new System.Drawing.PointF(bounds.X, bounds.Y), new System.Drawing.PointF(centerX, centerY));
            corners[1] = CellBorderRenderer.ampk((float)ShapeData.arnl(), new System.Drawing.PointF(bounds.X + bounds.Width, bounds.Y), new System.Drawing.PointF(centerX, centerY));
            corners[2] = CellBorderRenderer.ampk((float)ShapeData.arnl(), new System.Drawing.PointF(bounds.X, bounds.Y + bounds.Height), new System.Drawing.PointF(centerX, centerY));
            corners[3] = CellBorderRenderer.ampk((float)ShapeData.arnl(), new System.Drawing.PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height), new System.Drawing.PointF(centerX, centerY));
            System.Drawing.PointF min = CellBorderRenderer.ampm(corners);
            System.Drawing.PointF max = CellBorderRenderer.ampk(corners);
            bounds = new System.Drawing.RectangleF(min.X, min.Y, max.X - min.X, max.Y - min.Y);
        }
        LabelLayout3.DrawRotatedText(Graphics, ShapeData, bounds, ShapeData.arob(), ShapeData.arnv(), ShapeData.arnp(), ShapeData.arnq(), ShapeData.arnr(), ShapeData.arnt());
    }
}
