/*
 * Effect entry that keeps only the ref attribute of its node and writes it back as a self-closing
 * tag.
 */
using System.Xml;

namespace MellaRio.Core.Spreadsheet.Charts
{
	internal class EffectReference : EffectBase
	{
		internal EffectReference()
		{
		}

		internal EffectReference(string tagName) : base(tagName)
		{
		}

		internal override void LoadFromXml(XmlNode node)
		{
			base.LoadFromXml(node);
			foreach (object obj in node.Attributes)
			{
				XmlAttribute xmlAttribute = (XmlAttribute)obj;
				if (xmlAttribute.LocalName == "ref")
				{
					this.ReferenceId = xmlAttribute.Value;
				}
			}
		}

		internal override string BuildXmlString(string tagName)
		{
			this.xmlBuilder.Append("<").Append(tagName);
			this.xmlBuilder.Append(" ref=\"").Append(this.ReferenceId).Append("\" />");
			return this.xmlBuilder.ToString();
		}

		/// <summary>
		/// Stays empty when the node has no ref attribute, and BuildXmlString then emits ref="".
		/// </summary>
		internal string ReferenceId = string.Empty;
	}
}
