using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using Xunit;

namespace Enterprise.Tests.Part1
{
	// The chart renderer's drawing helpers: the pen a line format gives (StrokeDrawing's dash rules, first commit),
	// a fill's shaded brush, and the date arithmetic of a date axis' categories.
	public class ChartDrawingTests
	{
		[Fact]
		public void DashedLinePenTakesThePatternOfItsWidth()
		{
			LabelFormat line = new LabelFormat { Width = 1d, DashType = ColorSlot.Dash };
			Pen thin = StrokeDrawing.CreatePen(line);
			Assert.Equal(DashStyle.Custom, thin.DashStyle);
			Assert.Equal(new float[] { 19f, 5f }, thin.DashPattern);

			line.Width = 2d;
			line.DashType = ColorSlot.DashDot;
			Assert.Equal(new float[] { 7f, 4f, 2f, 4f }, StrokeDrawing.amig(line).DashPattern);
		}

		[Fact]
		public void ClipTestFindsPointsInsideTheBounds()
		{
			// A line layout nulls the points outside its clip (IsOutside), so a point inside must
			// be found there and one past the right edge must not.
			RectangleF clip = new RectangleF(0f, 0f, 100f, 50f);
			Assert.True(StrokeDrawing.ContainsPoint(new PointF(40f, 20f), clip));
			Assert.False(StrokeDrawing.ContainsPoint(new PointF(140f, 20f), clip));
			Assert.False(StrokeDrawing.IsOutside(new PointF(40f, 20f), clip));
		}

		[Fact]
		public void ShadedFillScalesItsColourAndAHiddenFillGivesNoBrush()
		{
			ChartFill fill = new ChartFill();
			fill.SetColor(Color.FromArgb(255, 200, 100, 50));
			SolidBrush brush = (SolidBrush)BrushFactory.ahyg(fill, new RectangleF(0f, 0f, 10f, 10f), 0.5f);
			Assert.Equal(Color.FromArgb(255, 100, 50, 25), brush.Color);

			fill.SetVisible(false);
			Assert.Null(BrushFactory.CreateBrush(fill, new RectangleF(0f, 0f, 10f, 10f)));
		}

		[Fact]
		public void CategoryDatesBecomeSerialsOnTheirBase()
		{
			DateTime date = new DateTime(2020, 1, 1);
			ArrayList serials1900 = ListHelper.usd(new ArrayList { date, "45" }, false);
			ArrayList serials1904 = ListHelper.usd(new ArrayList { date }, true);
			Assert.Equal(43831, serials1900[0]);
			Assert.Equal(43831 - 1462, serials1904[0]);
			Assert.Equal(45, serials1900[1]);
		}

		[Fact]
		public void UnitSpanCountsBaseUnitsFromItsStart()
		{
			// One month from 1 January 2020 is 31 days; one year is 12 months.
			Assert.Equal(31, ChartLabelLayout.ConvertUnitSpan(PairedIndex.Day, PairedIndex.Month, 1, 43831, false));
			Assert.Equal(12, ChartLabelLayout.ConvertUnitSpan(PairedIndex.Month, PairedIndex.Year, 1, 43831, false));
		}
	}
}
