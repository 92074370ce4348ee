/*
 * Sizes a 3D chart's block to fit a rectangle, then draws that block's faces, base outline and
 * axis grid lines. LayoutChartShape turns series and slot counts, three percentage settings and
 * two angles into a ratio num7. It fits two candidate sizes into A_1 and stores the results, plus
 * a position, on the BlockStyle returned by aghk(). DrawChartShape reads that same aghk() object
 * back and builds eight box corners for one of the 45-degree octants of the rotation angle. It
 * then fills and outlines faces and has DrawAxisGridLines step ticks along edges chosen per axis.
 * Both methods skip Pie3D charts, and each uses its bool argument to choose between two sets of
 * formulas or faces.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;

internal struct ChartShapeLayout
{
	/// <summary>
	/// Writes its results into A_0 through agen, __nd4735e3a265e16eee03f5971, ages, ageo and ageq
	/// on aghk(); nothing is returned. DrawChartShape takes its sizes and centre from this same
	/// aghk() object.
	/// </summary>
	internal static void LayoutChartShape(ChartModel2 A_0, Rectangle A_1, bool A_2)
	{
		// Pie3D and Pie3DExploded leave the BlockStyle untouched.
		if (IsPie3DChart(A_0))
		{
			return;
		}
		ChartType_Chart chartType = A_0.__n4a44dc15364204a80fe80e90();
		// The three percentage settings become fractions (150 becomes 1.5) and feed only the num7
		// ratio below.
		double num = A_0.__n535fa30d7e25dd8a49f15367() / 100.0;
		double num2 = A_0.__nc2356069e9d1e79ca9243781() / 100.0;
		double num3 = A_0.__nb7a56873cd771f2c446d369b() / 100.0;
		int num4 = 0;
		// num5 from avmb() is the base for the slot count num4; num6 is the number of entries in
		// aghe().
		int num5 = A_0.aghe().avmb();
		int num6 = A_0.aghe().Count;
		// Stacked types place every series in one slot, so num6 drops to 1 and only num4 changes
		// num7.
		bool flag = IsStackedChartType(chartType);
		if (flag)
		{
			num6 = 1;
		}
		// On a non-date axis num4 is num5, or num5 - 1 for Area3D/Line3D types when neither flag
		// is set. In that case 0 is lifted to 1.
		if (A_0.__n6b51d431df5d7f141cbececc().__n4e07408562bedb8b60ce05c1() != AxisPosition.Date)
		{
			if (!IsArea3DOrLine3DType(chartType) || A_0.__n6b51d431df5d7f141cbececc().__n5feceb66ffc86f38d952786c() || A_0.__n624b60c58c9d8bfb6ff1886c())
			{
				num4 = num5;
			}
			else
			{
				num4 = num5 - 1;
				if (num4 == 0)
				{
					num4 = 1;
				}
			}
		}
		else if (!IsArea3DOrLine3DType(chartType) || A_0.__n6b51d431df5d7f141cbececc().__n5feceb66ffc86f38d952786c() || A_0.__n624b60c58c9d8bfb6ff1886c())
		{
			// On a date axis the count comes from AxisLabelLayout.paf over the axis range and the
			// two bounds, plus one, so a paf result of 6 gives 7.
			num4 = AxisLabelLayout.paf(A_0.__n6b51d431df5d7f141cbececc().__n4523540f1504cd17100c4835(), (int)A_0.__n6b51d431df5d7f141cbececc().__nb17ef6d19c7a5b1ee83b907c(), (int)A_0.__n6b51d431df5d7f141cbececc().__nf5ca38f748a1d6eaf726b8a4(), A_0.__n9f14025af0065b30e47e23eb()) + 1;
		}
		else
		{
			// Area3D/Line3D without either flag use the paf count as is, again lifting 0 to 1.
			num4 = AxisLabelLayout.paf(A_0.__n6b51d431df5d7f141cbececc().__n4523540f1504cd17100c4835(), (int)A_0.__n6b51d431df5d7f141cbececc().__nb17ef6d19c7a5b1ee83b907c(), (int)A_0.__n6b51d431df5d7f141cbececc().__nf5ca38f748a1d6eaf726b8a4(), A_0.__n9f14025af0065b30e47e23eb());
			if (num4 == 0)
			{
				num4 = 1;
			}
		}
		double num7 = 0.0;
		// For the types in IsColumnFamily3DChart, num7 is num4 / (num6 * num): 4 slots, 3 series
		// and 150% give 4 / 4.5 ≈ 0.89.
		if (IsColumnFamily3DChart(A_0))
		{
			num7 = num4 / (num6 * num);
		}
		else
		{
			// Other types use num4 * (num6 + num3) / (num + num2 * num). With num4 = 4, num6 = 2,
			// num3 = 0.5, num = 1.5 and num2 = 1.0 this is 10 / 3 ≈ 3.33.
			num7 = num4 * (num6 + num3) / (num + num2 * num);
		}
		// num8 is the absolute sine of this angle in degrees, so -15 and 15 give the same value.
		double num8 = Math.Abs(Math.Sin(A_0.__n5f9c4ab08cac7457e9111a30() * Math.PI / 180.0));
		// The rotation angle is folded into 0..45: 60 becomes 30, 100 becomes 10. num10 is the
		// sine of the folded value.
		int num9 = A_0.__n785f3ec7eb32f30b90cd0fcf() % 90;
		if (num9 >= 45)
		{
			num9 = 90 - num9;
		}
		double num10 = Math.Sin(num9 * Math.PI / 180.0);
		// num11 is the 45-degree octant for angles 0 to 360, with exactly 360 giving 8. Octants 0,
		// 3, 4, 7 and 8 share one formula set, and 1, 2, 5 and 6 share the other.
		int num11 = A_0.__n785f3ec7eb32f30b90cd0fcf() / 45;
		// A single series of a plain Column3D-style type, not stacked or bar, is shrunk to 0.67 in
		// both branches below.
		bool singleShapeColumn = A_0.aghe().Count == 1 && (chartType == ChartType_Chart.Column3D || chartType == ChartType_Chart.ConicalColumn3D || chartType == ChartType_Chart.CylindricalColumn3D || chartType == ChartType_Chart.PyramidColumn3D);
		BlockStyle style;
		float size;
		if (!A_0.__n59e19706d51d39f66711c265())
		{
			// num12 is a percentage fraction that scales the fit; in the single-column case it
			// loses about a third.
			double num12 = A_0.__n670671cd97404156226e5079() / 100.0;
			if (singleShapeColumn)
			{
				num12 *= 0.67f;
			}
			double num13 = 0.0;
			double num14 = 0.0;
			double num15 = 0.0;
			double num16 = 0.0;
			// num13 is derived from A_1.Width and num14 from A_1.Height. Example: 400x300, A_2
			// false, num7 = 2, num12 = 1, num10 = sin 20° ≈ 0.342, num8 = sin 15° ≈ 0.259. This
			// gives num13 = 400 / 1.171 ≈ 341.6 and num14 = 300 / 1.129 ≈ 265.6.
			switch (num11)
			{
			case 0:
			case 3:
			case 4:
			case 7:
			case 8:
				if (A_2)
				{
					num13 = A_1.Width / (1.0 + num10 / num7 / num12);
					num14 = A_1.Height * num12 / (1.0 + num8 / num7);
				}
				else
				{
					num13 = A_1.Width / (1.0 + num10 / num7);
					num14 = A_1.Height / (num12 + num8 / num7);
				}
				break;
			// In these octants num7 sits on the other side of the division, and A_2 does not
			// change the formulas.
			case 1:
			case 2:
			case 5:
			case 6:
				num13 = A_1.Width / (1.0 / num7 + num10);
				num14 = A_1.Height / (num8 + num12);
				break;
			}
			// num15 and num16 are the scaled partners of num13 and num14: divided by num12 when
			// A_2 is set, multiplied otherwise.
			if (A_2)
			{
				num15 = num13 / num12;
				num16 = num14 / num12;
			}
			else
			{
				num15 = num13 * num12;
				num16 = num14 * num12;
			}
			// The pair with the smaller partner is kept so the block fits both limits. In the
			// example, num15 = 341.6 is not below num16 = 265.6, so 265.6 goes to both agen and
			// __nd4735e3a265e16eee03f5971.
			if (num15 < num16)
			{
				A_0.aghk().agen((float)num13);
				A_0.aghk().__nd4735e3a265e16eee03f5971((float)num15);
			}
			else
			{
				A_0.aghk().agen((float)num14);
				A_0.aghk().__nd4735e3a265e16eee03f5971((float)num16);
			}
			style = A_0.aghk();
			// The value for ages is read back from the same object, aget() when A_2 is set or
			// ager() otherwise, then divided by num7.
			size = A_2 ? (float)(A_0.aghk().aget() / num7) : (float)(A_0.aghk().ager() / num7);
		}
		else
		{
			// This branch fits using A_1's aspect ratio instead of num12 and applies the
			// single-column shrink afterwards through num17.
			float num17 = 1f;
			if (singleShapeColumn)
			{
				num17 = 0.67f;
			}
			double num18 = 0.0;
			double num19 = 0.0;
			switch (num11)
			{
			case 0:
			case 3:
			case 4:
			case 7:
			case 8:
				if (A_2)
				{
					num18 = A_1.Width * A_1.Width / (A_1.Height * num10 / num7 + A_1.Width);
					num19 = A_1.Width / (1.0 + num8 / num7);
				}
				else
				{
					num18 = A_1.Width / (1.0 + num10 / num7);
					num19 = A_1.Height * A_1.Width / (A_1.Width * num8 / num7 + A_1.Height);
				}
				break;
			case 1:
			case 2:
			case 5:
			case 6:
				num18 = A_1.Width / (1.0 / num7 + num10);
				num19 = A_1.Height * A_1.Width / (A_1.Width * num8 + A_1.Height);
				break;
			}
			// Both candidates are scaled by Height/Width before comparing; at 400x300, 320 becomes
			// 240. As above, the pair with the smaller result is kept.
			double num20 = num18 * A_1.Height / A_1.Width;
			double num21 = num19 * A_1.Height / A_1.Width;
			if (num20 < num21)
			{
				A_0.aghk().agen((float)num18);
				A_0.aghk().__nd4735e3a265e16eee03f5971((float)num20);
			}
			else
			{
				A_0.aghk().agen((float)num19);
				A_0.aghk().__nd4735e3a265e16eee03f5971((float)num21);
			}
			// Multiplies the value read back from aget() by num17 after the fit, so the 0.67
			// shrink touches only that one value.
			A_0.aghk().__nd4735e3a265e16eee03f5971((float)(A_0.aghk().aget() * num17));
			style = A_0.aghk();
			size = A_2 ? (float)(A_0.aghk().aget() / num7) : (float)(A_0.aghk().ager() / num7);
		}
		style.ages(size);
		// Centres horizontally in A_1. The ageq argument is the bottom of a vertically centred
		// box: Y = 0, Height = 100 and aget() = 60 give 100 - 20 = 80.
		A_0.aghk().ageo(A_1.X + (A_1.Width - A_0.aghk().ager()) / 2f);
		A_0.aghk().ageq(A_1.Y + A_1.Height - (A_1.Height - A_0.aghk().aget()) / 2f);
	}

	/// <summary>
	/// Matches sixteen stacked and 100% stacked 3D bar, column, cone, cylinder and pyramid types,
	/// which LayoutChartShape counts as one series slot.
	/// </summary>
	private static bool IsStackedChartType(ChartType_Chart A_0)
	{
		switch (A_0)
		{
		case ChartType_Chart.Bar3DStacked:
		case ChartType_Chart.Bar3D100PercentStacked:
		case ChartType_Chart.Column3DStacked:
		case ChartType_Chart.Column3D100PercentStacked:
		case ChartType_Chart.ConeStacked:
		case ChartType_Chart.Cone100PercentStacked:
		case ChartType_Chart.ConicalBarStacked:
		case ChartType_Chart.ConicalBar100PercentStacked:
		case ChartType_Chart.CylinderStacked:
		case ChartType_Chart.Cylinder100PercentStacked:
		case ChartType_Chart.CylindricalBarStacked:
		case ChartType_Chart.CylindricalBar100PercentStacked:
		case ChartType_Chart.PyramidStacked:
		case ChartType_Chart.Pyramid100PercentStacked:
		case ChartType_Chart.PyramidBarStacked:
		case ChartType_Chart.PyramidBar100PercentStacked:
			return true;
		default:
			return false;
		}
	}

	/// <summary>
	/// Matches Area3D in three forms plus Line3D; for these LayoutChartShape may count one slot
	/// fewer.
	/// </summary>
	private static bool IsArea3DOrLine3DType(ChartType_Chart A_0)
	{
		switch (A_0)
		{
		case ChartType_Chart.Area3D:
		case ChartType_Chart.Area3DStacked:
		case ChartType_Chart.Area3D100PercentStacked:
		case ChartType_Chart.Line3D:
			return true;
		default:
			return false;
		}
	}

	/// <summary>
	/// Builds the box corners around ageq() as X and agep() as Y from aghk(), fills two or three
	/// faces, draws grid lines and the base outline, then may add one offset line. Nothing is drawn
	/// for Pie3D charts or when aghf().atin() is true.
	/// </summary>
	internal static void DrawChartShape(RenderContext2 A_0, ChartModel2 A_1, bool A_2)
	{
		if (IsPie3DChart(A_1) || A_1.aghf().atin())
		{
			return;
		}
		float x = (float)A_1.aghk().ageq();
		float y = (float)A_1.aghk().agep();
		PointF center = new PointF(x, y);
		// Folds the angle and picks the octant exactly as LayoutChartShape does.
		int num = A_1.__n785f3ec7eb32f30b90cd0fcf() % 90;
		if (num >= 45)
		{
			num = 90 - num;
		}
		int num2 = A_1.__n785f3ec7eb32f30b90cd0fcf() / 45;
		float num3;
		float num4;
		// ager() and ages() swap roles in octants 1, 2, 5 and 6, as LayoutChartShape swaps its
		// formula sets.
		switch (num2)
		{
		case 0:
		case 3:
		case 4:
		case 7:
		case 8:
			num3 = (float)A_1.aghk().ager();
			num4 = (float)A_1.aghk().ages();
			break;
		default:
			num3 = (float)A_1.aghk().ages();
			num4 = (float)A_1.aghk().ager();
			break;
		}
		// num5 is the horizontal and num6 the vertical offset num4 gets from the two angles; num4
		// = 100 with a folded angle of 30° gives num5 = 50.
		float num5 = num4 * (float)Math.Sin(num * Math.PI / 180.0);
		float num6 = num4 * (float)Math.Sin(A_1.__n5f9c4ab08cac7457e9111a30() * Math.PI / 180.0);
		// Points 0-3 form the base quadrilateral. Each octant orders them differently, but every
		// case spans num3 + num5 across and num6 vertically, centred on center.
		PointF[] array = new PointF[8];
		switch (num2)
		{
		case 0:
		case 8:
			// Example: center (200,150), num3 = 100, num5 = 50, num6 = 40 gives (125,170),
			// (225,170), (275,130) and (175,130).
			array[0].X = center.X - (num3 + num5) / 2f;
			array[1].X = array[0].X + num3;
			array[2].X = array[1].X + num5;
			array[3].X = array[0].X + num5;
			array[0].Y = center.Y + num6 / 2f;
			array[1].Y = array[0].Y;
			array[2].Y = array[1].Y - num6;
			array[3].Y = array[2].Y;
			break;
		case 1:
			array[0].X = center.X - (num3 + num5) / 2f;
			array[1].X = array[0].X + num5;
			array[2].X = array[1].X + num3;
			array[3].X = array[0].X + num3;
			array[0].Y = center.Y - num6 / 2f;
			array[1].Y = array[0].Y + num6;
			array[2].Y = array[1].Y;
			array[3].Y = array[0].Y;
			break;
		case 2:
			array[1].X = center.X - (num3 + num5) / 2f;
			array[0].X = array[1].X + num5;
			array[2].X = array[1].X + num3;
			array[3].X = array[0].X + num3;
			array[0].Y = center.Y - num6 / 2f;
			array[1].Y = array[0].Y + num6;
			array[2].Y = array[1].Y;
			array[3].Y = array[0].Y;
			break;
		case 3:
			array[1].X = center.X - (num3 + num5) / 2f;
			array[0].X = array[1].X + num3;
			array[2].X = array[1].X + num5;
			array[3].X = array[2].X + num3;
			array[0].Y = center.Y - num6 / 2f;
			array[1].Y = array[0].Y;
			array[2].Y = array[1].Y + num6;
			array[3].Y = array[2].Y;
			break;
		case 4:
			array[0].X = center.X + (num3 + num5) / 2f;
			array[1].X = array[0].X - num3;
			array[2].X = array[1].X - num5;
			array[3].X = array[2].X + num3;
			array[0].Y = center.Y - num6 / 2f;
			array[1].Y = array[0].Y;
			array[2].Y = array[1].Y + num6;
			array[3].Y = array[2].Y;
			break;
		case 5:
			array[0].X = center.X + (num3 + num5) / 2f;
			array[1].X = array[0].X - num5;
			array[2].X = array[1].X - num3;
			array[3].X = array[0].X - num3;
			array[0].Y = center.Y + num6 / 2f;
			array[1].Y = array[0].Y - num6;
			array[2].Y = array[1].Y;
			array[3].Y = array[0].Y;
			break;
		case 6:
			array[1].X = center.X + (num3 + num5) / 2f;
			array[0].X = array[1].X - num5;
			array[2].X = array[1].X - num3;
			array[3].X = array[0].X - num3;
			array[0].Y = center.Y + num6 / 2f;
			array[1].Y = array[0].Y - num6;
			array[2].Y = array[1].Y;
			array[3].Y = array[0].Y;
			break;
		case 7:
			array[1].X = center.X + (num3 + num5) / 2f;
			array[0].X = array[1].X - num3;
			array[2].X = array[1].X - num5;
			array[3].X = array[2].X - num3;
			array[0].Y = center.Y + num6 / 2f;
			array[1].Y = array[0].Y;
			array[2].Y = array[1].Y - num6;
			array[3].Y = array[2].Y;
			break;
		}
		// Points 4-7 sit directly above 0-3, raised by aget(); Y is subtracted because screen Y
		// grows downward.
		array[4].X = array[0].X;
		array[5].X = array[1].X;
		array[6].X = array[2].X;
		array[7].X = array[3].X;
		array[4].Y = array[0].Y - (float)A_1.aghk().aget();
		array[5].Y = array[1].Y - (float)A_1.aghk().aget();
		array[6].Y = array[2].Y - (float)A_1.aghk().aget();
		array[7].Y = array[3].Y - (float)A_1.aghk().aget();
		// array2 is refilled by SetEdgePoints before each DrawAxisGridLines call.
		PointF[] array2 = new PointF[6];
		// 0.7 is passed with every face fill except the aghm().agem() ones.
		float num7 = 0.7f;
		if (!A_2)
		{
			// The base face 0-3 is filled only when the angle is positive.
			if (A_1.__n5f9c4ab08cac7457e9111a30() > 0)
			{
				GraphicsPath graphicsPath = new GraphicsPath();
				graphicsPath.AddPolygon(new PointF[4] { array[0], array[1], array[2], array[3] });
				A_1.__nef2d127de37b942baad06145().avmn().__n5feceb66ffc86f38d952786c(graphicsPath, num7);
			}
			// Each octant group fills two wall faces and sets edge points for aghg(),
			// __n6b51d431df5d7f141cbececc() and aghi(). When an axis's
			// __n2c624232cdd221771294dfbb() is true, every pair is swapped, so ticks are measured
			// from the other end.
			switch (num2)
			{
			case 0:
			case 1:
			case 8:
			{
				GraphicsPath graphicsPath2 = new GraphicsPath();
				graphicsPath2.AddPolygon(new PointF[4] { array[0], array[3], array[7], array[4] });
				A_1.aghl().agem().__n5feceb66ffc86f38d952786c(graphicsPath2, num7);
				GraphicsPath graphicsPath3 = new GraphicsPath();
				graphicsPath3.AddPolygon(new PointF[4] { array[2], array[3], array[7], array[6] });
				A_1.aghm().agem().__n5feceb66ffc86f38d952786c(graphicsPath3);
				// In octants 0, 1 and 8 the base outline and agel() face outlines are drawn before
				// the grid lines; the other cases draw them after.
				DrawBaseOutline(A_0, A_1, array, A_2);
				A_1.aghm().agel().__n5feceb66ffc86f38d952786c(graphicsPath3);
				A_1.aghl().agel().__n5feceb66ffc86f38d952786c(graphicsPath2);
				if (A_1.aghg().__n2c624232cdd221771294dfbb())
				{
					SetEdgePoints(array2, array[4], array[0], array[7], array[3], array[6], array[2]);
				}
				else
				{
					SetEdgePoints(array2, array[0], array[4], array[3], array[7], array[2], array[6]);
				}
				DrawAxisGridLines(A_0, A_1.aghg(), array2);
				if (A_1.__n6b51d431df5d7f141cbececc().__n2c624232cdd221771294dfbb())
				{
					SetEdgePoints(array2, array[1], array[0], array[2], array[3], array[6], array[7]);
				}
				else
				{
					SetEdgePoints(array2, array[0], array[1], array[3], array[2], array[7], array[6]);
				}
				DrawAxisGridLines(A_0, A_1.__n6b51d431df5d7f141cbececc(), array2);
				if (A_1.aghi().__n2c624232cdd221771294dfbb())
				{
					SetEdgePoints(array2, array[2], array[1], array[3], array[0], array[7], array[4]);
				}
				else
				{
					SetEdgePoints(array2, array[1], array[2], array[0], array[3], array[4], array[7]);
				}
				DrawAxisGridLines(A_0, A_1.aghi(), array2);
				break;
			}
			case 2:
			case 3:
			{
				GraphicsPath graphicsPath2 = new GraphicsPath();
				graphicsPath2.AddPolygon(new PointF[4] { array[0], array[3], array[7], array[4] });
				A_1.aghl().agem().__n5feceb66ffc86f38d952786c(graphicsPath2, num7);
				GraphicsPath graphicsPath3 = new GraphicsPath();
				graphicsPath3.AddPolygon(new PointF[4] { array[0], array[1], array[5], array[4] });
				A_1.aghm().agem().__n5feceb66ffc86f38d952786c(graphicsPath3);
				if (A_1.aghg().__n2c624232cdd221771294dfbb())
				{
					SetEdgePoints(array2, array[5], array[1], array[4], array[0], array[7], array[3]);
				}
				else
				{
					SetEdgePoints(array2, array[1], array[5], array[0], array[4], array[3], array[7]);
				}
				DrawAxisGridLines(A_0, A_1.aghg(), array2);
				if (A_1.__n6b51d431df5d7f141cbececc().__n2c624232cdd221771294dfbb())
				{
					SetEdgePoints(array2, array[2], array[3], array[1], array[0], array[5], array[4]);
				}
				else
				{
					SetEdgePoints(array2, array[3], array[2], array[0], array[1], array[4], array[5]);
				}
				DrawAxisGridLines(A_0, A_1.__n6b51d431df5d7f141cbececc(), array2);
				if (A_1.aghi().__n2c624232cdd221771294dfbb())
				{
					SetEdgePoints(array2, array[2], array[1], array[3], array[0], array[7], array[4]);
				}
				else
				{
					SetEdgePoints(array2, array[1], array[2], array[0], array[3], array[4], array[7]);
				}
				DrawAxisGridLines(A_0, A_1.aghi(), array2);
				DrawBaseOutline(A_0, A_1, array, A_2);
				A_1.aghm().agel().__n5feceb66ffc86f38d952786c(graphicsPath3);
				A_1.aghl().agel().__n5feceb66ffc86f38d952786c(graphicsPath2);
				break;
			}
			case 4:
			case 5:
			{
				GraphicsPath graphicsPath3 = new GraphicsPath();
				graphicsPath3.AddPolygon(new PointF[4] { array[0], array[1], array[5], array[4] });
				A_1.aghm().agem().__n5feceb66ffc86f38d952786c(graphicsPath3);
				GraphicsPath graphicsPath2 = new GraphicsPath();
				graphicsPath2.AddPolygon(new PointF[4] { array[1], array[2], array[6], array[5] });
				A_1.aghl().agem().__n5feceb66ffc86f38d952786c(graphicsPath2, num7);
				if (A_1.aghg().__n2c624232cdd221771294dfbb())
				{
					SetEdgePoints(array2, array[4], array[0], array[5], array[1], array[6], array[2]);
				}
				else
				{
					SetEdgePoints(array2, array[0], array[4], array[1], array[5], array[2], array[6]);
				}
				DrawAxisGridLines(A_0, A_1.aghg(), array2);
				if (A_1.__n6b51d431df5d7f141cbececc().__n2c624232cdd221771294dfbb())
				{
					SetEdgePoints(array2, array[2], array[3], array[1], array[0], array[5], array[4]);
				}
				else
				{
					SetEdgePoints(array2, array[3], array[2], array[0], array[1], array[4], array[5]);
				}
				DrawAxisGridLines(A_0, A_1.__n6b51d431df5d7f141cbececc(), array2);
				if (A_1.aghi().__n2c624232cdd221771294dfbb())
				{
					SetEdgePoints(array2, array[0], array[3], array[1], array[2], array[5], array[6]);
				}
				else
				{
					SetEdgePoints(array2, array[3], array[0], array[2], array[1], array[6], array[5]);
				}
				DrawAxisGridLines(A_0, A_1.aghi(), array2);
				DrawBaseOutline(A_0, A_1, array, A_2);
				A_1.aghm().agel().__n5feceb66ffc86f38d952786c(graphicsPath3);
				A_1.aghl().agel().__n5feceb66ffc86f38d952786c(graphicsPath2);
				break;
			}
			case 6:
			case 7:
			{
				GraphicsPath graphicsPath2 = new GraphicsPath();
				graphicsPath2.AddPolygon(new PointF[4] { array[1], array[2], array[6], array[5] });
				A_1.aghl().agem().__n5feceb66ffc86f38d952786c(graphicsPath2, num7);
				GraphicsPath graphicsPath3 = new GraphicsPath();
				graphicsPath3.AddPolygon(new PointF[4] { array[2], array[3], array[7], array[6] });
				A_1.aghm().agem().__n5feceb66ffc86f38d952786c(graphicsPath3);
				if (A_1.aghg().__n2c624232cdd221771294dfbb())
				{
					SetEdgePoints(array2, array[7], array[3], array[6], array[2], array[5], array[1]);
				}
				else
				{
					SetEdgePoints(array2, array[3], array[7], array[2], array[6], array[1], array[5]);
				}
				DrawAxisGridLines(A_0, A_1.aghg(), array2);
				if (A_1.__n6b51d431df5d7f141cbececc().__n2c624232cdd221771294dfbb())
				{
					SetEdgePoints(array2, array[1], array[0], array[2], array[3], array[6], array[7]);
				}
				else
				{
					SetEdgePoints(array2, array[0], array[1], array[3], array[2], array[7], array[6]);
				}
				DrawAxisGridLines(A_0, A_1.__n6b51d431df5d7f141cbececc(), array2);
				if (A_1.aghi().__n2c624232cdd221771294dfbb())
				{
					SetEdgePoints(array2, array[0], array[3], array[1], array[2], array[5], array[6]);
				}
				else
				{
					SetEdgePoints(array2, array[3], array[0], array[2], array[1], array[6], array[5]);
				}
				DrawAxisGridLines(A_0, A_1.aghi(), array2);
				DrawBaseOutline(A_0, A_1, array, A_2);
				A_1.aghm().agel().__n5feceb66ffc86f38d952786c(graphicsPath3);
				A_1.aghl().agel().__n5feceb66ffc86f38d952786c(graphicsPath2);
				break;
			}
			}
		}
		else
		{
			// With A_2 set the faces are fixed whatever the octant. Face 0-3-7-4 goes to avmn()
			// when the angle is zero or more, the base to aghl() and face 2-3-7-6 to aghm(). Only
			// aghg() and __n6b51d431df5d7f141cbececc() get grid lines.
			if (A_1.__n5f9c4ab08cac7457e9111a30() >= 0)
			{
				GraphicsPath graphicsPath4 = new GraphicsPath();
				graphicsPath4.AddPolygon(new PointF[4] { array[0], array[3], array[7], array[4] });
				A_1.__nef2d127de37b942baad06145().avmn().__n5feceb66ffc86f38d952786c(graphicsPath4, num7);
			}
			GraphicsPath graphicsPath5 = new GraphicsPath();
			graphicsPath5.AddPolygon(new PointF[4] { array[0], array[1], array[2], array[3] });
			A_1.aghl().agem().__n5feceb66ffc86f38d952786c(graphicsPath5, num7);
			GraphicsPath graphicsPath6 = new GraphicsPath();
			graphicsPath6.AddPolygon(new PointF[4] { array[2], array[3], array[7], array[6] });
			A_1.aghm().agem().__n5feceb66ffc86f38d952786c(graphicsPath6);
			if (A_1.aghg().__n2c624232cdd221771294dfbb())
			{
				SetEdgePoints(array2, array[1], array[0], array[2], array[3], array[6], array[7]);
			}
			else
			{
				SetEdgePoints(array2, array[0], array[1], array[3], array[2], array[7], array[6]);
			}
			DrawAxisGridLines(A_0, A_1.aghg(), array2);
			if (A_1.__n6b51d431df5d7f141cbececc().__n2c624232cdd221771294dfbb())
			{
				SetEdgePoints(array2, array[4], array[0], array[7], array[3], array[6], array[2]);
			}
			else
			{
				SetEdgePoints(array2, array[0], array[4], array[3], array[7], array[2], array[6]);
			}
			DrawAxisGridLines(A_0, A_1.__n6b51d431df5d7f141cbececc(), array2);
			DrawBaseOutline(A_0, A_1, array, A_2);
			A_1.aghm().agel().__n5feceb66ffc86f38d952786c(graphicsPath6);
			A_1.aghl().agel().__n5feceb66ffc86f38d952786c(graphicsPath5);
		}
		// A zero offset from GetAxisOffset means no extra line. Otherwise the line is drawn on
		// __n6b51d431df5d7f141cbececc().ahxy(), relative to corner 2 of
		// ChartLayoutEngine.GetCornerPoints.
		float num8 = GetAxisOffset(A_1.aghg(), A_2);
		if (num8 == 0f)
		{
			return;
		}
		PointF[] array3 = ChartLayoutEngine.GetCornerPoints(A_1);
		if (A_2)
		{
			// With A_2 the line is vertical, shifted right by the offset and aget() tall;
			// otherwise it runs from corner 2 to corner 3, raised by the offset.
			A_1.__n6b51d431df5d7f141cbececc().ahxy().__n5feceb66ffc86f38d952786c(array3[2].X + num8, array3[2].Y, array3[2].X + num8, array3[2].Y - A_1.aghk().aget());
		}
		else
		{
			A_1.__n6b51d431df5d7f141cbececc().ahxy().__n5feceb66ffc86f38d952786c(array3[2].X, array3[2].Y - num8, array3[3].X, array3[3].Y - num8);
		}
	}

	/// <summary>
	/// Overwrites the six slots of A_0 in argument order, so the caller's array is reused.
	/// </summary>
	private static void SetEdgePoints(PointF[] A_0, PointF A_1, PointF A_2, PointF A_3, PointF A_4, PointF A_5, PointF A_6)
	{
		A_0[0] = A_1;
		A_0[1] = A_2;
		A_0[2] = A_3;
		A_0[3] = A_4;
		A_0[4] = A_5;
		A_0[5] = A_6;
	}

	/// <summary>
	/// Places value __n4b227777d4dd1fc61c6f884f between num3, where DrawAxisGridLines starts, and
	/// num2, where it stops. Returns that fraction of aget(), or of ager() when A_1 is set. All
	/// three values go through ahxv when __ne7f6c011776e8db7cd330b54() is true.
	/// </summary>
	private static float GetAxisOffset(AxisScale A_0, bool A_1)
	{
		ChartModel2 chartModel = A_0.ahxw();
		double num = A_0.__ne7f6c011776e8db7cd330b54() ? A_0.ahxv(A_0.__n4b227777d4dd1fc61c6f884f()) : A_0.__n4b227777d4dd1fc61c6f884f();
		double num2 = A_0.__ne7f6c011776e8db7cd330b54() ? A_0.ahxv(A_0.__nb17ef6d19c7a5b1ee83b907c()) : A_0.__nb17ef6d19c7a5b1ee83b907c();
		double num3 = A_0.__ne7f6c011776e8db7cd330b54() ? A_0.ahxv(A_0.__nf5ca38f748a1d6eaf726b8a4()) : A_0.__nf5ca38f748a1d6eaf726b8a4();
		// When the flag is true the distance is taken from num2. Bounds 0..100, value 25 and
		// aget() = 200 give 25 / 100 * 200 = 50, or 150 with the flag.
		if (A_0.__n2c624232cdd221771294dfbb())
		{
			num = num2 - num;
		}
		else
		{
			num -= num3;
		}
		float num4 = (float)chartModel.aghk().aget();
		if (A_1)
		{
			num4 = (float)chartModel.aghk().ager();
		}
		return (float)(num / (num2 - num3) * num4);
	}

	/// <summary>
	/// Outlines the base 0-1-2-3 through avmm(), or face 0-3-7-4 when A_3 is set; nothing is drawn
	/// when the angle is zero or negative.
	/// </summary>
	private static void DrawBaseOutline(RenderContext2 A_0, ChartModel2 A_1, PointF[] A_2, bool A_3)
	{
		if (A_1.__n5f9c4ab08cac7457e9111a30() <= 0)
		{
			return;
		}
		GraphicsPath graphicsPath = new GraphicsPath();
		if (!A_3)
		{
			graphicsPath.AddLine(A_2[0], A_2[1]);
			graphicsPath.AddLine(A_2[1], A_2[2]);
			graphicsPath.AddLine(A_2[2], A_2[3]);
			graphicsPath.AddLine(A_2[3], A_2[0]);
		}
		else
		{
			graphicsPath.AddLine(A_2[0], A_2[3]);
			graphicsPath.AddLine(A_2[3], A_2[7]);
			graphicsPath.AddLine(A_2[7], A_2[4]);
			graphicsPath.AddLine(A_2[4], A_2[0]);
		}
		A_1.__nef2d127de37b942baad06145().avmm().__n5feceb66ffc86f38d952786c(graphicsPath);
	}

	/// <summary>
	/// True only when ahxx() is 0 and the position is AxisPosition.Date; otherwise grid positions
	/// are linear in the value.
	/// </summary>
	private static bool IsDateAxis(AxisScale A_0)
	{
		return (int)A_0.ahxx() == 0 && A_0.__n4e07408562bedb8b60ce05c1() == AxisPosition.Date;
	}

	/// <summary>
	/// Draws each tick as two segments, from the A_2[0] side to the A_2[2] side and on to the
	/// A_2[4] side, all shifted along the A_2[0]→A_2[1] edge. Only indices 0, 1, 2 and 4 are read.
	/// </summary>
	private static void DrawAxisGridLines(RenderContext2 A_0, AxisScale A_1, PointF[] A_2)
	{
		ChartModel2 chartModel = A_1.ahxw();
		SeriesRange range = A_1.__n4523540f1504cd17100c4835();
		// num is where both loops stop and num2 where they start; num3 is the step for ahxz()
		// lines and num4 the step for ahya() lines. Each value goes through ahxv when
		// __ne7f6c011776e8db7cd330b54() is true.
		double num = A_1.__ne7f6c011776e8db7cd330b54() ? A_1.ahxv(A_1.__nb17ef6d19c7a5b1ee83b907c()) : A_1.__nb17ef6d19c7a5b1ee83b907c();
		double num2 = A_1.__ne7f6c011776e8db7cd330b54() ? A_1.ahxv(A_1.__nf5ca38f748a1d6eaf726b8a4()) : A_1.__nf5ca38f748a1d6eaf726b8a4();
		double num3 = A_1.__ne7f6c011776e8db7cd330b54() ? A_1.ahxv(A_1.__n8527a891e224136950ff32ca()) : A_1.__n8527a891e224136950ff32ca();
		double num4 = A_1.__ne7f6c011776e8db7cd330b54() ? A_1.ahxv(A_1.__n4ec9599fc203d176a301536c()) : A_1.__n4ec9599fc203d176a301536c();
		// num5 is the span in units, num - num2, or one more than paf's count on a date axis. num6
		// and num7 are pixels per unit along the edge: a span of 10 over 200 pixels gives 20.
		double num5 = IsDateAxis(A_1) ? (double)(AxisLabelLayout.paf(range, (int)num, (int)num2, chartModel.__n9f14025af0065b30e47e23eb()) + 1) : (num - num2);
		double num6 = (A_2[1].X - A_2[0].X) / num5;
		double num7 = (A_2[1].Y - A_2[0].Y) / num5;
		// Requires a positive step, since a zero step on a linear axis would never pass num.
		if (A_1.ahxz().tde() && num3 > 0.0)
		{
			double num8 = IsDateAxis(A_1) ? (double)AxisLabelLayout.pag(A_1.__n4523540f1504cd17100c4835(), A_1.__ne629fa6598d732768f7c726b(), (int)num3, (int)num2, chartModel.__n9f14025af0065b30e47e23eb()) : num2;
			// These points serve as templates; both coordinates are overwritten before each use.
			PointF pointF = ChartPointConverter.axt(A_2[0]);
			PointF pointF2 = ChartPointConverter.axt(A_2[2]);
			PointF pointF3 = ChartPointConverter.axt(A_2[4]);
			// The 1e-10 slack keeps a last tick that repeated addition puts a hair above num. For
			// example, 0 to 10 in steps of 2.5 gives 5 ticks, with the one at 5 drawn 100 pixels
			// along at 20 per unit.
			while (num8 <= num + Math.Pow(10.0, -10.0))
			{
				double num9 = IsDateAxis(A_1) ? (double)AxisLabelLayout.paf(range, (int)num8, (int)num2, chartModel.__n9f14025af0065b30e47e23eb()) : (num8 - num2);
				pointF.X = A_2[0].X + (float)(num6 * num9);
				pointF.Y = A_2[0].Y + (float)(num7 * num9);
				pointF2.X = A_2[2].X + (float)(num6 * num9);
				pointF2.Y = A_2[2].Y + (float)(num7 * num9);
				pointF3.X = A_2[4].X + (float)(num6 * num9);
				pointF3.Y = A_2[4].Y + (float)(num7 * num9);
				A_1.ahxz().__n5feceb66ffc86f38d952786c(pointF, pointF2);
				A_1.ahxz().__n5feceb66ffc86f38d952786c(pointF2, pointF3);
				num8 = IsDateAxis(A_1) ? (double)AxisLabelLayout.pag(A_1.__n4523540f1504cd17100c4835(), A_1.__ne629fa6598d732768f7c726b(), (int)num3, (int)num8, chartModel.__n9f14025af0065b30e47e23eb()) : (num8 + num3);
			}
		}
		// The second set starts one step above num2, so no line is drawn at the lower bound, and
		// it has no slack at the upper bound.
		if (A_1.ahya().tde() && num4 > 0.0)
		{
			double num10 = IsDateAxis(A_1) ? (double)AxisLabelLayout.pag(A_1.__n4523540f1504cd17100c4835(), A_1.__n9400f1b21cb527d7fa3d3eab(), (int)num4, (int)num2, chartModel.__n9f14025af0065b30e47e23eb()) : (num2 + num4);
			PointF pointF4 = ChartPointConverter.axt(A_2[0]);
			PointF pointF5 = ChartPointConverter.axt(A_2[2]);
			PointF pointF6 = ChartPointConverter.axt(A_2[4]);
			while (num10 <= num)
			{
				double num11 = IsDateAxis(A_1) ? (double)AxisLabelLayout.paf(range, (int)num10, (int)num2, chartModel.__n9f14025af0065b30e47e23eb()) : (num10 - num2);
				pointF4.X = A_2[0].X + (float)(num6 * num11);
				pointF4.Y = A_2[0].Y + (float)(num7 * num11);
				pointF5.X = A_2[2].X + (float)(num6 * num11);
				pointF5.Y = A_2[2].Y + (float)(num7 * num11);
				pointF6.X = A_2[4].X + (float)(num6 * num11);
				pointF6.Y = A_2[4].Y + (float)(num7 * num11);
				A_1.ahya().__n5feceb66ffc86f38d952786c(pointF4, pointF5);
				A_1.ahya().__n5feceb66ffc86f38d952786c(pointF5, pointF6);
				num10 = IsDateAxis(A_1) ? (double)AxisLabelLayout.pag(A_1.__n4523540f1504cd17100c4835(), A_1.__n9400f1b21cb527d7fa3d3eab(), (int)num4, (int)num10, A_1.ahxw().__n9f14025af0065b30e47e23eb()) : (num10 + num4);
			}
		}
	}

	/// <summary>
	/// Lets both drawing and layout skip Pie3D and Pie3DExploded.
	/// </summary>
	private static bool IsPie3DChart(ChartModel2 A_0)
	{
		switch (A_0.__n4a44dc15364204a80fe80e90())
		{
		case ChartType_Chart.Pie3D:
		case ChartType_Chart.Pie3DExploded:
			return true;
		default:
			return false;
		}
	}

	/// <summary>
	/// Matches Area3D and Line3D as well as the four plain column types; LayoutChartShape uses this
	/// to choose its num7 formula.
	/// </summary>
	internal static bool IsColumnFamily3DChart(ChartModel2 A_0)
	{
		switch (A_0.__n4a44dc15364204a80fe80e90())
		{
		case ChartType_Chart.Area3D:
		case ChartType_Chart.Column3D:
		case ChartType_Chart.ConicalColumn3D:
		case ChartType_Chart.CylindricalColumn3D:
		case ChartType_Chart.Line3D:
		case ChartType_Chart.PyramidColumn3D:
			return true;
		default:
			return false;
		}
	}
}
