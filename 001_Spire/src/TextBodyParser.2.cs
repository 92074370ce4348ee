/*
 * Builds and caches the per-level paragraph properties of a text body, exposes its paragraphs,
 * text, margins, wrapping, anchoring and vertical mode through ITextFrameProperties, and fills its
 * paragraph list from document nodes. GetParagraphProperties rebuilds its nine-entry array only
 * when nothing is cached or paragraphDefaults.cfq differs from the value kept in atny.
 * Layout-affecting setters call NotifyChanged, which bumps changeCount and fires the atoa
 * callback, and GetChangeToken sums that count with the owning shape's bpt and cfq. AppendNodes
 * walks child nodes recursively, adding one paragraph per TextNode.
 */
using System.Xml;
using System.Collections;
using Spire.Presentation;
using Spire.Presentation.Collections;
using Spire.Presentation.Drawing;
using static Spire.Presentation.Drawing.ColorFormat;

internal sealed partial class TextBodyParser : PptObject, IActiveSlide, ITextFrameProperties
{
	internal TextParagraphProperties[] GetParagraphProperties()
	{
		// Rebuild when nothing is built yet or cfq has moved since the last build; atny holds the
		// cfq value seen at that build.
		if (this.paragraphProperties == null || paragraphDefaults.cfq != this.atny)
		{
			ActiveSlide slide = null;
			MasterSlide master = null;
			Cell cell = null;

			if (this.ActiveSlide is Cell)
			{
				slide = __n4b227777d4dd1fc61c6f884f();

				master = null;

				cell = (Cell)(this.ActiveSlide);

				// A SlideContainer gives its master through akbz, a layout through GetMaster, and
				// a master is used directly; any other slide type leaves master null, so
				// BuildParagraphProperties falls back to slide.Parent.akfj.
				if (slide is SlideContainer)
				{
					master = ((SlideContainer)slide).akbz();
				}
				else if (slide is LayoutSlide)
				{
					master = ((LayoutSlide)slide).GetMaster();
				}
				else if (slide is MasterSlide)
				{
					master = (MasterSlide)slide;
				}

				this.paragraphProperties = this.BuildParagraphProperties(slide, master, cell.TextStyleCache, out ColorSetting);
			}
			else
			{
				this.paragraphProperties = this.atoj(out ColorSetting);
			}

			// atny is updated only after a build returns, so an exception while building leaves
			// the cache stale and the next call tries again.
			this.atny = this.paragraphDefaults.cfq;
		}

		return this.paragraphProperties;
	}

	internal TextShapeInfo GetShapeInfo()
	{
		return this.atms;
	}

	internal bool IsTextShapeDefined()
	{
		TextShapeInfo debugind = this.atms;
		bool isTimestamp = false;

		if (debugind != null)
		{
			// True only when atms exists and arys() is none of UnDefined, Custom or None.
			if (debugind.arys() != TextShapeType.UnDefined && debugind.arys() != TextShapeType.Custom)
			{
				isTimestamp = debugind.arys() != TextShapeType.None;
			}
		}

		return isTimestamp;
	}

	/// <summary>
	/// Builds the nine levels in three layers, each overwriting the last: base values from the
	/// master's style or the presentation default, then bold, italic and an optional style color
	/// from fontSettings, then this body's own atns style merged in through cql.
	/// </summary>
	private TextParagraphProperties[] BuildParagraphProperties
	(
		ActiveSlide			slide,
		MasterSlide			master,
		FontSettings		fontSettings,
		out axo				colorSetting
	)
	{
		int				i = 0, j = 0, l = 0, ml = 0;
		TextParagraphProperties[]	tblen = new TextParagraphProperties[9];

		colorSetting = null;
		TextStyle defaultStyle = slide.Parent.akfj;

		if (master != null)
		{
			defaultStyle = master.__n19581e27de7ced00ff1ce50b();
		}

		if (fontSettings != null)
		{
			// Each level is cloned through cln against DefaultParagraphProperties; a level the
			// style lacks gets a fresh copy of those defaults. When fontSettings is null the style
			// is not read at all and every level starts from the defaults.
			for (ml = 0; ml < tblen.Length; ml++)
			{
				tblen[ml] = defaultStyle.GetListLevelTextStyle(ml);

				if (tblen[ml] == null)
				{
					tblen[ml] = new TextParagraphProperties(SlideShapeConverter.DefaultParagraphProperties);
					continue;
				}

				tblen[ml] = tblen[ml].cln(SlideShapeConverter.DefaultParagraphProperties);
			}
		}
		else
		{
			for (i = 0; i < tblen.Length; i++)
			{
				tblen[i] = new TextParagraphProperties(SlideShapeConverter.DefaultParagraphProperties);
			}
		}

		if (fontSettings != null)
		{
			// When this returns null the run fill keeps whatever the base layer set; otherwise
			// every level gets a solid fill using StyleColor.
			colorSetting = fontSettings.pnz.bfad(slide, null);

			for (l = 0; l < tblen.Length; l++)
			{
				tblen[l].DefaultTextRangeProperties.IsBold = fontSettings.pnt;
				tblen[l].DefaultTextRangeProperties.IsItalic = fontSettings.pnu;

				if (colorSetting != null)
				{
					tblen[l].DefaultTextRangeProperties.Fill.FillType = FillFormatType.Solid;
					tblen[l].DefaultTextRangeProperties.Fill.SolidColor.SchemeColor = SchemeColor.StyleColor;
				}
			}
		}

		if (this.atns != null)
		{
			for (j = 0; j < tblen.Length; j++)
			{
				// cql receives the level index and the current entry and its result replaces that
				// entry, so level 0 maps to index 0.
				tblen[j] = this.atns.cql(j, tblen[j]);
			}
		}

		return tblen;
	}

	internal void Render
	(
		Graphics2		graphics,
		PaintOptions2	options
	)
	{
		this.atnr.LayoutRuns(graphics, options);
	}

	public TextParagraph GetFirstParagraph()
	{
		// Returns null on an empty collection rather than throwing.
		if (this.atnt.Count > 0)
		{
			return this.atnt[0];
		}

		return null;
	}

	ParagraphCollection ITextFrameProperties.Paragraphs
	{
		get
		{
			return this.atnt;
		}
	}

	internal string GetText()
	{
		return this.atnt.Text;
	}

	internal void SetText(string value)
	{
		((ITextFrameProperties)this).Paragraphs.Text = value;
	}

	internal int GetIndentLevel()
	{
		// A negative stored level reads as 1, e.g. -1 gives 1; SetIndentLevel stores its value
		// unchanged, so a negative value stays stored.
		if (this.atni < 0)
		{
			return 1;
		}

		return this.atni;
	}

	internal void SetIndentLevel(int value)
	{
		this.atni = value;
		this.NotifyChanged();
	}

	internal float GetSpacing()
	{
		return (float)(this.BaseLevel);
	}

	internal void SetSpacing(float value)
	{
		this.BaseLevel = value;
		this.NotifyChanged();
	}

	string ITextFrameProperties.Text
	{
		get
		{
			return this.GetText();
		}

		set
		{
			this.SetText(value);
		}
	}

	public TriState GetCentered()
	{
		return this.atnn;
	}

	/// <summary>
	/// Unlike SetFlagState this setter does not call NotifyChanged, so GetChangeToken stays the
	/// same after it.
	/// </summary>
	public void SetCentered(TriState value)
	{
		this.atnn = value;
	}

	internal TriState GetFlagState()
	{
		return this.FlagState;
	}

	internal void SetFlagState(TriState value)
	{
		this.FlagState = value;
		this.NotifyChanged();
	}

	TextRange ITextFrameProperties.TextRange
	{
		get
		{
			if (this.GetFirstParagraph() == null)
			{
				return null;
			}

			if (this.GetFirstParagraph().FirstTextRange == null)
			{
				return null;
			}

			return this.GetFirstParagraph().FirstTextRange;
		}
	}

	TextStyle ITextFrameProperties.TextStyle
	{
		get
		{
			return this.atns;
		}
	}

	double ITextFrameProperties.MarginLeft
	{
		get
		{
			return this.atne;
		}

		set
		{
			// Negative margins throw AppException; zero is accepted, and any accepted value raises
			// NotifyChanged.
			if(value<0)
				throw new AppException(TextLineFormatCollection.b("龰", 15));
			this.atne = value;
			this.NotifyChanged();
		}
	}

	double ITextFrameProperties.MarginRight
	{
		get
		{
			return this.atnf;
		}

		set
		{
			if(value<0)
				throw new AppException(TextLineFormatCollection.b("龼", 12));
			this.atnf = value;
			this.NotifyChanged();
		}
	}

	double ITextFrameProperties.MarginTop
	{
		get
		{
			return this.atng;
		}

		set
		{
			if(value<0)
				throw new AppException(TextLineFormatCollection.b("龳", 3));
			this.atng = value;
			this.NotifyChanged();
		}
	}

	double ITextFrameProperties.MarginBottom
	{
		get
		{
			return this.BottomMarginValue;
		}

		set
		{
			if(value<0)
				throw new AppException(TextLineFormatCollection.b("龳龴", 4));
			this.BottomMarginValue = value;
			this.NotifyChanged();
		}
	}

	bool ITextFrameProperties.WordWrap
	{
		get
		{
			// Any state other than False reads as wrapping on, so an unset state reports true.
			return this.atnd != TriState.False;
		}

		set
		{
			this.atnd = (value ? (TriState.True) : (TriState.False));
		}
	}

	TextAnchorType ITextFrameProperties.AnchoringType
	{
		get
		{
			return this.Anchor;
		}

		set
		{
			this.Anchor = value;
		}
	}

	bool ITextFrameProperties.IsCentered
	{
		get
		{
			// Only an explicit True reads as centered.
			return this.atnn == TriState.True;
		}

		set
		{
			this.atnn = (value ? (TriState.True) : (TriState.False));
		}
	}

	VerticalTextType ITextFrameProperties.VerticalTextType
	{
		get
		{
			return this.atnc;
		}

		set
		{
			this.atnc = value;
		}
	}

	internal void SetVerticalMode(VerticalTextType value)
	{
		this.atnc = value;
	}

	internal VerticalTextType ResolveVerticalMode()
	{
		ActiveSlide slide;
		Shape curShape;
		Shape[] layoutShapes;
		TextShape2 layoutShape;

		// A None mode is taken from the first matching placeholder on ActiveSlide.Slide, and that
		// body may in turn resolve through its own placeholder; with no match, None is returned.
		if (this.atnc == VerticalTextType.None)
		{
			slide = this.ActiveSlide.Slide;

			curShape = this.ActiveSlide as Shape;

			if (slide != null && curShape != null && curShape.Placeholder != null)
			{
				layoutShapes = slide.GetPlaceholders(curShape.Placeholder);

				if (layoutShapes.Length > 0)
				{
					if ((layoutShape = layoutShapes[0] as TextShape2) != null)
					{
						if (layoutShape.__ne7f6c011776e8db7cd330b54() != null)
						{
							return (layoutShape.__ne7f6c011776e8db7cd330b54() as TextBodyParser).ResolveVerticalMode();
						}
					}
				}
			}
		}

		return this.atnc;
	}

	TextAutofitType ITextFrameProperties.AutofitType
	{
		set
		{
			this.atmt = value;
		}

		get
		{
			return this.atmt;
		}
	}

	internal void NotifyChanged()
	{
		// Each change increments changeCount before the callback runs, so the callback already
		// sees a new token.
		changeCount++;

		if (this.atoa != null)
		{
			this.atoa.Invoke();
		}
	}

	internal uint GetChangeToken()
	{
		// Example: changeCount 3, shape bpt 5, cfq 2 give 10; an owner that is not a Shape adds 0.
		return changeCount + (uint)((this.ActiveSlide != null && this.ActiveSlide is Shape) ? (uint)((Shape)this.ActiveSlide).bpt : (uint)0) + (uint)paragraphDefaults.cfq;
	}

	internal void AppendNodes
	(
		DocumentNode	parentNode,
		ArrayList		items,
		int				level
	)
	{
		DocumentNode[]	childNodes;

		foreach (XmlNode aNode in parentNode.ChildNodes)
		{
			// Each child gets its own copy of items, so values added for one sibling never reach
			// the next.
			ArrayList nextList = new ArrayList(items);

			if (aNode is TextNode)
			{
				TextNode bullet = (TextNode)aNode;

				int index = ((ITextFrameProperties)this).Paragraphs.Append(new TextParagraph());

				// The TextNode's tqz value, when present, joins the list handed to cfl for this
				// paragraph only.
				if (bullet.tqz() != null)
				{
					nextList.Add(bullet.tqz());
				}

				((ITextFrameProperties)this).Paragraphs[index].cfl(bullet, nextList, level);

				continue;
			}
			else if (aNode is ItemReference)
			{
				ItemReference	innerP = (ItemReference)aNode;
				// Children found under an ItemReference are appended one level deeper, with its
				// Item added to their list.
				int				inc =  level + 1;

				if (innerP.Item() != null)
				{
					nextList.Add(innerP.Item());
				}

				childNodes = innerP.drs(TextLineFormatCollection.b("龳龳", 2), atob);

				DocumentNode		innerNode;

				for (int i = 0; i < childNodes.Length; i++)
				{
					innerNode	= childNodes[i];

					this.AppendNodes(innerNode, nextList, inc);
				}

				continue;
			}
		}

		// The fallback runs only when the whole collection is still empty, including content from
		// earlier calls or inner recursion, and only for a node whose parent is a ShapeRootNode.
		if (((ITextFrameProperties)this).Paragraphs.Count != 0)
		{
			return;
		}

		if (!(parentNode.ParentNode as DocumentNode is ShapeRootNode))
		{
			return;
		}

		// The dru result is cast to TextNode, so any other node type throws; the fallback
		// paragraph then gets one text range whose text bsc sets to an empty string.
		TextNode defaultBullet = (TextNode)parentNode.dru(TextLineFormatCollection.b("龳龳", 2), atob);
		int thisIndex = ((ITextFrameProperties)this).Paragraphs.Append(new TextParagraph());
		((ITextFrameProperties)this).Paragraphs[thisIndex].cfl(defaultBullet, items, level);
		int textrangeIndex = ((ITextFrameProperties)this).Paragraphs[thisIndex].TextRanges.Append(new TextRange());
		((ITextFrameProperties)this).Paragraphs[thisIndex].TextRanges[textrangeIndex].bsc("", items, null);
	}
}
