/*
 * Draws a beveled rectangle at originalLeft/originalTop with the transform's width and height, as
 * five quadrilaterals: four trapezoid faces around the border and an inner rectangle inset by a
 * bevel ratio of the size. The ratio is the first adjustment value divided by 100000, or 0.14 when
 * there is none. All five faces are first filled with one brush and then outlined with one pen,
 * each pass only when its check returns false. base.DrawText runs last so text sits on top.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class BevelShape : ShapeBase2
	{
		internal BevelShape(RenderContext2 context, float left, float top, spr័ shape)
			: base(context, left, top, shape)
		{
		}

		internal override void Draw()
		{
			canvas.__n01485efd6a05ab365aec7ee8();
			// Anti-aliasing smooths the slanted inner edges where the faces meet.
			canvas.ᜀ(SmoothingMode.AntiAlias);
			float left = originalLeft;
			float top = originalTop;
			float width = transform.ᜏ().Width;
			float height = transform.ᜏ().Height;
			float bevelRatio = 0f;
			RectangleF rect = new RectangleF(left, top, width, height);
			GraphicsPath graphicsPath = new GraphicsPath();
			graphicsPath.AddRectangle(rect);
			// The brush is created once from the whole rectangle's path and reused for every face.
			Brush fillBrush = BrushFactory3.ᜀ(transform.ᜮ(), graphicsPath);
			Pen outlinePen = BrushFactory3.ᜀ(transform.ᜊ());
			if (transform.tnk != null && transform.tnk.ᜀ.Count > 0)
			{
				// For example 25000 gives 0.25; with a width of 200 the inner rectangle runs from
				// left + 50 to left + 150.
				bevelRatio = Convert.ToSingle(transform.tnk.ᜀ[0]) / 100000f;
			}
			else
			{
				bevelRatio = 0.14f;
			}
			// Each face lists its outer edge first, then the matching inner edge in reverse, so
			// the four points trace the trapezoid without crossing.
			PointF[] topFace = new PointF[4]
			{
				new PointF(left, top),
				new PointF(left + width, top),
				new PointF(left + (1f - bevelRatio) * width, top + bevelRatio * height),
				new PointF(left + bevelRatio * width, top + bevelRatio * height)
			};
			PointF[] rightFace = new PointF[4]
			{
				new PointF(left + width, top),
				new PointF(left + width, top + height),
				new PointF(left + (1f - bevelRatio) * width, top + (1f - bevelRatio) * height),
				new PointF(left + (1f - bevelRatio) * width, top + bevelRatio * height)
			};
			PointF[] bottomFace = new PointF[4]
			{
				new PointF(left + width, top + height),
				new PointF(left, top + height),
				new PointF(left + bevelRatio * width, top + (1f - bevelRatio) * height),
				new PointF(left + (1f - bevelRatio) * width, top + (1f - bevelRatio) * height)
			};
			PointF[] leftFace = new PointF[4]
			{
				new PointF(left, top + height),
				new PointF(left, top),
				new PointF(left + bevelRatio * width, top + bevelRatio * height),
				new PointF(left + bevelRatio * width, top + (1f - bevelRatio) * height)
			};
			PointF[] centerFace = new PointF[4]
			{
				new PointF(left + bevelRatio * width, top + bevelRatio * height),
				new PointF(left + (1f - bevelRatio) * width, top + bevelRatio * height),
				new PointF(left + (1f - bevelRatio) * width, top + (1f - bevelRatio) * height),
				new PointF(left + bevelRatio * width, top + (1f - bevelRatio) * height)
			};
			if (!transform.ᜮ().ᜂ())
			{
				canvas.ᜁ(fillBrush, topFace);
				canvas.ᜁ(fillBrush, rightFace);
				canvas.ᜁ(fillBrush, bottomFace);
				canvas.ᜁ(fillBrush, leftFace);
				canvas.ᜁ(fillBrush, centerFace);
			}
			if (!transform.ᜊ().ᜊ())
			{
				canvas.ᜆ(outlinePen, topFace);
				canvas.ᜆ(outlinePen, rightFace);
				canvas.ᜆ(outlinePen, bottomFace);
				canvas.ᜆ(outlinePen, leftFace);
				canvas.ᜆ(outlinePen, centerFace);
			}
			base.DrawText();
		}
	}
