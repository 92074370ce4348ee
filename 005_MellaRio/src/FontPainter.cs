using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// Draws a cylinder shape and its text.
/// </summary>
internal class FontPainter : ShapeBase2
{
	/// <summary>
	/// The height of the rounded top/bottom.
	/// </summary>
	private float rtd = 0;

	/// <summary>
	/// Initializes a new instance of the <see cref="FontPainter"/> class.
	/// </summary>
	/// <param name="doc">External document.</param>
	/// <param name="x">X coordinate.</param>
	/// <param name="y">Y coordinate.</param>
	/// <param name="p">Shape style.</param>
	internal FontPainter(RenderContext doc, float x, float y, ShapeStyle p)
		: base(doc, x, y, p)
	{
	}

	/// <summary>
	/// Draws the shape of the text content.
	/// </summary>
	internal override void Draw()
	{
		#region Draw shape

		// Get the bounds of a shape.
		float left = this.X;
		float top = this.Y;
		float width = this.ShapeContext.Rect().Width;
		float height = this.ShapeContext.Rect().Height;
		RectangleF r = new RectangleF(left, top, width, height);

		// Gets the smoothing mode for this document. 
		SmoothingMode oldMode = this.Canvas2.GetSmoothingMode();

		// Specify high quality.
		this.Canvas2.SetSmoothingMode(SmoothingMode.AntiAlias);

		// Create rectangle path.
		GraphicsPath p = new GraphicsPath();
		p.AddRectangle(r);

		// Get the brush, used in filling a shape.
		System.Drawing.Brush backBrush = BrushFactory2.CreateBrush(this.ShapeContext.Handles(), p);

		// Get the pen used to draw the a shape.
		System.Drawing.Pen borderPen = BrushFactory2.CreatePen(this.ShapeContext.Layout());

		// The first adjustment sets the ellipse height as a fraction of 21600 of the shape height,
		// e.g. 5400 on a 200-high shape gives rtd = 50. Values[0] must be an AdjustValue or the
		// cast throws.
		if ((this.ShapeContext.Adjustments.Values.Count > 0))
		{
			// Calculates the value.
			this.rtd = r.Height * (((AdjustValue)this.ShapeContext.Adjustments.Values[0])).GetValue() / 21600;
		}
		else
		{
			// With no adjustments the ellipse takes a quarter of the height, e.g. 50 for a
			// 200-high shape.
			this.rtd = r.Height * 0.25f;
		}

		#region Fill shape

		if (!this.ShapeContext.Handles().IsNone())
		{
			// A zero ellipse height leaves a plain box, so the rectangle is filled instead of
			// building arcs.
			if (this.rtd == 0)
			{
				// Fill the rectangle.
				this.Canvas2.FillRectangle(backBrush, r);
			}
			else
			{
				// Values 1 and 4 put the ellipse on top, 2 and 3 at the bottom; any other value
				// fills nothing.
				switch (this.ShapeContext.InitialState)
				{
					case 1:
					case 4:
						{
							// Bounds of the top ellipse.
							RectangleF localRect = new RectangleF(r.Location, new SizeF(r.Width, this.rtd));

							// Bounds of the arcs of the body.
							RectangleF localRect2 = new RectangleF(r.Location, new SizeF(r.Width, this.rtd));

							// Location of the points.
							PointF[] points = new PointF[4]
									{
											new PointF(left, (this.rtd / 2) + top),
											new PointF(r.Width + left, (this.rtd / 2) + top),
											new PointF(r.Width + left, (this.rtd) + (r.Height - 2 * this.rtd) + (this.rtd / 2) + top),
											new PointF(left, (this.rtd) + (r.Height - 2 * this.rtd) + (this.rtd / 2) + top)
									};

							// Get the brush of the top.
							System.Drawing.Brush topBrush;
							// Gradient fills take their top brush over the whole-shape path. A
							// solid white fill reuses the body brush. Other solid colours get a
							// brush over the ellipse bounds only.
							if (this.ShapeContext.Handles().IsGradient())
							{
								topBrush = BrushFactory2.CreateBrush(this.ShapeContext.Handles(), p, 0.8f, 0f);
							}
							else if (this.ShapeContext.Handles().GetColor().ToArgb() == Color.White.ToArgb())
							{
								topBrush = backBrush;
							}
							else
							{
								topBrush = BrushFactory2.CreateBrush(this.ShapeContext.Handles(), localRect, 0.8f, 80f);
							}

							// Fill the top.
							this.Canvas2.FillEllipse(topBrush, localRect);

							// Outline of the body.
							GraphicsPath path = new GraphicsPath();
							// The body outline must run as one continuous loop for CloseFigure to
							// enclose it. It goes along the lower half of the top ellipse, down
							// the left side, back along the lower half of the bottom ellipse, then
							// up the right side. With top 0, height 200 and rtd 50, the sides run
							// from y 25 to y 175 and the lower arc box starts at y 150.
							path.AddArc(localRect2, 0, 180);
							path.AddLine(points[0], points[3]);
							// This moves the arc box to the bottom, so its centre lines up with
							// points[2] and points[3].
							localRect2.Y = this.rtd + ((r.Height - 2 * this.rtd) + top);
							path.AddArc(localRect2, 180, -180);
							path.AddLine(points[2], points[1]);
							path.CloseFigure();

							// Fill the body.
							this.Canvas2.FillPath(backBrush, path);
						}

						break;
					case 2:
					case 3:
						{
							// Bounds of the bottom ellipse.
							RectangleF localRect = new RectangleF(left, top + height - this.rtd, width, this.rtd);

							// Bounds of the arcs of the body.
							RectangleF localRect2 = new RectangleF(left, top + height - this.rtd, width, this.rtd);

							// Location of the points.
							PointF[] points = new PointF[4]
									{
											new PointF(left, (height - this.rtd / 2) + top),
											new PointF(r.Width + left, (height - this.rtd / 2) + top),
											new PointF(r.Width + left, (this.rtd / 2) + top),
											new PointF(left, (this.rtd / 2) + top)
									};

							// Get the brush of the bottom.
							System.Drawing.Brush bottomBrush;
							if (this.ShapeContext.Handles().IsGradient())
							{
								bottomBrush = BrushFactory2.CreateBrush(this.ShapeContext.Handles(), p, 0.8f, 0f);
							}
							else if (this.ShapeContext.Handles().GetColor().ToArgb() == Color.White.ToArgb())
							{
								bottomBrush = backBrush;
							}
							else
							{
								bottomBrush = BrushFactory2.CreateBrush(this.ShapeContext.Handles(), localRect, 0.8f, 80f);
							}

							// Fill the bottom.
							this.Canvas2.FillEllipse(bottomBrush, localRect);

							// Outline of the body.
							GraphicsPath path = new GraphicsPath();
							// This is the mirror loop. It follows the upper half of the bottom
							// ellipse, goes up the left side, follows the upper half of the top
							// ellipse, then comes down the right side.
							path.AddArc(localRect2, 0, -180);
							path.AddLine(points[0], points[3]);
							localRect2.Y = top;
							path.AddArc(localRect2, 180, 180);
							path.AddLine(points[2], points[1]);
							path.CloseFigure();

							// Fill the body.
							this.Canvas2.FillPath(backBrush, path);
						}

						break;
				}
			}
		}

		#endregion

		#region Draw border

		if (!this.ShapeContext.Layout().IsNone())
		{
			// The int casts truncate fractional coordinates, so the flat border can sit up to a
			// pixel off the filled rectangle.
			if (this.rtd == 0)
			{
				// Draw the rectangle.
				this.Canvas2.DrawRectangle(borderPen, (int)left, (int)top, (int)width, (int)height);
			}
			else
			{
				// The border switch repeats the fill's grouping: 1 and 4 draw the top ellipse, 2
				// and 3 the bottom. Any other value draws no border.
				switch (this.ShapeContext.InitialState)
				{
					case 1:
						{
							#region DrawOval

							// Bounds of the top ellipse.
							RectangleF localRect = new RectangleF(r.Location, new SizeF(r.Width, this.rtd));

							// Bounds of the arcs of the body.
							RectangleF localRect2 = new RectangleF(r.Location, new SizeF(r.Width, this.rtd));

							// Location of the points.
							PointF[] points = new PointF[4]
									{
											new PointF(left, (this.rtd / 2) + top),
											new PointF(r.Width + left, (this.rtd / 2) + top),
											new PointF(r.Width + left, (this.rtd) + (r.Height - 2 * this.rtd) + (this.rtd / 2) + top),
											new PointF(left, (this.rtd) + (r.Height - 2 * this.rtd) + (this.rtd / 2) + top)
									};

							// Draw the top ellipse.
							this.Canvas2.DrawEllipse(borderPen, localRect);

							// Draw the upper arc.
							this.Canvas2.DrawArc(borderPen, localRect2, 0, 180);

							// Draw the side.
							this.Canvas2.DrawLine(borderPen, points[0], points[3]);

							// Offset the inner rectangle.
							localRect2.Y = this.rtd + ((r.Height - 2 * this.rtd) + top);

							// Draw the bottom arc.
							this.Canvas2.DrawArc(borderPen, localRect2, 180, -180);

							// Draw the side.
							this.Canvas2.DrawLine(borderPen, points[2], points[1]);

							#endregion
						}

						break;
					case 2:
						{
							#region DrawVertical

							// Bounds of the bottom ellipse.
							RectangleF localRect = new RectangleF(left, top + height - this.rtd, width, this.rtd);

							// Bounds of the arcs of the body.
							RectangleF localRect2 = new RectangleF(left, top + height - this.rtd, width, this.rtd);

							// Location of the points.
							PointF[] points = new PointF[4]
									{
											new PointF(left, (height - this.rtd / 2) + top),
											new PointF(r.Width + left, (height - this.rtd / 2) + top),
											new PointF(r.Width + left, (this.rtd / 2) + top),
											new PointF(left, (this.rtd / 2) + top)
									};

							// Draw the bottom ellipse.
							this.Canvas2.DrawEllipse(borderPen, localRect);

							// Draw the lower arc.
							this.Canvas2.DrawArc(borderPen, localRect2, 0, -180);

							// Draw the side.
							this.Canvas2.DrawLine(borderPen, points[0], points[3]);

							// Offset the inner rectangle.
							localRect2.Y = top;

							// Draw the top arc.
							this.Canvas2.DrawArc(borderPen, localRect2, 180, 180);

							// Draw the side.
							this.Canvas2.DrawLine(borderPen, points[2], points[1]);

							#endregion
						}

						break;
					case 3:
						{
							#region DrawVertical

							// Bounds of the bottom ellipse.
							RectangleF localRect = new RectangleF(left, top + height - this.rtd, width, this.rtd);

							// Bounds of the arcs of the body.
							RectangleF localRect2 = new RectangleF(left, top + height - this.rtd, width, this.rtd);

							// Location of the points.
							PointF[] points = new PointF[4]
									{
											new PointF(left, (height - this.rtd / 2) + top),
											new PointF(r.Width + left, (height - this.rtd / 2) + top),
											new PointF(r.Width + left, (this.rtd / 2) + top),
											new PointF(left, (this.rtd / 2) + top)
									};

							// Draw the bottom ellipse.
							this.Canvas2.DrawEllipse(borderPen, localRect);

							// Draw the lower arc.
							this.Canvas2.DrawArc(borderPen, localRect2, 0, -180);

							// Draw the side.
							this.Canvas2.DrawLine(borderPen, points[0], points[3]);

							// Offset the inner rectangle.
							localRect2.Y = top;

							// Draw the top arc.
							this.Canvas2.DrawArc(borderPen, localRect2, 180, 180);

							// Draw the side.
							this.Canvas2.DrawLine(borderPen, points[2], points[1]);

							#endregion
						}

						break;
					case 4:
						{
							#region DrawOval

							// Bounds of the top ellipse.
							RectangleF localRect = new RectangleF(r.Location, new SizeF(r.Width, this.rtd));

							// Bounds of the arcs of the body.
							RectangleF localRect2 = new RectangleF(r.Location, new SizeF(r.Width, this.rtd));

							// Location of the points.
							PointF[] points = new PointF[4]
									{
											new PointF(left, (this.rtd / 2) + top),
											new PointF(r.Width + left, (this.rtd / 2) + top),
											new PointF(r.Width + left, this.rtd + (r.Height - 2 * this.rtd) + (this.rtd / 2) + top),
											new PointF(left, this.rtd + (r.Height - 2 * this.rtd) + (this.rtd / 2) + top)
									};

							// Draw the top ellipse.
							this.Canvas2.DrawEllipse(borderPen, localRect);

							// Draw the upper arc.
							this.Canvas2.DrawArc(borderPen, localRect2, 0, 180);

							// Draw the side.
							this.Canvas2.DrawLine(borderPen, points[0], points[3]);

							// Offset the inner rectangle.
							localRect2.Y = this.rtd + ((r.Height - 2 * this.rtd) + top);

							// Draw the bottom arc.
							this.Canvas2.DrawArc(borderPen, localRect2, 180, -180);

							// Draw the side.
							this.Canvas2.DrawLine(borderPen, points[2], points[1]);

							#endregion
						}

						break;
				}
			}
		}

		#endregion

		// Restore the smoothing mode.
		this.LayoutBounds();
		// The old mode is restored only after LayoutBounds has drawn the text.
		this.Canvas2.SetSmoothingMode(oldMode);
		#endregion
	}

	/// <summary>
	/// Draws the text content.
	/// </summary>
	internal override void LayoutBounds()
	{
		#region Draw Text

		this.Canvas2.Reset();

		// Bounds.
		RectangleF r = this.ShapeContext.Rect();

		// Half the pen width is trimmed from each side so text stays inside the stroke. A 2-wide
		// border shrinks width and height by 2.
		if (!this.ShapeContext.Layout().IsNone())
		{
			// Correct the height.
			r.Inflate(-(this.ShapeContext.Layout().GetWidth() / 2), -(this.ShapeContext.Layout().GetWidth() / 2));
		}

		// Gets the height of the inner text.
		float height = BrushFactory2.GetFontHeight(this.ShapeContext.TextFont());

		// Adjust the left position for draw text.
		switch (this.ShapeContext.StartCap())
		{
			// Left gaps shift the box right by one font height without narrowing it. Normal and
			// RightGap narrow it by the same amount instead. Other kinds leave it unchanged.
			case ShapeKind2.LeftGap:
			case ShapeKind2.LeftGapAlternate:
				r.X += height;
				break;

			case ShapeKind2.Normal:
			case ShapeKind2.RightGap:
				r.Width -= height;
				break;
		}

		r.X += (float)this.ShapeContext.Highlight().LeftInset();
		// rtd comes from the latest Draw and is 0 before any Draw. It pushes the text below the
		// top ellipse band, but the height is not reduced by it.
		r.Y += (float)this.ShapeContext.Highlight().TopInset() + this.rtd;
		r.Width -= (float)this.ShapeContext.Highlight().WidthInset();
		r.Height -= (float)this.ShapeContext.Highlight().HeightInset();
		// A box shorter than the font is grown to the font height around its centre. A height of
		// 10 with a font height of 16 moves Y up by 3 and makes the height 16.
		if (r.Height < this.ShapeContext.TextFont().Height)
		{
			float offset = (this.ShapeContext.TextFont().Height - r.Height) / 2;
			r = new RectangleF(r.X, r.Y - offset, r.Width, this.ShapeContext.TextFont().Height);
		}

		// Output text.
		BrushFactory2.DrawText(this.Canvas2, this.ShapeContext, r, this.ShapeContext.Label(), this.ShapeContext.Alignment(), this.ShapeContext.TextFont(), this.ShapeContext.TextColor(), this.ShapeContext.StartCap(), this.ShapeContext.EndCap());

		#endregion
	}
}
