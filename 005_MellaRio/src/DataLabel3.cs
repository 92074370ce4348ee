/*
 * Holds the settings of one chart data label read from XML and writes them back as XML text or
 * through the base class's id-keyed calls. ReadXml turns each recognised child into an object in
 * Items and a DataLabelKind at the same index in Kinds, so both lists keep the children in
 * document order. The idx and extLst children go to their own fields instead. ToXml replays the
 * lists through AppendItem between idx and extLst. ToBytes walks the same list, picking the id by
 * kind for BooleanValue items and by runtime type for the others.
 */
using System;
using System.Security;
using System.Xml;
using System.Collections.Generic;

internal class DataLabel3 : ChartElement
{
	/// <summary>
	/// Set only by an idx child. ToXml writes it before any item and leaves it out while null.
	/// </summary>
	internal IdValue Index;
	/// <summary>
	/// Kinds[i] names the element Items[i] came from. Both writers read Kinds[i] for every index of
	/// Items, so anything added to Items needs its kind added at the same position.
	/// </summary>
	internal List<DataLabelKind> Kinds;
	/// <summary>
	/// The item's type depends on its kind: BooleanValue for delete and the show flags, a plain
	/// string for separator, and the parsed child type for the rest.
	/// </summary>
	internal List<object> Items;
	/// <summary>
	/// Kept out of Items so ToXml can put it last, wherever it stood in the input.
	/// </summary>
	internal ExtensionList ExtLst;

	/// <summary>
	/// Both lists start empty, so a label with no children writes just its wrapper tags.
	/// </summary>
	internal DataLabel3()
	{
		this.Kinds = new List<DataLabelKind>();
		this.Items = new List<object>();
	}

	/// <summary>
	/// Index is passed first, then each item in list order. The bytes are whatever
	/// class61_0.method_92() returns after these calls.
	/// </summary>
	internal override byte[] ToBytes()
	{
		base.vmethod_36(ElementIds.byte_279, this.Index);
		for (int i = 0; i < this.Items.Count; i++)
		{
			object obj = this.Items[i];
			// Seven elements share the BooleanValue type, so the type alone cannot choose the id.
			// The kind at the same index does: a showVal child stored as const_10 is passed with
			// byte_291.
			if (obj is BooleanValue)
			{
				switch (this.Kinds[i])
				{
				case DataLabelKind.const_1:
					base.vmethod_36(ElementIds.byte_282, (BooleanValue)obj);
					break;
				case DataLabelKind.const_5:
					base.vmethod_36(ElementIds.byte_286, (BooleanValue)obj);
					break;
				case DataLabelKind.const_6:
					base.vmethod_36(ElementIds.byte_287, (BooleanValue)obj);
					break;
				case DataLabelKind.const_7:
					base.vmethod_36(ElementIds.byte_288, (BooleanValue)obj);
					break;
				case DataLabelKind.const_8:
					base.vmethod_36(ElementIds.byte_289, (BooleanValue)obj);
					break;
				case DataLabelKind.const_9:
					base.vmethod_36(ElementIds.byte_290, (BooleanValue)obj);
					break;
				case DataLabelKind.const_10:
					base.vmethod_36(ElementIds.byte_291, (BooleanValue)obj);
					break;
				}
			}
			else
			{
				// Each remaining type belongs to a single element, so a type test is enough to
				// pick the id.
				if (obj is DataLabelPosition)
				{
					base.vmethod_36(ElementIds.byte_281, (DataLabelPosition)obj);
				}
				else if (obj is Layout2)
				{
					base.vmethod_36(ElementIds.byte_283, (Layout2)obj);
				}
				else if (obj is NumberFormat2)
				{
					base.vmethod_36(ElementIds.byte_284, (NumberFormat2)obj);
				}
				else if (obj is string)
				{
					// The separator is kept as a raw string, so it goes through vmethod_34 rather
					// than vmethod_36.
					base.vmethod_34(ElementIds.byte_285, (string)obj);
				}
				else if (obj is ShapeProperties)
				{
					base.method_11(ElementIds.byte_292, (ShapeProperties)obj);
				}
				else if (obj is TitleText)
				{
					base.vmethod_36(ElementIds.byte_293, (TitleText)obj);
				}
				else if (obj is TextBody)
				{
					base.vmethod_36(ElementIds.byte_294, (TextBody)obj);
				}
			}
		}
		return this.class61_0.method_92();
	}

	/// <summary>
	/// Children are matched by LocalName, so any namespace prefix is accepted, and unknown names
	/// are skipped. Each call appends to the existing lists, so reading twice into one object
	/// doubles the items.
	/// </summary>
	internal override void ReadXml(XmlNode node)
	{
		base.vmethod_7(node);
		foreach (XmlNode child in node.ChildNodes)
		{
			switch (child.LocalName)
			{
			case "spPr":
				ShapeProperties shapeProperties = new ShapeProperties();
				shapeProperties.ParseXml(child);
				this.Items.Add(shapeProperties);
				this.Kinds.Add(DataLabelKind.const_11);
				break;
			case "dLblPos":
				DataLabelPosition position = new DataLabelPosition();
				position.ReadXml(child);
				this.Items.Add(position);
				this.Kinds.Add(DataLabelKind.const_0);
				break;
			case "showSerName":
				BooleanValue showSerName = new BooleanValue();
				showSerName.vmethod_7(child);
				this.Items.Add(showSerName);
				this.Kinds.Add(DataLabelKind.const_9);
				break;
			case "showLegendKey":
				BooleanValue showLegendKey = new BooleanValue();
				showLegendKey.vmethod_7(child);
				this.Items.Add(showLegendKey);
				this.Kinds.Add(DataLabelKind.const_7);
				break;
			case "tx":
				TitleText titleText = new TitleText();
				titleText.ReadXml(child);
				this.Items.Add(titleText);
				this.Kinds.Add(DataLabelKind.const_12);
				break;
			case "extLst":
				this.ExtLst = new ExtensionList();
				this.ExtLst.vmethod_7(child);
				break;
			case "separator":
				// Only the inner text is kept, stored as a string item.
				string innerText = child.InnerText;
				this.Items.Add(innerText);
				this.Kinds.Add(DataLabelKind.const_4);
				break;
			case "delete":
				BooleanValue delete = new BooleanValue();
				delete.vmethod_7(child);
				this.Items.Add(delete);
				this.Kinds.Add(DataLabelKind.const_1);
				break;
			case "numFmt":
				NumberFormat2 numberFormat = new NumberFormat2();
				numberFormat.vmethod_7(child);
				this.Items.Add(numberFormat);
				this.Kinds.Add(DataLabelKind.const_3);
				break;
			case "showVal":
				BooleanValue showVal = new BooleanValue();
				showVal.vmethod_7(child);
				this.Items.Add(showVal);
				this.Kinds.Add(DataLabelKind.const_10);
				break;
			case "txPr":
				// The TextBody is built with the tag a:txPr, while AppendItem later asks it for
				// c:txPr.
				TextBody textBody = new TextBody("a:txPr");
				textBody.LoadXml(child);
				this.Items.Add(textBody);
				this.Kinds.Add(DataLabelKind.const_13);
				break;
			case "idx":
				// A repeated idx replaces the earlier one and adds no item.
				this.Index = new IdValue();
				this.Index.LoadFromXml(child);
				break;
			case "layout":
				Layout2 layout = new Layout2();
				layout.ReadFromXml(child);
				this.Items.Add(layout);
				this.Kinds.Add(DataLabelKind.const_2);
				break;
			case "showBubbleSize":
				BooleanValue showBubbleSize = new BooleanValue();
				showBubbleSize.vmethod_7(child);
				this.Items.Add(showBubbleSize);
				this.Kinds.Add(DataLabelKind.const_5);
				break;
			case "showCatName":
				BooleanValue showCatName = new BooleanValue();
				showCatName.vmethod_7(child);
				this.Items.Add(showCatName);
				this.Kinds.Add(DataLabelKind.const_6);
				break;
			case "showPercent":
				BooleanValue showPercent = new BooleanValue();
				showPercent.vmethod_7(child);
				this.Items.Add(showPercent);
				this.Kinds.Add(DataLabelKind.const_8);
				break;
			}
		}
	}

	/// <summary>
	/// The returned string is the whole content of stringBuilder_0, not only what this call
	/// appended.
	/// </summary>
	internal override string ToXml(string elementName)
	{
		this.stringBuilder_0.Append("<");
		this.stringBuilder_0.Append(elementName);
		this.stringBuilder_0.Append(">");
		if (this.Index != null)
		{
			this.stringBuilder_0.Append(this.Index.ToXml("c:idx"));
		}
		for (int i = 0; i < this.Items.Count; i++)
		{
			DataLabelKind kind = this.Kinds[i];
			// Passing false selects the XML branch of every case in AppendItem.
			this.AppendItem(false, kind, this.Items[i]);
		}
		if (this.ExtLst != null)
		{
			this.stringBuilder_0.Append(this.ExtLst.vmethod_6("c:extLst"));
		}
		this.stringBuilder_0.Append("</");
		this.stringBuilder_0.Append(elementName);
		this.stringBuilder_0.Append(">");
		return this.stringBuilder_0.ToString();
	}

	/// <summary>
	/// Appends the XML for one item, chosen by kind, and does nothing for a null item. With
	/// isBinary true, most cases append nothing. The separator case calls vmethod_35 instead, and
	/// the spPr and txPr cases append XML either way.
	/// </summary>
	private void AppendItem(bool isBinary, DataLabelKind kind, object item)
	{
		switch (kind)
		{
		case DataLabelKind.const_0:
			if (item == null || isBinary)
			{
				break;
			}
			this.stringBuilder_0.Append(((DataLabelPosition)item).ToXml("c:dLblPos"));
			break;
		case DataLabelKind.const_1:
			if (item == null || isBinary)
			{
				// Return and break end the method alike here, because nothing follows the switch.
				return;
			}
			this.stringBuilder_0.Append(((BooleanValue)item).vmethod_6("c:delete"));
			return;
		case DataLabelKind.const_2:
			if (item == null || isBinary)
			{
				break;
			}
			this.stringBuilder_0.Append(((Layout2)item).ToXmlString("c:layout"));
			break;
		case DataLabelKind.const_3:
			if (item == null || isBinary)
			{
				break;
			}
			this.stringBuilder_0.Append(((NumberFormat2)item).vmethod_6("c:numFmt"));
			break;
		case DataLabelKind.const_4:
			if (item == null)
			{
				break;
			}
			string text = item.ToString();
			if (isBinary)
			{
				this.vmethod_35("c:separator", text);
				return;
			}
			// xml:space="preserve" is added only when the text holds a space or a newline: ", "
			// gets it, ";" does not.
			if (-1 != text.IndexOf(' ') || -1 != text.IndexOf('\n'))
			{
				this.stringBuilder_0.Append("<c:separator xml:space=\"preserve\">");
			}
			else
			{
				this.stringBuilder_0.Append("<c:separator>");
			}
			// Markup characters in the text are escaped before being appended.
			this.stringBuilder_0.Append(SecurityElement.Escape(text));
			this.stringBuilder_0.Append("</c:separator>");
			return;
		case DataLabelKind.const_5:
			if (item == null || isBinary)
			{
				break;
			}
			this.stringBuilder_0.Append(((BooleanValue)item).vmethod_6("c:showBubbleSize"));
			break;
		case DataLabelKind.const_6:
			if (item == null || isBinary)
			{
				break;
			}
			this.stringBuilder_0.Append(((BooleanValue)item).vmethod_6("c:showCatName"));
			break;
		case DataLabelKind.const_7:
			if (item == null || isBinary)
			{
				break;
			}
			this.stringBuilder_0.Append(((BooleanValue)item).vmethod_6("c:showLegendKey"));
			break;
		case DataLabelKind.const_8:
			if (item == null || isBinary)
			{
				break;
			}
			this.stringBuilder_0.Append(((BooleanValue)item).vmethod_6("c:showPercent"));
			break;
		case DataLabelKind.const_9:
			if (item == null || isBinary)
			{
				break;
			}
			this.stringBuilder_0.Append(((BooleanValue)item).vmethod_6("c:showSerName"));
			break;
		case DataLabelKind.const_10:
			if (item == null || isBinary)
			{
				break;
			}
			this.stringBuilder_0.Append(((BooleanValue)item).vmethod_6("c:showVal"));
			break;
		case DataLabelKind.const_11:
			if (item == null)
			{
				break;
			}
			this.stringBuilder_0.Append(((ShapeProperties)item).vmethod_5());
			break;
		case DataLabelKind.const_12:
			if (item == null || isBinary)
			{
				break;
			}
			this.stringBuilder_0.Append(((TitleText)item).ToXml("c:tx"));
			break;
		case DataLabelKind.const_13:
			if (item == null)
			{
				break;
			}
			this.stringBuilder_0.Append(((TextBody)item).ToXml("c:txPr"));
			break;
		}
	}
}
