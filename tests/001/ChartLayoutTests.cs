extern alias Part1;
using System;
using System.Collections;
using System.Drawing;
using Xunit;

namespace Enterprise.Tests.Part1
{
	// The chart side's regression steps (RegressionMath, first commit: the least-squares fit that a linear trendline
	// draws, and the correlation), with their error values where a result is undefined; the 3-D pie side's arc; a
	// column bar's fill, its height on a logarithmic axis and the category values of its layout; a SmartArt diagram's
	// connection list.
	public class ChartLayoutTests
	{
		[Fact]
		public void LeastSquaresFitRecoversTheLineThroughExactPoints()
		{
			// y = 3 + 2x at x = 1..5: one coefficient, then the intercept; R² is 1.
			double[] y = { 5d, 7d, 9d, 11d, 13d };
			double[][] x = { new[] { 1d }, new[] { 2d }, new[] { 3d }, new[] { 4d }, new[] { 5d } };
			object[][] fit = RegressionMath.FitLinearModel(y, x);
			Assert.Equal(2d, (double)fit[0][0], 9);
			Assert.Equal(3d, (double)fit[0][1], 9);
			Assert.Equal(1d, (double)fit[2][0], 9);

			double[] line = RegressionMath.FitSimpleLine(new[] { 2d, 4d, 6d }, new[] { 1d, 2d, 3d }, true);
			Assert.Equal(new[] { 2d, 0d }, line);
		}

		[Fact]
		public void FitThroughTheOriginCountsNoIntercept()
		{
			// y = 2, 5, 5, 9 at x = 1..4 with the intercept fixed at 0: slope Σxy / Σx² = 63 / 30, residual sum 2.7 on
			// n - k = 3 degrees of freedom, regression sum Σŷ² = 132.3, so R² = 0.98, F = 147 and the slope's error √(0.9 / 30).
			double[] y = { 2d, 5d, 5d, 9d };
			double[][] x = { new[] { 1d }, new[] { 2d }, new[] { 3d }, new[] { 4d } };
			object[][] fit = RegressionMath.FitLinearModelWithStats(y, x);
			Assert.Equal(2.1d, (double)fit[0][0], 9);
			Assert.Equal(3d, (double)fit[3][1]);
			Assert.Equal(0.98d, (double)fit[2][0], 9);
			Assert.Equal(147d, (double)fit[3][0], 9);
			Assert.Equal(Math.Sqrt(0.03d), (double)fit[1][0], 9);
		}

		[Fact]
		public void FlatDataGivesTheFormulaErrorValues()
		{
			// A constant series has no spread: the correlation is #DIV/0!, and a fit whose coefficients all come out
			// zero reports #NUM! in the F slot.
			Assert.Equal(FormulaErrorType.DivideByZero, RegressionMath.ComputeSampleCorrelation(new[] { 1d, 2d, 3d }, new[] { 4d, 4d, 4d }));
			Assert.Equal(1d, (double)RegressionMath.ComputeSampleCorrelation(new[] { 1d, 2d, 3d }, new[] { 2d, 4d, 6d }), 12);

			object[][] flat = RegressionMath.FitLinearModel(new[] { 4d, 4d, 4d }, new[] { new[] { 1d }, new[] { 2d }, new[] { 3d } });
			Assert.Equal(FormulaErrorType.Number, flat[3][0]);
			Assert.Equal(2d, (double)flat[3][1]);
		}

		[Fact]
		public void LinearFitWithAConstantColumnDropsItAndAFitThroughTheOriginKeepsEveryRowButOneFree()
		{
			// y = 3 + 2x beside a constant column: the design with its column of ones is singular, so the constant's
			// coefficient comes back 0 and the fit still stands.
			double[] y = { 5d, 7d, 9d, 11d, 13d };
			double[][] x = { new[] { 1d, 4d }, new[] { 2d, 4d }, new[] { 3d, 4d }, new[] { 4d, 4d }, new[] { 5d, 4d } };
			object[][] fit = MatrixStatistics.FitLinearModel(y, x);
			Assert.Equal(0d, (double)fit[0][0], 9);
			Assert.Equal(2d, (double)fit[0][1], 9);
			Assert.Equal(3d, (double)fit[0][2], 9);

			// Through the origin one coefficient is fitted from four rows: three degrees of freedom.
			object[][] origin = MatrixStatistics.FitLinearModelAlternate(new[] { 2d, 4d, 6d, 9d }, new[] { new[] { 1d }, new[] { 2d }, new[] { 3d }, new[] { 4d } });
			Assert.Equal(3d, (double)origin[3][1]);
		}

		// A drawing surface over a bitmap: the first commit's GraphicsCanvas with the steps its exporters add left empty.
		private sealed class BitmapCanvas : GraphicsCanvas
		{
			internal BitmapCanvas(Graphics graphics) : base(graphics) { }
			public override void Initialize() { }
			public override Bitmap ToBitmap() => null;
			public override void Finish() { }
			public override void Present() { }
		}

		[Fact]
		public void PieSideArcIsStrokedAcrossZeroWhenItStartsPastItsEnd()
		{
			// The 3-D pie side wall strokes the arc of its rim table (a point per whole degree) from the start key to the
			// end key; a start past the end runs on through 360, so 340 -> 20 is the short arc on the right.
			Hashtable rim = new Hashtable();
			for (int key = 0; key < 360; key++)
			{
				double angle = key * Math.PI / 180d;
				rim[key] = new PointF(50f + 40f * (float)Math.Cos(angle), 50f + 40f * (float)Math.Sin(angle));
			}
			using (Bitmap across = Stroke(rim, 20, 340))
			{
				Assert.True(IsInked(across, 90, 50));
				Assert.False(IsInked(across, 10, 50));
			}
			using (Bitmap left = Stroke(rim, 200, 160))
			{
				Assert.True(IsInked(left, 10, 50));
				Assert.False(IsInked(left, 90, 50));
			}
		}

		[Fact]
		public void DiagramConnectionsCountTheirOrderAtTheSourceAndTheTarget()
		{
			// A SmartArt data model's connection list: a new connection counts the earlier ones of its kind from the same
			// source (its order there) and into the same target, and is found again by source, kind and order.
			ConnectorCollection connections = new ConnectorCollection();
			NodeData document = new NodeData(null) { ModelId = "doc" };
			NodeData first = new NodeData(null) { ModelId = "p1" };
			NodeData second = new NodeData(null) { ModelId = "p2" };
			SmartArtNode2 toFirst = connections.AddConnector(ReflectionKind.pt, document, first, "");
			SmartArtNode2 toSecond = connections.AddConnector(ReflectionKind.pt, document, second, "");
			SmartArtNode2 otherKind = connections.AddConnector(ReflectionKind.parTrans, document, second, "");
			SmartArtNode2 fromFirst = connections.AddConnector(ReflectionKind.pt, first, second, "");

			Assert.Equal(new[] { 0, 1, 0, 0 }, new[] { toFirst.Level, toSecond.Level, otherKind.Level, fromFirst.Level });
			Assert.Equal(new[] { 0, 0, 0, 1 }, new[] { toFirst.Rank, toSecond.Rank, otherKind.Rank, fromFirst.Rank });
			Assert.Same(toSecond, connections.FindConnector("doc", 1, -1, ReflectionKind.pt));
			Assert.Same(fromFirst, connections.FindConnector("p1", -1, 1, ReflectionKind.pt));
			Assert.Null(connections.FindConnector("doc", 2, -1, ReflectionKind.pt));
		}

		[Fact]
		public void ColumnBarBelowTheCrossLineTakesTheInvertedFillUnlessThePointHasItsOwn()
		{
			// The column layout's bar step (ChartLayoutEngine.DrawBarSegment) fills a point's bar with the point's fill; a
			// bar reaching more than 2 px past the cross line is negative, and a series that inverts negatives fills it
			// white. A point with a colour of its own no longer inherits the series' setting; an invisible fill draws nothing.
			ChartSeries2 series = new ChartSeries2(null, null, Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart.Column);
			series.GetFormat().SetInvertIfNegative(true);
			DataPoint point = new DataPoint();
			series.GetDataPoints().Add(point);
			point.GetLine().SetVisible(false);

			Assert.Equal(Color.Gray.ToArgb(), DrawBar(point, new RectangleF(10, 10, 20, 30), 40f).ToArgb());
			Assert.Equal(Color.White.ToArgb(), DrawBar(point, new RectangleF(10, 40, 20, 30), 40f).ToArgb());

			point.GetFill().SetColor(Color.Red);
			Assert.Equal(Color.Red.ToArgb(), DrawBar(point, new RectangleF(10, 40, 20, 30), 40f).ToArgb());

			point.GetFill().SetVisible(false);
			Assert.Equal(Color.Blue.ToArgb(), DrawBar(point, new RectangleF(10, 40, 20, 30), 40f).ToArgb());
		}

		[Fact]
		public void ColumnOnALogarithmicValueAxisTakesItsHeightInDecades()
		{
			// The column layout (ChartLayoutEngine.CollectLabelLayouts) maps the bounds and the origin of a logarithmic
			// axis to log10 and takes the point value as the arrange step leaves it, already log10 (2 for 100): on
			// 1..1000 over 300 px, the value 100 stands two decades (200 px) above the origin 1.
			ChartModel2 chart = new ChartModel2();
			ValueAxis values = new ValueAxis();
			values.SetMinimum(1d);
			values.SetMaximum(1000d);
			values.__ne7f6c011776e8db7cd330b54(true);
			SetField(chart, "_primaryCategoryAxis", new ValueAxis());
			SetField(chart, "_primaryValueAxis", values);
			ChartSeries2 series = new ChartSeries2(chart, null, Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart.Column);
			SetField(series, "_axisGroup", AxisGroup.Primary);
			chart.GetSeries().Add(series);
			DataPoint point = new DataPoint();
			SetField(point, "_value", 2d);
			series.GetDataPoints().Add(point);

			using (Bitmap bitmap = new Bitmap(100, 300))
			using (Graphics graphics = Graphics.FromImage(bitmap))
			{
				ArrayList bars = ChartLayoutEngine.CollectLabelLayouts(new BitmapCanvas(graphics), series, new Rectangle(0, 0, 100, 300), 300f, 1d, 1);
				RectangleF bar = (RectangleF)((object[])bars[0])[2];
				Assert.Equal(100f, bar.Y, 3);
				Assert.Equal(201f, bar.Height, 3);
			}
		}

		[Fact]
		public void CategoryTextBecomesWholeNumbersWithTheInvalidMarkForBlanks()
		{
			// The category layouts' conversion (ChartLayoutHelper.BuildNestedList / ConvertToInt32): a category's text is
			// parsed as a whole number; an empty or a missing value is the invalid mark -10000.
			ArrayList categories = new ArrayList();
			foreach (string text in new[] { "17", "", null })
			{
				ChartDataPoint2 point = new ChartDataPoint2();
				if (text != null)
				{
					point.__n5feceb66ffc86f38d952786c(text);
				}
				categories.Add(point);
			}
			Assert.Equal(new object[] { 17, -10000, -10000 }, Part1::ChartLayoutHelper.BuildNestedList(categories, false).ToArray());
		}

		[Fact]
		public void LabelTextTurnedAQuarterTakesTheSwappedSizeAndASlantedOneIsFittedIntoItsBox()
		{
			// The chart labels' measuring step (TextMeasurer.vcw, MeasureRotatedText) on a drawing surface: a label turned
			// by 90 degrees is measured in the swapped box and has the swapped size; a slanted one takes its rotated
			// extent, scaled down to the box where it is wider. An empty label is one line of the font high, as the
			// surface gives the font's height (MeasureWrappedText through GetGraphics).
			using (Bitmap bitmap = new Bitmap(200, 200))
			using (Graphics graphics = Graphics.FromImage(bitmap))
			using (Font font = new Font(FontFamily.GenericSansSerif, 12f))
			{
				Part1::RenderContext context = new BitmapCanvas(graphics);
				Part1::TextAlignment center = Part1::TextAlignment.Center;
				Size flat = Part1::TextMeasurer.vcw(context, "Quarter 4", 0, font, new SizeF(300f, 60f), center, center);
				Size turned = Part1::TextMeasurer.vcw(context, "Quarter 4", -90, font, new SizeF(60f, 300f), center, center);
				Assert.True(flat.Width > flat.Height);
				Assert.Equal(new Size(flat.Height, flat.Width), turned);

				Size slanted = Part1::TextMeasurer.vcw(context, "Quarter 4", 45, font, new SizeF(20f, 300f), center, center);
				Assert.Equal(20, slanted.Width);
				Assert.True(slanted.Height > 1 && slanted.Height <= 20);

				SizeF empty = Part1::TextMeasurer.vcx(context, "", font, new SizeF(100f, 100f));
				Assert.Equal(new SizeF(0f, (float)Math.Ceiling(font.GetHeight(graphics))), empty);
			}
		}

		// Draws one bar of the point onto a blue bitmap, with the cross line at crossY, and gives the colour at its middle.
		private static Color DrawBar(DataPoint point, RectangleF bounds, float crossY)
		{
			using (Bitmap bitmap = new Bitmap(60, 100))
			{
				using (Graphics graphics = Graphics.FromImage(bitmap))
				{
					graphics.Clear(Color.Blue);
					typeof(ChartLayoutEngine).GetMethod("DrawBarSegment", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static)
						.Invoke(null, new object[] { new BitmapCanvas(graphics), point, bounds, Color.Empty, crossY, new ValueAxis() });
				}
				return bitmap.GetPixel((int)(bounds.X + bounds.Width / 2f), (int)(bounds.Y + bounds.Height / 2f));
			}
		}

		// The chart model's axes, a series' axis group and a point's value have no setter in the model, so a case sets
		// their fields.
		private static void SetField(object target, string name, object value)
		{
			target.GetType().GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(target, value);
		}

		private static Bitmap Stroke(Hashtable rim, int endKey, int startKey)
		{
			Bitmap bitmap = new Bitmap(100, 100);
			using (Graphics graphics = Graphics.FromImage(bitmap))
			using (Pen pen = new Pen(Color.Black, 3f))
			{
				graphics.Clear(Color.White);
				ChartLayoutEngine.DrawSegment(new BitmapCanvas(graphics), endKey, startKey, rim, pen);
			}
			return bitmap;
		}

		// Whether any pixel within one of (x, y) was drawn dark.
		private static bool IsInked(Bitmap bitmap, int x, int y)
		{
			for (int dx = -1; dx <= 1; dx++)
				for (int dy = -1; dy <= 1; dy++)
					if (bitmap.GetPixel(x + dx, y + dy).GetBrightness() < 0.5f)
						return true;
			return false;
		}
	}
}
