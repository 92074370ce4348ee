/*
 * Holds a list of colors, a direction mode and a three-way kind, all read from and written to an
 * ElementNode. Load maps one attribute to Mode and another to Trio, then rebuilds the color list
 * with one ColorFormat per child node. The write method sets the mode attribute, then one chosen
 * by Trio, then has each color write itself into the node.
 */
using Spire.Presentation;
using Spire.Presentation.Collections;
using Spire.Presentation.Drawing;
using System.Collections.Generic;

internal abstract class ColorListBase : ElementBase2
{
	/// <summary>
	/// Load sets this to Clockwise when the attribute is absent or matches, and to CounterClockwise
	/// for any other value.
	/// </summary>
	internal ColorSource Mode;

	/// <summary>
	/// Load leaves this unchanged when the attribute text matches none of the three values.
	/// </summary>
	internal TrioKind Trio;

	internal List<ColorFormat> ColorItems;

	internal ColorKind ListKind;

	[System.Runtime.CompilerServices.SpecialName]
	internal abstract ColorKind Kind();

	/// <summary>
	/// Creates the list on the first call, so callers of Colors never get null.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal List<ColorFormat> Colors()
	{
		if (ColorItems == null)
		{
			ColorItems = new List<ColorFormat>();
		}
		return ColorItems;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal TrioKind State()
	{
		return Trio;
	}

	internal override void Load(ElementNode A_0)
	{
		string mode = A_0.dcg(TextLineFormatCollection.b("剙匚劜勜匚劜", 17), TextLineFormatCollection.b("劙奍剘叝剘剘", 17), ColorSource.Clockwise.ToString());
		Mode = (mode == ColorSource.Clockwise.ToString()) ? ColorSource.Clockwise : ColorSource.CounterClockwise;
		// This read uses a null default, so a missing attribute matches no branch below and Trio
		// keeps its value.
		string text = A_0.dcg(TextLineFormatCollection.b("剙匚劜勜匚劜", 17), TextLineFormatCollection.b("劙奍剘叝剘剘", 17), null);
		if (text == TextLineFormatCollection.b("剙匚剛双卙匛唚", 17))
		{
			Trio = TrioKind.Span;
		}
		else if (text == TextLineFormatCollection.b("剙匚剛可卙匛唚", 17))
		{
			Trio = TrioKind.Cycle;
		}
		else if (text == TextLineFormatCollection.b("剙匚劜匜匚喝卡匛劜", 17))
		{
			Trio = TrioKind.Repeat;
		}
		// The list is cleared first, so loading the same object twice does not append to the
		// earlier colors.
		Colors().Clear();
		foreach (ElementNode childNode in A_0.ChildNodes)
		{
			// Each color is created with no slide and fills itself from its child node, so list
			// order follows child order.
			ColorFormat colorFormat = new ColorFormat((IActiveSlide)null);
			colorFormat.bezy(childNode);
			Colors().Add(colorFormat);
		}
	}

	internal override void __n5feceb66ffc86f38d952786c(ElementNode A_0)
	{
		string text = TextLineFormatCollection.b("剙匚劜勜匚劜", 10);
		string text2 = TextLineFormatCollection.b("劙奍剘叝剘剘", 10);
		string text3;
		if (Mode == ColorSource.Clockwise)
		{
			text3 = TextLineFormatCollection.b("剙匚剛双卙匛唚", 10);
		}
		else
		{
			text3 = TextLineFormatCollection.b("剙匚剛可卙匛唚", 10);
		}
		A_0.dcg(text, text2, text3, null);
		// A Trio value outside these three cases writes nothing here.
		switch (Trio)
		{
		case TrioKind.Span:
			A_0.dcg(TextLineFormatCollection.b("剙匚劜勜匚劜", 10), TextLineFormatCollection.b("劙奍剘叝剘剘", 10), TextLineFormatCollection.b("剙匚剛群卙匛唚", 10), null);
			break;
		case TrioKind.Cycle:
			A_0.dcg(TextLineFormatCollection.b("剙匚劜勜匚劜", 10), TextLineFormatCollection.b("劙奍剘叝剘剘", 10), TextLineFormatCollection.b("剙匚剛可卙匛唚", 10), null);
			break;
		case TrioKind.Repeat:
			A_0.dcg(TextLineFormatCollection.b("剙匚劜勜匚劜", 10), TextLineFormatCollection.b("劙奍剘叝剘剘", 10), TextLineFormatCollection.b("剙匚劜匜匚喝卡匛劜", 10), null);
			break;
		}
		foreach (ColorFormat item in ColorItems)
		{
			item.bezw(A_0, null, TextLineFormatCollection.b("劙奍剘叝剘劙", 10), false);
		}
	}
}
