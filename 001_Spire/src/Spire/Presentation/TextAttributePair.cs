/*
 * Holds two strings that this ArchivableObject subclass reads from an XmlElementNode in
 * ReadAttributes and writes back to one in WriteAttributes.
 */
using Spire.Presentation;
using Spire.Presentation.Collections;
using Spire.Presentation.Charts;
using Spire.Presentation.Charts.Entity;
using Spire.Presentation.Drawing;

namespace Spire.Presentation
{
	internal class TextAttributePair : ArchivableObject
	{
		internal override void ReadAttributes(XmlElementNode element)
		{
			int num = 10;
			this.FirstValue = element.dck(TextLineFormatCollection.b("●", num), "", "");
			this.SecondValue = element.GetAttribute(TextLineFormatCollection.b("●", num), "");
		}

		internal override void WriteAttributes(XmlElementNode element)
		{
			int num = 18;
			element.dck(TextLineFormatCollection.b("●", num), "", this.FirstValue, "");
			element.dcl(TextLineFormatCollection.b("●", num), "", this.SecondValue);
		}

		/// <summary>
		/// Both fields start as empty strings, so WriteAttributes never passes null for an instance
		/// whose ReadAttributes was never called.
		/// </summary>
		internal string FirstValue = "";

		internal string SecondValue = "";
	}
}
