/*
 * Builds the shapes of a sheet from stored object records and files each one in the sheet's
 * matching typed list. InitializeCollection runs the base setup first and, for a worksheet,
 * creates the comments collection in wvz. CreateShape picks a shape class by object type,
 * registers the new shape with the sheet or with the comments collection, and returns it.
 */
using System;
using System.Collections.Generic;
using MellaRio;
using MellaRio.Collections;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records.ObjRecords;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;

/// <summary>
/// Shapes of a sheet, created from stored drawing records.
/// </summary>
internal class SheetShapesCollection : spr4394
{
    internal SheetShapesCollection(RecordSource source, object parent)
        : base((RecordContainer)source, parent)
    {
    }

    protected override void InitializeCollection()
    {
        base.InitializeCollection();
        // Only worksheets get a comments collection here; for other sheets wvz is not set by this
        // method.
        if (m_sheet is Worksheet)
            wvz = new CommentsCollection((RecordSource)ReservedHandle, this);
    }

    [CLSCompliant(false)]
    internal override XlsShape CreateShape(TObjType objectType, spr3499 record, ExcelParseOptions options, List<spr6257> subRecords, int index)
    {
        XlsShape shape = null;
        switch (objectType)
        {
            case TObjType.otChart:
                shape = new Chart((RecordSource)ReservedHandle, this, record, options);
                break;
            case TObjType.otText:
                XlsTextBoxShape textBox = new XlsTextBoxShape((RecordContainer)ReservedHandle, this, record, options);
                // Text boxes, pictures and controls are added to the sheet's typed lists here as
                // well as being returned.
                m_sheet.TypedTextBoxes.AddTextBox((ITextBoxShape)textBox);
                shape = textBox;
                break;
            // Buttons, polygons and the reserved type get no shape and return null, as does any
            // type not listed.
            case TObjType.otButton:
            case TObjType.otPolygon:
            case TObjType.otReserved0:
                break;
            case TObjType.otPicture:
                shape = new ExcelPicture((RecordSource)ReservedHandle, this, record);
                (m_sheet.Pictures as XlsPicturesCollection).qp(shape as IPictureShape);
                break;
            case TObjType.otCheckBox:
                spr3571 checkBox = new spr3571((RecordContainer)ReservedHandle, this, record, options);
                m_sheet.TypedCheckBoxes.AddCheckBox((ICheckBox)checkBox);
                shape = checkBox;
                break;
            case TObjType.otOptionBtn:
                // Only option buttons receive the record's index, and only combo boxes receive the
                // sub-records.
                RadioButton radioButton = new RadioButton((RecordContainer)ReservedHandle, this, record, options, index);
                m_sheet.TypedOptionButtons.AddRadioButton(radioButton);
                shape = radioButton;
                break;
            case TObjType.otComboBox:
                XlsComboBoxShape comboBox = new XlsComboBoxShape((RecordContainer)ReservedHandle, this, record, options, subRecords);
                m_sheet.TypedComboBoxes.AddComboBox((IComboBoxShape)comboBox);
                shape = comboBox;
                break;
            case TObjType.otComment:
                // The comment case uses wvz, which this class creates only for worksheets.
                shape = AppImplementation.tdh(this, record, options);
                wvz.tc((ICommentShape)shape);
                break;
        }
        return shape;
    }
}
