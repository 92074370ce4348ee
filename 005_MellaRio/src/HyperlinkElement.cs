/*
 * Models a hyperlink: its relationship target, several string options, three flags and an optional
 * sound, converted between XML and a tagged binary record. The binary form puts the strings under
 * tags 0 to 4 and the flags under tags 5 to 7 inside the marker bytes, then the sound as child tag
 * 0. ReadBinary depends on the caller setting HasRelationship first, since that flag decides
 * whether the tag 0 string becomes the link target.
 */
using System;
using System.Linq;
using System.Security;
using System.Xml;
using System.Xml.Serialization;

internal class HyperlinkElement : ChartElement
{
	internal EmbeddedMedia Sound;

	internal string LinkTarget;

	/// <summary>
	/// The string options default to empty and History to true, so fields absent from the input
	/// keep these values.
	/// </summary>
	internal string InvalidUrl = "";

	internal string Action = "";

	internal string TargetFrame = "";

	internal string Tooltip = "";

	internal bool History = true;

	internal bool HighlightClick;

	internal bool EndSound;

	internal bool HasRelationship;

	internal HyperlinkElement()
	{
	}

	internal HyperlinkElement(string elementName) : base(elementName)
	{
	}

	internal override void ReadBinary(PacketBuffer buffer)
	{
		long end = buffer.GetReadPosition() + (long)buffer.ReadInt32() + 4L;
		buffer.SkipRead(1L);
		// The tag 0 string is held here until the whole record is read, and is then used only if
		// HasRelationship is set.
		string text = string.Empty;
		byte tag;
		while ((tag = buffer.ReadByte()) != OfficeValueConverters.SecondaryByteLimit)
		{
			switch (tag)
			{
			case 0:
				text = buffer.ReadSizedString();
				break;
			case 1:
				this.InvalidUrl = buffer.ReadSizedString();
				break;
			case 2:
				this.Action = buffer.ReadSizedString();
				break;
			case 3:
				this.TargetFrame = buffer.ReadSizedString();
				break;
			case 4:
				this.Tooltip = buffer.ReadSizedString();
				break;
			case 5:
				this.History = buffer.ReadBool();
				break;
			case 6:
				this.HighlightClick = buffer.ReadBool();
				break;
			case 7:
				this.EndSound = buffer.ReadBool();
				break;
			}
		}
		while (buffer.GetReadPosition() < end)
		{
			if (buffer.ReadByte() == 0)
			{
				// Binary reading names the sound element snd, while ReadXml uses a:snd.
				this.Sound = new EmbeddedMedia("snd");
				this.Sound.ReadBinary(buffer);
			}
		}
		buffer.SeekRead(end);
		if (this.HasRelationship)
		{
			// Every ampersand becomes a hash, so a stored value of a&b yields the target a#b;
			// without a relationship the target is empty even if tag 0 was present.
			this.LinkTarget = text.Replace("&", "#");
		}
		else
		{
			this.LinkTarget = "";
		}
	}

	internal override string ToXmlString(string tagName)
	{
		this.Builder.Append("<").Append(tagName);
		// Each value passes through SecurityElement.Escape so that characters such as & and quotes
		// do not break the attribute. The History, HighlightClick and EndSound flags are not
		// written to this XML form.
		this.Builder.Append(" r:id=\"").Append(SecurityElement.Escape(this.LinkTarget)).Append("\"");
		this.Builder.Append(" invalidUrl=\"").Append(SecurityElement.Escape(this.InvalidUrl)).Append("\"");
		this.Builder.Append(" action=\"").Append(SecurityElement.Escape(this.Action)).Append("\"");
		this.Builder.Append(" tgtFrame=\"").Append(SecurityElement.Escape(this.TargetFrame)).Append("\"");
		this.Builder.Append(" tooltip=\"").Append(SecurityElement.Escape(this.Tooltip)).Append("\"");
		this.Builder.Append(">");
		this.AppendChildXml(this.Sound, null);
		this.Builder.Append("</").Append(tagName).Append(">");
		return this.Builder.ToString();
	}

	internal override void ReadXml(XmlNode node)
	{
		base.ReadXml(node);
		// Only a child whose local name is snd is read, and if several are present the last one
		// wins.
		foreach (XmlNode childNode in node.ChildNodes)
		{
			if (childNode.LocalName == "snd")
			{
				this.Sound = new EmbeddedMedia("a:snd");
				this.Sound.ReadXml(childNode);
			}
		}
		foreach (XmlAttribute item in node.Attributes)
		{
			switch (item.LocalName)
			{
			case "invalidUrl":
				this.InvalidUrl = item.Value;
				break;
			case "tgtFrame":
				this.TargetFrame = item.Value;
				break;
			// LocalName never includes a prefix, so the "r:id" attribute is matched as "id"; an
			// attribute named "Target" also sets the link.
			case "id":
			case "Target":
				this.LinkTarget = item.Value;
				break;
			case "history":
				this.History = this.ParseBool(item.Value);
				break;
			case "highlightClick":
				this.HighlightClick = this.ParseBool(item.Value);
				break;
			case "endSnd":
				this.EndSound = this.ParseBool(item.Value);
				break;
			case "tooltip":
				this.Tooltip = item.Value;
				break;
			case "action":
				this.Action = item.Value;
				break;
			}
		}
	}

	internal override byte[] ToBinary()
	{
		this.Buffer.WriteByte(OfficeValueConverters.PrimaryByteLimit);
		this.Buffer.WriteOptionalTaggedUnicode(0, this.LinkTarget);
		this.Buffer.WriteOptionalTaggedUnicode(1, this.InvalidUrl);
		this.Buffer.WriteOptionalTaggedUnicode(2, this.Action);
		this.Buffer.WriteOptionalTaggedUnicode(3, this.TargetFrame);
		this.Buffer.WriteOptionalTaggedUnicode(4, this.Tooltip);
		this.Buffer.WriteTaggedBool(5, this.History);
		this.Buffer.WriteTaggedBool(6, this.HighlightClick);
		this.Buffer.WriteTaggedBool(7, this.EndSound);
		this.Buffer.WriteByte(OfficeValueConverters.SecondaryByteLimit);
		this.WriteOptionalChild(0, this.Sound);
		return this.Buffer.GetTrimmedBuffer();
	}
}
