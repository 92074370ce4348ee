/*
 * Builds a closed seven-point block-arrow outline inside a rectangle. Adjustment values set the
 * shaft width and where the head begins, and element.arlj selects a downward-pointing or
 * upward-pointing arrow. Two degenerate settings return simpler open or triangular paths instead.
 */
using System;
using System.Windows.Forms;

class PolygonShapeGeometry : ShapeElement
{
	internal PolygonShapeGeometry(RenderContext A_0, float A_1, float A_2, ShapeStyle3 A_3) : base(A_0, A_1, A_2, A_3) {}


	/// <summary>
	/// num3 is the shaft width, mls[0]/100000 of the width, defaulting to half. num is height/width
	/// when the box is taller than wide, else 1. num2 is the shaft length, height * (1 -
	/// v/(100000*num)). This makes the head length v/100000 of the width for tall boxes. Example
	/// with 100x200 and defaults: num3 = 50, num = 2, num2 = 200 * (1 - 0.25) = 150, so the head is
	/// the last 50 units.
	/// </summary>
	internal override System.Drawing.Drawing2D.GraphicsPath __n5feceb66ffc86f38d952786c(System.Drawing.RectangleF A_0) {
		float num = 1f;
		float num2 = 1f;
		float num3 = 0f;
		System.Drawing.PointF[] array = new System.Drawing.PointF[7];
		System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();

		if (element.arlw != null && element.arlw.mls.Count > 0)
			num3 = A_0.Width * System.Convert.ToSingle(element.arlw.mls[0]) / 100000f;
		else
			num3 = A_0.Width * 0.5f;

		if (A_0.Height > A_0.Width)
			num = A_0.Height / A_0.Width;

		// mls[1] is read only when stored; a single adjustment value keeps the default head.
		if (element.arlw != null && element.arlw.mls.Count > 1)
			num2 = A_0.Height * (1f - System.Convert.ToSingle(element.arlw.mls[1]) / (100000f * num));
		else
			num2 = A_0.Height * (1f - 50000f / (100000f * num));

		// A zero shaft with no head length draws open lines only: the top edge split at its
		// middle, plus a stem from the top middle to the bottom middle.
		if (num3 <= 0f && num2 == A_0.Height)
		{
			array[0] = new System.Drawing.PointF(A_0.X, A_0.Y);
			array[1] = new System.Drawing.PointF(A_0.X + A_0.Width / 2f, A_0.Y);
			array[2] = new System.Drawing.PointF(A_0.Width + A_0.X, A_0.Y);
			array[3] = new System.Drawing.PointF(A_0.Width / 2f + A_0.X, A_0.Height + A_0.Y);
			graphicsPath.AddLine(array[0], array[1]);
			graphicsPath.AddLine(array[1], array[2]);
			graphicsPath.AddLine(array[1], array[3]);
			return graphicsPath;
		}

		// A zero shaft with the head filling the box gives an up-pointing triangle, apex at top
		// middle and base along the bottom.
		if (num3 <= 0f && num2 <= 0f)
		{
			array[0] = new System.Drawing.PointF(A_0.Width / 2f + A_0.X, A_0.Y);
			array[1] = new System.Drawing.PointF(A_0.Width + A_0.X, A_0.Height + A_0.Y);
			array[2] = new System.Drawing.PointF(A_0.X, A_0.Height + A_0.Y);
			graphicsPath.AddLine(array[0], array[1]);
			graphicsPath.AddLine(array[1], array[2]);
			graphicsPath.AddLine(array[2], array[0]);
			return graphicsPath;
		}


		switch (element.arlj)
		{
			// Down arrow: the shaft runs from the top edge to y = num2, and the head widens to the
			// full width and ends at the bottom-centre tip.
			case 1:
				array[0] = new System.Drawing.PointF((A_0.Width - num3) / 2f + A_0.X, A_0.Y);
				array[1] = new System.Drawing.PointF((A_0.Width - num3) / 2f + num3 + A_0.X, A_0.Y);
				array[2] = new System.Drawing.PointF((A_0.Width - num3) / 2f + num3 + A_0.X, num2 + A_0.Y);
				array[3] = new System.Drawing.PointF(A_0.Width + A_0.X, num2 + A_0.Y);
				array[4] = new System.Drawing.PointF(A_0.Width / 2f + A_0.X, A_0.Height + A_0.Y);
				array[5] = new System.Drawing.PointF(A_0.X, num2 + A_0.Y);
				array[6] = new System.Drawing.PointF((A_0.Width - num3) / 2f + A_0.X, num2 + A_0.Y);
				break;
			case 2:
				// Up arrow: the tip is at the top centre and the head base is num2 above the
				// bottom, so num2 is measured from the bottom here. In the 100x200 example the
				// head base sits at y = 50.
				array[0] = new System.Drawing.PointF(A_0.X, A_0.Height - num2 + A_0.Y);
				array[1] = new System.Drawing.PointF(A_0.Width / 2f + A_0.X, A_0.Y);
				array[2] = new System.Drawing.PointF(A_0.Width + A_0.X, A_0.Height - num2 + A_0.Y);
				array[3] = new System.Drawing.PointF((A_0.Width - num3) / 2f + num3 + A_0.X, A_0.Height - num2 + A_0.Y);
				array[4] = new System.Drawing.PointF((A_0.Width - num3) / 2f + num3 + A_0.X, A_0.Height + A_0.Y);
				array[5] = new System.Drawing.PointF((A_0.Width - num3) / 2f + A_0.X, A_0.Height + A_0.Y);
				array[6] = new System.Drawing.PointF((A_0.Width - num3) / 2f + A_0.X, A_0.Height - num2 + A_0.Y);
				break;
			case 3:
				array[0] = new System.Drawing.PointF(A_0.X, A_0.Height - num2 + A_0.Y);
				array[1] = new System.Drawing.PointF(A_0.Width / 2f + A_0.X, A_0.Y);
				array[2] = new System.Drawing.PointF(A_0.Width + A_0.X, A_0.Height - num2 + A_0.Y);
				array[3] = new System.Drawing.PointF((A_0.Width - num3) / 2f + num3 + A_0.X, A_0.Height - num2 + A_0.Y);
				array[4] = new System.Drawing.PointF((A_0.Width - num3) / 2f + num3 + A_0.X, A_0.Height + A_0.Y);
				array[5] = new System.Drawing.PointF((A_0.Width - num3) / 2f + A_0.X, A_0.Height + A_0.Y);
				array[6] = new System.Drawing.PointF((A_0.Width - num3) / 2f + A_0.X, A_0.Height - num2 + A_0.Y);
				break;
			case 4:
				// Same points as case 1.
				array[0] = new System.Drawing.PointF((A_0.Width - num3) / 2f + A_0.X, A_0.Y);
				array[1] = new System.Drawing.PointF((A_0.Width - num3) / 2f + num3 + A_0.X, A_0.Y);
				array[2] = new System.Drawing.PointF((A_0.Width - num3) / 2f + num3 + A_0.X, num2 + A_0.Y);
				array[3] = new System.Drawing.PointF(A_0.Width + A_0.X, num2 + A_0.Y);
				array[4] = new System.Drawing.PointF(A_0.Width / 2f + A_0.X, A_0.Height + A_0.Y);
				array[5] = new System.Drawing.PointF(A_0.X, num2 + A_0.Y);
				array[6] = new System.Drawing.PointF((A_0.Width - num3) / 2f + A_0.X, num2 + A_0.Y);
				break;
			default:
				break;
		}
		// Seven edges walk the points in order and return to array[0] before the figure is closed.
		graphicsPath.AddLine(array[0], array[1]);
		graphicsPath.AddLine(array[1], array[2]);
		graphicsPath.AddLine(array[2], array[3]);
		graphicsPath.AddLine(array[3], array[4]);
		graphicsPath.AddLine(array[4], array[5]);
		graphicsPath.AddLine(array[5], array[6]);
		graphicsPath.AddLine(array[6], array[0]);
		graphicsPath.CloseFigure();
		return graphicsPath;
	}
}
