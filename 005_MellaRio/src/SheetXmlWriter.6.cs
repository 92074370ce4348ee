/*
 * Builds parts of an XML sheet document by appending fixed elements and attributes under the root,
 * in the main namespace or the relationship namespace. It also prunes root children that one of
 * three checks accepts, and records flags from certain other children. The write methods share the
 * Document root and the two namespace fields, and the order of their calls sets the order of
 * elements in the output.
 */
using System.Collections;
using System.Xml;

internal partial class SheetXmlWriter
{
    /// <summary>
    /// Appends one element to the root with four attributes, one qualified by the relationship
    /// namespace, then two child elements under it; attributes appear in call order.
    /// </summary>
    private void WriteLayoutElements()
    {
        XmlElement layout = AddElement(Document.DocumentElement, "", "", mainNamespace);
        AddAttribute(layout, "", "");
        AddAttribute(layout, "", "");
        AddQualifiedAttribute(layout, "", "", relationshipNamespace, "");
        AddAttribute(layout, "", "");
        XmlElement first = AddElement(layout, "", "", mainNamespace);
        AddAttribute(first, "", "");
        XmlElement second = AddElement(layout, "", "", mainNamespace);
        AddAttribute(second, "", "");
        AddQualifiedAttribute(second, "", "", relationshipNamespace, "");
    }

    /// <summary>
    /// Appends a root element with seven attributes, two of them relationship-qualified, one
    /// attributed child, and a container holding twelve value children in call order.
    /// </summary>
    private void WriteSheetDataElements()
    {
        XmlElement sheetData = AddElement(Document.DocumentElement, "", "", mainNamespace);
        AddAttribute(sheetData, "", "");
        AddAttribute(sheetData, "", "");
        AddQualifiedAttribute(sheetData, "", "", relationshipNamespace, "");
        AddQualifiedAttribute(sheetData, "", "", relationshipNamespace, "");
        AddAttribute(sheetData, "", "");
        AddAttribute(sheetData, "", "");
        AddAttribute(sheetData, "", "");
        XmlElement first = AddElement(sheetData, "", "", mainNamespace);
        AddAttribute(first, "", "");
        XmlElement values = AddElement(sheetData, "", "", mainNamespace);
        AppendValueElement(values, "");
        AppendValueElement(values, "");
        AppendValueElement(values, "");
        AppendValueElement(values, "");
        AppendValueElement(values, "");
        AppendValueElement(values, "");
        AppendValueElement(values, "");
        AppendValueElement(values, "");
        AppendValueElement(values, "");
        AppendValueElement(values, "");
        AppendValueElement(values, "");
        AppendValueElement(values, "");
    }

    /// <summary>
    /// Like the layout block, but its last child sits in the relationship namespace while its
    /// attribute is qualified by the main namespace.
    /// </summary>
    private void WriteTableElements()
    {
        XmlElement table = AddElement(Document.DocumentElement, "", "", mainNamespace);
        AddAttribute(table, "", "");
        AddAttribute(table, "", "");
        AddQualifiedAttribute(table, "", "", relationshipNamespace, "");
        AddAttribute(table, "", "");
        XmlElement first = AddElement(table, "", "", mainNamespace);
        AddAttribute(first, "", "");
        XmlElement second = AddElement(table, "", "", mainNamespace);
        AddAttribute(second, "", "");
        AddQualifiedAttribute(second, "", "", relationshipNamespace, "");
        AddAttribute(second, "", "");
        AddAttribute(second, "", "");
        AddQualifiedAttribute(second, "", "", relationshipNamespace, "");
        XmlElement reference = AddElement(table, "", "", relationshipNamespace);
        AddQualifiedAttribute(reference, "", "", mainNamespace, "");
        AddAttribute(reference, "", "");
    }

    /// <summary>
    /// The given value is the only part of the child that varies; every name and namespace is
    /// fixed.
    /// </summary>
    private void AppendValueElement(XmlElement parent, string value)
    {
        XmlElement element = AddElement(parent, "", "", mainNamespace);
        AddAttribute(element, "", value);
    }

    /// <summary>
    /// Both elements live in the relationship namespace, while their qualified attributes use the
    /// main namespace.
    /// </summary>
    private void WriteMarginElements()
    {
        XmlElement margins = AddElement(Document.DocumentElement, "", "", relationshipNamespace);
        AddQualifiedAttribute(margins, "", "", mainNamespace, "");
        XmlElement inner = AddElement(margins, "", "", relationshipNamespace);
        AddQualifiedAttribute(inner, "", "", mainNamespace, "");
        AddAttribute(inner, "", "");
    }

    /// <summary>
    /// Works in two passes because removing from the live ChildNodes list while indexing it would
    /// shift later nodes. For example, removing index 2 of 5 moves the old index 3 to 2, and the
    /// next step at i = 3 would skip it.
    /// </summary>
    private void RemoveUnusedRows()
    {
        ArrayList toRemove = new ArrayList();
        XmlNodeList children = Document.DocumentElement.ChildNodes;
        for (int i = 0; i < children.Count; i++)
        {
            // Text, whitespace and comment nodes are neither removed nor inspected.
            if (!(children[i] is XmlElement))
            {
                continue;
            }
            XmlElement element = (XmlElement)children[i];
            if (element.LocalName == "")
            {
                // The || operator short-circuits, so IsKnownAttributeNode and ParseRecords run
                // only when the earlier checks return false.
                if (ReadCell(element) || IsKnownAttributeNode(element) || ParseRecords(element))
                {
                    toRemove.Add(element);
                }
            }
            else if (element.LocalName == "")
            {
                // At most one flag is set per element, and flags are only ever set to true here,
                // so they accumulate over repeated calls.
                string value = XmlHelper.FindAttributeByLocalName(element, "").Value;
                if (value == "")
                {
                    hasRemovedRows = true;
                }
                else if (value == "")
                {
                    hasDefaultAttribute = true;
                }
                else if (value == "")
                {
                    hasLegacyElement = true;
                }
            }
        }
        // Each node was collected once from the root's own children, so RemoveChild finds it
        // there.
        for (int i = 0; i < toRemove.Count; i++)
        {
            XmlNode node = (XmlNode)toRemove[i];
            Document.DocumentElement.RemoveChild(node);
        }
    }

    /// <summary>
    /// Returns true on the first check that matches: a child element whose attribute value
    /// IsSupportedName accepts, or an attribute whose resolved target is a part name in the
    /// workbook package. The cast requires an element, which RemoveUnusedRows always passes.
    /// </summary>
    private bool IsKnownAttributeNode(XmlNode node)
    {
        XmlElement child = CodeMapper.FindChildElement(node, "");
        if (child != null)
        {
            string name = CodeMapper.GetAttributeValue(child, "");
            if (IsSupportedName(name))
            {
                return true;
            }
        }
        XmlAttribute attribute = XmlHelper.FindAttributeByLocalName((XmlElement)node, "");
        if (attribute != null)
        {
            string target = CodeMapper.ResolveTarget(attribute.Value);
            if (Context.Workbook.Package.PartNames.Contains(target))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// A switch with a single case, so any other name, including null, falls to default and returns
    /// false.
    /// </summary>
    private bool IsSupportedName(string name)
    {
        switch (name)
        {
            case "":
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Skips non-elements, children with a different local name, and children without attributes,
    /// then returns true at the first matching attribute value. It returns false when no child
    /// matches, including when the node has no children.
    /// </summary>
    private bool HasAttributedChild(XmlNode node)
    {
        XmlNodeList children = node.ChildNodes;
        for (int i = 0; i < children.Count; i++)
        {
            XmlNode child = children[i];
            if (!(child is XmlElement) || child.LocalName != "")
            {
                continue;
            }
            if (((XmlElement)child).Attributes.Count <= 0)
            {
                continue;
            }
            XmlAttribute attribute = XmlHelper.FindAttributeByLocalName((XmlElement)child, "");
            if (attribute != null && attribute.Value == "")
            {
                return true;
            }
        }
        return false;
    }
}
