/*
 * Rebuilds sheet shapes from parsed object records. CreateShape picks a shape class from the
 * object type and builds it from the collection's host, the drawing container and the parse
 * options. It then registers most kinds in the matching typed list on m_sheet.
 * InitializeCollection creates the comments collection yio when the sheet is a Worksheet. Comment
 * shapes are added to yio, so a comments collection must exist before one is created. Charts and
 * unlisted types are returned without registration.
 */
using System;
using System.Collections.Generic;
using MellaRio;
using MellaRio.Collections;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records.ObjRecords;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;

internal class WorksheetShapeCollection : spr4600 {
    internal WorksheetShapeCollection(TokenContext context, object parent) : base((AppHost)context, parent) {
    }
    protected override void InitializeCollection()
    {
        base.InitializeCollection();
        if (m_sheet is MellaRio.Worksheet)
            yio = new CommentsCollection((TokenContext)this.ReservedHandle, this);
    }
    /// <summary>
    /// recreate shape from Sheet
    /// </summary>
    [CLSCompliant(false)]
    internal override XlsShape CreateShape(TObjType objType, MsoSpContainerRecord container, ExcelParseOptions options, List<ObjSubRecord> subRecords, int index)
    {
        XlsShape shape = null;
        XlsTextBoxShape xTextBox;
        spr3740 cBox;
        MellaRio.RadioButton rBtn;
        XlsComboBoxShape cbBox;
        XlsLineShape lineShape;
        XlsPrstGeomShape prstShape;

        switch (objType)
        {
            case TObjType.otLine:
                lineShape = new XlsLineShape((AppHost)ReservedHandle, this, container, options);
                // Lines are tagged with PrstGeomShapeType.Line before being added to the sheet's
                // line list.
                lineShape.prstGomShapeType = PrstGeomShapeType.Line;
                m_sheet.TypedLines.AddLine(lineShape);
                shape = lineShape;
                break;
            // Rectangles and text objects both become text-box shapes.
            case TObjType.otRectangle:
            case TObjType.otText:
                xTextBox = new XlsTextBoxShape((AppHost)ReservedHandle, this, container, options);
                m_sheet.TypedTextBoxes.AddTextBox(xTextBox);
                shape = xTextBox;
                break;
            case TObjType.otCheckBox:
                cBox = new spr3740((AppHost)ReservedHandle, this, container, options);
                m_sheet.TypedCheckBoxes.AddCheckBox(cBox);
                shape = cBox;
                break;
            case TObjType.otOptionBtn:
                // Only option buttons receive the index argument, and only combo boxes below
                // receive subRecords.
                rBtn = new MellaRio.RadioButton((AppHost)ReservedHandle, this, container, options, index);
                m_sheet.TypedOptionButtons.AddRadioButton(rBtn);
                shape = rBtn;
                break;
            case TObjType.otComment:
                // Comment shapes come from AppImplementation.upj and are cast to ICommentShape
                // before being added to yio.
                shape = AppImplementation.upj(this, container, options);
                yio.td((ICommentShape)(object)shape);
                break;
            case TObjType.otComboBox:
                cbBox = new XlsComboBoxShape((AppHost)ReservedHandle, this, container, options, subRecords);
                m_sheet.TypedComboBoxes.AddComboBox(cbBox);
                shape = cbBox;
                break;
            case TObjType.otChart:
                // Charts are not added to any typed list on the sheet.
                shape = new MellaRio.Chart((TokenContext)ReservedHandle, this, container, options);
                break;
            case TObjType.otPicture:
                // Pictures are registered through qm after the sheet's Pictures collection is cast
                // to XlsPicturesCollection.
                shape = new ExcelPicture((TokenContext)ReservedHandle, this, container);
                (m_sheet.Pictures as XlsPicturesCollection).qm(shape as IPictureShape);
                break;
            // Any other object type becomes a preset-geometry shape that is not added to a typed
            // list.
            default:
                prstShape = new XlsPrstGeomShape((AppHost)ReservedHandle, this, container, options);
                shape = prstShape;
                break;
        }

        return shape;
    }
}
