/*
 * Turns pieces of spreadsheet XML into workbook objects: a line style and weight into a
 * LineStyleType, a rich-text element into a string with font runs, and formula text into formula
 * cell records and name formulas. Rich text is read by walking the XmlReader forward, cloning the
 * current font at every start or end tag and adding it to the workbook's font collection when text
 * follows. Formulas that contain '!' are held in deferredFormulas, keyed by sheet and cell, until
 * ResolveDeferredFormulas runs; other formulas are written at once. Both paths end in
 * WriteFormulaCell. CompileFormulas pairs the strings in acyt with the workbook's name records by
 * position.
 */
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Drawing;
using MellaRio.Core.Spreadsheet.Drawings;
using MellaRio.Core.Spreadsheet.Formatting;
using MellaRio.Core.Spreadsheet.Interfaces.Range;
using MellaRio.Core.Spreadsheet.OLEObjects;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.Shapes.MoveAndSizeWith;
using MellaRio.Core.Spreadsheet.Table;
using MellaRio.Core.Spreadsheet.Worksheet;
using MellaRio.Core.Spreadsheet.XmlSerialization;
using System;
using System.Collections.Generic;

using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;

internal partial class PageBreakReader : XlsObject
{
  /// <summary>
  /// Rejects a null or empty style or weight. It then prefixes the weight to the style and looks up
  /// the combined string in WorksheetXmlWriter3.LineStylePatterns, using its position as the enum
  /// value.
  /// </summary>
  private LineStyleType ParseLineStyle(string style, string weight)
  {
    if (style == null)
      throw new ArgumentNullException("");
    if (style.Length == 0)
      throw new ArgumentNullException("");
    if (weight == null)
      throw new ArgumentNullException("");
    if (weight.Length == 0)
      throw new ArgumentNullException("");
    if (weight != "")
      style = weight + "" + style;
    int num3 = Array.IndexOf<string>(WorksheetXmlWriter3.LineStylePatterns, style);
    // A missing pattern gives -1, and position 0 also maps to None. A match at position 3 returns
    // (LineStyleType)3.
    return num3 <= 0 ? LineStyleType.None : (LineStyleType) num3;
  }

  /// <summary>
  /// Takes the i-th string in acyt as the formula for the i-th record in the workbook's inner names
  /// collection, so both must be in the same order. The collection needs at least as many records
  /// as acyt has entries.
  /// </summary>
  private void CompileFormulas(XlsWorkbook workbook)
  {
    if (workbook == null)
      throw new ArgumentNullException("");
    NameRangeCollection innerNamesColection = workbook.InnerNamesColection;
    int innerCount = this.acyt.Count;
    for (int num3 = 0; num3 < innerCount; ++num3)
    {
      NameRecord3 name = innerNamesColection.GetRecordAt(num3);
      string str = this.acyt[num3];
      // Each entry must be non-empty because its first character is read. The formula is parsed
      // with no sheet and origin 0,0.
      if (str[0] == '=')
        str = str.Substring(1);
      name.SetFormula(this.formulaUtil.cmz(str, (IWorksheet) null, (Dictionary<string, string>) null, 0, 0, true));
    }
  }

  /// <summary>
  /// Builds the text of one rich-text element, starting from the font of the cell format at
  /// xfIndex. For each text node it records (current text length, font index) in target.irj()
  /// before appending. For example, "ab" followed by a tag that changes the font and then "cd"
  /// gives runs at offsets 0 and 2.
  /// </summary>
  private string ReadRichTextRun(XmlReader reader, int xfIndex, CellFormat7 target)
  {
    if (reader == null)
      throw new ArgumentNullException("");
    XlsFontsCollection xlsFontsCollection = this.acys.InnerFonts;
    int index3 = this.acys.InnerExtFormats.lge(xfIndex).kzh();
    XlsFont xlsFont = (XlsFont) xlsFontsCollection[index3];
    StringBuilder stringBuilder = new StringBuilder();
    // The base font is cloned so that style changes never alter the font already stored in the
    // collection.
    xlsFont = xlsFont.Clone((object) this.acys.InnerFonts);
    reader.Read();
    while (reader.NodeType != XmlNodeType.EndElement || reader.LocalName != "")
    {
      if (reader.NodeType == XmlNodeType.Text)
      {
        // The index stored with the run is taken from the font that Add returns.
        xlsFont = (XlsFont) xlsFontsCollection.Add(xlsFont);
        target.irj().Add(stringBuilder.Length, xlsFont.Index);
        stringBuilder.Append(reader.Value);
      }
      if (reader.NodeType == XmlNodeType.Element)
        xlsFont = this.ApplyFontStyle(reader, xlsFont.Clone((object) xlsFontsCollection), reader.LocalName, false);
      if (reader.NodeType == XmlNodeType.EndElement)
        xlsFont = this.ApplyFontStyle(reader, xlsFont.Clone((object) xlsFontsCollection), reader.LocalName, true);
      reader.Read();
    }
    string str = stringBuilder.ToString();
    target.iri(str);
    // target always receives the built string, even an empty one, but callers get null when no
    // text was found.
    if (stringBuilder.Length > 0)
      return str;
    return (string) null;
  }

  /// <summary>
  /// Maps a tag name to one font change: a start tag switches the attribute on and an end tag
  /// switches it off. Names not in the table, and a null name, leave the font unchanged.
  /// </summary>
  private XlsFont ApplyFontStyle(
    XmlReader reader,
    XlsFont font,
    string styleName,
    bool isEnd)
  {
    if (font == null)
      throw new ArgumentNullException("");
    if (reader == null)
      throw new ArgumentNullException("");
    if (styleName == null)
      return font;
    // The name table is static and is built only on the first call; later calls reuse it.
    if (LookupTables.bclm == null)
    {
      Dictionary<string, int> dictionary =
          new Dictionary<string, int>(7)
          {
              {
                  "None",
                  0
              },
              {
                  "Single",
                  1
              },
              {
                  "Double",
                  2
              },
              {
                  "SingleAcc",
                  3
              },
              {
                  "DoubleAcc",
                  4
              },
              {
                  "Error",
                  5
              },
              {
                  "Accounting",
                  6
              }
          };
      LookupTables.bclm = dictionary;
    }
    int num;
    if (!LookupTables.bclm.TryGetValue(styleName, out num))
      return font;
    switch (num)
    {
      case 0:
        font.IsBold = !isEnd;
        break;
      case 1:
        font.IsItalic = !isEnd;
        break;
      case 2:
        font.Underline = isEnd ? FontUnderlineType.None : FontUnderlineType.Single;
        break;
      case 3:
        font.IsSubscript = !isEnd;
        break;
      case 4:
        font.IsSuperscript = !isEnd;
        break;
      case 5:
        font.IsStrikethrough = !isEnd;
        break;
      case 6:
        // This case ignores isEnd, so an end tag also runs ReadFontProperties, which resets color
        // and size.
        font = this.ReadFontProperties(reader, font);
        break;
    }
    return font;
  }

  /// <summary>
  /// Color and size are reset to ColorConstants.fai and 10 before the attributes are read, so an
  /// attribute the tag omits gets that default and does not inherit the earlier value. FontName is
  /// not reset. Size is parsed with XmlConvert, so it must be in XML number format.
  /// </summary>
  private XlsFont ReadFontProperties(XmlReader reader, XlsFont font)
  {
    if (reader == null)
      throw new ArgumentNullException("");
    if (font == null)
      throw new ArgumentNullException("");
    font.Color = ColorConstants.fai;
    font.Size = 10.0;
    int count = reader.AttributeCount;
    for (int i = 0; i < count; ++i)
    {
      reader.MoveToAttribute(i);
      if (reader.LocalName == "Color")
        font.Color = this.ParseColor(reader.Value);
      else if (reader.LocalName == "Size")
        font.Size = XmlConvert.ToDouble(reader.Value);
      else if (reader.LocalName == "FontName")
        font.FontName = reader.Value;
    }
    // Moving back to the element leaves the caller's next Read continuing after this tag, not from
    // an attribute.
    reader.MoveToElement();
    return font;
  }

  /// <summary>
  /// A formula without '!' is written to the cell right away. One with '!' is stored under a key
  /// built from the sheet index and cell position, and is written later by ResolveDeferredFormulas.
  /// </summary>
  private void QueueFormula(
    XlsWorksheet sheet,
    int row,
    int column,
    string formulaText,
    int formatIndex,
    string cachedValue,
    XmlSerializationCellType valueType)
  {
    if (sheet == null)
      throw new ArgumentNullException("");
    if (formulaText == null)
      throw new ArgumentNullException("");
    if (formulaText.Length == 0)
      throw new ArgumentNullException("");
    if (formulaText.IndexOf('!') == -1)
    {
      this.WriteFormulaCell(sheet, row, column, formulaText, cachedValue, valueType, formatIndex);
      return;
    }
    // Two formulas for the same cell on the same sheet produce the same key.
    long index2 = WorksheetXmlWriter3.azni(sheet.Index, CellReference.kr(column, row));
    this.deferredFormulas.Add(index2, new PageBreakReader.DeferredFormula(formulaText, cachedValue, valueType, formatIndex));
  }

  /// <summary>
  /// Row and column arrive 1-based: the parser and the record fields get row-1 and column-1, while
  /// the cell collection and SetFormulaCachedValue get the 1-based values.
  /// </summary>
  private void WriteFormulaCell(
    XlsWorksheet sheet,
    int row,
    int column,
    string formulaText,
    string cachedValue,
    XmlSerializationCellType valueType,
    int formatIndex)
  {
    XlsCellRecordCollection cellRecords = sheet.CellRecords;
    FormulaRecord3 formula = (FormulaRecord3) BiffRecordFactory.CreateRecord(TBIFFRecord.Formula);
    formulaText = UtilityMethods.bur(formulaText);
    formula.vke(this.formulaUtil.cmz(formulaText, (IWorksheet) sheet, (Dictionary<string, string>) null, row - 1, column - 1, true));
    formula.__n4e07408562bedb8b60ce05c1(row - 1);
    formula.__n4b227777d4dd1fc61c6f884f(column - 1);
    // formatIndex is cast to ushort, so only values from 0 to 65535 keep their value.
    formula.__n6b86b273ff34fce19d6b804e((ushort) formatIndex);
    cellRecords.ere(row, column, (CellRecord10) formula);
    this.SetFormulaCachedValue(sheet, row, column, cachedValue, valueType);
  }

  /// <summary>
  /// Unpacks each key into a sheet index and a cell position, then writes the stored formula
  /// through WriteFormulaCell. Every sheet index saved by QueueFormula must still be valid in
  /// InnerWorksheets.
  /// </summary>
  private void ResolveDeferredFormulas(XlsWorkbook workbook)
  {
    if (workbook == null)
      throw new ArgumentNullException("");
    FormulaUtil formulaUtil = workbook.FormulaUtil;
    XlsWorksheetsCollection innerWorksheets = workbook.InnerWorksheets;
    // Formulas are parsed with invariant number formatting, and the format is cleared to null once
    // the loop ends.
    formulaUtil.NumberFormat = NumberFormatInfo.InvariantInfo;
    foreach (KeyValuePair<long, PageBreakReader.DeferredFormula> current in this.deferredFormulas)
    {
      long key = current.Key;
      int num2 = WorksheetXmlWriter3.aznj(key);
      long aow = WorksheetXmlWriter3.azni(key);
      int kq = CellReference.kq(aow);
      int kr = CellReference.kr(aow);
      PageBreakReader.DeferredFormula df = current.Value;
      string str1 = df.Formula;
      if (str1[0] == '=')
        str1 = UtilityMethods.bur(str1);
      XlsWorksheet A0 = (XlsWorksheet) innerWorksheets[num2];
      this.WriteFormulaCell(A0, kq, kr, str1, df.CachedValue, df.ValueType, df.FormatIndex);
    }
    formulaUtil.NumberFormat = (NumberFormatInfo) null;
  }

  /// <summary>
  /// Holds the WriteFormulaCell arguments other than sheet, row and column for one deferred
  /// formula.
  /// </summary>
  private class DeferredFormula
  {
    public string Formula;
    public string CachedValue;
    public XmlSerializationCellType ValueType;
    public int FormatIndex;

    public DeferredFormula(string formula, string cachedValue, XmlSerializationCellType valueType, int formatIndex)
    {
      this.Formula = formula;
      this.CachedValue = cachedValue;
      this.ValueType = valueType;
      this.FormatIndex = formatIndex;
    }
  }
}
