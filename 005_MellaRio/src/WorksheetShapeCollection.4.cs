/*
 * Builds shape objects for a sheet from parsed object records, choosing the class by TObjType.
 * Most new shapes are also added to the matching typed list on m_sheet (lines, text boxes, check
 * boxes, option buttons, combo boxes, pictures), and comment shapes go to wxt.
 * InitializeCollection creates wxt only when m_sheet is a MellaRio.Worksheet, so the comment
 * branch of CreateShape depends on that having run. Some object types produce no shape at all, and
 * CreateShape then returns null.
 */
using System.Collections.Generic;
using MellaRio.Core.Parser.Biff_Records.ObjRecords;
using MellaRio.Core.Spreadsheet.Shapes;

internal class WorksheetShapeCollection : ObjectCollectionBase {
	internal WorksheetShapeCollection(ParentContainer application, object parent) : base((Container)application, parent) {
	}

	protected override void InitializeCollection() {
		base.InitializeCollection();
		// On sheets other than worksheets, wxt is not created here.
		if (m_sheet is MellaRio.Worksheet) {
			wxt = new MellaRio.Collections.CommentsCollection((ParentContainer)ReservedHandle, this);
		}
	}

	[System.CLSCompliant(false)]
	internal override XlsShape CreateShape(TObjType objType, ShapeData data, MellaRio.ExcelParseOptions options, List<ObjSubRecord> subRecords, int index) {
		XlsShape shape = null;
		XlsTextBoxShape textBox;
		CheckBoxShape checkBox;
		MellaRio.RadioButton radioButton;
		XlsComboBoxShape comboBox;
		XlsLineShape line;
		// This test relies on the enum order: values above otComboBox are handled only for
		// otComment and otMSODrawing, and any other value above it returns null.
		if (objType > TObjType.otComboBox) {
			if (objType == TObjType.otComment) {
				shape = AppImplementation.tex(this, data, options);
				wxt.sq((MellaRio.Core.ICommentShape)shape);
			}
			else if (objType == TObjType.otMSODrawing) {
				line = new XlsLineShape((Container)ReservedHandle, this, data, options);
				m_sheet.TypedLines.AddLine(line);
				shape = line;
			}
		}
		else {
			switch (objType) {
			case TObjType.otLine:
				line = new XlsLineShape((Container)ReservedHandle, this, data, options);
				m_sheet.TypedLines.AddLine(line);
				shape = line;
				break;
			case TObjType.otRectangle:
			case TObjType.otText:
				textBox = new XlsTextBoxShape((Container)ReservedHandle, this, data, options);
				m_sheet.TypedTextBoxes.AddTextBox(textBox);
				shape = textBox;
				break;
			case TObjType.otOval:
			case TObjType.otArc:
			case TObjType.otButton:
			case TObjType.otPolygon:
			// These object types create no shape, add nothing to the sheet and return null.
			case TObjType.otReserved0:
				break;
			case TObjType.otChart:
				// Charts are created but not added to any typed list on m_sheet.
				shape = new MellaRio.Chart((ParentContainer)ReservedHandle, this, data, options);
				break;
			case TObjType.otCheckBox:
				checkBox = new CheckBoxShape((Container)ReservedHandle, this, data, options);
				m_sheet.TypedCheckBoxes.AddCheckBox(checkBox);
				shape = checkBox;
				break;
			case TObjType.otOptionBtn:
				// Only option buttons receive the record index.
				radioButton = new MellaRio.RadioButton((Container)ReservedHandle, this, data, options, index);
				m_sheet.TypedOptionButtons.AddRadioButton(radioButton);
				shape = radioButton;
				break;
			case TObjType.otPicture:
				// The picture is built without the parse options, and registering it requires
				// m_sheet.Pictures to be an XlsPicturesCollection.
				shape = new MellaRio.ExcelPicture((ParentContainer)ReservedHandle, this, data);
				(m_sheet.Pictures as MellaRio.Core.Spreadsheet.Collections.XlsPicturesCollection).ql(shape as MellaRio.Core.IPictureShape);
				break;
			default:
				// Only otComboBox reaches a shape here, and it alone is given the sub-records;
				// other unlisted values return null.
				if (objType == TObjType.otComboBox) {
					comboBox = new XlsComboBoxShape((Container)ReservedHandle, this, data, options, subRecords);
					m_sheet.TypedComboBoxes.AddComboBox(comboBox);
					shape = comboBox;
				}
				break;
			}
		}
		return shape;
	}
}
