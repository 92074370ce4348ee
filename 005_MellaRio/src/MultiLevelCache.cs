/*
 * Holds a multi-level cache: a point count, an ordered list of level caches and an optional
 * extension list, read from XML and written as XML or bytes. Levels keep document order in both
 * writers, and the extension list appears only in the XML output.
 */
using System.Collections.Generic;
using System.Xml;

class MultiLevelCache : ChartElement
{
	internal IdValue PointCount;

	internal List<PointCache> Levels;

	internal ExtensionList ExtList;

	internal MultiLevelCache()
	{
		Levels = new List<PointCache>();
	}

	internal override byte[] ToBytes()
	{
		vmethod_36(ElementIds.byte_351, PointCount);
		foreach (PointCache item in Levels)
		{
			vmethod_36(ElementIds.byte_352, item);
		}
		return class61_0.method_92();
	}

	internal override void ReadXml(XmlNode node)
	{
		PointCache item = default(PointCache);
		base.ReadXml(node);
		foreach (XmlNode childNode in node.ChildNodes)
		{
			switch (childNode.LocalName)
			{
			// A repeated ptCount or extLst replaces the earlier one, while every lvl child adds a
			// new level.
			case "ptCount":
				PointCount = new IdValue();
				PointCount.LoadFromXml(childNode);
				break;
			case "lvl":
				item = new PointCache();
				item.ReadXml(childNode);
				Levels.Add(item);
				break;
			case "extLst":
				ExtList = new ExtensionList();
				ExtList.ReadXml(childNode);
				break;
			}
		}
	}

	internal override string ToXml(string elementName)
	{
		int index = 0;
		PointCache level = null;
		stringBuilder_0.Append("<");
		stringBuilder_0.Append(elementName);
		stringBuilder_0.Append(">");
		if (PointCount != null)
		{
			stringBuilder_0.Append(PointCount.ToXml("c:ptCount"));
		}
		for (index = 0; index < Levels.Count; index++)
		{
			level = Levels[index];
			// Null entries are skipped instead of failing. They can only come from direct list
			// edits, since ReadXml adds only new instances.
			if (level != null)
			{
				stringBuilder_0.Append(level.ToXml("c:lvl"));
			}
		}
		if (ExtList != null)
		{
			stringBuilder_0.Append(ExtList.ToXml("c:extLst"));
		}
		stringBuilder_0.Append("</");
		stringBuilder_0.Append(elementName);
		stringBuilder_0.Append(">");
		return stringBuilder_0.ToString();
	}
}
