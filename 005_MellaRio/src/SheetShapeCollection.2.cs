/*
 * Builds the shape object for each drawing-object type read from a sheet and registers it with the
 * sheet's matching typed collection. InitializeCollection creates the comments collection for
 * worksheets only. CreateShape adds comment shapes to that collection, so initialization must
 * happen before any comment is created. Buttons, polygons, the reserved type and unlisted types
 * produce null.
 */
using MellaRio;
using MellaRio.Collections;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records.ObjRecords;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;
using System;
using System.Collections.Generic;

internal class SheetShapeCollection : ShapeCollectionBase2
{
   internal SheetShapeCollection(NativeHandle handle, object parent)
   : base((WorksheetContainer)handle, parent)
   {
   }

   protected override void InitializeCollection()
   {
      base.InitializeCollection();
      // Only Worksheet sheets get a comments collection; the comment branch of CreateShape adds to
      // this field.
      if (this.m_sheet is Worksheet)
      {
         this.m_comments = new CommentsCollection(this.ReservedHandle, this);
      }
   }

   [CLSCompliant(false)]
   internal override XlsShape CreateShape(TObjType objType, ShapeAnchor anchor, ExcelParseOptions options, List<ObjectSubRecord> subRecords, int index)
   {
      TObjType tObjType = objType;
      XlsShape result;
      switch (tObjType)
      {
         case TObjType.otChart:
            result = new Chart(this.ReservedHandle, this, anchor, options);
            break;
         case TObjType.otText:
         {
            XlsTextBoxShape xlsTextBoxShape = new XlsTextBoxShape(this.ReservedHandle, this, anchor, options);
            // Text boxes are both returned and recorded in the sheet's text-box list.
            this.m_sheet.TypedTextBoxes.AddTextBox(xlsTextBoxShape);
            result = xlsTextBoxShape;
            break;
         }
         case TObjType.otButton:
            result = null;
            break;
         case TObjType.otPicture:
         {
            ExcelPicture picture = new ExcelPicture(this.ReservedHandle, this, anchor);
            (this.m_sheet.Pictures as XlsPicturesCollection).AddPicture(picture as IPictureShape);
            result = picture;
            break;
         }
         case TObjType.otPolygon:
            result = null;
            break;
         case TObjType.otReserved0:
            result = null;
            break;
         case TObjType.otCheckBox:
         {
            CheckBoxShape checkBox = new CheckBoxShape(this.ReservedHandle, this, anchor, options);
            this.m_sheet.TypedCheckBoxes.AddCheckBox(checkBox);
            result = checkBox;
            break;
         }
         case TObjType.otOptionBtn:
         {
            // Radio buttons are the only shapes given the index argument.
            RadioButton radioButton = new RadioButton(this.ReservedHandle, this, anchor, options, index);
            this.m_sheet.TypedOptionButtons.AddRadioButton(radioButton);
            result = radioButton;
            break;
         }
         default:
            // Comments and combo boxes are handled in the default branch; every other type gets
            // null.
            if (tObjType != TObjType.otComment)
            {
               if (tObjType != TObjType.otComboBox)
               {
                  result = null;
               }
               else
               {
                  // Combo boxes are the only shapes that receive the object's subrecords.
                  XlsComboBoxShape xlsComboBoxShape = new XlsComboBoxShape(this.ReservedHandle, this, anchor, options, subRecords);
                  this.m_sheet.TypedComboBoxes.AddComboBox(xlsComboBoxShape);
                  result = xlsComboBoxShape;
               }
            }
            else
            {
               // Comment shapes come from a factory and are cast to ICommentShape when added to
               // the comments collection.
               result = AppImplementation.CreateComment(this, anchor, options);
               this.m_comments.AddComment((ICommentShape)result);
            }
            break;
      }
      return result;
   }
}
