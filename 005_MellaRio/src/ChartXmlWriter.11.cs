/*
 * Writes the node stored in a chart text area's overlay stream into the XML writer, rewinding the
 * stream first; a null text area throws, and a missing stream writes nothing.
 */
using System;
using System.Xml;
using MellaRio.Core.Spreadsheet.XmlReaders.Shapes;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Charts;

internal partial class ChartXmlWriter
{
    private static void WriteOverlayStream(XmlWriter writer, IChartTextArea textArea)
    {
        if (textArea == null)
        {
            throw new ArgumentNullException("aテ<\u0007A㇕\u3258䉴㥗㐰\u0fc7\u0093沷臷䩖ꤑ듲䱰\uabe3⭧䑅\u3250㙹㉝㍢㜴䘶\u00beﮞꦱઠṣ筬\u001eﱗꈙ毯埱᱘맺䘭ᙅ\ue8d4\uebe1憀ᙖ˗⁲辒\u2ae6ࢲୡ蚄묽⍗瘕\u0de2䐣뽴⼧㱌펕ᤑꘚ㇑ᙓ\udd02");
        }

        // The cast throws InvalidCastException for any text area that is not an XlsChartTextArea.
        System.IO.Stream stream = ((XlsChartTextArea)textArea).OverlayStream;
        if (stream != null)
        {
            // Rewinding lets the node be read from the start even if the stream was read before.
            stream.Position = 0L;
            ShapeParser.WriteNodeFromStream(writer, stream);
        }
    }
}
