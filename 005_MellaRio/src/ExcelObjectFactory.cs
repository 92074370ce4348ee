/*
 * Creates the spreadsheet objects that the core asks for: workbooks, worksheets, cell ranges,
 * fonts, styles, comments, hyperlinks, charts, series and validations. Many overrides build a
 * concrete class and pass this factory in as the first constructor argument, so the new object can
 * ask the same factory for further objects. The others hand their arguments to the base
 * implementation unchanged, so the base chooses the returned type. A caller picks an overload by
 * what it holds: a bare parent, cell coordinates, raw BIFF records from parsing, or a name.
 */
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System;

internal partial class ExcelObjectFactory : UnitConverter {
    public ExcelObjectFactory() { }

    public override XlsChart CreateChart(object Parent) {
        // The chart gets this factory and its parent; its series come from CreateChartSeries
        // below.
        return new ChartSeriesOwner(this, Parent);
    }

    public override XlsComment CreateComment(object Sheet) {
        // The plain overloads here and below pass straight to the base, which decides what object
        // is returned.
        return base.CreateComment(Sheet);
    }

    internal override XlsComment CreateComment(object Sheet, SpContainerRecord rec) {
        return new ExcelCommentWrapper(this, Sheet);
    }

    internal override XlsComment CreateComment(object Sheet, SpContainerRecord spComment, ExcelParseOptions options) {
        // Comments read while parsing get the drawing container record and the parse options along
        // with this factory and the sheet.
        return new ExcelCommentWrapper(this, Sheet, spComment, options);
    }

    public override CommentsRange CreateCommentsRange(IXLSRange range) {
        return base.CreateCommentsRange(range);
    }

    public override ConditionalFormats CreateRangeConditions(ICombinedRange cr) {
        return base.CreateRangeConditions(cr);
    }

    internal override XlsConditionalFormats CreateRangeConditions(object sheet, ConditionalFormatContext attach_ptg, IList rangelist) {
        return base.CreateRangeConditions(sheet, attach_ptg, rangelist);
    }

    public override RangeStyleInfo CreateStyleXF(IXLSRange range) {
        return base.CreateStyleXF(range);
    }

    public override XlsValidation CreateXlsValidation(XlsDataValidationCollection opts) {
        return base.CreateXlsValidation(opts);
    }

    internal override XlsValidation CreateXlsValidation(XlsDataValidationCollection opts, FormulaSizeCalculator options) {
        return base.CreateXlsValidation(opts, options);
    }

    public override MellaRio.Core.Spreadsheet.XlsValidationWrapper CreateValidationObject(XlsRange Range, XlsValidation opts) {
        // The validation wrapper is built from the range and options only; no factory is passed.
        return new Validation(Range, opts);
    }

    public override XlsFont CreateFontObject(object Sheet) {
        return new XlsFontStyle(this, Sheet);
    }

    internal override XlsFont CreateFontObject(object Sheet, FontRecord rec) {
        return new XlsFontStyle(this, Sheet, rec);
    }

    public override XlsFont CreateFont(IFont font) {
        // Unlike the other two font overloads, neither factory nor sheet is passed; the font is
        // built from the given IFont alone.
        return new XlsFontStyle(font);
    }

    public override XlsHyperLink CreateHyperlinkObject(object Sheet) {
        return new HyperLink(this, Sheet);
    }

    public override XlsHyperLink CreateHyperlinkObject(object Sheet, IXLSRange Range) {
        return new HyperLink(this, Sheet, Range);
    }

    public override XlsRange CreateRange(object Sheet) {
        return new CellRange(this, Sheet);
    }

    public override XlsRange CreateRangeObject(object Sheet, int row, int column) {
        // A range from a single cell position; the next overload adds a last row and last column
        // to span an area.
        return new CellRange(this, Sheet, row, column);
    }

    public override XlsRange CreateRangeObject(object Sheet, int row, int column, int last_row, int last_column) {
        return new CellRange(this, Sheet, row, column, last_row, last_column);
    }

    internal override XlsRange CreateRangeObject(object Sheet, BiffRecordRaw rec, bool IsFirstCell) {
        // Builds a range from one parsed record; IsFirstCell is passed through to the CellRange
        // constructor.
        return new CellRange(this, Sheet, rec, IsFirstCell);
    }

    internal override XlsRange CreateRangeObject(object Sheet, BiffRecordRaw[] rec, ref int recIndex) {
        // recIndex is passed by ref, so the CellRange constructor can move the caller's position
        // in the record array, and the caller sees any change after the call.
        return new CellRange(this, Sheet, rec, ref recIndex);
    }

    internal override XlsRange CreateRangeObject(object Sheet, BiffRecordRaw[] rec, ref int recIndex, bool IsFirstCell) {
        return new CellRange(this, Sheet, rec, ref recIndex, IsFirstCell);
    }

    public override XlsRange CreateRangeObject(object Sheet, List<BiffRecordRaw> rec, ref int recIndex, bool IsFirstCell) {
        // Same as the array overloads but public and taking a List of records; the index is again
        // shared with the caller by ref.
        return new CellRange(this, Sheet, rec, ref recIndex, IsFirstCell);
    }

    public override XlsChartSerie CreateChartSeries(object Parent) {
        // Series get this factory and their parent, matching how charts are created above.
        return new MellaRio.Charts.ChartSerie(this, Parent);
    }

    internal override MellaRio.Core.Spreadsheet.XlsStyle CreateStyle(XlsWorkbook book, StyleRecord3 record) {
        return new StyleImplementation(book, record);
    }

    public override MellaRio.Core.Spreadsheet.XlsStyle CreateStyle(XlsWorkbook book, string name) {
        return new StyleImplementation(book, name);
    }

    public override MellaRio.Core.Spreadsheet.XlsStyle CreateStyle(XlsWorkbook book, string name, bool createNew) {
        // An explicit null is passed as the parent style, and createNew is passed through.
        return new StyleImplementation(book, name, null, createNew);
    }

    public override MellaRio.Core.Spreadsheet.XlsStyle CreateStyle(XlsWorkbook book, string styleName, MellaRio.Core.Spreadsheet.XlsStyle parentStyle) {
        // parentStyle must be a StyleImplementation or null; any other XlsStyle makes the cast
        // throw InvalidCastException.
        return new StyleImplementation(book, styleName, (StyleImplementation)parentStyle);
    }

    public override XlsWorkbook CreateWorkbook(object parent, ExcelVersion Version) {
        return base.CreateWorkbook(parent, Version);
    }

    public override XlsWorkbook CreateWorkbook(object parent, int sheetCount, ExcelVersion Version) {
        return base.CreateWorkbook(parent, sheetCount, Version);
    }

    public override XlsWorkbook CreateWorkbook(object parent, string fileName, ExcelVersion Version) {
        return base.CreateWorkbook(parent, fileName, Version);
    }

    public override XlsWorkbook CreateWorkbook(object Application, string filename, ExcelParseOptions Options, ExcelVersion Version) {
        return base.CreateWorkbook(Application, filename, Options, Version);
    }

    public override XlsWorkbook CreateWorkbook(object Application, Stream Strm, ExcelVersion Version, ExcelParseOptions Options) {
        // This and the next overload differ only in the order of the Version and Options
        // parameters; both delegate to the matching base overload.
        return base.CreateWorkbook(Application, Strm, Version, Options);
    }

    public override XlsWorkbook CreateWorkbook(object Application, Stream Strm, ExcelParseOptions Options, ExcelVersion Version) {
        return base.CreateWorkbook(Application, Strm, Options, Version);
    }

    public override XlsWorkbook CreateWorkbook(object Application, Stream Strm, string filename, int stmBegin, int stmEnd, ExcelVersion Version, string password, Encoding encoding) {
        // All stream, range, password and encoding arguments are passed through to the base as
        // given.
        return base.CreateWorkbook(Application, Strm, filename, stmBegin, stmEnd, Version, password, encoding);
    }

    internal override XlsWorksheet CreateWorkSheet(object book, BiffStreamReader sharedFmlaMng, ExcelParseOptions options, bool setEventHandler, Dictionary<int, int> sstIndexAssc, MellaRio.Core.Spreadsheet.Security.IDecryptor decryptor) {
        // The worksheet gets this factory first, then the book and every parse argument unchanged,
        // including the shared formula reader and the decryptor.
        return new Worksheet(this, book, sharedFmlaMng, options, setEventHandler, sstIndexAssc, decryptor);
    }

    internal override XlsWorksheet CreateWorksheet(object book) {
        // A worksheet with no parse state, given only this factory and its book.
        return new Worksheet(this, book);
    }
}

/// <summary>
/// Cell record collection whose constructor takes an ExcelObjectFactory as owner; it adds no
/// members and hands owner and parent to the base constructor.
/// </summary>
internal class OwnedCellRecordCollection : XlsCellRecordCollection {
    internal OwnedCellRecordCollection(ExcelObjectFactory owner, object parent) : base(owner, parent) { }
}
