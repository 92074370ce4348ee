/*
 * Draws a banner-like figure as five separate pieces: a centre band with rounded corners, a left
 * and a right end piece with a notched outer edge, and two fold pieces where the ends meet the
 * band. The constructor sets the shape's rotation to 0 when it is flipped and to 180 otherwise.
 * Render builds every piece through BuildCornerPath, fills them all with one brush, strokes them
 * all with one pen, and then draws text. BuildCornerPath recomputes the band sizes from the adjust
 * values on each call and stores them in the two fields before using them.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;

internal class RoundedTabShape : ShapeBase
{
	/// <summary>
	/// This is half the width of the centre band, rewritten by each BuildCornerPath call; the inset
	/// is width/2 minus this value.
	/// </summary>
	private float bandHalfWidth;

	/// <summary>
	/// This is the band height taken from adjust value 0. It is rewritten on each BuildCornerPath
	/// call, so outside a call it holds whatever the last call left.
	/// </summary>
	private float bandHeight;

	internal RoundedTabShape(IGraphicsCanvas graphics, float left, float top, DrawingShape drawingShape) : base(graphics, left, top, drawingShape)
	{
		// Every shape of this kind leaves the constructor with a rotation of either 0 (flipped) or
		// 180 (not flipped).
		if (shape.IsFlipped())
		{
			shape.Rotation(0);
			return;
		}
		shape.Rotation(180);
	}

	internal override void Render()
	{
		float left = shape.Left();
		float top = shape.Top();
		float width = shape.Width();
		float height = shape.Height();
		RectangleF rect = new RectangleF(left, top, width, height);
		GraphicsPath boundsPath = new GraphicsPath();
		boundsPath.AddRectangle(rect);
		// The brush is made from a path of the whole bounding rectangle rather than from each
		// piece, so one brush spans all five pieces.
		Brush brush = GraphicsHelper.CreatePathFillBrush(shape.TextBody(), boundsPath);
		Pen pen = GraphicsHelper.CreateLinePen(shape.Outline());
		GraphicsPath centerPath = this.BuildCornerPath(left, top, width, height, 0);
		GraphicsPath leftEndPath = this.BuildCornerPath(left, top, width, height, 1);
		GraphicsPath rightEndPath = this.BuildCornerPath(left, top, width, height, 2);
		GraphicsPath leftFoldPath = this.BuildCornerPath(left, top, width, height, 3);
		GraphicsPath rightFoldPath = this.BuildCornerPath(left, top, width, height, 4);
		// All pieces are filled before any is outlined, so no fill can cover a neighbour's
		// outline.
		if (!shape.TextBody().IsNoFill())
		{
			canvas.FillPath(brush, centerPath);
			canvas.FillPath(brush, leftEndPath);
			canvas.FillPath(brush, rightEndPath);
			canvas.FillPath(brush, leftFoldPath);
			canvas.FillPath(brush, rightFoldPath);
		}
		if (!shape.Outline().IsNoLine())
		{
			canvas.DrawPathSimple(pen, centerPath);
			canvas.DrawPathSimple(pen, leftEndPath);
			canvas.DrawPathSimple(pen, rightEndPath);
			canvas.DrawPathSimple(pen, leftFoldPath);
			canvas.DrawPathSimple(pen, rightFoldPath);
		}
		base.RenderText();
	}

	/// <summary>
	/// part selects the piece: 0 is the centre band, 1 the left end, 2 the right end, 3 the left
	/// fold, and any other value the right fold. Band sizes come from shape.Height() and
	/// shape.Width(), not from the height and width parameters, while positions use the parameters.
	/// </summary>
	public GraphicsPath BuildCornerPath(float left, float top, float width, float height, int part)
	{
		GraphicsPath graphicsPath = new GraphicsPath();
		if (shape.hyperlink != null)
		{
			if (shape.hyperlink.adjustValues.Count > 0)
			{
				this.bandHeight = shape.Height() * Convert.ToSingle(shape.hyperlink.adjustValues[0]) / adjustmentScale;
				// With only one adjust value, the half-width falls back to 50000 while the band
				// height still uses the given value.
				this.bandHalfWidth = shape.Width() / 2f * (shape.hyperlink.adjustValues.Count > 1 ? Convert.ToSingle(shape.hyperlink.adjustValues[1]) : 50000f) / adjustmentScale;
			}
			else
			{
				this.bandHeight = shape.Height() * 16667f / adjustmentScale;
				this.bandHalfWidth = shape.Width() / 2f * 50000f / adjustmentScale;
			}
		}
		else
		{
			this.bandHeight = shape.Height() * 16667f / adjustmentScale;
			this.bandHalfWidth = shape.Width() / 2f * 50000f / adjustmentScale;
		}
		// bandSize always equals bandHeight, since it is height − (height − bandHeight). For
		// example, height 120 and bandHeight 20 give bandTop 100 and bandSize 20, and width 200
		// with bandHalfWidth 80 gives an inset of 20.
		float inset = width / 2f - this.bandHalfWidth;
		float bandTop = height - this.bandHeight;
		float bandSize = height - bandTop;
		if (part == 0)
		{
			// Corner ellipses are 0.0555·width wide and bandSize/2 tall. The straight edges
			// therefore start and end 0.0277·width, half that width, in from the band's sides,
			// where the arcs end. StartFigure keeps the figure along top + bandTop apart from the
			// figure along the top edge and sides, so no line joins them.
			graphicsPath.AddArc(left + inset, top + bandTop, 0.0555f * width, bandSize / 2f, 180f, 90f);
			graphicsPath.AddLine(left + inset + 0.0277f * width, top + bandTop, left + width - 0.0277f * width - inset, top + bandTop);
			graphicsPath.AddArc(left + width - 0.0555f * width - inset, top + bandTop, 0.0555f * width, bandSize / 2f, -90f, 90f);
			graphicsPath.StartFigure();
			graphicsPath.AddLine(left + width - inset, top + height - 3f * bandSize / 4f, left + width - inset, top + bandSize / 4f);
			graphicsPath.AddArc(left + width - 0.0555f * width - inset, top, 0.0555f * width, bandSize / 2f, 0f, -90f);
			graphicsPath.AddLine(left + width - inset - 0.0277f * width, top, left + inset + 0.0277f * width, top);
			graphicsPath.AddArc(left + inset, top, 0.0555f * width, bandSize / 2f, 270f, -90f);
			graphicsPath.AddLine(left + inset, top + bandSize / 4f, left + inset, top + height - 3f * bandSize / 4f);
		}
		else if (part == 1)
		{
			// The outer edge goes from the bottom-left corner to a notch point 0.125·width in,
			// then back to (left, top + bandSize). With height 120 and bandSize 20, the notch
			// point sits at top + 20 + 100/2 = top + 70. CloseFigure joins the last point to the
			// first.
			graphicsPath.AddLine(left, top + bandSize, left + inset, top + bandSize);
			graphicsPath.AddLine(left + inset, top + bandSize, left + inset, top + height - 3f * bandSize / 4f);
			graphicsPath.AddArc(left + inset, top + bandTop, 0.0555f * width, bandSize / 2f, 180f, -90f);
			graphicsPath.AddLine(left + inset + 0.0277f * width, top + height - bandSize / 2f, left + inset + 0.1f * width, top + height - bandSize / 2f);
			graphicsPath.AddArc(left + inset + 0.0722f * width, top + bandTop + bandSize / 2f, 0.0555f * width, bandSize / 2f, 270f, 180f);
			graphicsPath.AddLine(left, top + height, left + 0.125f * width, top + bandSize + bandTop / 2f);
			graphicsPath.AddLine(left + 0.125f * width, top + bandSize + bandTop / 2f, left, top + bandSize);
			graphicsPath.CloseFigure();
		}
		else if (part == 2)
		{
			// This mirrors part 1 about the vertical centre: x offsets are measured back from left
			// + width, and the notch point sits at 0.875·width.
			graphicsPath.AddLine(left + width, top + bandSize, left + width - inset, top + bandSize);
			graphicsPath.AddLine(left + width - inset, top + bandSize, left + width - inset, top + height - 3f * bandSize / 4f);
			graphicsPath.AddArc(left + width - 0.0555f * width - inset, top + bandTop, 0.0555f * width, bandSize / 2f, 0f, 90f);
			graphicsPath.AddArc(left + width - inset - 0.1277f * width, top + bandTop + bandSize / 2f, 0.0555f * width, bandSize / 2f, 270f, -180f);
			graphicsPath.AddLine(left + width, top + height, left + 0.875f * width, top + bandSize + bandTop / 2f);
			graphicsPath.AddLine(left + 0.875f * width, top + bandSize + bandTop / 2f, left + width, top + bandSize);
			graphicsPath.CloseFigure();
		}
		else if (part == 3)
		{
			// Because 0.0722 + 0.0555 = 0.1277, the vertical line at inset + 0.1277·width touches
			// the right side of the second arc's ellipse. No CloseFigure is called, so a fill
			// closes these figures implicitly while the outline stays open.
			graphicsPath.AddArc(left + inset, top + bandTop, 0.0555f * width, bandSize / 2f, 270f, -180f);
			graphicsPath.AddArc(left + inset + 0.0722f * width, top + bandTop + bandSize / 2f, 0.0555f * width, bandSize / 2f, 270f, 90f);
			graphicsPath.StartFigure();
			graphicsPath.AddLine(left + inset + 0.1277f * width, top + height - bandSize / 4f, left + inset + 0.1277f * width, top + bandTop);
			graphicsPath.AddLine(left + inset + 0.1277f * width, top + bandTop, left + inset + 0.0277f * width, top + bandTop);
		}
		else
		{
			// This branch is reached for part 4 and for any value other than 0 to 3.
			graphicsPath.AddArc(left + width - 0.0555f * width - inset, top + bandTop, 0.0555f * width, bandSize / 2f, 270f, 180f);
			graphicsPath.AddArc(left + width - inset - 0.1277f * width, top + bandTop + bandSize / 2f, 0.0555f * width, bandSize / 2f, 270f, -90f);
			graphicsPath.StartFigure();
			graphicsPath.AddLine(left + width - inset - 0.1277f * width, top + height - bandSize / 4f, left + width - inset - 0.1277f * width, top + bandTop);
			graphicsPath.AddLine(left + width - inset - 0.1277f * width, top + bandTop, left + width - inset - 0.0277f * width, top + bandTop);
		}
		return graphicsPath;
	}
}
