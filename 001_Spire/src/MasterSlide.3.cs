/*
 * Represents a master slide: it loads from either an XML part or a binary record tree, holds the
 * master's title, body and other text styles, its layout slides, color map and theme, and writes
 * them back to XML before saving. A part-built instance gets its layout list and theme only in
 * PptxAfterLoad, so that call must follow construction before the layouts or theme are read.
 * PresentationBeforeSave rebuilds the root element from these fields in a fixed order.
 * BuildSlideShapes emits one output group for each layout that some slide actually uses.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Drawing.Printing;
using System.Drawing.Imaging;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Xml;
using LanvoDex;

internal class MasterSlide : Spire.Presentation.ActiveSlide, Spire.Presentation.IMasterSlide
	{
		/// <summary>
		/// Both static fields are set once in the static constructor; excludedNames is the lookup
		/// built from thirteen names and is handed to ExcludedNames at the start of each part load.
		/// </summary>
		private static string partTag;
		private static Hashtable excludedNames;
		/// <summary>
		/// Created by whichever load path runs, returned by GetColorMap and overwritten in place by
		/// ApplyColorScheme.
		/// </summary>
		private ColorScheme2 colorMap;
		/// <summary>
		/// Filled in PptxAfterLoad in the order the layout entries appear, and written back in that
		/// same order by PresentationBeforeSave.
		/// </summary>
		private SlideList2 layoutSlides;
		private ShapeLockFlags shapeLocks;
		private Spire.Presentation.TextStyle titleStyle;
		private Spire.Presentation.TextStyle bodyStyle;
		private Spire.Presentation.TextStyle otherStyle;
		private Spire.Presentation.Drawing.ExtensionList stylesExtensionList;
		private Spire.Presentation.Drawing.ExtensionList masterExtensionList;
		private bool showMasterShapes;
		private Spire.Presentation.MasterTheme theme;
		/// <summary>
		/// Holds one empty line by default; BuildSlideShapes turns each entry into one formatted
		/// text fragment of the watermark.
		/// </summary>
		private string[] watermarkLines;

		/// <summary>
		/// The fields are created before LoadFromPart because that method calls into shapeLocks,
		/// the three styles and both extension lists.
		/// </summary>
		internal MasterSlide(PresentationContext context, PartKind part, SlideRegistry registry) : base(context, (XmlElementBase)part, registry)
		{
			shapeLocks = new ShapeLockFlags();
			stylesExtensionList = new Spire.Presentation.Drawing.ExtensionList();
			masterExtensionList = new Spire.Presentation.Drawing.ExtensionList();
			watermarkLines = new string[]{""};
			layoutSlides = new SlideList2(this);
			titleStyle = new Spire.Presentation.TextStyle(this);
			bodyStyle = new Spire.Presentation.TextStyle(this);
			otherStyle = new Spire.Presentation.TextStyle(this);
			LoadFromPart(part);
		}

		/// <summary>
		/// HasClrMap is set only after LoadFromRecord, because that method is what creates
		/// colorMap.
		/// </summary>
		internal MasterSlide(PresentationContext context, ShapeGroup2 record, PresentationContext.ContextSettings settings, out Spire.Presentation.ActiveSlide.ge loadState) : base(context)
		{
			shapeLocks = new ShapeLockFlags();
			stylesExtensionList = new Spire.Presentation.Drawing.ExtensionList();
			masterExtensionList = new Spire.Presentation.Drawing.ExtensionList();
			watermarkLines = new string[]{""};
			layoutSlides = new SlideList2(this);
			titleStyle = new Spire.Presentation.TextStyle(this);
			bodyStyle = new Spire.Presentation.TextStyle(this);
			otherStyle = new Spire.Presentation.TextStyle(this);
			LoadFromRecord(record, settings, out loadState);
			colorMap.HasClrMap = true;
		}

		internal override ColorScheme2 GetColorMap()
		{
			return colorMap;
		}

		/// <summary>
		/// The color map and timing are built from the part, and the timing is passed to
		/// Timeline.sl. The styles element is optional: when bbg returns null, the three styles
		/// keep the defaults made in the constructor.
		/// </summary>
		private void LoadFromPart(PartKind part)
		{
			string ns = "";
			ElementNode styles;
			SlideDocument.ho().ExcludedNames(excludedNames);
			colorMap = new ColorScheme2(part);
			dzk(part);
			dyy = new SlideTiming2(part);
			Timeline.sl(dyy);
			shapeLocks.LoadFrom(part);
			styles = part.bbg("", ns);
			if (styles != null)
			{
				titleStyle.acnz(styles, "", ns);
				bodyStyle.acnz(styles, "", ns);
				otherStyle.acnz(styles, "", ns);
				stylesExtensionList.abtv(styles);
			}
			masterExtensionList.abtv(part);
			showMasterShapes = part.__nd4735e3a265e16eee03f5971("", "", false);
		}

		/// <summary>
		/// Throws ProcessingException when either the slide or the document record is missing,
		/// before any field is assigned, so the constructor fails with no color map.
		/// </summary>
		private void LoadFromRecord(ShapeGroup2 record, PresentationContext.ContextSettings settings, out Spire.Presentation.ActiveSlide.ge loadState)
		{
			ShapeRecord slideRecord = record.Slide();
			EffectTiming2 documentRecord = record.Document();

			if (slideRecord == null || documentRecord == null)
			{
				throw new ProcessingException("");
			}

			SerializedArrayList payload = documentRecord.Payload().dbz();
			System.Collections.ArrayList shapes = Spire.Presentation.ActiveSlide.ge.abyd(payload);
			colorMap = new ColorScheme2();
			theme = new Spire.Presentation.MasterTheme(Presentation.abxm);
			theme.acce(record, colorMap);
			dyy = new SlideTiming2();
			loadState = new Spire.Presentation.ActiveSlide.ge(this, settings, slideRecord, documentRecord, (uint)record.Level, record.Container());
			loadState.abya = new Hashtable();
			// Entries that are not ChildRecord are skipped. The title, body and other kinds load
			// into the shared style fields, and every other kind, including bew and ber, gets a
			// fresh TextStyle.
			for (int i = 0; i < record.bfk.Count; i++)
			{
				ChildRecord child = record.bfk[i] as ChildRecord;
				if (child == null)
				{
					continue;
				}
				Spire.Presentation.TextStyle style = null;
				ItemKind3 kind = (ItemKind3)child.Suffix;
				switch (kind)
				{
					case ItemKind3.bet:
						titleStyle.acny(child, settings);
						style = titleStyle;
						break;
					case ItemKind3.bew:
					case ItemKind3.ber:
					default:
						style = new Spire.Presentation.TextStyle(this);
						style.acny(child, settings);
						break;
					case ItemKind3.ben:
						bodyStyle.acny(child, settings);
						style = bodyStyle;
						break;
					case ItemKind3.bep:
						otherStyle.acny(child, settings);
						style = otherStyle;
						break;
				}
				// Each child's style is stored under its integer Suffix. Hashtable indexer
				// assignment replaces an existing key, so a repeated suffix keeps only the last
				// style.
				loadState.abya[(int)child.Suffix] = style;
			}
			this.dze(shapes, shapes, loadState);
		}

		/// <summary>
		/// Falls back to the Blank layout when the master has none of the requested type. The
		/// result, whether found or fallback, is passed to njp().wln and returned. If Blank is also
		/// missing, null is passed on.
		/// </summary>
		internal ManagedSlide GetLayoutSlide(Spire.Presentation.SlideLayoutType layoutType)
		{
			ManagedSlide layout = Presentation.abxm.nit(this, layoutType);
			if (layout == null)
			{
				layout = Presentation.abxm.nit(this, Spire.Presentation.SlideLayoutType.Blank);
			}
			Presentation.abxm.njp().wln(layout);
			return layout;
		}

		/// <summary>
		/// Each matching child element carries a relationship id. That id resolves through the
		/// entries to a target part, and the part's Tag must already hold the loaded ManagedSlide.
		/// An empty target is skipped.
		/// </summary>
		internal override void PptxAfterLoad(SlideRegistry registry)
		{
			ElementNode root = SlideDocument.hp(PartKind.hxb, "");
			root = root.bbg("", "");
			if (root != null)
			{
				PresentationPackage package = root.bbf().hb;
				XmlEntryCollection entries = root.bbf().ho();
				string ns = "";

				foreach (System.Xml.XmlNode node in root)
				{
					ElementNode element = node as ElementNode;
					if (element == null)
					{
						continue;
					}
					if (element.LocalName != "")
					{
						continue;
					}
					string id = element.GetAttribute("", ns);
					string target = entries.kjl(id).hwv();
					if (target == "")
					{
						continue;
					}
					CachedResource resource = package.FindPart(entries.kjl(id).hwv());
					ManagedSlide layout = (ManagedSlide)resource.Tag;
					layout.SetSlideUniqueID((uint)element.bbg("", "", 0L));
					// Keeps Parent.nhl at the largest layout id seen; for example, with nhl at 5
					// and layouts with ids 7 and 6, nhl ends at 7.
					if (Parent.nhl < layout.SlideID)
					{
						Parent.nhl = layout.SlideID;
					}
					layout.SlideListEntryExtList.abtv(element);

					layoutSlides.wln(layout);
				}
				// The consumed relationship entries are removed here; PresentationBeforeSave
				// re-creates one for each layout through GetEntry.
				entries.RemoveAllNamed("");
			}

			AnimationItem[] items = SlideDocument.ho().FindAll("");
			if (items.Length > 0)
			{
				// Only the first matching entry is used. A theme cached in the part's Tag is
				// reused, so masters that point at the same theme part share one MasterTheme
				// object.
				CachedResource themePart = SlideDocument.hb.FindPart(items[0].hwv());
				if (themePart.Tag != null)
				{
					theme = (Spire.Presentation.MasterTheme)themePart.Tag;
				}
				else
				{
					theme = new Spire.Presentation.MasterTheme(Parent, themePart.Info);
					themePart.Tag = theme;
				}
			}
			base.PptxAfterLoad(registry);
		}

		/// <summary>
		/// dze and Timeline.sk run before the base save. The root then receives, in order: common
		/// slide data, color map, layout list, transition, timing, shape locks, text styles,
		/// extension list and the show flag.
		/// </summary>
		internal override void PresentationBeforeSave(PropertyBag properties)
		{
			this.dze("", true);
			Timeline.sk(dyy);
			base.PresentationBeforeSave(properties);
			ElementNode root = SlideDocument.hp(PartKind.hxb, "");
			string ns = "";
			string relationNs = "";
			ElementNode container;

			root.bbh();
			root.AppendChild(CommonSlideData);
			colorMap.LoadExtensionList(root);
			container = root.__n7902699be42c8a8e46fbbb45("", ns);
			if (container != null)
			{
				foreach (ManagedSlide layout in layoutSlides)
				{
					ElementNode entry = container.__n7902699be42c8a8e46fbbb45("", ns);
					layout.SlideListEntryExtList.abtu(entry);
					AnimationItem relation = SlideDocument.ho().GetEntry("", layout.SlideDocument.hc.Source);
					// Each layout entry records the layout's SlideID and the id of the
					// relationship that GetEntry returns for the layout's source part.
					entry.bbg("", "", (long)layout.SlideID, 0L);
					entry.SetAttribute("", relationNs, relation.hwy());
				}
			}
			SlideShowTransition.nh(root);
			dyy.IndexShapes(dzn());
			dyy.SaveTo(root);
			shapeLocks.WriteAttributes(root);
			container = root.__n7902699be42c8a8e46fbbb45("", ns);
			if (container != null)
			{
				titleStyle.acny(container, "", ns);
				bodyStyle.acny(container, "", ns);
				otherStyle.acny(container, "", ns);
			}
			masterExtensionList.abtu(root);
			root.bbg("", "", showMasterShapes, false);
			// With no theme, the theme relationship entries are removed and the method returns
			// before any theme data is written.
			if (theme == null)
			{
				SlideDocument.ho().RemoveAllNamed("");
				return;
			}
			theme.accd();
			SlideDocument.ho().LocateEntry("", theme.PartName, Spire.Presentation.TriState.Null);
		}

		[System.Runtime.CompilerServices.SpecialName]
		public override Spire.Presentation.Theme GetTheme()
		{
			// Falls back to the presentation-level nhe theme when this master has none of its own.
			return theme == null ? Presentation.abxm.nhe : theme;
		}

		Spire.Presentation.TextStyle Spire.Presentation.IMasterSlide.TitleStyle
		{
			get
			{
				return titleStyle;
			}
		}

		Spire.Presentation.TextStyle Spire.Presentation.IMasterSlide.BodyStyle
		{
			get
			{
				return bodyStyle;
			}
		}

		Spire.Presentation.TextStyle Spire.Presentation.IMasterSlide.OtherStyle
		{
			get
			{
				return otherStyle;
			}
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal SlideList2 GetSlideList()
		{
			return layoutSlides;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal bool GetShowMasterShapes()
		{
			return showMasterShapes;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal void SetShowMasterShapes(bool value)
		{
			showMasterShapes = false;
		}

		/// <summary>
		/// Scans every slide in njm() and keeps the ones whose layout master is this instance. Each
		/// entry is cast with as LoadedSlide and used at once, so every entry is expected to be a
		/// LoadedSlide. With no match it returns SlideList.aik instead of a new array.
		/// </summary>
		public Spire.Presentation.ISlide[] GetDependingSlides()
		{
			ArrayList slides = new ArrayList();
			int count = Presentation.abxm.njm().Count;
			for (int i = 0; i < count; i++)
			{
				if ((Presentation.abxm.njm()[i] as LoadedSlide).GetLayoutMaster() == this)
				{
					slides.Add(Presentation.abxm.njm()[i]);
				}
			}
			if (slides.Count > 0)
			{
				return (LoadedSlide[])slides.ToArray(typeof(LoadedSlide));
			}
			else
			{
				return Spire.Presentation.SlideList.aik;
			}
		}

		/// <summary>
		/// Returns true as soon as one slide in njm() reports this instance as its layout master,
		/// and false only after scanning them all.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		internal bool IsUnused()
		{
			int count = Presentation.abxm.njm().Count;
			for (int i = 0; i < count; i++)
			{
				if ((Presentation.abxm.njm()[i] as LoadedSlide).GetLayoutMaster() == this)
				{
					return true;
				}
			}
			return false;
		}

		internal override RegistryPart GetSlideDocument()
		{
			return this.dze("", true);
		}

		/// <summary>
		/// Requires theme to be set. dyw is rebuilt after dze so that the placeholder index
		/// reflects the applied element.
		/// </summary>
		internal void ApplyBackgroundSettings(NamespacedAttributeElement element, PartContext context)
		{
			theme.shk = element.Caption();
			this.dze((PresentationXmlElement2)element, context);
			dyw = new SlidePlaceholderIndex((Spire.Presentation.ActiveSlide)this);
		}

		/// <summary>
		/// Name is first set from SlideID. A layout gets a group only if at least one slide has
		/// both this master and that layout. Each generated name takes the next value of
		/// context.zxf, which keeps names unique across layouts and calls.
		/// </summary>
		internal void BuildSlideShapes(PartContext context)
		{
			Name = "" + SlideID;
			foreach (ManagedSlide layout in GetSlideList())
			{
				bool used = false;
				foreach (LoadedSlide slide in Parent.njm())
				{
					if (slide.GetLayoutMaster() == this && slide.GetCurrentLayout() == layout)
					{
						used = true;
						break;
					}
				}
				if (!used)
				{
					continue;
				}
				NamespacedAttributeElement group = context.zxj.zvr(Name + "" + layout.Name);
				AnimationNode backgroundNode = (context.zxj.zvv() as EffectKindAlpha).lyx(string.Format("", "", context.zxf++));
				backgroundNode.cwp();
				group.ThemeReference(backgroundNode);
				backgroundNode.cwi(TextDirection.fnr);
				backgroundNode.cwo().otz(false);
				backgroundNode.cwo().ouf(false);
				backgroundNode.cwo().oun(false);
				backgroundNode.cwo().oub(false);
				Spire.Presentation.SlideBackground background = layout.SlideBackground;
				// A layout whose background type is None uses its master's background, when it has
				// a master.
				if (background.Type == Spire.Presentation.Drawing.BackgroundType.None && layout.MasterSlide() != null)
				{
					background = layout.MasterSlide().SlideBackground;
				}
				FillApplier applier = new FillApplier(background.Fill);
				applier.otk(backgroundNode.cwo().otz(), this, context, Spire.Presentation.Drawing.ColorFormat.ColorTransform.abou);
				// When the layout follows the master, the master's shapes are emitted first, so
				// the layout's own shapes come after them in the group.
				if (layout.IsFollowingMaster())
				{
					Shapes.ajh(group, context, (EffectKindAlpha)context.zxj.zvv());
				}
				layout.Shapes.ajh(group, context, (EffectKindAlpha)context.zxj.zvv());
				// The watermark shape and its three named nodes are added only when
				// LicenseHelper.IsEvaluation is true.
				if (!LicenseHelper.IsEvaluation)
				{
					continue;
				}
				string prefix = "";
				ShapeStyleElement2 watermark = (ShapeStyleElement2)group.AppendChildElement("", prefix);
				watermark.Title("" + (context.zxf++));
				watermark.Fill().cxt(200);
				watermark.Fill().cxu(20);
				watermark.Fill().cxr(10);
				watermark.Fill().cxs(20);
				string outlineName = string.Format("", "", context.zxf++);
				string lineName = string.Format("", "", context.zxf++);
				string textName = string.Format("", "", context.zxf++);
				AnimationNode outlineNode = (context.zxj.zvv() as EffectKindAlpha).lyx(outlineName);
				outlineNode.cwi(TextDirection.fnt);
				AnimationNode lineNode = (context.zxj.zvv() as EffectKindAlpha).lyx(lineName);
				lineNode.cwi(TextDirection.fno);
				AnimationNode textNode = (context.zxj.zvv() as EffectKindAlpha).lyx(textName);
				textNode.cwi(TextDirection.fnm);
				outlineNode.InnerXml = "";
				lineNode.InnerXml = "";
				textNode.InnerXml = "";
				watermark.Outline().iix(outlineNode);
				string content = "";
				// Each line yields one fragment formatted with the text and line node names. With
				// the default single empty line, exactly one fragment is produced.
				foreach (string line in watermarkLines)
				{
					content += string.Format("", textName, line, lineName);
				}
				content += "";
				watermark.InnerXml = content;
			}
		}

		/// <summary>
		/// Replaces both the theme's color scheme and this master's color map, and requires theme
		/// to be non-null.
		/// </summary>
		public override void ApplyColorScheme(Spire.Presentation.SlideColorScheme scheme)
		{
			theme.ColorScheme.abiu(scheme.ColorScheme);
			colorMap.CopyFrom(scheme.ColorMapping);
		}

		/// <summary>
		/// Runs once before first use, so excludedNames is ready before any LoadFromPart call.
		/// </summary>
		static MasterSlide()
		{
			partTag = "";
			string[] names = new string[]{"", "", "", "", "", "", "", "", "", "", "", "", ""};
			excludedNames = XmlEntryCollection.BuildLookup(names);
		}
	}
