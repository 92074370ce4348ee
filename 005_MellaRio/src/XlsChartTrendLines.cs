/*
 * Holds the trend lines of one chart series, found by walking up from the owner at construction,
 * and checks additions against that series. Checks run only while the parent chart is not marked
 * parsed: the series type must be in XlsChart.DEF_SUPPORT_TREND_LINES, and power or exponential
 * lines need every numeric value above zero. Serialization, cloning and both UpdateTrendLines
 * overloads walk the lines in list order and hand the work to each XlsChartTrendLine, so every
 * item must be that concrete type.
 */
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Charts;

using System;
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Parser.Biff_Records;

internal class XlsChartTrendLines : CollectionExtended<IChartTrendLine>, IChartTrendLines
{
	#region Constructors and destructors

	internal XlsChartTrendLines(AppContext book, object owner)
		: base(book, owner)
	{
		// The series is cached because every later check and the IsParsed read go through it; an
		// owner with no series ancestor fails here.
		m_serie = (XlsChartSerie)FindParent(typeof(XlsChartSerie));
		
		if (m_serie == null)
		{
			throw new ApplicationException("Not found parent chart serie");
		}
	}

	#endregion

	#region Methods

	public IChartTrendLine this[int index] {
		get
		{
			if (index < 0
				|| index >= List.Count)
				throw new ArgumentOutOfRangeException("index out of range.");
			// Validation runs on read as well, against the series' current type and values.
			this.CheckChartSupportsTrendLines();
			IChartTrendLine retValue = List[index];
			if (!this.IsParsed)
			{
				this.CheckTrendLineSupported(retValue.Type);
			}

			return retValue;
		}
	}

	public IChartTrendLine Add()
	{
		return Add(TrendLineType.Linear);
	}

	public IChartTrendLine Add(TrendLineType tType)
	{
		this.CheckChartSupportsTrendLines();
		this.CheckTrendLineSupported(tType);
		// The new line shares this collection's handle and takes the collection as its owner; its
		// type is set before it joins the list.
		XlsChartTrendLine retValue = new XlsChartTrendLine(ReservedHandle, this);
		retValue.SetType(tType);
		base.Add(retValue);

		return retValue;
	}
	public void RemoveTrendLineAt(int index)
	{
		if (index < 0
			|| index >= Count)
			throw new ArgumentOutOfRangeException("index out of range.");
		this.CheckChartSupportsTrendLines();

		this.RemoveAt(index);
	}
	[CLSCompliant(false)]
	public void Serialize(IList<IRecordStorage> container)
	{
		if (container == null)
			throw new ArgumentNullException("container");

		int index = 0;
		int amount = this.Count;
		while (index < amount)
		{
			XlsChartTrendLine line = (XlsChartTrendLine)List[index];
			line.Serialize(container); ;
			++index;
		}
	}

	private void CheckTrendLineSupported(TrendLineType type)
	{
		// Only these two types read the values, and non-numeric cells are skipped. Example:
		// numbers 4, 2.5 and 0 throw at 0, while 4 and a text cell pass.
		if (type == TrendLineType.Power
			|| type == TrendLineType.Exponential)
		{
			IXLSRange[] values = m_serie.Values.Cells;

			int index = 0;
			int amount = values.Length;
			while (index < amount)
			{
				IXLSRange value = values[index];
				if (value.HasNumber && value.NumberValue <= 0)
					throw new NotSupportedException("Power & Exponecial & Logarithmic trend lines not support negative values");
				++index;
			}
		}
	}
	public void Add(XlsChartTrendLine line)
	{
		if (line == null)
			throw new ArgumentNullException("no value assigned");
		base.Add(line);
	}

	public void CheckChartSupportsTrendLines()
	{
		// A parsed chart skips this check entirely.
		if (!this.IsParsed && System.Array.IndexOf<ExcelChartType>(XlsChart.DEF_SUPPORT_TREND_LINES, m_serie.SerieType) == -1)
			throw new ArgumentNullException("Trend Lines Enumerator");
	}


	internal void UpdateTrendLines(bool[] solvedValuesResult)
	{
		// Each line recomputes itself from the given flags; the overload below does the same from
		// changed indexes.
		List<IChartTrendLine> list = InnerList;
		int index = 0;
		int amount = list.Count;
		while (index < amount)
		{
			XlsChartTrendLine chartLine = (XlsChartTrendLine)list[index];
			chartLine.ConstrateTrendLine(solvedValuesResult);
			++index;
		}
	}

	internal void UpdateTrendLines(int[] changedIndexes)
	{
		List<IChartTrendLine> list = InnerList;
		int index = 0;
		int amount = list.Count;
		while (index < amount)
		{
			XlsChartTrendLine chartLine = (XlsChartTrendLine)list[index];
			chartLine.ConstrateTrendLine(changedIndexes);
			++index;
		}
	}

	private bool IsParsed {
		get { return m_serie.ParentChart.IsParsed; }
	}

	public XlsChartTrendLines Clone(object parent, Dictionary<int, int> dixFormats, Dictionary<string, string> hashNames)
	{
		XlsChartTrendLines retValue;
		if(parent == null)
			throw new ArgumentNullException("Can't clone TrendLinesCollection without Parent");

		// The copy is built under the new parent, so that parent needs a series ancestor or the
		// constructor throws; each line is cloned with the copy as its owner.
		retValue = new XlsChartTrendLines(this.ReservedHandle, parent);
		int index = 0;
		int amount = this.Count;
		while(index < amount)
		{
			XlsChartTrendLine line = (XlsChartTrendLine)this.List[index];
			retValue.Add(line.Clone(retValue, dixFormats, hashNames));
			++index;
		}

		return retValue;
	}

	#endregion

	#region Private fields

	private XlsChartSerie m_serie;

	#endregion
}
