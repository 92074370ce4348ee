internal partial class ChannelRouter {
	/// <summary>
	/// Null data returns false before workbook.tdi() is called, so workbook is not consulted in
	/// that case. Otherwise RecordCodec checks the record header when afpr() is true, and
	/// CellRangeRecordCodec checks the record length when it is false.
	/// </summary>
	internal static bool IsFastPath(Workbook2 workbook, byte[] data, int offset) {
		if(data == null) {
			return false;
		}
		if(workbook.tdi().afpr() != false) {
			return RecordCodec.IsRecordHeaderValid(data, offset);
		}
		return CellRangeRecordCodec.HasValidRecordLength(data, offset);
	}
	/// <summary>
	/// Returns the int array the chosen codec builds; flag and both values pass through untouched.
	/// </summary>
	internal static int[] RouteRead(Workbook2 workbook, byte[] data, int offset, bool flag, int firstValue, int secondValue) {
		if(workbook.tdi().afpr() != false) {
			return RecordCodec.ParseRecordValues(workbook, data, offset, flag, firstValue, secondValue);
		}
		return CellRangeRecordCodec.ParseCellReferenceRecord(workbook, data, offset, flag, firstValue, secondValue);
	}
	internal static bool RouteEncode(Workbook2 workbook, CellFormatRecord format, byte[] data, int offset) {
		if(workbook.tdi().afpr() != false) {
			return RecordCodec.FillCellFormat(workbook, format, data, offset);
		}
		return CellRangeRecordCodec.ReadCellStyleRecord(workbook, format, data, offset);
	}
	/// <summary>
	/// flag is an out parameter, so the called codec must assign it, and both the CellBounds and
	/// flag come straight from that call.
	/// </summary>
	internal static CellBounds RouteDecode(Workbook2 workbook, byte[] data, int offset, int firstValue, int secondValue, out bool flag) {
		if(workbook.tdi().afpr() != false) {
			return RecordCodec.ReadCellArea(workbook, data, offset, firstValue, secondValue, out flag);
		}
		return CellRangeRecordCodec.ReadCellRange(workbook, data, offset, firstValue, secondValue, out flag);
	}
	/// <summary>
	/// The workbook comes from reference.aafi() rather than a parameter, and both out strings are
	/// assigned by whichever BuildFormulaStrings runs.
	/// </summary>
	internal static void RouteDocument(CellReference4 reference, bool flag, out string first, out string second) {
		Workbook2 workbook = reference.aafi();
		if(workbook.tdi().afpr() != false) {
			RecordCodec.BuildFormulaStrings(reference, flag, out first, out second);
			return;
		}
		CellRangeRecordCodec.BuildFormulaStrings(reference, flag, out first, out second);
	}
	/// <summary>
	/// Encoding from bounds here and from text in RouteByName share the sheetIndex argument and the
	/// same mode test.
	/// </summary>
	internal static byte[] RoutePacket(Workbook2 workbook, int sheetIndex, CellBounds bounds) {
		if(workbook.tdi().afpr() != false) {
			return RecordCodec.EncodeCellArea(workbook, sheetIndex, bounds);
		}
		return CellRangeRecordCodec.EncodeCellRange(workbook, sheetIndex, bounds);
	}
	internal static byte[] RouteByName(Workbook2 workbook, int sheetIndex, string text) {
		if(workbook.tdi().afpr() != false) {
			return RecordCodec.EncodeStringRecord(workbook, sheetIndex, text);
		}
		return CellRangeRecordCodec.EncodeReferenceText(workbook, sheetIndex, text);
	}
}
