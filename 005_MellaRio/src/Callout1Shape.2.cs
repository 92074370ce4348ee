partial class Callout1Shape : ShapeBase2
{
	/// <summary>
	/// Sets up the canvas for a flipped shape before anything is drawn, by multiplying the canvas
	/// transform with a mirror matrix sized to the shape's bounds; any other FlipMode leaves the
	/// canvas unchanged.
	/// </summary>
	internal Callout1Shape(RenderContext2 A_0, float A_1, float A_2, ShapeStyle A_3)
		: base(A_0, A_1, A_2, A_3)
	{
		switch (transform.FlipMode)
		{
		case 3:
		{
			// Maps (x, y) to (Width - x, Height - y), which mirrors on both axes inside the
			// bounds.
			System.Drawing.Drawing2D.Matrix matrix2 = new System.Drawing.Drawing2D.Matrix(-1f, 0f, 0f, -1f, transform.GetBounds().Width, transform.GetBounds().Height);
			canvas.MultiplyTransform(matrix2);
			break;
		}
		case 2:
		{
			// Maps (x, y) to (x, Height - y), which mirrors top to bottom only.
			System.Drawing.Drawing2D.Matrix matrix = new System.Drawing.Drawing2D.Matrix(1f, 0f, 0f, -1f, 0f, transform.GetBounds().Height);
			canvas.MultiplyTransform(matrix);
			break;
		}
		case 4:
		{
			// Maps (x, y) to (Width - x, y), which mirrors left to right only.
			System.Drawing.Drawing2D.Matrix matrix3 = new System.Drawing.Drawing2D.Matrix(-1f, 0f, 0f, 1f, transform.GetBounds().Width, 0f);
			canvas.MultiplyTransform(matrix3);
			break;
		}
		}
	}

	internal override void Draw()
	{
		System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
		float left = transform.GetLeft();
		float top = transform.GetTop();
		float width = transform.GetWidth();
		float height = transform.GetHeight();
		float y1;
		float x1;
		float y2;
		float x2;
		// With fewer than four adjustment values the defaults are used; stored values are in units
		// of 1/100000, so 18750 means 0.1875 of the height.
		if (transform.Adjustments == null || transform.Adjustments.Values.Count <= 3)
		{
			y1 = 0.1875f * transform.GetHeight();
			x1 = -0.08333f * transform.GetWidth();
			y2 = 1.125f * transform.GetHeight();
			x2 = -0.38333f * transform.GetWidth();
		}
		else
		{
			y1 = System.Convert.ToSingle(transform.Adjustments.Values[0]) / 100000f * transform.GetHeight();
			x1 = System.Convert.ToSingle(transform.Adjustments.Values[1]) / 100000f * transform.GetWidth();
			y2 = System.Convert.ToSingle(transform.Adjustments.Values[2]) / 100000f * transform.GetHeight();
			x2 = System.Convert.ToSingle(transform.Adjustments.Values[3]) / 100000f * transform.GetWidth();
		}
		float startX = x1;
		float endX = x2;
		float startY = y1;
		float endY = y2;
		// These bounds cover the two line endpoints, which may lie outside the shape box.
		float minX = (startX > endX) ? endX : startX;
		float maxX = (startX < endX) ? endX : startX;
		float minY = (startY > endY) ? endY : startY;
		float maxY = (startY < endY) ? endY : startY;
		float offsetX = 0f;
		float overflowRight = 0f;
		float offsetY = 0f;
		float overflowBottom = 0f;
		// When the line reaches left of the box, the box and line are both shifted right by that
		// amount; for example width 120 gives default x2 = -46, so offsetX becomes 46.
		if (minX < 0f)
		{
			offsetX = -minX;
		}
		if (maxX > width)
		{
			overflowRight = maxX - width;
		}
		if (maxY > height)
		{
			overflowBottom = maxY - height;
		}
		if (minY < 0f)
		{
			offsetY = -minY;
		}
		// Mirroring within the width turns a point past the right edge into a negative one, so the
		// right overflow replaces the left offset as the shift.
		if (transform.IsFlippedHorizontally())
		{
			startX = -startX + width;
			endX = -endX + width;
			offsetX = overflowRight;
		}
		if (transform.IsFlippedVertically())
		{
			startY = -startY + height;
			endY = -endY + height;
			offsetY = overflowBottom;
		}
		// The rectangle keeps the shape's size and is only moved by the offsets.
		System.Drawing.RectangleF rect = new System.Drawing.RectangleF(left + offsetX, top + offsetY, width, height);
		System.Drawing.Pen pen = BrushFactory3.CreatePen(transform.GetLine());
		System.Drawing.Drawing2D.GraphicsPath graphicsPath2 = new System.Drawing.Drawing2D.GraphicsPath();
		graphicsPath2.AddRectangle(rect);
		System.Drawing.Brush brush = BrushFactory3.CreateBrush(transform.GetFill(), graphicsPath2);
		// The fill is skipped for a no-fill setting, but the line below is always drawn.
		if (!transform.GetFill().IsNoFill())
		{
			graphicsPath.AddRectangle(rect);
			canvas.FillPath(brush, graphicsPath);
		}
		// The endpoints get the same shift as the rectangle, so the line stays attached to it.
		canvas.DrawLine(pen, left + startX + offsetX, top + startY + offsetY, left + endX + offsetX, top + endY + offsetY);
		DrawText();
	}

	/// <summary>
	/// Repeats the offset calculation from Draw so the text rectangle lands on the drawn box; the
	/// endpoints are not mirrored because only the offsets are needed here.
	/// </summary>
	internal override void DrawText()
	{
		float left = transform.GetLeft();
		float top = transform.GetTop();
		float width = transform.GetWidth();
		float height = transform.GetHeight();
		float y1;
		float x1;
		float y2;
		float x2;
		if (transform.Adjustments == null || transform.Adjustments.Values.Count <= 3)
		{
			y1 = 0.1875f * transform.GetHeight();
			x1 = -0.08333f * transform.GetWidth();
			y2 = 1.125f * transform.GetHeight();
			x2 = -0.38333f * transform.GetWidth();
		}
		else
		{
			y1 = System.Convert.ToSingle(transform.Adjustments.Values[0]) / 100000f * transform.GetHeight();
			x1 = System.Convert.ToSingle(transform.Adjustments.Values[1]) / 100000f * transform.GetWidth();
			y2 = System.Convert.ToSingle(transform.Adjustments.Values[2]) / 100000f * transform.GetHeight();
			x2 = System.Convert.ToSingle(transform.Adjustments.Values[3]) / 100000f * transform.GetWidth();
		}
		float minX = (x1 > x2) ? x2 : x1;
		float maxX = (x1 < x2) ? x2 : x1;
		float minY = (y1 > y2) ? y2 : y1;
		float maxY = (y1 < y2) ? y2 : y1;
		float offsetX = 0f;
		float overflowRight = 0f;
		float offsetY = 0f;
		float overflowBottom = 0f;
		if (minX < 0f)
		{
			offsetX = -minX;
		}
		if (maxX > width)
		{
			overflowRight = maxX - width;
		}
		if (maxY > height)
		{
			overflowBottom = maxY - height;
		}
		if (minY < 0f)
		{
			offsetY = -minY;
		}
		if (transform.IsFlippedHorizontally())
		{
			offsetX = overflowRight;
		}
		if (transform.IsFlippedVertically())
		{
			offsetY = overflowBottom;
		}
		System.Drawing.RectangleF rect = new System.Drawing.RectangleF(left + offsetX, top + offsetY, width, height);
		// Pulls each edge in by half the line weight, so with weight 2 the rectangle shrinks by 2
		// in width and height and text stays inside the stroke.
		if (!transform.GetLine().IsNoLine())
		{
			rect.Inflate(-(transform.GetLine().GetWeight() / 2f), -(transform.GetLine().GetWeight() / 2f));
		}
		float indent = BrushFactory3.GetTextIndent(transform.GetTextFrame());
		TokenKind7 orientation = transform.GetTextOrientation();
		// Left and Justify move the text start right by the indent, and the default orientation
		// and Right narrow the width instead; other orientations get no indent.
		if (orientation == TokenKind7.Left || orientation == TokenKind7.Justify)
		{
			rect.X += indent;
		}
		else if (orientation == default(TokenKind7) || orientation == TokenKind7.Right)
		{
			rect.Width -= indent;
		}
		BrushFactory3.DrawText(canvas, transform, rect, transform.GetText(), transform.GetTextAnchor(), transform.GetTextFrame(), transform.GetTextFont(), transform.GetTextOrientation(), transform.GetTextSettings());
	}
}
