/*
 * Walks the XML for a shape cell and copies what it finds onto the drawing shape held in A_1.ahmy,
 * choosing a reader for each child element by its local name. ReadCellElement first calls
 * LoadEmbeddedItem and then, if the context holds a shape, sends three kinds of child to
 * ReadChildElements2, ReadChildElements and ReadSheetFlags. ReadSheetFlags fans out to
 * ReadLayoutMetrics and ReadStyleAttributes, which can reach ReadCellStyle, and ReadChildElements
 * reaches ReadElementContent. These readers write to A_1.ahmy and its ftt() result without a null
 * check, so they rely on ReadCellElement having found that shape to be non-null.
 */
using System;
using System.Collections;
using System.Xml;

internal partial class ShapeLoader
{
    /// <summary>
    /// Any exception thrown by LoadEmbeddedItem ends the read silently and leaves the shape
    /// untouched; exceptions raised later by the nested readers are not caught here and reach the
    /// caller.
    /// </summary>
    void ReadCellElement(System.Xml.XmlElement A_0, ShapeContext2 A_1)
    {
        #region Variable Definitions

        XmlElement item;
        XmlNodeList XmlElements;
        int iCount;
        XmlElement element;
        string name;
        #endregion


        try
        {
            LoadEmbeddedItem(A_1);
        }
        catch
        {
            return;
        }

        if (A_1.ahmy != null)
        {
            item = A_0;
            // When ahmp is false, the attribute and the child elements are read from a child found
            // by FindChildElement rather than from A_0 itself.
            if (!A_1.ahmp)
            {
                item = CodeTranslator.FindChildElement(A_0, StringTable.adfk);
            }
            // One attribute value is read twice, so the shape (through fsx) and its anchor's anll
            // receive the same text.
            A_1.ahmy.fsx(CodeTranslator.GetAttributeValue(item, StringTable.adpb));
            A_1.ahmy.Anchor.anll = CodeTranslator.GetAttributeValue(item, StringTable.adpb);

            #region Parse Stand Alone Controllers

            XmlElements = item.ChildNodes;

            // Only element children are handled; text, comment and whitespace nodes are skipped,
            // and element names matching none of the three cases are ignored.
            for (iCount = 0; iCount < XmlElements.Count; iCount++)
            {
                if (XmlElements[iCount] is XmlElement)
                {
                    element = (XmlElement)XmlElements[iCount];
                    // LocalName drops any namespace prefix, so an element matches whichever prefix
                    // the document binds to its namespace.
                    name = element.LocalName;

                    switch (name)
                    {
                        case StringTable.adds:
                            ReadChildElements2(element, A_1);
                            break;
                        case StringTable.addr:
                            ReadChildElements(element, A_1);
                            break;
                        case StringTable.acrz:
                            ReadSheetFlags(element, A_1);
                            break;
                    }
                }
            }
            #endregion
        }
    }

    /// <summary>
    /// Besides dispatching children, this tracks whether any acsc child appeared; fsi is set to
    /// true only when none did, and is otherwise left as it was rather than set to false.
    /// </summary>
    void ReadSheetFlags(System.Xml.XmlElement A_0, ShapeContext2 A_1)
    {
        #region Variable Definitions

        XmlElement item;
        string itemName;
        XmlNodeList XmlElements;
        bool firstImage;
        int iCount;
        #endregion

        XmlElements = A_0.ChildNodes;
        firstImage = true;

        for (iCount = 0; iCount < XmlElements.Count; iCount++)
        {
            if (XmlElements[iCount] is XmlElement)
            {
                item = (XmlElement)XmlElements[iCount];
                itemName = item.LocalName;

                switch (itemName)
                {
                    case StringTable.acse:
                        ReadLayoutMetrics(item, A_1);
                        break;
                    case StringTable.acsa:
                        ReadStyleAttributes(item, A_1);
                        break;
                    case StringTable.acsc:
                        firstImage = false;
                        break;
                }
            }
        }

        if (firstImage)
        {
            A_1.ahmy.fsi = firstImage;
        }
    }

    /// <summary>
    /// Each of the four attributes is optional; when present, its text goes through anim and the
    /// result is divided by 100000 before reaching its setter, so if anim returns 250000 the setter
    /// receives 2.5. A missing attribute leaves that setter uncalled.
    /// </summary>
    void ReadLayoutMetrics(System.Xml.XmlElement A_0, ShapeContext2 A_1)
    {
        #region Variable Definitions

        FontDefinition userList;
        string attributeTxt;
        double value;
        #endregion

        // ftt() is called once here and its result is reused for all four setters.
        userList = A_1.ahmy.ftt();


        attributeTxt = CodeTranslator.GetAttributeValue(A_0, StringTable.acri);
        
        value = 0.0;
        
        if (attributeTxt != null)
        {
            value = CodeTranslator.anim(attributeTxt);
            userList.fqu(value / 100000.0);
        }


        attributeTxt = CodeTranslator.GetAttributeValue(A_0, StringTable.acrj);
        if (attributeTxt != null)
        {
            value = CodeTranslator.anim(attributeTxt);
            userList.fqs(value / 100000.0);
        }

        attributeTxt = CodeTranslator.GetAttributeValue(A_0, StringTable.acry);
        if (attributeTxt != null)
        {
            value = CodeTranslator.anim(attributeTxt);
            userList.fqv(value / 100000.0);
        }

        attributeTxt = CodeTranslator.GetAttributeValue(A_0, StringTable.acsb);
        if (attributeTxt != null)
        {
            value = CodeTranslator.anim(attributeTxt);
            userList.fqq(value / 100000.0);
        }
    }

    /// <summary>
    /// Every child other than acll is first serialized to an XML string and appended to fqo, and
    /// only then matched by name, so unrecognised children are kept in that list too; acll children
    /// go to ReadCellStyle instead and are not added to it.
    /// </summary>
    void ReadStyleAttributes(XmlElement A_0, ShapeContext2 A_1)
    {
        #region Variable Definitions

        XmlElement item;
        string itemName;
        XmlNodeList XmlElements;
        int iCount;
        #endregion


        XmlElements = A_0.ChildNodes;

        for (iCount = 0; iCount < XmlElements.Count; iCount++)
        {
            if (XmlElements[iCount] is XmlElement)
            {
                item = (XmlElement)XmlElements[iCount];
                itemName = item.LocalName;

                if (itemName == StringTable.acll)
                {
                    ReadCellStyle(item, A_1);
                    continue;
                }

                // The list is created on first need, so fqo stays null when every child is an acll
                // element.
                if (A_1.ahmy.ftt().fqo == null)
                {
                    A_1.ahmy.ftt().fqo = new ArrayList();
                }

                A_1.ahmy.ftt().fqo.Add(XmlSerializationHelper.ToXmlString(item));

                switch (itemName)
                {
                    case StringTable.acls:
                        A_1.ahmy.ftt().fqv(true);

                        if (item.GetAttribute(StringTable.acud) != null)
                        {
                            // double.Parse throws on text that is not a number, and nothing in
                            // these readers catches it.
                            A_1.ahmy.ftt().fqy(double.Parse(item.GetAttributeNode(StringTable.acud).Value));
                        }
                        break;
                    case StringTable.ackw:
                        if (item.GetAttribute(StringTable.ackc) != null && item.GetAttributeNode(StringTable.ackc) != null)
                        {
                            A_1.ahmy.ftt().fqx(double.Parse(item.GetAttributeNode(StringTable.ackc).Value));
                        }

                        // The ackb value is parsed only when its attribute text is non-empty.
                        if (item.GetAttribute(StringTable.ackb) != null && item.GetAttribute(StringTable.ackb) != string.Empty)
                        {
                            A_1.ahmy.ftt().fqw(double.Parse(item.GetAttributeNode(StringTable.ackb).Value));
                        }
                        break;
                    case StringTable.ackv:
                        A_1.ahmy.ftt().fqq(true);
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Builds a StyleDefinition from two kinds of child, each read through its own XML reader by
    /// ColorConverter3.bbnq, which fills a new EntryList5 and returns the value stored in bhk. If
    /// the same kind appears twice, the later one replaces the earlier CellsColor. The definition
    /// is attached to fqn only when both kinds were seen, so a style with just one of them is
    /// dropped.
    /// </summary>
    void ReadCellStyle(System.Xml.XmlElement A_0, ShapeContext2 A_1)
    {
        #region Variable Definitions

        XmlElement item;
        string itemName;
        StyleDefinition userList;

        XmlNodeList XmlElements;
        int iCount;

        XmlTextReader bgReader;
        EntryList5 bgEntries;
        object m_outBGColor;

        XmlTextReader hiReader;
        EntryList5 hiEntries;
        object m_outHiColor;
        #endregion


        userList = new StyleDefinition();

        XmlElements = A_0.ChildNodes;

        for (iCount = 0; iCount < XmlElements.Count; iCount++)
        {
            if (XmlElements[iCount] is XmlElement)
            {
                item = (XmlElement)XmlElements[iCount];
                itemName = item.LocalName;

                switch (itemName)
                {
                    case StringTable.aclm:
                        bgReader = CreateXmlReader(item);
                        bgEntries = new EntryList5();
                        userList.ambl = new MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor(colorResolver);
                        userList.ambl.bhk = ColorConverter3.bbnq(bgReader, bgEntries);

                        m_outBGColor = bgEntries.riz(ValueKind5.Color);
                        // riz yields null when no Color entry was recorded, and ambm is then left
                        // unchanged.
                        if (m_outBGColor != null)
                        {
                            // Unboxing needs the stored object to be an int exactly; any other
                            // boxed type throws InvalidCastException.
                            userList.ambm = (int)m_outBGColor;
                        }
                        break;
                    case StringTable.aclu:
                        hiReader = CreateXmlReader(item);
                        hiEntries = new EntryList5();
                        userList.ambn = new MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor(colorResolver);
                        userList.ambn.bhk = ColorConverter3.bbnq(hiReader, hiEntries);

                        m_outHiColor = hiEntries.riz(ValueKind5.Color);
                        if (m_outHiColor != null)
                        {
                            userList.ambo = (int)m_outHiColor;
                        }
                        break;
                }
            }
        }

        if (userList.ambl != null && userList.ambn != null)
        {
            A_1.ahmy.ftt().fqn = userList;
        }
    }

    /// <summary>
    /// Only aclf children are passed on, in document order, so several of them update the same
    /// shape in turn and later values overwrite earlier ones.
    /// </summary>
    void ReadChildElements(System.Xml.XmlElement A_0, ShapeContext2 A_1)
    {
        #region Variable Definitions

        XmlElement item;
        string itemName;
        XmlNodeList XmlElements;
        int iCount;
        #endregion

        XmlElements = A_0.ChildNodes;

        for (iCount = 0; iCount < XmlElements.Count; iCount++)
        {
            if (XmlElements[iCount] is XmlElement)
            {
                item = (XmlElement)XmlElements[iCount];
                itemName = item.LocalName;

                if (itemName == StringTable.aclf)
                {
                    ReadElementContent(item, A_1);
                }
            }
        }
    }

    /// <summary>
    /// Applies the attributes of A_0 to the shape, then stores selected children on the
    /// external-reference info. That info stays null when anlo.kqm is null; the TextOne, TextTwo
    /// and TextThree assignments are then skipped, but the shape setters and the hyperlink step
    /// still run.
    /// </summary>
    void ReadElementContent(System.Xml.XmlElement A_0, ShapeContext2 A_1)
    {

        #region Variable Definitions
        XmlElement item;
        string itemName;
        XmlNodeList XmlElements;
        int iCount;
        string attributeName;
        string attributeValue;
        XmlAttribute pProperty;
        IEnumerator pXMLAttributes;
        PartInfo pControlsBorderStyle;
        string m_BorderStylePropValue;
        string relationId;
        object pItem;

        DrawingShape pControlsEntry;
        ExternalReferenceInfo pControlEntryAttList;

        pControlsEntry = A_1.ahmy;

        pControlEntryAttList = null;
        #endregion

        if (A_1.ahmy.Anchor.anlo.kqm != null)
        {
            pControlEntryAttList = A_1.ahmy.Anchor.anlo.kqm.yko.uqs;
        }

        // The enumerator is walked by hand, so the finally block disposes it if it implements
        // IDisposable, as foreach would.
        pXMLAttributes = A_0.Attributes.GetEnumerator();

        try
        {
            while (pXMLAttributes.MoveNext())
            {
                pProperty = (XmlAttribute)pXMLAttributes.Current;
                attributeName = pProperty.Name;
                attributeValue = pProperty.Value;

                // Attributes are matched on Name, which includes any prefix, unlike the LocalName
                // used to match elements.
                switch (attributeName)
                {
                    case StringTable.acnc:
                        pControlsEntry.SetWidthChecked(CodeTranslator.anhb(attributeValue));
                        break;
                    case StringTable.acsy:
                        if (pControlEntryAttList != null)
                        {
                            pControlEntryAttList.TextOne = attributeValue;
                        }
                        break;
                    case StringTable.acvk:
                        pControlsEntry.ftj(attributeValue);
                        break;
                    case StringTable.acwk:
                        pControlsEntry.ftl(attributeValue);
                        break;
                    // ftl is called with the attribute string for acwk and with true for acwj;
                    // only the exact text "1" triggers the second call, so a value such as "true"
                    // leaves the shape unchanged.
                    case StringTable.acwj:
                        if (attributeValue == "1")
                        {
                            pControlsEntry.ftl(true);
                        }
                        break;
                }
            }
        }
        finally
        {
            IDisposable disposable = pXMLAttributes as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }


        XmlElements = A_0.ChildNodes;

        for (iCount = 0; iCount < XmlElements.Count; iCount++)
        {
            if (XmlElements[iCount] is XmlElement)
            {
                item = (XmlElement)XmlElements[iCount];
                itemName = item.LocalName;

                switch (itemName)
                {
                    case StringTable.aebu:
                        if (pControlEntryAttList != null)
                        {
                            // TextTwo receives the serialized element even when it has no relation
                            // id or avim has no matching entry.
                            pControlEntryAttList.TextTwo = XmlSerializationHelper.ToXmlString(item);
                        }

                        // The id is looked up in avim, and only a non-null PartInfo is used; its
                        // absv loses one leading '#' before it becomes a hyperlink, so
                        // "#Sheet1!A1" is added as "Sheet1!A1".
                        relationId = CodeTranslator.GetAttributeValue(item, StringTable.adpb);
                        if (relationId != null)
                        {
                            pItem = avim[relationId];
                            if (pItem != null)
                            {
                                pControlsBorderStyle = (PartInfo)pItem;
                                m_BorderStylePropValue = pControlsBorderStyle.absv;
                                if (m_BorderStylePropValue[0] == '#')
                                {
                                    m_BorderStylePropValue = m_BorderStylePropValue.Substring(1);
                                }
                                pControlsEntry.AddHyperlink(m_BorderStylePropValue);
                            }
                        }
                        break;
                    case StringTable.acvs:
                        if (pControlEntryAttList != null)
                        {
                            pControlEntryAttList.TextThree = XmlSerializationHelper.ToXmlString(item);
                        }
                        break;
                }
            }
        }

    }
}
