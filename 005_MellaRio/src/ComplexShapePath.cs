/// <summary>
/// Builds a closed GraphicsPath that outlines the given rectangle with some corners cut off
/// diagonally. When element.arlw is null, two corners are cut by 16% of the shorter side. Otherwise
/// the first one or two entries of element.arlw.mls, scaled against the shorter side, give a first
/// and a second cut size. No cut yields the plain rectangle, one nonzero cut yields a hexagon and
/// two yield an octagon. element.arlj picks whether the first cut goes on the top corners (1, 4) or
/// the bottom corners (2, 3); the second cut takes the opposite pair.
/// </summary>
internal class ComplexShapePath : ShapeElement {
	internal ComplexShapePath(RenderContext context, float x, float y, ShapeStyle3 style)
	: base(context, x, y, style)
	{
	}

	internal override System.Drawing.Drawing2D.GraphicsPath __n5feceb66ffc86f38d952786c(System.Drawing.RectangleF bounds)
	{
		float firstCut = 0f;
		float secondCut = 0f;
		// Only one of these arrays gets filled per call: the hexagon branches use the six-point
		// array, and the octagon branch uses the eight-point array.
		System.Drawing.PointF[] sixPoints = new System.Drawing.PointF[6];
		System.Drawing.PointF[] eightPoints = new System.Drawing.PointF[8];
		System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
		// With no arlw there are no list values to read, so a fixed cut is used and the method
		// returns from inside this branch.
		if (element.arlw == null)
		{
			// For a 200 by 100 rectangle the cut is 100 * 0.16 = 16 units along each edge that
			// meets a cut corner.
			firstCut = System.Math.Min(bounds.Width, bounds.Height) * 0.16f;
			switch (element.arlj)
			{
			// Cuts the top-left and top-right corners, keeping the bottom corners square.
			case 1:
			case 4:
				sixPoints[0] = new System.Drawing.PointF(firstCut + bounds.X, bounds.Y);
				sixPoints[1] = new System.Drawing.PointF(bounds.Right - firstCut, bounds.Y);
				sixPoints[2] = new System.Drawing.PointF(bounds.Right, firstCut + bounds.Y);
				sixPoints[3] = new System.Drawing.PointF(bounds.Right, bounds.Bottom);
				sixPoints[4] = new System.Drawing.PointF(bounds.X, bounds.Bottom);
				sixPoints[5] = new System.Drawing.PointF(bounds.X, firstCut + bounds.Y);
				break;
			// Same hexagon mirrored, cutting the bottom-right and bottom-left corners instead.
			case 2:
			case 3:
				sixPoints[0] = new System.Drawing.PointF(bounds.X, bounds.Y);
				sixPoints[1] = new System.Drawing.PointF(bounds.Right, bounds.Y);
				sixPoints[2] = new System.Drawing.PointF(bounds.Right, bounds.Bottom - firstCut);
				sixPoints[3] = new System.Drawing.PointF(bounds.Right - firstCut, bounds.Bottom);
				sixPoints[4] = new System.Drawing.PointF(firstCut + bounds.X, bounds.Bottom);
				sixPoints[5] = new System.Drawing.PointF(bounds.X, bounds.Bottom - firstCut);
				break;
			}
			// Each point is joined to the next and the last back to the first, so the outline is
			// complete before CloseFigure marks it as one figure.
			path.AddLine(sixPoints[0], sixPoints[1]);
			path.AddLine(sixPoints[1], sixPoints[2]);
			path.AddLine(sixPoints[2], sixPoints[3]);
			path.AddLine(sixPoints[3], sixPoints[4]);
			path.AddLine(sixPoints[4], sixPoints[5]);
			path.AddLine(sixPoints[5], sixPoints[0]);
			path.CloseFigure();
			return path;
		}
		firstCut = 0f;
		secondCut = 0f;
		// A list holding a single value keeps the second cut at 0.
		if (element.arlw.mls.Count > 0)
		{
			// Values are in hundred-thousandths of the shorter side: with a 200 by 100 rectangle
			// and a first value of 20000, the cut is 100 * 20000 / 100000 = 20.
			firstCut = System.Math.Min(bounds.Width, bounds.Height) * System.Convert.ToSingle(element.arlw.mls[0]) / 100000f;
			secondCut = System.Math.Min(bounds.Width, bounds.Height) * (element.arlw.mls.Count > 1 ? System.Convert.ToSingle(element.arlw.mls[1]) : 0f) / 100000f;
		}
		// Only the first cut is set, so the result matches the hexagon built when arlw is null,
		// but with the scaled cut size.
		if (firstCut != 0f && secondCut == 0f)
		{
			switch (element.arlj)
			{
			case 1:
			case 4:
				sixPoints[0] = new System.Drawing.PointF(firstCut + bounds.X, bounds.Y);
				sixPoints[1] = new System.Drawing.PointF(bounds.Right - firstCut, bounds.Y);
				sixPoints[2] = new System.Drawing.PointF(bounds.Right, firstCut + bounds.Y);
				sixPoints[3] = new System.Drawing.PointF(bounds.Right, bounds.Bottom);
				sixPoints[4] = new System.Drawing.PointF(bounds.X, bounds.Bottom);
				sixPoints[5] = new System.Drawing.PointF(bounds.X, firstCut + bounds.Y);
				break;
			case 2:
			case 3:
				sixPoints[0] = new System.Drawing.PointF(bounds.X, bounds.Y);
				sixPoints[1] = new System.Drawing.PointF(bounds.Right, bounds.Y);
				sixPoints[2] = new System.Drawing.PointF(bounds.Right, bounds.Bottom - firstCut);
				sixPoints[3] = new System.Drawing.PointF(bounds.Right - firstCut, bounds.Bottom);
				sixPoints[4] = new System.Drawing.PointF(firstCut + bounds.X, bounds.Bottom);
				sixPoints[5] = new System.Drawing.PointF(bounds.X, bounds.Bottom - firstCut);
				break;
			}
			path.AddLine(sixPoints[0], sixPoints[1]);
			path.AddLine(sixPoints[1], sixPoints[2]);
			path.AddLine(sixPoints[2], sixPoints[3]);
			path.AddLine(sixPoints[3], sixPoints[4]);
			path.AddLine(sixPoints[4], sixPoints[5]);
			path.AddLine(sixPoints[5], sixPoints[0]);
		}
		else if (firstCut == 0f && secondCut != 0f)
		{
			switch (element.arlj)
			{
			case 1:
			case 4:
				sixPoints[0] = new System.Drawing.PointF(bounds.X, bounds.Y);
				sixPoints[1] = new System.Drawing.PointF(bounds.Right, bounds.Y);
				sixPoints[2] = new System.Drawing.PointF(bounds.Right, bounds.Bottom - secondCut);
				sixPoints[3] = new System.Drawing.PointF(bounds.Right - secondCut, bounds.Bottom);
				sixPoints[4] = new System.Drawing.PointF(secondCut + bounds.X, bounds.Bottom);
				sixPoints[5] = new System.Drawing.PointF(bounds.X, bounds.Bottom - secondCut);
				break;
			case 2:
			case 3:
				sixPoints[0] = new System.Drawing.PointF(secondCut + bounds.X, bounds.Y);
				sixPoints[1] = new System.Drawing.PointF(bounds.Right - secondCut, bounds.Y);
				sixPoints[2] = new System.Drawing.PointF(bounds.Right, secondCut + bounds.Y);
				sixPoints[3] = new System.Drawing.PointF(bounds.Right, bounds.Bottom);
				sixPoints[4] = new System.Drawing.PointF(bounds.X, bounds.Bottom);
				sixPoints[5] = new System.Drawing.PointF(bounds.X, secondCut + bounds.Y);
				break;
			}
			path.AddLine(sixPoints[0], sixPoints[1]);
			path.AddLine(sixPoints[1], sixPoints[2]);
			path.AddLine(sixPoints[2], sixPoints[3]);
			path.AddLine(sixPoints[3], sixPoints[4]);
			path.AddLine(sixPoints[4], sixPoints[5]);
			path.AddLine(sixPoints[5], sixPoints[0]);
		}
		else if (firstCut == 0f && secondCut == 0f)
		{
			path.AddRectangle(bounds);
		}
		else
		{
			// Both cuts are nonzero, so all four corners are cut, the first size on one pair of
			// corners and the second size on the other, giving eight vertices.
			switch (element.arlj)
			{
			case 1:
			case 4:
				eightPoints[0] = new System.Drawing.PointF(firstCut + bounds.X, bounds.Y);
				eightPoints[1] = new System.Drawing.PointF(bounds.Right - firstCut, bounds.Y);
				eightPoints[2] = new System.Drawing.PointF(bounds.Right, firstCut + bounds.Y);
				eightPoints[3] = new System.Drawing.PointF(bounds.Right, bounds.Bottom - secondCut);
				eightPoints[4] = new System.Drawing.PointF(bounds.Right - secondCut, bounds.Bottom);
				eightPoints[5] = new System.Drawing.PointF(secondCut + bounds.X, bounds.Bottom);
				eightPoints[6] = new System.Drawing.PointF(bounds.X, bounds.Bottom - secondCut);
				eightPoints[7] = new System.Drawing.PointF(bounds.X, firstCut + bounds.Y);
				break;
			case 2:
			case 3:
				eightPoints[0] = new System.Drawing.PointF(secondCut + bounds.X, bounds.Y);
				eightPoints[1] = new System.Drawing.PointF(bounds.Right - secondCut, bounds.Y);
				eightPoints[2] = new System.Drawing.PointF(bounds.Right, secondCut + bounds.Y);
				eightPoints[3] = new System.Drawing.PointF(bounds.Right, bounds.Bottom - firstCut);
				eightPoints[4] = new System.Drawing.PointF(bounds.Right - firstCut, bounds.Bottom);
				eightPoints[5] = new System.Drawing.PointF(firstCut + bounds.X, bounds.Bottom);
				eightPoints[6] = new System.Drawing.PointF(bounds.X, bounds.Bottom - firstCut);
				eightPoints[7] = new System.Drawing.PointF(bounds.X, secondCut + bounds.Y);
				break;
			}
			path.AddLine(eightPoints[0], eightPoints[1]);
			path.AddLine(eightPoints[1], eightPoints[2]);
			path.AddLine(eightPoints[2], eightPoints[3]);
			path.AddLine(eightPoints[3], eightPoints[4]);
			path.AddLine(eightPoints[4], eightPoints[5]);
			path.AddLine(eightPoints[5], eightPoints[6]);
			path.AddLine(eightPoints[6], eightPoints[7]);
			path.AddLine(eightPoints[7], eightPoints[0]);
		}
		// Closes whichever figure the branches above added, ending it at its starting point.
		path.CloseFigure();
		return path;
	}
}
