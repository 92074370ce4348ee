/*
 * Turns parsed drawing-object records into typed shape objects for a sheet. CreateShape picks the
 * shape class from the object type and registers most results in the sheet's per-type lists, such
 * as lines, text boxes and pictures. InitializeCollection creates the comments collection only for
 * worksheets, and CreateShape uses that collection when it meets comment records.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;

using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Parser.Biff_Records.ObjRecords;

internal class ShapeCollection : ShapeCollectionBase2
{

    internal ShapeCollection(AppHost application, object parent)
        : base(application, parent)
    {

    }

    /// <summary>
    /// The base initialization runs before the worksheet check, and for any other kind of sheet
    /// comments is left unassigned here.
    /// </summary>
    protected override void InitializeCollection()
    {
        base.InitializeCollection();
        if (m_sheet is Worksheet)
            comments = new MellaRio.Collections.CommentsCollection(this.ReservedHandle, this);
    }

    [CLSCompliant(false)]
    internal override XlsShape CreateShape(TObjType objType, ShapeAnchor obj, ExcelParseOptions options, List<ComboBoxItem> mergedRecords, int shapeIndex)
    {
        XlsShape shape = null;
        // Each case builds one shape from the same handle, parent and anchor; an object type with
        // no case leaves shape null.
        switch (objType)
        {
            case TObjType.otLine:
                {
                    XlsLineShape line = new XlsLineShape(this.ReservedHandle, this, obj, options);
                    // The line is given the Line preset geometry before it is added to the sheet's
                    // line list.
                    line.prstGomShapeType = PrstGeomShapeType.Line;
                    m_sheet.TypedLines.AddLine(line);
                    shape = line;
                }
                break;
            // Rectangles are built as text box shapes, the same class and list as otText.
            case TObjType.otRectangle:
                XlsTextBoxShape textBoxShape = new XlsTextBoxShape(this.ReservedHandle, this, obj, options);
                m_sheet.TypedTextBoxes.AddTextBox(textBoxShape);
                shape = textBoxShape;
                break;
            // These five types share the generic preset-geometry class and, like charts, are not
            // added to any typed list on the sheet.
            case TObjType.otOval:
            case TObjType.otArc:
            case TObjType.otButton:
            case TObjType.otPolygon:
            case TObjType.otReserved0:
                XlsPrstGeomShape prstGeomShape = new XlsPrstGeomShape(this.ReservedHandle, this, obj, options);
                shape = prstGeomShape;
                break;
            case TObjType.otText:
                XlsTextBoxShape xlsTextbox = new XlsTextBoxShape(this.ReservedHandle, this, obj, options);
                m_sheet.TypedTextBoxes.AddTextBox(xlsTextbox);
                shape = xlsTextbox;
                break;
            case TObjType.otChart:
                shape = new Chart(this.ReservedHandle, this, obj, options);
                break;
            case TObjType.otPicture:
                {
                    ExcelPicture pict = new ExcelPicture(this.ReservedHandle, this, obj);
                    (m_sheet.Pictures as MellaRio.Core.Spreadsheet.Collections.XlsPicturesCollection).AddPicture((MellaRio.Core.IPictureShape)pict);
                    shape = pict;
                }
                break;
            case TObjType.otComment:
                {
                    // Comment shapes come from the AppImplementation factory and are cast through
                    // object before being added to the comments collection.
                    shape = AppImplementation.CreateICommentShape(this, obj, options);
                    comments.AddBiffComment((MellaRio.Core.ICommentShape)(object)shape);
                }
                break;
            case TObjType.otCheckBox:
                ShapeTypeKey checkbox = new ShapeTypeKey(this.ReservedHandle, this, obj, options);
                m_sheet.TypedCheckBoxes.AddCheckBox(checkbox);
                shape = checkbox;
                break;

            case TObjType.otOptionBtn:
                // Option buttons are the only shapes that receive shapeIndex.
                RadioButton radioBtn = new RadioButton(this.ReservedHandle, this, obj, options, shapeIndex);
                m_sheet.TypedOptionButtons.AddRadioButton(radioBtn);
                shape = radioBtn;
                break;
            case TObjType.otComboBox:
                {
                    // Combo boxes are the only shapes that receive mergedRecords.
                    XlsComboBoxShape comboBox = new XlsComboBoxShape(this.ReservedHandle, this, obj, options, mergedRecords);
                    m_sheet.TypedComboBoxes.AddComboBox(comboBox);
                    shape = comboBox;
                }
                break;
        }
        return shape;
    }
}
