/*
 * Builds drawing shapes from a sheet's object types and registers each new shape in the sheet's
 * matching typed collection. InitializeCollection creates the comments collection only when the
 * owning sheet is a Worksheet. CreateShape's comment branch adds to that collection, so
 * initialization has to run before any comment shape is created. Object types that CreateShape
 * does not handle produce no shape.
 */
using System;
using System.Collections.Generic;
using MellaRio;
using MellaRio.Collections;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records.ObjRecords;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;

internal class ShapeCollection : SheetCollectionBase
{
    // Methods
    internal ShapeCollection(ExceptionContext context, object parent) : base(context, parent)
    {
    }

    protected override void InitializeCollection()
    {
        base.InitializeCollection();
        if (base.m_sheet is Worksheet)
        {
            m_comments = new CommentsCollection((ExceptionContext) ReservedHandle, this);
        }
    }

    /// <summary>
    /// Returns null for buttons, polygons, the reserved type and any type not listed; items is used
    /// only for combo boxes and index only for option buttons.
    /// </summary>
    [CLSCompliant(false)]
    internal override XlsShape CreateShape(TObjType objType, ShapeAnchor anchor, ExcelParseOptions options, List<ComboBoxItem> items, int index)
    {
        XlsShape shape = null;
        XlsTextBoxShape textBox;
        CheckBoxShape checkBox;
        RadioButton button;
        XlsComboBoxShape comboBox;
        switch (objType)
        {
            case TObjType.otChart:
                shape = new Chart((ExceptionContext) ReservedHandle, this, anchor, options);
                break;

            case TObjType.otText:
                textBox = new XlsTextBoxShape((ExceptionContext) ReservedHandle, this, anchor, options);
                m_sheet.TypedTextBoxes.AddTextBox(textBox);
                shape = textBox;
                break;

            case TObjType.otButton:
            case TObjType.otPolygon:
            case TObjType.otReserved0:
                break;

            // Pictures are registered through the concrete XlsPicturesCollection, which the
            // sheet's Pictures property must hold for the cast to reach AddPicture.
            case TObjType.otPicture:
                shape = new ExcelPicture((ExceptionContext) ReservedHandle, this, anchor);
                (m_sheet.Pictures as XlsPicturesCollection).AddPicture(shape as IPictureShape);
                break;

            case TObjType.otCheckBox:
                checkBox = new CheckBoxShape((ExceptionContext) ReservedHandle, this, anchor, options);
                m_sheet.TypedCheckBoxes.AddCheckBox(checkBox);
                shape = checkBox;
                break;

            case TObjType.otOptionBtn:
                button = new RadioButton((ExceptionContext) ReservedHandle, this, anchor, options, index);
                m_sheet.TypedOptionButtons.AddRadioButton(button);
                shape = button;
                break;

            default:
                // Combo boxes and comments are matched here in the default branch rather than as
                // separate cases, but they are created and registered the same way as the listed
                // types.
                if (objType == TObjType.otComboBox)
                {
                    comboBox = new XlsComboBoxShape((ExceptionContext) ReservedHandle, this, anchor, options, items);
                    m_sheet.TypedComboBoxes.AddComboBox(comboBox);
                    shape = comboBox;
                }
                else if (objType == TObjType.otComment)
                {
                    // Comments are created through AppImplementation rather than a constructor and
                    // are then recorded in the comments collection.
                    shape = AppImplementation.CreateComment(this, anchor, options);
                    m_comments.AddComment((ICommentShape) shape);
                }
                break;
        }
        return shape;
    }
}
