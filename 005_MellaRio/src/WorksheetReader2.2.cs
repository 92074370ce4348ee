/*
 * Loads workbook- and worksheet-level settings from spreadsheet XML into the workbook object
 * `asmy` and the current sheet, using one private reader per element. Each reader checks that the
 * `XmlReader` sits on its expected element, copies the attributes it recognises, then advances
 * past the element so the caller's loop can continue at the next sibling. `ReadWorksheet` first
 * copies the part of a worksheet before its sheet data into a separate stream, handling columns,
 * properties, views and format settings along the way. It then reads the rows and hands the rest
 * of the document to the content reader.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Xml;
using MellaRio;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.XmlSerialization;
using MellaRio.Core.Spreadsheet.Charts;
using System.IO;
using MellaRio.Core.Spreadsheet.Chart;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Base.Drawing;
using MellaRio.Core;
using MellaRio.Core.Collections;

partial class WorksheetReader2
{
    #region ReadDataHolderEntry
    /// <summary>
    /// The name attribute is looked up without a namespace and the value attribute with one; either
    /// may be absent, in which case null is passed on to `alnm`.
    /// </summary>
    private void ReadDataHolderEntry(XmlReader reader)
    {
        string strAttrName = null;
        string strAttrVal = null;
        const string tagBookViewAttrN = XmlSerializableElements.TagBookViewAttrN;

        if (reader.LocalName != XmlSerializableElements.TagBookViewItem)
            throw new XmlException();

        if (reader.MoveToAttribute(tagBookViewAttrN))
            strAttrName = reader.Value;

        if (reader.MoveToAttribute(XmlSerializableElements.TagBookViewAttrV, XmlSerializableElements.TagBookViewNamespace))
            strAttrVal = reader.Value;

        asmy.DataHolder.alnm(strAttrName, strAttrVal);
        // Returning to the element first makes `Skip` consume the whole element rather than act on
        // the last attribute visited.
        reader.MoveToElement();
        reader.Skip();
    }
    #endregion

    #region ReadFileVersion
    /// <summary>
    /// Each missing attribute sets its property to null, so any value already held in `version` is
    /// overwritten rather than kept.
    /// </summary>
    private void ReadFileVersion(XmlReader reader, FileVersion version)
    {
        const string strNameAttr = XmlSerializableElements.TagFileVersionAppNameAttr;

        if (reader.LocalName != XmlSerializableElements.TagFileVersion)
            throw new XmlException();

        version.ApplicationName = reader.MoveToAttribute(strNameAttr) ?
                                      reader.Value : null;

        version.BuildVersion = reader.MoveToAttribute(XmlSerializableElements.TagFileVersionBVerAttr) ?
                                       reader.Value : null;

        version.LowestEdited = reader.MoveToAttribute(XmlSerializableElements.TagFileVersionLEditAttr) ?
                                       reader.Value : null;

        version.LastEdited = reader.MoveToAttribute(XmlSerializableElements.TagFileVersionLastEdited) ?
                                      reader.Value : null;

        version.CodeName = reader.MoveToAttribute(XmlSerializableElements.TagFileVersionCodeNameAttr) ?
                                       reader.Value : null;

        reader.MoveToElement();
        reader.Skip();
    }
    #endregion

    #region ReadWorkbookProperties
    private void ReadWorkbookProperties(XmlReader reader)
    {
        const string tagDate1904Attr = XmlSerializableElements.TagDate1904Attr;

        if (reader == null)
            throw new ArgumentException("reader");

        if (!(reader.LocalName == XmlSerializableElements.TagWorkbookPr))
            throw new XmlException();

        // `XmlConvert.ToBoolean` accepts "true", "false", "1" and "0"; any other text throws a
        // `FormatException`.
        if (reader.MoveToAttribute(tagDate1904Attr))
            asmy.Date1904 = XmlConvert.ToBoolean(reader.Value);

        if (reader.MoveToAttribute(XmlSerializableElements.TagCodeName))
            asmy.CodeName = reader.Value;

        reader.Skip();
    }
    #endregion

    #region ReadCalculationProperties
    private void ReadCalculationProperties(XmlReader reader)
    {
        if (reader == null)
            throw new ArgumentException("reader");

        if (reader.LocalName != XmlSerializableElements.TagCalcPr)
            throw new XmlException();

        // The flag is stored inverted: a true attribute clears `IsDisplayPrecision` and a false
        // one sets it.
        if (reader.MoveToAttribute(XmlSerializableElements.TagCalcModeAttr))
        {
            if (XmlConvert.ToBoolean(reader.Value))
            {
                asmy.IsDisplayPrecision = false;
            }

            else
            {
                asmy.IsDisplayPrecision = true;
            }
        }

        if (reader.MoveToAttribute(XmlSerializableElements.TagCalcIdAttr))
            asmy.DataHolder.alnz(reader.Value);

        if (reader.MoveToAttribute(XmlSerializableElements.TagCalcMode))
        {
            // The parse ignores case, so "auto" and "Auto" give the same member; a name that
            // matches no member throws an `ArgumentException`.
            asmy.CalculationOptions.CalculationMode = (ExcelCalculationMode)Enum.Parse(typeof(ExcelCalculationMode), reader.Value, true);
        }

        reader.Skip();
    }
    #endregion

    #region ReadProtection
    private void ReadProtection(XmlReader reader)
    {
        bool bLockStructure = false;
        bool bLockWindows = false;
        ushort passw = 0;

        if (reader == null)
            throw new ArgumentNullException(XmlSerializableElements.TagWorkbookProtection);

        if (reader.LocalName != XmlSerializableElements.TagWorkbookProtection)
            throw new XmlException();

        //lockStructure attribute
        if (reader.MoveToAttribute(XmlSerializableElements.TagProtectWorkbookStructure))
            bLockStructure = XmlConvert.ToBoolean(reader.Value);

        //lockWindows attribute
        if (reader.MoveToAttribute(XmlSerializableElements.TagProtectWorkbookWindows))
            bLockWindows = XmlConvert.ToBoolean(reader.Value);

        //password attribute
        if (reader.MoveToAttribute(XmlSerializableElements.TagProtectWorkbookPassword))
            passw = UInt16.Parse(reader.Value, NumberStyles.HexNumber, CultureInfo.CurrentCulture);

        reader.Read();

        // `Protect` is called only when at least one lock is set, but the password is stored in
        // every case, as 0 when the attribute is absent.
        if (bLockWindows || bLockStructure)
            asmy.Protect(bLockStructure, bLockWindows);
        asmy.Password.svm(passw);
    }
    #endregion

    #region Reader helpers

    /// <summary>
    /// Collects the attribute map of every defined-name child of the current element. `i` and `j`
    /// are taken from the first map only, each using the text before its first '='. For example,
    /// "5=abc" yields 5.
    /// </summary>
    List<Dictionary<string, string>> ReadRowDictionaries(XmlReader reader, out int i, out int j)
    {
        const string DefinedNameTagName = XmlSerializableElements.TagDefinedName;
        List<Dictionary<string, string>> list;
        Dictionary<string, string> innerDictionary;
        string strValue;

        if (reader == null)
            throw new ArgumentNullException(DefinedNameTagName);

        // Moves from the parent's start tag to its first child; the loop then skips one child per
        // pass until it reaches the parent's end tag.
        reader.Read();

        i = j = 0;

        list = new List<Dictionary<string, string>>();

        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.LocalName == XmlSerializableElements.TagDefinedName)
            {
                innerDictionary = ReadAttributeMap(reader);
                list.Add(innerDictionary);
            }
            reader.Skip();
        }

        // If no defined-name child was found, the list is empty and this indexing throws.
        innerDictionary = list[0];

        if (innerDictionary.TryGetValue(XmlSerializableElements.TagFirstIndexAttr, out strValue))
            i = XmlConvert.ToInt32(strValue.Split(new char[] { '=' })[0]);

        if (innerDictionary.TryGetValue(XmlSerializableElements.TagSecondIndexAttr, out strValue))
            j = XmlConvert.ToInt32(strValue.Split(new char[] { '=' })[0]);

        // Moves past the parent's end tag so the caller resumes at the next sibling.
        reader.Skip();
        return list;
    }

    /// <summary>
    /// Unprefixed attributes keep their name and value. A prefixed attribute is keyed by the part
    /// after the colon, and its value has ":" and the namespace URI appended. For example, "r:id"
    /// with value "rId1" becomes key "id" with value "rId1:" followed by the URI. Two attributes
    /// with the same key make `Add` throw, and the reader is left on the last attribute.
    /// </summary>
    Dictionary<string, string> ReadAttributeMap(XmlReader reader)
    {
        Dictionary<string, string> dictionary;
        if (reader == null)
            throw new ArgumentNullException(XmlSerializableElements.TagDefinedName);
        int i = 0, count = reader.AttributeCount;
        dictionary = new Dictionary<string, string>();
        while(i < count)
        {
            reader.MoveToAttribute(i);
            if (!reader.Name.Contains(":"))
            {
                dictionary.Add(reader.Name, reader.Value);
                i++;
                continue;
            }

            dictionary.Add(reader.Name.Split(':')[1], reader.Value + ":" + reader.NamespaceURI);

            i++;
        }
        return dictionary;
    }
    #endregion

    #region ReadWorksheet
    public void ReadWorksheet(XmlReader reader, XlsWorksheet sheet,
        string relationId, ref MemoryStream stream, ref MemoryStream vmlStream, List<int> lsSSTIndices, Dictionary<string, object> hashPostParseRecords,
        Dictionary<int, int> hashSSTIndicesDict)
    {
        if (reader == null)
            throw new ArgumentNullException(XmlSerializableElements.TagWorksheet);
        if (sheet == null)
            throw new ArgumentNullException("sheet");
        if (stream == null)
            throw new ArgumentNullException("stream");

        // Skips the declaration, whitespace and comments so the root check below sees the first
        // element.
        while (reader.NodeType != XmlNodeType.Element)
            reader.Read();

        if (!(reader.LocalName == XmlSerializableElements.TagWorksheet))
            throw new XmlException(XmlSerializableElements.TagWorksheet);

        reader.Read(); //skip <worksheet>

        Worksheet = sheet;
        // Stops at the sheet data element, or at an end tag or the end of input. Whatever it does
        // not handle itself is copied into `stream`.
        ReadSheetData(reader, sheet, stream, lsSSTIndices);

        if (reader.LocalName == XmlSerializableElements.TagSheetData)
            ReadAttributeMap(reader, sheet, lsSSTIndices, XmlSerializableElements.TagRow);

        // The row visitor is applied only when a shared-string index map was supplied.
        if (hashSSTIndicesDict != null)
            sheet.qz(hashSSTIndicesDict, new RowVisitHandler(sheet.ParentWorkbook.InnerSST.AddIncrease));

        // `vmlStream` is passed by reference so the content reader can replace it.
        ReadWorksheetContent(reader, sheet, ref vmlStream, relationId, hashPostParseRecords);
    }

    private void ReadSheetData(XmlReader reader, XlsWorksheet sheet, Stream stream, List<int> lsSSTIndices)
    {
        // Everything copied here is wrapped in a worksheet root in the main namespace, so the
        // stream holds a single well-formed element.
        XmlWriter writer = UtilityMethods.bur(stream, Encoding.UTF8);
        writer.WriteStartElement(XmlSerializableElements.TagWorksheet, XmlSerializableElements.MainNamespace);

        while (!reader.EOF && reader.NodeType != XmlNodeType.EndElement &&
            reader.LocalName != XmlSerializableElements.TagSheetData)
        {
            string localName = reader.LocalName;

            if (localName == XmlSerializableElements.TagColumns)
            {
                // `LoadColumns` evidently stops on the columns end tag, and `Read` steps past it.
                LoadColumns(reader, sheet, lsSSTIndices);
                reader.Read();
            }
            else if (localName == XmlSerializableElements.TagSheetPr)
                ReadSheetProperties(reader, sheet);
            else if (localName == XmlSerializableElements.TagSheetViews)
                ReadSheetContent(reader, sheet);
            else if (localName == XmlSerializableElements.TagDimension)
                reader.Skip();
            else if (localName == XmlSerializableElements.TagSheetFormatPr)
            {
                // Format settings are read twice into the sheet, and the element is then also
                // copied to the stream. Returning to the element first lets `WriteNode` copy the
                // whole element and advance past it.
                ReadColumnFormat(reader, sheet);
                ReadSheetFormat(reader, sheet);
                reader.MoveToElement();
                writer.WriteNode(reader, false);
            }
            else
                writer.WriteNode(reader, false);
        }

        writer.WriteEndElement();
        writer.Flush();
        // Rewinding lets the copied XML be read again from the start.
        stream.Position = 0L;
    }

    private void ReadSheetContent(XmlReader reader, XlsWorksheetBase sheet)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");
        if (sheet == null)
            throw new ArgumentNullException("sheet");

        if (reader.LocalName != XmlSerializableElements.TagSheetViews)
            throw new XmlException(XmlSerializableElements.TagSheetViews);

        // An empty views element has no children or end tag, so only the final `Read` is needed to
        // move past it.
        if (!reader.IsEmptyElement)
        {
            reader.Read();

            while (reader.NodeType != XmlNodeType.EndElement)
            {
                if (reader.LocalName == XmlSerializableElements.TagSheetView)
                    ReadSheetEntry(reader, sheet);
                else
                    reader.Skip();
            }
        }

        // Consumes either the views end tag or the empty element itself.
        reader.Read();
    }
    #endregion
}
