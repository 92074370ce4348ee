/*
 * Builds the typed shape object for each drawing object on a sheet and registers it with the
 * sheet's matching collection. InitializeCollection runs the base setup and then creates a comment
 * collection for worksheets. CreateShape picks a shape class by object type and constructs it with
 * ReservedHandle as record source and this collection as parent.
 */
using MellaRio;
using MellaRio.Collections;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records.ObjRecords;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;
using System;
using System.Collections.Generic;

internal class SheetShapeCollection : SheetShapeCollectionBase
{
  internal SheetShapeCollection(RecordSource source, object parent)
    : base((DataRecord) source, parent)
  {
  }

  /// <summary>
  /// Base initialization runs first; only Worksheet sheets get the CommentsCollection that
  /// CreateShape later fills with comment shapes.
  /// </summary>
  protected override void InitializeCollection()
  {
    base.InitializeCollection();
    if (m_sheet is Worksheet)
      m_commentCollection = new CommentsCollection((RecordSource) ReservedHandle, this);
  }

  /// <summary>
  /// comboItems is used only for combo boxes and optionIndex only for option buttons; an object
  /// type with no case returns null.
  /// </summary>
  [CLSCompliant(false)]
  internal override MellaRio.Core.Spreadsheet.Shapes.XlsShape CreateShape(
    TObjType objectType,
    ShapeAnchor anchor,
    ExcelParseOptions options,
    List<ComboItem> comboItems,
    int optionIndex)
  {
    MellaRio.Core.Spreadsheet.Shapes.XlsShape xlsShape = (MellaRio.Core.Spreadsheet.Shapes.XlsShape) null;
    switch (objectType)
    {
      case TObjType.otChart:
        // Charts are constructed but added to no sheet-level collection here.
        xlsShape = (MellaRio.Core.Spreadsheet.Shapes.XlsShape) new Chart((RecordSource) ReservedHandle, (object) this, anchor, options);
        break;
      case TObjType.otText:
        MellaRio.Core.Spreadsheet.Shapes.XlsTextBoxShape xlsTextBoxShape = new MellaRio.Core.Spreadsheet.Shapes.XlsTextBoxShape((DataRecord) (RecordSource) ReservedHandle, (object) this, anchor, options);
        // Text boxes, check boxes, option buttons and combo boxes also go into the sheet's typed
        // lists as soon as they are created.
        m_sheet.TypedTextBoxes.AddTextBox((MellaRio.Core.ITextBoxShape) xlsTextBoxShape);
        xlsShape = (MellaRio.Core.Spreadsheet.Shapes.XlsShape) xlsTextBoxShape;
        break;
      case TObjType.otPicture:
        // Pictures are registered through the sheet's Pictures property cast to
        // XlsPicturesCollection.
        xlsShape = (MellaRio.Core.Spreadsheet.Shapes.XlsShape) new ExcelPicture((RecordSource) ReservedHandle, (object) this, anchor);
        (m_sheet.Pictures as XlsPicturesCollection).AddPicture(xlsShape as MellaRio.Core.IPictureShape);
        break;
      case TObjType.otCheckBox:
        XlsCheckBoxShape checkBox = new XlsCheckBoxShape((DataRecord) (RecordSource) ReservedHandle, (object) this, anchor, options);
        m_sheet.TypedCheckBoxes.AddCheckBox((MellaRio.Core.ICheckBox) checkBox);
        xlsShape = (MellaRio.Core.Spreadsheet.Shapes.XlsShape) checkBox;
        break;
      case TObjType.otOptionBtn:
        RadioButton radioButton = new RadioButton((DataRecord) (RecordSource) ReservedHandle, (object) this, anchor, options, optionIndex);
        m_sheet.TypedOptionButtons.AddRadioButton(radioButton);
        xlsShape = (MellaRio.Core.Spreadsheet.Shapes.XlsShape) radioButton;
        break;
      case TObjType.otComboBox:
        MellaRio.Core.Spreadsheet.Shapes.XlsComboBoxShape xlsComboBoxShape = new MellaRio.Core.Spreadsheet.Shapes.XlsComboBoxShape((DataRecord) (RecordSource) ReservedHandle, (object) this, anchor, options, comboItems);
        m_sheet.TypedComboBoxes.AddComboBox((MellaRio.Core.IComboBoxShape) xlsComboBoxShape);
        xlsShape = (MellaRio.Core.Spreadsheet.Shapes.XlsShape) xlsComboBoxShape;
        break;
      case TObjType.otComment:
        // Comments come from AppImplementation.CreateComment rather than a constructor and are
        // added to the collection set up in InitializeCollection.
        xlsShape = AppImplementation.CreateComment((object) this, anchor, options);
        m_commentCollection.AddComment((MellaRio.Core.ICommentShape) xlsShape);
        break;
    }
    return xlsShape;
  }
}
