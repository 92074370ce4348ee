    /*
     * Writes a gradient's stops and fill geometry as XML through an XmlWriter. WriteGradient opens
     * an outer element and hands off to WriteGradientFill, which writes a list element containing
     * one child per stop through WriteGradientStop. It then writes a sibling element describing
     * the geometry: a path element for every gradient type except Liniar, or a linear element
     * carrying the angle. Each stop's colour comes from the stop's OColor given the workbook and
     * is written by ChartTextWriter.WriteColorTransparency. Every method pairs its start and end
     * calls, so the writer ends at the same depth it started.
     */
    using System;
    using System.Drawing;
    using System.Xml;
    using MellaRio;
    using MellaRio.Core;
    using MellaRio.Core.Spreadsheet.Collections;
    using MellaRio.Core.Spreadsheet.Shapes;

    internal class GradientStopsWriter
    {
        /// <summary>
        /// This is the public entry point. It throws ArgumentNullException when writer or
        /// gradientStops is null; workbook is not checked and is only passed down for the colour
        /// lookup of each stop.
        /// </summary>
        public void WriteGradient(XmlWriter writer, GradientStops gradientStops, IWorkbook workbook)
        {
            if (writer == null)
            {
                throw new ArgumentNullException(RecordTableEnumerator.b(
                    "\x482" + "\xcd5" + "\x4eb9" + "\xa33" + "\x6154" + "\x5efb" + "\xfc8" + "\xedd" + "\x4a91" + "\x6b78" +
                    "\x4407" + "\xb00" + "\x4f14", 15));
            }
            if (gradientStops == null)
            {
                throw new ArgumentNullException(RecordTableEnumerator.b(
                    "\x482" + "\xcd5" + "\x4eb9" + "\xa33" + "\x6154" + "\x5efb" + "\xfc8" + "\xedd" + "\x4a91" + "\x6b78" +
                    "\x4407" + "\xb00" + "\x4f14", 15));
            }
            // This overload takes a local name and a namespace URI. The element is closed only
            // after WriteGradientFill returns, so all fill content nests inside it.
            writer.WriteStartElement(RecordTableEnumerator.b(
                "\x482" + "\xcd5" + "\x4eb9" + "\xa33" + "\x6154" + "\x5efb" + "\xfc8" + "\xedd" + "\x4a91" + "\x6b78" +
                "\x4407" + "\xb00" + "\x4f14", 15), RecordTableEnumerator.b(
                    "\x3a08\x25e3\x3e1c\x30a4\x5c04", 15));
            WriteGradientFill(writer, gradientStops, workbook);
            writer.WriteEndElement();
        }

        private void WriteGradientFill(XmlWriter writer, GradientStops gradientStops, IWorkbook workbook)
        {
            if (writer == null)
            {
                throw new ArgumentNullException(RecordTableEnumerator.b("\xa7d" + "\x80b" + "\xb728" + "\x4fde", 14));
            }
            if (gradientStops == null)
            {
                throw new ArgumentNullException(RecordTableEnumerator.b("\x3aa1\x38a5\x4a2d\xf0a", 14));
            }
            writer.WriteStartElement(RecordTableEnumerator.b("\xa7d" + "\x80b" + "\xb728" + "\x4fde", 14), RecordTableEnumerator.b("\xa7d" + "\x80b" + "\xb728" + "\x4fde", 14));
            string pathType;
            // The count is read once and stops are written in index order. An empty collection
            // still produces an empty list element.
            for (int index = 0, count = gradientStops.Count; index < count; index++)
            {
                WriteGradientStop(writer, gradientStops[index], workbook);
            }
            // The list is closed before the geometry is written, so the geometry element is its
            // sibling, not its child.
            writer.WriteEndElement();
            if (gradientStops.GradientType != GradientType.Liniar)
            {
                writer.WriteStartElement(RecordTableEnumerator.b("\xa7d" + "\x80b" + "\xb728" + "\x4fde", 14), RecordTableEnumerator.b("\xa7d" + "\x80b" + "\xb728" + "\x4fde", 14));
                // The attribute value is the enum member's name in lower case.
                pathType = ((object)gradientStops.GradientType).ToString().ToLower();
                writer.WriteAttributeString(RecordTableEnumerator.b("\xa7d" + "\x80b" + "\xb728" + "\x4fde", 14), pathType);
                Rectangle fillRect = gradientStops.FillToRect;
                // The rectangle child is written only when at least one edge is nonzero, so a
                // default all-zero Rectangle leaves the path element without it.
                if (fillRect.Left != 0 || fillRect.Top != 0 || fillRect.Right != 0 || fillRect.Bottom != 0)
                {
                    writer.WriteStartElement(RecordTableEnumerator.b("\xa7d" + "\x80b" + "\xb728" + "\x4fde", 14), RecordTableEnumerator.b("\xa7d" + "\x80b" + "\xb728" + "\x4fde", 14));
                    int left = fillRect.Left;
                    // Left and top are omitted when zero, but right and bottom are always written
                    // once the child exists. For X=0, Y=0, Width=50, Height=50, Left and Top are 0
                    // and skipped, while Right and Bottom are both 50 and written.
                    if (left != 0)
                    {
                        writer.WriteAttributeString(RecordTableEnumerator.b("\xa7d" + "\x80b" + "\xb728" + "\x4fde", 14), left.ToString());
                    }
                    int top = fillRect.Top;
                    if (top != 0)
                    {
                        writer.WriteAttributeString(RecordTableEnumerator.b("\xa7d" + "\x80b" + "\xb728" + "\x4fde", 14), top.ToString());
                    }
                    int right = fillRect.Right;
                    writer.WriteAttributeString(RecordTableEnumerator.b("\xa7d" + "\x80b" + "\xb728" + "\x4fde", 14), right.ToString());
                    int bottom = fillRect.Bottom;
                    writer.WriteAttributeString(RecordTableEnumerator.b("\xa7d" + "\x80b" + "\xb728" + "\x4fde", 14), bottom.ToString());
                    writer.WriteEndElement();
                }
                // This closes the path element opened for the non-linear branch.
                writer.WriteEndElement();
            }
            else
            {
                writer.WriteStartElement(RecordTableEnumerator.b("\xa7d" + "\x80b" + "\xb728" + "\x4fde", 14), RecordTableEnumerator.b("\xa7d" + "\x80b" + "\xb728" + "\x4fde", 14));
                // The angle uses its default ToString. The following attribute has a fixed value
                // that does not depend on the gradient.
                writer.WriteAttributeString(RecordTableEnumerator.b("\xa7d" + "\x80b" + "\xb728" + "\x4fde", 14), gradientStops.Angle.ToString());
                writer.WriteAttributeString(RecordTableEnumerator.b("\xa7d" + "\x80b" + "\xb728" + "\x4fde", 14), RecordTableEnumerator.b("\xa7d" + "\x80b" + "\xb728" + "\x4fde", 14));
                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Writes one stop element with its position, followed by colour content that also carries
        /// the stop's transparency, tint and shade.
        /// </summary>
        private void WriteGradientStop(XmlWriter writer, XlsGradientStop gradientStop, IWorkbook workbook)
        {
            if (writer == null)
            {
                throw new ArgumentNullException(RecordTableEnumerator.b("\x46d4\x419c\x26f4\x99d8\x46e1\x5792", 1));
            }
            if (gradientStop == null)
            {
                throw new ArgumentNullException(RecordTableEnumerator.b("\x44d8\x43e9\x28a6\x99f7\x45d1\x5753\x3c00", 1));
            }
            writer.WriteStartElement(RecordTableEnumerator.b("\x46d4\x419c\x26f4\x99d8\x46e1\x5792", 1), RecordTableEnumerator.b("\x46d4\x419c\x26f4\x99d8\x46e1\x5792", 1));
            writer.WriteAttributeString(RecordTableEnumerator.b("\x46d4\x419c\x26f4\x99d8\x46e1\x5792", 1), gradientStop.Position.ToString());
            ChartTextWriter.WriteColorTransparency(writer, gradientStop.OColor.ajq(workbook), gradientStop.Transparency, gradientStop.Tint, gradientStop.Shade);
            writer.WriteEndElement();
        }
    }
