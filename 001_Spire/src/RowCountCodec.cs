/*
 * Stores a row count on a "size" child element and reads it back from that child's val attribute.
 */
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using Spire.Presentation.Drawing;
using Spire.Presentation.Utilities;
using Spire.Presentation.Collections;

	internal class RowCountCodec
	{
        internal int RowCount;
		
        internal static string RowPrefix = "size";

        internal void ReadRowCount(ElementNode xmlReader)
        {
            xmlReader = xmlReader.GetChild(RowPrefix, xmlReader.NamespaceURI);
            // The fallback is 2, not 0, so a missing attribute reads as two rows.
            RowCount = xmlReader.GetIntegerAttribute("val", "", 2);
        }

        internal void WriteRowCount(ElementNode xmlWriter)
        {
            // The child is added under the parent's namespace URI, and the count is written on it.
            xmlWriter = xmlWriter.AddChild(RowPrefix, xmlWriter.NamespaceURI);
            xmlWriter.SetIntegerAttribute("", "", RowCount);
        }
	}
