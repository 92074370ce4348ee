/// <summary>
/// Holds four named colour slots for a shape's formatting, built from its FormatCode. The primary
/// slot's name also sets the width GetColumnWidth returns. CopyFrom copies slot by slot into the
/// slots the constructor already made.
/// </summary>
internal class ColumnFormat2
{
	internal TableSlot PrimaryTable;

	internal TableSlot SecondaryTable;

	internal TableSlot TertiaryTable;

	internal TableSlot QuaternaryTable;

	internal int GetColumnWidth(DrawingShape shape)
	{
		// A kind of 0 gives 0; any other kind up to 1, including negatives, gives 9525, and higher
		// kinds give 25400.
		int kind = CodeTranslator.anin(PrimaryTable.name);
		if (kind == 0)
		{
			return 0;
		}
		if (kind <= 1)
		{
			return 9525;
		}
		return 25400;
	}

	internal ColumnFormat2(FormatCode shapeType)
	{
		// The nine listed codes get four slots with no shade. Every other code gets the same four,
		// except that the primary slot also takes a shade.
		switch (shapeType)
		{
		case FormatCode.Arc:
		case FormatCode.Line:
		case FormatCode.StraightConnector1:
		case FormatCode.LeftBracket:
		case FormatCode.RightBracket:
		case FormatCode.LeftBrace:
		case FormatCode.RightBrace:
		case FormatCode.BracketPair:
		case FormatCode.BracePair:
			PrimaryTable = new TableSlot(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
			PrimaryTable.table.SetKind(BorderLineStyle.Scheme, 4);
			TertiaryTable = new TableSlot(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
			TertiaryTable.table.SetKind(BorderLineStyle.Scheme, 4);
			QuaternaryTable = new TableSlot(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
			QuaternaryTable.table.SetKind(BorderLineStyle.Scheme, 4);
			SecondaryTable = new TableSlot(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
			// The secondary slot is the only one whose Scheme kind is 1 rather than 4.
			SecondaryTable.table.SetKind(BorderLineStyle.Scheme, 1);
			return;
		}
		PrimaryTable = new TableSlot(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
		PrimaryTable.table.SetKind(BorderLineStyle.Scheme, 4);
		PrimaryTable.table.Stops().advb(new SessionSlot(AdjustmentKind.Shade, 50000));
		TertiaryTable = new TableSlot(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
		TertiaryTable.table.SetKind(BorderLineStyle.Scheme, 4);
		QuaternaryTable = new TableSlot(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
		QuaternaryTable.table.SetKind(BorderLineStyle.Scheme, 4);
		SecondaryTable = new TableSlot(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
		SecondaryTable.table.SetKind(BorderLineStyle.Scheme, 1);
	}

	/// <summary>
	/// Each slot copies in place, so this instance keeps its own slot objects.
	/// </summary>
	internal void CopyFrom(ColumnFormat2 source)
	{
		PrimaryTable.CopyFrom(source.PrimaryTable);
		SecondaryTable.CopyFrom(source.SecondaryTable);
		TertiaryTable.CopyFrom(source.TertiaryTable);
		QuaternaryTable.CopyFrom(source.QuaternaryTable);
	}
}
