/*
 * Renders a shape described by a PathGeometry. Each encoded coordinate is either a literal or a
 * formula reference, and formulas are evaluated against the adjustment values and the shape's
 * aspect ratio. The resolved points are mapped from the geometry's coordinate space onto
 * Left/Top/Width/Height, and the segment command list becomes one or more GraphicsPath pieces.
 * Draw calls BuildPath repeatedly, with a PathBuilder3 cursor carrying the segment and point
 * positions between calls, then sends the collected pieces to the RenderContext in two passes.
 * Adjustments are seeded in the constructor and read by every formula resolution, while flip and
 * rotation state feed only GetFlipTransform.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ShapeRenderer2
{
	/// <summary>
	/// Working adjustment values passed to every formula evaluation; left null when the geometry
	/// has no defaults in rtq.
	/// </summary>
	internal int[] Adjustments;

	private PathGeometry definition;

	private int left;

	private int top;

	private int width;

	private int height;

	private ShapeType3 kind;

	private System.Drawing.Color lineColor;

	private float lineWidth;

	private System.Drawing.Color fillColor;

	private bool flipHorizontal;

	private bool flipVertical;

	private float rotation;

	internal ShapeRenderer2(ShapeType3 kind, int left, int top, int width, int height, int[] adjustments, System.Drawing.Color lineColor, float lineWidth, System.Drawing.Color fillColor)
	{
		this.left = left;
		this.top = top;
		this.width = width;
		this.height = height;
		this.kind = kind;
		this.lineColor = lineColor;
		this.lineWidth = lineWidth;
		this.fillColor = fillColor;
		// When no geometry exists for the kind, construction stops here with Adjustments null, so
		// GetAdjustments later returns null.
		definition = PathGeometry.ruj(Kind);
		if (definition == null)
		{
			return;
		}
		if (Definition.rtq != null)
		{
			// Defaults are cloned so the overrides below never change the shared geometry's array.
			Adjustments = (int[])Definition.rtq.Clone();
			if (adjustments != null)
			{
				// Only the overlapping prefix is overridden: with 3 defaults and 5 supplied
				// values, the last two supplied values are ignored; with 1 supplied value,
				// defaults 2 and 3 stay.
				int count = System.Math.Min(adjustments.Length, Adjustments.Length);
				for (int i = 0; i < count; i++)
				{
					Adjustments[i] = adjustments[i];
				}
			}
		}
	}

	/// <summary>
	/// Takes the geometry directly instead of looking it up by kind, and applies only its default
	/// adjustments, with no override array.
	/// </summary>
	internal ShapeRenderer2(ShapeType3 kind, int left, int top, int width, int height, System.Drawing.Color lineColor, float lineWidth, System.Drawing.Color fillColor, PathGeometry geometry)
	{
		this.left = left;
		this.top = top;
		this.width = width;
		this.height = height;
		this.kind = kind;
		this.lineColor = lineColor;
		this.lineWidth = lineWidth;
		this.fillColor = fillColor;
		definition = geometry;
		if (definition != null && geometry.rtq != null)
		{
			Adjustments = (int[])geometry.rtq.Clone();
		}
	}

	internal PathGeometry Definition
	{
		get
		{
			return definition;
		}
		set
		{
			definition = value;
		}
	}

	private int CoordWidth
	{
		get
		{
			int value = Definition.rts;
			// A value is literal unless its top two bits are 1 then 0, meaning it lies below
			// -1073741824. Only then do the low 16 bits, taken as a short, name a formula:
			// 0x80000003 resolves formula 3.
			if ((value & int.MinValue) == 0 || value >= -1073741824)
			{
				return value;
			}
			return (int)ResolveFormula((short)(value & 0xFFFF), (float)Width, Height);
		}
	}

	private int CoordHeight
	{
		get
		{
			// Uses the same literal-or-formula rule as CoordWidth, on rts's counterpart rtt.
			int value = Definition.rtt;
			if ((value & int.MinValue) == 0 || value >= -1073741824)
			{
				return value;
			}
			return (int)ResolveFormula((short)(value & 0xFFFF), (float)Width, Height);
		}
	}

	private System.Drawing.PointF[] GetPathPoints()
	{
		// Resolves every point of rtn with the literal-or-formula rule; results stay in the
		// geometry's coordinate space and are scaled later by Draw's matrix.
		System.Drawing.Point[] source = Definition.rtn;
		System.Drawing.PointF[] result = new System.Drawing.PointF[source.Length];
		float shapeWidth = Width;
		float shapeHeight = Height;
		for (int i = 0; i < source.Length; i++)
		{
			System.Drawing.Point point = source[i];
			result[i] = new System.Drawing.PointF(((point.X & int.MinValue) == 0 || point.X >= -1073741824) ? point.X : ResolveFormula((short)(point.X & 0xFFFF), shapeWidth, shapeHeight), ((point.Y & int.MinValue) == 0 || point.Y >= -1073741824) ? point.Y : ResolveFormula((short)(point.Y & 0xFFFF), shapeWidth, shapeHeight));
		}
		return result;
	}

	private System.Drawing.PointF[] GetRelativePoints()
	{
		float shapeWidth = Width;
		float shapeHeight = Height;
		System.Drawing.Point[] source = Definition.rtu;
		System.Drawing.PointF[] result = new System.Drawing.PointF[source.Length];
		for (int i = 0; i < source.Length; i++)
		{
			System.Drawing.Point point = source[i];
			// Each resolved coordinate is divided by the coordinate size, giving a fraction of the
			// shape: with CoordWidth 21600, X 5400 becomes 0.25.
			result[i] = new System.Drawing.PointF((((point.X & int.MinValue) == 0 || point.X >= -1073741824) ? ((float)point.X) : ResolveFormula((short)(point.X & 0xFFFF), shapeWidth, shapeHeight)) / (float)CoordWidth, (((point.Y & int.MinValue) == 0 || point.Y >= -1073741824) ? ((float)point.Y) : ResolveFormula((short)(point.Y & 0xFFFF), shapeWidth, shapeHeight)) / (float)CoordHeight);
		}
		return result;
	}

	/// <summary>
	/// Resolves the two corners auun and auuo of entry index of rtr and returns them as x, y,
	/// width, height, still in coordinate space.
	/// </summary>
	private System.Drawing.RectangleF GetTextRect(int index)
	{
		System.Drawing.Point topLeft = Definition.rtr[index].auun;
		System.Drawing.Point bottomRight = Definition.rtr[index].auuo;
		float shapeWidth = Width;
		float shapeHeight = Height;
		float x = ((topLeft.X & int.MinValue) == 0 || topLeft.X >= -1073741824) ? ((float)topLeft.X) : ResolveFormula((short)(topLeft.X & 0xFFFF), shapeWidth, shapeHeight);
		float right = ((bottomRight.X & int.MinValue) == 0 || bottomRight.X >= -1073741824) ? ((float)bottomRight.X) : ResolveFormula((short)(bottomRight.X & 0xFFFF), shapeWidth, shapeHeight);
		float rectWidth = right - x;
		float y = ((topLeft.Y & int.MinValue) == 0 || topLeft.Y >= -1073741824) ? ((float)topLeft.Y) : ResolveFormula((short)(topLeft.Y & 0xFFFF), shapeWidth, shapeHeight);
		float bottom = ((bottomRight.Y & int.MinValue) == 0 || bottomRight.Y >= -1073741824) ? ((float)bottomRight.Y) : ResolveFormula((short)(bottomRight.Y & 0xFFFF), shapeWidth, shapeHeight);
		float rectHeight = bottom - y;
		return new System.Drawing.RectangleF(x, y, rectWidth, rectHeight);
	}

	public System.Drawing.RectangleF GetBounds()
	{
		// Text rectangle 0 is scaled into shape units and offset by Left/Top. Each component is
		// truncated to an integer: with Width 200, CoordWidth 21600 and X 5400, x becomes Left +
		// 50.
		System.Drawing.RectangleF textRect = GetTextRect(0);
		float scaleX = (float)Width / (float)CoordWidth;
		float scaleY = Height / (float)CoordHeight;
		float x = (float)(int)(Left + textRect.X * scaleX);
		float y = (float)(int)(Top + textRect.Y * scaleY);
		float boundsWidth = (float)(int)(textRect.Width * scaleX);
		float boundsHeight = (float)(int)(textRect.Height * scaleY);
		return new System.Drawing.RectangleF(x, y, boundsWidth, boundsHeight);
	}

	/// <summary>
	/// Evaluates formula index through Definition.ruj, which also reports flags, then corrects for
	/// a non-square shape using the shorter-to-longer side ratio.
	/// </summary>
	private float ResolveFormula(short index, float shapeWidth, float shapeHeight)
	{
		byte flags = 0;
		float value = Definition.ruj(index, Adjustments, ref flags);
		// For a wider shape, flags 1 and 2 apply. Both together scale the value about 10800, flag
		// 1 alone scales it toward 0, and flag 2 alone scales its distance from CoordWidth. With
		// Width 200, Height 100 and both flags, 14800 becomes 4000 × 0.5 + 10800 = 12800.
		if (shapeWidth > shapeHeight)
		{
			float ratio = shapeHeight / shapeWidth;
			if ((flags & 1) != 0)
			{
				if ((flags & 2) != 0)
				{
					value = (value - 10800f) * ratio + 10800f;
				}
				else
				{
					value *= ratio;
				}
			}
			else if ((flags & 2) != 0)
			{
				value = (float)CoordWidth - ((float)CoordWidth - value) * ratio;
			}
		}
		else
		{
			// Otherwise flags 4 and 8 play the same roles against CoordHeight, with ratio width
			// over height.
			float ratio = shapeWidth / shapeHeight;
			if ((flags & 4) != 0)
			{
				if ((flags & 8) != 0)
				{
					value = (value - 10800f) * ratio + 10800f;
				}
				else
				{
					value *= ratio;
				}
			}
			else if ((flags & 8) != 0)
			{
				value = (float)CoordHeight - ((float)CoordHeight - value) * ratio;
			}
		}
		return value;
	}

	/// <summary>
	/// Returns the next path piece, or null when nothing is left. The top 4 bits of each segment
	/// select the command. state.abgg holds the next segment index and state.abgh the next point
	/// index, and both are written back before each return so the following call resumes there.
	/// </summary>
	private System.Drawing.Drawing2D.GraphicsPath BuildPath(ref PathBuilder3 state, ushort[] segments, System.Drawing.PointF[] points, out ShadeKind shade, out ShadeSide side, out bool marked, out bool flagged)
	{
		System.Drawing.Drawing2D.GraphicsPath graphicsPath;
		shade = ShadeKind.Normal;
		side = ShadeSide.Styled;
		marked = false;
		flagged = true;
		// With no segment list, all points become a single closed polygon. abgg is set to 1 so
		// that the next call returns null.
		if (segments == null || segments.Length == 0)
		{
			if (points == null || points.Length == 0)
			{
				return null;
			}
			if (state.abgg != 0)
			{
				return null;
			}
			graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
			graphicsPath.AddLines(points);
			graphicsPath.CloseFigure();
			state.abgg = 1;
			state.abgh = points.Length;
			return graphicsPath;
		}
		graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
		int segmentIndex = state.abgg;
		bool pendingMove = false;
		bool hasClosed = false;
		bool figureClosed = false;
		bool noFill = false;
		bool noStroke = false;
		// pointIndex walks the points as they are consumed. nextPoint is where the current command
		// should leave it, and it is restored after each command even when that command threw.
		int pointIndex = state.abgh;
		int nextPoint = state.abgh;
		int figureStart = state.abgh;
		while (segmentIndex < segments.Length)
		{
			try
			{
				ushort segment = segments[segmentIndex++];
				int count;
				switch (segment >> 12)
				{
				case 0:
					count = segment & 0xFFF;
					// A command that opens a figure first steps past its start point, so each
					// piece is drawn from points[pointIndex - 1]. Two lines from index 0 use
					// points 0→1 and 1→2, then leave pointIndex at 3.
					if (pendingMove || graphicsPath.PointCount == 0)
					{
						pointIndex++;
					}
					pendingMove = false;
					nextPoint = pointIndex + count;
					for (int i = 0; i < count; i++)
					{
						graphicsPath.AddLine(points[pointIndex - 1], points[pointIndex]);
						pointIndex++;
					}
					break;
				case 2:
					count = segment & 0xFFF;
					if (pendingMove || graphicsPath.PointCount == 0)
					{
						pointIndex++;
					}
					pendingMove = false;
					// Each cubic uses the previous point plus three new ones.
					nextPoint = pointIndex + count * 3;
					for (int i = 0; i < count; i++)
					{
						graphicsPath.AddBezier(points[pointIndex - 1], points[pointIndex], points[pointIndex + 1], points[pointIndex + 2]);
						pointIndex += 3;
					}
					break;
				case 4:
					// A second move in a row consumes the previous move's point without drawing
					// it.
					if (pendingMove)
					{
						nextPoint++;
					}
					graphicsPath.StartFigure();
					hasClosed |= figureClosed;
					figureClosed = false;
					figureStart = pointIndex;
					pendingMove = true;
					break;
				case 6:
					graphicsPath.CloseFigure();
					figureClosed = true;
					if (graphicsPath.PointCount > 0)
					{
						hasClosed = true;
					}
					break;
				case 8:
					if (graphicsPath.PointCount == 0)
					{
						break;
					}
					// The figure is closed automatically when its last drawn point equals the
					// figure's start point.
					if (!figureClosed && graphicsPath.PointCount > 1 && graphicsPath.PathPoints[graphicsPath.PointCount - 1] == points[figureStart])
					{
						figureClosed = true;
						graphicsPath.CloseFigure();
					}
					hasClosed |= figureClosed;
					if (noFill)
					{
						shade = ShadeKind.None;
					}
					else
					{
						// The low 4 bits choose the shade. Bit 0x10 or an earlier sub-command 11
						// removes the outline, bit 0x20 selects the plain pen, and bit 0x100
						// clears flagged.
						switch (segment & 0xF)
						{
						case 1:
							shade = ShadeKind.DarkenLess;
							break;
						case 2:
							shade = ShadeKind.LightenLess;
							break;
						case 3:
							shade = ShadeKind.None;
							break;
						case 4:
							shade = ShadeKind.Normal;
							marked = true;
							break;
						case 5:
							shade = ShadeKind.Darken;
							break;
						case 6:
							shade = ShadeKind.Lighten;
							break;
						default:
							shade = ShadeKind.Normal;
							break;
						}
					}
					if ((segment & 0x10) != 0 || noStroke)
					{
						side = ShadeSide.None;
					}
					else
					{
						side = ((segment & 0x20) != 0) ? ShadeSide.Plain : ShadeSide.Styled;
					}
					flagged = (segment & 0x100) == 0;
					state.abgh = nextPoint;
					state.abgg = segmentIndex;
					return graphicsPath;
				case 10:
				case 11:
				{
					// Extended commands keep the count in the low 8 bits and a sub-command in bits
					// 8–11.
					count = segment & 0xFF;
					byte command = (byte)((segment & 0xF00) >> 8);
					switch (command)
					{
					case 3:
					case 4:
					case 5:
						if (count == 0)
						{
							break;
						}
						nextPoint = pointIndex + count;
						// Two points give an ellipse from opposite corners. A pending move is
						// first recorded as a zero-length line at the move point.
						if (count == 2)
						{
							if (pendingMove)
							{
								pointIndex++;
								nextPoint++;
								graphicsPath.AddLine(points[pointIndex - 1], points[pointIndex - 1]);
							}
							pendingMove = false;
							graphicsPath.AddEllipse(points[pointIndex].X, points[pointIndex].Y, points[pointIndex + 1].X - points[pointIndex].X, points[pointIndex + 1].Y - points[pointIndex].Y);
							pointIndex += 2;
							figureClosed = true;
						}
						else if (count % 4 == 0)
						{
							if (pendingMove)
							{
								pointIndex++;
								nextPoint++;
								graphicsPath.AddLine(points[pointIndex - 1], points[pointIndex - 1]);
							}
							pendingMove = false;
							while (count > 0)
							{
								// Each group of four points gives an arc: a bounding box from two
								// corners, then a start point and an end point whose angles are
								// measured from the box centre.
								System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(points[pointIndex].X, points[pointIndex].Y, points[pointIndex + 1].X - points[pointIndex].X, points[pointIndex + 1].Y - points[pointIndex].Y);
								System.Drawing.PointF start = points[pointIndex + 2];
								System.Drawing.PointF end = points[pointIndex + 3];
								System.Drawing.PointF center = new System.Drawing.PointF(bounds.Left + bounds.Width / 2f, bounds.Top + bounds.Height / 2f);
								float startAngle = GetAngle(start.X - center.X, start.Y - center.Y);
								float endAngle = GetAngle(end.X - center.X, end.Y - center.Y);
								float sweepAngle = endAngle - startAngle;
								// The sweep is first brought into 0–360. Every sub-command except
								// 5 then turns it negative, so start 90 and end 0 give 270 for 5
								// and -90 otherwise.
								if (sweepAngle < 0f)
								{
									sweepAngle += 360f;
								}
								if (command != 5)
								{
									sweepAngle -= 360f;
								}
								graphicsPath.AddArc(bounds, startAngle, sweepAngle);
								pointIndex += 4;
								count -= 4;
							}
						}
						else
						{
							// Any other count throws. The catch below drops that command, and
							// pointIndex resumes at nextPoint.
							throw new System.Exception(segment.ToString());
						}
						break;
					case 10:
						noFill = true;
						break;
					case 11:
						noStroke = true;
						break;
					default:
					{
						if (count == 0)
						{
							break;
						}
						if (pendingMove || graphicsPath.PointCount == 0)
						{
							pointIndex++;
						}
						pendingMove = false;
						nextPoint = pointIndex + count;
						// The sign relation of the first step is fixed once. Each step's bezier
						// starts horizontally when its own relation differs from it, and
						// sub-command 7 inverts that choice; the control points sit halfway along
						// dx and dy.
						bool sameSign = System.Math.Sign(points[pointIndex].X - points[pointIndex - 1].X) == System.Math.Sign(points[pointIndex].Y - points[pointIndex - 1].Y);
						for (int i = 0; i < count; i++)
						{
							System.Drawing.PointF from = points[pointIndex - 1];
							System.Drawing.PointF to = points[pointIndex];
							float dx = to.X - from.X;
							float dy = to.Y - from.Y;
							bool horizontalStart = sameSign != (System.Math.Sign(dx) == System.Math.Sign(dy));
							if (command == 7)
							{
								horizontalStart = !horizontalStart;
							}
							if (!horizontalStart)
							{
								graphicsPath.AddBezier(from, new System.Drawing.PointF(from.X, from.Y + dy / 2f), new System.Drawing.PointF(to.X - dx / 2f, to.Y), to);
							}
							else
							{
								graphicsPath.AddBezier(from, new System.Drawing.PointF(from.X + dx / 2f, from.Y), new System.Drawing.PointF(to.X, to.Y - dy / 2f), to);
							}
							pointIndex++;
						}
						break;
					}
					}
					break;
				}
				}
			}
			catch (System.Exception)
			{
			}
			pointIndex = nextPoint;
		}
		if (graphicsPath.PointCount <= 0)
		{
			return null;
		}
		// When the segments run out without an end command, only the fill depends on whether any
		// figure was closed. The cursor moves to the end so that the next call returns null.
		shade = hasClosed ? ShadeKind.Normal : ShadeKind.None;
		state.abgh = points.Length;
		state.abgg = segments.Length;
		return graphicsPath;
	}

	internal void Draw(RenderContext context, ShapeStyle style, System.Drawing.RectangleF area)
	{
		context.__n5feceb66ffc86f38d952786c(System.Drawing.Drawing2D.SmoothingMode.HighQuality);
		System.Drawing.Pen pen = new System.Drawing.Pen(lineColor, lineWidth);
		pen.StartCap = System.Drawing.Drawing2D.LineCap.Flat;
		pen.EndCap = System.Drawing.Drawing2D.LineCap.Flat;
		try
		{
			ushort[] segments = Definition.rto;
			float coordWidth = CoordWidth;
			float coordHeight = CoordHeight;
			System.Drawing.Drawing2D.Matrix matrix = new System.Drawing.Drawing2D.Matrix();
			matrix.Translate(Left, Top, System.Drawing.Drawing2D.MatrixOrder.Prepend);
			// Both transforms are prepended, so points are scaled first and then offset. With
			// CoordWidth 21600 and Width 216, X 10800 maps to Left + 108.
			matrix.Scale(Width / coordWidth, Height / coordHeight, System.Drawing.Drawing2D.MatrixOrder.Prepend);
			System.Drawing.PointF[] points = GetPathPoints();
			if (Kind == ShapeType3.Arc)
			{
				// Arc points are remapped in coordinate space before the matrix is applied.
				NormalizeArcPoints(points);
			}
			matrix.TransformPoints(points);
			ArrayList paintedPaths = new ArrayList();
			PathBuilder3 state = new PathBuilder3(0);
			while (true)
			{
				ShadeKind shade;
				ShadeSide side;
				bool marked;
				bool flagged;
				System.Drawing.Drawing2D.GraphicsPath graphicsPath = BuildPath(ref state, segments, points, out shade, out side, out marked, out flagged);
				if (graphicsPath == null)
				{
					break;
				}
				System.Drawing.Brush brush = null;
				// A fill brush is built only when a fill colour is set and the piece's shade is
				// not None.
				if (!fillColor.IsEmpty && shade != ShadeKind.None)
				{
					brush = BrushFactory2.hev(style.ausf(), graphicsPath);
				}
				System.Drawing.Pen linePen = null;
				if (!lineColor.IsEmpty)
				{
					switch (side)
					{
					case ShadeSide.None:
						break;
					case ShadeSide.Plain:
						linePen = pen;
						break;
					default:
						linePen = BrushFactory2.hev(style.ausg());
						break;
					}
				}
				paintedPaths.Add(new PaintedPath(graphicsPath, brush, linePen, flagged));
			}
			// All pieces are collected first and then issued in two passes, so every abgs call
			// reaches the context before any abgt call.
			foreach (PaintedPath paintedPath in paintedPaths)
			{
				if (paintedPath.abgs != null)
				{
					context.__n5feceb66ffc86f38d952786c(paintedPath.abgs, paintedPath.abgr);
				}
			}
			foreach (PaintedPath paintedPath in paintedPaths)
			{
				if (paintedPath.abgt != null)
				{
					context.__n5feceb66ffc86f38d952786c(paintedPath.abgt, paintedPath.abgr);
				}
			}
		}
		catch (System.Exception)
		{
		}
	}

	/// <summary>
	/// Mirrors the shape about its own centre line: y maps to 2·centerY − y, so with Top 0 and
	/// Height 100, y 20 becomes 80.
	/// </summary>
	internal virtual System.Drawing.Drawing2D.Matrix GetFlipTransform()
	{
		System.Drawing.Drawing2D.Matrix matrix = new System.Drawing.Drawing2D.Matrix();
		System.Drawing.Drawing2D.Matrix flipY = new System.Drawing.Drawing2D.Matrix(1f, 0f, 0f, -1f, 0f, 0f);
		System.Drawing.Drawing2D.Matrix flipX = new System.Drawing.Drawing2D.Matrix(-1f, 0f, 0f, 1f, 0f, 0f);
		float centerX = Left + (float)Width / 2f;
		float centerY = Top + Height / 2f;
		if (FlipVertical)
		{
			matrix.Multiply(flipY, System.Drawing.Drawing2D.MatrixOrder.Append);
			matrix.Translate(0f, centerY * 2f, System.Drawing.Drawing2D.MatrixOrder.Append);
		}
		if (FlipHorizontal)
		{
			matrix.Multiply(flipX, System.Drawing.Drawing2D.MatrixOrder.Append);
			matrix.Translate(centerX * 2f, 0f, System.Drawing.Drawing2D.MatrixOrder.Append);
		}
		float angle = Rotation;
		// RotateAt prepends by default, so the rotation is applied to points before the flips. A
		// single mirror reverses its direction, and negating the angle compensates.
		if (FlipVertical != FlipHorizontal)
		{
			angle = -angle;
		}
		matrix.RotateAt(angle, new System.Drawing.PointF(centerX, centerY));
		return matrix;
	}

	public ShapeType3 Kind
	{
		get
		{
			return kind;
		}
	}

	/// <summary>
	/// Returns a new wrapper on each call, or null when the geometry supplied no adjustment
	/// defaults.
	/// </summary>
	internal ShapeAdjustments GetAdjustments()
	{
		if (Adjustments == null)
		{
			return null;
		}
		return new ShapeAdjustments(this);
	}

	private static float GetAngle(float x, float y)
	{
		// Negative results are shifted into 0–360 by adding 360.
		float angle = (float)MathHelper3.ouq(System.Math.Atan2(y, x));
		if (angle < 0f)
		{
			angle += 360f;
		}
		return angle;
	}

	private void NormalizeArcPoints(System.Drawing.PointF[] points)
	{
		// Adjustments 0 and 1 are divided by 65536, reduced modulo 360, and then shifted into
		// 0–360 below.
		float startAngle = GetAdjustments().aenh(0) / 65536 % 360;
		float endAngle = GetAdjustments().aenh(1) / 65536 % 360;
		if (startAngle < 0f)
		{
			startAngle += 360f;
		}
		if (endAngle < 0f)
		{
			endAngle += 360f;
		}
		float top;
		float left;
		float bottom;
		float right;
		// Finds the box of the visible arc. An extreme point (points[0] or points[1]) is used when
		// the angle range crosses 270, 180 or 90; otherwise the arc's endpoints points[2] and
		// points[3] are used. In the wrapping case, where start is not below end, 0 is always
		// crossed, so right comes from points[1].
		if (startAngle < endAngle)
		{
			top = (startAngle < 270f && endAngle > 270f) ? points[0].Y : System.Math.Min(points[2].Y, points[3].Y);
			left = (startAngle < 180f && endAngle > 180f) ? points[0].X : System.Math.Min(points[2].X, points[3].X);
			bottom = (startAngle < 90f && endAngle > 90f) ? points[1].Y : System.Math.Max(points[2].Y, points[3].Y);
			right = System.Math.Max(points[2].X, points[3].X);
		}
		else
		{
			top = (startAngle < 270f || endAngle > 270f) ? points[0].Y : System.Math.Min(points[2].Y, points[3].Y);
			left = (startAngle < 180f || endAngle > 180f) ? points[0].X : System.Math.Min(points[2].X, points[3].X);
			bottom = (startAngle < 90f || endAngle > 90f) ? points[1].Y : System.Math.Max(points[2].Y, points[3].Y);
			right = points[1].X;
		}
		// The box is widened to always contain 10800 on both axes.
		top = System.Math.Min(top, 10800f);
		left = System.Math.Min(left, 10800f);
		bottom = System.Math.Max(bottom, 10800f);
		right = System.Math.Max(right, 10800f);
		float arcWidth = right - left;
		float arcHeight = bottom - top;
		float scaleX = points[1].X;
		float scaleY = points[1].Y;
		// A box narrower than 1 on either axis leaves the points unchanged and avoids dividing by
		// a near-zero size.
		if (arcHeight < 1f || arcWidth < 1f)
		{
			return;
		}
		for (int i = 0; i < points.Length; i++)
		{
			// Every point is stretched so the box fills 0 to points[1].X and 0 to points[1].Y,
			// using that corner's values as read before the loop.
			points[i].X = (points[i].X - left) / arcWidth * scaleX;
			points[i].Y = (points[i].Y - top) / arcHeight * scaleY;
		}
	}

	private static float ApplyAspect(float value, byte flags, float shapeWidth, float shapeHeight, int coordWidth, int coordHeight)
	{
		if (shapeWidth > shapeHeight)
		{
			float ratio = shapeHeight / shapeWidth;
			if ((flags & 1) != 0)
			{
				if ((flags & 2) != 0)
				{
					value = (value - 10800f) * ratio + 10800f;
				}
				else
				{
					value *= ratio;
				}
			}
			else if ((flags & 2) != 0)
			{
				value = (float)coordWidth - ((float)coordWidth - value) * ratio;
			}
		}
		else
		{
			float ratio = shapeWidth / shapeHeight;
			if ((flags & 4) != 0)
			{
				if ((flags & 8) != 0)
				{
					value = (value - 10800f) * ratio + 10800f;
				}
				else
				{
					value *= ratio;
				}
			}
			else if ((flags & 8) != 0)
			{
				value = (float)coordHeight - ((float)coordHeight - value) * ratio;
			}
		}
		return value;
	}

	public int Width
	{
		get
		{
			return width;
		}
	}

	public float Height
	{
		get
		{
			return height;
		}
	}

	public float Left
	{
		get
		{
			return left;
		}
	}

	public float Top
	{
		get
		{
			return top;
		}
	}

	public bool FlipVertical
	{
		get
		{
			return flipVertical;
		}
		set
		{
			flipVertical = value;
		}
	}

	public bool FlipHorizontal
	{
		get
		{
			return flipHorizontal;
		}
		set
		{
			flipHorizontal = value;
		}
	}

	public float Rotation
	{
		get
		{
			return rotation;
		}
		set
		{
			rotation = value;
		}
	}
}
