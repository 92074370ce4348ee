internal partial class CellRecordWriter {
    /// <summary>
    /// Reset to 1048575 at the start of each WriteCell and then set to the aedv of the CellRange4
    /// with the smallest aedv, so it holds a minimum, not a maximum; formula parsing reads it
    /// through MaxRow().
    /// </summary>
    private int _maxRow;
    /// <summary>
    /// Holds the aedx of the same CellRange4 that set _maxRow and is passed to formula parsing
    /// through MaxColumn().
    /// </summary>
    private int _maxColumn;
    private WorkbookContext _sheet;
    /// <summary>
    /// Used as the message of the exceptions thrown by EncodeDateTime and EncodeNumber.
    /// </summary>
    private string errorMessage;
    internal CellRecordWriter(WorkbookContext context) {
        int key = 16;
        _maxRow = 1048575;
        _maxColumn = 16383;
        errorMessage = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
        _sheet = context;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal int MaxRow() {
        return _maxRow;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal int MaxColumn() {
        return _maxColumn;
    }
    /// <summary>
    /// Encodes up to two values of the cell and stores them through kef (first) and kdz (second);
    /// nothing is encoded unless ker() holds at least one CellRange4.
    /// </summary>
    internal void WriteCell(CellRange6 cell) {
        if (cell.kdx()) {
            return;
        }
        _maxRow = 1048575;
        _maxColumn = 16383;
        int rangeCount = 0;
        // The strict comparison keeps the first range on ties; for example, ranges with aedv 10
        // and then 4 leave _maxRow at 4 and _maxColumn at that second range's aedx.
        for (int index = 0; index < cell.ker().Count; index++) {
            object item = cell.ker()[index];
            if (item is CellRange4) {
                CellRange4 range = (CellRange4)item;
                if (range.aedv < _maxRow) {
                    _maxRow = range.aedv;
                    _maxColumn = range.aedx;
                }
                rangeCount++;
            }
        }
        if (rangeCount == 0) {
            return;
        }
        byte[] first = null;
        if (cell.keb() != FillStyle2.Any) {
            if ((cell.kek() != null && cell.kek() != "") || cell.ket() != null) {
                // Bytes already present from ket() take precedence over re-encoding the text from
                // kek().
                if (cell.ket() != null) {
                    first = cell.ket();
                } else if (cell.keb() != FillStyle2.List && cell.kek()[0] == '=') {
                    first = _sheet.lnj().tds().mcq(cell.kek(), MaxRow(), MaxColumn(), ParseOptions2.None, ElementDescriptor.Default, true, false);
                } else {
                    first = EncodeValue(cell, 1);
                }
                cell.kef(first);
            }
        }
        byte[] second = null;
        // A second value is encoded only for Between and NotBetween.
        if (cell.kdy() != DataKind.Between && cell.kdy() != DataKind.NotBetween) {
            return;
        }
        if (cell.keb() == FillStyle2.List || cell.keb() == FillStyle2.Custom || cell.keb() == FillStyle2.Any) {
            return;
        }
        // Bytes already present from kel() take precedence; if neither kel() nor keo() is set, kdz
        // still receives null.
        if (cell.kel() != null) {
            second = cell.kel();
        } else if (cell.keo() != null) {
            if (cell.keo()[0] == '=') {
                second = _sheet.lnj().tds().mcq(cell.keo(), MaxRow(), MaxColumn(), ParseOptions2.None, ElementDescriptor.R1, true, false);
            } else {
                second = EncodeValue(cell, 2);
            }
        }
        cell.kdz(second);
    }
    /// <summary>
    /// valueIndex 1 reads kek() and any other value reads keo(); value kinds that are not handled
    /// in the switch return null.
    /// </summary>
    private byte[] EncodeValue(CellRange6 cell, int valueIndex) {
        int key = 13;
        string value;
        if (valueIndex == 1) {
            value = cell.kek();
        } else {
            value = cell.keo();
        }
        if (value == null || value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)) {
            // A nine-byte array whose first byte is 43 and whose remaining eight bytes are zero.
            byte[] missing = new byte[9];
            missing[0] = 43;
            return missing;
        }
        if (value == "") {
            throw new RecordException(ErrorCode.sXLS_XRN_ValueIsNull, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        }
        switch (cell.keb()) {
        case FillStyle2.Integer:
        case FillStyle2.Decimal:
        case FillStyle2.TextLength:
            return EncodeNumber(value);
        case FillStyle2.List:
            return EncodeList(value);
        case FillStyle2.Date:
            return EncodeDateTime(value, false);
        case FillStyle2.Time:
            return EncodeDateTime(value, true);
        default:
            return null;
        }
    }
    private byte[] EncodeList(string value) {
        if (value[0] == '=') {
            return _sheet.lnj().tds().mcq(value, MaxRow(), MaxColumn(), ParseOptions2.None, ElementDescriptor.Default, true, false);
        }
        // Commas become NUL separators before UTF-16 encoding; for example, "A,B" gives six text
        // bytes, a nine-byte result and a count byte of 3.
        value = value.Replace(',', '\0');
        byte[] text = System.Text.Encoding.Unicode.GetBytes(value);
        byte[] result = new byte[3 + text.Length];
        result[0] = 23;
        // The character count is stored in a single byte.
        result[1] = (byte)value.Length;
        result[2] = 1;
        System.Array.Copy((System.Array)text, 0, (System.Array)result, 3, text.Length);
        return result;
    }
    private byte[] EncodeDateTime(string value, bool isTime) {
        if (value == null) {
            return null;
        }
        if (value.Length == 0) {
            return null;
        }
        if (value[0] == '=') {
            return _sheet.lnj().tds().mcq(value, MaxRow(), MaxColumn(), ParseOptions2.None, ElementDescriptor.Default, true, false);
        }
        try {
            // Parsed with the current culture; any failure here or in the conversion below is
            // rethrown as a TypeMismatch RecordException.
            System.DateTime date = System.DateTime.Parse(value);
            double serial;
            if (isTime) {
                // Time keeps only the fraction of a day, so 12:00:00 gives 0.5 and midnight gives
                // 0.
                serial = (date.Hour * 3600 + date.Minute * 60 + date.Second) / 86400d;
            } else {
                // Date serials depend on a workbook setting passed to DateConverter.avft.
                serial = DateConverter.avft(date, _sheet.lnj().tcn().afnp().zqe());
            }
            // Whole values from 0 to 65535 use the three-byte integer token and all others use the
            // nine-byte number token.
            if (System.Math.Abs(serial - (int)serial) < double.Epsilon) {
                int whole = (int)serial;
                if (whole <= 65535 && whole >= 0) {
                    return IntegerToken(whole);
                }
            }
            return NumberToken(serial);
        } catch {
            throw new RecordException(ErrorCode.sXLS_XRN_TypeMismatch, errorMessage);
        }
    }
    private byte[] EncodeNumber(string value) {
        if (value[0] == '=') {
            return _sheet.lnj().tds().mcq(value, MaxRow(), MaxColumn(), ParseOptions2.None, ElementDescriptor.R1, true, false);
        }
        // Text rejected by NameValidator2.bbjk is refused before parsing.
        if (!NameValidator2.bbjk(value)) {
            throw new RecordException(ErrorCode.sXLS_XRN_ValueIsNull, errorMessage);
        }
        // Parsing uses the invariant culture, so "5" gives an integer token and "2.5", "-1" and
        // "70000" give number tokens.
        double number = double.Parse(value, (System.IFormatProvider)System.Globalization.CultureInfo.InvariantCulture);
        if (System.Math.Abs(number - (int)number) < double.Epsilon) {
            int whole = (int)number;
            if (whole <= 65535 && whole >= 0) {
                return IntegerToken(whole);
            }
        }
        return NumberToken(number);
    }
    private static byte[] IntegerToken(int value) {
        byte[] result = new byte[3];
        result[0] = 30;
        // A tag byte followed by the two bytes of the value as ushort, in BitConverter's byte
        // order.
        System.Array.Copy((System.Array)System.BitConverter.GetBytes((ushort)value), 0, (System.Array)result, 1, 2);
        return result;
    }
    private static byte[] NumberToken(double value) {
        byte[] result = new byte[9];
        result[0] = 31;
        // A tag byte followed by the eight bytes of the double.
        System.Array.Copy((System.Array)System.BitConverter.GetBytes(value), 0, (System.Array)result, 1, 8);
        return result;
    }
}
