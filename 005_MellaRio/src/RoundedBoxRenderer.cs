/// <summary>
/// Draws a curly-brace outline from quarter-ellipse arcs and two vertical segments. The brace faces
/// one way when AppState.appj is 1 or 2 and is mirrored when it is 3 or 4, after which DrawContent
/// draws the text. The curl size and the height of the middle point come from the adjustment list
/// when it has entries. Otherwise they are fixed fractions of the height.
/// </summary>
internal class RoundedBoxRenderer : ShapeBase {
	internal RoundedBoxRenderer (RenderContext3 context, float x, float y, ShapeStyle style) : base (context, x, y, style)
	{
	}

	/// <summary>
	/// The filled figure and the stroked pieces use the same arcs. The fill closes the figure, but
	/// the stroke draws only the four arcs and two lines, so the closing edge is never outlined.
	/// </summary>
	internal override void __n5feceb66ffc86f38d952786c ()
	{
		int appj = AppState.appj;
		float num = guk;
		float num2 = gul;
		float width = AppState.apqr ().Width;
		float height = AppState.apqr ().Height;
		System.Drawing.Drawing2D.SmoothingMode previousMode = Painter.__n8527a891e224136950ff32ca ();
		Painter.__n5feceb66ffc86f38d952786c (System.Drawing.Drawing2D.SmoothingMode.AntiAlias);
		// The rectangle path exists only to build the brush; the brace outline is a separate path.
		System.Drawing.RectangleF rect = new System.Drawing.RectangleF (guk, gul, width, height);
		System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath ();
		graphicsPath.AddRectangle (rect);
		System.Drawing.Brush brush = DrawingHelper.CreatePathBrush (AppState.apqs (), graphicsPath);
		System.Drawing.Pen pen = DrawingHelper.CreatePen (AppState.apqt ());
		float num3;
		float num4;
		// By default the curl half-height is height/35 and the middle point sits at half the
		// height, which for a height of 140 gives 4 and 70. With lsm[0] = 10000 and lsm[1] =
		// 50000, the values are 140 × 10000 / 209999.98 ≈ 6.67 and 70.
		if (AppState.appw == null || AppState.appw.lsm.Count <= 0) {
			num3 = height / 35f;
			num4 = 3f * height / 6f;
		}
		else {
			num3 = height * System.Convert.ToSingle (AppState.appw.lsm[0]) / 209999.98f;
			num4 = AppState.appw.lsm.Count > 1 ? height * System.Convert.ToSingle (AppState.appw.lsm[1]) / 100000f : 3f * height / 6f;
		}
		// Each arc box is width wide and 2 × num3 tall, and the spine runs at x = num + width/2.
		// In cases 1 and 2 the tips reach x = num + width and the middle point reaches x = num,
		// while cases 3 and 4 mirror this. Any other appj value draws no outline but still draws
		// the text.
		switch (appj) {
		case 1:
		case 2:
			if (!AppState.apqs ().acru ()) {
				System.Drawing.Drawing2D.GraphicsPath graphicsPath2 = new System.Drawing.Drawing2D.GraphicsPath ();
				graphicsPath2.AddArc (num + width / 2f, num2, width, 2f * num3, 270f, -90f);
				graphicsPath2.AddLine (num + width / 2f, num2 + num3, num + width / 2f, num2 + num4 - num3);
				graphicsPath2.AddArc (num - width / 2f, num2 + num4 - 2f * num3, width, 2f * num3, 0f, 90f);
				graphicsPath2.AddArc (num - width / 2f, num2 + num4, width, 2f * num3, 270f, 90f);
				graphicsPath2.AddLine (num + width / 2f, num2 + num4 + num3, num + width / 2f, num2 + height - num3);
				graphicsPath2.AddArc (num + width / 2f, num2 + height - 2f * num3, width, 2f * num3, 180f, -90f);
				graphicsPath2.CloseFigure ();
				Painter.__n5feceb66ffc86f38d952786c (brush, graphicsPath2);
			}
			if (!AppState.apqt ().ajfp ()) {
				Painter.__n5feceb66ffc86f38d952786c (pen, num + width / 2f, num2, width, 2f * num3, 270f, -90f);
				Painter.__n5feceb66ffc86f38d952786c (pen, num - width / 2f, num2 + num4 - 2f * num3, width, 2f * num3, 0f, 90f);
				Painter.__n5feceb66ffc86f38d952786c (pen, num - width / 2f, num2 + num4, width, 2f * num3, 270f, 90f);
				Painter.__n5feceb66ffc86f38d952786c (pen, num + width / 2f, num2 + height - 2f * num3, width, 2f * num3, 180f, -90f);
				Painter.__n6b86b273ff34fce19d6b804e (pen, num + width / 2f, num2 + num3, num + width / 2f, num2 + num4 - num3);
				Painter.__n6b86b273ff34fce19d6b804e (pen, num + width / 2f, num2 + num4 + num3, num + width / 2f, num2 + height - num3);
			}
			break;
		case 3:
		case 4:
			if (!AppState.apqs ().acru ()) {
				System.Drawing.Drawing2D.GraphicsPath graphicsPath3 = new System.Drawing.Drawing2D.GraphicsPath ();
				graphicsPath3.AddArc (num - width / 2f, num2, width, 2f * num3, 270f, 90f);
				graphicsPath3.AddLine (num + width / 2f, num2 + num3, num + width / 2f, num2 + num4 - num3);
				graphicsPath3.AddArc (num + width / 2f, num2 + num4 - 2f * num3, width, 2f * num3, 180f, -90f);
				graphicsPath3.AddArc (num + width / 2f, num2 + num4, width, 2f * num3, 270f, -90f);
				graphicsPath3.AddLine (num + width / 2f, num2 + num4 + num3, num + width / 2f, num2 + height - num3);
				graphicsPath3.AddArc (num - width / 2f, num2 + height - 2f * num3, width, 2f * num3, 0f, 90f);
				graphicsPath3.CloseFigure ();
				Painter.__n5feceb66ffc86f38d952786c (brush, graphicsPath3);
			}
			if (!AppState.apqt ().ajfp ()) {
				Painter.__n5feceb66ffc86f38d952786c (pen, num - width / 2f, num2, width, 2f * num3, 270f, 90f);
				Painter.__n5feceb66ffc86f38d952786c (pen, num + width / 2f, num2 + num4 - 2f * num3, width, 2f * num3, 180f, -90f);
				Painter.__n5feceb66ffc86f38d952786c (pen, num + width / 2f, num2 + num4, width, 2f * num3, 270f, -90f);
				Painter.__n5feceb66ffc86f38d952786c (pen, num - width / 2f, num2 + height - 2f * num3, width, 2f * num3, 0f, 90f);
				Painter.__n6b86b273ff34fce19d6b804e (pen, num + width / 2f, num2 + num3, num + width / 2f, num2 + num4 - num3);
				Painter.__n6b86b273ff34fce19d6b804e (pen, num + width / 2f, num2 + num4 + num3, num + width / 2f, num2 + height - num3);
			}
			break;
		default:
			break;
		}
		DrawContent ();
		Painter.__n5feceb66ffc86f38d952786c (previousMode);
	}

}
