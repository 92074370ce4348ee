/*
 * Builds shape objects for a sheet from parsed object records and registers each one with the
 * sheet's matching typed collection. InitializeCollection creates the comments collection only for
 * worksheets. The comment branch of CreateShape adds to that collection, so initialization has to
 * run first. Shapes built by constructor get the reserved handle and this collection as parent.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Spire.License;
using MellaRio;
using MellaRio.Collections;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.ObjRecords;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;

internal class SheetShapesCollection : SheetObjectCollection
{
	internal SheetShapesCollection(ObjectHandle handle, object parent)
		: base(handle, parent)
	{
	}

	protected override void InitializeCollection()
	{
		base.InitializeCollection();
		// Other sheet types leave wno as it was.
		if (this.m_sheet is Worksheet)
		{
			wno = new CommentsCollection((ObjectHandle)ReservedHandle, this);
		}
	}

	[CLSCompliant(false)]
	internal override XlsShape CreateShape(TObjType objectType, ShapeAnchor anchor, ExcelParseOptions options, List<ObjectOption> objectOptions, int index)
	{
		// Button, polygon, reserved and unlisted object types fall through and return null.
		XlsShape result = null;
		switch (objectType)
		{
		case TObjType.otChart:
			result = new MellaRio.Chart((ObjectHandle)ReservedHandle, this, anchor, options);
			break;
		case TObjType.otText:
		{
			XlsTextBoxShape textBox = new XlsTextBoxShape((ObjectHandle)ReservedHandle, this, anchor, options);
			m_sheet.TypedTextBoxes.AddTextBox(textBox);
			result = textBox;
			break;
		}
		case TObjType.otButton:
		case TObjType.otPolygon:
		case TObjType.otReserved0:
			break;
		case TObjType.otPicture:
			result = new ExcelPicture((ObjectHandle)ReservedHandle, this, anchor);
			(m_sheet.Pictures as XlsPicturesCollection).qc(result as IPictureShape);
			break;
		case TObjType.otCheckBox:
		{
			CheckBoxShape checkBox = new CheckBoxShape((ObjectHandle)ReservedHandle, this, anchor, options);
			m_sheet.TypedCheckBoxes.AddCheckBox(checkBox);
			result = checkBox;
			break;
		}
		case TObjType.otOptionBtn:
		{
			// Only option buttons use the index argument, and only combo boxes use objectOptions.
			RadioButton radioButton = new RadioButton((ObjectHandle)ReservedHandle, this, anchor, options, index);
			m_sheet.TypedOptionButtons.AddRadioButton(radioButton);
			result = radioButton;
			break;
		}
		case TObjType.otComboBox:
		{
			XlsComboBoxShape xlsComboBoxShape = new XlsComboBoxShape((ObjectHandle)ReservedHandle, this, anchor, options, objectOptions);
			m_sheet.TypedComboBoxes.AddComboBox(xlsComboBoxShape);
			result = xlsComboBoxShape;
			break;
		}
		case TObjType.otComment:
			// Comment shapes come from AppImplementation.svz instead of a constructor and are then
			// added to wno.
			result = AppImplementation.svz(this, anchor, options);
			wno.sn((ICommentShape)result);
			break;
		}
		return result;
	}
}
