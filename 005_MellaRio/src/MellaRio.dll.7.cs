/*
 * Builds a chart data label's text from the series name, category, value and percent, then either
 * measures the box that text needs or draws it. Both methods find the point's label (or the series
 * default), choose the category source and format list by the entry's kind, and format each part
 * through agv.ᜀ. The measuring method adds the key width and agv.llo padding to the measured text,
 * and the drawing method takes the same amounts out of its bounds, so the two must change
 * together. The drawing method also writes the bounds into format.vaa() before drawing.
 */
using System;
using System.Collections;
using System.Drawing;
internal
partial
	struct spr᪵
{
#region Methods
/// <summary>
/// Returns the label's size, or 0×0 when no text results; when pointIndex is -1 the caller's value
/// is formatted instead of the label's own value.
/// </summary>
internal static System.Drawing.SizeF ᜀ(hh renderer
	, spr⃫ chart
	, int seriesIndex
	, int pointIndex
	, double percent
	, float maxWidth
	, float maxHeight
	, double value)
{
	int textKey = 0;
	auh entry = chart.ᜁ(seriesIndex);
	ayk owner = entry.ᜯ();
	bkf label = entry.ᜏ().ᜁ(pointIndex);
	// A point without its own label uses the entry's default label, so later calls on label assume
	// it is not null.
	if (label == null)
	{
		label = entry.ᝄ();
	}
	bko kind = entry.ᝁ();
	sprᤵ source;
	System.Collections.ArrayList values;
	// The entry's kind decides which owner source supplies category values and which format list
	// pairs with them; both are indexed by the same pointIndex.
	if (kind != bko.ᜀ)
	{
		source = owner.rbt();
		values = owner.ᜪ().ᜊ();
	}
	else
	{
		source = owner.rbs();
		values = owner.ᜪ().ᜅ();
	}
	bpa format = label.ᜠ();
	string seriesName = entry.ᝅ();
	
	// An out-of-range pointIndex, including -1, gives a blank format, linked false, and a category
	// text from RecordTableEnumerator.b.
	string categoryFormat = pointIndex >= 0 && pointIndex < values.Count
		? ((sprṖ)values[pointIndex]).ᜆ()
		: "";
	bool linked = pointIndex >= 0 && pointIndex < values.Count && ((sprṖ)values[pointIndex]).ᜅ();
	string categoryText = pointIndex >= 0 && pointIndex < source.trq.Count
		? agv.ᜀ(owner.__ne2b4ca2484e9486a5fed8934(), source.trq[pointIndex], categoryFormat, linked)
		: MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", textKey);
	
	// Showing percent forces useLabelFormat on, so the first branch below runs only when both ᜃ
	// and ᜐ are false.
	bool useLabelFormat = format.ᜃ();
	if (format.ᜐ())
	{
		useLabelFormat = true;
	}
	string valueFormat = format.ᜐ() ? "" : format.__ndaa8f60f065c43639695d66b();
	string valueText;
	// The two pointIndex == -1 branches are identical; the choice of format matters only for a
	// real point, where useLabelFormat picks the label's own format and flag over the label
	// format's.
	if (!useLabelFormat)
	{
		if (pointIndex == -1)
		{
			valueText = agv.ᜀ(owner.__ne2b4ca2484e9486a5fed8934(), (object)value, valueFormat, format.__n8e460346e8391531988bbcb9());
		}
		else
		{
			valueText = agv.ᜀ(owner.__ne2b4ca2484e9486a5fed8934(), (object)label.__nf49f21b85715087a7275ff65(), valueFormat, format.__n8e460346e8391531988bbcb9());
		}
	}
	else if (pointIndex == -1)
	{
		valueText = agv.ᜀ(owner.__ne2b4ca2484e9486a5fed8934(), (object)value, valueFormat, format.__n8e460346e8391531988bbcb9());
	}
	else
	{
		valueText = agv.ᜀ(owner.__ne2b4ca2484e9486a5fed8934(), (object)label.__nf49f21b85715087a7275ff65(), label.ᜆ(), label.__n01485efd6a05ab365aec7ee8());
	}
	
	string percentText;
	// When ᜃ is false, the label format's number format is used unless it is blank; otherwise a
	// fallback from RecordTableEnumerator.b is used with the flag false.
	if (!format.ᜃ())
	{
		string percentFormat = format.__ndaa8f60f065c43639695d66b() == ""
			? MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", textKey)
			: format.__ndaa8f60f065c43639695d66b();
		percentText = agv.ᜀ(owner.__ne2b4ca2484e9486a5fed8934(), (object)percent, percentFormat, format.__n8e460346e8391531988bbcb9());
	}
	else
	{
		percentText = agv.ᜀ(owner.__ne2b4ca2484e9486a5fed8934(), (object)percent, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", textKey), false);
	}
	
	string separator = agv.ᜀ(format);
	System.Drawing.Font font = format.vaa().__n31947bfb9e0da96472aaac41();
	int alignment = format.__n6235e2d6b703075f237d6e78();
	sprἄ border = format.ᜋ();
	sprἄ fill = format.__nb90eea43b1018d208bd0d121();
	System.Drawing.SizeF keySize = new System.Drawing.SizeF((float)format.vab(), (float)format.vac());
	
	// A non-null custom text from format.ᜆ() replaces the composed text. Otherwise the parts go in
	// the fixed order series, category, value, percent, and a separator comes only after text that
	// is not blank, e.g. name "A", value "3" and separator ", " give "A, 3".
	string text = "";
	if (format.ᜆ() != null)
	{
		text = format.ᜆ();
	}
	else
	{
		if (format.__nf49f21b85715087a7275ff65())
		{
			text += seriesName;
		}
		if (format.__ne22aa5195d3e052c35b9387e())
		{
			if (text != "")
			{
				text += separator;
			}
			text += categoryText;
		}
		if (format.__n956e6de7a9f35b6174829277())
		{
			if (text != "")
			{
				text += separator;
			}
			text += valueText;
		}
		if (format.ᜐ())
		{
			if (text != "")
			{
				text += separator;
			}
			text += percentText;
		}
	}
	
	System.Drawing.SizeF available = new System.Drawing.SizeF(maxWidth, maxHeight);
	// Measurement runs before the empty check, so a blank text still goes through aue.ᜁ, but its
	// result is thrown away.
	System.Drawing.Size measured = aue.ᜁ(renderer, text, alignment, font, available, border, fill);
	if (text == "")
	{
		return new System.Drawing.SizeF(0F
			, 0F);
	}
	System.Drawing.SizeF result;
	// Width gets the key width and 2·agv.llo only when the key is shown, while height always gets
	// 2·agv.llo; e.g. a 40×12 text with an 8-wide key and llo 2 gives 52×16.
	if (format.ᜎ())
	{
		result = new System.Drawing.SizeF(measured.Width + keySize.Width, (float)measured.Height);
	}
	else
	{
		result = new System.Drawing.SizeF((float)measured.Width, (float)measured.Height);
	}
	if (format.ᜎ())
	{
		result.Width += 2 * agv.llo;
	}
	result.Height += 2 * agv.llo;
	return result;
	}
	internal static void ᜀ(hh renderer
	, ayk chart
	, int seriesIndex
	, int pointIndex
	, double percent
	, System.Drawing.RectangleF bounds
	, double value)
{
	// The key passed to RecordTableEnumerator.b differs from the measuring method's 0, so fallback
	// texts may differ between measuring and drawing.
	int textKey = 16;
	// The chart may change the bounds by ref before anything is laid out, so every position below
	// uses the changed value.
	chart.ᜀ(ref bounds);
	auh entry = chart.ᜪ().ᜁ(seriesIndex);
	bkf label = entry.ᜏ().ᜁ(pointIndex);
	if (label == null)
	{
		label = entry.ᝄ();
	}
	bko kind = entry.ᝁ();
	sprᤵ source;
	System.Collections.ArrayList values;
	if (kind != bko.ᜀ)
	{
		source = chart.rbt();
		values = chart.ᜪ().ᜊ();
	}
	else
	{
		source = chart.rbs();
		values = chart.ᜪ().ᜅ();
	}
	bpa format = label.ᜠ();
	string seriesName = entry.ᝅ();
	
	string categoryFormat = pointIndex >= 0 && pointIndex < values.Count
		? ((sprṖ)values[pointIndex]).ᜆ()
		: "";
	bool linked = pointIndex >= 0 && pointIndex < values.Count && ((sprṖ)values[pointIndex]).ᜅ();
	string categoryText = pointIndex >= 0 && pointIndex < source.trq.Count
		? agv.ᜀ(chart.__ne2b4ca2484e9486a5fed8934(), source.trq[pointIndex], categoryFormat, linked)
		: MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", textKey);
	// Mismatch flags are set only for in-range points; they later turn the text red.
	bool categoryMismatch = false;
	if (pointIndex >= 0 && pointIndex < source.trq.Count)
	{
		categoryMismatch = agv.ᜀ(source.trq[pointIndex], categoryFormat);
	}
	
	bool useLabelFormat = format.ᜃ();
	if (format.ᜐ())
	{
		useLabelFormat = true;
	}
	string valueFormat = format.ᜐ() ? "" : format.__ndaa8f60f065c43639695d66b();
	bool valueMismatch = false;
	string valueText;
	if (!useLabelFormat)
	{
		if (pointIndex == -1)
		{
			valueText = agv.ᜀ(chart.__ne2b4ca2484e9486a5fed8934(), (object)value, valueFormat, format.__n8e460346e8391531988bbcb9());
		}
		else
		{
			valueText = agv.ᜀ(chart.__ne2b4ca2484e9486a5fed8934(), (object)label.__nf49f21b85715087a7275ff65(), valueFormat, format.__n8e460346e8391531988bbcb9());
		}
	}
	else if (pointIndex == -1)
	{
		valueText = agv.ᜀ(chart.__ne2b4ca2484e9486a5fed8934(), (object)value, valueFormat, format.__n8e460346e8391531988bbcb9());
	}
	else
	{
		valueText = agv.ᜀ(chart.__ne2b4ca2484e9486a5fed8934(), (object)label.__nf49f21b85715087a7275ff65(), label.ᜆ(), label.__n01485efd6a05ab365aec7ee8());
		// A value mismatch is checked only for a real point using the label's own format.
		valueMismatch = agv.ᜀ((object)label.__nf49f21b85715087a7275ff65(), label.ᜆ());
	}
	
	string percentText;
	if (!format.ᜃ())
	{
		string percentFormat = format.__ndaa8f60f065c43639695d66b() == ""
			? MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", textKey)
			: format.__ndaa8f60f065c43639695d66b();
		percentText = agv.ᜀ(chart.__ne2b4ca2484e9486a5fed8934(), (object)percent, percentFormat, format.__n8e460346e8391531988bbcb9());
	}
	else
	{
		percentText = agv.ᜀ(chart.__ne2b4ca2484e9486a5fed8934(), (object)percent, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", textKey), false);
	}
	
	string separator = agv.ᜀ(format);
	System.Drawing.Font font = format.vaa().__n31947bfb9e0da96472aaac41();
	System.Drawing.Color color = format.vaa().ᜉ();
	int alignment = format.__n6235e2d6b703075f237d6e78();
	sprἄ border = format.ᜋ();
	sprἄ fill = format.__nb90eea43b1018d208bd0d121();
	System.Drawing.SizeF keySize = new System.Drawing.SizeF((float)format.vab(), (float)format.vac());
	// Set fic first, copy it to fib, then call ᜐ; this order changes state on the format's vaa()
	// object that other code can see.
	format.vaa().fic = new System.Drawing.Rectangle((int)bounds.X, (int)bounds.Y, (int)bounds.Width, (int)bounds.Height);
	format.vaa().fib = format.vaa().fic;
	format.vaa().ᜐ();
	
	// The insets match the measuring method's padding: e.g. X=10, W=60, llo=2 with an 8-wide key
	// give left 12+8=20 and width 56−8=48.
	int left = format.ᜎ() ? (int)(bounds.X + agv.llo) : (int)bounds.X;
	int top = (int)bounds.Y + agv.llo;
	int width = format.ᜎ() ? (int)(bounds.Width - 2 * agv.llo) : (int)bounds.Width;
	int height = (int)bounds.Height - 2 * agv.llo;
	if (format.ᜎ())
	{
		// The key is drawn at the top-left inside the padding and before the empty-text check, so
		// it still appears when the label has no text.
		System.Drawing.RectangleF keyBounds = new System.Drawing.RectangleF(bounds.X + agv.llo, bounds.Y + agv.llo, keySize.Width, keySize.Height);
		sprⱞ.ᜀ(renderer, keyBounds, entry, pointIndex);
		left += (int)keySize.Width;
		width -= (int)keySize.Width;
	}
	
	string text = "";
	if (format.ᜆ() != null)
	{
		text = format.ᜆ();
	}
	else
	{
		if (format.__nf49f21b85715087a7275ff65())
		{
			text += seriesName;
		}
		if (format.__ne22aa5195d3e052c35b9387e())
		{
			if (text != "")
			{
				text += separator;
			}
			text += categoryText;
		}
		if (format.__n956e6de7a9f35b6174829277())
		{
			if (text != "")
			{
				text += separator;
			}
			text += valueText;
		}
		if (format.ᜐ())
		{
			if (text != "")
			{
				text += separator;
			}
			text += percentText;
		}
	}
	
	if (text == "")
	{
		return;
	}
	System.Drawing.Rectangle textBounds = new System.Drawing.Rectangle(left, top, width, height);
	// Red replaces the font color when either the category or the value is flagged against its
	// format.
	if (categoryMismatch || valueMismatch)
	{
		color = System.Drawing.Color.Red;
	}
	ᜀ(renderer, format, textBounds, text, alignment, font, color, border, fill);
	}
#endregion Methods
}
