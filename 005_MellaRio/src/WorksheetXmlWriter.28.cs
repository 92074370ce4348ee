/*
 * Declares shared parts of the worksheet XML writer: enums for cell and formula kinds, a delegate
 * shape for protection writers, and static lookup tables. The static constructor fills every table
 * once, before the type is first used, so any member that reads them sees them populated. Each
 * string in the tables is produced at that moment by RecordTableEnumerator.b from a stored string
 * and a char argument.
 */
using System;
using System.Xml;
using MellaRio;
using MellaRio.Base.Drawing;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.ConditionalFormatting;
using MellaRio.Base;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Comments;
using MellaRio.Core.Spreadsheet.QueryTables;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.Shapes.Freeform;
using MellaRio.Core.Spreadsheet.Collections.Generic;

internal partial class WorksheetXmlWriter
{
	public enum CellType
	{
		Boolean,
		Error,
		inlineStr,
		Number,
		SharedString,
		str,
		Date
	}

	public enum FormulaType
	{
		array,
		dataTable,
		normal,
		shared
	}

	/// <summary>
	/// The bound method receives the target writer, a name, the sheet's protection value, a default
	/// and a flags value; how these combine is decided by that method.
	/// </summary>
	private delegate void ProtectionWriteHandler(XmlWriter writer, string name, SheetProtectionType protection, bool defaultValue, SheetProtectionType flags);

	public static IgnoreErrorType[] IgnoreErrorTypes;

	private static string[] KnownNames;

	private static string SpecialName;

	public static string[] IgnoreErrorAttributes;

	private static readonly char[] WhitespaceChars;

	static WorksheetXmlWriter()
	{
		// Holds seven entries in a fixed order, the same count as IgnoreErrorAttributes.
		IgnoreErrorTypes = new IgnoreErrorType[7]
		{
			IgnoreErrorType.EmptyCellReferences,
			IgnoreErrorType.EvaluateToError,
			IgnoreErrorType.InconsistentFormula,
			IgnoreErrorType.NumberAsText,
			IgnoreErrorType.OmittedCells,
			IgnoreErrorType.TextDate,
			IgnoreErrorType.UnlockedFormulaCells
		};
		// Twelve names, each built with its own char argument to RecordTableEnumerator.b.
		KnownNames = new string[12]
		{
			RecordTableEnumerator.b("OGQz\u0013ho", '\n'),
			RecordTableEnumerator.b("RWPz", '\n'),
			RecordTableEnumerator.b("IKWb\u001dGA", '\v'),
			RecordTableEnumerator.b("KDLm\u0019ON", '\r'),
			RecordTableEnumerator.b("rwRF\u001c*\u0014(", '\n'),
			RecordTableEnumerator.b("JOWn\u001ccT", '\v'),
			RecordTableEnumerator.b("LEM", ':'),
			RecordTableEnumerator.b("O8Kb\toE", '\n'),
			RecordTableEnumerator.b("O8Kb\toE\"", '\n'),
			RecordTableEnumerator.b("O8Kb\toE'", '\n'),
			RecordTableEnumerator.b("rwRF\u001c*\u0014)", '\n'),
			RecordTableEnumerator.b("rwRF\u001c*\u0014*", '\n')
		};
		SpecialName = RecordTableEnumerator.b("6,<CA", '\b');
		IgnoreErrorAttributes = new string[7]
		{
			RecordTableEnumerator.b("2>7", '4'),
			RecordTableEnumerator.b("3?", '4'),
			RecordTableEnumerator.b("$,/-/'", '4'),
			RecordTableEnumerator.b("1/%", '4'),
			RecordTableEnumerator.b("3%#$1", ')'),
			RecordTableEnumerator.b("3.6$", '('),
			RecordTableEnumerator.b("6%,&<&", '(')
		};
		// Covers line feed, carriage return and tab only; the space character is not in this set.
		WhitespaceChars = new char[3] { '\n', '\r', '\t' };
	}
}
