/*
 * Maps each abstract creation request of the factory to a concrete type. Charts, textbox comments,
 * fonts, hyperlinks, ranges, chart series and worksheets are built directly, and most of them
 * receive this factory as their first argument. Styles and validation wrappers are built without
 * it. Workbooks, conditional formats, validations, comment ranges and the plain comment overload
 * go to the base class's default implementations with their arguments unchanged.
 */
using System.IO;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Security;
using MellaRio.Core.Parser.Biff_Records;

internal partial class ExcelObjectFactory : UnitConverter
{
    public override XlsChart CreateChart(object owner)
    {
      // Every XlsChart request yields a ChartPartsView; owner is forwarded as given.
      return new ChartPartsView(this, owner);
    }
    public override XlsComment CreateComment(object owner)
    {
      return base.CreateDefaultComment(owner);
    }
    internal override XlsComment CreateComment(object owner, ClientTextboxRecord textBox)
    {
      return new ExcelCommentWrapper(this, owner);
    }
    internal override XlsComment CreateComment(object owner, ClientTextboxRecord textBox, ExcelParseOptions options)
    {
      // Forwards the textbox record and the parse options to the wrapper constructor together with
      // this factory and the owner.
      return new ExcelCommentWrapper(this, owner, textBox, options);
    }
    public override CommentsRange CreateCommentsRange(IXLSRange cell)
    {
      return base.CreateDefaultCommentsRange(cell);
    }

    public override MellaRio.ConditionalFormats CreateConditionalFormats(MellaRio.Core.ICombinedRange range)
    {
      return base.CreateDefault(range);
    }
    internal override XlsConditionalFormats CreateConditionalFormats(object owner, ConditionalFormatContext sheet, System.Collections.IList arrRanges)
    {
      // arrRanges is a non-generic IList and is passed on exactly as received.
      return base.CreateDefault(owner, sheet, arrRanges);
    }
    public override ValidationRangeWrapper CreateValidation(IXLSRange cell)
    {
      return base.CreateDefault(cell);
    }
    public override XlsValidation CreateValidation(XlsDataValidationCollection owner)
    {
      return base.CreateDefault(owner);
    }
    internal override XlsValidation CreateValidation(XlsDataValidationCollection owner, FormulaSizeCalculator calculator)
    {
      return base.CreateDefault(owner, calculator);
    }
    public override XlsValidationWrapper CreateValidationWrapper(MellaRio.Core.Spreadsheet.XlsRange range, MellaRio.Core.Spreadsheet.XlsValidation validation)
    {
      // The wrapper is built from the range and validation alone, with no factory or parent.
      return new Validation(range, validation);
    }
    public override XlsFont CreateFont(object parent)
    {
      return new XlsFontStyle(this, parent);
    }
    internal override XlsFont CreateFont(object parent, FontStyleData fontData)
    {
      return new XlsFontStyle(this, parent, fontData);
    }
    public override XlsFont CreateFont(IFont copy)
    {
      // Builds the font from an existing IFont, with no factory or parent supplied.
      return new XlsFontStyle(copy);
    }
    public override XlsHyperLink CreateHyperlink(object parent)
    {
      return new HyperLink(this, parent);
    }
    public override XlsHyperLink CreateHyperlink(object parent, IXLSRange cell)
    {
      return new HyperLink(this, parent, cell);
    }
    public override XlsRange CreateRange(object parent)
    {
      return new CellRange(this, parent);
    }
    public override XlsRange CreateRange(object parent, int nRow, int nCol)
    {
      // Creates a single-cell range at nRow and nCol; the overload below spans the rectangle from
      // the first to the last row and column.
      return new CellRange(this, parent, nRow, nCol);
    }
    public override XlsRange CreateRange(object parent, int firstRow, int firstCol, int lastRow, int lastCol)
    {
      return new CellRange(this, parent, firstRow, firstCol, lastRow, lastCol);
    }
    internal override XlsRange CreateRange(object parent, BiffRecordRaw curCell, bool bRead)
    {
      return new CellRange(this, parent, curCell, bRead);
    }
    internal override XlsRange CreateRange(object parent, BiffRecordRaw[] arrRecords, ref int iIndex)
    {
      // iIndex is passed by reference, so any change the CellRange constructor makes to the
      // position is visible to the caller after this returns.
      return new CellRange(this, parent, arrRecords, ref iIndex);
    }
    internal override XlsRange CreateRange(object parent, BiffRecordRaw[] arrRecords, ref int iIndex, bool bIncludeStyle)
    {
      return new CellRange(this, parent, arrRecords, ref iIndex, bIncludeStyle);
    }
    public override XlsRange CreateRange(object parent, List<BiffRecordRaw> arrRecords, ref int iIndex, bool bIncludeStyle)
    {
      // The same construction as the array overloads, but public and taking a List of records.
      return new CellRange(this, parent, arrRecords, ref iIndex, bIncludeStyle);
    }
    public override XlsChartSerie CreateChartSerie(object parent)
    {
      return new MellaRio.Charts.ChartSerie(this, parent);
    }
    internal override XlsStyle CreateStyle(XlsWorkbook owner, StyleRecord record)
    {
      // Builds the style from a parsed StyleRecord rather than from a name.
      return new StyleImpl(owner, record);
    }

    public override XlsStyle CreateStyle(XlsWorkbook owner, string strName)
    {
      return new StyleImpl(owner, strName);
    }
    public override XlsStyle CreateStyle(XlsWorkbook owner, string strName, bool isBuildInStyle)
    {
      // The explicit (StyleImpl)null selects the constructor that takes a base style while passing
      // none, so that only the built-in flag is supplied.
      return new StyleImpl(owner, strName, (StyleImpl)null, isBuildInStyle);
    }
    public override XlsStyle CreateStyle(XlsWorkbook owner, string strName, XlsStyle xlsBasedon)
    {
      // The cast requires xlsBasedon to be a StyleImpl or null; any other XlsStyle subtype throws
      // InvalidCastException here.
      return new StyleImpl(owner, strName, (StyleImpl)xlsBasedon);
    }
    public override XlsWorkbook CreateWorkbook(object parent, ExcelVersion version)
    {
      return base.CreateDefault(parent, version);
    }
    public override XlsWorkbook CreateWorkbook(object parent, int nSheetNumber, ExcelVersion version)
    {
      return base.CreateDefault(parent, nSheetNumber, version);
    }
    public override XlsWorkbook CreateWorkbook(object parent, string strFileName, ExcelVersion version)
    {
      return base.CreateDefault(parent, strFileName, version);
    }
    public override XlsWorkbook CreateWorkbook(object parent, string strFileName, ExcelParseOptions options, ExcelVersion version)
    {
      return base.CreateDefault(parent, strFileName, options, version);
    }
    public override XlsWorkbook CreateWorkbook(object parent, Stream stream, ExcelVersion version, ExcelParseOptions option)
    {
      return base.CreateDefault(parent, stream, version, option);
    }
    /// <summary>
    /// This overload differs from the previous one only in the order of options and version;
    /// overload resolution tells them apart by that order, and each forwards its arguments in the
    /// order received.
    /// </summary>
    public override XlsWorkbook CreateWorkbook(object parent, Stream xlsStream, ExcelParseOptions options, ExcelVersion version)
    {
      return base.CreateDefault(parent, xlsStream, options, version);
    }
    public override XlsWorkbook CreateWorkbook(object parent, Stream stream, string userPasword, int decryptionType, int keyLength, ExcelVersion version, string tempFolder, Encoding encoding)
    {
      // The password, decryption type, key length, temp folder and encoding all go to the base
      // default unchanged.
      return base.CreateDefault(parent, stream, userPasword, decryptionType, keyLength, version, tempFolder, encoding);
    }
    internal override XlsWorksheet CreateWorksheet(object parent, RecordStreamReader reader, ExcelParseOptions options, bool onlyColumnWidth, Dictionary<int, int> dictChartShapeCount, IDecryptor decryptor)
    {
      // The caller's dictionary instance, not a copy, is handed to the worksheet together with the
      // reader, options, onlyColumnWidth flag and decryptor.
      return new Worksheet(this, parent, reader, options, onlyColumnWidth, dictChartShapeCount, decryptor);
    }
    internal override XlsWorksheet CreateWorksheet(object parent)
    {
      // Creates a worksheet from only this factory and the parent, with no reader or parse
      // options.
      return new Worksheet(this, parent);
    }
}
