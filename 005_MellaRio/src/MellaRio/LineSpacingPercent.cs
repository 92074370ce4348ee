/*
 * Holds an optional integer line-spacing value from the "val" attribute. After parsing, it passes
 * the value through method_13 with bounds 25000 and 400000. It writes the value back as a val
 * attribute in XML or inside a block tagged 2.
 */
using System.Linq;
using System.Xml;
namespace MellaRio
{
	internal class LineSpacingPercent : ChartElement
	{
		internal int? Percent;

		internal LineSpacingPercent()
		{
		}

		internal LineSpacingPercent(string name)
			: base(name)
		{
		}

		internal LineSpacingPercent(string name, string namespaceUri)
			: base(name, namespaceUri)
		{
		}

		internal override void ParseXml(XmlNode node)
		{
			base.ParseXml(node);
			string attribute = ((XmlElement)node).GetAttribute("val");
			if (!string.IsNullOrEmpty(attribute))
			{
				// int.Parse throws on non-numeric text; a missing or empty attribute leaves
				// Percent null.
				Percent = int.Parse(attribute);
			}
			ClampPercent();
		}

		internal override byte[] ToBytes()
		{
			class61_0.BeginTaggedBlock(2);
			class61_0.WriteByte(OfficeValueConverters.PrimaryByteLimit);
			class61_0.WriteTaggedInt32Sized(0, method_2(0, Percent));
			class61_0.WriteByte(OfficeValueConverters.SecondaryByteLimit);
			class61_0.EndTaggedBlock();
			return class61_0.GetTrimmedBuffer();
		}

		internal override string WriteXml(string tagName)
		{
			// A null Percent yields an empty string, so the element is omitted entirely.
			if (!Percent.HasValue)
			{
				return "";
			}
			stringBuilder_0.Append("<").Append(tagName);
			vmethod_23("val", Percent);
			stringBuilder_0.Append("/>");
			return stringBuilder_0.ToString();
		}

		internal void ClampPercent()
		{
			// Null is left untouched, so nothing is invented for an absent value.
			if (Percent.HasValue)
			{
				int value = Percent.Value;
				Percent = method_13(25000, 400000, value);
			}
		}
	}
}
