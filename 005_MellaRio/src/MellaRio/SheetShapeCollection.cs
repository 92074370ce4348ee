/*
 * Builds shape objects for a sheet's drawing records and files each one under the sheet's
 * collection for its kind. InitializeCollection creates the comments collection that comment
 * shapes are added to, and does so only when the sheet is a MellaRio.Worksheet. CreateShape picks
 * the shape class from the object type and returns it to the caller. Types with no case return
 * null.
 */
using System;
using System.Collections.Generic;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records.ObjRecords;
using MellaRio.Core.Spreadsheet.Chart;
using MellaRio.Core.Spreadsheet.Collections;
using ProgressEventArgs = MellaRio.Core.Spreadsheet.ProgressEventArgs;
using MellaRio.Core.Spreadsheet.Shapes;


namespace MellaRio
{
	internal class SheetShapeCollection : ShapeCollectionBase2
	{
		internal SheetShapeCollection(ObjectHandle A_0, object A_1)
			: base(A_0, A_1)
		{
		}

		protected override void InitializeCollection()
		{
			base.InitializeCollection();
			if (m_sheet is MellaRio.Worksheet)
			{
				yig = new MellaRio.Collections.CommentsCollection(ReservedHandle, this);
			}
		}

		[CLSCompliant(false)]
		internal override XlsShape CreateShape(TObjType A_0, ShapeAnchor A_1, ExcelParseOptions A_2, List<ObjSubRecord> A_3, int A_4)
		{
			XlsShape retVal = null;
			switch (A_0)
			{
				case TObjType.otLine:
					XlsLineShape line = new XlsLineShape(ReservedHandle, this, A_1, A_2);
					// Line objects get the Line preset geometry before being registered among the
					// sheet's lines.
					line.prstGomShapeType = PrstGeomShapeType.Line;
					this.m_sheet.TypedLines.AddLine(line);
					retVal = line;
					break;

				case TObjType.otRectangle:
				// Rectangles and text objects share the text box class.
				case TObjType.otText:
					XlsTextBoxShape txtShape = new XlsTextBoxShape(ReservedHandle, this, A_1, A_2);
					this.m_sheet.TypedTextBoxes.AddTextBox(txtShape);
					retVal = txtShape;
					break;
				case TObjType.otOval:
				case TObjType.otArc:
				case TObjType.otButton:
				case TObjType.otPolygon:
				// These types get a preset-geometry shape that is returned but added to no typed
				// collection of the sheet.
				case TObjType.otReserved0:
					XlsPrstGeomShape genericShape = new XlsPrstGeomShape(ReservedHandle, this, A_1, A_2);
					retVal = genericShape;
					break;

				case TObjType.otOptionBtn:
					// Only option buttons receive A_4, and only combo boxes receive the sub-record
					// list A_3.
					RadioButton btn = new RadioButton(ReservedHandle, this, A_1, A_2, A_4);
					this.m_sheet.TypedOptionButtons.AddRadioButton(btn);
					retVal = btn;
					break;

				case TObjType.otCheckBox:
					CheckBoxShape cb = new CheckBoxShape(ReservedHandle, this, A_1, A_2);
					this.m_sheet.TypedCheckBoxes.AddCheckBox(cb);
					retVal = cb;
					break;

				case TObjType.otComment:
					{
						// Comment shapes come from AppImplementation and go into yig, which exists
						// only for worksheets.
						retVal = (XlsShape)AppImplementation.GetCommentShape(this, A_1, A_2);
						yig.Add(retVal);
						break;
					}
				case TObjType.otComboBox:
					XlsComboBoxShape ccb = new XlsComboBoxShape(ReservedHandle, this, A_1, A_2, A_3);
					this.m_sheet.TypedComboBoxes.AddComboBox(ccb);
					retVal = ccb;
					break;
				case TObjType.otChart:
					// Charts are not registered in a typed collection here.
					retVal = new Chart(ReservedHandle, this, A_1, A_2);
					break;
				case TObjType.otPicture:
					// Pictures are built without the parse options and are added through the
					// sheet's Pictures collection cast to XlsPicturesCollection.
					retVal = new ExcelPicture(ReservedHandle, this, A_1);
					(this.m_sheet.Pictures as XlsPicturesCollection).Add(retVal as IPictureShape);
					break;
			}
			return retVal;
		}
	}
}
