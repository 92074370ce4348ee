/// <summary>
/// Writes a worksheet combo-box shape as XML through a caller-supplied XmlWriter, and skips combo
/// boxes whose ComboType is AutoFilter. WriteShape opens one element and gives it attributes built
/// from the shape's ShapeId, from InnerSpRecord.GetInstance() prefixed with '#', and from Left,
/// Top, Width and Height joined into one formatted value. It then calls WriteClientData to nest a
/// child element inside, and closes the outer element only after that call returns.
/// WriteVersionInfo writes a separate fixed element around the constant 201. AxisScaleOptions holds
/// four optional axis settings and copies onto a ChartAxisRecord only the ones that are set.
/// </summary>
internal class ComboBoxShapeWriter : ShapeSerializer {
    public override void WriteShape(System.Xml.XmlWriter A_0, MellaRio.Core.Spreadsheet.Shapes.XlsShape A_1, WorksheetPartSerializer A_2, MellaRio.Core.Spreadsheet.XmlSerialization.RelationsCollection A_3) {
        // A_1 must be an XlsComboBoxShape: the as cast gives null for any other shape, and reading
        // ComboType on the next line then throws NullReferenceException before anything is
        // written.
        MellaRio.Core.Spreadsheet.Shapes.XlsComboBoxShape a = A_1 as MellaRio.Core.Spreadsheet.Shapes.XlsComboBoxShape;
        // For AutoFilter combos the method writes nothing at all, not even an empty element, so
        // callers get no trace of those shapes in the output.
        if (a.ComboType != MellaRio.ExcelComboType.AutoFilter) {
            // This two-argument overload takes a local name and a namespace URI, and every
            // attribute below belongs to this element until the matching WriteEndElement at the
            // end of the block.
            A_0.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u26a7\u26b8\u26ee\u26a0\u26e0\u26f9\u26e0\u26f9\u26af\u26a2\u26e8", 5), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u26b6\u26b6\u26fb\u26a4\u26a7\u26fb\u26e0\u26a4\u26de\u26de\u26d9\u26e1\u26c0", 5));
            // Despite its name, this value is never used as a namespace; it becomes the value of
            // the second attribute. It is '#' followed by the formatted result of GetInstance() on
            // the shape's inner record.
            string namespaceURI = '#' + string.Format(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u26eb\u26be\u26ba\u26ed\u26d9\u26f2\u26e9\u26dd\u26dc\u26ef\u26db\u26e5\u26d8\u26c0\u26de\u26ca\u26d0\u26de\u26e7\u26f6\u26f0\u26fe\u26d5\u26d6\u26c9\u26ee\u26b5\u26f4\u26fc\u26e4\u26f2\u26e1\u26c2\u26f7\u26e1\u26b5\u26f8\u26cf\u26cc\u26fe\u26e5\u26c0\u26ea\u26d9\u26dd\u26a0\u26e0\u26f9\u26e0\u26f9\u26af\u26a2\u26e8\u26bf\u26f9\u26be\u26a1\u26b5\u26e4\u26f4\u26ce\u26af\u26a4\u26b2\u26d8\u26f2\u26e6\u26c8\u26de\u26ce\u26fa\u26ff\u26f1\u26fa\u26e7\u26d7\u26d5\u26ca\u26fe\u26ec\u26cf\u26e2\u26f0\u26fa\u26f4\u26e1\u26c0\u26ca\u26fb\u26d9\u26b8\u26fe\u26fe\u26f9\u26fd\u26ee\u26d5\u26e4\u26ce\u26f5\u26e9\u26cf\u26c1\u26e9\u26db\u26e7\u26c5\u26dc\u26f7\u26c0", 5), A_1.InnerSpRecord.GetInstance());
            // The first attribute's value comes from ShapeId put through a format string, so two
            // shapes with the same ShapeId would carry the same value here.
            string value = string.Format(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u26ee\u26e8\u26e8\u26cd\u26da\u26e3\u26e0\u26dc\u26e2\u26cc\u26ed\u26e3\u26e8\u26c9\u26ee\u26cb\u26ce\u26ec\u26c0", 5), A_1.ShapeId);
            A_0.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u26ab\u26ce\u26ed\u26da", 5), value);
            A_0.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u26de\u26dd\u26e6\u26df", 5), namespaceURI);
            // Each of the four position parts is a fixed prefix followed by the integer's
            // ToString(); with Left 12 and Top 40, string2 is the first prefix followed by "12"
            // and string4 the second prefix followed by "40".
            string @string = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u26ce\u26f3\u26f2\u26ed\u26e2\u26bb\u26f8\u26d1\u26da\u26c3", 5);
            int left = A_1.Left;
            string string2 = @string + left.ToString();
            string string3 = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u26bc\u26cb\u26bb\u26bb\u26fe\u26e3\u26f8\u26d6\u26da\u26c3", 5);
            int top = A_1.Top;
            string string4 = string3 + top.ToString();
            string string5 = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u26c3\u26f1\u26f6\u26ee\u26e7\u26e7\u26f9\u26d9\u26da\u26c3", 5);
            int width = A_1.Width;
            string string6 = string5 + width.ToString();
            string string7 = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u26ab\u26f3\u26f6\u26f8\u26ed\u26ce\u26f9\u26cf\u26da\u26c3", 5);
            // Height has no variable of its own; its prefix and digits are joined inline as the
            // fourth argument to the format call below.
            int height = A_1.Height;
            // The four prefixed parts fill the four placeholders of one format string in the order
            // Left, Top, Width, Height, so reordering the arguments changes which number lands in
            // which slot.
            string value2 = string.Format(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u26ce\u26f9\u26c6\u26e0\u26b2\u26f9\u26f1\u26b2\u26eb\u26cc", 5), string2, string4, string6, string7 + height.ToString());
            // XmlWriter only accepts attributes before any child content, so all three attributes
            // must be written before WriteClientData opens the nested element.
            A_0.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u26c3\u26f1\u26f6\u26ee\u26e7\u26e7\u26f9\u26d9\u26b2\u26f3\u26ec\u26ed", 5), value2);
            // This passes the same object already cast to a, so the shape read here is the one
            // whose ComboType was checked above.
            this.WriteClientData(A_0, A_1 as MellaRio.Core.Spreadsheet.Shapes.XlsComboBoxShape);
            // Closes the outer element only after WriteClientData has closed its own element,
            // keeping the nesting balanced.
            A_0.WriteEndElement();
        }
    }

    /// <summary>
    /// Writes one self-contained element: two plain attributes, one attribute in a separate
    /// namespace, and one more plain attribute, all with fixed values except the two built from
    /// 201.
    /// </summary>
    public override void WriteVersionInfo(System.Xml.XmlWriter A_0, System.Type A_1) {
        A_0.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u26be\u26f7\u26da\u26fb\u26f8\u26d5\u26e8\u26af", 13), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u26ec\u26e7\u26ef\u26fb\u26a8\u26e9\u26f9\u26f0", 13));
        // The constant 201 fills this format string, and the same constant appears again through
        // ToString() in the namespaced attribute below.
        string value = string.Format(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u26f3\u26f7\u26eb\u26e8\u26fe\u26d3", 13), 201);
        A_0.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u26c0\u26dd\u26de\u26fd", 13), value);
        A_0.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u26e9\u26dd\u26f4\u26d9", 13), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u26cf\u26f1", 13));
        // The three-argument overload writes an attribute in the given namespace; XmlWriter
        // declares or reuses a prefix for that namespace as needed.
        A_0.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u26f2\u26f0\u26ce\u26f9\u26ef\u26e3\u26fe\u26f9", 13), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u26d6\u26f9\u26ee\u26ef", 13), 201.ToString());
        A_0.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u26ec\u26f1\u26f9\u26fd\u26f8", 13), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u26f8\u26fc\u26e7\u26fe", 13));
        A_0.WriteEndElement();
    }

    /// <summary>
    /// Writes one child element with a single fixed attribute, followed by child elements in a
    /// fixed order. Each is written by WriteElementString with a local name, a namespace and a text
    /// value. Several calls reuse identical name and value arguments, yet each call still emits its
    /// own separate element.
    /// </summary>
    private void WriteClientData(System.Xml.XmlWriter A_0, MellaRio.Core.Spreadsheet.Shapes.XlsComboBoxShape A_1) {
        A_0.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u26c9\u26ee\u26e3\u26fa\u26ec\u26da\u26ed\u26ed\u26fd\u26b0\u26db\u26fe\u26ec\u26e8\u26dd\u26f6\u26f9\u26c3", 10), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u26fe\u26f8\u26e0\u26fb\u26ee\u26cc\u26f3\u26e1\u26ed\u26fc\u26cd", 10));
        A_0.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u26be\u26f1\u26fe\u26fa\u26c9\u26f6\u26ef\u26fb\u26f1\u26ec\u26d0", 10), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u26ee\u26c5\u26e8\u26e0\u26e7\u26f5\u26e0\u26fe\u26f8\u26f1\u26dd\u26ee\u26ec\u26c2\u26f0\u26fa\u26c4\u26fa\u26a8\u26e9\u26dd\u26f3\u26fe\u26a5\u26f9\u26f5\u26e7\u26fc\u26f5\u26e5\u26f7\u26ea\u26fa\u26ba\u26ff\u26f0\u26fa\u26ec\u26f3\u26e7\u26eb\u26e6\u26c4\u26c8\u26f5\u26f8\u26e8\u26f8\u26ae\u26f9\u26ec\u26ff\u26e1\u26c4\u26f9\u26ef\u26fe\u26fd\u26f6\u26ec\u26ef\u26f0\u26ea\u26fa\u26e5\u26c6\u26f4\u26fa\u26ee\u26fd\u26e8\u26dd\u26c4\u26eb\u26d9\u26f2\u26da\u26e7\u26f9\u26f0\u26e0\u26fe\u26f2\u26d8\u26d7\u26fb\u26f7\u26d1\u26e3\u26ff\u26ea\u26c1\u26fd\u26c4\u26ed\u26fb\u26fe\u26e9\u26c5\u26de\u26cd\u26dd\u26fc\u26e0\u26e2\u26dc\u26f3\u26f2\u26e3\u26ea\u26e3\u26da\u26ff\u26ff\u26db\u26fa\u26c8\u26ea\u26fc\u26ec\u26c6\u26f6\u26f5\u26e1\u26d5\u26f6\u26c2\u26e9\u26e3\u26fe\u26da", 10));
        // The value is the negation of IsSizeWithCell as bool.ToString(), so a shape that sizes
        // with its cell writes "False" and one that does not writes "True".
        A_0.WriteElementString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u26fb\u26ef\u26f9\u26fe\u26e0\u26ad\u26e9\u26ec\u26bc\u26fe\u26f9\u26f8\u26c1\u26ee\u26ed\u26e3\u26f4\u26ec", 10), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u26ee\u26f2\u26f7\u26f2\u26f4\u26e3\u26f2\u26f5\u26ee\u26fc\u26c8\u26e6\u26ee\u26f7\u26ef\u26ef\u26fe\u26c3", 10), (!A_1.IsSizeWithCell).ToString());
        // The anchor text comes from the shared base-class helper, so anchor formatting is the
        // same as in the other shape serializers that use it.
        string anchor = ShapeSerializer.GetAnchor(A_1);
        A_0.WriteElementString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u26fb\u26ef\u26f9\u26fe\u26e0\u26ad\u26e9\u26ec\u26bc\u26fe\u26f9\u26f8\u26c1\u26ee\u26ed\u26e3\u26f4\u26ec", 10), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u26f7\u26ee\u26f8\u26f7\u26f6\u26bf\u26fb\u26e2\u26e7\u26da\u26b1\u26fe\u26fa\u26c9\u26ee\u26e3\u26c3", 10), anchor);
        A_0.WriteElementString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u26fb\u26ef\u26f9\u26fe\u26e0\u26ad\u26e9\u26ec\u26bc\u26fe\u26f9\u26f8\u26c1\u26ee\u26ed\u26e3\u26f4\u26ec", 10), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u26ee\u26f2\u26f7\u26f2\u26f4\u26e3\u26f2\u26f5\u26ee\u26fc\u26c8\u26e6\u26ee\u26f7\u26ef\u26ef\u26fe\u26c3", 10), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u26f7\u26fa\u26ec\u26e6\u26f9\u26e2\u26f8\u26f8\u26a9\u26ef\u26f1\u26f4\u26e1\u26ef\u26f2\u26ef\u26fe", 10));
        // The linked cell is optional; when it is null its element is skipped entirely rather than
        // written empty. When present, its RangeAddress is the text.
        MellaRio.Core.IXLSRange linkedCell = A_1.LinkedCell;
        if (linkedCell != null) {
            A_0.WriteElementString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u26fb\u26ef\u26f9\u26fe\u26e0\u26ad\u26e9\u26ec\u26bc\u26fe\u26f9\u26f8\u26c1\u26ee\u26ed\u26e3\u26f4\u26ec", 10), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u26c5\u26f2\u26e6\u26b2\u26e7\u26fb\u26fa\u26fb\u26dc\u26e3\u26e0\u26bb\u26e7\u26f2\u26f6\u26da\u26b1\u26fe\u26fa\u26c9\u26ee\u26e3\u26c3", 10), linkedCell.RangeAddress);
        }
        // These elements carry fixed name and value pairs that do not depend on the shape, and
        // they are written in this order on every call.
        A_0.WriteElementString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u26f7\u26fa\u26ec\u26e6\u26f9\u26e2\u26f8\u26f8\u26a9\u26ef\u26f1\u26f4\u26e1\u26ef\u26f2\u26ef\u26fe", 10), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u26e9\u26ce\u26f3\u26eb\u26e4\u26e6\u26c5\u26f9\u26f6\u26da\u26b1\u26fe\u26fa\u26c9\u26ee\u26e3\u26c3", 10), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u26f7\u26fa\u26ec\u26e6\u26f9\u26e2\u26f8\u26f8\u26a9\u26ef\u26f1\u26f4\u26e1\u26ef\u26f2\u26ef\u26fe", 10));
        A_0.WriteElementString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u26f7\u26fa\u26ec\u26e6\u26f9\u26e2\u26f8\u26f8\u26a9\u26ef\u26f1\u26f4\u26e1\u26ef\u26f2\u26ef\u26fe", 10), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u26f7\u26ee\u26f8\u26f7\u26f6\u26bf\u26fb\u26e2\u26e7\u26da\u26b1\u26fe\u26fa\u26c9\u26ee\u26e3\u26c3", 10), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u26f7\u26fa\u26ec\u26e6\u26f9\u26e2\u26f8\u26f8\u26a9\u26ef\u26f1\u26f4\u26e1\u26ef\u26f2\u26ef\u26fe", 10));
        A_0.WriteElementString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u26f7\u26fa\u26ec\u26e6\u26f9\u26e2\u26f8\u26f8\u26a9\u26ef\u26f1\u26f4\u26e1\u26ef\u26f2\u26ef\u26fe", 10), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u26f7\u26ee\u26f8\u26f7\u26f6\u26bf\u26fb\u26e2\u26e7\u26da\u26b1\u26fe\u26fa\u26c9\u26ee\u26e3\u26c3", 10), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u26f7\u26fa\u26ec\u26e6\u26f9\u26e2\u26f8\u26f8\u26a9\u26ef\u26f1\u26f4\u26e1\u26ef\u26f2\u26ef\u26fe", 10));
        A_0.WriteElementString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u26fb\u26ef\u26f9\u26fe\u26e0\u26ad\u26e9\u26ec\u26bc\u26fe\u26f9\u26f8\u26c1\u26ee\u26ed\u26e3\u26f4\u26ec", 10), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u26e9\u26ce\u26f3\u26eb\u26e4\u26e6\u26c5\u26f9\u26f6\u26da\u26b1\u26fe\u26fa\u26c9\u26ee\u26e3\u26c3", 10), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u26f7\u26fa\u26ec\u26e6\u26f9\u26e2\u26f8\u26f8\u26a9\u26ef\u26f1\u26f4\u26e1\u26ef\u26f2\u26ef\u26fe", 10));
        A_0.WriteElementString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u26fb\u26ef\u26f9\u26fe\u26e0\u26ad\u26e9\u26ec\u26bc\u26fe\u26f9\u26f8\u26c1\u26ee\u26ed\u26e3\u26f4\u26ec", 10), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u26f7\u26fa\u26ec\u26e6\u26f9\u26e2\u26f8\u26f8\u26a9\u26ef\u26f1\u26f4\u26e1\u26ef\u26f2\u26ef\u26fe", 10), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u26f7\u26fa\u26ec\u26e6\u26f9\u26e2\u26f8\u26f8\u26a9\u26ef\u26f1\u26f4\u26e1\u26ef\u26f2\u26ef\u26fe", 10));
        A_0.WriteElementString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u26fb\u26ef\u26f9\u26fe\u26e0\u26ad\u26e9\u26ec\u26bc\u26fe\u26f9\u26f8\u26c1\u26ee\u26ed\u26e3\u26f4\u26ec", 10), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u26f7\u26ee\u26f8\u26f7\u26f6\u26bf\u26fb\u26e2\u26e7\u26da\u26b1\u26fe\u26fa\u26c9\u26ee\u26e3\u26c3", 10), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u26f7\u26fa\u26ec\u26e6\u26f9\u26e2\u26f8\u26f8\u26a9\u26ef\u26f1\u26f4\u26e1\u26ef\u26f2\u26ef\u26fe", 10));
        // The list-fill range is optional like the linked cell, but its text comes from
        // RangeAddressLocal rather than RangeAddress, so the two addresses can be formatted
        // differently.
        MellaRio.Core.IXLSRange listFillRange = A_1.ListFillRange;
        if (listFillRange != null) {
            A_0.WriteElementString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u26cf\u26e0\u26f4\u26ca\u26f3\u26da\u26e6\u26d9\u26f9\u26f4\u26ca\u26fa\u26ec\u26ed\u26e9\u26f3\u26f5\u26da\u26fe\u26e6\u26f2", 10), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u26e3\u26f8\u26eb\u26fb\u26e0\u26e8\u26e1\u26c5\u26c3", 10), listFillRange.RangeAddressLocal);
        }
        // SelectedIndex is written as its integer ToString() text, with no range check against the
        // list-fill range.
        A_0.WriteElementString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u26e8\u26f2\u26e8\u26f9\u26ff\u26ba\u26ff\u26f1\u26f6\u26da\u26ea\u26de\u26da\u26e6\u26eb\u26f7\u26dc\u26f7", 10), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u26fe\u26f8\u26e0\u26e7\u26ec\u26c3\u26fb\u26fc\u26e1\u26fa\u26f5\u26dc\u26e5\u26f1", 10), A_1.SelectedIndex.ToString());
        // This element is written only when Display3DShading is false. It has no text, so its
        // presence alone carries the setting, and it is absent when shading is on.
        if (!A_1.Display3DShading) {
            A_0.WriteElementString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u26f7\u26fa\u26ec\u26e6\u26f9\u26e2\u26f8\u26f8\u26a9\u26ef\u26f1\u26f4\u26e1\u26ef\u26f2\u26ef\u26fe", 10), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u26e9\u26ce\u26f3\u26eb\u26e4\u26e6\u26c5\u26f9\u26f6\u26da\u26b1\u26fe\u26fa\u26c9\u26ee\u26e3\u26c3", 10), string.Empty);
        }
        // The selection type and, below, the drop style are always the fixed values Single and
        // Combo, written as their ToString() text regardless of the shape's other properties.
        A_0.WriteElementString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u26fb\u26ef\u26f9\u26fe\u26e0\u26ad\u26e9\u26ec\u26bc\u26fe\u26f9\u26f8\u26c1\u26ee\u26ed\u26e3\u26f4\u26ec", 10), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u26e9\u26ce\u26f3\u26eb\u26e4\u26e6\u26c5\u26f9\u26f6\u26da\u26b1\u26fe\u26fa\u26c9\u26ee\u26e3\u26c3", 10), ((object)FormControlTypes.SelectionTypes.Single).ToString());
        A_0.WriteElementString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u26f8\u26e6\u26e4\u26b1\u26f2\u26e9\u26ef\u26f7\u26e2\u26f3\u26d4\u26fb\u26f9\u26fe\u26f1\u26fa\u26e8\u26c5\u26f7\u26e1\u26b5", 10), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u26f7\u26ee\u26f8\u26f7\u26f6\u26bf\u26fb\u26e2\u26e7\u26da\u26b1\u26fe\u26fa\u26c9\u26ee\u26e3\u26c3", 10), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u26f7\u26fa\u26ec\u26e6\u26f9\u26e2\u26f8\u26f8\u26a9\u26ef\u26f1\u26f4\u26e1\u26ef\u26f2\u26ef\u26fe", 10));
        A_0.WriteElementString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u26f7\u26fa\u26ec\u26e6\u26f9\u26e2\u26f8\u26f8\u26a9\u26ef\u26f1\u26f4\u26e1\u26ef\u26f2\u26ef\u26fe", 10), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u26c5\u26f2\u26e6\u26b2\u26e7\u26fb\u26fa\u26fb\u26dc\u26e3\u26e0\u26bb\u26e7\u26f2\u26f6\u26da\u26b1\u26fe\u26fa\u26c9\u26ee\u26e3\u26c3", 10), ((object)FormControlTypes.DropStyles.Combo).ToString());
        // DropDownLines is written as its integer ToString() text, so 8 becomes "8".
        A_0.WriteElementString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u26c5\u26f9\u26ed\u26fa\u26f1\u26c3\u26e7\u26ea\u26ee\u26fb\u26f1\u26e3\u26f9\u26f0\u26fb\u26ed\u26f8\u26f9\u26e0\u26ec\u26e6\u26da\u26e7\u26e9\u26c0", 10), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u26f8\u26f7\u26c5\u26e5\u26bc\u26e8\u26f8\u26e4\u26c8\u26fe\u26d6\u26e2\u26f2", 10), A_1.DropDownLines.ToString());
        // Closes the client-data element; WriteShape relies on this so that its own
        // WriteEndElement closes the outer element and not this one.
        A_0.WriteEndElement();
    }
}
internal partial class AxisScaleOptions {
    /// <summary>
    /// Copies each setting only when it has a value, in the order log scale, reversed, maximum,
    /// minimum, and leaves the axis's existing value in place for every null field. With MaxValue
    /// 100 and all else null, only axis.MaxValue changes, to 100.0. Calling it twice with the same
    /// options gives the same result as calling it once.
    /// </summary>
    public void ApplyTo(ChartAxisRecord axis) {
        if (this.IsLogScale != null) {
            axis.IsLogScale = this.IsLogScale.Value;
        }
        if (this.IsReversed != null) {
            axis.IsReversed = this.IsReversed.Value;
        }
        if (this.MaxValue != null) {
            axis.MaxValue = (double)this.MaxValue.Value;
        }
        if (this.MinValue != null) {
            axis.MinValue = (double)this.MinValue.Value;
        }
    }

    /// <summary>
    /// A null field means "keep the axis as it is". This differs from false, which ApplyTo does
    /// write to the axis.
    /// </summary>
    public System.Nullable<bool> IsLogScale = null;

    /// <summary>
    /// Null leaves the axis maximum untouched, and any set value replaces it as is.
    /// </summary>
    public System.Nullable<double> MaxValue = null;

    /// <summary>
    /// Null leaves the axis minimum untouched. ApplyTo does not compare it with MaxValue.
    /// </summary>
    public System.Nullable<double> MinValue = null;

    /// <summary>
    /// Null keeps the axis direction unchanged, while false is written and turns reversal off.
    /// </summary>
    public System.Nullable<bool> IsReversed = null;
}
