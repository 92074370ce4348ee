using System;
using System.Collections.Generic;
using System.Collections;
using System.Text.RegularExpressions;
using System.Drawing;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Provides a simple interface for exporting data to the XlsWorksheets.
/// </summary>
internal class R1C1CellLocator : MarkerRuleBase
{
	#region Constants

	/// <summary>
	/// "Row"
	/// </summary>
	protected const string RowGroupName = "row";
	/// <summary>
	/// "Column"
	/// </summary>
	protected const string ColumnGroupName = "column";
	/// <summary>
	/// "Styles"
	/// </summary>
	protected const string StylesTag = "Styles";
	/// <summary>
	/// "Skip"
	/// </summary>
	private const string Skip = "skip";
	/// <summary>
	/// "Styles"
	/// </summary>
	protected const string StylesName = "styles";
	protected const int RowGroupIndex = 0x01;
	protected const int ColumnGroupIndex = 0x02;
	protected const int GroupCount = 0x02;

	/// <summary>
	/// The regular expression to parse a key to get following measurements:
	///		row	- number of the row, 
	///		column - number of the column.
	/// </summary>
	protected const string ReferencePattern = @"r(\[)?(?<row>[\-]?[\0-9]{0,5})(?(1)\])c(\[)?(?<column>[\-]?[0-9]{0,3})(?(2)\])";

	private static readonly Regex m_RegKeyPattern;
	#endregion

	/// <summary>
	/// Row offset.
	/// </summary>
	protected int RowOffset;
	/// <summary>
	/// Column offset.
	/// </summary>
	protected int ColumnOffset;
	/// <summary>
	/// Row offset calculation refered to the last position.
	/// </summary>
	protected bool IsRowAbsolute;
	/// <summary>
	/// Column offset calculation refered to the last position.
	/// </summary>
	protected bool IsColumnAbsolute;
	/// <summary>
	/// Whether styles are copied to the calculated position.
	/// </summary>
	protected bool IsRowMarker;

	#region Constructors
	/// <summary>
	/// Creates a new instance of this class.
	/// </summary>
	public R1C1CellLocator()
	{
	}

	/// <summary>
	/// Creates new instance of this class.
	/// </summary>
	/// <param name="rowOffset">Row offset.</param>
	/// <param name="colOffset">Column offset.</param>
	public R1C1CellLocator( int rowOffset, int colOffset, bool rowRelation, bool colRelation ) : base()
	{
		RowOffset = rowOffset;
		ColumnOffset = colOffset;
		IsRowAbsolute = rowRelation;
		IsColumnAbsolute = colRelation;
	}
	#endregion

	#region MarkerRuleBase implementation
	/// <summary>
	/// Applies serializer to the specified datasource name.
	/// </summary>
	/// <param name="strDatasourceName">Datasource name.</param>
	/// <returns>Returns new instance of the R1C1CellLocator class.</returns>
	public override MarkerRuleBase ParseLocator( string strDatasourceName )
	{
		if( strDatasourceName == null || strDatasourceName.Length == 0 )
			return null;

		string[] args = strDatasourceName.Split(':');
		int paramCondition = args.Length;

		if( args[0].ToLower() != StylesName )
			return null;

		RowOffset = ColumnOffset = 0;
		IsRowAbsolute = IsColumnAbsolute = IsRowMarker = false;

		if( paramCondition > 1 )
		{
			// Check the type of the datasource specified
			IsRowMarker = ( args[paramCondition - 1].ToLower() == Skip );

			if( IsRowMarker )
				paramCondition--;
		}

		int index = paramCondition - 1;

		if( index > 0 && !R1C1CellLocator.TryParseReference( args[index], out RowOffset, out ColumnOffset, out IsRowAbsolute, out IsColumnAbsolute ) )
			return null;

		// Return result
		return (MarkerRuleBase)Clone();
	}

	/// <summary>
	/// Applies serializer to the specified worksheet.
	/// </summary>
	/// <param name="sheet">Target IWorksheet instance.</param>
	/// <param name="cell">Destination Point instance in the cell notation.</param>
	/// <param name="rows">Row of the cell; receives the calculated row.</param>
	/// <param name="cols">Column of the cell; receives the calculated column.</param>
	/// <param name="iRecordPositions">Record positions.</param>
	/// <param name="table">MarkerContext instance.</param>
	public override void ApplyWorksheet( IWorksheet sheet, Point cell, ref int rows, ref int cols, IList<long> iRecordPositions, MarkerContext table )
	{
		int rowC = rows;
		int colC = cols;

		// Convert the cell to numeric form
		Point newPos = ResolvePoint( cell, table.GetWorkbook() );

		rows = newPos.X;
		cols = newPos.Y;

		// Draw styles
		if( IsRowMarker && cols != 0 && rows != 0 )
		{
			if( sheet == null )
				throw new ArgumentNullException( RowGroupName );

			XlsWorksheet xlsSheet = (XlsWorksheet)sheet;
			( xlsSheet ).CellRecords.CopyStyle( rowC, colC, rows, cols );
		}
	}

	/// <summary>
	/// Calculates row and column offset.
	/// </summary>
	/// <param name="cell">Sell to be calculated.</param>
	/// <returns>Returns offset.</returns>
	protected Point ResolvePoint( Point cell, IWorkbook workbook )
	{
		return R1C1CellLocator.ApplyOffset( cell, RowOffset, ColumnOffset, IsRowAbsolute, IsColumnAbsolute, workbook );
	}

	/// <summary>
	/// Validates the key text.
	/// </summary>
	/// <param name="key">The key text to be tested.</param>
	/// <param name="rowOffset">Output row offset.</param>
	/// <param name="colOffset">Output column offset.</param>
	/// <param name="rowRelation">Calculate row offset relative to the last step</param>
	/// <param name="colRelation">Calculate column offset relative to the last step</param>
	/// <returns>Returns true if parced successfully.</returns>
	protected static bool TryParseReference( string key, out int rowOffset, out int colOffset, out bool rowRelation, out bool colRelation )
	{
		rowOffset = colOffset = 0;
		rowRelation = colRelation = false;

		if( key == null || key.Length == 0 )
			return false;

		Match parcer = m_RegKeyPattern.Match( key.ToLower() );

		if( !parcer.Success || parcer.Length != key.Length )
			return false;

		rowRelation	= parcer.Groups[1].Value.Length > 0;
		colRelation	= parcer.Groups[2].Value.Length > 0;

		// Get values
		string keyRow	= parcer.Groups[RowGroupName].Value;

		if( !TryParse( keyRow, out rowOffset ) )
			return false;

		if( rowOffset == 0 )
			rowRelation = true;

		string keyCol	= parcer.Groups[ColumnGroupName].Value;

		if( !TryParse( keyCol, out colOffset ) )
			return false;

		if( colOffset == 0 )
			colRelation = true;

		return true;
	}

	/// <summary>
	/// Implementation of the "try parse" semantics in NET FW 1.1.
	/// </summary>
	/// <param name="s">The string to be parsed.</param>
	/// <param name="iValue">The integer value.</param>
	/// <returns></returns>
	private static bool TryParse( string s, out int iValue )
	{
		if( s.Length == 0 )
		{
			iValue = 0;
			return true;
		}

		iValue = 0;
		double double32;
		// If s is not in the correct format, double.TryParse will return false.
		if( !double.TryParse( s, System.Globalization.NumberStyles.Integer, null, out double32 ) )
		{
			return false;
		}
		else
		{
			// s is in the correct format, but might not be in range
			if( Math.Abs( double32 ) > int.MaxValue )
			{
				return false;
			}
			// In range (can be directly one-to-one) case
			else
			{
				iValue = (int)double32;
				return true;
			}
		}
	}

	/// <summary>
	/// Calculates row and column offset.
	/// </summary>
	/// <param name="cell">Current cell.</param>
	/// <param name="rowOffset">Calculated row offset.</param>
	/// <param name="colOffset">Calculated column offset.</param>
	/// <param name="rowRelation">Calculate row offset relative to the last step.</param>
	/// <param name="colRelation">Calculate column offset relative to the last step.</param>
	/// <returns>Returns point which describes row and column offset.</returns>
	protected static Point ApplyOffset( Point cell, int rowOffset, int colOffset, bool rowRelation, bool colRelation, IWorkbook workbook )
	{
		int beginCol, beginRow;

		if( rowRelation )
			beginRow = cell.X + rowOffset;
		else
			beginRow = rowOffset;

		if( beginRow < 1 )
			beginRow = 0;

		if( beginRow > workbook.MaxRowCount )
			beginRow = 0;

		if( colRelation )
			beginCol = cell.Y + colOffset;
		else
			beginCol = colOffset;

		if( beginCol < 1 )
			beginCol = 0;

		if( beginCol > workbook.MaxColumnCount )
			beginCol = 0;
		return new Point( beginRow, beginCol );
	}
	#endregion

	#region Properties impl
	/// <summary>
	/// Serializer type.
	/// </summary>
	public override int DimensionCount
	{
		get { return R1C1CellLocator.GroupCount; }
	}

	/// <summary>
	/// Gets whether the serializer which is bonded to the current instance can draw styles.
	/// </summary>
	public override bool UsesR1C1
	{
		get { return true; }
	}
	#endregion

	static R1C1CellLocator()
	{
		m_RegKeyPattern = new Regex( R1C1CellLocator.ReferencePattern, RegexOptions.Compiled );
	}
}
