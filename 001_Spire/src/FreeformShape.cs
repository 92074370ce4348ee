/*
 * Builds a freeform shape's outline from packed vertex and segment records in its geometry
 * properties, then renders it, serializes it or replaces it. The shape keeps two forms of the
 * outline: unitPath, normalized to the unit square, and scaledPath, fitted to the rectangle given
 * by ComputeYaw, ComputeTilt, ComputeRoll and ComputePitch. The constructor decodes properties 325
 * (coordinates) and 326 (segment words) into vertices, segmentTypes and scaledPath, and then
 * derives unitPath from scaledPath. RenderTo, Draw and Path call Refresh first, which rebuilds
 * scaledPath from unitPath when the rectangle has changed. SetPath works in reverse, encoding a
 * caller's path back into both properties.
 */
#pragma warning disable
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using Spire.Presentation.Collections;
using Spire.Presentation.Converter.Entity;

internal sealed class FreeformShape : PathRenderer {
	/// <summary>
	/// Vertices in shape coordinates, set by the constructor or SetPath; empty when the geometry
	/// has no coordinate record.
	/// </summary>
	private Point[] vertices;
	private PathPointType[] segmentTypes;
	private GraphicsPath scaledPath;
	/// <summary>
	/// Outline normalized to the unit square; Refresh scales it back out to the current rectangle.
	/// </summary>
	private GraphicsPath unitPath;
	/// <summary>
	/// Rectangle that scaledPath was last fitted to; Refresh compares the current rectangle against
	/// it to skip needless rebuilds.
	/// </summary>
	private Rectangle lastBounds;


	/// <summary>
	/// With 4-byte elements, the low 16 bits become X and the high 16 bits become Y, both
	/// sign-extended, so 0x0003FFFE decodes to (-2, 3); 8-byte elements split into two 32-bit
	/// halves the same way. Any other element size returns null, which the constructor treats as
	/// having no coordinates.
	/// </summary>
	internal static Point[] DecodePoints(PathDataRecord A_0)
	{
		Point[] result = null;

		if (A_0.ElementSize() == 4)
		{
			result = new Point[A_0.Count()];

			for (int i = 0; i < A_0.Count(); i++)
			{
				uint value = A_0.GetUInt32(i);

				result[i] = new Point((short)(value & 0xffff), (short)(value >> 16));
			}
		}
		else if (A_0.ElementSize() == 8)
		{
			result = new Point[A_0.Count()];

			for (int i = 0; i < A_0.Count(); i++)
			{
				ulong value = A_0.GetUInt64(i);

				result[i] = new Point((int)(value & 0xffffffff), (int)(value >> 32));
			}
		}

		return result;
	}


	internal FreeformShape(Encoder2 A_0)
		: base(A_0)
	{
	}

	internal FreeformShape(Encoder2 A_0, LeafNode A_1)
		: base(A_0, A_1)
	{
		Point[] coords = null;

		vertices = new Point[0];

		PropertyBag adaptiveProperties = null;

		Block customGeometry = A_1.GeometryBlock();
		if (customGeometry != null && customGeometry.Properties() != null)
		{
			adaptiveProperties = customGeometry.Properties();
		}

		if (adaptiveProperties != null)
		{
			PathDataRecord coordsProperty = adaptiveProperties[325] as PathDataRecord;

			coords = DecodePoints(coordsProperty);
		}

		if (coords != null)
		{
			// Maps geometry units onto the shape's size, with a zero geometry extent treated as 1.
			// For example, a geometry width of 21600 and a ComputeRoll of 200 give a scale of
			// about 0.00926, so X 10800 maps to 100 plus shiftX.
			float scaleX = (float)ComputeRoll() / (float)(GeometryWidth() == 0 ? 1 : GeometryWidth());
			float scaleY = (float)ComputePitch() / (float)(GeometryHeight() == 0 ? 1 : GeometryHeight());

			int shiftX = GetYaw();
			int shiftY = GetTilt();

			vertices = new Point[coords.Length];
			for (int i = 0; i < coords.Length; i++)
			{
				vertices[i].X = (int)(coords[i].X * scaleX + shiftX);
				vertices[i].Y = (int)(coords[i].Y * scaleY + shiftY);
			}
		}

		PathDataRecord segmentsProperty = null;

		segmentTypes = new PathPointType[0];

		if (adaptiveProperties != null)
		{
			segmentsProperty = adaptiveProperties[326] as PathDataRecord;
		}

		scaledPath = new GraphicsPath();

		if (segmentsProperty != null)
		{
			ArrayList legacySegments = new ArrayList();

			int coordIndex = 0;

			for (int i = 0; i < segmentsProperty.Count(); i++)
			{
				// In each segment word, the top three bits (value >> 13) choose the command and
				// the low 13 bits hold a repeat count.
				uint value = segmentsProperty.GetUInt32(i);

				uint element = value >> 13;
				switch (element)
				{
					case 4:
						continue;
					case 0:
					{
						// Each line starts at the previous vertex, so coordIndex must be at least
						// 1, which means a move has to come first; running past the last vertex
						// throws.
						for (int j = 0; j < (value & 0x1fff); j++)
						{
							if (coordIndex < 1 || coordIndex >= vertices.Length)
							{
								throw new InvalidSlideStateException(TextLineFormatCollection.GetString("", 7));
							}

							scaledPath.AddLine(vertices[coordIndex - 1], vertices[coordIndex]);

							coordIndex++;

							legacySegments.Add(PathPointType.AcLineTo);
						}

						break;
					}
					case 1:
					{
						for (int j = 0; j < (value & 0x1fff); j++)
						{
							// Each curve uses the current start point plus the next three
							// vertices, so coordIndex + 2 must still be a valid index.
							if (coordIndex < 1 || coordIndex > vertices.Length - 3)
							{
								throw new InvalidSlideStateException(TextLineFormatCollection.GetString("", 7));
							}

							scaledPath.AddBezier(vertices[coordIndex - 1], vertices[coordIndex], vertices[coordIndex + 1], vertices[coordIndex + 2]);
							coordIndex += 3;

							legacySegments.Add(PathPointType.AcCubicBezierTo);
						}

						break;
					}
					case 2:
					{
						scaledPath.StartFigure();
						// A move adds no segment and only steps past one vertex, which becomes the
						// start point of the next line or curve.
						coordIndex += 1;

						legacySegments.Add(PathPointType.AcMoveTo);

						break;
					}
					case 3:
					{
						scaledPath.CloseFigure();
						legacySegments.Add(PathPointType.AcEnd);

						break;
					}
					default:
					{
						// For other commands, bits 8 to 12 select a sub-command; values 0x0C to
						// 0x16 are skipped without drawing, and any other value throws. For
						// example, 0xac00 gives 0x0C, which is why the words SetPath writes
						// survive a reload.
						uint command = ((value >> 8)) & 0x1f;

						switch (command)
						{
							case 0x0C:
								continue;
							case 0x0D:
								continue;
							case 0x0E:
								continue;
							case 0x0F:
								continue;
							case 0x10:
								continue;
							case 0x11:
								continue;
							case 0x12:
								continue;
							case 0x13:
								continue;
							case 0x14:
								continue;
							case 0x15:
								continue;
							case 0x16:
								continue;
							default:
								throw new InvalidSlideStateException(TextLineFormatCollection.GetString("", 7));

						}
					}
					case 6:
					{
						throw new InvalidSlideStateException(TextLineFormatCollection.GetString("", 7));
					}
				}
			}

			if (legacySegments.Count > 0)
			{
				segmentTypes = new PathPointType[legacySegments.Count];

				for (int i = 0; i < legacySegments.Count; i++)
					segmentTypes[i] = (PathPointType)legacySegments[i];
			}

			// The unit copy is made by translating the shape rectangle to the origin and then
			// dividing by its size. With X = 100 and width 200, a point at X 300 maps to (300 -
			// 100) / 200 = 1.
			unitPath = (GraphicsPath)scaledPath.Clone();

			RectangleF bounds = new RectangleF(ComputeYaw(), ComputeTilt(), ComputeRoll(), ComputePitch());

			Matrix transform = new Matrix();
			transform.Translate(-bounds.X, -bounds.Y);

			// A zero or negative extent keeps the scale at 1, which avoids dividing by zero.
			float widthScale = bounds.Width > 0 ? 1.0f / bounds.Width : 1.0f;
			float heightScale = bounds.Height > 0 ? 1.0f / bounds.Height : 1.0f;

			transform.Scale(widthScale, heightScale, MatrixOrder.Append);

			unitPath.Transform(transform);
			// Rounding to the nearest integer makes the first Refresh with an unchanged rectangle
			// a no-op.
			lastBounds = new Rectangle((int)(bounds.X + 0.5), (int)(bounds.Y + 0.5), (int)(bounds.Width + 0.5), (int)(bounds.Height + 0.5));
		}
	}

	public override void Save(Stream A_0)
	{
		ImagePart imageRecord = null;

		BinaryWriter tempStream = new BinaryWriter(A_0);

		// Writes a fixed int header and a byte tag, then the owner's data. Only pattern, texture
		// and picture fills whose image is found in the document add a tag 17 followed by the
		// image data.
		tempStream.Write(288424245);
		tempStream.Write((Byte)6);

		Owner().WriteTo(tempStream);

		if (Fill().GetFillType() == FillType.Pattern || Fill().GetFillType() == FillType.Texture || Fill().GetFillType() == FillType.Picture)
		{
			imageRecord = Sink().Document().Images().Find(Fill().ImageId());

			if (imageRecord != null)
			{
				tempStream.Write((Byte)17);
				imageRecord.Data.WriteTo(tempStream);
			}
		}
	}

	internal override void RenderTo(Image A_0, Camera A_1, ArrayList A_2, ArrayList A_3, RenderContext A_4)
	{
		bool flag;
		float alpha;
		Graphics graphics;

		if (IsHidden())
		{
			return;
		}

		if (IsSuppressed())
		{
			return;
		}

		Refresh();

		// PrepareScope's out flag alone decides whether the body and text are rendered below, even
		// when its return value skips drawing this shape.
		if (PrepareScope(A_4.Scope.Derive(this, A_2), ref A_4.Scope, out flag))
		{
			graphics = Graphics.FromImage(A_0);

			Camera global = GetTransform(A_3, out alpha);
			Camera localInverted = global.Clone();

			// The shape's own transform is applied first and the caller's camera A_1 after it.
			localInverted.Multiply(A_1, MatrixOrder.Append);

			graphics.Transform = CameraUtil.ToMatrix(localInverted);

			graphics.SmoothingMode = SmoothingMode.HighQuality;

			ClipRegion temp = null;

			BuildClip(global, scaledPath, ref temp);

			bool handled;

			DrawEffects(graphics, A_1, A_3, temp, A_4, out handled);

			if (!handled)
			{
				Brush b = Fill().CreateBrush(this, alpha);

				graphics.FillPath(b, scaledPath);

				b.Dispose();

				// The pen is disposed in the finally block even when DrawPath throws; such
				// exceptions are logged and not propagated.
				Pen p = Line().CreatePen(localInverted);

				try
				{
					if (Line().IsVisible())
					{
						graphics.DrawPath(p, scaledPath);
					}
				}
				catch (Exception exception)
				{
					ErrorLogger.Log(exception);
				}
				finally
				{
					p.Dispose();
				}
			}

			graphics.Dispose();
		}

		if (!flag)
		{
			return;
		}

		// Pushes this shape onto A_2 while the body and text render, so they see it as an
		// ancestor. The RemoveAt at the end pops it again, restoring A_2 to its earlier length.
		A_2.Add(this);

		if (Body() != null)
		{
			Body().RenderTo(A_0, A_1, A_2, A_3, A_4);
		}

		if (HasText())
		{
			ShapeRenderer textRenderer = TextRenderer();

			if (textRenderer != null)
			{
				textRenderer.RenderTo(A_0, A_1, A_2, A_3, this, A_4);
			}
		}

		A_2.RemoveAt(A_2.Count - 1);
	}

	internal override void Draw(RenderContext2 A_0, ArrayList A_1, RenderContext A_2)
	{
		float alpha;
		bool flag;

		if (IsHidden())
		{
			return;
		}

		if (IsSuppressed())
		{
			return;
		}

		Refresh();

		Camera nextTransform = GetTransform(A_1, out alpha);

		A_0.SetTransform(nextTransform);

		ClipRegion temp = null;

		BuildClip(nextTransform, scaledPath, ref temp);

		DrawEffects(A_0, A_1, temp, A_2, out flag);

		// Fill and outline are drawn only when DrawEffects has not already handled the shape.
		if (!flag)
		{
			A_0.DrawPath(scaledPath, new BrushStyle(Line()), new CellBody(this, alpha, (GraphicsPath)null));
		}

		if (Body() != null)
		{
			Body().Draw(A_0, A_1, A_2);
		}

		if (HasText())
		{
			ShapeRenderer textRenderer = TextRenderer();

			if (textRenderer != null)
			{
				// Insets the text box by 14.5% on each side and keeps 71% of the size, so it stays
				// centred. A width of 200 gives an X offset of 29 and a width of 142.
				textRenderer.SetBounds(new RectangleF(ComputeYaw() + ComputeRoll() * 0.145f, ComputeTilt() + ComputePitch() * 0.145f, ComputeRoll() * 0.71f, ComputePitch() * 0.71f));
				textRenderer.Draw(A_0, A_1, this, A_2);
			}
		}
	}

	internal override ShapeEntry[] CreateEntries()
	{
		// With no fill and an invisible line there is nothing to draw, so the shared
		// DefaultVertices result is returned and no entry is built.
		if (Fill().GetFillType() == FillType.None && !Line().IsVisible())
		{
			return DefaultVertices;
		}

		ApplyAlignment();

		ShapeEntry entry = new ShapeEntry(this, Path(), Channel.Default, RetryPolicy.Normal, Color.Empty, LineKind.Solid, (OutlineStyle2)null);

		return new ShapeEntry[] { entry };
	}

	public Point[] Points()
	{
		return vertices;
	}

	public PathPointType[] PathTypes()
	{
		return segmentTypes;
	}

	public GraphicsPath Path()
	{
		Refresh();

		// Returns a copy, so callers cannot change the internal path.
		return (GraphicsPath)scaledPath.Clone();
	}

	public void SetPath(GraphicsPath A_0)
	{
		if (A_0 == null)
		{
			throw new LineFormatException(TextLineFormatCollection.GetString("", 10));
		}

		if (A_0.PointCount <= 0)
		{
			throw new LineFormatException(TextLineFormatCollection.GetString("", 10));
		}

		// Works on a copy, which leaves the caller's path unchanged. It is normalized to the unit
		// square the same way the constructor does it, then fitted to the current rectangle.
		GraphicsPath path = (GraphicsPath)A_0.Clone();

		RectangleF bounds = path.GetBounds();

		Matrix transform = new Matrix();
		transform.Translate(-bounds.X, -bounds.Y);

		float widthScale = bounds.Width > 0 ? 1.0f / bounds.Width : 1.0f;
		float heightScale = bounds.Height > 0 ? 1.0f / bounds.Height : 1.0f;

		transform.Scale(widthScale, heightScale, MatrixOrder.Append);

		path.Transform(transform);

		unitPath = path;

		scaledPath = (GraphicsPath)unitPath.Clone();

		transform = new Matrix();
		// Scales first and then appends the translation, so the unit square lands exactly on the
		// shape's rectangle.
		transform.Scale(ComputeRoll(), ComputePitch());
		transform.Translate(ComputeYaw(), ComputeTilt(), MatrixOrder.Append);

		scaledPath.Transform(transform);

		PointF[] points = scaledPath.PathPoints;
		Byte[] types = scaledPath.PathTypes;

		int capacity = points.Length;

		ArrayList legacySegments = new ArrayList();
		ArrayList legacyCoords = new ArrayList();

		for (int i = 0; i < capacity; i++)
		{
			// The low five bits of each point type choose start (0), line (1) or curve (3). Bit
			// 0x80 marks the end of a closed subpath and adds an AcEnd after that point's segment.
			int value = types[i] & 0x1f;

			switch ((uint)value)
			{
				case 0x00:
				{
					legacySegments.Add(PathPointType.AcMoveTo);

					legacyCoords.Add(points[i]);

					break;
				}
				case 0x01:
				{
					legacySegments.Add(PathPointType.AcLineTo);
					legacyCoords.Add(points[i]);
					break;
				}
				case 0x03:
				{
					legacySegments.Add(PathPointType.AcCubicBezierTo);
					// One curve takes three points, so i moves forward twice here and once more in
					// the loop.
					legacyCoords.Add(points[i++]);
					legacyCoords.Add(points[i++]);
					legacyCoords.Add(points[i]);
					break;
				}
			}

			if ((types[i] & 0x80) != 0)
			{
				legacySegments.Add(PathPointType.AcEnd);
			}
		}

		PathDataRecord coordsProperty = new PathDataRecord(325, legacyCoords.Count, 4);

		BinaryIO.WriteUInt16(coordsProperty.Header(), 4, 0xfff0);

		vertices = new Point[legacyCoords.Count];

		if (legacyCoords.Count > 0)
		{
			float scaleX = (float)ComputeRoll() / (float)(GeometryWidth() == 0 ? 1 : GeometryWidth());
			float scaleY = (float)ComputePitch() / (float)(GeometryHeight() == 0 ? 1 : GeometryHeight());

			float shiftX = GetYaw();
			float shiftY = GetTilt();

			for (int i = 0; i < legacyCoords.Count; i++)
			{
				vertices[i].X = (int)((PointF)legacyCoords[i]).X;
				vertices[i].Y = (int)((PointF)legacyCoords[i]).Y;

				// Reverses the constructor's geometry-to-shape mapping. The absolute values are
				// packed with Y in the high 16 bits and X in the low 16 bits, so geometry point
				// (5, 7) is stored as 0x00070005.
				float deltaY = (vertices[i].Y - shiftY) / scaleY;
				float deltaX = (vertices[i].X - shiftX) / scaleX;

				uint value = (uint)((int)Math.Abs(deltaY) << 16);
				value |= (uint)((int)Math.Abs(deltaX) & 0xffff);

				coordsProperty.SetUInt32(i, value);
			}
		}

		segmentTypes = new PathPointType[legacySegments.Count];

		for (int i = 0; i < legacySegments.Count; i++)
		{
			segmentTypes[i] = (PathPointType)legacySegments[i];
		}

		if (Owner() != null && Owner().GeometryBlock() != null)
		{
			Owner().GeometryBlock().Properties()[325] = coordsProperty;
		}

		ArrayList segments = new ArrayList();

		for (int i = 0; i < legacySegments.Count; i++)
		{
			PathPointType command = (PathPointType)legacySegments[i];

			switch (command)
			{
				case PathPointType.AcMoveTo:
				{
					segments.Add(0x4000);

					break;
				}
				case PathPointType.AcLineTo:
				{
					// A run of consecutive line segments becomes a single count word. Three lines
					// in a row write 0xac00 and then 3, which the constructor reads as command 0
					// with count 3.
					segments.Add(0xac00);

					int parameter = 1;

					while (i + 1 < legacySegments.Count)
					{
						if (((PathPointType)legacySegments[i + 1]) == PathPointType.AcLineTo)
						{
							parameter++;
							i++;
						}
						else
						{
							break;
						}
					}

					segments.Add(parameter & 0x1fff);

					// A close directly after the run is folded in by writing another sub-command
					// word and 0x6001, which decodes as command 3; the AcEnd is consumed here.
					if (i + 1 < legacySegments.Count && ((PathPointType)legacySegments[i + 1]) == PathPointType.AcEnd)
					{
						segments.Add(0xac00);
						segments.Add(0x6001);
						i++;
					}

					break;
				}
				case PathPointType.AcCubicBezierTo:
				{
					segments.Add(0xad00);

					int parameter = 1;

					while (i + 1 < legacySegments.Count)
					{
						if (((PathPointType)legacySegments[i + 1]) == PathPointType.AcCubicBezierTo)
						{
							parameter++;

							i++;
						}
						else
						{
							break;
						}
					}

					// Curve runs put their count in a word with command 1, so 0x2000 | 2 means two
					// curves.
					segments.Add(0x2000 | (parameter & 0x1fff));

					if (i + 1 < legacySegments.Count && ((PathPointType)legacySegments[i + 1]) == PathPointType.AcEnd)
					{
						segments.Add(0xad00);
						segments.Add(0x6001);
						i++;
					}

					break;
				}
				case PathPointType.AcEnd:
				{
					segments.Add(0x6001);
					break;
				}
			}
		}

		// The final 0x8000 decodes as command 4, which the constructor skips.
		segments.Add(0x8000);

		PathDataRecord segmentsProperty = new PathDataRecord(326, segments.Count, 2);

		for (int i = 0; i < segments.Count; i++)
		{
			segmentsProperty.SetUInt32(i, (uint)(int)segments[i]);
		}

		if (Owner() != null && Owner().GeometryBlock() != null)
		{
			Owner().GeometryBlock().Properties()[326] = segmentsProperty;
		}
	}

	internal void Refresh()
	{
		ApplyAlignment();

		// Realigns first, then rebuilds scaledPath only if the rectangle differs from lastBounds.
		// A missing unitPath becomes an empty path, so scaledPath is never null afterwards.
		if (lastBounds.X == ComputeYaw() && lastBounds.Y == ComputeTilt() && lastBounds.Width == ComputeRoll() && lastBounds.Height == ComputePitch())
		{
			return;
		}

		if (unitPath == null)
		{
			unitPath = new GraphicsPath();
		}

		scaledPath = (GraphicsPath)unitPath.Clone();

		Matrix transform = new Matrix();
		transform.Scale(ComputeRoll(), ComputePitch());
		transform.Translate(ComputeYaw(), ComputeTilt(), MatrixOrder.Append);

		scaledPath.Transform(transform);

		lastBounds = new Rectangle(ComputeYaw(), ComputeTilt(), ComputeRoll(), ComputePitch());
	}
}
