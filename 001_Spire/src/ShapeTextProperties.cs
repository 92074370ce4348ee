/*
 * Holds a flat set of string, int and bool values for a shape, plus an optional ShapeStyle and a
 * ShapeIdentity, and moves them between its fields and an XmlElementNode. ReadAttributes fills the
 * plain fields and builds the style only when its node lookup returns non-null. It then hands the
 * element to the identity and calls ElementBase last. WriteAttributes follows the same order in
 * the other direction. CopyStyle makes a copy of the plain values only, and the methods ending in
 * 2 give method-style access to the same fields.
 */
using System.ComponentModel;
using Spire.Presentation;
using Spire.Presentation.Collections;
using Spire.Presentation.Drawing;

internal class ShapeTextProperties : ElementBase
{
	/// <summary>
	/// String fields start as empty strings, so a new instance or a CopyStyle result holds no null
	/// text until something assigns one.
	/// </summary>
	internal string Title = "";

	internal string Subtitle = "";

	internal string Footer = "";

	/// <summary>
	/// Int and bool fields keep the defaults of 0 and false until they are read in or set.
	/// </summary>
	internal int Rank;

	internal int Weight;

	internal string Owner = "";

	internal string Author = "";

	internal string Note = "";

	internal bool IsLocked;

	internal string Remark = "";

	internal string Tag = "";

	internal string Code = "";

	internal bool Visible;

	internal int Priority;

	internal bool IsHidden;

	internal bool IsReadOnly;

	internal int Opacity;

	internal int Offset;

	internal int Spacing;

	internal int Margin;

	internal bool IsEnabled;

	internal int Left;

	internal int Top;

	internal int Right;

	internal int Bottom;

	internal int Width;

	internal int Height;

	internal string Category = "";

	/// <summary>
	/// Stays null unless ReadAttributes gets a non-null attributes node, and WriteAttributes writes
	/// style output only when it is set.
	/// </summary>
	internal ShapeStyle ShapeStyleSetting;

	/// <summary>
	/// Each instance, including one made by CopyStyle, gets its own new identity object from this
	/// initializer rather than sharing one.
	/// </summary>
	internal ShapeIdentity identifier = new ShapeIdentity();

	/// <summary>
	/// Keeps the node that ReadAttributes last fetched, or null when that lookup returned nothing;
	/// CopyStyle does not copy it.
	/// </summary>
	internal XmlElementNode attributes;

	internal ShapeTextProperties()
	{
	}

	internal override void ReadAttributes(XmlElementNode element)
	{
		// A null element leaves every field as it was, so the call does nothing.
		if (element == null)
		{
			return;
		}
		// String fields pass an empty string, int fields 0 and bool fields false as the third
		// argument, the same as each field's starting value.
		Title = element.ᜂ(TextLineFormatCollection.b("心嗀䃂来䏆午䇊其䧎公䃒乄剆冈夊嗌䇎来娂嗄䏆其娊儌䇎庀䳒姄奆庈䧊公", 7), "", "");
		Subtitle = element.ᜂ(TextLineFormatCollection.b("心嗀䃂来䏆午䇊其䧎公䃒乄剆冈夊嗌䇎来娂嗄䏆其娊儌䇎庀䳒姄奆庈䧊公", 7), "", "");
		Footer = element.ᜂ(TextLineFormatCollection.b("心嗀䃂来䏆午䇊其䧎公䃒乄剆冈夊嗌䇎来娂嗄䏆其娊儌䇎庀䳒姄奆庈䧊公", 7), "", "");
		Rank = element.ᜁ(TextLineFormatCollection.b("心嗀䃂来䏆午䇊其䧎公䃒乄剆冈夊嗌䇎来娂嗄䏆其娊儌䇎庀䳒姄奆庈䧊公", 7), "", 0);
		Weight = element.ᜁ(TextLineFormatCollection.b("心嗀䃂来䏆午䇊其䧎公䃒乄剆冈夊嗌䇎来娂嗄䏆其娊儌䇎庀䳒姄奆庈䧊公", 7), "", 0);
		Owner = element.ᜂ(TextLineFormatCollection.b("心嗀䃂来䏆午䇊其䧎公䃒乄剆冈夊嗌䇎来娂嗄䏆其娊儌䇎庀䳒姄奆庈䧊公", 7), "", "");
		Author = element.ᜂ(TextLineFormatCollection.b("心嗀䃂来䏆午䇊其䧎公䃒乄剆冈夊嗌䇎来娂嗄䏆其娊儌䇎庀䳒姄奆庈䧊公", 7), "", "");
		Note = element.ᜂ(TextLineFormatCollection.b("心嗀䃂来䏆午䇊其䧎公䃒乄剆冈夊嗌䇎来娂嗄䏆其娊儌䇎庀䳒姄奆庈䧊公", 7), "", "");
		Remark = element.ᜂ(TextLineFormatCollection.b("心嗀䃂来䏆午䇊其䧎公䃒乄剆冈夊嗌䇎来娂嗄䏆其娊儌䇎庀䳒姄奆庈䧊公", 7), "", "");
		Tag = element.ᜂ(TextLineFormatCollection.b("心嗀䃂来䏆午䇊其䧎公䃒乄剆冈夊嗌䇎来娂嗄䏆其娊儌䇎庀䳒姄奆庈䧊公", 7), "", "");
		Code = element.ᜂ(TextLineFormatCollection.b("心嗀䃂来䏆午䇊其䧎公䃒乄剆冈夊嗌䇎来娂嗄䏆其娊儌䇎庀䳒姄奆庈䧊公", 7), "", "");
		IsLocked = element.ᜂ(TextLineFormatCollection.b("心嗀䃂来䏆午䇊其䧎公䃒乄剆冈夊嗌䇎来娂嗄䏆其娊儌䇎庀䳒姄奆庈䧊公", 7), "", false);
		Category = element.ᜂ(TextLineFormatCollection.b("心嗀䃂来䏆午䇊其䧎公䃒乄剆冈夊嗌䇎来娂嗄䏆其娊儌䇎庀䳒姄奆庈䧊公", 7), "", "");
		Visible = element.ᜂ(TextLineFormatCollection.b("心嗀䃂来䏆午䇊其䧎公䃒乄剆冈夊嗌䇎来娂嗄䏆其娊儌䇎庀䳒姄奆庈䧊公", 7), "", false);
		Priority = element.ᜁ(TextLineFormatCollection.b("心嗀䃂来䏆午䇊其䧎公䃒乄剆冈夊嗌䇎来娂嗄䏆其娊儌䇎庀䳒姄奆庈䧊公", 7), "", 0);
		IsHidden = element.ᜂ(TextLineFormatCollection.b("心嗀䃂来䏆午䇊其䧎公䃒乄剆冈夊嗌䇎来娂嗄䏆其娊儌䇎庀䳒姄奆庈䧊公", 7), "", false);
		IsReadOnly = element.ᜂ(TextLineFormatCollection.b("心嗀䃂来䏆午䇊其䧎公䃒乄剆冈夊嗌䇎来娂嗄䏆其娊儌䇎庀䳒姄奆庈䧊公", 7), "", false);
		Opacity = element.ᜁ(TextLineFormatCollection.b("心嗀䃂来䏆午䇊其䧎公䃒乄剆冈夊嗌䇎来娂嗄䏆其娊儌䇎庀䳒姄奆庈䧊公", 7), "", 0);
		Offset = element.ᜁ(TextLineFormatCollection.b("心嗀䃂来䏆午䇊其䧎公䃒乄剆冈夊嗌䇎来娂嗄䏆其娊儌䇎庀䳒姄奆庈䧊公", 7), "", 0);
		Spacing = element.ᜁ(TextLineFormatCollection.b("心嗀䃂来䏆午䇊其䧎公䃒乄剆冈夊嗌䇎来娂嗄䏆其娊儌䇎庀䳒姄奆庈䧊公", 7), "", 0);
		Margin = element.ᜁ(TextLineFormatCollection.b("心嗀䃂来䏆午䇊其䧎公䃒乄剆冈夊嗌䇎来娂嗄䏆其娊儌䇎庀䳒姄奆庈䧊公", 7), "", 0);
		IsEnabled = element.ᜂ(TextLineFormatCollection.b("心嗀䃂来䏆午䇊其䧎公䃒乄剆冈夊嗌䇎来娂嗄䏆其娊儌䇎庀䳒姄奆庈䧊公", 7), "", false);
		Left = element.ᜁ(TextLineFormatCollection.b("心嗀䃂来䏆午䇊其䧎公䃒乄剆冈夊嗌䇎来娂嗄䏆其娊儌䇎庀䳒姄奆庈䧊公", 7), "", 0);
		Top = element.ᜁ(TextLineFormatCollection.b("心嗀䃂来䏆午䇊其䧎公䃒乄剆冈夊嗌䇎来娂嗄䏆其娊儌䇎庀䳒姄奆庈䧊公", 7), "", 0);
		Right = element.ᜁ(TextLineFormatCollection.b("心嗀䃂来䏆午䇊其䧎公䃒乄剆冈夊嗌䇎来娂嗄䏆其娊儌䇎庀䳒姄奆庈䧊公", 7), "", 0);
		Bottom = element.ᜁ(TextLineFormatCollection.b("心嗀䃂来䏆午䇊其䧎公䃒乄剆冈夊嗌䇎来娂嗄䏆其娊儌䇎庀䳒姄奆庈䧊公", 7), "", 0);
		Width = element.ᜁ(TextLineFormatCollection.b("心嗀䃂来䏆午䇊其䧎公䃒乄剆冈夊嗌䇎来娂嗄䏆其娊儌䇎庀䳒姄奆庈䧊公", 7), "", 0);
		Height = element.ᜁ(TextLineFormatCollection.b("心嗀䃂来䏆午䇊其䧎公䃒乄剆冈夊嗌䇎来娂嗄䏆其娊儌䇎庀䳒姄奆庈䧊公", 7), "", 0);
		// Whatever this returns is kept in attributes and decides whether a style is built below.
		attributes = element.ᜀ(TextLineFormatCollection.b("心嗀䃂来䏆午䇊其䧎公䃒乄剆冈夊嗌䇎来娂嗄䏆其娊儌䇎庀䳒姄奆庈䧊公", 7), TextLineFormatCollection.b("心嗀䃂来䏆午䇊其䧎公䃒乄剆冈夊嗌䇎来娂嗄䏆其娊儌䇎庀䳒姄奆庈䧊公", 7));
		if (attributes != null)
		{
			// The style is built with no slide and then filled from the fetched node; when
			// attributes is null, ShapeStyleSetting keeps its earlier value.
			ShapeStyleSetting = new ShapeStyle((IActiveSlide)null);
			ShapeStyleSetting.ᜁ(attributes);
		}
		identifier.ᜀ(element, TextLineFormatCollection.b("心嗀䃂来䏆午䇊其䧎公䃒乄剆冈夊嗌䇎来娂嗄䏆其娊儌䇎庀䳒姄奆庈䧊公", 7));
		// ElementBase reads its own part last, after this class's values and identity are in
		// place.
		base.ReadAttributes(element);
	}

	internal override void WriteAttributes(XmlElementNode element)
	{
		// Writes follow the read order; string and bool calls pass an empty string or false as the
		// last argument, and int calls pass int.MaxValue.
		element.ᜀ(TextLineFormatCollection.b("받弝马零非甡遥崧愩㪫愭嚯撱两崳ᔵ夷㊹愻搽㊿頳崯渫㈭弯猱挳朵晩䥯渫㈭嚯", 12), "", Title, "");
		element.ᜀ(TextLineFormatCollection.b("받弝马零非甡遥崧愩㪫愭嚯撱两崳ᔵ夷㊹愻搽㊿頳崯渫㈭弯猱挳朵晩䥯渫㈭嚯", 12), "", Subtitle, "");
		element.ᜀ(TextLineFormatCollection.b("받弝马零非甡遥崧愩㪫愭嚯撱两崳ᔵ夷㊹愻搽㊿頳崯渫㈭弯猱挳朵晩䥯渫㈭嚯", 12), "", Footer, "");
		element.ᜀ(TextLineFormatCollection.b("받弝马零非甡遥崧愩㪫愭嚯撱两崳ᔵ夷㊹愻搽㊿頳崯渫㈭弯猱挳朵晩䥯渫㈭嚯", 12), "", Rank, int.MaxValue);
		element.ᜀ(TextLineFormatCollection.b("받弝马零非甡遥崧愩㪫愭嚯撱两崳ᔵ夷㊹愻搽㊿頳崯渫㈭弯猱挳朵晩䥯渫㈭嚯", 12), "", Weight, int.MaxValue);
		element.ᜀ(TextLineFormatCollection.b("받弝马零非甡遥崧愩㪫愭嚯撱两崳ᔵ夷㊹愻搽㊿頳崯渫㈭弯猱挳朵晩䥯渫㈭嚯", 12), "", Owner, "");
		element.ᜀ(TextLineFormatCollection.b("받弝马零非甡遥崧愩㪫愭嚯撱两崳ᔵ夷㊹愻搽㊿頳崯渫㈭弯猱挳朵晩䥯渫㈭嚯", 12), "", Author, "");
		element.ᜀ(TextLineFormatCollection.b("받弝马零非甡遥崧愩㪫愭嚯撱两崳ᔵ夷㊹愻搽㊿頳崯渫㈭弯猱挳朵晩䥯渫㈭嚯", 12), "", Note, "");
		element.ᜀ(TextLineFormatCollection.b("받弝马零非甡遥崧愩㪫愭嚯撱两崳ᔵ夷㊹愻搽㊿頳崯渫㈭弯猱挳朵晩䥯渫㈭嚯", 12), "", Remark, "");
		element.ᜀ(TextLineFormatCollection.b("받弝马零非甡遥崧愩㪫愭嚯撱两崳ᔵ夷㊹愻搽㊿頳崯渫㈭弯猱挳朵晩䥯渫㈭嚯", 12), "", Tag, "");
		element.ᜀ(TextLineFormatCollection.b("받弝马零非甡遥崧愩㪫愭嚯撱两崳ᔵ夷㊹愻搽㊿頳崯渫㈭弯猱挳朵晩䥯渫㈭嚯", 12), "", Code, "");
		element.ᜀ(TextLineFormatCollection.b("받弝马零非甡遥崧愩㪫愭嚯撱两崳ᔵ夷㊹愻搽㊿頳崯渫㈭弯猱挳朵晩䥯渫㈭嚯", 12), "", IsLocked, false);
		// Category goes through a different three-argument call, unlike the fields around it.
		element.ᜁ(TextLineFormatCollection.b("받弝马零非甡遥崧愩㪫愭嚯撱两崳ᔵ夷㊹愻搽㊿頳崯渫㈭弯猱挳朵晩䥯渫㈭嚯", 12), "", Category);
		element.ᜀ(TextLineFormatCollection.b("받弝马零非甡遥崧愩㪫愭嚯撱两崳ᔵ夷㊹愻搽㊿頳崯渫㈭弯猱挳朵晩䥯渫㈭嚯", 12), "", Visible, false);
		element.ᜀ(TextLineFormatCollection.b("받弝马零非甡遥崧愩㪫愭嚯撱两崳ᔵ夷㊹愻搽㊿頳崯渫㈭弯猱挳朵晩䥯渫㈭嚯", 12), "", Priority, int.MaxValue);
		element.ᜀ(TextLineFormatCollection.b("받弝马零非甡遥崧愩㪫愭嚯撱两崳ᔵ夷㊹愻搽㊿頳崯渫㈭弯猱挳朵晩䥯渫㈭嚯", 12), "", IsHidden, false);
		element.ᜀ(TextLineFormatCollection.b("받弝马零非甡遥崧愩㪫愭嚯撱两崳ᔵ夷㊹愻搽㊿頳崯渫㈭弯猱挳朵晩䥯渫㈭嚯", 12), "", IsReadOnly, false);
		// Opacity and Offset are written only when nonzero, so a value of 0 makes no write call,
		// while the other ints are always passed on.
		if (Opacity != 0)
		{
			element.ᜀ(TextLineFormatCollection.b("받弝马零非甡遥崧愩㪫愭嚯撱两崳ᔵ夷㊹愻搽㊿頳崯渫㈭弯猱挳朵晩䥯渫㈭嚯", 12), "", Opacity, int.MaxValue);
		}
		if (Offset != 0)
		{
			element.ᜀ(TextLineFormatCollection.b("받弝马零非甡遥崧愩㪫愭嚯撱两崳ᔵ夷㊹愻搽㊿頳崯渫㈭弯猱挳朵晩䥯渫㈭嚯", 12), "", Offset, int.MaxValue);
		}
		element.ᜀ(TextLineFormatCollection.b("받弝马零非甡遥崧愩㪫愭嚯撱两崳ᔵ夷㊹愻搽㊿頳崯渫㈭弯猱挳朵晩䥯渫㈭嚯", 12), "", IsEnabled, false);
		element.ᜀ(TextLineFormatCollection.b("받弝马零非甡遥崧愩㪫愭嚯撱两崳ᔵ夷㊹愻搽㊿頳崯渫㈭弯猱挳朵晩䥯渫㈭嚯", 12), "", Left, int.MaxValue);
		element.ᜀ(TextLineFormatCollection.b("받弝马零非甡遥崧愩㪫愭嚯撱两崳ᔵ夷㊹愻搽㊿頳崯渫㈭弯猱挳朵晩䥯渫㈭嚯", 12), "", Top, int.MaxValue);
		element.ᜀ(TextLineFormatCollection.b("받弝马零非甡遥崧愩㪫愭嚯撱两崳ᔵ夷㊹愻搽㊿頳崯渫㈭弯猱挳朵晩䥯渫㈭嚯", 12), "", Right, int.MaxValue);
		element.ᜀ(TextLineFormatCollection.b("받弝马零非甡遥崧愩㪫愭嚯撱两崳ᔵ夷㊹愻搽㊿頳崯渫㈭弯猱挳朵晩䥯渫㈭嚯", 12), "", Bottom, int.MaxValue);
		element.ᜀ(TextLineFormatCollection.b("받弝马零非甡遥崧愩㪫愭嚯撱两崳ᔵ夷㊹愻搽㊿頳崯渫㈭弯猱挳朵晩䥯渫㈭嚯", 12), "", Width, int.MaxValue);
		element.ᜀ(TextLineFormatCollection.b("받弝马零非甡遥崧愩㪫愭嚯撱两崳ᔵ夷㊹愻搽㊿頳崯渫㈭弯猱挳朵晩䥯渫㈭嚯", 12), "", Height, int.MaxValue);
		// An instance whose read found no style node writes no style output here.
		if (ShapeStyleSetting != null)
		{
			ShapeStyleSetting.ᜀ(element.ᜇ(TextLineFormatCollection.b("받弝马零非甡遥崧愩㪫愭嚯撱两崳ᔵ夷㊹愻搽㊿頳崯渫㈭弯猱挳朵晩䥯渫㈭嚯", 12), TextLineFormatCollection.b("받弝马零非甡遥崧愩㪫愭嚯撱两崳ᔵ夷㊹愻搽㊿頳崯渫㈭弯猱挳朵晩䥯渫㈭嚯", 12)));
		}
		// The identity and then the base class write last, in the same order ReadAttributes used.
		identifier.ᜁ(element, TextLineFormatCollection.b("받弝马零非甡遥崧愩㪫愭嚯撱两崳ᔵ夷㊹愻搽㊿頳崯渫㈭弯猱挳朵晩䥯渫㈭嚯", 12));
		base.WriteAttributes(element);
	}

	/// <summary>
	/// Copies every plain string, int and bool field by value, but the copy keeps a null style, a
	/// null attributes node and its own new identity.
	/// </summary>
	internal ShapeTextProperties CopyStyle()
	{
		ShapeTextProperties copy = new ShapeTextProperties();
		copy.Title = Title;
		copy.Subtitle = Subtitle;
		copy.Footer = Footer;
		copy.Rank = Rank;
		copy.Weight = Weight;
		copy.Owner = Owner;
		copy.Author = Author;
		copy.Note = Note;
		copy.Remark = Remark;
		copy.Tag = Tag;
		copy.Code = Code;
		copy.IsLocked = IsLocked;
		copy.Category = Category;
		copy.Visible = Visible;
		copy.Priority = Priority;
		copy.IsHidden = IsHidden;
		copy.IsReadOnly = IsReadOnly;
		copy.Opacity = Opacity;
		copy.Offset = Offset;
		copy.Spacing = Spacing;
		copy.Margin = Margin;
		copy.IsEnabled = IsEnabled;
		copy.Left = Left;
		copy.Top = Top;
		copy.Right = Right;
		copy.Bottom = Bottom;
		copy.Width = Width;
		copy.Height = Height;
		return copy;
	}

	/// <summary>
	/// Width2 and Height2 only read; the public fields are the only way to set these values.
	/// </summary>
	internal int Width2()
	{
		return Width;
	}

	internal int Height2()
	{
		return Height;
	}

	/// <summary>
	/// Each get and set pair ending in 2 reads or replaces one field directly, with no checks, so
	/// any value goes straight in.
	/// </summary>
	internal string Title2()
	{
		return Title;
	}

	internal void Title2(string value)
	{
		Title = value;
	}

	internal string Subtitle2()
	{
		return Subtitle;
	}

	internal void Subtitle2(string value)
	{
		Subtitle = value;
	}

	internal string Footer2()
	{
		return Footer;
	}

	internal void Footer2(string value)
	{
		Footer = value;
	}

	internal int Rank2()
	{
		return Rank;
	}

	internal void Rank2(int value)
	{
		Rank = value;
	}

	internal int Weight2()
	{
		return Weight;
	}

	internal void Weight2(int value)
	{
		Weight = value;
	}

	internal string Owner2()
	{
		return Owner;
	}

	internal void Owner2(string value)
	{
		Owner = value;
	}

	internal string Author2()
	{
		return Author;
	}

	internal void Author2(string value)
	{
		Author = value;
	}

	internal string Note2()
	{
		return Note;
	}

	internal void Note2(string value)
	{
		Note = value;
	}

	internal string Remark2()
	{
		return Remark;
	}

	internal void Remark2(string value)
	{
		Remark = value;
	}

	internal string Tag2()
	{
		return Tag;
	}

	internal void Tag2(string value)
	{
		Tag = value;
	}

	internal string Code2()
	{
		return Code;
	}

	internal void Code2(string value)
	{
		Code = value;
	}

	internal string Category2()
	{
		return Category;
	}

	internal void Category2(string value)
	{
		Category = value;
	}

	internal bool IsVisible()
	{
		return Visible;
	}

	internal void IsVisible(bool value)
	{
		Visible = value;
	}

	/// <summary>
	/// Returns null until ReadAttributes builds a style, since no other method here sets it.
	/// </summary>
	internal ShapeStyle Style()
	{
		return ShapeStyleSetting;
	}

	internal ShapeIdentity Identifier()
	{
		// Returns the live object, so changes made through it show up in later writes.
		return identifier;
	}

	/// <summary>
	/// Later reads and writes go through the object given here.
	/// </summary>
	internal void Identifier(ShapeIdentity value)
	{
		identifier = value;
	}
}
