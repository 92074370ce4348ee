/*
 * Represents one tab stop as a position and an alignment kept as XML attributes. ReadAttributes
 * scales the integer position attribute into a double and parses the alignment, while WriteXml
 * reverses the scaling and omits values still at their unset or default state. Any child elements
 * are skipped.
 */
using System;
using System.Xml;
using Spire.Presentation;
using Spire.Presentation.Collections;
using Spire.Presentation.Drawing;


#pragma warning disable 1591

internal class TabStop : XmlElementBase2
{
	// Position not set
	public const Double UnsetPosition = Double.NaN;
	internal const TabAlignmentType DefaultAlignment = TabAlignmentType.Left;

	/// <summary>Define position. </summary>
	public double Position
	{
		[System.Diagnostics.DebuggerStepThrough]
		get
		{
			return this.position;
		}
		[System.Diagnostics.DebuggerStepThrough]
		set
		{
			this.position = value;
		}
	}

	// Define Alignment, default value left
	/// <summary>Define tabstop alignment. </summary>
	internal TabAlignmentType Alignment
	{
		[System.Diagnostics.DebuggerStepThrough]
		get
		{
			return this.alignment;
		}
		[System.Diagnostics.DebuggerStepThrough]
		set
		{
			this.alignment = value;
		}
	}
	#region delegate

	public delegate void TabStopHandler(TabStop tabStop);
	public delegate void TabStopCallback(TabStop tabStop);
	public delegate TabStop TabStopFactory();


	#endregion

	double position;
	TabAlignmentType alignment;

	/// <summary>Initialize instance for <see cref="TabStop"/> class.</summary>
	public TabStop(System.Xml.XmlReader reader)
		: base(reader)
	{
	}

	/// <summary>Initialize instance for <see cref="TabStop"/> class.</summary>
	public TabStop()
	{
	}

	#region Extended

	protected override void Initialize()
	{
	}

	protected override void Finish()
	{
	}

	/// <summary>Reset value of variable.</summary>
	protected override void Cleanup()
	{
		// Returning to NaN and Left means WriteXml omits both attributes until new values are read
		// or set.
		position = Double.NaN; alignment = TabAlignmentType.Left;
	}

	/// <summary>Read value of variable from reader.</summary>
	protected override void ReadElement(XmlReader reader)
	{
		String name = reader.LocalName;
		ReadAttributes(reader);
		if (reader.IsEmptyElement)
			return;

		Boolean skipped = false;

		// Every child element is skipped, and the flag keeps the node that Skip lands on from
		// being passed over by another Read.
		while (skipped && !reader.EOF || reader.Read())
		{
			if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == name)
			{
				break;
			}

			skipped = false;
			if (reader.NodeType == XmlNodeType.Element)
			{
				reader.Skip();
				skipped = true;
			}
		}
	}

	/// <summary>Read attributes of the element.</summary>
	private void ReadAttributes(XmlReader reader)
	{
		String attributeName;

		while (reader.MoveToNextAttribute())
		{
			// Attributes with this prefix are passed over before any name is compared.
			if (reader.Prefix == TextLineFormatCollection.DecryptString("", 16))
				continue;
			if ((attributeName = GetAttributeName(reader)) == null)
				continue;

			// The integer value is divided by 12700, so 25400 gives a position of 2.0 and 6350
			// gives 0.5.
			if (attributeName == TextLineFormatCollection.DecryptString("", 16))
				position = XmlConvert.ToInt64(reader.Value) / 12700d;
			else if (attributeName == TextLineFormatCollection.DecryptString("", 16))
				alignment = TabAlignmentConverter.Parse(reader.Value);
		}
		// Moves the reader from the last attribute back to the element node, so the IsEmptyElement
		// check and child loop in ReadElement see the element itself.
		reader.MoveToElement();
	}

	/// <summary>Write Value of Variable into Writer with Parameter name.</summary>
	public override void WriteXml(string prefix, XmlWriter writer, string localName)
	{
		writer.WriteStartElement(prefix, localName, null);
		if (!Double.IsNaN(position))
			writer.WriteAttributeString(TextLineFormatCollection.DecryptString("", 2), XmlConvert.ToString((long)Math.Round(position * 12700)));
		// Left is the default, so it is written only when the alignment differs.
		if (alignment != TabAlignmentType.Left)
			writer.WriteAttributeString(TextLineFormatCollection.DecryptString("", 2), TabAlignmentConverter.ToXmlValue(alignment));
		writer.WriteEndElement();
	}
	#endregion 
}
