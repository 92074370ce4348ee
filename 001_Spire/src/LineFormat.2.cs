/*
 * Holds the properties of a drawn line, read from and written to XML. The width, cap style, join
 * code and pen alignment come from attributes. At most one fill, one dash and one arrow-head child
 * are kept as named ChildElement wrappers, next to two Outline arrows and a ParagraphList2 shadow.
 * ReadXml reads the attributes first, then walks the direct children, dispatching each known
 * element name through a name-to-index map built on first use and skipping all other elements.
 * WriteXml emits the same data in a fixed order and leaves out attributes still at their sentinel
 * values and children that are null.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Spire.Presentation;
using Spire.Presentation.Collections;
using Spire.Presentation.Drawing;

// CS1591: Missed XML comment
#pragma warning disable 1591

internal class LineFormat : XmlElementBase2
{
	/// <summary>Indicates that the width does not appear in the file.</summary>
	public const double UnsetWidth = double.NaN;
	/// <summary>Indicates that the cap style does not appear in the file.</summary>
	public const LineCapStyle DefaultCapStyle = LineCapStyle.None;
	/// <summary>
	/// Sentinel for a join code absent from the file: ResetFields starts from it, and WriteXml
	/// leaves the attribute out while the field still holds it.
	/// </summary>
	internal const CompoundStyleCode DefaultJoinStyle = CompoundStyleCode.Single;
	/// <summary>Indicates that the alignment does not appear in the file.</summary>
	public const PenAlignmentType DefaultAlignment = PenAlignmentType.None;

	/// <summary>
	/// Width in points, NaN while absent; ReadAttributes stores it already converted from the
	/// file's integer units.
	/// </summary>
	private double width;
	private LineCapStyle capStyle;
	private CompoundStyleCode joinStyle;
	private PenAlignmentType alignment;
	/// <summary>
	/// The fill, dash and arrow-head slots each hold one of several element types under its element
	/// name, and WriteXml picks the concrete type to unwrap by comparing that stored name.
	/// </summary>
	private ChildElement fill;
	private ChildElement dash;
	private ChildElement arrowHead;
	private Outline startArrow;
	private Outline endArrow;
	private ParagraphList2 shadow;
	/// <summary>
	/// Delegates that BindHandlers creates around the private create and set methods; the public
	/// getters hand these instances out.
	/// </summary>
	private ChildElement.ElementHandler fillHandler;
	private ChildElement.ElementHandler dashHandler;
	private ChildElement.ElementHandler arrowHeadHandler;
	private Outline.OutlineCreator startArrowCreator;
	private Outline.OutlineSetter startArrowSetter;
	private Outline.OutlineCreator endArrowCreator;
	private Outline.OutlineSetter endArrowSetter;
	private StyleBase3.StyleCreator shadowCreator;
	private StyleBase3.StyleSetter shadowSetter;

	protected override void ReadXml(XmlReader reader)
	{
		// The name is kept so the loop stops at this element's own end tag and not at the end tag
		// of a child with another name.
		string elementName = reader.LocalName;
		ReadAttributes(reader);
		// An empty element has no children and no end tag, so reading on would consume nodes that
		// belong to the parent.
		if (reader.IsEmptyElement)
		{
			return;
		}
		bool skipped = false;
		// After Skip the reader already sits on the following node, so the loop must not call Read
		// again and only tests EOF; otherwise Read moves one node and returns false at the end of
		// input.
		while (skipped ? !reader.EOF : reader.Read())
		{
			if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == elementName)
			{
				break;
			}
			skipped = false;
			// Text, whitespace, comments and other non-element nodes are passed over without being
			// skipped as subtrees.
			if (reader.NodeType != XmlNodeType.Element)
			{
				continue;
			}
			string name = reader.LocalName;
			if (name != null)
			{
				// The map is built only when AttributeNames has none yet, and later reads reuse
				// it; its twelve keys map to the case indices 0 to 11 below.
				if (AttributeNames.LineFormatElements == null)
				{
					Dictionary<string, int> map = new Dictionary<string, int>(12);
					map.Add(TextLineFormatCollection.b("", 19), 0);
					map.Add(TextLineFormatCollection.b("", 19), 1);
					map.Add(TextLineFormatCollection.b("", 19), 2);
					map.Add(TextLineFormatCollection.b("", 19), 3);
					map.Add(TextLineFormatCollection.b("", 19), 4);
					map.Add(TextLineFormatCollection.b("", 19), 5);
					map.Add(TextLineFormatCollection.b("", 19), 6);
					map.Add(TextLineFormatCollection.b("", 19), 7);
					map.Add(TextLineFormatCollection.b("", 19), 8);
					map.Add(TextLineFormatCollection.b("", 19), 9);
					map.Add(TextLineFormatCollection.b("", 19), 10);
					map.Add(TextLineFormatCollection.b("", 19), 11);
					AttributeNames.LineFormatElements = map;
				}
				int index;
				if (AttributeNames.LineFormatElements.TryGetValue(name, out index))
				{
					// Indices 0 to 3 share the fill slot, 4 and 5 the dash slot and 6 to 8 the
					// arrow-head slot, so a later sibling in the same group replaces an earlier
					// one. Indices 9 and 10 build the arrows and 11 the shadow. Each case passes
					// the reader to the child's constructor and continues without calling Skip.
					switch (index)
					{
						case 0:
							fill = ChildElement.Create<ItemParserE>(TextLineFormatCollection.b("", 19), new ItemParserE(reader));
							continue;
						case 1:
							fill = ChildElement.Create<GradientFillElement>(TextLineFormatCollection.b("", 19), new GradientFillElement(reader));
							continue;
						case 2:
							fill = ChildElement.Create<TiledFillElement>(TextLineFormatCollection.b("", 19), new TiledFillElement(reader));
							continue;
						case 3:
							fill = ChildElement.Create<PlainFillElement>(TextLineFormatCollection.b("", 19), new PlainFillElement(reader));
							continue;
						case 4:
							dash = ChildElement.Create<CustomDash>(TextLineFormatCollection.b("", 19), new CustomDash(reader));
							continue;
						case 5:
							dash = ChildElement.Create<PresetDash>(TextLineFormatCollection.b("", 19), new PresetDash(reader));
							continue;
						case 6:
							arrowHead = ChildElement.Create<ArrowPlain>(TextLineFormatCollection.b("", 19), new ArrowPlain(reader));
							continue;
						case 7:
							arrowHead = ChildElement.Create<EmptyElementSerializer>(TextLineFormatCollection.b("", 19), new EmptyElementSerializer(reader));
							continue;
						case 8:
							arrowHead = ChildElement.Create<JoinElement>(TextLineFormatCollection.b("", 19), new JoinElement(reader));
							continue;
						case 9:
							startArrow = new Outline(reader);
							continue;
						case 10:
							endArrow = new Outline(reader);
							continue;
						case 11:
							shadow = new ParagraphList2(reader);
							continue;
					}
				}
			}
			// Elements whose name is not in the map are skipped whole, descendants included, and
			// the flag stops the next pass from calling Read.
			reader.Skip();
			skipped = true;
		}
	}

	private void ReadAttributes(XmlReader reader)
	{
		// Every attribute of the current element is visited. One whose prefix matches the excluded
		// prefix, or for which GetAttributeName yields null, is ignored. A field whose attribute
		// is missing keeps its reset value.
		while (reader.MoveToNextAttribute())
		{
			if (reader.Prefix == TextLineFormatCollection.b("", 2))
			{
				continue;
			}
			string name = GetAttributeName(reader);
			if (name == null)
			{
				continue;
			}
			if (name == TextLineFormatCollection.b("", 2))
			{
				// The file stores the width as an integer count of English Metric Units, 12700 per
				// point, so 25400 becomes 2.0 points; text that is not an integer makes
				// XmlConvert.ToInt64 throw.
				width = XmlConvert.ToInt64(reader.Value) / 12700d;
			}
			else if (name == TextLineFormatCollection.b("", 2))
			{
				capStyle = CapStyleCodec.Parse(reader.Value);
			}
			else if (name == TextLineFormatCollection.b("", 2))
			{
				joinStyle = TextFormatCodes.ParseCode(reader.Value);
			}
			else if (name == TextLineFormatCollection.b("", 2))
			{
				alignment = AlignmentCodec.Parse(reader.Value);
			}
		}
		// Returns the reader from the attribute list to the element node, which ReadXml needs
		// before it tests IsEmptyElement and reads the children.
		reader.MoveToElement();
	}

	/// <summary>Initializes a new instance of the <see cref="LineFormat" /> class.</summary>
	/// <param name="reader">An <see cref="XmlReader" /> object.</param>
	public LineFormat(XmlReader reader) : base(reader)
	{
	}

	/// <summary>Initializes a new instance of the <see cref="LineFormat" /> class.</summary>
	public LineFormat()
	{
	}

	/// <summary>
	/// Puts the four attribute fields at the same sentinels that WriteXml tests, so a value absent
	/// on read stays absent on write; the child slots are not touched here.
	/// </summary>
	protected override void ResetFields()
	{
		width = double.NaN;
		capStyle = LineCapStyle.None;
		joinStyle = CompoundStyleCode.Single;
		alignment = PenAlignmentType.None;
	}

	/// <summary>
	/// Each private create or set method is wrapped once in its delegate so the getters return one
	/// stable instance per kind; until this runs, those getters return null.
	/// </summary>
	protected override void BindHandlers()
	{
		fillHandler = new ChildElement.ElementHandler(CreateFill);
		dashHandler = new ChildElement.ElementHandler(CreateDash);
		arrowHeadHandler = new ChildElement.ElementHandler(CreateArrowHead);
		startArrowCreator = new Outline.OutlineCreator(CreateStartArrow);
		startArrowSetter = new Outline.OutlineSetter(SetStartArrow);
		endArrowCreator = new Outline.OutlineCreator(CreateEndArrow);
		endArrowSetter = new Outline.OutlineSetter(SetEndArrow);
		shadowCreator = new StyleBase3.StyleCreator(CreateShadow);
		shadowSetter = new StyleBase3.StyleSetter(SetShadow);
	}

	protected override void Initialize()
	{
	}

	/// <summary>Save the element into a <see cref="XmlWriter" /> object.</summary>
	/// <param name="tagName">Element name.</param>
	/// <param name="writer"><see cref="XmlWriter" /> object.</param>
	/// <param name="xmlns">xmlns define.</param>
	public override void WriteXml(string tagName, XmlWriter writer, string xmlns)
	{
		writer.WriteStartElement(tagName, xmlns, null);
		// Attributes must all come before any child, because XmlWriter rejects an attribute once
		// element content has begun. Each one is written only when it differs from its sentinel,
		// and the width is turned back into whole units: 0.75 points gives Math.Round(9525.0),
		// which is 9525.
		if (!double.IsNaN(width))
		{
			writer.WriteAttributeString(TextLineFormatCollection.b("", 10), XmlConvert.ToString((long)Math.Round(width * 12700d)));
		}
		if (capStyle != LineCapStyle.None)
		{
			writer.WriteAttributeString(TextLineFormatCollection.b("", 10), CapStyleCodec.Format(capStyle));
		}
		if (joinStyle != CompoundStyleCode.Single)
		{
			writer.WriteAttributeString(TextLineFormatCollection.b("", 10), TextFormatCodes.FormatCode(joinStyle));
		}
		if (alignment != PenAlignmentType.None)
		{
			writer.WriteAttributeString(TextLineFormatCollection.b("", 10), AlignmentCodec.Format(alignment));
		}
		// The name stored with the wrapper decides which concrete type is unwrapped and written; a
		// name that matches none of the branches writes nothing for that slot.
		if (fill != null)
		{
			string fillName = fill.GetName();
			if (fillName != null)
			{
				if (fillName == TextLineFormatCollection.b("", 10))
				{
					fill.GetValue<ItemParserE>().WriteXml(TextLineFormatCollection.b("", 10), writer, fill.GetName());
				}
				else if (fillName == TextLineFormatCollection.b("", 10))
				{
					fill.GetValue<GradientFillElement>().WriteXml(TextLineFormatCollection.b("", 10), writer, fill.GetName());
				}
				else if (fillName == TextLineFormatCollection.b("", 10))
				{
					fill.GetValue<TiledFillElement>().WriteXml(TextLineFormatCollection.b("", 10), writer, fill.GetName());
				}
				else if (fillName == TextLineFormatCollection.b("", 10))
				{
					fill.GetValue<PlainFillElement>().WriteXml(TextLineFormatCollection.b("", 10), writer, fill.GetName());
				}
			}
		}
		if (dash != null)
		{
			string dashName = dash.GetName();
			if (dashName != null)
			{
				if (dashName == TextLineFormatCollection.b("", 10))
				{
					dash.GetValue<CustomDash>().WriteXml(TextLineFormatCollection.b("", 10), writer, dash.GetName());
				}
				else if (dashName == TextLineFormatCollection.b("", 10))
				{
					dash.GetValue<PresetDash>().WriteXml(TextLineFormatCollection.b("", 10), writer, dash.GetName());
				}
			}
		}
		if (arrowHead != null)
		{
			string arrowHeadName = arrowHead.GetName();
			if (arrowHeadName != null)
			{
				if (arrowHeadName == TextLineFormatCollection.b("", 10))
				{
					arrowHead.GetValue<ArrowPlain>().WriteXml(TextLineFormatCollection.b("", 10), writer, arrowHead.GetName());
				}
				else if (arrowHeadName == TextLineFormatCollection.b("", 10))
				{
					arrowHead.GetValue<EmptyElementSerializer>().WriteXml(TextLineFormatCollection.b("", 10), writer, arrowHead.GetName());
				}
				else if (arrowHeadName == TextLineFormatCollection.b("", 10))
				{
					arrowHead.GetValue<JoinElement>().WriteXml(TextLineFormatCollection.b("", 10), writer, arrowHead.GetName());
				}
			}
		}
		// Children are written in a fixed order, fill, dash, arrow head, start arrow, end arrow,
		// shadow, whatever order they were read in.
		if (startArrow != null)
		{
			startArrow.WriteXml(TextLineFormatCollection.b("", 10), writer, TextLineFormatCollection.b("", 10));
		}
		if (endArrow != null)
		{
			endArrow.WriteXml(TextLineFormatCollection.b("", 10), writer, TextLineFormatCollection.b("", 10));
		}
		if (shadow != null)
		{
			shadow.WriteContent(TextLineFormatCollection.b("", 10), writer, TextLineFormatCollection.b("", 10));
		}
		writer.WriteEndElement();
	}

	public Outline.OutlineCreator GetStartArrowCreator()
	{
		return startArrowCreator;
	}

	public Outline.OutlineSetter GetStartArrowSetter()
	{
		return startArrowSetter;
	}

	/// <summary>
	/// Creates and stores an empty start arrow only when none exists and throws otherwise, so a
	/// caller cannot quietly discard one; SetStartArrow has no such check and also accepts null.
	/// </summary>
	private Outline CreateStartArrow()
	{
		if (startArrow != null)
		{
			throw new Exception(TextLineFormatCollection.b("", 17));
		}
		startArrow = new Outline();
		return startArrow;
	}

	private void SetStartArrow(Outline value)
	{
		startArrow = value;
	}

	public Outline.OutlineCreator GetEndArrowCreator()
	{
		return endArrowCreator;
	}

	public Outline.OutlineSetter GetEndArrowSetter()
	{
		return endArrowSetter;
	}

	/// <summary>
	/// Same rule as for the start arrow: a second create throws while an end arrow is stored, and
	/// the setter overwrites without checking.
	/// </summary>
	private Outline CreateEndArrow()
	{
		if (endArrow != null)
		{
			throw new Exception(TextLineFormatCollection.b("", 3));
		}
		endArrow = new Outline();
		return endArrow;
	}

	private void SetEndArrow(Outline value)
	{
		endArrow = value;
	}

	public StyleBase3.StyleCreator GetShadowCreator()
	{
		return shadowCreator;
	}

	public StyleBase3.StyleSetter GetShadowSetter()
	{
		return shadowSetter;
	}

	/// <summary>
	/// Builds an empty ParagraphList2 as the shadow only when none is stored, throwing otherwise.
	/// </summary>
	private StyleBase3 CreateShadow()
	{
		if (shadow != null)
		{
			throw new Exception(TextLineFormatCollection.b("", 5));
		}
		shadow = new ParagraphList2();
		return shadow;
	}

	/// <summary>
	/// The cast makes any StyleBase3 that is not a ParagraphList2 throw InvalidCastException; null
	/// passes and clears the shadow.
	/// </summary>
	private void SetShadow(StyleBase3 value)
	{
		shadow = (ParagraphList2)value;
	}

	public ChildElement.ElementHandler GetFillFactory()
	{
		return dashHandler;
	}

	/// <summary>
	/// Throws first when a dash is already stored. It then requires a name matching one of the two
	/// dash elements and stores a fresh empty one under that name. A null or unknown name throws,
	/// with the name appended to the message, and leaves the slot empty.
	/// </summary>
	private ChildElement CreateDash(string name)
	{
		if (dash != null)
		{
			throw new Exception(TextLineFormatCollection.b("", 16));
		}
		if (name == null)
		{
			throw new Exception(TextLineFormatCollection.b("", 16) + name);
		}
		if (name == TextLineFormatCollection.b("", 16))
		{
			dash = ChildElement.Create<CustomDash>(TextLineFormatCollection.b("", 16), new CustomDash());
		}
		else if (name == TextLineFormatCollection.b("", 16))
		{
			dash = ChildElement.Create<PresetDash>(TextLineFormatCollection.b("", 16), new PresetDash());
		}
		else
		{
			throw new Exception(TextLineFormatCollection.b("", 16) + name);
		}
		return dash;
	}

	public ChildElement.ElementHandler GetDashFactory()
	{
		return fillHandler;
	}

	/// <summary>
	/// Same pattern for the four fill kinds: it throws on an existing fill or on a null or unknown
	/// name, and otherwise stores and returns a new empty wrapper.
	/// </summary>
	private ChildElement CreateFill(string name)
	{
		if (fill != null)
		{
			throw new Exception(TextLineFormatCollection.b("", 19));
		}
		if (name == null)
		{
			throw new Exception(TextLineFormatCollection.b("", 19) + name);
		}
		if (name == TextLineFormatCollection.b("", 19))
		{
			fill = ChildElement.Create<ItemParserE>(TextLineFormatCollection.b("", 19), new ItemParserE());
		}
		else if (name == TextLineFormatCollection.b("", 19))
		{
			fill = ChildElement.Create<GradientFillElement>(TextLineFormatCollection.b("", 19), new GradientFillElement());
		}
		else if (name == TextLineFormatCollection.b("", 19))
		{
			fill = ChildElement.Create<TiledFillElement>(TextLineFormatCollection.b("", 19), new TiledFillElement());
		}
		else if (name == TextLineFormatCollection.b("", 19))
		{
			fill = ChildElement.Create<PlainFillElement>(TextLineFormatCollection.b("", 19), new PlainFillElement());
		}
		else
		{
			throw new Exception(TextLineFormatCollection.b("", 19) + name);
		}
		return fill;
	}

	public ChildElement.ElementHandler GetArrowFactory()
	{
		return arrowHeadHandler;
	}

	/// <summary>
	/// Same pattern for the three arrow-head kinds, returning the stored wrapper so the caller can
	/// fill it in.
	/// </summary>
	private ChildElement CreateArrowHead(string name)
	{
		if (arrowHead != null)
		{
			throw new Exception(TextLineFormatCollection.b("", 13));
		}
		if (name == null)
		{
			throw new Exception(TextLineFormatCollection.b("", 13) + name);
		}
		if (name == TextLineFormatCollection.b("", 13))
		{
			arrowHead = ChildElement.Create<ArrowPlain>(TextLineFormatCollection.b("", 13), new ArrowPlain());
		}
		else if (name == TextLineFormatCollection.b("", 13))
		{
			arrowHead = ChildElement.Create<EmptyElementSerializer>(TextLineFormatCollection.b("", 13), new EmptyElementSerializer());
		}
		else if (name == TextLineFormatCollection.b("", 13))
		{
			arrowHead = ChildElement.Create<JoinElement>(TextLineFormatCollection.b("", 13), new JoinElement());
		}
		else
		{
			throw new Exception(TextLineFormatCollection.b("", 13) + name);
		}
		return arrowHead;
	}

	/// <summary>Gets the line width in points; <see cref="UnsetWidth" /> when it is not in the file.</summary>
	public double GetWidth()
	{
		return width;
	}

	/// <summary>Sets the line width in points.</summary>
	public void SetWidth(double value)
	{
		width = value;
	}

	/// <summary>Gets the cap style; <see cref="DefaultCapStyle" /> when it is not in the file.</summary>
	public LineCapStyle GetCapStyle()
	{
		return capStyle;
	}

	/// <summary>Sets the cap style.</summary>
	public void SetCapStyle(LineCapStyle value)
	{
		capStyle = value;
	}

	/// <summary>
	/// Internal pair for the join code; WriteXml emits the value only while it differs from
	/// DefaultJoinStyle.
	/// </summary>
	internal CompoundStyleCode GetJoinStyle()
	{
		return joinStyle;
	}

	internal void SetJoinStyle(CompoundStyleCode value)
	{
		joinStyle = value;
	}

	/// <summary>Gets the pen alignment; <see cref="DefaultAlignment" /> when it is not in the file.</summary>
	public PenAlignmentType GetAlignment()
	{
		return alignment;
	}

	/// <summary>Sets the pen alignment.</summary>
	public void SetAlignment(PenAlignmentType value)
	{
		alignment = value;
	}

	public ChildElement GetFill()
	{
		return fill;
	}

	/// <summary>
	/// The slot setters replace the stored wrapper without the duplicate check the create methods
	/// make; passing null drops that child from the output.
	/// </summary>
	public void SetFill(ChildElement value)
	{
		fill = value;
	}

	public ChildElement GetDash()
	{
		return dash;
	}

	public void SetDash(ChildElement value)
	{
		dash = value;
	}

	public ChildElement GetArrowHead()
	{
		return arrowHead;
	}

	public void SetArrowHead(ChildElement value)
	{
		arrowHead = value;
	}

	/// <summary>
	/// The arrow and shadow getters return the stored object, or null when the file had none and
	/// nothing has created one.
	/// </summary>
	public Outline GetStartArrow()
	{
		return startArrow;
	}

	public Outline GetEndArrow()
	{
		return endArrow;
	}

	public StyleBase3 GetShadow()
	{
		return shadow;
	}

	/// <summary>
	/// Delegate types for a parameterless LineFormat factory and two callbacks that each receive a
	/// LineFormat.
	/// </summary>
	public delegate LineFormat EffectCreator();

	public delegate void LinePropertiesHandler(LineFormat value);

	public delegate void EffectAssigner(LineFormat value);
}

#pragma warning restore 1591
