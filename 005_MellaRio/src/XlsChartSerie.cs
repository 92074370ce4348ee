namespace MellaRio.Core.Spreadsheet.Charts
{
	/// <summary>
	/// A series of a workbook chart as its readers and writers keep it: its chart, type, index, number and
	/// order, chart group and axis group, name (or the formula naming it), the formulas of its values and
	/// categories (x and y for scatter series), the values typed in directly, error bar flags and the negative-
	/// colour inversion. Written from its callers; its ranges, points and format are called through classes this
	/// fragment lacks.
	/// </summary>
	internal partial class XlsChartSerie
	{
		private readonly XlsChart parentChart;

		private ExcelChartType serieType;

		private bool serieTypeSet;

		internal XlsChartSerie(XlsChart parentChart)
		{
			this.parentChart = parentChart;
		}

		public XlsChart ParentChart
		{
			get { return parentChart; }
		}

		/// <summary>The series's own type, else its chart's.</summary>
		public ExcelChartType SerieType
		{
			get { return serieTypeSet || parentChart == null ? serieType : parentChart.ChartType; }
			set
			{
				serieType = value;
				serieTypeSet = true;
			}
		}

		public int Index { get; set; }

		public int Number { get; set; }

		public int Order { get; set; }

		public int ChartGroup { get; set; }

		public bool UsePrimaryAxis { get; set; } = true;

		public bool? InvertNegaColor { get; set; }

		/// <summary>The series's name, or the formula that names it; null while it has its default name.</summary>
		public string NameOrFormula { get; set; }

		public bool IsDefaultName
		{
			get { return NameOrFormula == null; }
		}

		public string NumRefFormula { get; set; }

		public string StrRefFormula { get; set; }

		public string XNumRefFormula { get; set; }

		public string YNumRefFormula { get; set; }

		public object[] EnteredDirectlyValues { get; set; }

		public object[] EnteredDirectlyCategoryLabels { get; set; }

		public object[] EnteredDirectlyBubbles { get; set; }

		public object[] EnteredDircetlyNames { get; set; }

		public bool HasErrorBarsX { get; set; }

		public bool HasErrorBarsY { get; set; }
	}
}
