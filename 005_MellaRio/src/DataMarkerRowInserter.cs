/*
 * Handles the add template marker: a match of InsertColumnExpression yields a cloned handler, and
 * performing the marker inserts one column or one row into the worksheet just past the current
 * added position, then records that insertion in the shared insertRowsState list. Whether the new
 * cells take the neighbouring format depends on the flag set while the handler was created.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text.RegularExpressions;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.TemplateMarkers;

[ClassOnly]
internal class DataMarkerRowInserter : RangeParserBase
{
	#region Constants and Fields

	private const int MoveDataRequestPriority = 1;

	private const string FragmentName = "add";

	private const int DefaultInsertColumnDataMarkerPriority = 1;

	/// <summary>
	///   The regular expression matcher.
	/// </summary>
	private static readonly Regex InsertColumnExpression = new Regex(@"<\?\s*" + FragmentName + @"#?\s*\:?(\S+)", RegexOptions.Compiled);

	private bool _needsOnlyStyles;

	#endregion

	#region Constructors and Destructors

	/// <summary>
	/// Initializes a new instance of the <see cref="DataMarkerRowInserter"/> class.
	/// </summary>
	public DataMarkerRowInserter()
	{
	}

	#endregion

	#region Attributes

	/// <summary>
	/// Sets _needsOnlyStyles on this instance, before Clone is called, from whether the text
	/// captured after the marker keyword is non-empty.
	/// </summary>
	protected override RangeParserBase CreateDataMarkerHandler(Match match)
	{
		if (match == null)
			throw new ArgumentNullException(nameof(match));
		string name = match.Groups[1].Value;
		_needsOnlyStyles = name.Length > 0;
		return (RangeParserBase)Clone();
	}

	/// <summary>
	///   Gets Priority.
	/// </summary>
	public override int Priority
	{
		get
		{
			return DefaultInsertColumnDataMarkerPriority;
		}
	}

	public override bool IsBounded
	{
		get
		{
			return true;
		}
	}

	/// <summary>
	///   Gets the regular expression matcher.
	/// </summary>
	protected override Regex Expression
	{
		get
		{
			return InsertColumnExpression;
		}
	}

	/// <summary>
	/// Horizontal markers insert a column at addedColumn + 1 and recorded through
	/// InsertCollNumDataMarker; any other direction inserts a row at addedRow + 1, so with addedRow
	/// = 4 the new row is 5. The ref counters are read but not changed here, and the worksheet must
	/// be an XlsWorksheet or the cast throws.
	/// </summary>
	public override void PerformInsertMarker(IWorksheet xlsWorksheet, Point marker, ref int addedRow, ref int addedColumn, IList<long> insertRowsState, CellRange5 marker2)
	{
		MellaRio.InsertOptionsType insOption = _needsOnlyStyles ? MellaRio.InsertOptionsType.FormatAsBefore : MellaRio.InsertOptionsType.FormatDefault;
		if (marker2.Direction == DataMarkerDirection.Horizontal)
		{
			int colIndex = addedColumn + 1;
			((XlsWorksheet)xlsWorksheet).InsertColumn(colIndex, 1, insOption);
			RangeParserBase.InsertCollNumDataMarker(insertRowsState, marker2.Coordinates, colIndex);
			return;
		}
		int rowIndex = addedRow + 1;
		((XlsWorksheet)xlsWorksheet).InsertRow(rowIndex, 1, insOption);
		RangeParserBase.EncodeRange(insertRowsState, marker2.Coordinates, rowIndex);
	}

	#endregion
}
