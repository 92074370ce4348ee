/*
 * Reads and writes one XML element that carries an optional text attribute and at most one child,
 * which is one of six formatting types: margins, bullet, gradient fill, color scheme, font or
 * alignment. ReadContent goes through the element's children with an XmlReader, builds the
 * matching child from the reader and skips any other element. WriteContent does the reverse by
 * writing the wrapper, the attribute, the stored child through that child's own writer, and then
 * the end tag. CreateElement is reached through the delegate built in InitializeHandlers and
 * creates an empty child by name; it fills the same single slot that reading uses.
 */
using System;
using System.Xml;
using Spire.Presentation.Collections;

namespace Spire.Presentation.Collections
{
	internal class FormatBlockSerializer : XmlElementBase2
	{
		public const string EmptyText = "";

		private string text;

		private ChildElement element;

		private ChildElement.ElementHandler handler;

		protected override void ReadContent(XmlReader reader)
		{
			string localName = reader.LocalName;
			this.ReadAttributes(reader);
			if (reader.IsEmptyElement)
			{
				return;
			}
			// This flag is set after reader.Skip(), which has already moved to the next node, so
			// the loop must not call Read() again or that node would be lost. At EOF a Read() is
			// still forced, which returns false and ends the loop.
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
				// Reading stops at the closing tag of this element, so the reader is left
				// positioned on it.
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
					// Each recognised child overwrites the slot, so when several recognised
					// children occur only the last one is kept.
					this.element = ChildElement.ᜀ<ElementMargins>("", new ElementMargins(reader));
				}
				else if (name == "")
				{
					this.element = ChildElement.ᜀ<BulletFormat>("", new BulletFormat(reader));
				}
				else if (name == "")
				{
					this.element = ChildElement.ᜀ<GradientFill>("", new GradientFill(reader));
				}
				else if (name == "")
				{
					this.element = ChildElement.ᜀ<ColorScheme3>("", new ColorScheme3(reader));
				}
				else if (name == "")
				{
					this.element = ChildElement.ᜀ<FontFormat>("", new FontFormat(reader));
				}
				else if (name == "")
				{
					this.element = ChildElement.ᜀ<AlignmentFormat>("", new AlignmentFormat(reader));
				}
				else
				{
					// An unrecognised child is skipped together with its whole subtree.
					reader.Skip();
					skipped = true;
				}
			}
		}

		private void ReadAttributes(XmlReader reader)
		{
			while (reader.MoveToNextAttribute())
			{
				if (reader.Prefix == "")
				{
					continue;
				}
				string name = this.ᜂ(reader);
				if (name == "")
				{
					this.text = reader.Value;
				}
			}
			// This returns the reader from its last attribute to the element node, so that
			// IsEmptyElement and the child loop in ReadContent test the element itself.
			reader.MoveToElement();
		}

		public FormatBlockSerializer(XmlReader reader) : base(reader)
		{
		}

		public FormatBlockSerializer()
		{
		}

		protected override void ResetText()
		{
			this.text = "";
		}

		protected override void InitializeHandlers()
		{
			this.handler = new ChildElement.ElementHandler(this.CreateElement);
		}

		protected override void OnReset()
		{
		}

		public override void WriteContent(string localName, XmlWriter writer, string ns)
		{
			writer.WriteStartElement(localName, ns, null);
			// The attribute is written only when text differs from the value that ResetText
			// assigns.
			if (this.text != "")
			{
				writer.WriteAttributeString("", this.text);
			}
			if (this.element != null)
			{
				// The child's stored name selects the typed writer. When the name is null or
				// unmatched, only an empty wrapper element is written.
				string name = this.element.ᜂ();
				if (name != null)
				{
					if (name == "")
					{
						this.element.ᜁ<ElementMargins>().WriteElement("", writer, this.element.ᜂ());
					}
					else if (name == "")
					{
						this.element.ᜁ<BulletFormat>().ᜀ("", writer, this.element.ᜂ());
					}
					else if (name == "")
					{
						this.element.ᜁ<GradientFill>().ᜀ("", writer, this.element.ᜂ());
					}
					else if (name == "")
					{
						this.element.ᜁ<ColorScheme3>().WriteXml("", writer, this.element.ᜂ());
					}
					else if (name == "")
					{
						this.element.ᜁ<FontFormat>().ᜀ("", writer, this.element.ᜂ());
					}
					else if (name == "")
					{
						this.element.ᜁ<AlignmentFormat>().ᜀ("", writer, this.element.ᜂ());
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
			// The slot holds a single child, so a second creation throws instead of replacing it.
			// This differs from ReadContent, which silently overwrites.
			if (this.element != null)
			{
				throw new Exception("");
			}
			if (name == "")
			{
				this.element = ChildElement.ᜀ<ElementMargins>("", new ElementMargins());
			}
			else if (name == "")
			{
				this.element = ChildElement.ᜀ<BulletFormat>("", new BulletFormat());
			}
			else if (name == "")
			{
				this.element = ChildElement.ᜀ<GradientFill>("", new GradientFill());
			}
			else if (name == "")
			{
				this.element = ChildElement.ᜀ<ColorScheme3>("", new ColorScheme3());
			}
			else if (name == "")
			{
				this.element = ChildElement.ᜀ<FontFormat>("", new FontFormat());
			}
			else if (name == "")
			{
				this.element = ChildElement.ᜀ<AlignmentFormat>("", new AlignmentFormat());
			}
			else
			{
				// An unknown name throws, and the name is appended to the message.
				throw new Exception("" + name);
			}
			return this.element;
		}

		public string Text()
		{
			return this.text;
		}

		public void SetText(string value)
		{
			this.text = value;
		}

		public ChildElement Elements()
		{
			return this.element;
		}

		public void SetElements(ChildElement value)
		{
			this.element = value;
		}

		public delegate FormatBlockSerializer ItemFactory();

		public delegate void ItemAction(FormatBlockSerializer item);

		public delegate void ItemCallback(FormatBlockSerializer item);
	}
}
