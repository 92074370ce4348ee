/*
 * Draws a curved left arrow and holds a small typed list of output sinks. Render works out three
 * adjustment values from the host's settings and builds a ShapeGeometry from them and the static
 * tables in a 21600 by 21600 coordinate space. It then passes the geometry with the host's line
 * and fill values to ShapeRenderer6 for the actual drawing. The adjustment values live in an
 * instance field, so they carry over from one Render call to the next. ItemList stores its items
 * in an untyped inner list and casts them on the way out.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class CellPart93 : ShapeBase
{
	/// <summary>
	/// Same value as the two int.MinValue arguments Render passes literally to the ShapeGeometry
	/// constructor.
	/// </summary>
	internal const int LowestInt = int.MinValue;

	private static readonly Point[] Handles;

	private static readonly PointPair[] TextRects;

	private static readonly PathCommand2[] Formulas;

	private static readonly ushort[] SegmentInfo;

	private static readonly Point[] Vertices;

	/// <summary>
	/// Default adjustments. Render replaces the whole array whenever the host has any adjustments.
	/// With none, the values from the previous call, or these defaults, are used.
	/// </summary>
	private int[] adjustValues = new int[3] { 13000, 19400, 7200 };

	internal CellPart93(RenderContext context, float x, float y, ShapeStyle style)
		: base(context, x, y, style)
	{
	}

	internal override void Render()
	{
		ShapeGeometry @object;
		// The host's bounds are cast to int, so fractional positions and sizes are truncated
		// before drawing.
		int num2 = (int)ShapeHost.GetLeft();
		int y = (int)ShapeHost.GetTop();
		int width = (int)ShapeHost.GetWidth();
		int height = (int)ShapeHost.GetHeight();
		RectangleF rectangleF = new RectangleF(num2, y, width, height);
		// The canvas state is saved before anti-aliasing is turned on for this shape.
		Canvas.SaveState();
		Canvas.SetSmoothingMode(SmoothingMode.AntiAlias);
		int num3 = 0;
		int num4 = 0;
		int num5 = 0;
		if (ShapeHost.Settings.Adjustments.Count > 0)
		{
			// Each code 327, 328 and 329 fills one slot, and any slot without a matching entry
			// keeps its default. For example, a single adjustment of kind 328 with value 15000
			// gives {13000, 15000, 7200}.
			switch (ShapeHost.Settings.Adjustments.Count)
			{
			case 1:
				switch (((ShapeParameter)ShapeHost.Settings.Adjustments[0]).GetKind())
				{
				case 327:
					num3 = Convert.ToInt32(((ShapeParameter)ShapeHost.Settings.Adjustments[0]).GetValue());
					num4 = 19400;
					num5 = 7200;
					break;
				case 328:
					num3 = 13000;
					num4 = Convert.ToInt32(((ShapeParameter)ShapeHost.Settings.Adjustments[0]).GetValue());
					num5 = 7200;
					break;
				// With one entry, any kind other than 327 or 328 goes to the third slot.
				default:
					num3 = 13000;
					num4 = 19400;
					num5 = Convert.ToInt32(((ShapeParameter)ShapeHost.Settings.Adjustments[0]).GetValue());
					break;
				}
				break;
			// Only three kind pairs, in this order, are matched. Any other pair leaves all three
			// values at 0, and those zeros then become adjustValues.
			case 2:
				if (((ShapeParameter)ShapeHost.Settings.Adjustments[0]).GetKind() == 327 && ((ShapeParameter)ShapeHost.Settings.Adjustments[1]).GetKind() == 328)
				{
					num3 = Convert.ToInt32(((ShapeParameter)ShapeHost.Settings.Adjustments[0]).GetValue());
					num4 = Convert.ToInt32(((ShapeParameter)ShapeHost.Settings.Adjustments[1]).GetValue());
					num5 = 7200;
				}
				else if (((ShapeParameter)ShapeHost.Settings.Adjustments[0]).GetKind() == 327 && ((ShapeParameter)ShapeHost.Settings.Adjustments[1]).GetKind() == 329)
				{
					num3 = Convert.ToInt32(((ShapeParameter)ShapeHost.Settings.Adjustments[0]).GetValue());
					num4 = 19400;
					num5 = Convert.ToInt32(((ShapeParameter)ShapeHost.Settings.Adjustments[1]).GetValue());
				}
				else if (((ShapeParameter)ShapeHost.Settings.Adjustments[0]).GetKind() == 328 && ((ShapeParameter)ShapeHost.Settings.Adjustments[1]).GetKind() == 329)
				{
					num3 = 13000;
					num4 = Convert.ToInt32(((ShapeParameter)ShapeHost.Settings.Adjustments[0]).GetValue());
					num5 = Convert.ToInt32(((ShapeParameter)ShapeHost.Settings.Adjustments[1]).GetValue());
				}
				break;
			// With three entries the kinds are not checked; the values are taken by position.
			case 3:
				num3 = Convert.ToInt32(((ShapeParameter)ShapeHost.Settings.Adjustments[0]).GetValue());
				num4 = Convert.ToInt32(((ShapeParameter)ShapeHost.Settings.Adjustments[1]).GetValue());
				num5 = Convert.ToInt32(((ShapeParameter)ShapeHost.Settings.Adjustments[2]).GetValue());
				break;
			// More than three entries fall back to the defaults and ignore every value.
			default:
				num3 = 13000;
				num4 = 19400;
				num5 = 7200;
				break;
			}
			int[] array = new int[3] { num3, num4, num5 };
			adjustValues = array;
		}
		// The first three Formulas entries carry codes 327, 328 and 329, the same codes matched on
		// adjustment kinds above.
		@object = new ShapeGeometry(Vertices, SegmentInfo, Formulas, adjustValues, TextRects, 21600, 21600, int.MinValue, int.MinValue, Handles);
		// The white fill must be set before GetForeColor is read on the next line, or the renderer
		// would get the automatic color.
		if (ShapeHost.GetFillFormat().IsAutomatic())
		{
			ShapeHost.GetFillFormat().SetForeColor(Color.White);
		}
		ShapeRenderer6 obj = new ShapeRenderer6(ShapeKind3.CurvedLeftArrow, num2, y, width, height, ShapeHost.GetLineFormat().GetColor(), ShapeHost.GetLineFormat().GetWeight(), ShapeHost.GetFillFormat().GetForeColor(), @object);
		obj.SetRotation((float)ShapeHost.GetRotation());
		obj.Draw(Canvas, ShapeHost, rectangleF);
		// Called only after Draw, so the base class finishes its work once the arrow is on the
		// canvas.
		base.CompleteRendering();
	}

	static CellPart93()
	{
		// Five handle points, one text rectangle, 23 formulas, 11 segment entries and 22 vertices.
		// All are shared by every instance and read only through the ShapeGeometry built in
		// Render.
		Handles = new Point[5]
		{
			new Point(0, -2147483626),
			new Point(-2147483646, -2147483631),
			new Point(0, -2147483629),
			new Point(-2147483646, -2147483630),
			new Point(21600, -2147483633)
		};
		TextRects = new PointPair[1]
		{
			new PointPair(2900, -2147483628, 18700, -2147483627)
		};
		Formulas = new PathCommand2[23]
		{
			new PathCommand2(8192, 327, 0, 0),
			new PathCommand2(8192, 328, 0, 0),
			new PathCommand2(8192, 329, 0, 0),
			new PathCommand2(32768, 21600, 0, 328),
			new PathCommand2(8192, 329, 0, 0),
			new PathCommand2(24576, 327, 1027, 0),
			new PathCommand2(57344, 328, 328, 1031),
			new PathCommand2(8192, 327, 21600, 0),
			new PathCommand2(24576, 1033, 1030, 0),
			new PathCommand2(8193, 1029, 1, 2),
			new PathCommand2(40975, 1028, 21600, 1033),
			new PathCommand2(24576, 1034, 1033, 0),
			new PathCommand2(24591, 1030, 1029, 21600),
			new PathCommand2(32768, 21600, 0, 1036),
			new PathCommand2(24576, 1029, 1030, 0),
			new PathCommand2(8193, 1038, 1, 2),
			new PathCommand2(24576, 1035, 1030, 0),
			new PathCommand2(40960, 1035, 0, 1027),
			new PathCommand2(24576, 1040, 1027, 0),
			new PathCommand2(24576, 1039, 1033, 0),
			new PathCommand2(8193, 327, 2, 7),
			new PathCommand2(40960, 328, 0, 1044),
			new PathCommand2(8193, 1030, 1, 2)
		};
		SegmentInfo = new ushort[11]
		{
			42244,
			1,
			41732,
			1,
			24576,
			32770,
			42244,
			4,
			41732,
			24576,
			32768
		};
		Vertices = new Point[22]
		{
			new Point(-21600, 0),
			new Point(21600, -2147483643),
			new Point(0, 0),
			new Point(21600, -2147483639),
			new Point(21600, -2147483640),
			new Point(-21600, -2147483642),
			new Point(21600, -2147483634),
			new Point(21600, -2147483640),
			new Point(0, -2147483642),
			new Point(0, 0),
			new Point(-21600, 0),
			new Point(21600, -2147483643),
			new Point(-2147483636, -2147483633),
			new Point(-2147483646, -2147483637),
			new Point(-2147483646, -2147483631),
			new Point(0, -2147483629),
			new Point(-2147483646, -2147483630),
			new Point(-2147483646, -2147483632),
			new Point(-21600, -2147483642),
			new Point(21600, -2147483634),
			new Point(-2147483646, -2147483632),
			new Point(-2147483636, -2147483633)
		};
	}
}

internal partial class ItemList : CollectionBase, IItemList
{
	/// <summary>
	/// Returns the stored object cast to IOutputSink. An index outside the list throws from the
	/// inner ArrayList.
	/// </summary>
	public IOutputSink this[int index]
	{
		get
		{
			return (IOutputSink)base.InnerList[index];
		}
	}

	/// <summary>
	/// Casts the same slot to PlotArea2 instead, so it throws InvalidCastException unless the
	/// stored object is a PlotArea2.
	/// </summary>
	internal PlotArea2 GetAt(int index)
	{
		return (PlotArea2)base.InnerList[index];
	}

	/// <summary>
	/// Writes straight to InnerList, so CollectionBase's OnInsert and OnValidate hooks are not run.
	/// </summary>
	public void Add(IOutputSink item)
	{
		base.InnerList.Add(item);
	}
}
