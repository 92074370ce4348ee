/*
 * Stores text formatting as plain fields that are read from and written back to an ElementNode.
 * Apply reads each attribute with a default of empty string, 0 or false, builds a ShapeStyle when
 * a child node is found, lets Codec read its part and finally calls the base Apply. The write
 * method mirrors that order: fields first, then Style if present, then Codec, then the base write.
 * Clone makes a new instance from the scalar and string fields, and the remaining methods are
 * plain accessors over the fields.
 */
using Spire.Presentation;
using Spire.Presentation.Collections;
using Spire.Presentation.Drawing;
using System.Drawing;

internal class TextLineFormatSettings : ElementBase2
{
	internal int FontSize;

	internal int FontStyle;

	internal bool Enabled;

	internal bool Visible;

	internal int Spacing;

	internal bool Locked;

	internal bool Shadow;

	internal int Kern;

	internal int Indent;

	internal int Margin;

	internal int Baseline;

	internal bool Outline;

	internal int Left;

	internal int Top;

	internal int Offset;

	internal int Scale;

	internal int Weight;

	internal int Angle;

	internal ShapeStyle Style;

	/// <summary>
	/// Child node found by Apply; it stays set after Style has been built from it.
	/// </summary>
	internal ElementNode Target;

	/// <summary>
	/// String fields start empty, matching the "" default used when reading and writing, so an
	/// unread field and an empty attribute look the same.
	/// </summary>
	internal string FontNameValue = "";

	internal string SecondaryFont = "";

	internal string TertiaryFont = "";

	internal string ColorName = "";

	internal string Highlight = "";

	internal string Underline = "";

	internal string Strike = "";

	internal string Caps = "";

	internal string Alignment = "";

	internal string Language = "";

	/// <summary>
	/// Each instance starts with its own codec, which Apply and the write method call under the
	/// same node.
	/// </summary>
	internal StyleCodec Codec = new StyleCodec();

	internal override void Apply(ElementNode A_0)
	{
		// A null node returns at once, leaving every field unchanged and skipping the base Apply.
		if (A_0 == null)
		{
			return;
		}
		// Each field falls back to its default ("", 0 or false) when the attribute is missing, so
		// reading an absent value resets the field instead of keeping its old value.
		FontNameValue = A_0.dcg(TextLineFormatCollection.b("臆剙∖喂", 18), TextLineFormatCollection.b(157), "");
		SecondaryFont = A_0.dcg(TextLineFormatCollection.b("臆剙∖喂", 18), TextLineFormatCollection.b(143), "");
		TertiaryFont = A_0.dcg(TextLineFormatCollection.b("臆剙∖喂", 18), TextLineFormatCollection.b(109), "");
		FontSize = A_0.dcg(TextLineFormatCollection.b("臆剙∖喂", 18), TextLineFormatCollection.b(171), 0);
		FontStyle = A_0.dcg(TextLineFormatCollection.b("臆剙∖喂", 18), TextLineFormatCollection.b(128), 0);
		ColorName = A_0.dcg(TextLineFormatCollection.b("臆剙∖喂", 18), TextLineFormatCollection.b(133), "");
		Highlight = A_0.dcg(TextLineFormatCollection.b("臆剙∖喂", 18), TextLineFormatCollection.b(105), "");
		Underline = A_0.dcg(TextLineFormatCollection.b("臆剙∖喂", 18), TextLineFormatCollection.b(107), "");
		Strike = A_0.dcg(TextLineFormatCollection.b("臆剙∖喂", 18), TextLineFormatCollection.b(119), "");
		Caps = A_0.dcg(TextLineFormatCollection.b("臆剙∖喂", 18), TextLineFormatCollection.b(131), "");
		Alignment = A_0.dcg(TextLineFormatCollection.b("臆剙∖喂", 18), TextLineFormatCollection.b(119), "");
		Enabled = A_0.dcg(TextLineFormatCollection.b("臆剙∖喂", 18), TextLineFormatCollection.b(144), false);
		Language = A_0.dcg(TextLineFormatCollection.b("臆剙∖喂", 18), TextLineFormatCollection.b(153), "");
		Visible = A_0.dcg(TextLineFormatCollection.b("臆剙∖喂", 18), TextLineFormatCollection.b(144), false);
		Spacing = A_0.dcg(TextLineFormatCollection.b("臆剙∖喂", 18), TextLineFormatCollection.b(153), 0);
		Locked = A_0.dcg(TextLineFormatCollection.b("臆剙∖喂", 18), TextLineFormatCollection.b(142), false);
		Shadow = A_0.dcg(TextLineFormatCollection.b("臆剙∖喂", 18), TextLineFormatCollection.b(145), false);
		Kern = A_0.dcg(TextLineFormatCollection.b("臆剙∖喂", 18), TextLineFormatCollection.b(121), 0);
		Indent = A_0.dcg(TextLineFormatCollection.b("臆剙∖喂", 18), TextLineFormatCollection.b(132), 0);
		Margin = A_0.dcg(TextLineFormatCollection.b("臆剙∖喂", 18), TextLineFormatCollection.b(149), 0);
		Baseline = A_0.dcg(TextLineFormatCollection.b("臆剙∖喂", 18), TextLineFormatCollection.b(126), 0);
		Outline = A_0.dcg(TextLineFormatCollection.b("臆剙∖喂", 18), TextLineFormatCollection.b(111), false);
		Left = A_0.dcg(TextLineFormatCollection.b("臆剙∖喂", 18), TextLineFormatCollection.b(119), 0);
		Top = A_0.dcg(TextLineFormatCollection.b("臆剙∖喂", 18), TextLineFormatCollection.b(119), 0);
		Offset = A_0.dcg(TextLineFormatCollection.b("臆剙∖喂", 18), TextLineFormatCollection.b(147), 0);
		Scale = A_0.dcg(TextLineFormatCollection.b("臆剙∖喂", 18), TextLineFormatCollection.b(145), 0);
		Weight = A_0.dcg(TextLineFormatCollection.b("臆剙∖喂", 18), TextLineFormatCollection.b(155), 0);
		Angle = A_0.dcg(TextLineFormatCollection.b("臆剙∖喂", 18), TextLineFormatCollection.b(153), 0);
		Target = A_0.dcg(TextLineFormatCollection.b("臆剙∖喂", 18), TextLineFormatCollection.b(145));
		// A new ShapeStyle is built only when the child node exists; otherwise Style keeps
		// whatever it held before.
		if (Target != null)
		{
			Style = new ShapeStyle((IActiveSlide)null);
			Style.bnx(Target);
		}
		// Codec reads after the fields, and the base class reads last, so any base logic sees this
		// object already filled in.
		Codec.pwq(A_0, TextLineFormatCollection.b("臆剙∖喂", 18));
		base.Apply(A_0);
	}

	internal override void __n5feceb66ffc86f38d952786c(ElementNode A_0)
	{
		A_0.dcg(TextLineFormatCollection.b("臆剙∖喂", 17), TextLineFormatCollection.b(157), FontNameValue, "");
		A_0.dcg(TextLineFormatCollection.b("臆剙∖喂", 17), TextLineFormatCollection.b(143), SecondaryFont, "");
		A_0.dcg(TextLineFormatCollection.b("臆剙∖喂", 17), TextLineFormatCollection.b(109), TertiaryFont, "");
		A_0.dcg(TextLineFormatCollection.b("臆剙∖喂", 17), TextLineFormatCollection.b(171), FontSize, 0);
		A_0.dcg(TextLineFormatCollection.b("臆剙∖喂", 17), TextLineFormatCollection.b(128), FontStyle, 0);
		A_0.dcg(TextLineFormatCollection.b("臆剙∖喂", 17), TextLineFormatCollection.b(133), ColorName, "");
		A_0.dcg(TextLineFormatCollection.b("臆剙∖喂", 17), TextLineFormatCollection.b(105), Highlight, "");
		A_0.dcg(TextLineFormatCollection.b("臆剙∖喂", 17), TextLineFormatCollection.b(107), Underline, "");
		A_0.dcg(TextLineFormatCollection.b("臆剙∖喂", 17), TextLineFormatCollection.b(119), Strike, "");
		A_0.dcg(TextLineFormatCollection.b("臆剙∖喂", 17), TextLineFormatCollection.b(131), Caps, "");
		A_0.dcg(TextLineFormatCollection.b("臆剙∖喂", 17), TextLineFormatCollection.b(119), Alignment, "");
		// Boolean fields go through dch and the others through dcg, each paired with the same
		// default that Apply uses when reading.
		A_0.dch(TextLineFormatCollection.b("臆剙∖喂", 17), TextLineFormatCollection.b(144), Enabled, false);
		A_0.dcg(TextLineFormatCollection.b("臆剙∖喂", 17), TextLineFormatCollection.b(153), Language, "");
		A_0.dch(TextLineFormatCollection.b("臆剙∖喂", 17), TextLineFormatCollection.b(144), Visible, false);
		A_0.dcg(TextLineFormatCollection.b("臆剙∖喂", 17), TextLineFormatCollection.b(153), Spacing, 0);
		A_0.dch(TextLineFormatCollection.b("臆剙∖喂", 17), TextLineFormatCollection.b(142), Locked, false);
		A_0.dch(TextLineFormatCollection.b("臆剙∖喂", 17), TextLineFormatCollection.b(145), Shadow, false);
		// Kern is written only when it is nonzero, so a zero Kern adds nothing to the node.
		if (Kern != 0)
		{
			A_0.dcg(TextLineFormatCollection.b("臆剙∖喂", 17), TextLineFormatCollection.b(121), Kern, int.MaxValue);
		}
		// Indent follows the same rule: it is written only when it is nonzero.
		if (Indent != 0)
		{
			A_0.dcg(TextLineFormatCollection.b("臆剙∖喂", 17), TextLineFormatCollection.b(132), Indent, int.MaxValue);
		}
		A_0.dch(TextLineFormatCollection.b("臆剙∖喂", 17), TextLineFormatCollection.b(111), Outline, false);
		A_0.dcg(TextLineFormatCollection.b("臆剙∖喂", 17), TextLineFormatCollection.b(119), Left, 0);
		A_0.dcg(TextLineFormatCollection.b("臆剙∖喂", 17), TextLineFormatCollection.b(119), Top, 0);
		A_0.dcg(TextLineFormatCollection.b("臆剙∖喂", 17), TextLineFormatCollection.b(147), Offset, 0);
		A_0.dcg(TextLineFormatCollection.b("臆剙∖喂", 17), TextLineFormatCollection.b(145), Scale, 0);
		A_0.dcg(TextLineFormatCollection.b("臆剙∖喂", 17), TextLineFormatCollection.b(155), Weight, 0);
		A_0.dcg(TextLineFormatCollection.b("臆剙∖喂", 17), TextLineFormatCollection.b(153), Angle, 0);
		// Style is written only when Apply or other code has set it, into the node that dch
		// returns for the given name.
		if (Style != null)
		{
			Style.bny(A_0.dch(TextLineFormatCollection.b("臆剙∖喂", 17), TextLineFormatCollection.b("剙匙剚唛勚卛奆", 17)));
		}
		// Codec writes after the fields and the base class writes last, in the same order Apply
		// reads them.
		Codec.pwr(A_0, TextLineFormatCollection.b("臆剙∖喂", 17));
		base.__n5feceb66ffc86f38d952786c(A_0);
	}

	/// <summary>
	/// The copy receives the listed string, int and bool fields; Angle, Style and Target stay at
	/// the defaults of a new instance (0, null, null), and Codec is the fresh StyleCodec the field
	/// initializer creates.
	/// </summary>
	internal TextLineFormatSettings Clone()
	{
		return new TextLineFormatSettings
		{
			FontNameValue = FontNameValue,
			SecondaryFont = SecondaryFont,
			TertiaryFont = TertiaryFont,
			FontSize = FontSize,
			FontStyle = FontStyle,
			ColorName = ColorName,
			Highlight = Highlight,
			Underline = Underline,
			Strike = Strike,
			Caps = Caps,
			Alignment = Alignment,
			Enabled = Enabled,
			Language = Language,
			Visible = Visible,
			Spacing = Spacing,
			Locked = Locked,
			Shadow = Shadow,
			Kern = Kern,
			Indent = Indent,
			Margin = Margin,
			Baseline = Baseline,
			Outline = Outline,
			Left = Left,
			Top = Top,
			Offset = Offset,
			Scale = Scale,
			Weight = Weight
		};
	}

	/// <summary>
	/// Returns Weight as stored; Apply and the write method move it between the node and this
	/// field.
	/// </summary>
	internal int Weight2()
	{
		return Weight;
	}

	/// <summary>
	/// Returns Angle, which Apply reads from the node and the write method stores back.
	/// </summary>
	internal int Rotation()
	{
		return Angle;
	}

	internal string FontName()
	{
		return FontNameValue;
	}

	/// <summary>
	/// Setters store any value, including null, without checking it.
	/// </summary>
	internal void SetFontName(string A_0)
	{
		FontNameValue = A_0;
	}

	internal string GetSecondaryFont()
	{
		return SecondaryFont;
	}

	internal void SetSecondaryFont(string A_0)
	{
		SecondaryFont = A_0;
	}

	internal string GetTertiaryFont()
	{
		return TertiaryFont;
	}

	internal void SetTertiaryFont(string A_0)
	{
		TertiaryFont = A_0;
	}

	internal int GetFontSize()
	{
		return FontSize;
	}

	internal void SetFontSize(int A_0)
	{
		FontSize = A_0;
	}

	internal int GetFontStyle()
	{
		return FontStyle;
	}

	internal void SetFontStyle(int A_0)
	{
		FontStyle = A_0;
	}

	internal string GetColorName()
	{
		return ColorName;
	}

	internal void SetColorName(string A_0)
	{
		ColorName = A_0;
	}

	internal string GetHighlight()
	{
		return Highlight;
	}

	internal void SetHighlight(string A_0)
	{
		Highlight = A_0;
	}

	internal string GetUnderline()
	{
		return Underline;
	}

	internal void SetUnderline(string A_0)
	{
		Underline = A_0;
	}

	internal string GetStrike()
	{
		return Strike;
	}

	internal void SetStrike(string A_0)
	{
		Strike = A_0;
	}

	internal string GetCaps()
	{
		return Caps;
	}

	internal void SetCaps(string A_0)
	{
		Caps = A_0;
	}

	internal string GetAlignment()
	{
		return Alignment;
	}

	internal void SetAlignment(string A_0)
	{
		Alignment = A_0;
	}

	internal string GetLanguage()
	{
		return Language;
	}

	internal void SetLanguage(string A_0)
	{
		Language = A_0;
	}

	internal bool GetVisible()
	{
		return Visible;
	}

	internal void SetVisible(bool A_0)
	{
		Visible = A_0;
	}

	/// <summary>
	/// Returns null until Apply has found the style child node.
	/// </summary>
	internal ShapeStyle GetStyle()
	{
		return Style;
	}

	internal StyleCodec GetCodec()
	{
		return Codec;
	}

	/// <summary>
	/// Apply and the write method call into Codec, so it must be non-null before either of them
	/// runs.
	/// </summary>
	internal void SetCodec(StyleCodec A_0)
	{
		Codec = A_0;
	}
}
