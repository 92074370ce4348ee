/// <summary>
/// Builds a sheet's shape objects from parsed object records, choosing a class by object type. Each
/// new shape is also registered in the sheet's matching typed collection: text boxes, check boxes,
/// option buttons, combo boxes, pictures or comments. For worksheets, InitializeCollection creates
/// the comments collection wui that comment shapes are added to, so it comes before comment
/// creation. Most shapes are built on ReservedHandle with this collection as their parent.
/// </summary>
internal class ShapesCollection : SheetCollectionBase
{
    internal ShapesCollection(ObjectHandle handle, object parent) :
                base((RecordContainer)handle, parent)
    {
    }

    protected override void InitializeCollection()
    {
        // Only a MellaRio.Worksheet gets a CommentsCollection in wui; it shares ReservedHandle and
        // has this collection as its parent.
        base.InitializeCollection();
        if (m_sheet is MellaRio.Worksheet)
        {
            wui = new MellaRio.Collections.CommentsCollection((ObjectHandle)
                                            ReservedHandle,
                                            this);
        }
    }

    [System.CLSCompliant(false)]
    internal override MellaRio.Core.Spreadsheet.Shapes.XlsShape
    CreateShape(MellaRio.Core.Parser.Biff_Records.ObjRecords.TObjType objectType,
                ObjectRecord record, MellaRio.ExcelParseOptions options,
                System.Collections.Generic.List<ComboItem> comboItems, int index)
    {
        // Stays null for button, polygon and otReserved0 objects and for any type that no branch
        // matches, so callers can receive null.
        MellaRio.Core.Spreadsheet.Shapes.XlsShape shape = null;

        switch (objectType)
        {
            case MellaRio.Core.Parser.Biff_Records.ObjRecords.TObjType.otChart:
                shape = new
                            MellaRio.Chart((ObjectHandle)ReservedHandle, this, record, options);
                break;
            case MellaRio.Core.Parser.Biff_Records.ObjRecords.TObjType.otText:
                MellaRio.Core.Spreadsheet.Shapes.XlsTextBoxShape textBox =
                    new MellaRio.Core.Spreadsheet.Shapes.XlsTextBoxShape((RecordContainer)
                           ReservedHandle, this, record, options);
                // The text box is added to TypedTextBoxes before it is returned.
                m_sheet.TypedTextBoxes.AddTextBox(textBox);
                shape = textBox;
                break;
            case MellaRio.Core.Parser.Biff_Records.ObjRecords.TObjType.otButton:
            case MellaRio.Core.Parser.Biff_Records.ObjRecords.TObjType.otPolygon:
            case MellaRio.Core.Parser.Biff_Records.ObjRecords.TObjType.otReserved0:
                break;
            case MellaRio.Core.Parser.Biff_Records.ObjRecords.TObjType.otPicture:
                // The picture is handed to qm of Pictures cast to XlsPicturesCollection, typed as
                // IPictureShape.
                shape = new MellaRio.ExcelPicture((ObjectHandle)ReservedHandle, this, record);
                (m_sheet.Pictures as MellaRio.Core.Spreadsheet.Collections.XlsPicturesCollection).
                                                qm(shape as
                                                   MellaRio.Core.IPictureShape);
                break;
            case MellaRio.Core.Parser.Biff_Records.ObjRecords.TObjType.otCheckBox:
                CheckBoxShape checkBox = new CheckBoxShape((RecordContainer)
                                                ReservedHandle,
                                this, record, options);
                m_sheet.TypedCheckBoxes.AddCheckBox(checkBox);
                shape = checkBox;
                break;
            case MellaRio.Core.Parser.Biff_Records.ObjRecords.TObjType.otOptionBtn:
                // index is used only here, passed to the RadioButton constructor.
                MellaRio.RadioButton radioButton = new MellaRio.RadioButton((RecordContainer)
                                                ReservedHandle,
                                this, record, options, index);
                m_sheet.TypedOptionButtons.AddRadioButton(radioButton);
                shape = radioButton;
                break;
            default:
                // Combo boxes and comments are picked out by explicit checks in the default
                // branch; only combo boxes receive comboItems.
                if (objectType == MellaRio.Core.Parser.Biff_Records.ObjRecords.TObjType.otComboBox)
                {
                    MellaRio.Core.Spreadsheet.Shapes.XlsComboBoxShape comboBox = new
                                MellaRio.Core.Spreadsheet.Shapes.XlsComboBoxShape((RecordContainer)
                                                    ReservedHandle,
                                                    this, record, options, comboItems);
                    m_sheet.TypedComboBoxes.AddComboBox(comboBox);
                    shape = comboBox;
                }
                else if (objectType == MellaRio.Core.Parser.Biff_Records.ObjRecords.TObjType.otComment)
                {
                    // Comment shapes come from AppImplementation.tcc rather than a constructor,
                    // and are cast to ICommentShape before wui.sz registers them.
                    shape = MellaRio.AppImplementation.tcc(this, record, options);
                    wui.sz((MellaRio.Core.ICommentShape)shape);
                }
                break;
        }

        return shape;
    }
}
