/*
 * Sizes and draws a three-dimensional box for a chart's plot area. ArrangeShape turns the category
 * count, series count and spacing settings into a depth ratio. It fits a front face plus its
 * angled depth inside the given rectangle and passes the chosen size, depth and placement to the
 * object returned by chart.agbh(). DrawShape reads sizes and a centre back from that object and
 * builds eight corner points from them. It then fills the visible faces, draws gridlines on up to
 * three walls through DrawWallGridLines, outlines the edges and may add a base line. The
 * horizontal flag chooses between two face and wall layouts throughout.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// Has no fields and every member is static, so all state is read from and written to the
/// ChartModel passed in.
/// </summary>
internal struct ShapeArranger
{
	/// <summary>
	/// Returns early for the kinds ShouldSkip rejects and when MathUtil.awzw accepts the bounds.
	/// Otherwise it computes two candidate front sizes, one limited by the rotation offset and one
	/// by the elevation offset. It keeps the tighter candidate and then stores depth and the
	/// centred position.
	/// </summary>
	internal static void ArrangeShape(ChartModel chart, Rectangle bounds, bool horizontal)
	{
		if (ShouldSkip(chart))
		{
			return;
		}
		if (MathUtil.awzw(bounds))
		{
			return;
		}
		// Each setting is divided by 100, so a stored 150 becomes 1.5; these ratios feed only the
		// depthUnits formulas below.
		double primaryRatio = chart.__nb7a56873cd771f2c446d369b() / 100d;
		double secondaryRatio = chart.__n5f9c4ab08cac7457e9111a30() / 100d;
		double tertiaryRatio = chart.__n670671cd97404156226e5079() / 100d;
		int categoryCount;
		// pointCount comes from agbb().aqqo() and seriesCount from the collection's Count; both
		// set how many depth slots the box must hold.
		int pointCount = chart.agbb().aqqo();
		int seriesCount = chart.agbb().Count;
		ElementKind2 kind = chart.__n6b51d431df5d7f141cbececc();
		bool stacked = IsStackedKind(kind);
		// Every kind listed in IsStackedKind shares one depth slot, so the series count is forced
		// to 1 before it reaches the depthUnits formulas.
		if (stacked)
		{
			seriesCount = 1;
		}
		ValueAxis categoryAxis = chart.agaw();
		// When the category axis reports orientation value 2, categories are counted with
		// DashPainter.CalculateDateDifference between the axis's two bounds, not taken from the
		// data points.
		if (categoryAxis.__n4e07408562bedb8b60ce05c1() == (Orientation3)2)
		{
			// Kinds outside IsAreaLikeKind, or any kind once either flag is set, count both ends,
			// hence the + 1. Area-like kinds count the gaps between points, as the else branch
			// shows.
			if (!IsAreaLikeKind(kind) || categoryAxis.__n5feceb66ffc86f38d952786c() || chart.__ne29c9c180c6279b0b02abd6a())
			{
				categoryCount = DashPainter.CalculateDateDifference(categoryAxis.__n86e50149658661312a9e0b35(), (int)categoryAxis.__nb17ef6d19c7a5b1ee83b907c(), (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4(), chart.__n7a61b53701befdae0eeeffae()) + 1;
			}
			else
			{
				categoryCount = DashPainter.CalculateDateDifference(categoryAxis.__n86e50149658661312a9e0b35(), (int)categoryAxis.__nb17ef6d19c7a5b1ee83b907c(), (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4(), chart.__n7a61b53701befdae0eeeffae());
				// Only the area-like branches raise a zero count to 1, so a single category still
				// gives a non-zero width.
				if (categoryCount == 0)
				{
					categoryCount = 1;
				}
			}
		}
		else if (!IsAreaLikeKind(kind) || categoryAxis.__n5feceb66ffc86f38d952786c() || chart.__ne29c9c180c6279b0b02abd6a())
		{
			categoryCount = pointCount;
		}
		else
		{
			// Area-like kinds use gaps rather than points: 5 points give 4, and 1 point gives 0,
			// which the next check raises to 1.
			categoryCount = pointCount - 1;
			if (categoryCount == 0)
			{
				categoryCount = 1;
			}
		}
		// depthUnits is how many depth lengths fit across the front width; sizes below divide by
		// it to get the depth offset.
		double depthUnits;
		if (stacked)
		{
			depthUnits = categoryCount / primaryRatio;
		}
		else if (IsTextShape(chart))
		{
			depthUnits = categoryCount / (seriesCount * primaryRatio);
		}
		else
		{
			// Worked example: 4 categories, 2 series, tertiaryRatio 0.5, primaryRatio 1.5 and
			// secondaryRatio 1.0 give 4 × 2.5 / (1.5 + 1.5) ≈ 3.33.
			depthUnits = categoryCount * (seriesCount + tertiaryRatio) / (primaryRatio + secondaryRatio * primaryRatio);
		}
		// The absolute sine is used, so a negative elevation adds the same vertical offset as a
		// positive one.
		double elevationSin = Math.Abs(Math.Sin(chart.__n59e19706d51d39f66711c265() * Math.PI / 180d));
		// Folds the rotation into 0 to 45 degrees: 60 becomes 30 and 130 becomes 40. Sin(rotation)
		// then grows with the distance from the nearest right angle.
		int rotation = chart.__nc2356069e9d1e79ca9243781() % 90;
		if (rotation >= 45)
		{
			rotation = 90 - rotation;
		}
		double rotationSin = Math.Sin(rotation * Math.PI / 180d);
		// Each 45-degree band of the unfolded rotation gives one quadrant, and a full 360 gives 8,
		// which every switch treats like 0.
		int quadrant = chart.__nc2356069e9d1e79ca9243781() / 45;
		// These four kinds are also in IsTextShape. When the chart has a single series, they lose
		// a third of their height (0.67) in either sizing branch below.
		bool reducedKind = kind == (ElementKind2)17 || kind == (ElementKind2)27 || kind == (ElementKind2)34 || kind == (ElementKind2)56;
		// Both branches derive two candidate sizes, one per angle. The first branch keeps the
		// bounds' aspect ratio, and the other also scales by depthScale.
		if (chart.__n624b60c58c9d8bfb6ff1886c())
		{
			float heightScale = 1f;
			if (chart.agbb().Count == 1 && reducedKind)
			{
				heightScale = 0.67f;
			}
			double widthFit = 0d;
			double heightFit = 0d;
			double altWidth = 0d;
			double altHeight = 0d;
			// Quadrants 0, 3, 4, 7 and 8 take the rotation offset along the main direction.
			// Quadrants 1, 2, 5 and 6 take the full 1/depthUnits in width and the unscaled
			// elevation sine in height.
			switch (quadrant)
			{
			case 0:
			case 3:
			case 4:
			case 7:
			case 8:
				if (horizontal)
				{
					// Worked example, horizontal quadrant 0: W = 400, H = 300, rotation 20° (sin
					// 0.342) and depthUnits 4 give 400 × 400 / (300 × 0.342 / 4 + 400) ≈ 375.9.
					widthFit = bounds.Width * bounds.Width / (bounds.Height * rotationSin / depthUnits + bounds.Width);
					// With elevation 15° (sin 0.259) and depthUnits 4, this gives 400 / (1 +
					// 0.0647) ≈ 375.7.
					altWidth = bounds.Width / (1d + elevationSin / depthUnits);
				}
				else
				{
					widthFit = bounds.Width / (1d + rotationSin / depthUnits);
					altWidth = bounds.Height * bounds.Width / (bounds.Width * elevationSin / depthUnits + bounds.Height);
				}
				break;
			case 1:
			case 2:
			case 5:
			case 6:
				widthFit = bounds.Width / (1d / depthUnits + rotationSin);
				altWidth = bounds.Height * bounds.Width / (bounds.Width * elevationSin + bounds.Height);
				break;
			}
			// Both candidate widths are turned into heights at the bounds' aspect ratio, so only
			// their heights need comparing.
			heightFit = widthFit * bounds.Height / bounds.Width;
			altHeight = altWidth * bounds.Height / bounds.Width;
			// The smaller height wins because it meets both limits: continuing the example, 375.9
			// × 0.75 ≈ 281.9 against 375.7 × 0.75 ≈ 281.8, so the elevation candidate is stored.
			if (heightFit < altHeight)
			{
				chart.agbh().hjr((float)widthFit);
				chart.agbh().hjy((float)heightFit);
			}
			else
			{
				chart.agbh().hjr((float)altWidth);
				chart.agbh().hjy((float)altHeight);
			}
			// heightScale is applied after the choice, so the 0.67 reduction hits whichever
			// candidate won.
			chart.agbh().hjy(chart.agbh().hjx() * heightScale);
		}
		else
		{
			// The same percentage-style conversion as above; here the 0.67 reduction acts on
			// depthScale instead of on the final height.
			double depthScale = chart.__n35135aaa6cc23891b40cb3f3() / 100d;
			if (chart.agbb().Count == 1 && reducedKind)
			{
				depthScale *= 0.67f;
			}
			double firstExtent = 0d;
			double secondExtent = 0d;
			double firstScaled;
			double secondScaled;
			switch (quadrant)
			{
			case 0:
			case 3:
			case 4:
			case 7:
			case 8:
				if (horizontal)
				{
					firstExtent = bounds.Width / (1d + rotationSin / depthUnits / depthScale);
					secondExtent = bounds.Height * depthScale / (1d + elevationSin / depthUnits);
				}
				else
				{
					firstExtent = bounds.Width / (1d + rotationSin / depthUnits);
					secondExtent = bounds.Height / (depthScale + elevationSin / depthUnits);
				}
				break;
			case 1:
			case 2:
			case 5:
			case 6:
				firstExtent = bounds.Width / (1d / depthUnits + rotationSin);
				secondExtent = bounds.Height / (elevationSin + depthScale);
				break;
			}
			// Horizontal layouts divide by depthScale and vertical ones multiply. The smaller
			// scaled value decides which pair is stored, and its unscaled partner becomes the
			// first value.
			if (horizontal)
			{
				firstScaled = firstExtent / depthScale;
				secondScaled = secondExtent / depthScale;
			}
			else
			{
				firstScaled = firstExtent * depthScale;
				secondScaled = secondExtent * depthScale;
			}
			if (firstScaled < secondScaled)
			{
				chart.agbh().hjr((float)firstExtent);
				chart.agbh().hjy((float)firstScaled);
			}
			else
			{
				chart.agbh().hjr((float)secondExtent);
				chart.agbh().hjy((float)secondScaled);
			}
		}
		// The depth is the chosen extent divided by depthUnits: vertical layouts use hjv(),
		// horizontal ones hjx(). For example, 375.7 / 3.33 ≈ 112.8.
		FontMetrics metrics = chart.agbh();
		float depth;
		if (!horizontal)
		{
			depth = (float)(chart.agbh().hjv() / depthUnits);
		}
		else
		{
			depth = (float)(chart.agbh().hjx() / depthUnits);
		}
		metrics.hjq(depth);
		// Centres the box in the bounds. X is bounds.X plus half the spare width, and the value
		// passed to hjv is the bottom of a centred block. Example: bounds (0, 0, 400, 300), hjv()
		// = 376 and hjx() = 282 give X = 12 and 300 − 9 = 291.
		chart.agbh().__n6b86b273ff34fce19d6b804e(bounds.X + (bounds.Width - chart.agbh().hjv()) / 2f);
		chart.agbh().hjv(bounds.Y + bounds.Height - (bounds.Height - chart.agbh().hjx()) / 2f);
	}

	/// <summary>
	/// Returns true for sixteen kind values; ArrangeShape gives all of them a single series slot.
	/// </summary>
	private static bool IsStackedKind(ElementKind2 kind)
	{
		switch (kind)
		{
		case (ElementKind2)10:
		case (ElementKind2)11:
		case (ElementKind2)19:
		case (ElementKind2)20:
		case (ElementKind2)22:
		case (ElementKind2)23:
		case (ElementKind2)25:
		case (ElementKind2)26:
		case (ElementKind2)29:
		case (ElementKind2)30:
		case (ElementKind2)32:
		case (ElementKind2)33:
		case (ElementKind2)51:
		case (ElementKind2)52:
		case (ElementKind2)54:
		case (ElementKind2)55:
			return true;
		default:
			return false;
		}
	}

	/// <summary>
	/// Four kind values count gaps between categories rather than categories in ArrangeShape,
	/// unless the axis or chart flag tested there is set.
	/// </summary>
	private static bool IsAreaLikeKind(ElementKind2 kind)
	{
		switch (kind)
		{
		case (ElementKind2)3:
		case (ElementKind2)4:
		case (ElementKind2)5:
		case (ElementKind2)43:
			return true;
		default:
			return false;
		}
	}

	/// <summary>
	/// Draws in a fixed order: floor fill, face fills, wall gridlines, outline, edges and finally
	/// an optional base line. Later strokes paint over earlier fills, so reordering changes what
	/// stays visible.
	/// </summary>
	internal static void DrawShape(RenderContext context, ChartModel chart, bool horizontal)
	{
		if (ShouldSkip(chart))
		{
			return;
		}
		// Besides the kinds ShouldSkip rejects, nothing is drawn when agbc().afyu() is true.
		if (chart.agbc().afyu())
		{
			return;
		}
		// The centre is read from the object returned by agbh(), together with the sizes
		// ArrangeShape passed to it.
		float centerX = chart.agbh().hjz();
		float centerY = chart.agbh().hju();
		PointF center = new PointF(centerX, centerY);
		int rotation = chart.__nc2356069e9d1e79ca9243781() % 90;
		if (rotation >= 45)
		{
			rotation = 90 - rotation;
		}
		int quadrant = chart.__nc2356069e9d1e79ca9243781() / 45;
		float frontSize;
		float depthSize;
		// The two stored sizes swap roles between quadrant groups, matching the group split in
		// ArrangeShape.
		switch (quadrant)
		{
		case 0:
		case 3:
		case 4:
		case 7:
		case 8:
			frontSize = chart.agbh().hjv();
			depthSize = chart.agbh().hjw();
			break;
		default:
			frontSize = chart.agbh().hjw();
			depthSize = chart.agbh().hjv();
			break;
		}
		// Projected depth offsets: depthSize 100 with rotation 20° gives depthX ≈ 34.2, and
		// elevation 15° gives depthY ≈ 25.9.
		float depthX = depthSize * (float)Math.Sin(rotation * Math.PI / 180d);
		float depthY = depthSize * (float)Math.Sin(chart.__n59e19706d51d39f66711c265() * Math.PI / 180d);
		PointF[] corners = new PointF[8];
		// Corners 0 to 3 form the base parallelogram, centred on the centre point across frontSize
		// + depthX and vertically across depthY. Quadrants 0 to 3 build it from the left edge, and
		// 4 to 7 from the right edge. Example, quadrant 0 with centre (200, 150), frontSize 300
		// and the offsets above: corner 0 is (32.9, 162.95) and corner 2 is (367.1, 137.05).
		switch (quadrant)
		{
		case 0:
		case 8:
			corners[0].X = center.X - (frontSize + depthX) / 2f;
			corners[1].X = corners[0].X + frontSize;
			corners[2].X = corners[1].X + depthX;
			corners[3].X = corners[0].X + depthX;
			corners[0].Y = center.Y + depthY / 2f;
			corners[1].Y = corners[0].Y;
			corners[2].Y = corners[1].Y - depthY;
			corners[3].Y = corners[2].Y;
			break;
		case 1:
			corners[0].X = center.X - (frontSize + depthX) / 2f;
			corners[1].X = corners[0].X + depthX;
			corners[2].X = corners[1].X + frontSize;
			corners[3].X = corners[0].X + frontSize;
			corners[0].Y = center.Y - depthY / 2f;
			corners[1].Y = corners[0].Y + depthY;
			corners[2].Y = corners[1].Y;
			corners[3].Y = corners[0].Y;
			break;
		case 2:
			corners[1].X = center.X - (frontSize + depthX) / 2f;
			corners[0].X = corners[1].X + depthX;
			corners[2].X = corners[1].X + frontSize;
			corners[3].X = corners[0].X + frontSize;
			corners[0].Y = center.Y - depthY / 2f;
			corners[1].Y = corners[0].Y + depthY;
			corners[2].Y = corners[1].Y;
			corners[3].Y = corners[0].Y;
			break;
		case 3:
			corners[1].X = center.X - (frontSize + depthX) / 2f;
			corners[0].X = corners[1].X + frontSize;
			corners[2].X = corners[1].X + depthX;
			corners[3].X = corners[2].X + frontSize;
			corners[0].Y = center.Y - depthY / 2f;
			corners[1].Y = corners[0].Y;
			corners[2].Y = corners[1].Y + depthY;
			corners[3].Y = corners[2].Y;
			break;
		case 4:
			corners[0].X = center.X + (frontSize + depthX) / 2f;
			corners[1].X = corners[0].X - frontSize;
			corners[2].X = corners[1].X - depthX;
			corners[3].X = corners[2].X + frontSize;
			corners[0].Y = center.Y - depthY / 2f;
			corners[1].Y = corners[0].Y;
			corners[2].Y = corners[1].Y + depthY;
			corners[3].Y = corners[2].Y;
			break;
		case 5:
			corners[0].X = center.X + (frontSize + depthX) / 2f;
			corners[1].X = corners[0].X - depthX;
			corners[2].X = corners[1].X - frontSize;
			corners[3].X = corners[0].X - frontSize;
			corners[0].Y = center.Y + depthY / 2f;
			corners[1].Y = corners[0].Y - depthY;
			corners[2].Y = corners[1].Y;
			corners[3].Y = corners[0].Y;
			break;
		case 6:
			corners[1].X = center.X + (frontSize + depthX) / 2f;
			corners[0].X = corners[1].X - depthX;
			corners[2].X = corners[1].X - frontSize;
			corners[3].X = corners[0].X - frontSize;
			corners[0].Y = center.Y + depthY / 2f;
			corners[1].Y = corners[0].Y - depthY;
			corners[2].Y = corners[1].Y;
			corners[3].Y = corners[0].Y;
			break;
		case 7:
			corners[1].X = center.X + (frontSize + depthX) / 2f;
			corners[0].X = corners[1].X - frontSize;
			corners[2].X = corners[1].X - depthX;
			corners[3].X = corners[2].X - frontSize;
			corners[0].Y = center.Y + depthY / 2f;
			corners[1].Y = corners[0].Y;
			corners[2].Y = corners[1].Y - depthY;
			corners[3].Y = corners[2].Y;
			break;
		}
		// Corners 4 to 7 repeat corners 0 to 3 shifted up by hjx(), since screen Y grows downward;
		// corner n+4 always sits above corner n.
		corners[4].X = corners[0].X;
		corners[5].X = corners[1].X;
		corners[6].X = corners[2].X;
		corners[7].X = corners[3].X;
		corners[4].Y = corners[0].Y - (float)chart.agbh().hjx();
		corners[5].Y = corners[1].Y - (float)chart.agbh().hjx();
		corners[6].Y = corners[2].Y - (float)chart.agbh().hjx();
		corners[7].Y = corners[3].Y - (float)chart.agbh().hjx();
		PointF[] wall;
		// Horizontal layout: two faces are filled with the agbh().hjs() fill, and walls from
		// agbd() and agaw() get gridlines.
		if (horizontal)
		{
			// The floor face 0-3-7-4 uses agaz().advo() and is filled when elevation is zero or
			// more.
			if (chart.__n59e19706d51d39f66711c265() >= 0)
			{
				PointF[] floor = new PointF[] { corners[0], corners[3], corners[7], corners[4] };
				using (Brush brush = BrushFactory.CreateBrush(chart.agaz().advo(), GetBounds(floor)))
				{
					context.__n6b86b273ff34fce19d6b804e(brush, floor);
				}
			}
			PointF[] top = new PointF[] { corners[0], corners[1], corners[2], corners[3] };
			using (Brush brush = BrushFactory.CreateBrush(chart.agbh().hjs(), GetBounds(top)))
			{
				context.__n6b86b273ff34fce19d6b804e(brush, top);
			}
			PointF[] back = new PointF[] { corners[2], corners[3], corners[7], corners[6] };
			using (Brush brush = BrushFactory.CreateBrush(chart.agbh().hjs(), GetBounds(back)))
			{
				context.__n6b86b273ff34fce19d6b804e(brush, back);
			}
			// Each six-point wall lists three parallel edges as pairs (0,1), (2,3) and (4,5).
			// Gridlines step along wall[0]→wall[1], so swapping each pair when the axis flag is
			// set measures values from the other end.
			if (chart.agbd().__n2c624232cdd221771294dfbb())
			{
				wall = new PointF[] { corners[1], corners[0], corners[2], corners[3], corners[6], corners[7] };
			}
			else
			{
				wall = new PointF[] { corners[0], corners[1], corners[3], corners[2], corners[7], corners[6] };
			}
			DrawWallGridLines(context, chart.agbd(), wall);
			if (chart.agaw().__n2c624232cdd221771294dfbb())
			{
				wall = new PointF[] { corners[4], corners[0], corners[7], corners[3], corners[6], corners[2] };
			}
			else
			{
				wall = new PointF[] { corners[0], corners[4], corners[3], corners[7], corners[2], corners[6] };
			}
			DrawWallGridLines(context, chart.agaw(), wall);
			// The outline and the edges below come after all fills and gridlines so they lie on
			// top of them.
			DrawOutline(context, chart, corners, horizontal);
			using (Pen pen = StrokeDrawer.CreatePen(chart.agbh().hjr()))
			{
				context.__n5feceb66ffc86f38d952786c(pen, corners[0], corners[1]);
				context.__n5feceb66ffc86f38d952786c(pen, corners[1], corners[2]);
				context.__n5feceb66ffc86f38d952786c(pen, corners[2], corners[3]);
				context.__n5feceb66ffc86f38d952786c(pen, corners[0], corners[3]);
				context.__n5feceb66ffc86f38d952786c(pen, corners[2], corners[6]);
				context.__n5feceb66ffc86f38d952786c(pen, corners[6], corners[7]);
				context.__n5feceb66ffc86f38d952786c(pen, corners[7], corners[3]);
			}
		}
		else
		{
			// Vertical layout: the floor is the base 0-1-2-3 and is filled only for elevation
			// above zero. The horizontal branch also fills it at zero.
			if (chart.__n59e19706d51d39f66711c265() > 0)
			{
				PointF[] floor = new PointF[] { corners[0], corners[1], corners[2], corners[3] };
				using (Brush brush = BrushFactory.CreateBrush(chart.agaz().advo(), GetBounds(floor)))
				{
					context.__n6b86b273ff34fce19d6b804e(brush, floor);
				}
			}
			using (Pen pen = StrokeDrawer.CreatePen(chart.agbh().hjr()))
			{
				// Quadrant pairs choose which two side faces are filled and how the three walls
				// (agbd, agaw, agbf) are ordered. Each case ends with the same outline-then-edges
				// sequence.
				switch (quadrant)
				{
				case 0:
				case 1:
				case 8:
				{
					// Here the fill bounds come from PathConverter.acrl on a GraphicsPath of the
					// face; the other cases use GetBounds.
					GraphicsPath sidePath = new GraphicsPath();
					PointF[] side = new PointF[] { corners[0], corners[3], corners[7], corners[4] };
					sidePath.AddPolygon(side);
					using (Brush brush = BrushFactory.CreateBrush(chart.agbh().hjs(), PathConverter.acrl(sidePath)))
					{
						context.__n6b86b273ff34fce19d6b804e(brush, side);
					}
					GraphicsPath backPath = new GraphicsPath();
					PointF[] back = new PointF[] { corners[2], corners[3], corners[7], corners[6] };
					backPath.AddPolygon(back);
					using (Brush brush = BrushFactory.CreateBrush(chart.agbh().hjs(), PathConverter.acrl(backPath)))
					{
						context.__n6b86b273ff34fce19d6b804e(brush, back);
					}
					if (chart.agbd().__n2c624232cdd221771294dfbb())
					{
						wall = new PointF[] { corners[4], corners[0], corners[7], corners[3], corners[6], corners[2] };
					}
					else
					{
						wall = new PointF[] { corners[0], corners[4], corners[3], corners[7], corners[2], corners[6] };
					}
					DrawWallGridLines(context, chart.agbd(), wall);
					if (chart.agaw().__n2c624232cdd221771294dfbb())
					{
						wall = new PointF[] { corners[1], corners[0], corners[2], corners[3], corners[6], corners[7] };
					}
					else
					{
						wall = new PointF[] { corners[0], corners[1], corners[3], corners[2], corners[7], corners[6] };
					}
					DrawWallGridLines(context, chart.agaw(), wall);
					if (chart.agbf().__n2c624232cdd221771294dfbb())
					{
						wall = new PointF[] { corners[2], corners[1], corners[3], corners[0], corners[7], corners[4] };
					}
					else
					{
						wall = new PointF[] { corners[1], corners[2], corners[0], corners[3], corners[4], corners[7] };
					}
					DrawWallGridLines(context, chart.agbf(), wall);
					DrawOutline(context, chart, corners, horizontal);
					context.__n5feceb66ffc86f38d952786c(pen, corners[0], corners[4]);
					context.__n5feceb66ffc86f38d952786c(pen, corners[3], corners[7]);
					context.__n5feceb66ffc86f38d952786c(pen, corners[2], corners[6]);
					context.__n5feceb66ffc86f38d952786c(pen, corners[0], corners[3]);
					context.__n5feceb66ffc86f38d952786c(pen, corners[3], corners[2]);
					context.__n5feceb66ffc86f38d952786c(pen, corners[7], corners[4]);
					context.__n5feceb66ffc86f38d952786c(pen, corners[7], corners[6]);
					break;
				}
				case 2:
				case 3:
				{
					PointF[] side = new PointF[] { corners[0], corners[3], corners[7], corners[4] };
					using (Brush brush = BrushFactory.CreateBrush(chart.agbh().hjs(), GetBounds(side)))
					{
						context.__n6b86b273ff34fce19d6b804e(brush, side);
					}
					PointF[] front = new PointF[] { corners[0], corners[1], corners[5], corners[4] };
					using (Brush brush = BrushFactory.CreateBrush(chart.agbh().hjs(), GetBounds(front)))
					{
						context.__n6b86b273ff34fce19d6b804e(brush, front);
					}
					if (chart.agbd().__n2c624232cdd221771294dfbb())
					{
						wall = new PointF[] { corners[5], corners[1], corners[4], corners[0], corners[7], corners[3] };
					}
					else
					{
						wall = new PointF[] { corners[1], corners[5], corners[0], corners[4], corners[3], corners[7] };
					}
					DrawWallGridLines(context, chart.agbd(), wall);
					if (chart.agaw().__n2c624232cdd221771294dfbb())
					{
						wall = new PointF[] { corners[2], corners[3], corners[1], corners[0], corners[5], corners[4] };
					}
					else
					{
						wall = new PointF[] { corners[3], corners[2], corners[0], corners[1], corners[4], corners[5] };
					}
					DrawWallGridLines(context, chart.agaw(), wall);
					if (chart.agbf().__n2c624232cdd221771294dfbb())
					{
						wall = new PointF[] { corners[2], corners[1], corners[3], corners[0], corners[7], corners[4] };
					}
					else
					{
						wall = new PointF[] { corners[1], corners[2], corners[0], corners[3], corners[4], corners[7] };
					}
					DrawWallGridLines(context, chart.agbf(), wall);
					DrawOutline(context, chart, corners, horizontal);
					context.__n5feceb66ffc86f38d952786c(pen, corners[0], corners[4]);
					context.__n5feceb66ffc86f38d952786c(pen, corners[3], corners[7]);
					context.__n5feceb66ffc86f38d952786c(pen, corners[1], corners[5]);
					context.__n5feceb66ffc86f38d952786c(pen, corners[0], corners[3]);
					context.__n5feceb66ffc86f38d952786c(pen, corners[0], corners[1]);
					context.__n5feceb66ffc86f38d952786c(pen, corners[7], corners[4]);
					context.__n5feceb66ffc86f38d952786c(pen, corners[4], corners[5]);
					break;
				}
				case 4:
				case 5:
				{
					PointF[] front = new PointF[] { corners[0], corners[1], corners[5], corners[4] };
					using (Brush brush = BrushFactory.CreateBrush(chart.agbh().hjs(), GetBounds(front)))
					{
						context.__n6b86b273ff34fce19d6b804e(brush, front);
					}
					PointF[] side = new PointF[] { corners[1], corners[2], corners[6], corners[5] };
					using (Brush brush = BrushFactory.CreateBrush(chart.agbh().hjs(), GetBounds(side)))
					{
						context.__n6b86b273ff34fce19d6b804e(brush, side);
					}
					if (chart.agbd().__n2c624232cdd221771294dfbb())
					{
						wall = new PointF[] { corners[4], corners[0], corners[5], corners[1], corners[6], corners[2] };
					}
					else
					{
						wall = new PointF[] { corners[0], corners[4], corners[1], corners[5], corners[2], corners[6] };
					}
					DrawWallGridLines(context, chart.agbd(), wall);
					if (chart.agaw().__n2c624232cdd221771294dfbb())
					{
						wall = new PointF[] { corners[2], corners[3], corners[1], corners[0], corners[5], corners[4] };
					}
					else
					{
						wall = new PointF[] { corners[3], corners[2], corners[0], corners[1], corners[4], corners[5] };
					}
					DrawWallGridLines(context, chart.agaw(), wall);
					if (chart.agbf().__n2c624232cdd221771294dfbb())
					{
						wall = new PointF[] { corners[0], corners[3], corners[1], corners[2], corners[5], corners[6] };
					}
					else
					{
						wall = new PointF[] { corners[3], corners[0], corners[2], corners[1], corners[6], corners[5] };
					}
					DrawWallGridLines(context, chart.agbf(), wall);
					DrawOutline(context, chart, corners, horizontal);
					context.__n5feceb66ffc86f38d952786c(pen, corners[0], corners[4]);
					context.__n5feceb66ffc86f38d952786c(pen, corners[1], corners[5]);
					context.__n5feceb66ffc86f38d952786c(pen, corners[2], corners[6]);
					context.__n5feceb66ffc86f38d952786c(pen, corners[0], corners[1]);
					context.__n5feceb66ffc86f38d952786c(pen, corners[1], corners[2]);
					context.__n5feceb66ffc86f38d952786c(pen, corners[4], corners[5]);
					context.__n5feceb66ffc86f38d952786c(pen, corners[5], corners[6]);
					break;
				}
				case 6:
				case 7:
				{
					PointF[] side = new PointF[] { corners[1], corners[2], corners[6], corners[5] };
					using (Brush brush = BrushFactory.CreateBrush(chart.agbh().hjs(), GetBounds(side)))
					{
						context.__n6b86b273ff34fce19d6b804e(brush, side);
					}
					PointF[] back = new PointF[] { corners[2], corners[3], corners[7], corners[6] };
					using (Brush brush = BrushFactory.CreateBrush(chart.agbh().hjs(), GetBounds(back)))
					{
						context.__n6b86b273ff34fce19d6b804e(brush, back);
					}
					if (chart.agbd().__n2c624232cdd221771294dfbb())
					{
						wall = new PointF[] { corners[7], corners[3], corners[6], corners[2], corners[5], corners[1] };
					}
					else
					{
						wall = new PointF[] { corners[3], corners[7], corners[2], corners[6], corners[1], corners[5] };
					}
					DrawWallGridLines(context, chart.agbd(), wall);
					if (chart.agaw().__n2c624232cdd221771294dfbb())
					{
						wall = new PointF[] { corners[1], corners[0], corners[2], corners[3], corners[6], corners[7] };
					}
					else
					{
						wall = new PointF[] { corners[0], corners[1], corners[3], corners[2], corners[7], corners[6] };
					}
					DrawWallGridLines(context, chart.agaw(), wall);
					if (chart.agbf().__n2c624232cdd221771294dfbb())
					{
						wall = new PointF[] { corners[0], corners[3], corners[1], corners[2], corners[5], corners[6] };
					}
					else
					{
						wall = new PointF[] { corners[3], corners[0], corners[2], corners[1], corners[6], corners[5] };
					}
					DrawWallGridLines(context, chart.agbf(), wall);
					DrawOutline(context, chart, corners, horizontal);
					context.__n5feceb66ffc86f38d952786c(pen, corners[3], corners[7]);
					context.__n5feceb66ffc86f38d952786c(pen, corners[1], corners[5]);
					context.__n5feceb66ffc86f38d952786c(pen, corners[2], corners[6]);
					context.__n5feceb66ffc86f38d952786c(pen, corners[2], corners[3]);
					context.__n5feceb66ffc86f38d952786c(pen, corners[1], corners[2]);
					context.__n5feceb66ffc86f38d952786c(pen, corners[6], corners[7]);
					context.__n5feceb66ffc86f38d952786c(pen, corners[5], corners[6]);
					break;
				}
				}
			}
		}
		// A zero offset, which includes any offset truncated below one pixel, skips the base line.
		int baseOffset = GetBaseOffset(chart.agbd(), horizontal);
		if (baseOffset == 0)
		{
			return;
		}
		// The base line is placed from PageLayout2.GetRotatedCorners, not from the corners built
		// above. Horizontal layouts draw a vertical segment hjx() tall, and vertical ones shift
		// the rotated[2]→rotated[3] edge up.
		PointF[] rotated = PageLayout2.GetRotatedCorners(chart);
		if (horizontal)
		{
			StrokeDrawer.DrawLineSegment(context, rotated[2].X + baseOffset, rotated[2].Y, rotated[2].X + baseOffset, rotated[2].Y - chart.agbh().hjx(), chart.agaw().oqa());
			return;
		}
		StrokeDrawer.DrawLineSegment(context, rotated[2].X, rotated[2].Y - baseOffset, rotated[3].X, rotated[3].Y - baseOffset, chart.agaw().oqa());
	}

	/// <summary>
	/// Strokes with agaz().advn() only when elevation is above zero. It traces the floor face for
	/// each layout: the base quad in vertical mode and face 0-3-7-4 in horizontal mode.
	/// </summary>
	private static void DrawOutline(RenderContext context, ChartModel chart, PointF[] corners, bool horizontal)
	{
		using (Pen pen = StrokeDrawer.CreatePen(chart.agaz().advn()))
		{
			if (chart.__n59e19706d51d39f66711c265() > 0)
			{
				if (!horizontal)
				{
					context.__n5feceb66ffc86f38d952786c(pen, corners[0], corners[1]);
					context.__n5feceb66ffc86f38d952786c(pen, corners[1], corners[2]);
					context.__n5feceb66ffc86f38d952786c(pen, corners[2], corners[3]);
					context.__n5feceb66ffc86f38d952786c(pen, corners[3], corners[0]);
				}
				else
				{
					context.__n5feceb66ffc86f38d952786c(pen, corners[0], corners[3]);
					context.__n5feceb66ffc86f38d952786c(pen, corners[3], corners[7]);
					context.__n5feceb66ffc86f38d952786c(pen, corners[7], corners[4]);
					context.__n5feceb66ffc86f38d952786c(pen, corners[4], corners[0]);
				}
			}
		}
	}

	/// <summary>
	/// Only wall indices 0, 1, 2 and 4 are read. Each gridline is the point wall[0], wall[2] or
	/// wall[4] moved along wall[0]→wall[1] by its offset, drawn as two joined segments.
	/// </summary>
	private static void DrawWallGridLines(RenderContext context, ValueAxis axis, PointF[] wall)
	{
		ChartModel chart = axis.opx();
		AxisScale scale = axis.__n86e50149658661312a9e0b35();
		// When the axis flag is set, maximum, minimum and both units first pass through
		// MathUtil.awzv.
		double maximum = axis.__n3fdba35f04dc8c462986c992() ? MathUtil.awzv(axis.__nb17ef6d19c7a5b1ee83b907c()) : axis.__nb17ef6d19c7a5b1ee83b907c();
		double minimum = axis.__n3fdba35f04dc8c462986c992() ? MathUtil.awzv(axis.__nf5ca38f748a1d6eaf726b8a4()) : axis.__nf5ca38f748a1d6eaf726b8a4();
		double majorUnit = axis.__n3fdba35f04dc8c462986c992() ? MathUtil.awzv(axis.__n8527a891e224136950ff32ca()) : axis.__n8527a891e224136950ff32ca();
		double minorUnit = axis.__n3fdba35f04dc8c462986c992() ? MathUtil.awzv(axis.__n4ec9599fc203d176a301536c()) : axis.__n4ec9599fc203d176a301536c();
		// Date stepping applies only when opy() is 0 and the orientation value is 2. The range
		// then counts units inclusively through CalculateDateDifference + 1; otherwise it is
		// maximum − minimum.
		bool dateScale = (int)axis.opy() == 0 && axis.__n4e07408562bedb8b60ce05c1() == (Orientation3)2;
		double range;
		if (dateScale)
		{
			range = DashPainter.CalculateDateDifference(scale, (int)maximum, (int)minimum, chart.__n7a61b53701befdae0eeeffae()) + 1;
		}
		else
		{
			range = maximum - minimum;
		}
		// Worked example: minimum 0, maximum 100, major unit 25 and a wall edge from x 0 to x 200
		// give stepX = 2, with lines at offsets 25, 50, 75 and 100, i.e. x = 50, 100, 150 and 200.
		double stepX = (wall[1].X - wall[0].X) / range;
		double stepY = (wall[1].Y - wall[0].Y) / range;
		// A positive unit is required because the numeric loop adds majorUnit each pass; zero
		// would never reach maximum.
		if (axis.opr().axbb() && majorUnit > 0d)
		{
			double position;
			if (dateScale)
			{
				position = DashPainter.AddDateUnits(axis.__n86e50149658661312a9e0b35(), axis.__ne629fa6598d732768f7c726b(), (int)majorUnit, (int)minimum, chart.__n7a61b53701befdae0eeeffae());
			}
			else
			{
				// The first line is one unit past the minimum, so none is drawn on the starting
				// edge, while a line exactly at the maximum is drawn.
				position = minimum + majorUnit;
			}
			// rkt only seeds the points; both coordinates of all three are overwritten in the loop
			// before each draw.
			PointF start = ImageFormatResolver.rkt(wall[0]);
			PointF middle = ImageFormatResolver.rkt(wall[2]);
			PointF end = ImageFormatResolver.rkt(wall[4]);
			while (position <= maximum)
			{
				double offset;
				if (dateScale)
				{
					offset = DashPainter.CalculateDateDifference(scale, (int)position, (int)minimum, chart.__n7a61b53701befdae0eeeffae());
				}
				else
				{
					offset = position - minimum;
				}
				start.X = wall[0].X + (float)(stepX * offset);
				start.Y = wall[0].Y + (float)(stepY * offset);
				middle.X = wall[2].X + (float)(stepX * offset);
				middle.Y = wall[2].Y + (float)(stepY * offset);
				end.X = wall[4].X + (float)(stepX * offset);
				end.Y = wall[4].Y + (float)(stepY * offset);
				StrokeDrawer.DrawLine(context, start, middle, axis.opr());
				StrokeDrawer.DrawLine(context, middle, end, axis.opr());
				if (dateScale)
				{
					position = DashPainter.AddDateUnits(axis.__n86e50149658661312a9e0b35(), axis.__ne629fa6598d732768f7c726b(), (int)majorUnit, (int)position, chart.__n7a61b53701befdae0eeeffae());
				}
				else
				{
					position += majorUnit;
				}
			}
		}
		// Minor gridlines repeat the major pass with the minor line style and unit. In date
		// stepping they pass the raw minor unit to AddDateUnits.
		if (axis.__n4a44dc15364204a80fe80e90().axbb() && minorUnit > 0d)
		{
			double position;
			if (dateScale)
			{
				position = DashPainter.AddDateUnits(axis.__n86e50149658661312a9e0b35(), axis.__n9400f1b21cb527d7fa3d3eab(), (int)axis.__n4ec9599fc203d176a301536c(), (int)minimum, chart.__n7a61b53701befdae0eeeffae());
			}
			else
			{
				position = minimum + minorUnit;
			}
			PointF start = ImageFormatResolver.rkt(wall[0]);
			PointF middle = ImageFormatResolver.rkt(wall[2]);
			PointF end = ImageFormatResolver.rkt(wall[4]);
			while (position <= maximum)
			{
				double offset;
				if (dateScale)
				{
					offset = DashPainter.CalculateDateDifference(scale, (int)position, (int)minimum, chart.__n7a61b53701befdae0eeeffae());
				}
				else
				{
					offset = position - minimum;
				}
				start.X = wall[0].X + (float)(stepX * offset);
				start.Y = wall[0].Y + (float)(stepY * offset);
				middle.X = wall[2].X + (float)(stepX * offset);
				middle.Y = wall[2].Y + (float)(stepY * offset);
				end.X = wall[4].X + (float)(stepX * offset);
				end.Y = wall[4].Y + (float)(stepY * offset);
				StrokeDrawer.DrawLine(context, start, middle, axis.__n4a44dc15364204a80fe80e90());
				StrokeDrawer.DrawLine(context, middle, end, axis.__n4a44dc15364204a80fe80e90());
				if (dateScale)
				{
					position = DashPainter.AddDateUnits(axis.__n86e50149658661312a9e0b35(), axis.__n9400f1b21cb527d7fa3d3eab(), (int)axis.__n4ec9599fc203d176a301536c(), (int)position, chart.__n7a61b53701befdae0eeeffae());
				}
				else
				{
					position += minorUnit;
				}
			}
		}
	}

	/// <summary>
	/// Converts the axis base value into a pixel distance from the axis start. It measures from the
	/// minimum normally and from the maximum when the axis flag is set. Example: minimum 0, maximum
	/// 100, base 25 and length 280 give 70.
	/// </summary>
	private static int GetBaseOffset(ValueAxis axis, bool horizontal)
	{
		ChartModel chart = axis.opx();
		double baseValue = axis.__n3fdba35f04dc8c462986c992() ? MathUtil.awzv(axis.__n5f9c4ab08cac7457e9111a30()) : axis.__n5f9c4ab08cac7457e9111a30();
		double maximum = axis.__n3fdba35f04dc8c462986c992() ? MathUtil.awzv(axis.__nb17ef6d19c7a5b1ee83b907c()) : axis.__nb17ef6d19c7a5b1ee83b907c();
		double minimum = axis.__n3fdba35f04dc8c462986c992() ? MathUtil.awzv(axis.__nf5ca38f748a1d6eaf726b8a4()) : axis.__nf5ca38f748a1d6eaf726b8a4();
		if (!axis.__n2c624232cdd221771294dfbb())
		{
			baseValue -= minimum;
		}
		else
		{
			baseValue = maximum - baseValue;
		}
		// The length is hjx() for vertical layouts and hjv() for horizontal ones, matching the
		// direction the base line runs in DrawShape.
		float length = chart.agbh().hjx();
		if (horizontal)
		{
			length = chart.agbh().hjv();
		}
		// The cast truncates toward zero, so fractional offsets lose their fraction and anything
		// under one pixel becomes 0.
		return (int)(baseValue / (maximum - minimum) * length);
	}

	/// <summary>
	/// Two kind values are excluded from both sizing and drawing.
	/// </summary>
	private static bool ShouldSkip(ChartModel chart)
	{
		ElementKind2 kind = chart.__n6b51d431df5d7f141cbececc();
		return kind == (ElementKind2)45 || kind == (ElementKind2)48;
	}

	/// <summary>
	/// Six kind values use the simpler depth formula categoryCount / (seriesCount × primaryRatio):
	/// 4 categories, 1 series and ratio 1.5 give ≈ 2.67.
	/// </summary>
	internal static bool IsTextShape(ChartModel chart)
	{
		ElementKind2 kind = chart.__n6b51d431df5d7f141cbececc();
		switch (kind)
		{
		case (ElementKind2)3:
		case (ElementKind2)17:
		case (ElementKind2)27:
		case (ElementKind2)34:
		case (ElementKind2)43:
		case (ElementKind2)56:
			return true;
		default:
			return false;
		}
	}

	/// <summary>
	/// Scans every point for its extremes and truncates each field to a whole number. The width
	/// comes from the float difference: X values 32.9 and 367.1 give X 32 and width 334.
	/// </summary>
	private static RectangleF GetBounds(PointF[] points)
	{
		// The minimums start at int.MaxValue and the maximums at 0, so the first point sets the
		// minimums.
		float minY = int.MaxValue;
		float maxY = 0f;
		float minX = int.MaxValue;
		float maxX = 0f;
		for (int index = 0; index < points.Length; index++)
		{
			PointF point = points[index];
			if (point.X < minX)
			{
				minX = point.X;
			}
			if (point.X > maxX)
			{
				maxX = point.X;
			}
			if (point.Y < minY)
			{
				minY = point.Y;
			}
			if (point.Y > maxY)
			{
				maxY = point.Y;
			}
		}
		return new RectangleF((int)minX, (int)minY, (int)(maxX - minX), (int)(maxY - minY));
	}
}
