/*
 * Builds one closed outline with a wavy top edge and a wavy bottom edge, each made of two cubic
 * Beziers. CloseFigure and the line GraphicsPath draws between them join the two edges. The
 * RectangleF overload reads the bounds from AppState and passes them to the four-float builder.
 * That builder takes its two adjustments from AppState.appw.lsm or falls back to defaults.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class WaveBorder : ShapeBase
{

internal WaveBorder(RenderContext3 A_0, float A_1,
 float A_2, ShapeStyle A_3)
      : base(A_0, A_1, A_2, A_3) {
      }

internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF A_0)
{
	float num =  this.AppState.apqn();
	float num2 =  this.AppState.apqo();
	float num3 =  this.AppState.apqk();
	float num4 =  this.AppState.apql();
	return this.__n5feceb66ffc86f38d952786c(num, num2, num3, num4);
}

public GraphicsPath __n5feceb66ffc86f38d952786c(float x, float y, float width, float height)
{
	GraphicsPath path = new GraphicsPath();
	
	// waveHeight sets how far each edge sits inside the rectangle and how large its ripple is.
	// shift slides one edge sideways. Every branch below overwrites both.
	float waveHeight =  0f;
	
	float shift =  0f;
	if (this.AppState.appw != null)
	{
		if (this.AppState.appw.lsm.Count > 0)
		{
			// Adjustments are on a 100000 scale: the first is a fraction of the height and the
			// second a signed fraction of the width. When lsm holds only one entry the shift
			// stays 0.
			waveHeight =  Convert.ToSingle(this.AppState.appw.lsm[0]) * height / 100000f;
			shift =  this.AppState.appw.lsm.Count > 1 ? Convert.ToSingle(this.AppState.appw.lsm[1]) * width / 100000f : 0f;
		}
		else
		{
			// By default waveHeight is 6520/100000 of the height, so a height of 100 gives 6.52,
			// and shift is 0.
			waveHeight =  6520f * height / 100000f;
			shift =  0f * width / 100000f;
		}
	}
	else
	{
		waveHeight =  6520f * height / 100000f;
		shift =  0f * width / 100000f;
	}
	// span is the length of each edge: one runs from x to x + span, the other from x + 2|shift| to
	// x + width. With width 200 and lsm[1] of 10000, shift is 20 and span is 160, so the edges
	// cover 0 to 160 and 40 to 200.
	float span =  width - 2f * Math.Abs(shift);
	// Equal apro() and aprn() with non-negative shift, or unequal with negative shift, offset the
	// bottom edge. The other two combinations offset the top edge.
	if (this.AppState.apro() != this.AppState.aprn())
	{
		if (shift >= 0f)
		{
			// Each half-span Bezier puts both control points at one x, three waveHeights above and
			// three below the edge line, which gives one ripple. Top and bottom are drawn in
			// opposite directions so the joining sides don't cross.
			path.AddBezier(x + width, y + waveHeight, x + 2f * Math.Abs(shift) + 3f * span / 4f, y - 2f * waveHeight, x + 2f * Math.Abs(shift) + 3f * span / 4f, y + 4f * waveHeight, x + 2f * Math.Abs(shift) + span / 2f, y + waveHeight);
			path.AddBezier(x + 2f * Math.Abs(shift) + 1f * span / 2f, y + waveHeight, x + 2f * Math.Abs(shift) + span / 4f, y - 2f * waveHeight, x + 2f * Math.Abs(shift) + span / 4f, y + 4f * waveHeight, x + 2f * Math.Abs(shift), y + waveHeight);
			path.AddBezier(x, y + height - waveHeight, x + span / 4f, y + height + 2f * waveHeight, x + span / 4f, y + height - 4f * waveHeight, x + span / 2f, y + height - waveHeight);
			path.AddBezier(x + span / 2f, y + height - waveHeight, x + 3f * span / 4f, y + height + 2f * waveHeight, x + 3f * span / 4f, y + height - 4f * waveHeight, x + span, y + height - waveHeight);
			path.CloseFigure();
		}
		else
		{
			path.AddBezier(x + span, y + waveHeight, x + 3f * span / 4f, y - 2f * waveHeight, x + 3f * span / 4f, y + 4f * waveHeight, x + span / 2f, y + waveHeight);
			path.AddBezier(x + span / 2f, y + waveHeight, x + span / 4f, y - 2f * waveHeight, x + span / 4f, y + 4f * waveHeight, x, y + waveHeight);
			path.AddBezier(x + 2f * Math.Abs(shift), y + height - waveHeight, x + 2f * Math.Abs(shift) + span / 4f, y + height + 2f * waveHeight, x + 2f * Math.Abs(shift) + span / 4f, y + height - 4f * waveHeight, x + 2f * Math.Abs(shift) + span / 2f, y + height - waveHeight);
			path.AddBezier(x + 2f * Math.Abs(shift) + span / 2f, y + height - waveHeight, x + 2f * Math.Abs(shift) + 3f * span / 4f, y + height + 2f * waveHeight, x + 2f * Math.Abs(shift) + 3f * span / 4f, y + height - 4f * waveHeight, x + width, y + height - waveHeight);
			path.CloseFigure();
		}
	}
	else if (shift >= 0f)
	{
		path.AddBezier(x, y + waveHeight, x + span / 4f, y - 2f * waveHeight, x + 1f * span / 4f, y + 4f * waveHeight, x + span / 2f, y + waveHeight);
		path.AddBezier(x + 1f * span / 2f, y + waveHeight, x + 1f * span / 2f + span / 4f, y - 2f * waveHeight, x + 1f * span / 2f + 1f * span / 4f, y + 4f * waveHeight, x + span, y + waveHeight);
		path.AddBezier(x + width, y + height - waveHeight, x + 2f * Math.Abs(shift) + 3f * span / 4f, y + height + 2f * waveHeight, x + 2f * Math.Abs(shift) + 3f * span / 4f, y + height - 4f * waveHeight, x + 2f * Math.Abs(shift) + span / 2f, y + height - waveHeight);
		path.AddBezier(x + 2f * Math.Abs(shift) + span / 2f, y + height - waveHeight, x + 2f * Math.Abs(shift) + 1f * span / 4f, y + height + 2f * waveHeight, x + 2f * Math.Abs(shift) + 1f * span / 4f, y + height - 4f * waveHeight, x + 2f * Math.Abs(shift), y + height - waveHeight);
		path.CloseFigure();
	}
	else {
		path.AddBezier(x + 2f * Math.Abs(shift), y + waveHeight, x + 2f * Math.Abs(shift) + span / 4f, y - 2f * waveHeight, x + 2f * Math.Abs(shift) + 1f * span / 4f, y + 4f * waveHeight, x + 2f * Math.Abs(shift) + span / 2f, y + waveHeight);
		path.AddBezier(x + 2f * Math.Abs(shift) + 1f * span / 2f, y + waveHeight, x + 2f * Math.Abs(shift) + 1f * span / 2f + span / 4f, y - 2f * waveHeight, x + 2f * Math.Abs(shift) + 1f * span / 2f + 1f * span / 4f, y + 4f * waveHeight, x + width, y + waveHeight);
		path.AddBezier(x + span, y + height - waveHeight, x + 3f * span / 4f, y + height + 2f * waveHeight, x + 3f * span / 4f, y + height - 4f * waveHeight, x + span / 2f, y + height - waveHeight);
		path.AddBezier(x + span / 2f, y + height - waveHeight, x + 1f * span / 4f, y + height + 2f * waveHeight, x + 1f * span / 4f, y + height - 4f * waveHeight, x, y + height - waveHeight);
		path.CloseFigure();
	}
	return path;
}
}
