/*
 * Parses a check box shape from XML. ParseShapeType skips the shape's element, creates a check box
 * through the collection's application implementation and initializes it with FillContent(true).
 * ReadTxbxContent is then called for one child element of the text box content at a time, setting
 * the check state from an integer, from a formula linked to a cell, or to false, and skipping
 * anything else. FinalizeShape registers the shape and adds it to its worksheet's check box list.
 */
using System;
using System.Xml;

using MellaRio;
using LanvoDex;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Floor.Ascii.Asc2bin;
using MellaRio.Core.Spreadsheet.ConditionalFormat;
using MellaRio.Core.Exporter.Pdf;
using MellaRio.Core.UIWrapper;
using MellaRio.Core.Spreadsheet.Extended;

internal class CheckBoxShapeParser : ShapeParserBase {
    public override XlsShape ParseShapeType(XmlReader reader, ShapeCollectionBase shapes) {
        CheckBoxShape checkBox;
        int key = 8;
        if (reader == null)
        {
            throw new ArgumentNullException("reader");
        }
        if (shapes == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("鄀碂ꬄꀆꘈ堊擌ළ畎凐ᖒ์", key));
        }
        // The whole element is consumed here, so none of its children are read by this method.
        reader.Skip();
        checkBox = shapes.AppImplementation.CreateCheckBoxShape(shapes as ShapeCollectionBase2);
        checkBox.FillContent(true);
        return checkBox;
    }

    protected override void ReadTxbxContent(XmlReader reader, TextBoxShapeBase shape) {
        CheckBoxShape checkBox;
        string localName;
        IWorksheet iworksheet;
        XlsWorkbook xlsWorkbook;
        string text;
        FormulaUtil formulaUtil;
        Ptg[] array;
        FormulaToken2 token;
        int key = 4;
        // Non-element nodes such as whitespace are skipped so the caller's read loop keeps
        // advancing.
        if (reader.NodeType != XmlNodeType.Element)
        {
            reader.Skip();
            return;
        }
        checkBox = (shape as CheckBoxShape);
        localName = reader.LocalName;
        if (localName == null)
        {
            reader.Skip();
            return;
        }
        if (localName == "Checked")
        {
            // The integer content is cast straight to CheckState, so content 1 becomes
            // (CheckState)1, and reading it also consumes the element.
            checkBox.FillContent((CheckState)reader.ReadElementContentAsInt());
            return;
        }
        if (localName == RecordTableEnumerator.b("쎨胪ᚬ玮뎰", key))
        {
            iworksheet = (checkBox.Worksheet as IWorksheet);
            xlsWorkbook = checkBox.ParentWorkbook;
            text = reader.ReadElementContentAsString();
            formulaUtil = xlsWorkbook.DataHolder.GetPtgCalculator().GetFormulaUtil();
            // The element text is parsed as a formula, and its first token is resolved against
            // this workbook and the check box's worksheet to a cell's boolean value.
            array = formulaUtil.ParseFormula(text);
            token = (array[0] as FormulaToken2);
            checkBox.FillContent(token.GetLinkedWorksheetCellBool(xlsWorkbook, iworksheet));
            return;
        }
        if (localName == RecordTableEnumerator.b("쎨胪ᚬ", key))
        {
            // This element's content is not read, so it is skipped after setting the state to
            // false.
            checkBox.FillContent(false);
            reader.Skip();
            return;
        }
        reader.Skip();
    }

    protected override void FinalizeShape(TextBoxShapeBase shape) {
        base.RegisterShape(shape);
        // Registration through the base runs before this cast, which throws InvalidCastException
        // if the shape's worksheet is not an XlsWorksheet.
        XlsWorksheet xlsWorksheet = (XlsWorksheet)shape.Worksheet;
        xlsWorksheet.TypedCheckBoxes.AddCheckBox(shape as ICheckBox);
    }
}
