/*
 * Builds worksheet shapes from parsed drawing-object records and files each shape in the matching
 * typed collection of the owning sheet. InitializeCollection creates the comments collection that
 * CreateShape fills, so it has to run before any comment record becomes a shape. CreateShape picks
 * the shape class from the object type, registers the shape where that applies, and returns it to
 * the caller.
 */
using System;
using System.Collections.Generic;
using MellaRio;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Collections;
using MellaRio.Core.Parser.Biff_Records.ObjRecords;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core;

#region WorksheetDrawingObjects
internal class WorksheetDrawingObjects : DrawingObjectsBase
{
    #region Constructors
    /// <summary>
    /// Inits Object
    /// </summary>
    /// <param name="handle">The document handle</param>
    /// <param name="clientObject">The client object of DrawingObjects type</param>
    internal WorksheetDrawingObjects(BindingSource handle, object clientObject)
        : base((AppBase)handle, clientObject)
    { }
    #endregion

    /// <summary>
    /// Перегрузка InitializeCollection - создание контсруктора для создания коллекции коментариев
    /// </summary>
    protected override void InitializeCollection()
    {
        // Base initialization runs first; a comments collection is created only when the sheet is
        // a MellaRio.Worksheet, so for other sheet kinds m_comments is not set here.
        base.InitializeCollection();
        if (m_sheet is MellaRio.Worksheet)
            m_comments = new CommentsCollection((BindingSource)ReservedHandle, this);
    }

    /// <summary>
    /// Creates shape based on object's type
    /// </summary>
    /// <param name="oType">Object's type</param>
    /// <param name="record">Parent record for this shape</param>
    /// <param name="options">Options for excel file parsing</param>
    [CLSCompliant(false)]
    internal override XlsShape CreateShape(TObjType oType, ShapeObjRecord record,
        ExcelParseOptions options, List<ObjSubRecord> array, int drawingCount)
    {
        XlsShape retValue = null;

        // Rectangles and text objects both become text boxes, and several unrelated types share
        // the default geometry case.
        switch (oType)
        {
            case TObjType.otLine:
                {
                   XlsLineShape line = new XlsLineShape((AppBase)ReservedHandle, this, record, options);
                    // The line is tagged with the Line preset geometry before it is registered in
                    // the sheet's lines collection.
                    line.prstGomShapeType = PrstGeomShapeType.Line;
                    m_sheet.TypedLines.AddLine(line);
                    retValue = line;
                }
                break;

            case TObjType.otRectangle:
            case TObjType.otText:
                {
                    XlsTextBoxShape textbox = new XlsTextBoxShape((AppBase)ReservedHandle, this, record, options);
                    m_sheet.TypedTextBoxes.AddTextBox(textbox);
                    retValue = textbox; 
                }
                break;

            case TObjType.otCheckBox:
                {
                     CheckBoxShape cb = new CheckBoxShape((AppBase)ReservedHandle, this, record, options);
                     m_sheet.TypedCheckBoxes.AddCheckBox(cb);
                     retValue = cb;
                 }
                 break;

            case TObjType.otComment:
                {
                     // Comment shapes are created by AppImplementation and added to m_comments,
                     // which InitializeCollection creates only for worksheets.
                     retValue = AppImplementation.CreateCommentShape(this, record, options);
                     m_comments.AddComment((ICommentShape)retValue);                        
                }
                break;

            case TObjType.otOptionBtn:
                {
                    // Option buttons are the only shapes that receive drawingCount.
                    RadioButton rb = new RadioButton((AppBase)ReservedHandle, this, record, options, drawingCount);
                     m_sheet.TypedOptionButtons.AddRadioButton(rb);
                     retValue = rb;
                }
                break;

            case TObjType.otComboBox:
                {
                     // Combo boxes are the only shapes that receive the object's sub-record list.
                     XlsComboBoxShape combo =
                        new XlsComboBoxShape((AppBase)ReservedHandle, this, record, options, array);
                     m_sheet.TypedComboBoxes.AddComboBox(combo);
					retValue = combo;
                }
                break;

            case TObjType.otChart:
                {
                     // Charts are returned without being added to any sheet collection.
                     retValue = new Chart((BindingSource)ReservedHandle, this, record, options);
                }
                break;
            case TObjType.otPicture:
                {
                     // The picture is added to the sheet's Pictures after that collection is
                     // converted to XlsPicturesCollection with as.
                     retValue = new ExcelPicture((BindingSource)ReservedHandle, this, record);
                     (m_sheet.Pictures as MellaRio.Core.Spreadsheet.Collections.XlsPicturesCollection).Add(retValue as IPictureShape);
                }
                break;

            case TObjType.otOval:
            case TObjType.otArc:
            case TObjType.otButton:
            case TObjType.otPolygon:
            case TObjType.otReserved0:
            default:
                {
                     // Ovals, arcs, buttons, polygons, reserved types and any unlisted type become
                     // preset-geometry shapes, which are returned but not registered in any sheet
                     // collection.
                     XlsPrstGeomShape geom = new XlsPrstGeomShape((AppBase)ReservedHandle, this, record, options);
                     retValue = geom;
                }
                break;
        }

        return retValue;
    }
}
#endregion
