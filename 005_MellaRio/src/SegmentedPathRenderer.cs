/// <summary>
/// Strokes a four-segment path built by WorkbookModel, with one adjustable value taken from the
/// element. The draw override reads that value and wraps it in one guide and one MultiplyDivide
/// formula. It adds one ArcDefinition and the path description, picks the box origin and builds
/// paths. It strokes each path unless element.armt().akxe() is true, then lays out text and hands
/// back the saved smoothing mode.
/// </summary>
internal class SegmentedPathRenderer : ShapeElement {
	
	internal SegmentedPathRenderer(RenderContext context, float x, float y, ShapeStyle3 style)
		: base(context, x, y, style) {
	}
	
	internal override void __n5feceb66ffc86f38d952786c() {
		// The adjust value is 50000 when arlw is null or its mls list is empty. Otherwise mls[0]
		// goes through Convert.ToInt64, which throws if that entry cannot be converted.
		long adjust;
		if (element.arlw == null) {
			adjust = 50000L;
		} else if (element.arlw.mls.Count <= 0) {
			adjust = 50000L;
		} else {
			adjust = System.Convert.ToInt64(element.arlw.mls[0]);
		}
		NamedValue[] guides = new NamedValue[1];
		guides[0] = new NamedValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13), adjust);
		FormulaToken3[] formulas = new FormulaToken3[1];
		// The formula takes its name from the same RecordTableEnumerator.b call as the guide, and
		// one of its operands is 100000.
		formulas[0] = new FormulaToken3(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13), PathCommandKind.MultiplyDivide, -27273042329602L, 27273042316901L, 100000L, false);
		ArcDefinition[] arcs = new ArcDefinition[1];
		arcs[0] = new ArcDefinition(false, 27273042316901L, -2147483647L, 2147483647L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329612L, -27273042329607L);
		ShapePath[] paths = new ShapePath[1];
		SegmentKind2[] segments = new SegmentKind2[4];
		segments[0] = SegmentKind2.MoveTo;
		segments[1] = SegmentKind2.LineTo;
		segments[2] = SegmentKind2.LineTo;
		segments[3] = SegmentKind2.LineTo;
		// Eight coordinate values serve the move and the three lines.
		paths[0] = new ShapePath(segments, new long[]{-27273042329608L, -27273042329609L, -27273042329612L, -27273042329609L, -27273042329612L, -27273042329611L, -27273042329610L, -27273042329611L}, 0L, 0L, FillMode2.Normal, true, true);
		WorkbookModel model = new WorkbookModel(guides, formulas, (ArcAnchor[])null, arcs, paths, new FieldPair(-27273042329608L, -27273042329609L), new FieldPair(-27273042329610L, -27273042329611L));
		model.Kind(RenderMode2.Default);
		float left = 0f;
		float top = 0f;
		// The origin is originX/originY when arlm or arlo is set, and the negated armf() position
		// otherwise.
		if (element.arlm || element.arlo) {
			left = originX;
			top = originY;
		} else {
			left = -element.armf().X;
			top = -element.armf().Y;
		}
		float width = element.armr().Width;
		float height = element.armr().Height;
		System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(left, top, width, height);
		System.Drawing.Drawing2D.SmoothingMode smoothing = graphics.__n8527a891e224136950ff32ca();
		graphics.__n5feceb66ffc86f38d952786c(System.Drawing.Drawing2D.SmoothingMode.AntiAlias);
		System.Drawing.Drawing2D.GraphicsPath boundsPath = new System.Drawing.Drawing2D.GraphicsPath();
		boundsPath.AddRectangle(bounds);
		ShapeGeometry2.CreatePathBrush(element.arms(), boundsPath);
		System.Drawing.Pen pen = ShapeGeometry2.CreatePen(element.armt());
		System.Drawing.Drawing2D.GraphicsPath[] shapePaths = model.BuildPaths(bounds.X, bounds.Y, bounds.Width, bounds.Height);
		int count = shapePaths.Length;
		if (count == 0) {
			return;
		}
		for (int index = 0; index < count; index++) {
			if (!element.armt().akxe()) {
				graphics.__n5feceb66ffc86f38d952786c(pen, shapePaths[index]);
			}
		}
		base.LayoutContent();
		graphics.__n5feceb66ffc86f38d952786c(smoothing);
	}
}
