/*
 * Sets up the canvas transform for a shape in the constructor, then Draw fills the shape, outlines
 * it and places its text. Shape.auun() picks how the transform is set: either the canvas is turned
 * about the shape's centre by Rotate, or a matrix from CreateRotationMatrix, CreateFlipMatrix or
 * CreateTransformMatrix is applied. Fill and outline both get their geometry from CreatePath,
 * which returns an empty path here, so derived classes supply the real outline. Dispose only
 * records that it ran.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ShapeRenderer3 : IDisposable
{
	protected const float AngleUnitsPerTurn = 21600f;

	protected RenderContext2 Canvas;

	protected bool IsDisposed;

	protected float Left;

	protected float Top;

	protected ShapeStyle Shape;

	protected float Angle;

	protected float OriginLeft;

	protected float OriginTop;

	internal ShapeRenderer3()
	{
	}

	internal ShapeRenderer3(RenderContext2 canvas, float left, float top, ShapeStyle shape)
	{
		Angle = 0f;
		Canvas = canvas;
		Shape = shape;
		Left = left;
		Top = top;
		OriginLeft = Left;
		OriginTop = Top;
		switch (Shape.auun())
		{
		case FormatCode.const_20:
		case FormatCode.const_32:
			{
				// When autj() is at most autt().ayfh(), the canvas is rotated about the centre.
				// Otherwise, when auth() is at most that value, the flip matrix is used. Only when
				// both exceed it is the rotation matrix built.
				if (Shape.autj() <= Shape.autt().ayfh())
				{
					Rotate(Shape.autp());
				}
				else if (Shape.auth() <= Shape.autt().ayfh())
				{
					Canvas.__n6b86b273ff34fce19d6b804e(CreateFlipMatrix(Shape));
				}
				else
				{
					Canvas.__n6b86b273ff34fce19d6b804e(CreateRotationMatrix(Shape));
				}
				break;
			}
		case FormatCode.const_33:
		case FormatCode.const_34:
		case FormatCode.const_35:
		case FormatCode.const_36:
		case FormatCode.const_37:
		case FormatCode.const_38:
		case FormatCode.const_39:
		case FormatCode.const_40:
			{
				Canvas.__n6b86b273ff34fce19d6b804e(CreateTransformMatrix(Shape));
				break;
			}
		case FormatCode.const_53:
			{
				if (Shape.auuj())
				{
					if (Shape.autp() > 0)
					{
						Rotate(Shape.autp());
					}
				}
				else
				{
					// Adds the extra half turn to the drawing only; the stored angle on the
					// shape is left as it is.
					Rotate(Shape.autp() + 180);
				}
				break;
			}
		case FormatCode.const_54:
			{
				// This case is the reverse of the previous one: the half turn is added when auuj()
				// is true, and only a positive angle is applied otherwise.
				if (Shape.auuj())
				{
					Rotate(Shape.autp() + 180);
				}
				else
				{
					if (Shape.autp() > 0)
					{
						Rotate(Shape.autp());
					}
				}
				break;
			}
		default:
			{
				// A zero code turns the canvas by the angle as given, including zero, except that
				// 270 is drawn as a half turn. Any other code with a positive angle uses Rotate
				// only when auso or ausq is set, and the rotation matrix otherwise.
				if (Shape.auun() == 0)
				{
					if (Shape.autp() != 270)
					{
						Rotate(shape.autp());
					}
					else
					{
						Rotate(180);
					}
				}
				else if (Shape.autp() > 0)
				{
					if (Shape.auso || Shape.ausq)
					{
						Rotate(shape.autp());
					}
					else
					{
						Canvas.__n6b86b273ff34fce19d6b804e(CreateRotationMatrix(Shape));
					}
				}
				break;
			}
		}
	}

	internal virtual GraphicsPath CreatePath(RectangleF bounds)
	{
		return new GraphicsPath();
	}

	internal virtual void DrawOutline(RenderContext2 canvas, float x, float y, float width, float height)
	{
		RectangleF rect = new RectangleF(x, y, width, height);
		GraphicsPath path = CreatePath(rect);
		Pen pen = DrawingStyles.CreatePen(Shape.autt());
		SmoothingMode smoothingMode = canvas.__n8527a891e224136950ff32ca();
		// Smoothing is raised only when ayfh() is above 2. The previous mode is read first and put
		// back after the stroke, so later drawing is unaffected.
		if (Shape.autt().ayfh() > 2f)
		{
			canvas.__n5feceb66ffc86f38d952786c(SmoothingMode.AntiAlias);
			canvas.__n5feceb66ffc86f38d952786c(SmoothingMode.HighQuality);
		}
		canvas.__n5feceb66ffc86f38d952786c(pen, path);
		canvas.__n5feceb66ffc86f38d952786c(smoothingMode);
	}

	internal virtual void FillShape(RenderContext2 canvas, float x, float y, float width, float height)
	{
		RectangleF rect = new RectangleF(x, y, width, height);
		GraphicsPath gp = CreatePath(rect);
		Brush brush = DrawingStyles.CreatePathBrush(Shape.auts(), gp);
		SmoothingMode smoothingMode = canvas.__n8527a891e224136950ff32ca();
		if (Shape.autt().ayfh() > 2f)
		{
			canvas.__n5feceb66ffc86f38d952786c(SmoothingMode.AntiAlias);
			canvas.__n5feceb66ffc86f38d952786c(SmoothingMode.HighQuality);
		}
		canvas.__n5feceb66ffc86f38d952786c(brush, gp);
		canvas.__n5feceb66ffc86f38d952786c(smoothingMode);
	}

	/// <summary>
	/// Builds a capsule whose two ends are half circles with the shorter side as diameter; because
	/// both arcs sit in one figure, the straight sides join them. A 100 by 40 box gets 40 by 40
	/// arcs at x offsets 0 and 60, and a square gets a full ellipse. If anything throws, an ellipse
	/// over the bounds is used instead, and the figure is closed either way.
	/// </summary>
	internal GraphicsPath CreateRoundedRectPath(RectangleF bounds)
	{
		GraphicsPath graphicsPath = new GraphicsPath();
		try
		{
			if (bounds.Width > bounds.Height)
			{
				float num = bounds.Height;
				SizeF size = new SizeF(num, num);
				RectangleF rect = new RectangleF(bounds.Location, size);
				graphicsPath.AddArc(rect, 90f, 180f);
				rect.X = bounds.Right - num;
				graphicsPath.AddArc(rect, 270f, 180f);
			}
			else if (bounds.Width >= bounds.Height)
			{
				graphicsPath.AddEllipse(bounds);
			}
			else
			{
				float num2 = bounds.Width;
				SizeF size2 = new SizeF(num2, num2);
				RectangleF rect2 = new RectangleF(bounds.Location, size2);
				graphicsPath.AddArc(rect2, 180f, 180f);
				rect2.Y = bounds.Bottom - num2;
				graphicsPath.AddArc(rect2, 0f, 180f);
			}
		}
		catch
		{
			graphicsPath.AddEllipse(bounds);
		}
		finally
		{
			graphicsPath.CloseFigure();
		}
		return graphicsPath;
	}

	internal virtual void Draw()
	{
		// Text is rendered last, after fill and outline. The size comes from autr(), while the
		// position is Left and Top.
		if (!Shape.auts().xzt())
		{
			FillShape(Canvas, Left, Top, Shape.autr().Width, Shape.autr().Height);
		}
		if (!Shape.autt().ayfa())
		{
			DrawOutline(Canvas, Left, Top, Shape.autr().Width, Shape.autr().Height);
		}
		RenderContent();
	}

	internal virtual void RenderContent()
	{
		Canvas.__n4e07408562bedb8b60ce05c1();
		RectangleF clip = Shape.autr();
		if (!Shape.autt().ayfa())
		{
			// Shrinks the text area by half of the outline's ayfh() on each side, so a value of 4
			// trims 2 from every edge.
			clip.Inflate(-(Shape.autt().ayfh() / 2f), -(Shape.autt().ayfh() / 2f));
		}
		float spacing = DrawingStyles.GetFontSpacing(Shape.autu());
		// Kinds const_7 and const_9 move the area right by the font spacing and keep its width;
		// kind 0 and const_8 shorten it on the right instead.
		if (Shape.autw() == ShapeKind2.const_7 || Shape.autw() == ShapeKind2.const_9)
		{
			clip.X += spacing;
		}
		else if (Shape.autw() == 0 || Shape.autw() == ShapeKind2.const_8)
		{
			clip.Width -= spacing;
		}
		clip.X += (float)Shape.aute().aenp();
		clip.Y += (float)Shape.aute().aenr();
		clip.Width -= (float)Shape.aute().aenq();
		clip.Height -= (float)Shape.aute().aens();
		// A text area shorter than autu().Height is grown to that height around its centre: a 10
		// high area with a 16 high font moves up 3 and becomes 16 high.
		if (clip.Height < Shape.autu().Height)
		{
			float offset = (Shape.autu().Height - clip.Height) / 2f;
			clip = new RectangleF(clip.X, clip.Y - offset, clip.Width, Shape.autu().Height);
		}
		DrawingStyles.DrawTextInRect(Canvas, Shape, clip, Shape.auti(), Shape.autz(), Shape.autu(), Shape.autv(), Shape.autw(), Shape.autx());
	}

	private void Rotate(int angle)
	{
		RectangleF rectangle = new RectangleF(Left, Top, Shape.autr().Width, Shape.autr().Height);
		PointF pointF = new PointF(rectangle.X + rectangle.Width / 2f, rectangle.Y + rectangle.Height / 2f);
		// The centre of the Left/Top rectangle is passed, then the angle, then the negated centre,
		// so the turn is made about that centre.
		Canvas.__n4e07408562bedb8b60ce05c1(pointF.X, pointF.Y);
		Canvas.__n5feceb66ffc86f38d952786c((float)angle);
		Canvas.__n4e07408562bedb8b60ce05c1(-pointF.X, -pointF.Y);
	}

	private Matrix CreateRotationMatrix(ShapeStyle shape)
	{
		Matrix matrix = new Matrix();
		int angle = shape.autp();
		// Angles in [45, 135) or [225, 315) count as quarter turns. For those, the centre is
		// computed with auth and autj swapped, and a shift of half their difference is added. For
		// angle 90 with autk 10, autm 20, auth 100 and autj 40, the centre is (40, 60) and the
		// shift is (-30, 30). Angles below 0, or 360 and above, never count as quarter turns.
		bool quarterTurn = (angle >= 45 && angle < 135) || (angle >= 225 && angle < 315);
		float centerX;
		float centerY;
		if (quarterTurn)
		{
			centerX = shape.autm() + shape.autj() / 2f;
			centerY = shape.autk() + shape.auth() / 2f;
		}
		else
		{
			centerX = shape.autk() + shape.auth() / 2f;
			centerY = shape.autm() + shape.autj() / 2f;
		}
		matrix.RotateAt(angle, new PointF(centerX, centerY));
		if (quarterTurn)
		{
			matrix.Translate(shape.autj() / 2f - shape.auth() / 2f, shape.auth() / 2f - shape.autj() / 2f);
		}
		return matrix;
	}

	internal static Matrix CreateTransformMatrix(ShapeStyle shape)
	{
		int angle = shape.autp();
		bool quarterTurn = (angle >= 45 && angle < 135) || (angle >= 225 && angle < 315);
		float centerX;
		float centerY;
		if (quarterTurn)
		{
			centerX = shape.autm() + shape.autj() / 2f;
			centerY = shape.autk() + shape.auth() / 2f;
		}
		else
		{
			centerX = shape.autk() + shape.auth() / 2f;
			centerY = shape.autm() + shape.autj() / 2f;
		}
		// A true auuk() negates x and adds twice centerX, which mirrors about x = centerX: with
		// centerX at 40, x = 0 maps to 80. auuj() does the same for y.
		Matrix matrix = new Matrix(shape.auuk() ? (-1) : 1, 0f, 0f, shape.auuj() ? (-1) : 1, shape.auuk() ? (centerX * 2f) : 0f, shape.auuj() ? (centerY * 2f) : 0f);
		// When exactly one axis is mirrored the angle is negated, because a single reflection
		// reverses the sense of rotation; two reflections cancel out.
		matrix.RotateAt((shape.auuk() ^ shape.auuj()) ? (-shape.autp()) : shape.autp(), new PointF(centerX, centerY));
		if (quarterTurn)
		{
			matrix.Translate(shape.autj() / 2f - shape.auth() / 2f, shape.auth() / 2f - shape.autj() / 2f);
		}
		return matrix;
	}

	private Matrix CreateFlipMatrix(ShapeStyle shape)
	{
		// Mirrors within a box at the origin of auul() size: a flipped axis maps 0 to that Width
		// or Height.
		Matrix matrix = new Matrix(shape.auuk() ? (-1) : 1, 0f, 0f, shape.auuj() ? (-1) : 1, shape.auuk() ? shape.auul().Width : 0f, shape.auuj() ? shape.auul().Height : 0f);
		return matrix;
	}

	public void Dispose()
	{
		Dispose(true);
		GC.SuppressFinalize(this);
	}

	/// <summary>
	/// Nothing is released here. The flag is set once and stays true, and the finalizer also passes
	/// true.
	/// </summary>
	protected virtual void Dispose(bool disposing)
	{
		if (!IsDisposed)
		{
			IsDisposed = true;
		}
	}

	~ShapeRenderer3()
	{
		Dispose(true);
	}
}
