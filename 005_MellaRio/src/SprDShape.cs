/*
 * Draws two shape kinds on a shared graphics surface: an arrow with a callout-style leader, and a
 * chart built from a fixed formula table. Each constructor reads the shape's FlipMode and installs
 * a mirroring transform on the graphics before any painting happens. For the arrow, CreateOutline
 * and PaintShape both turn six adjust values into three leader points and shift the body so those
 * points land at non-negative offsets. PaintChart evaluates a ChartFrame into paths, then fills
 * and strokes each one with antialiasing on.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ArrowShape : ShapeBase
{
	// Methods
	internal ArrowShape(RenderContext par1, float par2, float par3, DrawingShape par4)
		: base(par1, par2, par3, par4)
	{
		// FlipMode 2 maps y to Height - y, 3 mirrors both axes within the shape rectangle, and 4
		// maps x to Width - x; any other value leaves the transform unchanged.
		switch (base.shape.FlipMode)
		{
			case 2:
			{
				Matrix matrix1 = new Matrix(1f, 0f, 0f, -1f, 0f, base.shape.GetShapeRectangle().Height);
				this.graphics.SetTransform(matrix1);
				break;
			}
			case 3:
			{
				Matrix matrix2 = new Matrix(-1f, 0f, 0f, -1f, base.shape.GetShapeRectangle().Width, base.shape.GetShapeRectangle().Height);
				this.graphics.SetTransform(matrix2);
				break;
			}
			case 4:
			{
				Matrix matrix3 = new Matrix(-1f, 0f, 0f, 1f, base.shape.GetShapeRectangle().Width, 0f);
				this.graphics.SetTransform(matrix3);
				break;
			}
		}
	}

	/// <summary>
	/// Returns the body rectangle plus a two-segment leader, using the same point and offset logic
	/// as PaintShape.
	/// </summary>
	internal override GraphicsPath CreateOutline(RectangleF par1)
	{
		GraphicsPath text1 = new GraphicsPath();
		float single1 = par1.X;
		float single2 = par1.Y;
		float single3 = par1.Width;
		float single4 = par1.Height;
		float single5 = 0f;
		float single6 = 0f;
		float single7 = 0f;
		float single8 = 0f;
		float single9 = 0f;
		float single10 = 0f;
		// Adjust values are fractions in units of 100000 of the shape size, so 50000 at index 5
		// gives half the width. Indices 5/4 give the leader tip, 3/2 the bend, and 1/0 the end.
		// All six values are needed, otherwise the defaults are used.
		if (base.shape.oAdjustValues != null && base.shape.oAdjustValues.Values.Count > 5)
		{
			single5 = Convert.ToSingle(base.shape.oAdjustValues.Values[5]) / 100000f * base.shape.GetShapeWidth();
			single6 = Convert.ToSingle(base.shape.oAdjustValues.Values[4]) / 100000f * base.shape.GetShapeHeight();
			single7 = Convert.ToSingle(base.shape.oAdjustValues.Values[1]) / 100000f * base.shape.GetShapeWidth();
			single8 = Convert.ToSingle(base.shape.oAdjustValues.Values[0]) / 100000f * base.shape.GetShapeHeight();
			single9 = Convert.ToSingle(base.shape.oAdjustValues.Values[3]) / 100000f * base.shape.GetShapeWidth();
			single10 = Convert.ToSingle(base.shape.oAdjustValues.Values[2]) / 100000f * base.shape.GetShapeHeight();
		}
		else
		{
			// Defaults on a 120x80 shape: tip (-56, 90), end (-10, 15), bend (-20, 15).
			single5 = -0.46667f * base.shape.GetShapeWidth();
			single6 = 1.125f * base.shape.GetShapeHeight();
			single7 = -0.08333f * base.shape.GetShapeWidth();
			single8 = 0.1875f * base.shape.GetShapeHeight();
			single9 = -0.16667f * base.shape.GetShapeWidth();
			single10 = 0.1875f * base.shape.GetShapeHeight();
		}
		// Bounding box of the three leader points, used to find how far they stick out past the
		// body.
		float single11 = Math.Min(single9, Math.Min(single5, single7));
		float single12 = Math.Max(single9, Math.Max(single5, single7));
		float single13 = Math.Min(single10, Math.Min(single6, single8));
		float single14 = Math.Max(single10, Math.Max(single6, single8));
		float single15 = 0f;
		float single16 = 0f;
		float single17 = 0f;
		float single18 = 0f;
		// Points left of or above the body push the body right or down by that overflow. With the
		// defaults on 120x80, min x is -56, so the body shifts 56 right. Max y is 90, so there is
		// 10 of bottom overflow, and min y is 15, so there is no vertical shift.
		if (single11 < 0f)
		{
			single15 = -single11;
		}
		if (single12 > single3)
		{
			single17 = single12 - single3;
		}
		if (single14 > single4)
		{
			single18 = single14 - single4;
		}
		if (single13 < 0f)
		{
			single16 = -single13;
		}
		// When mirrored, the x coordinates reflect about the width, and the left shift comes from
		// the right overflow, because the overflow changes sides.
		if (base.shape.IsMirroredX())
		{
			single5 = -single5 + single3;
			single7 = -single7 + single3;
			single9 = -single9 + single3;
			single15 = single17;
		}
		if (base.shape.IsMirroredY())
		{
			single6 = -single6 + single4;
			single8 = -single8 + single4;
			single10 = -single10 + single4;
			single16 = single18;
		}
		GraphicsPath text2 = text1;
		// The rectangle keeps its size and only moves by the overflow offsets, so the leader
		// points keep their positions relative to the moved body.
		RectangleF text3 = new RectangleF(single1 + single15, single2 + single16, single3, single4);
		text2.AddRectangle(text3);
		text1.AddLine(single1 + single5 + single15, single2 + single6 + single16, single1 + single9 + single15, single2 + single10 + single16);
		// The second leader segment starts a new figure instead of continuing the first open
		// figure.
		text1.StartFigure();
		text1.AddLine(single1 + single9 + single15, single2 + single10 + single16, single1 + single7 + single15, single2 + single8 + single16);
		return text1;
	}

	/// <summary>
	/// Repeats the point and overflow calculation from CreateOutline to place the arrow body. Here
	/// single16 holds the right overflow and single17 the bottom overflow.
	/// </summary>
	internal override void PaintShape()
	{
		float single1 = base.shape.GetShapeX();
		float single2 = base.shape.GetShapeY();
		float single3 = base.shape.GetShapeWidth();
		float single4 = base.shape.GetShapeHeight();
		float single5 = 0f;
		float single6 = 0f;
		float single7 = 0f;
		float single8 = 0f;
		float single9 = 0f;
		float single10 = 0f;
		if (base.shape.oAdjustValues != null && base.shape.oAdjustValues.Values.Count > 5)
		{
			single5 = Convert.ToSingle(base.shape.oAdjustValues.Values[5]) / 100000f * base.shape.GetShapeWidth();
			single6 = Convert.ToSingle(base.shape.oAdjustValues.Values[4]) / 100000f * base.shape.GetShapeHeight();
			single7 = Convert.ToSingle(base.shape.oAdjustValues.Values[1]) / 100000f * base.shape.GetShapeWidth();
			single8 = Convert.ToSingle(base.shape.oAdjustValues.Values[0]) / 100000f * base.shape.GetShapeHeight();
			single9 = Convert.ToSingle(base.shape.oAdjustValues.Values[3]) / 100000f * base.shape.GetShapeWidth();
			single10 = Convert.ToSingle(base.shape.oAdjustValues.Values[2]) / 100000f * base.shape.GetShapeHeight();
		}
		else
		{
			single5 = -0.46667f * base.shape.GetShapeWidth();
			single6 = 1.125f * base.shape.GetShapeHeight();
			single7 = -0.08333f * base.shape.GetShapeWidth();
			single8 = 0.1875f * base.shape.GetShapeHeight();
			single9 = -0.16667f * base.shape.GetShapeWidth();
			single10 = 0.1875f * base.shape.GetShapeHeight();
		}
		float single11 = Math.Min(single9, Math.Min(single5, single7));
		float single12 = Math.Max(single9, Math.Max(single5, single7));
		float single13 = Math.Min(single10, Math.Min(single6, single8));
		float single14 = Math.Max(single10, Math.Max(single6, single8));
		float single15 = 0f;
		float single16 = 0f;
		float single17 = 0f;
		float single18 = 0f;
		if (single11 < 0f)
		{
			single15 = -single11;
		}
		if (single12 > single3)
		{
			single16 = single12 - single3;
		}
		if (single14 > single4)
		{
			single17 = single14 - single4;
		}
		if (single13 < 0f)
		{
			single18 = -single13;
		}
		// Mirroring only swaps which overflow offsets the body. The leader points are not used
		// further in this method.
		if (base.shape.IsMirroredX())
		{
			single15 = single16;
		}
		if (base.shape.IsMirroredY())
		{
			single18 = single17;
		}
		RectangleF rectangleF1 = new RectangleF(single1 + single15, single2 + single18, single3, single4);
		// Shrinks by half the line width on every side, so a stroke centred on the edge stays
		// inside the placed box. A width of 4 makes the rectangle 4 smaller in each dimension.
		if (!base.shape.GetLine().IsEmpty())
		{
			rectangleF1.Inflate(-(base.shape.GetLine().GetWidth() / 2f), -(base.shape.GetLine().GetWidth() / 2f));
		}
		// Reserves room for the head: left-pointing kinds move the start right by the head length,
		// and right-pointing kinds shorten the width instead.
		float single19 = BrushFactory2.GetHeadLength(base.shape.GetHeadStyle());
		ArrowKind kind = base.shape.GetArrowKind();
		if (kind == ArrowKind.Left || kind == ArrowKind.LeftOpen)
		{
			rectangleF1.X += single19;
		}
		else if (kind == ArrowKind.Right || kind == ArrowKind.RightOpen)
		{
			rectangleF1.Width -= single19;
		}
		BrushFactory2.DrawArrow(this.graphics, base.shape, rectangleF1, base.shape.GetForeColor(), base.shape.GetBackColor(), base.shape.GetHeadStyle(), base.shape.GetTailStyle(), base.shape.GetArrowKind(), base.shape.GetRotation());
	}
}

internal class ChartShape : ShapeBase
{
	// Methods
	internal ChartShape(RenderContext par1, float par2, float par3, DrawingShape par4)
		: base(par1, par2, par3, par4)
	{
		switch (base.shape.FlipMode)
		{
			case 2:
			{
				Matrix text1 = new Matrix(1f, 0f, 0f, -1f, 0f, base.shape.GetShapeRectangle().Height);
				this.graphics.SetTransform(text1);
				break;
			}
			case 3:
			{
				Matrix text2 = new Matrix(-1f, 0f, 0f, -1f, base.shape.GetShapeRectangle().Width, base.shape.GetShapeRectangle().Height);
				this.graphics.SetTransform(text2);
				break;
			}
			case 4:
			{
				Matrix text3 = new Matrix(-1f, 0f, 0f, 1f, base.shape.GetShapeRectangle().Width, 0f);
				this.graphics.SetTransform(text3);
				break;
			}
		}
	}

	/// <summary>
	/// Builds a fixed ChartFrame from one adjust value and constant guide, point, handle and path
	/// tables. It then asks the frame for paths sized to the shape bounds and paints each path.
	/// </summary>
	internal override void PaintChart()
	{
		// Without adjust values the single named input defaults to 100000. Values are read as
		// Int64, so fractional inputs do not apply here.
		long adject = 0L;
		if (base.shape.oAdjustValues != null && base.shape.oAdjustValues.Values.Count > 0)
		{
			adject = Convert.ToInt64(base.shape.oAdjustValues.Values[0]);
		}
		else
		{
			adject = 100000L;
		}
		NamedValue[] textformula = new NamedValue[] { new NamedValue("", adject) };
		// Formula steps evaluated by the frame. Large negative operands refer to other entries and
		// are passed through unchanged.
		ColorStop[] guides = new ColorStop[]
		{
			new ColorStop("", FormulaOp.Pin, 0L, 27273042316901L, 200000L, false),
			new ColorStop("", FormulaOp.Sqrt, 2L, 0L, 0L, false),
			new ColorStop("", FormulaOp.MultiplyDivide, -27273042329630L, -27273042329613L, 1L, false),
			new ColorStop("", FormulaOp.MultiplyDivide, -27273042329631L, -27273042329613L, 1L, false),
			new ColorStop("", FormulaOp.MultiplyDivide, -27273042329614L, -27273042329612L, 100000L, false),
			new ColorStop("", FormulaOp.MultiplyDivide, -27273042329615L, -27273042329612L, 100000L, false),
			new ColorStop("", FormulaOp.Cos, -27273042329616L, 2700000L, 0L, false),
			new ColorStop("", FormulaOp.Sin, -27273042329617L, 2700000L, 0L, false),
			new ColorStop("", FormulaOp.AddSubtract, -27273042329606L, -27273042329618L, 0L, false),
			new ColorStop("", FormulaOp.AddSubtract, -27273042329607L, 0L, -27273042329619L, false),
			new ColorStop("", FormulaOp.AddDivide, -27273042329606L, -27273042329620L, 2L, false),
			new ColorStop("", FormulaOp.AddDivide, -27273042329607L, -27273042329621L, 2L, false),
			new ColorStop("", FormulaOp.Cos, -27273042329630L, 2700000L, 0L, false),
			new ColorStop("", FormulaOp.Sin, -27273042329631L, 2700000L, 0L, false),
			new ColorStop("", FormulaOp.AddSubtract, -27273042329606L, 0L, -27273042329624L, false),
			new ColorStop("", FormulaOp.AddSubtract, -27273042329606L, -27273042329624L, 0L, false),
			new ColorStop("", FormulaOp.AddSubtract, -27273042329607L, 0L, -27273042329625L, false),
			new ColorStop("", FormulaOp.AddSubtract, -27273042329607L, -27273042329625L, 0L, false),
			new ColorStop("", FormulaOp.MultiplyDivide, -27273042329602L, 1L, 2L, true),
			new ColorStop("", FormulaOp.MultiplyDivide, -27273042329603L, 1L, 2L, true),
			new ColorStop("", FormulaOp.MultiplyDivide, -27273042329601L, 1L, 4L, true),
			new ColorStop("", FormulaOp.MultiplyDivide, -27273042329601L, 1L, 2L, true),
			new ColorStop("", FormulaOp.MultiplyDivide, -27273042329601L, 3L, 4L, true)
		};
		DataSeriesList[] points = new DataSeriesList[]
		{
			new DataSeriesList(-27273042329610L, -27273042329607L, 0L),
			new DataSeriesList(-27273042329627L, -27273042329629L, -27273042329632L),
			new DataSeriesList(-27273042329606L, -27273042329611L, -27273042329632L),
			new DataSeriesList(-27273042329626L, -27273042329629L, -27273042329632L),
			new DataSeriesList(-27273042329608L, -27273042329607L, -27273042329633L),
			new DataSeriesList(-27273042329626L, -27273042329628L, -27273042329634L),
			new DataSeriesList(-27273042329606L, -27273042329609L, -27273042329634L),
			new DataSeriesList(-27273042329620L, -27273042329621L, -27273042329634L)
		};
		AdjustHandle[] handler2 = new AdjustHandle[]
		{
			new AdjustHandle(false, 27273042316901L, 0L, 200000L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329620L, -27273042329609L)
		};
		// Segment alignments paired with the coordinate list in the single LabelSet below.
		Alignment[] commands = new Alignment[7];
		commands[0] = Alignment.Near;
		commands[1] = Alignment.Center;
		commands[2] = Alignment.Far;
		commands[3] = Alignment.Far;
		commands[4] = Alignment.Center;
		commands[5] = Alignment.Center;
		LabelSet[] paths = new LabelSet[]
		{
			new LabelSet(commands, new long[]
			{
				-27273042329608L, -27273042329607L, -27273042329630L, -27273042329631L, -27273042329633L, -27273042329632L,
				-27273042329622L, -27273042329609L, -27273042329620L, -27273042329621L, -27273042329610L, -27273042329623L,
				-27273042329610L, -27273042329607L, -27273042329630L, -27273042329631L, 0L, -27273042329632L,
				-27273042329630L, -27273042329631L, -27273042329632L, -27273042329632L
			}, 0L, 0L, global::FillMode.Solid, true, true)
		};
		ChartFrame frame = new ChartFrame(textformula, guides, points, handler2, paths, new GridPoint(-27273042329626L, -27273042329628L), new GridPoint(-27273042329627L, -27273042329629L));
		frame.SetColorScheme(ColorScheme.Standard);
		// Placed at the render offsets and sized from GetBounds, not from the shape rectangle used
		// by the flip transform.
		RectangleF rectangleF1 = new RectangleF(base.offsetX, base.offsetY, base.shape.GetBounds().Width, base.shape.GetBounds().Height);
		// Saves the smoothing mode so it can be put back after antialiased drawing.
		SmoothingMode gphSmoothingMode = this.graphics.GetSmoothingMode();
		this.graphics.SetSmoothingMode(SmoothingMode.AntiAlias);
		// One pen is shared by all paths. Brushes are created per path, because each brush is
		// built from its own path.
		Pen framePen = BrushFactory2.CreatePen(base.shape.GetLine());
		GraphicsPath[] pth = frame.GetPaths(rectangleF1.X, rectangleF1.Y, rectangleF1.Width, rectangleF1.Height);
		int value2 = pth.Length;
		// No paths means nothing is drawn and the method returns straight away.
		if (value2 == 0)
		{
			return;
		}
		for (int i = 0; i < value2; i++)
		{
			// An empty fill skips filling and an empty line skips stroking, so a path can be
			// outline-only or fill-only.
			if (!base.shape.GetFill().IsEmpty())
			{
				Brush text1 = BrushFactory2.CreateBrush(base.shape.GetFill(), pth[i]);
				this.graphics.FillPath(text1, pth[i]);
			}
			if (!base.shape.GetLine().IsEmpty())
			{
				this.graphics.DrawPath(framePen, pth[i]);
			}
		}
		// Base painting runs after the chart paths, so its output is drawn on top of them.
		base.PaintShape();
		this.graphics.SetSmoothingMode(gphSmoothingMode);
	}
}
