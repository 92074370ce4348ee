/*
 * Reads one XML element into a tri-state flag, a float ratio, a details child and up to three
 * optional item children, and writes the same shape back out. ReadContent handles attributes
 * first, then walks the child nodes, sending each recognised child to its field and skipping any
 * other. ResetDefaults sets NotSet and NaN, and WriteXml treats those values as "absent" so it
 * leaves the matching attributes out. The three factory and handler delegate pairs are created in
 * InitializeHandlers and exposed as properties, so other code can create or replace each item
 * slot.
 */
using System;
using System.Xml;
using Spire.Presentation.Collections;

internal class FrameElement : ElementReaderBase
{
	/// <summary>
	/// Tri-state value from an XML boolean attribute; NotSet means the attribute was absent, and
	/// WriteXml then writes nothing for it.
	/// </summary>
	private OptionalBoolean measure;
	private float ratio;
	private ChildElement4 details;
	private ItemElement firstItem;
	private ItemElement secondItem;
	private ItemElement thirdItem;
	/// <summary>
	/// Each slot gets one factory and one handler; these stay null until InitializeHandlers runs.
	/// </summary>
	private ItemElement.ItemFactory firstItemFactory;
	private ItemElement.ItemHandler firstItemHandler;
	private ItemElement.ItemFactory secondItemFactory;
	private ItemElement.ItemHandler secondItemHandler;
	private ItemElement.ItemFactory thirdItemFactory;
	private ItemElement.ItemHandler thirdItemHandler;

	/// <summary>
	/// ReadAttributes moves the reader back to the element node, which is why IsEmptyElement can be
	/// tested afterwards; the loop then runs until this element's own end tag or the end of input.
	/// </summary>
	protected override void ReadContent(XmlReader reader)
	{
		int stringKey = 0;
		string elementName = reader.LocalName;
		ReadAttributes(reader);
		if (reader.IsEmptyElement)
		{
			return;
		}
		bool skipped = false;
		while (true)
		{
			// After reader.Skip() the reader already sits on the next node, so one Read is left
			// out to keep that node; at EOF, Read runs and returns false, which ends the loop.
			if (!skipped || reader.EOF)
			{
				if (!reader.Read())
				{
					return;
				}
			}
			// The end tag is matched by local name only.
			if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == elementName)
			{
				return;
			}
			skipped = false;
			if (reader.NodeType != XmlNodeType.Element)
			{
				continue;
			}
			string childName = reader.LocalName;
			// A repeated recognised child replaces the earlier one, so the last occurrence wins.
			if (childName != null && childName == TextLineFormatCollection.b("", stringKey))
			{
				details = new ChildElement4(reader);
			}
			else if (childName != null && childName == TextLineFormatCollection.b("", stringKey))
			{
				firstItem = new ItemElement(reader);
			}
			else if (childName != null && childName == TextLineFormatCollection.b("", stringKey))
			{
				secondItem = new ItemElement(reader);
			}
			else if (childName != null && childName == TextLineFormatCollection.b("", stringKey))
			{
				thirdItem = new ItemElement(reader);
			}
			else
			{
				// An unknown child is skipped together with its whole subtree.
				reader.Skip();
				skipped = true;
			}
		}
	}

	/// <summary>
	/// An attribute is ignored if its prefix matches the first string or if
	/// __nc2356069e9d1e79ca9243781 gives no name for it.
	/// </summary>
	private void ReadAttributes(XmlReader reader)
	{
		int stringKey = 5;
		while (reader.MoveToNextAttribute())
		{
			if (reader.Prefix == TextLineFormatCollection.b("", stringKey))
			{
				continue;
			}
			string attributeName = __nc2356069e9d1e79ca9243781(reader);
			if (attributeName == null)
			{
				continue;
			}
			if (attributeName == TextLineFormatCollection.b("", stringKey))
			{
				measure = XmlConvert.ToBoolean(reader.Value) ? OptionalBoolean.True : OptionalBoolean.False;
			}
			else if (attributeName == TextLineFormatCollection.b("", stringKey))
			{
				string value = reader.Value;
				float parsed;
				// Two forms are accepted: "50%" gives 50 directly, and "50000" gives 50000 / 1000
				// = 50.
				if (value[value.Length - 1] == '%')
				{
					parsed = (float)XmlConvert.ToDouble(value.Substring(0, value.Length - 1));
				}
				else
				{
					parsed = XmlConvert.ToInt32(value) / 1000f;
				}
				ratio = parsed;
			}
		}
		reader.MoveToElement();
	}

	public FrameElement(XmlReader reader)
		: base(reader)
	{
	}

	public FrameElement()
	{
	}

	protected override void ResetDefaults()
	{
		measure = OptionalBoolean.NotSet;
		ratio = float.NaN;
	}

	protected override void InitializeHandlers()
	{
		firstItemFactory = new ItemElement.ItemFactory(CreateFirstItem);
		firstItemHandler = new ItemElement.ItemHandler(SetFirstItem);
		secondItemFactory = new ItemElement.ItemFactory(CreateSecondItem);
		secondItemHandler = new ItemElement.ItemHandler(SetSecondItem);
		thirdItemFactory = new ItemElement.ItemFactory(CreateThirdItem);
		thirdItemHandler = new ItemElement.ItemHandler(SetThirdItem);
	}

	protected override void InitializeChildren()
	{
		// details always has an object, so WriteXml writes it every time, while the item slots are
		// written only when not null.
		details = new ChildElement4();
	}

	public override void WriteXml(string prefix, XmlWriter writer, string localName)
	{
		int stringKey = 19;
		writer.WriteStartElement(prefix, localName, null);
		if (measure != OptionalBoolean.NotSet)
		{
			writer.WriteAttributeString(TextLineFormatCollection.b("", stringKey), measure == OptionalBoolean.True ?
				TextLineFormatCollection.b("", stringKey) : TextLineFormatCollection.b("", stringKey));
		}
		if (!float.IsNaN(ratio))
		{
			// The value is scaled by 1000 and rounded: a ratio of 50 is written as "50000", so a
			// value read as "50%" comes back in integer form with no percent sign.
			writer.WriteAttributeString(TextLineFormatCollection.b("", stringKey), XmlConvert.ToString((int)Math.Round((double)(ratio * 1000f))));
		}
		details.WriteXml(TextLineFormatCollection.b("", stringKey), writer, TextLineFormatCollection.b("", stringKey));
		if (firstItem != null)
		{
			firstItem.WriteXml(TextLineFormatCollection.b("", stringKey), writer, TextLineFormatCollection.b("", stringKey));
		}
		if (secondItem != null)
		{
			secondItem.WriteXml(TextLineFormatCollection.b("", stringKey), writer, TextLineFormatCollection.b("", stringKey));
		}
		if (thirdItem != null)
		{
			thirdItem.WriteXml(TextLineFormatCollection.b("", stringKey), writer, TextLineFormatCollection.b("", stringKey));
		}
		writer.WriteEndElement();
	}

	public ItemElement.ItemFactory FirstItemFactory
	{
		get { return firstItemFactory; }
	}

	public ItemElement.ItemHandler FirstItemHandler
	{
		get { return firstItemHandler; }
	}

	/// <summary>
	/// The slot can be created only once; a second call while the item exists throws, whereas
	/// SetFirstItem replaces or clears the slot with no check.
	/// </summary>
	private ItemElement CreateFirstItem()
	{
		int stringKey = 1;
		if (firstItem != null)
		{
			throw new Exception(TextLineFormatCollection.b("", stringKey));
		}
		firstItem = new ItemElement();
		return firstItem;
	}

	private void SetFirstItem(ItemElement item)
	{
		firstItem = item;
	}

	public ItemElement.ItemFactory SecondItemFactory
	{
		get { return secondItemFactory; }
	}

	public ItemElement.ItemHandler SecondItemHandler
	{
		get { return secondItemHandler; }
	}

	/// <summary>
	/// Same create-once rule as CreateFirstItem, applied to the second slot.
	/// </summary>
	private ItemElement CreateSecondItem()
	{
		int stringKey = 13;
		if (secondItem != null)
		{
			throw new Exception(TextLineFormatCollection.b("", stringKey));
		}
		secondItem = new ItemElement();
		return secondItem;
	}

	private void SetSecondItem(ItemElement item)
	{
		secondItem = item;
	}

	public ItemElement.ItemFactory ThirdItemFactory
	{
		get { return thirdItemFactory; }
	}

	public ItemElement.ItemHandler ThirdItemHandler
	{
		get { return thirdItemHandler; }
	}

	/// <summary>
	/// Same create-once rule, applied to the third slot.
	/// </summary>
	private ItemElement CreateThirdItem()
	{
		int stringKey = 4;
		if (thirdItem != null)
		{
			throw new Exception(TextLineFormatCollection.b("", stringKey));
		}
		thirdItem = new ItemElement();
		return thirdItem;
	}

	private void SetThirdItem(ItemElement item)
	{
		thirdItem = item;
	}

	public OptionalBoolean Measure
	{
		get { return measure; }
		set { measure = value; }
	}

	public float Ratio
	{
		get { return ratio; }
		set { ratio = value; }
	}

	public ChildElement4 Details
	{
		get { return details; }
	}

	public ItemElement FirstItem
	{
		get { return firstItem; }
	}

	public ItemElement SecondItem
	{
		get { return secondItem; }
	}

	public ItemElement ThirdItem
	{
		get { return thirdItem; }
	}
}
