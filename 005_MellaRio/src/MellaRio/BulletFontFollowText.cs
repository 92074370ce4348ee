/*
 * Marks a bullet font that follows the surrounding text; it carries no data, so its XML is a
 * self-closing tag and its binary form an empty block tagged 1.
 */
namespace MellaRio
{
	internal class BulletFontFollowText : ChartElement
	{
		internal BulletFontFollowText()
		{
		}

		internal BulletFontFollowText(string name)
			: base(name)
		{
		}

		internal BulletFontFollowText(string name, string namespaceUri)
			: base(name, namespaceUri)
		{
		}

		internal override string ToXml()
		{
			// The tag name is string_1 and string_0 joined by a colon.
			return WriteXml(string_1 + ":" + string_0);
		}

		internal override byte[] ToBytes()
		{
			class61_0.BeginTaggedBlock(1);
			class61_0.EndTaggedBlock();
			return class61_0.GetTrimmedBuffer();
		}

		internal override string WriteXml(string tagName)
		{
			return "<" + tagName + "/>";
		}
	}
}
