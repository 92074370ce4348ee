/*
 * Holds one axis group of a chart: it is primary when the axis-parent record's Index is 0 and
 * secondary otherwise, and it owns the category, value and series axes, a position record and a
 * reference to the chart's default formats. ReadChartRecords consumes a ChartAxisParent record and
 * the Begin/End block after it from a flat BIFF record list, handing nested records to parse
 * helpers that all advance one shared row cursor. WriteRecords emits the same structure back.
 * EnsureDefaultFormats gives the primary and secondary groups one shared formats collection, which
 * ParseFormat, WriteRecords and GetCurrentFormats dereference, so it must be set before they run.
 * CloneAxes copies the records, formats and axes onto a group attached to a new parent.
 */
using System;
using System.Collections.Generic;
using MellaRio;
using MellaRio.Charts;
using MellaRio.Core;
using MellaRio.Core.Parser;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Collections;

namespace MellaRio.Core.Spreadsheet.Charts
{
	internal class XlsChartAxes : XlsObject
	{
		/// <summary>
		/// Its Index decides primary (0) or secondary; IsPrimary reads it without a null check, so
		/// every constructor creates it before anything else.
		/// </summary>
		private ChartAxisParentRecord m_axisParent;
		/// <summary>
		/// Set from a ChartPos record inside the block; it sizes the plot area and is written only
		/// by the primary group.
		/// </summary>
		private ChartPosRecord m_position;
		private XlsChartCategoryAxis m_categoryAxis;
		private XlsChartValueAxis m_valueAxis;
		private XlsChartSeriesAxis m_seriesAxis;
		/// <summary>
		/// Owning chart, resolved through the parent chain by SearchParent, which throws when none
		/// is found.
		/// </summary>
		internal XlsChart Chart;
		/// <summary>
		/// The same instance is shared with the chart's other axis group; EnsureDefaultFormats or
		/// CloneAxes assigns it.
		/// </summary>
		private ChartDefaultFormatsCollection m_formats;

		#region Constructors

		internal XlsChartAxes( IWorkbookApplication application, object parent )
			: this( application, parent, true )
		{
		}

		/// <summary>
		/// IsPrimary is read from the freshly created record, so the axes get that record's default
		/// Index; any nonzero default is then normalized to 1.
		/// </summary>
		internal XlsChartAxes( IWorkbookApplication application, object parent, bool create )
			: base( application, parent )
		{
			m_axisParent = (ChartAxisParentRecord)BiffRecordFactory.CreateRecord( TBIFFRecord.ChartAxisParent );

			if ( create )
			{
				m_categoryAxis = new ChartCategoryAxis( (ExcelObjectFactory)application, this, AxisType.Category, IsPrimary );
				m_valueAxis = new ChartValueAxis( (ExcelObjectFactory)application, this, AxisType.Value, IsPrimary );
			}

			if ( !IsPrimary )
				m_axisParent.Index = (ushort)1;

			// Runs in every construction path because reading and writing dereference Chart.
			SearchParent();
		}

		private void SearchParent()
		{
			Chart = (XlsChart)FindParent( typeof( XlsChart ) );
			if ( Chart == null )
				throw new ArgumentException( XlsMsg.msgChartNotFoundInHierarchy );
		}

		#endregion

		/// <summary>
		/// Expects arrRecords[iRow] to be ChartAxisParent followed by Begin. Each helper leaves
		/// iRow on the last record it consumed so the increment at the loop end moves past it; on
		/// return iRow is one past the closing End.
		/// </summary>
		internal void ReadChartRecords( IList<BiffRecordRaw> arrRecords, ref int iRow )
		{
			if ( arrRecords == null )
				throw new ArgumentNullException( "arrRecords" );

			// Replaces the record made in the constructor, so the group's primary/secondary kind
			// now comes from the file.
			m_axisParent = (ChartAxisParentRecord)arrRecords[iRow];
			iRow++;
			BiffRecordRaw record = arrRecords[iRow];
			record.CheckTypeCode( TBIFFRecord.Begin );
			iRow++;

			// Depth counter starting at 1 for the Begin just consumed; nested Begin blocks are
			// skipped whole, so only this block's End brings it to 0.
			int iSubBlock = 1;
			ChartPlotArea plotArea = null;
			bool bPlotAreaReplaced = false;

			while ( iSubBlock != 0 )
			{
				record = arrRecords[iRow];
				TBIFFRecord recordCode = record.TypeCode;

				switch ( recordCode )
				{
					case TBIFFRecord.ChartAxis:
						{
							ParseAxis( arrRecords, ref iRow );
						} break;

					case TBIFFRecord.ChartText:
						{
							ParseAxisTitle( arrRecords, ref iRow );
						} break;

					case TBIFFRecord.ChartChartFormat:
						{
							ParseFormat( arrRecords, ref iRow );
						} break;

					case TBIFFRecord.Begin:
						{
							// Subtracting one offsets the increment at the loop end, so the
							// returned index is the next one examined.
							iRow = BiffRecordRaw.SkipBeginEndBlock( arrRecords, iRow ) - 1;
						} break;

					case TBIFFRecord.End:
						iSubBlock--;
						break;

					// A ChartPos seen earlier in the block overrides the parsed plot area's
					// geometry; a ChartPos appearing after the plot area is not applied to it.
					case TBIFFRecord.ChartPlotArea:
						{
							plotArea = new ChartPlotArea( (ExcelObjectFactory)ReservedHandle, Chart, arrRecords, ref iRow );
							if ( plotArea != null && m_position != null )
							{
								plotArea.X = m_position.X;
								plotArea.IsXMode = true;
								plotArea.Y = m_position.Y;
								plotArea.IsYMode = true;
								plotArea.Width = m_position.Width;
								plotArea.Height = m_position.Height;
							}
							Chart.PlotArea = plotArea;
							bPlotAreaReplaced = true;
						}
						break;

					case TBIFFRecord.ChartPos:
						m_position = (ChartPosRecord)record;
						break;
				}

				iRow++;
			}

			// Fallback: with no ChartPlotArea in the block, no existing plot area and a position
			// present, a plot area is built from the position alone; for example, a block holding
			// only ChartPos and axes yields a plot area with ChartPos's X, Y, Width and Height.
			if ( bPlotAreaReplaced || Chart.PlotArea != null || m_position == null )
				return;

			plotArea = new ChartPlotArea( (ExcelObjectFactory)ReservedHandle, Chart );
			plotArea.X = m_position.X;
			plotArea.IsXMode = true;
			plotArea.Y = m_position.Y;
			plotArea.IsYMode = true;
			plotArea.Width = m_position.Width;
			plotArea.Height = m_position.Height;
			Chart.PlotArea = plotArea;
		}

		/// <summary>
		/// Dispatches on the axis kind and passes Index == 0 as the primary flag; a second axis of
		/// the same kind replaces the first, and an unknown kind throws. The decrement keeps the
		/// cursor convention used by the other helpers.
		/// </summary>
		private void ParseAxis( IList<BiffRecordRaw> arrRecords, ref int iRow )
		{
			if ( arrRecords == null )
				throw new ArgumentNullException( "arrRecords" );

			BiffRecordRaw record = arrRecords[iRow];
			record.CheckTypeCode( TBIFFRecord.ChartAxis );
			ChartAxisRecord axis = (ChartAxisRecord)arrRecords[iRow];
			ChartAxisRecord.AxisKind type = axis.Kind;

			switch ( type )
			{
				case ChartAxisRecord.AxisKind.Category:
					m_categoryAxis = new ChartCategoryAxis( (ExcelObjectFactory)ReservedHandle, this, arrRecords, ref iRow, ( m_axisParent.Index == 0 ) );
					break;
				case ChartAxisRecord.AxisKind.Value:
					m_valueAxis = new ChartValueAxis( (ExcelObjectFactory)ReservedHandle, this, arrRecords, ref iRow, ( m_axisParent.Index == 0 ) );
					break;
				case ChartAxisRecord.AxisKind.Series:
					m_seriesAxis = new ChartSeriesAxis( (ExcelObjectFactory)ReservedHandle, this, arrRecords, ref iRow, ( m_axisParent.Index == 0 ) );
					break;
				default:
					throw new ArgumentOutOfRangeException();
			}
			iRow--;
		}

		/// <summary>
		/// Text linked to X goes to the category axis, Y to the value axis and Z to the series
		/// axis; the title is dropped when that axis is null or the link is any other type.
		/// </summary>
		private void ParseAxisTitle( IList<BiffRecordRaw> arrRecords, ref int iRow )
		{
			if ( arrRecords == null )
				throw new ArgumentNullException( "arrRecords" );

			XlsChartTextArea textArea = new ChartTextArea( (ExcelObjectFactory)ReservedHandle, this );
			iRow = textArea.Parse( arrRecords, iRow ) - 1;

			ObjectTextLinkType linkType = textArea.ObjectLink.LinkType;

			switch ( linkType )
			{
				case ObjectTextLinkType.XAxis:
					if ( m_categoryAxis != null )
						m_categoryAxis.SetTitle( textArea );
					break;
				case ObjectTextLinkType.YAxis:
					if ( m_valueAxis != null )
						m_valueAxis.SetTitle( textArea );
					break;
				case ObjectTextLinkType.ZAxis:
					if ( m_seriesAxis != null )
						m_seriesAxis.SetTitle( textArea );
					break;
			}
		}

		/// <summary>
		/// m_formats must already be set, usually by EnsureDefaultFormats, or this throws
		/// NullReferenceException; the format goes to the primary or secondary collection by this
		/// group's Index.
		/// </summary>
		private void ParseFormat( IList<BiffRecordRaw> arrRecords, ref int iRow )
		{
			if ( arrRecords == null )
				throw new ArgumentNullException( "arrRecords" );

			XlsChartFormatCollection formatCol = IsPrimary ? m_formats.PrimaryFormats : m_formats.SecondaryFormats;

			XlsChartFormat format = new ChartFormat( (ExcelObjectFactory)ReservedHandle, formatCol );
			format.Parse( arrRecords, ref iRow );
			formatCol.Add( format, false );

			iRow--;
		}

		/// <summary>
		/// Order written: axis parent, Begin, position (primary only), each axis's data records,
		/// each axis's own records, then chart data with primary formats or just the secondary
		/// formats, and End. The series axis appears only in the primary group and only for chart
		/// types listed in DEF_SUPPORT_SERIES_AXIS.
		/// </summary>
		public void WriteRecords( RecordArrayList arrRecords )
		{
			if ( arrRecords == null )
				throw new ArgumentNullException( "arrRecords" );

			// A group whose axis-parent record is null writes nothing at all.
			if ( m_axisParent == null )
				return;

			bool isSupportsSeriesAxis = Array.IndexOf<ExcelChartType>( XlsChart.DEF_SUPPORT_SERIES_AXIS, Chart.ChartType ) != -1;
			arrRecords.Add( (BiffRecordRaw)m_axisParent.Clone() );
			arrRecords.Add( (BiffRecordRaw)BiffRecordFactory.CreateRecord( TBIFFRecord.Begin ) );

			if ( m_position != null && IsPrimary )
			{
				arrRecords.Add( (BiffRecordRaw)m_position.Clone() );
			}
			if ( m_categoryAxis != null )
			{
				m_categoryAxis.SerializeDataToList( arrRecords );
			}
			if ( m_valueAxis != null )
			{
				m_valueAxis.SerializeDataToList( arrRecords );
			}
			if ( m_seriesAxis != null && m_axisParent.Index == 0 && isSupportsSeriesAxis )
			{
				m_seriesAxis.SerializeDataToList( arrRecords );
			}
			if ( m_categoryAxis != null )
			{
				m_categoryAxis.Serialize( arrRecords );
			}
			if ( m_valueAxis != null )
			{
				m_valueAxis.Serialize( arrRecords );
			}
			if ( m_seriesAxis != null && m_axisParent.Index == 0 && isSupportsSeriesAxis )
			{
				m_seriesAxis.Serialize( arrRecords );
			}

			if ( IsPrimary )
			{
				// Chart-level data is written once, inside the primary group only.
				Chart.SerializeData( arrRecords );
				m_formats.PrimaryFormats.SerializeDataToList( arrRecords );
			}
			else
				m_formats.SecondaryFormats.SerializeDataToList( arrRecords );

			arrRecords.Add( (BiffRecordRaw)BiffRecordFactory.CreateRecord( TBIFFRecord.End ) );
		}
		
		#region Properties

		/// <summary>
		/// Creates the record lazily when it is missing; it never changes an existing Index.
		/// </summary>
		internal ChartAxisParentRecord GetAxisParent()
		{
			if ( m_axisParent == null )
				m_axisParent = (ChartAxisParentRecord)BiffRecordFactory.CreateRecord( TBIFFRecord.ChartAxisParent );

			return m_axisParent;
		}

		public XlsChartFormatCollection GetCurrentFormats()
		{
			if ( IsPrimary )
			{
				return m_formats.PrimaryFormats;
			}
			else
				return m_formats.SecondaryFormats;
		}

		/// <summary>
		/// Only Index 0 is primary; 1 or any other value counts as secondary.
		/// </summary>
		public bool IsPrimary
		{
			get
			{
				if ( m_axisParent.Index == 0 )
					return true;
				else
					return false;
			}
		}

		public XlsChartCategoryAxis GetCategoryAxis()
		{
			return m_categoryAxis;
		}

		public void SetCategoryAxis( XlsChartCategoryAxis value )
		{
			m_categoryAxis = value;
		}

		public XlsChartValueAxis GetValueAxis()
		{
			return m_valueAxis;
		}

		public void SetValueAxis( XlsChartValueAxis value )
		{
			m_valueAxis = value;
		}

		public XlsChartSeriesAxis GetSeriesAxis()
		{
			return m_seriesAxis;
		}

		public void SetSeriesAxis( XlsChartSeriesAxis value )
		{
			m_seriesAxis = value;
		}
		#endregion

		/// <summary>
		/// Walks the parent chain on every call instead of using the cached Chart, and throws when
		/// no chart is found.
		/// </summary>
		internal XlsChart GetParentChart()
		{
			object ws = FindParent( typeof( XlsChart ) );
			if ( ws == null )
				throw new ArgumentException( XlsMsg.msgChartNotFoundInHierarchy );

			return ( ws as XlsChart );
		}

		public ChartDefaultFormatsCollection GetDefaultFormats()
		{
			return m_formats;
		}

		/// <summary>
		/// Builds one collection referencing both of the chart's axis groups and assigns it to
		/// both, replacing what each had, so both groups must already exist. During workbook
		/// loading it stays empty because parsed records fill it; otherwise one default primary
		/// format is added.
		/// </summary>
		public void EnsureDefaultFormats()
		{
			ChartDefaultFormatsCollection formats = new ChartDefaultFormatsCollection( ReservedHandle, GetParentChart().PrimaryParentAxis, GetParentChart().SecondaryParentAxis );
			GetParentChart().PrimaryParentAxis.m_formats = formats;
			GetParentChart().SecondaryParentAxis.m_formats = formats;
			if ( Chart.ParentWorkbook.Loading )
			{
				return;
			}

			XlsChartFormat primaryFormat = new ChartFormat( (ExcelObjectFactory)ReservedHandle, formats.PrimaryFormats );
			formats.PrimaryFormats.Add( primaryFormat, false );
		}

		/// <summary>
		/// Resets this group to secondary (Index 1) with a new position record; with create, it
		/// adds only missing category and value axes, marked non-primary.
		/// </summary>
		public void Initialize( bool create )
		{
			//axis parent
			m_axisParent = (ChartAxisParentRecord)BiffRecordFactory.CreateRecord( TBIFFRecord.ChartAxisParent );
			m_axisParent.Index = (ushort)1;

			//position
			m_position = (ChartPosRecord)BiffRecordFactory.CreateRecord( TBIFFRecord.ChartPos );

			if ( !create )
				return;

			//category axis
			if ( m_categoryAxis == null )
			{
				m_categoryAxis = new ChartCategoryAxis( (ExcelObjectFactory)ReservedHandle, this, AxisType.Category, false );
			}

			//value axis
			if ( m_valueAxis == null )
			{
				m_valueAxis = new ChartValueAxis( (ExcelObjectFactory)ReservedHandle, this, AxisType.Value, false );
			}
		}

		/// <summary>
		/// MemberwiseClone shares every reference, so the shared records, formats and axes are
		/// replaced below; reparenting comes first so SearchParent and GetParentChart resolve the
		/// new chart. When m_formats is null the clone keeps null.
		/// </summary>
		public XlsChartAxes CloneAxes( object parent, Dictionary<int, int> dicFontIndexes, Dictionary<string, string> hashNewNames )
		{
			XlsChartAxes axisParent = (XlsChartAxes)MemberwiseClone();
			axisParent.SetParent( parent );
			axisParent.SearchParent();

			axisParent.m_axisParent = (ChartAxisParentRecord)CloneHelper.CloneObject( m_axisParent );
			axisParent.m_position = (ChartPosRecord)CloneHelper.CloneObject( m_position );

			if ( m_formats != null )
			{
				if ( IsPrimary )
				{
					axisParent.m_formats = m_formats.CloneForPrimary( axisParent );
				}
				else
				{
					// A secondary clone reuses the new chart's primary formats, so the primary
					// group must be cloned and attached first.
					axisParent.m_formats = axisParent.GetParentChart().PrimaryParentAxis.GetDefaultFormats();
					m_formats.CloneForSecondary( axisParent.m_formats, axisParent );
				}
			}

			if ( m_seriesAxis != null )
			{
				axisParent.m_seriesAxis = (XlsChartSeriesAxis)m_seriesAxis.Clone( axisParent, dicFontIndexes, hashNewNames );
			}

			if ( m_valueAxis != null )
			{
				axisParent.m_valueAxis = (XlsChartValueAxis)m_valueAxis.Clone( axisParent, dicFontIndexes, hashNewNames );
			}

			if ( m_categoryAxis != null )
			{
				axisParent.m_categoryAxis = (XlsChartCategoryAxis)m_categoryAxis.Clone( axisParent, dicFontIndexes, hashNewNames );
			}

			return axisParent;
		}

		public void ClearGridLines()
		{
			if ( m_categoryAxis != null )
			{
				m_categoryAxis.HasMajorGridLines = false;
				m_categoryAxis.HasMinorGridLines = false;
			}
			if ( m_valueAxis != null )
			{
				m_valueAxis.HasMajorGridLines = false;
				m_valueAxis.HasMinorGridLines = false;
			}
			if ( m_seriesAxis != null )
			{
				m_seriesAxis.HasMajorGridLines = false;
				m_seriesAxis.HasMinorGridLines = false;
			}
		}

		/// <summary>
		/// Each axis marks into the same array, so marks from all three accumulate.
		/// </summary>
		internal void MarkAxesUsed( bool[] arrUsed )
		{
			if ( m_valueAxis != null )
			{
				m_valueAxis.MarkUsedReferences( arrUsed );
			}
			if ( m_categoryAxis != null )
			{
				m_categoryAxis.MarkUsedReferences( arrUsed );
			}
			if ( m_seriesAxis != null )
			{
				m_seriesAxis.MarkUsedReferences( arrUsed );
			}
		}

		internal void UpdateAxisReferences( int[] arrNewPositions )
		{
			if ( m_valueAxis != null )
			{
				m_valueAxis.UpdateReferenceIndexes( arrNewPositions );
			}
			if ( m_categoryAxis != null )
			{
				m_categoryAxis.UpdateReferenceIndexes( arrNewPositions );
			}
			if ( m_seriesAxis != null )
			{
				m_seriesAxis.UpdateReferenceIndexes( arrNewPositions );
			}
		}

		/// <summary>
		/// True drops only the category axis, false only the value axis; the series axis is never
		/// cleared here.
		/// </summary>
		internal void ClearAxes( bool clearCategory )
		{
			if ( clearCategory )
			{
				m_categoryAxis = null;
				return;
			}

			m_valueAxis = null;
		}

	}


}
