internal partial class SheetReader
{
    /// <summary>
    /// Copies several attributes of the current element into the workbook, then walks its direct
    /// children. A child counts only if its namespace is the same string instance as mainNamespace,
    /// because the check uses reference equality. An equal string that is a separate instance is
    /// skipped like a foreign element.
    /// </summary>
    private void ReadSheetElement2(System.Xml.XmlTextReader A_0)
    {
        string text = A_0.GetAttribute("");
        // An attribute that is missing or empty leaves the workbook's current value untouched.
        if (text != null && text.Length > 0)
        {
            this.workbook.lod(text);
        }
        this.workbook.lnd.aypb = A_0.GetAttribute("");
        string b = A_0.GetAttribute("");
        // lqf is set only when the attribute is present: true when its value equals the compared
        // literal, false for any other value.
        if (b != null)
        {
            if (!(b == ""))
            {
                this.workbook.lqf(false);
            }
            else
            {
                this.workbook.lqf(true);
            }
        }
        string text2 = A_0.GetAttribute("");
        if (text2 != null)
        {
            this.workbook.lqh(CodeTranslator.ankq(text2));
        }
        // A self-closing element has no end tag, so entering the child loop would run past it into
        // the following content. Skip steps over it instead.
        if (A_0.IsEmptyElement)
        {
            A_0.Skip();
            return;
        }
        // Read moves onto the first child. Every branch below must advance the reader, by Skip or
        // by a parser that consumes the element, or the loop never reaches the parent's end tag.
        A_0.Read();
        while (A_0.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            A_0.MoveToContent();
            if (A_0.NodeType != System.Xml.XmlNodeType.Element || !object.ReferenceEquals(A_0.NamespaceURI, this.mainNamespace))
            {
                A_0.Skip();
                continue;
            }
            if (A_0.LocalName == "")
            {
                string a = A_0.GetAttribute("");
                if (a != null)
                {
                    CellFormat11 obj = this.workbook.lpz();
                    obj.whm(a == "");
                }
                A_0.Skip();
            }
            else if (A_0.LocalName == "font")
            {
                // The font element is handed whole to CellStyleParser.pit, which must leave the
                // reader past that element for the loop to continue.
                this.workbook.lnp = CellStyleParser.pit(A_0, this.Workbook);
            }
            else if (A_0.LocalName == "")
            {
                this.ReadAttributeFlags(A_0);
            }
            else
            {
                A_0.Skip();
            }
        }
        // Consumes the parent's closing tag so the caller resumes at the next sibling.
        A_0.ReadEndElement();
    }
    private void ReadAttributeFlags(System.Xml.XmlTextReader A_0)
    {
        // Only an attribute value of exactly "true" changes lqx; any other value, or a missing
        // attribute, leaves its flags as they were.
        if (A_0.HasAttributes)
        {
            while (A_0.MoveToNextAttribute())
            {
                switch (A_0.LocalName)
                {
                    case "italic":
                        if (A_0.Value == "true")
                        {
                            this.workbook.lqx().qqc = false;
                        }
                        break;
                    case "bold":
                        if (A_0.Value == "true")
                        {
                            this.workbook.lqx().qqd = false;
                        }
                        break;
                }
            }
            // MoveToElement returns from the attribute nodes to the element, so Skip then passes
            // over the element and all of its children.
            A_0.MoveToElement();
        }
        A_0.Skip();
    }
    private void ApplyScaledValue(double A_0, bool A_1)
    {
        // Values within 0.0001 of zero store 0 and stop. Nothing is scaled and the column plan is
        // not touched.
        if (System.Math.Abs(A_0 - 0.0) < 0.0001)
        {
            this.workbook.loi().agqw(0.0);
            return;
        }
        int unit = this.Workbook.Parent.afos().tcl();
        // Scales by the parent's unit and adds 10 when A_1 is set. For example, A_0 = 2 with unit
        // 4 gives 8, or 18 with A_1.
        double num = A_0 * unit;
        if (A_1)
        {
            num += 10.0;
        }
        // Above 5, the excess is converted back to the original scale. For example, 8 stores (8 -
        // 5) / 4 = 0.75.
        if (num > 5.0)
        {
            this.workbook.loi().agqw((num - 5.0) / unit);
            return;
        }
        // Otherwise 0 is stored, and the scaled amount goes to the column plan only when ardk is
        // null. For example, 4.6 becomes (int)5.1 = 5, rounding to the nearest whole number for
        // non-negative values.
        this.workbook.loi().agqw(0.0);
        ColumnPlan obj = this.workbook.loi().agru();
        if (obj.ardk == null)
        {
            obj.ardn().xvz((int) (num + 0.5));
        }
    }
    private void ReadNumericElement(System.Xml.XmlTextReader A_0)
    {
        bool flag = false;
        if (A_0.HasAttributes)
        {
            // If the same attribute name appears more than once, each later value overwrites the
            // earlier one.
            while (A_0.MoveToNextAttribute())
            {
                if (A_0.NamespaceURI != "")
                {
                    continue;
                }
                string localName = A_0.LocalName;
                if (localName == "")
                {
                    this.workbook.loi().agql(CodeTranslator.anim(A_0.Value));
                }
                else if (localName == "")
                {
                    double a2 = CodeTranslator.anim(A_0.Value);
                    this.ApplyScaledValue(a2, false);
                }
                else if (localName == "Size")
                {
                    double num = CodeTranslator.anim(A_0.Value);
                    // A Size of exactly 0 is ignored, so a previously stored value survives.
                    if (num != 0.0)
                    {
                        this.ApplyScaledValue(num, true);
                    }
                }
                else if (localName == "")
                {
                    this.workbook.loi().agqw((byte) CodeTranslator.anin(A_0.Value));
                }
                else if (localName == "FontName")
                {
                    this.workbook.loi().agql((byte) CodeTranslator.anin(A_0.Value));
                }
                else if (localName == "Bold" && A_0.Value == "true")
                {
                    this.workbook.loi().agqz(true);
                }
                else if (localName == "" && A_0.Value == "")
                {
                    flag = true;
                }
            }
            A_0.MoveToElement();
        }
        // The bool agql call below runs on every path after the element is skipped. It is false
        // only when the marker attribute matched, and true otherwise, including when the element
        // has no attributes.
        A_0.Skip();
        if (flag)
        {
            this.workbook.loi().agql(false);
            return;
        }
        this.workbook.loi().agql(true);
    }
    private void ReadFormulaReference(System.Xml.XmlTextReader A_0)
    {
        // The reader skips the element before the null check, so when the exception is thrown the
        // reader has already moved past it.
        this.State.ThirdPart = A_0.GetAttribute("", this.relationshipNamespace);
        A_0.Skip();
        if (this.State.ThirdPart == null)
        {
            throw new FormulaException(ErrorCode3.InvalidFile, "");
        }
        // The relationship key is resolved to a path through State. A path starting with '/' loses
        // its first three characters, any other path its first two; for example, "../x" keeps
        // "/x". A fixed prefix is then put in front.
        string text = this.State.GetPathByKey(this.State.ThirdPart);
        if (text[0] == '/')
        {
            this.workbook.lnd.aypa = "" + text.Substring(3);
            return;
        }
        this.workbook.lnd.aypa = "" + text.Substring(2);
    }
    private void ReadRowElement(System.Xml.XmlTextReader A_0)
    {
        if (A_0.IsEmptyElement)
        {
            A_0.Skip();
            return;
        }
        // The value returned by ReadIntAttribute is discarded here.
        CodeTranslator.ReadIntAttribute(A_0);
        A_0.Read();
        while (A_0.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            A_0.MoveToContent();
            if (A_0.NodeType != System.Xml.XmlNodeType.Element || !object.ReferenceEquals(A_0.NamespaceURI, this.mainNamespace))
            {
                A_0.Skip();
                continue;
            }
            // Only numFmt children in the main namespace reach ReadCellElement; everything else is
            // skipped whole.
            if (A_0.LocalName == "numFmt")
            {
                this.ReadCellElement(A_0);
            }
            else
            {
                A_0.Skip();
            }
        }
        A_0.ReadEndElement();
    }
    private void ReadCellElement(System.Xml.XmlTextReader A_0)
    {
        // An element without attributes cannot carry the required reference, so it is rejected as
        // an invalid file.
        if (!A_0.HasAttributes)
        {
            throw new FormulaException(ErrorCode3.InvalidFile, "");
        }
        string a = null;
        string text = null;
        string text2 = null;
        string text3 = null;
        string text4 = null;
        while (A_0.MoveToNextAttribute())
        {
            string localName = A_0.LocalName;
            if (localName == "" && A_0.NamespaceURI == "")
            {
                a = A_0.Value;
            }
            else if (localName == "numFmtId" && A_0.NamespaceURI == this.relationshipNamespace)
            {
                text = A_0.Value;
            }
            else if (localName == "" && A_0.NamespaceURI == "")
            {
                text2 = A_0.Value;
            }
            else if (localName == "" && A_0.NamespaceURI == "")
            {
                text3 = A_0.Value;
            }
            else if (localName == "")
            {
                text4 = A_0.Value;
            }
        }
        A_0.MoveToElement();
        A_0.Skip();
        // The reader has already skipped the element, so a missing reference throws with the
        // reader positioned after it.
        if (a == null)
        {
            throw new FormulaException(ErrorCode3.InvalidFile, "");
        }
        CellBounds obj = CodeTranslator.anhd(a);
        // When the id is a key in ItemsByPath, that entry's absv is put in front of text2, or
        // replaces it when text2 is absent.
        if (text != null)
        {
            System.Collections.Hashtable hashtable = this.State.ItemsByPath;
            if (hashtable != null && hashtable.ContainsKey(text))
            {
                PartInfo obj2 = (PartInfo) hashtable[text];
                if (text2 != null)
                {
                    text2 = obj2.absv + "" + text2;
                }
                else
                {
                    text2 = obj2.absv;
                }
            }
        }
        // Without a resolved text2 the cell is not registered, and text3 and text4 are dropped.
        if (text2 == null)
        {
            return;
        }
        // Width and height are inclusive spans. For example, Left 2 and aeer 4 give 4 - 2 + 1 = 3
        // columns.
        int index = this.workbook.lpu().atuq(obj.Left, obj.aees, obj.aeer - obj.Left + 1, obj.Bottom - obj.aees + 1, text2);
        // The index returned by atuq fetches the new entry so the optional attributes can be
        // applied to it.
        CellAddress2 obj3 = this.workbook.lpu().atup(index);
        if (text3 != null)
        {
            obj3.axbu(text3);
        }
        if (text4 != null)
        {
            obj3.axbv(text4);
        }
    }
    internal void ReadSection(System.Xml.XmlTextReader A_0, bool A_1)
    {
        if (A_0.IsEmptyElement)
        {
            A_0.Skip();
            return;
        }
        CodeTranslator.ReadIntAttribute(A_0);
        A_0.Read();
        // Unlike the other loops, this one does not check the namespace, so a font element from
        // any namespace is handed on with A_1.
        while (A_0.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            A_0.MoveToContent();
            if (A_0.NodeType != System.Xml.XmlNodeType.Element)
            {
                A_0.Skip();
                continue;
            }
            if (A_0.LocalName == "font")
            {
                this.ReadCellElement(A_0, A_1);
            }
            else
            {
                A_0.Skip();
            }
        }
        A_0.ReadEndElement();
    }
}
