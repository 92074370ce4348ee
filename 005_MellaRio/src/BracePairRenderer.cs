/*
 * Paints a brace-shaped outline inside the shape's box: two vertical runs along X + width/2 joined
 * by quarter-ellipse arcs, with the two ends curling toward one side and a middle point toward the
 * other. The current smoothing mode is saved and set to AntiAlias before drawing, and is put back
 * only after base.DrawContent() has run, so anything that call paints is antialiased too. Fill and
 * stroke are separate passes: the fill uses one closed GraphicsPath, while the stroke draws the
 * same arcs and lines one by one.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class BracePairRenderer : ShapePainter2
{
	internal BracePairRenderer(RenderContext2 context, float x, float y, ShapeStyle5 style) : base(context, x, y, style)
	{
	}
	internal override void __n5feceb66ffc86f38d952786c()
	{
		float X = OffsetX;
		float Y = OffsetY;
		float width = hex.arnm().Width;
		float height = hex.arnm().Height;
		SmoothingMode smoothingMode = Graphics.__n8527a891e224136950ff32ca();
		Graphics.__n5feceb66ffc86f38d952786c(SmoothingMode.AntiAlias);
		Pen pen = LabelLayout3.CreatePen(hex.arno());
		float num;
		float num2;
		// num is the vertical radius of each arc (every arc box is 2 * num tall) and num2 is the
		// distance from Y to the middle point. With no values and height 100, num ≈ 2.86 and num2
		// = 50, so the upper vertical run goes from Y + 2.86 to Y + 47.14.
		if (hex.armr != null && hex.armr.mmn.Count > 0)
		{
			num = height * Convert.ToSingle(hex.armr.mmn[0]) / 209999.98f;
			// With only one value, num2 falls back to half the height, the same as the no-value
			// case.
			num2 = hex.armr.mmn.Count > 1 ? height * Convert.ToSingle(hex.armr.mmn[1]) / 100000f : 3f * height / 6f;
		}
		else
		{
			num = height / 35f;
			num2 = 3f * height / 6f;
		}
		// In cases 1 and 2 the middle point sits at X + width and the ends sit at X. Cases 3 and 4
		// mirror this, with the middle point at X and the ends at X + width. Any other value draws
		// nothing, but base.DrawContent() still runs.
		switch (hex.arme)
		{
		case 1:
		case 2:
			// The fill runs only when hex.arnn().aeha() is false, and the stroke runs only when
			// hex.arno().akxz() is false, so each pass can be skipped on its own.
			if (!hex.arnn().aeha())
			{
				GraphicsPath graphicsPath = new GraphicsPath();
				graphicsPath.AddArc(X - width / 2f, Y, width, 2f * num, 270f, 90f);
				graphicsPath.AddLine(X + width / 2f, Y + num, X + width / 2f, Y + num2 - num);
				graphicsPath.AddArc(X + width / 2f, Y + num2 - 2f * num, width, 2f * num, 180f, -90f);
				graphicsPath.AddArc(X + width / 2f, Y + num2, width, 2f * num, 270f, -90f);
				graphicsPath.AddLine(X + width / 2f, Y + num2 + num, X + width / 2f, Y + height - num);
				graphicsPath.AddArc(X - width / 2f, Y + height - 2f * num, width, 2f * num, 0f, 90f);
				// CloseFigure joins the bottom end back to the top end with a straight line at x =
				// X, so the fill covers the area between the brace and that line.
				graphicsPath.CloseFigure();
				Brush brush = LabelLayout3.CreatePathBrush(hex.arnn(), graphicsPath);
				Graphics.__n5feceb66ffc86f38d952786c(brush, graphicsPath);
			}
			if (!hex.arno().akxz())
			{
				// The stroke repeats the path's four arcs and two lines but leaves out the closing
				// edge, so no line is drawn at x = X.
				Graphics.__n5feceb66ffc86f38d952786c(pen, X - width / 2f, Y, width, 2f * num, 270f, 90f);
				Graphics.__n5feceb66ffc86f38d952786c(pen, X + width / 2f, Y + num2 - 2f * num, width, 2f * num, 180f, -90f);
				Graphics.__n5feceb66ffc86f38d952786c(pen, X + width / 2f, Y + num2, width, 2f * num, 270f, -90f);
				Graphics.__n5feceb66ffc86f38d952786c(pen, X - width / 2f, Y + height - 2f * num, width, 2f * num, 0f, 90f);
				Graphics.__n6b86b273ff34fce19d6b804e(pen, X + width / 2f, Y + num, X + width / 2f, Y + num2 - num);
				Graphics.__n6b86b273ff34fce19d6b804e(pen, X + width / 2f, Y + num2 + num, X + width / 2f, Y + height - num);
			}
			break;
		case 3:
		case 4:
			if (!hex.arnn().aeha())
			{
				GraphicsPath graphicsPath2 = new GraphicsPath();
				graphicsPath2.AddArc(X + width / 2f, Y, width, 2f * num, 270f, -90f);
				graphicsPath2.AddLine(X + width / 2f, Y + num, X + width / 2f, Y + num2 - num);
				graphicsPath2.AddArc(X - width / 2f, Y + num2 - 2f * num, width, 2f * num, 0f, 90f);
				graphicsPath2.AddArc(X - width / 2f, Y + num2, width, 2f * num, 270f, 90f);
				graphicsPath2.AddLine(X + width / 2f, Y + num2 + num, X + width / 2f, Y + height - num);
				graphicsPath2.AddArc(X + width / 2f, Y + height - 2f * num, width, 2f * num, 180f, -90f);
				// Here the closing edge runs at x = X + width, on the side where the ends sit.
				graphicsPath2.CloseFigure();
				Brush brush2 = LabelLayout3.CreatePathBrush(hex.arnn(), graphicsPath2);
				Graphics.__n5feceb66ffc86f38d952786c(brush2, graphicsPath2);
			}
			if (!hex.arno().akxz())
			{
				Graphics.__n5feceb66ffc86f38d952786c(pen, X + width / 2f, Y, width, 2f * num, 270f, -90f);
				Graphics.__n5feceb66ffc86f38d952786c(pen, X - width / 2f, Y + num2 - 2f * num, width, 2f * num, 0f, 90f);
				Graphics.__n5feceb66ffc86f38d952786c(pen, X - width / 2f, Y + num2, width, 2f * num, 270f, 90f);
				Graphics.__n5feceb66ffc86f38d952786c(pen, X + width / 2f, Y + height - 2f * num, width, 2f * num, 180f, -90f);
				Graphics.__n6b86b273ff34fce19d6b804e(pen, X + width / 2f, Y + num, X + width / 2f, Y + num2 - num);
				Graphics.__n6b86b273ff34fce19d6b804e(pen, X + width / 2f, Y + num2 + num, X + width / 2f, Y + height - num);
			}
			break;
		}
		base.DrawContent();
		// Puts back the smoothing mode that was saved before drawing.
		Graphics.__n5feceb66ffc86f38d952786c(smoothingMode);
	}
}
