/*
 * Implements a template marker command, matched by text beginning with "add", that inserts one row
 * or column beside a data marker. GetDirective reads the match to decide whether to copy
 * neighbouring formatting and returns a clone that carries that flag. Apply picks the axis from
 * the marker direction, inserts through XlsWorksheet and records the new index with the base-class
 * helpers.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Drawing;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.TemplateMarkers;

internal class MarkerInsertCommand : MarkerCommandBase
{
	#region Fields

	private const int InsertLength = 1;

	private const string precode = "add";

	private const int PreCodeNumberGroupIndex = 1;

	private bool m_isInsert;

	#endregion

	#region Static Fields

	private static readonly Regex RegexAdd;

	#endregion

	#region Construction

	/// Creates a new instance of the MarkerInsertCommand class.
	public MarkerInsertCommand()
	{
	}


	#endregion

	#region Methods

	protected override MarkerCommandBase GetDirective(Match match)
	{
		if (match == null)
			throw new ArgumentNullException("match");

		// True only when group 1 captured text, which makes Apply use FormatAsBefore; otherwise
		// FormatDefault is used.
		m_isInsert = (match.Groups[PreCodeNumberGroupIndex].Value.Length > 0);
		return (MarkerCommandBase)Clone();
	}

	public override void Apply(IWorksheet sheet, Point area, ref int first, ref int last,
		IList<long> dataMarkerIndexes, MarkerContext dataMarker)
	{
		InsertOptionsType options = m_isInsert ? InsertOptionsType.FormatAsBefore : InsertOptionsType.FormatDefault;

		// The sheet must be an XlsWorksheet, or the casts below throw InvalidCastException.
		if (dataMarker.Direction == DataMarkerDirection.Horizontal)
		{
			// The column goes after last, so last = 5 inserts at column 6.
			int col = last + 1;

			((XlsWorksheet)sheet).InsertColumn(col, InsertLength, options);

			AddDataMarkerColumn(dataMarkerIndexes, dataMarker.Index, col);
		}
		else
		{
			// The row goes after first, not last, so first = 3 inserts at row 4.
			int row = first + 1;

			((XlsWorksheet)sheet).InsertRow(row, InsertLength, options);

			AddDataMarkerRow(dataMarkerIndexes, dataMarker.Index, row);
		}
	}

	#endregion

	#region Properties

	public override int NamingGroup
	{
		get { return 1; }
	}

	public override bool IsFileNameGroup
	{
		get { return true; }
	}

	protected override Regex Regex
	{
		get { return RegexAdd; }
	}

	#endregion

	#region Constructors

	static MarkerInsertCommand()
	{
		RegexAdd = new Regex(@"^add", RegexOptions.Compiled);
	}

	#endregion

}
