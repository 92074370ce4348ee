internal partial struct BoundsCalculator
{
	/// <summary>
	/// Returns the cell's box grown to take in four adjustment points and then padded. With more
	/// than seven adjust values, each pair is read y first (even index) and x second (odd index),
	/// in units of 1/100000 of the height aqeh() or width aqef(). Otherwise fixed fractions are
	/// used. With the fallback and width 120, height 80, x3 is about -20 and y4 is about 90.37, so
	/// the width grows by 20 and the height by 10.37. The origin stays at aqej(), aqek(); only the
	/// size grows.
	/// </summary>
	internal static System.Drawing.RectangleF ComputeBoundsWithPadding(CellDescriptor cell)
	{
		float x1 = 0f;
		float y1 = 0f;
		float x2 = 0f;
		float y2 = 0f;
		float x3 = 0f;
		float y3 = 0f;
		float x4 = 0f;
		float y4 = 0f;
		if (cell.aqdr != null && cell.aqdr.mdc.Count > 7)
		{
			x1 = System.Convert.ToSingle(cell.aqdr.mdc[1]) / 100000f * cell.aqef();
			y1 = System.Convert.ToSingle(cell.aqdr.mdc[0]) / 100000f * cell.aqeh();
			x2 = System.Convert.ToSingle(cell.aqdr.mdc[3]) / 100000f * cell.aqef();
			y2 = System.Convert.ToSingle(cell.aqdr.mdc[2]) / 100000f * cell.aqeh();
			x3 = System.Convert.ToSingle(cell.aqdr.mdc[5]) / 100000f * cell.aqef();
			y3 = System.Convert.ToSingle(cell.aqdr.mdc[4]) / 100000f * cell.aqeh();
			x4 = System.Convert.ToSingle(cell.aqdr.mdc[7]) / 100000f * cell.aqef();
			y4 = System.Convert.ToSingle(cell.aqdr.mdc[6]) / 100000f * cell.aqeh();
		}
		else
		{
			x1 = -0.08333f * cell.aqef();
			y1 = 0.1875f * cell.aqeh();
			x2 = -0.08333f * cell.aqef();
			y2 = 0.1875f * cell.aqeh();
			x3 = -0.16667f * cell.aqef();
			y3 = 1f * cell.aqeh();
			x4 = -0.08918f * cell.aqef();
			y4 = 1.12963f * cell.aqeh();
		}
		float extraWidth = 0f;
		// Only overflow counts: a point below zero adds its distance past zero, and a point beyond
		// the width adds its excess. Points inside the box add nothing.
		float minX = System.Math.Min(System.Math.Min(System.Math.Min(x1, x2), x3), x4);
		float maxX = System.Math.Max(System.Math.Max(System.Math.Max(x1, x2), x3), x4);
		if (minX < 0f)
		{
			extraWidth = extraWidth + -minX;
		}
		if (maxX > cell.aqef())
		{
			extraWidth = extraWidth + (maxX - cell.aqef());
		}
		float extraHeight = 0f;
		float minY = System.Math.Min(System.Math.Min(System.Math.Min(y1, y2), y3), y4);
		float maxY = System.Math.Max(System.Math.Max(System.Math.Max(y1, y2), y3), y4);
		if (minY < 0f)
		{
			extraHeight = extraHeight + -minY;
		}
		if (maxY > cell.aqeh())
		{
			extraHeight = extraHeight + (maxY - cell.aqeh());
		}
		System.Drawing.RectangleF rectangleF = new System.Drawing.RectangleF(cell.aqej(), cell.aqek(), cell.aqef() + extraWidth, cell.aqeh() + extraHeight);
		// Inflate moves each edge out by half of ajtg(), so the total width and height each grow
		// by the full ajtg() value.
		rectangleF.Inflate(cell.aqeo().ajtg() / 2f, cell.aqeo().ajtg() / 2f);
		return rectangleF;
	}

	/// <summary>
	/// Grows the box when a pointer offset lies outside it. The offset comes from mdc[0] and mdc[1]
	/// in 1/100000 units, or from fixed fractions when aqdr is null. The offset is measured against
	/// half the size, as if from the centre, and any excess adds width/36 of margin. With width 72
	/// and mdc[0] = -100000, pointerX is -72, so the extra width is 72 - 36 + 2 = 38.
	/// </summary>
	internal static System.Drawing.RectangleF ComputeInnerBounds(CellDescriptor cell)
	{
		float width = cell.aqef();
		float height = cell.aqeh();
		float pointerX = 0f;
		float pointerY = 0f;
		float extraWidth = 0f;
		float extraHeight = 0f;
		if (cell.aqdr == null)
		{
			pointerX = -0.20833f * width;
			pointerY = 0.625f * height;
		}
		else
		{
			pointerX = System.Convert.ToSingle(cell.aqdr.mdc[0]) / 100000f * width;
			pointerY = System.Convert.ToSingle(cell.aqdr.mdc[1]) / 100000f * height;
		}
		// The default -0.20833 × width is inside half the width, so the fallback never widens the
		// box.
		if (System.Math.Abs(pointerX) <= width / 2f)
		{
			extraWidth = 0f;
		}
		else
		{
			extraWidth = System.Math.Abs(pointerX) - width / 2f + width / 36f;
		}
		if (System.Math.Abs(pointerY) <= height / 2f)
		{
			extraHeight = 0f;
		}
		else
		{
			extraHeight = System.Math.Abs(pointerY) - height / 2f + height / 36f;
		}
		System.Drawing.RectangleF rectangleF = new System.Drawing.RectangleF(cell.aqej(), cell.aqek(), cell.aqef() + extraWidth, cell.aqeh() + extraHeight);
		rectangleF.Inflate(cell.aqeo().ajtg() / 2f, cell.aqeo().ajtg() / 2f);
		return rectangleF;
	}

	/// <summary>
	/// Returns the two ends of a tick of the given length centred on (centerX, centerY),
	/// perpendicular to the segment (x1,y1)-(x2,y2). A horizontal segment gives a vertical tick and
	/// a vertical segment a horizontal one. Both cases are handled before the slope is taken, so
	/// there is no division by zero.
	/// </summary>
	private static System.Drawing.PointF[] ComputeTickEndpoints(double x1, double y1, double centerX, double centerY, double length, double x2, double y2)
	{
		if (y2 == y1)
		{
			return new System.Drawing.PointF[] { new System.Drawing.PointF((float)centerX, (float)(centerY - length / 2)), new System.Drawing.PointF((float)centerX, (float)(centerY + length / 2)) };
		}
		if (x2 == x1)
		{
			return new System.Drawing.PointF[] { new System.Drawing.PointF((float)(centerX - length / 2), (float)centerY), new System.Drawing.PointF((float)(centerX + length / 2), (float)centerY) };
		}
		double slope = (y2 - y1) / (x2 - x1);
		double perpendicular = -1 / slope;
		double intercept = centerY - perpendicular * centerX;
		// This solves where the perpendicular line y = p·x + b meets the circle of radius length/2
		// around the centre. Substituting gives A·x² + B·x + C = 0. The centre lies on the line,
		// so the discriminant is not negative. For segment (0,0)-(1,1), centre (0,0) and length 2:
		// A = 2, B = 0, C = -1, and the ends are (-0.707, 0.707) and (0.707, -0.707). The first
		// point returned has the smaller x.
		double quadA = 1 + perpendicular * perpendicular;
		double quadB = 2 * perpendicular * intercept - 2 * centerX - 2 * centerY * perpendicular;
		double quadC = centerX * centerX + centerY * centerY + intercept * intercept - length / 2 * (length / 2) - 2 * centerY * intercept;
		double firstX = (-quadB - System.Math.Sqrt(quadB * quadB - 4 * quadA * quadC)) / (2 * quadA);
		double secondX = (-quadB + System.Math.Sqrt(quadB * quadB - 4 * quadA * quadC)) / (2 * quadA);
		double firstY = perpendicular * firstX + intercept;
		double secondY = perpendicular * secondX + intercept;
		return new System.Drawing.PointF[] { new System.Drawing.PointF((float)firstX, (float)firstY), new System.Drawing.PointF((float)secondX, (float)secondY) };
	}

	/// <summary>
	/// The first point seeds the extremes. An empty array gives (0,0,1,1).
	/// </summary>
	internal static System.Drawing.RectangleF GetBoundingRectangle(System.Drawing.PointF[] points)
	{
		float minX = 0f;
		float maxX = 0f;
		float minY = 0f;
		float maxY = 0f;
		if (points.Length > 0)
		{
			minX = points[0].X;
			maxX = points[0].X;
			minY = points[0].Y;
			maxY = points[0].Y;
		}
		for (int i = 1; i < points.Length; i++)
		{
			System.Drawing.PointF pointF = points[i];
			// Later points equal to (0,0) are skipped, so they never widen the box. The first
			// point is taken even if it is (0,0).
			if (pointF != System.Drawing.PointF.Empty)
			{
				if (pointF.X < minX)
				{
					minX = pointF.X;
				}
				if (pointF.X > maxX)
				{
					maxX = pointF.X;
				}
				if (pointF.Y < minY)
				{
					minY = pointF.Y;
				}
				if (pointF.Y > maxY)
				{
					maxY = pointF.Y;
				}
			}
		}
		// The int casts truncate toward zero, and the size is rounded up from that truncated
		// corner. For points (2.7,3.2) and (5.1,4.0) the result is left 2, top 3, width ceil(3.1)
		// = 4 and height ceil(0.8) = 1. A zero size is forced to 1.
		int left = (int)minX;
		int top = (int)minY;
		int width = (int)System.Math.Ceiling((double)(maxX - (float)left));
		int height = (int)System.Math.Ceiling((double)(maxY - (float)top));
		if (width == 0)
		{
			width = 1;
		}
		if (height == 0)
		{
			height = 1;
		}
		return new System.Drawing.RectangleF((float)left, (float)top, (float)width, (float)height);
	}

	/// <summary>
	/// Removes null entries from the caller's list itself, then unboxes each remaining entry. An
	/// entry that is not a PointF makes the cast throw.
	/// </summary>
	internal static System.Drawing.PointF[] ToPointArray(System.Collections.ArrayList points)
	{
		for (int i = 0; i < points.Count; i++)
		{
			if (points[i] == null)
			{
				points.RemoveAt(i);
				// Stepping back rechecks the element that moved into slot i, so two nulls in a row
				// are both removed.
				i--;
			}
		}
		System.Drawing.PointF[] pointFArray = new System.Drawing.PointF[points.Count];
		for (int j = 0; j < points.Count; j++)
		{
			pointFArray[j] = (System.Drawing.PointF)points[j];
		}
		return pointFArray;
	}

	/// <summary>
	/// Sets aqdm and aqdn, the start and end of a line along a diagonal of aqfj(). It does nothing
	/// when ajta() is true. aqde picks the corners: 1 runs top-left to bottom-right, 2 bottom-left
	/// to top-right, 3 bottom-right to top-left, and 4 top-right to bottom-left.
	/// </summary>
	internal static void PositionLabels(CellDescriptor cell)
	{
		LayoutStyle style = cell.aqeo();
		if (style.ajta())
		{
			return;
		}
		float lineWidth = style.ajtg();
		System.Drawing.RectangleF bounds = cell.aqfj();
		// For a zero-width box, Height/Width is infinite, so the angle is π/2. offsetX then takes
		// the full half line width and offsetY is 0.
		double angle = System.Math.Atan((double)(bounds.Height / bounds.Width));
		double diagonal = System.Math.Sqrt(System.Math.Pow((double)bounds.Width, 2d) + System.Math.Pow((double)bounds.Height, 2d));
		double offsetX = lineWidth / 2f * System.Math.Sin(angle);
		double offsetY = lineWidth / 2f * System.Math.Cos(angle);

		double startCapLength = 0d;
		// The cap length is the line width, √2 times it for Diamond, or 0 for a kind not listed.
		// It is split along the diagonal: for a 30×40 box (diagonal 50) with a Diamond cap and
		// line width 2, startCapX is 1.697 and startCapY is 2.263.
		switch (style.ajth())
		{
			case ArrowCapKind.Triangle:
			case ArrowCapKind.Stealth:
			case ArrowCapKind.Arrow:
			case ArrowCapKind.Oval:
				startCapLength = lineWidth;
				break;
			case ArrowCapKind.Diamond:
				startCapLength = System.Math.Sqrt(2d) * lineWidth;
				break;
		}
		double startCapX = bounds.Width * startCapLength / diagonal;
		double startCapY = bounds.Height * startCapLength / diagonal;

		double startX;
		double startCapPointX;
		if (cell.aqde == 1 || cell.aqde == 2)
		{
			startX = bounds.X + offsetX;
			startCapPointX = bounds.X + startCapX;
		}
		else
		{
			startX = bounds.Right - offsetX;
			startCapPointX = bounds.Right - startCapX;
		}
		double startY;
		double startCapPointY;
		if (cell.aqde == 1 || cell.aqde == 4)
		{
			startY = bounds.Y + offsetY;
			startCapPointY = bounds.Y + startCapY;
		}
		else
		{
			startY = bounds.Bottom - offsetY;
			startCapPointY = bounds.Bottom - startCapY;
		}
		// With a cap, the point is pulled in by the cap length along the diagonal. Without one, it
		// is pulled in only by the half-width offsets.
		if (style.ajth() != ArrowCapKind.None)
		{
			cell.aqdm = new System.Drawing.PointF((float)startCapPointX, (float)startCapPointY);
		}
		else
		{
			cell.aqdm = new System.Drawing.PointF((float)startX, (float)startY);
		}

		// The end cap follows the same rules as the start cap, read from ajtk().
		double endCapLength = 0d;
		switch (style.ajtk())
		{
			case ArrowCapKind.Triangle:
			case ArrowCapKind.Stealth:
			case ArrowCapKind.Arrow:
			case ArrowCapKind.Oval:
				endCapLength = lineWidth;
				break;
			case ArrowCapKind.Diamond:
				endCapLength = System.Math.Sqrt(2d) * lineWidth;
				break;
		}
		double endCapX = bounds.Width * endCapLength / diagonal;
		double endCapY = bounds.Height * endCapLength / diagonal;

		double endX;
		double endCapPointX;
		if (cell.aqde == 3 || cell.aqde == 4)
		{
			endX = bounds.X + offsetX;
			endCapPointX = bounds.X + endCapX;
		}
		else
		{
			endX = bounds.Right - offsetX;
			endCapPointX = bounds.Right - endCapX;
		}
		double endY;
		double endCapPointY;
		if (cell.aqde == 3 || cell.aqde == 2)
		{
			endY = bounds.Y + offsetY;
			endCapPointY = bounds.Y + endCapY;
		}
		else
		{
			endY = bounds.Bottom - offsetY;
			endCapPointY = bounds.Bottom - endCapY;
		}
		if (style.ajtk() != ArrowCapKind.None)
		{
			cell.aqdn = new System.Drawing.PointF((float)endCapPointX, (float)endCapPointY);
		}
		else
		{
			cell.aqdn = new System.Drawing.PointF((float)endX, (float)endY);
		}
	}

	/// <summary>
	/// Builds one path shape from the cell's first adjust value, or 50000 when aqdr is null. It
	/// lays the shape out over the rectangle at aqej(), aqek() with the size of aqem(). It returns
	/// the bounds that BoundsConverter.acqr gives for the first GraphicsPath produced.
	/// </summary>
	internal static System.Drawing.RectangleF CreateDefaultBorderBounds(CellDescriptor cell)
	{
		long adjustValue = 0L;
		if (cell.aqdr == null)
		{
			adjustValue = 50000L;
		}
		else
		{
			adjustValue = System.Convert.ToInt64(cell.aqdr.mdc[0]);
		}
		GuideValue[] guides = new GuideValue[]
		{
			new GuideValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), adjustValue)
		};
		AxisSpec[] axes = new AxisSpec[]
		{
			new AxisSpec(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), FillMode.None, -27273042329602L, 27273042316901L, 100000L, false)
		};
		PathSegment[] segments = new PathSegment[]
		{
			new PathSegment(false, 27273042316901L, -2147483647L, 2147483647L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329612L, -27273042329607L)
		};
		MarkerKind[] markers = new MarkerKind[]
		{
			MarkerKind.MoveTo,
			MarkerKind.LineTo,
			MarkerKind.LineTo,
			MarkerKind.LineTo
		};
		SeriesSpec[] series = new SeriesSpec[]
		{
			new SeriesSpec(markers, new long[] { -27273042329608L, -27273042329609L, -27273042329612L, -27273042329609L, -27273042329612L, -27273042329611L, -27273042329610L, -27273042329611L }, 0L, 0L, FlagKind.None, true, true)
		};
		PathBuilder builder = new PathBuilder(guides, axes, (BorderSpec[])null, segments, series, new AdjustRange(-27273042329608L, -27273042329609L), new AdjustRange(-27273042329610L, -27273042329611L));
		// The RenderMode.Default call comes before the overload that produces the paths.
		builder.azwo(RenderMode.Default);
		float left = cell.aqej();
		float top = cell.aqek();
		float width = cell.aqem().Width;
		float height = cell.aqem().Height;
		System.Drawing.RectangleF rectangleF = new System.Drawing.RectangleF(left, top, width, height);
		System.Drawing.Drawing2D.GraphicsPath[] graphicsPathArray = builder.azwo(rectangleF.X, rectangleF.Y, rectangleF.Width, rectangleF.Height);
		return BoundsConverter.acqr(graphicsPathArray[0]);
	}
}
