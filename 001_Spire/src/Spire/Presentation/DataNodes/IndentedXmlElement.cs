/*
 * Wraps an XML element whose plain text is rebuilt from its child nodes and written back as
 * escaped markup, with an optional link to another element in the same document. CollectInnerText
 * first resolves that link by matching this element's key attribute against the titles of certain
 * elements in the owner document, then concatenates the children into the cached text field.
 * FormatInnerXml goes the other way: it escapes InnerText, moves leading and trailing space runs
 * into a format string and assigns InnerXml.
 */
using System;
using System.Collections;
using System.Security;
using System.Xml;
using Spire.Presentation.Collections;

namespace Spire.Presentation.DataNodes
{
	internal class IndentedXmlElement : XmlElementBase
	{
		private string text;

		/// <summary>
		/// Set only by CollectInnerText when a match is found; otherwise it stays null, and
		/// Reference() returns it unchanged.
		/// </summary>
		internal DocumentElement CurrentReference;

		internal static readonly string TextNodeName;

		internal static readonly string LineNodeName;

		internal static readonly string ElementNamespace;

		public IndentedXmlElement(string prefix, string localName, string namespaceURI, XmlDocument doc)
			: base(prefix, localName, namespaceURI, doc)
		{
		}

		internal override void CollectInnerText()
		{
			base.CollectInnerText();
			// An empty key skips the lookup, and the break below means the first element whose
			// title equals the key wins.
			if (Key() != "")
			{
				IEnumerator enumerator = OwnerDocument.GetElementsByTagName(TextLineFormatCollection.DecodeString("<氨瀲汨氀", 14), ElementNamespace).GetEnumerator();
				try
				{
					while (enumerator.MoveNext())
					{
						DocumentElement element = (DocumentElement)enumerator.Current;
						if (element.GetTitle() == Key())
						{
							CurrentReference = element;
							break;
						}
					}
				}
				finally
				{
					IDisposable disposable = enumerator as IDisposable;
					if (disposable != null)
					{
						disposable.Dispose();
					}
				}
			}
			// Text is appended to the existing field without clearing it, so a second call adds to
			// the earlier result.
			IEnumerator enumerator2 = ChildNodes.GetEnumerator();
			try
			{
				while (enumerator2.MoveNext())
				{
					XmlNode xmlNode = (XmlNode)enumerator2.Current;
					if (xmlNode.NodeType == XmlNodeType.Whitespace || xmlNode.NodeType == XmlNodeType.Text)
					{
						text += xmlNode.InnerText;
						continue;
					}
					if (xmlNode.Name == TextLineFormatCollection.DecodeString("<氨", 14))
					{
						text += TextLineFormatCollection.DecodeString("<氨", 14);
						continue;
					}
					if (!(xmlNode.Name == TextLineFormatCollection.DecodeString("<氨瀲汨氀", 14)))
					{
						continue;
					}
					// Matching children that are not IndentedElement add nothing; one whose
					// IndentCount is 3 adds three spaces.
					IndentedElement indented = xmlNode as IndentedElement;
					if (indented != null)
					{
						text += new string(' ', indented.IndentCount());
					}
				}
			}
			finally
			{
				IDisposable disposable2 = enumerator2 as IDisposable;
				if (disposable2 != null)
				{
					disposable2.Dispose();
				}
			}
		}

		internal override void FormatInnerXml()
		{
			string escaped = SecurityElement.Escape(InnerText);
			int leadingSpaces = 0;
			int trailingSpaces = 0;
			// For "  ab " this yields leadingSpaces 2, trailingSpaces 1 and core "ab"; all-space
			// text is emptied here, leaving trailingSpaces 0.
			while (escaped.Length > 0 && escaped[0] == ' ')
			{
				leadingSpaces++;
				escaped = escaped.Remove(0, 1);
			}
			while (escaped.Length > 0 && escaped[escaped.Length - 1] == ' ')
			{
				trailingSpaces++;
				escaped = escaped.Remove(escaped.Length - 1, 1);
			}
			if (leadingSpaces > 0)
			{
				escaped = string.Format(TextLineFormatCollection.DecodeString("<氨瀲汨氀", 16), leadingSpaces, escaped);
			}
			// This formats the already formatted leading result, so the trailing count ends up
			// outermost.
			if (trailingSpaces > 0)
			{
				escaped = string.Format(TextLineFormatCollection.DecodeString("<氨瀲汨氀", 16), trailingSpaces, escaped);
			}
			InnerXml = escaped.Replace(TextLineFormatCollection.DecodeString("<牡洀", 16), TextLineFormatCollection.DecodeString("<瀲汨氀", 16));
		}

		public string Label()
		{
			return GetAttributeOrDefault(TextLineFormatCollection.DecodeString("", 0), NamespaceURI, "");
		}

		public void Label(string value)
		{
			SetAttribute(TextLineFormatCollection.DecodeString("", 11), NamespaceURI, value);
		}

		public string Key()
		{
			return GetAttributeOrDefault(TextLineFormatCollection.DecodeString("", 8), NamespaceURI, "");
		}

		public DocumentElement Reference()
		{
			return CurrentReference;
		}

		/// <summary>
		/// Only the target's title is stored; CurrentReference stays as it was until
		/// CollectInnerText runs again.
		/// </summary>
		public void Reference(DocumentElement value)
		{
			SetAttribute(TextLineFormatCollection.DecodeString("", 7), NamespaceURI, value.GetTitle());
		}

		public string Text()
		{
			return text;
		}

		/// <summary>
		/// Sets only the cached field; InnerText and InnerXml are untouched.
		/// </summary>
		public void Text(string value)
		{
			text = value;
		}

		static IndentedXmlElement()
		{
			TextNodeName = TextLineFormatCollection.DecodeString("", 13);
			LineNodeName = TextLineFormatCollection.DecodeString("", 13);
			ElementNamespace = TextLineFormatCollection.DecodeString("", 13);
		}
	}
}
