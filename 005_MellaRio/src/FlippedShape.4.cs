/// <summary>
/// Draws a shape that can be flipped or turned, plus a line whose two ends can be adjusted. The
/// constructor picks a mirroring or half-turn transform from ChartContext.aqeh and applies it
/// through GraphicsHelper. The path method and Relayout each compute the same two adjustable
/// points, from four entries of aqeu.mdt or from fixed fallback factors. They then shift the box so
/// points before its left or top edge fall inside it. The path method returns the shifted rectangle
/// plus the line. Relayout places the text area by the same shift and trims it for outline, arrows
/// and an extra offset.
/// </summary>
internal class FlippedShape : ShapeBase {
	internal FlippedShape(RenderContext renderContext, float originX, float originY, ShapeStyle style) : base(renderContext, originX, originY, style) {
		// Values other than 2, 3 and 4 leave the transform unchanged. The default label sitting
		// before case 4 does not change which case runs.
		switch (ChartContext.aqeh) {
		case 3:
		// Matrix (-1,0,0,-1,W,H) maps (x,y) to (W−x, H−y), a half turn that keeps the aqgm()
		// rectangle on its own extent; with W=200 and H=100, (10,20) goes to (190,80).
		System.Drawing.Drawing2D.Matrix rotation = new System.Drawing.Drawing2D.Matrix(-1f, 0f, 0f, -1f,
			(ChartContext.aqgm().Width),
			  (ChartContext.aqgm().Height));
		GraphicsHelper.__n6b86b273ff34fce19d6b804e(rotation);
		break;
		case 2:
		float m11 = 1f;
		float m12 = 0f;
		float m21 = 0f;
		float m22 = -1f;
		float dx = 0f;
		System.Drawing.RectangleF bounds =
		ChartContext.aqgm();
		// Maps y to bounds.Height − y and leaves x as it is, mirroring top and bottom.
		System.Drawing.Drawing2D.Matrix verticalFlip = new System.Drawing.Drawing2D.Matrix(m11, m12, m21, m22, dx, bounds.Height);
		GraphicsHelper.__n6b86b273ff34fce19d6b804e(verticalFlip);
		break;
		default: break;
		case 4:
		// Maps x to Width − x and leaves y as it is, mirroring left and right.
		System.Drawing.Drawing2D.Matrix horizontalFlip = new System.Drawing.Drawing2D.Matrix(-1f, 0f, 0f, 1f,
			(ChartContext.aqgm().Width),
			0f);
		GraphicsHelper.__n6b86b273ff34fce19d6b804e(horizontalFlip);
		break;
		}
	}

	internal override System.Drawing.Drawing2D.GraphicsPath __n5feceb66ffc86f38d952786c(System.Drawing.RectangleF bounds) {
		System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
		float left = (bounds.X);
		float top = (bounds.Y);
		float width = bounds.Width;
		float height = (bounds.Height);
		float adjustY1 = 0f;
		float adjustX1 = 0f;
		float adjustY2 = 0f;
		float adjustX2 = 0f;

		// At least four entries are needed. Each is divided by 100000 and scaled, so 50000 gives
		// half of aqfk() or aqfi(). With no aqeu or fewer entries, the fixed factors below apply.
		if (ChartContext.aqeu != null && ChartContext.aqeu.mdt.Count > 3) {
			adjustY1 = System.Convert.ToSingle(ChartContext.aqeu.mdt[0]) / 100000f * ChartContext.aqfk();
			adjustX1 = System.Convert.ToSingle(ChartContext.aqeu.mdt[1]) / 100000f * ChartContext.aqfi();
			adjustY2 = System.Convert.ToSingle(ChartContext.aqeu.mdt[2]) / 100000f * ChartContext.aqfk();
			adjustX2 = System.Convert.ToSingle(ChartContext.aqeu.mdt[3]) / 100000f * ChartContext.aqfi();
		} else {
			adjustY1 = 0.1875f * ChartContext.aqfk();
			adjustX1 = -0.08333f * ChartContext.aqfi();
			adjustY2 = 1.125f * ChartContext.aqfk();
			adjustX2 = -0.38333f * ChartContext.aqfi();
		}

		float x1 = adjustX1;
		float x2 = adjustX2;
		float y1 = adjustY1;
		float y2 = adjustY2;

		float minX = x1 > x2 ? x2 : x1;
		float maxX = x1 < x2 ? x2 : x1;
		float minY = y1 > y2 ? y2 : y1;
		float maxY = y1 < y2 ? y2 : y1;
		float offsetX = 0f;
		float overflowX = 0f;
		float offsetY = 0f;
		float overflowY = 0f;

		// Points left of or above the box push it by the distance they stick out; with the
		// fallback factors and aqfi() = 120, x2 is −46, so offsetX is 46. Overflow values hold how
		// far points pass the right or bottom edge.
		if (minX < 0f) {
			offsetX = -minX;
		}
		if (maxX > width) {
			overflowX = maxX - width;
		}
		if (maxY > height) {
			overflowY = maxY - height;
		}
		if (minY < 0f) {
			offsetY = -minY;
		}

		// When aqgl() holds, x positions are mirrored within the width and the shift becomes the
		// right-hand overflow, which was computed from the unmirrored values. aqgk() does the same
		// vertically.
		if (ChartContext.aqgl()) {
			x1 = -x1 + width;
			x2 = -x2 + width;
			offsetX = overflowX;
		}
		if (ChartContext.aqgk()) {
			y1 = -y1 + height;
			y2 = -y2 + height;
			offsetY = overflowY;
		}

		// The rectangle and the separate line segment are both moved by the same offsets.
		System.Drawing.RectangleF box = new System.Drawing.RectangleF(
			(left + offsetX), (top + offsetY), width, height);
		path.AddRectangle(box);
		path.AddLine(left + x1 + offsetX, top + y1 + offsetY,
			  left + x2 + offsetX, top + y2 + offsetY);

		return path;
	}

	/// <summary>
	/// Repeats the path method's offset calculation using ChartContext position and size, so the
	/// text area follows the drawn box. Here the points are not mirrored; only the offsets are
	/// swapped.
	/// </summary>
	internal override void Relayout() {
		float left = ChartContext.aqfm();
		float top = ChartContext.aqfn();
		float width = ChartContext.aqfi();
		float height = ChartContext.aqfk();
		float adjustY1 = 0f;
		float adjustX1 = 0f;
		float adjustY2 = 0f;
		float adjustX2 = 0f;

		if (ChartContext.aqeu != null && ChartContext.aqeu.mdt.Count > 3) {
			adjustY1 = System.Convert.ToSingle(ChartContext.aqeu.mdt[0]) / 100000f * ChartContext.aqfk();
			adjustX1 = System.Convert.ToSingle(ChartContext.aqeu.mdt[1]) / 100000f * ChartContext.aqfi();
			adjustY2 = System.Convert.ToSingle(ChartContext.aqeu.mdt[2]) / 100000f * ChartContext.aqfk();
			adjustX2 = System.Convert.ToSingle(ChartContext.aqeu.mdt[3]) / 100000f * ChartContext.aqfi();
		} else {
			adjustY1 = 0.1875f * ChartContext.aqfk();
			adjustX1 = -0.08333f * ChartContext.aqfi();
			adjustY2 = 1.125f * ChartContext.aqfk();
			adjustX2 = -0.38333f * ChartContext.aqfi();
		}

		float x1 = adjustX1;
		float x2 = adjustX2;
		float y1 = adjustY1;
		float y2 = adjustY2;

		float minX = x1 > x2 ? x2 : x1;
		float maxX = x1 < x2 ? x2 : x1;
		float minY = y1 > y2 ? y2 : y1;
		float maxY = y1 < y2 ? y2 : y1;
		float offsetX = 0f;
		float overflowX = 0f;
		float offsetY = 0f;
		float overflowY = 0f;

		if (minX < 0f) {
			offsetX = -minX;
		}
		if (maxX > width) {
			overflowX = maxX - width;
		}
		if (maxY > height) {
			overflowY = maxY - height;
		}
		if (minY < 0f) {
			offsetY = -minY;
		}

		if (ChartContext.aqgl()) {
			offsetX = overflowX;
		}
		if (ChartContext.aqgk()) {
			offsetY = overflowY;
		}

		System.Drawing.RectangleF textArea = new System.Drawing.RectangleF(left + offsetX, top + offsetY, width, height);
		// Unless aqfr().ajua() is true, each side shrinks by half of ajug(), so a value of 4 trims
		// 2 from every edge.
		if (!ChartContext.aqfr().ajua()) {
			textArea.Inflate(-(ChartContext.aqfr().ajug() / 2f), -(ChartContext.aqfr().ajug() / 2f));
		}

		float lineWidth = DashConverter.okn(ChartContext.aqfs());

		// Start or Both moves the area right by lineWidth without narrowing it. None or End
		// narrows it by lineWidth instead.
		if (ChartContext.aqfu() == ArrowStyle.Start || ChartContext.aqfu() == ArrowStyle.Both) {
			textArea.X += lineWidth;
		} else if (ChartContext.aqfu() == ArrowStyle.None || ChartContext.aqfu() == ArrowStyle.End) {
			textArea.Width -= lineWidth;
		}

		float shiftX = 0f;
		float shiftY = 0f;
		// The shift from hcl is used only when aqej exists and its aqfg() is 0; otherwise both
		// stay 0 and the area is not moved.
		if (ChartContext.aqej != null && ChartContext.aqej.aqfg() == 0) {
			ShapeBase.hcl(ChartContext, out shiftX, out shiftY);
		}
		textArea.X -= shiftX;
		textArea.Y -= shiftY;
		DashConverter.okn(GraphicsHelper, ChartContext, textArea, ChartContext.aqgd(), ChartContext.aqfy(), ChartContext.aqfs(), ChartContext.aqft(), ChartContext.aqfu(), ChartContext.aqfv());
	}

}
