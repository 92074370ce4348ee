using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class FlippedRenderer : ShapeBase
{
	/// <summary>
	/// Flips the canvas in the constructor, so every later drawing call through this instance lands
	/// mirrored. Each matrix negates one or both axes and shifts by the frame size to keep the
	/// shape inside the frame. For example, with frame width 200 and mode 4, x=30 maps to
	/// -30+200=170.
	/// </summary>
	internal FlippedRenderer(RenderContext A_0, float A_1, float A_2, ShapeStyle A_3)
		: base(A_0, A_1, A_2, A_3)
	{
		// Only modes 2, 3 and 4 change the transform; any other FlipMode value leaves the canvas
		// untouched.
		switch (DrawingState.FlipMode)
		{
		case 4:
			// Mode 4 mirrors left to right: it negates x and shifts by the frame width.
			Canvas.MultiplyTransform(new Matrix(-1f, 0f, 0f, 1f, DrawingState.GetFrameBounds().Width, 0f));
			break;
		case 2:
			// Mode 2 mirrors top to bottom: it negates y and shifts by the frame height.
			Canvas.MultiplyTransform(new Matrix(1f, 0f, 0f, -1f, 0f, DrawingState.GetFrameBounds().Height));
			break;
		case 3:
			// Mode 3 negates both axes and shifts by width and height, which is a half turn about
			// the frame centre.
			Canvas.MultiplyTransform(new Matrix(-1f, 0f, 0f, -1f, DrawingState.GetFrameBounds().Width, DrawingState.GetFrameBounds().Height));
			break;
		default:
			return;
		}
	}

	internal override void Draw()
	{
		// These two values pick the outcome. Either a plain rectangle is drawn, or they are passed
		// as the two named inputs of the layout built below.
		long num = 0L;
		long num2 = 0L;
		// With no geometry, the fallback pair is used and the rectangle test is skipped, so
		// drawing always goes through the path layout.
		if (DrawingState.Geometry == null)
		{
			num = -20833L;
			num2 = 62500L;
		}
		else
		{
			if (DrawingState.Geometry.AdjustValues.Count <= 0)
			{
				num = -20833L;
				num2 = 62500L;
			}
			else
			{
				num = Convert.ToInt64(DrawingState.Geometry.AdjustValues[0]);
				num2 = Convert.ToInt64(DrawingState.Geometry.AdjustValues[1]);
			}
			// Each value is read on a scale of 100000. The reach is half the size plus the size
			// times the absolute fraction. With the fallback pair and a height of 100, the
			// vertical reach is 50+62.5=112.5. That exceeds the height, so the fallback pair never
			// passes the test below.
			float num3 = (float)DrawingState.GetWidth() / 2f + (float)DrawingState.GetWidth() * Math.Abs((float)num / 100000f);
			float num4 = (float)DrawingState.GetHeight() / 2f + (float)DrawingState.GetHeight() * Math.Abs((float)num2 / 100000f);
			// For positive sizes, this holds only when both absolute values are at most 50000. In
			// that case a plain rectangle is drawn in place of the layout.
			if (num3 <= (float)DrawingState.GetWidth() && num4 <= (float)DrawingState.GetHeight())
			{
				if (!DrawingState.GetFill().IsNone())
				{
					// The bounds path is built only so the brush can size its fill to the
					// rectangle.
					GraphicsPath graphicsPath = new GraphicsPath();
					graphicsPath.AddRectangle(new RectangleF(DrawingState.GetLeft(), DrawingState.GetTop(), DrawingState.GetWidth(), DrawingState.GetHeight()));
					Brush brush = BoundsCalculator.CreatePathBrush(DrawingState.GetFill(), graphicsPath);
					Canvas.FillRectangle(brush, DrawingState.GetLeft(), DrawingState.GetTop(), DrawingState.GetWidth(), DrawingState.GetHeight());
				}
				if (!DrawingState.GetLine().IsNone())
				{
					Pen pen = BoundsCalculator.CreatePen(DrawingState.GetLine());
					Canvas.DrawRectangle(pen, DrawingState.GetLeft(), DrawingState.GetTop(), DrawingState.GetWidth(), DrawingState.GetHeight());
				}
				// Draws the text and returns early. This branch leaves the smoothing mode
				// untouched.
				DrawContent();
				return;
			}
		}
		// The same key and empty source string feed every name lookup in the tables below.
		int stringKey = 11;
		// Passes the two values chosen above into the layout as its named inputs, in index order.
		NamedValue[] vertical = new NamedValue[2]
		{
			new NamedValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", stringKey), num),
			new NamedValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", stringKey), num2)
		};
		// Holds 32 rules, each an operation kind and three operands. The large negative operands
		// recur in the path, bounds and connector tables. Editing one table without the others
		// breaks those links.
		RangeRule[] formula = new RangeRule[32]
		{
			new RangeRule(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", stringKey), CodeKind2.MultiplyDivide, -27273042329602L, 27273042316901L, 100000L, false),
			new RangeRule(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", stringKey), CodeKind2.MultiplyDivide, -27273042329603L, 27273042316902L, 100000L, false),
			new RangeRule(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", stringKey), CodeKind2.AddSubtract, -27273042329606L, -27273042329612L, 0L, false),
			new RangeRule(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", stringKey), CodeKind2.AddSubtract, -27273042329607L, -27273042329613L, 0L, false),
			new RangeRule(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", stringKey), CodeKind2.MultiplyDivide, -27273042329612L, -27273042329603L, 1L, false),
			new RangeRule(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", stringKey), CodeKind2.MultiplyDivide, -27273042329613L, -27273042329602L, 1L, false),
			new RangeRule(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", stringKey), CodeKind2.ArcTan, -27273042329616L, -27273042329617L, 0L, false),
			new RangeRule(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", stringKey), CodeKind2.AddSubtract, -27273042329618L, 660000L, 0L, false),
			new RangeRule(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", stringKey), CodeKind2.AddSubtract, -27273042329618L, 0L, 660000L, false),
			new RangeRule(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", stringKey), CodeKind2.Cosine, -27273042329640L, -27273042329619L, 0L, false),
			new RangeRule(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", stringKey), CodeKind2.Sine, -27273042329641L, -27273042329619L, 0L, false),
			new RangeRule(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", stringKey), CodeKind2.AddSubtract, -27273042329606L, -27273042329621L, 0L, false),
			new RangeRule(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", stringKey), CodeKind2.AddSubtract, -27273042329607L, -27273042329622L, 0L, false),
			new RangeRule(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", stringKey), CodeKind2.Cosine, -27273042329640L, -27273042329620L, 0L, false),
			new RangeRule(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", stringKey), CodeKind2.Sine, -27273042329641L, -27273042329620L, 0L, false),
			new RangeRule(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", stringKey), CodeKind2.AddSubtract, -27273042329606L, -27273042329625L, 0L, false),
			new RangeRule(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", stringKey), CodeKind2.AddSubtract, -27273042329607L, -27273042329626L, 0L, false),
			new RangeRule(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", stringKey), CodeKind2.ArcTan, -27273042329621L, -27273042329622L, 0L, false),
			new RangeRule(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", stringKey), CodeKind2.ArcTan, -27273042329625L, -27273042329626L, 0L, false),
			new RangeRule(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", stringKey), CodeKind2.AddSubtract, -27273042329630L, 0L, -27273042329629L, false),
			new RangeRule(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", stringKey), CodeKind2.AddSubtract, -27273042329631L, 21600000L, 0L, false),
			new RangeRule(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", stringKey), CodeKind2.IfElse, -27273042329631L, -27273042329631L, -27273042329632L, false),
			new RangeRule(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", stringKey), CodeKind2.Cosine, -27273042329640L, 2700000L, 0L, false),
			new RangeRule(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", stringKey), CodeKind2.Sine, -27273042329641L, 2700000L, 0L, false),
			new RangeRule(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", stringKey), CodeKind2.AddSubtract, -27273042329606L, 0L, -27273042329634L, false),
			new RangeRule(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", stringKey), CodeKind2.AddSubtract, -27273042329606L, -27273042329634L, 0L, false),
			new RangeRule(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", stringKey), CodeKind2.AddSubtract, -27273042329607L, 0L, -27273042329635L, false),
			new RangeRule(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", stringKey), CodeKind2.AddSubtract, -27273042329607L, -27273042329635L, 0L, false),
			new RangeRule(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", stringKey), CodeKind2.MultiplyDivide, -27273042329602L, 1L, 2L, true),
			new RangeRule(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", stringKey), CodeKind2.MultiplyDivide, -27273042329603L, 1L, 2L, true),
			new RangeRule(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", stringKey), CodeKind2.MultiplyDivide, -27273042329601L, 3L, 4L, true),
			new RangeRule(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", stringKey), CodeKind2.MultiplyDivide, -27273042329601L, 1L, 4L, true)
		};
		// Eight segments, each taking three operands from the same value space as the rules above.
		ArcSegment[] path = new ArcSegment[8]
		{
			new ArcSegment(-27273042329606L, -27273042329609L, -27273042329642L),
			new ArcSegment(-27273042329636L, -27273042329638L, -27273042329642L),
			new ArcSegment(-27273042329636L, -27273042329639L, -27273042329643L),
			new ArcSegment(-27273042329606L, -27273042329611L, -27273042329643L),
			new ArcSegment(-27273042329637L, -27273042329639L, -27273042329643L),
			new ArcSegment(-27273042329610L, -27273042329607L, 0L),
			new ArcSegment(-27273042329637L, -27273042329638L, -27273042329642L),
			new ArcSegment(-27273042329614L, -27273042329615L, -27273042329618L)
		};
		// A single bounds rule whose limits are the full signed 32-bit range.
		BoundsRule[] ahidentry = new BoundsRule[1]
		{
			new BoundsRule(false, 27273042316901L, -2147483647L, 2147483647L, 27273042316902L, -2147483647L, 2147483647L, -27273042329614L, -27273042329615L)
		};
		// A single connector table with four tags and eight values, all drawn from the same value
		// space.
		DataTable[] connectorLocations = new DataTable[1]
		{
			new DataTable(new TagKind[4]
			{
				TagKind.ThreeQuarters,
				TagKind.Half,
				TagKind.Quarter,
				TagKind.Zero
			}, new long[8]
			{
				-27273042329614L,
				-27273042329615L,
				-27273042329623L,
				-27273042329624L,
				-27273042329640L,
				-27273042329641L,
				-27273042329629L,
				-27273042329633L
			}, 0L, 0L, AxisType2.gdMiddle, true, true)
		};
		ChartLayout layout = new ChartLayout(vertical, formula, path, ahidentry, connectorLocations, new AdjustPoint(-27273042329636L, -27273042329638L), new AdjustPoint(-27273042329637L, -27273042329639L));
		// Sets the render mode before paths are created, so CreatePaths works in the default mode.
		layout.SetRenderMode(RenderMode2.Default);
		float x = OriginX;
		float y = OriginY;
		RectangleF rectangleF = DrawingState.GetBounds();
		float width = rectangleF.Width;
		rectangleF = DrawingState.GetBounds();
		// The layout rectangle takes its position from the origin and its size from the bounds.
		// The origin and the bounds position may therefore differ.
		RectangleF rectangleF2 = new RectangleF(x, y, width, rectangleF.Height);
		// Saves the current smoothing mode so it can be put back after the antialiased paths are
		// drawn.
		SmoothingMode smoothingMode = Canvas.GetSmoothingMode();
		Canvas.SetSmoothingMode(SmoothingMode.AntiAlias);
		// Creates the pen once and shares it by every path in the loop.
		Pen pen2 = BoundsCalculator.CreatePen(DrawingState.GetLine());
		GraphicsPath[] array2 = layout.CreatePaths(rectangleF2.X, rectangleF2.Y, rectangleF2.Width, rectangleF2.Height);
		if (array2.Length == 0)
		{
			// When the layout yields no paths, nothing is drawn, including the text.
			return;
		}
		// Fills and then strokes each path in array order. A later path's fill can cover an
		// earlier path's outline.
		for (int k = 0; k < array2.Length; k++)
		{
			if (!DrawingState.GetFill().IsNone())
			{
				Brush brush2 = BoundsCalculator.CreatePathBrush(DrawingState.GetFill(), array2[k]);
				Canvas.FillPath(brush2, array2[k]);
			}
			if (!DrawingState.GetLine().IsNone())
			{
				Canvas.DrawPath(pen2, array2[k]);
			}
		}
		DrawContent();
		Canvas.SetSmoothingMode(smoothingMode);
	}

	/// <summary>
	/// Places the text in an inner box at fixed fractions of the bounds. With bounds (0,0,200,100),
	/// the box is x=34, y=21, width 130, height 60.
	/// </summary>
	internal override void DrawContent()
	{
		RectangleF rectangleF = DrawingState.GetBounds();
		float num2 = rectangleF.X + rectangleF.Width * 0.17f;
		rectangleF = DrawingState.GetBounds();
		float num3 = rectangleF.Y + rectangleF.Height * 0.21f;
		rectangleF = DrawingState.GetBounds();
		float width = rectangleF.Width * 0.65f;
		rectangleF = DrawingState.GetBounds();
		RectangleF rectangleF2 = new RectangleF(num2, num3, width, rectangleF.Height * 0.6f);
		if (!DrawingState.GetLine().IsNone())
		{
			// Shrinks the box by half the line width on every side, so the text clears the stroke.
			// A width of 4 turns (34,21,130,60) into (36,23,126,56).
			rectangleF2.Inflate(-(DrawingState.GetLine().GetWidth() / 2f), -(DrawingState.GetLine().GetWidth() / 2f));
		}
		float num = BoundsCalculator.GetFontPadding(DrawingState.GetFont());
		// Left and Justify shift the box right by the font padding but keep its width. General and
		// Right narrow it from the right. Any other alignment leaves the box as it is.
		switch (DrawingState.GetHorizontalAlignment())
		{
		case ShapeKind3.Left:
		case ShapeKind3.Justify:
			rectangleF2.X += num;
			break;
		case ShapeKind3.General:
		case ShapeKind3.Right:
			rectangleF2.Width -= num;
			break;
		}
		// Applies the text offset last, after padding, so it moves the finished box without
		// resizing it.
		rectangleF2.X += (float)DrawingState.GetTextOffset().GetX();
		rectangleF2.Y += (float)DrawingState.GetTextOffset().GetY();
		// Hands the final box, the text and all styling to the shared label routine. The routine
		// receives the drawing state as well as the explicit values taken from it.
		BoundsCalculator.DrawRotatedLabel(Canvas, DrawingState, rectangleF2, DrawingState.GetText(), DrawingState.GetTextFormat(), DrawingState.GetFont(), DrawingState.GetTextColor(), DrawingState.GetHorizontalAlignment(), DrawingState.GetVerticalAlignment());
	}
}
