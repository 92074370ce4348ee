/*
 * Builds one XML element for a ContentPart under the document's root element and fills it from the
 * part's agna object. Attributes come first, in the main or relationship namespace, then optional
 * child elements for agna.fqt() and for part.agne. WriteCell then adds the cell content, and a
 * final extension-namespace child collects elements chosen by alignment, text and flags. Children
 * appear in the order of the AddElement calls, so reordering the steps reorders the output.
 */
using System.Xml;

internal partial class SheetXmlWriter
{
    private void WriteElement(ContentPart part)
    {
        // Appended to the root element, so each call adds one new sibling after any the earlier
        // calls wrote.
        global::System.Xml.XmlElement xmlElement = AddElement(Document.DocumentElement, (string)null, (string)null, mainNamespace);
        string text = GetSafeName(part.agna);
        if (text != null)
        {
            AddAttribute(xmlElement, (string)null, text);
        }

        // An alias takes priority; agnb is written only when no alias exists.
        string text2 = GetSafeAlias(part.agna);
        if (text2 != null)
        {
            AddQualifiedAttribute(xmlElement, (string)null, (string)null, relationshipNamespace, text2);
        }
        else if (text == null)
        {
            // With neither alias nor name, agnb becomes the only identifying value, turned into
            // text by string concatenation.
            AddAttribute(xmlElement, (string)null, (string)null + part.agnb);
        }
        else if (CodeMapper.ParseTrailingNumber(text) != CodeMapper.ParseTrailingNumber(part.agnb))
        {
            // Reached only when there is a name but no alias and the name's trailing number
            // differs from agnb's, for example a name ending in 3 with agnb ending in 5.
            AddQualifiedAttribute(xmlElement, (string)null, (string)null, relationshipNamespace, (string)null + part.agnb);
        }

        AddAttribute(xmlElement, (string)null, (string)null);
        string text4 = part.agna.fqp();
        if (text4 != null && text4 != "")
        {
            AddAttribute(xmlElement, (string)null, text4);
        }

        // The border attribute is written only when frn() returns a border.
        CellBorder border = part.agna.frn();
        if (border != null)
        {
            AddAttribute(xmlElement, (string)null, border.avsc());
        }

        AddAttribute(xmlElement, (string)null, BuildSheetSizeSpec(part.agna));
        AddAttribute(xmlElement, (string)null, (string)null);
        AddAttribute(xmlElement, (string)null, GetNumberFormat(part.agna));

        // The same acgc() test also gates the child element written further down, so both appear
        // together or not at all.
        if (part.agna.fqt().acgc())
        {
            AddAttribute(xmlElement, (string)null, (string)null);
            AddAttribute(xmlElement, (string)null, GetFormula(part.agna));
            // Each link in the fph.amgz chain is null-checked before the Extended flag is tested.
            if (part.agna.fph != null && part.agna.fph.amgz != null && part.agna.fph.amgz.khv(FeatureFlags.Extended))
            {
                AddAttribute(xmlElement, (string)null, part.agna.fqt().acfz() + " ");
            }
        }

        AddQualifiedAttribute(xmlElement, (string)null, (string)null, relationshipNamespace, (string)null);
        global::System.Xml.XmlElement xmlElement5 = AddElement(xmlElement, (string)null, (string)null, mainNamespace);
        AddAttribute(xmlElement5, (string)null, (string)null);

        // This child carries acgh() and acgd(), turned into text by CodeMapper.
        if (part.agna.fqt().acgc())
        {
            global::System.Xml.XmlElement xmlElement6 = AddElement(xmlElement, (string)null, (string)null, mainNamespace);
            AddAttribute(xmlElement6, (string)null, CodeMapper.ToInvariantString(part.agna.fqt().acgh()));
            AddAttribute(xmlElement6, (string)null, CodeMapper.ToKindText(part.agna.fqt().acgd()));
        }

        // This child is written only when agne is set, and agne is also its first qualified
        // attribute.
        if (part.agne != null)
        {
            global::System.Xml.XmlElement xmlElement7 = AddElement(xmlElement, (string)null, (string)null, mainNamespace);
            AddQualifiedAttribute(xmlElement7, (string)null, (string)null, relationshipNamespace, part.agne);
            AddQualifiedAttribute(xmlElement7, (string)null, (string)null, relationshipNamespace, "");

            // A zero value omits its attribute entirely. Otherwise the value is multiplied by
            // 65536 and truncated toward zero, so 0.25 gives "16384 " and 0.00001 gives "0 ".
            double num = part.agna.fra().fnv();
            if (num != 0.0)
            {
                AddQualifiedAttribute(xmlElement7, (string)null, (string)null, relationshipNamespace, (int)(num * 65536.0) + " ");
            }

            num = part.agna.fra().fnw();
            if (num != 0.0)
            {
                AddQualifiedAttribute(xmlElement7, (string)null, (string)null, relationshipNamespace, (int)(num * 65536.0) + " ");
            }

            num = part.agna.fra().fnx();
            if (num != 0.0)
            {
                AddQualifiedAttribute(xmlElement7, (string)null, (string)null, relationshipNamespace, (int)(num * 65536.0) + " ");
            }

            num = part.agna.fra().fny();
            if (num != 0.0)
            {
                AddQualifiedAttribute(xmlElement7, (string)null, (string)null, relationshipNamespace, (int)(num * 65536.0) + " ");
            }
        }

        // Cell content goes after the attributes and the optional children but before the
        // extension child.
        WriteCell(xmlElement, part.agna);
        global::System.Xml.XmlElement xmlElement2 = AddElement(xmlElement, (string)null, (string)null, extensionNamespace);
        AddAttribute(xmlElement2, (string)null, (string)null);

        // Left alignment adds both of the next two elements, Center adds only the second, and any
        // other alignment adds neither.
        if (part.agna.fsp() == Alignment.Left)
        {
            AddElement(xmlElement2, (string)null, (string)null, extensionNamespace);
        }

        if (part.agna.fsp() == Alignment.Left || part.agna.fsp() == Alignment.Center)
        {
            AddElement(xmlElement2, (string)null, (string)null, extensionNamespace);
        }

        global::System.Xml.XmlElement xmlElement3 = AddElement(xmlElement2, (string)null, (string)null, extensionNamespace);
        XmlHelper.SetInnerText(xmlElement3, BuildCellLayout(part.agna));

        // The text element is added only when fqd() returns a non-null string.
        string text3 = part.agna.fqd();
        if (text3 != null)
        {
            global::System.Xml.XmlElement xmlElement4 = AddElement(xmlElement2, (string)null, (string)null, extensionNamespace);
            XmlHelper.SetInnerText(xmlElement4, text3);
        }

        // One of these two elements is always added; which one depends on whether agne is set.
        if (part.agne != null)
        {
            global::System.Xml.XmlElement xmlElement8 = AddElement(xmlElement2, (string)null, (string)null, extensionNamespace);
            XmlHelper.SetInnerText(xmlElement8, (string)null);
        }
        else
        {
            AddElement(xmlElement2, (string)null, (string)null, extensionNamespace);
        }

        // The final marker element is added only when aiwp() is true.
        if (part.agna.aiwp())
        {
            AddElement(xmlElement2, (string)null, (string)null, extensionNamespace);
        }
    }
}
