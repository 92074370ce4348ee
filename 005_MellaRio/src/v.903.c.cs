/*
 * Builds shape objects for a sheet's drawing data. InitializeCollection also creates a comments
 * collection in zef, but only for worksheets. CreateShape maps each object type to a shape class,
 * constructs it with the shared handle and container, and registers most of them in the sheet's
 * matching typed list. Comment shapes are added to zef, so InitializeCollection must have run
 * first on a worksheet. Types with no dedicated class become generic preset-geometry shapes.
 */
using System;
using System.Collections.Generic;
using MellaRio;
using MellaRio.Collections;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records.ObjRecords;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;

internal class SheetShapesCollection : ShapeList
{
	internal SheetShapesCollection(ObjectHandle handle, object parent)
		: base((ApplicationHost)handle, parent)
	{
	}

	protected override void InitializeCollection()
	{
		base.InitializeCollection();
		// Only worksheets get a comments collection. On other sheets zef is left as is, and the
		// comment case below depends on it.
		if (m_sheet is Worksheet)
		{
			zef = new CommentsCollection((ObjectHandle)ReservedHandle, this);
		}
	}

	[CLSCompliant(false)]
	internal override XlsShape CreateShape(TObjType type, ShapeGroupContainerRecord container, ExcelParseOptions options, List<ObjSubRecordBase> subRecords, int index)
	{
		XlsShape xlsShape = null;
		switch (type)
		{
		case TObjType.otLine:
		{
			XlsLineShape xlsLineShape = new XlsLineShape((ApplicationHost)(ObjectHandle)ReservedHandle, this, container, options);
			// Line shapes are given the Line preset geometry explicitly before registration.
			xlsLineShape.prstGomShapeType = PrstGeomShapeType.Line;
			m_sheet.TypedLines.AddLine(xlsLineShape);
			xlsShape = xlsLineShape;
			break;
		}
		// Rectangles and text objects both become text boxes in the same typed list.
		case TObjType.otRectangle:
		case TObjType.otText:
		{
			XlsTextBoxShape xlsTextBoxShape = new XlsTextBoxShape((ApplicationHost)(ObjectHandle)ReservedHandle, this, container, options);
			m_sheet.TypedTextBoxes.AddTextBox(xlsTextBoxShape);
			xlsShape = xlsTextBoxShape;
			break;
		}
		case TObjType.otChart:
			// Charts are not added to any typed list here.
			xlsShape = new Chart((ObjectHandle)ReservedHandle, this, container, options);
			break;
		case TObjType.otPicture:
		{
			ExcelPicture picture = new ExcelPicture((ObjectHandle)ReservedHandle, this, container);
			xlsShape = picture;
			(m_sheet.Pictures as XlsPicturesCollection).eiw(picture as IPictureShape);
			break;
		}
		case TObjType.otCheckBox:
		{
			CheckBoxShape checkBox = new CheckBoxShape((ApplicationHost)(ObjectHandle)ReservedHandle, this, container, options);
			m_sheet.TypedCheckBoxes.AddCheckBox(checkBox);
			xlsShape = checkBox;
			break;
		}
		case TObjType.otOptionBtn:
		{
			// Radio buttons are the only shapes that receive the index argument.
			RadioButton radioButton = new RadioButton((ApplicationHost)(ObjectHandle)ReservedHandle, this, container, options, index);
			m_sheet.TypedOptionButtons.AddRadioButton(radioButton);
			xlsShape = radioButton;
			break;
		}
		case TObjType.otComboBox:
		{
			// Combo boxes are the only shapes that receive the parsed sub-records.
			XlsComboBoxShape comboBox = new XlsComboBoxShape((ApplicationHost)(ObjectHandle)ReservedHandle, this, container, options, subRecords);
			m_sheet.TypedComboBoxes.AddComboBox(comboBox);
			xlsShape = comboBox;
			break;
		}
		case TObjType.otComment:
			// Comment shapes come from AppImplementation.vab rather than a constructor and are
			// added to zef, not to a typed list.
			xlsShape = AppImplementation.vab(this, container, options);
			zef.ekz((ICommentShape)xlsShape);
			break;
		case TObjType.otOval:
		case TObjType.otArc:
		case TObjType.otButton:
		case TObjType.otPolygon:
		case TObjType.otReserved0:
		default:
			// Ovals, arcs, buttons, polygons, reserved and any unlisted type all fall back to a
			// generic preset-geometry shape.
			xlsShape = new XlsPrstGeomShape((ApplicationHost)(ObjectHandle)ReservedHandle, this, container, options);
			break;
		}
		return xlsShape;
	}
}
