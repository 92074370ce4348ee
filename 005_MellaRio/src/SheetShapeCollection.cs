/*
 * Builds the shape object for each drawing object type read from a sheet and registers it with the
 * sheet's typed collection for that kind. InitializeCollection creates a CommentsCollection in yih
 * only when the sheet is a Worksheet. CreateShape's comment branch adds to yih through th, so
 * comment shapes depend on that initialization having run on a worksheet.
 */
using System;
using System.Collections.Generic;
using MellaRio;
using MellaRio.Collections;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records.ObjRecords;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;

internal class SheetShapeCollection : SheetCollectionBase
{
	internal SheetShapeCollection(ContextSource source, object parent)	: base((AppHost)source, parent)
	{
	}
	protected override void InitializeCollection()
	{
		base.InitializeCollection();
		if (m_sheet is Worksheet)
		{
			yih = new CommentsCollection((ContextSource)(object)ReservedHandle, this);
		}
	}

	[CLSCompliant(false)]
	internal override XlsShape CreateShape(TObjType type, ShapeAnchor anchor, ExcelParseOptions options, List<DrawingRecord> records, int index)
	{
		XlsShape xlsShape = null;
		switch (type)
		{
		// Pictures are also added to m_sheet.Pictures through qn, after a cast to
		// XlsPicturesCollection.
		case TObjType.otPicture:
			xlsShape = new ExcelPicture((ContextSource)(object)ReservedHandle, (object)this, anchor);
			((XlsPicturesCollection)m_sheet.Pictures).qn((object)xlsShape as IPictureShape);
			break;
		case TObjType.otChart:
			xlsShape = new Chart((ContextSource)(object)ReservedHandle, (object)this, anchor, options);
			break;
		// otLine and otMSODrawing are handled alike, and each produces an XlsLineShape stored in
		// TypedLines.
		case TObjType.otLine:
			{
				XlsLineShape xlsLineShape = new XlsLineShape((AppHost)(object)ReservedHandle, this, anchor, options);
				m_sheet.TypedLines.AddLine(xlsLineShape);
				xlsShape = xlsLineShape;
				break;
			}
		case TObjType.otCheckBox:
		{
			CheckBoxShape checkBoxShape = new CheckBoxShape((AppHost)(object)ReservedHandle, this, anchor, options);
			m_sheet.TypedCheckBoxes.AddCheckBox(checkBoxShape);
			xlsShape = checkBoxShape;
			break;
		}
		case TObjType.otOptionBtn:
		{
			// Only option buttons receive the index argument, and only combo boxes receive the
			// drawing records.
			RadioButton radioButton = new RadioButton((AppHost)(object)ReservedHandle, this, anchor, options, index);
			m_sheet.TypedOptionButtons.AddRadioButton(radioButton);
			xlsShape = radioButton;
			break;
		}
		case TObjType.otComboBox:
		{
			XlsComboBoxShape xlsComboBoxShape = new XlsComboBoxShape((AppHost)(object)ReservedHandle, this, anchor, options, records);
			m_sheet.TypedComboBoxes.AddComboBox(xlsComboBoxShape);
			xlsShape = xlsComboBoxShape;
			break;
		}
		case TObjType.otMSODrawing:
		{
			XlsLineShape xlsLineShape2 = new XlsLineShape((AppHost)(object)ReservedHandle, this, anchor, options);
			m_sheet.TypedLines.AddLine(xlsLineShape2);
			xlsShape = xlsLineShape2;
			break;
		}
		case TObjType.otComment:
			// Comment shapes come from AppImplementation.upc rather than from a constructor, and
			// the result is cast to ICommentShape before it is added.
			xlsShape = AppImplementation.upc(this, anchor, options);
			yih.th(xlsShape as ICommentShape);
			break;
		// Rectangles and text objects both become XlsTextBoxShape entries in TypedTextBoxes.
		case TObjType.otRectangle:
		case TObjType.otText:
		{
			XlsTextBoxShape xlsTextBoxShape = new XlsTextBoxShape((AppHost)(object)ReservedHandle, this, anchor, options);
			m_sheet.TypedTextBoxes.AddTextBox(xlsTextBoxShape);
			xlsShape = xlsTextBoxShape;
			break;
		}
		}
		return xlsShape;
	}
}
