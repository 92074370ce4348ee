/*
 * Reads a paragraph's formatting from an XML element into plain fields and writes those fields
 * back to an element. LoadProperties fills each field from the element's attributes and child
 * elements, and leaves a sentinel value when something is absent: -1, NaN, TriState.Null,
 * UnDefined or None. SaveProperties clears the target element and writes the fields back, clamping
 * numbers into fixed ranges and passing the sentinel as the default argument where the call takes
 * one. The three spacing slots share the private helpers ReadSpacing and WriteSpacing, which use
 * the same slot index in both directions. The static name tables are used by both methods, so the
 * position of each name must line up with the integer value of the enum it is cast to and from.
 */
using System;
using System.Xml;
using Spire.Presentation.Drawing;
using Spire.Presentation.Collections;
using Spire.Presentation;

internal partial class ParagraphProperties2
{
	internal TextFont LatinFont;
	internal NumberedBulletStyle NumberedStyle;
	internal ColorFormat Color;
	internal PictureShape Picture;
	/// <summary>
	/// Is 0 when the local name equals RootNames[0], and otherwise the digit at character index 4
	/// of the local name when it has the level prefix, so a fifth character '3' gives 3; any other
	/// name leaves -1.
	/// </summary>
	internal short Level = -1;
	internal short Indent = -1;
	/// <summary>
	/// Null means no candidate child was found, False means the child that turns colour off, and
	/// True means Color holds the parsed colour.
	/// </summary>
	internal TriState HasColor = TriState.Null;
	internal TriState HasFont = TriState.Null;
	/// <summary>
	/// NaN means absent. A value read from one child form is kept as it is, and a value read from
	/// the other form is stored negated, so the sign tells SaveProperties which element to write.
	/// </summary>
	internal float Spacing = Single.NaN;
	internal TextBulletType BulletType = TextBulletType.UnDefined;
	/// <summary>
	/// Placeholder that is replaced only when a symbol bullet is read.
	/// </summary>
	internal char BulletChar = '\uFFFF';
	internal short BulletStartAt = -1;
	internal TabStopCollection TabStops = new TabStopCollection();
	internal TextAlignmentType Alignment = TextAlignmentType.None;
	internal double MarginLeft = Double.NaN;
	internal double MarginRight = Double.NaN;
	internal double SpaceBefore = Double.NaN;
	internal double SpaceAfter = Double.NaN;
	internal FontAlignmentType FontAlignment = FontAlignmentType.None;
	internal TriState Bold = TriState.Null;
	internal TriState Italic = TriState.Null;
	internal TriState Underlined = TriState.Null;
	internal TriState Strikethrough = TriState.Null;
	internal float LeadingSpacing = Single.NaN;
	internal float MiddleSpacing = Single.NaN;
	internal float TrailingSpacing = Single.NaN;
	/// <summary>
	/// Replaced by a fresh instance on load whenever the matching child exists.
	/// </summary>
	internal DefaultTextRangeProperties DefaultRunProperties = new DefaultTextRangeProperties();

	public ParagraphProperties2 ()
	{
	}

	public ParagraphProperties2 (ElementNode e)
	{
		// Passing null ends with only Color assigned, as LoadProperties handles below.
		LoadProperties (e);
	}

	internal void LoadProperties (ElementNode etl)
	{
		// Only Color is replaced for a null element, with a colour that has no slide; every other
		// field keeps its initializer value.
		if (etl == null)
		{
			Color = new ColorFormat ((IActiveSlide) null);
			return;
		}
		string ns = AnimationEffectCollection.b ("", 11);
		if (etl.LocalName == RootNames[0])
			Level = 0;
		else if (etl.LocalName.StartsWith (AnimationEffectCollection.b ("", 11)))
			Level = (short) (etl.LocalName[4] - '0');
		else
			Level = -1;
		Indent = (short) etl.bbi (AnimationEffectCollection.b ("", 11), "", -1);
		// Slots 0, 1 and 2 index ColorNames inside ReadSpacing, and SaveProperties writes them
		// back in the same slot order.
		LeadingSpacing = ReadSpacing (etl, 0);
		MiddleSpacing = ReadSpacing (etl, 1);
		TrailingSpacing = ReadSpacing (etl, 2);

		// The child found among the SpacingNames candidates decides HasColor: none leaves Null,
		// one specific name gives False, and any other candidate is parsed into Color.
		ElementNode e = etl.__nd4735e3a265e16eee03f5971 (SpacingNames, ns);
		if (e == null)
			HasColor = TriState.Null;
		else if (e.LocalName == AnimationEffectCollection.b ("", 11))
			HasColor = TriState.False;
		else
		{
			HasColor = TriState.True;
			Color = ColorFormat.abog (e, (IActiveSlide) null);
		}

		// Unlike the colour check, the specific name here gives True and takes the font from the
		// adapter cast, while any other candidate gives False.
		e = etl.__nd4735e3a265e16eee03f5971 (ParagraphNames, ns);
		if (e == null)
			HasFont = TriState.Null;
		else if (e.LocalName == AnimationEffectCollection.b ("", 11))
		{
			HasFont = TriState.True;
			LatinFont = ((ShapeTextFontAdapter) e).TextFont;
		}
		else
			HasFont = TriState.False;

		// One child name reads a value that defaults to 100, and another reads a value that
		// defaults to 10 and stores it negated, so a value of 20 in the second form becomes -20.
		// Any other candidate gives 100.
		e = etl.__nd4735e3a265e16eee03f5971 (LevelNames, ns);
		if (e == null)
			Spacing = Single.NaN;
		else if (e.LocalName == AnimationEffectCollection.b ("", 11))
			Spacing = e.bbj (AnimationEffectCollection.b ("", 11), "", 100f);
		else if (e.LocalName == AnimationEffectCollection.b ("", 11))
			Spacing = -e.bbg (AnimationEffectCollection.b ("", 11), "", 10f);
		else
			Spacing = 100f;

		// The bullet child chooses one of four types. If no candidate is found, the type becomes
		// UnDefined and SaveProperties writes no bullet element.
		e = etl.__nd4735e3a265e16eee03f5971 (RunNames, ns);
		if (e == null)
			BulletType = TextBulletType.UnDefined;
		else if (e.LocalName == AnimationEffectCollection.b ("", 11))
			BulletType = TextBulletType.None;
		else if (e.LocalName == AnimationEffectCollection.b ("", 11))
		{
			BulletType = TextBulletType.Symbol;
			// Indexing [0] keeps only the first character of the attribute string.
			BulletChar = e.__nd4735e3a265e16eee03f5971 (AnimationEffectCollection.b ("", 11), "", AnimationEffectCollection.b ("", 11))[0];
		}
		else if (e.LocalName == AnimationEffectCollection.b ("", 11))
		{
			BulletType = TextBulletType.Numbered;
			// The style name is looked up by position in BulletStyleNames and cast to the enum.
			NumberedStyle = (NumberedBulletStyle) e.bbg (BulletStyleNames, AnimationEffectCollection.b ("", 11), "", AnimationEffectCollection.b ("", 11));
			BulletStartAt = (short) e.bbi (AnimationEffectCollection.b ("", 11), "", -1);
		}
		else if (e.LocalName == AnimationEffectCollection.b ("", 11))
		{
			BulletType = TextBulletType.Picture;
			ElementNode b = e.bbg (AnimationEffectCollection.b ("", 11), ns);
			Picture = new PictureShape (b, (IActiveSlide) null);
		}

		// The stops are cleared only when the container child exists, so a load without it keeps
		// whatever stops were already held.
		ElementNode x = etl.bbg (AnimationEffectCollection.b ("", 11), ns);
		if (x != null)
		{
			TabStops.Clear ();
			// Nodes that are not ElementNode, and elements with any other local name, are skipped.
			foreach (XmlNode node in x)
			{
				ElementNode aqn = node as ElementNode;
				if (aqn == null || aqn.LocalName != AnimationEffectCollection.b ("", 11))
					continue;
				// Each stop takes a position that defaults to 0 and an alignment looked up in
				// TabAlignmentNames that defaults to index 0.
				TabStops.Append (new TabStop (aqn.bbg (AnimationEffectCollection.b ("", 11), "", 0d), (TabAlignmentType) aqn.bbg (TabAlignmentNames, AnimationEffectCollection.b ("", 11), "", 0)));
			}
		}

		e = etl.bbg (AnimationEffectCollection.b ("", 11), ns);
		if (e != null)
		{
			// A new instance keeps values from an earlier load out of the parsed result.
			DefaultRunProperties = new DefaultTextRangeProperties ();
			ParagraphList.agf (e, DefaultRunProperties);
		}

		// A missing attribute gives None, four known strings map to their alignments, and any
		// unrecognised string falls back to Left.
		string alignment = etl.__nd4735e3a265e16eee03f5971 (AnimationEffectCollection.b ("", 11), "", (string) null);
		if (alignment == null)
			Alignment = TextAlignmentType.None;
		else if (alignment == AnimationEffectCollection.b ("", 11))
			Alignment = TextAlignmentType.Center;
		else if (alignment == AnimationEffectCollection.b ("", 11))
			Alignment = TextAlignmentType.Left;
		else if (alignment == AnimationEffectCollection.b ("", 11))
			Alignment = TextAlignmentType.Right;
		else if (alignment == AnimationEffectCollection.b ("", 11))
			Alignment = TextAlignmentType.Justify;
		else
			Alignment = TextAlignmentType.Left;

		// NaN defaults keep absent margins and spacings equal to the field sentinels.
		MarginLeft = etl.bbg (AnimationEffectCollection.b ("", 11), "", Double.NaN);
		MarginRight = etl.bbg (AnimationEffectCollection.b ("", 11), "", Double.NaN);
		SpaceBefore = etl.bbg (AnimationEffectCollection.b ("", 11), "", Double.NaN);
		SpaceAfter = etl.bbg (AnimationEffectCollection.b ("", 11), "", Double.NaN);
		// An absent attribute gives -1, cast to the enum.
		FontAlignment = (FontAlignmentType) etl.bbg (FontAlignmentNames, AnimationEffectCollection.b ("", 11), "", -1);
		Bold = etl.__n4b227777d4dd1fc61c6f884f (AnimationEffectCollection.b ("", 11), "");
		Italic = etl.__n4b227777d4dd1fc61c6f884f (AnimationEffectCollection.b ("", 11), "");
		Underlined = etl.__n4b227777d4dd1fc61c6f884f (AnimationEffectCollection.b ("", 11), "");
		Strikethrough = etl.__n4b227777d4dd1fc61c6f884f (AnimationEffectCollection.b ("", 11), "");
	}

	internal void SaveProperties (ElementNode ir)
	{
		// The element is cleared first so its content reflects only the fields written below.
		ir.RemoveAll ();
		string ns = AnimationEffectCollection.b ("", 2);
		// The spacing elements are written first, in slot order 0, 1, 2, and NaN slots are
		// skipped.
		WriteSpacing (ir, 0, LeadingSpacing);
		WriteSpacing (ir, 1, MiddleSpacing);
		WriteSpacing (ir, 2, TrailingSpacing);
		// True writes the colour only when its type is defined, False writes the element that
		// turns colour off, and Null writes nothing.
		if (HasColor == TriState.True)
		{
			if (Color.ColorTypePptx != ColorType.NotDefined)
				Color.abog (ir, AnimationEffectCollection.b ("", 2), true);
		}
		else if (HasColor == TriState.False)
			ir.__n7902699be42c8a8e46fbbb45 (AnimationEffectCollection.b ("", 2), ns);

		ElementNode b;
		// Exactly 100 keeps the first element name, other values of zero or more take the second,
		// and negatives take the third. A value of 500 is written as 400 after clamping to 25–400.
		// A value of -2000 is negated and clamped to 1000.
		if (!Single.IsNaN (Spacing))
		{
			string sizeName = AnimationEffectCollection.b ("", 2);
			if (Spacing >= 0f && Spacing != 100f)
				sizeName = AnimationEffectCollection.b ("", 2);
			else if (Spacing < 0f)
				sizeName = AnimationEffectCollection.b ("", 2);
			b = ir.__n7902699be42c8a8e46fbbb45 (sizeName, ns);
			// Zero takes the same element name as other non-100 positives but gets no value
			// attribute, because this test needs a value greater than 0.
			if (Spacing > 0f && Spacing != 100f)
				b.bbi (AnimationEffectCollection.b ("", 2), "", GraphicsUtils.ClampFloat (Spacing, 25f, 400f));
			else if (Spacing < 0f)
				b.__nd4735e3a265e16eee03f5971 (AnimationEffectCollection.b ("", 2), "", GraphicsUtils.ClampFloat (-Spacing, 1f, 1000f));
		}

		if (HasFont == TriState.True)
		{
			ShapeTextFontAdapter which = (ShapeTextFontAdapter) ir.__n7902699be42c8a8e46fbbb45 (AnimationEffectCollection.b ("", 2), ns);
			which.TextFont = LatinFont;
		}
		else if (HasFont == TriState.False)
			ir.__n7902699be42c8a8e46fbbb45 (AnimationEffectCollection.b ("", 2), ns);

		// UnDefined matches no case, so no bullet element is written.
		switch (BulletType)
		{
		case TextBulletType.None:
			ir.__n7902699be42c8a8e46fbbb45 (AnimationEffectCollection.b ("", 2), ns);
			break;
		case TextBulletType.Symbol:
			b = ir.__n7902699be42c8a8e46fbbb45 (AnimationEffectCollection.b ("", 2), ns);
			b.SetAttribute (AnimationEffectCollection.b ("", 2), BulletChar.ToString ());
			break;
		case TextBulletType.Numbered:
			b = ir.__n7902699be42c8a8e46fbbb45 (AnimationEffectCollection.b ("", 2), ns);
			b.bbi (BulletStyleNames, AnimationEffectCollection.b ("", 2), "", (int) NumberedStyle);
			// -1 is passed as the default argument, matching the sentinel that LoadProperties uses
			// for an absent start value.
			b.bbg (AnimationEffectCollection.b ("", 2), "", (int) BulletStartAt, -1);
			break;
		case TextBulletType.Picture:
			b = ir.__n7902699be42c8a8e46fbbb45 (AnimationEffectCollection.b ("", 2), ns);
			// A null Picture still leaves an empty picture-bullet element in place.
			if (Picture != null)
				Picture.achq (b, AnimationEffectCollection.b ("", 2));
			break;
		}

		if (TabStops.Count > 0)
		{
			ElementNode l = ir.__n7902699be42c8a8e46fbbb45 (AnimationEffectCollection.b ("", 2), ns);
			// At most 32 stops are written, and any stops past the 32nd are dropped.
			int i = Math.Min (TabStops.Count, 32);
			for (int y = 0; y < i; y = y + 1)
			{
				ElementNode b3 = l.__n7902699be42c8a8e46fbbb45 (AnimationEffectCollection.b ("", 2), ns);
				b3.bbi (AnimationEffectCollection.b ("", 2), "", TabStops[y].Position);
				b3.bbi (TabAlignmentNames, AnimationEffectCollection.b ("", 2), "", (int) TabStops[y].Alignment);
			}
		}

		if (DefaultRunProperties != null)
			ParagraphList.agf (DefaultRunProperties, ir, AnimationEffectCollection.b ("", 2), false);

		// Both margins are clamped to 0–4032. Indent is clamped to -1–8, so an indent of 12 is
		// written as 8.
		ir.bbg (AnimationEffectCollection.b ("", 2), "", GraphicsUtils.ClampDouble (MarginLeft, 0d, 4032d), Double.NaN);
		ir.bbg (AnimationEffectCollection.b ("", 2), "", GraphicsUtils.ClampDouble (MarginRight, 0d, 4032d), Double.NaN);
		ir.bbg (AnimationEffectCollection.b ("", 2), "", GraphicsUtils.ClampInt (Indent, -1, 8), -1);
		// SpaceBefore allows negatives down to -4032, while SpaceAfter below is clamped to 0–4032.
		ir.bbg (AnimationEffectCollection.b ("", 2), "", GraphicsUtils.ClampDouble (SpaceBefore, -4032d, 4032d), Double.NaN);
		// Stays null for None and any other unmatched alignment value.
		string alignment = null;
		switch (Alignment)
		{
		case TextAlignmentType.Left:
			alignment = AnimationEffectCollection.b ("", 2);
			break;
		case TextAlignmentType.Center:
			alignment = AnimationEffectCollection.b ("", 2);
			break;
		case TextAlignmentType.Right:
			alignment = AnimationEffectCollection.b ("", 2);
			break;
		case TextAlignmentType.Justify:
			alignment = AnimationEffectCollection.b ("", 2);
			break;
		}
		ir.bbi (AnimationEffectCollection.b ("", 2), "", alignment);
		ir.bbg (AnimationEffectCollection.b ("", 2), "", GraphicsUtils.ClampDouble (SpaceAfter, 0d, 4032d), Double.NaN);
		// -1 is passed as the default argument, the same value LoadProperties returns for an
		// absent attribute.
		ir.bbg (FontAlignmentNames, AnimationEffectCollection.b ("", 2), "", (int) FontAlignment, -1);
		ir.bbi (AnimationEffectCollection.b ("", 2), "", Bold);
		ir.bbi (AnimationEffectCollection.b ("", 2), "", Italic);
		ir.bbi (AnimationEffectCollection.b ("", 2), "", Underlined);
		ir.bbi (AnimationEffectCollection.b ("", 2), "", Strikethrough);
	}

	/// <summary>
	/// Mirrors ReadSpacing's sign convention. A negative value is negated and written under one
	/// child form, and any other value is written under the other. For example, -6 is stored as 6
	/// in the first form and read back as -6. NaN writes nothing.
	/// </summary>
	private void WriteSpacing (ElementNode byc, int xl, float bsg)
	{
		if (Single.IsNaN (bsg))
			return;
		ElementNode yt = byc.__n7902699be42c8a8e46fbbb45 (ColorNames[xl], byc.NamespaceURI);
		if (bsg < 0f)
		{
			yt.__n7902699be42c8a8e46fbbb45 (AnimationEffectCollection.b ("", 16), AnimationEffectCollection.b ("", 16)).__nd4735e3a265e16eee03f5971 (AnimationEffectCollection.b ("", 16), "", -bsg);
			return;
		}
		yt.__n7902699be42c8a8e46fbbb45 (AnimationEffectCollection.b ("", 16), AnimationEffectCollection.b ("", 16)).bbi (AnimationEffectCollection.b ("", 16), "", bsg);
	}

	/// <summary>
	/// Returns the field as it is; clamping happens only in SaveProperties.
	/// </summary>
	public short ReadIndent ()
	{
		return this.Indent;
	}

	/// <summary>
	/// Accepts any short value without a range check; SaveProperties later clamps it to -1–8.
	/// </summary>
	public void WriteIndent (short value)
	{
		this.Indent = value;
	}

	/// <summary>
	/// Returns NaN when the slot's element is missing. The child named by one ChildNames entry is
	/// read with a default of 12 and negated, and any other child is read with a default of 100.
	/// </summary>
	private float ReadSpacing (ElementNode ov, int l)
	{
		ElementNode xb = ov.bbg (ColorNames[l], ov.NamespaceURI);
		if (xb == null)
			return Single.NaN;
		ElementNode d6 = xb.__nd4735e3a265e16eee03f5971 (ChildNames, AnimationEffectCollection.b ("", 3));
		if (d6.LocalName == AnimationEffectCollection.b ("", 3))
			return -d6.bbg (AnimationEffectCollection.b ("", 3), "", 12f);
		return d6.bbj (AnimationEffectCollection.b ("", 3), "", 100f);
	}

	/// <summary>
	/// The tables hold 2, 3, 4, 2, 3 and 2 plain names, then 41, 5 and 4 indexed names, and
	/// RootNames holds 11 entries.
	/// </summary>
	static ParagraphProperties2 ()
	{
		SpacingNames = new string[] { AnimationEffectCollection.b ("", 6), AnimationEffectCollection.b ("", 6) };
		LevelNames = new string[] { AnimationEffectCollection.b ("", 6), AnimationEffectCollection.b ("", 6), AnimationEffectCollection.b ("", 6) };
		RunNames = new string[] { AnimationEffectCollection.b ("", 6), AnimationEffectCollection.b ("", 6), AnimationEffectCollection.b ("", 6), AnimationEffectCollection.b ("", 6) };
		ParagraphNames = new string[] { AnimationEffectCollection.b ("", 6), AnimationEffectCollection.b ("", 6) };
		ColorNames = new string[] { AnimationEffectCollection.b ("", 6), AnimationEffectCollection.b ("", 6), AnimationEffectCollection.b ("", 6) };
		ChildNames = new string[] { AnimationEffectCollection.b ("", 6), AnimationEffectCollection.b ("", 6) };
		BulletStyleNames = new NamedIndexList (new string[] {
			AnimationEffectCollection.b ("", 6), AnimationEffectCollection.b ("", 6), AnimationEffectCollection.b ("", 6), AnimationEffectCollection.b ("", 6), AnimationEffectCollection.b ("", 6),
			AnimationEffectCollection.b ("", 6), AnimationEffectCollection.b ("", 6), AnimationEffectCollection.b ("", 6), AnimationEffectCollection.b ("", 6), AnimationEffectCollection.b ("", 6),
			AnimationEffectCollection.b ("", 6), AnimationEffectCollection.b ("", 6), AnimationEffectCollection.b ("", 6), AnimationEffectCollection.b ("", 6), AnimationEffectCollection.b ("", 6),
			AnimationEffectCollection.b ("", 6), AnimationEffectCollection.b ("", 6), AnimationEffectCollection.b ("", 6), AnimationEffectCollection.b ("", 6), AnimationEffectCollection.b ("", 6),
			AnimationEffectCollection.b ("", 6), AnimationEffectCollection.b ("", 6), AnimationEffectCollection.b ("", 6), AnimationEffectCollection.b ("", 6), AnimationEffectCollection.b ("", 6),
			AnimationEffectCollection.b ("", 6), AnimationEffectCollection.b ("", 6), AnimationEffectCollection.b ("", 6), AnimationEffectCollection.b ("", 6), AnimationEffectCollection.b ("", 6),
			AnimationEffectCollection.b ("", 6), AnimationEffectCollection.b ("", 6), AnimationEffectCollection.b ("", 6), AnimationEffectCollection.b ("", 6), AnimationEffectCollection.b ("", 6),
			AnimationEffectCollection.b ("", 6), AnimationEffectCollection.b ("", 6), AnimationEffectCollection.b ("", 6), AnimationEffectCollection.b ("", 6), AnimationEffectCollection.b ("", 6),
			AnimationEffectCollection.b ("", 6) });
		FontAlignmentNames = new NamedIndexList (new string[] { AnimationEffectCollection.b ("", 6), AnimationEffectCollection.b ("", 6), AnimationEffectCollection.b ("", 6), AnimationEffectCollection.b ("", 6), AnimationEffectCollection.b ("", 6) });
		TabAlignmentNames = new NamedIndexList (new string[] { AnimationEffectCollection.b ("", 6), AnimationEffectCollection.b ("", 6), AnimationEffectCollection.b ("", 6), AnimationEffectCollection.b ("", 6) });
		RootNames = new string[] {
			AnimationEffectCollection.b ("", 6), AnimationEffectCollection.b ("", 6), AnimationEffectCollection.b ("", 6), AnimationEffectCollection.b ("", 6),
			AnimationEffectCollection.b ("", 6), AnimationEffectCollection.b ("", 6), AnimationEffectCollection.b ("", 6), AnimationEffectCollection.b ("", 6),
			AnimationEffectCollection.b ("", 6), AnimationEffectCollection.b ("", 6), AnimationEffectCollection.b ("", 6) };
	}

	internal static readonly string[] SpacingNames;
	internal static readonly string[] LevelNames;
	internal static readonly string[] RunNames;
	internal static readonly string[] ParagraphNames;
	/// <summary>
	/// Indexed by spacing slot 0–2 in ReadSpacing and WriteSpacing.
	/// </summary>
	internal static readonly string[] ColorNames;
	internal static readonly string[] ChildNames;
	internal static readonly NamedIndexList BulletStyleNames;
	internal static readonly NamedIndexList FontAlignmentNames;
	internal static readonly NamedIndexList TabAlignmentNames;
	internal static readonly string[] RootNames;
}
