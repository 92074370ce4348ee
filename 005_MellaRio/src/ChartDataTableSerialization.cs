/*
 * Writes chart data table records and chart text area overlays to an XmlWriter. The record
 * overload puts one child for each non-empty value, out of nine string slots, inside two nested
 * elements. The text area overload rewinds a stored overlay stream and hands it to ShapeParser.
 */
using System.Xml;
using System.IO;
using System;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.XmlReaders.Shapes;

internal partial class ChartDataTableSerialization
{
    internal static string[][] DefaultPatternRows;

    #region methods
    /// <summary>
    /// Only the writer is checked for null; iData is read directly, so it must be non-null.
    /// </summary>
    internal static void SerializeValue(XmlWriter iWriter, ChartDataTableRecord iData)
    {

        if (iWriter == null)
            throw new ArgumentNullException("iWriter");

        iWriter.WriteStartElement("", "");
        iWriter.WriteStartElement("", "");

        // Null or empty values produce no child, so a record with only Value1 and Value3 set gives
        // exactly two children.
        if (!string.IsNullOrEmpty(iData.Value1))
            WriteElementWithAttribute(iWriter, "", "", iData.Value1);
        if (!string.IsNullOrEmpty(iData.Value2))
            WriteElementWithAttribute(iWriter, "", "", iData.Value2);
        if (!string.IsNullOrEmpty(iData.Value3))
            WriteElementWithAttribute(iWriter, "", "", iData.Value3);
        if (!string.IsNullOrEmpty(iData.Value4))
            WriteElementWithAttribute(iWriter, "", "", iData.Value4);
        if (!string.IsNullOrEmpty(iData.Value5))
            WriteElementWithAttribute(iWriter, "", "", iData.Value5);
        if (!string.IsNullOrEmpty(iData.Value6))
            WriteElementWithAttribute(iWriter, "", "", iData.Value6);
        if (!string.IsNullOrEmpty(iData.Value7))
            WriteElementWithAttribute(iWriter, "", "", iData.Value7);
        if (!string.IsNullOrEmpty(iData.Value8))
            WriteElementWithAttribute(iWriter, "", "", iData.Value8);
        if (!string.IsNullOrEmpty(iData.Value9))
            WriteElementWithAttribute(iWriter, "", "", iData.Value9);

        // Closes the inner element, then the outer one; these two calls must match the two opens
        // above.
        iWriter.WriteEndElement();
        iWriter.WriteEndElement();
    }


    /// <summary>
    /// Throws for a null area; the cast means any IChartTextArea that is not an XlsChartTextArea
    /// fails with InvalidCastException.
    /// </summary>
    private static void SerializeValue(XmlWriter iWriter, IChartTextArea iArea)
    {
        if (iArea == null)
            throw new ArgumentNullException("iArea");

        Stream stream = ((XlsChartTextArea)iArea).OverlayStream;

        if (stream != null)
        {
            // Rewinds so the whole overlay is copied, wherever earlier use left the position.
            stream.Position = 0;
            ShapeParser.WriteNodeFromStream(iWriter, stream);
        }
    }
    #endregion
}
