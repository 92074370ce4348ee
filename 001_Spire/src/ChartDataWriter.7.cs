/*
 * Copies a chart axis's settings onto an AnimationEffect6 target and implements the chart's IChart
 * members over this class's own state. ApplyAxisFormat reads the axis and writes to the target
 * only where the axis holds an explicit value, so settings left unset on the axis leave the target
 * as it was. Most IChart properties forward to a field or property of this class. The fill, grid
 * line, effect and 3D effect members all go through GetEffectFormat, and the series data goes
 * through GetSeriesData, which reloads the series before returning DataSource. Setting IChart.Type
 * pushes the new type into each series format and then reloads.
 */
using System;
using System.Collections;
using Spire.Presentation;
using Spire.Presentation.Charts;
using Spire.Presentation.Collections;
using Spire.Presentation.Drawing;

internal partial class ChartDataWriter : ShapeBase, IChart
{
	/// <summary>
	/// A null axis returns at once and leaves the target untouched. Explicit values are guarded by
	/// NaN checks or IsAuto flags. Where a value is written, a call passing false on the same part
	/// of the target usually comes first, as with the number format, title layout, major unit,
	/// maximum and minimum.
	/// </summary>
	private void ApplyAxisFormat(ChartAxis axis, AnimationEffect6 target)
	{
		if (axis == null)
		{
			return;
		}
		if (axis.ze)
		{
			target.Spin(AxisKind.Secondary);
		}
		if (axis.NumberFormat != "" && axis.NumberFormat != "")
		{
			target.Duration().__n5feceb66ffc86f38d952786c(false);
			target.Duration().__n5feceb66ffc86f38d952786c(axis.NumberFormat);
		}
		if (axis.ChartEffectFormat.Line.FillFormat.FillType == FillFormatType.None)
		{
			target.TimelineView().__n5feceb66ffc86f38d952786c(FrameKind.None);
		}
		if (!double.IsNaN(axis.ChartEffectFormat.Line.Width))
		{
			target.TimelineView().__n6b86b273ff34fce19d6b804e().__n5feceb66ffc86f38d952786c(axis.ChartEffectFormat.Line.Width);
		}
		target.IsPreserved(axis.IsVisible);
		if (axis.MajorGridTextLines.FillFormat.FillType == FillFormatType.None)
		{
			target.IsRunning().__n5feceb66ffc86f38d952786c(FrameKind.None);
		}
		if (axis.MajorGridTextLines.FillFormat.FillType == FillFormatType.Solid)
		{
			target.IsRunning().__n5feceb66ffc86f38d952786c(axis.MajorGridTextLines.FillFormat.SolidFillColor.Color);
			target.IsRunning().__n5feceb66ffc86f38d952786c(false);
		}
		if (axis.MinorGridLines.FillFormat.FillType == FillFormatType.None)
		{
			target.__n6b51d431df5d7f141cbececc().__n5feceb66ffc86f38d952786c(FrameKind.None);
		}
		if (axis.HasTitle)
		{
			// Title text is read through TextFrame2.GetText only when Text is not empty; otherwise
			// an empty string is written.
			target.TimerTarget().__n5feceb66ffc86f38d952786c(axis.Title.TextProperties.Text != "" ? (axis.Title.TextProperties as TextFrame2).GetText() : "");
			// The title font comes from zs when it is set and from zq otherwise; the next line
			// makes the same choice again to find the colour.
			target.TimerTarget().__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(BuildFont((ITextFrameProperties)(axis.Title.zs != null ? axis.Title.zs : axis.Title.zq), true, false));
			TextFrame2 textProperties = axis.Title.zs != null ? axis.Title.zs : axis.Title.zq;

			// Only the first paragraph's default solid fill colour is copied; with no paragraphs
			// or a fill that is not solid, no colour is written.
			if (textProperties.__nc2356069e9d1e79ca9243781().Count > 0 &&
				textProperties.__nc2356069e9d1e79ca9243781()[0].ParagraphProperties.DefaultTextRangeProperties.Fill.FillType == FillFormatType.Solid)
			{
				target.TimerTarget().__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(textProperties.__nc2356069e9d1e79ca9243781()[0].ParagraphProperties.DefaultTextRangeProperties.Fill.SolidColor.Color);
			}
			// Title position and size are multiplied by 4000 and truncated to int, so a Left of
			// 0.25 is written as 1000 and 0.1234 as 493.
			if (!float.IsNaN(axis.Title.Left))
			{
				target.TimerTarget().__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(false);
				target.TimerTarget().__n5feceb66ffc86f38d952786c().__nd4735e3a265e16eee03f5971((int)(axis.Title.Left * 4000f));
			}
			if (!float.IsNaN(axis.Title.Top))
			{
				target.TimerTarget().__n5feceb66ffc86f38d952786c().__n6b86b273ff34fce19d6b804e(false);
				target.TimerTarget().__n5feceb66ffc86f38d952786c().__n4e07408562bedb8b60ce05c1((int)(axis.Title.Top * 4000f));
			}
			// Size is written only when both Height and Width are set, so a title with one NaN
			// dimension keeps the target's size.
			if (!float.IsNaN(axis.Title.Height) && !float.IsNaN(axis.Title.Width))
			{
				target.TimerTarget().__n5feceb66ffc86f38d952786c().__nd4735e3a265e16eee03f5971(false);
				target.TimerTarget().__n5feceb66ffc86f38d952786c().__n6b86b273ff34fce19d6b804e((int)(axis.Title.Height * 4000f));
				target.TimerTarget().__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c((int)(axis.Title.Width * 4000f));
			}
			// Bottom and Top axes give the title 0, Left and Right axes give it 90, and any other
			// position writes nothing.
			switch (axis.Position)
			{
			case AxisPositionType.Bottom:
				target.TimerTarget().__n5feceb66ffc86f38d952786c(0);
				break;
			case AxisPositionType.Top:
				target.TimerTarget().__n5feceb66ffc86f38d952786c(0);
				break;
			case AxisPositionType.Left:
				target.TimerTarget().__n5feceb66ffc86f38d952786c(90);
				break;
			case AxisPositionType.Right:
				target.TimerTarget().__n5feceb66ffc86f38d952786c(90);
				break;
			default:
				break;
			}
		}
		// Each IsAuto flag gates its own value, so automatic scaling leaves the target's major
		// unit, bounds and minor unit as they were.
		if (!axis.IsAutoMajor)
		{
			target.IsSpeedDirty(false);
			target.RepeatCount(axis.MajorUnit);
		}
		if (!axis.IsAutoMax)
		{
			target.IsPathDirty(false);
			target.StartOffset(axis.MaxValue);
		}
		if (!axis.IsAutoMin)
		{
			target.IsReady(false);
			target.__nef2d127de37b942baad06145(axis.MinValue);
		}
		if (!axis.IsAutoMinor)
		{
			target.EndOffset(axis.MinorUnit);
		}
		target.LogBase(axis.LogScale);
		// Unlisted display units fall back to None, so this value is written on every call, unlike
		// the base and major unit scales below, which write nothing for other values.
		switch (axis.DisplayUnit)
		{
		case ChartDisplayUnitType.Hundreds:
			target.PathSource().__n5feceb66ffc86f38d952786c(DisplayUnitCode.Hundreds);
			break;
		case ChartDisplayUnitType.Thousands:
			target.PathSource().__n5feceb66ffc86f38d952786c(DisplayUnitCode.Thousands);
			break;
		case ChartDisplayUnitType.Millions:
			target.PathSource().__n5feceb66ffc86f38d952786c(DisplayUnitCode.Millions);
			break;
		case ChartDisplayUnitType.Billions:
			target.PathSource().__n5feceb66ffc86f38d952786c(DisplayUnitCode.Billions);
			break;
		case ChartDisplayUnitType.Trillions:
			target.PathSource().__n5feceb66ffc86f38d952786c(DisplayUnitCode.Trillions);
			break;
		default:
			target.PathSource().__n5feceb66ffc86f38d952786c(DisplayUnitCode.None);
			break;
		}
		switch (axis.BaseUnitScale)
		{
		case ChartBaseUnitType.Days:
			target.EaseType(CropMode.Days);
			break;
		case ChartBaseUnitType.Months:
			target.EaseType(CropMode.Months);
			break;
		case ChartBaseUnitType.Years:
			target.EaseType(CropMode.Years);
			break;
		default:
			break;
		}
		switch (axis.MajorUnitScale)
		{
		case ChartBaseUnitType.Days:
			target.FadeEase(CropMode.Days);
			break;
		case ChartBaseUnitType.Months:
			target.FadeEase(CropMode.Months);
			break;
		case ChartBaseUnitType.Years:
			target.FadeEase(CropMode.Years);
			break;
		default:
			break;
		}
		target.IsInitialized(axis.IsLogScale);
		target.IsLooping(axis.IsReversed);
		switch (axis.TickLabelPosition)
		{
		case TickLabelPositionType.TickLabelPositionHigh:
			target.FillMode(QuadKind.High);
			break;
		case TickLabelPositionType.TickLabelPositionLow:
			target.FillMode(QuadKind.Low);
			break;
		case TickLabelPositionType.TickLabelPositionNextToAxis:
			target.FillMode(QuadKind.NextToAxis);
			break;
		case TickLabelPositionType.TickLabelPositionNone:
			target.FillMode(QuadKind.None);
			break;
		default:
			break;
		}
		// RestartMode is reset to None on every call before the major tick mark is mapped;
		// unlisted tick marks also map to None.
		target.RestartMode(Alignment6.None);
		switch (axis.MajorTickMark)
		{
		case TickMarkType.TickMarkCross:
			target.RepeatMode(Alignment6.Cross);
			break;
		case TickMarkType.TickMarkInside:
			target.RepeatMode(Alignment6.Inside);
			break;
		case TickMarkType.TickMarkNone:
			target.RepeatMode(Alignment6.None);
			break;
		case TickMarkType.TickMarkOutside:
			target.RepeatMode(Alignment6.Outside);
			break;
		default:
			target.RepeatMode(Alignment6.None);
			break;
		}
		// Only the Custom crossing also writes the CrossAt value; unlisted crossing types write
		// nothing.
		switch (axis.ChartCrossType)
		{
		case ChartCrossesType.AxisCrossesAtZero:
			target.State(CrossesCode.AutoZero);
			break;
		case ChartCrossesType.Maximum:
			target.State(CrossesCode.Maximum);
			break;
		case ChartCrossesType.Custom:
			target.State(CrossesCode.Custom);
			target.Duration(axis.CrossAt);
			break;
		default:
			break;
		}
		// The tick label font is written on every call; rotation follows only when TextProperties
		// is not null and its Rotation is not NaN.
		target.Duration().__n5feceb66ffc86f38d952786c(BuildFont(axis.TextProperties, false, false));
		if (axis.TextProperties != null && !float.IsNaN((axis.TextProperties as TextFrame2).Rotation))
		{
			target.Duration().__nd4735e3a265e16eee03f5971(false);
			// The cast binds before the negation, so a Rotation of -45.7 is truncated to -45 and
			// written as 45.
			target.Duration().__n6b86b273ff34fce19d6b804e((int)(axis.TextProperties as TextFrame2).Rotation * -1);
		}
	}

	/// <summary>
	/// Reads the chart type through the serializer's ChildTimelineWriter rather than from this
	/// object's ChartKind.
	/// </summary>
	internal ChartType ResolveChartType(AnimationSerializer serializer)
	{
		return serializer.ChildTimelineWriter.rle().__n6b86b273ff34fce19d6b804e();
	}

	bool IChart.PlotVisibleCellsOnly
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

	int IChart.GapDepth
	{
		get
		{
			return DepthGap;
		}
		set
		{
			DepthGap = value;
		}
	}

	int IChart.GapWidth
	{
		get
		{
			return Gap;
		}
		set
		{
			Gap = value;
		}
	}

	/// <summary>
	/// The fill, grid line, effect and 3D effect members below all read through this one accessor,
	/// so they share the same EffectFormat source.
	/// </summary>
	internal ChartEffectFormat GetEffectFormat()
	{
		return EffectFormat;
	}

	public FillFormat GetFillFormat()
	{
		return GetEffectFormat().Fill;
	}

	IChartGridLine IChart.GridLine
	{
		get
		{
			return GetEffectFormat().Line;
		}
	}

	EffectDag IChart.Effect
	{
		get
		{
			return GetEffectFormat().Effect;
		}
	}

	FormatThreeD IChart.Effect3D
	{
		get
		{
			return GetEffectFormat().Effect3D;
		}
	}

	DisplayBlanksAsType IChart.DisplayBlanksAs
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

	/// <summary>
	/// LoadSeries runs with AutoFlag on every call before DataSource is returned, so each read
	/// reloads the series; the Type setter checks the result for null.
	/// </summary>
	internal ChartDataSource GetSeriesData()
	{
		LoadSeries(AutoFlag);
		return DataSource;
	}

	ChartData IChart.ChartData
	{
		get
		{
			// Built once on the first read from the loaded series data and cached in
			// ChartDataValue; later reads return the cached object without reloading.
			if (ChartDataValue == null)
			{
				ChartDataValue = new ChartData(GetSeriesData());
			}
			return ChartDataValue;
		}
	}

	ChartSeriesFormatCollection IChart.Series
	{
		get
		{
			// Unlike ChartData, this reads DataSource directly without calling LoadSeries first,
			// and Categories does the same.
			return DataSource.GetSeriesFormats();
		}
	}

	ChartCategoryCollection IChart.Categories
	{
		get
		{
			return DataSource.GetCategories();
		}
	}

	bool IChart.HasTitle
	{
		get
		{
			return HasTextArea;
		}
		set
		{
			HasTextArea = value;
		}
	}

	ChartTextArea IChart.ChartTitle
	{
		get
		{
			return TextArea;
		}
	}

	bool IChart.HasDataTable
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

	bool IChart.HasLegend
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

	ChartLegend IChart.ChartLegend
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

	ChartDataTable IChart.ChartDataTable
	{
		get
		{
			return DataTable;
		}
	}

	ChartStyle IChart.ChartStyle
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

	ChartType IChart.Type
	{
		get
		{
			return ChartKind;
		}
		set
		{
			// ChartKind is stored before the series are touched, and LoadSeries still runs at the
			// end even when there is no series data.
			ChartKind = value;
			if (GetSeriesData() != null)
			{
				// rkw on ChartData's ChildTimelineWriter is replaced with an empty ArrayList
				// before any series type changes.
				ChartData.ChildTimelineWriter.rkw = new ArrayList();
				// Each call to GetSeriesData reloads the series, so both the null check and this
				// enumeration trigger LoadSeries. The enumerator is disposed in the finally block
				// when it implements IDisposable, matching what foreach does.
				IEnumerator enumerator = GetSeriesData().GetSeriesFormats().GetEnumerator();
				try
				{
					while (enumerator.MoveNext())
					{
						ChartSeriesDataFormat series = (ChartSeriesDataFormat)enumerator.Current;
						series.Type = value;
					}
				}
				finally
				{
					IDisposable disposable = enumerator as IDisposable;
					if (disposable != null)
					{
						disposable.Dispose();
					}
				}
			}
			LoadSeries(AutoFlag);
		}
	}

	ChartPlotArea IChart.PlotArea
	{
		get
		{
			return PlotArea;
		}
	}

	ChartRotationThreeD IChart.RotationThreeD
	{
		get
		{
			return Rotation3D;
		}
	}

	ChartWallsOrFloor IChart.BackWall
	{
		get
		{
			return BackWall;
		}
	}
}
