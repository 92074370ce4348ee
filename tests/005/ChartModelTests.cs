extern alias Part5;

using System.Collections;
using System.Linq;
using Xunit;

namespace Enterprise.Tests.Part5
{
	using AxisLabelLayout = Part5::AxisLabelLayout;
	using AxisLayout = Part5::AxisLayout;
	using LayoutEngine = Part5::LayoutEngine;
	using AxisScale = Part5::AxisScale;
	using ChartModel = Part5::ChartModel;
	using TokenKind = Part5::TokenKind;
	using DataSeries = Part5::DataSeries;
	using DataPoint2 = Part5::DataPoint2;
	using DataPointCollection = Part5::DataPointCollection;
	using SeriesCollection = Part5::SeriesCollection;
	using ItemOrderComparer = Part5::ItemOrderComparer;
	using XlsChart = Part5::MellaRio.Core.Spreadsheet.Charts.XlsChart;
	using ExcelChartType = Part5::MellaRio.ExcelChartType;
	using PieLabelLayout = Part5::PieLabelLayout;

	// The value axis's tick step: AxisLabelLayout.ComputeNiceTicks widens the axis ends to whole steps around
	// the data (an automatic end gets one more step where the data crowds it) and then moves the step along the
	// 1-2-5 ladder: coarser when the axis holds more intervals than its chart kind allows, finer otherwise while
	// the finer step still fits ten times.
	public class ChartModelTests
	{
		private static double Step(double dataMinimum, double dataMaximum, double step, int mode, TokenKind kind = TokenKind.Kind0, double crossesAt = -1d, double? fixedMaximum = null)
		{
			ChartModel chart = new ChartModel(kind);
			chart.CrossesAt = crossesAt;
			AxisScale scale = new AxisScale(chart);
			if (fixedMaximum.HasValue)
			{
				scale.SetMaximum(fixedMaximum.Value);
				scale.SetAutoMax(false);
			}
			AxisLabelLayout.ComputeNiceTicks(scale, dataMinimum, dataMaximum, ref step, mode, dataMaximum, dataMinimum, false, false);
			return step;
		}

		[Fact]
		public void An_automatic_axis_coarsens_a_step_that_gives_too_many_ticks_and_refines_one_that_gives_few()
		{
			// 0..23 by 1 becomes 0..24: 24 intervals, so the step goes up to 2.
			Assert.Equal(2d, Step(0d, 23d, 1d, 3));
			// 0..3 by 1 becomes 0..4: 4 intervals, and 0.5 still fits ten times.
			Assert.Equal(0.5d, Step(0d, 3d, 1d, 3));
			// The ladder: 2 goes up to 5, 5 to 10; 0.05 goes up to 0.1.
			Assert.Equal(5d, Step(0d, 47d, 2d, 3));
			Assert.Equal(10d, Step(0d, 90d, 5d, 3));
			Assert.Equal(0.1d, Step(0d, 0.9d, 0.05d, 3));
		}

		[Fact]
		public void A_fixed_maximum_counts_instead_of_the_data()
		{
			// Anchored at the minimum (mode 2), data 0..3 by 1 alone refines to 0.5; a fixed maximum of 30 gives 30
			// intervals and coarsens to 2.
			Assert.Equal(0.5d, Step(0d, 3d, 1d, 2));
			Assert.Equal(2d, Step(0d, 3d, 1d, 2, fixedMaximum: 30d));
		}

		[Fact]
		public void A_fixed_maximum_counts_when_the_axis_walks_both_ways_from_zero()
		{
			// Walking from zero (mode 3), data 0..3 by 1 alone refines to 0.5; a fixed maximum of 30 gives 30
			// intervals and coarsens to 2, in AxisLabelLayout and in its AxisLayout copy alike.
			Assert.Equal(0.5d, Step(0d, 3d, 1d, 3));
			Assert.Equal(2d, Step(0d, 3d, 1d, 3, fixedMaximum: 30d));
			ChartModel chart = new ChartModel(TokenKind.Kind0);
			chart.CrossesAt = -1d;
			AxisScale scale = new AxisScale(chart);
			scale.SetMaximum(30d);
			scale.SetAutoMax(false);
			double step = 1d;
			AxisLayout.ComputeAxisTicks(scale, 0d, 3d, ref step, 3, 3d, 0d, false, false);
			Assert.Equal(2d, step);
		}

		[Fact]
		public void A_fixed_maximum_counts_in_the_layout_engine_copy_when_the_axis_walks_both_ways_from_zero()
		{
			// LayoutEngine.AdjustRangeBounds, walking from zero (mode 3): a fixed maximum of 30 with data 0..3 by 1
			// gives 30 intervals and coarsens to 2, as in AxisLabelLayout.
			ChartModel chart = new ChartModel(TokenKind.Kind0);
			chart.CrossesAt = -1d;
			AxisScale scale = new AxisScale(chart);
			scale.SetMaximum(30d);
			scale.SetAutoMax(false);
			double step = 1d;
			LayoutEngine.AdjustRangeBounds(scale, 0d, 3d, ref step, 3, 3d, 0d, false, false);
			Assert.Equal(2d, step);
		}

		[Fact]
		public void Line_kinds_allow_ten_intervals_and_others_eleven_unless_the_axis_crosses_at_the_minimum()
		{
			// 0..10 by 1 becomes 0..11: 11 intervals.
			Assert.Equal(1d, Step(0d, 10d, 1d, 3));
			Assert.Equal(2d, Step(0d, 10d, 1d, 3, TokenKind.Kind12));
			Assert.Equal(2d, Step(0d, 10d, 1d, 3, TokenKind.Kind13));
			Assert.Equal(2d, Step(0d, 10d, 1d, 3, crossesAt: 0d));
		}

		[Fact]
		public void A_slice_sweeping_the_whole_circle_holds_every_angle()
		{
			// PieChartRenderer2.FindSectorIndex: one slice from 0 sweeping 360 holds 90 degrees.
			System.Reflection.MethodInfo find = typeof(Part5::PieChartRenderer2).GetMethod("FindSectorIndex", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
			Assert.Equal(0, find.Invoke(null, new object[] { new double[] { 0d }, new double[] { 360d }, 90d }));
		}
	}

	// A chart's series and their points: DataPointCollection (the first commit's) adds, parents and attaches
	// DataPoint2 points; a point given no x value takes its index as its x value (its category number).
	public class ChartSeriesTests
	{
		private static DataPointCollection Points(params double[] values)
		{
			ChartModel chart = new ChartModel(TokenKind.Kind0);
			DataSeries series = new DataSeries(chart, "Sales", TokenKind.Kind0);
			chart.GetSeriesCollection().Add(series);
			series.GetPoints().AddRange(values);
			return series.GetPoints();
		}

		[Fact]
		public void A_series_sorts_its_points_by_x_keeping_equal_x_in_their_order()
		{
			DataPointCollection points = Points(10d, 20d, 30d);
			// The surplus fourth x value is dropped.
			points.SetXValues(3d, 1d, 3d, 99d);
			ArrayList sorted = points.GetSortedCopy();
			Assert.Equal(new[] { 20d, 10d, 30d }, sorted.Cast<DataPoint2>().Select(p => p.GetValue()));
			Assert.Equal(3, points.Count);
		}

		[Fact]
		public void Category_points_are_found_by_their_index_and_given_x_values_replace_it()
		{
			DataPointCollection points = Points(10d, 20d, 30d);
			Assert.Equal(20d, points.Find(1d).GetValue());
			Assert.Null(points.Find(3d));
			points.SetXValues(5d);
			Assert.Equal(10d, points.Find(5d).GetValue());
			Assert.Null(points.Find(0d));
			// Y values stop at the shorter of the two.
			points.SetYValues(1d, 2d);
			Assert.Equal(new[] { 1d, 2d, 30d }, points.Items.Cast<DataPoint2>().Select(p => p.GetValue()));
		}

		[Fact]
		public void A_series_keeps_its_index_in_its_chart_when_a_layout_regroups_it()
		{
			ChartModel chart = new ChartModel(TokenKind.Kind0);
			DataSeries first = new DataSeries(chart, "A", TokenKind.Kind0);
			DataSeries second = new DataSeries(chart, "B", TokenKind.Kind0);
			chart.GetSeries().Add(first);
			chart.GetSeries().Add(second);
			SeriesCollection secondary = new SeriesCollection(chart);
			secondary.Add(second);
			Assert.Equal(1, second.GetIndex());
			Assert.Same(second, secondary.GetItem(0));
			Assert.Null(secondary.GetItem(1));
		}

		[Fact]
		public void The_stacking_layouts_sort_series_by_plot_order_then_by_index()
		{
			ChartModel chart = new ChartModel(TokenKind.Kind0);
			DataSeries a = new DataSeries(chart, "A", TokenKind.Kind0);
			DataSeries b = new DataSeries(chart, "B", TokenKind.Kind0);
			DataSeries c = new DataSeries(chart, "C", TokenKind.Kind0);
			chart.GetSeries().Add(a);
			chart.GetSeries().Add(b);
			chart.GetSeries().Add(c);
			a.Order = 2;
			ArrayList list = new ArrayList { a, c, b };
			list.Sort(new ItemOrderComparer());
			Assert.Equal(new[] { "B", "C", "A" }, list.Cast<DataSeries>().Select(s => s.GetName()));
		}

		[Fact]
		public void Pie_and_doughnut_charts_have_no_axes_and_only_true_3d_charts_a_series_axis()
		{
			XlsChart chart = new XlsChart { ChartType = ExcelChartType.DoughnutExploded };
			Assert.False(chart.IsCategoryAxisAvail);
			chart.ChartType = ExcelChartType.Column3DClustered;
			Assert.True(chart.IsValueAxisAvail);
			Assert.False(chart.IsSeriesAxisAvail);
			Assert.True(chart.IsChart3D);
			chart.ChartType = ExcelChartType.Column3D;
			Assert.True(chart.IsSeriesAxisAvail);
		}

		private static int PieIndex(string method, double start, double sweep, double angle)
		{
			System.Reflection.MethodInfo find = typeof(PieLabelLayout).GetMethod(method, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
			return (int)find.Invoke(null, new object[] { new[] { start }, new[] { sweep }, angle });
		}

		[Fact]
		public void A_lone_pie_slice_sweeping_the_full_circle_holds_every_angle()
		{
			Assert.Equal(0, PieIndex("FindArcIndex", 0d, 360d, 90d));
			Assert.Equal(0, PieIndex("FindSectorIndex", 0d, 360d, 90d));
		}

		[Fact]
		public void A_pie_slice_starting_past_360_holds_only_its_own_angles()
		{
			// Start 400 is 40 one turn on; a 30 sweep covers 40..70, not 100.
			Assert.Equal(-1, PieIndex("FindArcIndex", 400d, 30d, 100d));
			Assert.Equal(-1, PieIndex("FindSectorIndex", 400d, 30d, 100d));
		}
	}
}
