/*
 * Holds one style record (name, order, key, fill and line colors, reference, heading, level and a
 * Grade kind) and maps it to and from attributes of an XmlElementNode. An entry is built either
 * from an element, which ReadFromXml reads, or from a kind, optionally with a key.
 * CountKindMatches and CountTitleMatches take text from NodeData and count the other entries in a
 * list that share it with the same kind, storing the count as Order or Level.
 */
using Spire.Presentation.Collections;
using System;

internal class NodeStyleEntry {
	internal string Name = "";
	internal int Order;
	internal string Key = "";
	/// <summary>
	/// These initial colors last only with the element constructor. The kind constructors replace
	/// both with another value.
	/// </summary>
	internal string FillColor = TextLineFormatCollection.b("", 16);
	internal string Reference = "";
	internal string LineColor = TextLineFormatCollection.b("", 16);
	internal string Heading = "";
	internal int Level;
	internal Grade Kind;

	internal string Title() {
		return Heading;
	}

	internal Grade Category() {
		return Kind;
	}

	internal string Label() {
		return Name;
	}

	internal NodeStyleEntry(XmlElementNode element) {
		// With a null element the field defaults stay, and Kind keeps default(Grade).
		if (element != null) {
			this.ReadFromXml(element);
		}
	}

	internal NodeStyleEntry(Grade kind)
		: this(kind, string.Empty) {
		// The chained constructor has already set Key to empty. Here Key is replaced by an
		// uppercase 36-character hyphenated GUID placed between two strings from
		// TextLineFormatCollection.b, so each entry built this way gets a new key.
		this.Key = TextLineFormatCollection.b("", 8) + Guid.NewGuid().ToString().ToUpper() + TextLineFormatCollection.b("", 8);
	}
	internal NodeStyleEntry(Grade kind, string key) {
		this.Key = key;
		this.Kind = kind;
		this.Reference = string.Empty;
		this.Name = string.Empty;
		this.Heading = string.Empty;
		this.FillColor = TextLineFormatCollection.b("", 9);
		this.LineColor = TextLineFormatCollection.b("", 9);
	}

	internal void CountKindMatches(NodeData data, DrawingShapeList entries) {
		if (data == null) {
			throw new ArgumentNullException(TextLineFormatCollection.b("", 9));
		}
		// Name is updated before the loop, so other entries are compared with the new text.
		this.Name = data.GetText();
		int num = 0;
		foreach (NodeStyleEntry entry in entries) {
			// The entry itself is skipped by reference. For example, two other entries with the
			// same name and kind plus one with a different kind give an Order of 2.
			if (entry != this && entry.Label() == this.Name && entry.Category() == this.Kind) {
				num++;
			}
		}
		this.Order = num;
	}

	internal void CountTitleMatches(NodeData data, DrawingShapeList entries) {
		if (data == null) {
			throw new ArgumentNullException(TextLineFormatCollection.b("", 15));
		}
		this.Heading = data.GetText();
		int num = 0;
		foreach (NodeStyleEntry entry in entries) {
			// Same count as in CountKindMatches, but on Heading, and stored as Level.
			if (entry != this && entry.Title() == this.Heading && entry.Category() == this.Kind) {
				num++;
			}
		}
		this.Level = num;
	}

	internal void ApplyFill(NodeData data) {
		if (data == null) {
			throw new ArgumentNullException(TextLineFormatCollection.b("", 9));
		}
		this.FillColor = data.GetText();
	}

	internal void ApplyLine(NodeData data) {
		if (data == null) {
			throw new ArgumentNullException(TextLineFormatCollection.b("", 6));
		}
		this.LineColor = data.GetText();
	}

	internal void SetReference(string reference) {
		// Null is rejected, but an empty string is stored.
		if (reference == null) {
			throw new ArgumentNullException(TextLineFormatCollection.b("", 15));
		}
		this.Reference = reference;
	}

	internal void ReadFromXml(XmlElementNode element) {
		this.Name = element.GetAttribute(TextLineFormatCollection.b("", 9));
		// Numeric and color attributes are read with an explicit default argument, which is 0 for
		// Order and Level.
		this.Order = element.GetIntAttribute(TextLineFormatCollection.b("", 9), "", 0);
		this.Key = element.GetAttribute(TextLineFormatCollection.b("", 9));
		this.FillColor = element.GetStringAttribute(TextLineFormatCollection.b("", 9), "", TextLineFormatCollection.b("", 9));
		this.Reference = element.GetStringAttribute(TextLineFormatCollection.b("", 9), "", "");
		this.LineColor = element.GetStringAttribute(TextLineFormatCollection.b("", 9), "", TextLineFormatCollection.b("", 9));
		this.Heading = element.GetAttribute(TextLineFormatCollection.b("", 9));
		this.Level = element.GetIntAttribute(TextLineFormatCollection.b("", 9), "", 0);
		string attribute = element.GetStringAttribute(TextLineFormatCollection.b("", 9), "", TextLineFormatCollection.b("", 9));
		// Kind is set from the first of four strings that the attribute equals. A null or
		// unmatched attribute leaves Kind unchanged.
		if (attribute != null) {
			if (attribute == TextLineFormatCollection.b("", 9)) {
				this.Kind = Grade.Primary;
				return;
			}
			if (attribute == TextLineFormatCollection.b("", 9)) {
				this.Kind = Grade.Secondary;
				return;
			}
			if (attribute == TextLineFormatCollection.b("", 9)) {
				this.Kind = Grade.Tertiary;
				return;
			}
			if (attribute == TextLineFormatCollection.b("", 9)) {
				this.Kind = Grade.Quaternary;
			}
		}
	}

	internal void WriteToXml(XmlElementNode element) {
		// Key is written first, then the kind, heading, name, level, order, colors and reference.
		element.SetAttribute(TextLineFormatCollection.b("", 15), this.Key);
		// A Kind outside the four named Grade values writes no kind attribute.
		switch (this.Kind) {
		case Grade.Primary:
			element.SetAttributeValue(TextLineFormatCollection.b("", 15), "", TextLineFormatCollection.b("", 15), TextLineFormatCollection.b("", 15));
			break;
		case Grade.Secondary:
			element.SetAttributeValue(TextLineFormatCollection.b("", 15), "", TextLineFormatCollection.b("", 15), TextLineFormatCollection.b("", 15));
			break;
		case Grade.Tertiary:
			element.SetAttributeValue(TextLineFormatCollection.b("", 15), "", TextLineFormatCollection.b("", 15), TextLineFormatCollection.b("", 15));
			break;
		case Grade.Quaternary:
			element.SetAttributeValue(TextLineFormatCollection.b("", 15), "", TextLineFormatCollection.b("", 15), TextLineFormatCollection.b("", 15));
			break;
		}
		element.SetAttribute(TextLineFormatCollection.b("", 15), this.Heading);
		element.SetAttribute(TextLineFormatCollection.b("", 15), this.Name);
		element.SetAttributeValue(TextLineFormatCollection.b("", 15), "", this.Level);
		element.SetAttributeValue(TextLineFormatCollection.b("", 15), "", this.Order);
		element.SetAttributeValue(TextLineFormatCollection.b("", 15), "", this.FillColor, TextLineFormatCollection.b("", 15));
		element.SetAttributeValue(TextLineFormatCollection.b("", 15), "", this.LineColor, TextLineFormatCollection.b("", 15));
		element.SetAttributeValue(TextLineFormatCollection.b("", 15), "", this.Reference, "");
	}
}
