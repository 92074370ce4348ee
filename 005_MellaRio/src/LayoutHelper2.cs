/*
 * Sizes, positions and paints the 3D box of a plot area. ArrangeElement builds a ratio from point
 * and series counts and from percentage settings. It takes the smaller of two fitted candidates,
 * chosen by rotation octant, and writes the box's width, height, depth and origin into
 * area.alem(). PaintEdges reads that box back and builds eight corner points: four base points and
 * the same four raised by the box height. It fills and outlines the walls and floor, draws
 * gridlines through DrawGridLines, and adds a line at the offset from GetCrossOffset. Both public
 * entry points do nothing for the two surface kinds.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// Stateless holder of static methods; every value it needs comes from the PlotArea2 passed in.
/// </summary>
internal struct LayoutHelper2
{
	/// <summary>
	/// Fits the 3D box inside bounds and stores its size, depth and origin on area.alem(). The
	/// horizontal flag swaps which bounds dimension the depth and height scaling act on.
	/// </summary>
	internal static void ArrangeElement(PlotArea2 area, Rectangle bounds, bool horizontal)
	{
		if (IsUnsupportedKind(area))
		{
			return;
		}
		TokenKind kind = area.__n6b51d431df5d7f141cbececc();
		// The three settings are percentages, so 150 becomes a scale of 1.5.
		double depthScale = area.__nb7a56873cd771f2c446d369b() / 100d;
		double gapScale = area.__n5f9c4ab08cac7457e9111a30() / 100d;
		double overlapScale = area.__n670671cd97404156226e5079() / 100d;
		int categoryCount = 0;
		int pointCount = area.aleg().ovx();
		int seriesCount = area.aleg().Count;
		// Stacked and 100% kinds take a single series slot in the ratio below, whatever the real
		// series count.
		if (IsStackedKind(kind))
		{
			seriesCount = 1;
		}
		Canvas2 axis = area.__n3fdba35f04dc8c462986c992();
		// On a time scale the category count is the date difference from the axis maximum to its
		// minimum. Non-area/line kinds, or either flag set, add one so that both end dates count.
		if (axis.__n4e07408562bedb8b60ce05c1() == ScaleKind2.TimeScale)
		{
			if (!IsAreaOrLineKind(kind) || axis.__n5feceb66ffc86f38d952786c() || area.__ne29c9c180c6279b0b02abd6a())
			{
				categoryCount = LabelLayout.CalculateDateDifference(axis.__nd4735e3a265e16eee03f5971(), (int)axis.__nb17ef6d19c7a5b1ee83b907c(), (int)axis.__nf5ca38f748a1d6eaf726b8a4(), area.__n7a61b53701befdae0eeeffae()) + 1;
			}
			else
			{
				categoryCount = LabelLayout.CalculateDateDifference(axis.__nd4735e3a265e16eee03f5971(), (int)axis.__nb17ef6d19c7a5b1ee83b907c(), (int)axis.__nf5ca38f748a1d6eaf726b8a4(), area.__n7a61b53701befdae0eeeffae());
				// Area and line kinds count intervals, not dates. Zero would make ratio zero, and
				// the later divisions by ratio would then give infinity, so it is raised to 1.
				if (categoryCount == 0)
				{
					categoryCount = 1;
				}
			}
		}
		else if (!IsAreaOrLineKind(kind) || axis.__n5feceb66ffc86f38d952786c() || area.__ne29c9c180c6279b0b02abd6a())
		{
			categoryCount = pointCount;
		}
		else
		{
			// Same interval counting for a non-time axis: 5 points give 4 intervals; a single
			// point gives 0, raised to 1.
			categoryCount = pointCount - 1;
			if (categoryCount == 0)
			{
				categoryCount = 1;
			}
		}

		// The ratio of category extent to depth, which sets how deep the box is. Example, not
		// oversized: 4 categories, 2 series, overlap 0, depth 1.0, gap 1.5 gives
		// 4*(2+0)/(1+1.5)=3.2. Oversized with the same inputs gives 4/(2*1)=2.
		double ratio;
		if (IsOversized(area))
		{
			ratio = categoryCount / (seriesCount * depthScale);
		}
		else
		{
			ratio = categoryCount * (seriesCount + overlapScale) / (depthScale + gapScale * depthScale);
		}

		// The rotation is folded into 0..45 so its sine stays at most sin 45: 60 becomes 30, 100
		// becomes 10. The octant uses the unfolded value, so 0..360 maps to 0..8.
		double elevationSin = Math.Abs(Math.Sin(area.__n6208ef0f7750c111548cf90b() * Math.PI / 180d));
		int rotation = area.__nc2356069e9d1e79ca9243781() % 90;
		if (rotation >= 45)
		{
			rotation = 90 - rotation;
		}
		double rotationSin = Math.Sin(rotation * Math.PI / 180d);
		int octant = area.__nc2356069e9d1e79ca9243781() / 45;

		// A lone column, cone, cylinder or pyramid series and the 3D area kinds get a smaller
		// height factor below.
		bool singleShape = area.aleg().Count == 1 && (kind == TokenKind.Column3D || kind == TokenKind.Cone3D || kind == TokenKind.Cylinder3D || kind == TokenKind.Pyramid3D);
		bool areaShape = kind == TokenKind.Area3D || kind == TokenKind.Area3D100 || kind == TokenKind.Area3DStacked;

		// With this flag set, the height follows the bounds' aspect ratio and only the shrink
		// factor changes it. Otherwise a height percentage setting scales it.
		if (area.__n624b60c58c9d8bfb6ff1886c())
		{
			float shrink = 1f;
			if (singleShape)
			{
				shrink = 0.67f;
			}
			if (areaShape)
			{
				shrink = 0.65f;
			}
			double frontWidth = 0d;
			double sideWidth = 0d;
			// Octants 0, 3, 4, 7 and 8 and octants 1, 2, 5 and 6 use different formulas. Each
			// formula gives a width limited by the rotation's horizontal spread and one limited by
			// the elevation's vertical spread.
			switch (octant)
			{
				case 0:
				case 3:
				case 4:
				case 7:
				case 8:
					if (horizontal)
					{
						frontWidth = bounds.Width * bounds.Width / (bounds.Height * rotationSin / ratio + bounds.Width);
						sideWidth = bounds.Width / (1d + elevationSin / ratio);
					}
					else
					{
						frontWidth = bounds.Width / (1d + rotationSin / ratio);
						sideWidth = bounds.Height * bounds.Width / (bounds.Width * elevationSin / ratio + bounds.Height);
					}
					break;
				case 1:
				case 2:
				case 5:
				case 6:
					frontWidth = bounds.Width / (1d / ratio + rotationSin);
					sideWidth = bounds.Height * bounds.Width / (bounds.Width * elevationSin + bounds.Height);
					break;
			}
			// Both candidates keep the bounds' aspect ratio. The one with the smaller height is
			// kept, because it fits under both limits.
			double frontHeight = frontWidth * bounds.Height / bounds.Width;
			double sideHeight = sideWidth * bounds.Height / bounds.Width;
			if (frontHeight < sideHeight)
			{
				area.alem().agub((float)frontWidth);
				area.alem().aguc((float)frontHeight);
			}
			else
			{
				area.alem().agub((float)sideWidth);
				area.alem().aguc((float)sideHeight);
			}
			// The shrink is applied to the height only, after the candidate is chosen, so the
			// width stays at the fitted value.
			area.alem().aguc(area.alem().aguf() * shrink);
		}
		else
		{
			// The height percentage setting, e.g. 100 gives 1.0, 50 gives 0.5, scaled further for
			// single-shape or area kinds.
			double heightScale = area.__n35135aaa6cc23891b40cb3f3() / 100d;
			if (singleShape)
			{
				heightScale *= 0.67f;
			}
			if (areaShape)
			{
				heightScale *= 0.65f;
			}
			double frontWidth = 0d;
			double sideWidth = 0d;
			switch (octant)
			{
				case 0:
				case 3:
				case 4:
				case 7:
				case 8:
					if (horizontal)
					{
						frontWidth = bounds.Width / (1d + rotationSin / ratio / heightScale);
						sideWidth = bounds.Height * heightScale / (1d + elevationSin / ratio);
					}
					else
					{
						frontWidth = bounds.Width / (1d + rotationSin / ratio);
						sideWidth = bounds.Height / (heightScale + elevationSin / ratio);
					}
					break;
				case 1:
				case 2:
				case 5:
				case 6:
					frontWidth = bounds.Width / (1d / ratio + rotationSin);
					sideWidth = bounds.Height / (elevationSin + heightScale);
					break;
			}
			double frontHeight;
			double sideHeight;
			// When horizontal, the height scale divides the width to get the height instead of
			// multiplying it, matching the swapped axes.
			if (horizontal)
			{
				frontHeight = frontWidth / heightScale;
				sideHeight = sideWidth / heightScale;
			}
			else
			{
				frontHeight = frontWidth * heightScale;
				sideHeight = sideWidth * heightScale;
			}
			// As in the other branch, the candidate with the smaller height is kept so the box
			// fits both limits.
			if (frontHeight < sideHeight)
			{
				area.alem().agub((float)frontWidth);
				area.alem().aguc((float)frontHeight);
			}
			else
			{
				area.alem().agub((float)sideWidth);
				area.alem().aguc((float)sideHeight);
			}
		}

		// Depth is the box's height over the ratio when horizontal, its width over the ratio
		// otherwise. A width of 160 and a ratio of 3.2 give a depth of 50.
		Bounds2 box = area.alem();
		float depth;
		if (horizontal)
		{
			depth = (float)(area.alem().aguf() / ratio);
		}
		else
		{
			depth = (float)(area.alem().agud() / ratio);
		}
		box.__n6b86b273ff34fce19d6b804e(depth);
		// Centres the box in bounds. X=10 and Width=200 with a box width of 160 give X=30.
		// Bottom=300 and Height=200 with a box height of 150 give 275, so the stored Y is the
		// box's lower edge.
		area.alem().agty(bounds.X + (bounds.Width - area.alem().agud()) / 2f);
		area.alem().agtz(bounds.Bottom - (bounds.Height - area.alem().aguf()) / 2f);
	}

	/// <summary>
	/// Stacked and 100% bar, column, cone, cylinder and pyramid kinds; these collapse the series
	/// count to 1 in ArrangeElement.
	/// </summary>
	private static bool IsStackedKind(TokenKind kind)
	{
		switch (kind)
		{
			case TokenKind.Bar3DStacked:
			case TokenKind.Bar3D100:
			case TokenKind.PyramidStacked:
			case TokenKind.Pyramid100:
			case TokenKind.PyramidBarStacked:
			case TokenKind.PyramidBar100:
			case TokenKind.Column3DStacked:
			case TokenKind.Column3D100:
			case TokenKind.ConeStacked:
			case TokenKind.Cone100:
			case TokenKind.ConeBarStacked:
			case TokenKind.ConeBar100:
			case TokenKind.CylinderStacked:
			case TokenKind.Cylinder100:
			case TokenKind.CylinderBarStacked:
			case TokenKind.CylinderBar100:
				return true;
			default:
				return false;
		}
	}

	/// <summary>
	/// 3D area and line kinds, which count category intervals rather than categories unless an axis
	/// or area flag says otherwise.
	/// </summary>
	private static bool IsAreaOrLineKind(TokenKind kind)
	{
		switch (kind)
		{
			case TokenKind.Area3D:
			case TokenKind.Area3DStacked:
			case TokenKind.Area3D100:
			case TokenKind.Line3D:
				return true;
			default:
				return false;
		}
	}

	/// <summary>
	/// Draws wall fills, gridlines, floor and wall outlines, and the cross line for the box stored
	/// on area.alem(). It returns early for surface kinds or when area.aleh().hkn() is true.
	/// </summary>
	internal static void PaintEdges(RenderContext context, PlotArea2 area, bool horizontal)
	{
		if (IsUnsupportedKind(area) || area.aleh().hkn())
		{
			return;
		}
		float centerX = area.alem().agug();
		float centerY = area.alem().aguc();
		PointF center = new PointF(centerX, centerY);
		// The same rotation folding and octant as ArrangeElement, so the corner layout matches the
		// sizes computed there.
		int rotation = area.__nc2356069e9d1e79ca9243781() % 90;
		if (rotation >= 45)
		{
			rotation = 90 - rotation;
		}
		int octant = area.__nc2356069e9d1e79ca9243781() / 45;
		float width;
		float depth;
		// For octants 1, 2, 5 and 6 the stored width and depth swap roles, because the box is seen
		// mostly from its other side.
		switch (octant)
		{
			case 0:
			case 3:
			case 4:
			case 7:
			case 8:
				width = area.alem().agud();
				depth = area.alem().ague();
				break;
			default:
				width = area.alem().ague();
				depth = area.alem().agud();
				break;
		}
		// Screen projections of the depth. A depth of 40 at rotation 30 gives offsetX 20, and
		// elevation 30 gives offsetY 20.
		float offsetX = depth * (float)Math.Sin(rotation * Math.PI / 180d);
		float offsetY = depth * (float)Math.Sin(area.__n6208ef0f7750c111548cf90b() * Math.PI / 180d);
		// Corners 0 to 3 form the base quadrilateral, in an order that depends on the octant;
		// corners 4 to 7 lie above them.
		PointF[] corners = new PointF[8];
		switch (octant)
		{
			// Trace for centre (100,100), width 80, offsetX 20, offsetY 20. The X values are 50,
			// 130, 150 and 70, and the Y values are 110, 110, 90 and 90, so 0-1 is the front edge
			// and 2-3 the back edge.
			case 0:
			case 8:
				corners[0].X = center.X - (width + offsetX) / 2f;
				corners[1].X = corners[0].X + width;
				corners[2].X = corners[1].X + offsetX;
				corners[3].X = corners[0].X + offsetX;
				corners[0].Y = center.Y + offsetY / 2f;
				corners[1].Y = corners[0].Y;
				corners[2].Y = corners[1].Y - offsetY;
				corners[3].Y = corners[2].Y;
				break;
			case 1:
				corners[0].X = center.X - (width + offsetX) / 2f;
				corners[1].X = corners[0].X + offsetX;
				corners[2].X = corners[1].X + width;
				corners[3].X = corners[0].X + width;
				corners[0].Y = center.Y - offsetY / 2f;
				corners[1].Y = corners[0].Y + offsetY;
				corners[2].Y = corners[1].Y;
				corners[3].Y = corners[0].Y;
				break;
			case 2:
				corners[1].X = center.X - (width + offsetX) / 2f;
				corners[0].X = corners[1].X + offsetX;
				corners[2].X = corners[1].X + width;
				corners[3].X = corners[0].X + width;
				corners[0].Y = center.Y - offsetY / 2f;
				corners[1].Y = corners[0].Y + offsetY;
				corners[2].Y = corners[1].Y;
				corners[3].Y = corners[0].Y;
				break;
			case 3:
				corners[1].X = center.X - (width + offsetX) / 2f;
				corners[0].X = corners[1].X + width;
				corners[2].X = corners[1].X + offsetX;
				corners[3].X = corners[2].X + width;
				corners[0].Y = center.Y - offsetY / 2f;
				corners[1].Y = corners[0].Y;
				corners[2].Y = corners[1].Y + offsetY;
				corners[3].Y = corners[2].Y;
				break;
			case 4:
				corners[0].X = center.X + (width + offsetX) / 2f;
				corners[1].X = corners[0].X - width;
				corners[2].X = corners[1].X - offsetX;
				corners[3].X = corners[2].X + width;
				corners[0].Y = center.Y - offsetY / 2f;
				corners[1].Y = corners[0].Y;
				corners[2].Y = corners[1].Y + offsetY;
				corners[3].Y = corners[2].Y;
				break;
			case 5:
				corners[0].X = center.X + (width + offsetX) / 2f;
				corners[1].X = corners[0].X - offsetX;
				corners[2].X = corners[1].X - width;
				corners[3].X = corners[0].X - width;
				corners[0].Y = center.Y + offsetY / 2f;
				corners[1].Y = corners[0].Y - offsetY;
				corners[2].Y = corners[1].Y;
				corners[3].Y = corners[0].Y;
				break;
			case 6:
				corners[1].X = center.X + (width + offsetX) / 2f;
				corners[0].X = corners[1].X - offsetX;
				corners[2].X = corners[1].X - width;
				corners[3].X = corners[0].X - width;
				corners[0].Y = center.Y + offsetY / 2f;
				corners[1].Y = corners[0].Y - offsetY;
				corners[2].Y = corners[1].Y;
				corners[3].Y = corners[0].Y;
				break;
			case 7:
				corners[1].X = center.X + (width + offsetX) / 2f;
				corners[0].X = corners[1].X - width;
				corners[2].X = corners[1].X - offsetX;
				corners[3].X = corners[2].X - width;
				corners[0].Y = center.Y + offsetY / 2f;
				corners[1].Y = corners[0].Y;
				corners[2].Y = corners[1].Y - offsetY;
				corners[3].Y = corners[2].Y;
				break;
		}
		// Each top corner sits straight above its base corner, higher on screen by the box height;
		// screen Y grows downward.
		for (int k = 0; k < 4; k++)
		{
			corners[k + 4].X = corners[k].X;
			corners[k + 4].Y = corners[k].Y - (float)area.alem().aguf();
		}
		// The back wall and floor fills get this alpha; the side wall fill is called without it.
		float alpha = 0.7f;
		Canvas2 axis = area.__n3fdba35f04dc8c462986c992();
		// Fills are drawn first and outlines last, so gridlines and the floor edge lie between
		// them and the outlines stay on top.
		if (horizontal)
		{
			if (area.__n6208ef0f7750c111548cf90b() >= 0)
			{
				GraphicsPath floor = CreatePolygon(corners, 0, 3, 7, 4);
				area.__nef2d127de37b942baad06145().bbib().__n5feceb66ffc86f38d952786c(floor, alpha);
			}
			GraphicsPath backWall = CreatePolygon(corners, 0, 1, 2, 3);
			area.alen().agua().__n5feceb66ffc86f38d952786c(backWall, alpha);
			GraphicsPath sideWall = CreatePolygon(corners, 2, 3, 7, 6);
			area.aleo().agua().__n5feceb66ffc86f38d952786c(sideWall);
			// Each six-point pick gives DrawGridLines a start and end along the axis (the first
			// two points) and points on the walls the lines cross. A reversed axis swaps each pair
			// so values run the other way.
			DrawGridLines(context, area.alei(), area.alei().__n73475cb40a568e8da8a045ce() ? PickCorners(corners, 1, 0, 2, 3, 6, 7) : PickCorners(corners, 0, 1, 3, 2, 7, 6));
			DrawGridLines(context, axis, axis.__n73475cb40a568e8da8a045ce() ? PickCorners(corners, 4, 0, 7, 3, 6, 2) : PickCorners(corners, 0, 4, 3, 7, 2, 6));
			DrawFloor(context, area, corners, horizontal);
			area.aleo().agtz().__n5feceb66ffc86f38d952786c(sideWall);
			area.alen().agtz().__n5feceb66ffc86f38d952786c(backWall);
		}
		else
		{
			// Here the floor fill needs a strictly positive elevation, while the horizontal branch
			// also fills it at zero.
			if (area.__n6208ef0f7750c111548cf90b() > 0)
			{
				GraphicsPath floor = CreatePolygon(corners, 0, 1, 2, 3);
				area.__nef2d127de37b942baad06145().bbib().__n5feceb66ffc86f38d952786c(floor, alpha);
			}
			GraphicsPath backWall = null;
			GraphicsPath sideWall = null;
			switch (octant)
			{
				case 0:
				case 1:
				case 8:
					backWall = CreatePolygon(corners, 0, 3, 7, 4);
					area.alen().agua().__n5feceb66ffc86f38d952786c(backWall, alpha);
					sideWall = CreatePolygon(corners, 2, 3, 7, 6);
					area.aleo().agua().__n5feceb66ffc86f38d952786c(sideWall);
					DrawGridLines(context, area.alei(), area.alei().__n73475cb40a568e8da8a045ce() ? PickCorners(corners, 4, 0, 7, 3, 6, 2) : PickCorners(corners, 0, 4, 3, 7, 2, 6));
					DrawGridLines(context, axis, axis.__n73475cb40a568e8da8a045ce() ? PickCorners(corners, 1, 0, 2, 3, 6, 7) : PickCorners(corners, 0, 1, 3, 2, 7, 6));
					DrawGridLines(context, area.alek(), area.alek().__n73475cb40a568e8da8a045ce() ? PickCorners(corners, 2, 1, 3, 0, 7, 4) : PickCorners(corners, 1, 2, 0, 3, 4, 7));
					break;
				case 2:
				case 3:
					backWall = CreatePolygon(corners, 0, 3, 7, 4);
					area.alen().agua().__n5feceb66ffc86f38d952786c(backWall, alpha);
					sideWall = CreatePolygon(corners, 0, 1, 5, 4);
					area.aleo().agua().__n5feceb66ffc86f38d952786c(sideWall);
					DrawGridLines(context, area.alei(), area.alei().__n73475cb40a568e8da8a045ce() ? PickCorners(corners, 5, 1, 4, 0, 7, 3) : PickCorners(corners, 1, 5, 0, 4, 3, 7));
					DrawGridLines(context, axis, axis.__n73475cb40a568e8da8a045ce() ? PickCorners(corners, 2, 3, 1, 0, 5, 4) : PickCorners(corners, 3, 2, 0, 1, 4, 5));
					DrawGridLines(context, area.alek(), area.alek().__n73475cb40a568e8da8a045ce() ? PickCorners(corners, 2, 1, 3, 0, 7, 4) : PickCorners(corners, 1, 2, 0, 3, 4, 7));
					break;
				case 4:
				case 5:
					sideWall = CreatePolygon(corners, 0, 1, 5, 4);
					area.aleo().agua().__n5feceb66ffc86f38d952786c(sideWall);
					backWall = CreatePolygon(corners, 1, 2, 6, 5);
					area.alen().agua().__n5feceb66ffc86f38d952786c(backWall, alpha);
					DrawGridLines(context, area.alei(), area.alei().__n73475cb40a568e8da8a045ce() ? PickCorners(corners, 4, 0, 5, 1, 6, 2) : PickCorners(corners, 0, 4, 1, 5, 2, 6));
					DrawGridLines(context, axis, axis.__n73475cb40a568e8da8a045ce() ? PickCorners(corners, 2, 3, 1, 0, 5, 4) : PickCorners(corners, 3, 2, 0, 1, 4, 5));
					DrawGridLines(context, area.alek(), area.alek().__n73475cb40a568e8da8a045ce() ? PickCorners(corners, 0, 3, 1, 2, 5, 6) : PickCorners(corners, 3, 0, 2, 1, 6, 5));
					break;
				case 6:
				case 7:
					backWall = CreatePolygon(corners, 1, 2, 6, 5);
					area.alen().agua().__n5feceb66ffc86f38d952786c(backWall, alpha);
					sideWall = CreatePolygon(corners, 2, 3, 7, 6);
					area.aleo().agua().__n5feceb66ffc86f38d952786c(sideWall);
					DrawGridLines(context, area.alei(), area.alei().__n73475cb40a568e8da8a045ce() ? PickCorners(corners, 7, 3, 6, 2, 5, 1) : PickCorners(corners, 3, 7, 2, 6, 1, 5));
					DrawGridLines(context, axis, axis.__n73475cb40a568e8da8a045ce() ? PickCorners(corners, 1, 0, 2, 3, 6, 7) : PickCorners(corners, 0, 1, 3, 2, 7, 6));
					DrawGridLines(context, area.alek(), area.alek().__n73475cb40a568e8da8a045ce() ? PickCorners(corners, 0, 3, 1, 2, 5, 6) : PickCorners(corners, 3, 0, 2, 1, 6, 5));
					break;
			}
			// Every octant from 0 to 8 sets backWall. It stays null only for an octant outside
			// that range, and then the floor and outlines are skipped.
			if (backWall != null)
			{
				DrawFloor(context, area, corners, horizontal);
				area.aleo().agtz().__n5feceb66ffc86f38d952786c(sideWall);
				area.alen().agtz().__n5feceb66ffc86f38d952786c(backWall);
			}
		}

		// The offset is measured on the area.alei() axis, but the line is drawn with the other
		// axis's aruk(). A zero offset draws nothing more.
		int crossOffset = GetCrossOffset(area.alei(), horizontal);
		if (crossOffset == 0)
		{
			return;
		}
		PointF[] labelCorners = ChartLabelLayout2.GetLabelCorners(area);
		if (!horizontal)
		{
			// Vertical layout: a line between label corners 2 and 3, raised by the offset.
			// Horizontal layout: an upright line at corner 2's X plus the offset, spanning the box
			// height.
			axis.aruk().__n5feceb66ffc86f38d952786c(labelCorners[2].X, labelCorners[2].Y - crossOffset, labelCorners[3].X, labelCorners[3].Y - crossOffset);
		}
		else
		{
			axis.aruk().__n5feceb66ffc86f38d952786c(labelCorners[2].X + crossOffset, labelCorners[2].Y, labelCorners[2].X + crossOffset, labelCorners[2].Y - area.alem().aguf());
		}
	}

	/// <summary>
	/// Copies the corners at the given indexes, in order and with repeats allowed. An index outside
	/// 0 to 7 throws IndexOutOfRangeException.
	/// </summary>
	private static PointF[] PickCorners(PointF[] corners, params int[] indexes)
	{
		PointF[] result = new PointF[indexes.Length];
		for (int i = 0; i < indexes.Length; i++)
		{
			result[i] = corners[indexes[i]];
		}
		return result;
	}

	/// <summary>
	/// Builds a new closed polygon path from the picked corners for the fill and outline calls.
	/// </summary>
	private static GraphicsPath CreatePolygon(PointF[] corners, params int[] indexes)
	{
		GraphicsPath path = new GraphicsPath();
		path.AddPolygon(PickCorners(corners, indexes));
		return path;
	}

	/// <summary>
	/// Converts the axis crossing value to a pixel distance along the box. Example: min 0, max 100,
	/// cross 25, length 200 gives 50; on a reversed axis it gives 150. The result is truncated
	/// toward zero.
	/// </summary>
	private static int GetCrossOffset(Canvas2 axis, bool horizontal)
	{
		PlotArea2 area = axis.arui();
		double crossValue;
		// On a logarithmic axis, aruh converts the crossing value, maximum and minimum before any
		// subtraction, so the offset is linear in that converted space.
		if (axis.__ne7f6c011776e8db7cd330b54())
		{
			crossValue = axis.aruh(axis.__n4b227777d4dd1fc61c6f884f());
		}
		else
		{
			crossValue = axis.__n4b227777d4dd1fc61c6f884f();
		}
		double maximum;
		if (axis.__ne7f6c011776e8db7cd330b54())
		{
			maximum = axis.aruh(axis.__nb17ef6d19c7a5b1ee83b907c());
		}
		else
		{
			maximum = axis.__nb17ef6d19c7a5b1ee83b907c();
		}
		double minimum;
		if (axis.__ne7f6c011776e8db7cd330b54())
		{
			minimum = axis.aruh(axis.__nf5ca38f748a1d6eaf726b8a4());
		}
		else
		{
			minimum = axis.__nf5ca38f748a1d6eaf726b8a4();
		}
		if (axis.__n73475cb40a568e8da8a045ce())
		{
			crossValue = maximum - crossValue;
		}
		else
		{
			crossValue -= minimum;
		}
		// The box height is used unless horizontal, in which case the box width is used.
		float length = area.alem().aguf();
		if (horizontal)
		{
			length = area.alem().agud();
		}
		return (int)(crossValue / (maximum - minimum) * length);
	}

	/// <summary>
	/// Outlines the floor quadrilateral when the elevation is above zero: corners 0-3-7-4 when
	/// horizontal, the base 0-1-2-3 otherwise.
	/// </summary>
	private static void DrawFloor(RenderContext context, PlotArea2 area, PointF[] corners, bool horizontal)
	{
		if (area.__n6208ef0f7750c111548cf90b() <= 0)
		{
			return;
		}
		GraphicsPath path = new GraphicsPath();
		if (horizontal)
		{
			path.AddLine(corners[0], corners[3]);
			path.AddLine(corners[3], corners[7]);
			path.AddLine(corners[7], corners[4]);
			path.AddLine(corners[4], corners[0]);
		}
		else
		{
			path.AddLine(corners[0], corners[1]);
			path.AddLine(corners[1], corners[2]);
			path.AddLine(corners[2], corners[3]);
			path.AddLine(corners[3], corners[0]);
		}
		area.__nef2d127de37b942baad06145().bbia().__n5feceb66ffc86f38d952786c(path);
	}

	/// <summary>
	/// Draws major and then minor gridlines. Each value is placed along edges[0]-edges[1], and the
	/// same shift is applied to edges[2] and edges[4], giving two joined segments across two walls.
	/// </summary>
	private static void DrawGridLines(RenderContext context, Canvas2 axis, PointF[] edges)
	{
		PlotArea2 area = axis.arui();
		ScaleInfo scale = axis.__nd4735e3a265e16eee03f5971();
		bool logarithmic = axis.__ne7f6c011776e8db7cd330b54();
		double maximum = logarithmic ? axis.aruh(axis.__nb17ef6d19c7a5b1ee83b907c()) : axis.__nb17ef6d19c7a5b1ee83b907c();
		double minimum = logarithmic ? axis.aruh(axis.__nf5ca38f748a1d6eaf726b8a4()) : axis.__nf5ca38f748a1d6eaf726b8a4();
		double majorUnit = logarithmic ? axis.aruh(axis.__n8527a891e224136950ff32ca()) : axis.__n8527a891e224136950ff32ca();
		double minorUnit = logarithmic ? axis.aruh(axis.__n4ec9599fc203d176a301536c()) : axis.__n4ec9599fc203d176a301536c();
		// Only an axis with aruj() equal to 0 and a time scale uses date arithmetic; other axes
		// step numerically.
		bool timeScale = axis.aruj() == 0 && axis.__n4e07408562bedb8b60ce05c1() == ScaleKind2.TimeScale;

		double span;
		if (timeScale)
		{
			// On a time scale the span is the date count including both ends, matching the +1 rule
			// in ArrangeElement.
			span = LabelLayout.CalculateDateDifference(scale, (int)maximum, (int)minimum, area.__n7a61b53701befdae0eeeffae()) + 1;
		}
		else
		{
			span = maximum - minimum;
		}
		// Pixels per unit. Example: edges[0]=(0,0), edges[1]=(100,0), min 0, max 50 gives stepX 2.
		// A major unit of 10 then puts lines at X = 0, 20, ..., 100.
		double stepX = (edges[1].X - edges[0].X) / span;
		double stepY = (edges[1].Y - edges[0].Y) / span;

		// A positive unit is required because a zero or negative step would never pass maximum and
		// the loop would not end.
		if (axis.arul().agyb() && majorUnit > 0d)
		{
			double value;
			// On a time scale the first major line is one interval past the minimum; numeric axes
			// start at the minimum itself.
			if (timeScale)
			{
				value = LabelLayout.AddDateInterval(axis.__nd4735e3a265e16eee03f5971(), axis.__ne629fa6598d732768f7c726b(), (int)majorUnit, (int)minimum, area.__n7a61b53701befdae0eeeffae());
			}
			else
			{
				value = minimum;
			}
			// These copies are starting values only; every loop pass overwrites both coordinates
			// before drawing.
			PointF first = FormatResolver.ruz(edges[0]);
			PointF second = FormatResolver.ruz(edges[2]);
			PointF third = FormatResolver.ruz(edges[4]);
			while (value <= maximum)
			{
				double offset;
				if (timeScale)
				{
					offset = LabelLayout.CalculateDateDifference(scale, (int)value, (int)minimum, area.__n7a61b53701befdae0eeeffae());
				}
				else
				{
					offset = value - minimum;
				}
				first.X = edges[0].X + (float)(stepX * offset);
				first.Y = edges[0].Y + (float)(stepY * offset);
				second.X = edges[2].X + (float)(stepX * offset);
				second.Y = edges[2].Y + (float)(stepY * offset);
				third.X = edges[4].X + (float)(stepX * offset);
				third.Y = edges[4].Y + (float)(stepY * offset);
				axis.arul().__n5feceb66ffc86f38d952786c(first, second);
				axis.arul().__n5feceb66ffc86f38d952786c(second, third);
				if (timeScale)
				{
					value = LabelLayout.AddDateInterval(axis.__nd4735e3a265e16eee03f5971(), axis.__ne629fa6598d732768f7c726b(), (int)majorUnit, (int)value, area.__n7a61b53701befdae0eeeffae());
				}
				else
				{
					value += majorUnit;
				}
			}
		}

		// Minor lines start one minor unit past the minimum, on both scale types, so no minor line
		// is drawn at the minimum.
		if (axis.arum().agyb() && minorUnit > 0d)
		{
			double value;
			if (timeScale)
			{
				value = LabelLayout.AddDateInterval(axis.__nd4735e3a265e16eee03f5971(), axis.__n9400f1b21cb527d7fa3d3eab(), (int)minorUnit, (int)minimum, area.__n7a61b53701befdae0eeeffae());
			}
			else
			{
				value = minimum + minorUnit;
			}
			PointF first = FormatResolver.ruz(edges[0]);
			PointF second = FormatResolver.ruz(edges[2]);
			PointF third = FormatResolver.ruz(edges[4]);
			while (value <= maximum)
			{
				double offset;
				if (timeScale)
				{
					offset = LabelLayout.CalculateDateDifference(scale, (int)value, (int)minimum, area.__n7a61b53701befdae0eeeffae());
				}
				else
				{
					offset = value - minimum;
				}
				first.X = edges[0].X + (float)(stepX * offset);
				first.Y = edges[0].Y + (float)(stepY * offset);
				second.X = edges[2].X + (float)(stepX * offset);
				second.Y = edges[2].Y + (float)(stepY * offset);
				third.X = edges[4].X + (float)(stepX * offset);
				third.Y = edges[4].Y + (float)(stepY * offset);
				axis.arum().__n5feceb66ffc86f38d952786c(first, second);
				axis.arum().__n5feceb66ffc86f38d952786c(second, third);
				if (timeScale)
				{
					value = LabelLayout.AddDateInterval(axis.__nd4735e3a265e16eee03f5971(), axis.__n9400f1b21cb527d7fa3d3eab(), (int)minorUnit, (int)value, axis.arui().__n7a61b53701befdae0eeeffae());
				}
				else
				{
					value += minorUnit;
				}
			}
		}
	}

	/// <summary>
	/// Surface kinds are left alone by both ArrangeElement and PaintEdges.
	/// </summary>
	private static bool IsUnsupportedKind(PlotArea2 area)
	{
		TokenKind kind = area.__n6b51d431df5d7f141cbececc();
		return kind == TokenKind.Surface3D || kind == TokenKind.SurfaceWireframe3D;
	}

	internal static bool IsOversized(PlotArea2 area)
	{
		switch (area.__n6b51d431df5d7f141cbececc())
		{
			case TokenKind.Area3D:
			case TokenKind.Column3D:
			case TokenKind.Cone3D:
			case TokenKind.Cylinder3D:
			case TokenKind.Line3D:
			case TokenKind.Pyramid3D:
				return true;
			default:
				return false;
		}
	}
}
