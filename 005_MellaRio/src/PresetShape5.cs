/*
 * Draws a preset vector shape whose outline is described in a fixed coordinate space by a
 * ShapeGeometry3. Coordinates marked as formula references are resolved through EvaluateFormula
 * against the shape's Values, and the result is scaled and moved into the shape's X, Y, Width and
 * Height. Draw walks the segment codes through repeated BuildPath calls, one sub-path per call,
 * with a PathState carrying the read position between calls. It then fills every sub-path before
 * it strokes any of them. CreateTransform separately builds the flip and rotation matrix around
 * the shape's center.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class PresetShape5 {
	/// <summary>
	/// Starts as a clone of Geometry.rva with any caller values copied over it, and is passed to
	/// Geometry.rvt whenever a formula reference is resolved; it stays null when there is no
	/// geometry or no rva.
	/// </summary>
	internal int[] Values;

	private ShapeGeometry3 geometry;

	private int x;

	private int y;

	private int width;

	private int height;

	private ShapeKind3 kind;

	private Color lineColor;

	private float lineWidth;

	private Color fillColor;

	private bool flipVertical;

	private bool flipHorizontal;

	private float rotation;

	internal PresetShape5(ShapeKind3 kind, int x, int y, int width, int height, int[] values, Color lineColor, float lineWidth, Color fillColor)
	{
		this.x = x;
		this.y = y;
		this.width = width;
		this.height = height;
		this.kind = kind;
		this.lineColor = lineColor;
		this.lineWidth = lineWidth;
		this.fillColor = fillColor;
		// The geometry is looked up from the kind; if the lookup or its rva is null, the
		// constructor returns early and Values stays null, so CreateOutline later returns null.
		geometry = ShapeGeometry3.rvt(Kind);
		if (geometry == null)
		{
			return;
		}
		if (Geometry.rva == null)
		{
			return;
		}
		// Cloning lets this shape change its own values without touching the array held by the
		// geometry.
		Values = (int[])Geometry.rva.Clone();
		if (values == null)
		{
			return;
		}
		// Only the overlapping prefix is copied: with 5 defaults and 3 caller values, the first 3
		// are replaced and the last 2 keep their defaults; extra caller values are ignored.
		int count = Math.Min(values.Length, Values.Length);
		for (int i = 0; i < count; i++)
		{
			Values[i] = values[i];
		}
	}

	/// <summary>
	/// Takes the geometry directly instead of looking it up by kind, and uses only its default
	/// values.
	/// </summary>
	internal PresetShape5(ShapeKind3 kind, int x, int y, int width, int height, Color lineColor, float lineWidth, Color fillColor, ShapeGeometry3 geometry)
	{
		this.x = x;
		this.y = y;
		this.width = width;
		this.height = height;
		this.kind = kind;
		this.lineColor = lineColor;
		this.lineWidth = lineWidth;
		this.fillColor = fillColor;
		this.geometry = geometry;
		if (this.geometry != null && geometry.rva != null)
		{
			Values = (int[])geometry.rva.Clone();
		}
	}

	internal ShapeGeometry3 Geometry
	{
		get
		{
			return geometry;
		}
		set
		{
			geometry = value;
		}
	}

	private int CoordWidth
	{
		get
		{
			// The coordinate-space width can itself be a formula reference and is resolved the
			// same way as vertex coordinates.
			int value = Geometry.rvc;
			// A value is a formula reference only when its top two bits are 10, which means
			// negative and below -2^30; for example 0x80000003 resolves formula 3 from the low 16
			// bits, while -1 is taken literally.
			if ((value & int.MinValue) != 0 && value < -1073741824)
			{
				return (int)EvaluateFormula((short)(value & 0xFFFF), (float)Width, Height);
			}
			return value;
		}
	}

	private int CoordHeight
	{
		get
		{
			// Resolved like CoordWidth, using rvd as the source value.
			int value = Geometry.rvd;
			if ((value & int.MinValue) != 0 && value < -1073741824)
			{
				return (int)EvaluateFormula((short)(value & 0xFFFF), (float)Width, Height);
			}
			return value;
		}
	}

	/// <summary>
	/// The returned points are still in geometry coordinates; Draw maps them onto the page
	/// afterwards.
	/// </summary>
	private PointF[] GetVertices()
	{
		Point[] vertices = Geometry.rux;
		PointF[] array = new PointF[vertices.Length];
		float shapeWidth = Width;
		float shapeHeight = Height;
		for (int i = 0; i < vertices.Length; i++)
		{
			Point point = vertices[i];
			array[i] = new PointF(((point.X & int.MinValue) != 0 && point.X < -1073741824) ? EvaluateFormula((short)(point.X & 0xFFFF), shapeWidth, shapeHeight) : point.X, ((point.Y & int.MinValue) != 0 && point.Y < -1073741824) ? EvaluateFormula((short)(point.Y & 0xFFFF), shapeWidth, shapeHeight) : point.Y);
		}
		return array;
	}

	/// <summary>
	/// Each handle is resolved and then divided by the coordinate size, giving a fraction of the
	/// shape; with CoordWidth 21600, an X of 10800 becomes 0.5.
	/// </summary>
	private PointF[] GetRelativePoints()
	{
		float shapeWidth = Width;
		float shapeHeight = Height;
		Point[] handles = Geometry.rve;
		PointF[] array = new PointF[handles.Length];
		for (int i = 0; i < handles.Length; i++)
		{
			Point point = handles[i];
			array[i] = new PointF((((point.X & int.MinValue) != 0 && point.X < -1073741824) ? EvaluateFormula((short)(point.X & 0xFFFF), shapeWidth, shapeHeight) : point.X) / CoordWidth, (((point.Y & int.MinValue) != 0 && point.Y < -1073741824) ? EvaluateFormula((short)(point.Y & 0xFFFF), shapeWidth, shapeHeight) : point.Y) / CoordHeight);
		}
		return array;
	}

	/// <summary>
	/// Builds the rectangle from the two corners in rvb[index], resolving each of the four
	/// coordinates separately, so its width and height can come out negative if the corners are
	/// reversed.
	/// </summary>
	private RectangleF GetTextRectangle(int index)
	{
		Point topLeft = Geometry.rvb[index].auvz;
		Point bottomRight = Geometry.rvb[index].auwa;
		float shapeWidth = Width;
		float shapeHeight = Height;
		float left = ((topLeft.X & int.MinValue) != 0 && topLeft.X < -1073741824) ? EvaluateFormula((short)(topLeft.X & 0xFFFF), shapeWidth, shapeHeight) : topLeft.X;
		float top = ((topLeft.Y & int.MinValue) != 0 && topLeft.Y < -1073741824) ? EvaluateFormula((short)(topLeft.Y & 0xFFFF), shapeWidth, shapeHeight) : topLeft.Y;
		float right = ((bottomRight.X & int.MinValue) != 0 && bottomRight.X < -1073741824) ? EvaluateFormula((short)(bottomRight.X & 0xFFFF), shapeWidth, shapeHeight) : bottomRight.X;
		float bottom = ((bottomRight.Y & int.MinValue) != 0 && bottomRight.Y < -1073741824) ? EvaluateFormula((short)(bottomRight.Y & 0xFFFF), shapeWidth, shapeHeight) : bottomRight.Y;
		return new RectangleF(left, top, right - left, bottom - top);
	}

	/// <summary>
	/// Maps text rectangle 0 from geometry coordinates onto the page and truncates each part to an
	/// integer; with Width 200 and CoordWidth 21600, a rectangle X of 10800 lands at X + 100.
	/// </summary>
	public RectangleF Bounds
	{
		get
		{
			RectangleF textRect = GetTextRectangle(0);
			float scaleX = (float)Width / (float)CoordWidth;
			float scaleY = Height / CoordHeight;
			return new RectangleF((int)(X + textRect.X * scaleX), (int)(Y + textRect.Y * scaleY), (int)(textRect.Width * scaleX), (int)(textRect.Height * scaleY));
		}
	}

	private float EvaluateFormula(short index, float shapeWidth, float shapeHeight)
	{
		byte flags = 0;
		// rvt computes the raw value and reports through flags how it should react to the shape's
		// aspect ratio.
		float value = Geometry.rvt(index, Values, ref flags);
		// Only the longer side's flag pair matters; a square shape takes the else branch with a
		// ratio of 1, which leaves the value unchanged.
		if (shapeWidth > shapeHeight)
		{
			float ratio = shapeHeight / shapeWidth;
			if ((flags & 1) != 0)
			{
				if ((flags & 2) != 0)
				{
					// Flags 1 and 2 together scale about the center 10800: with width 200, height
					// 100 and value 21600, the result is (21600-10800)*0.5+10800 = 16200.
					value = (value - 10800f) * ratio + 10800f;
				}
				else
				{
					value *= ratio;
				}
			}
			else if ((flags & 2) != 0)
			{
				// Flag 2 alone scales the distance from the far edge, so a value at CoordWidth
				// stays where it is.
				value = CoordWidth - (CoordWidth - value) * ratio;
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
				value = CoordHeight - (CoordHeight - value) * ratio;
			}
		}
		return value;
	}

	/// <summary>
	/// Each call returns one sub-path, reading from segment index state.abhq and point index
	/// state.abhr, and stores where it stopped so the next call continues from there; it returns
	/// null once nothing is left.
	/// </summary>
	private GraphicsPath BuildPath(ref PathState state, ushort[] segments, PointF[] points, out PathState.PointKind fillMode, out PathState.ClosureKind strokeMode, out bool specialFill, out bool stroked)
	{
		fillMode = (PathState.PointKind)3;
		strokeMode = (PathState.ClosureKind)1;
		specialFill = false;
		stroked = true;
		// With no segment codes, all points form one closed polygon; abhq is set to 1 so the next
		// call returns null.
		if (segments == null || segments.Length == 0)
		{
			if (points == null || points.Length == 0)
			{
				return null;
			}
			if (state.abhq != 0)
			{
				return null;
			}
			GraphicsPath polygon = new GraphicsPath();
			polygon.AddLines(points);
			polygon.CloseFigure();
			state.abhq = 1;
			state.abhr = points.Length;
			return polygon;
		}
		GraphicsPath graphicsPath = new GraphicsPath();
		int index = state.abhq;
		bool pendingMove = false;
		bool hadClosedFigure = false;
		bool figureClosed = false;
		bool noFill = false;
		bool noStroke = false;
		// pointIndex is the next point to read; nextIndex is where reading resumes after the
		// current segment, even if that segment throws.
		int pointIndex = state.abhr;
		int nextIndex = state.abhr;
		int figureStart = state.abhr;
		while (index < segments.Length)
		{
			try
			{
				ushort segment = segments[index++];
				int count;
				// The top four bits select the command: 0 lines, 2 Bezier curves, 4 new figure, 6
				// close figure, 8 end of sub-path, and 10 or 11 an escape whose kind is in bits 8
				// to 11.
				switch (segment >> 12)
				{
				case 0:
					count = segment & 0xFFF;
					if (pendingMove || graphicsPath.PointCount == 0)
					{
						pointIndex++;
					}
					pendingMove = false;
					nextIndex = pointIndex + count;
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
					// Each curve uses three new points and takes the previous point as its start.
					nextIndex = pointIndex + count * 3;
					for (int i = 0; i < count; i++)
					{
						graphicsPath.AddBezier(points[pointIndex - 1], points[pointIndex], points[pointIndex + 1], points[pointIndex + 2]);
						pointIndex += 3;
					}
					break;
				case 4:
					if (pendingMove)
					{
						// Two new-figure commands in a row means the first start point was never
						// drawn from, so it is skipped.
						nextIndex++;
					}
					graphicsPath.StartFigure();
					hadClosedFigure |= figureClosed;
					figureClosed = false;
					figureStart = pointIndex;
					pendingMove = true;
					break;
				case 6:
					graphicsPath.CloseFigure();
					figureClosed = true;
					if (graphicsPath.PointCount > 0)
					{
						hadClosedFigure = true;
					}
					break;
				case 8:
					if (graphicsPath.PointCount == 0)
					{
						break;
					}
					// A figure whose last point comes back to its start point is closed
					// automatically.
					if (!figureClosed && graphicsPath.PointCount > 1 && graphicsPath.PathPoints[graphicsPath.PointCount - 1] == points[figureStart])
					{
						figureClosed = true;
						graphicsPath.CloseFigure();
					}
					// An earlier escape of kind 10 forces fill mode 0 whatever the low bits ask
					// for.
					if (noFill)
					{
						fillMode = (PathState.PointKind)0;
					}
					else
					{
						switch (segment & 0xF)
						{
						case 1:
							fillMode = (PathState.PointKind)2;
							break;
						case 2:
							fillMode = (PathState.PointKind)4;
							break;
						case 3:
							fillMode = (PathState.PointKind)0;
							break;
						case 4:
							fillMode = (PathState.PointKind)3;
							specialFill = true;
							break;
						case 5:
							fillMode = (PathState.PointKind)1;
							break;
						case 6:
							fillMode = (PathState.PointKind)5;
							break;
						default:
							fillMode = (PathState.PointKind)3;
							break;
						}
					}
					// Bit 0x10 or an earlier escape of kind 11 turns the stroke off; otherwise bit
					// 0x20 selects stroke mode 2, which Draw turns into the shape's own line pen.
					if ((segment & 0x10) != 0 || noStroke)
					{
						strokeMode = (PathState.ClosureKind)0;
					}
					else
					{
						strokeMode = (PathState.ClosureKind)(((segment & 0x20) != 0) ? 2 : 1);
					}
					// Returning here ends this call; the saved positions let the next Draw
					// iteration begin at the following segment.
					stroked = (segment & 0x100) == 0;
					state.abhr = nextIndex;
					state.abhq = index;
					return graphicsPath;
				case 10:
				case 11:
				{
					count = segment & 0xFF;
					byte kind = (byte)((segment & 0xF00) >> 8);
					switch (kind)
					{
					case 3:
					case 4:
					case 5:
						if (count == 0)
						{
							break;
						}
						nextIndex = pointIndex + count;
						// Two points describe an ellipse by opposite corners.
						if (count == 2)
						{
							if (pendingMove)
							{
								pointIndex++;
								nextIndex++;
								// A zero-length line at the start point makes the figure begin
								// there before the ellipse or arc is added.
								graphicsPath.AddLine(points[pointIndex - 1], points[pointIndex - 1]);
							}
							pendingMove = false;
							graphicsPath.AddEllipse(points[pointIndex].X, points[pointIndex].Y, points[pointIndex + 1].X - points[pointIndex].X, points[pointIndex + 1].Y - points[pointIndex].Y);
							pointIndex += 2;
							figureClosed = true;
							break;
						}
						if (count % 4 != 0)
						{
							// Any count that is not a multiple of 4 is thrown and caught by the
							// loop below, which jumps to nextIndex and skips those points.
							throw new Exception(string.Concat(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), segment.ToString()));
						}
						if (pendingMove)
						{
							pointIndex++;
							nextIndex++;
							graphicsPath.AddLine(points[pointIndex - 1], points[pointIndex - 1]);
						}
						pendingMove = false;
						while (count > 0)
						{
							// Each arc uses four points: two corners of its bounding box, then a
							// start and an end point whose angles are measured from the box
							// center.
							RectangleF arcBounds = new RectangleF(points[pointIndex].X, points[pointIndex].Y, points[pointIndex + 1].X - points[pointIndex].X, points[pointIndex + 1].Y - points[pointIndex].Y);
							PointF startPoint = points[pointIndex + 2];
							PointF endPoint = points[pointIndex + 3];
							PointF center = new PointF(arcBounds.Left + arcBounds.Width / 2f, arcBounds.Top + arcBounds.Height / 2f);
							float startAngle = GetAngle(startPoint.X - center.X, startPoint.Y - center.Y);
							float endAngle = GetAngle(endPoint.X - center.X, endPoint.Y - center.Y);
							float sweepAngle = endAngle - startAngle;
							if (sweepAngle < 0f)
							{
								sweepAngle += 360f;
							}
							// The sweep is first brought into [0, 360); kinds other than 5 then
							// turn it negative, so going from 0 to 90 degrees sweeps 90 for kind 5
							// and -270 for kinds 3 and 4.
							if (kind != 5)
							{
								sweepAngle -= 360f;
							}
							graphicsPath.AddArc(arcBounds, startAngle, sweepAngle);
							pointIndex += 4;
							count -= 4;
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
						nextIndex = pointIndex + count;
						// The sign pattern of the first step is the reference; a later step whose
						// dx and dy signs relate differently swaps which axis its curve leaves
						// along, and kind 7 swaps every step.
						bool sameSign = Math.Sign(points[pointIndex].X - points[pointIndex - 1].X) == Math.Sign(points[pointIndex].Y - points[pointIndex - 1].Y);
						for (int i = 0; i < count; i++)
						{
							PointF from = points[pointIndex - 1];
							PointF to = points[pointIndex];
							float dx = to.X - from.X;
							float dy = to.Y - from.Y;
							bool horizontalFirst = !(sameSign == (Math.Sign(dx) == Math.Sign(dy)));
							if (kind == 7)
							{
								horizontalFirst = !horizontalFirst;
							}
							if (!horizontalFirst)
							{
								// Control points put at half of each step make the curve leave
								// along one axis and arrive along the other.
								graphicsPath.AddBezier(from, new PointF(from.X, from.Y + dy / 2f), new PointF(to.X - dx / 2f, to.Y), to);
							}
							else
							{
								graphicsPath.AddBezier(from, new PointF(from.X + dx / 2f, from.Y), new PointF(to.X, to.Y - dy / 2f), to);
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
			catch (Exception)
			{
			}
			// Runs after success and after a caught exception alike, so a bad segment cannot shift
			// the points read by later ones.
			pointIndex = nextIndex;
		}
		if (graphicsPath.PointCount <= 0)
		{
			return null;
		}
		// Without an end-of-sub-path code, everything left becomes one path that is filled only if
		// some figure was closed; the state is moved to the end so the next call returns null.
		fillMode = (PathState.PointKind)(hadClosedFigure ? 3 : 0);
		state.abhr = points.Length;
		state.abhq = segments.Length;
		return graphicsPath;
	}

	internal void Draw(RenderContext2 context, ShapeStyle style, RectangleF bounds)
	{
		context.__n5feceb66ffc86f38d952786c(SmoothingMode.HighQuality);
		Pen outlinePen = new Pen(lineColor, lineWidth);
		outlinePen.StartCap = System.Drawing.Drawing2D.LineCap.Flat;
		outlinePen.EndCap = System.Drawing.Drawing2D.LineCap.Flat;
		try
		{
			ushort[] segments = Geometry.ruy;
			float coordWidth = CoordWidth;
			float coordHeight = CoordHeight;
			Matrix matrix = new Matrix();
			matrix.Translate(X, Y, MatrixOrder.Prepend);
			// With Prepend, scaling is applied before the translation, so a geometry point (gx,
			// gy) ends up at (X + gx*Width/coordWidth, Y + gy*Height/coordHeight).
			matrix.Scale(Width / coordWidth, Height / coordHeight, MatrixOrder.Prepend);
			PointF[] points = GetVertices();
			if (Kind == (ShapeKind3)19)
			{
				// Kind 19 has its points refitted in geometry coordinates before the page
				// transform is applied.
				FitArcToBounds(points);
			}
			matrix.TransformPoints(points);
			ArrayList items = new ArrayList();
			PathState state = new PathState(0);
			while (true)
			{
				PathState.PointKind fillMode;
				PathState.ClosureKind strokeMode;
				bool specialFill;
				bool stroked;
				GraphicsPath path = BuildPath(ref state, segments, points, out fillMode, out strokeMode, out specialFill, out stroked);
				if (path == null)
				{
					break;
				}
				Brush brush = null;
				// No brush is created when the fill color is empty or the sub-path's fill mode is
				// 0.
				if (!fillColor.IsEmpty && fillMode != (PathState.PointKind)0)
				{
					brush = DrawingStyles.CreatePathBrush(style.auts(), path);
				}
				Pen pen = null;
				if (!lineColor.IsEmpty)
				{
					switch (strokeMode)
					{
					case (PathState.ClosureKind)0:
						break;
					case (PathState.ClosureKind)2:
						pen = outlinePen;
						break;
					default:
						pen = DrawingStyles.CreatePen(style.autt());
						break;
					}
				}
				items.Add(new DrawItem(path, brush, pen, stroked));
			}
			// All items are painted in a first pass and painted again in a second pass, so work
			// done in the second pass is never covered by a later sub-path's first pass.
			foreach (DrawItem item in items)
			{
				if (item.abic != null)
				{
					context.__n5feceb66ffc86f38d952786c(item.abic, item.abib);
				}
			}
			foreach (DrawItem item in items)
			{
				if (item.abid != null)
				{
					context.__n5feceb66ffc86f38d952786c(item.abid, item.abib);
				}
			}
		}
		catch (Exception)
		{
		}
	}

	internal virtual Matrix CreateTransform()
	{
		Matrix matrix = new Matrix();
		// mirrorY negates y and mirrorX negates x; the translation by twice the center then puts
		// the mirrored shape back in place, so with a center y of 50, y=20 maps to -20+100 = 80.
		Matrix mirrorY = new Matrix(1f, 0f, 0f, -1f, 0f, 0f);
		Matrix mirrorX = new Matrix(-1f, 0f, 0f, 1f, 0f, 0f);
		float centerX = X + Width / 2f;
		float centerY = Y + Height / 2f;
		if (FlipHorizontal)
		{
			matrix.Multiply(mirrorY, MatrixOrder.Append);
			matrix.Translate(0f, centerY * 2f, MatrixOrder.Append);
		}
		if (FlipVertical)
		{
			matrix.Multiply(mirrorX, MatrixOrder.Append);
			matrix.Translate(centerX * 2f, 0f, MatrixOrder.Append);
		}
		float angle = Rotation;
		// A single mirror reverses the turning direction, so the angle is negated when exactly one
		// flip is set; two flips cancel out.
		if (FlipHorizontal != FlipVertical)
		{
			angle = -angle;
		}
		matrix.RotateAt(angle, new PointF(centerX, centerY));
		return matrix;
	}

	public ShapeKind3 Kind
	{
		get
		{
			return kind;
		}
	}

	internal PresetOutline CreateOutline()
	{
		if (Values == null)
		{
			return null;
		}
		return new PresetOutline(this);
	}

	/// <summary>
	/// Returns the angle of (dx, dy) in degrees within [0, 360); in y-down coordinates, (0, 1)
	/// gives 90.
	/// </summary>
	private static float GetAngle(float dx, float dy)
	{
		float angle = (float)AngleConversion2.ToDegrees(Math.Atan2((double)dy, (double)dx));
		if (angle < 0f)
		{
			angle += 360f;
		}
		return angle;
	}

	private void FitArcToBounds(PointF[] points)
	{
		// Both angles are brought into [0, 360) before the arc's extent is worked out.
		float startAngle = CreateOutline().aeos(0) / 65536 % 360;
		float endAngle = CreateOutline().aeos(1) / 65536 % 360;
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
		// When the start angle is below the end angle, the arc crosses an axis direction only if
		// that direction lies between them; otherwise it wraps past 0 and crosses it if it lies
		// outside either end.
		if (startAngle < endAngle)
		{
			top = (startAngle < 270f && endAngle > 270f) ? points[0].Y : Math.Min(points[2].Y, points[3].Y);
			left = (startAngle < 180f && endAngle > 180f) ? points[0].X : Math.Min(points[2].X, points[3].X);
			bottom = (startAngle < 90f && endAngle > 90f) ? points[1].Y : Math.Max(points[2].Y, points[3].Y);
			right = Math.Max(points[2].X, points[3].X);
		}
		else
		{
			top = (startAngle < 270f || endAngle > 270f) ? points[0].Y : Math.Min(points[2].Y, points[3].Y);
			left = (startAngle < 180f || endAngle > 180f) ? points[0].X : Math.Min(points[2].X, points[3].X);
			bottom = (startAngle < 90f || endAngle > 90f) ? points[1].Y : Math.Max(points[2].Y, points[3].Y);
			right = points[1].X;
		}
		// The extents are widened to always include 10800 on both axes.
		top = Math.Min(top, 10800f);
		left = Math.Min(left, 10800f);
		bottom = Math.Max(bottom, 10800f);
		right = Math.Max(right, 10800f);
		float spanX = right - left;
		float spanY = bottom - top;
		float targetWidth = points[1].X;
		float targetHeight = points[1].Y;
		// Spans under one unit are left alone, since dividing by them would blow up the
		// coordinates.
		if (spanY < 1f)
		{
			return;
		}
		if (spanX < 1f)
		{
			return;
		}
		for (int i = 0; i < points.Length; i++)
		{
			// The measured extent is stretched to run from 0 to points[1]; for example, with left
			// 10800, spanX 10800 and targetWidth 21600, X 10800 maps to 0 and X 21600 maps to
			// 21600.
			points[i].X = (points[i].X - left) / spanX * targetWidth;
			points[i].Y = (points[i].Y - top) / spanY * targetHeight;
		}
	}

	/// <summary>
	/// Applies the same aspect-ratio correction as EvaluateFormula, but to a value and flags
	/// supplied by the caller and with the coordinate sizes passed in.
	/// </summary>
	private static float ScaleCoordinate(float value, byte flags, float shapeWidth, float shapeHeight, int coordWidth, int coordHeight)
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
				value = coordWidth - (coordWidth - value) * ratio;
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
				value = coordHeight - (coordHeight - value) * ratio;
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

	public float X
	{
		get
		{
			return x;
		}
	}

	public float Y
	{
		get
		{
			return y;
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
