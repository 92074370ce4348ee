/*
 * Writes spreadsheet XML for combo box form controls. The shape-based overload opens a control
 * element, adds shape and relationship ids and a position style, then calls CreateComboBox to
 * write the nested objectPr block of combo settings. The type-based overload writes a fixed
 * control with hard-coded ids and an anchor, and never reads any shape. Each method closes every
 * element it opens, so the writer ends at the depth it started.
 */
using System;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal class ComboBoxShapeXmlWriter : ShapeWriter2
{
    public override void CreateControl(XmlWriter writer, XlsShape shape, WriteContext option, RelationsCollection Relations)
    {
        XlsComboBoxShape comboBox = shape as XlsComboBoxShape;
        // AutoFilter dropdowns return before anything is written, so no control element is emitted
        // for them.
        if (comboBox.ComboType == ExcelComboType.AutoFilter)
            return;

        writer.WriteStartElement(RecordEnumerator2007.control, RecordEnumerator2007.control);

        // The relationship id comes from the inner record's id through the RecordTypeName format,
        // prefixed with '#'. The shape id comes from ShapeId through spidFormat.
        string shapeID = '#' + string.Format(RecordEnumerator2007.RecordTypeName, shape.InnerSpRecord.GetId());
        String sSpid = string.Format(RecordEnumerator2007.spidFormat, shape.ShapeId);

        writer.WriteAttributeString(RecordEnumerator2007.shapeId, sSpid);
        writer.WriteAttributeString(RecordEnumerator2007.r_id, shapeID);

        // Each prefix constant is joined to the raw value's default text form. styleFormat then
        // combines the four pieces in the order left, top, width, height.
        string left = RecordEnumerator2007.leftFormat + shape.Left;
        string top = RecordEnumerator2007.topFormat + shape.Top;
        string width = RecordEnumerator2007.widthFormat + shape.Width;
        string height = RecordEnumerator2007.heightFormat + shape.Height;

        string inStyle = string.Format(RecordEnumerator2007.styleFormat, left, top, width, height);

        writer.WriteAttributeString(RecordEnumerator2007.style, inStyle);

        // The combo properties are written as a child of the still-open control element, so this
        // call must stay before WriteEndElement.
        CreateComboBox(writer, comboBox);

        writer.WriteEndElement();
    }


    /// <summary>
    /// The type argument is not read. The output is always the same control, with the anchor start
    /// written from the zero constants.
    /// </summary>
    public override void CreateControl(XmlWriter writer, Type type)
    {
        writer.WriteStartElement(RecordEnumerator2007.control, RecordEnumerator2007.control);

        //绑定控件的基本属性
        string bindCtrlAtt = string.Format(RecordEnumerator2007.spidFormat, 201);
        writer.WriteAttributeString(RecordEnumerator2007.shapeId, bindCtrlAtt);

        writer.WriteAttributeString(RecordEnumerator2007.r_id, RecordEnumerator2007.combo);

        // This is the same 201 used for the spid attribute above, so both attributes carry one
        // number and must be changed together.
        int optionId = 201;
        writer.WriteAttributeString(RecordEnumerator2007.id, RecordEnumerator2007.xNamespace, optionId.ToString());

        writer.WriteAttributeString(RecordEnumerator2007.name, RecordEnumerator2007.ComboBox);

        // This objectPr holds only the locked attribute and is closed before the anchor begins, so
        // the two are siblings.
        writer.WriteStartElement(RecordEnumerator2007.objectPr, RecordEnumerator2007.objectPr);
        writer.WriteAttributeString(RecordEnumerator2007.locked, RecordEnumerator2007.none);
        writer.WriteEndElement();

        writer.WriteStartElement(RecordEnumerator2007.anchor, RecordEnumerator2007.anchor);
        writer.WriteAttributeString(RecordEnumerator2007.moveWithCells, RecordEnumerator2007.l_);
        writer.WriteAttributeString(RecordEnumerator2007.col, RecordEnumerator2007.from, RecordEnumerator2007.zero);
        writer.WriteAttributeString(RecordEnumerator2007.co_ff, RecordEnumerator2007.zero);
        writer.WriteAttributeString(RecordEnumerator2007.row, RecordEnumerator2007.zero);
        writer.WriteAttributeString(RecordEnumerator2007.ro_ff, RecordEnumerator2007.from, RecordEnumerator2007.zero);
        writer.WriteEndElement();

        // The to element is written after the anchor has been closed, so it is a sibling of the
        // anchor rather than a child.
        writer.WriteStartElement(RecordEnumerator2007.to, RecordEnumerator2007.to);
        writer.WriteAttributeString(RecordEnumerator2007.col, RecordEnumerator2007.to, RecordEnumerator2007.one);
        writer.WriteAttributeString(RecordEnumerator2007.ro_ff, RecordEnumerator2007.four);
        writer.WriteEndElement();

        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes an objectPr with the drop object type and its child elements in a fixed sequence.
    /// Optional children are skipped when their source value is absent.
    /// </summary>
    private void CreateComboBox(XmlWriter writer, XlsComboBoxShape comboBox)
    {
        writer.WriteStartElement(RecordEnumerator2007.objectPr, RecordEnumerator2007.objectPr);
        writer.WriteAttributeString(RecordEnumerator2007.objectType, RecordEnumerator2007.drop);

        // Boolean.ToString yields "True" or "False", and the text written is the negation of the
        // shape's flag. For example, IsMoveWithCell true writes "False".
        writer.WriteElementString(RecordEnumerator2007.moveWithCells, RecordEnumerator2007.xNamespace, (!comboBox.IsMoveWithCell).ToString());
        writer.WriteElementString(RecordEnumerator2007.sizeWithCells, RecordEnumerator2007.xNamespace, (!comboBox.IsSizeWithCell).ToString());

        // The text returned by isLocked is written unchanged as the locked element's value.
        string controlState = isLocked(comboBox);
        writer.WriteElementString(RecordEnumerator2007._locked, RecordEnumerator2007.xNamespace, controlState);
        writer.WriteElementString(RecordEnumerator2007.defaultSize, RecordEnumerator2007.xNamespace, RecordEnumerator2007.defaultSizeValue);

        IXLSRange linkedcell = comboBox.LinkedCell;
        // The link element is written only when a linked cell is set.
        if (linkedcell != null)
            writer.WriteElementString(RecordEnumerator2007.fmla_link, RecordEnumerator2007.xNamespace, linkedcell.RangeAddress);

        // These six elements are always written with empty content.
        writer.WriteElementString(RecordEnumerator2007.print, RecordEnumerator2007.xNamespace, string.Empty);
        writer.WriteElementString(RecordEnumerator2007.disabled, RecordEnumerator2007.xNamespace, string.Empty);
        writer.WriteElementString(RecordEnumerator2007.recalc2, RecordEnumerator2007.xNamespace, string.Empty);
        writer.WriteElementString(RecordEnumerator2007.uiObject, RecordEnumerator2007.xNamespace, string.Empty);
        writer.WriteElementString(RecordEnumerator2007.autoFill, RecordEnumerator2007.xNamespace, string.Empty);
        writer.WriteElementString(RecordEnumerator2007.autoPict, RecordEnumerator2007.xNamespace, string.Empty);

        IXLSRange LFR = comboBox.ListFillRange;
        if (LFR != null)
        {
            // A named range is written with its local address, and any other range with its global
            // address.
            if (LFR is XlsName)
                writer.WriteElementString(RecordEnumerator2007.fmla_range, RecordEnumerator2007.xNamespace, LFR.RangeAddressLocal);
            else
                writer.WriteElementString(RecordEnumerator2007.fmla_range, RecordEnumerator2007.xNamespace, LFR.RangeGlobalAddress);
        }

        writer.WriteElementString(RecordEnumerator2007.sel, RecordEnumerator2007.xNamespace, comboBox.SelectedIndex.ToString());

        // autoLine is written only when 3D shading is off.
        if (!comboBox.Display3DShading)
            writer.WriteElementString(RecordEnumerator2007.autoLine, RecordEnumerator2007.xNamespace, string.Empty);

        // The selection type and drop style are fixed to Single and Combo, written as their enum
        // names. Only the drop line count comes from the shape.
        writer.WriteElementString(RecordEnumerator2007.select_Type, RecordEnumerator2007.xNamespace, ComboBoxEnums.SelectionTypes.Single.ToString());
        writer.WriteElementString(RecordEnumerator2007.listItem, RecordEnumerator2007.xNamespace, string.Empty);
        writer.WriteElementString(RecordEnumerator2007.dropStyle, RecordEnumerator2007.xNamespace, ComboBoxEnums.DropStyles.Combo.ToString());
        writer.WriteElementString(RecordEnumerator2007.dropLines, RecordEnumerator2007.xNamespace, comboBox.DropDownLines.ToString());

        // This closes objectPr only. The caller closes the enclosing control element.
        writer.WriteEndElement();
    }
}
