/*
 * Draws a tab-shaped border as five GraphicsPaths fitted to the bounding rectangle that AppState
 * supplies: a central band (part 0), left and right end pieces (parts 1 and 2) and two small curls
 * (parts 3 and 4). The draw override makes one brush and one pen, asks the path builder for each
 * part, then hands every path to Painter with the brush and again with the pen. A flag on the
 * matching style can skip either pass.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class TabBorder : ShapeBase
{
    /// <summary>
    /// Both adjustments are rewritten at the start of every path-building call, so a value only
    /// holds for the part being built.
    /// </summary>
    private float horizontalAdjust;
    private float verticalAdjust;

internal TabBorder(RenderContext3 A_0, float A_1, float
 A_2, ShapeStyle A_3)
      : base(A_0, A_1, A_2, A_3) {
      if (!AppState.aprn()) {
         AppState.apqb(180);
      }

      else {
         AppState.apqb(0);
      }
   }

internal override void __n5feceb66ffc86f38d952786c()
{
	float a = this.AppState.apqn();
	float b = this.AppState.apqo();
	float c = this.AppState.apqk();
	float d = this.AppState.apql();
	RectangleF bounds = new RectangleF(a, b, c, d);
	GraphicsPath boundsPath = new GraphicsPath();
	boundsPath.AddRectangle(bounds);
	// The brush is built against the whole bounding rectangle rather than one part, so all five
	// paths share a single brush over the same area.
	Brush fillBrush = DrawingHelper.CreatePathBrush(this.AppState.apqs(), boundsPath);
	Pen linePen = DrawingHelper.CreatePen(this.AppState.apqt());
	GraphicsPath topPath = this.__n5feceb66ffc86f38d952786c(a, b, c, d, 0);
	GraphicsPath leftPath = this.__n5feceb66ffc86f38d952786c(a, b, c, d, 1);
	GraphicsPath rightPath = this.__n5feceb66ffc86f38d952786c(a, b, c, d, 2);
	GraphicsPath leftCurlPath = this.__n5feceb66ffc86f38d952786c(a, b, c, d, 3);
	GraphicsPath rightCurlPath = this.__n5feceb66ffc86f38d952786c(a, b, c, d, 4);
	// Every brush pass runs before any pen pass, so pen output lands on top of all brush output.
	if (!this.AppState.apqs().acru())
	{
		this.Painter.__n5feceb66ffc86f38d952786c(fillBrush, topPath);
		this.Painter.__n5feceb66ffc86f38d952786c(fillBrush, leftPath);
		this.Painter.__n5feceb66ffc86f38d952786c(fillBrush, rightPath);
		this.Painter.__n5feceb66ffc86f38d952786c(fillBrush, leftCurlPath);
		this.Painter.__n5feceb66ffc86f38d952786c(fillBrush, rightCurlPath);
	}
	if (!this.AppState.apqt().ajfp())
	{
		this.Painter.__n5feceb66ffc86f38d952786c(linePen, topPath);
		this.Painter.__n5feceb66ffc86f38d952786c(linePen, leftPath);
		this.Painter.__n5feceb66ffc86f38d952786c(linePen, rightPath);
		this.Painter.__n5feceb66ffc86f38d952786c(linePen, leftCurlPath);
		this.Painter.__n5feceb66ffc86f38d952786c(linePen, rightCurlPath);
	}
	base.__n6b86b273ff34fce19d6b804e();
}

/// <summary>
/// Returns a new path for the requested part. Any part value other than 0 to 3 falls through to the
/// right-curl branch.
/// </summary>
public GraphicsPath __n5feceb66ffc86f38d952786c(float x, float y, float width, float height, int part)
{
	GraphicsPath path = new GraphicsPath();
	if (this.AppState.appw != null)
	{
		if (this.AppState.appw.lsm.Count > 0)
		{
			// Adjustment values are on a 100000 scale. The first is a fraction of the full height;
			// the second is a fraction of half the width, 50000 when lsm holds only one entry.
			this.verticalAdjust = this.AppState.apql() * Convert.ToSingle(this.AppState.appw.lsm[0]) / 100000f;
			this.horizontalAdjust = this.AppState.apqk() / 2f * (this.AppState.appw.lsm.Count > 1 ? Convert.ToSingle(this.AppState.appw.lsm[1]) : 50000f) / 100000f;
		}
		else
		{
			// With no adjustment list, verticalAdjust is 16667/100000 of the height and
			// horizontalAdjust is half of half the width. For height 120 and width 200 that gives
			// about 20.0 and 50.
			this.verticalAdjust = this.AppState.apql() * 16667f / 100000f;
			this.horizontalAdjust = this.AppState.apqk() / 2f * 50000f / 100000f;
		}
	}
	else
	{
		this.verticalAdjust = this.AppState.apql() * 16667f / 100000f;
		this.horizontalAdjust = this.AppState.apqk() / 2f * 50000f / 100000f;
	}
	// inset is the distance from each side to the band's ends, and foldHeight comes out equal to
	// verticalAdjust. With the defaults above, inset is 50, foldTop is about 100 and foldHeight is
	// about 20.
	float inset = width / 2f - this.horizontalAdjust;
	float foldTop = height - this.verticalAdjust;
	float foldHeight = height - foldTop;
	if (part != 0)
	{
		if (part != 1)
		{
			if (part != 2)
			{
				if (part != 3)
				{
					// Arcs are 0.0555 of the width across and half of foldHeight tall. 0.0277 is
					// about half the arc width, so the lines meet the arc ends. For width 200 the
					// arc is 11.1 wide.
					path.AddArc(x + width - 0.0555f * width - inset, y + foldTop, 0.0555f * width, foldHeight / 2f, 270f, 180f);
					path.AddArc(x + width - inset - 0.1277f * width, y + foldTop + foldHeight / 2f, 0.0555f * width, foldHeight / 2f, 270f, -90f);
					// StartFigure keeps the following lines unconnected to the arcs above. This
					// part ends as two open figures with no CloseFigure.
					path.StartFigure();
					path.AddLine(x + width - inset - 0.1277f * width, y + height - foldHeight / 4f, x + width - inset - 0.1277f * width, y + foldTop);
					path.AddLine(x + width - inset - 0.1277f * width, y + foldTop, x + width - inset - 0.0277f * width, y + foldTop);
				}
				else
				{
					path.AddArc(x + inset, y + foldTop, 0.0555f * width, foldHeight / 2f, 270f, -180f);
					path.AddArc(x + inset + 0.0722f * width, y + foldTop + foldHeight / 2f, 0.0555f * width, foldHeight / 2f, 270f, 90f);
					path.StartFigure();
					path.AddLine(x + inset + 0.1277f * width, y + height - foldHeight / 4f, x + inset + 0.1277f * width, y + foldTop);
					path.AddLine(x + inset + 0.1277f * width, y + foldTop, x + inset + 0.0277f * width, y + foldTop);
				}
			}
			else
			{
				// The right end runs along y + foldHeight in from the side to the band edge, then
				// down and round two arcs. It then goes back through a notch point at 0.875 of the
				// width before closing.
				path.AddLine(x + width, y + foldHeight, x + width - inset, y + foldHeight);
				path.AddLine(x + width - inset, y + foldHeight, x + width - inset, y + height - 3f * foldHeight / 4f);
				path.AddArc(x + width - 0.0555f * width - inset, y + foldTop, 0.0555f * width, foldHeight / 2f, 0f, 90f);
				path.AddArc(x + width - inset - 0.1277f * width, y + foldTop + foldHeight / 2f, 0.0555f * width, foldHeight / 2f, 270f, -180f);
				path.AddLine(x + width, y + height, x + 0.875f * width, y + foldHeight + foldTop / 2f);
				path.AddLine(x + 0.875f * width, y + foldHeight + foldTop / 2f, x + width, y + foldHeight);
				path.CloseFigure();
			}
		}
		else
		{
			// Mirror of the right end, with its notch point at 0.125 of the width.
			path.AddLine(x, y + foldHeight, x + inset, y + foldHeight);
			path.AddLine(x + inset, y + foldHeight, x + inset, y + height - 3f * foldHeight / 4f);
			path.AddArc(x + inset, y + foldTop, 0.0555f * width, foldHeight / 2f, 180f, -90f);
			path.AddLine(x + inset + 0.0277f * width, y + height - foldHeight / 2f, x + inset + 0.1f * width, y + height - foldHeight / 2f);
			path.AddArc(x + inset + 0.0722f * width, y + foldTop + foldHeight / 2f, 0.0555f * width, foldHeight / 2f, 270f, 180f);
			path.AddLine(x, y + height, x + 0.125f * width, y + foldHeight + foldTop / 2f);
			path.AddLine(x + 0.125f * width, y + foldHeight + foldTop / 2f, x, y + foldHeight);
			path.CloseFigure();
		}
	}
	else
	{
		// The band is two figures. The first is the lower edge along foldTop with rounded corners.
		// The second, after StartFigure, goes up the right side, across the top at y and down the
		// left side, and stays open.
		path.AddArc(x + inset, y + foldTop, 0.0555f * width, foldHeight / 2f, 180f, 90f);
		path.AddLine(x + inset + 0.0277f * width, y + foldTop, x + width - 0.0277f * width - inset, y + foldTop);
		path.AddArc(x + width - 0.0555f * width - inset, y + foldTop, 0.0555f * width, foldHeight / 2f, -90f, 90f);
		path.StartFigure();
		path.AddLine(x + width - inset, y + height - 3f * foldHeight / 4f, x + width - inset, y + foldHeight / 4f);
		path.AddArc(x + width - 0.0555f * width - inset, y, 0.0555f * width, foldHeight / 2f, 0f, -90f);
		path.AddLine(x + width - inset - 0.0277f * width, y, x + inset + 0.0277f * width, y);
		path.AddArc(x + inset, y, 0.0555f * width, foldHeight / 2f, 270f, -90f);
		path.AddLine(x + inset, y + foldHeight / 4f, x + inset, y + height - 3f * foldHeight / 4f);
	}
	return path;
}
}
