/*
 * Represents a presentation master slide that can be loaded from an XML package part or from a
 * legacy binary record entry, and is written back out as XML. Both constructors create the same
 * empty timing, extension lists, layout collection and three text styles before calling their
 * loader, so each loader fills existing objects in place. After an XML load, PptxAfterLoad turns
 * the layout list entries into LayoutSlide objects through the part's relationships and attaches
 * the theme. PresentationBeforeSave then rebuilds the root element from the in-memory state,
 * creating a new relationship for each layout. Helper methods scan the presentation's slides to
 * find those that use this master, and BuildShapes emits one page for each layout that is actually
 * used.
 */
using System.Collections;
using System.Xml;
using Spire.Presentation;
using Spire.Presentation.Collections;
using Spire.Presentation.Drawing;

internal partial class MasterSlide : ActiveSlide, IMasterSlide
{
	private static readonly string masterNamespace;
	private ColorMapHolder colorMap;
	private MasterLayouts layouts;
	private SlideTiming slideTiming;
	private TextStyle titleStyle;
	private TextStyle bodyStyle;
	private TextStyle otherStyle;
	private ExtensionList textStyleExtensions;
	private ExtensionList extensions;
	/// <summary>
	/// Read from the part on XML load and written back on save, and exposed through GetPreserved
	/// and SetPreserved.
	/// </summary>
	private bool preserved;
	/// <summary>
	/// Stays null after the XML constructor until PptxAfterLoad finds a theme relationship, so
	/// GetTheme falls back to the presentation-wide theme when it is null.
	/// </summary>
	private MasterTheme theme;
	/// <summary>
	/// A single-entry list that BuildShapes iterates, adding one formatted fragment per entry to
	/// the generated shape XML.
	/// </summary>
	private string[] templateItems;

	/// <summary>
	/// The styles and collections must exist before LoadFromXml runs, because it calls cqk and benl
	/// on these existing objects rather than replacing them.
	/// </summary>
	internal MasterSlide(SlideShapeConverter converter, PartKind part, LoadContext context)
		: base(converter, (PartElement)part, context)
	{
		slideTiming = new SlideTiming();
		textStyleExtensions = new ExtensionList();
		extensions = new ExtensionList();
		templateItems = new string[1]
		{
			TextLineFormatCollection.b("", 2)
		};
		layouts = new MasterLayouts(this);
		titleStyle = new TextStyle(this);
		bodyStyle = new TextStyle(this);
		otherStyle = new TextStyle(this);
		LoadFromXml(part);
	}

	/// <summary>
	/// Uses the converter-only base constructor and returns the legacy load record through loadInfo
	/// for the caller to finish processing.
	/// </summary>
	internal MasterSlide(SlideShapeConverter converter, LinkedEntry entry, SlideShapeConverter.LoadState state, out ActiveSlide.j loadInfo)
		: base(converter)
	{
		slideTiming = new SlideTiming();
		textStyleExtensions = new ExtensionList();
		extensions = new ExtensionList();
		templateItems = new string[1]
		{
			TextLineFormatCollection.b("", 17)
		};
		layouts = new MasterLayouts(this);
		titleStyle = new TextStyle(this);
		bodyStyle = new TextStyle(this);
		otherStyle = new TextStyle(this);
		LoadFromLegacy(entry, state, out loadInfo);
		// This must follow LoadFromLegacy, since colorMap is still null until that method creates
		// it.
		colorMap.gky = true;
	}

	internal override ColorMapHolder GetCommonSlideData()
	{
		return colorMap;
	}

	private void LoadFromXml(PartKind part)
	{
		string text = TextLineFormatCollection.b("", 3);
		// Registers the allowed relationship types built in the static constructor before any
		// relationship-driven content is read.
		SlideDocument.dan().axyh(allowedRelationshipTypes);
		colorMap = new ColorMapHolder((XmlElementNode)part);
		btv(part);
		bti = new SlideTimeline((XmlElementNode)part);
		Timeline.begl(bti);
		slideTiming.aqah((XmlElementNode)part);
		XmlElementNode textStyles = part.dck(TextLineFormatCollection.b("", 3), text);
		// When the text-styles element is absent, the three styles and textStyleExtensions keep
		// the empty state set up by the constructor.
		if (textStyles != null)
		{
			titleStyle.cqk(textStyles, TextLineFormatCollection.b("", 3), text);
			bodyStyle.cqk(textStyles, TextLineFormatCollection.b("", 3), text);
			otherStyle.cqk(textStyles, TextLineFormatCollection.b("", 3), text);
			textStyleExtensions.benl(textStyles);
		}
		extensions.benl((XmlElementNode)part);
		preserved = part.dck(TextLineFormatCollection.b("", 3), "", false);
	}

	private void LoadFromLegacy(LinkedEntry entry, SlideShapeConverter.LoadState state, out ActiveSlide.j loadInfo)
	{
		spr1483 slideAtom = entry.avsr();
		RecordReference reference = entry.avss();
		// A legacy master needs both the slide atom and the record reference; if either is
		// missing, loading stops with BadStructureException.
		if (slideAtom == null || reference == null)
		{
			throw new BadStructureException(TextLineFormatCollection.b("", 13));
		}
		NodeCollection nodes = reference.ayba().puc();
		ArrayList arrayList = ActiveSlide.j.bum(nodes);
		colorMap = new ColorMapHolder();
		theme = new MasterTheme(Presentation.ccb);
		theme.bvr(entry, colorMap);
		bti = new SlideTimeline();
		loadInfo = new ActiveSlide.j(this, state, slideAtom, reference, (uint)entry.die(), entry.avsw());
		loadInfo.buj = new Hashtable();
		// Entries that are not StyleTable are skipped. Title, Body and Other tables fill the
		// existing style fields, and any other kind gets a fresh TextStyle.
		for (int index = 0; index < entry.dki.Count; index++)
		{
			StyleTable table = entry.dki[index] as StyleTable;
			if (table == null)
			{
				continue;
			}
			TextStyle textStyle;
			switch ((CellKind)table.dil())
			{
			case CellKind.Title:
				titleStyle.cqk(table, state);
				textStyle = titleStyle;
				break;
			case CellKind.Body:
				bodyStyle.cqk(table, state);
				textStyle = bodyStyle;
				break;
			case CellKind.Other:
				otherStyle.cqk(table, state);
				textStyle = otherStyle;
				break;
			default:
				textStyle = new TextStyle(this);
				textStyle.cqk(table, state);
				break;
			}
			// The table's kind, cast to int, is the key, so a later table of the same kind
			// replaces the earlier hashtable entry.
			loadInfo.buj[(int)table.dil()] = textStyle;
		}
		btp(arrayList, arrayList, loadInfo);
	}

	internal LayoutSlide GetLayout(SlideLayoutType layoutType)
	{
		LayoutSlide layout = Presentation.ccb.akhf(this, layoutType);
		// If no layout of the requested type exists, the Blank layout is used instead.
		if (layout == null)
		{
			layout = Presentation.ccb.akhf(this, SlideLayoutType.Blank);
		}
		Presentation.ccb.akif().ahtf(layout);
		return layout;
	}

	internal override void PptxAfterLoad(LoadContext context)
	{
		XmlElementNode layoutList = SlideDocument.daq(PartKind.atlv, TextLineFormatCollection.b("", 11));
		layoutList = layoutList.dck(TextLineFormatCollection.b("", 11), TextLineFormatCollection.b("", 11));
		if (layoutList != null)
		{
			ChunkCollection parts = layoutList.dcj().daa;
			RelationshipSet relationships = layoutList.dcj().dan();
			string text = TextLineFormatCollection.b("", 11);
			// Only element children with the expected local name are processed; text, comments and
			// other elements are skipped.
			foreach (XmlNode node in layoutList)
			{
				XmlElementNode layoutEntry = node as XmlElementNode;
				if (layoutEntry == null || layoutEntry.LocalName != TextLineFormatCollection.b("", 11))
				{
					continue;
				}
				string relationshipId = layoutEntry.GetAttribute(TextLineFormatCollection.b("", 11), text);
				string target = relationships.axyk(relationshipId).bayg();
				// Entries whose relationship target equals this particular value are skipped and
				// never become layouts.
				if (target == TextLineFormatCollection.b("", 11))
				{
					continue;
				}
				PackagePart layoutPart = parts.dgt(relationships.axyk(relationshipId).bayg());
				LayoutSlide layout = (LayoutSlide)layoutPart.aerj;
				layout.SetSlideUniqueID((uint)layoutEntry.dcl(TextLineFormatCollection.b("", 11), "", 0L));
				// Keeps the presentation's ID counter at least as large as every loaded layout ID;
				// for example, a counter of 5 and a layout ID of 7 leave the counter at 7.
				if (Parent.SlideIdCounter < layout.SlideID)
				{
					Parent.SlideIdCounter = layout.SlideID;
				}
				layout.SlideListEntryExtList.benl(layoutEntry);
				layouts.ahtf(layout);
			}
			// The loaded layout relationships of this type are removed here;
			// PresentationBeforeSave creates a new relationship for each layout when saving.
			relationships.axyi(TextLineFormatCollection.b("", 11));
		}
		LineFormatEntry[] themeRelations = SlideDocument.dan().axyl(TextLineFormatCollection.b("", 11));
		// Only the first matching theme relationship is used.
		if (themeRelations.Length > 0)
		{
			PackagePart themePart = SlideDocument.daa.dgt(themeRelations[0].bayg());
			// A theme object already attached to the part is reused, so masters pointing at the
			// same theme part share one MasterTheme; otherwise one is created and cached on the
			// part.
			if (themePart.aerj != null)
			{
				theme = (MasterTheme)themePart.aerj;
			}
			else
			{
				theme = new MasterTheme(Parent, themePart.aerh);
				themePart.aerj = theme;
			}
		}
		// The base class's after-load step runs only once the layouts and theme are in place.
		base.PptxAfterLoad(context);
	}

	internal override void PresentationBeforeSave(SaveContext context)
	{
		btp(TextLineFormatCollection.b("", 1), true);
		Timeline.begm(bti);
		base.PresentationBeforeSave(context);
		XmlElementNode root = SlideDocument.daq(PartKind.atlv, TextLineFormatCollection.b("", 1));
		string text = TextLineFormatCollection.b("", 1);
		string text2 = TextLineFormatCollection.b("", 1);
		root.dcm();
		root.AppendChild((XmlNode)CommonSlideData);
		colorMap.glg(root);
		// Each layout in the layouts collection gets a list entry, a new relationship to its part,
		// its SlideID, and the new relationship's ID written as an attribute.
		XmlElementNode layoutList = root.dcl(TextLineFormatCollection.b("", 1), text);
		if (layoutList != null)
		{
			foreach (LayoutSlide layout in layouts)
			{
				XmlElementNode layoutEntry = layoutList.dcl(TextLineFormatCollection.b("", 1), text);
				layout.SlideListEntryExtList.benm(layoutEntry);
				LineFormatEntry relation = SlideDocument.dan().axyh(TextLineFormatCollection.b("", 1), layout.SlideDocument.dab.aerd);
				layoutEntry.dck(TextLineFormatCollection.b("", 1), "", (long)layout.SlideID, 0L);
				layoutEntry.SetAttribute(TextLineFormatCollection.b("", 1), text2, relation.bayi());
			}
		}
		SlideShowTransition.bba(root);
		bti.rpm(bty());
		bti.rpn(root);
		slideTiming.aqaj(root);
		XmlElementNode textStyles = root.dcl(TextLineFormatCollection.b("", 1), text);
		if (textStyles != null)
		{
			titleStyle.cql(textStyles, TextLineFormatCollection.b("", 1), text);
			bodyStyle.cql(textStyles, TextLineFormatCollection.b("", 1), text);
			otherStyle.cql(textStyles, TextLineFormatCollection.b("", 1), text);
		}
		extensions.benm(root);
		root.dcl(TextLineFormatCollection.b("", 1), "", preserved, false);
		// With no theme, the theme relationship type is removed from the part; otherwise the theme
		// is prepared and a relationship to its PartName is added.
		if (theme == null)
		{
			SlideDocument.dan().axyi(TextLineFormatCollection.b("", 1));
			return;
		}
		theme.bvq();
		SlideDocument.dan().axyh(TextLineFormatCollection.b("", 1), theme.PartName, TriState.Null);
	}

	public override Theme GetTheme()
	{
		// Falls back to the presentation-wide theme when this master has none of its own.
		if (theme == null)
		{
			return Presentation.ccb.akfn;
		}
		return theme;
	}

	TextStyle IMasterSlide.TitleStyle => titleStyle;

	TextStyle IMasterSlide.BodyStyle => bodyStyle;

	TextStyle IMasterSlide.OtherStyle => otherStyle;

	public MasterLayouts GetLayouts()
	{
		return layouts;
	}

	IMasterLayouts IMasterSlide.Layouts => layouts;

	internal bool GetPreserved()
	{
		return preserved;
	}

	internal void SetPreserved(bool value)
	{
		preserved = value;
	}

	public ISlide[] GetDependingSlides()
	{
		ArrayList arrayList = new ArrayList();
		int count = Presentation.ccb.akic().Count;
		for (int index = 0; index < count; index++)
		{
			if ((Presentation.ccb.akic()[index] as SlideContainer).akbz() == this)
			{
				arrayList.Add(Presentation.ccb.akic()[index]);
			}
		}
		if (arrayList.Count <= 0)
		{
			// When no slide matches, the shared SlideList.caf value is returned instead of a new
			// empty array.
			return SlideList.caf;
		}
		return (SlideContainer[])arrayList.ToArray(typeof(SlideContainer));
	}

	internal bool IsUsedBySlides()
	{
		int count = Presentation.ccb.akic().Count;
		for (int index = 0; index < count; index++)
		{
			if ((Presentation.ccb.akic()[index] as SlideContainer).akbz() == this)
			{
				return true;
			}
		}
		return false;
	}

	internal override SlideContent GetSlideDocument()
	{
		return btp(TextLineFormatCollection.b("", 10), true);
	}

	internal void ApplyLayoutSettings(Paragraph paragraph, BulletContext context)
	{
		// theme.bvf is set from the paragraph before btp runs, and btg is replaced only after btp
		// returns.
		theme.bvf = paragraph.aezx();
		btp(paragraph, context);
		btg = new spr4134(this);
	}

	internal void BuildShapes(BulletContext context)
	{
		// The name is derived from SlideID, so each master gets a distinct prefix for its page
		// names.
		Name = TextLineFormatCollection.b("", 17) + SlideID;
		foreach (LayoutSlide layout in GetLayouts())
		{
			bool isUsed = false;
			foreach (SlideContainer slide in Parent.akic())
			{
				if (slide.akbz() == this && slide.akby() == layout)
				{
					isUsed = true;
					break;
				}
			}
			// Layouts that no slide uses with this master are skipped, so pages are produced only
			// for layout and master pairs that slides actually use.
			if (!isUsed)
			{
				continue;
			}
			Paragraph page = context.asgk.awbr(Name + TextLineFormatCollection.b("", 17) + layout.Name);
			// context.asgg is incremented for each generated element ID, so IDs stay unique across
			// all masters processed with the same context.
			ItemRef backgroundItem = ((BulletListElement)context.asgk.awbo()).CreateTextElement(string.Format(TextLineFormatCollection.b("", 17), TextLineFormatCollection.b("", 17), context.asgg++));
			backgroundItem.anfn();
			page.aezx(backgroundItem);
			backgroundItem.anfg(spr11723.Background);
			backgroundItem.anfm().adlt(false);
			backgroundItem.anfm().__ne7f6c011776e8db7cd330b54(false);
			backgroundItem.anfm().adlj(false);
			backgroundItem.anfm().adlw(false);
			SlideBackground background = layout.SlideBackground;
			// When the layout has no background of its own and has a master, the master's
			// background fills the page instead.
			if (background.Type == BackgroundType.None && layout.GetMaster() != null)
			{
				background = layout.GetMaster().SlideBackground;
			}
			spr1318 fill = new spr1318(background.Fill);
			fill.fxf(backgroundItem.anfm().adli(), this, context, ColorFormat.axo.bfas);
			// Master shapes are emitted first, and only when the layout shows them, so the
			// layout's own shapes are added after them.
			if (layout.GetShowMasterShapes())
			{
				Shapes.cba(page, context, (BulletListElement)context.asgk.awbo());
			}
			layout.Shapes.cba(page, context, (BulletListElement)context.asgk.awbo());
			// Without the ResourceDecoder.ran flag, the page ends after the background and shapes
			// and gets no extra shape root.
			if (!ResourceDecoder.ran)
			{
				continue;
			}
			string text = TextLineFormatCollection.b("", 17);
			ShapeRootNode shapeRoot = (ShapeRootNode)page.dru(TextLineFormatCollection.b("", 17), text);
			shapeRoot.aioc(TextLineFormatCollection.b("", 17) + context.asgg++);
			shapeRoot.aioa().bbkx(200f);
			shapeRoot.aioa().bbkv(20f);
			shapeRoot.aioa().bbku(10f);
			shapeRoot.aioa().bbkw(20f);
			string text2 = string.Format(TextLineFormatCollection.b("", 17), TextLineFormatCollection.b("", 17), context.asgg++);
			string text5 = string.Format(TextLineFormatCollection.b("", 17), TextLineFormatCollection.b("", 17), context.asgg++);
			string text6 = string.Format(TextLineFormatCollection.b("", 17), TextLineFormatCollection.b("", 17), context.asgg++);
			ItemRef firstItem = ((BulletListElement)context.asgk.awbo()).CreateTextElement(text2);
			firstItem.anfg(spr11723.Title);
			ItemRef secondItem = ((BulletListElement)context.asgk.awbo()).CreateTextElement(text5);
			secondItem.anfg(spr11723.Body);
			ItemRef thirdItem = ((BulletListElement)context.asgk.awbo()).CreateTextElement(text6);
			thirdItem.anfg(spr11723.None);
			firstItem.InnerXml = TextLineFormatCollection.b("", 17);
			secondItem.InnerXml = TextLineFormatCollection.b("", 17);
			thirdItem.InnerXml = TextLineFormatCollection.b("", 17);
			shapeRoot.aioe().atwq(firstItem);
			string text3 = TextLineFormatCollection.b("", 17);
			// Each templateItems entry adds one fragment formatted with the third item's ID, the
			// entry and the second item's ID, and the surrounding strings are added before and
			// after the loop.
			foreach (string text7 in templateItems)
			{
				text3 += string.Format(TextLineFormatCollection.b("", 17), text6, text7, text5);
			}
			text3 += TextLineFormatCollection.b("", 17);
			shapeRoot.InnerXml = text3;
		}
	}

	public override void ApplyColorScheme(SlideColorScheme colorScheme)
	{
		// Scheme colours go into the theme's colour scheme and the mapping goes into this master's
		// color map.
		theme.ColorScheme.beul(colorScheme.ColorScheme);
		colorMap.gld(colorScheme.ColorMapping);
	}

	static MasterSlide()
	{
		masterNamespace = TextLineFormatCollection.b("", 15);
		// Lists the 13 relationship types that LoadFromXml registers on the part before reading
		// it.
		string[] relationshipTypes = new string[13]
		{
			TextLineFormatCollection.b("", 15),
			TextLineFormatCollection.b("", 15),
			TextLineFormatCollection.b("", 15),
			TextLineFormatCollection.b("", 15),
			TextLineFormatCollection.b("", 15),
			TextLineFormatCollection.b("", 15),
			TextLineFormatCollection.b("", 15),
			TextLineFormatCollection.b("", 15),
			TextLineFormatCollection.b("", 15),
			TextLineFormatCollection.b("", 15),
			TextLineFormatCollection.b("", 15),
			TextLineFormatCollection.b("", 15),
			TextLineFormatCollection.b("", 15)
		};
		allowedRelationshipTypes = RelationshipSet.axyh(relationshipTypes);
	}
}
