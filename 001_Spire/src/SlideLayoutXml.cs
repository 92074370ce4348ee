/*
 * Reads and writes one XML element that describes a slide layout. The element carries six
 * attributes: two flags that default to true, a matching name, a layout type, and two flags that
 * default to false. It can also hold up to six kinds of child element. ReadElements reads the
 * attributes first, then walks the children and sends each one, by name, to the constructor of the
 * matching part; names it does not know are skipped with their whole subtree. WriteElements does
 * the reverse: it writes only attributes that differ from their defaults, then writes the
 * background and every child part that is not null, in a fixed order. The Create and Set methods
 * are exposed as delegates through the handler properties, so other code can create each part once
 * or replace it.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Spire.Presentation;

/// <summary>
/// Each child part lives in its own field, and only the last one read or set is kept, so the
/// element holds at most one part of each kind.
/// </summary>
internal class SlideLayoutXml : XmlElementBase2
{
	#region Constants
	/// <summary>
	/// These values match the literals that ResetFlags assigns and the defaults that WriteElements
	/// leaves out.
	/// </summary>
	public const bool DefaultTrueFlagA = true;
	public const bool DefaultTrueFlagB = true;
	public const string EmptyDefaultText = "";
	public const bool DefaultFalseFlagA = false;
	public const bool DefaultFalseFlagB = false;
	#endregion
	#region Fields
	/// <summary>
	/// The attribute fields are written only when they differ from their defaults, so a freshly
	/// reset layout writes no attributes at all.
	/// </summary>
	bool showMasterShapes;
	bool showMasterAnimations;
	string matchingName;
	SlideLayoutType layoutType;
	bool preserve;
	bool userDrawn;
	BackgroundStyle backgroundStyle;
	/// <summary>
	/// The child parts stay null until they are read or created, and the writer skips null ones.
	/// The one exception is backgroundStyle: WriteElements calls it without a null check, so it
	/// must be set by reading or by Cleanup first.
	/// </summary>
	ListPart listPart;
	ColorMapNode colorMap;
	LayoutChildPart childPart;
	TextFlagsPart textFlags;
	HeaderFooterNode headerFooter;
	/// <summary>
	/// These delegate fields hold method groups bound by InitializeDelegates and are null until it
	/// runs. The handler properties return them as they are.
	/// </summary>
	ListPart.ListFactory listFactory;
	ListPart.ListCallback listCallback;
	ColorMapNode.ColorMapGetter colorMapGetter;
	ColorMapNode.ColorMapSetter colorMapSetter;
	LayoutChildPart.ChildPartFactory childPartFactory;
	LayoutChildPart.ChildPartSetter childPartSetter;
	TextFlagsPart.TextFlagsFactory textFlagsFactory;
	TextFlagsPart.TextFlagsCallback textFlagsCallback;
	StyleBase3.StyleCreator styleCreator;
	StyleBase3.StyleSetter styleSetter;
	/// <summary>
	/// DefaultLayoutType is set once in the static constructor. A layoutType equal to it is treated
	/// as the default and is not written.
	/// </summary>
	public static readonly SlideLayoutType DefaultLayoutType;
	#endregion
	#region Types
	public delegate void LayoutReadHandler(SlideLayoutXml layout);
	public delegate void LayoutWriteHandler(SlideLayoutXml layout);
	public delegate SlideLayoutXml LayoutFactory();
	#endregion
	#region Constructors
	public SlideLayoutXml(XmlReader reader) : base(reader)
	{
	}
	public SlideLayoutXml()
	{
	}
	#endregion
	#region Reader
	protected override void ReadElements(XmlReader reader)
	{
		int num = 11;
		string elementName = reader.LocalName;
		// Attributes are read while the reader sits on the element itself. ReadAttributes moves
		// back to the element afterwards, so the IsEmptyElement check below still refers to this
		// element.
		ReadAttributes(reader);
		// A self-closing element has no children, so every child part stays null.
		if (reader.IsEmptyElement)
		{
			return;
		}
		// After Skip the reader already stands on the next node, and calling Read would step past
		// it. For two unknown siblings a and b, skipping a lands on b; the flag makes the loop
		// test EOF instead of reading, so b is still examined.
		bool skipped = false;
		while ((skipped && !reader.EOF) || reader.Read())
		{
			skipped = false;
			if (reader.NodeType == XmlNodeType.EndElement)
			{
				// Only an end tag with this element's own local name ends the loop. End tags with
				// other names are passed over.
				if (reader.LocalName == elementName)
				{
					return;
				}
				continue;
			}
			if (reader.NodeType != XmlNodeType.Element)
			{
				continue;
			}
			string childName = reader.LocalName;
			int index;
			if (childName == null)
			{
				reader.Skip();
				skipped = true;
				continue;
			}
			// The name-to-index table is static, shared by all instances, and built once when the
			// first child element is met.
			if (AttributeNames.LayoutChildIndex == null)
			{
				Dictionary<string, int> dictionary = new Dictionary<string, int>(6);
				dictionary.Add(Spire.Presentation.Collections.TextLineFormatCollection.DecryptString("淐敞īЦԐஊ᐀᠂Ⰴ㔆ㄈ吊愌樎慐", num), 0);
				dictionary.Add(Spire.Presentation.Collections.TextLineFormatCollection.DecryptString("淐敞īЦԐஊ᐀ℂ╄㘆㐈匊認氎稐缒", num), 1);
				dictionary.Add(Spire.Presentation.Collections.TextLineFormatCollection.DecryptString("淐敞īЦԐஊ᐀ℂ⨄㜆Ȉ塊၌", num), 2);
				dictionary.Add(Spire.Presentation.Collections.TextLineFormatCollection.DecryptString("淐敞īЦԐஊ᐀ℂ⼄ㄆㄈ䴊匌冎", num), 3);
				dictionary.Add(Spire.Presentation.Collections.TextLineFormatCollection.DecryptString("淐敞īЦԐஊ᐀ℂ⨄㜆Ȉ愊樌⁎ᘐ", num), 4);
				dictionary.Add(Spire.Presentation.Collections.TextLineFormatCollection.DecryptString("淐敞īЦԐஊ᐀ℂ⨄㜆Ȉ渊愌只捎", num), 5);
				AttributeNames.LayoutChildIndex = dictionary;
			}
			// A child name that is not in the table is skipped along with its whole subtree, so
			// its content is dropped.
			if (!AttributeNames.LayoutChildIndex.TryGetValue(childName, out index))
			{
				reader.Skip();
				skipped = true;
				continue;
			}
			// Each part's constructor is handed the reader to consume its element. If a child name
			// appears twice, the later part replaces the earlier one in the field.
			switch (index)
			{
			case 0:
				backgroundStyle = new BackgroundStyle(reader);
				break;
			case 1:
				listPart = new ListPart(reader);
				break;
			case 2:
				colorMap = new ColorMapNode(reader);
				break;
			case 3:
				childPart = new LayoutChildPart(reader);
				break;
			case 4:
				textFlags = new TextFlagsPart(reader);
				break;
			case 5:
				headerFooter = new HeaderFooterNode(reader);
				break;
			default:
				reader.Skip();
				skipped = true;
				break;
			}
		}
	}
	/// <summary>
	/// Walks every attribute of the current element. It ignores attributes whose prefix equals the
	/// excluded value and those for which GetAttributeName returns null, then maps the known names
	/// onto the six attribute fields. Unknown names leave their fields unchanged.
	/// </summary>
	private void ReadAttributes(XmlReader reader)
	{
		int num = 7;
		while (reader.MoveToNextAttribute())
		{
			if (reader.Prefix == Spire.Presentation.Collections.TextLineFormatCollection.DecryptString("", num))
			{
				continue;
			}
			string attributeName = GetAttributeName(reader);
			if (attributeName == null)
			{
				continue;
			}
			// The attribute table follows the same pattern as the child table: it is static and
			// lazily built, and it maps indexes 0 to 5 onto the switch below.
			if (AttributeNames.LayoutAttributeIndex == null)
			{
				Dictionary<string, int> dictionary = new Dictionary<string, int>(6);
				dictionary.Add(Spire.Presentation.Collections.TextLineFormatCollection.DecryptString("", num), 0);
				dictionary.Add(Spire.Presentation.Collections.TextLineFormatCollection.DecryptString("", num), 1);
				dictionary.Add(Spire.Presentation.Collections.TextLineFormatCollection.DecryptString("", num), 2);
				dictionary.Add(Spire.Presentation.Collections.TextLineFormatCollection.DecryptString("", num), 3);
				dictionary.Add(Spire.Presentation.Collections.TextLineFormatCollection.DecryptString("", num), 4);
				dictionary.Add(Spire.Presentation.Collections.TextLineFormatCollection.DecryptString("", num), 5);
				AttributeNames.LayoutAttributeIndex = dictionary;
			}
			int index;
			if (!AttributeNames.LayoutAttributeIndex.TryGetValue(attributeName, out index))
			{
				continue;
			}
			switch (index)
			{
			case 0:
				// XmlConvert.ToBoolean accepts "true", "false", "1" and "0", possibly with
				// surrounding whitespace, and throws FormatException for any other text.
				showMasterShapes = XmlConvert.ToBoolean(reader.Value);
				break;
			case 1:
				showMasterAnimations = XmlConvert.ToBoolean(reader.Value);
				break;
			case 2:
				matchingName = reader.Value;
				break;
			case 3:
				layoutType = SlideLayoutTypeConverter.Convert(reader.Value);
				break;
			case 4:
				preserve = XmlConvert.ToBoolean(reader.Value);
				break;
			case 5:
				userDrawn = XmlConvert.ToBoolean(reader.Value);
				break;
			}
		}
		// Returning the reader to the element node lets the caller go on reading children from the
		// right position.
		reader.MoveToElement();
	}
	#endregion
	#region Reader / Writer
	/// <summary>
	/// Restores the defaults that WriteElements compares against. Child parts are left as they are.
	/// </summary>
	protected override void ResetFlags()
	{
		showMasterShapes = true;
		showMasterAnimations = true;
		matchingName = "";
		layoutType = DefaultLayoutType;
		preserve = false;
		userDrawn = false;
	}
	#endregion
	#region Reader / Creator
	/// <summary>
	/// Binds each private Create or Set method to its delegate field, so the handler properties
	/// return usable delegates from then on.
	/// </summary>
	protected override void InitializeDelegates()
	{
		listFactory = CreateListPart;
		listCallback = SetListPart;
		colorMapGetter = CreateColorMap;
		colorMapSetter = SetColorMap;
		childPartFactory = CreateChildPart;
		childPartSetter = SetChildPart;
		textFlagsFactory = CreateTextFlags;
		textFlagsCallback = SetTextFlags;
		styleCreator = CreateStyle;
		styleSetter = SetStyle;
	}
	#endregion
	#region Writer / Creator
	/// <summary>
	/// Replaces the background with a new empty one, which gives WriteElements a non-null
	/// background to write.
	/// </summary>
	protected override void Cleanup()
	{
		backgroundStyle = new BackgroundStyle();
	}
	#endregion
	#region Writer
	/// <summary>
	/// The name parameter is not used when writing this element; the element takes its prefix and
	/// namespace from fixed strings and its name from localName.
	/// </summary>
	public override void WriteElements(string name, XmlWriter writer, string localName)
	{
		int num = 12;
		writer.WriteStartElement(Spire.Presentation.Collections.TextLineFormatCollection.DecryptString("", num), localName, Spire.Presentation.Collections.TextLineFormatCollection.DecryptString("", num));
		// Each of the four namespace declarations is written only when the writer has no prefix in
		// scope for it, which avoids declaring it twice when an ancestor has already done so.
		if (writer.LookupPrefix(Spire.Presentation.Collections.TextLineFormatCollection.DecryptString("", num)) == null)
		{
			writer.WriteAttributeString(Spire.Presentation.Collections.TextLineFormatCollection.DecryptString("", num), Spire.Presentation.Collections.TextLineFormatCollection.DecryptString("", num), null, Spire.Presentation.Collections.TextLineFormatCollection.DecryptString("", num));
		}
		if (writer.LookupPrefix(Spire.Presentation.Collections.TextLineFormatCollection.DecryptString("", num)) == null)
		{
			writer.WriteAttributeString(Spire.Presentation.Collections.TextLineFormatCollection.DecryptString("", num), Spire.Presentation.Collections.TextLineFormatCollection.DecryptString("", num), null, Spire.Presentation.Collections.TextLineFormatCollection.DecryptString("", num));
		}
		if (writer.LookupPrefix(Spire.Presentation.Collections.TextLineFormatCollection.DecryptString("", num)) == null)
		{
			writer.WriteAttributeString(Spire.Presentation.Collections.TextLineFormatCollection.DecryptString("", num), Spire.Presentation.Collections.TextLineFormatCollection.DecryptString("", num), null, Spire.Presentation.Collections.TextLineFormatCollection.DecryptString("", num));
		}
		if (writer.LookupPrefix(Spire.Presentation.Collections.TextLineFormatCollection.DecryptString("", num)) == null)
		{
			writer.WriteAttributeString(Spire.Presentation.Collections.TextLineFormatCollection.DecryptString("", num), Spire.Presentation.Collections.TextLineFormatCollection.DecryptString("", num), null, Spire.Presentation.Collections.TextLineFormatCollection.DecryptString("", num));
		}
		// The two flags that default to true are written only when false. Inside these branches
		// the ternary always takes its false arm.
		if (!showMasterShapes)
		{
			writer.WriteAttributeString(Spire.Presentation.Collections.TextLineFormatCollection.DecryptString("", num), showMasterShapes ? Spire.Presentation.Collections.TextLineFormatCollection.DecryptString("", num) : Spire.Presentation.Collections.TextLineFormatCollection.DecryptString("", num));
		}
		if (!showMasterAnimations)
		{
			writer.WriteAttributeString(Spire.Presentation.Collections.TextLineFormatCollection.DecryptString("", num), showMasterAnimations ? Spire.Presentation.Collections.TextLineFormatCollection.DecryptString("", num) : Spire.Presentation.Collections.TextLineFormatCollection.DecryptString("", num));
		}
		// The matching name is omitted when it equals the empty default.
		if (matchingName != "")
		{
			writer.WriteAttributeString(Spire.Presentation.Collections.TextLineFormatCollection.DecryptString("淐敞īЦԐஊ᐀ं⼄⸆䔈夊呌瀎", num), matchingName);
		}
		// The layout type is converted back to its attribute text, and only when it differs from
		// DefaultLayoutType.
		if (layoutType != DefaultLayoutType)
		{
			writer.WriteAttributeString(Spire.Presentation.Collections.TextLineFormatCollection.DecryptString("淐敞īЦԐஊ᐀ं⼄ႆ專㠊夌瘎", num), SlideLayoutTypeConverter.Convert(layoutType));
		}
		// preserve and userDrawn default to false, so each is written only when true.
		if (preserve)
		{
			writer.WriteAttributeString(Spire.Presentation.Collections.TextLineFormatCollection.DecryptString("淐敞īЦԐஊ᐀ं⼄ႆ崈", num), preserve ? Spire.Presentation.Collections.TextLineFormatCollection.DecryptString("", num) : Spire.Presentation.Collections.TextLineFormatCollection.DecryptString("", num));
		}
		if (userDrawn)
		{
			writer.WriteAttributeString(Spire.Presentation.Collections.TextLineFormatCollection.DecryptString("淐敞īЦԐஊ᐀ं⼄ႆ崈", num), userDrawn ? Spire.Presentation.Collections.TextLineFormatCollection.DecryptString("", num) : Spire.Presentation.Collections.TextLineFormatCollection.DecryptString("", num));
		}
		// The background is always written. The remaining parts follow in a fixed order whatever
		// order they were read in: list, colour map, child part, text flags, header and footer.
		backgroundStyle.WriteElements(Spire.Presentation.Collections.TextLineFormatCollection.DecryptString("淐敞īЦԐஊ᐀ं⼄ႆ崈", num), writer, Spire.Presentation.Collections.TextLineFormatCollection.DecryptString("淐敞īЦԐஊ᐀ं⼄ႆ崈", num));
		if (listPart != null)
		{
			listPart.WriteListContent(Spire.Presentation.Collections.TextLineFormatCollection.DecryptString("淐敞īЦԐஊ᐀ं⼄ႆ崈", num), writer, Spire.Presentation.Collections.TextLineFormatCollection.DecryptString("淐敞īЦԐஊ᐀ं⼄ႆ崈", num));
		}
		if (colorMap != null)
		{
			colorMap.WriteElements(Spire.Presentation.Collections.TextLineFormatCollection.DecryptString("淐敞īЦԐஊ᐀ं⼄ႆ崈", num), writer, Spire.Presentation.Collections.TextLineFormatCollection.DecryptString("淐敞īЦԐஊ᐀ं⼄ႆ崈", num));
		}
		if (childPart != null)
		{
			childPart.WriteElements(Spire.Presentation.Collections.TextLineFormatCollection.DecryptString("淐敞īЦԐஊ᐀ं⼄ႆ崈", num), writer, Spire.Presentation.Collections.TextLineFormatCollection.DecryptString("淐敞īЦԐஊ᐀ं⼄ႆ崈", num));
		}
		if (textFlags != null)
		{
			textFlags.WriteElements(Spire.Presentation.Collections.TextLineFormatCollection.DecryptString("淐敞īЦԐஊ᐀ं⼄ႆ崈", num), writer, Spire.Presentation.Collections.TextLineFormatCollection.DecryptString("淐敞īЦԐஊ᐀ं⼄ႆ崈", num));
		}
		if (headerFooter != null)
		{
			headerFooter.WriteElements(Spire.Presentation.Collections.TextLineFormatCollection.DecryptString("淐敞īЦԐஊ᐀ं⼄ႆ崈", num), writer, Spire.Presentation.Collections.TextLineFormatCollection.DecryptString("淐敞īЦԐஊ᐀ं⼄ႆ崈", num));
		}
		writer.WriteEndElement();
	}
	#endregion
	#region Properties
	public ListPart.ListFactory CreateListPartHandler
	{
		get
		{
			return listFactory;
		}
	}
	public ListPart.ListCallback SetListPartHandler
	{
		get
		{
			return listCallback;
		}
	}
	/// <summary>
	/// The factory refuses to create a second list part and throws if one already exists.
	/// SetListPart replaces the part without any check, and passing null removes it from the
	/// output.
	/// </summary>
	private ListPart CreateListPart()
	{
		if (listPart != null)
		{
			throw new Exception(Spire.Presentation.Collections.TextLineFormatCollection.DecryptString("䘐攒樔갖䜘䤚夜ᰞン⤣娤Ầ┨⸪ᘬ⬮挰뤲整䠶㘸漺㠼㤾戀", 16));
		}
		listPart = new ListPart();
		return listPart;
	}
	private void SetListPart(ListPart value)
	{
		listPart = value;
	}
	public ColorMapNode.ColorMapGetter CreateColorMapHandler
	{
		get
		{
			return colorMapGetter;
		}
	}
	public ColorMapNode.ColorMapSetter SetColorMapHandler
	{
		get
		{
			return colorMapSetter;
		}
	}
	/// <summary>
	/// The same create-once rule applies here: a colour map that is already present causes an
	/// exception instead of being replaced.
	/// </summary>
	private ColorMapNode CreateColorMap()
	{
		if (colorMap != null)
		{
			throw new Exception(Spire.Presentation.Collections.TextLineFormatCollection.DecryptString("澐攒樔갖䜘䤚夜ᰞン⤣娤┦㐨⸪ᘬ⴮挰뤲整", 14));
		}
		colorMap = new ColorMapNode();
		return colorMap;
	}
	private void SetColorMap(ColorMapNode value)
	{
		colorMap = value;
	}
	public LayoutChildPart.ChildPartFactory CreateChildPartHandler
	{
		get
		{
			return childPartFactory;
		}
	}
	public LayoutChildPart.ChildPartSetter SetChildPartHandler
	{
		get
		{
			return childPartSetter;
		}
	}
	/// <summary>
	/// The child part follows the same create-once rule; SetChildPart is the way to replace it.
	/// </summary>
	private LayoutChildPart CreateChildPart()
	{
		if (childPart != null)
		{
			throw new Exception(Spire.Presentation.Collections.TextLineFormatCollection.DecryptString("䘐攒樔갖䜘䤚夜ᰞン⤣娤ẦⰨ渪ᰬ⤮ᨰ箲ꈴ桶", 10));
		}
		childPart = new LayoutChildPart();
		return childPart;
	}
	private void SetChildPart(LayoutChildPart value)
	{
		childPart = value;
	}
	public TextFlagsPart.TextFlagsFactory CreateTextFlagsHandler
	{
		get
		{
			return textFlagsFactory;
		}
	}
	public TextFlagsPart.TextFlagsCallback SetTextFlagsHandler
	{
		get
		{
			return textFlagsCallback;
		}
	}
	/// <summary>
	/// Text flags are created at most once through this factory, and a second call throws.
	/// </summary>
	private TextFlagsPart CreateTextFlags()
	{
		if (textFlags != null)
		{
			throw new Exception(Spire.Presentation.Collections.TextLineFormatCollection.DecryptString("䘐攒樔갖䜘䤆ン⤣娤ẦⰨ渪ᰬ⤮ᨰ箲ꈴ桶", 12));
		}
		textFlags = new TextFlagsPart();
		return textFlags;
	}
	private void SetTextFlags(TextFlagsPart value)
	{
		textFlags = value;
	}
	public StyleBase3.StyleCreator CreateStyleHandler
	{
		get
		{
			return styleCreator;
		}
	}
	public StyleBase3.StyleSetter SetStyleHandler
	{
		get
		{
			return styleSetter;
		}
	}
	/// <summary>
	/// The style handlers work on the headerFooter field. CreateStyle returns a new
	/// HeaderFooterNode typed as StyleBase3, and it throws if one already exists.
	/// </summary>
	private StyleBase3 CreateStyle()
	{
		if (headerFooter != null)
		{
			throw new Exception(Spire.Presentation.Collections.TextLineFormatCollection.DecryptString("䘐攒樔갖䜘䤶ン⤣娤Ầ⴨ᔪ㔬吮", 7));
		}
		headerFooter = new HeaderFooterNode();
		return headerFooter;
	}
	/// <summary>
	/// The cast throws InvalidCastException for a StyleBase3 that is not a HeaderFooterNode. Null
	/// passes the cast and clears the part.
	/// </summary>
	private void SetStyle(StyleBase3 value)
	{
		headerFooter = (HeaderFooterNode)value;
	}
	/// <summary>
	/// None of the attribute setters validate their value; whatever is stored is compared against
	/// the defaults at write time.
	/// </summary>
	public bool ShowMasterShapes
	{
		get
		{
			return showMasterShapes;
		}
		set
		{
			showMasterShapes = value;
		}
	}
	public bool ShowMasterAnimations
	{
		get
		{
			return showMasterAnimations;
		}
		set
		{
			showMasterAnimations = value;
		}
	}
	public string MatchingName
	{
		get
		{
			return matchingName;
		}
		set
		{
			matchingName = value;
		}
	}
	public SlideLayoutType LayoutType
	{
		get
		{
			return layoutType;
		}
		set
		{
			layoutType = value;
		}
	}
	public bool Preserve
	{
		get
		{
			return preserve;
		}
		set
		{
			preserve = value;
		}
	}
	public bool UserDrawn
	{
		get
		{
			return userDrawn;
		}
		set
		{
			userDrawn = value;
		}
	}
	/// <summary>
	/// The background is read-only from outside. It changes only when a background child is read or
	/// when Cleanup runs.
	/// </summary>
	public BackgroundStyle Background
	{
		get
		{
			return backgroundStyle;
		}
	}
	public ListPart ListPart
	{
		get
		{
			return listPart;
		}
	}
	public ColorMapNode ColorMap
	{
		get
		{
			return colorMap;
		}
	}
	public LayoutChildPart ChildPart
	{
		get
		{
			return childPart;
		}
	}
	public TextFlagsPart TextFlags
	{
		get
		{
			return textFlags;
		}
	}
	/// <summary>
	/// Style exposes the same headerFooter object that CreateStyle and SetStyle manage.
	/// </summary>
	public StyleBase3 Style
	{
		get
		{
			return headerFooter;
		}
	}
	#endregion
	#region Static
	/// <summary>
	/// Runs once before any instance is used, converting a fixed string through
	/// SlideLayoutTypeConverter. Every reset and write therefore compares against the same default
	/// layout type.
	/// </summary>
	static SlideLayoutXml()
	{
		DefaultLayoutType = SlideLayoutTypeConverter.Convert(Spire.Presentation.Collections.TextLineFormatCollection.DecryptString("佐琒研谖", 8));
	}
	#endregion
}
