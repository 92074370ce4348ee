/*
 * Copies settings from an XML element tree into the chart shape held by an ImageInfo (info.ahmd)
 * and into its Styles object. ReadCellFormat is the entry point: it loads the object, sets two
 * name values, then routes each child element by local name to ReadChildSections,
 * ParseChildElements or ReadFlagElements, which hand off in turn to the measure, detail, colour
 * and attribute readers. The helpers use info.ahmd without checking it, so they depend on
 * ReadCellFormat having returned early when it is null. Every element and attribute name is
 * produced by RecordTableEnumerator.b with a per-method key, never written as a literal.
 */
using System;
using System.Collections;
using System.Xml;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class CellStyleXmlReader
{
    /// <summary>
    /// Entry point for one element; everything after the load step writes into info.ahmd or objects
    /// reached from it.
    /// </summary>
    private void ReadCellFormat(XmlElement element, ImageInfo info)
    {
        int stringKey = 15;
        try
        {
            // Any exception from loading is swallowed and the element is skipped without a trace,
            // so a load failure leaves the shape untouched.
            LoadObject(info);
        }
        catch
        {
            return;
        }
        // Loading can succeed yet leave no shape; stopping here keeps the helpers below from
        // dereferencing a null info.ahmd.
        if (info.ahmd == null)
        {
            return;
        }
        XmlElement source = element;
        // When info.ahlu is false, names and children are read from the element that
        // ValueFormatter.angb returns for element, not from element itself.
        if (!info.ahlu)
        {
            source = ValueFormatter.angb(element, RecordTableEnumerator.b("", stringKey));
        }
        info.ahmd.Name = ValueFormatter.angc(source, RecordTableEnumerator.b("", stringKey));
        info.ahmd.OwningWorkbook.ankq = ValueFormatter.angc(source, RecordTableEnumerator.b("", stringKey));
        XmlNodeList nodeList = source.ChildNodes;
        int i = 0;
        // Text, whitespace and comment nodes are skipped; only element children are dispatched.
        while (i < nodeList.Count)
        {
            if (!(nodeList[i] is XmlElement))
            {
                i++;
                continue;
            }
            XmlElement child = (XmlElement)nodeList[i];
            string localName = child.LocalName;
            // The branches are tested in order and the first match wins, so each child reaches at
            // most one handler.
            if (localName == RecordTableEnumerator.b("", stringKey))
            {
                ReadChildSections(child, info);
            }
            else if (localName == RecordTableEnumerator.b("", stringKey))
            {
                ParseChildElements(child, info);
            }
            else if (localName == RecordTableEnumerator.b("", stringKey))
            {
                ReadFlagElements(child, info);
            }
            i++;
        }
    }

    /// <summary>
    /// Dispatches the children of a flag section and decides visibility from whether a particular
    /// marker child appears.
    /// </summary>
    private void ReadFlagElements(XmlElement element, ImageInfo info)
    {
        int stringKey = 4;
        XmlNodeList nodeList = element.ChildNodes;
        // Visibility defaults to true and only the marker child clears it; IsVisible is then set
        // to true if the marker was absent and otherwise left as it was, never set to false here.
        bool visible = true;
        int i = 0;
        while (i < nodeList.Count)
        {
            if (!(nodeList[i] is XmlElement))
            {
                i++;
                continue;
            }
            XmlElement child = (XmlElement)nodeList[i];
            string localName = child.LocalName;
            if (localName == RecordTableEnumerator.b("", stringKey))
            {
                ReadMeasureElement(child, info);
            }
            else if (localName == RecordTableEnumerator.b("", stringKey))
            {
                ReadDetailedSettings(child, info);
            }
            else if (localName == RecordTableEnumerator.b("", stringKey))
            {
                visible = false;
            }
            i++;
        }
        if (visible)
        {
            info.ahmd.IsVisible = true;
        }
    }

    /// <summary>
    /// Reads up to four optional values and scales each down by 100000 before storing it on Styles;
    /// a value that is absent leaves that setting unchanged.
    /// </summary>
    private void ReadMeasureElement(XmlElement element, ImageInfo info)
    {
        int stringKey = 2;
        CellFormatProxy format = info.ahmd.Styles;
        string value = ValueFormatter.angc(element, RecordTableEnumerator.b("", stringKey));
        double number = 0d;
        if (value != null)
        {
            number = ValueFormatter.anhr(value);
            // Example: if anhr yields 250000, SetMargin receives 2.5.
            format.SetMargin(number / 100000d);
        }
        value = ValueFormatter.angc(element, RecordTableEnumerator.b("", stringKey));
        if (value != null)
        {
            number = ValueFormatter.anhr(value);
            format.SetPadding(number / 100000d);
        }
        value = ValueFormatter.angc(element, RecordTableEnumerator.b("", stringKey));
        if (value != null)
        {
            number = ValueFormatter.anhr(value);
            format.SetOffset(number / 100000d);
        }
        value = ValueFormatter.angc(element, RecordTableEnumerator.b("", stringKey));
        if (value != null)
        {
            number = ValueFormatter.anhr(value);
            format.SetSpacing(number / 100000d);
        }
    }

    /// <summary>
    /// Collects detailed settings: the colour child is handed to ReadColorSettings, and every other
    /// element child is recorded in PendingItems and may also set wrapping, sizes or shrinking.
    /// </summary>
    private void ReadDetailedSettings(XmlElement element, ImageInfo info)
    {
        int stringKey = 12;
        XmlNodeList nodeList = element.ChildNodes;
        int i = 0;
        while (i < nodeList.Count)
        {
            if (!(nodeList[i] is XmlElement))
            {
                i++;
                continue;
            }
            XmlElement child = (XmlElement)nodeList[i];
            string localName = child.LocalName;
            if (localName == RecordTableEnumerator.b("", stringKey))
            {
                ReadColorSettings(child, info);
                i++;
                // The colour child skips the PendingItems step, so it is never recorded there.
                continue;
            }
            // The list is created lazily on the first child that needs it, so PendingItems stays
            // null when only the colour child, or no child, is present.
            if (info.ahmd.Styles.PendingItems == null)
            {
                info.ahmd.Styles.PendingItems = new ArrayList();
            }
            info.ahmd.Styles.PendingItems.Add(ReaderHelper.mzb(child));
            string kind = localName;
            if (kind != null)
            {
                if (kind == RecordTableEnumerator.b("", stringKey))
                {
                    info.ahmd.Styles.SetWrapText(true);
                    if (child.GetAttribute(RecordTableEnumerator.b("", stringKey)) != null)
                    {
                        // double.Parse uses the current culture and throws on text it cannot read;
                        // the exception is not caught here and leaves this method.
                        info.ahmd.Styles.SetIndentLevel(double.Parse(child.GetAttributeNode(RecordTableEnumerator.b("", stringKey)).Value));
                    }
                }
                else if (kind == RecordTableEnumerator.b("", stringKey))
                {
                    if (child.GetAttribute(RecordTableEnumerator.b("", stringKey)) != null)
                    {
                        if (child.GetAttributeNode(RecordTableEnumerator.b("", stringKey)) != null)
                        {
                            info.ahmd.Styles.SetColumnWidth(double.Parse(child.GetAttributeNode(RecordTableEnumerator.b("", stringKey)).Value));
                        }
                    }
                    if (child.GetAttribute(RecordTableEnumerator.b("", stringKey)) != null)
                    {
                        // The empty-string test keeps double.Parse from being called on an empty
                        // row-height value.
                        if (child.GetAttribute(RecordTableEnumerator.b("", stringKey)) != string.Empty)
                        {
                            info.ahmd.Styles.SetRowHeight(double.Parse(child.GetAttributeNode(RecordTableEnumerator.b("", stringKey)).Value));
                        }
                    }
                }
                else if (kind == RecordTableEnumerator.b("", stringKey))
                {
                    info.ahmd.Styles.SetShrinkToFit(true);
                }
            }
            i++;
        }
    }

    /// <summary>
    /// Builds one BorderState from two colour children, each parsed into a CellsColor that shares
    /// the reader's themeColors.
    /// </summary>
    private void ReadColorSettings(XmlElement element, ImageInfo info)
    {
        int stringKey = 15;
        BorderState state = new BorderState();
        XmlNodeList nodeList = element.ChildNodes;
        int i = 0;
        while (i < nodeList.Count)
        {
            if (!(nodeList[i] is XmlElement))
            {
                i++;
                continue;
            }
            XmlElement child = (XmlElement)nodeList[i];
            string localName = child.LocalName;
            if (localName == RecordTableEnumerator.b("", stringKey))
            {
                // Each colour child is read through its own reader; bbmv returns the colour value
                // and fills pairs with extra cached entries.
                XmlTextReader reader = CreateElementReader(child);
                PairList pairs = new PairList();
                state.amaq = new CellsColor(themeColors);
                state.amaq.bgu = StyleSheetReader2.bbmv(reader, pairs);
                // A colour index is stored only when the parse produced one, so amar and amat keep
                // their defaults otherwise.
                object colorValue = pairs.GetValue(CacheKind.ColorIndex);
                if (colorValue != null)
                {
                    state.amar = (int)colorValue;
                }
            }
            else if (localName == RecordTableEnumerator.b("", stringKey))
            {
                XmlTextReader reader = CreateElementReader(child);
                PairList pairs = new PairList();
                state.amas = new CellsColor(themeColors);
                state.amas.bgu = StyleSheetReader2.bbmv(reader, pairs);
                object colorValue = pairs.GetValue(CacheKind.ColorIndex);
                if (colorValue != null)
                {
                    state.amat = (int)colorValue;
                }
            }
            i++;
        }
        // The state is attached only when both colours were found; with just one, all of it is
        // discarded and fps keeps its previous value.
        if (state.amaq != null && state.amas != null)
        {
            info.ahmd.Styles.fps = state;
        }
    }

    /// <summary>
    /// Only children whose local name matches are passed on; every other child of this section is
    /// ignored.
    /// </summary>
    private void ReadChildSections(XmlElement element, ImageInfo info)
    {
        int stringKey = 9;
        XmlNodeList nodeList = element.ChildNodes;
        int i = 0;
        while (i < nodeList.Count)
        {
            if (!(nodeList[i] is XmlElement))
            {
                i++;
                continue;
            }
            XmlElement child = (XmlElement)nodeList[i];
            if (child.LocalName == RecordTableEnumerator.b("", stringKey))
            {
                ReadNamedAttributes(child, info);
            }
            i++;
        }
    }

    /// <summary>
    /// Applies attributes and two kinds of child element to the shape and, when the workbook has
    /// them, to its document properties.
    /// </summary>
    private void ReadNamedAttributes(XmlElement element, ImageInfo info)
    {
        int stringKey = 0;
        ChartShape shape = info.ahmd;
        DocumentProperties properties = null;
        // The properties object is reached only when ankt.kpr is set; otherwise values meant for
        // it are dropped without error.
        if (info.ahmd.OwningWorkbook.ankt.kpr != null)
        {
            properties = info.ahmd.OwningWorkbook.ankt.kpr.yjt.upx;
        }
        foreach (XmlAttribute attribute in element.Attributes)
        {
            string name = attribute.Name;
            string value = attribute.Value;
            if (name == RecordTableEnumerator.b("", stringKey))
            {
                shape.Margin = ValueFormatter.angg(value);
            }
            else if (name == RecordTableEnumerator.b("", stringKey))
            {
                if (properties != null)
                {
                    properties.Title = value;
                }
            }
            else if (name == RecordTableEnumerator.b("", stringKey))
            {
                shape.FooterText = value;
            }
            else if (name == RecordTableEnumerator.b("", stringKey))
            {
                shape.Comment = value;
            }
            else if (name == RecordTableEnumerator.b("", stringKey))
            {
                // PrintGridlines is only ever switched on here; a non-matching value leaves the
                // current setting as it is.
                if (value == RecordTableEnumerator.b("", stringKey))
                {
                    shape.PrintGridlines = true;
                }
            }
        }
        XmlNodeList nodeList = element.ChildNodes;
        int i = 0;
        while (i < nodeList.Count)
        {
            if (!(nodeList[i] is XmlElement))
            {
                i++;
                continue;
            }
            XmlElement child = (XmlElement)nodeList[i];
            string localName = child.LocalName;
            if (localName == RecordTableEnumerator.b("", stringKey))
            {
                if (properties != null)
                {
                    // The author text is taken before the part lookup, so it is kept even when the
                    // part reference is missing or unresolved.
                    properties.Author = ReaderHelper.mzb(child);
                }
                string partId = ValueFormatter.angc(child, RecordTableEnumerator.b("", stringKey));
                if (partId != null)
                {
                    // When the lookup gives null, no text is added to the shape.
                    object part = partsById[partId];
                    if (part != null)
                    {
                        CellInfo3 cellInfo = (CellInfo3)part;
                        string text = cellInfo.absa;
                        // A single leading '#' is stripped before the text is added; for example
                        // "#abc" becomes "abc".
                        if (text[0] == '#')
                        {
                            text = text.Substring(1);
                        }
                        shape.AddText(text);
                    }
                }
            }
            else if (localName == RecordTableEnumerator.b("", stringKey))
            {
                if (properties != null)
                {
                    properties.Subject = ReaderHelper.mzb(child);
                }
            }
            i++;
        }
    }
}
