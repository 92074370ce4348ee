/*
 * Maps the placement words b, tr, l, r and t to five ThemeKind members and back. The inherited
 * has-value flag records whether a known word or byte was seen. ReadFromXml and SetFromByte set
 * the value, and ToXmlString and WriteBinary emit it only while the flag is set.
 */
using System.Xml;

class LegendPosition : ChartElement
{
    internal ThemeKind Value = ThemeKind.Item0;
    internal LegendPosition() : base() { }

    internal override byte[] WriteBinary()
    {
        // Without a value the binary form is an empty array.
        if (HasValue())
        {
            WriteByte(ElementIds.LegendPositionValue, (byte)Value);
            return this.Writer.ToArray();
        }

        return new byte[] { };
    }

    internal void ParseValue(string text)
    {
        // The flag is raised and then lowered for an unknown word, so "top" or "B" leaves it false
        // and Value keeps its previous member. The method returns nothing, so callers learn the
        // outcome only through HasValue.
        this.SetHasValue(true);
        if ("b" == text) {
            Value = ThemeKind.Item0;
        } else if ("tr" == text) {
            Value = ThemeKind.Item1;
        } else if ("l" == text) {
            Value = ThemeKind.Item2;
        } else if ("r" == text) {
            Value = ThemeKind.Item3;
        } else if ("t" == text) {
            Value = ThemeKind.Item4;
        } else {
            this.SetHasValue(false);
        }
    }

    internal string ToValueString(ThemeKind kind)
    {
        // Mirrors ParseValue exactly; for example, Item1 gives "tr" and Item4 gives "t". Any other
        // member gives an empty string.
        if (ThemeKind.Item0 == kind) { return "b";
        } else if (ThemeKind.Item1 == kind) { return "tr";
        } else if (ThemeKind.Item2 == kind) { return "l";
        } else if (ThemeKind.Item3 == kind) { return "r";
        } else if (ThemeKind.Item4 == kind) { return "t";
        }

        return string.Empty;
    }

    internal override void ReadFromXml(XmlNode node)
    {
        base.ReadFromXml(node);
        foreach (XmlAttribute attribute in node.Attributes) {
            if (attribute.LocalName == "val") {
                this.ParseValue(attribute.Value);
            }
        }
    }

    internal override string ToXmlString(string tagName)
    {
        Builder.Append("<");
        Builder.Append(tagName);
        // Without a value the element is self-closed with no attributes.
        if (this.HasValue())
        {
            this.AppendAttribute("val", this.ToValueString(this.Value));
        }

        Builder.Append("/>");
        return Builder.ToString();
    }

    internal LegendPosition SetFromByte(byte value)
    {
        // Reverses the byte cast used in WriteBinary. A byte naming none of the five members
        // leaves Value and the flag unchanged. Returns this for chaining.
        switch ((ThemeKind)(value))
        {
            case ThemeKind.Item0:
                Value = ThemeKind.Item0;
                this.SetHasValue(true);
                break;
            case ThemeKind.Item1:
                Value = ThemeKind.Item1;
                this.SetHasValue(true);
                break;
            case ThemeKind.Item2:
                Value = ThemeKind.Item2;
                this.SetHasValue(true);
                break;
            case ThemeKind.Item3:
                Value = ThemeKind.Item3;
                this.SetHasValue(true);
                break;
            case ThemeKind.Item4:
                Value = ThemeKind.Item4;
                this.SetHasValue(true);
                break;
        }

        return this;
    }
}
