/// <summary>
/// Builds a shape geometry from fixed tables of vertices, segment codes, formulas, a text box and
/// connection sites, plus two adjust values, and has a ShapeRenderer6 of kind BentArrow draw it
/// into the host's bounds. The draw override reads the host's position and size, prepares the
/// canvas with antialiasing, and replaces the adjust values from up to two host parameters picked
/// by id. It then builds the geometry, may set a white colour on the host's style object, renders,
/// and finishes with a base-class call. AdjustValues is per-instance state, so values set by one
/// draw call persist into later calls.
/// </summary>
internal class CellPart18 : ShapeBase
{
	internal const int MinimumValue = int.MinValue;

	private static readonly System.Drawing.Point[] Vertices = new System.Drawing.Point[11] { new System.Drawing.Point(0, 21600), new System.Drawing.Point(0, 12160), new System.Drawing.Point(12427, -2147483647), new System.Drawing.Point(int.MinValue, -2147483647), new System.Drawing.Point(int.MinValue, 0), new System.Drawing.Point(21600, 6079), new System.Drawing.Point(int.MinValue, 12158), new System.Drawing.Point(int.MinValue, -2147483646), new System.Drawing.Point(12427, -2147483646), new System.Drawing.Point(-2147483644, 12160), new System.Drawing.Point(-2147483644, 21600) };

	private static readonly ushort[] SegmentInfo = new ushort[7] { 1, 43009, 6, 42753, 1, 24576, 32768 };

	/// <summary>
	/// Defaults used when the host has no parameters; the geometry reads whichever array is current
	/// at draw time.
	/// </summary>
	private int[] AdjustValues = new int[2] { 15100, 2900 };

	private static readonly System.Drawing.Point[] ConnectionSites = new System.Drawing.Point[4]
	{
		new System.Drawing.Point(int.MinValue, 0),
		new System.Drawing.Point(int.MinValue, 12158),
		new System.Drawing.Point(-2147483645, 21600),
		new System.Drawing.Point(21600, 6079)
	};

	private static readonly PathCommand2[] Formulas = new PathCommand2[9]
	{
		new PathCommand2(8192, 327, 0, 0),
		new PathCommand2(8192, 328, 0, 0),
		new PathCommand2(32768, 12158, 0, 328),
		new PathCommand2(32768, 6079, 0, 328),
		new PathCommand2(8193, 1027, 2, 1),
		new PathCommand2(32768, 21600, 0, 1030),
		new PathCommand2(24576, 1032, 1031, 6079),
		new PathCommand2(32768, 6079, 0, 328),
		new PathCommand2(32768, 21600, 0, 327)
	};

	private static readonly PointPair[] TextBoxes = new PointPair[1]
	{
		new PointPair(12427, -2147483647, -2147483643, -2147483646)
	};

	private static readonly AdjustHandle[] ConnectionDirections = new AdjustHandle[4]
	{
		AdjustHandle.Top,
		AdjustHandle.Bottom,
		AdjustHandle.Bottom,
		AdjustHandle.Left
	};

	internal CellPart18(RenderContext A_0, float A_1, float A_2, ShapeStyle A_3)
		: base(A_0, A_1, A_2, A_3)
	{
	}

	internal override void __n5feceb66ffc86f38d952786c()
	{
		// Host bounds are truncated to int, and the same four values feed both the rectangle and
		// the renderer.
		int num = (int)ShapeHost.ausp();
		int num2 = (int)ShapeHost.ausr();
		int num3 = (int)ShapeHost.ausm();
		int num4 = (int)ShapeHost.auso();
		System.Drawing.RectangleF rectangleF = new System.Drawing.RectangleF(num, num2, num3, num4);
		Canvas.__n8527a891e224136950ff32ca();
		Canvas.__n5feceb66ffc86f38d952786c(System.Drawing.Drawing2D.SmoothingMode.AntiAlias);
		int num5 = 0;
		int num6 = 0;
		// With no parameters this block is skipped and AdjustValues keeps its earlier contents.
		if (ShapeHost.ausc.agss.Count > 0)
		{
			switch (ShapeHost.ausc.agss.Count)
			{
			// A lone parameter with id 327 sets the first value and keeps 2900; id 328 sets the
			// second and keeps 15100, so id 328 with value 5000 gives {15100, 5000}. Any other id
			// leaves both at 0.
			case 1:
				if (((ShapeParameter)ShapeHost.ausc.agss[0]).xzf() == 327)
				{
					num5 = System.Convert.ToInt32(((ShapeParameter)ShapeHost.ausc.agss[0]).xze());
					num6 = 2900;
				}
				else if (((ShapeParameter)ShapeHost.ausc.agss[0]).xzf() == 328)
				{
					num5 = 15100;
					num6 = System.Convert.ToInt32(((ShapeParameter)ShapeHost.ausc.agss[0]).xze());
				}
				break;
			case 2:
				if (((ShapeParameter)ShapeHost.ausc.agss[0]).xzf() == 327 && ((ShapeParameter)ShapeHost.ausc.agss[1]).xzf() == 328)
				{
					num5 = System.Convert.ToInt32(((ShapeParameter)ShapeHost.ausc.agss[0]).xze());
					num6 = System.Convert.ToInt32(((ShapeParameter)ShapeHost.ausc.agss[1]).xze());
				}
				else if (((ShapeParameter)ShapeHost.ausc.agss[0]).xzf() == 327 && ((ShapeParameter)ShapeHost.ausc.agss[1]).xzf() == 329)
				{
					num5 = System.Convert.ToInt32(((ShapeParameter)ShapeHost.ausc.agss[0]).xze());
					num6 = 2900;
				}
				else if (((ShapeParameter)ShapeHost.ausc.agss[0]).xzf() == 328 && ((ShapeParameter)ShapeHost.ausc.agss[1]).xzf() == 329)
				{
					num5 = 15100;
					num6 = System.Convert.ToInt32(((ShapeParameter)ShapeHost.ausc.agss[0]).xze());
				}
				break;
			// Three or more parameters always give the defaults, whatever their ids.
			default:
				num5 = 15100;
				num6 = 2900;
				break;
			}
			// A pair of ids matching no branch stores {0, 0}.
			AdjustValues = new int[2] { num5, num6 };
		}
		ShapeGeometry styleData = new ShapeGeometry(Vertices, SegmentInfo, Formulas, AdjustValues, TextBoxes, 21600, 21600, int.MinValue, int.MinValue, ConnectionSites, ConnectionDirections);
		// The colour is set before xza is read for the renderer, so the renderer gets the updated
		// value.
		if (ShapeHost.ausw().xzb())
		{
			ShapeHost.ausw().xyz(System.Drawing.Color.White);
		}
		ShapeRenderer6 obj = new ShapeRenderer6(ShapeKind3.BentArrow, num, num2, num3, num4, ShapeHost.ausx().ayei(), ShapeHost.ausx().ayem(), ShapeHost.ausw().xza(), styleData);
		obj.amyq((float)ShapeHost.aust());
		obj.amyq(Canvas, ShapeHost, rectangleF);
		__n6b86b273ff34fce19d6b804e();
	}
}
