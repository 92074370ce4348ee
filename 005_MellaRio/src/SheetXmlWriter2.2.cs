/*
 * Serializes one sheet block's content as XML by walking the workbook context's style items and
 * handing each one to a writer chosen by its token kind. WriteSheetContent drives the pass: it
 * resets the current block's written-state on first write, writes a positioned shape, dispatches
 * every item, then uses the flags gathered from all items to write paired format states. Each
 * per-kind writer follows the same pattern: open an element, write attributes, emit the cells
 * whose owner is that item, write protection flags, close. All element and attribute names come
 * from RecordTableEnumerator.b with the method's local key, and all state is read through
 * workbookContext.
 */
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetXmlWriter2
{
    private void WriteSheetContent(XmlTextWriter writer)
    {
        // Key passed to RecordTableEnumerator.b for every element and attribute name written by
        // this method.
        int stringKey = 19;
        writer.WriteStartElement(RecordTableEnumerator.b("", stringKey));

        // On a block's first write, the context and every per-part written marker are cleared, so
        // the complete check below cannot see markers left from an earlier pass.
        if (workbookContext.CurrentBlock().IsFirstWrite())
        {
            workbookContext.ResetState(false, false);
            workbookContext.CurrentBlock().SetHeaderWritten(false);
            workbookContext.CurrentBlock().SetRowsWritten(false);
            workbookContext.CurrentBlock().SetColumnsWritten(false);
            workbookContext.CurrentBlock().SetMergesWritten(false);
            workbookContext.CurrentBlock().SetShapesWritten(false);
        }

        // The shape counts as complete only if the option flags do not have both bits 8 and 16 set
        // and the header, rows and columns are already written. Options 24 give false at once;
        // options 8 go on to the three checks.
        bool complete = (workbookContext.GetOptionFlags() & 24) != 24
            && workbookContext.CurrentBlock().IsHeaderWritten()
            && workbookContext.CurrentBlock().IsRowsWritten()
            && workbookContext.CurrentBlock().IsColumnsWritten();

        this.WritePositionedShape(writer, (BlockContext)workbookContext.CurrentBlock(), RecordTableEnumerator.b("", stringKey), false, complete, workbookContext.CurrentBlock().IsShapesWritten());

        // Accumulates properties over all items; it is only read after the loop, so the format
        // output reflects every item.
        CellStyleFlags flags = new CellStyleFlags();
        StyleCollection items = workbookContext.GetStyles();
        for (int index = 0; index < items.Count; index++)
        {
            CellData item = items.ItemAt(index);
            TokenKind5 kind = item.GetKind();

            // Branches are tested in order and the first match wins, so a kind matching several
            // predicates goes only to the earliest writer. A kind matching none writes nothing but
            // still feeds the flags below.
            if (ShapeCollection2.IsFreeKind(kind) || ShapeCollection2.IsCommentKind(kind))
            {
                this.WriteDefinedNameOperand(writer, item);
            }
            else if (ShapeCollection2.IsLabelKind(kind))
            {
                WriteArrayOperand(writer, item);
            }
            else if (kind == TokenKind5.UnaryPlus || kind == TokenKind5.Percent || kind == TokenKind5.UnaryMinus || kind == TokenKind5.Parentheses)
            {
                WriteUnaryOperator(writer, item);
            }
            else if (kind == TokenKind5.AreaReference || kind == TokenKind5.Reference)
            {
                WriteReferenceOperand(writer, item);
            }
            else if (ShapeCollection2.IsBorderKind(kind))
            {
                WriteExtendedCell(writer, item);
            }
            else if (ShapeCollection2.IsTableKind(kind))
            {
                WriteStringValue(writer, item);
            }
            else if (ShapeCollection2.IsTitleKind(kind))
            {
                WriteIntegerOperand(writer, item);
            }
            else if (CodeTranslator.IsSeparatorOperator(kind))
            {
                WriteStringRuns(writer, item);
            }
            else if (ShapeCollection2.IsHiddenKind(kind))
            {
                WriteDataValidation(writer, item);
            }
            else if (ShapeCollection2.IsLockedKind(kind))
            {
                WriteShapeAnchors(writer, item);
            }
            else if (ShapeCollection2.IsLineKind(kind))
            {
                WriteFormulaArgs(writer, item);
            }

            // Runs for every item, whichever branch was taken.
            flags.ReadFlags(item);
        }

        // The font and fill format output and the root are all written only when some item set the
        // locked flag.
        if (flags.IsLocked)
        {
            // Writes the current and base font formats twice with their order swapped, both times
            // passing true as the last argument.
            if (flags.IsProtectionSet)
            {
                this.WriteFormatState(writer, workbookContext.GetFontFormat(), workbookContext.GetBaseFontFormat(), flags.IsNumberFormatSet, flags.IsFontSet, true);
                this.WriteFormatState(writer, workbookContext.GetBaseFontFormat(), workbookContext.GetFontFormat(), flags.IsNumberFormatSet, flags.IsFontSet, true);
            }
            else if (flags.IsStyleSet)
            {
                // When protection is not set but style is, the first half of the pair goes through
                // WriteCell and the swapped call passes false.
                this.WriteCell(writer, workbookContext.GetFontFormat(), workbookContext.GetBaseFontFormat(), flags.IsNumberFormatSet, flags.IsFontSet);
                this.WriteFormatState(writer, workbookContext.GetBaseFontFormat(), workbookContext.GetFontFormat(), flags.IsNumberFormatSet, flags.IsFontSet, false);
            }

            // The fill pair mirrors the font pair, but uses the hidden and fill flags and is
            // chosen by the alignment flag.
            if (flags.IsBorderSet)
            {
                if (flags.IsAlignmentSet)
                {
                    this.WriteFormatState(writer, workbookContext.GetFillFormat(), workbookContext.GetBaseFillFormat(), flags.IsHidden, flags.IsFillSet, true);
                    this.WriteFormatState(writer, workbookContext.GetBaseFillFormat(), workbookContext.GetFillFormat(), flags.IsHidden, flags.IsFillSet, true);
                }
                else
                {
                    this.WriteCell(writer, workbookContext.GetFillFormat(), workbookContext.GetBaseFillFormat(), flags.IsHidden, flags.IsFillSet);
                    this.WriteFormatState(writer, workbookContext.GetBaseFillFormat(), workbookContext.GetFillFormat(), flags.IsHidden, flags.IsFillSet, false);
                }
            }

            if (flags.HasFormula)
            {
                WriteRoot(writer);
            }
        }

        if (workbookContext.HasSheetInfo())
        {
            this.WriteSheetInfo(writer);
        }

        // Options come from the current block and are written last, just before the element
        // closes.
        this.WriteOptions(writer, workbookContext.CurrentBlock().GetOptions());
        writer.WriteEndElement();
    }

    private void WriteShapeAnchors(XmlTextWriter writer, CellData data)
    {
        // Key used for every name this writer produces.
        int stringKey = 16;
        writer.WriteStartElement(RecordTableEnumerator.b("", stringKey));

        // Scans the whole cell collection for each item, so the full pass costs items times cells.
        // The index given to WriteNode is the cell's position in the whole collection, not among
        // its owner's cells.
        CellCollection cells = workbookContext.GetCells();
        for (int index = 0; index < cells.Count; index++)
        {
            CellRecord3 cell = cells.GetAt(index);
            // Casting both sides to object forces a reference comparison, so only cells owning
            // this exact instance match, even if == is overloaded.
            if ((object)cell.GetOwner() == (object)data)
            {
                this.WriteNode(writer, cell, index);
            }
        }

        // The value child is written only when the item reports one.
        if (data.HasValue())
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", stringKey));
            this.WriteCellValue(writer, data.GetValue());
            writer.WriteEndElement();
        }

        if (data.HasAnchors())
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", stringKey));
            // The code attribute is left out when the code is 150.
            if (data.GetCode() != 150)
            {
                WriteNamedAttribute(writer, RecordTableEnumerator.b("", stringKey), CodeTranslator.FormatCode(data.GetCode()));
            }

            StyleBundle bundle;
            // The start style is always written before the end style, each as its own child
            // holding the bundle's Shadow value.
            writer.WriteStartElement(RecordTableEnumerator.b("", stringKey));
            bundle = data.GetStartStyle();
            this.WriteCellValue(writer, bundle.Shadow());
            writer.WriteEndElement();
            writer.WriteStartElement(RecordTableEnumerator.b("", stringKey));
            bundle = data.GetEndStyle();
            this.WriteCellValue(writer, bundle.Shadow());
            writer.WriteEndElement();
            writer.WriteEndElement();
        }

        // Protection flags are written after all children, just before the element closes.
        this.WriteProtectionFlags(writer, data);
        writer.WriteEndElement();
    }

    private void WriteDataValidation(XmlTextWriter writer, CellData data)
    {
        int stringKey = 5;
        writer.WriteStartElement(RecordTableEnumerator.b("", stringKey));

        CellCollection cells = workbookContext.GetCells();
        for (int index = 0; index < cells.Count; index++)
        {
            CellRecord3 cell = cells.GetAt(index);
            if ((object)cell.GetOwner() == (object)data)
            {
                this.WriteNode(writer, cell, index);
            }
        }

        // The level attribute is left out when the level is 100.
        if (data.GetLevel() != 100)
        {
            WriteNamedAttribute(writer, RecordTableEnumerator.b("", stringKey), CodeTranslator.FormatCode(data.GetLevel()));
        }

        if (data.IsMarked())
        {
            WriteNamedAttribute(writer, RecordTableEnumerator.b("", stringKey), RecordTableEnumerator.b("", stringKey));
        }

        // Only vertical orientation adds an attribute; other orientations add nothing.
        if (data.GetOrientation() == OrientationKind.Vertical)
        {
            WriteNamedAttribute(writer, RecordTableEnumerator.b("", stringKey), RecordTableEnumerator.b("", stringKey));
        }

        this.WriteProtectionFlags(writer, data);
        writer.WriteEndElement();
    }

    private void WriteFormulaArgs(XmlTextWriter writer, CellData data)
    {
        int stringKey = 5;
        TokenKind5 kind = data.GetKind();

        // The element name depends on whether the kind is FunctionCall or VariableFunctionCall.
        if (kind == TokenKind5.FunctionCall || kind == TokenKind5.VariableFunctionCall)
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", stringKey));
        }
        else
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", stringKey));
        }

        // This attribute is written for MacroCall and VariableFunctionCall, so
        // VariableFunctionCall takes the first element branch and also gets the attribute.
        if (data.GetKind() == TokenKind5.MacroCall || data.GetKind() == TokenKind5.VariableFunctionCall)
        {
            WriteNamedAttribute(writer, RecordTableEnumerator.b("", stringKey), RecordTableEnumerator.b("", stringKey));
        }

        // Owned cells are written after the attributes, found by the same reference match as the
        // other writers.
        CellCollection cells = workbookContext.GetCells();
        for (int index = 0; index < cells.Count; index++)
        {
            CellRecord3 cell = cells.GetAt(index);
            if ((object)cell.GetOwner() == (object)data)
            {
                this.WriteNode(writer, cell, index);
            }
        }

        this.WriteProtectionFlags(writer, data);
        writer.WriteEndElement();
    }

    private void WriteStringValue(XmlTextWriter writer, CellData data)
    {
        int stringKey = 3;
        writer.WriteStartElement(RecordTableEnumerator.b("", stringKey));
        // The operator text for the item's kind is the first attribute.
        string operatorText = CodeTranslator.GetOperatorText(data.GetKind());
        WriteNamedAttribute(writer, RecordTableEnumerator.b("", stringKey), operatorText);

        string mode;
        // The mode attribute value depends on the item's relative flag.
        if (data.IsRelative())
        {
            mode = RecordTableEnumerator.b("", stringKey);
        }
        else
        {
            mode = RecordTableEnumerator.b("", stringKey);
        }
        WriteNamedAttribute(writer, RecordTableEnumerator.b("", stringKey), mode);

        CellCollection cells = workbookContext.GetCells();
        for (int index = 0; index < cells.Count; index++)
        {
            CellRecord3 cell = cells.GetAt(index);
            if ((object)cell.GetOwner() == (object)data)
            {
                this.WriteNode(writer, cell, index);
            }
        }

        this.WriteProtectionFlags(writer, data);
        writer.WriteEndElement();
    }

    private void WriteStringRuns(XmlTextWriter writer, CellData data)
    {
        int stringKey = 0;
        writer.WriteStartElement(RecordTableEnumerator.b("", stringKey));
        // Same layout as WriteStringValue, but the first attribute is the separator text for the
        // kind.
        string separatorText = CodeTranslator.GetSeparatorText(data.GetKind());
        WriteNamedAttribute(writer, RecordTableEnumerator.b("", stringKey), separatorText);

        string mode;
        // The mode attribute value depends on the item's relative flag.
        if (data.IsRelative())
        {
            mode = RecordTableEnumerator.b("", stringKey);
        }
        else
        {
            mode = RecordTableEnumerator.b("", stringKey);
        }
        WriteNamedAttribute(writer, RecordTableEnumerator.b("", stringKey), mode);

        CellCollection cells = workbookContext.GetCells();
        for (int index = 0; index < cells.Count; index++)
        {
            CellRecord3 cell = cells.GetAt(index);
            if ((object)cell.GetOwner() == (object)data)
            {
                this.WriteNode(writer, cell, index);
            }
        }

        this.WriteProtectionFlags(writer, data);
        writer.WriteEndElement();
    }

    private void WriteExtendedCell(XmlTextWriter writer, CellData data)
    {
        int stringKey = 11;
        // Computed once, because it picks the element name here and decides the code attribute
        // near the end.
        bool isAutoShape = ShapeCollection2.IsAutoShapeKind(data.GetKind());

        if (isAutoShape)
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", stringKey));
        }
        else
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", stringKey));
        }

        // The label text for the kind is the first attribute, followed by the relative mode.
        string label = CodeTranslator.GetLabel(data.GetKind());
        WriteNamedAttribute(writer, RecordTableEnumerator.b("", stringKey), label);

        string mode;
        if (data.IsRelative())
        {
            mode = RecordTableEnumerator.b("", stringKey);
        }
        else
        {
            mode = RecordTableEnumerator.b("", stringKey);
        }
        WriteNamedAttribute(writer, RecordTableEnumerator.b("", stringKey), mode);

        CellCollection cells = workbookContext.GetCells();
        for (int index = 0; index < cells.Count; index++)
        {
            CellRecord3 cell = cells.GetAt(index);
            if ((object)cell.GetOwner() == (object)data)
            {
                this.WriteNode(writer, cell, index);
            }
        }

        // The extension child comes after the owned cells and only when the item has one.
        if (data.HasExtension())
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", stringKey));
            this.WriteCellValue(writer, data.GetExtension());
            writer.WriteEndElement();
        }

        // The code comes from the workbook's default, not the item, and is written only for
        // auto-shape kinds and when it is not 150.
        if (isAutoShape && workbookContext.GetDefaultCode() != 150)
        {
            WriteNamedAttribute(writer, RecordTableEnumerator.b("", stringKey), CodeTranslator.FormatCode(workbookContext.GetDefaultCode()));
        }

        this.WriteProtectionFlags(writer, data);
        writer.WriteEndElement();
    }
}
