using Spire.Presentation;
using Spire.Presentation.Collections;
using Spire.Presentation.Charts;
using Spire.Presentation.Charts.Entity;
using Spire.Presentation.Drawing;

namespace Spire.Presentation
{
	internal class TextAttributePair : ArchivableObject
	{
		internal override void ReadAttributes(XmlElementNode A_0)
		{
			int num = 10;
			this.FirstValue = A_0.dck(TextLineFormatCollection.b("●", num), "", "");
			this.SecondValue = A_0.GetAttribute(TextLineFormatCollection.b("●", num), "");
		}

		internal override void WriteAttributes(XmlElementNode A_0)
		{
			int num = 18;
			A_0.dck(TextLineFormatCollection.b("●", num), "", this.FirstValue, "");
			A_0.dcl(TextLineFormatCollection.b("●", num), "", this.SecondValue);
		}

		internal string FirstValue = "";

		internal string SecondValue = "";
	}
}
