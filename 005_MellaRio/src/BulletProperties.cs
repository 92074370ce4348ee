/*
 * These classes convert bullet-formatting XML elements to a tagged binary form and back.
 * BulletSize dispatches: its ReadXml picks a child element from the node's local name, its ToBytes
 * hands off to that child, and its ReadPayload rebuilds the child from a type byte inside a
 * length-prefixed block. The leaf elements write through the inherited class61_0 writer, opening a
 * block tagged with a type number (1, 2 or 3) and closing it before returning the trimmed buffer.
 */
using System.Xml;

internal class TextColorTx : ChartElement {
	internal TextColorTx() {
	}
	internal TextColorTx(string tagName) : base(tagName) {
	}
	internal TextColorTx(string tagName, string namespaceUri) : base(tagName, namespaceUri) {
	}
	internal override byte[] ToBytes() {
		// The text-relative color is written as an empty block tagged 1, with no payload.
		class61_0.BeginTaggedBlock(1);
		class61_0.EndTaggedBlock();
		return class61_0.GetTrimmedBuffer();
	}
	internal override string ToXml(string tagName) {
		return "";
	}
}

internal class SrgbColor : ChartElement {
	internal ColorChoice2 Value;
	internal SrgbColor() {
	}
	internal SrgbColor(string tagName) : base(tagName) {
	}
	internal SrgbColor(string tagName, string namespaceUri) : base(tagName, namespaceUri) {
	}
	internal long GetFirstValue() {
		return Value.vmethod_43();
	}
	internal long GetSecondValue() {
		return Value.vmethod_44();
	}
	internal long GetThirdValue() {
		return Value.vmethod_45();
	}
	internal long GetFourthValue() {
		return Value.vmethod_46();
	}
	internal override void ReadXml(XmlNode node) {
		base.ReadXml(node);
		// Only the element's first child node is passed to ColorChoice2 to build the color.
		Value = ColorChoice2.smethod_2(node.ChildNodes[0]);
	}
    internal override byte[] ToBytes() {
        class61_0.BeginTaggedBlock(2);
        method_8(0, Value);
        class61_0.EndTaggedBlock();
        return class61_0.GetTrimmedBuffer();
    }
	internal override void ReadPayload(PacketBuffer reader) {
		Value = ColorChoice2.smethod_0(reader);
	}
	internal override string ToXml(string tagName) {
		stringBuilder_0.Append("<").Append(tagName).Append(">");
		vmethod_39(Value, null);
		stringBuilder_0.Append("</").Append(tagName).Append(">");
		return stringBuilder_0.ToString();
	}

}

internal class BulletSize : ChartElement {
	internal ChartElement Child;
	internal BulletSize() {
	}
	internal BulletSize(string tagName) : base(tagName) {
	}
	internal BulletSize(string tagName, string namespaceUri) : base(tagName, namespaceUri) {
	}
	internal override void ReadXml(XmlNode node) {
		base.ReadXml(node);
		string localName = node.LocalName;
		// An unmatched local name leaves Child null, so ToBytes yields an empty array. The percent
		// form is held in a LineSpacingPercent.
		if (!(localName == "buSzTx")) {
			if (!(localName == "buSzPct")) {
				if (localName == "buSzPts") {
					Child = new BulletSizePointsElement("a:buSzPts");
				}
			} else {
				Child = new LineSpacingPercent("a:buSzPct");
			}
		} else {
			Child = new BulletSizeTextElement("a:buSzTx");
		}
		if (Child != null) {
			Child.ReadXml(node);
		}
	}
	internal override byte[] ToBytes() {
		if (Child != null) {
			return Child.ToBytes();
		}
		return new byte[0];
	}
	internal override void ReadPayload(PacketBuffer reader) {
		// The position is read before the length, so the end is start plus 4 length bytes plus
		// length. At position 10 with length 12, the end is 26. With length 0, the position after
		// the read equals the end, and Child stays null.
		long num = reader.GetReadPosition() + reader.ReadInt32() + 4L;
		if (reader.GetReadPosition() == num) {
			return;
		}
		// Type 1 gives the text-relative size and 3 gives points. Any other value is read as a
		// percent.
		byte b = reader.ReadByte();
		if (b == 1) {
			Child = new BulletSizeTextElement();
		} else if (b == 3) {
			BulletSizePointsElement points = new BulletSizePointsElement();
			// The six bytes between the type byte and the 32-bit value are passed over.
			reader.SkipRead(6L);
			points.Points = new int?(reader.ReadInt32());
			Child = points;
		} else {
			LineSpacingPercent percent = new LineSpacingPercent();
			reader.SkipRead(6L);
			percent.Percent = new int?(reader.ReadInt32());
			Child = percent;
		}
		// Seeking to the computed end skips whatever remains in the block on every branch, leaving
		// the reader at the next element.
		reader.SeekRead(num);
	}
	internal override string ToXml(string tagName) {
		return "";
	}
}

internal class BulletSizePointsElement : ChartElement {
	internal int? Points;
	internal BulletSizePointsElement() {
	}
	internal BulletSizePointsElement(string tagName) : base(tagName) {
	}
	internal BulletSizePointsElement(string tagName, string namespaceUri) : base(tagName, namespaceUri) {
	}
	internal override string ToXml(string tagName) {
		stringBuilder_0.Append("<").Append(tagName);
		vmethod_23("val", Points);
		stringBuilder_0.Append("/>");
		return stringBuilder_0.ToString();
	}
	internal override void ReadXml(XmlNode node) {
		base.ReadXml(node);
		foreach (XmlAttribute xmlAttribute in node.Attributes) {
			if (xmlAttribute.LocalName == "val") {
				string value = xmlAttribute.Value;
				if (!string.IsNullOrEmpty(value)) {
					// A missing or empty val leaves Points null. Non-numeric text makes int.Parse
					// throw.
					Points = new int?(int.Parse(value));
				}
			}
		}
	}
	internal override byte[] ToBytes() {
		class61_0.BeginTaggedBlock(3);
		// The sized int32 field with index 0 sits between two limit bytes inside block 3.
		class61_0.WriteByte(OfficeValueConverters.PrimaryByteLimit);
		class61_0.WriteTaggedInt32Sized(0, method_2(0, Points));
		class61_0.WriteByte(OfficeValueConverters.SecondaryByteLimit);
		class61_0.EndTaggedBlock();
		return class61_0.GetTrimmedBuffer();
	}
}

internal class BulletSizeTextElement : ChartElement {
	internal BulletSizeTextElement() {
	}
	internal BulletSizeTextElement(string tagName) : base(tagName) {
	}
	internal BulletSizeTextElement(string tagName, string namespaceUri) : base(tagName, namespaceUri) {
	}
	internal override string ToXml(string tagName) {
		// The element carries no attributes, so its XML is a self-closing tag.
		return "<" + tagName + "/>";
	}
	internal override byte[] ToBytes() {
		class61_0.BeginTaggedBlock(1);
		class61_0.EndTaggedBlock();
		return class61_0.GetTrimmedBuffer();
	}
}
