/*
 * Reads an XML shape description and records what it finds on a ShapeContext2, including attribute
 * strings and kind marks set through ahna. ReadChildElements3 routes elements by local name to
 * ReadStyleName, ReadCellFormat or ReadPatternAttributes. Style keys are checked against the avim
 * map, which ReadCellFormat also uses to look up PartInfo entries. IsRecognizedFormat judges the
 * context by its reported NodeKind, its ahnb count and the ahmw property that
 * ReadPatternAttributes may set from a Delta attribute.
 */
using System;
using System.Xml;

internal partial class ShapeLoader
{
    private bool IsRecognizedFormat(ShapeContext2 context)
    {
        context.ahmz();
        NodeKind kind = context.ahmz();
        // These four kinds are accepted at once; any other kind falls through to the checks below.
        switch (kind)
        {
            case NodeKind.Pattern:
            case NodeKind.Frame:
            case NodeKind.Group:
            case NodeKind.Style:
                return true;
        }

        // A zero result from ahnb counts as recognized whatever the kind.
        if (context.ahnb() == 0)
            return true;

        // Extended skips the code translation and goes straight to the final NodeKind check.
        if (context.ahmw != ElementProperty.Extended)
        {
            // A property is accepted if it maps to a valid FormatCode and ToSourceCodeAlternate
            // maps that code back to the same property. An Invalid code rejects it outright.
            FormatCode code = CodeTranslator.angw(context.ahmw);
            if (code == FormatCode.Invalid)
                return false;
            if (CodeTranslator.ToSourceCodeAlternate(code) == context.ahmw)
                return true;
        }

        // Otherwise the format is recognized only when ahmz reports None.
        return context.ahmz() == NodeKind.None;
    }

    private void ReadColorChildren(XmlElement element, ShapeContext2 context)
    {
        XmlNodeList nodes = XmlHelper2.bayy(element, "", avio);
        // Each matched node overwrites the same four context fields, so the last non-null node's
        // values are the ones kept.
        for (int index = 0; index < nodes.Count; index++)
        {
            XmlElement node = (XmlElement)nodes[index];
            if (node != null)
            {
                string valueType = CodeTranslator.GetAttributeValue(node, "");
                context.ahmr = valueType;
                context.ahmt = CodeTranslator.GetAttributeValue(node, "");
                context.ahms = CodeTranslator.GetAttributeValue(node, "");
                context.ahmu = CodeTranslator.GetAttributeValue(node, "");
            }
        }
    }

    private void ReadChildElements3(XmlElement element, ShapeContext2 context)
    {
        // When ahmp is set, the element itself is read and its children are not scanned.
        if (context.ahmp)
        {
            ReadElement(element, context);
            return;
        }

        // Scanning stops at the first child that ReadElement handles, so later siblings are
        // ignored.
        foreach (object child in element)
        {
            XmlElement childElement = child as XmlElement;
            if (childElement != null && ReadElement(childElement, context))
                return;
        }
    }

    /// <summary>
    /// Returns true whenever the name matches a handler, even if that handler records nothing.
    /// </summary>
    private bool ReadElement(XmlElement element, ShapeContext2 context)
    {
        string name = element.LocalName;
        if (name == "")
        {
            ReadStyleName(element, context);
            return true;
        }
        if (name == "")
        {
            ReadCellFormat(element, context);
            return true;
        }
        if (name == "BIFF")
        {
            ReadPatternAttributes(element, context);
            return true;
        }
        if (name == "")
        {
            context.ahna(NodeKind.None);
            return true;
        }
        if (name == "")
        {
            ReadPatternAttributes(element, context);
            return true;
        }
        return false;
    }

    /// <summary>
    /// A Chart3DBarShape container marks the context as Group and returns before HCenter is read.
    /// </summary>
    private void ReadPatternAttributes(XmlElement element, ShapeContext2 context)
    {
        XmlElement drawingGroup = CodeTranslator.FindChildElement(element, "DrawingGroup");
        if (drawingGroup != null)
        {
            XmlElement container = CodeTranslator.FindChildElement(drawingGroup, "Container");
            if (container != null && CodeTranslator.GetAttributeValue(container, "ValueType") == "Chart3DBarShape")
            {
                context.ahna(NodeKind.Group);
                return;
            }
        }

        XmlElement center = CodeTranslator.FindChildElement(element, "HCenter");
        if (center == null)
            return;

        XmlElement dataPoints = CodeTranslator.FindChildElement(center, "DataPoints");
        if (dataPoints != null)
        {
            string delta = CodeTranslator.GetAttributeValue(dataPoints, "Delta");
            if (delta != null)
            {
                // The parsed Delta goes into ahmw, which IsRecognizedFormat reads later. Only
                // Basic also marks the context as Pattern.
                context.ahmw = CodeTranslator.anik(delta);
                if (context.ahmw == ElementProperty.Basic)
                    context.ahna(NodeKind.Pattern);
            }
        }

        // GroupContainer triggers the FormatCode overload of ahna whether or not a Delta was
        // found.
        if (CodeTranslator.FindChildElement(center, "GroupContainer") != null)
            context.ahna(FormatCode.None);
    }

    private void ReadCellFormat(XmlElement element, ShapeContext2 context)
    {
        foreach (object child in element)
        {
            XmlElement childElement = child as XmlElement;
            if (childElement == null)
                continue;

            // The first DataPoints child ends the method. Only its first ValueFont_type child is
            // scanned, and no later children of the element are visited.
            if (childElement.LocalName == "DataPoints")
            {
                foreach (object inner in childElement)
                {
                    XmlNode innerNode = inner as XmlElement;
                    if (innerNode == null || innerNode.LocalName != "ValueFont_type")
                        continue;

                    foreach (object item in innerNode)
                    {
                        XmlNode itemNode = item as XmlElement;
                        if (itemNode == null)
                            continue;

                        if (itemNode.LocalName == "PlotFrame")
                        {
                            context.ahmn = CodeTranslator.GetAttributeValue(itemNode, "ItemStyleIndex");
                            // Frame is marked only when the stored index is a key in avim.
                            if (ContainsStyleKey(context.ahmn))
                                context.ahna(NodeKind.Frame);
                        }
                        else if (itemNode.LocalName == "PointLabelFormat")
                        {
                            context.ahmy = aviv.vyy(NodeKind.Embedded, 0, 0, 0, 0, 0, 0);
                            context.ahna();
                            string key = CodeTranslator.GetAttributeValue(itemNode, "ItemStyleIndex");
                            PartInfo part = (PartInfo)avim[key];
                            // The part's file name, with "ItemStyleIndex" removed, is joined to
                            // its directory with "+" and normalized to give fsj. The same stripped
                            // name is then passed to CollectFiles.
                            string fileName = PathUtil.GetFileName(part.absv).Replace("ItemStyleIndex", "");
                            string path = CodeTranslator.NormalizeReference(PathUtil.GetDirectory(part.absv) + "+" + fileName);
                            context.ahmy.fsj = path;
                            CollectFiles((XmlElement)itemNode, fileName);
                        }
                    }
                    return;
                }
                return;
            }

            // Copies the four attributes of the first DataPoints child and stops looking within
            // this element. Unlike the DataPoints branch, the outer loop carries on.
            if (childElement.LocalName == "ValueFont_type")
            {
                foreach (object inner in childElement)
                {
                    XmlNode node = inner as XmlElement;
                    if (node == null || node.LocalName != "DataPoints")
                        continue;

                    string valueType = CodeTranslator.GetAttributeValue(node, "ValueType");
                    context.ahmr = valueType;
                    context.ahmt = CodeTranslator.GetAttributeValue(node, "ValueFormat");
                    context.ahms = CodeTranslator.GetAttributeValue(node, "CategoryType");
                    context.ahmu = CodeTranslator.GetAttributeValue(node, "BubbleType");
                    break;
                }
            }
        }
    }

    private bool ContainsStyleKey(string key)
    {
        // A null key or a missing map yields false instead of a lookup.
        if (key == null)
            return false;
        if (avim == null)
            return false;
        return avim.ContainsKey(key);
    }

    private void ReadStyleName(XmlElement element, ShapeContext2 context)
    {
        XmlElement labelFormat = CodeTranslator.FindChildElement(element, "PointLabelFormat");
        if (labelFormat == null)
            return;

        XmlElement font = CodeTranslator.FindChildElement(labelFormat, "ValueFont_type");
        if (font == null)
            return;

        context.ahmn = CodeTranslator.GetAttributeValue(font, "ItemStyleIndex");
        if (context.ahmn == null)
        {
            context.ahmn = CodeTranslator.GetAttributeValue(font, "ItemStyleIndex");
            // ahmo becomes true only when the first read is null and the second read returns a
            // value.
            context.ahmo = context.ahmn != null;
        }

        // Style is marked only when the index is a key in avim.
        if (ContainsStyleKey(context.ahmn))
            context.ahna(NodeKind.Style);
    }
}
