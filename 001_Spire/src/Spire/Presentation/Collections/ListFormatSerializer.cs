/*
 * Reads and writes an XML wrapper element that holds at most one child, either a BulletFormat3 or
 * a ListEntryFormat, and no attributes, because ReadAttributes is empty. ReadListContent goes
 * through the children, builds the recognised one from the reader and skips the rest.
 * WriteListContent writes the wrapper, then the stored child through that child's own writer.
 * CreateElement is reached through the handler set in InitializeListHandlers and creates an empty
 * child by name in the same single slot.
 */
using System;
using System.Xml;
using Spire.Presentation.Collections;

namespace Spire.Presentation.Collections
{
	internal class ListFormatSerializer : XmlElementBase2
	{
		private ChildElement element;

		private ChildElement.ElementHandler handler;

		protected override void ReadListContent(XmlReader reader)
		{
			string localName = reader.LocalName;
			this.ReadAttributes(reader);
			if (reader.IsEmptyElement)
			{
				return;
			}
			// This flag is set after reader.Skip(), which has already advanced to the next node,
			// so Read() is not called again unless the reader is at EOF.
			bool skipped = false;
			for (;;)
			{
				if (!skipped || reader.EOF)
				{
					if (!reader.Read())
					{
						return;
					}
				}
				if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == localName)
				{
					return;
				}
				skipped = false;
				if (reader.NodeType != XmlNodeType.Element)
				{
					continue;
				}
				string name = reader.LocalName;
				if (name == "")
				{
					// A later recognised child replaces an earlier one, so only the last is kept.
					this.element = ChildElement.ᜀ<BulletFormat3>("", new BulletFormat3(reader));
				}
				else if (name == "")
				{
					this.element = ChildElement.ᜀ<ListEntryFormat>("", new ListEntryFormat(reader));
				}
				else
				{
					reader.Skip();
					skipped = true;
				}
			}
		}

		private void ReadAttributes(XmlReader reader)
		{
		}

		public ListFormatSerializer(XmlReader reader) : base(reader)
		{
		}

		public ListFormatSerializer()
		{
		}

		protected override void ResetList()
		{
		}

		protected override void InitializeListHandlers()
		{
			this.handler = new ChildElement.ElementHandler(this.CreateElement);
		}

		protected override void OnListReset()
		{
		}

		public override void WriteListContent(string localName, XmlWriter writer, string ns)
		{
			// When no child is stored, the wrapper is written empty.
			writer.WriteStartElement(localName, ns, null);
			if (this.element != null)
			{
				string name = this.element.ᜂ();
				if (name != null)
				{
					if (name == "")
					{
						this.element.ᜁ<BulletFormat3>().ᜀ("", writer, this.element.ᜂ());
					}
					else if (name == "")
					{
						this.element.ᜁ<ListEntryFormat>().ᜀ("", writer, this.element.ᜂ());
					}
				}
			}
			writer.WriteEndElement();
		}

		public ChildElement.ElementHandler Handler()
		{
			return this.handler;
		}

		private ChildElement CreateElement(string name)
		{
			// Creating a second child throws, because the slot is meant to be filled only once.
			// Reading, by contrast, overwrites it.
			if (this.element != null)
			{
				throw new Exception("");
			}
			if (name == "")
			{
				this.element = ChildElement.ᜀ<BulletFormat3>("", new BulletFormat3());
			}
			else if (name == "")
			{
				this.element = ChildElement.ᜀ<ListEntryFormat>("", new ListEntryFormat());
			}
			else
			{
				throw new Exception("" + name);
			}
			return this.element;
		}

		public ChildElement Elements()
		{
			return this.element;
		}

		public void SetElements(ChildElement value)
		{
			this.element = value;
		}

		public delegate void ListAction(ListFormatSerializer item);

		public delegate void ListCallback(ListFormatSerializer item);

		public delegate ListFormatSerializer ListFactory();
	}
}
