/*
 * Sets up the canvas transform for one shape, then fills it, outlines it and lays out its content
 * box. The constructor picks a transform by the shape's kind from ShapeKind3. It either turns the
 * canvas about the box centre or applies a matrix from CreateFlipMatrix, CreateRotationMatrix or
 * CreateShapeMatrix. Render fills first and outlines second, and both use the same geometry from
 * the virtual CreatePath, which returns an empty path here. RenderContent then shrinks the shape's
 * box and hands it to BrushFactory2. Disposal only sets a flag.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Security;

internal partial class ShapeRenderer6 : IDisposable
{
	protected const float FullCircleUnits = 21600f;

	protected RenderContext2 Canvas;

	protected bool Disposed;

	protected float Left;

	protected float Top;

	protected ShapeStyle Shape;

	protected float Offset;

	protected float OriginX;

	protected float OriginY;

	internal ShapeRenderer6()
	{
	}

	/// <summary>
	/// A_1 and A_2 become Left/Top and also OriginX/OriginY, and the canvas transform is applied
	/// here, so it is in place before Render runs.
	/// </summary>
	internal ShapeRenderer6(RenderContext2 A_0, float A_1, float A_2, ShapeStyle A_3)
	{
		Offset = 0f;
		Canvas = A_0;
		Shape = A_3;
		Left = A_1;
		Top = A_2;
		OriginX = Left;
		OriginY = Top;
		switch (Shape.ᜩ())
		{
		case ShapeKind3.ᜀ:
			// For this kind an angle of 270 is replaced by 180, and any other angle is used
			// unchanged.
			if (Shape.ᜠ() == 270)
			{
				RotateAroundCenter(180);
			}
			else
			{
				RotateAroundCenter(A_3.ᜠ());
			}
			break;
		case (ShapeKind3)20:
		case ShapeKind3.ᜟ:
			// Checks uwo() first, then ᜏ(), against ᜇ().ᜃ(): if uwo() is at most that value the
			// canvas turns about the centre, otherwise ᜏ() chooses between the flip matrix and the
			// rotation matrix.
			if (Shape.uwo() <= Shape.ᜇ().ᜃ())
			{
				RotateAroundCenter(Shape.ᜠ());
			}
			else if (Shape.ᜏ() <= Shape.ᜇ().ᜃ())
			{
				Canvas.ᜁ(CreateFlipMatrix(Shape));
			}
			else
			{
				Canvas.ᜁ(CreateRotationMatrix(Shape));
			}
			break;
		case ShapeKind3.ᜠ:
		case ShapeKind3.ᜡ:
		case ShapeKind3.ᜢ:
		case ShapeKind3.ᜣ:
		case ShapeKind3.ᜤ:
		case ShapeKind3.ᜥ:
		case ShapeKind3.ᜦ:
		case ShapeKind3.ᜧ:
			// These eight kinds get the combined mirror and rotation matrix.
			Canvas.ᜁ(CreateShapeMatrix(Shape));
			break;
		case (ShapeKind3)53:
			// Kind 53 turns only by a positive angle when ᜑ() is true, and adds 180 otherwise.
			if (Shape.ᜑ())
			{
				if (Shape.ᜠ() > 0)
				{
					RotateAroundCenter(Shape.ᜠ());
				}
			}
			else
			{
				ShapeStyle shapeStyle = Shape;
				// The canvas is turned a further 180 without changing the shape's stored rotation.
				RotateAroundCenter(shapeStyle.ᜠ() + 180);
			}
			break;
		case (ShapeKind3)54:
			// Kind 54 is the reverse of kind 53: ᜑ() being true is the case that adds 180.
			if (Shape.ᜑ())
			{
				ShapeStyle shapeStyle = Shape;
				RotateAroundCenter(shapeStyle.ᜠ() + 180);
			}
			else if (Shape.ᜠ() > 0)
			{
				RotateAroundCenter(Shape.ᜠ());
			}
			break;
		default:
			// A zero or negative angle leaves the canvas untransformed.
			if (Shape.ᜠ() > 0)
			{
				if (Shape.uwi || Shape.uwk)
				{
					RotateAroundCenter(A_3.ᜠ());
				}
				else
				{
					Canvas.ᜁ(CreateRotationMatrix(Shape));
				}
			}
			break;
		}
	}

	internal virtual GraphicsPath CreatePath(RectangleF A_0)
	{
		return new GraphicsPath();
	}

	internal virtual void DrawOutline(RenderContext2 A_0, float A_1, float A_2, float A_3, float A_4)
	{
		RectangleF rect = new RectangleF(A_1, A_2, A_3, A_4);
		GraphicsPath path = CreatePath(rect);
		Pen pen = BrushFactory2.ᜀ(Shape.ᜇ());
		SmoothingMode smoothingMode = A_0.__n01485efd6a05ab365aec7ee8();
		// Only widths above 2 change the smoothing mode. The mode saved above is restored after
		// drawing so the change does not carry into later drawing.
		if (Shape.ᜇ().ᜃ() > 2f)
		{
			A_0.ᜀ(SmoothingMode.AntiAlias);
			A_0.ᜀ(SmoothingMode.HighQuality);
		}
		A_0.ᜀ(pen, path);
		A_0.ᜀ(smoothingMode);
	}

	internal virtual void FillShape(RenderContext2 A_0, float A_1, float A_2, float A_3, float A_4)
	{
		RectangleF rect = new RectangleF(A_1, A_2, A_3, A_4);
		GraphicsPath path = CreatePath(rect);
		// The brush factory gets the path as well as the fill style.
		Brush brush = BrushFactory2.ᜀ(Shape.ᜧ(), path);
		SmoothingMode smoothingMode = A_0.__n01485efd6a05ab365aec7ee8();
		if (Shape.ᜇ().ᜃ() > 2f)
		{
			A_0.ᜀ(SmoothingMode.AntiAlias);
			A_0.ᜀ(SmoothingMode.HighQuality);
		}
		A_0.ᜀ(brush, path);
		A_0.ᜀ(smoothingMode);
	}

	/// <summary>
	/// Builds a stadium shape whose shorter side sets the diameter of two half-circle end caps, and
	/// the path joins the arcs with straight edges. Example: a 100x40 rectangle gives 40x40 arcs,
	/// the left one at X and the right one at Right-40=60 from the left.
	/// </summary>
	internal GraphicsPath CreateRoundedPath(RectangleF A_0)
	{
		GraphicsPath graphicsPath = new GraphicsPath();
		try
		{
			if (A_0.Width > A_0.Height)
			{
				float height = A_0.Height;
				SizeF size = new SizeF(height, height);
				RectangleF rect = new RectangleF(A_0.Location, size);
				graphicsPath.AddArc(rect, 90f, 180f);
				rect.X = A_0.Right - height;
				graphicsPath.AddArc(rect, 270f, 180f);
			}
			else if (A_0.Width < A_0.Height)
			{
				float width = A_0.Width;
				SizeF size = new SizeF(width, width);
				RectangleF rect = new RectangleF(A_0.Location, size);
				graphicsPath.AddArc(rect, 180f, 180f);
				rect.Y = A_0.Bottom - width;
				graphicsPath.AddArc(rect, 0f, 180f);
			}
			else
			{
				// With equal sides the result is a circle.
				graphicsPath.AddEllipse(A_0);
			}
		}
		catch (Exception)
		{
			// If anything above throws, the shape falls back to an ellipse filling the whole
			// rectangle.
			graphicsPath.AddEllipse(A_0);
		}
		finally
		{
			// The figure is closed in every case, including after the fallback.
			graphicsPath.CloseFigure();
		}
		return graphicsPath;
	}

	internal virtual void Render()
	{
		// The size comes from ᜊ() and the position from Left/Top. The fill is drawn before the
		// outline, so the outline lies on top.
		if (!Shape.ᜧ().ᜁ())
		{
			FillShape(Canvas, Left, Top, Shape.ᜊ().Width, Shape.ᜊ().Height);
		}
		if (!Shape.ᜇ().ᜊ())
		{
			DrawOutline(Canvas, Left, Top, Shape.ᜊ().Width, Shape.ᜊ().Height);
		}
		RenderContent();
	}

	internal virtual void RenderContent()
	{
		Canvas.ᜃ();
		RectangleF rectangleF = Shape.ᜊ();
		if (!Shape.ᜇ().ᜊ())
		{
			// Insets by half the outline width on each side. Example: width 4 makes a 100-wide box
			// 96 wide.
			rectangleF.Inflate((0f - Shape.ᜇ().ᜃ()) / 2f, (0f - Shape.ᜇ().ᜃ()) / 2f);
		}
		float num = BrushFactory2.ᜀ(Shape.ᜡ());
		// Kinds ᜇ/ᜉ move X right by num and keep the width. Kinds 0/ᜈ shorten the width by num.
		// Any other kind is left unchanged.
		if (Shape.uwp() == TokenKind7.ᜇ || Shape.uwp() == TokenKind7.ᜉ)
		{
			rectangleF.X += num;
		}
		else if (Shape.uwp() == 0 || Shape.uwp() == TokenKind7.ᜈ)
		{
			rectangleF.Width -= num;
		}
		// X and Y move by the first two ᜄ() values, and Width and Height shrink by the other two.
		rectangleF.X += (float)Shape.ᜄ().ᜂ();
		rectangleF.Y += (float)Shape.ᜄ().ᜀ();
		rectangleF.Width -= (float)Shape.ᜄ().ᜁ();
		rectangleF.Height -= (float)Shape.ᜄ().ᜃ();
		// A box shorter than ᜡ().Height grows to that height while keeping its vertical centre.
		// Example: height 10 needing 16 moves Y up by 3.
		if (rectangleF.Height < Shape.ᜡ().Height)
		{
			rectangleF = new RectangleF(rectangleF.X, rectangleF.Y - (Shape.ᜡ().Height - rectangleF.Height) / 2f, rectangleF.Width, Shape.ᜡ().Height);
		}
		BrushFactory2.ᜀ(Canvas, Shape, rectangleF, Shape.ᜍ(), Shape.uws(), Shape.ᜡ(), Shape.ᜋ(), Shape.uwp(), Shape.uwq());
	}

	/// <summary>
	/// Translates to the box centre, rotates, then translates back, so the turn pivots at the
	/// centre. Example: Left 10, Top 20 and a 100x40 size pivot at (60,40).
	/// </summary>
	private void RotateAroundCenter(int A_0)
	{
		RectangleF rectangleF = new RectangleF(Left, Top, Shape.ᜊ().Width, Shape.ᜊ().Height);
		PointF point = new PointF(rectangleF.X + rectangleF.Width / 2f, rectangleF.Y + rectangleF.Height / 2f);
		Canvas.ᜃ(point.X, point.Y);
		Canvas.ᜀ(A_0);
		Canvas.ᜃ(0f - point.X, 0f - point.Y);
	}

	private Matrix CreateRotationMatrix(ShapeStyle A_0)
	{
		Matrix matrix = new Matrix();
		int num = A_0.ᜠ();
		// For angles in [45,135) or [225,315) the shape lies sideways, so the pivot's x and y
		// sources swap.
		bool flag = (num >= 45 && num < 135) || (num >= 225 && num < 315);
		float x;
		float y;
		if (flag)
		{
			x = A_0.ᜦ() + A_0.uwo() / 2f;
			y = A_0.ᜆ() + A_0.ᜏ() / 2f;
		}
		else
		{
			x = A_0.ᜆ() + A_0.ᜏ() / 2f;
			y = A_0.ᜦ() + A_0.uwo() / 2f;
		}
		matrix.RotateAt(num, new PointF(x, y));
		if (flag)
		{
			// Matrix.Translate prepends by default, so this shift applies before the rotation.
			// Example: uwo() 100 and ᜏ() 40 give (30,-30).
			matrix.Translate(A_0.uwo() / 2f - A_0.ᜏ() / 2f, A_0.ᜏ() / 2f - A_0.uwo() / 2f);
		}
		return matrix;
	}

	internal static Matrix CreateShapeMatrix(ShapeStyle A_0)
	{
		bool flag = (A_0.ᜠ() >= 45 && A_0.ᜠ() < 135) || (A_0.ᜠ() >= 225 && A_0.ᜠ() < 315);
		float num;
		float num2;
		if (flag)
		{
			num = A_0.ᜦ() + A_0.uwo() / 2f;
			num2 = A_0.ᜆ() + A_0.ᜏ() / 2f;
		}
		else
		{
			num = A_0.ᜆ() + A_0.ᜏ() / 2f;
			num2 = A_0.ᜦ() + A_0.uwo() / 2f;
		}
		// A -1 on the diagonal mirrors an axis, and the 2*centre offset maps x to 2c-x, reflecting
		// about the pivot. The angle is negated when exactly one axis is mirrored.
		Matrix matrix = new Matrix(A_0.ᜢ() ? (-1) : 1, 0f, 0f, A_0.ᜑ() ? (-1) : 1, A_0.ᜢ() ? (num * 2f) : 0f, A_0.ᜑ() ? (num2 * 2f) : 0f);
		matrix.RotateAt((A_0.ᜢ() ^ A_0.ᜑ()) ? (-A_0.ᜠ()) : A_0.ᜠ(), new PointF(num, num2));
		if (flag)
		{
			matrix.Translate(A_0.uwo() / 2f - A_0.ᜏ() / 2f, A_0.ᜏ() / 2f - A_0.uwo() / 2f);
		}
		return matrix;
	}

	/// <summary>
	/// Mirrors within uwy()'s size: x becomes width-x, so the range 0..width maps onto width..0.
	/// </summary>
	private Matrix CreateFlipMatrix(ShapeStyle A_0)
	{
		float num = A_0.ᜢ() ? (-1) : 1;
		float num2 = 0f;
		float num3 = 0f;
		float num4 = A_0.ᜑ() ? (-1) : 1;
		float num5 = A_0.ᜢ() ? A_0.uwy().Width : 0f;
		float num6 = A_0.ᜑ() ? A_0.uwy().Height : 0f;
		return new Matrix(num, num2, num3, num4, num5, num6);
	}

	public void Dispose()
	{
		Dispose2(true);
		GC.SuppressFinalize(this);
	}

	/// <summary>
	/// Only sets the flag, so repeated calls and the finaliser's call have no further effect.
	/// </summary>
	protected virtual void Dispose2(bool A_0)
	{
		if (!Disposed)
		{
			Disposed = true;
		}
	}

	~ShapeRenderer6()
	{
		Dispose2(true);
	}
}
