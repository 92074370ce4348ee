using System;
using Spire.Presentation;
using Spire.Presentation.Collections;
using Spire.Presentation.Charts;
using Spire.Presentation.Charts.Entity;
using Spire.Presentation.Drawing;

namespace Spire.Presentation
{
	internal class AttributeSnapshot
	{
		internal AttributeSnapshot(XmlElementNode A_0)
		{
			this.Load(A_0);
		}

		internal void Load(XmlElementNode A_0)
		{
			int num = 12;
			this.Name = A_0.GetAttribute(TextLineFormatCollection.b("●", num));
			this.Count = A_0.dck(TextLineFormatCollection.b("●", num), "", 0);
		}

		internal void Save(XmlElementNode A_0)
		{
			int num = 14;
			A_0.SetAttribute(TextLineFormatCollection.b("●", num), this.Name);
			A_0.dcl(TextLineFormatCollection.b("●", num), "", this.Count);
		}

		internal string Name;

		internal int Count;
	}
}
