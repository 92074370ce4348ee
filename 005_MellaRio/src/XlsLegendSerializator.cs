/*
 * Serializes chart legend data to XML through an XmlWriter. WriteRecord wraps a record's non-empty
 * values in two nested elements. WriteOverlayStream copies a text area's stored overlay content
 * into the writer, reading its stream from the beginning. Both methods write at the writer's
 * current position, so the caller decides which open element receives the output.
 */
using MellaRio.Core.Spreadsheet.XmlReaders.Shapes;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core;
using System;
using System.Xml;
using System.IO;

/// <summary>
/// Represenst the serializator.
/// </summary>
internal partial class XlsLegendSerializator
{
    #region Fields

    internal static string[][] LightingNames;

    #endregion

    #region Methods

    /// <summary>
    /// Writes the non-empty values of the specified record.
    /// </summary>
    /// <param name="writer">The writer.</param>
    /// <param name="record">The record.</param>
    internal static void WriteRecord(XmlWriter writer, RecordData record)
    {
        if (writer == null)
            throw new ArgumentNullException(string.Empty);

        // Two elements are opened here and both are closed at the end, so the writer's nesting
        // depth is the same on return as on entry.
        writer.WriteStartElement(string.Empty, string.Empty);
        writer.WriteStartElement(string.Empty, string.Empty);

        // Values are written in the order 0, 3, 4, 1, 2, 5, 6, 7, 8 rather than by index. Null or
        // empty values are skipped, so a record whose values are all empty produces only the two
        // wrapper elements.
        if (!string.IsNullOrEmpty(record.Value0))
            WriteAttributeElement(writer, string.Empty, string.Empty, record.Value0);

        if (!string.IsNullOrEmpty(record.Value3))
            WriteAttributeElement(writer, string.Empty, string.Empty, record.Value3);

        if (!string.IsNullOrEmpty(record.Value4))
            WriteAttributeElement(writer, string.Empty, string.Empty, record.Value4);

        if (!string.IsNullOrEmpty(record.Value1))
            WriteAttributeElement(writer, string.Empty, string.Empty, record.Value1);

        if (!string.IsNullOrEmpty(record.Value2))
            WriteAttributeElement(writer, string.Empty, string.Empty, record.Value2);

        if (!string.IsNullOrEmpty(record.Value5))
            WriteAttributeElement(writer, string.Empty, string.Empty, record.Value5);

        if (!string.IsNullOrEmpty(record.Value6))
            WriteAttributeElement(writer, string.Empty, string.Empty, record.Value6);

        if (!string.IsNullOrEmpty(record.Value7))
            WriteAttributeElement(writer, string.Empty, string.Empty, record.Value7);

        if (!string.IsNullOrEmpty(record.Value8))
            WriteAttributeElement(writer, string.Empty, string.Empty, record.Value8);

        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    static void WriteOverlayStream(XmlWriter writer, IChartTextArea textArea)
    {
        if (textArea == null)
            throw new ArgumentNullException(string.Empty);

        // The cast throws InvalidCastException for any other IChartTextArea implementation. A null
        // stream writes nothing.
        Stream stream = ((XlsChartTextArea)textArea).OverlayStream;
        if (stream != null)
        {
            // Resetting the position lets the parser read from the start even if an earlier read
            // left it elsewhere. This requires a seekable stream, otherwise setting Position
            // throws NotSupportedException.
            stream.Position = 0;
            ShapeParser.WriteNodeFromStream(writer, stream);
        }
    }

    #endregion
}
