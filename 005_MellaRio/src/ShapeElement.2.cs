/*
 * Draws one styled shape onto a shared render context. The constructor picks a rotation or flip
 * transform from the shape type, rotation angle and flip flags, and installs it on the context.
 * Render then fills the outline, strokes the border and lays out rotated text inside the bounds.
 * Subclasses supply the geometry through CreateOutline; the base version returns an empty path.
 * Because construction changes the context's transform, and for brackets the style's stored
 * rotation, the constructor must run before Render.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ShapeElement : IDisposable
{
	protected const float MaxExtent = 100000f;

	protected RenderContext graphics;

	protected bool disposed;

	/// <summary>
	/// Top-left corner where the shape is drawn. Render subtracts the callout offset from it in
	/// place.
	/// </summary>
	protected float positionX;

	protected float positionY;

	protected ShapeStyle3 element;

	protected float rotationOffset;

	/// <summary>
	/// Keeps the position passed to the constructor, so it is unaffected by the offset Render
	/// applies later.
	/// </summary>
	protected float originX;

	protected float originY;

	internal ShapeElement()
	{
	}

	internal ShapeElement(RenderContext graphics, float x, float y, ShapeStyle3 element)
	{
		rotationOffset = 0f;
		this.graphics = graphics;
		this.element = element;
		positionX = x;
		positionY = y;
		originX = positionX;
		originY = positionY;
		// A rotation of zero or less leaves the context transform untouched in the rectangle,
		// bracket and default branches. Callouts always get the matrix from BuildRotationMatrix,
		// so their flips apply even at angle zero.
		switch (this.element.GetShapeType())
		{
		case ElementIndex.RoundRectangle:
		case ElementIndex.Rectangle:
			if (this.element.GetRotation() > 0 && (this.element.FixedRotation || this.element.FixedFrame))
			{
				ApplyRotation(this.element.GetRotation());
			}
			break;
		case ElementIndex.LineCallout1:
		case ElementIndex.LineCallout2:
		case ElementIndex.LineCallout3:
		case ElementIndex.LineCallout4:
		case ElementIndex.LineCallout1BorderAndAccentBar:
		case ElementIndex.LineCallout2BorderAndAccentBar:
		case ElementIndex.LineCallout3BorderAndAccentBar:
		case ElementIndex.LineCallout4BorderAndAccentBar:
			this.graphics.SetTransform(BuildRotationMatrix(this.element));
			break;
		// When a left bracket is not flipped vertically, 180 is added to the style's stored
		// rotation before rotating. The style object itself is changed, so anything that reads
		// GetRotation afterwards sees the new angle. A right bracket does the same only when it is
		// flipped vertically.
		case ElementIndex.LeftBracket:
			if (this.element.IsFlippedVertically())
			{
				if (this.element.GetRotation() > 0)
				{
					ApplyRotation(this.element.GetRotation());
				}
			}
			else
			{
				this.element.SetRotation(this.element.GetRotation() + 180);
				ApplyRotation(this.element.GetRotation());
			}
			break;
		case ElementIndex.RightBracket:
			if (this.element.IsFlippedVertically())
			{
				this.element.SetRotation(this.element.GetRotation() + 180);
				ApplyRotation(this.element.GetRotation());
			}
			else if (this.element.GetRotation() > 0)
			{
				ApplyRotation(this.element.GetRotation());
			}
			break;
		default:
			if (this.element.GetRotation() > 0)
			{
				if (this.element.FixedRotation || this.element.FixedFrame)
				{
					ApplyRotation(this.element.GetRotation());
				}
				else
				{
					this.graphics.SetTransform(CreateRotationMatrix(this.element));
				}
			}
			break;
		}
	}

	private Matrix CreateRotationMatrix(ShapeStyle3 style)
	{
		Matrix matrix = new Matrix();
		int angle = style.GetRotation();
		// Angles from 45 up to but not including 135, and from 225 up to but not including 315,
		// count as quarter turns. For example, 90 and 270 qualify, while 30 and 180 do not.
		bool quarterTurn = (angle >= 45 && angle < 135) || (angle >= 225 && angle < 315);
		float centerX;
		float centerY;
		if (quarterTurn)
		{
			centerX = style.GetLeft() + style.GetWidth() / 2f;
			centerY = style.GetTop() + style.GetHeight() / 2f;
		}
		else
		{
			// Outside the quarter-turn ranges the center is built from left and width for X and
			// from top and height for Y, the same as in the quarter-turn branch.
			centerX = style.GetLeft() + style.GetWidth() / 2f;
			centerY = style.GetTop() + style.GetHeight() / 2f;
		}
		matrix.RotateAt(angle, new PointF(centerX, centerY));
		// After a quarter turn the width and height swap visually, so the shape is shifted back
		// onto its frame. With width 40 and height 20 the shift is (10, -10).
		if (quarterTurn)
		{
			matrix.Translate(style.GetWidth() / 2f - style.GetHeight() / 2f, style.GetHeight() / 2f - style.GetWidth() / 2f);
		}
		return matrix;
	}

	internal virtual GraphicsPath CreateOutline(RectangleF rect)
	{
		return new GraphicsPath();
	}

	internal virtual void DrawBorder(RenderContext graph, float x, float y, float width, float height)
	{
		RectangleF rect = new RectangleF(x, y, width, height);
		GraphicsPath path = CreateOutline(rect);
		// The style's own path transform is applied before stroking; FillShape does not apply it.
		element.TransformPath(path);
		SmoothingMode smoothingMode = graph.GetSmoothingMode();
		Pen pen = ShapeGeometry2.CreatePen(element.GetBorder());
		// Anti-aliasing is switched on only for borders of weight 2 or more. The caller's
		// smoothing mode is saved first and restored after drawing.
		if (element.GetBorder().GetWeight() >= 2f)
		{
			graph.SetSmoothingMode(SmoothingMode.AntiAlias);
			graph.SetSmoothingMode(SmoothingMode.HighQuality);
		}
		graph.DrawPath(pen, path);
		graph.SetSmoothingMode(smoothingMode);
	}

	internal virtual void FillShape(RenderContext graph, float x, float y, float width, float height)
	{
		RectangleF rect = new RectangleF(x, y, width, height);
		GraphicsPath path = CreateOutline(rect);
		SmoothingMode smoothingMode = graph.GetSmoothingMode();
		Brush brush = ShapeGeometry2.CreatePathBrush(element.GetFill(), path);
		// Fills are always drawn anti-aliased, whatever the border weight.
		graph.SetSmoothingMode(SmoothingMode.AntiAlias);
		graph.SetSmoothingMode(SmoothingMode.HighQuality);
		graph.FillPath(brush, path);
		graph.SetSmoothingMode(smoothingMode);
	}

	internal GraphicsPath CreateCapsulePath(RectangleF rect)
	{
		GraphicsPath graphicsPath = new GraphicsPath();
		try
		{
			// Builds a stadium from two half-circle arcs whose diameter is the short side. For a
			// 100×30 rectangle, a 30×30 arc from 90° sweeping 180° forms the left end. A second
			// arc at x = Right − 30, starting at 270°, forms the right end. A square becomes an
			// ellipse.
			if (rect.Width > rect.Height)
			{
				float height = rect.Height;
				SizeF size = new SizeF(height, height);
				RectangleF arcRect = new RectangleF(rect.Location, size);
				graphicsPath.AddArc(arcRect, 90f, 180f);
				arcRect.X = rect.Right - height;
				graphicsPath.AddArc(arcRect, 270f, 180f);
			}
			else if (rect.Width < rect.Height)
			{
				float width = rect.Width;
				SizeF size = new SizeF(width, width);
				RectangleF arcRect = new RectangleF(rect.Location, size);
				graphicsPath.AddArc(arcRect, 180f, 180f);
				arcRect.Y = rect.Bottom - width;
				graphicsPath.AddArc(arcRect, 0f, 180f);
			}
			else
			{
				graphicsPath.AddEllipse(rect);
			}
		}
		catch
		{
			graphicsPath.AddEllipse(rect);
		}
		finally
		{
			graphicsPath.CloseFigure();
		}
		return graphicsPath;
	}

	/// <summary>
	/// Only wedge rectangle callouts with at least two adjustment values produce a non-zero offset.
	/// A negative first adjustment with text wider than the bounds sets offsetX to the excess: text
	/// width 120 against bounds 100 gives 20.
	/// </summary>
	internal static void ComputeOffset(ShapeStyle3 style, out float offsetX, out float offsetY)
	{
		offsetX = 0f;
		offsetY = 0f;
		ElementIndex shapeType = style.GetShapeType();
		if (shapeType != ElementIndex.WedgeRoundRectangleCallout && shapeType != ElementIndex.WedgeRectangleCallout)
		{
			return;
		}
		if (style.Adjustments == null || style.Adjustments.Values.Count <= 1)
		{
			return;
		}
		int adjustment = (int)style.Adjustments.Values[0];
		if (adjustment < 0 && style.GetTextBounds().Width > style.GetBounds().Width && !style.IsFlippedHorizontally())
		{
			offsetX = style.GetTextBounds().Width - style.GetBounds().Width;
		}
		adjustment = (int)style.Adjustments.Values[1];
		if (adjustment < 0 && style.GetTextBounds().Height > style.GetBounds().Height)
		{
			// When the shape is flipped vertically, the vertical offset is the full bounds height
			// rather than the text overflow.
			if (style.IsFlippedVertically())
			{
				offsetY = style.GetBounds().Height;
			}
			else
			{
				offsetY = style.GetTextBounds().Height - style.GetBounds().Height;
			}
		}
	}

	internal virtual void Render()
	{
		float offsetX = 0f;
		float offsetY = 0f;
		// The callout offset is applied only when the container reports placement 0. Because
		// positionX and positionY are changed in place, calling Render again shifts the shape
		// again.
		if (element.Container != null && element.Container.GetPlacement() == 0)
		{
			ComputeOffset(element, out offsetX, out offsetY);
		}
		positionX -= offsetX;
		positionY -= offsetY;
		if (!element.GetFill().IsHidden())
		{
			FillShape(graphics, positionX, positionY, element.GetBounds().Width, element.GetBounds().Height);
		}
		if (!element.GetBorder().IsHidden())
		{
			DrawBorder(graphics, positionX, positionY, element.GetBounds().Width, element.GetBounds().Height);
		}
		LayoutContent();
	}

	internal virtual void LayoutContent()
	{
		RectangleF textArea = element.GetBounds();
		if (!element.GetBorder().IsHidden())
		{
			// The text area shrinks by half the border weight on every side, so text starts inside
			// the stroke.
			textArea.Inflate(-(element.GetBorder().GetWeight() / 2f), -(element.GetBorder().GetWeight() / 2f));
		}
		float padding = ShapeGeometry2.GetFontPadding(element.GetFont());
		ShapeKind2 alignment = element.GetHorizontalAlignment();
		if (alignment == ShapeKind2.Left || alignment == ShapeKind2.Distributed)
		{
			textArea.X += padding;
		}
		else if (alignment == ShapeKind2.General || alignment == ShapeKind2.Right)
		{
			textArea.Width -= padding;
		}
		// If the area is shorter than one font line, it is grown to the font height and kept
		// centred. With a font height of 14 and an area of 10, Y moves up 2 and the height becomes
		// 14.
		if (textArea.Height < element.GetFont().Height)
		{
			float shift = (element.GetFont().Height - textArea.Height) / 2f;
			textArea = new RectangleF(textArea.X, textArea.Y - shift, textArea.Width, element.GetFont().Height);
		}
		ShapeGeometry2.DrawRotatedText(graphics, element, textArea, element.GetText(), element.GetTextFormat(), element.GetFont(), element.GetTextColor(), element.GetHorizontalAlignment(), element.GetVerticalAlignment());
	}

	/// <summary>
	/// Rotates the context about the centre of the shape's drawn rectangle by translating to the
	/// centre, rotating, then translating back. This composes with any transform already on the
	/// context.
	/// </summary>
	private void ApplyRotation(int angle)
	{
		RectangleF rect = new RectangleF(positionX, positionY, element.GetBounds().Width, element.GetBounds().Height);
		PointF center = new PointF(rect.X + rect.Width / 2f, rect.Y + rect.Height / 2f);
		graphics.TranslateTransform(center.X, center.Y);
		graphics.RotateTransform(angle);
		graphics.TranslateTransform(-center.X, -center.Y);
	}

	internal Matrix BuildRotationMatrix(ShapeStyle3 style)
	{
		int angle = style.GetRotation();
		bool quarterTurn = (angle >= 45 && angle < 135) || (angle >= 225 && angle < 315);
		float centerX;
		float centerY;
		if (quarterTurn)
		{
			centerX = style.GetLeft() + style.GetWidth() / 2f;
			centerY = style.GetTop() + style.GetHeight() / 2f;
		}
		else
		{
			centerX = style.GetLeft() + style.GetWidth() / 2f;
			centerY = style.GetTop() + style.GetHeight() / 2f;
		}
		bool flipHorizontal = style.IsFlippedHorizontally();
		bool flipVertical = style.IsFlippedVertically();
		// Each flip is a mirror through the centre: x' = −x + 2·centerX. With centerX 50, x = 10
		// maps to 90.
		Matrix matrix = new Matrix(flipHorizontal ? -1 : 1, 0f, 0f, flipVertical ? -1 : 1, flipHorizontal ? centerX * 2f : 0f, flipVertical ? centerY * 2f : 0f);
		// When exactly one flip is active, the mirror reverses the sense of rotation, so the angle
		// is negated.
		matrix.RotateAt(flipHorizontal ^ flipVertical ? -angle : angle, new PointF(centerX, centerY));
		if (quarterTurn)
		{
			// The half-size swap shift is used only when neither the frame nor the rotation is
			// fixed. A fixed shape gets its own shift, and only at exactly 270° with no flips.
			if (!style.FixedFrame && !style.FixedRotation)
			{
				matrix.Translate(style.GetWidth() / 2f - style.GetHeight() / 2f, style.GetHeight() / 2f - style.GetWidth() / 2f);
			}
			else if (angle == 270 && !flipVertical && !flipHorizontal)
			{
				matrix.Translate(style.GetWidth() / 2f - style.GetHeight() / 2f, style.GetTop() + style.GetHeight() / 2f);
			}
		}
		return matrix;
	}

	public void Dispose()
	{
		Dispose2(true);
		GC.SuppressFinalize(this);
	}

	/// <summary>
	/// Sets the disposed flag once and releases nothing else. The finalizer also calls it with
	/// true.
	/// </summary>
	protected virtual void Dispose2(bool disposing)
	{
		if (!disposed)
		{
			disposed = true;
		}
	}

	~ShapeElement()
	{
		Dispose2(true);
	}
}
