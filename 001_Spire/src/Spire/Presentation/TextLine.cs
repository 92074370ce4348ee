/*
 * Keeps three spacing values, each NaN until set, and moves them between these fields and an XML
 * element in the same order for reading and writing. Read and Write first call an inherited helper
 * with the element's own namespace. A second class passes a fixed three-entry name array to an
 * inherited helper for a node.
 */
using Spire.Presentation.Collections;
namespace Spire.Presentation
{
		internal class TextLineSpacingSerializer : ElementSerializerBase
	{
		internal float SpaceBefore = float.NaN;

		internal float SpaceAfter = float.NaN;

		internal float LineSpacing = float.NaN;

		internal TextLineSpacingSerializer()
		{
		}

		internal override void Read(XmlElementNode element)
		{
			pht(element, "", element.NamespaceURI);
			// Each read passes NaN as its last argument, the same value the fields start with.
			SpaceBefore = element.__nef2d127de37b942baad06145("", "", float.NaN);

			SpaceAfter = element.__nef2d127de37b942baad06145("", "", float.NaN);

			LineSpacing = element.__nef2d127de37b942baad06145("", "", float.NaN);
		}

		internal override void Write(XmlElementNode element)
		{
			phu(element, "", element.NamespaceURI);
			element.__nd4735e3a265e16eee03f5971("", "", SpaceBefore, float.NaN);
			element.__nd4735e3a265e16eee03f5971("", "", SpaceAfter, float.NaN);
			element.__nd4735e3a265e16eee03f5971("", "", LineSpacing, float.NaN);
		}
	}

	internal class LineSpacingAttributeWriter : AttributeWriterBase
	{
		private static readonly string[] AttributeNames = new string[3]
		{
			"9", "9", "9"
		};
		
		internal LineSpacingAttributeWriter()
		{
		}

		internal void WriteAttributes(XmlElementNode node)
		{
			rpf(node, AttributeNames, "");
		}
	}
}
