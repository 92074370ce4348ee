/*
 * Writes worksheet drawing shapes as XML through an XmlWriter. WriteShapeType emits a shape-type
 * element keyed by the id that the subclass returns from GetObjectId. WriteShape emits one shape
 * element: id and record attributes first, then style, inset, fill and line attributes, then a
 * nested element carrying the style attribute and anchor, then client data tagged with
 * GetObjectType. Subclasses fill in the element bodies by overriding the empty virtual hooks and
 * AddStyleValues. Both style writers build their list through AddStyleValues, so an override
 * changes the output of both.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Xml;
using MellaRio;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.XmlSerialization;

/// <summary>
/// Subclasses must supply GetObjectId and GetObjectType; every other member here has a working
/// default.
/// </summary>
internal abstract class ShapeXmlWriter : TextBoxShapeWriter
{
	[SpecialName]
	protected abstract int GetObjectId();

	[SpecialName]
	protected abstract string GetObjectType();

	/// <summary>
	/// Throws only on a null writer. The element is opened and closed here, so
	/// WriteShapeTypeContent must write its output inside it and leave no element open.
	/// </summary>
	public override void WriteShapeType(XmlWriter writer, Type shapeType)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 0));
		}
		writer.WriteStartElement(RecordTableEnumerator.b("", 0), RecordTableEnumerator.b("", 0));
		// The same object id is written twice: once through a format string here, and as its plain
		// ToString() value in the namespaced attribute two lines below.
		string value = string.Format(RecordTableEnumerator.b("", 0), GetObjectId());
		writer.WriteAttributeString(RecordTableEnumerator.b("", 0), value);
		writer.WriteAttributeString(RecordTableEnumerator.b("", 0), RecordTableEnumerator.b("", 0));
		writer.WriteAttributeString(RecordTableEnumerator.b("", 0), RecordTableEnumerator.b("", 0), GetObjectId().ToString());
		writer.WriteAttributeString(RecordTableEnumerator.b("", 0), RecordTableEnumerator.b("", 0));
		WriteShapeTypeContent(writer);
		writer.WriteEndElement();
	}

	protected virtual void WriteShapeTypeContent(XmlWriter writer)
	{
	}

	public override void WriteShape(XmlWriter writer, XlsShape shape, WorksheetDataHolder dataHolder, RelationsCollection relations)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 3));
		}
		if (shape == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 3));
		}
		// Every text-box setting below is read through this cast.
		TextBoxShapeBase textBoxShapeBase = shape as TextBoxShapeBase;
		writer.WriteStartElement(RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3));
		// The reference value is '#' followed by the formatted result of InnerSpRecord.fek(). It
		// is written after the id attribute.
		string value = '#' + string.Format(RecordTableEnumerator.b("", 3), shape.InnerSpRecord.fek());
		string value2 = string.Format(RecordTableEnumerator.b("", 3), shape.ShapeId);
		writer.WriteAttributeString(RecordTableEnumerator.b("", 3), value2);
		writer.WriteAttributeString(RecordTableEnumerator.b("", 3), value);
		// Adds an attribute only when AddStyleValues produced at least one entry, and the base
		// AddStyleValues always adds one.
		WriteStyleList(writer, shape);
		// When no InsetMode is set, a fixed fallback value is written instead.
		if (textBoxShapeBase.InsetMode != null)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3), textBoxShapeBase.InsetMode);
		}
		else
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3));
		}
		// The color attribute is written only when FillColor differs from DefaultColors.ezp. With
		// a fill it takes Fill.ForeColor and WriteFill is then called; without a fill it takes
		// Fill.BackColor, after a fixed attribute.
		if (textBoxShapeBase.HasFill)
		{
			if (textBoxShapeBase.FillColor != DefaultColors.ezp)
			{
				string value5 = FormatColor(textBoxShapeBase.Fill.ForeColor);
				writer.WriteAttributeString(RecordTableEnumerator.b("", 3), value5);
			}
			WriteFill(writer, textBoxShapeBase, dataHolder, relations);
		}
		else
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3));
			if (textBoxShapeBase.FillColor != DefaultColors.ezp)
			{
				string value3 = FormatColor(textBoxShapeBase.Fill.BackColor);
				writer.WriteAttributeString(RecordTableEnumerator.b("", 3), value3);
			}
		}
		// Line attributes are emitted only when HasLineFormat is false.
		if (!textBoxShapeBase.HasLineFormat)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3));
			if (textBoxShapeBase.Line.BackColor != DefaultColors.ezp)
			{
				string value6 = FormatColor(textBoxShapeBase.Line.BackColor);
				writer.WriteAttributeString(RecordTableEnumerator.b("", 3), value6);
			}
			// A weight of zero or less writes no attribute. A positive weight such as 0.75 is
			// written as its ToString() text followed by a fixed suffix.
			if (textBoxShapeBase.Line.Weight > 0.0)
			{
				string value4 = textBoxShapeBase.Line.Weight.ToString() + RecordTableEnumerator.b("", 3);
				writer.WriteAttributeString(RecordTableEnumerator.b("", 3), value4);
			}
		}
		// The closing calls run innermost first: the anchor's element closes, then the
		// style-bearing element. That leaves client data as the next child of the shape element
		// before the shape itself closes.
		WriteShapeProperties(writer, shape);
		writer.WriteStartElement(RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3));
		WriteStyleAttribute(writer, shape);
		writer.WriteStartElement(RecordTableEnumerator.b("", 3));
		writer.WriteAttributeString(RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3));
		WriteShapeAnchor(writer, shape);
		writer.WriteEndElement();
		writer.WriteEndElement();
		WriteClientData(writer, shape, GetObjectType());
		writer.WriteEndElement();
	}

	protected virtual void WriteAdditionalElements(XmlWriter writer, XlsShape shape)
	{
	}

	protected virtual void WriteShapeProperties(XmlWriter writer, XlsShape shape)
	{
	}

	/// <summary>
	/// Writes a childless element with three fixed attributes; it throws if either argument is
	/// null.
	/// </summary>
	protected void WriteEmptyElement(XmlWriter writer, XlsShape shape)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 0));
		}
		if (shape == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 0));
		}
		writer.WriteStartElement(RecordTableEnumerator.b("", 0), RecordTableEnumerator.b("", 0));
		writer.WriteAttributeString(RecordTableEnumerator.b("", 0), RecordTableEnumerator.b("", 0));
		writer.WriteAttributeString(RecordTableEnumerator.b("", 0), RecordTableEnumerator.b("", 0));
		writer.WriteAttributeString(RecordTableEnumerator.b("", 0), RecordTableEnumerator.b("", 0));
		writer.WriteEndElement();
	}

	protected virtual void WriteShapeAnchor(XmlWriter writer, XlsShape shape)
	{
	}

	/// <summary>
	/// Unlike WriteStyleList, this writes the attribute even when the style list is empty.
	/// </summary>
	internal void WriteStyleAttribute(XmlWriter writer, XlsShape shape)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 18));
		}
		if (shape == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 18));
		}
		List<string> list = new List<string>();
		AddStyleValues(list, shape);
		string value = UtilityMethods.buc(RecordTableEnumerator.b("", 18), list);
		writer.WriteAttributeString(RecordTableEnumerator.b("", 18), value);
	}

	internal void WriteStyleList(XmlWriter writer, XlsShape shape)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 8));
		}
		if (shape == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 8));
		}
		List<string> list = new List<string>();
		AddStyleValues(list, shape);
		WriteStyleValues(writer, list);
	}

	/// <summary>
	/// A null or empty list writes nothing. The writer is used without a null check, so it is
	/// needed only when there are values.
	/// </summary>
	public static void WriteStyleValues(XmlWriter writer, List<string> styleValues)
	{
		if (styleValues != null && styleValues.Count > 0)
		{
			string value = UtilityMethods.buc(RecordTableEnumerator.b("", 15), styleValues);
			writer.WriteAttributeString(RecordTableEnumerator.b("", 15), value);
		}
	}

	/// <summary>
	/// The entry count comes from a fixed first entry plus the rotation and AutoSize cases below,
	/// plus one "key:value" entry per entry of vw. For example, Clockwise with AutoSize on and two
	/// vw entries gives 1+1+1+2 = 5 entries.
	/// </summary>
	protected virtual void AddStyleValues(List<string> styleValues, XlsShape shape)
	{
		styleValues.Add(RecordTableEnumerator.b("", 11));
		TextBoxShapeBase textBoxShapeBase = shape as TextBoxShapeBase;
		if (textBoxShapeBase != null)
		{
			switch (textBoxShapeBase.TextRotation)
			{
			// TopToBottom and CounterClockwise each add two entries, Clockwise adds one, and any
			// other rotation adds none.
			case TextRotationType.TopToBottom:
				styleValues.Add(RecordTableEnumerator.b("", 11) + ':' + RecordTableEnumerator.b("", 11));
				styleValues.Add(RecordTableEnumerator.b("", 11) + ':' + RecordTableEnumerator.b("", 11));
				break;
			case TextRotationType.CounterClockwise:
				styleValues.Add(RecordTableEnumerator.b("", 11) + ':' + RecordTableEnumerator.b("", 11));
				styleValues.Add(RecordTableEnumerator.b("", 11) + ':' + RecordTableEnumerator.b("", 11));
				break;
			case TextRotationType.Clockwise:
				styleValues.Add(RecordTableEnumerator.b("", 11) + ':' + RecordTableEnumerator.b("", 11));
				break;
			}
		}
		XlsComment xlsComment = shape as XlsComment;
		if (xlsComment != null && xlsComment.AutoSize)
		{
			styleValues.Add(RecordTableEnumerator.b("", 11));
		}
		if (textBoxShapeBase.vw.Count <= 0)
		{
			return;
		}
		// Entries are appended in the key enumeration order of vw.
		foreach (string item in textBoxShapeBase.vw.Keys)
		{
			styleValues.Add(item + ':' + textBoxShapeBase.vw[item]);
		}
	}

	/// <summary>
	/// Only settings that differ from the defaults become elements: left alignment, top alignment
	/// and locked text are all omitted. The enum values are written as their ToString() names, and
	/// the base content follows these elements.
	/// </summary>
	protected override void WriteClientDataContent(XmlWriter writer, XlsShape shape)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 4));
		}
		if (shape == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 4));
		}
		TextBoxShapeBase textBoxShapeBase = shape as TextBoxShapeBase;
		if (textBoxShapeBase.HAlignment != CommentHAlignType.Left)
		{
			writer.WriteElementString(RecordTableEnumerator.b("", 4), RecordTableEnumerator.b("", 4), textBoxShapeBase.HAlignment.ToString());
		}
		if (textBoxShapeBase.VAlignment != CommentVAlignType.Top)
		{
			writer.WriteElementString(RecordTableEnumerator.b("", 4), RecordTableEnumerator.b("", 4), textBoxShapeBase.VAlignment.ToString());
		}
		if (!textBoxShapeBase.IsTextLocked)
		{
			writer.WriteElementString(RecordTableEnumerator.b("", 4), RecordTableEnumerator.b("", 4), RecordTableEnumerator.b("", 4));
		}
		base.WriteClientDataContent(writer, shape);
	}

	/// <summary>
	/// With a null or empty Name, the id-based value fills the first attribute. Otherwise Name
	/// fills it and the id moves to a namespaced attribute. The '#' reference attribute is written
	/// last in both cases.
	/// </summary>
	protected void WriteNameAttributes(XmlWriter writer, XlsShape shape)
	{
		string value = '#' + string.Format(RecordTableEnumerator.b("", 0), shape.InnerSpRecord.fek());
		string value2 = string.Format(RecordTableEnumerator.b("", 0), shape.ShapeId);
		if (string.IsNullOrEmpty(shape.Name))
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", 0), value2);
		}
		else
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", 0), shape.Name);
			writer.WriteAttributeString(RecordTableEnumerator.b("", 0), RecordTableEnumerator.b("", 0), value2);
		}
		writer.WriteAttributeString(RecordTableEnumerator.b("", 0), value);
	}
}
