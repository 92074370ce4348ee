/*
 * Holds a name string and an integer count taken from attributes of an XmlElementNode; the
 * constructor loads them at once, and Save writes the current field values onto a given element.
 */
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
		internal AttributeSnapshot(XmlElementNode element)
		{
			this.Load(element);
		}

		internal void Load(XmlElementNode element)
		{
			int num = 12;
			this.Name = element.GetAttribute(TextLineFormatCollection.b("●", num));
			// Count is read through dck, which here gets 0 as its final argument.
			this.Count = element.dck(TextLineFormatCollection.b("●", num), "", 0);
		}

		internal void Save(XmlElementNode element)
		{
			int num = 14;
			element.SetAttribute(TextLineFormatCollection.b("●", num), this.Name);
			element.dcl(TextLineFormatCollection.b("●", num), "", this.Count);
		}

		internal string Name;

		internal int Count;
	}
}
