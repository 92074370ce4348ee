/*
 * Reads a list of row elements from an XML stream into ElementData objects, pulling position,
 * size, style and flag values from attributes and child elements. ReadItemList drives the reading:
 * it calls Initialize to check the root and store namespace strings, then hands each matching row
 * to ReadItem. ReadItem reads the row's own attributes and delegates one child element to
 * ReadItemAttributes. Every reader leaves the cursor past the node it consumed, so the enclosing
 * loop can move on to the next sibling.
 */
using System;
using System.Collections;

using MellaRio.Core.Spreadsheet.OleObject;
using System.Xml;

internal class XmlItemListReader
{
    /// <summary>
    /// Namespace strings taken from the reader's name table in Initialize; they are valid only for
    /// the reader passed to that call.
    /// </summary>
    private string _idNs;
    private string _artUnitNs;
    private string _nameNs;

    #region enumerator
    /// <summary>
    /// Returns null for an empty root element, otherwise a list that holds one ElementData for each
    /// non-empty row element in the expected namespace; other nodes are skipped.
    /// </summary>
    internal ArrayList ReadItemList(XmlTextReader reader)
    {
        Initialize(reader);
        if (reader.IsEmptyElement)
            return null;
        ArrayList objs = new ArrayList();
        // Steps past the root start tag onto its first child.
        reader.Read();
        while (true)
        {
            // Check end of the list element
            if (reader.NodeType == XmlNodeType.EndElement)
                break;
            reader.MoveToContent();
            // Reference comparison works because Initialize got _idNs from this reader's name
            // table, which hands out the same string instance for equal namespace URIs.
            if (reader.NodeType == XmlNodeType.Element
                && object.ReferenceEquals(reader.NamespaceURI, _idNs)
                && reader.LocalName == RecordConstants.RECORDTABLE_Row
                && !reader.IsEmptyElement)
            {
                // Load node
                ElementData record = ReadItem(reader);
                objs.Add(record);
            }
            else
            {
                // Skip passes the whole subtree, so unmatched nodes still move the loop forward.
                reader.Skip();
            }
        }
        return objs;
    }
    #endregion

    #region ElementData
    /// <summary>
    /// Reads the row's attributes first, then walks its children until the row's end tag.
    /// </summary>
    private ElementData ReadItem(XmlTextReader reader)
    {
        ElementData item = new ElementData();

        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                if (reader.LocalName == "")
                    item.SetName(reader.Value);
                else if (reader.LocalName == "")
                    item.Id = reader.Value;
                else if (reader.LocalName == "")
                    item.IsVisible = reader.Value != "";
            }
            reader.MoveToElement(); // Moves the reader back to the element node.
        }
        reader.Read();

        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.LocalName == "")
            {
                ReadItemAttributes(reader, item);
            }
            else if (reader.LocalName == "")
            {
                // The attribute is read before Skip, because Skip moves the reader past this
                // element.
                string value = reader.GetAttribute("");
                reader.Skip();
                if (value != null)
                    item.IsLocked = ParseBoolean(value);
            }
            else
            {
                reader.Skip();
            }
        }
        // Consumes the row's end tag, leaving the reader on the next sibling for ReadItemList.
        reader.ReadEndElement();

        return item;
    }

    /// <summary>
    /// Copies recognized attributes of one child element onto the item; numeric ones go through
    /// ParseScaledNumber and flags go through ParseBoolean.
    /// </summary>
    private void ReadItemAttributes(XmlTextReader reader, ElementData item)
    {
        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                if (reader.LocalName == "")
                    item.Type = reader.Value;
                else if (reader.LocalName == "")
                    item.Style = reader.Value;
                else if (reader.LocalName == "")
                    item.Left = ParseScaledNumber(reader.Value);
                else if (reader.LocalName == "")
                    item.Top = ParseScaledNumber(reader.Value);
                else if (reader.LocalName == "")
                    item.Width = ParseScaledNumber(reader.Value);
                else if (reader.LocalName == "")
                    item.Height = ParseScaledNumber(reader.Value);
                else if (reader.LocalName == "")
                    item.OffsetY = ParseScaledNumber(reader.Value);
                else if (reader.LocalName == "")
                    item.OffsetX = ParseScaledNumber(reader.Value);
                else if (reader.LocalName == "")
                    item.IsVisible = ParseBoolean(reader.Value);
                else if (reader.LocalName == "")
                    item.HasFill = ParseBoolean(reader.Value);
                else if (reader.LocalName == "")
                    item.HasBorder = ParseBoolean(reader.Value);
            }
            reader.MoveToElement(); // Moves the reader back to the element node.
        }
        // Moves past this child element so ReadItem's loop advances.
        reader.Skip();
    }
    #endregion

    #region Parsing
    /// <summary>
    /// "0" and "false" give false, and "1" and "true" give true, with the word forms matched
    /// case-insensitively, so "TRUE" gives true. Unmatched text throws a FormulaException.
    /// </summary>
    internal static bool ParseBoolean(string val)
    {
        if (val == "0")
            return false;
        if (val.ToLower() == "false")
            return false;
        if (val == "1")
            return true;
        if (val.ToLower() == "true")
            return true;
        if (val == "")
            return true;
        if (val == "")
            return false;
        throw new FormulaException(ErrorCode3.InvalidFormat, "Format Exception: " + val);
    }

    /// <summary>
    /// Values with no suffix are parsed with the invariant culture, so "12.5" gives 12.5. Any parse
    /// failure is swallowed, and 0.0 is returned.
    /// </summary>
    internal static double ParseScaledNumber(string val)
    {
        double v = 0.0;
        try
        {
            if (val.EndsWith("pt"))
            {
                val = val.Substring(0, val.Length - 1);
                v = CodeMapper.ParseInvariantDouble(val) / 65536d;
            }
            else
                if (val.EndsWith("px"))
            {
                val = val.Substring(0, val.Length - 1);
                double px = CodeMapper.ParseInvariantDouble(val);
                v = px * 0.01d;
            }
            else
            {
                v = CodeMapper.ParseInvariantDouble(val);
            }
        }
        catch
        {
        }
        return v;
    }
    #endregion

    #region Initialize
    /// <summary>
    /// Must run before any reading, because it sets the namespace atoms and leaves the reader on
    /// the root element.
    /// </summary>
    private void Initialize(XmlTextReader reader)
    {
        // All blank spaces should be kept.
        reader.WhitespaceHandling = WhitespaceHandling.Significant;
        XmlNameTable nameTable = reader.NameTable;
        _idNs = nameTable.Add(RecordConstants.RECORDTABLE_XMLNS_Excel);
        _artUnitNs = nameTable.Add(RecordConstants.RECORDTABLE_XMLNS_Office);
        _nameNs = nameTable.Add(RecordConstants.RECORDTABLE_XMLNS_HTML);
        // move to the root node
        reader.MoveToContent();
        // Rejects input whose first content node is not the expected root element.
        if (reader.NodeType != XmlNodeType.Element || reader.LocalName != "")
            throw new FormulaException(ErrorCode3.InvalidFormat, "");
    }
    #endregion
}
