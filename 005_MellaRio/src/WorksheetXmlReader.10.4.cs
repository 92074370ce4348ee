/*
 * Reads worksheet content from an XML spreadsheet into the workbook model: line-style names,
 * defined-name formulas, rich-text strings with their font runs, and cell formulas. ReadRichText
 * walks the reader through a rich-text element. ReadFontStyle and ReadFontProperties turn each
 * start or end tag into a cloned font, so every text run gets its own font index. StoreCell
 * compiles a cell formula with no '!' into a formula record at once. A formula with a '!' goes
 * into the cellRecords queue, keyed by sheet and cell, and ApplyPendingCells compiles it later; by
 * then each queued sheet index must be present in the workbook's worksheet collection.
 */
using System;
using System.Text;
using System.Xml;
using System.Collections.Generic;
using System.Globalization;

using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal partial class WorksheetXmlReader : XlsObject
{
    /// <summary>
    /// Looks up the name's position in SheetCellKey.LineStyleTypes and returns that position as a
    /// LineStyleType. With a non-default prefix, the lookup uses prefix, delimiter and name joined.
    /// </summary>
    private LineStyleType ParseLineStyle(string LineName, string prefix)
    {
        if (string.IsNullOrEmpty(LineName))
            throw new ArgumentNullException(nameof(LineName));

        int ind;

        if (string.IsNullOrEmpty(prefix))
            throw new ArgumentNullException(nameof(prefix));

        if (prefix != ApeXmlConstants.DefaultLineStylePrefix)
            LineName = prefix + ApexmlHelper.Delimiter + LineName;

        ind = Array.IndexOf(SheetCellKey.LineStyleTypes, LineName);

        // A miss gives -1, and a match at position 0 is also reported as None, since only positive
        // positions are cast.
        if (ind > 0)
            return (LineStyleType)ind;

        return LineStyleType.None;
    }

    /// <summary>
    /// Pairs each collected formula string with the defined name at the same position, so both
    /// lists must share one order and names must hold at least collectedNames.Count entries.
    /// </summary>
    private void CompileFormulas(XlsWorkbook book)
    {
        if (book == null)
            throw new ArgumentNullException(nameof(book));

        DefinedNameCollection names = book.InnerNamesColection;
        int index = 0;
        int count = collectedNames.Count;
        while(index < count)
        {
            NameFormula name = names[index];
            string formula = collectedNames[index];
            // Each collected string must be non-empty, because its first character is read here
            // without a length check.
            if (formula[0] == '=')
                formula = formula.Substring(1);

            // Defined names are parsed with no sheet and with row and column 0 as context.
            name.Tokens = formulaUtil.ParseString(formula, null, null, 0, 0, true);

            index++;
        }
    }

    /// <summary>
    /// Expects the reader on the rich-text start tag and reads up to its matching end tag. XString
    /// is always set, and the result is null when no text was found.
    /// </summary>
    private string ReadRichText(XmlReader reader, int fontIndex, CellOptions stringsInfo)
    {
        const string cIs = ApeXmlConstants.XClsCatRichText;
        if (reader == null)
            throw new ArgumentNullException(nameof(reader));

        XlsFontsCollection fonts = workbook.InnerFonts;
        // fontIndex is an extended-format index; the starting font is that format's font, cloned
        // so later style changes never alter the shared one.
        int defFontIndex = workbook.InnerExtFormats[fontIndex].FontIndex;
        XlsFont curFont = (XlsFont)fonts[defFontIndex];
        StringBuilder sb = new StringBuilder();
        
        curFont = curFont.Clone(workbook.InnerFonts);

        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement || reader.LocalName != cIs)
        {
            if (reader.NodeType == XmlNodeType.Text)
            {
                // Each text node adds the current font to the collection and records a run at the
                // current text length under the returned font's Index. For example, bold "Hi"
                // followed by " there" gives runs at 0 (bold) and 2 (not bold).
                curFont = (XlsFont)fonts.Add(curFont);
                stringsInfo.FontRuns.Add(sb.Length, curFont.Index);

                sb.Append(reader.Value);
            }

            if (reader.NodeType == XmlNodeType.Element)
                curFont = this.ReadFontStyle(reader, curFont.Clone(fonts), reader.LocalName, false);

            if (reader.NodeType == XmlNodeType.EndElement)
                curFont = this.ReadFontStyle(reader, curFont.Clone(fonts), reader.LocalName, true);

            reader.Read();
        }

        string text = sb.ToString();
        stringsInfo.XString = text;

        if (sb.Length > 0)
            return text;

        return null;
    }

    /// <summary>
    /// notStart is true for an end tag, which turns the named style off; unrecognized tag names
    /// return the font unchanged.
    /// </summary>
    private XlsFont ReadFontStyle(XmlReader reader, XlsFont curFont, string value, bool notStart)
    {
        if (curFont == null)
            throw new ArgumentNullException(nameof(curFont));

        if (reader == null)
            throw new ArgumentNullException(nameof(reader));

        switch (value)
        {
            case ApeXmlConstants.XClsFontBold:
                curFont.IsBold = !notStart;
                break;

            case ApeXmlConstants.XClsFontItalic:
                curFont.IsItalic = !notStart;
                break;

            case ApeXmlConstants.XClsFontSingleUnderline:
                curFont.Underline = notStart ? FontUnderlineType.None : FontUnderlineType.Single;
                break;

            case ApeXmlConstants.XClsFontStrike:
                curFont.IsStrikethrough = !notStart;
                break;

            case ApeXmlConstants.XClsFontSup:
                curFont.IsSuperscript = !notStart;
                break;
            case ApeXmlConstants.XClsFontSub:
                curFont.IsSubscript = !notStart;
                break;
            case ApeXmlConstants.XClsFont:
                // This case also runs for the closing font tag, which has no attributes. Closing
                // it therefore resets color and size to their defaults but keeps the font name.
                curFont = this.ReadFontProperties(reader, curFont);
                break;
        }

        return curFont;
    }

    private XlsFont ReadFontProperties(XmlReader reader, XlsFont curFont)
    {
        const string XFontName = ApeXmlConstants.FontName;
        const string XFontColor = ApeXmlConstants.Color;
        const string XFontSize = ApeXmlConstants.FontSize;

        if (reader == null)
            throw new ArgumentNullException(nameof(reader));

        if (curFont == null)
            throw new ArgumentNullException(nameof(curFont));

        // Defaults come first, so an attribute that is left out falls back to the default color
        // and size 10 instead of the inherited value.
        curFont.Color = ColorConverter.DefaultColor;
        curFont.Size = 10;
        int i = 0;
        int count = reader.AttributeCount;
        while (i < count)
        {
            reader.MoveToAttribute(i);
            switch (reader.LocalName)
            {
                case XFontColor:
                    curFont.Color = this.ParseColor(reader.Value);
                    break;
                case XFontSize:
                    // XmlConvert.ToInt32 throws a FormatException when the size is not an integer.
                    curFont.Size = XmlConvert.ToInt32(reader.Value);
                    break;
                case XFontName:
                    curFont.FontName = reader.Value;
                    break;
            }

            i++;
        }

        // Puts the reader back on the element, so the caller's next Read continues past it rather
        // than from an attribute.
        reader.MoveToElement();
        return curFont;
    }

    /// <summary>
    /// rowIndex and colIndex are 1-based. A key built by SheetCellKey.Combine from the sheet index
    /// and cell index identifies each queued cell.
    /// </summary>
    private void StoreCell(XlsWorksheet sheet, int rowIndex, int colIndex, string value, int extFormatIndex, string name, XmlSerializationCellType cellType)
    {
        if (sheet == null)
            throw new ArgumentNullException(nameof(sheet));

        if (string.IsNullOrEmpty(value))
            throw new ArgumentNullException(nameof(value));

        var cells = sheet.CellRecords;

        if(value.IndexOf('!') == -1)
        {
            StoreFormulaCell(sheet, rowIndex, colIndex, value, name, cellType, extFormatIndex);
            return;
        }

        long key = SheetCellKey.Combine(sheet.Index, CellReferenceHelper.GetCellIndex(colIndex, rowIndex));
        this.cellRecords.Add(key, new CellRecord(value, name, cellType, extFormatIndex));
    }

    private void StoreFormulaCell(XlsWorksheet sheet, int rowIndex, int colIndex, string value, string name, XmlSerializationCellType cellType, int extFormatIndex)
    {
        XlsCellRecordCollection cells = sheet.CellRecords;

        // Parse context and record position use zero-based row and column, while cells.Insert and
        // DeserializeCell receive the 1-based values.
        FormulaRecord3 formula = (FormulaRecord3)RecordFactory.ActivateRecord(TBIFFRecord.Formula);
        value = UtilityMethods.ConvertRToCell(value);

        formula.Tokens = formulaUtil.ParseString(value, sheet, null, (rowIndex - 1), (colIndex - 1), true);
        formula.Row = (rowIndex - 1);
        formula.Column = (ushort)(colIndex - 1);
        formula.ExtendedFormatIndex = (ushort)extFormatIndex;

        cells.Insert(rowIndex, colIndex, formula);

        this.DeserializeCell(sheet, rowIndex, colIndex, name, cellType);
    }

    /// <summary>
    /// Decodes each key as the inverse of StoreCell's Combine, so StoreFormulaCell gets back the
    /// same 1-based row and column that were queued.
    /// </summary>
    private void ApplyPendingCells(XlsWorkbook book)
    {
        if (book == null)
            throw new ArgumentNullException(nameof(book));

        FormulaUtil util = book.FormulaUtil;
        XlsWorksheetsCollection sheets = book.InnerWorksheets;
        // The workbook's FormulaUtil parses numbers with the invariant culture while the queue is
        // processed, and the setting is cleared afterwards.
        util.NumberFormat = NumberFormatInfo.InvariantInfo;

        foreach (KeyValuePair<long, CellRecord> pair in cellRecords)
        {
            long key = pair.Key;
            int sheetIndex = SheetCellKey.GetSheetIndex(key);
            long cellIndex = SheetCellKey.GetCellIndex(key);
            int rowIndex = CellReferenceHelper.GetRow(cellIndex);
            int colIndex = CellReferenceHelper.GetColumn(cellIndex);
            CellRecord record = pair.Value;
            string value = record.formula;

            if (value[0] == '=')
                value = UtilityMethods.ConvertRToCell(value);

            XlsWorksheet sheet = (XlsWorksheet)sheets[sheetIndex];
            StoreFormulaCell(sheet, rowIndex, colIndex, value, record.Name, record.CellType, record.FormatIndex);
        }

        util.NumberFormat = null;
    }

    /// <summary>
    /// Keeps a queued cell's formula text, name, cell type and extended-format index from StoreCell
    /// until ApplyPendingCells uses them.
    /// </summary>
    private sealed class CellRecord
    {
        public string formula;
        public string Name;
        public XmlSerializationCellType CellType;
        public int FormatIndex;

        public CellRecord(string value, string name, XmlSerializationCellType type, int formatIndex)
        {
            this.formula = value;
            this.Name = name;
            this.CellType = type;
            this.FormatIndex = formatIndex;
        }
    }
}
