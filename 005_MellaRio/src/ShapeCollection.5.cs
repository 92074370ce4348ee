/*
 * Builds the shape objects read from a sheet's drawing records and files each one in the sheet's
 * list for its kind. InitializeCollection creates the comments collection, and only worksheets get
 * one, so comment shapes can only be registered on a worksheet sheet. CreateShape chooses the
 * shape class from the object type and passes the client anchor, the parse options and, for some
 * kinds, the sub-records or the index. It then adds the shape to the matching list on the sheet,
 * such as lines, text boxes, combo boxes, option buttons, check boxes, pictures or comments.
 */
using System;
using System.Collections.Generic;
using MellaRio;
using MellaRio.Collections;
using MellaRio.Core;
using MellaRio.Core.Collections;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.IO;
using MellaRio.Core.Parser;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.XclObj;
using MellaRio.Core.Parser.Biff_Records.ObjRecords;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;

internal class ShapeCollection : ShapeCollectionBase
{
	internal ShapeCollection(SheetContext application, object parent) : base(application, parent)
	{
	}

	protected override void InitializeCollection()
	{
		base.InitializeCollection();
		// Only worksheets get a comments collection, and the otComment branch of CreateShape
		// depends on it.
		if (this.m_sheet is Worksheet)
		{
			this.m_comments = new CommentsCollection((SheetContext)base.ReservedHandle, this);
		}
	}

	[CLSCompliant(false)]
	internal override XlsShape CreateShape(TObjType objectType, ClientAnchor anchor, ExcelParseOptions options, List<ObjSubRecord> subRecords, int index)
	{
		XlsShape xlsShape = null;
		// Object types in this range that have no case below leave xlsShape null, and the caller
		// receives null.
		if (objectType <= TObjType.otComboBox)
		{
			switch (objectType)
			{
			case TObjType.otLine:
			{
				XlsLineShape xlsLineShape = new XlsLineShape((SheetContext)base.ReservedHandle, this, anchor, options);
				this.m_sheet.TypedLines.AddLine(xlsLineShape);
				xlsShape = xlsLineShape;
				break;
			}
			// Rectangles and text objects both become text box shapes.
			case TObjType.otRectangle:
			case TObjType.otText:
			{
				XlsTextBoxShape xlsTextBoxShape = new XlsTextBoxShape((SheetContext)base.ReservedHandle, this, anchor, options);
				this.m_sheet.TypedTextBoxes.AddTextBox(xlsTextBoxShape);
				xlsShape = xlsTextBoxShape;
				break;
			}
			case TObjType.otChart:
				// Charts are returned without being added to any list on the sheet.
				xlsShape = new Chart((SheetContext)base.ReservedHandle, this, anchor, options);
				break;
			case TObjType.otPicture:
				// Pictures take no parse options and are registered through the sheet's pictures
				// collection cast to XlsPicturesCollection.
				xlsShape = new ExcelPicture((SheetContext)base.ReservedHandle, this, anchor);
				((this.m_sheet.Pictures as XlsPicturesCollection)).AddPicture(xlsShape as IPictureShape);
				break;
			case TObjType.otComboBox:
			{
				// Combo boxes are the only shapes here that receive the object's sub-records.
				XlsComboBoxShape xlsComboBoxShape = new XlsComboBoxShape((SheetContext)base.ReservedHandle, this, anchor, options, subRecords);
				this.m_sheet.TypedComboBoxes.AddComboBox(xlsComboBoxShape);
				xlsShape = xlsComboBoxShape;
				break;
			}
			case TObjType.otOptionBtn:
			{
				// Option buttons receive the index passed in by the caller.
				RadioButton radioButton = new RadioButton((SheetContext)base.ReservedHandle, this, anchor, options, index);
				this.m_sheet.TypedOptionButtons.AddRadioButton(radioButton);
				xlsShape = radioButton;
				break;
			}
			case TObjType.otCheckBox:
			{
				CheckBoxShape checkBox = new CheckBoxShape((SheetContext)base.ReservedHandle, this, anchor, options);
				this.m_sheet.TypedCheckBoxes.AddCheckBox(checkBox);
				xlsShape = checkBox;
				break;
			}
			}
		}
		else if (objectType != TObjType.otComment)
		{
			if (objectType == TObjType.otMSODrawing)
			{
				// Generic drawing objects are built and registered as line shapes.
				XlsLineShape xlsLineShape = new XlsLineShape((SheetContext)base.ReservedHandle, this, anchor, options);
				this.m_sheet.TypedLines.AddLine(xlsLineShape);
				xlsShape = xlsLineShape;
			}
		}
		else
		{
			// Comment shapes come from the application factory and go into the worksheet's
			// comments collection.
			xlsShape = AppImplementation.CreateCommentShape(this, anchor, options);
			this.m_comments.AddComment(xlsShape as ICommentShape);
		}
		return xlsShape;
	}
}
