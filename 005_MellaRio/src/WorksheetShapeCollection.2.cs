/*
 * Builds the concrete shape objects for a sheet from parsed drawing records. InitializeCollection
 * sets up the base collection first and then, only when the owning sheet is a MellaRio.Worksheet,
 * a comments collection. CreateShape switches on the object type, constructs the matching shape
 * from the SpContainerRecord and the parse options, registers most kinds with the sheet's
 * collection for that kind, and returns the shape. Types without a case return null.
 */
using System;

internal class WorksheetShapeCollection : ShapeContainer
{
  internal WorksheetShapeCollection(ExcelObjectFactory sheetInternal, object parent)
    : base(sheetInternal, parent)
  {
  }

  protected override void InitializeCollection()
  {
    
    base.InitializeCollection();

    if (m_sheet is MellaRio.Worksheet)
    {
      // On other kinds of sheet this assignment is skipped, yet the otComment branch of
      // CreateShape adds to this collection.
      commentsShapeInternal = new MellaRio.Collections.CommentsCollection(ReservedHandle, this);
    }
  }

  [System.CLSCompliant(false)]
  internal override MellaRio.Core.Spreadsheet.Shapes.XlsShape CreateShape(MellaRio.Core.Parser.Biff_Records.ObjRecords.TObjType type,
      SpContainerRecord spContaner, MellaRio.ExcelParseOptions options, System.Collections.Generic.List<ObjSubRecord> listLables, int keyWordLength)
  {
    MellaRio.Core.Spreadsheet.Shapes.XlsShape result = null;
    MellaRio.Core.Spreadsheet.Shapes.XlsTextBoxShape textBoxShape;
    CheckBoxShape checkBoxShape;
    MellaRio.RadioButton optionBtn;
    MellaRio.Core.Spreadsheet.Shapes.XlsComboBoxShape comboBoxShape;
    MellaRio.Core.Spreadsheet.Shapes.XlsLineShape lineShape;
    MellaRio.Core.Spreadsheet.Shapes.XlsPrstGeomShape prstGeomShape;

    // Text boxes, option buttons, lines, combo boxes, pictures and check boxes are also added to
    // the sheet's list for their type, so each one can be reached both from that list and from
    // this collection.
    switch (type)
    {
      // Rectangles and text objects both become text box shapes.
      case MellaRio.Core.Parser.Biff_Records.ObjRecords.TObjType.otRectangle:
      case MellaRio.Core.Parser.Biff_Records.ObjRecords.TObjType.otText:
        textBoxShape = new MellaRio.Core.Spreadsheet.Shapes.XlsTextBoxShape(ReservedHandle, this, spContaner, options);
        m_sheet.TypedTextBoxes.AddTextBox(textBoxShape);
        result = textBoxShape;
        break;

      case MellaRio.Core.Parser.Biff_Records.ObjRecords.TObjType.otOptionBtn:
        // Only option buttons receive keyWordLength.
        optionBtn = new MellaRio.RadioButton(ReservedHandle, this, spContaner, options, keyWordLength);
        m_sheet.TypedOptionButtons.AddRadioButton(optionBtn);
        result = optionBtn;
        break;

      case MellaRio.Core.Parser.Biff_Records.ObjRecords.TObjType.otLine:
        lineShape = new MellaRio.Core.Spreadsheet.Shapes.XlsLineShape(ReservedHandle, this, spContaner, options);
        // The preset geometry is set to Line before the shape is added to the sheet's lines.
        lineShape.prstGomShapeType = MellaRio.PrstGeomShapeType.Line;
        m_sheet.TypedLines.AddLine(lineShape);
        result = lineShape;
        break;

      case MellaRio.Core.Parser.Biff_Records.ObjRecords.TObjType.otComment:
        // The cast to ICommentShape requires the factory to return a comment shape, which is then
        // added to the collection made in InitializeCollection.
        result = AppImplementation.CreateCommentShape(this, spContaner, options);
        commentsShapeInternal.Add((MellaRio.Core.ICommentShape)result);
        break;

      case MellaRio.Core.Parser.Biff_Records.ObjRecords.TObjType.otComboBox:
        // Only combo boxes receive listLables.
        comboBoxShape = new MellaRio.Core.Spreadsheet.Shapes.XlsComboBoxShape(ReservedHandle, this, spContaner, options, listLables);
        m_sheet.TypedComboBoxes.AddComboBox(comboBoxShape);
        result = comboBoxShape;
        break;

      // Arcs, ovals, buttons, polygons and otReserved0 all become preset-geometry shapes and are
      // not added to any typed list.
      case MellaRio.Core.Parser.Biff_Records.ObjRecords.TObjType.otArc:
      case MellaRio.Core.Parser.Biff_Records.ObjRecords.TObjType.otOval:
      case MellaRio.Core.Parser.Biff_Records.ObjRecords.TObjType.otButton:
      case MellaRio.Core.Parser.Biff_Records.ObjRecords.TObjType.otPolygon:
      case MellaRio.Core.Parser.Biff_Records.ObjRecords.TObjType.otReserved0:
        prstGeomShape = new MellaRio.Core.Spreadsheet.Shapes.XlsPrstGeomShape(ReservedHandle, this, spContaner, options);
        result = prstGeomShape;
        break;

      case MellaRio.Core.Parser.Biff_Records.ObjRecords.TObjType.otChart:
        // Charts are created without being added to any typed list.
        result = new MellaRio.Chart(ReservedHandle, this, spContaner, options);
        break;

      case MellaRio.Core.Parser.Biff_Records.ObjRecords.TObjType.otPicture:
        // The picture constructor takes no parse options, and the picture is added through a cast
        // of the sheet's Pictures to XlsPicturesCollection.
        result = new MellaRio.ExcelPicture(ReservedHandle, this, spContaner);

        (m_sheet.Pictures as MellaRio.Core.Spreadsheet.Collections.XlsPicturesCollection).AddPicture(result as MellaRio.Core.IPictureShape);
        break;
      case MellaRio.Core.Parser.Biff_Records.ObjRecords.TObjType.otCheckBox:
        checkBoxShape = new CheckBoxShape(ReservedHandle, this, spContaner, options);
        m_sheet.TypedCheckBoxes.AddCheckBox(checkBoxShape);
        result = checkBoxShape;
        break;
    }

    // The result stays null for any object type without a case above.
    return result;
  }
}
