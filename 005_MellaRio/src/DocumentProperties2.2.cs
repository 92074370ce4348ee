/*
 * Holds chart and file fields; the constructor sets only the chart-sheet and name strings, both
 * from one lookup, and leaves the others at their defaults.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class DocumentProperties2
{
	internal String m_strChartSheet;

	internal double m_dScale;

	internal double m_dHeight;

	internal String m_strFileName;

	internal String m_strName;

	public DocumentProperties2()
	{
		int creator = 15;
		m_strChartSheet = RecordTableEnumerator.GetString(null, creator);

		m_strName = RecordTableEnumerator.GetString(null, creator);
	}
}
