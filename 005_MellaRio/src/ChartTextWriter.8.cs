/*
 * Writes chart layout and overlay data as XML. WriteManualLayout opens two nested elements, adds
 * one child element for each layout value that has text, in a fixed order, and then closes both.
 * WriteOverlay rewinds the overlay stream of an XlsChartTextArea and passes it to ShapeParser,
 * which writes its node into the same writer.
 */
using System;
using System.IO;
using System.Xml;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.XmlReaders.Shapes;

internal partial class ChartTextWriter
{
    internal static void WriteManualLayout(XmlWriter writer, ManualLayoutValues layout)
    {
        // Only the writer is checked here; the layout argument is used without a check.
        if (writer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 8));
        }

        // The inner element opened here holds every child written below, and both are closed in
        // reverse order at the end.
        writer.WriteStartElement(RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8));
        writer.WriteStartElement(RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8));

        // A null or empty value adds no element at all, not an empty one, and the order of these
        // checks sets the order of the children.
        if (!string.IsNullOrEmpty(layout.LayoutTarget))
        {
            WriteNamedElement(writer, RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8), layout.LayoutTarget);
        }
        if (!string.IsNullOrEmpty(layout.XMode))
        {
            WriteNamedElement(writer, RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8), layout.XMode);
        }
        if (!string.IsNullOrEmpty(layout.YMode))
        {
            WriteNamedElement(writer, RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8), layout.YMode);
        }
        if (!string.IsNullOrEmpty(layout.WMode))
        {
            WriteNamedElement(writer, RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8), layout.WMode);
        }
        if (!string.IsNullOrEmpty(layout.HMode))
        {
            WriteNamedElement(writer, RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8), layout.HMode);
        }
        if (!string.IsNullOrEmpty(layout.X))
        {
            WriteNamedElement(writer, RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8), layout.X);
        }
        if (!string.IsNullOrEmpty(layout.Y))
        {
            WriteNamedElement(writer, RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8), layout.Y);
        }
        if (!string.IsNullOrEmpty(layout.Width))
        {
            WriteNamedElement(writer, RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8), layout.Width);
        }
        if (!string.IsNullOrEmpty(layout.Height))
        {
            WriteNamedElement(writer, RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8), layout.Height);
        }

        // Both closes are needed to keep the writer's element nesting balanced for the caller.
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    private static void WriteOverlay(XmlWriter writer, IChartTextArea textArea)
    {
        if (textArea == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 13));
        }

        // Any IChartTextArea other than XlsChartTextArea makes this cast throw
        // InvalidCastException.
        Stream stream = ((XlsChartTextArea)textArea).OverlayStream;
        // With no stored stream, nothing is written.
        if (stream != null)
        {
            // Rewinding makes the whole stream be read again on every call, so the stream must
            // support seeking.
            stream.Position = 0L;
            ShapeParser.WriteNodeFromStream(writer, stream);
        }
    }
}
