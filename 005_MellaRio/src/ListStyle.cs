/*
 * Keeps the paragraph properties of a list style in ten slots: indexes 0 to 8 hold lvl1pPr to
 * lvl9pPr and index 9 holds defPPr. Slots are converted between XML and a tagged binary form in
 * which each tag is the slot index. ToXml skips empty slots.
 */
using System.Xml;

internal class ListStyle : ChartElement
{
	internal ParagraphProperties[] levels;

	internal ListStyle()
	{
		// Ten slots: nine outline levels plus the default paragraph properties at index 9.
		levels = new ParagraphProperties[10];
	}

	internal override string ToXml(string elementName)
	{
		builder.Append("<").Append(elementName).Append(">");
		ParagraphProperties[] array = levels;
		// Slots are written in index order, so defPPr comes after lvl9pPr whatever order the
		// source had.
		foreach (ParagraphProperties level in array)
		{
			if (level != null)
			{
				builder.Append(level.ToXml());
			}
		}
		builder.Append("</").Append(elementName).Append(">");
		return builder.ToString();
	}

	internal override void LoadFromXml(XmlNode node)
	{
		base.LoadFromXml(node);
		foreach (XmlNode childNode in node.ChildNodes)
		{
			ParagraphProperties paragraph = null;
			int index = -1;
			string localName = childNode.LocalName;
			uint hash = NameHasher.Hash(localName);
			// A hash comparison finds a candidate and the string check confirms it; for example,
			// lvl3pPr sets index 2. Children with any other name leave index at -1 and are
			// ignored.
			if (hash <= 1118934947u)
			{
				if (hash <= 558023245u)
				{
					switch (hash)
					{
					case 558023245u:
						if (localName == "lvl6pPr")
						{
							index = 5;
						}
						break;
					case 54132752u:
						if (localName == "lvl7pPr")
						{
							index = 6;
						}
						break;
					}
				}
				else
				{
					switch (hash)
					{
					case 1118934947u:
						if (localName == "lvl8pPr")
						{
							index = 7;
						}
						break;
					case 877257214u:
						if (localName == "lvl9pPr")
						{
							index = 8;
						}
						break;
					case 830214284u:
						if (localName == "lvl3pPr")
						{
							index = 2;
						}
						break;
					}
				}
			}
			else if (hash <= 2077796218u)
			{
				switch (hash)
				{
				case 2077796218u:
					if (localName == "lvl5pPr")
					{
						index = 4;
					}
					break;
				case 1221678441u:
					if (localName == "lvl2pPr")
					{
						index = 1;
					}
					break;
				}
			}
			else if (hash != 2335039423u)
			{
				if (hash != 3083708314u)
				{
					if (hash == 4001478006u && localName == "lvl1pPr")
					{
						index = 0;
					}
				}
				else if (localName == "defPPr")
				{
					index = 9;
				}
			}
			else if (localName == "lvl4pPr")
			{
				index = 3;
			}
			if (index != -1)
			{
				// The element name is a: plus the child's local name, so the slot writes itself
				// back under the same name. A later child with the same name replaces the earlier
				// one in its slot.
				paragraph = new ParagraphProperties("a:" + localName);
				paragraph.LoadXml(childNode);
				levels[index] = paragraph;
			}
		}
	}

	internal override byte[] ToBytes()
	{
		// Each slot's index is used as its binary tag, which ReadBinary uses directly as the array
		// index.
		WriteChild(0, levels[0]);
		WriteChild(1, levels[1]);
		WriteChild(2, levels[2]);
		WriteChild(3, levels[3]);
		WriteChild(4, levels[4]);
		WriteChild(5, levels[5]);
		WriteChild(6, levels[6]);
		WriteChild(7, levels[7]);
		WriteChild(8, levels[8]);
		WriteChild(9, levels[9]);
		return buffer.GetTrimmedBuffer();
	}

	internal override void ReadBinary(PacketBuffer reader)
	{
		long end = reader.GetReadPosition() + reader.ReadInt32() + 4;
		// names maps each binary tag back to its element name, in the same slot order as
		// LoadFromXml. A tag must be 0 to 9, as ToBytes writes it.
		string[] names = new string[10] { "a:lvl1pPr", "a:lvl2pPr", "a:lvl3pPr", "a:lvl4pPr", "a:lvl5pPr", "a:lvl6pPr", "a:lvl7pPr", "a:lvl8pPr", "a:lvl9pPr", "a:defPPr" };
		while (reader.GetReadPosition() < end)
		{
			ParagraphProperties paragraph = new ParagraphProperties();
			byte levelIndex = reader.ReadByte();
			paragraph.SetElementName(names[levelIndex]);
			paragraph.Deserialize(reader);
			levels[levelIndex] = paragraph;
		}
		// Realigns the reader to the end of the record after the last level is read.
		reader.SeekRead(end);
	}
}
