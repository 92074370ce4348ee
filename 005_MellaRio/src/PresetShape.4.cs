/*
 * Draws a preset geometric shape from a shared path definition, scaled into a pixel rectangle. The
 * definition holds vertices, segment commands, handles and text rectangles in its own coordinate
 * space; any coordinate below -1073741824 is a formula reference that ResolveValue evaluates
 * against AdjustValues and then corrects for the shape's aspect ratio. Draw resolves and
 * transforms all vertices once, then calls BuildNextPath repeatedly with a shared cursor, so each
 * call yields the next sub-path. It fills every sub-path before stroking any of them.
 * CreateTransformMatrix separately builds the flip and rotation transform around the shape's
 * centre.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class PresetShape {

	/// <summary>
	/// Per-instance copy of the geometry's default adjustment values, read by formula evaluation;
	/// stays null when the geometry or its defaults are missing, and Adjustments() then returns
	/// null.
	/// </summary>
	internal int[] AdjustValues;

	private PathDefinition geometry;

	private int offsetX;

	private int offsetY;

	private int width;

	private int height;

	private ShapeKind4 shapeType;

	private System.Drawing.Color lineColor;

	private float lineWidth;

	private System.Drawing.Color fillColor;

	private bool flipVertical;

	private bool flipHorizontal;

	private float rotation;

	/// <summary>
	/// Looks up the geometry by shape kind, copies its defaults, then overlays caller values only
	/// up to the shorter length; e.g. with 3 defaults and 5 supplied values, only the first 3 are
	/// taken.
	/// </summary>
	internal PresetShape(ShapeKind4 shapeType, int offsetX, int offsetY, int width, int height, int[] adjustments, System.Drawing.Color lineColor, float lineWidth, System.Drawing.Color fillColor)
	{
		this.offsetX = offsetX;
		this.offsetY = offsetY;
		this.width = width;
		this.height = height;
		this.shapeType = shapeType;
		this.lineColor = lineColor;
		this.lineWidth = lineWidth;
		this.fillColor = fillColor;
		this.geometry = PathDefinition.Lookup(this.ShapeType());
		if (this.geometry == null)
		{
			return;
		}
		if (this.Geometry().DefaultAdjustments == null)
		{
			return;
		}
		// Cloning keeps later edits to AdjustValues from changing the definition's shared default
		// array.
		this.AdjustValues = (int[])this.Geometry().DefaultAdjustments.Clone();
		if (adjustments == null)
		{
			return;
		}
		int count = System.Math.Min(adjustments.Length, this.AdjustValues.Length);
		int index = 0;
		while (index < count)
		{
			this.AdjustValues[index] = adjustments[index];
			index++;
		}
	}

	/// <summary>
	/// Uses a caller-supplied geometry instead of the lookup and always starts from its default
	/// adjustments.
	/// </summary>
	internal PresetShape(ShapeKind4 shapeType, int offsetX, int offsetY, int width, int height, System.Drawing.Color lineColor, float lineWidth, System.Drawing.Color fillColor, PathDefinition geometry)
	{
		this.offsetX = offsetX;
		this.offsetY = offsetY;
		this.width = width;
		this.height = height;
		this.shapeType = shapeType;
		this.lineColor = lineColor;
		this.lineWidth = lineWidth;
		this.fillColor = fillColor;
		this.geometry = geometry;
		if (this.geometry == null)
		{
			return;
		}
		if (geometry.DefaultAdjustments == null)
		{
			return;
		}
		this.AdjustValues = (int[])geometry.DefaultAdjustments.Clone();
	}

	internal PathDefinition Geometry()
	{
		return this.geometry;
	}

	internal void Geometry(PathDefinition value)
	{
		this.geometry = value;
	}

	/// <summary>
	/// A coordinate width with the sign bit set and below -1073741824 is a formula reference; its
	/// low 16 bits are the formula index passed to ResolveValue, otherwise the stored value is used
	/// as is.
	/// </summary>
	private int CoordSizeX()
	{
		int value = this.Geometry().CoordWidth;
		if ((value & int.MinValue) != 0 && value < -1073741824)
		{
			return (int)this.ResolveValue((short)(value & 65535), (float)this.Width(), this.Height());
		}
		return value;
	}

	/// <summary>
	/// Same decoding as CoordSizeX, applied to the definition's coordinate height.
	/// </summary>
	private int CoordSizeY()
	{
		int value = this.Geometry().CoordHeight;
		if ((value & int.MinValue) != 0 && value < -1073741824)
		{
			return (int)this.ResolveValue((short)(value & 65535), (float)this.Width(), this.Height());
		}
		return value;
	}

	/// <summary>
	/// Resolves each definition vertex into a float point in coordinate space, evaluating formula
	/// references per axis; the result is not yet scaled to pixels.
	/// </summary>
	private System.Drawing.PointF[] GetVertices()
	{
		System.Drawing.Point[] vertices = this.Geometry().Vertices;
		System.Drawing.PointF[] result = new System.Drawing.PointF[vertices.Length];
		float shapeWidth = (float)this.Width();
		float shapeHeight = this.Height();
		for (int i = 0; i < vertices.Length; i++)
		{
			System.Drawing.Point point = vertices[i];
			result[i] = new System.Drawing.PointF(((point.X & int.MinValue) != 0 && point.X < -1073741824) ? this.ResolveValue((short)(point.X & 65535), shapeWidth, shapeHeight) : ((float)point.X), ((point.Y & int.MinValue) != 0 && point.Y < -1073741824) ? this.ResolveValue((short)(point.Y & 65535), shapeWidth, shapeHeight) : ((float)point.Y));
		}
		return result;
	}

	/// <summary>
	/// Resolves handle positions and divides them by the coordinate size, so each handle comes out
	/// as a fraction of the shape; e.g. X 500 with CoordSizeX 1000 gives 0.5.
	/// </summary>
	private System.Drawing.PointF[] GetHandlePoints()
	{
		float shapeWidth = (float)this.Width();
		float shapeHeight = this.Height();
		System.Drawing.Point[] handles = this.Geometry().Handles;
		System.Drawing.PointF[] array = new System.Drawing.PointF[handles.Length];
		for (int i = 0; i < handles.Length; i++)
		{
			System.Drawing.Point point = handles[i];
			array[i] = new System.Drawing.PointF((((point.X & int.MinValue) != 0 && point.X < -1073741824) ? this.ResolveValue((short)(point.X & 65535), shapeWidth, shapeHeight) : (float)point.X) / (float)this.CoordSizeX(), (((point.Y & int.MinValue) != 0 && point.Y < -1073741824) ? this.ResolveValue((short)(point.Y & 65535), shapeWidth, shapeHeight) : (float)point.Y) / (float)this.CoordSizeY());
		}
		return array;
	}

	/// <summary>
	/// Resolves one text rectangle's corners in coordinate space and builds the rectangle from
	/// them; right below left gives a negative width.
	/// </summary>
	private System.Drawing.RectangleF GetTextRectangle(int index)
	{
		System.Drawing.Point topLeft = this.Geometry().TextRectangles[index].TopLeft;
		System.Drawing.Point bottomRight = this.Geometry().TextRectangles[index].BottomRight;
		float shapeWidth = (float)this.Width();
		float shapeHeight = this.Height();
		float left = ((topLeft.X & int.MinValue) != 0 && topLeft.X < -1073741824) ? this.ResolveValue((short)(topLeft.X & 65535), shapeWidth, shapeHeight) : topLeft.X;
		float right = ((bottomRight.X & int.MinValue) != 0 && bottomRight.X < -1073741824) ? this.ResolveValue((short)(bottomRight.X & 65535), shapeWidth, shapeHeight) : bottomRight.X;
		float top = ((topLeft.Y & int.MinValue) != 0 && topLeft.Y < -1073741824) ? this.ResolveValue((short)(topLeft.Y & 65535), shapeWidth, shapeHeight) : topLeft.Y;
		float bottom = ((bottomRight.Y & int.MinValue) != 0 && bottomRight.Y < -1073741824) ? this.ResolveValue((short)(bottomRight.Y & 65535), shapeWidth, shapeHeight) : bottomRight.Y;
		float rectWidth = right - left;
		float rectHeight = bottom - top;
		return new System.Drawing.RectangleF(left, top, rectWidth, rectHeight);
	}

	/// <summary>
	/// Maps the first text rectangle to pixels; e.g. width 200 and CoordSizeX 1000 give scaleX 0.2,
	/// so text X 100 becomes OffsetX + 20. Each value is truncated to a whole number.
	/// </summary>
	public System.Drawing.RectangleF Bounds()
	{
		System.Drawing.RectangleF textRect = this.GetTextRectangle(0);
		float scaleX = (float)this.Width() / (float)this.CoordSizeX();
		float scaleY = this.Height() / (float)this.CoordSizeY();
		return new System.Drawing.RectangleF((float)((int)(this.OffsetX() + textRect.X * scaleX)), (float)((int)(this.OffsetY() + textRect.Y * scaleY)), (float)((int)(textRect.Width * scaleX)), (float)((int)(textRect.Height * scaleY)));
	}

	/// <summary>
	/// Evaluates a formula, then uses the returned flags to shrink the result along the shorter
	/// side. With width 200 and height 100 the ratio is 0.5: flags 1 and 2 map 20000 to (20000 -
	/// 10800) * 0.5 + 10800 = 15400, flag 1 alone gives 10000, and flag 2 alone with CoordSizeX
	/// 1000 maps 800 to 1000 - 200 * 0.5 = 900.
	/// </summary>
	private float ResolveValue(short formula, float shapeWidth, float shapeHeight)
	{
		byte flags = 0;
		float value = this.Geometry().Evaluate(formula, this.AdjustValues, ref flags);
		// Only one axis pair of flags applies: bits 1 and 2 when the shape is wider than tall,
		// bits 4 and 8 otherwise, including square shapes.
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
				value = this.CoordSizeX() - (this.CoordSizeX() - value) * ratio;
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
				value = this.CoordSizeY() - (this.CoordSizeY() - value) * ratio;
			}
		}
		return value;
	}

	/// <summary>
	/// Consumes segment commands from the cursor in state, where RowIndex is the next segment and
	/// ColumnIndex the next vertex, and returns one path per end command, or null once nothing is
	/// left. The fill, line, alternate-fill and visibility outputs describe only the returned path.
	/// </summary>
	private System.Drawing.Drawing2D.GraphicsPath BuildNextPath(ref ShapeSettings state, ushort[] segments, System.Drawing.PointF[] vertices, out ShapeSettings.Segment fillKind, out ShapeSettings.Alignment lineKind, out bool alternateFill, out bool isVisible)
	{
		fillKind = ShapeSettings.Segment.Normal;
		lineKind = ShapeSettings.Alignment.StyleLine;
		alternateFill = false;
		isVisible = true;
		// Without segment commands the vertices form a single closed polygon, returned once;
		// RowIndex 1 makes the next call return null.
		if (segments == null || segments.Length == 0)
		{
			if (vertices == null || vertices.Length == 0)
			{
				return null;
			}
			if (state.RowIndex != 0)
			{
				return null;
			}
			System.Drawing.Drawing2D.GraphicsPath polygon = new System.Drawing.Drawing2D.GraphicsPath();
			polygon.AddLines(vertices);
			polygon.CloseFigure();
			state.RowIndex = 1;
			state.ColumnIndex = vertices.Length;
			return polygon;
		}
		// The command sits in the top 4 bits of each segment word. moved marks a pending move, so
		// the next drawing command steps past the move's vertex. nextVertex is where the vertex
		// cursor must be after the current command.
		System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
		int segmentIndex = state.RowIndex;
		bool moved = false;
		bool hasClosedFigure = false;
		bool figureClosed = false;
		bool noFill = false;
		bool noStroke = false;
		int vertexIndex = state.ColumnIndex;
		int nextVertex = state.ColumnIndex;
		int figureStart = state.ColumnIndex;
		while (segmentIndex < segments.Length)
		{
			try
			{
				// The index advances before decoding, so the saved RowIndex points past an end
				// command.
				ushort segment = segments[segmentIndex++];
				switch (segment >> 12)
				{
				case 0:
				{
					// Lines: the low 12 bits give the count. If the path is empty or follows a
					// move, the current vertex is the start point; e.g. from cursor 0 with count 2
					// it draws 0→1 and 1→2 and leaves the cursor at 3.
					int count = segment & 4095;
					if (moved || path.PointCount == 0)
					{
						vertexIndex++;
					}
					moved = false;
					nextVertex = vertexIndex + count;
					for (int i = 0; i < count; i++)
					{
						path.AddLine(vertices[vertexIndex - 1], vertices[vertexIndex]);
						vertexIndex++;
					}
					break;
				}
				case 2:
				{
					// Cubic Beziers use three vertices each after the shared start point, so the
					// cursor moves by count * 3.
					int count = segment & 4095;
					if (moved || path.PointCount == 0)
					{
						vertexIndex++;
					}
					moved = false;
					nextVertex = vertexIndex + count * 3;
					for (int i = 0; i < count; i++)
					{
						path.AddBezier(vertices[vertexIndex - 1], vertices[vertexIndex], vertices[vertexIndex + 1], vertices[vertexIndex + 2]);
						vertexIndex += 3;
					}
					break;
				}
				// A second move in a row skips the earlier move's vertex. figureStart records the
				// vertex the new figure begins at, for the auto-close check at the end command.
				case 4:
					if (moved)
					{
						nextVertex++;
					}
					path.StartFigure();
					hasClosedFigure |= figureClosed;
					figureClosed = false;
					figureStart = vertexIndex;
					moved = true;
					break;
				case 6:
					path.CloseFigure();
					figureClosed = true;
					if (path.PointCount > 0)
					{
						hasClosedFigure = true;
					}
					break;
				// End command: finishes this sub-path, saves the cursor in state for the next call
				// and maps the low bits to the fill kind and flags 16, 32 and 256 to the line kind
				// and visibility.
				case 8:
					if (path.PointCount == 0)
					{
						break;
					}
					// An open figure whose last point lands exactly on its start vertex is closed
					// here, so it counts as closed for filling.
					if (!figureClosed && path.PointCount > 1 && path.PathPoints[path.PointCount - 1] == vertices[figureStart])
					{
						figureClosed = true;
						path.CloseFigure();
					}
					hasClosedFigure |= figureClosed;
					// A no-fill escape seen earlier in this sub-path overrides the fill bits of
					// the end command.
					if (noFill)
					{
						fillKind = ShapeSettings.Segment.None;
					}
					else
					{
						switch (segment & 15)
						{
						case 1:
							fillKind = ShapeSettings.Segment.DarkenLess;
							break;
						case 2:
							fillKind = ShapeSettings.Segment.Lighten;
							break;
						case 3:
							fillKind = ShapeSettings.Segment.None;
							break;
						case 4:
							fillKind = ShapeSettings.Segment.Normal;
							alternateFill = true;
							break;
						case 5:
							fillKind = ShapeSettings.Segment.Darken;
							break;
						case 6:
							fillKind = ShapeSettings.Segment.LightenLess;
							break;
						default:
							fillKind = ShapeSettings.Segment.Normal;
							break;
						}
					}
					if ((segment & 16) != 0 || noStroke)
					{
						lineKind = ShapeSettings.Alignment.None;
					}
					else if ((segment & 32) != 0)
					{
						lineKind = ShapeSettings.Alignment.ShapeLine;
					}
					else
					{
						lineKind = ShapeSettings.Alignment.StyleLine;
					}
					isVisible = (segment & 256) == 0;
					state.ColumnIndex = nextVertex;
					state.RowIndex = segmentIndex;
					return path;
				case 10:
				// Escape commands: bits 8 to 11 give the kind and the low 8 bits the vertex count.
				case 11:
				{
					int count = segment & 255;
					int kind = (segment & 3840) >> 8;
					switch (kind)
					{
					case 3:
					case 4:
					case 5:
						// Kinds 3 to 5 with a count of 2 give an ellipse from two corner vertices;
						// otherwise each arc needs four vertices: two bounding-box corners, then
						// start and end points.
						if (count == 0)
						{
							break;
						}
						nextVertex = vertexIndex + count;
						if (count == 2)
						{
							// After a move, a zero-length line at the move point records it in the
							// path before the ellipse is added.
							if (moved)
							{
								vertexIndex++;
								nextVertex++;
								path.AddLine(vertices[vertexIndex - 1], vertices[vertexIndex - 1]);
							}
							moved = false;
							path.AddEllipse(vertices[vertexIndex].X, vertices[vertexIndex].Y, vertices[vertexIndex + 1].X - vertices[vertexIndex].X, vertices[vertexIndex + 1].Y - vertices[vertexIndex].Y);
							vertexIndex += 2;
							figureClosed = true;
							break;
						}
						// A count that is not a multiple of 4 throws, and the catch below then
						// jumps the cursor to nextVertex, skipping these vertices.
						if (count % 4 != 0)
						{
							throw new System.Exception(segment.ToString());
						}
						if (moved)
						{
							vertexIndex++;
							nextVertex++;
							path.AddLine(vertices[vertexIndex - 1], vertices[vertexIndex - 1]);
						}
						moved = false;
						while (count > 0)
						{
							RectangleF rectangleF = new System.Drawing.RectangleF(vertices[vertexIndex].X, vertices[vertexIndex].Y, vertices[vertexIndex + 1].X - vertices[vertexIndex].X, vertices[vertexIndex + 1].Y - vertices[vertexIndex].Y);
							PointF startPoint = vertices[vertexIndex + 2];
							PointF endPoint = vertices[vertexIndex + 3];
							PointF center = new PointF(rectangleF.Left + rectangleF.Width / 2f, rectangleF.Top + rectangleF.Height / 2f);
							float dx = startPoint.X - center.X;
							float dy = startPoint.Y - center.Y;
							// Angles are measured from the box centre; e.g. a start point straight
							// above the centre gives atan2(-1, 0) = -90°, stored as 270°.
							float startAngle = ComputeAngle(dx, dy);
							dx = endPoint.X - center.X;
							dy = endPoint.Y - center.Y;
							float endAngle = ComputeAngle(dx, dy);
							// The sweep is first made positive; e.g. 270° to 90° gives -180°, then
							// 180°. Every kind except 5 then takes the negative sweep, here -180°.
							float sweepAngle = endAngle - startAngle;
							if (sweepAngle < 0f)
							{
								sweepAngle += 360f;
							}
							if (kind != 5)
							{
								sweepAngle -= 360f;
							}
							path.AddArc(rectangleF, startAngle, sweepAngle);
							vertexIndex += 4;
							count -= 4;
						}
						break;
					case 10:
						// Flags the rest of this sub-path as unfilled; the end command reads it.
						noFill = true;
						break;
					case 11:
						// Flags the rest of this sub-path as unstroked; the end command reads it.
						noStroke = true;
						break;
					default:
					{
						// Other escape kinds draw each step as a curved elbow: the Bezier control
						// points bend horizontally or vertically first, chosen by comparing each
						// step's direction signs with those of the first step, and kind 7 inverts
						// that choice.
						if (count == 0)
						{
							break;
						}
						if (moved || path.PointCount == 0)
						{
							vertexIndex++;
						}
						moved = false;
						nextVertex = vertexIndex + count;
						bool firstSameSign = Math.Sign(vertices[vertexIndex].X - vertices[vertexIndex - 1].X) == Math.Sign(vertices[vertexIndex].Y - vertices[vertexIndex - 1].Y);
						for (int i = 0; i < count; i++)
						{
							PointF from = vertices[vertexIndex - 1];
							PointF to = vertices[vertexIndex];
							float dx = to.X - from.X;
							float dy = to.Y - from.Y;
							bool horizontalFirst = firstSameSign != (Math.Sign(dx) == Math.Sign(dy));
							if (kind == 7)
							{
								horizontalFirst = !horizontalFirst;
							}
							if (horizontalFirst)
							{
								// Horizontal-first: e.g. from (0,0) to (10,20) the control points
								// are (5,0) and (10,10).
								path.AddBezier(from, new PointF(from.X + dx / 2f, from.Y), new PointF(to.X, to.Y - dy / 2f), to);
							}
							else
							{
								path.AddBezier(from, new PointF(from.X, from.Y + dy / 2f), new PointF(to.X - dx / 2f, to.Y), to);
							}
							vertexIndex++;
						}
						break;
					}
					}
					break;
				}
				}
			}
			catch (Exception)
			{
			}
			// After every command, including one that failed, the cursor is resynced to
			// nextVertex, so a bad command costs only its own vertices.
			vertexIndex = nextVertex;
		}
		if (path.PointCount <= 0)
		{
			return null;
		}
		// Segments that ran out without an end command give one final path, filled only if any
		// figure was closed; the cursor is moved to the end so the next call returns null.
		fillKind = hasClosedFigure ? ShapeSettings.Segment.Normal : ShapeSettings.Segment.None;
		state.ColumnIndex = vertices.Length;
		state.RowIndex = segments.Length;
		return path;
	}

	/// <summary>
	/// Resolves vertices, maps them to pixels, collects every sub-path with its brush and pen, then
	/// fills all before stroking all, so a later fill never hides an earlier outline. Any exception
	/// ends drawing silently.
	/// </summary>
	internal void Draw(RenderContext context, ShapeStyle2 style, System.Drawing.RectangleF bounds)
	{
		context.SetSmoothingMode(SmoothingMode.HighQuality);
		System.Drawing.Pen pen = new System.Drawing.Pen(this.lineColor, this.lineWidth);
		pen.StartCap = System.Drawing.Drawing2D.LineCap.Flat;
		pen.EndCap = System.Drawing.Drawing2D.LineCap.Flat;
		try
		{
			ushort[] segments = this.Geometry().Segments;
			float coordWidth = (float)this.CoordSizeX();
			float coordHeight = (float)this.CoordSizeY();
			Matrix matrix = new System.Drawing.Drawing2D.Matrix();
			// Both steps are prepended, so points are scaled from coordinate space first and then
			// offset to the shape's origin.
			matrix.Translate(this.OffsetX(), this.OffsetY(), MatrixOrder.Prepend);
			matrix.Scale((float)this.Width() / coordWidth, (float)this.Height() / coordHeight, MatrixOrder.Prepend);
			System.Drawing.PointF[] array = this.GetVertices();
			if (this.ShapeType() == ShapeKind4.Arc)
			{
				// Arc vertices are refitted in coordinate space, before the pixel transform.
				this.FitArc(array);
			}
			matrix.TransformPoints(array);
			System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
			ShapeSettings settings = new ShapeSettings(0);
			for (;;)
			{
				ShapeSettings.Segment fillKind;
				ShapeSettings.Alignment lineKind;
				bool alternateFill;
				bool isVisible;
				System.Drawing.Drawing2D.GraphicsPath graphicsPath = this.BuildNextPath(ref settings, segments, array, out fillKind, out lineKind, out alternateFill, out isVisible);
				if (graphicsPath == null)
				{
					break;
				}
				System.Drawing.Brush brush = null;
				// fillColor only decides whether to fill; the brush itself comes from the style's
				// fill and the path.
				if (!this.fillColor.IsEmpty && fillKind != ShapeSettings.Segment.None)
				{
					brush = PaintFactory.CreateBrush(style.Fill(), graphicsPath);
				}
				System.Drawing.Pen linePen = null;
				if (!this.lineColor.IsEmpty)
				{
					// ShapeLine strokes with this shape's own line colour and width; the default
					// StyleLine case uses the style's line.
					switch (lineKind)
					{
					case ShapeSettings.Alignment.None:
						break;
					case ShapeSettings.Alignment.ShapeLine:
						linePen = pen;
						break;
					default:
						linePen = PaintFactory.CreatePen(style.Line());
						break;
					}
				}
				arrayList.Add(new FillEntry(graphicsPath, brush, linePen, isVisible));
			}
			foreach (object obj in arrayList)
			{
				FillEntry entry = (FillEntry)obj;
				if (entry.Brush != null)
				{
					context.FillPath(entry.Brush, entry.Path);
				}
			}
			foreach (object obj in arrayList)
			{
				FillEntry entry = (FillEntry)obj;
				if (entry.Pen != null)
				{
					context.DrawPath(entry.Pen, entry.Path);
				}
			}
		}
		catch (Exception)
		{
		}
	}

	/// <summary>
	/// Builds the flip and rotation transform about the shape's centre. Each flip is a reflection
	/// plus a translation by twice the centre; e.g. for FlipHorizontal, y becomes 2 * centerY - y.
	/// </summary>
	internal virtual System.Drawing.Drawing2D.Matrix CreateTransformMatrix()
	{
		System.Drawing.Drawing2D.Matrix matrix = new System.Drawing.Drawing2D.Matrix();
		System.Drawing.Drawing2D.Matrix flipYMatrix = new System.Drawing.Drawing2D.Matrix(1f, 0f, 0f, -1f, 0f, 0f);
		System.Drawing.Drawing2D.Matrix flipXMatrix = new System.Drawing.Drawing2D.Matrix(-1f, 0f, 0f, 1f, 0f, 0f);
		float centerX = this.OffsetX() + (float)this.Width() / 2f;
		float centerY = this.OffsetY() + this.Height() / 2f;
		if (this.FlipHorizontal())
		{
			matrix.Multiply(flipYMatrix, MatrixOrder.Append);
			matrix.Translate(0f, centerY * 2f, MatrixOrder.Append);
		}
		if (this.FlipVertical())
		{
			matrix.Multiply(flipXMatrix, MatrixOrder.Append);
			matrix.Translate(centerX * 2f, 0f, MatrixOrder.Append);
		}
		float angle = this.Rotation();
		// With exactly one flip, mirroring reverses the turning direction, so the angle is negated
		// to keep the visual rotation.
		if (this.FlipHorizontal() != this.FlipVertical())
		{
			angle = -angle;
		}
		// RotateAt prepends by default, so points are rotated about the centre before the flips
		// are applied.
		matrix.RotateAt(angle, new System.Drawing.PointF(centerX, centerY));
		return matrix;
	}

	public ShapeKind4 ShapeType()
	{
		return this.shapeType;
	}

	internal AdjustmentList Adjustments()
	{
		if (this.AdjustValues == null)
		{
			return null;
		}
		return new AdjustmentList(this);
	}

	/// <summary>
	/// Converts a direction into degrees in the range 0 to 360 by adding 360 to negative atan2
	/// results.
	/// </summary>
	private static float ComputeAngle(float x, float y)
	{
		float angle = (float)AngleConverter.ToDegrees(Math.Atan2((double)y, (double)x));
		if (angle < 0f)
		{
			angle += 360f;
		}
		return angle;
	}

	/// <summary>
	/// Reads the start and end angles from adjustments 0 and 1, wrapped into 0 to 360, and finds
	/// the extent of the arc's visible part. It then stretches vertices so that extent spans 0 to
	/// the position of vertex 1.
	/// </summary>
	private void FitArc(System.Drawing.PointF[] points)
	{
		float startAngle = this.Adjustments().GetValue(0) / 65536 % 360;
		float endAngle = this.Adjustments().GetValue(1) / 65536 % 360;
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
		// When the arc does not wrap past 0°, an edge uses the full radius only if the arc crosses
		// that edge's angle (270° top, 180° left, 90° bottom); otherwise the edge comes from the
		// endpoints at vertices 2 and 3.
		if (startAngle < endAngle)
		{
			top = (startAngle < 270f && endAngle > 270f) ? points[0].Y : System.Math.Min(points[2].Y, points[3].Y);
			left = (startAngle < 180f && endAngle > 180f) ? points[0].X : System.Math.Min(points[2].X, points[3].X);
			bottom = (startAngle < 90f && endAngle > 90f) ? points[1].Y : System.Math.Max(points[2].Y, points[3].Y);
			right = System.Math.Max(points[2].X, points[3].X);
		}
		else
		{
			// When the arc wraps past 0°, it covers an edge's angle if either end lies beyond it,
			// hence the OR.
			top = (startAngle < 270f || endAngle > 270f) ? points[0].Y : System.Math.Min(points[2].Y, points[3].Y);
			left = (startAngle < 180f || endAngle > 180f) ? points[0].X : System.Math.Min(points[2].X, points[3].X);
			bottom = (startAngle < 90f || endAngle > 90f) ? points[1].Y : System.Math.Max(points[2].Y, points[3].Y);
			right = points[1].X;
		}
		// The extent always includes the 10800 point on each axis, so the arc's centre stays
		// inside the refitted area.
		top = System.Math.Min(top, 10800f);
		left = System.Math.Min(left, 10800f);
		bottom = System.Math.Max(bottom, 10800f);
		right = System.Math.Max(right, 10800f);
		float spanX = right - left;
		float spanY = bottom - top;
		float targetX = points[1].X;
		float targetY = points[1].Y;
		// An extent under one unit on either axis leaves the points unchanged, avoiding a
		// near-zero division.
		if (spanY < 1f || spanX < 1f)
		{
			return;
		}
		for (int i = 0; i < points.Length; i++)
		{
			points[i].X = (points[i].X - left) / spanX * targetX;
			points[i].Y = (points[i].Y - top) / spanY * targetY;
		}
	}

	/// <summary>
	/// Applies the same aspect-ratio correction as ResolveValue to an already evaluated value,
	/// taking the coordinate sizes as arguments.
	/// </summary>
	private static float ScaleValue(float value, byte flags, float shapeWidth, float shapeHeight, int coordWidth, int coordHeight)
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

	public int Width()
	{
		return this.width;
	}

	public float Height()
	{
		return (float)this.height;
	}

	public float OffsetX()
	{
		return (float)this.offsetX;
	}

	public float OffsetY()
	{
		return (float)this.offsetY;
	}

	public bool FlipHorizontal()
	{
		return this.flipHorizontal;
	}

	public void FlipHorizontal(bool value)
	{
		this.flipHorizontal = value;
	}

	public bool FlipVertical()
	{
		return this.flipVertical;
	}

	public void FlipVertical(bool value)
	{
		this.flipVertical = value;
	}

	public float Rotation()
	{
		return this.rotation;
	}

	public void Rotation(float value)
	{
		this.rotation = value;
	}
}
