/*
 * Builds a sheet's shape objects from parsed object records. CreateShape picks a concrete shape
 * class from the object type and constructs it against the same container, with this collection as
 * parent. For most kinds it also registers the new shape in the sheet's typed list for that kind.
 * InitializeCollection runs the base setup first and creates a comments collection only when the
 * owning sheet is a worksheet; the comment branch of CreateShape relies on that collection.
 */
using System;
using System.Collections.Generic;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records.ObjRecords;
using MellaRio.Core.Spreadsheet.Collections;

internal class ShapeCollection : ShapeCollectionBase
	{
		internal ShapeCollection(ContainerRecord book, object parent)
			: base(book, parent)
		{
		}

		protected override void InitializeCollection()
		{
			base.InitializeCollection();
			// The comments collection is created here only for worksheets, so comment objects must
			// only reach CreateShape when the sheet is a worksheet.
			if (m_sheet is MellaRio.Worksheet)
				m_comments = new MellaRio.Collections.CommentsCollection((ContainerRecord)ReservedHandle, this);
		}

		/// <summary>
		/// Returns null for any object type not listed below; charts is used only by combo boxes
		/// and index only by option buttons.
		/// </summary>
		[CLSCompliant(false)]
		internal override MellaRio.Core.Spreadsheet.Shapes.XlsShape CreateShape(TObjType iShapeType, ObjectData records, ExcelParseOptions options, List<ComboItem> charts, int index)
		{
			MellaRio.Core.Spreadsheet.Shapes.XlsShape shape = null;
			var type = iShapeType;
			switch (type)
			{
				// Line and drawing objects both become line shapes and are added to the sheet's
				// line list.
				case TObjType.otLine:
				case TObjType.otMSODrawing:
					shape = new MellaRio.Core.Spreadsheet.Shapes.XlsLineShape((ContainerRecord)ReservedHandle, this, records, options);
					m_sheet.TypedLines.AddLine((MellaRio.Core.Spreadsheet.Shapes.XlsLineShape)shape);
					break;

				// Rectangles and text objects share the text box class and the text box list.
				case TObjType.otRectangle:
				case TObjType.otText:
					var textBox = new MellaRio.Core.Spreadsheet.Shapes.XlsTextBoxShape((ContainerRecord)ReservedHandle, this, records, options);
					m_sheet.TypedTextBoxes.AddTextBox(textBox);
					shape = textBox;
					break;

				// Charts are only constructed here; no typed list is updated for them.
				case TObjType.otChart:
					shape = new MellaRio.Chart((ContainerRecord)ReservedHandle, this, records, options);
					break;

				// The picture is registered through its IPictureShape view in the sheet's pictures
				// collection, cast to XlsPicturesCollection.
				case TObjType.otPicture:
					shape = new MellaRio.ExcelPicture((ContainerRecord)ReservedHandle, this, records);
					(m_sheet.Pictures as XlsPicturesCollection).AddPicture(shape as MellaRio.Core.IPictureShape);
					break;

				// Comment creation is delegated to AppImplementation, and the result is added to
				// m_comments, which InitializeCollection creates only for worksheets.
				case TObjType.otComment:
					shape = AppImplementation.CreateComment(this, records, options);
					m_comments.AddShape((MellaRio.Core.ICommentShape)shape);
					break;

				case TObjType.otComboBox:
					MellaRio.Core.Spreadsheet.Shapes.XlsComboBoxShape comboBox = new MellaRio.Core.Spreadsheet.Shapes.XlsComboBoxShape((ContainerRecord)ReservedHandle, this, records, options, charts);
					m_sheet.TypedComboBoxes.AddComboBox(comboBox);
					shape = comboBox;
					break;

				case TObjType.otCheckBox:
					CheckBoxShape checkBox = new CheckBoxShape((ContainerRecord)ReservedHandle, this, records, options);
					m_sheet.TypedCheckBoxes.AddCheckBox(checkBox);
					shape = checkBox;
					break;

				case TObjType.otOptionBtn:
					MellaRio.RadioButton optionButton = new MellaRio.RadioButton((ContainerRecord)ReservedHandle, this, records, options, index);
					m_sheet.TypedOptionButtons.AddRadioButton(optionButton);
					shape = optionButton;
					break;
			}
			return shape;
		}
	}
