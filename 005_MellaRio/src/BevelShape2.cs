/*
 * Draws a rectangle with one corner cut off diagonally and a triangle over the cut, folded into
 * the body. The first adjustment sets the cut depth and the orientation picks the corner. Fill and
 * outline are drawn only when set, then the base text. Anti-aliasing is on during the call and the
 * previous smoothing mode is restored after.
 */
using System.Drawing.Drawing2D;
using System.Drawing;
internal class BevelShape2 : ShapeBase{
	internal BevelShape2(RenderContext context, float x, float y, ShapeStyle style):base(context,x,y,style){
	}

	internal override void Draw() {
		float left = X;
		float top = Y;
		float width = ShapeHost.GetBounds().Width;
		float height = ShapeHost.GetBounds().Height;
		float ratio = 0f;
		// With no adjustments the cut is 17% of the width; otherwise the first item must be a
		// ShapeParameter whose value converts to a float.
		if (ShapeHost.Adjustments.Items.Count <= 0) {
			ratio = 0.17f;
		}
		else {
			// A larger value gives a shallower cut: 16200 gives 1 - 0.75 = 0.25, so a 100-wide
			// shape gets a 25-unit cut.
			ratio = 1f - System.Convert.ToSingle(((ShapeParameter)ShapeHost.Adjustments.Items[0]).GetValue()) / 21600f;
		}
		Pen pen = BrushFactory.CreatePen(ShapeHost.GetLine());
		float fold = ratio * width;
		SmoothingMode smoothingMode = Canvas.GetSmoothingMode();
		Canvas.SetSmoothingMode(SmoothingMode.AntiAlias);
		PointF[] outline = new PointF[5];
		PointF[] corner = new PointF[3];
		PointF p1, p2, p3, p4, p5, foldTip;
		// Orientation 1 cuts the bottom-right corner, 2 the top-right, 3 the top-left and 4 the
		// bottom-left; any other value leaves both arrays at default zero points.
		switch (ShapeHost.Orientation) {
			case 1:
				p1 = new PointF(left, top);
				p2 = new PointF(left + width, top);
				p3 = new PointF(left + width, top + height - fold);
				p4 = new PointF(left + width - fold, top + height);
				p5 = new PointF(left, top + height);
				// The third vertex sits 0.8 of the cut inward from the removed corner on both
				// axes, which places the triangle on the body side of the diagonal.
				foldTip = new PointF(left + width - 0.8f * fold, top + height - 0.8f * fold);
				outline[0] = p1;
				outline[1] = p2;
				outline[2] = p3;
				outline[3] = p4;
				outline[4] = p5;
				corner[0] = p3;
				corner[1] = p4;
				corner[2] = foldTip;
				break;
			case 2:
				p1 = new PointF(left, top);
				p2 = new PointF(left + width - fold, top);
				p3 = new PointF(left + width, top + fold);
				p4 = new PointF(left + width, top + height);
				p5 = new PointF(left, top + height);
				foldTip = new PointF(left + width - 0.8f * fold, top + 0.8f * fold);
				outline[0] = p1;
				outline[1] = p2;
				outline[2] = p3;
				outline[3] = p4;
				outline[4] = p5;
				corner[0] = p2;
				corner[1] = p3;
				corner[2] = foldTip;
				break;
			case 3:
				p1 = new PointF(left + fold, top);
				p2 = new PointF(left + width, top);
				p3 = new PointF(left + width, top + height);
				p4 = new PointF(left, top + height);
				p5 = new PointF(left, top + fold);
				foldTip = new PointF(left + 0.8f * fold, top + 0.8f * fold);
				outline[0] = p1;
				outline[1] = p2;
				outline[2] = p3;
				outline[3] = p4;
				outline[4] = p5;
				corner[0] = p1;
				corner[1] = p5;
				corner[2] = foldTip;
				break;
			case 4:
				p1 = new PointF(left, top);
				p2 = new PointF(left + width, top);
				p3 = new PointF(left + width, top + height);
				p4 = new PointF(left + fold, top + height);
				p5 = new PointF(left, top + height - fold);
				foldTip = new PointF(left + 0.8f * fold, top + height - 0.8f * fold);
				outline[0] = p1;
				outline[1] = p2;
				outline[2] = p3;
				outline[3] = p4;
				outline[4] = p5;
				corner[0] = p4;
				corner[1] = p5;
				corner[2] = foldTip;
				break;
		}
		// The body is filled before the triangle so the triangle paints over it, and each brush is
		// built over its own path.
		if (!ShapeHost.GetFill().IsNone()) {
			GraphicsPath outlinePath = new GraphicsPath();
			outlinePath.AddPolygon(outline);
			Brush brush = BrushFactory.CreateBrush(ShapeHost.GetFill(), outlinePath);
			Canvas.FillPolygon(brush, outline);
			GraphicsPath cornerPath = new GraphicsPath();
			cornerPath.AddPolygon(corner);
			Brush cornerBrush = BrushFactory.CreateBrush(ShapeHost.GetFill(), cornerPath, 0.8f, 0f);
			Canvas.FillPolygon(cornerBrush, corner);
		}
		if (!ShapeHost.GetLine().IsNone()) {
			Canvas.DrawPolygon(pen, outline);
			Canvas.DrawPolygon(pen, corner);
		}
		base.DrawText();
		Canvas.SetSmoothingMode(smoothingMode);
	}
}
