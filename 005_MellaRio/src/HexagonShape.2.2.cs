/*
 * Builds a hexagon outline with flat top and bottom edges and left and right vertices at mid
 * height, then lays out text between the slanted sides. CreateOutline stores the side inset in a
 * field that DrawText reads, so text placement depends on the last outline built.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;

internal class HexagonShape : ShapeBase2
	{
		private float sideInset;

		internal HexagonShape(RenderContext2 context, float left, float top, spr័ shape)
			: base(context, left, top, shape)
		{
		}

		internal override GraphicsPath CreateOutline(RectangleF bounds)
		{
			GraphicsPath graphicsPath = new GraphicsPath();
			if (transform.tnk != null && transform.tnk.ᜀ.Count > 0)
			{
				// The inset scales with the shorter side: bounds of 200 by 100 with a value of
				// 25000 give 100 * 25000 / 100000 = 25.
				sideInset = Math.Min(bounds.Width, bounds.Height) * Convert.ToSingle(transform.tnk.ᜀ[0]) / 100000f;
			}
			else
			{
				sideInset = Math.Min(bounds.Width, bounds.Height) * 0.24f;
			}
			// An inset of zero or less falls back to the plain bounds rectangle.
			if (sideInset <= 0f)
			{
				graphicsPath.AddRectangle(bounds);
				graphicsPath.CloseFigure();
				return graphicsPath;
			}
			PointF[] points = new PointF[6];
			points[0] = new PointF(sideInset + originalLeft, originalTop);
			points[1] = new PointF(bounds.Width - sideInset + originalLeft, originalTop);
			points[2] = new PointF(bounds.Width + originalLeft, bounds.Height / 2f + originalTop);
			points[3] = new PointF(bounds.Width - sideInset + originalLeft, bounds.Height + originalTop);
			points[4] = new PointF(sideInset + originalLeft, bounds.Height + originalTop);
			points[5] = new PointF(originalLeft, bounds.Height / 2f + originalTop);
			graphicsPath.AddLine(points[0], points[1]);
			graphicsPath.AddLine(points[1], points[2]);
			graphicsPath.AddLine(points[2], points[3]);
			graphicsPath.AddLine(points[3], points[4]);
			graphicsPath.AddLine(points[4], points[5]);
			graphicsPath.AddLine(points[5], points[0]);
			graphicsPath.CloseFigure();
			return graphicsPath;
		}

		internal override void DrawText()
		{
			RectangleF textArea = transform.ᜏ();
			float num = 0f;
			if (!transform.ᜊ().ᜊ())
			{
				textArea.Inflate((0f - transform.ᜊ().ᜃ()) / 2f, (0f - transform.ᜊ().ᜃ()) / 2f);
			}
			num = BrushFactory3.ᜀ(transform.ᜨ());
			if (transform.tno() == sprᡀ.ᜇ || transform.tno() == sprᡀ.ᜉ)
			{
				textArea.X += num;
			}
			else if (transform.tno() == sprᡀ.ᜀ || transform.tno() == sprᡀ.ᜈ)
			{
				textArea.Width -= num;
			}
			// Shifting right by sideInset and narrowing by twice that keeps text off both slanted
			// edges.
			textArea.X += (float)transform.ᜅ().ᜂ() + sideInset;
			textArea.Y += (float)transform.ᜅ().ᜀ();
			textArea.Width -= sideInset * 2f;
			// Too short an area is grown to ᜨ().Height around the same center: a height of 20
			// against 30 moves Y up by 5.
			if (textArea.Height < (float)transform.ᜨ().Height)
			{
				float num2 = ((float)transform.ᜨ().Height - textArea.Height) / 2f;
				textArea = new RectangleF(textArea.X, textArea.Y - num2, textArea.Width, transform.ᜨ().Height);
			}
			BrushFactory3.ᜀ(canvas, transform, textArea, transform.tns(), transform.tnq(), transform.ᜨ(), transform.ᜐ(), transform.tno(), transform.ᜢ());
		}
	}
