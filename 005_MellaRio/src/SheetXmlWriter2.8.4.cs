/*
 * Serializes worksheet objects from the spreadsheet model as XML through an XmlTextWriter. It
 * covers condition entries built from two cells, value nodes, drawing items, an extension list, a
 * filter list, flag values and border styles. Each method that opens an element writes its
 * children with WriteSimpleElement or WriteAttributeElement, using text from ValueFormatter,
 * passes nested parts to other writer methods and closes its own element, so the output stays
 * balanced. Element names come from RecordTableEnumerator.b with a key local to each method.
 * Several methods read shared state from the workbook field and write a content element only when
 * AreEquivalent finds the object's value differs from the workbook default.
 */
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetXmlWriter2
{
    /// <summary>
    /// Writes one element from two cells in a fixed child order: first cell's id, the cell, the
    /// resolved value, content, second cell's id, kind, value text, the value element, then an
    /// optional minimum and maximum. isPercent scales the bounds, and forceValue blocks the second
    /// cell's txy override.
    /// </summary>
    private void WriteConditionElement(XmlTextWriter writer, CellData2 first, CellData2 second, bool isPercent, bool resolveFlag, bool forceValue)
    {
        int key = 8;
        string valueText;
        double minimum;
        double maximum;
        writer.WriteStartElement(RecordTableEnumerator.b("", key), null);
        // The id is the cell's GetHashCode formatted by ValueFormatter.anha, so the written
        // reference follows CellData2's hash implementation.
        WriteSimpleElement(writer, RecordTableEnumerator.b("", key), ValueFormatter.anha(first.GetHashCode()));
        this.WriteCellElement(writer, first, isPercent);
        // ResolveCellValue sees both cells, with its third argument fixed to true and resolveFlag
        // passed through unchanged.
        string resolved = this.ResolveCellValue(first, second, true, resolveFlag);
        WriteSimpleElement(writer, RecordTableEnumerator.b("", key), resolved);
        this.WriteCellContent(writer, first);
        WriteSimpleElement(writer, RecordTableEnumerator.b("", key), ValueFormatter.anha(second.GetHashCode()));
        // For a formula-typed second cell, txr() is written in place of the type value itself.
        if (second.txt() == CellValueType.Formula)
        {
            WriteSimpleElement(writer, RecordTableEnumerator.b("", key), ValueFormatter.anfl(second.txr()));
        }
        else
        {
            string kindText = ValueFormatter.anfl(second.txt());
            WriteSimpleElement(writer, RecordTableEnumerator.b("", key), kindText);
        }
        valueText = RecordTableEnumerator.b("", key);
        // The default text is replaced only when forceValue is false and the second cell's txy()
        // returns true.
        if (!forceValue && second.txy())
        {
            valueText = RecordTableEnumerator.b("", key);
        }
        WriteSimpleElement(writer, RecordTableEnumerator.b("", key), valueText);
        this.WriteValueElement(writer, first);
        // The minimum is written only when txe() is false, and the maximum only when txc() is
        // false, so either bound can be absent.
        if (!first.txe())
        {
            minimum = first.txi();
            if (isPercent)
            {
                // Percent bounds are divided by 100 before formatting, so a stored 25 is written
                // as 0.25.
                minimum *= 0.01;
            }
            WriteSimpleElement(writer, RecordTableEnumerator.b("", key), ValueFormatter.anfl(minimum));
        }
        if (!first.txc())
        {
            maximum = first.txk();
            if (isPercent)
            {
                maximum *= 0.01;
            }
            WriteSimpleElement(writer, RecordTableEnumerator.b("", key), ValueFormatter.anfl(maximum));
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Always emits the element, even when empty. tye() is written only when it is non-zero, and
    /// rich text only when txb() is non-null and tyg() is true.
    /// </summary>
    private void WriteValueElement(XmlTextWriter writer, CellData2 cell)
    {
        int key = 14;
        writer.WriteStartElement(RecordTableEnumerator.b("", key), null);
        if (cell.tye() != 0)
        {
            WriteSimpleElement(writer, RecordTableEnumerator.b("", key), ValueFormatter.anfl(cell.tye()));
        }
        if (cell.txb() != null && cell.tyg())
        {
            this.WriteRichTextPart(writer, cell.tyf());
        }
        writer.WriteEndElement();
    }

    private void WriteItemElement(XmlTextWriter writer, ElementWriter item)
    {
        int key = 1;
        writer.WriteStartElement(RecordTableEnumerator.b("", key), null);
        bool hasFlag = item.rkc();
        // hasBoth is true only when rjx() and rkc() are both true, while hasFlag depends on rkc()
        // alone.
        bool hasBoth = item.rjx() && item.rkc();
        this.WriteBoundsElement(writer, item, RecordTableEnumerator.b("", key), hasFlag, hasBoth, item.rix());
        if (item.aphv() != null)
        {
            this.WriteTextElement(writer, item);
        }
        this.WriteShapeOptions(writer, item.rkt());
        // The content element is written only when the item's rjs() differs from the workbook
        // default in ros().
        if (!AreEquivalent(workbook.ros().rjs(), item.rjs()))
        {
            this.WriteContentElement(writer, item.__n2c624232cdd221771294dfbb(), false, item.aphx(), null);
        }
        writer.WriteEndElement();
    }

    private void WriteTextElement(XmlTextWriter writer, ElementWriter item)
    {
        int key = 16;
        // Returns before opening anything when aphv() or apia() is null, so no empty text element
        // is produced.
        if (item.aphv() == null)
        {
            return;
        }
        if (item.apia() == null)
        {
            return;
        }
        writer.WriteStartElement(RecordTableEnumerator.b("", key), null);
        if (item.apia() == null)
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", key), null);
            this.WriteRotation(writer, item.aphw(), false, item.aphx());
            writer.WriteElementString(RecordTableEnumerator.b("", key), null);
            PartReference part = PartReference.aypt(item, contextOptions);
            WriteRichTextPart(writer, part);
            writer.WriteEndElement();
        }
        else
        {
            string style = item.aphz();
            // A null style is passed on as null rather than as an empty array.
            this.WriteValueList(writer, item.apia(), style == null ? null : new string[] { style });
        }
        writer.WriteEndElement();
    }

    private void WriteExtensionList(XmlTextWriter writer)
    {
        int key = 2;
        // Writes nothing unless workbook.rpe() is true. The row written comes from workbook.rnt().
        if (!workbook.rpe())
        {
            return;
        }
        BinaryWriter2 row = workbook.rnt();
        writer.WriteStartElement(RecordTableEnumerator.b("", key), null);
        string kindText = ValueFormatter.anfl(row.abbg());
        // For a Custom kind with an abax array longer than 16 bytes, byte 16 shifted right by one
        // picks the label. A byte of 6 gives case 3, and any byte of 10 or more falls to default.
        // The length check keeps index 16 in range.
        if (row.abbg() == ElementKind2.Custom && row.abax != null && row.abax.Length > 16)
        {
            switch (row.abax[16] >> 1)
            {
                case 0:
                    kindText = RecordTableEnumerator.b("", key);
                    break;
                case 1:
                    kindText = RecordTableEnumerator.b("", key);
                    break;
                case 2:
                    kindText = RecordTableEnumerator.b("", key);
                    break;
                case 3:
                    kindText = RecordTableEnumerator.b("", key);
                    break;
                case 4:
                    kindText = RecordTableEnumerator.b("", key);
                    break;
                default:
                    kindText = RecordTableEnumerator.b("", key);
                    break;
            }
        }
        WriteSimpleElement(writer, RecordTableEnumerator.b("", key), kindText);
        this.WriteRow(writer, row);
        bool hasFlag = row.rkc();
        bool hasBoth = row.rjx() && row.rkc();
        this.WriteBoundsElement(writer, row, RecordTableEnumerator.b("", key), hasFlag, hasBoth, row.rix());
        // Writes one of two fixed values, chosen by abbn(), and only when abbf is set.
        if (row.abbf)
        {
            if (row.abbn())
            {
                WriteSimpleElement(writer, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
            }
            else
            {
                WriteSimpleElement(writer, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
            }
        }
        this.WriteShapeOptions(writer, row.rkt());
        if (!AreEquivalent(workbook.ros().rjs(), row.rjs()))
        {
            // Unlike WriteItemElement, this call passes 0 for the fourth argument.
            this.WriteContentElement(writer, row.__n2c624232cdd221771294dfbb(), false, 0, null);
        }
        writer.WriteEndElement();
    }

    private void WriteFilterList(XmlTextWriter writer)
    {
        int key = 1;
        ConditionalFormat format = workbook.rpc();
        // Writes nothing when the workbook has no such object.
        if (format == null)
        {
            return;
        }
        writer.WriteStartElement(RecordTableEnumerator.b("", key), null);
        // Each of the four boolean checks adds its own child, so between zero and four flag
        // children appear.
        if (format.xvz())
        {
            WriteSimpleElement(writer, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
        }
        if (format.xwa())
        {
            WriteSimpleElement(writer, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
        }
        if (format.xwb())
        {
            WriteSimpleElement(writer, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
        }
        if (format.xwc())
        {
            WriteSimpleElement(writer, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
        }
        if (format.xwd() != null)
        {
            // The value node comes from xvv(), but it is written only when xwd() is not null.
            this.WriteValueNode(writer, format.xvv());
        }
        if (!AreEquivalent(workbook.ros().rjs(), format.xvs()))
        {
            this.WriteContentElement(writer, format.xvr(), false, 0, null);
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Opens no element of its own. It writes two or three sibling values into whatever element the
    /// caller has open.
    /// </summary>
    private void WriteFlagsElement(XmlTextWriter writer, BiffRecord record)
    {
        int key = 7;
        string firstValue;
        string secondValue;
        // aktq() chooses which workbook pair supplies the two ids: rox/rov when true, rot/rou
        // otherwise.
        if (record.aktq())
        {
            firstValue = ValueFormatter.anha(workbook.rox().GetHashCode());
            secondValue = ValueFormatter.anha(workbook.rov().GetHashCode());
        }
        else
        {
            firstValue = ValueFormatter.anha(workbook.rot().GetHashCode());
            secondValue = ValueFormatter.anha(workbook.rou().GetHashCode());
        }
        WriteSimpleElement(writer, RecordTableEnumerator.b("", key), firstValue);
        WriteSimpleElement(writer, RecordTableEnumerator.b("", key), secondValue);
        // A third id from roy() is added only when CellFilter.ammt accepts the record's aktm()
        // value.
        if (CellFilter.ammt(record.aktm()))
        {
            string extraValue = ValueFormatter.anha(workbook.roy().GetHashCode());
            WriteSimpleElement(writer, RecordTableEnumerator.b("", key), extraValue);
        }
    }

    private void WriteStyleElement(XmlTextWriter writer, CellBorderSet style)
    {
        int key = 18;
        writer.WriteStartElement(RecordTableEnumerator.b("", key), null);
        string value;
        // The first attribute value depends only on arge(). The next two attributes carry argb()
        // and arga() as formatted text.
        if (style.arge())
        {
            value = RecordTableEnumerator.b("", key);
        }
        else
        {
            value = RecordTableEnumerator.b("", key);
        }
        WriteAttributeElement(writer, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), value);
        value = ValueFormatter.anfl(style.argb());
        WriteAttributeElement(writer, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), value);
        value = ValueFormatter.anfl(style.arga());
        WriteAttributeElement(writer, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), value);
        // When arga() is zero, nested item elements are written for each non-null argc() and
        // argi(). When it is non-zero and not Auto, argd() is written. Auto writes neither.
        if (style.arga() != 0)
        {
            if (style.arga() != ValueKind3.Auto)
            {
                WriteAttributeElement(writer, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), ValueFormatter.anfl(style.argd()));
            }
        }
        else
        {
            if (style.argc() != null)
            {
                writer.WriteStartElement(RecordTableEnumerator.b("", key), null);
                this.WriteItem(writer, style.argc(), false, false);
                writer.WriteEndElement();
            }
            if (style.argi() != null)
            {
                writer.WriteStartElement(RecordTableEnumerator.b("", key), null);
                this.WriteItem(writer, style.argi(), false, false);
                writer.WriteEndElement();
            }
        }
        // This extra attribute is written only when argf() is false.
        if (!style.argf())
        {
            WriteAttributeElement(writer, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
        }
        // Shape options are written last, before the style element is closed.
        this.WriteShapeOptions(writer, style.argk());
        writer.WriteEndElement();
    }
}
