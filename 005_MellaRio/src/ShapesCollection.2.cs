/// <summary>
/// Builds the shape objects for a sheet from each object type and registers each one with the sheet
/// collection that tracks its kind. InitializeCollection runs the base setup first and creates a
/// CommentsCollection in wtr only when the sheet is a MellaRio.Worksheet. CreateShape makes comment
/// shapes through AppImplementation.tbl and adds them to wtr. It adds text boxes, check boxes,
/// option buttons and combo boxes to the sheet's matching typed collection, and pictures to
/// Pictures. Charts are created but not added to any collection, and buttons, polygons, otReserved0
/// and any other type yield null. Only option buttons use objID and only combo boxes use
/// drawingSheets.
/// </summary>
internal class ShapesCollection : ShapesCollectionBase
{
    internal ShapesCollection(SheetHandle handle, object parent) : base((SheetBase)handle, parent)
    {
    }
    protected override void InitializeCollection()
    {
        base.InitializeCollection();
        if ((this.m_sheet is MellaRio.Worksheet))
            this.wtr = new MellaRio.Collections.CommentsCollection(this.ReservedHandle, this);
    }
    [System.CLSCompliant(false)]
    internal override MellaRio.Core.Spreadsheet.Shapes.XlsShape CreateShape(MellaRio.Core.Parser.Biff_Records.ObjRecords.TObjType type, ShapeAnchor record, MellaRio.ExcelParseOptions options, System.Collections.Generic.List<ComboItem> drawingSheets, int objID)
    {
        MellaRio.Core.Spreadsheet.Shapes.XlsShape result = null;
        MellaRio.Core.Parser.Biff_Records.ObjRecords.TObjType obj = type;
        switch (obj)
        {
            case MellaRio.Core.Parser.Biff_Records.ObjRecords.TObjType.otComment:
                result = MellaRio.AppImplementation.tbl(this, record, options);
                this.wtr.to(result as MellaRio.Core.ICommentShape);
                break;
            default:
                switch (obj)
                {
                    case MellaRio.Core.Parser.Biff_Records.ObjRecords.TObjType.otChart:
                        result = new MellaRio.Chart(ReservedHandle, this, record, options);
                        break;
                    case MellaRio.Core.Parser.Biff_Records.ObjRecords.TObjType.otText:
                        MellaRio.Core.Spreadsheet.Shapes.XlsTextBoxShape textBox = new MellaRio.Core.Spreadsheet.Shapes.XlsTextBoxShape(ReservedHandle, this, record, options);
                        m_sheet.TypedTextBoxes.AddTextBox(textBox);
                        result = textBox;
                        break;
                    case MellaRio.Core.Parser.Biff_Records.ObjRecords.TObjType.otButton:
                    case MellaRio.Core.Parser.Biff_Records.ObjRecords.TObjType.otPolygon:
                    case MellaRio.Core.Parser.Biff_Records.ObjRecords.TObjType.otReserved0:
                        break;
                    case MellaRio.Core.Parser.Biff_Records.ObjRecords.TObjType.otCheckBox:
                        CheckBoxShape checkBox = new CheckBoxShape(ReservedHandle, this, record, options);
                        m_sheet.TypedCheckBoxes.AddCheckBox(checkBox);
                        result = checkBox;
                        break;
                    case MellaRio.Core.Parser.Biff_Records.ObjRecords.TObjType.otOptionBtn:
                        MellaRio.RadioButton radioButton = new MellaRio.RadioButton(ReservedHandle, this, record, options, objID);
                        m_sheet.TypedOptionButtons.AddRadioButton(radioButton);
                        result = radioButton;
                        break;
                    case MellaRio.Core.Parser.Biff_Records.ObjRecords.TObjType.otComboBox:
                        MellaRio.Core.Spreadsheet.Shapes.XlsComboBoxShape comboBox = new MellaRio.Core.Spreadsheet.Shapes.XlsComboBoxShape(ReservedHandle, this, record, options, drawingSheets);
                        m_sheet.TypedComboBoxes.AddComboBox(comboBox);
                        result = comboBox;
                        break;
                    default:
                        if (type == MellaRio.Core.Parser.Biff_Records.ObjRecords.TObjType.otPicture)
                        {
                            result = new MellaRio.ExcelPicture(ReservedHandle, this, record);
                            (m_sheet.Pictures as MellaRio.Core.Spreadsheet.Collections.XlsPicturesCollection).ra(result as MellaRio.Core.IPictureShape);
                        }
                        break;
                }
                break;
        }
        return result;
    }
}
