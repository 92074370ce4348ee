/*
 * Draws a curved right arrow by combining fixed static path tables with three adjust values taken
 * from the shape's geometry guides. Draw reads the shape's bounds, saves the canvas state, works
 * out the adjust values, builds a ShapeGeometry in a 21600-unit square from the static tables, and
 * passes it with the border and fill settings to a ShapeNode2 that does the drawing. The canvas is
 * restored afterwards. The adjustValues field persists between Draw calls, so a later call with no
 * guides reuses whatever an earlier call stored. The static tables are built once and shared by
 * every instance.
 */
using System.Drawing;

/// <summary>
/// Defines a curved right arrow shape.
/// </summary>
internal class PresetGeometryShape : ShapeBase2
{
	internal const int UnsetValue = int.MinValue;

	private static readonly Point[] Vertices;

	private static readonly ushort[] Segments;

	private static readonly PathCommand2[] Formulas;

	private static readonly GuideRange[] TextRectangles;

	private static readonly Point[] ConnectionSites;

	/// <summary>
	/// Starting adjust values, used as they are until a Draw call finds guides and replaces them.
	/// </summary>
	private int[] adjustValues = new int[3] { 13000, 19400, 14400 };

	/// <summary>
	/// Initializes a new instance of the PresetGeometryShape class with the specified <c>ShapeContext</c> and <c>ShapeStyle</c>.
	/// </summary>
	/// <param name="context"><c>ShapeContext</c> in which the shape is drawn.</param>
	/// <param name="x">The horizontal position.</param>
	/// <param name="y">The vertical position.</param>
	/// <param name="style"><c>ShapeStyle</c> of the shape.</param>
	internal PresetGeometryShape(ShapeContext context, float x, float y, ShapeStyle style)
		: base(context, x, y, style)
	{
	}

	/// <summary>
	/// Draws the shape.
	/// </summary>
	internal override void Draw()
	{
		int adjust1 = 0;
		int adjust2 = 0;
		int adjust3 = 0;
		// Position and size are truncated to whole numbers, and the same integers feed both the
		// bounds rectangle and the ShapeNode2.
		int x = (int)ShapeDefaults.GetLeft();
		int y = (int)ShapeDefaults.GetTop();
		int width = (int)ShapeDefaults.GetWidth();
		int height = (int)ShapeDefaults.GetHeight();
		RectangleF bounds = new RectangleF(x, y, width, height);
		// Paired with base.RestoreCanvas at the end of Draw, which comes after the smoothing mode
		// is changed and the node is drawn.
		Canvas.SaveState();
		Canvas.SetSmoothingMode(global::System.Drawing.Drawing2D.SmoothingMode.AntiAlias);
		var guides = ShapeDefaults.Geometry.Guides;
		if (guides.Count > 0)
		{
			// With a single guide, its id picks the slot: 327 fills the first, 328 the second, and
			// any other id the third, while the other two keep their defaults; one guide with id
			// 328 and value 15000 gives {13000, 15000, 14400}.
			if (guides.Count == 1)
			{
				int id = ((GuideEntry)guides[0]).GetId();
				if (id == 327)
				{
					adjust1 = System.Convert.ToInt32(((GuideEntry)guides[0]).GetValue());
					adjust2 = 19400;
					adjust3 = 14400;
				}
				else if (id == 328)
				{
					adjust1 = 13000;
					adjust2 = System.Convert.ToInt32(((GuideEntry)guides[0]).GetValue());
					adjust3 = 14400;
				}
				else
				{
					adjust1 = 13000;
					adjust2 = 19400;
					adjust3 = System.Convert.ToInt32(((GuideEntry)guides[0]).GetValue());
				}
			}
			else if (guides.Count == 2)
			{
				// With two guides, only the ordered id pairs 327/328, 327/329 and 328/329 are
				// matched, and the slot that is not named keeps its default.
				int firstId = ((GuideEntry)guides[0]).GetId();
				int secondId = ((GuideEntry)guides[1]).GetId();
				if (firstId == 327 && secondId == 328)
				{
					adjust1 = System.Convert.ToInt32(((GuideEntry)guides[0]).GetValue());
					adjust2 = System.Convert.ToInt32(((GuideEntry)guides[1]).GetValue());
					adjust3 = 14400;
				}
				else if (firstId == 327 && secondId == 329)
				{
					adjust1 = System.Convert.ToInt32(((GuideEntry)guides[0]).GetValue());
					adjust2 = 19400;
					adjust3 = System.Convert.ToInt32(((GuideEntry)guides[1]).GetValue());
				}
				else if (firstId == 328 && secondId == 329)
				{
					adjust1 = 13000;
					adjust2 = System.Convert.ToInt32(((GuideEntry)guides[0]).GetValue());
					adjust3 = System.Convert.ToInt32(((GuideEntry)guides[1]).GetValue());
				}
			}
			else if (guides.Count == 3)
			{
				// Three guides are taken by position, and their ids are not checked.
				adjust1 = System.Convert.ToInt32(((GuideEntry)guides[0]).GetValue());
				adjust2 = System.Convert.ToInt32(((GuideEntry)guides[1]).GetValue());
				adjust3 = System.Convert.ToInt32(((GuideEntry)guides[2]).GetValue());
			}
			else
			{
				// Four or more guides are ignored and the defaults are used instead.
				adjust1 = 13000;
				adjust2 = 19400;
				adjust3 = 14400;
			}
			// Stored in the field, so a later Draw with an empty guide list draws with these same
			// values.
			adjustValues = new int[3] { adjust1, adjust2, adjust3 };
		}
		// int.MinValue, the same value as UnsetValue, is passed for both arguments after the 21600
		// width and height.
		ShapeGeometry aCustomGeometry = new ShapeGeometry(Vertices, Segments, Formulas, adjustValues, TextRectangles, 21600, 21600, int.MinValue, int.MinValue, ConnectionSites);
		// An automatic fill is set to white here because its color is read next to build the node.
		if (ShapeDefaults.GetFill().IsAutomatic())
		{
			ShapeDefaults.GetFill().SetColor(Color.White);
		}
		ShapeNode2 aShape = new ShapeNode2(ShapeType.CurvedRightArrow, x, y, width, height, ShapeDefaults.GetBorder().GetColor(), ShapeDefaults.GetBorder().GetWeight(), ShapeDefaults.GetFill().GetColor(), aCustomGeometry);
		// Rotation is set on the node before it draws into bounds.
		aShape.SetRotation((float)ShapeDefaults.GetRotation());
		aShape.Draw(Canvas, ShapeDefaults, bounds);
		base.RestoreCanvas();
	}

	/// <summary>
	/// Initializes static members of the PresetGeometryShape class.
	/// </summary>
	static PresetGeometryShape()
	{
		Vertices = new Point[22]
		{
			new Point(0, 0),
			new Point(43200, -2147483643),
			new Point(21600, 0),
			new Point(-2147483635, -2147483633),
			new Point(0, -2147483642),
			new Point(43200, -2147483634),
			new Point(-2147483635, -2147483633),
			new Point(21600, -2147483642),
			new Point(21600, 0),
			new Point(0, 0),
			new Point(43200, -2147483643),
			new Point(0, -2147483639),
			new Point(-2147483646, -2147483637),
			new Point(-2147483646, -2147483631),
			new Point(21600, -2147483629),
			new Point(-2147483646, -2147483630),
			new Point(-2147483646, -2147483632),
			new Point(0, -2147483642),
			new Point(43200, -2147483634),
			new Point(-2147483646, -2147483632),
			new Point(0, -2147483640),
			new Point(0, -2147483639)
		};
		Segments = new ushort[11]
		{
			41732, 42244, 1, 24576, 32770, 41732, 4, 42244, 1, 24576,
			32768
		};
		// The first three entries reference ids 327, 328 and 329, the same ids Draw matches
		// against guide entries to fill adjustValues.
		Formulas = new PathCommand2[23]
		{
			new PathCommand2(8192, 327, 0, 0),
			new PathCommand2(8192, 328, 0, 0),
			new PathCommand2(8192, 329, 0, 0),
			new PathCommand2(32768, 21600, 0, 328),
			new PathCommand2(32768, 21600, 0, 329),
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
		TextRectangles = new GuideRange[1]
		{
			new GuideRange(2900, -2147483628, 18700, -2147483627)
		};
		// Built in the static constructor with the other tables, so every instance shares these
		// arrays.
		ConnectionSites = new Point[5]
		{
			new Point(0, -2147483633),
			new Point(-2147483646, -2147483630),
			new Point(21600, -2147483629),
			new Point(-2147483646, -2147483631),
			new Point(21600, -2147483626)
		};
	}
}
