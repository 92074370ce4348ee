using System;
using System.Collections.Generic;
using System.IO;

namespace MellaRio.Core.Spreadsheet.Charts
{
	/// <summary>
	/// A workbook chart as its readers and writers keep it: its type (and the type a pivot chart or a
	/// conversion asks for), its size, whether it sits on a pivot table, the axis ids read from the file (written
	/// back unchanged), the drop-lines and pivot-format XML kept raw, and which axes its type has. Written from
	/// its callers; its workbook, series, axes and page setup are called through classes this fragment lacks.
	/// </summary>
	internal partial class XlsChart
	{
		private ExcelChartType chartType;

		private ExcelChartType pivotChartType;

		private ExcelChartType destinationType;

		private readonly List<int> serializedAxisIds = new List<int>();

		public double Width { get; set; }

		public double Height { get; set; }

		public ExcelChartType ChartType
		{
			get { return chartType; }
			set { chartType = value; }
		}

		/// <summary>The type a pivot chart shows; it follows the chart type until set.</summary>
		public ExcelChartType PivotChartType
		{
			get { return HasPivotTable ? pivotChartType : chartType; }
			set { pivotChartType = value; }
		}

		/// <summary>The type a change of chart type converts to (the writers compare series types with it).</summary>
		public ExcelChartType DestinationType
		{
			get { return destinationType; }
			set { destinationType = value; }
		}

		public bool HasPivotTable { get; set; }

		public bool HasPlotArea { get; set; }

		/// <summary>The axis ids as the file gave them, in order.</summary>
		public List<int> SerializedAxisIds
		{
			get { return serializedAxisIds; }
		}

		public Stream DropLinesStream { get; set; }

		public Stream PivotFormatsStream { get; set; }

		public bool IsChartStock
		{
			get { return IsStock(chartType); }
		}

		public bool IsChart3D
		{
			get { return Is3D(chartType); }
		}

		public bool IsPivot3DChart
		{
			get { return HasPivotTable && Is3D(PivotChartType); }
		}

		/// <summary>Pie and doughnut charts have no axes.</summary>
		public bool IsCategoryAxisAvail
		{
			get { return !IsPieOrDoughnut(chartType); }
		}

		public bool IsValueAxisAvail
		{
			get { return !IsPieOrDoughnut(chartType); }
		}

		/// <summary>A series (depth) axis exists only on the true 3-D column, line, area and surface charts.</summary>
		public bool IsSeriesAxisAvail
		{
			get { return Array.IndexOf(DEF_SUPPORT_SERIES_AXIS, chartType) != -1; }
		}

		/// <summary>The chart types with a series (depth) axis.</summary>
		internal static readonly ExcelChartType[] DEF_SUPPORT_SERIES_AXIS = new ExcelChartType[]
		{
			ExcelChartType.Column3D,
			ExcelChartType.Line3D,
			ExcelChartType.Area3D,
			ExcelChartType.Surface3D,
			ExcelChartType.Surface3DNoColor,
			ExcelChartType.SurfaceContour,
			ExcelChartType.SurfaceContourNoColor,
			ExcelChartType.Cylinder3DClustered,
			ExcelChartType.Cone3DClustered,
			ExcelChartType.Pyramid3DClustered
		};

		/// <summary>The series types that take trend lines: unstacked 2-D area, bar, column, line, stock, scatter and bubble.</summary>
		internal static readonly ExcelChartType[] DEF_SUPPORT_TREND_LINES = new ExcelChartType[]
		{
			ExcelChartType.ColumnClustered,
			ExcelChartType.BarClustered,
			ExcelChartType.Line,
			ExcelChartType.LineMarkers,
			ExcelChartType.Area,
			ExcelChartType.ScatterMarkers,
			ExcelChartType.ScatterSmoothedLineMarkers,
			ExcelChartType.ScatterSmoothedLine,
			ExcelChartType.ScatterLineMarkers,
			ExcelChartType.ScatterLine,
			ExcelChartType.Bubble,
			ExcelChartType.StockHighLowClose,
			ExcelChartType.StockOpenHighLowClose,
			ExcelChartType.StockVolumeHighLowClose,
			ExcelChartType.StockVolumeOpenHighLowClose
		};

		/// <summary>The grouping a type's name gives: clustered, stacked or 100% stacked.</summary>
		internal static bool IsClusteredChart(ExcelChartType type)
		{
			return type.ToString().Contains("Clustered");
		}

		internal static bool IsStackedChart(ExcelChartType type)
		{
			string name = type.ToString();
			return name.EndsWith("Stacked") && !name.Contains("100Percent");
		}

		internal static bool IsPercentStackedChart(ExcelChartType type)
		{
			return type.ToString().Contains("100PercentStacked");
		}

		internal static bool IsScatterMarkers(ExcelChartType type)
		{
			return type == ExcelChartType.ScatterMarkers;
		}

		internal static bool IsScatterLines(ExcelChartType type)
		{
			return type == ExcelChartType.ScatterLine || type == ExcelChartType.ScatterLineMarkers;
		}

		internal static bool IsStock(ExcelChartType type)
		{
			return type == ExcelChartType.StockHighLowClose || type == ExcelChartType.StockOpenHighLowClose
				|| type == ExcelChartType.StockVolumeHighLowClose || type == ExcelChartType.StockVolumeOpenHighLowClose;
		}

		internal static bool IsPieOrDoughnut(ExcelChartType type)
		{
			switch (type)
			{
				case ExcelChartType.Pie:
				case ExcelChartType.Pie3D:
				case ExcelChartType.PieOfPie:
				case ExcelChartType.PieExploded:
				case ExcelChartType.Pie3DExploded:
				case ExcelChartType.PieBar:
				case ExcelChartType.Doughnut:
				case ExcelChartType.DoughnutExploded:
					return true;
				default:
					return false;
			}
		}

		internal static bool Is3D(ExcelChartType type)
		{
			string name = type.ToString();
			return name.Contains("3D") || name.StartsWith("Cylinder") || name.StartsWith("Cone") || name.StartsWith("Pyramid");
		}
	}
}
