/*
 * Collects the parts of a chart's error-bar definition: direction, bar type, value type, end-cap
 * flag, plus and minus amounts, a value, shape properties and an extension list. LoadFromXml
 * dispatches each child element by a hash of its local name and hands it to a freshly created
 * object of the matching type. ToXmlString writes the non-null parts back in a fixed order.
 * ToBinary writes all of them except the extension list with their ElementIds tags.
 */
using System.Runtime.CompilerServices;
using System.Xml;

internal class ErrorBars : ChartElement
{
	internal ErrorDirection Direction;

	internal ErrorBarType2 BarType;

	internal ErrorValueType ValueType;

	internal BooleanValue NoEndCap;

	internal ErrorAmount PlusAmount;

	internal ErrorAmount MinusAmount;

	internal LayoutValue Value;

	internal ShapeProperties ShapeProperties;

	internal ExtensionList ExtensionList;

	internal ErrorBars()
	{
	}

	/// <summary>
	/// Eight fields are written in the same order as the XML output; ShapeProperties goes through
	/// method_11, and ExtensionList is not written.
	/// </summary>
	internal override byte[] ToBinary()
	{
		vmethod_36(ElementIds.byte_318, Direction);
		vmethod_36(ElementIds.byte_319, BarType);
		vmethod_36(ElementIds.byte_320, ValueType);
		vmethod_36(ElementIds.byte_321, NoEndCap);
		vmethod_36(ElementIds.byte_322, PlusAmount);
		vmethod_36(ElementIds.byte_323, MinusAmount);
		vmethod_36(ElementIds.byte_324, Value);
		method_11(ElementIds.byte_325, ShapeProperties);
		return class61_0.method_92();
	}

	internal override void LoadFromXml(XmlNode node)
	{
		base.LoadFromXml(node);
		XmlNodeList childNodes = node.ChildNodes;
		if (childNodes != null)
		{
			XmlNodeList xmlNodeLists = childNodes;
			for (int i = 0; i < xmlNodeLists.Count; i++)
			{
				XmlNode item = xmlNodeLists[i];
				string localName = item.LocalName;
				// The switch selects a case from NameHasher.smethod_0 of the local name. Each case
				// then compares the string itself, because another name could yield the same hash
				// value, and a mismatch falls through to continue.
				switch (NameHasher.smethod_0(localName))
				{
					case 187049056:
					{
						if (localName == "spPr")
						{
							ShapeProperties = new ShapeProperties();
							ShapeProperties.ParseXml(item);
							continue;
						}
						else
						{
							continue;
						}
					}
					case 511542769:
					{
						if (localName == "errBarType")
						{
							BarType = new ErrorBarType2();
							BarType.LoadFromXml(item);
							continue;
						}
						else
						{
							continue;
						}
					}
					case 777508719:
					{
						if (localName == "extLst")
						{
							ExtensionList = new ExtensionList();
							ExtensionList.vmethod_7(item);
							continue;
						}
						else
						{
							continue;
						}
					}
					case 1698884699:
					{
						if (localName == "errValType")
						{
							ValueType = new ErrorValueType();
							ValueType.LoadFromXml(item);
							continue;
						}
						else
						{
							continue;
						}
					}
					case 2485516156:
					{
						if (localName == "val")
						{
							// The val child is read as a LayoutValue through ReadFromXml, unlike
							// the other children, which use LoadFromXml or vmethod_7.
							Value = new LayoutValue();
							Value.ReadFromXml(item);
							continue;
						}
						else
						{
							continue;
						}
					}
					case 3116312803:
					{
						if (localName == "errDir")
						{
							Direction = new ErrorDirection();
							Direction.LoadFromXml(item);
							continue;
						}
						else
						{
							continue;
						}
					}
					case 3299722869:
					{
						if (localName == "plus")
						{
							// The plus and minus children both parse into ErrorAmount; only the
							// field they are stored in differs.
							PlusAmount = new ErrorAmount();
							PlusAmount.LoadFromXml(item);
							continue;
						}
						else
						{
							continue;
						}
					}
					case 3753186821:
					{
						if (localName == "noEndCap")
						{
							NoEndCap = new BooleanValue();
							NoEndCap.vmethod_7(item);
							continue;
						}
						else
						{
							continue;
						}
					}
					case 4160372143:
					{
						if (localName == "minus")
						{
							MinusAmount = new ErrorAmount();
							MinusAmount.LoadFromXml(item);
							continue;
						}
						else
						{
							continue;
						}
					}
					default:
					{
						// Names whose hash matches no case are ignored.
						continue;
					}
				}
			}
		}
	}

	/// <summary>
	/// The output order is errDir, errBarType, errValType, noEndCap, plus, minus, val, spPr,
	/// extLst, whatever order the children were read in. Fields that are null are simply left out.
	/// </summary>
	internal override string ToXmlString(string elementName)
	{
		stringBuilder_0.Append("<");
		stringBuilder_0.Append(elementName);
		stringBuilder_0.Append(">");
		if (Direction != null)
		{
			stringBuilder_0.Append(Direction.ToXmlString("c:errDir"));
		}
		if (BarType != null)
		{
			stringBuilder_0.Append(BarType.ToXmlString("c:errBarType"));
		}
		if (ValueType != null)
		{
			stringBuilder_0.Append(ValueType.ToXmlString("c:errValType"));
		}
		if (NoEndCap != null)
		{
			stringBuilder_0.Append(NoEndCap.vmethod_6("c:noEndCap"));
		}
		if (PlusAmount != null)
		{
			stringBuilder_0.Append(PlusAmount.ToXmlString("c:plus"));
		}
		if (MinusAmount != null)
		{
			stringBuilder_0.Append(MinusAmount.ToXmlString("c:minus"));
		}
		if (Value != null)
		{
			stringBuilder_0.Append(Value.ToXmlString("c:val"));
		}
		if (ShapeProperties != null)
		{
			stringBuilder_0.Append(ShapeProperties.vmethod_5());
		}
		if (ExtensionList != null)
		{
			stringBuilder_0.Append(ExtensionList.vmethod_6("c:extLst"));
		}
		stringBuilder_0.Append("</");
		stringBuilder_0.Append(elementName);
		stringBuilder_0.Append(">");
		return stringBuilder_0.ToString();
	}
}
