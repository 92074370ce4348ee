/*
 * Implements the IChart interface on PresentationChart, mostly by forwarding each interface
 * property to a member of the class under another name. Data-related members (ChartData,
 * Categories, Series, IsDataProtect, Type) reach the series builder through RebuildSeries, called
 * with IsSelected, and then read ActiveBuilder. Fill, GridLine, Effect and Effect3D all read from
 * the one object returned by GetEffectFormat. Setting Type stores Kind, pushes the new type onto
 * every series format and then rebuilds the series. ToLabelPosition maps the public label-position
 * enum onto LabelPosition2.
 */
using System;
using System.Collections;
using Spire.Presentation.Charts;
using Spire.Presentation.Collections;
using Spire.Presentation.Drawing;

internal partial class PresentationChart : ChartElementBase, Spire.Presentation.Charts.IChart
{
	internal Spire.Presentation.Charts.ChartType GetChartType(ChartCommands A_0)
	{
		// The result comes only from the argument's objects; no state of this chart is read.
		return A_0.aewj.avvh().__n5feceb66ffc86f38d952786c();
	}

	internal Spire.Presentation.Charts.ChartEffectFormat GetEffectFormat()
	{
		return EffectFormat;
	}

	public Spire.Presentation.Drawing.FillFormat GetFill()
	{
		return GetEffectFormat().Fill;
	}

	Spire.Presentation.Charts.ChartData Spire.Presentation.Charts.IChart.ChartData
	{
		get
		{
			// Data is built once, on first read, and then reused; the wrapper keeps the builder
			// that EnsureBuilder returned at that first access.
			if (Data != null)
			{
				return Data;
			}
			Data = new Spire.Presentation.Charts.ChartData(EnsureBuilder());
			return Data;
		}
	}

	internal ChartData2 EnsureBuilder()
	{
		// This rebuilds on every call, not only when ActiveBuilder is null, so the IsDataProtect
		// getter triggers up to three rebuilds per read.
		RebuildSeries(IsSelected);
		// Categories and Series dereference ActiveBuilder right after RebuildSeries with no null
		// check, so they rely on RebuildSeries leaving it set.
		return ActiveBuilder;
	}

	Spire.Presentation.Collections.ChartCategoryCollection Spire.Presentation.Charts.IChart.Categories
	{
		get
		{
			// Unlike EnsureBuilder, this reuses an existing builder and rebuilds only when none
			// exists yet; Series below follows the same rule.
			if (ActiveBuilder != null)
			{
				return ActiveBuilder.bbhp();
			}
			RebuildSeries(IsSelected);
			return ActiveBuilder.bbhp();
		}
	}

	Spire.Presentation.Collections.ChartSeriesFormatCollection Spire.Presentation.Charts.IChart.Series
	{
		get
		{
			if (ActiveBuilder != null)
			{
				return ActiveBuilder.SeriesFormats();
			}
			RebuildSeries(IsSelected);
			return ActiveBuilder.SeriesFormats();
		}
	}

	Spire.Presentation.Charts.IChartGridLine Spire.Presentation.Charts.IChart.GridLine
	{
		get
		{
			return GetEffectFormat().Line;
		}
	}

	Spire.Presentation.Drawing.EffectDag Spire.Presentation.Charts.IChart.Effect
	{
		get
		{
			return GetEffectFormat().Effect;
		}
	}

	Spire.Presentation.Drawing.FormatThreeD Spire.Presentation.Charts.IChart.Effect3D
	{
		get
		{
			return GetEffectFormat().Effect3D;
		}
	}

	Spire.Presentation.Charts.DisplayBlanksAsType Spire.Presentation.Charts.IChart.DisplayBlanksAs
	{
		get
		{
			return DisplayBlanksAs;
		}
		set
		{
			DisplayBlanksAs = value;
		}
	}

	int Spire.Presentation.Charts.IChart.GapWidth
	{
		get
		{
			return ChartScale;
		}
		set
		{
			ChartScale = value;
		}
	}

	int Spire.Presentation.Charts.IChart.OverLap
	{
		get
		{
			return ActiveIndex;
		}
		set
		{
			ActiveIndex = value;
		}
	}

	int Spire.Presentation.Charts.IChart.GapDepth
	{
		get
		{
			return ChartCategory;
		}
		set
		{
			ChartCategory = value;
		}
	}

	int Spire.Presentation.Charts.IChart.BubbleScale
	{
		get
		{
			return FirstSeriesIndex;
		}
		set
		{
			FirstSeriesIndex = value;
		}
	}

	bool Spire.Presentation.Charts.IChart.HasTitle
	{
		get
		{
			return HasTextArea;
		}
		set
		{
			// TextArea is created only the first time the title is turned on. Turning it off keeps
			// the object, so turning it back on restores the earlier title.
			if (value && TextArea == null)
			{
				TextArea = new Spire.Presentation.Charts.ChartTextArea(null, this);
			}
			HasTextArea = value;
		}
	}

	bool Spire.Presentation.Charts.IChart.IsDataProtect
	{
		get
		{
			// The getter returns false when there is no document or when the amer() collection has
			// no entries; otherwise it reads the flag from the first entry.
			if (EnsureBuilder().Document == null)
			{
				return false;
			}
			if (EnsureBuilder().Document.amer().__n4e07408562bedb8b60ce05c1() == 0)
			{
				return false;
			}
			return EnsureBuilder().Document.amer()[0].amcx;
		}
		set
		{
			// The setter has none of the getter's guards, so it needs a document with at least one
			// amer() entry.
			EnsureBuilder().Document.amer()[0].amcx = value;
		}
	}

	bool Spire.Presentation.Charts.IChart.PlotVisibleCellsOnly
	{
		get
		{
			return HasLegend2;
		}
		set
		{
			HasLegend2 = value;
		}
	}

	Spire.Presentation.Charts.ChartTextArea Spire.Presentation.Charts.IChart.ChartTitle
	{
		get
		{
			return TextArea;
		}
	}

	bool Spire.Presentation.Charts.IChart.HasDataTable
	{
		get
		{
			return HasDataTable;
		}
		set
		{
			HasDataTable = value;
		}
	}

	bool Spire.Presentation.Charts.IChart.HasLegend
	{
		get
		{
			return HasLegend;
		}
		set
		{
			HasLegend = value;
		}
	}

	Spire.Presentation.Charts.ChartLegend Spire.Presentation.Charts.IChart.ChartLegend
	{
		get
		{
			return Legend;
		}
		set
		{
			Legend = value;
		}
	}

	Spire.Presentation.Charts.ChartDataTable Spire.Presentation.Charts.IChart.ChartDataTable
	{
		get
		{
			return DataTable;
		}
	}

	Spire.Presentation.Charts.ChartStyle Spire.Presentation.Charts.IChart.ChartStyle
	{
		get
		{
			return Style;
		}
		set
		{
			Style = value;
		}
	}

	Spire.Presentation.Charts.ChartType Spire.Presentation.Charts.IChart.Type
	{
		get
		{
			return Kind;
		}
		set
		{
			// Kind is stored before the builder is touched, so the rebuild at the end runs after
			// the new type is in place.
			Kind = value;
			if (EnsureBuilder() != null)
			{
				// avva is replaced with a new empty list before the series are retyped.
				ChartData.aewj.avva = new System.Collections.ArrayList();
				System.Collections.IEnumerator enumerator = EnsureBuilder().SeriesFormats().GetEnumerator();
				try
				{
					// Each series format gets the same type. For example, a chart with one column
					// series and one line series ends with both set to value.
					while (enumerator.MoveNext())
					{
						((Spire.Presentation.Charts.ChartSeriesDataFormat)enumerator.Current).Type = value;
					}
				}
				finally
				{
					System.IDisposable disposable;
					// The enumerator is disposed only if it implements IDisposable, as a foreach
					// loop would do.
					if ((disposable = enumerator as System.IDisposable) != null)
					{
						disposable.Dispose();
					}
				}
			}
			// The series are rebuilt again after retyping, so the builder reflects the new series
			// types.
			RebuildSeries(IsSelected);
		}
	}

	Spire.Presentation.Charts.ChartPlotArea Spire.Presentation.Charts.IChart.PlotArea
	{
		get
		{
			return PlotArea;
		}
	}

	Spire.Presentation.Charts.ChartRotationThreeD Spire.Presentation.Charts.IChart.RotationThreeD
	{
		get
		{
			return Rotation3D;
		}
	}

	Spire.Presentation.Charts.ChartWallsOrFloor Spire.Presentation.Charts.IChart.BackWall
	{
		get
		{
			return BackWall;
		}
	}

	Spire.Presentation.Charts.ChartWallsOrFloor Spire.Presentation.Charts.IChart.SideWall
	{
		get
		{
			return SideWall;
		}
	}

	Spire.Presentation.Charts.ChartWallsOrFloor Spire.Presentation.Charts.IChart.Floor
	{
		get
		{
			return FloorWall;
		}
	}

	Spire.Presentation.Charts.IChartAxis Spire.Presentation.Charts.IChart.PrimaryCategoryAxis
	{
		get
		{
			return AxisX;
		}
	}

	Spire.Presentation.Charts.IChartAxis Spire.Presentation.Charts.IChart.SecondaryCategoryAxis
	{
		get
		{
			return AxisY;
		}
	}

	Spire.Presentation.Charts.IChartAxis Spire.Presentation.Charts.IChart.PrimaryValueAxis
	{
		get
		{
			return AxisZ;
		}
	}

	Spire.Presentation.Charts.IChartAxis Spire.Presentation.Charts.IChart.SecondaryValueAxis
	{
		get
		{
			return SecondaryAxis;
		}
	}

	private static LabelPosition2 ToLabelPosition(Spire.Presentation.Charts.ChartDataLabelPosition A_0)
	{
		// Each listed position maps to the LabelPosition2 member of the same name.
		switch (A_0)
		{
		case Spire.Presentation.Charts.ChartDataLabelPosition.Right:
			return LabelPosition2.Right;
		case Spire.Presentation.Charts.ChartDataLabelPosition.OutsideEnd:
			return LabelPosition2.OutsideEnd;
		case Spire.Presentation.Charts.ChartDataLabelPosition.BestFit:
			return LabelPosition2.BestFit;
		case Spire.Presentation.Charts.ChartDataLabelPosition.Top:
			return LabelPosition2.Top;
		case Spire.Presentation.Charts.ChartDataLabelPosition.Left:
			return LabelPosition2.Left;
		case Spire.Presentation.Charts.ChartDataLabelPosition.Bottom:
			return LabelPosition2.Bottom;
		case Spire.Presentation.Charts.ChartDataLabelPosition.InsideEnd:
			return LabelPosition2.InsideEnd;
		case Spire.Presentation.Charts.ChartDataLabelPosition.Center:
			return LabelPosition2.Center;
		case Spire.Presentation.Charts.ChartDataLabelPosition.InsideBase:
			return LabelPosition2.InsideBase;
		// Any other value, such as an integer cast to the enum, falls back to BestFit, the same
		// result as passing BestFit.
		default:
			return LabelPosition2.BestFit;
		}
	}
}
