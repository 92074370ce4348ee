/*
 * Builds shapes for a sheet from parsed object records and registers most kinds with the sheet's
 * per-kind collections. InitializeCollection sets up a CommentsCollection, but only when the sheet
 * is a Worksheet. CreateShape later adds comment shapes to that collection, so it depends on
 * InitializeCollection having run. CreateShape picks the concrete shape class from the object type
 * and returns it to the caller.
 */
using System;
using System.Collections.Generic;
using MellaRio;
using MellaRio.Collections;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records.ObjRecords;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;

internal class ShapeCollection2 : ShapeCollectionBase2
{
	internal ShapeCollection2(ErrorContext parent, object owner)
		: base(parent, owner)
	{
	}

	protected override void InitializeCollection()
	{
		// Base initialisation runs first, before the comments collection is attached.
		base.InitializeCollection();
		if (m_sheet is Worksheet)
		{
			yjf = new CommentsCollection((ErrorContext)(object)ReservedHandle, this);
		}
	}

	[CLSCompliant(false)]
	internal override XlsShape CreateShape(TObjType objectType, ShapeAnchor record, ExcelParseOptions options, List<ObjSubRecord> subRecords, int index)
	{
		// Object types with no case below leave this null, and null is returned.
		XlsShape result = null;
		switch (objectType)
		{
			case TObjType.otLine:
				{
					XlsLineShape xlsLineShape = new XlsLineShape((ErrorContext)(object)ReservedHandle, this, record, options);
					xlsLineShape.prstGomShapeType = PrstGeomShapeType.Line;
					m_sheet.TypedLines.AddLine(xlsLineShape);
					result = xlsLineShape;
					break;
				}
			// Rectangles and text objects both become text boxes.
			case TObjType.otRectangle:
			case TObjType.otText:
				{
					XlsTextBoxShape xlsTextBoxShape = new XlsTextBoxShape((ErrorContext)(object)ReservedHandle, this, record, options);
					m_sheet.TypedTextBoxes.AddTextBox(xlsTextBoxShape);
					result = xlsTextBoxShape;
					break;
				}
			// These five types share one preset-geometry class and are not added to any
			// sheet-level collection here.
			case TObjType.otOval:
			case TObjType.otArc:
			case TObjType.otButton:
			case TObjType.otPolygon:
			case TObjType.otReserved0:
				result = new XlsPrstGeomShape((ErrorContext)(object)ReservedHandle, this, record, options);
				break;
			// Pictures are registered through the sheet's Pictures collection cast to
			// XlsPicturesCollection.
			case TObjType.otPicture:
				result = new ExcelPicture((ErrorContext)(object)ReservedHandle, this, record);
				(m_sheet.Pictures as XlsPicturesCollection).ql(result as IPictureShape);
				break;
			case TObjType.otCheckBox:
				{
					CheckBoxShape checkBox = new CheckBoxShape((ErrorContext)(object)ReservedHandle, this, record, options);
					m_sheet.TypedCheckBoxes.AddCheckBox(checkBox);
					result = checkBox;
					break;
				}
			case TObjType.otOptionBtn:
				{
					// Only option buttons receive the index argument.
					RadioButton radioButton = new RadioButton((ErrorContext)(object)ReservedHandle, this, record, options, index);
					m_sheet.TypedOptionButtons.AddRadioButton(radioButton);
					result = radioButton;
					break;
				}
			// Charts are created without registering in any sheet collection here.
			case TObjType.otChart:
				result = new Chart((ErrorContext)(object)ReservedHandle, this, record, options);
				break;
			case TObjType.otComboBox:
				{
					// Only combo boxes receive the raw sub-records.
					XlsComboBoxShape xlsComboBoxShape = new XlsComboBoxShape((ErrorContext)(object)ReservedHandle, this, record, options, subRecords);
					m_sheet.TypedComboBoxes.AddComboBox(xlsComboBoxShape);
					result = xlsComboBoxShape;
					break;
				}
			case TObjType.otComment:
				// The comment shape comes from AppImplementation.upy and is then passed to yjf.sn.
				result = AppImplementation.upy(this, record, options);
				yjf.sn((ICommentShape)result);
				break;
		}
		return result;
	}
}
