/*
 * Reads one drawing anchor element from worksheet XML into a shape on the sheet. ReadShapes walks
 * the anchor's child elements and maps each local name through a lookup table, built once, to a
 * case. A case either reads an anchor rectangle, extent or offset, reads a shape body, or copies
 * the node into a stream. When ReadChartShape or ReadShapeElement returns null, a bare XlsShape is
 * created and added to sheet.InnerShapes instead. After the end element, ApplyShapeAnchor runs
 * and, for large extents, a column and row walk sets the client anchor; then
 * ApplyShapeMoveSizeFlags runs and the shared asml flag is reset.
 */
using MellaRio;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Shapes;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Xml;

internal partial class WorksheetXmlReader {
	/// <summary>
	/// Parses a shape anchor record.
	/// </summary>
	/// <param name="reader">XML reader.</param>
	/// <param name="sheet">Worksheet object.</param>
	/// <param name="path">Part path, passed on to the shape readers.</param>
	/// <param name="sheetList">List passed on to the shape readers.</param>
	/// <param name="macroList">Dictionary passed on to the shape readers.</param>
	private void ReadShapes(XmlReader reader, XlsWorksheetBase sheet,
	                 string path, List<string> sheetList,
	                 Dictionary<string, object> macroList) {
		if (reader == null)
			throw new ArgumentNullException("");
		if (sheet == null)
			throw new ArgumentNullException("");
		if (sheetList == null)
			throw new ArgumentNullException("");

		// Only a twoCellAnchor element is passed to ApplyShapeAnchor as a group shape; any other
		// anchor name passes false.
		bool isGroupShape = reader.LocalName == "twoCellAnchor";
		string macroName = null;

		if (reader.MoveToAttribute(""))
			macroName = reader.Value;

		// Moves past the anchor's start element so the loop sees its children; the loop stops at
		// the anchor's end element, and the Read after the loop moves past it.
		reader.Read();
		Rectangle rectangle = Rectangle.Empty;
		Rectangle rectangle2 = Rectangle.Empty;
		XlsShape shape = null;
		MemoryStream xmlDataStream = null;
		// -1 marks an offset or extent that was never read; the extents check below acts only when
		// Height is above 0 or Width is above 10.
		Size size = new Size(-1, -1);
		Size size2 = new Size(-1, -1);

		while (reader.NodeType != XmlNodeType.EndElement) {
			if (reader.NodeType == XmlNodeType.Element) {
				string localName = reader.LocalName;
				int num = -1;

				if (localName != null) {
					// The table is stored in LookupTables2.bcxq and reused by later calls; a name
					// not found in it gives -1, which falls to the default case.
					if (LookupTables2.bcxq == null) {
						var dictionary = new Dictionary<string, int>(11);
						dictionary.Add("", 0);
						dictionary.Add("", 1);
						dictionary.Add("", 2);
						dictionary.Add("", 3);
						dictionary.Add("", 4);
						dictionary.Add("", 5);
						dictionary.Add("", 6);
						dictionary.Add("", 7);
						dictionary.Add("", 8);
						dictionary.Add("", 9);
						dictionary.Add("", 10);
						LookupTables2.bcxq = dictionary;
					}

					if (!LookupTables2.bcxq.TryGetValue(localName, out num))
						num = -1;
				}

				switch (num) {
				case 0: {
					rectangle = this.ReadAnchorRectangle(reader);
					break;
				}
				case 1: {
					size2 = this.ReadExtents(reader);
					break;
				}
				case 2: {
					rectangle2 = this.ReadAnchorRectangle(reader);
					break;
				}
				case 3: {
					size = this.ReadOffset(reader);
					break;
				}
				case 4: {
					shape = this.ReadShape(reader, sheet, path, sheetList, macroList);
					break;
				}
				case 5: {
					reader.Skip();
					break;
				}
				case 6: {
					// This overload can set xmlDataStream through ref; the shared asml flag is
					// copied onto the shape only when it is true.
					shape = this.ReadShape(reader, sheet, path, sheetList, ref xmlDataStream);
					if (this.asml) {
						shape.EnableAlternateContent = this.asml;
					}
					break;
				}
				case 7: {
					// Each such node is appended to the shape's dtm list, so several nodes collect
					// on one shape; if no earlier child produced a shape, a bare one is created
					// first.
					Stream stream = this.CopyNodeToStream(reader);
					if (shape == null) {
						shape = new XlsShape((CollectionOwner)sheet.AppImplementation, sheet.InnerShapes);
						sheet.InnerShapes.AddShape(shape);
					}
					if (shape.dtm == null) {
						shape.dtm = new List<Stream>();
					}
					shape.dtm.Add(stream);
					break;
				}
				case 8: {
					xmlDataStream = this.CopyNodeToStream(reader);
					if (shape == null) {
						shape = new XlsShape((CollectionOwner)sheet.AppImplementation, sheet.InnerShapes);
						sheet.InnerShapes.AddShape(shape);
					}
					break;
				}
				case 9: {
					xmlDataStream = this.CopyNodeToStream(reader);
					// On success the copy is dropped so it is not stored as XmlDataStream at the
					// end; on null the copy stays and goes onto a new bare shape.
					shape = this.ReadChartShape(xmlDataStream, sheet, path);
					if (shape != null) {
						xmlDataStream = null;
					} else {
						shape = new XlsShape((CollectionOwner)sheet.AppImplementation, sheet.InnerShapes);
						sheet.InnerShapes.AddShape(shape);
					}
					break;
				}
				case 10:
				default: {
					xmlDataStream = this.CopyNodeToStream(reader);
					shape = this.ReadShapeElement(xmlDataStream, sheet, path, sheetList, macroList);
					if (shape != null) {
						xmlDataStream = null;
					} else {
						shape = new XlsShape((CollectionOwner)sheet.AppImplementation, sheet.InnerShapes);
						sheet.InnerShapes.AddShape(shape);
					}
					break;
				}
				}
			} else {
				reader.Skip();
			}
		}

		reader.Read();

		if (shape != null) {
			this.ApplyShapeAnchor(shape, rectangle, rectangle2, size, isGroupShape);
		}

		if (size2.Height > 0 || size2.Width > 10) {
			// For a picture, the extent pair becomes Left and Top and the offset pair becomes
			// Width and Height.
			if (shape is ExcelPicture) {
				shape.Left = size2.Width;
				shape.Top = size2.Height;
				shape.Width = size.Width;
				shape.Height = size.Height;
			} else {
				#region Picture anchor

				var xlsWorksheet = (Worksheet)sheet;
				int num2 = 0;
				int num3 = 0;
				// Sums column widths until they reach the scaled extent; past the last column,
				// each 8.38 of remainder adds one column. Example: Width 85.521 gives 10, and
				// widths 4, 4, 4 stop at index 3 with a sum of 12, so num10 is 2.
				double num6 = size2.Width / 8.5521;
				double num7 = 0.0;

				while (num7 < num6) {
					if (num2 >= xlsWorksheet.Columns.Length) {
						num2 += (int)((num6 - num7) / 8.38);
						break;
					}
					num7 += xlsWorksheet.Columns[num2].ColumnWidth;
					num2++;
				}

				double num10 = num7 - num6;
				num7 = 0.0;
				double num9 = size2.Height / 1.3415;

				while (num7 < num9) {
					if (num3 >= xlsWorksheet.Rows.Length) {
						num3 += (int)((num9 - num7) / 13.5);
						break;
					}
					num7 += xlsWorksheet.Rows[num3].RowHeight;
					num3++;
				}

				double num11 = num7 - num9;
				AnchorData item = shape.ClientAnchor;

				// The walks end one past the cell that holds the point, so one is taken off unless
				// nothing was walked; in the example above the start column becomes 2.
				if (num2 > 0) {
					item.alrt(num2 - 1);
				} else {
					item.alrt(num2);
				}

				if (num3 > 0) {
					item.alrv(num3 - 1);
				} else {
					item.alrv(num3);
				}

				// This walk continues from the column and row reached above, so num2 and num3 end
				// at the far edge of the shape.
				num7 = 0.0;
				double num12 = size.Width / 8.5521;

				while (num7 < num12) {
					if (num2 >= xlsWorksheet.Columns.Length) {
						num2 += (int)((num12 - num7) / 8.38);
						break;
					}
					num7 += xlsWorksheet.Columns[num2].ColumnWidth;
					num2++;
				}

				num7 = 0.0;
				double num13 = size.Height / 1.3415;

				while (num7 < num13) {
					if (num3 >= xlsWorksheet.Rows.Length) {
						num3 += (int)((num13 - num7) / 13.5);
						break;
					}
					num7 += xlsWorksheet.Rows[num3].RowHeight;
					num3++;
				}

				// The overshoot past the start point is scaled into the anchor's offset values.
				item.alsa((int)(num10 * 141.8));
				item.alrr((int)(num11 * 18.5));
				item.alrx(num2 - 1);
				item.alrs(num3 - 1);

				#endregion
			}
		}

		this.ApplyShapeMoveSizeFlags(shape, macroName);
		// xmlDataStream still holds a copy here only if no chart or shape reader took it; clearing
		// asml stops it from carrying over into the next anchor.
		shape.XmlDataStream = xmlDataStream;
		this.asml = false;
	}
}
