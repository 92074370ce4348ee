/*
 * Maps one XML element to typed fields and child objects, and writes it back out. ReadXmlCore
 * hands the element's attributes to ReadAttributes, which converts each recognised one into a
 * field. It then walks the child elements and builds a child object for each known name. Several
 * names share one ChildHolder slot, so only the last of them is kept. WriteXmlCore emits the
 * element again, writing an attribute only when its field is non-null or differs from what
 * SetDefaults puts there, followed by the children in a fixed order. Children can also be built
 * without XML through the delegate pairs made in CreateChildren, whose creators throw if their
 * slot is already filled.
 */
using Spire.Presentation;
using Spire.Presentation.Collections;
using System;
using System.Collections.Generic;
using System.Xml;

internal partial class XmlPropertySerializer : ElementReaderBase
{
	/// <summary>
	/// Maps a child element's local name to a case of the switch in ReadXmlCore. It is built on
	/// first use and shared by every instance.
	/// </summary>
	private static Dictionary<string, int> childIndex;

	/// <summary>
	/// Maps an attribute name to a case of the switch in ReadAttributes. It is built lazily and
	/// shared like childIndex.
	/// </summary>
	private static Dictionary<string, int> attributeIndex;

	/// <summary>
	/// Maps the name held by the collection slot to the child type that WriteXmlCore fetches from
	/// it.
	/// </summary>
	private static Dictionary<string, int> writeCollectionIndex;

	/// <summary>
	/// Maps a requested name to the child type that CreateCollectionChild builds into the
	/// collection slot.
	/// </summary>
	private static Dictionary<string, int> createCollectionIndex;

	/// <summary>
	/// Undefined means the attribute was absent, and WriteXmlCore leaves it out.
	/// </summary>
	private OptionalBoolean bold;

	private string fontName;

	private string language;

	/// <summary>
	/// Holds the attribute's integer divided by 100. NaN means unset.
	/// </summary>
	private float spacing;

	private OptionalBoolean italic;

	private OptionalBoolean underlineMode;

	private TextUnderlineType underline;

	private TextStrikethroughType strikethrough;

	/// <summary>
	/// Uses the same hundredths scale as spacing. NaN means unset.
	/// </summary>
	private float kerning;

	private TextCapType capitalization;

	/// <summary>
	/// Uses the hundredths scale. NaN means unset.
	/// </summary>
	private float baseline;

	private OptionalBoolean shadow;

	/// <summary>
	/// Read from either a percent string or an integer in thousandths. NaN means unset.
	/// </summary>
	private float opacity;

	private OptionalBoolean outline;

	/// <summary>
	/// Defaults to true and is written only when false.
	/// </summary>
	private bool enabled;

	/// <summary>
	/// Defaults to false and is written only when true.
	/// </summary>
	private bool hidden;

	/// <summary>
	/// Defaults to true and is written only when false.
	/// </summary>
	private bool keepTogether;

	/// <summary>
	/// Defaults to 0 and is written only when nonzero.
	/// </summary>
	private uint sortOrder;

	private string description;

	private ItemBlock itemBlock;

	/// <summary>
	/// Holds whichever of six child types was read or created last, tagged with the element name it
	/// belongs under.
	/// </summary>
	private ChildHolder collection;

	/// <summary>
	/// Holds one of two effect child types, tagged with its element name.
	/// </summary>
	private ChildHolder extraCollection;

	private BulletSize2 primaryBlock;

	/// <summary>
	/// Holds either a RunItemBlock or an ItemBlock, tagged with its element name.
	/// </summary>
	private ChildHolder companionCollection;

	/// <summary>
	/// Holds either a ColorBlock or a BulletStyleBlock, tagged with its element name.
	/// </summary>
	private ChildHolder trailingCollection;

	/// <summary>
	/// This and the next three fields are four separate LinkBlock slots, each filled from its own
	/// child element name.
	/// </summary>
	private LinkBlock firstLink;

	private LinkBlock secondLink;

	private LinkBlock thirdLink;

	private LinkBlock fourthLink;

	private HeadingBlock heading;

	private HeadingBlock subHeading;

	/// <summary>
	/// Typed as ExtensionData but exposed as BulletBlock. AssignBullet casts incoming values to
	/// this type.
	/// </summary>
	private ExtensionData bullet;

	/// <summary>
	/// These delegate fields stay null until CreateChildren runs. Each getter/setter pair creates
	/// or replaces one child slot.
	/// </summary>
	private ItemBlock.ItemGetter itemAdapter;

	private ItemBlock.ItemSetter itemHandler;

	private ChildHolder.VoidAction runAdapter;

	private ChildHolder.VoidAction nameAdapter;

	private BulletSize2.ElementCreator primaryAdapter;

	private BulletSize2.ElementAssigner primaryHandler;

	private ChildHolder.VoidAction styleCallback;

	private ChildHolder.VoidAction runCallback;

	private LinkBlock.LinkGetter firstLinkAdapter;

	private LinkBlock.LinkSetter firstLinkHandler;

	private LinkBlock.LinkGetter secondLinkAdapter;

	private LinkBlock.LinkSetter secondLinkHandler;

	private LinkBlock.LinkGetter thirdLinkAdapter;

	private LinkBlock.LinkSetter thirdLinkHandler;

	private LinkBlock.LinkGetter fourthLinkAdapter;

	private LinkBlock.LinkSetter fourthLinkHandler;

	private HeadingBlock.HeadingGetter headingAdapter;

	private HeadingBlock.HeadingSetter headingHandler;

	private HeadingBlock.HeadingGetter subHeadingAdapter;

	private HeadingBlock.HeadingSetter subHeadingHandler;

	private BulletBlock.ExtensionFactory bulletAdapter;

	private BulletBlock.ExtensionSetter bulletHandler;

	public XmlPropertySerializer(XmlReader reader)
		: base(reader)
	{
	}

	public XmlPropertySerializer()
	{
	}

	/// <summary>
	/// Reads the current element: attributes first, then child elements until the end tag with the
	/// same local name or the end of input.
	/// </summary>
	protected override void ReadXmlCore(XmlReader reader)
	{
		// Captured before any Read moves the reader, so the loop can recognise this element's own
		// end tag.
		string elementName = reader.LocalName;
		ReadAttributes(reader);
		// An empty element such as <x/> has no end tag and no children, so reading further would
		// consume the parent's content.
		if (reader.IsEmptyElement)
		{
			return;
		}
		// Set after reader.Skip(), which already leaves the reader on the node after the skipped
		// subtree. Reading again would lose that node.
		bool skipped = false;
		while (true)
		{
			// At EOF, Read returns false and the method returns, even right after a skip.
			if (!skipped || reader.EOF)
			{
				if (!reader.Read())
				{
					return;
				}
			}
			// Matches by local name only, so a prefix on the end tag does not matter.
			if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == elementName)
			{
				return;
			}
			skipped = false;
			// Text, whitespace, comments and other non-element nodes are passed over.
			if (reader.NodeType != XmlNodeType.Element)
			{
				continue;
			}
			string name = reader.LocalName;
			int index;
			if (name == null)
			{
				reader.Skip();
				skipped = true;
				continue;
			}
			// The table has 21 entries, one per switch case from 0 to 20.
			if (childIndex == null)
			{
				Dictionary<string, int> dictionary = new Dictionary<string, int>(21);
				dictionary.Add(TextLineFormatCollection.b("", 18), 0);
				dictionary.Add(TextLineFormatCollection.b("", 18), 1);
				dictionary.Add(TextLineFormatCollection.b("", 18), 2);
				dictionary.Add(TextLineFormatCollection.b("", 18), 3);
				dictionary.Add(TextLineFormatCollection.b("", 18), 4);
				dictionary.Add(TextLineFormatCollection.b("", 18), 5);
				dictionary.Add(TextLineFormatCollection.b("", 18), 6);
				dictionary.Add(TextLineFormatCollection.b("", 18), 7);
				dictionary.Add(TextLineFormatCollection.b("", 18), 8);
				dictionary.Add(TextLineFormatCollection.b("", 18), 9);
				dictionary.Add(TextLineFormatCollection.b("", 18), 10);
				dictionary.Add(TextLineFormatCollection.b("", 18), 11);
				dictionary.Add(TextLineFormatCollection.b("", 18), 12);
				dictionary.Add(TextLineFormatCollection.b("", 18), 13);
				dictionary.Add(TextLineFormatCollection.b("", 18), 14);
				dictionary.Add(TextLineFormatCollection.b("", 18), 15);
				dictionary.Add(TextLineFormatCollection.b("", 18), 16);
				dictionary.Add(TextLineFormatCollection.b("", 18), 17);
				dictionary.Add(TextLineFormatCollection.b("", 18), 18);
				dictionary.Add(TextLineFormatCollection.b("", 18), 19);
				dictionary.Add(TextLineFormatCollection.b("", 18), 20);
				childIndex = dictionary;
			}
			// An unknown element name is skipped together with its whole subtree.
			if (!childIndex.TryGetValue(name, out index))
			{
				reader.Skip();
				skipped = true;
				continue;
			}
			// Cases 1-6, 7-8, 10-11 and 12-13 each write into one shared slot. If the input holds
			// two names from the same group, the later one replaces the earlier.
			switch (index)
			{
			case 0:
				// Each child constructor receives the reader positioned on the child element.
				itemBlock = new ItemBlock(reader);
				break;
			case 1:
				// ChildHolder.CreateChild pairs the element name with the child. WriteXmlCore
				// later calls the holder's GetName to choose which child type to fetch back.
				collection = ChildHolder.CreateChild<ColorChildReader>(TextLineFormatCollection.b("", 18), new ColorChildReader(reader));
				break;
			case 2:
				collection = ChildHolder.CreateChild<BorderBlock>(TextLineFormatCollection.b("", 18), new BorderBlock(reader));
				break;
			case 3:
				collection = ChildHolder.CreateChild<PatternChildReader>(TextLineFormatCollection.b("", 18), new PatternChildReader(reader));
				break;
			case 4:
				collection = ChildHolder.CreateChild<OutlineBlock>(TextLineFormatCollection.b("", 18), new OutlineBlock(reader));
				break;
			case 5:
				collection = ChildHolder.CreateChild<MarginBlock>(TextLineFormatCollection.b("", 18), new MarginBlock(reader));
				break;
			case 6:
				collection = ChildHolder.CreateChild<BlurEffect>(TextLineFormatCollection.b("", 18), new BlurEffect(reader));
				break;
			case 7:
				extraCollection = ChildHolder.CreateChild<EffectChildReader>(TextLineFormatCollection.b("", 18), new EffectChildReader(reader));
				break;
			case 8:
				extraCollection = ChildHolder.CreateChild<EffectListChildReader>(TextLineFormatCollection.b("", 18), new EffectListChildReader(reader));
				break;
			case 9:
				primaryBlock = new BulletSize2(reader);
				break;
			case 10:
				companionCollection = ChildHolder.CreateChild<RunItemBlock>(TextLineFormatCollection.b("", 18), new RunItemBlock(reader));
				break;
			case 11:
				companionCollection = ChildHolder.CreateChild<ItemBlock>(TextLineFormatCollection.b("", 18), new ItemBlock(reader));
				break;
			case 12:
				trailingCollection = ChildHolder.CreateChild<ColorBlock>(TextLineFormatCollection.b("", 18), new ColorBlock(reader));
				break;
			case 13:
				trailingCollection = ChildHolder.CreateChild<BulletStyleBlock>(TextLineFormatCollection.b("", 18), new BulletStyleBlock(reader));
				break;
			case 14:
				firstLink = new LinkBlock(reader);
				break;
			case 15:
				secondLink = new LinkBlock(reader);
				break;
			case 16:
				thirdLink = new LinkBlock(reader);
				break;
			case 17:
				fourthLink = new LinkBlock(reader);
				break;
			case 18:
				heading = new HeadingBlock(reader);
				break;
			case 19:
				subHeading = new HeadingBlock(reader);
				break;
			case 20:
				bullet = new ExtensionData(reader);
				break;
			// Not reached while the table maps only to 0-20. Any other index would be skipped like
			// an unknown name.
			default:
				reader.Skip();
				skipped = true;
				break;
			}
		}
	}

	/// <summary>
	/// Walks every attribute of the current element and converts the recognised ones into fields. A
	/// value that fails to parse throws from XmlConvert.
	/// </summary>
	private void ReadAttributes(XmlReader reader)
	{
		while (reader.MoveToNextAttribute())
		{
			// An attribute whose prefix equals this string is passed over before any name lookup.
			if (reader.Prefix == TextLineFormatCollection.b("", 1))
			{
				continue;
			}
			// GetAttributeName comes from the base class. A null result drops the attribute.
			string name = GetAttributeName(reader);
			if (name == null)
			{
				continue;
			}
			if (attributeIndex == null)
			{
				// The table has 19 entries, one per switch case from 0 to 18.
				Dictionary<string, int> dictionary = new Dictionary<string, int>(19);
				dictionary.Add(TextLineFormatCollection.b("", 1), 0);
				dictionary.Add(TextLineFormatCollection.b("", 1), 1);
				dictionary.Add(TextLineFormatCollection.b("", 1), 2);
				dictionary.Add(TextLineFormatCollection.b("", 1), 3);
				dictionary.Add(TextLineFormatCollection.b("", 1), 4);
				dictionary.Add(TextLineFormatCollection.b("", 1), 5);
				dictionary.Add(TextLineFormatCollection.b("", 1), 6);
				dictionary.Add(TextLineFormatCollection.b("", 1), 7);
				dictionary.Add(TextLineFormatCollection.b("", 1), 8);
				dictionary.Add(TextLineFormatCollection.b("", 1), 9);
				dictionary.Add(TextLineFormatCollection.b("", 1), 10);
				dictionary.Add(TextLineFormatCollection.b("", 1), 11);
				dictionary.Add(TextLineFormatCollection.b("", 1), 12);
				dictionary.Add(TextLineFormatCollection.b("", 1), 13);
				dictionary.Add(TextLineFormatCollection.b("", 1), 14);
				dictionary.Add(TextLineFormatCollection.b("", 1), 15);
				dictionary.Add(TextLineFormatCollection.b("", 1), 16);
				dictionary.Add(TextLineFormatCollection.b("", 1), 17);
				dictionary.Add(TextLineFormatCollection.b("", 1), 18);
				attributeIndex = dictionary;
			}
			int index;
			// An unrecognised attribute name is ignored without error.
			if (!attributeIndex.TryGetValue(name, out index))
			{
				continue;
			}
			switch (index)
			{
			case 0:
				// XmlConvert.ToBoolean accepts true, false, 1 and 0. Anything else throws
				// FormatException.
				bold = XmlConvert.ToBoolean(reader.Value) ? OptionalBoolean.True : OptionalBoolean.False;
				break;
			case 1:
				fontName = reader.Value;
				break;
			case 2:
				language = reader.Value;
				break;
			case 3:
				// The attribute holds integer hundredths, so 150 becomes 1.5f. A non-integer
				// string throws.
				spacing = XmlConvert.ToInt32(reader.Value) / 100f;
				break;
			case 4:
				italic = XmlConvert.ToBoolean(reader.Value) ? OptionalBoolean.True : OptionalBoolean.False;
				break;
			case 5:
				underlineMode = XmlConvert.ToBoolean(reader.Value) ? OptionalBoolean.True : OptionalBoolean.False;
				break;
			case 6:
				underline = UnderlineConverter.Convert(reader.Value);
				break;
			case 7:
				strikethrough = StrikeConverter.Convert(reader.Value);
				break;
			case 8:
				// Uses the same hundredths scale as spacing, so -50 becomes -0.5f.
				kerning = XmlConvert.ToInt32(reader.Value) / 100f;
				break;
			case 9:
				capitalization = CapConverter.Convert(reader.Value);
				break;
			case 10:
				// Uses the hundredths scale again, so 30000 becomes 300f.
				baseline = XmlConvert.ToInt32(reader.Value) / 100f;
				break;
			case 11:
				shadow = XmlConvert.ToBoolean(reader.Value) ? OptionalBoolean.True : OptionalBoolean.False;
				break;
			case 12:
				// Accepts two forms. With a trailing % the number before it is taken as is, so 50%
				// gives 50. Otherwise the integer is divided by 1000, so 50000 also gives 50. An
				// empty value throws IndexOutOfRangeException at the last-character check.
				opacity = reader.Value[reader.Value.Length - 1] == '%' ? (float)XmlConvert.ToDouble(reader.Value.Substring(0, reader.Value.Length - 1)) : XmlConvert.ToInt32(reader.Value) / 1000f;
				break;
			case 13:
				outline = XmlConvert.ToBoolean(reader.Value) ? OptionalBoolean.True : OptionalBoolean.False;
				break;
			case 14:
				enabled = XmlConvert.ToBoolean(reader.Value);
				break;
			case 15:
				hidden = XmlConvert.ToBoolean(reader.Value);
				break;
			case 16:
				keepTogether = XmlConvert.ToBoolean(reader.Value);
				break;
			case 17:
				// Parsed as 64-bit, then cast to uint. In an unchecked context, -1 becomes
				// 4294967295 and 4294967296 becomes 0.
				sortOrder = (uint)XmlConvert.ToInt64(reader.Value);
				break;
			case 18:
				description = reader.Value;
				break;
			}
		}
		// Returns the reader from the last attribute to the element node. ReadXmlCore needs this
		// for its IsEmptyElement check and child loop.
		reader.MoveToElement();
	}

	/// <summary>
	/// Marks every optional value as unset: NaN for floats, Undefined for tri-states, None for
	/// enums. WriteXmlCore compares against exactly these values to decide what to omit, so
	/// changing a default here changes what gets written. fontName, language, description and the
	/// child slots are not touched.
	/// </summary>
	protected override void SetDefaults()
	{
		bold = OptionalBoolean.Undefined;
		spacing = float.NaN;
		italic = OptionalBoolean.Undefined;
		underlineMode = OptionalBoolean.Undefined;
		underline = TextUnderlineType.None;
		strikethrough = TextStrikethroughType.None;
		kerning = float.NaN;
		capitalization = TextCapType.None;
		baseline = float.NaN;
		shadow = OptionalBoolean.Undefined;
		opacity = float.NaN;
		outline = OptionalBoolean.Undefined;
		// enabled and keepTogether default to true, so a freshly defaulted object writes neither
		// attribute.
		enabled = true;
		hidden = false;
		keepTogether = true;
		sortOrder = 0u;
	}

	/// <summary>
	/// Builds one delegate, or one create/assign pair, per child slot. The matching Get methods
	/// return null before this runs.
	/// </summary>
	protected override void CreateChildren()
	{
		itemAdapter = new ItemBlock.ItemGetter(CreateItemBlock);
		itemHandler = new ItemBlock.ItemSetter(AssignItemBlock);
		// The four shared slots get only a creator that takes the element name. They are replaced
		// through their public Set methods instead of an assigner delegate.
		runAdapter = new ChildHolder.VoidAction(CreateCollectionChild);
		nameAdapter = new ChildHolder.VoidAction(CreateEffectChild);
		primaryAdapter = new BulletSize2.ElementCreator(CreatePrimaryBlock);
		primaryHandler = new BulletSize2.ElementAssigner(AssignPrimaryBlock);
		styleCallback = new ChildHolder.VoidAction(CreateCompanionChild);
		runCallback = new ChildHolder.VoidAction(CreateTrailingChild);
		firstLinkAdapter = new LinkBlock.LinkGetter(CreateFirstLink);
		firstLinkHandler = new LinkBlock.LinkSetter(AssignFirstLink);
		secondLinkAdapter = new LinkBlock.LinkGetter(CreateSecondLink);
		secondLinkHandler = new LinkBlock.LinkSetter(AssignSecondLink);
		thirdLinkAdapter = new LinkBlock.LinkGetter(CreateThirdLink);
		thirdLinkHandler = new LinkBlock.LinkSetter(AssignThirdLink);
		fourthLinkAdapter = new LinkBlock.LinkGetter(CreateFourthLink);
		fourthLinkHandler = new LinkBlock.LinkSetter(AssignFourthLink);
		headingAdapter = new HeadingBlock.HeadingGetter(CreateHeading);
		headingHandler = new HeadingBlock.HeadingSetter(AssignHeading);
		subHeadingAdapter = new HeadingBlock.HeadingGetter(CreateSubHeading);
		subHeadingHandler = new HeadingBlock.HeadingSetter(AssignSubHeading);
		bulletAdapter = new BulletBlock.ExtensionFactory(CreateBullet);
		bulletHandler = new BulletBlock.ExtensionSetter(AssignBullet);
	}

	/// <summary>
	/// Does nothing, so child fields keep whatever they hold.
	/// </summary>
	protected override void ResetChildren()
	{
	}

	/// <summary>
	/// Writes the start tag, then attributes, then child elements, then the end tag. XmlWriter does
	/// not allow attributes once child content has started, so the attribute block must stay ahead
	/// of the children.
	/// </summary>
	public override void WriteXmlCore(string prefix, XmlWriter writer, string localName)
	{
		writer.WriteStartElement(prefix, localName, null);
		if (bold != OptionalBoolean.Undefined)
		{
			// A tri-state value writes one of two strings only when it is defined. Undefined
			// leaves the attribute out.
			writer.WriteAttributeString(TextLineFormatCollection.b("", 6), bold == OptionalBoolean.True ? TextLineFormatCollection.b("", 6) : TextLineFormatCollection.b("", 6));
		}
		if (fontName != null)
		{
			writer.WriteAttributeString(TextLineFormatCollection.b("", 6), fontName);
		}
		if (language != null)
		{
			writer.WriteAttributeString(TextLineFormatCollection.b("", 6), language);
		}
		if (!float.IsNaN(spacing))
		{
			// This is the inverse of the read scale, so 1.5f becomes 150. Math.Round here works on
			// a double with banker's rounding, so 0.125f gives 12.5, which rounds to 12.
			writer.WriteAttributeString(TextLineFormatCollection.b("", 6), XmlConvert.ToString((int)Math.Round(spacing * 100f)));
		}
		if (italic != OptionalBoolean.Undefined)
		{
			writer.WriteAttributeString(TextLineFormatCollection.b("", 6), italic == OptionalBoolean.True ? TextLineFormatCollection.b("", 6) : TextLineFormatCollection.b("", 6));
		}
		if (underlineMode != OptionalBoolean.Undefined)
		{
			writer.WriteAttributeString(TextLineFormatCollection.b("", 6), underlineMode == OptionalBoolean.True ? TextLineFormatCollection.b("", 6) : TextLineFormatCollection.b("", 6));
		}
		if (underline != TextUnderlineType.None)
		{
			writer.WriteAttributeString(TextLineFormatCollection.b("", 6), UnderlineConverter.Convert(underline));
		}
		if (strikethrough != TextStrikethroughType.None)
		{
			writer.WriteAttributeString(TextLineFormatCollection.b("", 6), StrikeConverter.Convert(strikethrough));
		}
		if (!float.IsNaN(kerning))
		{
			writer.WriteAttributeString(TextLineFormatCollection.b("", 6), XmlConvert.ToString((int)Math.Round(kerning * 100f)));
		}
		if (capitalization != TextCapType.None)
		{
			writer.WriteAttributeString(TextLineFormatCollection.b("", 6), CapConverter.Convert(capitalization));
		}
		if (!float.IsNaN(baseline))
		{
			writer.WriteAttributeString(TextLineFormatCollection.b("", 6), XmlConvert.ToString((int)Math.Round(baseline * 100f)));
		}
		if (shadow != OptionalBoolean.Undefined)
		{
			writer.WriteAttributeString(TextLineFormatCollection.b("", 6), shadow == OptionalBoolean.True ? TextLineFormatCollection.b("", 6) : TextLineFormatCollection.b("", 6));
		}
		if (!float.IsNaN(opacity))
		{
			// Always written as an integer in thousandths, even if it was read from a percent
			// string, so 50 becomes 50000.
			writer.WriteAttributeString(TextLineFormatCollection.b("", 6), XmlConvert.ToString((int)Math.Round(opacity * 1000f)));
		}
		if (outline != OptionalBoolean.Undefined)
		{
			writer.WriteAttributeString(TextLineFormatCollection.b("", 6), outline == OptionalBoolean.True ? TextLineFormatCollection.b("", 6) : TextLineFormatCollection.b("", 6));
		}
		// Only the value false reaches this branch, so the conditional always picks its second
		// string.
		if (!enabled)
		{
			writer.WriteAttributeString(TextLineFormatCollection.b("", 6), enabled ? TextLineFormatCollection.b("", 6) : TextLineFormatCollection.b("", 6));
		}
		// Only true reaches this branch, so the first string is always chosen.
		if (hidden)
		{
			writer.WriteAttributeString(TextLineFormatCollection.b("", 6), hidden ? TextLineFormatCollection.b("", 6) : TextLineFormatCollection.b("", 6));
		}
		// Only false reaches this branch, so the second string is always chosen.
		if (!keepTogether)
		{
			writer.WriteAttributeString(TextLineFormatCollection.b("", 6), keepTogether ? TextLineFormatCollection.b("", 6) : TextLineFormatCollection.b("", 6));
		}
		if (sortOrder != 0u)
		{
			// 0 is the default and is left out. Any other value is written in decimal.
			writer.WriteAttributeString(TextLineFormatCollection.b("", 6), XmlConvert.ToString(sortOrder));
		}
		if (description != null)
		{
			writer.WriteAttributeString(TextLineFormatCollection.b("", 6), description);
		}
		// Child elements follow in a fixed order: item block, the six-way slot, the effect slot,
		// primary block, companion slot, trailing slot, four links, two headings, then bullet.
		if (itemBlock != null)
		{
			itemBlock.WriteXmlCore(TextLineFormatCollection.b("", 6), writer, TextLineFormatCollection.b("", 6));
		}
		string collectionName;
		// A holder whose GetName is null is skipped. A name not found in the table writes nothing.
		if (collection != null && (collectionName = collection.GetName()) != null)
		{
			// Six entries, matching the six child types that ReadXmlCore and CreateCollectionChild
			// put into this slot.
			if (writeCollectionIndex == null)
			{
				Dictionary<string, int> dictionary = new Dictionary<string, int>(6);
				dictionary.Add(TextLineFormatCollection.b("", 6), 0);
				dictionary.Add(TextLineFormatCollection.b("", 6), 1);
				dictionary.Add(TextLineFormatCollection.b("", 6), 2);
				dictionary.Add(TextLineFormatCollection.b("", 6), 3);
				dictionary.Add(TextLineFormatCollection.b("", 6), 4);
				dictionary.Add(TextLineFormatCollection.b("", 6), 5);
				writeCollectionIndex = dictionary;
			}
			int index;
			if (writeCollectionIndex.TryGetValue(collectionName, out index))
			{
				switch (index)
				{
				case 0:
					// The child is written under the name stored in its holder, so it keeps the
					// element name it was read or created with.
					collection.GetChild<ColorChildReader>().WriteXmlCore(TextLineFormatCollection.b("", 6), writer, collection.GetName());
					break;
				case 1:
					collection.GetChild<BorderBlock>().WriteXmlCore(TextLineFormatCollection.b("", 6), writer, collection.GetName());
					break;
				case 2:
					collection.GetChild<PatternChildReader>().WriteXmlCore(TextLineFormatCollection.b("", 6), writer, collection.GetName());
					break;
				case 3:
					collection.GetChild<OutlineBlock>().WriteXmlCore(TextLineFormatCollection.b("", 6), writer, collection.GetName());
					break;
				case 4:
					collection.GetChild<MarginBlock>().WriteXmlCore(TextLineFormatCollection.b("", 6), writer, collection.GetName());
					break;
				case 5:
					collection.GetChild<BlurEffect>().WriteXmlCore(TextLineFormatCollection.b("", 6), writer, collection.GetName());
					break;
				}
			}
		}
		string extraName;
		if (extraCollection != null && (extraName = extraCollection.GetName()) != null)
		{
			// The two-way slots compare the name directly instead of using a table. A name
			// matching neither writes nothing.
			if (extraName == TextLineFormatCollection.b("", 6))
			{
				extraCollection.GetChild<EffectChildReader>().WriteXmlCore(TextLineFormatCollection.b("", 6), writer, extraCollection.GetName());
			}
			else if (extraName == TextLineFormatCollection.b("", 6))
			{
				extraCollection.GetChild<EffectListChildReader>().WriteXmlCore(TextLineFormatCollection.b("", 6), writer, extraCollection.GetName());
			}
		}
		if (primaryBlock != null)
		{
			primaryBlock.WriteXmlCore(TextLineFormatCollection.b("", 6), writer, TextLineFormatCollection.b("", 6));
		}
		string companionName;
		if (companionCollection != null && (companionName = companionCollection.GetName()) != null)
		{
			// Same two-way name test as the effect slot.
			if (companionName == TextLineFormatCollection.b("", 6))
			{
				companionCollection.GetChild<RunItemBlock>().WriteXmlCore(TextLineFormatCollection.b("", 6), writer, companionCollection.GetName());
			}
			else if (companionName == TextLineFormatCollection.b("", 6))
			{
				companionCollection.GetChild<ItemBlock>().WriteXmlCore(TextLineFormatCollection.b("", 6), writer, companionCollection.GetName());
			}
		}
		string trailingName;
		if (trailingCollection != null && (trailingName = trailingCollection.GetName()) != null)
		{
			// Same two-way name test. An unmatched name leaves this slot out of the output.
			if (trailingName == TextLineFormatCollection.b("", 6))
			{
				trailingCollection.GetChild<ColorBlock>().WriteXmlCore(TextLineFormatCollection.b("", 6), writer, trailingCollection.GetName());
			}
			else if (trailingName == TextLineFormatCollection.b("", 6))
			{
				trailingCollection.GetChild<BulletStyleBlock>().WriteXmlCore(TextLineFormatCollection.b("", 6), writer, trailingCollection.GetName());
			}
		}
		if (firstLink != null)
		{
			firstLink.WriteXmlCore(TextLineFormatCollection.b("", 6), writer, TextLineFormatCollection.b("", 6));
		}
		if (secondLink != null)
		{
			secondLink.WriteXmlCore(TextLineFormatCollection.b("", 6), writer, TextLineFormatCollection.b("", 6));
		}
		if (thirdLink != null)
		{
			thirdLink.WriteXmlCore(TextLineFormatCollection.b("", 6), writer, TextLineFormatCollection.b("", 6));
		}
		if (fourthLink != null)
		{
			fourthLink.WriteXmlCore(TextLineFormatCollection.b("", 6), writer, TextLineFormatCollection.b("", 6));
		}
		if (heading != null)
		{
			heading.WriteXmlCore(TextLineFormatCollection.b("", 6), writer, TextLineFormatCollection.b("", 6));
		}
		if (subHeading != null)
		{
			subHeading.WriteXmlCore(TextLineFormatCollection.b("", 6), writer, TextLineFormatCollection.b("", 6));
		}
		if (bullet != null)
		{
			bullet.WriteXmlCore(TextLineFormatCollection.b("", 6), writer, TextLineFormatCollection.b("", 6));
		}
		// Closes the element opened at the start, even when no attributes or children were
		// written.
		writer.WriteEndElement();
	}

	public ItemBlock.ItemGetter GetItemAdapter()
	{
		return itemAdapter;
	}

	public ItemBlock.ItemSetter GetItemHandler()
	{
		return itemHandler;
	}

	/// <summary>
	/// Builds an empty ItemBlock into a slot that must still be empty. A second call throws unless
	/// AssignItemBlock has first set the slot to null.
	/// </summary>
	private ItemBlock CreateItemBlock()
	{
		if (itemBlock != null)
		{
			throw new Exception(TextLineFormatCollection.b("", 7));
		}
		itemBlock = new ItemBlock();
		return itemBlock;
	}

	/// <summary>
	/// Replaces the slot without checks. Passing null empties it, so a later CreateItemBlock
	/// succeeds again.
	/// </summary>
	private void AssignItemBlock(ItemBlock value)
	{
		itemBlock = value;
	}

	public BulletSize2.ElementCreator GetPrimaryAdapter()
	{
		return primaryAdapter;
	}

	public BulletSize2.ElementAssigner GetPrimaryHandler()
	{
		return primaryHandler;
	}

	/// <summary>
	/// Follows the same rule as CreateItemBlock: it creates only into an empty slot and otherwise
	/// throws.
	/// </summary>
	private BulletSize2 CreatePrimaryBlock()
	{
		if (primaryBlock != null)
		{
			throw new Exception(TextLineFormatCollection.b("", 6));
		}
		primaryBlock = new BulletSize2();
		return primaryBlock;
	}

	private void AssignPrimaryBlock(BulletSize2 value)
	{
		primaryBlock = value;
	}

	public LinkBlock.LinkGetter GetFirstLinkAdapter()
	{
		return firstLinkAdapter;
	}

	public LinkBlock.LinkSetter GetFirstLinkHandler()
	{
		return firstLinkHandler;
	}

	/// <summary>
	/// Each of the four link slots has its own create/assign pair with the same rule: create only
	/// into an empty slot, assign anything including null.
	/// </summary>
	private LinkBlock CreateFirstLink()
	{
		if (firstLink != null)
		{
			throw new Exception(TextLineFormatCollection.b("", 17));
		}
		firstLink = new LinkBlock();
		return firstLink;
	}

	private void AssignFirstLink(LinkBlock value)
	{
		firstLink = value;
	}

	public LinkBlock.LinkGetter GetSecondLinkAdapter()
	{
		return secondLinkAdapter;
	}

	public LinkBlock.LinkSetter GetSecondLinkHandler()
	{
		return secondLinkHandler;
	}

	private LinkBlock CreateSecondLink()
	{
		if (secondLink != null)
		{
			throw new Exception(TextLineFormatCollection.b("", 9));
		}
		secondLink = new LinkBlock();
		return secondLink;
	}

	private void AssignSecondLink(LinkBlock value)
	{
		secondLink = value;
	}

	public LinkBlock.LinkGetter GetThirdLinkAdapter()
	{
		return thirdLinkAdapter;
	}

	public LinkBlock.LinkSetter GetThirdLinkHandler()
	{
		return thirdLinkHandler;
	}

	private LinkBlock CreateThirdLink()
	{
		if (thirdLink != null)
		{
			throw new Exception(TextLineFormatCollection.b("", 14));
		}
		thirdLink = new LinkBlock();
		return thirdLink;
	}

	private void AssignThirdLink(LinkBlock value)
	{
		thirdLink = value;
	}

	public LinkBlock.LinkGetter GetFourthLinkAdapter()
	{
		return fourthLinkAdapter;
	}

	public LinkBlock.LinkSetter GetFourthLinkHandler()
	{
		return fourthLinkHandler;
	}

	private LinkBlock CreateFourthLink()
	{
		if (fourthLink != null)
		{
			throw new Exception(TextLineFormatCollection.b("", 8));
		}
		fourthLink = new LinkBlock();
		return fourthLink;
	}

	private void AssignFourthLink(LinkBlock value)
	{
		fourthLink = value;
	}

	public HeadingBlock.HeadingGetter GetHeadingAdapter()
	{
		return headingAdapter;
	}

	public HeadingBlock.HeadingSetter GetHeadingHandler()
	{
		return headingHandler;
	}

	/// <summary>
	/// Heading and sub-heading use separate slots, so filling one does not block creating the
	/// other.
	/// </summary>
	private HeadingBlock CreateHeading()
	{
		if (heading != null)
		{
			throw new Exception(TextLineFormatCollection.b("", 4));
		}
		heading = new HeadingBlock();
		return heading;
	}

	private void AssignHeading(HeadingBlock value)
	{
		heading = value;
	}

	public HeadingBlock.HeadingGetter GetSubHeadingAdapter()
	{
		return subHeadingAdapter;
	}

	public HeadingBlock.HeadingSetter GetSubHeadingHandler()
	{
		return subHeadingHandler;
	}

	private HeadingBlock CreateSubHeading()
	{
		if (subHeading != null)
		{
			throw new Exception(TextLineFormatCollection.b("", 9));
		}
		subHeading = new HeadingBlock();
		return subHeading;
	}

	private void AssignSubHeading(HeadingBlock value)
	{
		subHeading = value;
	}

	public BulletBlock.ExtensionFactory GetBulletAdapter()
	{
		return bulletAdapter;
	}

	public BulletBlock.ExtensionSetter GetBulletHandler()
	{
		return bulletHandler;
	}

	/// <summary>
	/// Stores a new ExtensionData and returns it typed as BulletBlock. It throws if the slot is
	/// already filled.
	/// </summary>
	private BulletBlock CreateBullet()
	{
		if (bullet != null)
		{
			throw new Exception(TextLineFormatCollection.b("", 13));
		}
		bullet = new ExtensionData();
		return bullet;
	}

	/// <summary>
	/// The cast throws InvalidCastException if the value is not an ExtensionData. Null passes
	/// through and empties the slot.
	/// </summary>
	private void AssignBullet(BulletBlock value)
	{
		bullet = (ExtensionData)value;
	}

	public ChildHolder.VoidAction GetNameAdapter()
	{
		return nameAdapter;
	}

	/// <summary>
	/// Creates one of two effect child types according to name and stores it with that name. It
	/// throws if the slot is full or the name matches neither type, appending the name to the
	/// message.
	/// </summary>
	private ChildHolder CreateEffectChild(string name)
	{
		if (extraCollection != null)
		{
			throw new Exception(TextLineFormatCollection.b("", 19));
		}
		if (name == TextLineFormatCollection.b("", 19))
		{
			extraCollection = ChildHolder.CreateChild<EffectChildReader>(TextLineFormatCollection.b("", 19), new EffectChildReader());
		}
		else if (name == TextLineFormatCollection.b("", 19))
		{
			extraCollection = ChildHolder.CreateChild<EffectListChildReader>(TextLineFormatCollection.b("", 19), new EffectListChildReader());
		}
		else
		{
			throw new Exception(TextLineFormatCollection.b("", 19) + name);
		}
		return extraCollection;
	}

	public ChildHolder.VoidAction GetRunAdapter()
	{
		return runAdapter;
	}

	/// <summary>
	/// Creates one of six child types for the collection slot according to name. It throws if the
	/// slot is full or the name is unknown.
	/// </summary>
	private ChildHolder CreateCollectionChild(string name)
	{
		if (collection != null)
		{
			throw new Exception(TextLineFormatCollection.b("", 13));
		}
		// Null is rejected before the lookup because Dictionary.TryGetValue throws
		// ArgumentNullException on a null key.
		if (name == null)
		{
			throw new Exception(TextLineFormatCollection.b("", 13) + name);
		}
		// Built on first use and shared, like the read-side tables.
		if (createCollectionIndex == null)
		{
			Dictionary<string, int> dictionary = new Dictionary<string, int>(6);
			dictionary.Add(TextLineFormatCollection.b("", 13), 0);
			dictionary.Add(TextLineFormatCollection.b("", 13), 1);
			dictionary.Add(TextLineFormatCollection.b("", 13), 2);
			dictionary.Add(TextLineFormatCollection.b("", 13), 3);
			dictionary.Add(TextLineFormatCollection.b("", 13), 4);
			dictionary.Add(TextLineFormatCollection.b("", 13), 5);
			createCollectionIndex = dictionary;
		}
		int index;
		if (!createCollectionIndex.TryGetValue(name, out index))
		{
			throw new Exception(TextLineFormatCollection.b("", 13) + name);
		}
		switch (index)
		{
		case 0:
			collection = ChildHolder.CreateChild<ColorChildReader>(TextLineFormatCollection.b("", 13), new ColorChildReader());
			break;
		case 1:
			collection = ChildHolder.CreateChild<BorderBlock>(TextLineFormatCollection.b("", 13), new BorderBlock());
			break;
		case 2:
			collection = ChildHolder.CreateChild<PatternChildReader>(TextLineFormatCollection.b("", 13), new PatternChildReader());
			break;
		case 3:
			collection = ChildHolder.CreateChild<OutlineBlock>(TextLineFormatCollection.b("", 13), new OutlineBlock());
			break;
		case 4:
			collection = ChildHolder.CreateChild<MarginBlock>(TextLineFormatCollection.b("", 13), new MarginBlock());
			break;
		case 5:
			collection = ChildHolder.CreateChild<BlurEffect>(TextLineFormatCollection.b("", 13), new BlurEffect());
			break;
		// Not reached while the table maps only to 0-5. Any other index throws like an unknown
		// name.
		default:
			throw new Exception(TextLineFormatCollection.b("", 13) + name);
		}
		return collection;
	}

	public ChildHolder.VoidAction GetRunCallback()
	{
		return runCallback;
	}

	/// <summary>
	/// Creates a ColorBlock or a BulletStyleBlock by name. The slot must be empty, and any other
	/// name throws.
	/// </summary>
	private ChildHolder CreateTrailingChild(string name)
	{
		if (trailingCollection != null)
		{
			throw new Exception(TextLineFormatCollection.b("", 2));
		}
		if (name == TextLineFormatCollection.b("", 2))
		{
			trailingCollection = ChildHolder.CreateChild<ColorBlock>(TextLineFormatCollection.b("", 2), new ColorBlock());
		}
		else if (name == TextLineFormatCollection.b("", 2))
		{
			trailingCollection = ChildHolder.CreateChild<BulletStyleBlock>(TextLineFormatCollection.b("", 2), new BulletStyleBlock());
		}
		else
		{
			throw new Exception(TextLineFormatCollection.b("", 2) + name);
		}
		return trailingCollection;
	}

	public ChildHolder.VoidAction GetStyleCallback()
	{
		return styleCallback;
	}

	/// <summary>
	/// Creates a RunItemBlock or an ItemBlock by name. The slot must be empty, and any other name
	/// throws.
	/// </summary>
	private ChildHolder CreateCompanionChild(string name)
	{
		if (companionCollection != null)
		{
			throw new Exception(TextLineFormatCollection.b("", 16));
		}
		if (name == TextLineFormatCollection.b("", 16))
		{
			companionCollection = ChildHolder.CreateChild<RunItemBlock>(TextLineFormatCollection.b("", 16), new RunItemBlock());
		}
		else if (name == TextLineFormatCollection.b("", 16))
		{
			companionCollection = ChildHolder.CreateChild<ItemBlock>(TextLineFormatCollection.b("", 16), new ItemBlock());
		}
		else
		{
			throw new Exception(TextLineFormatCollection.b("", 16) + name);
		}
		return companionCollection;
	}

	/// <summary>
	/// Returns the stored tri-state. Undefined means the attribute is omitted on write.
	/// </summary>
	public OptionalBoolean GetBold()
	{
		return bold;
	}

	public void SetBold(OptionalBoolean value)
	{
		bold = value;
	}

	public string GetFontName()
	{
		return fontName;
	}

	public void SetFontName(string value)
	{
		fontName = value;
	}

	public string GetLanguage()
	{
		return language;
	}

	public void SetLanguage(string value)
	{
		language = value;
	}

	/// <summary>
	/// NaN means unset. Test it with float.IsNaN, because NaN never equals itself.
	/// </summary>
	public float GetSpacing()
	{
		return spacing;
	}

	/// <summary>
	/// Passing NaN clears the value so WriteXmlCore omits it. Other values are written in
	/// hundredths.
	/// </summary>
	public void SetSpacing(float value)
	{
		spacing = value;
	}

	public OptionalBoolean GetItalic()
	{
		return italic;
	}

	public void SetItalic(OptionalBoolean value)
	{
		italic = value;
	}

	public OptionalBoolean GetUnderlineMode()
	{
		return underlineMode;
	}

	public void SetUnderlineMode(OptionalBoolean value)
	{
		underlineMode = value;
	}

	public TextUnderlineType GetUnderline()
	{
		return underline;
	}

	public void SetUnderline(TextUnderlineType value)
	{
		underline = value;
	}

	public TextStrikethroughType GetStrikethrough()
	{
		return strikethrough;
	}

	public void SetStrikethrough(TextStrikethroughType value)
	{
		strikethrough = value;
	}

	public float GetKerning()
	{
		return kerning;
	}

	public void SetKerning(float value)
	{
		kerning = value;
	}

	public TextCapType GetCapitalization()
	{
		return capitalization;
	}

	public void SetCapitalization(TextCapType value)
	{
		capitalization = value;
	}

	public float GetBaseline()
	{
		return baseline;
	}

	public void SetBaseline(float value)
	{
		baseline = value;
	}

	public OptionalBoolean GetShadow()
	{
		return shadow;
	}

	public void SetShadow(OptionalBoolean value)
	{
		shadow = value;
	}

	public float GetOpacity()
	{
		return opacity;
	}

	/// <summary>
	/// Written as the value times 1000, rounded to an int. NaN leaves the attribute out.
	/// </summary>
	public void SetOpacity(float value)
	{
		opacity = value;
	}

	public OptionalBoolean GetOutline()
	{
		return outline;
	}

	public void SetOutline(OptionalBoolean value)
	{
		outline = value;
	}

	public bool GetEnabled()
	{
		return enabled;
	}

	/// <summary>
	/// Setting true, the default, removes the attribute from the output.
	/// </summary>
	public void SetEnabled(bool value)
	{
		enabled = value;
	}

	public bool GetHidden()
	{
		return hidden;
	}

	public void SetHidden(bool value)
	{
		hidden = value;
	}

	public bool GetKeepTogether()
	{
		return keepTogether;
	}

	public void SetKeepTogether(bool value)
	{
		keepTogether = value;
	}

	public uint GetSortOrder()
	{
		return sortOrder;
	}

	/// <summary>
	/// Setting 0 removes the attribute from the output.
	/// </summary>
	public void SetSortOrder(uint value)
	{
		sortOrder = value;
	}

	public string GetDescription()
	{
		return description;
	}

	public void SetDescription(string value)
	{
		description = value;
	}

	/// <summary>
	/// There is no public setter. The slot changes only through reading or through the delegates
	/// from GetItemAdapter and GetItemHandler.
	/// </summary>
	public ItemBlock GetItemBlock()
	{
		return itemBlock;
	}

	public ChildHolder GetCollection()
	{
		return collection;
	}

	/// <summary>
	/// Accepts any holder, including null. WriteXmlCore writes it only if its name is one of the
	/// six known ones.
	/// </summary>
	public void SetCollection(ChildHolder value)
	{
		collection = value;
	}

	public ChildHolder GetExtraCollection()
	{
		return extraCollection;
	}

	/// <summary>
	/// Written only if the holder's name matches one of the two effect names.
	/// </summary>
	public void SetExtraCollection(ChildHolder value)
	{
		extraCollection = value;
	}

	public BulletSize2 GetPrimaryBlock()
	{
		return primaryBlock;
	}

	public ChildHolder GetCompanionCollection()
	{
		return companionCollection;
	}

	public void SetCompanionCollection(ChildHolder value)
	{
		companionCollection = value;
	}

	public ChildHolder GetTrailingCollection()
	{
		return trailingCollection;
	}

	public void SetTrailingCollection(ChildHolder value)
	{
		trailingCollection = value;
	}

	public LinkBlock GetFirstLink()
	{
		return firstLink;
	}

	public LinkBlock GetSecondLink()
	{
		return secondLink;
	}

	public LinkBlock GetThirdLink()
	{
		return thirdLink;
	}

	public LinkBlock GetFourthLink()
	{
		return fourthLink;
	}

	public HeadingBlock GetHeading()
	{
		return heading;
	}

	public HeadingBlock GetSubHeading()
	{
		return subHeading;
	}

	/// <summary>
	/// Returns the ExtensionData slot typed as BulletBlock.
	/// </summary>
	public BulletBlock GetBullet()
	{
		return bullet;
	}
}
