/*
 * Writes a shape's drawing anchor as XML and copies the shape's stored XML fragment inside it, but
 * only when the shape's XmlDataStream exists and is non-empty. WriteXml sends relative shapes to
 * WriteRelativeAnchor; other shapes get one anchor cell plus a size, or two anchor cells,
 * depending on their ClientAnchor. WriteAnchorCell chooses the cell writer from the sheet type:
 * XlsWorksheet sheets get pixel-based offsets, and any other sheet gets coordinates scaled by
 * 1000. The remaining protected and static helpers write transforms, non-visual properties, fill
 * and line. WriteNonVisualProperties draws shape ids from a counter kept on the workbook data
 * holder, so each call advances it.
 */
namespace Core.Spreadsheet.XmlSerialization.Writers.Shapes {
    using System;
    using System.IO;
    using System.Xml;
    using MeasureUnits = MellaRio.MeasureUnits;
    using MellaRio;
    using MellaRio.Core;
    using MellaRio.Core.Spreadsheet;
    using MellaRio.Core.Spreadsheet.Shapes;
    using MellaRio.Core.Spreadsheet.XmlSerialization;

    internal class ClientAnchorWriter : ClientAnchorWriterCommon {
        /// <summary>
        /// Checks writer, shape and data for null but not relations, which is only passed on. The
        /// anchor element stays open while the cell positions and the copied fragment are written,
        /// and is closed at the end.
        /// </summary>
        public override void WriteXml(XmlWriter writer, XlsShape shape, WorksheetDataHolder data, RelationsCollection
            relations ) {
            if (writer == null) {
                throw new System.ArgumentNullException("writer");
            }
            if (shape == null) {
                throw new System.ArgumentNullException("shape");
            }
            if (data == null) {
                throw new System.ArgumentNullException("data");
            }
            // Relative shapes take the separate path and return at once, so none of the steps
            // below run for them.
            if (shape.IsRelative) {
                this.WriteRelativeAnchor(writer, shape, data, relations);
                return;
            }

            Stream xmlDataStream = shape.XmlDataStream;

            // we have an image or some picture type object
            if (xmlDataStream != null &&
                xmlDataStream.Length > 0) {
                var ca = shape.ClientAnchor;

                // IsOneCellAnchor is called twice on the same anchor. The two answers must agree,
                // so that the element opened here matches the size-or-second-cell choice made
                // below.
                if (ca.IsOneCellAnchor())
                    writer.WriteStartElement("xdr", "oneCellAnchor");
                else
                    writer.WriteStartElement("xdr", "twoCellAnchor");
                // The first cell is built from the left column and top row with their offsets. The
                // last argument, "xdr", is used as the namespace of the cell elements.
                this.WriteAnchorCell(writer, "xdr", shape.LeftColumn, shape.LeftColumnOffset,
                    shape.TopRow, shape.TopRowOffset, shape.Worksheet, "xdr");
                // The one-cell form stores the pixel width and height as cx and cy after
                // conversion to EMU. The int cast truncates any fraction.
                if (ca.IsOneCellAnchor()) {
                    writer.WriteStartElement("xdr", "ext");
                    int emu = (int)UnitConverter.ConvertFromPixel(shape.Width, MeasureUnits.EMU);
                    writer.WriteAttributeString("cx", emu.ToString());
                    emu = (int)UnitConverter.ConvertFromPixel(shape.Height, MeasureUnits.EMU);
                    writer.WriteAttributeString("cy", emu.ToString());
                    writer.WriteEndElement();
                } else {
                    this.WriteAnchorCell(writer, "xdr", shape.RightColumn, shape.RightColumnOffset,
                        shape.BottomRow, shape.BottomRowOffset, shape.Worksheet, "xdr");
                }
                // The stream is rewound because it may already have been read. If it started at
                // its end, WriteNode would copy nothing.
                xmlDataStream.Position = 0;
                XmlReader reader = UtilityMethods.CreateReader(xmlDataStream);
                // The reader starts in its initial state, so WriteNode copies the fragment through
                // to the end. Passing false leaves out default attributes that come from a DTD.
                writer.WriteNode(reader, false); //read the element
                writer.WriteElementString("xdr", "clientData", string.Empty);

                // Closes the anchor element opened before the cell positions.
                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Always opens the element with the "oneCellAnchor" string and writes both corner cells
        /// with no size element. The same string is passed to WriteAnchorCell as the namespace of
        /// the cell elements. It has the same null checks and empty-stream skip as WriteXml.
        /// </summary>
        public void WriteRelativeAnchor(XmlWriter writer, XlsShape shape, WorksheetDataHolder data, RelationsCollection
            relations ) {
            if (writer == null) {
                throw new System.ArgumentNullException("writer");
            }
            if (shape == null) {
                throw new System.ArgumentNullException("shape");
            }
            if (data == null) {
                throw new System.ArgumentNullException("data");
            }

            Stream xmlDataStream = shape.XmlDataStream;

            // we have an image or some picture type object
            if (xmlDataStream != null &&
                xmlDataStream.Length > 0) {
                string clientAnchor = "oneCellAnchor";

                var ca = shape.ClientAnchor;

                writer.WriteStartElement("xdr", clientAnchor);
                this.WriteAnchorCell(writer, "xdr", shape.LeftColumn, shape.LeftColumnOffset,
                    shape.TopRow, shape.TopRowOffset, shape.Worksheet, clientAnchor);
                this.WriteAnchorCell(writer, "xdr", shape.RightColumn, shape.RightColumnOffset,
                    shape.BottomRow, shape.BottomRowOffset, shape.Worksheet, clientAnchor);
                // This rewind is needed for the same reason as in WriteXml: the fragment is copied
                // from wherever the stream position currently is.
                xmlDataStream.Position = 0;
                XmlReader reader = UtilityMethods.CreateReader(xmlDataStream);
                writer.WriteNode(reader, false); //read the element
                writer.WriteElementString("xdr", "clientData", string.Empty);

                writer.WriteEndElement();
            }
        }

        public override void WriteXml(XmlWriter writer, Type type) {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// A shape that does not move with cells gives "absoluteAnchor", whatever IsSizeWithCell
        /// says. One that moves but does not resize gives "oneCellAnchor". One that does both gives
        /// "twoCellAnchor".
        /// </summary>
        public static string GetAnchorName(XlsShape shape) {
            if (shape == null)
                throw new ArgumentNullException("shape");

            string anchor;
            if (!shape.IsMoveWithCell) {
                anchor = "absoluteAnchor";
            } else if (!shape.IsSizeWithCell) {
                anchor = "oneCellAnchor";
            } else {
                anchor = "twoCellAnchor";
            }
            return anchor;
        }

        /// <summary>
        /// Rejects a null or empty prefix. A null sheet fails the "is" test and goes to the
        /// coordinate-only overload, so it never reaches the null check in the offset overload.
        /// </summary>
        internal void WriteAnchorCell(XmlWriter writer, string tagPrefix,
        int column, int columnOffset,
        int row, int rowOffset,  MellaRio.Core.Spreadsheet.XlsWorksheetBase sheet, string ns
            ) {
            if (writer == null)
                throw new ArgumentNullException("writer");
            if (tagPrefix == null)
                throw new ArgumentOutOfRangeException("tagPrefix");
            if (tagPrefix.Length == 0)
                throw new ArgumentOutOfRangeException("tagPrefix");
            if (sheet is MellaRio.Core.Spreadsheet.XlsWorksheet) {
                WriteCell(writer, tagPrefix, column, columnOffset, row, rowOffset, sheet, ns);
            } else {
                WriteCell(writer, tagPrefix, column, row, ns);
            }

        }

        /// <summary>
        /// Writes out the anchor with column and row offset information.
        /// </summary>
        /// <param name="writer">xml writer to write to</param>
        /// <param name="tagPrefix">tag prefix</param>
        /// <param name="column">column coordinate</param>
        /// <param name="columnOffset">internal column offset in units of 1/1024 of column width</param>
        /// <param name="row">row coordinate</param>
        /// <param name="rowOffset">internal row offset in units of 1/256 of the row height</param>
        /// <param name="sheetBase">worksheet contains anchor, based on anchor column and row width and height will be calculated</param>
        /// <param name="ns">namespace</param>
        private void WriteCell(XmlWriter writer,
            string tagPrefix,
            int column, int columnOffset,
            int row, int rowOffset,
            MellaRio.Core.Spreadsheet.XlsWorksheetBase sheetBase,
            string ns) {
            double columnWidthPixels;
            double rowHeightPixels;

            if (sheetBase == null)
                throw new System.ArgumentNullException("sheet");

            if (writer == null)
                throw new System.ArgumentNullException("writer");

            if (tagPrefix == null)
                throw new System.ArgumentOutOfRangeException("tagPrefix");

            if (tagPrefix.Length == 0)
                throw new System.ArgumentOutOfRangeException("tagPrefix");

            MellaRio.Core.Spreadsheet.XlsWorksheet sheet = sheetBase as MellaRio.Core.Spreadsheet.XlsWorksheet;

            // The width is looked up with the column index as passed in. Any sheet that is not an
            // XlsWorksheet uses 1 pixel, so the offset alone becomes the pixel value.
            if (sheet != null) {
                columnWidthPixels = sheet.GetColumnWidthPixels(column);
            } else
                columnWidthPixels = 1;

            // The offset is a fraction of the column width in 1024ths. For example, a 64-pixel
            // column with offset 512 gives 32 pixels, which is then converted to EMU and rounded.
            columnWidthPixels = (columnWidthPixels * columnOffset) / 1024;
            columnWidthPixels = Math.Round(UnitConverter.ConvertFromPixel(columnWidthPixels, MeasureUnits.EMU));

            // The decrement comes after the width lookup. Moving it earlier would size the offset
            // from the neighbouring column. For example, column 3 is written as 2.
            column -= 1;

            if (sheet != null) {
                rowHeightPixels = sheet.GetRowHeightPixels(row);
            } else
                rowHeightPixels = 1;

            // Row offsets are in 256ths of the row height. For example, a 20-pixel row with offset
            // 128 gives 10 pixels before conversion to EMU.
            rowHeightPixels = (rowHeightPixels * rowOffset) / 0x100;
            rowHeightPixels = Math.Round(UnitConverter.ConvertFromPixel(rowHeightPixels, MeasureUnits.EMU));

            row -= 1;

            // All four values are written as integers. The offsets were already rounded, so the
            // int cast only drops the ".0".
            writer.WriteStartElement(tagPrefix, ns);
            writer.WriteElementString("col", ns, column.ToString());
            writer.WriteElementString("colOff", ns, ((int)columnWidthPixels).ToString());
            writer.WriteElementString("row", ns, row.ToString());
            writer.WriteElementString("rowOff", ns, ((int)rowHeightPixels).ToString());
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes only col and row, with no offsets and no index decrement. Each value is formatted
        /// by FormatCoordinate.
        /// </summary>
        private void WriteCell(XmlWriter writer, string tagPrefix, int column, int row, string ns) {
            if (writer == null)
                throw new ArgumentNullException("writer");
            if (tagPrefix == null)
                throw new ArgumentOutOfRangeException("tagPrefix");
            if (tagPrefix.Length == 0)
                throw new ArgumentOutOfRangeException("tagPrefix");
            writer.WriteStartElement(tagPrefix, ns);

            string str = FormatCoordinate(column);

            writer.WriteElementString("col", ns, str);
            str = FormatCoordinate(row);

            writer.WriteElementString("row", ns, str);

            writer.WriteEndElement();


        }

        /// <summary>
        /// Divides by 1000 and formats with XmlConvert, which does not depend on culture. For
        /// example, 2500 becomes "2.5" and 7 becomes "0.007".
        /// </summary>
        private string FormatCoordinate(int value) {
            return XmlConvert.ToString(value / 1000.0);
        }

        /// <summary>
        /// Writes an "off" child from left and top and an "ext" child from right and bottom. Right
        /// and bottom go into cx and cy exactly as given, so nothing is subtracted from left or
        /// top.
        /// </summary>
        public static void WriteTransform(XmlWriter writer, string tag, string ns,
            int left, int top, int right, int bottom) {
            if (writer == null)
                throw new ArgumentNullException("writer");

            writer.WriteStartElement("a", tag);

            writer.WriteStartElement("off", ns);
            writer.WriteAttributeString("x", left.ToString());
            writer.WriteAttributeString("y", top.ToString());
            writer.WriteEndElement();
            writer.WriteStartElement("ext", ns);
            writer.WriteAttributeString("cx", right.ToString());
            writer.WriteAttributeString("cy", bottom.ToString());
            writer.WriteEndElement();

            writer.WriteEndElement();
        }

        /// <summary>
        /// Same layout as the other overload, plus an optional rotation. The shape is read without
        /// a null check, so it must not be null.
        /// </summary>
        internal static void WriteTransform(XmlWriter writer, string tag, string ns,
            int left, int top, int right, int bottom,
            MellaRio.Core.IShape shape) {
            if (writer == null)
                throw new ArgumentNullException("writer");

            writer.WriteStartElement("a", tag);

            // The rotation attribute must be written before the child elements, which is why it
            // comes first. A rotation of 45 gives 2700000. Zero writes no attribute.
            if (shape.Rotation != 0) {
                int angle = shape.Rotation * 60000;
                writer.WriteAttributeString("rot", angle.ToString());
            }

            writer.WriteStartElement("off", ns);
            writer.WriteAttributeString("x", left.ToString());
            writer.WriteAttributeString("y", top.ToString());
            writer.WriteEndElement();
            writer.WriteStartElement("ext", ns);
            writer.WriteAttributeString("cx", right.ToString());
            writer.WriteAttributeString("cy", bottom.ToString());
            writer.WriteEndElement();

            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes non-visual properties for shape
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="shape"></param>
        /// <param name="data"></param>
        /// <param name="tagName">tag name</param>
        protected void WriteNonVisualProperties(XmlWriter writer, XlsShape shape,
            WorksheetDataHolder data,
                    string tagName) {
            string str;
            string val;

            writer.WriteStartElement("xdr", tagName);

            // Takes the holder's last shape id plus one and stores it back, so each call uses up a
            // new id. For example, a last id of 4 gives id 5.
            WorkbookDataHolder holder = data.GetParentHolder();
            int id = holder.GetLastShapeId() + 1;
            holder.SetLastShapeId(id);
            str = id.ToString();
            writer.WriteAttributeString("id", str);

            val = shape.Name;
            // An unnamed or empty-named shape is named from its id. For example, id 5 gives "Shape
            // 5".
            if (val != null && val.Length > 0)
                writer.WriteAttributeString("Name", val);
            else
                writer.WriteAttributeString("Name", "Shape " + id.ToString());

            string alternate = shape.AlternativeText;
            if (alternate != null && alternate.Length > 0)
                writer.WriteAttributeString("descr", alternate);

            if (!shape.Visible)
                writer.WriteAttributeString("hidden", "1");

            // Hyperlink shapes get a child element whose "id" attribute comes from the data
            // holder's relations, looked up by the shape's ImageRelation. The attributes above
            // must all be written before this child.
            if (shape.IsHyperlink) {
                writer.WriteStartElement("a", "hlinkClick");

                string id3 = data.GetRelations().GetRelationId(shape.ImageRelation);
                writer.WriteAttributeString("id", "r", id3);

                writer.WriteEndElement();
            }

            writer.WriteEndElement();//cNvPr
        }

        /// <summary>
        /// Writes non-visual picture properties
        /// </summary>
        /// <param name="writer"></param>
        protected void WritePictureProperties(XmlWriter writer) {
            if (writer == null)
                throw new System.ArgumentNullException("writer");

            // Writes the picture properties with preferRelativeResize set to "0" and an empty
            // child element.
            writer.WriteStartElement("xdr", "cNvPicPr");
            writer.WriteAttributeString("preferRelativeResize", "0");
            writer.WriteStartElement("a", "picLocks");
            writer.WriteEndElement();
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes the shape fill and shape line
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="obj">xlsShape (shape and line fmts)</param>
        /// <param name="data">workbook data</param>
        protected void WriteShapeProperties(XmlWriter writer, XlsShape obj, WorkbookDataHolder data, RelationsCollection
            relations ) {
            // The fill is cast to XlsShapeFill, so any other IShape fill type would raise an
            // InvalidCastException. The fill is written before the line.
            if (obj.HasFill) {
                XlsShapeFill fill = (XlsShapeFill)obj.Fill;
                ShapeFillWriter.WriteFill(writer, fill, data, relations );
            }

            // The line is written only when the shape has a line format and that line is visible.
            // The parent workbook is passed on so the line color can be resolved.
            if (obj.HasLineFormat && obj.Line.Visible) {
                IShapeLineFormat line = obj.Line;
                this.WriteLineFormat(writer, line, (MellaRio.Core.IWorkbook)data.GetParentWorkbook());
            }
        }

        /// <summary>
        /// Writes the line style through the formatting that is used with shapes.
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="lineFormat"></param>
        protected void WriteLineFormat(XmlWriter writer, MellaRio.Core.IShapeLineFormat lineFormat,
            MellaRio.Core.IWorkbook wb) {
            writer.WriteStartElement("a", "ln");

            // A non-zero weight is multiplied by 12700 and truncated. For example, a weight of 2
            // gives "25400" and 0.75 gives "9525". A zero weight writes its own string form and
            // adds a no-fill child.
            if (lineFormat.Weight != 0) {
                int width = (int)(lineFormat.Weight * 12700);
                writer.WriteAttributeString("w", width.ToString());
            } else {
                writer.WriteAttributeString("w", lineFormat.Weight.ToString());
                writer.WriteStartElement("noFill", "noFill");
                writer.WriteEndElement();
            }

            // Only non-"sng" styles write "cmpd", using the enum member's name as the value.
            MellaRio.XLSXShapeLineStyle style = (MellaRio.XLSXShapeLineStyle)lineFormat.Style;
            if (style != MellaRio.XLSXShapeLineStyle.sng) {
                writer.WriteAttributeString("cmpd", style.ToString());
            }

            // The color is written only for a positive weight, with opacity taken as one minus the
            // transparency. For example, a transparency of 0.25 gives 0.75.
            if (lineFormat.Weight > 0) {
                ShapeFillWriter.WriteColor(writer, (OColor)lineFormat.ForeColor, false,

                    wb, (1 - lineFormat.Transparency));
            }

            writer.WriteEndElement();
        }

        public ClientAnchorWriter() {
        }
    }

}
