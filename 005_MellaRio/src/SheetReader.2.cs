/*
 * Reads a sheet-range model from XML with a forward-only XmlTextReader by walking elements and
 * their attributes. ReadRootElement takes the required id and sends "Value" children to
 * ReadWorksheetElement and "CustomPropertySetStorage" children to ReadFormulaBlock, which fills
 * the model's active selection. ReadFormulaBlock applies header attributes to that LineLayout,
 * then lets ReadRangeAttributes turn each "Data" child into operands repeated along a range.
 * ReadSheetElement turns one element's attributes into workbook sheet options. Each reader method
 * is meant to leave the reader past the element it handled, so the caller's loop can continue with
 * the next sibling.
 */
using System;
using System.Globalization;
using System.Xml;

internal partial class SheetReader
{
    private void ReadSheetElement(XmlTextReader reader)
    {
        SheetOptions2 options = default(SheetOptions2);
        // An element with no attributes is skipped before the defaults are applied or any options
        // object is created.
        if (!reader.HasAttributes)
        {
            reader.Skip();
            return;
        }
        this.ApplyDefaultFlags();
        options = this.workbook.CreateSheetOptions();
        while (reader.MoveToNextAttribute())
        {
            // Attributes with a namespace, such as xmlns declarations, are ignored; only
            // unqualified names are matched.
            if (reader.NamespaceURI != "")
            {
                continue;
            }
            if (reader.LocalName == "protection")
            {
                // Protection is hexadecimal and must fit a ushort, so "1A" gives 26, while a value
                // above FFFF or with non-hex characters throws instead of being clamped.
                options.SetProtection(ushort.Parse(reader.Value, NumberStyles.HexNumber, CultureInfo.InvariantCulture));
            }
            else if (reader.LocalName == "alternateText")
            {
                // The flag attributes from here to option4 all store the negation of the parsed
                // value, so a value that parses as true clears the option.
                options.SetAlternateText(!CodeTranslator.ParseBool(reader.Value));
            }
            else if (reader.LocalName == "conditionalText")
            {
                options.SetConditionalText(!CodeTranslator.ParseBool(reader.Value));
            }
            else if (reader.LocalName == "option1")
            {
                options.SetOption1(!CodeTranslator.ParseBool(reader.Value));
            }
            else if (reader.LocalName == "fill")
            {
                options.SetFill(!CodeTranslator.ParseBool(reader.Value));
            }
            else if (reader.LocalName == "textRotation")
            {
                options.SetTextRotation(!CodeTranslator.ParseBool(reader.Value));
            }
            else if (reader.LocalName == "quotePrefix")
            {
                options.SetQuotePrefix(!CodeTranslator.ParseBool(reader.Value));
            }
            else if (reader.LocalName == "wrapText")
            {
                options.SetWrapText(!CodeTranslator.ParseBool(reader.Value));
            }
            else if (reader.LocalName == "indent")
            {
                options.SetIndent(!CodeTranslator.ParseBool(reader.Value));
            }
            else if (reader.LocalName == "option2")
            {
                options.SetOption2(!CodeTranslator.ParseBool(reader.Value));
            }
            else if (reader.LocalName == "option3")
            {
                options.SetOption3(!CodeTranslator.ParseBool(reader.Value));
            }
            else if (reader.LocalName == "alignment")
            {
                options.SetAlignment(!CodeTranslator.ParseBool(reader.Value));
            }
            else if (reader.LocalName == "pivotButton")
            {
                options.SetPivotButton(!CodeTranslator.ParseBool(reader.Value));
            }
            else if (reader.LocalName == "shrinkToFit")
            {
                options.SetShrinkToFit(!CodeTranslator.ParseBool(reader.Value));
            }
            else if (reader.LocalName == "hyperlink")
            {
                options.SetHyperlink(!CodeTranslator.ParseBool(reader.Value));
            }
            else if (reader.LocalName == "pivotArea")
            {
                options.SetPivotArea(!CodeTranslator.ParseBool(reader.Value));
            }
            else if (reader.LocalName == "option4")
            {
                options.SetOption4(!CodeTranslator.ParseBool(reader.Value));
            }
            else if (reader.LocalName == "locked")
            {
                options.Details().Locked = reader.Value;
            }
            else if (reader.LocalName == "dxf")
            {
                // Both dxf and xf carry base64 bytes, and text that is not valid base64 throws a
                // FormatException.
                options.Details().DxfData = Convert.FromBase64String(reader.Value);
            }
            else if (reader.LocalName == "xf")
            {
                options.Details().XfData = Convert.FromBase64String(reader.Value);
            }
            else if (reader.LocalName == "cellStyleXfs")
            {
                options.Details().CellStyleXfs = CodeTranslator.ParseInt(reader.Value);
            }
        }
        // Returning from the attribute to the element node lets Skip consume the whole element,
        // children included.
        reader.MoveToElement();
        reader.Skip();
    }

    internal static void ReadFormulaBlock(XmlTextReader reader, LineLayout layout)
    {
        ReadHeaderAttributes(reader, layout);
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        // Moves onto the first child node so the loop can walk the children up to the block's end
        // tag.
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            // MoveToContent steps over whitespace, comments and processing instructions, and any
            // other non-element content left is skipped so the loop always makes progress.
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }
            if (reader.LocalName == "Data")
            {
                ReadRangeAttributes(reader, layout);
            }
            else
            {
                reader.Skip();
            }
        }
        // Consumes the block's closing tag, leaving the reader on the node after the block for the
        // caller.
        reader.ReadEndElement();
    }

    private static void ReadRangeAttributes(XmlTextReader reader, LineLayout layout)
    {
        ParsedOperand operand = null;
        string range = null;
        string kind = null;
        CellBounds bounds = default(CellBounds);
        int index = 0;
        int last = 0;
        if (!reader.HasAttributes)
        {
            reader.Skip();
            return;
        }
        // The operand is bound to the layout but only becomes part of it when appended after all
        // attributes are read.
        operand = new ParsedOperand(layout);
        range = null;
        while (reader.MoveToNextAttribute())
        {
            if (reader.LocalName == "String")
            {
                operand.Text(reader.Value);
            }
            else if (reader.LocalName == "true")
            {
                operand.Scope(CodeTranslator.ParseBool(reader.Value) ? FormatFlag.Applied : FormatFlag.None);
            }
            else if (reader.LocalName == "OfficeArtRecord")
            {
                // The operand gets a new CellStyle2 assigned from the workbook style at this index
                // rather than the stored style object itself.
                int styleIndex = CodeTranslator.ParseInt(reader.Value);
                CellStyle2 style = new CellStyle2(layout.root.GetBook());
                style.Assign(layout.root.GetBook().GetStyles().GetByIndex(styleIndex));
                operand.SetFormula(style);
            }
            else if (reader.LocalName == "Reference")
            {
                // Reference and int each set one half of the range while passing back the
                // operand's current other half, so either order of the two attributes keeps both
                // values.
                operand.AssignRange(operand.Table(), CodeTranslator.ParseInt(reader.Value));
            }
            else if (reader.LocalName == "int")
            {
                operand.AssignRange(CodeTranslator.ParseFunctionKind(reader.Value), operand.Index());
            }
            else if (reader.LocalName == "Array")
            {
                range = reader.Value;
            }
            else if (reader.LocalName == "dict")
            {
                kind = reader.Value;
                // A dict value other than these four names leaves the operand's kind as it was.
                if (kind == "Integer")
                {
                    operand.Kind(RunKind.Integer);
                }
                else if (kind == "null")
                {
                    operand.Kind(RunKind.Null);
                }
                else if (kind == "Binary")
                {
                    operand.Kind(RunKind.Binary);
                }
                else if (kind == "RootRecord")
                {
                    operand.Kind(RunKind.Root);
                }
            }
        }
        // Without an Array attribute nothing is appended, and the parsed operand is dropped.
        if (range == null)
        {
            reader.MoveToElement();
            reader.Skip();
            return;
        }
        // The first operand is appended before it is positioned, and each copy is appended in
        // increasing position order after it.
        layout.Append(operand);
        bounds = CodeTranslator.ParseBounds(range);
        // A wrapped context spreads the operand across columns, otherwise across rows; for rows
        // with Top 3 and Bottom 5 the original sits at 3 and copies go to 4 and 5, giving three
        // operands.
        if (operand.Context().IsWrapped())
        {
            index = bounds.Left;
            last = bounds.Right;
        }
        else
        {
            index = bounds.Top;
            last = bounds.Bottom;
        }
        operand.Position(index);
        // When the end is not greater than the start, only the original operand exists and no
        // copies are made.
        while (index < last)
        {
            index++;
            ParsedOperand copy = new ParsedOperand(layout);
            // Each copy takes all the original's settings and changes only its position.
            copy.CopyFrom(operand);
            copy.Position(index);
            layout.Append(copy);
        }
        reader.MoveToElement();
        reader.Skip();
    }

    private static void ReadHeaderAttributes(XmlTextReader reader, LineLayout layout)
    {
        if (!reader.HasAttributes)
        {
            reader.Skip();
            return;
        }
        while (reader.MoveToNextAttribute())
        {
            if (reader.LocalName == "Modified")
            {
                // Header attributes map onto layout settings: Modified sets sealed, Created sets
                // wrapped, LastModifiedBy is parsed as the range bounds and Application becomes
                // the label.
                layout.IsSealed(CodeTranslator.ParseBool(reader.Value));
            }
            else if (reader.LocalName == "Created")
            {
                layout.IsWrapped(CodeTranslator.ParseBool(reader.Value));
            }
            else if (reader.LocalName == "LastModifiedBy")
            {
                layout.SetRange(CodeTranslator.ParseBounds(reader.Value));
            }
            else if (reader.LocalName == "Application")
            {
                layout.Label = reader.Value;
            }
        }
        // Returns to the element so the caller can test IsEmptyElement and read its children.
        reader.MoveToElement();
    }

    internal static void ReadRootElement(XmlTextReader reader, SheetRangeModel model)
    {
        // GetAttribute returns null when the id is absent, and a missing id stops the read with a
        // FormulaException.
        string id = reader.GetAttribute("id", "");
        if (id == null)
        {
            throw new FormulaException(ErrorCode3._docx_end_tag_unexpected, "id");
        }
        model.SetId(id);
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }
            if (reader.LocalName == "Value")
            {
                ReadWorksheetElement(reader, model);
            }
            else if (reader.LocalName == "CustomPropertySetStorage")
            {
                // Each block writes into whatever selection is active on the model when the block
                // is reached.
                ReadFormulaBlock(reader, model.ActiveSelection());
            }
            else
            {
                reader.Skip();
            }
        }
        // Consumes the root's end tag once every child has been handled or skipped.
        reader.ReadEndElement();
    }
}
