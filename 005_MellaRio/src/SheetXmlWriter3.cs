internal partial class SheetXmlWriter3 {
    /// <summary>
    /// Appends one new element for the shape under the document root, in the CreatorName namespace.
    /// It then adds, in this order: attributes from the overload, the cell style, optional and
    /// fixed children, and last the client-data subtree from AppendElement. Because AppendElement
    /// runs after the other children, its output always follows them in document order.
    /// </summary>
    private void WriteWorksheet(DrawingShape shape) {
        // The kind is read once and drives every branch below, so a shape whose GetAlignment
        // result changes would not be handled consistently.
        NodeKind kind = shape.GetAlignment();
        System.Xml.XmlElement shapeElement = this.AddQualifiedElement(document.DocumentElement, ConstStrRepMan.GetStr("8632"), ConstStrRepMan.GetStr("8632"), CreatorName);
        WriteWorksheet(shapeElement, shape);
        this.WriteCellStyle(shapeElement, shape);
        // The same ftm().adhr() test also decides, in the overload, which value the 8808 attribute
        // gets and whether the number-format and adia() attributes are written; keep these
        // branches in step.
        if (shape.ftm().adhr()) {
            System.Xml.XmlElement fillElement = this.AddQualifiedElement(shapeElement, ConstStrRepMan.GetStr("8632"), ConstStrRepMan.GetStr("8632"), CreatorName);
            this.AddAttribute(fillElement, ConstStrRepMan.GetStr("8823"), CodeTranslator.angw(shape.ftm().adhw()));
            this.AddAttribute(fillElement, ConstStrRepMan.GetStr("8632"), CodeTranslator.angx(shape.ftm().adhs()));
        }
        // Only CheckBox and OptionButton get this child, and all three of its attributes carry
        // constant values.
        if (kind == NodeKind.CheckBox || kind == NodeKind.OptionButton) {
            System.Xml.XmlElement optionElement = this.AddQualifiedElement(shapeElement, ConstStrRepMan.GetStr("8632"), ConstStrRepMan.GetStr("8632"), CreatorName);
            this.AddAttribute(optionElement, ConstStrRepMan.GetStr("8806"), ConstStrRepMan.GetStr("8632"));
            this.AddAttribute(optionElement, ConstStrRepMan.GetStr("8819"), ConstStrRepMan.GetStr("8632"));
            this.AddAttribute(optionElement, ConstStrRepMan.GetStr("8731"), ConstStrRepMan.GetStr("8632"));
        }
        // This child in the asfy namespace is added for every kind; the attribute at 22 is added
        // to it only for Button, ComboBox, ListBox, ScrollBar and Spinner, so CheckBox,
        // OptionButton and GroupBox get just the two attributes before it.
        System.Xml.XmlElement officeElement = this.AddQualifiedElement(shapeElement, ConstStrRepMan.GetStr("8710"), ConstStrRepMan.GetStr("8632"), asfy);
        this.AddQualifiedAttribute(officeElement, ConstStrRepMan.GetStr("8632"), ConstStrRepMan.GetStr("8632"), CreatorName, ConstStrRepMan.GetStr("8859"));
        this.AddAttribute(officeElement, ConstStrRepMan.GetStr("8758"), ConstStrRepMan.GetStr("8632"));
        if (kind == NodeKind.Button || kind == NodeKind.ComboBox || kind == NodeKind.ListBox || kind == NodeKind.ScrollBar || kind == NodeKind.Spinner) {
            this.AddAttribute(officeElement, ConstStrRepMan.GetStr("8832"), ConstStrRepMan.GetStr("8632"));
        }
        // asgn receives the element after its attributes and children are in place; its result is
        // only consumed by AppendElement, which writes it for every kind except GroupBox.
        AttributeInfo attributeInfo = asgn(shapeElement, shape);
        this.AppendElement(shapeElement, shape, attributeInfo);
    }
    /// <summary>
    /// Sheet name and cell name are optional: a null from either helper skips that attribute
    /// entirely rather than writing an empty one.
    /// </summary>
    private void WriteWorksheet(System.Xml.XmlElement element, DrawingShape shape) {
        NodeKind kind = shape.GetAlignment();
        string sheetName = GetEncodedSheetName(shape);
        if (sheetName != null) {
            this.AddAttribute(element, ConstStrRepMan.GetStr("8837"), sheetName);
        }
        string cellName = GetEncodedCellName(shape);
        if (cellName != null) {
            this.AddQualifiedAttribute(element, ConstStrRepMan.GetStr("8632"), ConstStrRepMan.GetStr("8632"), asfy, cellName);
        }
        this.AddAttribute(element, ConstStrRepMan.GetStr("8632"), ConstStrRepMan.GetStr("8632"));
        CellAddress2 hyperlink = shape.Hyperlink();
        if (hyperlink != null) {
            this.AddAttribute(element, ConstStrRepMan.GetStr("8632"), hyperlink.axbw());
        }
        // The size attribute is written for every shape, whether or not a hyperlink attribute came
        // before it.
        this.AddAttribute(element, ConstStrRepMan.GetStr("8632"), this.BuildSizeString(shape));
        // Button gets a namespaced attribute here instead of a fill text, and ListBox and
        // ScrollBar get neither. Any other kind picks one of two texts: for example, a ComboBox
        // whose ftn() is null gets the 8851 text, and one whose ftn().ocb() is true gets the 8586
        // text.
        if (kind == NodeKind.Button) {
            this.AddQualifiedAttribute(element, ConstStrRepMan.GetStr("8687"), ConstStrRepMan.GetStr("8632"), asfy, ConstStrRepMan.GetStr("8632"));
        }
        else {
            if (kind != NodeKind.ListBox && kind != NodeKind.ScrollBar) {
                string fillText;
                if (shape.ftn() != null && shape.ftn().ocb()) {
                    fillText = ConstStrRepMan.GetStr("8586");
                }
                else {
                    fillText = ConstStrRepMan.GetStr("8851");
                }
                this.AddAttribute(element, ConstStrRepMan.GetStr("8795"), fillText);
            }
        }
        // ListBox and ScrollBar also skip the font-colour attribute, while Button, which skipped
        // the fill text, still receives it.
        if (kind != NodeKind.ListBox && kind != NodeKind.ScrollBar) {
            this.AddAttribute(element, ConstStrRepMan.GetStr("8788"), GetFontColorText(shape));
        }
        // The 8808 attribute is written for every shape; only its value switches, falling back to
        // the 8850 text when ftm().adhr() is false.
        string filledText = ConstStrRepMan.GetStr("8845");
        if (!shape.ftm().adhr()) {
            filledText = ConstStrRepMan.GetStr("8850");
        }
        this.AddAttribute(element, ConstStrRepMan.GetStr("8808"), filledText);
        if (shape.ftm().adhr()) {
            this.AddAttribute(element, ConstStrRepMan.GetStr("8632"), GetNumberFormatText(shape));
            // The value is adia() concatenated with the 8586 string, so the number is converted to
            // text by its default ToString.
            this.AddAttribute(element, ConstStrRepMan.GetStr("8704"), shape.ftm().adia() + ConstStrRepMan.GetStr("8586"));
        }
        if (shape.Dirty) {
            this.AddQualifiedAttribute(element, ConstStrRepMan.GetStr("8632"), ConstStrRepMan.GetStr("8632"), asfy, ConstStrRepMan.GetStr("8632"));
        }
    }
    /// <summary>
    /// Builds the client-data child in CellNamespace. Children are appended in statement order: the
    /// type attribute, mode elements, anchor, hidden, disabled, text pair, link, attribute info,
    /// checkbox flag, formula, drawing record and then one kind-specific record. Reordering these
    /// statements changes the emitted XML.
    /// </summary>
    private void AppendElement(System.Xml.XmlElement parent, DrawingShape shape, AttributeInfo attributeInfo) {
        NodeKind kind = shape.GetAlignment();
        System.Xml.XmlElement clientData = this.AddQualifiedElement(parent, ConstStrRepMan.GetStr("8796"), ConstStrRepMan.GetStr("8632"), CellNamespace);
        string typeName = GetRecordTypeName(shape);
        this.AddAttribute(clientData, ConstStrRepMan.GetStr("8796"), typeName);
        // MoveAndSize writes two elements (this one and the 8614 one), Move writes only the 8614
        // one, and any other mode writes neither.
        if (shape.GetMode() == CellKind7.MoveAndSize) {
            this.AddQualifiedElement(clientData, ConstStrRepMan.GetStr("8632"), ConstStrRepMan.GetStr("8632"), CellNamespace);
        }
        if (shape.GetMode() == CellKind7.MoveAndSize || shape.GetMode() == CellKind7.Move) {
            this.AddQualifiedElement(clientData, ConstStrRepMan.GetStr("8614"), ConstStrRepMan.GetStr("8632"), CellNamespace);
        }
        System.Xml.XmlElement anchorElement = this.AddQualifiedElement(clientData, ConstStrRepMan.GetStr("8632"), ConstStrRepMan.GetStr("8632"), CellNamespace);
        XmlHelper2.bayz(anchorElement, BuildAnchorString(shape));
        // The hidden and disabled elements are written only in the negative case; a visible,
        // enabled shape gets no element for either.
        if (!shape.IsVisible()) {
            System.Xml.XmlElement hiddenElement = this.AddQualifiedElement(clientData, ConstStrRepMan.GetStr("8632"), ConstStrRepMan.GetStr("8632"), CellNamespace);
            XmlHelper2.bayz(hiddenElement, ConstStrRepMan.GetStr("8632"));
        }
        if (!shape.IsEnabled()) {
            System.Xml.XmlElement disabledElement = this.AddQualifiedElement(clientData, ConstStrRepMan.GetStr("8778"), ConstStrRepMan.GetStr("8632"), CellNamespace);
            XmlHelper2.bayz(disabledElement, ConstStrRepMan.GetStr("8632"));
        }
        // Spinner and ScrollBar get no text elements, ListBox and GroupBox get only the first, and
        // every other kind gets both.
        if (kind != NodeKind.Spinner && kind != NodeKind.ScrollBar) {
            System.Xml.XmlElement firstTextElement = this.AddQualifiedElement(clientData, ConstStrRepMan.GetStr("8632"), ConstStrRepMan.GetStr("8632"), CellNamespace);
            XmlHelper2.bayz(firstTextElement, ConstStrRepMan.GetStr("8632"));
            if (kind != NodeKind.ListBox && kind != NodeKind.GroupBox) {
                System.Xml.XmlElement secondTextElement = this.AddQualifiedElement(clientData, ConstStrRepMan.GetStr("8632"), ConstStrRepMan.GetStr("8632"), CellNamespace);
                XmlHelper2.bayz(secondTextElement, ConstStrRepMan.GetStr("8632"));
            }
        }
        // fsw() is evaluated twice, once for the null test and once for the text, so both calls
        // must return the same value.
        if (shape.fsw() != null) {
            System.Xml.XmlElement linkElement = this.AddQualifiedElement(clientData, ConstStrRepMan.GetStr("8719"), ConstStrRepMan.GetStr("8632"), CellNamespace);
            XmlHelper2.bayz(linkElement, shape.fsw());
        }
        if (kind != NodeKind.GroupBox) {
            this.WriteAttributeElement(clientData, attributeInfo);
        }
        if (kind == NodeKind.CheckBox) {
            this.WriteFlagRecord(clientData, shape);
        }
        // Whether the formula element appears depends on GetImageData(), but its text comes from
        // GetFormulaText(). Button and GroupBox pass 8738 instead of 8710 as the second argument.
        if (shape.GetImageData() != null) {
            string prefix = ConstStrRepMan.GetStr("8710");
            if (kind == NodeKind.Button || kind == NodeKind.GroupBox) {
                prefix = ConstStrRepMan.GetStr("8738");
            }
            System.Xml.XmlElement formulaElement = this.AddQualifiedElement(clientData, ConstStrRepMan.GetStr("8631"), prefix, CellNamespace);
            XmlHelper2.bayz(formulaElement, shape.GetFormulaText());
        }
        // The drawing record is written for every kind, before the kind-specific record. At most
        // one branch below runs, so CheckBox (handled at 111), Button and GroupBox get no extra
        // record here.
        this.WriteDrawingRecord(clientData, shape);
        if (kind == NodeKind.ComboBox) {
            this.WriteNameListRecord(clientData, shape);
        }
        else {
            if (kind == NodeKind.Spinner) {
                this.WriteMarginsRecord(clientData, shape);
            }
            else {
                if (kind == NodeKind.ListBox) {
                    this.WriteSheetRecord(clientData, shape);
                }
                else {
                    if (kind == NodeKind.OptionButton) {
                        this.WriteFormatOptions(clientData, shape);
                    }
                    else {
                        if (kind == NodeKind.ScrollBar) {
                            this.WritePageMargins(clientData, shape);
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Reached only for OptionButton; the cast throws InvalidCastException unless the shape is a
    /// ColorRecord, and the single child is written only when aokh() is true.
    /// </summary>
    private void WriteFormatOptions(System.Xml.XmlElement parent, DrawingShape shape) {
        ColorRecord record;
        record = (ColorRecord)shape;
        if (record.aokh()) {
            System.Xml.XmlElement element = this.AddQualifiedElement(parent, ConstStrRepMan.GetStr("8632"), ConstStrRepMan.GetStr("8632"), CellNamespace);
            XmlHelper2.bayz(element, ConstStrRepMan.GetStr("8632"));
        }
    }
    /// <summary>
    /// Reached only for ScrollBar and requires the shape to be an EllipseShape2, or the cast
    /// throws. Five numeric values are written through CodeTranslator.anil in the fixed order tgk,
    /// tgm, tgl, tgp, tgo.
    /// </summary>
    private void WritePageMargins(System.Xml.XmlElement parent, DrawingShape shape) {
        EllipseShape2 ellipse = (EllipseShape2)shape;
        System.Xml.XmlElement element;
        element = this.AddQualifiedElement(parent, ConstStrRepMan.GetStr("8738"), ConstStrRepMan.GetStr("8632"), CellNamespace);
        XmlHelper2.bayz(element, CodeTranslator.anil(ellipse.tgk()));
        element = this.AddQualifiedElement(parent, ConstStrRepMan.GetStr("8739"), ConstStrRepMan.GetStr("8632"), CellNamespace);
        XmlHelper2.bayz(element, CodeTranslator.anil(ellipse.tgm()));
        element = this.AddQualifiedElement(parent, ConstStrRepMan.GetStr("8682"), ConstStrRepMan.GetStr("8632"), CellNamespace);
        XmlHelper2.bayz(element, CodeTranslator.anil(ellipse.tgl()));
        element = this.AddQualifiedElement(parent, ConstStrRepMan.GetStr("8856"), ConstStrRepMan.GetStr("8632"), CellNamespace);
        XmlHelper2.bayz(element, CodeTranslator.anil(ellipse.tgp()));
        element = this.AddQualifiedElement(parent, ConstStrRepMan.GetStr("8674"), ConstStrRepMan.GetStr("8632"), CellNamespace);
        XmlHelper2.bayz(element, CodeTranslator.anil(ellipse.tgo()));
        // This element gets no text at all; its presence alone reflects tgn() being true.
        if (ellipse.tgn()) {
            this.AddQualifiedElement(parent, ConstStrRepMan.GetStr("8632"), ConstStrRepMan.GetStr("8632"), CellNamespace);
        }
        // The final element is written for every ScrollBar, and its value is the constant 15
        // formatted by anil rather than a value read from the shape.
        element = this.AddQualifiedElement(parent, ConstStrRepMan.GetStr("8738"), ConstStrRepMan.GetStr("8632"), CellNamespace);
        XmlHelper2.bayz(element, CodeTranslator.anil(15));
    }
}
