/*
 * Supplies the chart's explicit IChart members and a label-position mapping; each IChart property
 * returns one of this class's own wall, floor or axis members.
 */
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Spire.Presentation.Charts;

internal partial class ChartDataWriter : ShapeBase, IChart {
	#region IChart explicit interface definitions
	/// <summary>
	/// The IChart names and the members they return do not always match by name; each property
	/// returns the member shown as it stands.
	/// </summary>
	ChartWallsOrFloor IChart.SideWall {
		get {
			return SideWall;
		}
	}

	ChartWallsOrFloor IChart.Floor {
		get {
			return FloorWall;
		}
	}

	IChartAxis IChart.PrimaryCategoryAxis {
		get {
			return CategoryAxis;
		}
	}

	IChartAxis IChart.SecondaryCategoryAxis {
		get {
			return ValueAxis;
		}
	}

	IChartAxis IChart.PrimaryValueAxis {
		get {
			return SeriesAxis;
		}
	}

	IChartAxis IChart.SecondaryValueAxis {
		get {
			return SecondaryAxis;
		}
	}
	#endregion

	/// <summary>
	/// Maps each listed data-label position to the LabelPlacement of the same name; any value not
	/// listed falls back to BestFit.
	/// </summary>
	private static LabelPlacement ConvertLabelPosition(ChartDataLabelPosition position) {
		switch (position) {
		case ChartDataLabelPosition.Bottom:
			return LabelPlacement.Bottom;
		case ChartDataLabelPosition.BestFit:
			return LabelPlacement.BestFit;
		case ChartDataLabelPosition.Center:
			return LabelPlacement.Center;
		case ChartDataLabelPosition.InsideBase:
			return LabelPlacement.InsideBase;
		case ChartDataLabelPosition.InsideEnd:
			return LabelPlacement.InsideEnd;
		case ChartDataLabelPosition.Left:
			return LabelPlacement.Left;
		case ChartDataLabelPosition.OutsideEnd:
			return LabelPlacement.OutsideEnd;
		case ChartDataLabelPosition.Right:
			return LabelPlacement.Right;
		case ChartDataLabelPosition.Top:
			return LabelPlacement.Top;
		default:
			return LabelPlacement.BestFit;
		}
	}
}
