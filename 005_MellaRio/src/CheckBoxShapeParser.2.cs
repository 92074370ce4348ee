/*
 * Reads a check box shape from XML and wires it into its worksheet. ParseShapeType skips the
 * current element, gets a new CheckBoxShape from the collection's AppImplementation and calls
 * __n5feceb66ffc86f38d952786c(true) on it. The per-element override then handles child elements by
 * local name: it sets the check state, resolves a formula link, or calls the same method with
 * false. The final override runs base gtu and then adds the shape to the worksheet's
 * TypedCheckBoxes.
 */
using System;
using System.Xml;


using MellaRio.Core;
using MellaRio.Core.Converter;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.ConditionalFormatting;
using MellaRio.Core.Spreadsheet.Fonts;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.DataValidation;

internal class CheckBoxShapeParser : ShapeReaderBase
{
   public override XlsShape ParseShapeType(XmlReader reader, ShapeCollectionBase topLevelShapes)
   {
      if (reader == null)
         throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18));
      if (topLevelShapes == null)
         throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18));

      // The reader moves past the current element and all its children before the shape is built,
      // so no content of that element is read here.
      reader.Skip();
      CheckBoxShape cbox = topLevelShapes.AppImplementation.__n19581e27de7ced00ff1ce50b((object)topLevelShapes as ShapeCollectionBase2);
      cbox.__n5feceb66ffc86f38d952786c(true);

      return cbox;
   }

   protected override void __n5feceb66ffc86f38d952786c(XmlReader reader, TextBoxShapeBase shape)
   {
      // Text, whitespace and end-tag nodes are skipped, so only element nodes reach the name
      // checks below.
      if (reader.NodeType != XmlNodeType.Element)
      {
         reader.Skip();
         return;
      }

      CheckBoxShape cbox = shape as CheckBoxShape;
      string localName = reader.LocalName;

      if (localName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7))
      {
         // The element's integer content is cast straight to CheckState.
         cbox.jik((MellaRio.CheckState)reader.ReadElementContentAsInt());

         return;
      }
      else if (localName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7))
      {
         MellaRio.Core.IWorksheet xlsSheet = cbox.Worksheet as MellaRio.Core.IWorksheet;
         MellaRio.Core.Spreadsheet.XlsWorkbook workbook = cbox.ParentWorkbook;
         string links = reader.ReadElementContentAsString();

         MellaRio.Core.Spreadsheet.FormulaUtil appImpl = workbook.DataHolder.aisn().apnj();

         // The link string is parsed into formula tokens, and only the first token is used; it is
         // read as a FormulaPtgReference and resolved against this workbook and sheet.
         MellaRio.Core.Parser.Biff_Records.Formula.Ptg[] ptgs = appImpl.bauo(links);
         FormulaPtgReference ptgArea = ptgs[0] as FormulaPtgReference;

         cbox.__n5feceb66ffc86f38d952786c(ptgArea.__n5feceb66ffc86f38d952786c(workbook, xlsSheet));
         return;
      }
      else if (localName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7))
      {
         cbox.__n5feceb66ffc86f38d952786c(false);
         reader.Skip();
         return;
      }

      // Elements with any other name are skipped without changing the shape.
      reader.Skip();
   }


   public CheckBoxShapeParser()
   {
   }

   protected override void __n5feceb66ffc86f38d952786c(TextBoxShapeBase shape)
   {
      base.gtu(shape);

      // The cast requires the shape's worksheet to be an XlsWorksheet, and the shape itself must
      // be an ICheckBox to be added.
      MellaRio.Core.Spreadsheet.XlsWorksheet xlsSheet1 = (MellaRio.Core.Spreadsheet.XlsWorksheet)shape.Worksheet;
      xlsSheet1.TypedCheckBoxes.AddCheckBox(shape as MellaRio.Core.ICheckBox);
   }
}
