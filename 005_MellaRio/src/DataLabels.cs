/*
 * Holds the settings of a group of data labels plus any number of per-label overrides, and writes
 * them as XML or through the base class's id-keyed calls. ReadXml sends each dLbl child to a new
 * DataLabel3 in Labels and keeps extLst on its own. Every other recognised child becomes an object
 * in Items, with its DataLabelsKind at the same index in Kinds. ToXml and ToBytes both emit Labels
 * first and then walk Items in stored order. ToXml ends with extLst.
 */
using System;
using System.Xml;
using System.Collections.Generic;

internal class DataLabels : ChartElement
{
	/// <summary>
	/// Both writers put these before all items, wherever they stood among the children when read.
	/// </summary>
	internal List<DataLabel3> Labels;
	/// <summary>
	/// Parallel to Items: both writers read Kinds[i] for every index of Items, so the two lists
	/// must always grow together.
	/// </summary>
	internal List<DataLabelsKind> Kinds;
	internal List<object> Items;
	internal ExtensionList ExtLst;

	/// <summary>
	/// Each label is passed with byte_262, then the items follow in list order. The bytes come from
	/// class61_0.method_92().
	/// </summary>
	internal override byte[] ToBytes()
	{
		foreach (DataLabel3 current in this.Labels)
		{
			base.vmethod_36(ElementIds.byte_262, current);
		}
		for (int i = 0; i < this.Items.Count; i++)
		{
			object obj = this.Items[i];
			// Eight elements share BooleanValue, so the kind at the same index chooses the id. A
			// showLeaderLines child stored as const_7 goes with byte_271, and showVal as const_11
			// goes with byte_275.
			if (obj is BooleanValue)
			{
				switch (this.Kinds[i])
				{
				case DataLabelsKind.const_1:
					base.vmethod_36(ElementIds.byte_265, (BooleanValue)obj);
					break;
				case DataLabelsKind.const_7:
					base.vmethod_36(ElementIds.byte_271, (BooleanValue)obj);
					break;
				case DataLabelsKind.const_5:
					base.vmethod_36(ElementIds.byte_269, (BooleanValue)obj);
					break;
				case DataLabelsKind.const_6:
					base.vmethod_36(ElementIds.byte_270, (BooleanValue)obj);
					break;
				case DataLabelsKind.const_8:
					base.vmethod_36(ElementIds.byte_272, (BooleanValue)obj);
					break;
				case DataLabelsKind.const_9:
					base.vmethod_36(ElementIds.byte_273, (BooleanValue)obj);
					break;
				case DataLabelsKind.const_10:
					base.vmethod_36(ElementIds.byte_274, (BooleanValue)obj);
					break;
				case DataLabelsKind.const_11:
					base.vmethod_36(ElementIds.byte_275, (BooleanValue)obj);
					break;
				}
			}
			else
			{
				// The remaining types each stand for one element, so the runtime type picks the
				// id. An item that matches no branch is passed over.
				if (obj is DataLabelPosition)
				{
					base.vmethod_36(ElementIds.byte_264, (DataLabelPosition)obj);
				}
				else if (obj is Gridlines)
				{
					// leaderLines items are Gridlines objects, so they are matched by that type.
					base.vmethod_36(ElementIds.byte_266, (Gridlines)obj);
				}
				else if (obj is string)
				{
					base.vmethod_34(ElementIds.byte_268, (string)obj);
				}
				else if (obj is ShapeProperties)
				{
					base.method_11(ElementIds.byte_276, (ShapeProperties)obj);
				}
				else if (obj is TextBody)
				{
					base.vmethod_36(ElementIds.byte_277, (TextBody)obj);
				}
			}
		}
		return this.class61_0.method_92();
	}

	/// <summary>
	/// All three lists start empty. ExtLst stays null until an extLst child is read.
	/// </summary>
	internal DataLabels()
	{
		this.Labels = new List<DataLabel3>();
		this.Kinds = new List<DataLabelsKind>();
		this.Items = new List<object>();
	}

	/// <summary>
	/// Children are matched by LocalName and unknown names are skipped. A second call on the same
	/// object appends to what the first call stored.
	/// </summary>
	internal override void ReadXml(XmlNode node)
	{
		base.vmethod_7(node);
		foreach (XmlNode child in node.ChildNodes)
		{
			switch (child.LocalName)
			{
			case "dLblPos":
				DataLabelPosition position = new DataLabelPosition();
				position.ReadXml(child);
				this.Items.Add(position);
				this.Kinds.Add(DataLabelsKind.const_0);
				break;
			case "spPr":
				ShapeProperties shapeProperties = new ShapeProperties();
				shapeProperties.ParseXml(child);
				this.Items.Add(shapeProperties);
				this.Kinds.Add(DataLabelsKind.const_12);
				break;
			// Each dLbl is parsed by its own DataLabel3 and kept outside Items, so it has no entry
			// in Kinds.
			case "dLbl":
				DataLabel3 label = new DataLabel3();
				label.ReadXml(child);
				this.Labels.Add(label);
				break;
			case "showLegendKey":
				BooleanValue showLegendKey = new BooleanValue();
				showLegendKey.vmethod_7(child);
				this.Items.Add(showLegendKey);
				this.Kinds.Add(DataLabelsKind.const_8);
				break;
			case "showSerName":
				BooleanValue showSerName = new BooleanValue();
				showSerName.vmethod_7(child);
				this.Items.Add(showSerName);
				this.Kinds.Add(DataLabelsKind.const_10);
				break;
			case "extLst":
				this.ExtLst = new ExtensionList();
				this.ExtLst.vmethod_7(child);
				break;
			case "separator":
				// Only the inner text is kept, as a string item under const_4.
				string innerText = child.InnerText;
				this.Items.Add(innerText);
				this.Kinds.Add(DataLabelsKind.const_4);
				break;
			case "delete":
				BooleanValue delete = new BooleanValue();
				delete.vmethod_7(child);
				this.Items.Add(delete);
				this.Kinds.Add(DataLabelsKind.const_1);
				break;
			case "showVal":
				BooleanValue showVal = new BooleanValue();
				showVal.vmethod_7(child);
				this.Items.Add(showVal);
				this.Kinds.Add(DataLabelsKind.const_11);
				break;
			case "showLeaderLines":
				BooleanValue showLeaderLines = new BooleanValue();
				showLeaderLines.vmethod_7(child);
				this.Items.Add(showLeaderLines);
				this.Kinds.Add(DataLabelsKind.const_7);
				break;
			case "txPr":
				// The TextBody is built with the tag a:txPr here, while AppendItem asks it for
				// c:txPr.
				TextBody textBody = new TextBody("a:txPr");
				textBody.LoadXml(child);
				this.Items.Add(textBody);
				this.Kinds.Add(DataLabelsKind.const_13);
				break;
			case "numFmt":
				NumberFormat2 numberFormat = new NumberFormat2();
				numberFormat.vmethod_7(child);
				this.Items.Add(numberFormat);
				this.Kinds.Add(DataLabelsKind.const_3);
				break;
			case "showPercent":
				BooleanValue showPercent = new BooleanValue();
				showPercent.vmethod_7(child);
				this.Items.Add(showPercent);
				this.Kinds.Add(DataLabelsKind.const_9);
				break;
			case "showBubbleSize":
				BooleanValue showBubbleSize = new BooleanValue();
				showBubbleSize.vmethod_7(child);
				this.Items.Add(showBubbleSize);
				this.Kinds.Add(DataLabelsKind.const_5);
				break;
			case "leaderLines":
				Gridlines leaderLines = new Gridlines();
				leaderLines.ReadXml(child);
				this.Items.Add(leaderLines);
				this.Kinds.Add(DataLabelsKind.const_2);
				break;
			case "showCatName":
				BooleanValue showCatName = new BooleanValue();
				showCatName.vmethod_7(child);
				this.Items.Add(showCatName);
				this.Kinds.Add(DataLabelsKind.const_6);
				break;
			}
		}
	}

	/// <summary>
	/// Output runs: opening tag, each non-null label as c:dLbl, items in stored order, extLst,
	/// closing tag. The string returned is the whole of stringBuilder_0.
	/// </summary>
	internal override string ToXml(string elementName)
	{
		this.stringBuilder_0.Append("<");
		this.stringBuilder_0.Append(elementName);
		this.stringBuilder_0.Append(">");
		foreach (DataLabel3 current in this.Labels)
		{
			// ReadXml never adds null, but other code can fill Labels, so null entries are
			// skipped.
			if (current != null)
			{
				this.stringBuilder_0.Append(current.ToXml("c:dLbl"));
			}
		}
		for (int i = 0; i < this.Items.Count; i++)
		{
			DataLabelsKind kind = this.Kinds[i];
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
	/// Appends one item as XML, chosen by kind, and skips null items. With isBinary true, most
	/// cases write nothing. The separator calls vmethod_35 instead, and spPr and txPr still append
	/// XML.
	/// </summary>
	private void AppendItem(bool isBinary, DataLabelsKind kind, object item)
	{
		switch (kind)
		{
		case DataLabelsKind.const_0:
			if (item == null || isBinary)
			{
				break;
			}
			this.stringBuilder_0.Append(((DataLabelPosition)item).ToXml("c:dLblPos"));
			break;
		case DataLabelsKind.const_1:
			if (item == null || isBinary)
			{
				return;
			}
			this.stringBuilder_0.Append(((BooleanValue)item).vmethod_6("c:delete"));
			return;
		case DataLabelsKind.const_2:
			if (item == null || isBinary)
			{
				break;
			}
			// Leader lines reuse the Gridlines type but are written under c:leaderLines.
			this.stringBuilder_0.Append(((Gridlines)item).ToXml("c:leaderLines"));
			break;
		case DataLabelsKind.const_3:
			if (item == null || isBinary)
			{
				break;
			}
			this.stringBuilder_0.Append(((NumberFormat2)item).vmethod_6("c:numFmt"));
			break;
		case DataLabelsKind.const_4:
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
			// Only a space or a newline adds xml:space="preserve": " - " gets it, "/" does not.
			if (-1 != text.IndexOf(' ') || -1 != text.IndexOf('\n'))
			{
				this.stringBuilder_0.Append("<c:separator xml:space=\"preserve\">");
			}
			else
			{
				this.stringBuilder_0.Append("<c:separator>");
			}
			// The text is escaped so characters such as '<' or '&' in the separator keep the
			// markup well formed.
			this.stringBuilder_0.Append(text.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;"));
			// The escaping above replaces & before < and >, so the entities it adds are not
			// escaped again. In the other order, "<" would come out as &amp;lt;.
			this.stringBuilder_0.Append("</c:separator>");
			return;
		case DataLabelsKind.const_5:
			if (item == null || isBinary)
			{
				break;
			}
			this.stringBuilder_0.Append(((BooleanValue)item).vmethod_6("c:showBubbleSize"));
			break;
		case DataLabelsKind.const_6:
			if (item == null || isBinary)
			{
				break;
			}
			this.stringBuilder_0.Append(((BooleanValue)item).vmethod_6("c:showCatName"));
			break;
		case DataLabelsKind.const_7:
			if (item == null || isBinary)
			{
				break;
			}
			this.stringBuilder_0.Append(((BooleanValue)item).vmethod_6("c:showLeaderLines"));
			break;
		case DataLabelsKind.const_8:
			if (item == null || isBinary)
			{
				break;
			}
			this.stringBuilder_0.Append(((BooleanValue)item).vmethod_6("c:showLegendKey"));
			break;
		case DataLabelsKind.const_9:
			if (item == null || isBinary)
			{
				break;
			}
			this.stringBuilder_0.Append(((BooleanValue)item).vmethod_6("c:showPercent"));
			break;
		case DataLabelsKind.const_10:
			if (item == null || isBinary)
			{
				break;
			}
			this.stringBuilder_0.Append(((BooleanValue)item).vmethod_6("c:showSerName"));
			break;
		case DataLabelsKind.const_11:
			if (item == null || isBinary)
			{
				break;
			}
			this.stringBuilder_0.Append(((BooleanValue)item).vmethod_6("c:showVal"));
			break;
		case DataLabelsKind.const_12:
			if (item == null)
			{
				break;
			}
			// ShapeProperties writes its own element name, so none is passed.
			this.stringBuilder_0.Append(((ShapeProperties)item).vmethod_5());
			break;
		case DataLabelsKind.const_13:
			if (item == null)
			{
				break;
			}
			this.stringBuilder_0.Append(((TextBody)item).ToXml("c:txPr"));
			break;
		}
	}
}
