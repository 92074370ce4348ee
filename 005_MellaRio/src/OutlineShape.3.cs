/// <summary>
/// Fills a rectangle and strokes the paths of a fixed plot layout over it. The method builds a
/// layout of two axis records, two format entries and one series of a move and a line over four
/// referenced values. It resolves that layout into paths for an area whose origin and size come
/// from ChartContext. It fills the area's rectangle and strokes each path with the aqfr() pen when
/// ajua() is false. It then calls the base Relayout and sets back the smoothing mode it replaced.
/// </summary>
internal class OutlineShape : ShapeBase {
	internal OutlineShape(RenderContext renderContext, float originX, float originY, ShapeStyle style) : base(renderContext, originX, originY, style) {
	}

	internal override void __n5feceb66ffc86f38d952786c() {
		int stringKey = 2;

		AxisRecord[] axes = new AxisRecord[2] {
			new AxisRecord(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), AxisKind.None,
				-27273042329601L,
				1L, 4L, true),
			new AxisRecord(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), AxisKind.None,
				-27273042329601L,
				3L, 4L, true) };
		FormatOptions[] formats = new FormatOptions[2] {
			new FormatOptions(-27273042329608L, -27273042329609L, -27273042329612L),
			new FormatOptions(-27273042329610L, -27273042329611L, -27273042329613L) };
		PointMarker[] markers = new PointMarker[2] {
			PointMarker.MoveTo,
			PointMarker.LineTo };
		SeriesRecord[] series = new SeriesRecord[1] {
			new SeriesRecord(markers,
				new long[4] {
					-27273042329608L,
					-27273042329609L,
					-27273042329610L,
					-27273042329611L },
				0L, 0L,
				LineStyle4.Solid, true, true) };
		PlotLayout layout = new PlotLayout(
			new ItemArray[0],
			axes,
			formats,
			null,
			series,
			null, null);
		// The layout is set to normal mode before the area-sized azyb overload below is asked for
		// paths.
		layout.azyb(RenderMode.Normal);
		float left = 0f;
		float top = 0f;

		// The origin comes from hcj and hck when aqek is set. Otherwise it is the negated position
		// of the aqfd() rectangle, so a frame at (30, 12) gives an origin of (−30, −12).
		if (ChartContext.aqek) {
			left = hcj;
			top = hck;
		} else {
			System.Drawing.RectangleF frame = ChartContext.aqfd();
			left = -frame.X;
			System.Drawing.RectangleF frameAgain = ChartContext.aqfd();
			top = -frameAgain.Y;
		}

		System.Drawing.RectangleF sizeForWidth = ChartContext.aqfp();
		float width = sizeForWidth.Width;
		System.Drawing.RectangleF sizeForHeight = ChartContext.aqfp();
		float height = sizeForHeight.Height;
		System.Drawing.RectangleF area = new System.Drawing.RectangleF(left,
		top, width, height);

		// The current smoothing mode is kept so it can be restored after the antialiased drawing.
		System.Drawing.Drawing2D.SmoothingMode previousMode = GraphicsHelper.__n4ec9599fc203d176a301536c();
		GraphicsHelper.__n5feceb66ffc86f38d952786c(
			System.Drawing.Drawing2D.SmoothingMode.AntiAlias);
		System.Drawing.Drawing2D.GraphicsPath fillPath =
		new System.Drawing.Drawing2D.GraphicsPath();

		fillPath.AddRectangle(area);
		DashConverter.okn(ChartContext.aqfq(), fillPath);
		System.Drawing.Pen pen = DashConverter.okn(ChartContext.aqfr());
		// The layout yields its paths scaled to the area's origin, width and height.
		System.Drawing.Drawing2D.GraphicsPath[] paths = layout.azyb(area.X, area.Y, area.Width, area.Height);

		int count = paths.Length;
		if (count == 0) {
			return;
		}

		// The ajua() check on aqfr() is repeated for each path, so when it returns true no path is
		// stroked.
		for (int index = 0; index < count; index++) {
			if (!ChartContext.aqfr().ajua()) {
				GraphicsHelper.__n5feceb66ffc86f38d952786c(pen, paths[index]);
			}
		}

		base.Relayout();
		GraphicsHelper.__n5feceb66ffc86f38d952786c(previousMode);
	}

}
