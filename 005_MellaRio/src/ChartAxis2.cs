/*
 * Models one chart axis as a set of optional child elements, each held in its own field and left
 * null when absent. vmethod_7 fills the fields from an XML node by matching each child's local
 * name. vmethod_6 rebuilds the XML from the non-null fields in a fixed order, and vmethod_8 emits
 * the same fields under ids taken from ElementIds. Each child object does its own reading and
 * writing, so this class only decides which field a child goes to and in what order the children
 * are written.
 */
using System.Xml;
internal class ChartAxis2 : ChartElement
{
    /// <summary>
    /// Fields stay null until vmethod_7 meets the matching child element or a caller assigns them,
    /// and both writers below skip null fields.
    /// </summary>
    internal IdValue AxisId;
    internal Scaling Scaling;
    internal BooleanValue Delete;
    internal AxisPosition AxisPosition;
    internal Gridlines MajorGridlines;
    internal Gridlines MinorGridlines;
    internal Title2 Title;
    internal NumberFormat2 NumFormat;
    internal TickMarkSetting MajorTickMark;
    internal TickMarkSetting MinorTickMark;
    internal TickLabelPositionSetting TickLabelPosition;
    internal ShapeProperties ShapeProperties;
    internal TextBody TextProperties;
    internal IdValue CrossAxisId;
    internal CrossesSetting Crosses;
    internal LayoutValue CrossesAt;
    internal BooleanValue Auto;
    internal LabelOffset LabelOffsetValue;
    internal TimeUnitSetting BaseTimeUnit;
    internal AxisUnitValue MajorUnit;
    internal TimeUnitSetting MajorTimeUnit;
    internal AxisUnitValue MinorUnit;
    internal TimeUnitSetting MinorTimeUnit;
    internal ExtensionList ExtensionList;
	/// <summary>
	/// Writes the fields from AxisId to MinorTimeUnit in declaration order, each under its own
	/// ElementIds id; ShapeProperties alone goes through method_11 rather than vmethod_36.
	/// </summary>
	internal override byte[] vmethod_8()
	{
		vmethod_36(ElementIds.byte_142, AxisId);
		vmethod_36(ElementIds.byte_143, Scaling);
		vmethod_36(ElementIds.byte_144, Delete);
		vmethod_36(ElementIds.byte_145, AxisPosition);
		vmethod_36(ElementIds.byte_146, MajorGridlines);
		vmethod_36(ElementIds.byte_147, MinorGridlines);
		vmethod_36(ElementIds.byte_148, Title);
		vmethod_36(ElementIds.byte_149, NumFormat);
		vmethod_36(ElementIds.byte_150, MajorTickMark);
		vmethod_36(ElementIds.byte_151, MinorTickMark);
		vmethod_36(ElementIds.byte_152, TickLabelPosition);
		method_11(ElementIds.byte_153, ShapeProperties);
		vmethod_36(ElementIds.byte_154, TextProperties);
		vmethod_36(ElementIds.byte_155, CrossAxisId);
		vmethod_36(ElementIds.byte_156, Crosses);
		vmethod_36(ElementIds.byte_157, CrossesAt);
		vmethod_36(ElementIds.byte_158, Auto);
		vmethod_36(ElementIds.byte_159, LabelOffsetValue);
		vmethod_36(ElementIds.byte_160, BaseTimeUnit);
		vmethod_36(ElementIds.byte_161, MajorUnit);
		vmethod_36(ElementIds.byte_162, MajorTimeUnit);
		vmethod_36(ElementIds.byte_163, MinorUnit);
		vmethod_36(ElementIds.byte_164, MinorTimeUnit);
		return class61_0.method_92();
	}

	internal override void vmethod_7(XmlNode node)
	{
		string localName;
		uint num;
		// The base reader runs first, then each child element is dispatched by its local name.
		base.vmethod_7(node);
		foreach (XmlNode childNode in node.ChildNodes)
		{
			localName = childNode.LocalName;
			// The name is hashed, and the hash is narrowed through nested range checks and
			// switches, so each child costs a few integer compares before a single string compare.
			num = NameHasher.smethod_0(localName);
			if (num <= 1720225899)
			{
				if (num <= 615160358)
				{
					if (num <= 332126809)
					{
						switch (num)
						{
						case 332126809u:
							// Two names can share a hash, so every case still compares the full
							// local name; a hash hit with a different name, or any name not
							// listed, is skipped without error.
							if (!(localName == "majorTimeUnit"))
							{
								continue;
							}
							// Each match builds a new object, so a repeated child replaces the one
							// read before it; for example, two majorTimeUnit children leave only
							// the second.
							MajorTimeUnit = new TimeUnitSetting();
							MajorTimeUnit.vmethod_7(childNode);
							continue;
						case 187049056u:
							if (!(localName == "spPr"))
							{
								continue;
							}
							ShapeProperties = new ShapeProperties();
							// Child types use different reader names (ParseXml, ReadXml,
							// LoadFromXml, ReadFromXml, LoadXml, vmethod_7), and each call hands
							// the child node to the new object to fill.
							ShapeProperties.ParseXml(childNode);
							continue;
						case 79925669u:
							if (!(localName == "minorTimeUnit"))
							{
								continue;
							}
							MinorTimeUnit = new TimeUnitSetting();
							MinorTimeUnit.vmethod_7(childNode);
							continue;
						}
					}
					else
					{
						switch (num)
						{
						case 615160358u:
							if (!(localName == "axPos"))
							{
								continue;
							}
							AxisPosition = new AxisPosition();
							AxisPosition.ReadXml(childNode);
							continue;
						case 582353073u:
							if (!(localName == "majorGridlines"))
							{
								continue;
							}
							MajorGridlines = new Gridlines();
							MajorGridlines.ReadXml(childNode);
							continue;
						case 490901322u:
							if (!(localName == "lblOffset"))
							{
								continue;
							}
							LabelOffsetValue = new LabelOffset();
							LabelOffsetValue.vmethod_7(childNode);
							continue;
						}
					}
				}
				else if (num <= 1355063928)
				{
					switch (num)
					{
					// MinorUnit and MajorUnit both use AxisUnitValue and differ only in which
					// field receives it.
					case 1355063928u:
						if (!(localName == "minorUnit"))
						{
							continue;
						}
						MinorUnit = new AxisUnitValue();
						MinorUnit.vmethod_7(childNode);
						continue;
					case 869403588u:
						if (!(localName == "majorUnit"))
						{
							continue;
						}
						MajorUnit = new AxisUnitValue();
						MajorUnit.vmethod_7(childNode);
						continue;
					case 777508719u:
						if (!(localName == "extLst"))
						{
							continue;
						}
						ExtensionList = new ExtensionList();
						ExtensionList.vmethod_7(childNode);
						continue;
					}
				}
				else
				{
					switch (num)
					{
					case 1720225899u:
						if (!(localName == "baseTimeUnit"))
						{
							continue;
						}
						BaseTimeUnit = new TimeUnitSetting();
						BaseTimeUnit.vmethod_7(childNode);
						continue;
					case 1601539357u:
						if (!(localName == "minorGridlines"))
						{
							continue;
						}
						MinorGridlines = new Gridlines();
						MinorGridlines.ReadXml(childNode);
						continue;
					case 1551582481u:
						if (!(localName == "axId"))
						{
							continue;
						}
						AxisId = new IdValue();
						AxisId.LoadFromXml(childNode);
						continue;
					}
				}
			}
			else if (num <= 2556802313u)
			{
				if (num <= 2036773170)
				{
					switch (num)
					{
					case 2036773170u:
						if (!(localName == "majorTickMark"))
						{
							continue;
						}
						MajorTickMark = new TickMarkSetting();
						MajorTickMark.vmethod_7(childNode);
						continue;
					case 1904240470u:
						if (!(localName == "numFmt"))
						{
							continue;
						}
						NumFormat = new NumberFormat2();
						NumFormat.vmethod_7(childNode);
						continue;
					case 1740784714u:
						if (!(localName == "delete"))
						{
							continue;
						}
						Delete = new BooleanValue();
						Delete.vmethod_7(childNode);
						continue;
					}
				}
				else if (num != 2453644182)
				{
					// These branches test single hash values with inequality checks instead of a
					// switch, with the same effect: only a hash match plus an exact name match
					// assigns a field.
					if (num != 2552311843)
					{
						if (num != 2556802313 || !(localName == "title"))
						{
							continue;
						}
						Title = new Title2();
						Title.ReadXml(childNode);
					}
					else if (localName == "txPr")
					{
						// The text body is constructed with the name a:txPr, while vmethod_6
						// writes it as c:txPr by passing that name to ToXml.
						TextProperties = new TextBody("a:txPr");
						TextProperties.LoadXml(childNode);
					}
				}
				else if (localName == "auto")
				{
					Auto = new BooleanValue();
					Auto.vmethod_7(childNode);
				}
			}
			else if (num <= 2810307564)
			{
				if (num != 2687402434)
				{
					if (num != 2726838974)
					{
						if (num != 2810307564 || !(localName == "tickLblPos"))
						{
							continue;
						}
						TickLabelPosition = new TickLabelPositionSetting();
						TickLabelPosition.vmethod_7(childNode);
					}
					else if (localName == "crossesAt")
					{
						// crossesAt is read with ReadFromXml into a LayoutValue and written back
						// with ToXmlString.
						CrossesAt = new LayoutValue();
						CrossesAt.ReadFromXml(childNode);
					}
				}
				else if (localName == "scaling")
				{
					Scaling = new Scaling();
					Scaling.ReadXml(childNode);
				}
			}
			else if (num != 3094085387)
			{
				if (num != 3105051746)
				{
					if (num != 3769827854 || !(localName == "minorTickMark"))
					{
						continue;
					}
					MinorTickMark = new TickMarkSetting();
					MinorTickMark.vmethod_7(childNode);
				}
				else if (localName == "crossAx")
				{
					CrossAxisId = new IdValue();
					CrossAxisId.LoadFromXml(childNode);
				}
			}
			else if (localName == "crosses")
			{
				Crosses = new CrossesSetting();
				Crosses.vmethod_7(childNode);
			}
		}
	}

	internal override string vmethod_6(string elementName)
	{
		// Opens the element with the name the caller gives, then appends each non-null child in
		// field declaration order, whatever order they were read in, giving each its c:-prefixed
		// element name.
		stringBuilder_0.Append("<");
		stringBuilder_0.Append(elementName);
		stringBuilder_0.Append(">");
		if (AxisId != null)
		{
			stringBuilder_0.Append(AxisId.ToXml("c:axId"));
		}
		if (Scaling != null)
		{
			stringBuilder_0.Append(Scaling.ToXml("c:scaling"));
		}
		if (Delete != null)
		{
			stringBuilder_0.Append(Delete.vmethod_6("c:delete"));
		}
		if (AxisPosition != null)
		{
			stringBuilder_0.Append(AxisPosition.ToXml("c:axPos"));
		}
		if (MajorGridlines != null)
		{
			stringBuilder_0.Append(MajorGridlines.ToXml("c:majorGridlines"));
		}
		if (MinorGridlines != null)
		{
			stringBuilder_0.Append(MinorGridlines.ToXml("c:minorGridlines"));
		}
		if (Title != null)
		{
			stringBuilder_0.Append(Title.ToXml("c:title"));
		}
		if (NumFormat != null)
		{
			stringBuilder_0.Append(NumFormat.vmethod_6("c:numFmt"));
		}
		if (MajorTickMark != null)
		{
			stringBuilder_0.Append(MajorTickMark.vmethod_6("c:majorTickMark"));
		}
		if (MinorTickMark != null)
		{
			stringBuilder_0.Append(MinorTickMark.vmethod_6("c:minorTickMark"));
		}
		if (TickLabelPosition != null)
		{
			stringBuilder_0.Append(TickLabelPosition.vmethod_6("c:tickLblPos"));
		}
		// ShapeProperties.vmethod_5 takes no element name, so the tag it writes is chosen inside
		// that class.
		if (ShapeProperties != null)
		{
			stringBuilder_0.Append(ShapeProperties.vmethod_5());
		}
		if (TextProperties != null)
		{
			stringBuilder_0.Append(TextProperties.ToXml("c:txPr"));
		}
		if (CrossAxisId != null)
		{
			stringBuilder_0.Append(CrossAxisId.ToXml("c:crossAx"));
		}
		if (Crosses != null)
		{
			stringBuilder_0.Append(Crosses.vmethod_6("c:crosses"));
		}
		if (CrossesAt != null)
		{
			stringBuilder_0.Append(CrossesAt.ToXmlString("c:crossesAt"));
		}
		if (Auto != null)
		{
			stringBuilder_0.Append(Auto.vmethod_6("c:auto"));
		}
		if (LabelOffsetValue != null)
		{
			stringBuilder_0.Append(LabelOffsetValue.vmethod_6("c:lblOffset"));
		}
		if (BaseTimeUnit != null)
		{
			stringBuilder_0.Append(BaseTimeUnit.vmethod_6("c:baseTimeUnit"));
		}
		if (MajorUnit != null)
		{
			stringBuilder_0.Append(MajorUnit.vmethod_6("c:majorUnit"));
		}
		if (MajorTimeUnit != null)
		{
			stringBuilder_0.Append(MajorTimeUnit.vmethod_6("c:majorTimeUnit"));
		}
		if (MinorUnit != null)
		{
			stringBuilder_0.Append(MinorUnit.vmethod_6("c:minorUnit"));
		}
		if (MinorTimeUnit != null)
		{
			stringBuilder_0.Append(MinorTimeUnit.vmethod_6("c:minorTimeUnit"));
		}
		// ExtensionList is written last, just before the closing tag.
		if (ExtensionList != null)
		{
			stringBuilder_0.Append(ExtensionList.vmethod_6("c:extLst"));
		}
		// The closing tag reuses elementName, so an axis whose fields are all null still yields an
		// open and close tag pair with nothing between them.
		stringBuilder_0.Append("</");
		stringBuilder_0.Append(elementName);
		stringBuilder_0.Append(">");
		return stringBuilder_0.ToString();
	}

	/// <summary>
	/// Creates an axis with every child field null.
	/// </summary>
	public ChartAxis2()
	{
	}
}
