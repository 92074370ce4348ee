/*
 * Paints a cylinder-like figure, made of a rectangle body whose ends are elliptical arcs, with the
 * cap height taken from an optional adjustment. The fill pass and the outline pass run one after
 * the other with the same geometry, and each can be skipped. The value of arme picks whether the
 * separately drawn cap ellipse sits at the top (1 or 4) or at the bottom (2 or 3). Antialiasing is
 * switched on for the whole method, including base.DrawContent, and the earlier smoothing mode is
 * put back at the end.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Diagnostics.CodeAnalysis;
using System.Security.Cryptography;
using System.Xml.Serialization;
using System.Xml.XPath;
using System.Runtime.CompilerServices;
	internal class CanShape2 : ShapePainter2
	{
		internal CanShape2(RenderContext2 context, float x, float y, ShapeStyle5 style)
		: base(context, x, y, style)
		{
		}
		internal override void __n5feceb66ffc86f38d952786c()
		{
			float left = this.OriginX;
			float top = this.OriginY;
			RectangleF bounds = new RectangleF(left, top, this.hex.arnm().Width, this.hex.arnm().Height);
			// The current mode is kept so it can be restored as the last step, after the content
			// is drawn.
			SmoothingMode previousMode = this.Graphics.__n8527a891e224136950ff32ca();
			this.Graphics.__n5feceb66ffc86f38d952786c(SmoothingMode.AntiAlias);
			GraphicsPath boundsPath = new GraphicsPath();
			boundsPath.AddRectangle(bounds);
			// The brush is built from a path holding only the bounding rectangle.
			Brush brush = LabelLayout3.CreatePathBrush(this.hex.arnn(), boundsPath);
			Pen pen = LabelLayout3.CreatePen(this.hex.arno());
			PointF[] points = new PointF[4];
			float capHeight = 0f;
			// The default cap height is 17% of the height. If armr has at least one mmn entry,
			// that entry scales the smaller side instead. Example: 60 by 100 bounds with mmn[0] =
			// 25000 gives min(60,100)*25000/100000 = 15, and with no entry it gives 17.
			if (this.hex.armr != null)
			{
				capHeight = bounds.Height * 0.17f;
				if (this.hex.armr.mmn.Count > 0)
				{
					capHeight = Math.Min(bounds.Width, bounds.Height) * Convert.ToSingle(this.hex.armr.mmn[0]) / 100000f;
				}
			}
			else
			{
				capHeight = bounds.Height * 0.17f;
			}
			// The fill is skipped when aeha() on the fill settings returns true.
			if (!this.hex.arnn().aeha())
			{
				// A zero cap height falls back to drawing the plain bounds rectangle. A non-zero
				// cap with an arme outside 1 to 4 draws nothing in this pass.
				if (capHeight != 0f)
				{
					if (this.hex.arme == 1 || this.hex.arme == 4)
					{
						RectangleF topCap = new RectangleF(bounds.Location, new SizeF(bounds.Width, capHeight));
						RectangleF arcRect = new RectangleF(bounds.Location, new SizeF(bounds.Width, capHeight));
						// The points sit at the vertical centres of the two cap ellipses. With a
						// height of 100 and a cap of 17, they land at OriginY+8.5 and
						// OriginY+91.5.
						points[0] = new PointF(this.OriginX, capHeight / 2f + this.OriginY);
						points[1] = new PointF(bounds.Width + this.OriginX, capHeight / 2f + this.OriginY);
						points[2] = new PointF(bounds.Width + this.OriginX, capHeight + (bounds.Height - 2f * capHeight) + capHeight / 2f + this.OriginY);
						points[3] = new PointF(this.OriginX, capHeight + (bounds.Height - 2f * capHeight) + capHeight / 2f + this.OriginY);
						this.Graphics.__n5feceb66ffc86f38d952786c(brush, topCap);
						GraphicsPath bodyPath = new GraphicsPath();
						bodyPath.AddArc(arcRect, 0f, 180f);
						bodyPath.AddLine(points[0], points[3]);
						// This equals OriginY + Height - capHeight, which moves the arc rectangle
						// to the bottom edge so the path closes around the body.
						arcRect.Y = capHeight + (bounds.Height - 2f * capHeight + this.OriginY);
						bodyPath.AddArc(arcRect, 180f, -180f);
						bodyPath.AddLine(points[2], points[1]);
						bodyPath.CloseFigure();
						this.Graphics.__n5feceb66ffc86f38d952786c(brush, bodyPath);
					}
					if (this.hex.arme == 2 || this.hex.arme == 3)
					{
						// This is the mirror case: the cap ellipse is drawn at the bottom, and the
						// path runs from the bottom arc up the left side to the top arc.
						RectangleF bottomCap = new RectangleF(left, top + bounds.Height - capHeight, bounds.Width, capHeight);
						RectangleF arcRect = new RectangleF(left, top + bounds.Height - capHeight, bounds.Width, capHeight);
						points[0] = new PointF(this.OriginX, bounds.Height - capHeight / 2f + this.OriginY);
						points[1] = new PointF(bounds.Width + this.OriginX, bounds.Height - capHeight / 2f + this.OriginY);
						points[2] = new PointF(bounds.Width + this.OriginX, capHeight / 2f + this.OriginY);
						points[3] = new PointF(this.OriginX, capHeight / 2f + this.OriginY);
						this.Graphics.__n5feceb66ffc86f38d952786c(brush, bottomCap);
						GraphicsPath bodyPath = new GraphicsPath();
						bodyPath.AddArc(arcRect, 0f, -180f);
						bodyPath.AddLine(points[0], points[3]);
						arcRect.Y = top;
						bodyPath.AddArc(arcRect, 180f, 180f);
						bodyPath.AddLine(points[2], points[1]);
						bodyPath.CloseFigure();
						this.Graphics.__n5feceb66ffc86f38d952786c(brush, bodyPath);
					}
				}
				else
				{
					this.Graphics.__n6b86b273ff34fce19d6b804e(brush, bounds);
				}
			}
			// The outline is skipped when akxz() on the pen settings returns true. Otherwise it
			// repeats the fill geometry as separate ellipse, arc and line strokes.
			if (!this.hex.arno().akxz())
			{
				if (capHeight != 0f)
				{
					if (this.hex.arme == 1 || this.hex.arme == 4)
					{
						RectangleF topCap = new RectangleF(bounds.Location, new SizeF(bounds.Width, capHeight));
						RectangleF arcRect = new RectangleF(bounds.Location, new SizeF(bounds.Width, capHeight));
						points[0] = new PointF(this.OriginX, capHeight / 2f + this.OriginY);
						points[1] = new PointF(bounds.Width + this.OriginX, capHeight / 2f + this.OriginY);
						points[2] = new PointF(bounds.Width + this.OriginX, capHeight + (bounds.Height - 2f * capHeight) + capHeight / 2f + this.OriginY);
						points[3] = new PointF(this.OriginX, capHeight + (bounds.Height - 2f * capHeight) + capHeight / 2f + this.OriginY);
						this.Graphics.__n5feceb66ffc86f38d952786c(pen, topCap);
						this.Graphics.__n5feceb66ffc86f38d952786c(pen, arcRect, 0f, 180f);
						this.Graphics.__n5feceb66ffc86f38d952786c(pen, points[0], points[3]);
						arcRect.Y = capHeight + (bounds.Height - 2f * capHeight + this.OriginY);
						this.Graphics.__n5feceb66ffc86f38d952786c(pen, arcRect, 180f, -180f);
						this.Graphics.__n5feceb66ffc86f38d952786c(pen, points[2], points[1]);
					}
					if (this.hex.arme == 2 || this.hex.arme == 3)
					{
						RectangleF bottomCap = new RectangleF(left, top + bounds.Height - capHeight, bounds.Width, capHeight);
						RectangleF arcRect = new RectangleF(left, top + bounds.Height - capHeight, bounds.Width, capHeight);
						points[0] = new PointF(this.OriginX, bounds.Height - capHeight / 2f + this.OriginY);
						points[1] = new PointF(bounds.Width + this.OriginX, bounds.Height - capHeight / 2f + this.OriginY);
						points[2] = new PointF(bounds.Width + this.OriginX, capHeight / 2f + this.OriginY);
						points[3] = new PointF(this.OriginX, capHeight / 2f + this.OriginY);
						this.Graphics.__n5feceb66ffc86f38d952786c(pen, bottomCap);
						this.Graphics.__n5feceb66ffc86f38d952786c(pen, arcRect, 0f, -180f);
						this.Graphics.__n5feceb66ffc86f38d952786c(pen, points[0], points[3]);
						arcRect.Y = top;
						this.Graphics.__n5feceb66ffc86f38d952786c(pen, arcRect, 180f, 180f);
						this.Graphics.__n5feceb66ffc86f38d952786c(pen, points[2], points[1]);
					}
				}
				else
				{
					// Without a cap, the bounds are cast to int before the rectangle is stroked.
					this.Graphics.__nd4735e3a265e16eee03f5971(pen, (int)left, (int)top, (int)bounds.Width, (int)bounds.Height);
				}
			}
			// The content is drawn while antialiasing is still on, and only afterwards is the
			// saved mode restored.
			base.DrawContent();
			this.Graphics.__n5feceb66ffc86f38d952786c(previousMode);
		}
	}
