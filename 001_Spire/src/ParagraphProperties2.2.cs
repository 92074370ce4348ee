/*
 * Holds the paragraph formatting of one list level (spacing, bullet colour, font and kind, tab
 * stops, margins, alignment and line-breaking flags) and moves it between an XML element and plain
 * fields. ReadFromXml fills the fields from an element's children and attributes. WriteToXml
 * empties an element and rebuilds it from the same fields, so the two methods mirror each other
 * through the shared static name tables at the end of the class. Fields start at sentinel values
 * (NaN, -1, None, UnDefined, TriState.Null) that stand for "not set" until a read replaces them.
 * ReadSpacing and WriteSpacing share SpacingNames, indexed 0 for before, 1 for after and 2 for
 * within.
 */
using System;
using System.Xml;
using Spire.Presentation;
using Spire.Presentation.Drawing;
using Spire.Presentation.Collections;

internal partial class ParagraphProperties2
{
	#region 变量
	/// <summary>
	/// Default font of bullets at this level.
	/// </summary>
	internal TextFont BulletFont;
	/// <summary>
	/// Specifies that the bullet that is to be used for numbered list.
	/// </summary>
	internal NumberedBulletStyle BulletNumberStyle;
	/// <summary>
	/// Color of bullets at this level.
	/// </summary>
	internal ColorFormat BulletColor;
	/// <summary>
	/// Filled only when the bullet child read is the picture form; WriteToXml writes its content
	/// only when it is non-null.
	/// </summary>
	internal PictureShape BulletPicture;
	/// <summary>
	/// Derived from the element's local name in ReadFromXml; -1 when the name matches neither the
	/// first level name nor the prefixed pattern.
	/// </summary>
	internal short Level = -1;
	/// <summary>
	/// Read from an attribute with default -1; on write it is passed through ErrorLogger.aeqe with
	/// the bounds -1 and 8.
	/// </summary>
	internal short IndentLevel = -1;
	/// <summary>
	/// Null means no colour child was found, and False and True tell apart the two forms matched
	/// from BulletColorNames; only True carries a parsed BulletColor.
	/// </summary>
	internal TriState HasBulletColor = TriState.Null;
	internal TriState HasBulletFont = TriState.Null;
	/// <summary>
	/// Inter-line spacing.
	/// </summary>
	internal float LineSpacing = float.NaN;
	/// <summary>
	/// Type of the explicit bullet type that is in effect for the current level.
	/// </summary>
	internal TextBulletType BulletType = TextBulletType.UnDefined;
	/// <summary>
	/// Specifies the Unicode code point for the character to use.
	/// </summary>
	internal char BulletChar = (char)65535;
	/// <summary>
	/// -1 when the numbered bullet has no start attribute; WriteToXml passes -1 as the default for
	/// this value.
	/// </summary>
	internal short NumberedBulletStartAt = -1;
	/// <summary>
	/// Paragraph tab stop list.
	/// </summary>
	internal TabStopCollection TabStops = new TabStopCollection();
	/// <summary>
	/// Alignment of the current paragraph.
	/// </summary>
	internal TextAlignmentType Alignment = TextAlignmentType.None;
	/// <summary>
	/// Left margin of the paragraph. Distance between left text boundary and
	/// the left side of the bounding text rectangle.
	/// </summary>
	internal double LeftMargin = double.NaN;
	/// <summary>
	/// Right margin of the paragraph. Distance between right text boundary and
	/// the right side of the bounding text rectangle.
	/// </summary>
	internal double RightMargin = double.NaN;
	/// <summary>
	/// NaN until read; on write the indent is passed to ErrorLogger.aeqe with bounds -4032 and
	/// 4032, the margins with 0 and 4032.
	/// </summary>
	internal double FirstLineIndent = double.NaN;
	/// <summary>
	/// NaN until read; on write it is passed with the bounds 0 and 4032 and a NaN default.
	/// </summary>
	internal double DefaultTabSize = double.NaN;
	/// <summary>
	/// Vertical alignment of all text characters on a line.
	/// </summary>
	internal FontAlignmentType FontAlignment = FontAlignmentType.None;
	/// <summary>
	/// Tri-state so that an absent attribute stays distinct from an explicit false, both on read
	/// and on write.
	/// </summary>
	internal TriState RightToLeft = TriState.Null;
	internal TriState EastAsianLineBreak = TriState.Null;
	internal TriState LatinLineBreak = TriState.Null;
	internal TriState HangingPunctuation = TriState.Null;
	/// <summary>
	/// Additional spacing before paragraph.
	/// </summary>
	internal float SpaceBefore = float.NaN;
	/// <summary>
	/// Additional spacing after paragraph.
	/// </summary>
	internal float SpaceAfter = float.NaN;
	/// <summary>
	/// Filled by ReadSpacing with index 2, like SpaceBefore (0) and SpaceAfter (1); the sign
	/// records which value child was present, negative for the first form of SpacingValueNames.
	/// </summary>
	internal float SpaceWithin = float.NaN;
	/// <summary>
	/// Replaced by a fresh instance when the element has the matching child, and written back
	/// whenever it is non-null.
	/// </summary>
	internal DefaultTextRangeProperties DefaultRangeProperties = new DefaultTextRangeProperties();
	#endregion

	#region 构造函数
	/// <summary>
	/// Constructor.
	/// </summary>
	public ParagraphProperties2()
	{
	}

	/// <summary>
	/// Builds the properties directly from an element; a null element only gives BulletColor a new
	/// ColorFormat.
	/// </summary>
	public ParagraphProperties2(XmlElementNode element)
	  : this()
	{
		ReadFromXml(element);
	}
	#endregion

	#region XmlMethod

	/// <summary>
	/// Each section looks up one child or attribute and sets the matching field, mostly resetting
	/// it to its sentinel when absent. The bullet kind is an exception: a child whose name matches
	/// none of the four handled forms leaves BulletType unchanged.
	/// </summary>
	internal void ReadFromXml(XmlElementNode element)
	{
		// With no element, every field but BulletColor keeps its initial sentinel, so a later
		// write emits nothing for those fields.
		if (element == null)
		{
			this.BulletColor = new ColorFormat(default(IActiveSlide));
			return;
		}
		string ns = TextLineFormatCollection.bfea;
		if (element.LocalName == LevelElementNames[0])
		{
			this.Level = 0;
		}
		else if (element.LocalName.StartsWith(TextLineFormatCollection.b("ās", 6)))
		{
			// Takes the level from the fifth character of the local name: a character '3' gives 51
			// - 48 = 3, so only digit characters yield levels 0 to 9.
			this.Level = (short)((int)element.LocalName[4] - 48);
		}
		else
		{
			this.Level = -1;
		}
		// -1 is kept when the attribute is absent, matching the field's default.
		this.IndentLevel = (short)element.dck(TextLineFormatCollection.bfea, "", -1);
		// The indices 0, 1 and 2 select the child names in SpacingNames; the same indices are used
		// by WriteSpacing.
		this.SpaceBefore = this.ReadSpacing(element, 0);
		this.SpaceAfter = this.ReadSpacing(element, 1);
		this.SpaceWithin = this.ReadSpacing(element, 2);

		// Picks the first child whose name is one of BulletColorNames in the element's namespace.
		XmlElementNode xmlElement = element.__nd4735e3a265e16eee03f5971(BulletColorNames, ns);
		if (xmlElement == null)
		{
			this.HasBulletColor = TriState.Null;
		}
		else if (xmlElement.LocalName == TextLineFormatCollection.b("āł", 6))
		{
			this.HasBulletColor = TriState.False;
		}
		else
		{
			this.HasBulletColor = TriState.True;
			// Only this branch parses a colour; for False or Null, BulletColor keeps whatever
			// value it already held.
			this.BulletColor = ColorFormat.bfad(xmlElement, default(IActiveSlide));
		}

		xmlElement = element.__nd4735e3a265e16eee03f5971(BulletFontNames, ns);
		if (xmlElement == null)
		{
			this.HasBulletFont = TriState.Null;
		}
		else if (xmlElement.LocalName == TextLineFormatCollection.b("āď", 6))
		{
			this.HasBulletFont = TriState.True;
			// An adapter child can be read directly; any other element is first copied into a new
			// adapter with the same prefix, name and namespace, and each attribute is copied with
			// its namespace URI.
			XmlElementAdapter fontElement = xmlElement as XmlElementAdapter;
			XmlAttributeCollection attributes = xmlElement.Attributes;
			if (fontElement != null)
			{
				this.BulletFont = fontElement.agqa();
			}
			else
			{
				fontElement = new XmlElementAdapter(xmlElement.Prefix, xmlElement.LocalName,
				  xmlElement.NamespaceURI, xmlElement.dcj());
				foreach (XmlAttribute xmlAttribute in attributes)
				{
					fontElement.SetAttribute(xmlAttribute.LocalName,
					  xmlAttribute.NamespaceURI, xmlAttribute.Value);
				}
				// Called after all attributes are copied and before the font is read from the
				// adapter.
				fontElement.__n4b227777d4dd1fc61c6f884f();
				this.BulletFont = fontElement.agqa();
			}
		}
		else
		{
			this.HasBulletFont = TriState.False;
		}

		// NaN when no spacing child exists; one form is read as a positive value (default 100),
		// the other is stored negated (default 10), so the sign tells WriteToXml which child to
		// emit.
		xmlElement = element.__nd4735e3a265e16eee03f5971(LineSpacingNames, ns);
		if (xmlElement == null)
		{
			this.LineSpacing = float.NaN;
		}
		else if (xmlElement.LocalName == TextLineFormatCollection.bfea)
		{
			this.LineSpacing = xmlElement.dcl(TextLineFormatCollection.bfea, "", 100f);
		}
		else if (xmlElement.LocalName == TextLineFormatCollection.bfea)
		{
			this.LineSpacing = -xmlElement.dck(TextLineFormatCollection.bfea, "", 10f);
		}
		else
		{
			this.LineSpacing = 100f;
		}

		// Type is chosen by child name; Symbol and Numbered also read their attributes, and
		// Picture wraps its inner node in a PictureShape.
		xmlElement = element.__nd4735e3a265e16eee03f5971(BulletTypeNames, ns);
		if (xmlElement == null)
		{
			this.BulletType = TextBulletType.UnDefined;
		}
		else if (xmlElement.LocalName == TextLineFormatCollection.b("ĀŰ", 6))
		{
			this.BulletType = TextBulletType.None;
		}
		else if (xmlElement.LocalName == TextLineFormatCollection.b("ĀŽ", 6))
		{
			this.BulletType = TextBulletType.Symbol;
			// Only the first character of the attribute string is kept, so the attribute must be
			// non-empty.
			this.BulletChar = xmlElement.dck(TextLineFormatCollection.bfea, "",
			  TextLineFormatCollection.bfea)[0];
		}
		else if (xmlElement.LocalName == TextLineFormatCollection.b("āĘ", 6))
		{
			this.BulletType = TextBulletType.Numbered;
			// The style attribute is converted through the BulletStyleValues name set, and the
			// result is narrowed through sbyte before the cast to the enum.
			this.BulletNumberStyle = (NumberedBulletStyle)(sbyte)
			  xmlElement.dck(BulletStyleValues, TextLineFormatCollection.bfea,
			  "", TextLineFormatCollection.bfea);
			this.NumberedBulletStartAt = (short)xmlElement.dck(
			  TextLineFormatCollection.bfea, "", -1);
		}
		else if (xmlElement.LocalName == TextLineFormatCollection.b("āí", 6))
		{
			this.BulletType = TextBulletType.Picture;
			XmlElementNode node = xmlElement.dck(TextLineFormatCollection.bfea, ns);
			this.BulletPicture = new PictureShape(node, default(IActiveSlide));
		}

		// Existing tab stops are cleared only when a tab list child is present; children of other
		// names are skipped, and a missing position or alignment gives 0.
		XmlElementNode tabList = element.dck(TextLineFormatCollection.bfea, ns);
		if (tabList != null)
		{
			this.TabStops.Clear();
			foreach (XmlNode xmlNode in tabList)
			{
				XmlElementNode tabElement = xmlNode as XmlElementNode;
				if (tabElement != null && tabElement.LocalName == TextLineFormatCollection.b("āŅ", 6))
				{
					this.TabStops.Append(new TabStop(
					  tabElement.dck(TextLineFormatCollection.bfea, "", 0.0),
					  (TabAlignmentType)tabElement.dck(TabAlignmentValues,
					  TextLineFormatCollection.bfea, "", 0)));
				}
			}
		}

		xmlElement = element.dck(TextLineFormatCollection.bfea, ns);
		if (xmlElement != null)
		{
			this.DefaultRangeProperties = new DefaultTextRangeProperties();
			ParagraphList.bfdh(xmlElement, this.DefaultRangeProperties);
		}

		// A missing attribute gives None, while an unrecognised value falls back to Left.
		string text = element.dck(TextLineFormatCollection.bfea, "", (string)null);
		if (text == null)
		{
			this.Alignment = TextAlignmentType.None;
		}
		else if (text == TextLineFormatCollection.b("āĶ", 6))
		{
			this.Alignment = TextAlignmentType.Center;
		}
		else if (text == TextLineFormatCollection.bfea)
		{
			this.Alignment = TextAlignmentType.Left;
		}
		else if (text == TextLineFormatCollection.b("Āđ", 6))
		{
			this.Alignment = TextAlignmentType.Right;
		}
		else if (text == TextLineFormatCollection.bfea)
		{
			this.Alignment = TextAlignmentType.Justify;
		}
		else
		{
			this.Alignment = TextAlignmentType.Left;
		}

		// Margins, indent and default tab size stay NaN when their attributes are absent.
		this.LeftMargin = element.dck(TextLineFormatCollection.bfea, "", double.NaN);
		this.RightMargin = element.dck(TextLineFormatCollection.bfea, "", double.NaN);
		this.FirstLineIndent = element.dck(TextLineFormatCollection.bfea, "", double.NaN);
		this.DefaultTabSize = element.dck(TextLineFormatCollection.bfea, "", double.NaN);
		// The font alignment is converted through FontAlignmentValues, with -1 as the default when
		// absent.
		this.FontAlignment = (FontAlignmentType)element.dck(
		  FontAlignmentValues, TextLineFormatCollection.bfea, "", -1);
		this.RightToLeft = element.__n7902699be42c8a8e46fbbb45(
		  TextLineFormatCollection.bfea, "");
		this.EastAsianLineBreak = element.__n7902699be42c8a8e46fbbb45(
		  TextLineFormatCollection.bfea, "");
		this.LatinLineBreak = element.__n7902699be42c8a8e46fbbb45(
		  TextLineFormatCollection.bfea, "");
		this.HangingPunctuation = element.__n7902699be42c8a8e46fbbb45(
		  TextLineFormatCollection.bfea, "");
	}

	/// <summary>
	/// RemoveAll runs first so the element reflects only the current fields. Children are written
	/// in a fixed order (spacing, bullet colour, line spacing, bullet font, bullet kind, tabs,
	/// default run properties), followed by the attributes.
	/// </summary>
	internal void WriteToXml(XmlElementNode element)
	{
		element.RemoveAll();
		// Passed with every child created below.
		string path = TextLineFormatCollection.b("āü", 4);
		this.WriteSpacing(element, 0, this.SpaceBefore);
		this.WriteSpacing(element, 1, this.SpaceAfter);
		this.WriteSpacing(element, 2, this.SpaceWithin);
		// True writes the colour only when its ColorTypePptx is not None, False writes a marker
		// child, and Null writes nothing.
		if (this.HasBulletColor == TriState.True)
		{
			if (this.BulletColor.ColorTypePptx != ColorKind.None)
			{
				this.BulletColor.bfaf(element, TextLineFormatCollection.bfea, true);
			}
		}
		else if (this.HasBulletColor == TriState.False)
		{
			element.dcl(TextLineFormatCollection.bfea, path);
		}

		// The child name is picked by sign and value. At exactly 100 the child is created with no
		// value attribute.
		if (!float.IsNaN(this.LineSpacing))
		{
			string spacingName = TextLineFormatCollection.bfea;
			if (this.LineSpacing >= 0.0f && this.LineSpacing != 100f)
			{
				spacingName = TextLineFormatCollection.bfea;
			}
			else if (this.LineSpacing < 0.0f)
			{
				spacingName = TextLineFormatCollection.bfea;
			}
			XmlElementNode spacingElement = element.dcl(spacingName, path);
			if (this.LineSpacing != 100f)
			{
				// A value of 150 is written through ErrorLogger.aeqe with bounds 25 and 400; -12
				// takes the next branch and writes 12 with bounds 1 and 1000.
				if (this.LineSpacing > 0.0f)
				{
					spacingElement.dcn(TextLineFormatCollection.bfea, "",
					  ErrorLogger.aeqe(this.LineSpacing, 25.0f, 400.0f));
				}
				else if (this.LineSpacing < 0.0f)
				{
					spacingElement.__nd4735e3a265e16eee03f5971(
					  TextLineFormatCollection.bfea, "",
					  ErrorLogger.aeqe(-this.LineSpacing, 1.0f, 1000.0f));
				}
			}
		}

		// BulletFont must be set when the flag is True; an adapter child takes the font directly,
		// any other child is filled through crn.
		if (this.HasBulletFont == TriState.True)
		{
			XmlElementNode fontNode = element.dcl(TextLineFormatCollection.bfea, path);
			XmlElementAdapter fontElement = fontNode as XmlElementAdapter;
			if (fontElement != null)
			{
				fontElement.agqa(this.BulletFont);
			}
			else
			{
				this.BulletFont.crn(fontNode);
			}
		}
		else if (this.HasBulletFont == TriState.False)
		{
			element.dcl(TextLineFormatCollection.bfea, path);
		}

		if (this.BulletType != TextBulletType.UnDefined)
		{
			switch (this.BulletType)
			{
			case TextBulletType.None:
				element.dcl(TextLineFormatCollection.bfea, path);
				break;
			case TextBulletType.Symbol:
				{
					XmlElementNode xmlElement = element.dcl(
					  TextLineFormatCollection.bfea, path);
					// The character is written as a one-character string; an unread BulletChar
					// still holds (char)65535.
					xmlElement.SetAttribute(TextLineFormatCollection.bfea,
					  this.BulletChar.ToString());
					break;
				}
			case TextBulletType.Numbered:
				{
					XmlElementNode elementNode = element.dcl(
					  TextLineFormatCollection.bfea, path);
					elementNode.dcl(
					  BulletStyleValues, TextLineFormatCollection.bfea, "",
					  (int)this.BulletNumberStyle);
					// Written with -1 as the default, the same sentinel that ReadFromXml uses when
					// the start attribute is absent.
					elementNode.dck(
					  TextLineFormatCollection.bfea, "",
					  (int)this.NumberedBulletStartAt, -1);
					break;
				}
			case TextBulletType.Picture:
				{
					XmlElementNode pictureNode = element.dcl(
					  TextLineFormatCollection.bfea, path);
					if (this.BulletPicture != null)
					{
						// With no picture, the child is still created but left empty.
						this.BulletPicture.com(pictureNode, TextLineFormatCollection.bfea);
					}
					break;
				}
			}
		}

		if (this.TabStops.Count > 0)
		{
			XmlElementNode tabList = element.dcl(
			  TextLineFormatCollection.bfea, path);
			// At most 32 tab stops are written: a list of 40 yields 32 entries.
			for (int i = 0; i < (int)Math.Min(this.TabStops.Count, 32); i++)
			{
				XmlElementNode tabElement = tabList.dcl(
				  TextLineFormatCollection.bfea, path);
				tabElement.dcl(TextLineFormatCollection.bfea,
				  "", this.TabStops[i].Position);
				tabElement.dcl(TabAlignmentValues,
				  TextLineFormatCollection.bfea, "",
				  (int)this.TabStops[i].Alignment);
			}
		}

		if (this.DefaultRangeProperties != null)
		{
			ParagraphList.bfdh(this.DefaultRangeProperties, element,
			  TextLineFormatCollection.bfea, false);
		}

		// Values pass through ErrorLogger.aeqe with their bounds; NaN and -1 are given as each
		// attribute's default.
		element.dck(TextLineFormatCollection.bfea, "",
		  ErrorLogger.aeqe(this.LeftMargin, 0.0, 4032.0), double.NaN);
		element.dck(TextLineFormatCollection.bfea, "",
		  ErrorLogger.aeqe(this.RightMargin, 0.0, 4032.0), double.NaN);
		element.dck(TextLineFormatCollection.bfea, "",
		  ErrorLogger.aeqe((int)this.IndentLevel, -1, 8), -1);
		element.dck(TextLineFormatCollection.bfea, "",
		  ErrorLogger.aeqe(this.FirstLineIndent, -4032.0, 4032.0), double.NaN);
		// None, or any alignment not listed, leaves text null for the attribute write.
		string text = null;
		switch (this.Alignment)
		{
		case TextAlignmentType.Left:
			text = TextLineFormatCollection.bfea;
			break;
		case TextAlignmentType.Center:
			text = TextLineFormatCollection.b("āĶ", 6);
			break;
		case TextAlignmentType.Right:
			text = TextLineFormatCollection.b("Āđ", 6);
			break;
		case TextAlignmentType.Justify:
			text = TextLineFormatCollection.bfea;
			break;
		}
		element.dcl(TextLineFormatCollection.bfea, "", text);
		element.dck(TextLineFormatCollection.bfea, "",
		  ErrorLogger.aeqe(this.DefaultTabSize, 0.0, 4032.0), double.NaN);
		element.dck(FontAlignmentValues, TextLineFormatCollection.bfea, "",
		  (int)this.FontAlignment, -1);
		// The four tri-state flags are written in the same order they are read.
		element.dcl(TextLineFormatCollection.bfea, "", this.RightToLeft);
		element.dcl(TextLineFormatCollection.bfea, "", this.EastAsianLineBreak);
		element.dcl(TextLineFormatCollection.bfea, "", this.LatinLineBreak);
		element.dcl(TextLineFormatCollection.bfea, "", this.HangingPunctuation);
	}

	#endregion

	#region Attributes Get\Set
	/// <summary>
	/// No validation here; the -1 to 8 bounds are applied only when WriteToXml runs.
	/// </summary>
	public short Indent
	{
		get
		{
			return this.IndentLevel;
		}
		set
		{
			this.IndentLevel = value;
		}
	}
	#endregion

	#region 内部方法

	/// <summary>
	/// Looks for the spacing child in the element's own namespace and returns NaN when it is
	/// missing. That child must then contain one of the SpacingValueNames children: the first form
	/// returns its value negated (default 12), any other returns it as read (default 100).
	/// </summary>
	private float ReadSpacing(XmlElementNode element, int index)
	{
		XmlElementNode spacingElement = element.dck(SpacingNames[index], element.NamespaceURI);
		if (spacingElement == null)
		{
			return float.NaN;
		}
		XmlElementNode valueElement = spacingElement.__nd4735e3a265e16eee03f5971(
		  SpacingValueNames, TextLineFormatCollection.b("ĐĪ", 9));
		if (valueElement.LocalName == TextLineFormatCollection.bfea)
		{
			return -valueElement.dck(TextLineFormatCollection.bfea, "", 12f);
		}
		return valueElement.dcl(TextLineFormatCollection.bfea, "", 100f);
	}

	/// <summary>
	/// NaN writes nothing. Otherwise the sign picks the child form, so -6 is written as 6 under the
	/// first form and read back by ReadSpacing as -6.
	/// </summary>
	private void WriteSpacing(XmlElementNode element, int index, float value)
	{
		if (float.IsNaN(value))
		{
			return;
		}
		XmlElementNode spacingElement = element.dcl(SpacingNames[index], element.NamespaceURI);
		if (value < 0.0f)
		{
			spacingElement.dcl(TextLineFormatCollection.bfea,
			  TextLineFormatCollection.b("ĀÓ", 16)).__nd4735e3a265e16eee03f5971(
			  TextLineFormatCollection.b("āÓ", 16), "", -value);
		}
		else
		{
			spacingElement.dcl(TextLineFormatCollection.bfea,
			  TextLineFormatCollection.bfea).dcn(
			  TextLineFormatCollection.bfea, "", value);
		}
	}

	/// <summary>
	/// Candidate child names used by ReadFromXml when searching for the bullet colour child.
	/// </summary>
	internal static readonly string[] BulletColorNames =
	  new string[]
	  {
		TextLineFormatCollection.bfea,
		TextLineFormatCollection.bfea,
	  };
	internal static readonly string[] LineSpacingNames =
	  new string[]
	  {
		TextLineFormatCollection.bfea,
		TextLineFormatCollection.bfea,
		TextLineFormatCollection.bfea,
	  };
	internal static readonly string[] BulletTypeNames =
	  new string[]
	  {
		TextLineFormatCollection.bfea,
		TextLineFormatCollection.bfea,
		TextLineFormatCollection.bfea,
		TextLineFormatCollection.bfea,
	  };
	internal static readonly string[] BulletFontNames =
	  new string[]
	  {
		TextLineFormatCollection.bfea,
		TextLineFormatCollection.bfea,
	  };
	internal static readonly string[] SpacingNames =
	  new string[]
	  {
		TextLineFormatCollection.bfea,
		TextLineFormatCollection.bfea,
		TextLineFormatCollection.bfea,
	  };
	internal static readonly string[] SpacingValueNames =
	  new string[]
	  {
		TextLineFormatCollection.bfea,
		TextLineFormatCollection.bfea,
	  };
	/// <summary>
	/// Forty-one names used to convert NumberedBulletStyle in both directions, so their order must
	/// stay in step with the enum.
	/// </summary>
	internal static readonly AttributeNameSet BulletStyleValues =
	  new AttributeNameSet(new string[]
	  {
		TextLineFormatCollection.bfea,
		TextLineFormatCollection.bfea,
		TextLineFormatCollection.bfea,
		TextLineFormatCollection.bfea,
		TextLineFormatCollection.bfea,
		TextLineFormatCollection.bfea,
		TextLineFormatCollection.bfea,
		TextLineFormatCollection.bfea,
		TextLineFormatCollection.bfea,
		TextLineFormatCollection.bfea,
		TextLineFormatCollection.bfea,
		TextLineFormatCollection.bfea,
		TextLineFormatCollection.bfea,
		TextLineFormatCollection.bfea,
		TextLineFormatCollection.bfea,
		TextLineFormatCollection.bfea,
		TextLineFormatCollection.bfea,
		TextLineFormatCollection.bfea,
		TextLineFormatCollection.bfea,
		TextLineFormatCollection.bfea,
		TextLineFormatCollection.bfea,
		TextLineFormatCollection.bfea,
		TextLineFormatCollection.bfea,
		TextLineFormatCollection.bfea,
		TextLineFormatCollection.bfea,
		TextLineFormatCollection.bfea,
		TextLineFormatCollection.bfea,
		TextLineFormatCollection.bfea,
		TextLineFormatCollection.bfea,
		TextLineFormatCollection.bfea,
		TextLineFormatCollection.bfea,
		TextLineFormatCollection.bfea,
		TextLineFormatCollection.bfea,
		TextLineFormatCollection.bfea,
		TextLineFormatCollection.bfea,
		TextLineFormatCollection.bfea,
		TextLineFormatCollection.bfea,
		TextLineFormatCollection.bfea,
		TextLineFormatCollection.bfea,
		TextLineFormatCollection.bfea,
		TextLineFormatCollection.bfea,
	  });
	/// <summary>
	/// Five names used to convert FontAlignment both when reading and writing.
	/// </summary>
	internal static readonly AttributeNameSet FontAlignmentValues =
	  new AttributeNameSet(new string[]
	  {
		TextLineFormatCollection.bfea,
		TextLineFormatCollection.bfea,
		TextLineFormatCollection.bfea,
		TextLineFormatCollection.bfea,
		TextLineFormatCollection.bfea,
	  });
	/// <summary>
	/// Four names used to convert each tab stop's alignment when reading and writing.
	/// </summary>
	internal static readonly AttributeNameSet TabAlignmentValues =
	  new AttributeNameSet(new string[]
	  {
		TextLineFormatCollection.bfea,
		TextLineFormatCollection.bfea,
		TextLineFormatCollection.bfea,
		TextLineFormatCollection.bfea,
	  });
	/// <summary>
	/// Eleven level names, of which ReadFromXml consults only the first, mapping it to Level 0.
	/// </summary>
	internal static readonly string[] LevelElementNames =
	  new string[]
	  {
		TextLineFormatCollection.bfea,
		TextLineFormatCollection.bfea,
		TextLineFormatCollection.bfea,
		TextLineFormatCollection.bfea,
		TextLineFormatCollection.bfea,
		TextLineFormatCollection.bfea,
		TextLineFormatCollection.bfea,
		TextLineFormatCollection.bfea,
		TextLineFormatCollection.bfea,
		TextLineFormatCollection.bfea,
		TextLineFormatCollection.bfea,
	  };
	#endregion
}
