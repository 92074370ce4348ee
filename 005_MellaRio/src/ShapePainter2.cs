using System;

/// <summary>
/// Base painter for drawing shapes: the constructor sets the transform on the render context, and
/// Render fills, strokes and then draws text.
/// </summary>
internal partial class ShapePainter2 : System.IDisposable
{
	/// <summary>
	/// Adjustment values are stored as fractions scaled by this factor, so 12500 means 0.125 of the
	/// reference dimension.
	/// </summary>
	protected const float AdjustmentScale = 100000.0f;

	/// <summary>
	/// Field representing the owning graphics object.
	/// </summary>
	protected RenderContext2 Graphics;

	protected bool isDisposed;

	/// <summary>
	/// The X-coordinate of the top-left corner.
	/// </summary>
	protected float OffsetX;

	/// <summary>
	/// The Y-coordinate of the top-left corner.
	/// </summary>
	protected float OffsetY;

	/// <summary>
	/// Reference to the shape.
	/// </summary>
	protected ShapeStyle5 Shape;

	/// <summary>
	/// Zero is the only value ever assigned to this in the code shown.
	/// </summary>
	protected float ExtraRotation;

	protected float OriginX;

	protected float OriginY;

	#region Private Methods

	internal ShapePainter2()
	{
	}

	/// <summary>
	/// Renders shape to container.
	/// </summary>
	/// <param name="graphics">The parent graphics.</param>
	/// <param name="x">The shape x possition.</param>
	/// <param name="y">The shape y position.</param>
	/// <param name="shape">Shape reference.</param>
	internal ShapePainter2(RenderContext2 graphics, float x, float y, ShapeStyle5 shape)
	{
		ExtraRotation = 0.0f;
		Graphics = graphics;
		Shape = shape;
		OffsetX = x;
		OffsetY = y;
		// The origin keeps the position the painter was created with, while OffsetX and OffsetY
		// may later be shifted in Render.
		OriginX = OffsetX;
		OriginY = OffsetY;

		// The transform is applied to the shared render context here, so it stays in effect for
		// everything drawn afterwards. Most branches only rotate when the angle is positive.
		switch (shape.arne())
		{
			case FormatCode.BlockArc:
			{
				if (shape.arnl() > 0)
				{
					if (shape.armh)
					{
						ApplyRotation(Shape.arnl());
						return;
					}

					if (shape.armj)
					{
						ApplyRotation(shape.arnl());
						return;
					}
				}

				break;
			}
			case FormatCode.RightBrace:
			{
				if (shape.arnl() > 0)
				{
					if (Shape.armh)
					{
						ApplyRotation(shape.arnl());
						return;
					}

					if (Shape.armj)
					{
						ApplyRotation(shape.arnl());
						return;
					}
				}

				break;
			}
			case FormatCode.RightArrow:
			case FormatCode.LeftArrow:
			case FormatCode.UpArrow:
			case FormatCode.DownArrow:
			case FormatCode.LeftRightArrow:
			case FormatCode.UpDownArrow:
			case FormatCode.QuadArrow:
			case FormatCode.LeftRightUpArrow:
			{
				// Arrow shapes always get the full flip-and-rotate matrix, even when the rotation
				// is zero.
				Graphics.__n6b86b273ff34fce19d6b804e(BuildTransformMatrix(Shape));
				return;
			}
			case FormatCode.RightArrowCallout:
			{
				if (shape.aroi())
				{
					if (shape.arnl() > 0)
					{
						ApplyRotation(Shape.arnl());
						return;
					}
				}
				else
				{
					// A callout that is not flipped vertically is turned an extra 180 degrees
					// before rotating. This writes the new angle back to the shape, so building a
					// second painter for it adds another 180.
					ShapeStyle5 s2 = Shape;
					s2.armw(s2.arnl() + 180);
					ApplyRotation(Shape.arnl());
					return;
				}
				break;
			}
			case FormatCode.LeftArrowCallout:
			{
				if (shape.aroi())
				{
					ShapeStyle5 s3 = Shape;
					s3.armw(s3.arnl() + 180);
					ApplyRotation(Shape.arnl());
					return;
				}

				if (shape.arnl() > 0)
				{
					ApplyRotation(Shape.arnl());
					return;
				}

				break;
			}
			default:
			{
				if (shape.arnl() > 0)
				{
					if (Shape.armh || Shape.armj)
					{
						ApplyRotation(shape.arnl());
						return;
					}

					Graphics.__n6b86b273ff34fce19d6b804e(GetRotationMatrix(Shape));
					return;
				}

				break;
			}
		}
	}

	/// <summary>
	/// Gets the transform matrix for the given shape.
	/// </summary>
	private System.Drawing.Drawing2D.Matrix GetRotationMatrix(ShapeStyle5 shape)
	{
		System.Drawing.Drawing2D.Matrix a_new = new System.Drawing.Drawing2D.Matrix();

		int i = shape.arnl();
		float s;
		float t;
		// Between 45 and 135 degrees, or between 225 and 315, the shape sits on its side, so width
		// and height swap roles when finding the centre.
		bool swapped = (i >= 45 && i < 135) || (i >= 225 && i < 315);

		if (swapped)
		{
			s = shape.arnj() + shape.arng() / 2;
			t = shape.arni() + shape.arnf() / 2;
		}
		else
		{
			s = shape.arni() + shape.arnf() / 2;
			t = shape.arnj() + shape.arng() / 2;
		}

		a_new.RotateAt(i, new System.Drawing.PointF(s, t));

		if (swapped)
		{
			// Moves the rotated box so its corner stays at the original top-left. For example,
			// width 40 and height 20 translate by (-10, 10).
			a_new.Translate(shape.arng() / 2 - shape.arnf() / 2, shape.arnf() / 2 - shape.arng() / 2);
		}

		return a_new;
	}

	#endregion

	#region Inherited Methods

	/// <summary>
	/// Gets a <see cref="System.Drawing.Drawing2D.GraphicsPath"/> for the shape.
	/// </summary>
	internal virtual System.Drawing.Drawing2D.GraphicsPath CreatePath(System.Drawing.RectangleF bounds)
	{
		return __n5feceb66ffc86f38d952786c(bounds);
	}

	/// <summary>
	/// Renders the outline for the shape.
	/// </summary>
	internal virtual void DrawOutline(RenderContext2 graphics, float x, float y, float width, float height)
	{
		System.Drawing.RectangleF a_new = new System.Drawing.RectangleF(x, y, width, height);
		System.Drawing.Drawing2D.GraphicsPath a_new_2 = CreatePath(a_new);
		// Hands the outline path to the shape before stroking it.
		Shape.armw(a_new_2);
		// Smoothing mode is saved here and restored after stroking, so later drawing is not
		// affected.
		System.Drawing.Drawing2D.SmoothingMode a = graphics.__n8527a891e224136950ff32ca();
		System.Drawing.Pen a_new3 = LabelLayout3.CreatePen(Shape.arno());

		// Anti-aliasing is switched on only for borders at least 2 wide; thinner lines keep the
		// current mode.
		if (Shape.arno().akyf() >= 2)
		{
			graphics.__n5feceb66ffc86f38d952786c(System.Drawing.Drawing2D.SmoothingMode.AntiAlias);
			graphics.__n5feceb66ffc86f38d952786c(System.Drawing.Drawing2D.SmoothingMode.HighQuality);
		}

		graphics.__n5feceb66ffc86f38d952786c(a_new3, a_new_2);
		graphics.__n5feceb66ffc86f38d952786c(a);
	}

	/// <summary>
	/// Fills the background for this shape.
	/// </summary>
	/// <param name="graphics">The parent graphics.</param>
	/// <param name="x">The shape x position.</param>
	/// <param name="y">The shape y position.</param>
	/// <param name="width">The shape width.</param>
	/// <param name="height">The shape height.</param>
	internal virtual void DrawFill(RenderContext2 graphics, float x, float y, float width, float height)
	{
		System.Drawing.RectangleF a_new = new System.Drawing.RectangleF(x, y, width, height);
		System.Drawing.Drawing2D.GraphicsPath a_new_2 = CreatePath(a_new);
		System.Drawing.Drawing2D.SmoothingMode a = graphics.__n8527a891e224136950ff32ca();
		System.Drawing.Brush a_new3 = LabelLayout3.CreatePathBrush(Shape.arnn(), a_new_2);
		// Fills are always drawn with anti-aliasing, whatever the border width.
		graphics.__n5feceb66ffc86f38d952786c(System.Drawing.Drawing2D.SmoothingMode.AntiAlias);
		graphics.__n5feceb66ffc86f38d952786c(System.Drawing.Drawing2D.SmoothingMode.HighQuality);
		graphics.__n5feceb66ffc86f38d952786c(a_new3, a_new_2);
		graphics.__n5feceb66ffc86f38d952786c(a);
	}

	/// <summary>
	/// Gets the specified <seealso cref="System.Drawing.Drawing2D.GraphicsPath"/>.
	/// </summary>
	/// <returns>A GraphicsPath that represents the specified form.</returns>
	internal System.Drawing.Drawing2D.GraphicsPath CreateCapsulePath(System.Drawing.RectangleF bounds)
	{
		var a_new = new System.Drawing.Drawing2D.GraphicsPath();

		try
		{
			// End caps use the shorter side as their diameter, so a 100x20 box gets two 20-wide
			// half circles joined by straight edges.
			if (bounds.Width > bounds.Height)
			{
				float diameter = bounds.Height;
				System.Drawing.SizeF sizeF = new System.Drawing.SizeF(diameter, diameter);
				System.Drawing.RectangleF arc = new System.Drawing.RectangleF(bounds.Location, sizeF);
				//  Left arc.
				a_new.AddArc(arc, 90, 180);
				//  Right arc.
				arc.X = bounds.Right - diameter;
				a_new.AddArc(arc, 270, 180);
			}
			else if (bounds.Width < bounds.Height)
			{
				//  Top arc.
				float _diameter2 = bounds.Width;
				System.Drawing.SizeF _sizeF = new System.Drawing.SizeF(_diameter2, _diameter2);
				System.Drawing.RectangleF _arc2 = new System.Drawing.RectangleF(bounds.Location, _sizeF);
				a_new.AddArc(_arc2, 180, 180);
				//  Bottom arc.
				_arc2.Y = bounds.Bottom - _diameter2;
				a_new.AddArc(_arc2, 0, 180);
			}
			else
			{
				//  Circle.
				a_new.AddEllipse(bounds);
			}
		}
		catch
		{
			// If adding the arcs throws, the path falls back to an ellipse. CloseFigure in the
			// finally block runs on both paths.
			a_new.AddEllipse(bounds);
		}
		finally
		{
			a_new.CloseFigure();
		}

		return a_new;
	}

	/// <summary>
	/// Gets the horizontal and vertical offset.
	/// </summary>
	/// <param name="shape">The shape instance.</param>
	/// <param name="offsetX">The output horizontal offset.</param>
	/// <param name="offsetY">The output vertical offset.</param>
	internal static void ComputeOffset(ShapeStyle5 shape, out float offsetX, out float offsetY)
	{
		offsetX = 0;
		offsetY = 0;

		// Only flowchart process shapes with at least two adjustment values are shifted. A
		// negative adjustment moves the shape back by how much its outer size exceeds its drawn
		// size.
		if ((shape.arne() == FormatCode.FlowchartAlternateProcess ||
			shape.arne() == FormatCode.FlowchartProcess) &&
			shape.armr != null && shape.armr.mmn.Count > 1)
		{
			int i = (int)shape.armr.mmn[0];

			// A horizontal flip cancels the horizontal shift.
			if (i < 0 && shape.arok().Width > shape.arnm().Width && !shape.aroj())
			{
				offsetX = shape.arok().Width - shape.arnm().Width;
			}

			i = (int)shape.armr.mmn[1];

			if (i < 0 && shape.arok().Height > shape.arnm().Height)
			{
				if (shape.aroi())
				{
					// With a vertical flip, the shift is the full drawn height rather than the
					// size difference.
					offsetY = shape.arnm().Height;
				}
				else
				{
					offsetY = shape.arok().Height - shape.arnm().Height;
				}
			}
		}
	}

	/// <summary>
	/// Renders the shape (the default drawing, reached from Render through the names the painters
	/// override: see ShapePainter2.Names.cs).
	/// </summary>
	internal virtual void DrawSelf()
	{
		float prevOffsetX = 0;
		float prevOffsetY = 0;

		if (Shape.armg != null)
		{
			// The offset is computed only when the value checked here is zero; otherwise no shift
			// is applied.
			if (Shape.armg.arnd() == 0)
			{
				ComputeOffset(Shape, out prevOffsetX, out prevOffsetY);
			}
		}

		OffsetX -= prevOffsetX;
		OffsetY -= prevOffsetY;

		if (!Shape.arnn().aeha())
		{
			this.DrawFill(Graphics, OffsetX, OffsetY, Shape.arnm().Width, Shape.arnm().Height);
		}

		if (!Shape.arno().akxz())
		{
			this.DrawOutline(Graphics, OffsetX, OffsetY, Shape.arnm().Width, Shape.arnm().Height);
		}

		DrawContent();
	}

	/// <summary>
	/// Draws the text of the shape (reached from DrawContent: see ShapePainter2.Names.cs).
	/// </summary>
	internal virtual void DrawDecoration()
	{
		System.Drawing.RectangleF a_new = Shape.arnm();

		if (!Shape.arno().akxz())
		{
			// Text is inset by half the border width on each side so it does not overlap the
			// stroke.
			a_new.Inflate(-(Shape.arno().akyf() / 2), -(Shape.arno().akyf() / 2));
		}

		float max = LabelLayout3.LineSpacing(Shape.arnp());

		// Left and distributed-left alignment push the text right by one line spacing; right
		// alignment narrows the box by the same amount.
		if (Shape.arnr() == ShapeKind2.Left || Shape.arnr() == ShapeKind2.DistributedLeft)
		{
			a_new.X += max;
		}
		else if (Shape.arnr() == ShapeKind2.Right || Shape.arnr() == ShapeKind2.DistributedRight)
		{
			a_new.Width -= max;
		}

		// A box shorter than the text is grown to the text height and kept centred on the original
		// box.
		if (a_new.Height < Shape.arnp().Height)
		{
			float outerPenSize = (Shape.arnp().Height - a_new.Height) / 2;
			a_new = new System.Drawing.RectangleF(a_new.X, a_new.Y - outerPenSize, a_new.Width, Shape.arnp().Height);
		}

		LabelLayout3.DrawRotatedText(Graphics, Shape, a_new, Shape.arob(), Shape.arnv(), Shape.arnp(), Shape.arnq(), Shape.arnr(), Shape.arnt());
	}

	/// <summary>
	/// Rotates the owner's graphics around the shape center.
	/// </summary>
	/// <param name="angle">The rotation angle.</param>
	private void ApplyRotation(int angle)
	{
		System.Drawing.RectangleF rect = new System.Drawing.RectangleF(OffsetX, OffsetY, Shape.arnm().Width, Shape.arnm().Height);
		System.Drawing.PointF center = new System.Drawing.PointF(rect.X + rect.Width / 2, rect.Y + rect.Height / 2);

		// Translate to the centre, rotate, then translate back, so the rotation pivots on the
		// shape centre. Changing the order moves the pivot.
		Graphics.__n4e07408562bedb8b60ce05c1(center.X, center.Y);
		Graphics.__n5feceb66ffc86f38d952786c(angle);
		Graphics.__n4e07408562bedb8b60ce05c1(-center.X, -center.Y);
	}

	/// <summary>
	/// Gets the transform matrix for the given shape.
	/// </summary>
	internal System.Drawing.Drawing2D.Matrix BuildTransformMatrix(ShapeStyle5 shape)
	{
		System.Drawing.Drawing2D.Matrix a_new;

		int i = shape.arnl();

		//  Theta
		float s;
		float t;
		bool swapped = (i >= 45 && i < 135) || (i >= 225 && i < 315);

		if (swapped)
		{
			s = shape.arnj() + shape.arng() / 2;
			t = shape.arni() + shape.arnf() / 2;
		}
		else
		{
			s = shape.arni() + shape.arnf() / 2;
			t = shape.arnj() + shape.arng() / 2;
		}

		int intp;

		if (shape.aroj())
		{
			intp = -1;
		}
		else
		{
			intp = 1;
		}

		// Each flip is a -1 scale combined with a translation of twice the centre, which mirrors
		// the shape about its own centre.
		a_new = new System.Drawing.Drawing2D.Matrix(intp, 0, 0, shape.aroi() ? -1 : 1, shape.aroj() ? s * 2 : 0, shape.aroi() ? t * 2 : 0);

		// A single flip reverses the turning direction, so the angle is negated; two flips cancel
		// each other out.
		a_new.RotateAt(shape.aroj() ^ shape.aroi() ? -shape.arnl() : shape.arnl(), new System.Drawing.PointF(s, t));

		if (swapped)
		{
			if (shape.armj || shape.armh)
			{
				// Connector-style shapes only need this correction at exactly 270 degrees with no
				// flip.
				if (shape.arnl() == 270 && !shape.aroi() && !shape.aroj())
				{
					a_new.Translate(shape.arng() / 2 - shape.arnf() / 2, shape.arni() + shape.arnf() / 2);
				}
			}
			else
			{
				a_new.Translate(shape.arng() / 2 - shape.arnf() / 2, shape.arnf() / 2 - shape.arng() / 2);
			}
		}

		return a_new;
	}

	/// <summary>
	///  Releases the painter.
	/// </summary>
	public void Dispose()
	{
		// Finalization is suppressed because disposing only sets the disposed flag.
		Dispose2(true);
		System.GC.SuppressFinalize(this);
	}

	#endregion

	#region Protected Methods

	protected virtual void Dispose2(bool disposing)
	{
		if (!isDisposed)
		{
			isDisposed = true;
		}
	}

	/// <summary>
	/// Deconstructs the class.
	/// </summary>
	~ShapePainter2()
	{
		this.Dispose2(true);
	}

	#endregion
}
