/// <summary>
/// Strokes the paths that WorkbookModel builds from a one-path description of three segments, a
/// move and two lines, laid over the element's box. The draw override picks the box origin, builds
/// GDI+ paths for that box and strokes each one unless element.armt().akxe() is true. It then lays
/// out text and hands back the saved smoothing mode.
/// </summary>
internal class RepeatedPathRenderer : ShapeElement {
	
	internal RepeatedPathRenderer(RenderContext context, float x, float y, ShapeStyle3 style)
		: base(context, x, y, style) {
	}
	
	internal override void __n5feceb66ffc86f38d952786c() {
		NamedValue[] guides = new NamedValue[0];
		FormulaToken3[] formulas = new FormulaToken3[0];
		ShapePath[] paths = new ShapePath[1];
		SegmentKind2[] segments = new SegmentKind2[3];
		segments[0] = SegmentKind2.MoveTo;
		segments[1] = SegmentKind2.LineTo;
		segments[2] = SegmentKind2.LineTo;
		// Six coordinate values serve the three segments. FillMode2.Normal and the two true flags
		// are passed as they stand.
		paths[0] = new ShapePath(segments, new long[]{-27273042329608L, -27273042329609L, -27273042329610L, -27273042329609L, -27273042329610L, -27273042329611L}, 0L, 0L, FillMode2.Normal, true, true);
		WorkbookModel model = new WorkbookModel(guides, formulas, (ArcAnchor[])null, (ArcDefinition[])null, paths, new FieldPair(-27273042329608L, -27273042329609L), new FieldPair(-27273042329610L, -27273042329611L));
		model.Kind(RenderMode2.Default);
		float left = 0f;
		float top = 0f;
		// When arlm or arlo is set, the box starts at originX/originY. Otherwise it starts at the
		// negated armf() position, so armf() at (30, 40) gives a box at (-30, -40).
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
		// With no paths, the method ends here, before any text layout.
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
