/// <summary>
/// Builds a closed outline for a rectangle with diagonally cut corners. The cut sizes come from
/// Layout2.Segments and the corners to cut from Layout2.CornerRadius. CreatePath scales up to two
/// adjustment values by the shorter side. It returns a plain rectangle when both are zero, an
/// octagon when both are set, and otherwise a hexagon with only the top pair or only the bottom
/// pair of corners cut.
/// </summary>
internal class PresetShapeGeometry : ShapeBase
{
	internal PresetShapeGeometry(RenderContext opt, float margin1, float margin2, ShapeStyle style)
		: base(opt, margin1, margin2, style)
	{
	}

	internal override System.Drawing.Drawing2D.GraphicsPath CreatePath(System.Drawing.RectangleF rect)
	{
		float margin = 0f;
		float margin2 = 0f;
		System.Drawing.PointF[] hexagon = new System.Drawing.PointF[6];
		System.Drawing.PointF[] octagon = new System.Drawing.PointF[8];
		System.Drawing.Drawing2D.GraphicsPath p = new System.Drawing.Drawing2D.GraphicsPath();
		bool swapped = false;
		// With no Segments, a single cut of 16% of the shorter side is used and margin2 stays
		// zero, so the hexagon branch is reached.
		if (Layout2.Segments == null)
		{
			margin = System.Math.Min(rect.Width, rect.Height) * 0.16f;
		}
		else
		{
			if (Layout2.Segments.Values2.Count > 0)
			{
				// Values are in hundred-thousandths of the shorter side: for a 200x100 rect, 25000
				// gives 100*25000/100000 = 25. A lone value leaves margin2 at zero.
				margin = System.Math.Min(rect.Width, rect.Height) * System.Convert.ToSingle(Layout2.Segments.Values2[0]) / 100000f;
				margin2 = Layout2.Segments.Values2.Count > 1 ? System.Math.Min(rect.Width, rect.Height) * System.Convert.ToSingle(Layout2.Segments.Values2[1]) / 100000f : 0f;
			}
			if (margin == 0f && margin2 == 0f)
			{
				p.AddRectangle(rect);
				p.CloseFigure();
				return p;
			}
			if (margin != 0f && margin2 != 0f)
			{
				float topCut = 0f;
				float bottomCut = 0f;
				bool filled = false;
				// CornerRadius 1 or 4 puts margin on the top corners and margin2 on the bottom
				// ones; 2 or 3 reverses them.
				switch (Layout2.CornerRadius)
				{
				case 1:
				case 4:
					topCut = margin;
					bottomCut = margin2;
					filled = true;
					break;
				case 2:
				case 3:
					topCut = margin2;
					bottomCut = margin;
					filled = true;
					break;
				}
				if (filled)
				{
					octagon[0] = new System.Drawing.PointF(topCut + rect.X, rect.Y);
					octagon[1] = new System.Drawing.PointF(rect.Right - topCut, rect.Y);
					octagon[2] = new System.Drawing.PointF(rect.Right, topCut + rect.Y);
					octagon[3] = new System.Drawing.PointF(rect.Right, rect.Bottom - bottomCut);
					octagon[4] = new System.Drawing.PointF(rect.Right - bottomCut, rect.Bottom);
					octagon[5] = new System.Drawing.PointF(bottomCut + rect.X, rect.Bottom);
					octagon[6] = new System.Drawing.PointF(rect.X, rect.Bottom - bottomCut);
					octagon[7] = new System.Drawing.PointF(rect.X, topCut + rect.Y);
				}
				for (int i = 0; i < octagon.Length; i++)
				{
					// The modulo joins the last point back to the first, so every edge of the
					// octagon is added.
					p.AddLine(octagon[i], octagon[(i + 1) % octagon.Length]);
				}
				p.CloseFigure();
				return p;
			}
			// When only margin2 is set, it becomes the single cut, and swapped flips the top or
			// bottom choice made below.
			if (margin == 0f)
			{
				margin = margin2;
				swapped = true;
			}
		}
		bool? cutTop = null;
		// CornerRadius 1 or 4 cuts the top pair when the cut came from the first value, and 2 or 3
		// does so when it came from the second. For example, values [0, 30000] with CornerRadius 2
		// give swapped = true and a top cut.
		switch (Layout2.CornerRadius)
		{
		case 1:
		case 4:
			cutTop = !swapped;
			break;
		case 2:
		case 3:
			cutTop = swapped;
			break;
		}
		if (cutTop == true)
		{
			hexagon[0] = new System.Drawing.PointF(margin + rect.X, rect.Y);
			hexagon[1] = new System.Drawing.PointF(rect.Right - margin, rect.Y);
			hexagon[2] = new System.Drawing.PointF(rect.Right, margin + rect.Y);
			hexagon[3] = new System.Drawing.PointF(rect.Right, rect.Bottom);
			hexagon[4] = new System.Drawing.PointF(rect.X, rect.Bottom);
			hexagon[5] = new System.Drawing.PointF(rect.X, margin + rect.Y);
		}
		else if (cutTop == false)
		{
			// The top edge stays whole and only the two bottom corners are cut, each by margin
			// along both edges.
			hexagon[0] = new System.Drawing.PointF(rect.X, rect.Y);
			hexagon[1] = new System.Drawing.PointF(rect.Right, rect.Y);
			hexagon[2] = new System.Drawing.PointF(rect.Right, rect.Bottom - margin);
			hexagon[3] = new System.Drawing.PointF(rect.Right - margin, rect.Bottom);
			hexagon[4] = new System.Drawing.PointF(margin + rect.X, rect.Bottom);
			hexagon[5] = new System.Drawing.PointF(rect.X, rect.Bottom - margin);
		}
		for (int i = 0; i < hexagon.Length; i++)
		{
			p.AddLine(hexagon[i], hexagon[(i + 1) % hexagon.Length]);
		}
		p.CloseFigure();
		return p;
	}
}
