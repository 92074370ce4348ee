using MellaRio;

namespace MellaRio.Core.Spreadsheet.Charts
{
	/// <summary>
	/// One axis of a chart as the axis readers fill it and the axis writers write it: its chart, kind (category,
	/// value or series) and group (primary or secondary), its id among the chart's axes, whether it is shown, where
	/// it sits, its tick marks and tick label position, gridline flags, number format and text rotation.
	/// Written from its callers. The frame format, font, gridlines, title and display unit label they also call
	/// are left out until their classes build.
	/// </summary>
	internal partial class XlsChartAxis
	{
		private readonly XlsChart parentChart;

		private readonly AxisType axisType;

		private readonly bool isPrimary;

		private int textRotationAngle;

		private bool isAutoTextRotation = true;

		internal XlsChartAxis(XlsChart parentChart, AxisType axisType, bool isPrimary)
		{
			this.parentChart = parentChart;
			this.axisType = axisType;
			this.isPrimary = isPrimary;
		}

		/// <summary>The chart this axis belongs to.</summary>
		public XlsChart ParentXlsChart
		{
			get { return parentChart; }
		}

		public AxisType AxisType
		{
			get { return axisType; }
		}

		/// <summary>Whether the axis belongs to the chart's primary axis group (else to the secondary one).</summary>
		public bool IsPrimary
		{
			get { return isPrimary; }
		}

		/// <summary>The axis's id, by which the other axes and the chart's groups refer to it.</summary>
		public int AxisId { get; set; }

		/// <summary>Whether the axis is deleted from the chart, that is, not shown.</summary>
		public bool Deleted { get; set; }

		public bool Visible
		{
			get { return !Deleted; }
			set { Deleted = !value; }
		}

		/// <summary>The axis position; null until read or set, and the writers then take the default side.</summary>
		public ChartAxisPos? AxisPosition { get; set; }

		public TickMarkType MajorTickMark { get; set; }

		public TickMarkType MinorTickMark { get; set; }

		public TickLabelPositionType TickLabelPosition { get; set; }

		public bool HasMajorGridLines { get; set; }

		public bool HasMinorGridLines { get; set; }

		/// <summary>The tick labels' number format code.</summary>
		public string NumberFormat { get; set; }

		/// <summary>Whether the number format follows the source data.</summary>
		public bool IsSourceLinked { get; set; }

		/// <summary>The tick labels' rotation, in degrees; setting it ends the automatic rotation.</summary>
		public int TextRotationAngle
		{
			get { return textRotationAngle; }
			set
			{
				textRotationAngle = value;
				isAutoTextRotation = false;
			}
		}

		/// <summary>Whether the tick labels keep the automatic rotation (no angle has been set).</summary>
		public bool IsAutoTextRotation
		{
			get { return isAutoTextRotation; }
		}

		/// <summary>The tick labels' vertical text kind, as the body properties give it.</summary>
		public string Vert { get; set; }

		public ChartParagraphType ParagraphType { get; set; }
	}
}
