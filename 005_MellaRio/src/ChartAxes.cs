/*
 * Models one set of chart axes, either primary or secondary, for a chart. It holds the axis-parent
 * record, an optional position record, category, value and series axes, and a default-formats
 * collection. ReadRecords walks a BIFF record list from the axis-parent record through its
 * Begin/End block and hands axis, text, plot-area and format records to helper parsers that all
 * advance the same index. SerializeRecords writes the structure back in a fixed order. The set is
 * primary only while ParentAxesType is 0, and EnsureDefaultFormats gives both of the chart's axis
 * sets one shared formats collection.
 */
using System;
using System.Collections.Generic;
using MellaRio;
using MellaRio.Charts;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;

internal class ChartAxes: XlsObject
{
	/*************************** Data Types ***********************************/

	private AxisParentRecord mAxisParent;
	private PositionRecord mChartPos;
	private XlsChartCategoryAxis mCategories;
	private XlsChartValueAxis mValues;
	private XlsChartSeriesAxis mSeries;
	internal XlsChart Chart;
	private ChartDefaultFormatsCollection mDefaultFormats;

	/************************** Constructors **********************************/

	internal ChartAxes(ApplicationHost handle, object parent) : this(handle, parent, true)
	{
	}

	internal ChartAxes( ApplicationHost handle, object parent, bool createNew ):base( handle, parent )
	{
		// The axis-parent record must exist before anything reads IsPrimaryAxis, because that
		// property dereferences it.
		mAxisParent = (AxisParentRecord)RecordFactory.CreateRecord(TBIFFRecord.ChartAxisParent);

		if (createNew)
		{
			this.mCategories = new ChartCategoryAxis((ObjectHandle)(object)handle, this, MellaRio.AxisType.Category, IsPrimaryAxis);
			this.mValues = new ChartValueAxis((ObjectHandle)(object)handle, this, MellaRio.AxisType.Value, IsPrimaryAxis);
		}

		if (!IsPrimaryAxis)
			mAxisParent.ParentAxesType = (ushort)1;

		// Throws when no XlsChart ancestor exists, so these axes cannot be built outside a chart.
		InitChart();
	}

	private void InitChart()
	{
		if ((this.Chart = (XlsChart) this.FindParent(typeof (XlsChart))) == null)
			throw new ArgumentException("At least one chart parent should exists.");
	}

	/******************************* Methods **********************************/

	internal void ReadRecords( IList<BiffRecordRaw> array, ref int i )
	{
		BiffRecordRaw rec;
		int beginNumber;
		bool chartDataAdded;
		ChartPlotArea plotArea;
		TBIFFRecord typeCode;

		if( array == null )
			throw new ArgumentNullException( "array" );

		// Precondition: array[i] is the axis-parent record and the next record is Begin; otherwise
		// the cast or CheckTypeCode fails.
		mAxisParent = (AxisParentRecord)array[i];
		i++;
		rec = array[i];
		rec.CheckTypeCode(TBIFFRecord.Begin);
		i++;
		// Counts the open block for the Begin just consumed. The loop stops after the matching
		// End, and the loop increment then leaves i one past that End.
		beginNumber = 1;
		chartDataAdded = false;

		for (; beginNumber != 0; i++)
		{
			rec = array[i];
			typeCode = rec.TypeCode;

			switch (typeCode)
			{
				case TBIFFRecord.Begin:
				{
					// Nested Begin blocks are skipped whole; the minus one offsets the loop's own
					// increment.
					i = BiffRecordRaw.SkipBeginEndBlock( array, i ) - 1;
					break;
				}

				case TBIFFRecord.End:
				{
					beginNumber --;
					break;
				}

				case TBIFFRecord.ChartPlotArea:
				{
					plotArea = new ChartPlotArea( (ObjectHandle)(object)ReservedHandle, Chart, array, ref i );
					// A position record seen before the plot-area record overrides the plot area's
					// coordinates. One seen afterwards is only used by the fallback below.
					if (plotArea != null && mChartPos != null)
					{
						plotArea.X = mChartPos.X;
						plotArea.IsXMode = true;
						plotArea.Y = mChartPos.Y;
						plotArea.IsYMode = true;
						plotArea.Width = mChartPos.Width;
						plotArea.Height = mChartPos.Height;
					}
					Chart.PlotArea = plotArea;
					chartDataAdded = true;
					break;
				}

				case TBIFFRecord.ChartPos:
				{
					mChartPos = (PositionRecord)rec;
					break;
				}

				case TBIFFRecord.ChartText:
				{
					ParseText(array, ref i);
					break;
				}

				case TBIFFRecord.ChartAxis:
				{
					ParseAxis(array, ref i);
					break;
				}

				case TBIFFRecord.ChartChartFormat:
				{
					this.ParseChart(array, ref i);
					break;
				}
			}
		}

		// Without a plot-area record, a position record alone still produces a plot area, sized
		// from it, unless the chart already has one.
		if (!chartDataAdded && Chart.PlotArea == null && mChartPos != null)
		{
			plotArea = new ChartPlotArea( (ObjectHandle)(object)ReservedHandle, Chart );
			plotArea.X = mChartPos.X;
			plotArea.IsXMode = true;
			plotArea.Y = mChartPos.Y;
			plotArea.IsYMode = true;
			plotArea.Width = mChartPos.Width;
			plotArea.Height = mChartPos.Height;
			Chart.PlotArea = plotArea;
		}
	}

	private void ParseAxis(IList<BiffRecordRaw> array, ref int i)
	{
		if (array == null)
			throw new ArgumentNullException("array");

		BiffRecordRaw rec = array[i];
		rec.CheckTypeCode(TBIFFRecord.ChartAxis);
		AxisRecord2 temp = (AxisRecord2)array[i];
		// The axis kind selects the field to fill, so a second axis of the same kind replaces the
		// first; any other kind throws.
		AxisRecord2.AxisKind axytp = temp.Typ;
		switch (axytp)
		{
			case AxisRecord2.AxisKind.Category:
				mCategories = new ChartCategoryAxis((ObjectHandle)(object)ReservedHandle, this, array, ref i, mAxisParent.ParentAxesType == 0);
				break;
			case AxisRecord2.AxisKind.Value:
				mValues = new ChartValueAxis((ObjectHandle)(object)ReservedHandle, this, array, ref i, mAxisParent.ParentAxesType == 0);
				break;
			case AxisRecord2.AxisKind.Series:
				mSeries = new ChartSeriesAxis((ObjectHandle)(object)ReservedHandle, this, array, ref i, mAxisParent.ParentAxesType == 0);
				break;
			default:
				throw new ArgumentOutOfRangeException("axis");
		}
		// Steps back one so the caller's loop increment lands on the record after the axis.
		i--;
	}

	private void ParseText(IList<BiffRecordRaw> array, ref int i)
	{
		XlsChartTextArea text = null;
		ObjectTextLinkType link;

		if( array == null )
			throw new ArgumentNullException("array");

		text = new ChartTextArea( (ObjectHandle)(object)ReservedHandle, this );
		// Uses the same minus-one convention as the Begin case so ReadRecords' increment lands
		// correctly.
		i = text.ParseFromList( array, i ) - 1;

		// A text becomes an axis title only if that axis was already parsed; other link types, or
		// texts before their axis, are not kept here.
		link = text.ObjectLink.LinkType;

		switch (link)
		{
			case ObjectTextLinkType.YAxis:
				if (mValues != null)
					mValues.SetTitle(text);
				break;
			case ObjectTextLinkType.XAxis:
				if (mCategories != null)
					mCategories.SetTitle(text);
				break;
			case ObjectTextLinkType.ZAxis:
				if (mSeries != null)
					mSeries.SetTitle(text);
				break;
		}
	}

	private void ParseChart(IList<BiffRecordRaw> array, ref int i)
	{
		XlsChartFormatCollection coll;

		if (array == null)
			throw new ArgumentNullException("array");

		// Requires mDefaultFormats to be set, normally by EnsureDefaultFormats, or this
		// dereference fails.
		if (IsPrimaryAxis)
			coll = mDefaultFormats.PrimaryFormats;
		else
			coll = mDefaultFormats.SecondaryFormats;

		XlsChartFormat format = new ChartFormat((ObjectHandle)(object)ReservedHandle, coll);
		format.ParseFromList(array, ref i);
		coll.Add(format, false);
		i--;
	}

	public void SerializeRecords( RecordArrayList list )
	{
		if( null == list )
			throw new ArgumentNullException( "list" );

		// An axis set without an axis-parent record writes nothing, not even Begin/End.
		if (mAxisParent == null)
			return;

		// The series axis is written only for chart types listed as supporting it, and only from
		// the primary set.
		bool hasSeriesAxis = Array.IndexOf(XlsChart.DEF_SUPPORT_SERIES_AXIS, Chart.ChartType) != -1;
		list.Add((BiffRecordRaw)this.mAxisParent.Clone());
		list.Add((BiffRecordRaw)RecordFactory.CreateRecord(TBIFFRecord.Begin));

		// Only the primary set writes the position record.
		if (mChartPos != null && IsPrimaryAxis)
			list.Add((BiffRecordRaw)this.mChartPos.Clone());

		// Order is fixed: all axis data first, then all titles, then plot area and formats, closed
		// by End.
		if (mCategories != null)
			mCategories.SerializeDataToList(list);

		if (mValues != null)
			mValues.SerializeDataToList(list);

		if (mSeries != null && mAxisParent.ParentAxesType == 0 && hasSeriesAxis)
			mSeries.SerializeDataToList(list);

		if (mCategories != null)
			mCategories.SerializeTitle(list);

		if (mValues != null)
			mValues.SerializeTitle(list);

		if (mSeries != null && mAxisParent.ParentAxesType == 0 && hasSeriesAxis)
			mSeries.SerializeTitle(list);

		if (IsPrimaryAxis)
		{
			// The plot area is written once, by the primary set; the secondary set writes only its
			// formats.
			Chart.SerializePlotArea(list);
			mDefaultFormats.PrimaryFormats.SerializeDataToList(list);
		}
		else
			mDefaultFormats.SecondaryFormats.SerializeDataToList(list);

		list.Add((BiffRecordRaw)RecordFactory.CreateRecord(TBIFFRecord.End));
	}

	/********************************** Properties ****************************/

	internal AxisParentRecord GetAxisParent()
	{
		// Recreates the record lazily, so callers never receive null.
		if (mAxisParent == null)
			mAxisParent = (AxisParentRecord)RecordFactory.CreateRecord(TBIFFRecord.ChartAxisParent);

		return mAxisParent;
	}

	public XlsChartFormatCollection GetActiveFormats()
	{
		if (this.IsPrimaryAxis)
			return this.mDefaultFormats.PrimaryFormats;

		return this.mDefaultFormats.SecondaryFormats;
	}

	public bool IsPrimaryAxis
	{
		get 
		{
			// Any nonzero ParentAxesType counts as secondary.
			if (this.mAxisParent.ParentAxesType != 0)
				return false;

			return true;
		}
	}

	public XlsChartCategoryAxis GetCategoryAxis()
	{
		return this.mCategories;
	}

	public void SetCategoryAxis(XlsChartCategoryAxis value)
	{
		this.mCategories = value;
	}

	public XlsChartValueAxis GetValueAxis()
	{
		return this.mValues;
	}

	public void SetValueAxis(XlsChartValueAxis value)
	{
		this.mValues = value;
	}

	public XlsChartSeriesAxis GetSeriesAxis()
	{
		return this.mSeries;
	}

	public void SetSeriesAxis(XlsChartSeriesAxis value)
	{
		mSeries = value;
	}

	internal XlsChart GetParentChart()
	{
		// Looks up the parent on every call, unlike the Chart field cached by InitChart.
		object chart = FindParent(typeof(XlsChart));
		if (chart == null)
			throw new ArgumentException("Failed to find parent Chart");
		return chart as XlsChart;
	}

	public ChartDefaultFormatsCollection GetDefaultFormats()
	{
		return mDefaultFormats;
	}

	public void EnsureDefaultFormats()
	{
		// Whichever instance this is called on, one collection is assigned to both the chart's
		// primary and secondary axis sets.
		ChartDefaultFormatsCollection formats = new ChartDefaultFormatsCollection(this.ReservedHandle, GetParentChart().PrimaryParentAxis, GetParentChart().SecondaryParentAxis);
		GetParentChart().PrimaryParentAxis.mDefaultFormats = formats;
		GetParentChart().SecondaryParentAxis.mDefaultFormats = formats;
		// While a workbook loads, no starter format is added; ParseChart fills the collection from
		// the records instead.
		if (Chart.ParentWorkbook.Loading)
			return;
		XlsChartFormat format = new ChartFormat((ObjectHandle)(object)this.ReservedHandle, formats.PrimaryFormats);
		formats.PrimaryFormats.Add(format, false);
	}

	public void InitializeAxes(bool createAxes)
	{
		// Replaces the axis-parent with a secondary one (type 1) plus a fresh position record;
		// axes already present are kept.
		mAxisParent = (AxisParentRecord)RecordFactory.CreateRecord(TBIFFRecord.ChartAxisParent);
		mAxisParent.ParentAxesType = (ushort)1;

		mChartPos = (PositionRecord)RecordFactory.CreateRecord(TBIFFRecord.ChartPos);

		if (createAxes)
		{
			if (this.mCategories == null)
				this.mCategories = new ChartCategoryAxis((ObjectHandle)(object)ReservedHandle, this, MellaRio.AxisType.Category, false);

			if (this.mValues == null)
				this.mValues = new ChartValueAxis((ObjectHandle)(object)ReservedHandle, this, MellaRio.AxisType.Value, false);
		}
	}

	public ChartAxes CloneChartAxes(object parent, Dictionary<int, int> sheetIndexMap, Dictionary<string, string> sheetNameMap)
	{
		// MemberwiseClone shares every reference; the lines below replace each one that must
		// belong to the copy.
		ChartAxes retval = (ChartAxes)this.MemberwiseClone();
		// The parent is set before InitChart so Chart points to the new chart rather than the
		// source's.
		retval.SetParent(parent);

		retval.InitChart();
		retval.mAxisParent = (AxisParentRecord)ListCopier.CloneObject(mAxisParent);
		retval.mChartPos = (PositionRecord)ListCopier.CloneObject(mChartPos);

		if (IsPrimaryAxis)
		{
			if (mDefaultFormats != null)
				retval.mDefaultFormats = mDefaultFormats.CloneForPrimary(retval);
		}
		else if (mDefaultFormats != null)
		{
			// A secondary clone reuses the default formats of the new chart's primary axes, so
			// those must have been cloned first.
			retval.mDefaultFormats = retval.GetParentChart().PrimaryParentAxis.GetDefaultFormats();
			// The secondary formats are copied into that shared collection rather than into a
			// separate one.
			mDefaultFormats.CloneForSecondary(retval.mDefaultFormats, retval);
		}

		// Axes are cloned against the copy so they belong to it; null axes stay null.
		if (mSeries != null)
			retval.mSeries = (XlsChartSeriesAxis)mSeries.Clone(retval, sheetIndexMap, sheetNameMap);

		if (mValues != null)
			retval.mValues = (XlsChartValueAxis)mValues.Clone(retval, sheetIndexMap, sheetNameMap);

		if (mCategories != null)
			retval.mCategories = (XlsChartCategoryAxis)mCategories.Clone(retval, sheetIndexMap, sheetNameMap);

		return retval;
	}

	public void ClearGridLines()
	{
		// Each axis present has both its major and minor gridlines turned off; missing axes are
		// skipped.
		if (mCategories != null)
		{
			mCategories.HasMajorGridLines = false;
			mCategories.HasMinorGridLines = false;
		}

		if (mValues != null)
		{
			mValues.HasMajorGridLines = false;
			mValues.HasMinorGridLines = false;
		}

		if (mSeries != null)
		{
			mSeries.HasMajorGridLines = false;
			mSeries.HasMinorGridLines = false;
		}
	}

	/// <summary>
	/// Forwards the same array to each existing axis so all three mark into one set of flags.
	/// </summary>
	internal void MarkAxisReferences( bool[] usedRefs )
	{
		if (this.mValues != null)
			mValues.MarkUsedReferences(usedRefs);

		if (this.mCategories != null)
			mCategories.MarkUsedReferences(usedRefs);

		if (this.mSeries != null)
			mSeries.MarkUsedReferences(usedRefs);
	}

	/// <summary>
	/// Forwards the same index map to each existing axis.
	/// </summary>
	internal void UpdateAxisReferenceIndexes(int[] listIndex)
	{
		if (mValues != null)
			this.mValues.UpdateReferenceIndexes( listIndex );

		if (mCategories != null)
			this.mCategories.UpdateReferenceIndexes( listIndex );

		if (mSeries != null)
			this.mSeries.UpdateReferenceIndexes( listIndex );
	}

	internal void ResetAxis(bool isCategory)
	{
		// False clears the value axis instead; the series axis is never cleared by this method.
		if (isCategory)
		{
			mCategories = null;
			return;
		}

		mValues = null;
	}
}
