/*
 * Wraps a picture bullet's Blip. ToXml and ToMarkup emit it as an a:blip child inside the bullet
 * tag, LoadXml reads it from a blip child, and Serialize writes it as a tagged block.
 */
using System.Xml;

internal class PictureBullet : ChartElement
{
    internal BlipElement Blip;

    /// <summary>
    /// Both constructors create Blip, so BulletProperties.Deserialize can call Blip.ReadBinary
    /// straight after construction.
    /// </summary>
    internal PictureBullet()
        : base("a:buBlip")
    {
        Blip = new BlipElement();
    }

    internal PictureBullet(string tagName)
        : base(tagName)
    {
        Blip = new BlipElement();
    }

    internal override string ToXml(string tagName)
    {
        stringBuilder_0.Append("<").Append(tagName).Append(">");
        if (Blip != null)
        {
            stringBuilder_0.Append(Blip.ToXmlString("a:blip"));
        }
        stringBuilder_0.Append("</").Append(tagName).Append(">");
        return stringBuilder_0.ToString();
    }

    internal override string ToMarkup()
    {
        return ToXml(string_1 + ":" + string_0);
    }

    internal override void LoadXml(XmlNode node)
    {
        base.LoadXml(node);
        foreach (XmlNode childNode in node.ChildNodes)
        {
            // If there are several blip children, each one replaces Blip and the last is kept.
            if (childNode.LocalName == "blip")
            {
                Blip = new BlipElement();
                Blip.ReadXml(childNode);
            }
        }
    }

    internal override byte[] Serialize()
    {
        // Block tag 3 is the same value that BulletProperties.Deserialize reads as the picture
        // type.
        class61_0.BeginTaggedBlock(3);
        method_8(0, Blip);
        class61_0.EndTaggedBlock();
        return class61_0.GetTrimmedBuffer();
    }
}
