/*
 * Stores two offsets, two scales, a flip mode and an alignment read from, and written to, the
 * attributes of one XML element. ReadAttributes maps each recognised attribute name through a
 * lazily built static table to a switch index. It divides offsets by 12700 and turns scales into
 * numbers either from a percentage or by dividing by 1000. WriteXml reverses those conversions and
 * omits any field still at its unset marker: NaN for the numbers, the default value for flip and
 * None for alignment.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Spire.Presentation;
using Spire.Presentation.Collections;

internal class TileElement : ElementBase
{
	private double offsetX;
	private double offsetY;
	private float scaleX;
	private float scaleY;
	private TileFlipMode flip;
	private RectangleAlignment alignment;

	protected override void ReadXml(XmlReader reader)
	{
		string name = reader.LocalName;
		ReadAttributes(reader);
		if (reader.IsEmptyElement)
		{
			return;
		}
		// After Skip the reader already sits on the node after the child, so the next pass calls
		// Read again only at end of input; a skipped child's subtree, including nested end tags
		// with the same name, never reaches the end-tag check.
		bool skipped = false;
		while (true)
		{
			if (!skipped || reader.EOF)
			{
				if (!reader.Read())
				{
					return;
				}
			}
			if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == name)
			{
				return;
			}
			skipped = false;
			if (reader.NodeType == XmlNodeType.Element)
			{
				reader.Skip();
				skipped = true;
			}
		}
	}

	private void ReadAttributes(XmlReader reader)
	{
		while (reader.MoveToNextAttribute())
		{
			if (reader.Prefix == TextLineFormatCollection.b("", 9))
			{
				continue;
			}
			string attributeName = __nc2356069e9d1e79ca9243781(reader);
			if (attributeName == null)
			{
				continue;
			}
			// The name-to-index table is built once, when the first attribute reaches this point,
			// and is then shared by all instances through LookupTables.
			if (LookupTables.StringIndexTable133 == null)
			{
				Dictionary<string, int> table = new Dictionary<string, int>(6);
				table.Add(TextLineFormatCollection.b("", 9), 0);
				table.Add(TextLineFormatCollection.b("", 9), 1);
				table.Add(TextLineFormatCollection.b("", 9), 2);
				table.Add(TextLineFormatCollection.b("", 9), 3);
				table.Add(TextLineFormatCollection.b("", 9), 4);
				table.Add(TextLineFormatCollection.b("", 9), 5);
				LookupTables.StringIndexTable133 = table;
			}
			int index;
			if (!LookupTables.StringIndexTable133.TryGetValue(attributeName, out index))
			{
				continue;
			}
			switch (index)
			{
				case 0:
					// Offsets must be integer text; for example 25400 is stored as 2.0.
					offsetX = XmlConvert.ToInt64(reader.Value) / 12700d;
					break;
				case 1:
					offsetY = XmlConvert.ToInt64(reader.Value) / 12700d;
					break;
				case 2:
					scaleX = ReadScale(reader.Value);
					break;
				case 3:
					scaleY = ReadScale(reader.Value);
					break;
				case 4:
					flip = TileFlipModeConverter.etf(reader.Value);
					break;
				case 5:
					alignment = AlignmentConverter.unj(reader.Value);
					break;
			}
		}
		reader.MoveToElement();
	}

	private static float ReadScale(string value)
	{
		// A value ending in '%' is taken as a plain number, so "50%" gives 50, while an integer
		// without it is divided by 1000, so "50000" also gives 50; an empty string fails on the
		// last-character index.
		if (value[value.Length - 1] == '%')
		{
			return (float)XmlConvert.ToDouble(value.Substring(0, value.Length - 1));
		}
		return XmlConvert.ToInt32(value) / 1000f;
	}

	public TileElement(XmlReader reader)
			: base(reader)
	{
	}

	public TileElement()
	{
	}

	protected override void ResetDefaults()
	{
		offsetX = double.NaN;
		offsetY = double.NaN;
		scaleX = float.NaN;
		scaleY = float.NaN;
		flip = TileFlipMode.None;
		alignment = RectangleAlignment.None;
	}

	protected override void ResetState()
	{
	}

	protected override void InitializeState()
	{
	}

	public override void WriteXml(string localName, XmlWriter writer, string ns)
	{
		writer.WriteStartElement(localName, ns, (string)null);
		if (!double.IsNaN(offsetX))
		{
			writer.WriteAttributeString(TextLineFormatCollection.b("", 11), XmlConvert.ToString((long)Math.Round(offsetX * 12700d)));
		}
		if (!double.IsNaN(offsetY))
		{
			writer.WriteAttributeString(TextLineFormatCollection.b("", 11), XmlConvert.ToString((long)Math.Round(offsetY * 12700d)));
		}
		if (!float.IsNaN(scaleX))
		{
			// Scales are always written as integer thousandths whichever form they were read in,
			// so 50 read from "50%" is written as 50000.
			writer.WriteAttributeString(TextLineFormatCollection.b("", 11), XmlConvert.ToString((int)Math.Round((double)(scaleX * 1000f))));
		}
		if (!float.IsNaN(scaleY))
		{
			writer.WriteAttributeString(TextLineFormatCollection.b("", 11), XmlConvert.ToString((int)Math.Round((double)(scaleY * 1000f))));
		}
		if (flip != default(TileFlipMode))
		{
			writer.WriteAttributeString(TextLineFormatCollection.b("", 11), TileFlipModeConverter.etf(flip));
		}
		if (alignment != RectangleAlignment.None)
		{
			writer.WriteAttributeString(TextLineFormatCollection.b("", 11), AlignmentConverter.unj(alignment));
		}
		writer.WriteEndElement();
	}

	public double OffsetX
	{
		get { return offsetX; }
		set { offsetX = value; }
	}

	public double OffsetY
	{
		get { return offsetY; }
		set { offsetY = value; }
	}

	public float ScaleX
	{
		get { return scaleX; }
		set { scaleX = value; }
	}

	public float ScaleY
	{
		get { return scaleY; }
		set { scaleY = value; }
	}

	public TileFlipMode Flip
	{
		get { return flip; }
		set { flip = value; }
	}

	public RectangleAlignment Alignment
	{
		get { return alignment; }
		set { alignment = value; }
	}
}
