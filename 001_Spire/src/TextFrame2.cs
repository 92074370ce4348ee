/*
 * Holds the text body of a shape or table cell: body-level layout settings (insets, wrap, anchor,
 * columns, autofit, rotation), a paragraph list and a text style. It fills them either from an
 * element tree (ReadProperties) or from binary records, where BuildParagraphs decodes a packed
 * paragraph and run style buffer and splits the text into paragraphs and runs, and LoadParagraphs
 * then attaches hyperlinks by character offset. WriteProperties writes the same settings back in
 * the order ReadProperties reads them. For layout, ResolveParagraphStyles builds nine per-level
 * styles, cached against StyleSource's version, and LayoutText or LayoutTable turns them into a
 * HyperlinkRenderer stored in LineLayout; under Normal autofit LayoutText searches for a font
 * scale and line reduction that fit the box. Unset values are held as NaN, -1, None or
 * TriState.Null so that inherited frames can fill them in, and RaiseChanged bumps a counter that
 * feeds ComputeVersion.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Xml;
using Spire.Presentation;
using Spire.Presentation.Collections;
using Spire.Presentation.Drawing;

internal sealed partial class TextFrame2 : PptObject, IActiveSlide, ITextFrameProperties
{
	/// <summary>
	/// Grid step of the font-scale search in LayoutText: trial scales are snapped to multiples of
	/// 0.025 above the lower bound, and the final overflow correction subtracts exactly one step.
	/// </summary>
	private const double FontScaleStep = 0.025;

	/// <summary>
	/// Loaded with LoadShape and written with ApplyShape against the same body-properties element
	/// that carries the attributes below; CopyStyle copies it with CopyFrom.
	/// </summary>
	internal ShapeSettings2 BodyProperties;

	/// <summary>
	/// UnDefined means no autofit element or record was found, and WriteProperties then writes no
	/// autofit element; only Normal makes LayoutText pass FontScale and LineReduction to the
	/// renderer or search for them.
	/// </summary>
	internal TextAutofitType AutofitMode;

	internal ColumnBinder Scene3D;

	internal ExtensionList Extensions;

	/// <summary>
	/// Fraction of full size, with 1 meaning unscaled. ReadProperties divides the stored percentage
	/// by 100 (62.5 becomes 0.625) and WriteProperties multiplies it back with 100 as the default.
	/// </summary>
	internal float FontScale;

	/// <summary>
	/// Also a fraction; the search in LayoutText only ever stores 0, 0.1 or 0.2 here.
	/// </summary>
	internal float LineReduction;

	/// <summary>
	/// NaN means unset. Values read from binary records are always a multiple of 90.
	/// </summary>
	internal float Rotation;

	/// <summary>
	/// The TriState fields here and below use Null for "not stated", which lets LayoutText take the
	/// value from inherited frames.
	/// </summary>
	internal TriState RotateWithShape;

	internal TextVerticalOverflowType VerticalOverflow;

	internal TextHorizontalOverflowType HorizontalOverflow;

	internal VerticalTextType VerticalText;

	internal TriState WrapText;

	/// <summary>
	/// The four insets use NaN as the unset marker. The public margin setters reject negatives, and
	/// WriteBody skips any inset that is NaN.
	/// </summary>
	internal double LeftInset;

	internal double RightInset;

	internal double TopInset;

	internal double BottomInset;

	/// <summary>
	/// -1 means unset; GetColumnCount reports 1 for any negative value, and LayoutText replaces it
	/// with the first inherited non-negative count.
	/// </summary>
	internal int ColumnCount;

	internal double ColumnSpacing;

	internal TriState KeepTextFlat;

	internal TriState AllowOverlap;

	internal TextAnchorType Anchor;

	internal TriState Centered;

	internal TriState Pinned;

	/// <summary>
	/// Plain bool, not a TriState, so it has no unset state; false is both the read default and the
	/// write default.
	/// </summary>
	internal bool PreventOverflow;

	internal TriState OverflowSetting;

	/// <summary>
	/// Result of the last layout. LayoutText reuses it while its Revision matches the holder's
	/// Version and its StartIndex matches; Render and the size getters require it to be non-null.
	/// </summary>
	internal HyperlinkRenderer LineLayout;

	/// <summary>
	/// Created in the constructor, and its style-changed event is wired to StyleSource so that
	/// edits invalidate the paragraph-style cache.
	/// </summary>
	internal TextStyle Style;

	internal ParagraphCollection ParagraphList;

	/// <summary>
	/// Incremented by RaiseChanged and summed into ComputeVersion; as a uint it wraps instead of
	/// overflowing.
	/// </summary>
	private uint changeCount;

	/// <summary>
	/// May be null, in which case GetSlide and GetPresentation return null. Layout code casts it to
	/// LayoutHolder or Cell, so it must be of the matching kind there.
	/// </summary>
	internal IActiveSlide Owner;

	/// <summary>
	/// Its ackq value is the version that ResolveParagraphStyles compares against. For a table cell
	/// it is the table's shared instance, so a style change in any cell invalidates the caches of
	/// every cell.
	/// </summary>
	internal TextParagraph.gi StyleSource;

	/// <summary>
	/// Nine per-level styles built by ResolveParagraphStyles; rebuilt when null or when
	/// cachedStyleVersion no longer equals StyleSource.ackq.
	/// </summary>
	private TextParagraphProperties[] cachedParagraphStyles;

	/// <summary>
	/// Starts at -1 so that a first version value of zero still differs; the null check on the
	/// cached array covers the first call as well.
	/// </summary>
	private int cachedStyleVersion;

	/// <summary>
	/// Written as an out value each time the style cache is rebuilt; it is null when no shape or
	/// cell color applies.
	/// </summary>
	internal ColorFormat.ColorTransform CachedFontColor;

	internal ChangedHandler Changed;

	/// <summary>
	/// Namespace used when CollectParagraphs, CollectChildNodes and CollectRuns look up child
	/// elements.
	/// </summary>
	private string textNamespace;

	/// <summary>
	/// Candidate local names of the autofit child element, searched together in ReadProperties.
	/// </summary>
	private static readonly string[] autofitNames;

	private static readonly NamedIndexList verticalOverflowValues;

	private static readonly NamedIndexList horizontalOverflowValues;

	private static readonly NamedIndexList wrapValues;

	internal static readonly NamedIndexList AnchorValues;

	internal static readonly NamedIndexList VerticalTextValues;

	/// <summary>
	/// Pairs placeholder types with font kinds. Title kinds map to Title, content kinds to Body,
	/// and date, slide number, footer and header map to 0, which matches no case in
	/// BuildParagraphStyles, so those placeholders keep the presentation default style.
	/// </summary>
	internal static readonly BidirectionalMap PlaceholderTypeMap;

	/// <summary>
	/// Builds the static name tables. ReadProperties casts the index returned for these lists
	/// straight to the enums, and WriteProperties passes the enum values back, so the order of the
	/// entries must match the enum values.
	/// </summary>
	static TextFrame2()
	{
		int key = 11;
		autofitNames = new string[]
		{
			AnimationEffectCollection.b(default(string), key),
			AnimationEffectCollection.b(default(string), key),
			AnimationEffectCollection.b(default(string), key)
		};
		verticalOverflowValues = new NamedIndexList(new string[]
		{
			AnimationEffectCollection.b(default(string), key),
			AnimationEffectCollection.b(default(string), key),
			AnimationEffectCollection.b(default(string), key)
		});
		horizontalOverflowValues = new NamedIndexList(new string[]
		{
			AnimationEffectCollection.b(default(string), key),
			AnimationEffectCollection.b(default(string), key)
		});
		wrapValues = new NamedIndexList(new string[]
		{
			AnimationEffectCollection.b(default(string), key),
			AnimationEffectCollection.b(default(string), key)
		});
		AnchorValues = new NamedIndexList(new string[]
		{
			AnimationEffectCollection.b(default(string), key),
			AnimationEffectCollection.b(default(string), key),
			AnimationEffectCollection.b(default(string), key),
			AnimationEffectCollection.b(default(string), key),
			AnimationEffectCollection.b(default(string), key)
		});
		VerticalTextValues = new NamedIndexList(new string[]
		{
			AnimationEffectCollection.b(default(string), key),
			AnimationEffectCollection.b(default(string), key),
			AnimationEffectCollection.b(default(string), key),
			AnimationEffectCollection.b(default(string), key),
			AnimationEffectCollection.b(default(string), key),
			AnimationEffectCollection.b(default(string), key),
			AnimationEffectCollection.b(default(string), key)
		});
		// The array alternates key and partner, so each consecutive pair is one entry of the map.
		PlaceholderTypeMap = new BidirectionalMap(new Enum[]
		{
			PlaceholderType.Title, FontKind.Title,
			PlaceholderType.CenteredTitle, FontKind.Title,
			PlaceholderType.Body, FontKind.Body,
			PlaceholderType.Subtitle, FontKind.Body,
			PlaceholderType.Object, FontKind.Body,
			PlaceholderType.Chart, FontKind.Body,
			PlaceholderType.Table, FontKind.Body,
			PlaceholderType.ClipArt, FontKind.Body,
			PlaceholderType.Diagram, FontKind.Body,
			PlaceholderType.Media, FontKind.Body,
			PlaceholderType.SlideImage, FontKind.Body,
			PlaceholderType.Picture, FontKind.Body,
			PlaceholderType.DateAndTime, (FontKind)0,
			PlaceholderType.SlideNumber, (FontKind)0,
			PlaceholderType.Footer, (FontKind)0,
			PlaceholderType.Header, (FontKind)0
		});
	}

	/// <summary>
	/// Sets every setting to its unset marker, then wires the collections together. ParagraphList
	/// must exist before its back-reference is set, and Style must exist before its event is wired.
	/// </summary>
	internal TextFrame2(IActiveSlide owner)
	{
		BodyProperties = new ShapeSettings2();
		AutofitMode = TextAutofitType.UnDefined;
		Scene3D = new ColumnBinder();
		Extensions = new ExtensionList();
		FontScale = 1f;
		Rotation = float.NaN;
		RotateWithShape = TriState.Null;
		VerticalOverflow = TextVerticalOverflowType.None;
		HorizontalOverflow = TextHorizontalOverflowType.None;
		VerticalText = VerticalTextType.None;
		WrapText = TriState.Null;
		LeftInset = double.NaN;
		RightInset = double.NaN;
		TopInset = double.NaN;
		BottomInset = double.NaN;
		ColumnCount = -1;
		ColumnSpacing = double.NaN;
		KeepTextFlat = TriState.Null;
		AllowOverlap = TriState.Null;
		Anchor = TextAnchorType.None;
		Centered = TriState.Null;
		Pinned = TriState.Null;
		OverflowSetting = TriState.Null;
		// A fresh style source is used by default; the cell branch below replaces it before any
		// subscription, so cells never subscribe to this instance.
		StyleSource = new TextParagraph.gi();
		cachedStyleVersion = -1;
		textNamespace = AnimationEffectCollection.b(default(string), 17);
		Owner = owner;
		ParagraphList = new ParagraphCollection();
		((ITextFrameProperties)this).Paragraphs.aga = this;
		Style = new TextStyle(this);
		// Table cells share the table's style source, so edits to any cell's style bump one common
		// version.
		if (owner is Cell)
		{
			StyleSource = ((Cell)owner).Table.dxe;
		}
		// Any change to this frame's own style bumps StyleSource's version, which invalidates
		// ResolveParagraphStyles' cache.
		Style.m_styleChanged += StyleSource.acks;
		// With no owner there is no presentation, so the subscription to the presentation default
		// style is skipped and changes to that style will not invalidate this frame's cache.
		if (owner != null)
		{
			owner.Presentation.abxm.nha.m_styleChanged += StyleSource.acks;
		}
	}

	/// <summary>
	/// Reads the frame from the child element with the given name; if that child is missing, every
	/// field keeps the unset marker set by the chained constructor.
	/// </summary>
	internal TextFrame2(IActiveSlide owner, ElementNode node, string namespaceUri, string localName)
		: this(owner)
	{
		ReadProperties(node, namespaceUri, localName);
	}

	/// <summary>
	/// Loads text from binary records only when the timing record, its renderer and the renderer's
	/// payload are all present; otherwise the frame stays empty with unset markers.
	/// </summary>
	internal TextFrame2(IActiveSlide owner, SlideTiming timing, ActiveSlide.ge context)
		: this(owner)
	{
		((ITextFrameProperties)this).Paragraphs.aga = this;
		// Each part of the chain is checked before the payload is fetched, because any of them may
		// be absent.
		if (timing != null && timing.GetRenderer() != null && timing.GetRenderer().Payload() != null)
		{
			ContainerNode container = timing.GetRenderer().Payload();
			ChildListRecord childList = timing.GetFonts();
			EffectNode3 bulletTable = null;
			// The bullet table comes from a chain of child lookups. If any link is missing it
			// stays null, and ApplyBulletRecord then leaves all bullets as the style buffer set
			// them.
			if (childList != null)
			{
				ContainerRecord2 layout = childList.FindFirstOfTypeC();
				if (layout != null)
				{
					ContainerRecord3 record = layout.FindChild(AnimationEffectCollection.b(default(string), 8));
					if (record != null)
					{
						bulletTable = record.Child().lrv();
					}
				}
			}
			// Builds the paragraphs first and then reads body settings, because
			// ReadRecordProperties applies master level styles to paragraphs that must already
			// exist.
			LoadFromContainer(context.abxw, context.abxw.nkp, container, bulletTable);
			ReadRecordProperties(timing, context);
		}
	}

	/// <summary>
	/// Placeholder variant: the text items come from the placeholder, and the bullet table is
	/// looked up in a slide-wide record (kinds 5000 and 4014) by slide ID and by the placeholder's
	/// value shifted left by 4 (value 3 gives key 48).
	/// </summary>
	internal TextFrame2(IActiveSlide owner, SlideTiming timing, Placeholder.gh placeholder, ActiveSlide.ge context)
		: this(owner)
	{
		((ITextFrameProperties)this).Paragraphs.aga = this;
		ShapeRecord2 shapeRecord = null;
		if (timing.GetRenderer() != null && timing.GetRenderer().Payload() != null)
		{
			shapeRecord = timing.GetRenderer().Payload().__n5feceb66ffc86f38d952786c(typeof(ShapeRecord2)) as ShapeRecord2;
		}
		EffectNode3 bulletTable = null;
		ContainerRecord2 layout = context.abxw.nkf.nby().hzu().bfl(5000) as ContainerRecord2;
		if (layout != null)
		{
			EntryLookupTable lookup = null;
			ContainerRecord3 record = layout.FindChild(AnimationEffectCollection.b(default(string), 16));
			if (record != null && record.Child() != null)
			{
				lookup = record.Child().bfl(4014) as EntryLookupTable;
			}
			if (lookup != null)
			{
				bulletTable = lookup.__n5feceb66ffc86f38d952786c(owner.Slide.SlideID, (short)(placeholder.ackg << 4));
			}
		}
		LoadFromItems(context.abxw, context.abxw.nkp, placeholder.ackh, bulletTable, shapeRecord);
		ReadRecordProperties(timing, context);
	}

	/// <summary>
	/// Returns null when the element has no child with the given name, so callers can tell a shape
	/// without text apart from an empty frame.
	/// </summary>
	internal static TextFrame2 TryCreate(IActiveSlide owner, ElementNode node, string namespaceUri, string localName)
	{
		if (node.bbg(namespaceUri, localName) != null)
		{
			return new TextFrame2(owner, node, namespaceUri, localName);
		}
		return null;
	}

	/// <summary>
	/// Returns null unless the timing value is non-zero and record 61453 exists and passes its
	/// check; only then is a frame built from the records.
	/// </summary>
	internal static TextFrame2 Create(IActiveSlide owner, SlideTiming timing, ActiveSlide.ge context)
	{
		TextFrame2 frame = null;
		if (timing.ReadTimingValue() == 0)
		{
			return frame;
		}
		EmbeddedDataRecord record = timing.__n5feceb66ffc86f38d952786c((ElementCode)61453) as EmbeddedDataRecord;
		if (record == null || !record.bxg().krc())
		{
			return frame;
		}
		frame = new TextFrame2(owner, timing, context);
		frame.ReadRecordProperties(timing, context);
		return frame;
	}

	/// <summary>
	/// Pulls the text, style and shape records out of the container by type, then builds
	/// paragraphs. Hyperlinks are applied last because LoadParagraphs measures the paragraphs and
	/// runs that already exist.
	/// </summary>
	private void LoadFromContainer(PresentationContext.ContextSettings settings, IDictionary resources, ContainerNode container, EffectNode3 bulletTable)
	{
		BindingAttribute textAttribute = (BindingAttribute)container.__n5feceb66ffc86f38d952786c(typeof(BindingAttribute));
		StyleRecord styleRecord = (StyleRecord)container.__n5feceb66ffc86f38d952786c(typeof(StyleRecord));
		ShapeRecord2 shapeRecord = (ShapeRecord2)container.__n5feceb66ffc86f38d952786c(typeof(ShapeRecord2));
		BuildParagraphs(settings.nkn, resources, textAttribute, bulletTable, styleRecord, shapeRecord);
		ItemContainer2 items = container.tzo();
		LoadParagraphs(items, settings);
	}

	/// <summary>
	/// Same as LoadFromContainer, but the records come from an item list and the shape record is
	/// supplied by the caller.
	/// </summary>
	private void LoadFromItems(PresentationContext.ContextSettings settings, IDictionary resources, ItemContainer2 items, EffectNode3 bulletTable, ShapeRecord2 shapeRecord)
	{
		BindingAttribute textAttribute = (BindingAttribute)items.FindItemOfType(typeof(BindingAttribute));
		StyleRecord styleRecord = (StyleRecord)items.FindItemOfType(typeof(StyleRecord));
		BuildParagraphs(settings.nkn, resources, textAttribute, bulletTable, styleRecord, shapeRecord);
		LoadParagraphs(items, settings);
	}

	/// <summary>
	/// Reads the body settings from the slide's numbered property table; a missing entry gives the
	/// unset marker. Insets are the raw value divided by 12700, so 91440 gives 7.2. After that it
	/// applies master level styles to every paragraph.
	/// </summary>
	private void ReadRecordProperties(SlideTiming timing, ActiveSlide.ge context)
	{
		FlagRecord record = (FlagRecord)timing.GetSlide().bxi()[129];
		if (record == null)
		{
			LeftInset = double.NaN;
		}
		else
		{
			LeftInset = record.Flags() / 12700d;
		}
		record = (FlagRecord)timing.GetSlide().bxi()[130];
		if (record == null)
		{
			TopInset = double.NaN;
		}
		else
		{
			TopInset = record.Flags() / 12700d;
		}
		record = (FlagRecord)timing.GetSlide().bxi()[131];
		if (record == null)
		{
			RightInset = double.NaN;
		}
		else
		{
			RightInset = record.Flags() / 12700d;
		}
		record = (FlagRecord)timing.GetSlide().bxi()[132];
		if (record == null)
		{
			BottomInset = double.NaN;
		}
		else
		{
			BottomInset = record.Flags() / 12700d;
		}
		record = (FlagRecord)timing.GetSlide().bxi()[133];
		if (record == null)
		{
			WrapText = TriState.Null;
		}
		else
		{
			// Only the raw value 2 turns wrapping off; any other present value turns it on.
			WrapText = (record.Flags() == 2u) ? TriState.False : TriState.True;
		}
		record = (FlagRecord)timing.GetSlide().bxi()[135];
		if (record == null)
		{
			Anchor = TextAnchorType.None;
			Centered = TriState.Null;
		}
		else
		{
			// The anchor map also reports whether text is centered, through the out argument.
			Anchor = ShapeGeometryMaps.ToTextAnchorType((ErrorCode)(int)record.Flags(), out Centered);
		}
		record = (FlagRecord)timing.GetSlide().bxi()[136];
		if (record == null)
		{
			VerticalText = VerticalTextType.None;
		}
		else
		{
			// Only bit 0 is looked at, so any present value gives either Vertical or Horizontal
			// and never one of the other vertical types.
			VerticalText = ((record.Flags() & 1u) != 0u) ? VerticalTextType.Vertical : VerticalTextType.Horizontal;
		}
		record = (FlagRecord)timing.GetSlide().bxi()[137];
		if (record == null)
		{
			Rotation = float.NaN;
		}
		else
		{
			// The value modulo 4 picks a quarter turn: a raw 5 gives 90 and a raw 3 gives 270.
			Rotation = (float)(record.Flags() % 4u * 90u);
		}
		record = (FlagRecord)timing.GetSlide().bxi()[191];
		// The autofit bit is only honoured when flag 0x20000 is set; then bit 2 chooses Shape, and
		// its absence gives None.
		if (record != null && (record.Flags() & 0x20000u) != 0u)
		{
			AutofitMode = ((record.Flags() & 2u) == 2u) ? TextAutofitType.Shape : TextAutofitType.None;
		}
		else
		{
			AutofitMode = TextAutofitType.UnDefined;
		}
		timing.GetRenderer().Payload().tzn();
		ActiveSlide.ge current = context;
		// Follows the chain of master IDs until one reports zero, ending at the top master whose
		// style table is used below.
		while (current.abxx.nau() != 0u)
		{
			current = context.abxw.nkv(current.abxx.nau());
		}
		if (current.abya == null)
		{
			return;
		}
		// The master style is keyed by the payload's text type; if there is no table or no style,
		// the paragraphs keep only their own formatting.
		TextStyle masterStyle = (TextStyle)current.abya[timing.GetRenderer().Payload().tzn()];
		if (masterStyle == null)
		{
			return;
		}
		// Each paragraph takes the master style for its depth and falls back to the default
		// paragraph style when that level is missing.
		for (int i = 0; i < ParagraphList.Count; i++)
		{
			TextParagraphProperties levelStyle = masterStyle.GetListLevelTextStyle(ParagraphList[i].Depth);
			if (levelStyle != null)
			{
				ParagraphList[i].ParagraphProperties.acuo(levelStyle);
			}
			else
			{
				ParagraphList[i].ParagraphProperties.acuo(masterStyle.DefaultParagraphStyle);
			}
		}
	}

	/// <summary>
	/// With a style buffer, it makes three passes: paragraph records until they cover the text plus
	/// one, run records until they cover the text, and a merge walk over paragraph ends, run ends
	/// and '\r' line breaks that emits the paragraphs. Without a buffer the raw text is assigned as
	/// a whole. In both cases the shape record is passed to the style last.
	/// </summary>
	private void BuildParagraphs(TextFont[] fonts, IDictionary resources, BindingAttribute textAttribute, EffectNode3 bulletTable, StyleRecord styleRecord, ShapeRecord2 shapeRecord)
	{
		if (textAttribute == null)
		{
			return;
		}
		// A single cursor runs through both record lists, so every optional field must advance it
		// by exactly its size; one wrong step misreads every record after it.
		int offset = 0;
		char[] separators = new char[1] { '\r' };
		if (styleRecord != null && styleRecord.fpm != null)
		{
			byte[] data = styleRecord.fpm;
			int start = 0;
			int position = 0;
			int styleFlags = 0;
			int textLength = textAttribute.gxg().Length;
			ArrayList paragraphs = new ArrayList();
			ArrayList paragraphLengths = new ArrayList();
			// Paragraph counts include the terminating break, so the records cover textLength+1
			// characters. For "ab\rc" (length 4), counts 3 and 2 move position to 3 and then to 5,
			// which ends the loop.
			while (position <= textLength)
			{
				TextParagraph paragraph = new TextParagraph();
				TextParagraphProperties properties = paragraph.acck;
				paragraphs.Add(paragraph);
				// Each record starts with a 4-byte character count, a 2-byte level and a 4-byte
				// mask whose bits say which optional fields follow.
				int count = EndianBinaryCodec.ReadInt32At(data, start + offset);
				offset += 4;
				properties.Level = EndianBinaryCodec.ReadInt16At(data, start + offset);
				offset += 2;
				count--;
				// The count is decremented and then added back (+1) both for the stored length and
				// for the position, so both use the raw count.
				int storedCount = count;
				int mask = EndianBinaryCodec.ReadInt32At(data, start + offset);
				offset += 4;
				TriState hasBullet = TriState.Null;
				// Any of the low four mask bits means a 16-bit flag word follows; bit 1 of it is
				// the bullet switch and bit 4 is read into acsz.
				if ((mask & 15) != 0)
				{
					int bulletFlags = EndianBinaryCodec.ReadInt16At(data, start + offset);
					offset += 2;
					// The branch right after this sets acsz explicitly whenever mask bit 4 is
					// present, which gives the same result as the flag lookup.
					properties.acsz = GetFlagState(mask, bulletFlags, 4);
					if ((mask & 4) != 0 && (bulletFlags & 4) != 0)
					{
						properties.acsz = TriState.True;
					}
					else if ((mask & 4) != 0)
					{
						properties.acsz = TriState.False;
					}
					hasBullet = GetFlagState(mask, bulletFlags, 1);
				}
				else
				{
					properties.acsz = TriState.Null;
				}
				if (hasBullet == TriState.True)
				{
					properties.acsx = TextBulletType.Symbol;
				}
				else if (hasBullet == TriState.False)
				{
					properties.acsx = TextBulletType.None;
				}
				// An explicit bullet character forces a Symbol bullet, even when the flag word
				// turned bullets off.
				if ((mask & 128) != 0)
				{
					properties.BulletChar = (char)EndianBinaryCodec.ReadInt16At(data, start + offset);
					properties.acsx = TextBulletType.Symbol;
					offset += 2;
				}
				if ((mask & 16) != 0)
				{
					// Font indices outside the font table give a null font instead of throwing.
					properties.BulletFont = GetFont(fonts, EndianBinaryCodec.ReadInt16At(data, start + offset));
					properties.acsy = TriState.True;
					offset += 2;
				}
				if ((mask & 64) != 0)
				{
					properties.BulletSize = EndianBinaryCodec.ReadInt16At(data, start + offset);
					offset += 2;
				}
				if ((mask & 32) != 0)
				{
					// Colors: all ones means unset; when the top seven bits are set, the low 24
					// bits are RGB (0xFE00FF00 gives 0x00FF00); otherwise the top byte is a scheme
					// index, or, when its bit 3 is set, the index is in the low 16 bits.
					uint color = (uint)EndianBinaryCodec.ReadInt32At(data, start + offset);
					offset += 4;
					if (color == uint.MaxValue)
					{
						properties.BulletColor.ColorTypePptx = (ColorType)(-1);
					}
					else if ((color & 0xFE000000u) == 0xFE000000u)
					{
						color &= 0xFFFFFFu;
						properties.BulletColor.Color = GraphicsUtils.ColorFromRgb(color);
					}
					else
					{
						byte schemeIndex = (byte)(color >> 24);
						properties.BulletColor.SchemeColor = ShapeGeometryMaps.GetSchemeColor((int)(((schemeIndex & 8) != 0) ? (color & 0xFFFFu) : schemeIndex));
					}
				}
				// The condition reduces to the 0x800 bit; only the low two bits of the value give
				// the alignment.
				if ((mask & 0xF00) != 0 && (mask & 0x800) != 0)
				{
					short alignment = EndianBinaryCodec.ReadInt16At(data, start + offset);
					offset += 2;
					properties.Alignment = (TextAlignmentType)(alignment & 3);
				}
				// Fields follow in the buffer's fixed order (spacing, margins, indent, tabs), not
				// in the order of their mask bits.
				if ((mask & 0x1000) != 0)
				{
					properties.LineSpacing = EndianBinaryCodec.ReadInt16At(data, start + offset);
					offset += 2;
				}
				if ((mask & 0x2000) != 0)
				{
					properties.SpaceBefore = EndianBinaryCodec.ReadInt16At(data, start + offset);
					offset += 2;
				}
				if ((mask & 0x4000) != 0)
				{
					properties.SpaceAfter = EndianBinaryCodec.ReadInt16At(data, start + offset);
					offset += 2;
				}
				if ((mask & 0x100) != 0)
				{
					properties.LeftMargin = EndianBinaryCodec.ReadInt16At(data, start + offset);
					offset += 2;
				}
				if ((mask & 0x400) != 0)
				{
					// The stored value is absolute, so the indent is made relative to the left
					// margin read just before; with margin 576 and raw 288 the indent is -288.
					properties.Indent = EndianBinaryCodec.ReadInt16At(data, start + offset) - properties.LeftMargin;
					offset += 2;
				}
				if ((mask & 0x100000) != 0)
				{
					properties.DefaultTabSize = EndianBinaryCodec.ReadInt16At(data, start + offset);
					offset += 2;
				}
				// These fields are present but not kept; the offset still has to step over them to
				// stay aligned.
				if ((mask & 0x8000) != 0)
				{
					offset += 2;
				}
				if ((mask & 0x10000) != 0)
				{
					offset += 2;
				}
				// One 16-bit word serves three mask bits, each picking one bit of it. They all
				// write actk, so when several are set the 0x80000 bit wins.
				if ((mask & 0xE0000) != 0)
				{
					short fontAlign = EndianBinaryCodec.ReadInt16At(data, start + offset);
					offset += 2;
					if ((mask & 0x20000) != 0)
					{
						properties.actk = ((fontAlign & 1) == 1) ? TriState.True : TriState.False;
					}
					if ((mask & 0x40000) != 0)
					{
						properties.actk = (((fontAlign >> 1) & 1) == 1) ? TriState.True : TriState.False;
					}
					if ((mask & 0x80000) != 0)
					{
						properties.actk = (((fontAlign >> 2) & 1) == 1) ? TriState.True : TriState.False;
					}
				}
				if ((mask & 0x200000) != 0)
				{
					offset += 2;
				}
				// Records the raw paragraph length that the merge walk accumulates into
				// paragraphEnd.
				paragraphLengths.Add(storedCount + 1);
				position += count + 1;
			}
			position = 0;
			ArrayList runs = new ArrayList();
			ArrayList runLengths = new ArrayList();
			ArrayList runFlags = new ArrayList();
			// Order in which the optional character fields follow the mask: bit 16 first, then 21
			// to 23, then 17 to 20, then 24 to 31. The read sequence depends on this order, not on
			// the bit values.
			short[] bitOrder = new short[16] { 16, 21, 22, 23, 17, 18, 19, 20, 24, 25, 26, 27, 28, 29, 30, 31 };
			do
			{
				TextRange range = new TextRange();
				DefaultTextRangeProperties format = range.Format;
				runs.Add(range);
				int count = EndianBinaryCodec.ReadInt32At(data, start + offset);
				offset += 4;
				// A run that would reach past the text is clipped, so the last run ends exactly at
				// textLength.
				int remaining = textLength - (position + count);
				if (remaining < 0)
				{
					count = textLength - position;
				}
				runLengths.Add(count);
				int mask = EndianBinaryCodec.ReadInt32At(data, start + offset);
				styleFlags = 0;
				offset += 4;
				bool hasShadow = false;
				// A flag word follows when any low 16 mask bit is set. Bold, italic and underline
				// come from bits 1, 2 and 4, while the shadow depends only on mask bit 16,
				// whatever the flag word says.
				if ((mask & 0xFFFF) != 0)
				{
					styleFlags = (ushort)EndianBinaryCodec.ReadInt16At(data, start + offset);
					offset += 2;
					format.IsBold = GetFlagState(mask, styleFlags, 1);
					format.IsItalic = GetFlagState(mask, styleFlags, 2);
					hasShadow = (mask & 16) != 0;
					switch (GetFlagState(mask, styleFlags, 4))
					{
					case TriState.Null:
						format.TextUnderlineType = TextUnderlineType.UnDefined;
						break;
					case TriState.False:
						format.TextUnderlineType = TextUnderlineType.None;
						break;
					case TriState.True:
						format.TextUnderlineType = TextUnderlineType.Single;
						break;
					}
				}
				// Keeps the flag word (0 when absent) per run; its bits 10 to 13 later select the
				// bullet table entry.
				runFlags.Add(styleFlags);
				for (short index = 0; index < 16; index++)
				{
					short bit = bitOrder[index];
					if ((mask & (1 << bit)) == 0)
					{
						continue;
					}
					// Known fields are stored; bit 22 and the unlisted bits (20 and 24 to 31) are
					// two-byte fields that are only skipped. Only the color under bit 18 takes
					// four bytes.
					switch (bit)
					{
					case 16:
						format.LatinFont = GetFont(fonts, EndianBinaryCodec.ReadInt16At(data, start + offset));
						offset += 2;
						break;
					case 17:
						format.FontHeight = EndianBinaryCodec.ReadInt16At(data, start + offset);
						offset += 2;
						break;
					case 18:
					{
						uint color = (uint)EndianBinaryCodec.ReadInt32At(data, start + offset);
						offset += 4;
						// An unset run color becomes a solid fill with scheme color 3.
						if (color == uint.MaxValue)
						{
							format.Fill.FillType = FillFormatType.Solid;
							format.Fill.SolidColor.SchemeColor = ShapeGeometryMaps.GetSchemeColor(3);
						}
						else if ((color & 0xFE000000u) == 0xFE000000u)
						{
							color &= 0xFFFFFFu;
							format.Fill.FillType = FillFormatType.Solid;
							format.Fill.SolidColor.Color = GraphicsUtils.ColorFromRgb(color);
						}
						else
						{
							byte schemeIndex = (byte)(color >> 24);
							format.Fill.FillType = FillFormatType.Solid;
							format.Fill.SolidColor.SchemeColor = ShapeGeometryMaps.GetSchemeColor((int)(((schemeIndex & 8) != 0) ? (color & 0xFFFFu) : schemeIndex));
						}
						break;
					}
					case 19:
						format.ScriptDistance = EndianBinaryCodec.ReadInt16At(data, start + offset);
						offset += 2;
						break;
					case 21:
						format.EastAsianFont = GetFont(fonts, EndianBinaryCodec.ReadInt16At(data, start + offset));
						offset += 2;
						break;
					case 22:
						offset += 2;
						break;
					case 23:
						format.SymbolFont = GetFont(fonts, EndianBinaryCodec.ReadInt16At(data, start + offset));
						offset += 2;
						break;
					default:
						offset += 2;
						break;
					}
				}
				position += count;
				// The shadow has fixed geometry (blur 3, distance 3, 45 degrees). It is black when
				// the run has a solid fill brighter than 0.5, so white text gets a black shadow,
				// and white in every other case.
				if (hasShadow)
				{
					OuterShadowEffect outerShadowEffect = new OuterShadowEffect();
					outerShadowEffect.BlurRadius = 3.0;
					outerShadowEffect.Distance = 3.0;
					outerShadowEffect.Direction = 45f;
					outerShadowEffect.RectangleAlign = RectangleAlignment.TopLeft;
					Color shadowColor;
					if (format.Fill.abrp == FillFormatType.Solid && format.Fill.SolidColor.Color.GetBrightness() > 0.5)
					{
						shadowColor = Color.Black;
					}
					else
					{
						shadowColor = Color.White;
					}
					outerShadowEffect.ColorFormat.Color = shadowColor;
					range.EffectDag.OuterShadowEffect = outerShadowEffect;
				}
			}
			while (position < textLength);
			// Merge walk. Each cursor holds a cumulative end offset, and int.MaxValue marks an
			// exhausted cursor. For "ab\rc" with paragraph lengths 3 and 2 and one run: the line
			// break emits "ab", paragraph 2's style is taken, the run's end gives "c", and the
			// final line end emits it.
			int textStart = 0;
			int paragraphIndex = 0;
			int runIndex = 0;
			int paragraphEnd = (int)paragraphLengths[paragraphIndex];
			int runEnd = (int)runLengths[runIndex];
			// With no '\r' the whole text is one last line.
			int lineEnd = textAttribute.gxg().IndexOfAny(separators);
			bool lastLine = false;
			if (lineEnd < 0)
			{
				lineEnd = textAttribute.gxg().Length;
				lastLine = true;
			}
			TextRange currentRange = (TextRange)runs[runIndex];
			styleFlags = (int)runFlags[runIndex];
			TextParagraph currentParagraph = (TextParagraph)paragraphs[paragraphIndex];
			while (paragraphEnd != int.MaxValue || runEnd != int.MaxValue || lineEnd != int.MaxValue)
			{
				// A paragraph boundary comes first when the run goes past it and it lies no later
				// than the line end. When the style records run out, an empty copy of the current
				// paragraph carries on.
				if (runEnd > paragraphEnd && paragraphEnd <= lineEnd)
				{
					paragraphIndex++;
					if (paragraphIndex >= paragraphs.Count)
					{
						paragraphEnd = int.MaxValue;
						currentParagraph = new TextParagraph(currentParagraph);
						currentParagraph.TextRanges.Clear();
					}
					else
					{
						currentParagraph = (TextParagraph)paragraphs[paragraphIndex];
						paragraphEnd += (int)paragraphLengths[paragraphIndex];
					}
				}
				else if (runEnd > lineEnd)
				{
					// The line break comes before the run ends, so only the part up to the break
					// goes in, as a copy; the run object itself keeps collecting text for later
					// lines.
					if (textStart < lineEnd)
					{
						TextRange part = new TextRange(currentRange);
						part.TextInternal = SafeSubstring(textAttribute.gxg(), textStart, lineEnd - textStart);
						currentParagraph.TextRanges.Append(part);
					}
					// Skips the '\r' itself.
					textStart = lineEnd + 1;
					// An empty line still gets one empty run copied from the current run, so it
					// keeps character formatting.
					if (currentParagraph.TextRanges.Count == 0)
					{
						TextRange emptyRange = new TextRange(currentRange);
						currentParagraph.TextRanges.Append(emptyRange);
					}
					ParagraphList.Append(currentParagraph);
					// Bullets from the bullet table are applied after the paragraph is in the
					// list, using the flags of the run that is current at the line end.
					ApplyBulletRecord(currentParagraph, styleFlags, resources, bulletTable);
					// A Symbol bullet whose character is still 0xFFFF gets U+2022 instead.
					if (currentParagraph.ParagraphProperties.TextTextBulletType == TextBulletType.Symbol && currentParagraph.ParagraphProperties.BulletChar == ushort.MaxValue)
					{
						currentParagraph.ParagraphProperties.BulletChar = '\u2022';
					}
					currentParagraph = new TextParagraph(currentParagraph);
					currentParagraph.TextRanges.Clear();
					if (lastLine)
					{
						lineEnd = int.MaxValue;
					}
					else
					{
						lineEnd = (textStart < textAttribute.gxg().Length) ? textAttribute.gxg().IndexOfAny(separators, textStart) : -1;
						if (lineEnd < 0)
						{
							lineEnd = textAttribute.gxg().Length;
							lastLine = true;
						}
					}
				}
				else
				{
					// The run ends first: it takes its text from textStart and is appended only
					// when it has text, then the next run starts.
					int length = runEnd - textStart;
					if (length > 0)
					{
						currentRange.TextInternal = SafeSubstring(textAttribute.gxg(), textStart, length);
					}
					runIndex++;
					textStart = runEnd;
					if (currentRange.TextInternal.Length > 0)
					{
						currentParagraph.TextRanges.Append(currentRange);
					}
					if (runIndex >= runs.Count)
					{
						runEnd = int.MaxValue;
					}
					else
					{
						runEnd += (int)runLengths[runIndex];
						currentRange = (TextRange)runs[runIndex];
						styleFlags = (int)runFlags[runIndex];
					}
				}
			}
		}
		else
		{
			// Without a style buffer the paragraphs come only from the plain text, with no run
			// formatting.
			ParagraphList.Text = textAttribute.__nd4735e3a265e16eee03f5971();
		}
		Style.acny(shapeRecord);
	}

	/// <summary>
	/// Scans the item list: an entry whose header has an EndTime above zero arms a flag, and the
	/// next range record then supplies begin and end character offsets for that link. Runs are
	/// split at both offsets and every run in between gets the click action.
	/// </summary>
	internal void LoadParagraphs(ItemContainer2 items, PresentationContext.ContextSettings settings)
	{
		if (items == null)
		{
			return;
		}
		int[] paragraphLengths = null;
		bool hasLink = false;
		HeaderRecord2 header = null;
		for (int index = 0; index < items.Entries.Count; index++)
		{
			if (items.Entries[index] is EffectNode2)
			{
				header = ((EffectNode2)items.Entries[index]).bgh();
				if (header != null && header.EndTime() > 0u)
				{
					hasLink = true;
				}
			}
			else if (items.Entries[index] is ContainerRecord && hasLink)
			{
				ContainerRecord range = (ContainerRecord)items.Entries[index];
				hasLink = false;
				// Lengths are computed once per call, counting each paragraph's break as one extra
				// character. Later splits do not change them, because splitting keeps the text of
				// a paragraph intact.
				if (paragraphLengths == null)
				{
					paragraphLengths = new int[ParagraphList.Count];
					for (int p = 0; p < ParagraphList.Count; p++)
					{
						TextParagraph paragraph = ParagraphList[p];
						paragraphLengths[p] = 1;
						for (int r = 0; r < paragraph.TextRanges.Count; r++)
						{
							paragraphLengths[p] += paragraph.TextRanges[r].TextInternal.Length;
						}
					}
				}
				int begin = (int)range.FirstWord();
				int end = (int)range.SecondWord();
				// Empty or reversed ranges are skipped, and the flag is already cleared, so the
				// link is dropped.
				if (begin >= end)
				{
					continue;
				}
				ClickHyperlink link = ClickHyperlink.achg(header, settings);
				int firstParagraph;
				int firstRun;
				int lastParagraph;
				int lastRun;
				SplitAtOffset(paragraphLengths, begin, out firstParagraph, out firstRun);
				SplitAtOffset(paragraphLengths, end, out lastParagraph, out lastRun);
				// Every paragraph between the two is covered from firstRun to its end; in the last
				// paragraph only the runs before lastRun are covered.
				while (firstParagraph <= lastParagraph)
				{
					TextParagraph paragraph = ParagraphList[firstParagraph];
					int runCount = paragraph.TextRanges.Count;
					if (firstParagraph == lastParagraph)
					{
						runCount = lastRun;
					}
					while (firstRun < runCount)
					{
						paragraph.TextRanges[firstRun++].Format.Click = link;
					}
					firstRun = 0;
					firstParagraph++;
				}
			}
		}
	}

	/// <summary>
	/// Maps a character offset to a paragraph and run, splitting a run when the offset falls inside
	/// it, and returns the index of the first run at or after the offset. With lengths [4,3] and
	/// runs "ab","c" | "xy", offset 5 gives paragraph 1, "xy" is split into "x" and "y", and the
	/// run index is 1.
	/// </summary>
	private void SplitAtOffset(int[] paragraphLengths, int offset, out int paragraphIndex, out int runIndex)
	{
		paragraphIndex = 0;
		runIndex = 0;
		while (paragraphIndex < paragraphLengths.Length && offset > paragraphLengths[paragraphIndex])
		{
			offset -= paragraphLengths[paragraphIndex];
			paragraphIndex++;
		}
		// Offsets past the last paragraph give paragraphIndex equal to the array length and run 0.
		if (paragraphIndex == paragraphLengths.Length)
		{
			runIndex = 0;
			return;
		}
		TextParagraph paragraph = ParagraphList[paragraphIndex];
		while (runIndex < paragraph.TextRanges.Count && offset > paragraph.TextRanges[runIndex].TextInternal.Length)
		{
			offset -= paragraph.TextRanges[runIndex].TextInternal.Length;
			runIndex++;
		}
		// An offset at a run boundary, or on the paragraph's break, needs no split.
		if (runIndex == paragraph.TextRanges.Count || offset <= 0)
		{
			return;
		}
		TextRange range = paragraph.TextRanges[runIndex];
		TextRange tail = new TextRange(range);
		tail.TextInternal = range.TextInternal.Substring(offset);
		range.TextInternal = range.TextInternal.Substring(0, offset);
		runIndex++;
		paragraph.TextRanges.Insert(runIndex, tail);
	}

	/// <summary>
	/// The bullet entry index is bits 10 to 13 of the run flags, so 0x0C00 gives 3. Nothing changes
	/// when the index is outside the table, when the entry index is 0 or when the bullet type is
	/// None. Picture, numbered and styled-numbered checks run in that order, and the last one that
	/// matches decides the type.
	/// </summary>
	private static void ApplyBulletRecord(TextParagraph paragraph, int styleFlags, IDictionary resources, EffectNode3 bulletTable)
	{
		if (bulletTable == null)
		{
			return;
		}
		TextParagraphProperties properties = paragraph.acck;
		int index = (styleFlags >> 10) & 0xF;
		if (index >= bulletTable.lrg.Count)
		{
			return;
		}
		BindingKey key = (BindingKey)bulletTable.lrg[index];
		if (key.Index() == 0 || properties.TextTextBulletType == TextBulletType.None)
		{
			return;
		}
		if ((key.Index() & 0x800000) != 0)
		{
			// The picture is looked up in the resources by the key's flags value.
			properties.BulletPicture.EmbedImage = (BitmapImageData)resources[(int)key.Flags()];
			properties.acsx = TextBulletType.Picture;
		}
		if ((key.Index() & 0x2000000) != 0 && key.Weight() > 0)
		{
			properties.acsx = TextBulletType.Numbered;
			properties.NumberedBulletStyle = NumberedBulletStyle.BulletArabicPeriod;
			properties.NumberedBulletStartWith = 1;
		}
		if ((key.Index() & 0x1000000) != 0)
		{
			// The numbering style comes from the low byte of Scale and the start number from Rank,
			// and these replace the arabic default set just above.
			properties.NumberedBulletStyle = ShapeGeometryMaps.ToNumberedBulletStyle((LineSpacingKind)(key.Scale() & 0xFF));
			properties.NumberedBulletStartWith = key.Rank();
			properties.acsx = TextBulletType.Numbered;
		}
	}

	/// <summary>
	/// Clamps the length to what remains of the text and returns "" when nothing remains: ("abc",
	/// 1, 5) gives "bc" and ("abc", 5, 1) gives "".
	/// </summary>
	private static string SafeSubstring(string text, int start, int length)
	{
		if (start + length >= text.Length)
		{
			length = text.Length - start;
		}
		if (length <= 0)
		{
			return "";
		}
		return text.Substring(start, length);
	}

	/// <summary>
	/// The mask bit says whether the value is stated and the value bit says which; mask 3, values 1
	/// and bit 2 give False.
	/// </summary>
	private static TriState GetFlagState(int mask, int values, int bit)
	{
		if ((mask & bit) == 0)
		{
			return TriState.Null;
		}
		if ((values & bit) == 0)
		{
			return TriState.False;
		}
		return TriState.True;
	}

	/// <summary>
	/// Returns null for a negative index, a missing font table or an index past its end.
	/// </summary>
	private TextFont GetFont(TextFont[] fonts, short index)
	{
		if (index < 0 || fonts == null || index >= fonts.Length)
		{
			return null;
		}
		return fonts[index];
	}

	/// <summary>
	/// Does nothing when the named child is missing. Otherwise it reads the body-properties
	/// element, picks the autofit mode from whichever autofit child is present, reads each
	/// attribute with its unset marker as the default, and then reads the style and the paragraphs.
	/// </summary>
	internal void ReadProperties(ElementNode node, string namespaceUri, string localName)
	{
		string drawingNamespace = AnimationEffectCollection.b(default(string), 1);
		ElementNode body = node.bbg(namespaceUri, localName);
		if (body == null)
		{
			return;
		}
		ElementNode bodyPr = body.bbg(AnimationEffectCollection.b(default(string), 1), drawingNamespace);
		BodyProperties.LoadShape(bodyPr, AnimationEffectCollection.b(default(string), 1), drawingNamespace);
		ElementNode autofit = bodyPr.__nd4735e3a265e16eee03f5971(autofitNames, drawingNamespace);
		if (autofit == null)
		{
			AutofitMode = TextAutofitType.UnDefined;
		}
		else
		{
			string autofitName = autofit.LocalName;
			if (autofitName == null)
			{
				AutofitMode = TextAutofitType.None;
			}
			else if (autofitName == AnimationEffectCollection.b(default(string), 1))
			{
				AutofitMode = TextAutofitType.None;
			}
			else if (autofitName == AnimationEffectCollection.b(default(string), 1))
			{
				AutofitMode = TextAutofitType.Normal;
				// Stored percentages become fractions: a scale of 70 gives 0.7, and a missing
				// scale gives 1.
				FontScale = (float)autofit.bbj(AnimationEffectCollection.b(default(string), 1), "", 100f) / 100f;
				LineReduction = (float)autofit.bbj(AnimationEffectCollection.b(default(string), 1), "", 0f) / 100f;
			}
			else if (autofitName == AnimationEffectCollection.b(default(string), 1))
			{
				AutofitMode = TextAutofitType.Shape;
			}
			else
			{
				AutofitMode = TextAutofitType.None;
			}
		}
		Scene3D.BindColumns(bodyPr);
		Extensions.abtv(bodyPr);
		Rotation = bodyPr.bbk(AnimationEffectCollection.b(default(string), 1), "", float.NaN);
		RotateWithShape = bodyPr.__n4b227777d4dd1fc61c6f884f(AnimationEffectCollection.b(default(string), 1), "");
		// Enum values go through sbyte so that the -1 default stays -1 before the cast.
		VerticalOverflow = (TextVerticalOverflowType)(sbyte)bodyPr.bbg(verticalOverflowValues, AnimationEffectCollection.b(default(string), 1), "", -1);
		HorizontalOverflow = (TextHorizontalOverflowType)(sbyte)bodyPr.bbg(horizontalOverflowValues, AnimationEffectCollection.b(default(string), 1), "", -1);
		VerticalText = (VerticalTextType)(sbyte)bodyPr.bbg(VerticalTextValues, AnimationEffectCollection.b(default(string), 1), "", -1);
		WrapText = (TriState)bodyPr.bbg(wrapValues, AnimationEffectCollection.b(default(string), 1), "", -1);
		LeftInset = bodyPr.bbg(AnimationEffectCollection.b(default(string), 1), "", double.NaN);
		TopInset = bodyPr.bbg(AnimationEffectCollection.b(default(string), 1), "", double.NaN);
		RightInset = bodyPr.bbg(AnimationEffectCollection.b(default(string), 1), "", double.NaN);
		BottomInset = bodyPr.bbg(AnimationEffectCollection.b(default(string), 1), "", double.NaN);
		ColumnCount = bodyPr.bbi(AnimationEffectCollection.b(default(string), 1), "", -1);
		ColumnSpacing = bodyPr.bbg(AnimationEffectCollection.b(default(string), 1), "", double.NaN);
		KeepTextFlat = bodyPr.__n4b227777d4dd1fc61c6f884f(AnimationEffectCollection.b(default(string), 1), "");
		AllowOverlap = bodyPr.__n4b227777d4dd1fc61c6f884f(AnimationEffectCollection.b(default(string), 1), "");
		Anchor = (TextAnchorType)(sbyte)bodyPr.bbg(AnchorValues, AnimationEffectCollection.b(default(string), 1), "", -1);
		Centered = bodyPr.__n4b227777d4dd1fc61c6f884f(AnimationEffectCollection.b(default(string), 1), "");
		Pinned = bodyPr.__n4b227777d4dd1fc61c6f884f(AnimationEffectCollection.b(default(string), 1), "");
		PreventOverflow = bodyPr.__nd4735e3a265e16eee03f5971(AnimationEffectCollection.b(default(string), 1), "", false);
		OverflowSetting = bodyPr.__n4b227777d4dd1fc61c6f884f(AnimationEffectCollection.b(default(string), 1), "");
		Style.acnz(body, AnimationEffectCollection.b(default(string), 1), drawingNamespace);
		ParagraphList.age(body);
	}

	/// <summary>
	/// Creates the named child under the parent and fills it.
	/// </summary>
	internal void Initialize(ElementNode parent, string namespaceUri, string localName)
	{
		ElementNode body = parent.__n7902699be42c8a8e46fbbb45(namespaceUri, localName);
		WriteProperties(body);
	}

	/// <summary>
	/// Clears the element first so that repeated writes do not duplicate children. The autofit
	/// element is written only for Normal, None and Shape, and under Normal the scale goes out
	/// times 100 (0.85 gives 85). Style and paragraphs follow in the same order ReadProperties
	/// reads them.
	/// </summary>
	private void WriteProperties(ElementNode body)
	{
		body.RemoveAll();
		string drawingNamespace = AnimationEffectCollection.b(default(string), 12);
		ElementNode bodyPr = body.__n7902699be42c8a8e46fbbb45(AnimationEffectCollection.b(default(string), 12), drawingNamespace);
		BodyProperties.ApplyShape(bodyPr, AnimationEffectCollection.b(default(string), 12), drawingNamespace);
		switch (AutofitMode)
		{
		case TextAutofitType.Normal:
		{
			ElementNode autofit = bodyPr.__n7902699be42c8a8e46fbbb45(AnimationEffectCollection.b(default(string), 12), drawingNamespace);
			autofit.bbj(AnimationEffectCollection.b(default(string), 12), "", FontScale * 100f, 100f);
			autofit.bbj(AnimationEffectCollection.b(default(string), 12), "", LineReduction * 100f, 0f);
			break;
		}
		case TextAutofitType.None:
			bodyPr.__n7902699be42c8a8e46fbbb45(AnimationEffectCollection.b(default(string), 12), drawingNamespace);
			break;
		case TextAutofitType.Shape:
			bodyPr.__n7902699be42c8a8e46fbbb45(AnimationEffectCollection.b(default(string), 12), drawingNamespace);
			break;
		}
		Scene3D.cqi(bodyPr);
		Extensions.abtu(bodyPr);
		bodyPr.bbg(AnimationEffectCollection.b(default(string), 12), "", Rotation, float.NaN);
		bodyPr.bbi(AnimationEffectCollection.b(default(string), 12), "", RotateWithShape);
		bodyPr.bbg(verticalOverflowValues, AnimationEffectCollection.b(default(string), 12), "", (int)VerticalOverflow, -1);
		bodyPr.bbg(horizontalOverflowValues, AnimationEffectCollection.b(default(string), 12), "", (int)HorizontalOverflow, -1);
		bodyPr.bbg(VerticalTextValues, AnimationEffectCollection.b(default(string), 12), "", (int)VerticalText, -1);
		bodyPr.bbg(wrapValues, AnimationEffectCollection.b(default(string), 12), "", (int)WrapText, -1);
		bodyPr.bbg(AnimationEffectCollection.b(default(string), 12), "", LeftInset, double.NaN);
		bodyPr.bbg(AnimationEffectCollection.b(default(string), 12), "", TopInset, double.NaN);
		bodyPr.bbg(AnimationEffectCollection.b(default(string), 12), "", RightInset, double.NaN);
		bodyPr.bbg(AnimationEffectCollection.b(default(string), 12), "", BottomInset, double.NaN);
		bodyPr.bbg(AnimationEffectCollection.b(default(string), 12), "", ColumnCount, -1);
		bodyPr.bbg(AnimationEffectCollection.b(default(string), 12), "", ColumnSpacing, double.NaN);
		bodyPr.bbi(AnimationEffectCollection.b(default(string), 12), "", KeepTextFlat);
		bodyPr.bbi(AnimationEffectCollection.b(default(string), 12), "", AllowOverlap);
		bodyPr.bbg(AnchorValues, AnimationEffectCollection.b(default(string), 12), "", (int)Anchor, -1);
		bodyPr.bbi(AnimationEffectCollection.b(default(string), 12), "", Centered);
		bodyPr.bbi(AnimationEffectCollection.b(default(string), 12), "", Pinned);
		bodyPr.bbg(AnimationEffectCollection.b(default(string), 12), "", PreventOverflow, false);
		bodyPr.bbi(AnimationEffectCollection.b(default(string), 12), "", OverflowSetting);
		Style.acny(body, AnimationEffectCollection.b(default(string), 12), drawingNamespace);
		ParagraphList.agf(body);
	}

	/// <summary>
	/// Copies the body settings and style first, then replaces the paragraphs.
	/// </summary>
	internal void Assign(TextFrame2 source)
	{
		CopyStyle(source);
		CopyParagraphs(source);
	}

	/// <summary>
	/// Copies every body setting and the style. The change counter, the layout, the style cache,
	/// Owner and StyleSource are not copied.
	/// </summary>
	internal void CopyStyle(TextFrame2 source)
	{
		BodyProperties.CopyFrom(source.BodyProperties);
		AutofitMode = source.AutofitMode;
		Scene3D.cqh((PropertyTracker)source.Scene3D);
		Extensions.abtu(source.Extensions);
		FontScale = source.FontScale;
		LineReduction = source.LineReduction;
		Rotation = source.Rotation;
		RotateWithShape = source.RotateWithShape;
		VerticalOverflow = source.VerticalOverflow;
		HorizontalOverflow = source.HorizontalOverflow;
		VerticalText = source.VerticalText;
		WrapText = source.WrapText;
		LeftInset = source.LeftInset;
		TopInset = source.TopInset;
		RightInset = source.RightInset;
		BottomInset = source.BottomInset;
		ColumnCount = source.ColumnCount;
		ColumnSpacing = source.ColumnSpacing;
		KeepTextFlat = source.KeepTextFlat;
		AllowOverlap = source.AllowOverlap;
		Anchor = source.Anchor;
		Centered = source.Centered;
		Pinned = source.Pinned;
		PreventOverflow = source.PreventOverflow;
		OverflowSetting = source.OverflowSetting;
		Style.acny(source.Style);
	}

	/// <summary>
	/// Clears the list, then appends a new TextParagraph built from each source paragraph in order.
	/// </summary>
	internal void CopyParagraphs(TextFrame2 source)
	{
		ParagraphList.Clear();
		foreach (TextParagraph paragraph in source.__nc2356069e9d1e79ca9243781())
		{
			ParagraphList.Append(new TextParagraph(paragraph));
		}
	}

	/// <summary>
	/// Builds nine level styles. It starts from the master style chosen by the placeholder's font
	/// kind, applies the shape style's font color and theme fonts, overlays the styles of the
	/// inherited frames from last to first and then this frame's own, and finally merges with the
	/// presentation defaults. Levels still missing fall back to the merged default style.
	/// </summary>
	internal TextParagraphProperties[] BuildParagraphStyles(out ColorFormat.ColorTransform fontColor)
	{
		TextParagraphProperties[] styles = new TextParagraphProperties[9];
		fontColor = null;
		PresentationContext context = GetPresentation().abxm;
		LayoutHolder holder = (LayoutHolder)Owner;
		MasterSlide master = null;
		ActiveSlide slide = Owner.Slide;
		if (slide is LoadedSlide)
		{
			master = ((LoadedSlide)slide).GetLayoutMaster();
		}
		else if (slide is ManagedSlide)
		{
			master = ((ManagedSlide)slide).MasterSlide();
		}
		else if (slide is MasterSlide)
		{
			master = (MasterSlide)slide;
		}
		TextStyle baseStyle = context.nha;
		// Without a master or a placeholder, the presentation's default style is used.
		if (master != null && holder.Placeholder != null)
		{
			switch ((FontKind)PlaceholderTypeMap.GetPartner(holder.Placeholder.Type))
			{
			case FontKind.Title:
				baseStyle = master.jha;
				break;
			case FontKind.Body:
				baseStyle = master.jhb;
				break;
			case (FontKind)3:
				baseStyle = master.jhc;
				break;
			}
		}
		for (int level = 0; level < styles.Length; level++)
		{
			styles[level] = baseStyle.GetListLevelTextStyle(level);
		}
		TextParagraphProperties defaultStyle = new TextParagraphProperties(baseStyle.DefaultParagraphStyle);
		if (holder.bjg != null)
		{
			// A stated shape font color turns every level's fill into the style color and reports
			// the actual color through fontColor. Each present level is first replaced by a new
			// object built from the base level.
			if (holder.bjg.FontColor.ColorTypePptx != (ColorType)(-1))
			{
				FillFormat fill = defaultStyle.DefaultTextRangeProperties.Fill;
				fontColor = holder.bjg.FontColor.FColor;
				fill.FillType = FillFormatType.Solid;
				fill.SolidColor.SchemeColor = SchemeColor.StyleColor;
				for (int level = 0; level < styles.Length; level++)
				{
					if (styles[level] != null)
					{
						styles[level] = new TextParagraphProperties(baseStyle.GetListLevelTextStyle(level));
						fill = styles[level].DefaultTextRangeProperties.Fill;
						fill.FillType = FillFormatType.Solid;
						fill.SolidColor.SchemeColor = SchemeColor.StyleColor;
					}
				}
			}
			LocaleFonts localeFonts = null;
			// Only Minor and Major pick theme fonts; any other index leaves the fonts as they are.
			switch (holder.bjg.FontCollectionIndex)
			{
			case FontCollectionIndex.Minor:
				localeFonts = slide.Theme.FontScheme.MinorFont;
				break;
			case FontCollectionIndex.Major:
				localeFonts = slide.Theme.FontScheme.MajorFont;
				break;
			}
			if (localeFonts != null)
			{
				defaultStyle.DefaultTextRangeProperties.LatinFont = localeFonts.LatinFont;
				defaultStyle.DefaultTextRangeProperties.EastAsianFont = localeFonts.EastAsianFont;
				for (int level = 0; level < styles.Length; level++)
				{
					if (styles[level] != null)
					{
						styles[level].DefaultTextRangeProperties.LatinFont = localeFonts.LatinFont;
						styles[level].DefaultTextRangeProperties.EastAsianFont = localeFonts.EastAsianFont;
					}
				}
			}
		}
		Shape[] parents = holder.blb();
		// The array is walked from its last element to its first, and this frame's own style is
		// applied after it, so later sources override earlier ones.
		for (int index = parents.Length - 1; index >= 0; index--)
		{
			LayoutHolder parent = parents[index] as LayoutHolder;
			if (parent == null || parent.__n4b227777d4dd1fc61c6f884f() == null)
			{
				continue;
			}
			for (int level = 0; level < styles.Length; level++)
			{
				styles[level] = (parent.__n4b227777d4dd1fc61c6f884f() as TextFrame2).Style.acnz(level, styles[level]);
			}
			defaultStyle = (parent.__n4b227777d4dd1fc61c6f884f() as TextFrame2).Style.acny(defaultStyle);
		}
		if (holder.__n4b227777d4dd1fc61c6f884f() != null)
		{
			for (int level = 0; level < styles.Length; level++)
			{
				styles[level] = (holder.__n4b227777d4dd1fc61c6f884f() as TextFrame2).Style.acnz(level, styles[level]);
			}
			defaultStyle = (holder.__n4b227777d4dd1fc61c6f884f() as TextFrame2).Style.acny(defaultStyle);
		}
		// Fills whatever remains unset from the presentation-wide defaults.
		defaultStyle = defaultStyle.cln(PresentationContext.nia);
		for (int level = 0; level < styles.Length; level++)
		{
			if (styles[level] != null)
			{
				styles[level] = styles[level].cln(PresentationContext.nia);
			}
			else
			{
				styles[level] = defaultStyle;
			}
		}
		return styles;
	}

	/// <summary>
	/// Lays out the text into LineLayout. It swaps the width and height for vertical text, returns
	/// early when the cached layout still matches, fills unset column, wrap, anchor and centering
	/// values from the inherited frames, picks the theme fonts, and then lays out at full size, at
	/// the stored autofit values, or after searching for new ones.
	/// </summary>
	internal void LayoutText(float width, float height, ShapeStyle shapeStyle, TextFrame2[] inheritedFrames, SlideTransitionState state)
	{
		LayoutHolder holder = (LayoutHolder)Owner;
		LoadedSlide loadedSlide = (state != null) ? (state.Slide() as LoadedSlide) : null;
		int startIndex = (loadedSlide == null) ? 0 : loadedSlide.__n3fdba35f04dc8c462986c992();
		VerticalTextType direction = ResolveVerticalText();
		if (direction == VerticalTextType.Vertical || direction == VerticalTextType.Vertical270 || direction == VerticalTextType.EastAsianVertical || direction == VerticalTextType.MongolianVertical)
		{
			float swap = width;
			width = height;
			height = swap;
		}
		// The cache key is the holder's version plus the slide start index. Edits that do not
		// change the version reuse the old layout.
		if (LineLayout != null && holder.Version == LineLayout.Revision && LineLayout.StartIndex == startIndex)
		{
			return;
		}
		ColorFormat.ColorTransform fontColor = null;
		LocaleFonts localeFonts = null;
		FontCollectionIndex fontIndex = FontCollectionIndex.None;
		if (shapeStyle != null)
		{
			fontColor = shapeStyle.FontColor.FColor;
			// Any NaN component makes the sum NaN, so a partly unset color becomes black.
			if (float.IsNaN(fontColor.aboq + fontColor.abor + fontColor.abos + fontColor.abot))
			{
				fontColor = new ColorFormat.ColorTransform(0f, 0f, 0f);
			}
			fontIndex = shapeStyle.FontCollectionIndex;
			switch (shapeStyle.FontCollectionIndex)
			{
			case FontCollectionIndex.Minor:
				localeFonts = GetSlide().Theme.FontScheme.MinorFont;
				break;
			case FontCollectionIndex.Major:
				localeFonts = GetSlide().Theme.FontScheme.MajorFont;
				break;
			default:
				localeFonts = null;
				break;
			}
		}
		int columnCount = ColumnCount;
		double columnSpacing = ColumnSpacing;
		TriState wrap = WrapText;
		TextAnchorType anchor = Anchor;
		TriState centered = Centered;
		if (inheritedFrames != null)
		{
			// Each value is taken only while it is still unset, so the first inherited frame that
			// states it wins.
			for (int i = 0; i < inheritedFrames.Length; i++)
			{
				if (columnCount < 0)
				{
					columnCount = inheritedFrames[i].ColumnCount;
				}
				if (double.IsNaN(columnSpacing))
				{
					columnSpacing = inheritedFrames[i].ColumnSpacing;
				}
				if (wrap == TriState.Null)
				{
					wrap = inheritedFrames[i].WrapText;
				}
				if (anchor == TextAnchorType.None)
				{
					anchor = inheritedFrames[i].Anchor;
				}
				if (centered == TriState.Null)
				{
					centered = inheritedFrames[i].Centered;
				}
			}
		}
		// Without a stated font collection, title placeholders use the major theme font and
		// everything else uses the minor one.
		if (fontIndex == FontCollectionIndex.None)
		{
			if (holder.Placeholder == null || (FontKind)PlaceholderTypeMap.GetPartner(holder.Placeholder.Type) != FontKind.Title)
			{
				fontIndex = FontCollectionIndex.Minor;
				localeFonts = GetSlide().Theme.FontScheme.MinorFont;
			}
			else
			{
				fontIndex = FontCollectionIndex.Major;
				localeFonts = GetSlide().Theme.FontScheme.MajorFont;
			}
		}
		TextParagraphProperties[] styles = ResolveParagraphStyles();
		// Only Normal autofit scales the text; every other mode lays out at scale 1 with no line
		// reduction.
		if (AutofitMode != TextAutofitType.Normal)
		{
			LineLayout = new HyperlinkRenderer(styles, ((ITextFrameProperties)this).Paragraphs, width, height, columnCount, (float)columnSpacing, wrap != TriState.False, anchor, centered == TriState.True, GetSlide(), fontColor, localeFonts, fontIndex, 1f, 0f, startIndex);
		}
		else if (holder.Version == holder.bkk)
		{
			LineLayout = new HyperlinkRenderer(styles, ((ITextFrameProperties)this).Paragraphs, width, height, columnCount, (float)columnSpacing, wrap != TriState.False, anchor, centered == TriState.True, GetSlide(), fontColor, localeFonts, fontIndex, FontScale, LineReduction, startIndex);
		}
		else
		{
			float scale = 1f;
			float reduction = 0f;
			LineLayout = new HyperlinkRenderer(styles, ((ITextFrameProperties)this).Paragraphs, width, height, columnCount, (float)columnSpacing, wrap != TriState.False, anchor, centered == TriState.True, GetSlide(), fontColor, localeFonts, fontIndex, scale, reduction, startIndex);
			SizeF size = GetSizeOffset();
			// The search runs only when the full-size text is taller than the box; otherwise scale
			// 1 and reduction 0 are stored.
			if (size.Height > height)
			{
				bool isTitle = false;
				if (holder.Placeholder != null)
				{
					isTitle = (FontKind)PlaceholderTypeMap.GetPartner(holder.Placeholder.Type) == FontKind.Title;
				}
				if (isTitle)
				{
					// Titles are shrunk to a fixed 0.9, with no search.
					scale = 0.9f;
					LineLayout.Relayout(scale, reduction);
				}
				else
				{
					LineLayout.LayoutLines(height, 0.2f);
					float low = 0.25f;
					float high = 1f;
					// Binary search between 0.25 and 1 on the 0.025 grid, stopping when the bounds
					// are one step apart. From 0.25 to 1 the first trial is 0.625; if that
					// overflows, Math.Round(7.5) gives 8 and the next trial is 0.45.
					while (high - low > 0.0251)
					{
						scale = (float)(low + Math.Round((high - low) / FontScaleStep / 2.0) * FontScaleStep);
						LineLayout.Relayout(scale, 0.2f);
						SizeF trial = GetSizeOffset();
						if (trial.Height > height)
						{
							high = scale;
						}
						else
						{
							low = scale;
						}
					}
					SizeF fitted = GetSizeOffset();
					// The last trial may have been on the overflowing side, so one step down is
					// taken, but never below 0.25.
					if (fitted.Height > height && scale > 0.25f)
					{
						scale -= (float)FontScaleStep;
						LineLayout.Relayout(scale, 0.2f);
					}
					// When the shrunk text fits, the line reduction is eased from 0.2 to 0.1 and
					// then 0, and the smallest value that still fits is kept.
					SizeF reduced = GetSizeOffset();
					if (reduced.Height < height)
					{
						LineLayout.LayoutLines(height, 0.1f);
						SizeF lessReduced = GetSizeOffset();
						if (lessReduced.Height < height)
						{
							LineLayout.LayoutLines(height, 0f);
							SizeF unreduced = GetSizeOffset();
							if (unreduced.Height > height)
							{
								reduction = 0.1f;
								LineLayout.LayoutLines(height, reduction);
							}
							else
							{
								reduction = 0f;
							}
						}
						else
						{
							reduction = 0.2f;
							LineLayout.LayoutLines(height, reduction);
						}
					}
				}
			}
			// Stores the result so that later layouts under the same version reuse it through the
			// branch above.
			FontScale = scale;
			LineReduction = reduction;
		}
		LineLayout.Revision = holder.Version;
	}

	/// <summary>
	/// Combines an extent, taken from LeftInset or TopInset depending on IsEnabled, with
	/// RightInset; for vertical text the two are swapped between width and height.
	/// </summary>
	internal SizeF GetTextSize()
	{
		SizeF result = new SizeF(0f, 0f);
		float extent;
		if (LineLayout.IsEnabled())
		{
			extent = LineLayout.LeftInset();
		}
		else
		{
			extent = LineLayout.TopInset();
		}
		VerticalTextType direction = ResolveVerticalText();
		if (direction == VerticalTextType.Vertical || direction == VerticalTextType.Vertical270 || direction == VerticalTextType.EastAsianVertical || direction == VerticalTextType.MongolianVertical)
		{
			result.Width += LineLayout.RightInset();
			result.Height += extent;
		}
		else
		{
			result.Width += extent;
			result.Height += LineLayout.RightInset();
		}
		return result;
	}

	/// <summary>
	/// Same as GetTextSize, but paired with nnu(). LayoutText compares this Height with the box
	/// height, which for vertical text is the extent.
	/// </summary>
	internal SizeF GetSizeOffset()
	{
		SizeF result = new SizeF(0f, 0f);
		float extent;
		if (LineLayout.IsEnabled())
		{
			extent = LineLayout.LeftInset();
		}
		else
		{
			extent = LineLayout.TopInset();
		}
		VerticalTextType direction = ResolveVerticalText();
		if (direction == VerticalTextType.Vertical || direction == VerticalTextType.Vertical270 || direction == VerticalTextType.EastAsianVertical || direction == VerticalTextType.MongolianVertical)
		{
			result.Width += LineLayout.nnu();
			result.Height += extent;
		}
		else
		{
			result.Width += extent;
			result.Height += LineLayout.nnu();
		}
		return result;
	}

	/// <summary>
	/// Rebuilds the nine styles only when StyleSource's version has moved; cells take the table
	/// path with the cell's cached text style. CachedFontColor is refreshed as a side effect of
	/// each rebuild.
	/// </summary>
	internal TextParagraphProperties[] ResolveParagraphStyles()
	{
		if (cachedParagraphStyles == null || cachedStyleVersion != StyleSource.ackq)
		{
			if (Owner is Cell)
			{
				ActiveSlide slide = GetSlide();
				MasterSlide master = null;
				Cell cell = (Cell)Owner;
				if (slide is LoadedSlide)
				{
					master = ((LoadedSlide)slide).GetLayoutMaster();
				}
				else if (slide is ManagedSlide)
				{
					master = ((ManagedSlide)slide).MasterSlide();
				}
				else if (slide is MasterSlide)
				{
					master = (MasterSlide)slide;
				}
				cachedParagraphStyles = BuildTableParagraphStyles(slide, master, cell.TextStyleCache, out CachedFontColor);
			}
			else
			{
				cachedParagraphStyles = BuildParagraphStyles(out CachedFontColor);
			}
			cachedStyleVersion = StyleSource.ackq;
		}
		return cachedParagraphStyles;
	}

	/// <summary>
	/// Table variant of the style build: the base style comes from the master or the presentation,
	/// and without settings every level holds only the defaults. Settings supply bold, italic and a
	/// style-color fill when a color resolves, and the frame's own style is applied last to every
	/// level.
	/// </summary>
	private TextParagraphProperties[] BuildTableParagraphStyles(ActiveSlide slide, MasterSlide master, FontSettings settings, out ColorFormat.ColorTransform fontColor)
	{
		TextParagraphProperties[] styles = new TextParagraphProperties[9];
		fontColor = null;
		TextStyle baseStyle = slide.Parent.nha;
		if (master != null)
		{
			baseStyle = master.__n4b227777d4dd1fc61c6f884f();
		}
		if (settings == null)
		{
			for (int level = 0; level < styles.Length; level++)
			{
				styles[level] = new TextParagraphProperties(PresentationContext.nia);
			}
		}
		else
		{
			for (int level = 0; level < styles.Length; level++)
			{
				styles[level] = baseStyle.GetListLevelTextStyle(level);
				if (styles[level] != null)
				{
					styles[level] = styles[level].cln(PresentationContext.nia);
				}
				else
				{
					styles[level] = new TextParagraphProperties(PresentationContext.nia);
				}
			}
		}
		if (settings != null)
		{
			fontColor = settings.FillColor.abog(slide, (ColorFormat.ColorTransform)null);
			for (int level = 0; level < styles.Length; level++)
			{
				styles[level].DefaultTextRangeProperties.IsBold = settings.Bold;
				styles[level].DefaultTextRangeProperties.IsItalic = settings.Italic;
				if (fontColor != null)
				{
					styles[level].DefaultTextRangeProperties.Fill.FillType = FillFormatType.Solid;
					styles[level].DefaultTextRangeProperties.Fill.SolidColor.SchemeColor = SchemeColor.StyleColor;
				}
			}
		}
		if (Style != null)
		{
			for (int level = 0; level < styles.Length; level++)
			{
				styles[level] = Style.acnz(level, styles[level]);
			}
		}
		return styles;
	}

	/// <summary>
	/// Builds a fresh layout on every call, at scale 1 with no line reduction and no caching. Owner
	/// must be a Cell. Fonts come from the settings' font state: 1 uses explicit fonts, 2 uses a
	/// theme font chosen by index, and anything else falls back to the minor theme font.
	/// </summary>
	internal void LayoutTable(float width, float height, FontSettings settings, SlideTransitionState state)
	{
		VerticalTextType direction = ResolveVerticalText();
		if (direction == VerticalTextType.Vertical || direction == VerticalTextType.Vertical270 || direction == VerticalTextType.EastAsianVertical || direction == VerticalTextType.MongolianVertical)
		{
			float swap = width;
			width = height;
			height = swap;
		}
		ColorFormat.ColorTransform fontColor = null;
		LocaleFonts localeFonts = null;
		FontCollectionIndex fontIndex = FontCollectionIndex.None;
		ActiveSlide slide = GetSlide();
		int startIndex = 0;
		if (slide is LoadedSlide)
		{
			startIndex = ((LoadedSlide)slide).__n3fdba35f04dc8c462986c992();
		}
		MasterSlide master = null;
		Cell cell = (Cell)Owner;
		if (slide is LoadedSlide)
		{
			master = ((LoadedSlide)slide).GetLayoutMaster();
		}
		else if (slide is ManagedSlide)
		{
			master = ((ManagedSlide)slide).MasterSlide();
		}
		else if (slide is MasterSlide)
		{
			master = (MasterSlide)slide;
		}
		TextParagraphProperties[] styles = new TextParagraphProperties[9];
		TextStyle baseStyle = slide.Parent.nha;
		if (master != null)
		{
			baseStyle = master.__n4b227777d4dd1fc61c6f884f();
		}
		if (settings == null)
		{
			for (int level = 0; level < styles.Length; level++)
			{
				styles[level] = new TextParagraphProperties(PresentationContext.nia);
			}
		}
		else
		{
			for (int level = 0; level < styles.Length; level++)
			{
				styles[level] = baseStyle.GetListLevelTextStyle(level);
				if (styles[level] != null)
				{
					styles[level] = styles[level].cln(PresentationContext.nia);
				}
				else
				{
					styles[level] = new TextParagraphProperties(PresentationContext.nia);
				}
			}
		}
		if (settings != null)
		{
			fontColor = settings.FillColor.abog(slide, (ColorFormat.ColorTransform)null);
			switch (settings.FontState)
			{
			case (ColorSchemeMode)0:
				localeFonts = null;
				break;
			case (ColorSchemeMode)1:
				localeFonts = settings.LocaleFonts;
				break;
			case (ColorSchemeMode)2:
				fontIndex = settings.FontIndex;
				if (fontIndex == FontCollectionIndex.Major)
				{
					localeFonts = GetSlide().Theme.FontScheme.MajorFont;
				}
				else
				{
					localeFonts = GetSlide().Theme.FontScheme.MinorFont;
				}
				break;
			}
			for (int level = 0; level < styles.Length; level++)
			{
				styles[level].DefaultTextRangeProperties.IsBold = settings.Bold;
				styles[level].DefaultTextRangeProperties.IsItalic = settings.Italic;
				if (fontColor != null)
				{
					styles[level].DefaultTextRangeProperties.Fill.FillType = FillFormatType.Solid;
					styles[level].DefaultTextRangeProperties.Fill.SolidColor.SchemeColor = SchemeColor.StyleColor;
				}
			}
		}
		if (Style != null)
		{
			for (int level = 0; level < styles.Length; level++)
			{
				styles[level] = Style.acnz(level, styles[level]);
			}
		}
		if (localeFonts == null)
		{
			localeFonts = GetSlide().Theme.FontScheme.MinorFont;
		}
		// An unset anchor falls back to the cell's own anchor.
		TextAnchorType anchor = (Anchor == TextAnchorType.None) ? cell.TextAnchorType : Anchor;
		LineLayout = new HyperlinkRenderer(styles, ((ITextFrameProperties)this).Paragraphs, width, height, ColumnCount, (float)ColumnSpacing, WrapText != TriState.False, anchor, Centered == TriState.True, slide, fontColor, localeFonts, fontIndex, 1f, 0f, startIndex);
	}

	/// <summary>
	/// LineLayout must already have been built by LayoutText or LayoutTable.
	/// </summary>
	internal void Render(ShapeRenderer3 renderer, SlideTransitionState state)
	{
		LineLayout.RenderHyperlinks(renderer, state);
	}

	/// <summary>
	/// Returns null when there are no paragraphs.
	/// </summary>
	public TextParagraph GetFirstParagraph()
	{
		if (ParagraphList.Count > 0)
		{
			return ParagraphList[0];
		}
		return null;
	}

	ParagraphCollection ITextFrameProperties.Paragraphs => ParagraphList;

	internal string GetText()
	{
		return ParagraphList.Text;
	}

	internal void SetText(string text)
	{
		((ITextFrameProperties)this).Paragraphs.Text = text;
	}

	/// <summary>
	/// Any negative, unset count reads as one column.
	/// </summary>
	internal int GetColumnCount()
	{
		if (ColumnCount >= 0)
		{
			return ColumnCount;
		}
		return 1;
	}

	/// <summary>
	/// No range check is made; any value is stored and marks the frame changed.
	/// </summary>
	internal void SetColumnCount(int count)
	{
		ColumnCount = count;
		RaiseChanged();
	}

	/// <summary>
	/// Returns NaN while the spacing is unset.
	/// </summary>
	internal float GetColumnSpacing()
	{
		return (float)ColumnSpacing;
	}

	internal void SetColumnSpacing(float spacing)
	{
		ColumnSpacing = spacing;
		RaiseChanged();
	}

	string ITextFrameProperties.Text
	{
		get
		{
			return GetText();
		}
		set
		{
			SetText(value);
		}
	}

	/// <summary>
	/// First run of the first paragraph, or null when there is none.
	/// </summary>
	TextRange ITextFrameProperties.TextRange
	{
		get
		{
			if (GetFirstParagraph() == null)
			{
				return null;
			}
			if (GetFirstParagraph().FirstTextRange == null)
			{
				return null;
			}
			return GetFirstParagraph().FirstTextRange;
		}
	}

	TextStyle ITextFrameProperties.TextStyle
	{
		get
		{
			return Style;
		}
	}

	/// <summary>
	/// Negative margins throw. NaN passes, because comparisons with NaN are false, and it sets the
	/// margin back to unset. The margin setters raise Changed, while the wrap, anchor, centering,
	/// vertical and autofit setters below do not.
	/// </summary>
	double ITextFrameProperties.MarginLeft
	{
		get
		{
			return LeftInset;
		}
		set
		{
			if (value < 0.0)
			{
				throw new AppException(AnimationEffectCollection.b(default(string), 1));
			}
			LeftInset = value;
			RaiseChanged();
		}
	}

	double ITextFrameProperties.MarginRight
	{
		get
		{
			return RightInset;
		}
		set
		{
			if (value < 0.0)
			{
				throw new AppException(AnimationEffectCollection.b(default(string), 0));
			}
			RightInset = value;
			RaiseChanged();
		}
	}

	double ITextFrameProperties.MarginTop
	{
		get
		{
			return TopInset;
		}
		set
		{
			if (value < 0.0)
			{
				throw new AppException(AnimationEffectCollection.b(default(string), 5));
			}
			TopInset = value;
			RaiseChanged();
		}
	}

	double ITextFrameProperties.MarginBottom
	{
		get
		{
			return BottomInset;
		}
		set
		{
			if (value < 0.0)
			{
				throw new AppException(AnimationEffectCollection.b(default(string), 7));
			}
			BottomInset = value;
			RaiseChanged();
		}
	}

	/// <summary>
	/// An unset wrap reads as true, matching the wrap != False test used in layout.
	/// </summary>
	bool ITextFrameProperties.WordWrap
	{
		get
		{
			return WrapText != TriState.False;
		}
		set
		{
			WrapText = value ? TriState.True : TriState.False;
		}
	}

	TextAnchorType ITextFrameProperties.AnchoringType
	{
		get
		{
			return Anchor;
		}
		set
		{
			Anchor = value;
		}
	}

	/// <summary>
	/// An unset value reads as false.
	/// </summary>
	bool ITextFrameProperties.IsCentered
	{
		get
		{
			return Centered == TriState.True;
		}
		set
		{
			Centered = value ? TriState.True : TriState.False;
		}
	}

	VerticalTextType ITextFrameProperties.VerticalTextType
	{
		get
		{
			return VerticalText;
		}
		set
		{
			VerticalText = value;
		}
	}

	internal void SetVerticalText(VerticalTextType type)
	{
		VerticalText = type;
	}

	/// <summary>
	/// Returns its own direction when one is stated. Otherwise it asks the frame of the first
	/// matching placeholder on the slide, recursing up the chain, and returns None when any link is
	/// missing.
	/// </summary>
	internal VerticalTextType ResolveVerticalText()
	{
		if (VerticalText != VerticalTextType.None)
		{
			return VerticalText;
		}
		ActiveSlide slide = Owner.Slide;
		Shape shape = Owner as Shape;
		if (slide == null || shape == null || shape.Placeholder == null)
		{
			return VerticalText;
		}
		Shape[] placeholders = slide.GetPlaceholders(shape.Placeholder);
		if (placeholders.Length <= 0)
		{
			return VerticalText;
		}
		LayoutHolder holder = placeholders[0] as LayoutHolder;
		if (holder == null || holder.__n4b227777d4dd1fc61c6f884f() == null)
		{
			return VerticalText;
		}
		return (holder.__n4b227777d4dd1fc61c6f884f() as TextFrame2).ResolveVerticalText();
	}

	TextAutofitType ITextFrameProperties.AutofitType
	{
		get
		{
			return AutofitMode;
		}
		set
		{
			AutofitMode = value;
		}
	}

	/// <summary>
	/// Bumps the counter before notifying, so handlers already see the new ComputeVersion.
	/// </summary>
	internal void RaiseChanged()
	{
		changeCount++;
		if (Changed != null)
		{
			Changed();
		}
	}

	/// <summary>
	/// Sums the change count, the owner shape's bkj (when the owner is a Shape) and the style
	/// version in uint arithmetic: 3, 2 and 10 give 15.
	/// </summary>
	internal uint ComputeVersion()
	{
		return changeCount + (uint)((Owner is Shape) ? ((int)((Shape)Owner).bkj) : 0) + (uint)StyleSource.ackq;
	}

	/// <summary>
	/// Walks the child nodes: each paragraph node becomes a new paragraph, loaded with its own
	/// parent path, and each group recurses one level deeper with its reference added. If the frame
	/// is still empty and the parent is a shape style element, it adds an empty paragraph with one
	/// empty run.
	/// </summary>
	internal void CollectParagraphs(PresentationXmlElement2 element, ArrayList parents, int depth)
	{
		foreach (XmlNode child in element.ChildNodes)
		{
			// Each child gets its own copy of the parent path, so references added for one sibling
			// do not reach the next.
			ArrayList path = new ArrayList((ICollection)parents);
			if (child is EffectKindRhoTwo)
			{
				EffectKindRhoTwo run = (EffectKindRhoTwo)child;
				int index = ((ITextFrameProperties)this).Paragraphs.Append(new TextParagraph());
				if (run.ihe() != null)
				{
					path.Add(run.ihe());
				}
				((ITextFrameProperties)this).Paragraphs[index].ackm(run, path, depth);
			}
			else if (child is RelationshipElement2)
			{
				RelationshipElement2 group = (RelationshipElement2)child;
				int childDepth = depth + 1;
				if (group.Reference() != null)
				{
					path.Add(group.Reference());
				}
				foreach (PresentationXmlElement2 item in group.GetChildElements(AnimationEffectCollection.b(default(string), 8), textNamespace))
				{
					CollectParagraphs(item, path, childDepth);
				}
			}
		}
		if (((ITextFrameProperties)this).Paragraphs.Count == 0 && (element.ParentNode as PresentationXmlElement2) is ShapeStyleElement2)
		{
			EffectKindRhoTwo run = (EffectKindRhoTwo)element.AppendChildElement(AnimationEffectCollection.b(default(string), 8), textNamespace);
			int index = ((ITextFrameProperties)this).Paragraphs.Append(new TextParagraph());
			((ITextFrameProperties)this).Paragraphs[index].ackm(run, parents, depth);
			int rangeIndex = ((ITextFrameProperties)this).Paragraphs[index].TextRanges.Append(new TextRange());
			((ITextFrameProperties)this).Paragraphs[index].TextRanges[rangeIndex].acss("", parents, (AnimationNode)null);
		}
	}

	/// <summary>
	/// Writes the overflow setting only when stated, maps Top, Center, Bottom and Justified to
	/// anchor sides 0 to 3 (other anchors write nothing), writes only non-NaN margins, and then
	/// writes each paragraph.
	/// </summary>
	internal void WriteBody(PartContext part, PresentationXmlElement2 element, EffectKindAlpha effect, AnimationNode node)
	{
		node.cwq();
		if (OverflowSetting != TriState.Null)
		{
			node.cwr();
			node.cwn().gad(OverflowSetting);
		}
		switch (((ITextFrameProperties)this).AnchoringType)
		{
		case TextAnchorType.Top:
			node.cwl().teb((AnchorSide)0);
			break;
		case TextAnchorType.Center:
			node.cwl().teb((AnchorSide)1);
			break;
		case TextAnchorType.Bottom:
			node.cwl().teb((AnchorSide)2);
			break;
		case TextAnchorType.Justified:
			node.cwl().teb((AnchorSide)3);
			break;
		}
		if (!double.IsNaN(((ITextFrameProperties)this).MarginLeft))
		{
			node.cwl().tee(((ITextFrameProperties)this).MarginLeft);
		}
		if (!double.IsNaN(((ITextFrameProperties)this).MarginRight))
		{
			node.cwl().tem(((ITextFrameProperties)this).MarginRight);
		}
		if (!double.IsNaN(((ITextFrameProperties)this).MarginTop))
		{
			node.cwl().tew(((ITextFrameProperties)this).MarginTop);
		}
		if (!double.IsNaN(((ITextFrameProperties)this).MarginBottom))
		{
			node.cwl().teh(((ITextFrameProperties)this).MarginBottom);
		}
		foreach (TextParagraph paragraph in ((ITextFrameProperties)this).Paragraphs)
		{
			paragraph.ackm(part, effect, element);
		}
	}

	/// <summary>
	/// Unlike CollectParagraphs, this adds group references to the shared parents list, so the
	/// additions build up across siblings and recursion levels.
	/// </summary>
	internal void CollectChildNodes(PresentationXmlElement2 element, ArrayList parents, int depth)
	{
		int childDepth = depth + 1;
		foreach (RelationshipElement2 group in element.GetChildElements(AnimationEffectCollection.b(default(string), 4), textNamespace))
		{
			if (group.Reference() != null)
			{
				parents.Add(group.Reference());
			}
			foreach (PresentationXmlElement2 item in group.GetChildElements(AnimationEffectCollection.b(default(string), 4), textNamespace))
			{
				CollectChildNodes(item, parents, childDepth);
				CollectRuns(item, parents, childDepth);
			}
		}
	}

	/// <summary>
	/// Appends one paragraph per matching child, and each run's reference is added to the same
	/// shared list.
	/// </summary>
	internal void CollectRuns(PresentationXmlElement2 element, ArrayList parents, int depth)
	{
		foreach (EffectKindRhoTwo run in element.GetChildElements(AnimationEffectCollection.b(default(string), 18), textNamespace))
		{
			int index = ((ITextFrameProperties)this).Paragraphs.Append(new TextParagraph());
			if (run.ihe() != null)
			{
				parents.Add(run.ihe());
			}
			((ITextFrameProperties)this).Paragraphs[index].ackm(run, parents, depth);
		}
	}

	/// <summary>
	/// Returns null when there is no owner.
	/// </summary>
	public ActiveSlide GetSlide()
	{
		if (Owner == null)
		{
			return null;
		}
		return Owner.Slide;
	}

	public Presentation GetPresentation()
	{
		if (Owner == null)
		{
			return null;
		}
		return Owner.Presentation;
	}

	/// <summary>
	/// Carries no arguments; handlers have to read the frame's state themselves.
	/// </summary>
	internal delegate void ChangedHandler();
}
