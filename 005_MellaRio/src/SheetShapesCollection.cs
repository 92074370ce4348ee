/*
 * Builds typed shape objects for a sheet from a parsed object type, and registers most of them in
 * the sheet's matching per-type collection. InitializeCollection creates a comments collection,
 * but only when the sheet is a Worksheet. CreateShape's comment case adds to that collection, so
 * it depends on InitializeCollection having run first for a Worksheet. Every shape is constructed
 * with the factory taken from ReservedHandle, this collection as owner, and the client textbox
 * record.
 */
using System;
using System.Collections.Generic;
using MellaRio;
using MellaRio.Collections;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records.ObjRecords;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;

internal class SheetShapesCollection : CollectionBase2
{
	/// <summary>
	/// Stays null unless the owning sheet is a Worksheet.
	/// </summary>
	internal CommentsCollection commentsCollection;

	#region Constructors

	internal SheetShapesCollection ( ExcelObjectFactory A_0, object A_1 )
		: base ( (CollectionOwner) A_0, A_1 )
	{
		 
	}

	#endregion

	#region InitializeCollection
	protected override void InitializeCollection ( )
	{
		base.InitializeCollection ( );
		if ( m_sheet is Worksheet )
		{
			commentsCollection = new CommentsCollection ( (ExcelObjectFactory) ReservedHandle, this );
		}
	}
	#endregion InitializeCollection

	#region CreateShape
	[CLSCompliant(false)]
	internal override XlsShape CreateShape(TObjType A_0, ClientTextboxRecord A_1, ExcelParseOptions A_2, List<ObjSubRecordBase> A_3, int A_4)
	{
		XlsShape ret = null;
		TObjType objType = A_0;
		// Charts and the default preset-geometry shapes are returned without being added to any
		// per-type list here.
		switch(objType)
		{
			case TObjType.otLine:
				XlsLineShape line = new XlsLineShape((CollectionOwner)(ExcelObjectFactory)ReservedHandle, this, A_1, A_2);
				// Line objects are given the Line preset geometry before they are registered.
				line.prstGomShapeType = PrstGeomShapeType.Line;
				m_sheet.TypedLines.AddLine(line);
				ret = line;
				break;
			case TObjType.otRectangle:
			// Rectangles and text objects both become text boxes.
			case TObjType.otText:
				XlsTextBoxShape textBoxShape = new XlsTextBoxShape((CollectionOwner)(ExcelObjectFactory)ReservedHandle, this, A_1, A_2);
				m_sheet.TypedTextBoxes.AddTextBox(textBoxShape);
				ret = textBoxShape;
				break;
			case TObjType.otChart:
				ret = new Chart((ExcelObjectFactory)ReservedHandle, this, A_1, A_2);
				break;
			case TObjType.otOptionBtn:
				// Only option buttons receive the integer argument, and only combo boxes receive
				// the sub-record list.
				RadioButton btn1 = new RadioButton((CollectionOwner)(ExcelObjectFactory)ReservedHandle, this, A_1, A_2, A_4);
				m_sheet.TypedOptionButtons.AddRadioButton(btn1);
				ret = btn1;
				break;
			case TObjType.otCheckBox:
				CheckBoxShape btn = new CheckBoxShape((CollectionOwner)(ExcelObjectFactory)ReservedHandle, this, A_1, A_2);
				m_sheet.TypedCheckBoxes.AddCheckBox(btn);
				ret = btn;
				break;
			case TObjType.otComboBox:
				XlsComboBoxShape comboBox = new XlsComboBoxShape((CollectionOwner)(ExcelObjectFactory)ReservedHandle, this, A_1, A_2, A_3);
				m_sheet.TypedComboBoxes.AddComboBox(comboBox);
				ret = comboBox;
				break;
			case TObjType.otPicture:
				// Pictures are registered by casting the sheet's Pictures to XlsPicturesCollection
				// and calling eim.
				ExcelPicture picture = new ExcelPicture((ExcelObjectFactory)ReservedHandle, this, A_1);
				(m_sheet.Pictures as XlsPicturesCollection).eim(picture);
				ret = picture;
				break;
			case TObjType.otComment:
				// Comment shapes are created by AppImplementation.vas, not by a constructor, and
				// are added to the comments collection as ICommentShape.
				ret = AppImplementation.vas(this, A_1, A_2);
				commentsCollection.eld((ICommentShape)ret);
				break;
			case TObjType.otOval:
			case TObjType.otArc:
			case TObjType.otButton:
			case TObjType.otPolygon:
			case TObjType.otReserved0:
			// Ovals, arcs, buttons, polygons, the reserved type and any unlisted type all fall
			// through to a plain preset-geometry shape.
			default:
				ret = new XlsPrstGeomShape((CollectionOwner)(ExcelObjectFactory)ReservedHandle, this, A_1, A_2);
				break;
		}
		return ret;
	}
	#endregion
}
