/*
 * Holds a paragraph's bullet font setting as either a "follow the text" marker or an explicit font
 * face, picked from the XML element's local name. Writing delegates to the held element: XML is
 * emitted by it directly, while binary wraps its bytes in a block tagged 2 for a font face and 1
 * otherwise. ReadBinary reverses that tag choice.
 */
using System.Xml;
namespace MellaRio
{
	internal class BulletFont : ChartElement
	{
		internal ChartElement Font;

		internal BulletFont()
		{
		}

		internal BulletFont(string name)
			: base(name)
		{
		}

		internal BulletFont(string name, string namespaceUri)
			: base(name, namespaceUri)
		{
		}

		internal override void ParseXml(XmlNode node)
		{
			base.ParseXml(node);
			switch (node.LocalName)
			{
			case "buFontTx":
				Font = new BulletFontFollowText("a:buFontTx");
				break;
			case "buFont":
				Font = new FontFaceElement("a:buFont");
				break;
			}
			// Any other local name leaves Font as it was.
			if (Font != null)
			{
				Font.ParseXml(node);
			}
		}

		internal override byte[] ToBytes()
		{
			if (Font != null)
			{
				if (Font is FontFaceElement)
				{
					class61_0.BeginTaggedBlock(2);
					class61_0.WriteOptionalBytes(Font.ToBytes());
					class61_0.EndTaggedBlock();
				}
				else
				{
					class61_0.BeginTaggedBlock(1);
					class61_0.WriteOptionalBytes(Font.ToBytes());
					class61_0.EndTaggedBlock();
				}
				return class61_0.GetTrimmedBuffer();
			}
			// With no font, no block is written at all.
			return new byte[0];
		}

		internal override void ReadBinary(PacketBuffer reader)
		{
			// The end offset counts the 4-byte length field itself: position 10 and length 6 give
			// end 20.
			long end = reader.GetReadPosition() + reader.ReadInt32() + 4;
			if (reader.GetReadPosition() == end)
			{
				// A zero length leaves Font unchanged.
				return;
			}
			if (reader.ReadByte() == 2)
			{
				FontFaceElement fontFace = new FontFaceElement();
				fontFace.method_3("a:buFont");
				fontFace.ReadBinary(reader);
				Font = fontFace;
			}
			else
			{
				// Any tag other than 2 means follow-text, and no payload is read; SeekRead then
				// skips to end either way.
				Font = new BulletFontFollowText();
			}
			reader.SeekRead(end);
		}

		internal virtual bool HasFont()
		{
			return Font is FontFaceElement;
		}

		internal override string WriteXml(string tagName)
		{
			if (Font != null)
			{
				return Font.WriteXml(tagName);
			}
			return "";
		}

		internal override string ToXml()
		{
			if (Font != null)
			{
				return Font.ToXml();
			}
			return "";
		}
	}
}
