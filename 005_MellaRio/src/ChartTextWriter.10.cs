/*
 * Writes a chart text area's settings as XML. WriteTextElements opens two nested elements, adds
 * one child element per non-empty text property through WriteElementWithAttribute, then closes
 * both. WriteOverlayStream rewinds the area's stored overlay stream and hands it to ShapeParser to
 * copy into the writer.
 */
using System;
using System.IO;
using System.Xml;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.XmlReaders.Shapes;

internal partial class ChartTextWriter
{
    /// <summary>
    /// Child elements come out in the order Text5, Text8, Text9, Text6, Text7, then Text1 to Text4,
    /// which differs from the property numbering.
    /// </summary>
    internal static void WriteTextElements(XmlWriter A_0, TextHolder A_1)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException("");
        }
        A_0.WriteStartElement("", "");
        A_0.WriteStartElement("", "");

        // Null or empty values write nothing, so a holder with all nine empty yields only the two
        // wrapper elements.
        if (!String.IsNullOrEmpty(A_1.Text5))
            WriteElementWithAttribute(A_0, "", "", A_1.Text5);

        if(!String.IsNullOrEmpty(A_1.Text8))
        {
            WriteElementWithAttribute(A_0, "", "", A_1.Text8);
        }

        if (!String.IsNullOrEmpty(A_1.Text9))
            WriteElementWithAttribute(A_0, "", "", A_1.Text9);

        if (!String.IsNullOrEmpty(A_1.Text6))
            WriteElementWithAttribute(A_0, "", "", A_1.Text6);

        if (!String.IsNullOrEmpty(A_1.Text7))
            WriteElementWithAttribute(A_0, "", "", A_1.Text7);

        if (!String.IsNullOrEmpty(A_1.Text1))
            WriteElementWithAttribute(A_0, "", "", A_1.Text1);

        if (!String.IsNullOrEmpty(A_1.Text2))
            WriteElementWithAttribute(A_0, "", "", A_1.Text2);

        if (!String.IsNullOrEmpty(A_1.Text3))
            WriteElementWithAttribute(A_0, "", "", A_1.Text3);

        if (!String.IsNullOrEmpty(A_1.Text4))
            WriteElementWithAttribute(A_0, "", "", A_1.Text4);


        // These two calls close the inner and then the outer element opened above, keeping the
        // writer's nesting balanced.
        A_0.WriteEndElement();
        A_0.WriteEndElement();
    }


    private static void WriteOverlayStream(XmlWriter A_0, IChartTextArea A_1)
    {
        if (A_1 == null)
        {
            throw new ArgumentNullException("");
        }

        // The cast throws InvalidCastException for any IChartTextArea that is not an
        // XlsChartTextArea.
        Stream overLayContext = ((XlsChartTextArea)A_1).OverlayStream;
        if (overLayContext != null)
        {
            // Rewinding lets the parser read the whole stream even after earlier reads moved its
            // position.
            overLayContext.Position = 0;
            ShapeParser.WriteNodeFromStream(A_0, overLayContext);
        }
    }
}
