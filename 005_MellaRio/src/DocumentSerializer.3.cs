/*
 * Copies chart and cell formatting from the sheet's record objects onto matching writer objects.
 * The cell-level copies pick format, style, text run and brush through a fallback chain: an
 * element's own value, then the record's, then the record's uti() default, and they write only the
 * values that end up non-null. The sheet-level methods read from the shared sheet field and write
 * into chartWriter. The hasPalette flag changes several defaults along the way. WriteContent calls
 * WriteColorPalette once the anchor's ᜆ() is non-null.
 */
using System;
using System.Drawing;

internal partial class DocumentSerializer : IDisposable
{
	/// <summary>
	/// Each of the first three settings takes the record's own value and falls back to
	/// record.uti(); if both are null, that write is skipped. The brush has no fallback, and
	/// writer.ᜈ receives record.ᜏ() after all other writes.
	/// </summary>
	private void CopyNode(CellRecord4 record, CellWriter2 writer)
	{
		CellFormat6 format;
		if (record.usy() != null)
		{
			format = record.usy();
		}
		else
		{
			format = record.uti().ᜊ();
		}
		if (format != null)
		{
			WriteCellProperties(format, writer.ᜆ());
		}
		BaseSettings settings;
		if (record.usw() != null)
		{
			settings = record.usw();
		}
		else
		{
			settings = record.uti().ᜧ();
		}
		if (settings != null)
		{
			WriteCellStyle(settings, writer.ᜅ());
		}
		sprẞ run;
		if (record.utj() != null)
		{
			run = record.utj();
		}
		else
		{
			run = record.uti().qwt();
		}
		if (run != null)
		{
			WriteTextRun(run, writer.ᜇ());
		}
		BrushStyle brush = record.ᝉ();
		if (brush != null)
		{
			WriteNode(brush, writer.ᜈ(), record.ᝍ());
		}
		writer.ᜈ(record.ᜏ());
	}

	/// <summary>
	/// If no element exists at index, the record-level defaults are written as in CopyNode, except
	/// that ᜏ() is written first. Otherwise each value is looked up in three steps: element,
	/// record, then record.uti(). For example, an element with no PeekSource on a record whose
	/// usy() is null takes uti().ᜊ().
	/// </summary>
	private void CopyElement(CellRecord4 record, CellWriter2 writer, int index)
	{
		sprỀ element = record.ᜆ().ᜆ(index);
		if (element == null)
		{
			writer.ᜈ(record.ᜏ());
			CellFormat6 defaultFormat = record.usy();
			if (defaultFormat == null)
			{
				defaultFormat = record.uti().ᜊ();
			}
			if (defaultFormat != null)
			{
				WriteCellProperties(defaultFormat, writer.ᜆ());
			}
			BaseSettings defaultSettings = record.usw();
			if (defaultSettings == null)
			{
				defaultSettings = record.uti().ᜧ();
			}
			if (defaultSettings != null)
			{
				WriteCellStyle(defaultSettings, writer.ᜅ());
			}
			sprẞ defaultRun = record.utj();
			if (defaultRun == null)
			{
				defaultRun = record.uti().qwt();
			}
			if (defaultRun != null)
			{
				WriteTextRun(defaultRun, writer.ᜇ());
			}
			BrushStyle defaultBrush = record.ᝉ();
			if (defaultBrush != null)
			{
				WriteNode(defaultBrush, writer.ᜈ(), record.ᝍ());
			}
			return;
		}
		writer.ᜈ(element.Visible);
		if (!element.IsEmpty)
		{
			// Length is written only for a non-empty element, and it is narrowed to float.
			writer.ᜀ((float)element.Length);
		}
		CellFormat6 format;
		if (element.PeekSource() != null)
		{
			format = element.PeekSource();
		}
		else
		{
			format = record.usy();
		}
		if (format == null)
		{
			format = record.uti().ᜊ();
		}
		if (format != null)
		{
			WriteCellProperties(format, writer.ᜆ());
		}
		BaseSettings settings;
		if (element.PeekOutline() != null)
		{
			settings = element.PeekOutline();
		}
		else
		{
			settings = record.usw();
		}
		if (settings == null)
		{
			settings = record.uti().ᜧ();
		}
		if (settings != null)
		{
			WriteCellStyle(settings, writer.ᜅ());
		}
		sprẞ run;
		if (element.PeekContext() != null)
		{
			run = element.PeekContext();
		}
		else
		{
			run = record.utj();
		}
		if (run == null)
		{
			run = record.uti().qwt();
		}
		if (run != null)
		{
			WriteTextRun(run, writer.ᜇ());
		}
		BrushStyle brush;
		if (element.PeekBrush() != null)
		{
			brush = element.PeekBrush();
		}
		else
		{
			brush = record.ᝉ();
		}
		if (brush != null)
		{
			WriteNode(brush, writer.ᜈ(), record.ᝍ());
		}
	}

	private void WriteDocumentInfo()
	{
		WriteStyleColors(sheet.ᜯ(), chartWriter.ᜎ());
		chartWriter.ᜎ().ᜀ(sheet.jei().ញ());
		chartWriter.ᜎ().ᜁ(sheet.jei().eoo());
	}

	private void WriteRunProperties()
	{
		WriteStyleColors(sheet.jet(), chartWriter.__n01485efd6a05ab365aec7ee8());
		// Both bits of the mask 24 must be set, so values 24 and 31 pass while 8 or 16 alone do
		// not.
		if ((sheet.ᝈ() & 24) == 24)
		{
			chartWriter.__n01485efd6a05ab365aec7ee8().ᜂ(sheet.jet().jbs());
			chartWriter.__n01485efd6a05ab365aec7ee8().ᜃ(sheet.jet().ᝎ());
			chartWriter.__n01485efd6a05ab365aec7ee8().ᜀ(sheet.jet().ᜌ());
			chartWriter.__n01485efd6a05ab365aec7ee8().ᜁ(sheet.jet().ᜍ());
		}
		chartWriter.ᜀ(sheet.jet().ᝍ());
		// With a palette, when ᝍ() holds and jbl() or ᝑ() is false, these writes replace the four
		// values set above with the alternate getters; ᜃ is cleared first.
		if (hasPalette && sheet.jet().ᝍ() && (!sheet.jet().jbl() || !sheet.jet().ᝑ()))
		{
			chartWriter.__n01485efd6a05ab365aec7ee8().ᜃ(false);
			chartWriter.__n01485efd6a05ab365aec7ee8().ᜂ(sheet.jet().ᜄ());
			chartWriter.__n01485efd6a05ab365aec7ee8().ᜃ(sheet.jet().ᜀ());
			chartWriter.__n01485efd6a05ab365aec7ee8().ᜀ(sheet.jet().ᜁ());
			chartWriter.__n01485efd6a05ab365aec7ee8().ᜁ(sheet.jet().ᜅ());
		}
	}

	private void WriteDocumentSettings()
	{
		CopyAttribute(sheet.jeu(), chartWriter.ᜆ());
		CopyAttribute(sheet.jev(), chartWriter.ᜈ());
		CopyAttribute(sheet.ᜑ(), chartWriter.ᜇ());
		CopyAttribute(sheet.jew(), chartWriter.ᜉ());
		// A series is skipped when BlankTest.ᜃ rejects it or its ᜮ() is set. Every other series
		// marks Horizontal2 on ᜇ() or on ᜆ(), depending on ᜅ().
		for (int i = 0; i < sheet.jcw.Count; i++)
		{
			sprỨ series = sheet.jcw.ᜀ(i);
			if (!BlankTest.ᜃ(series.ᜰ()) || series.ᜮ())
			{
				continue;
			}
			if (series.ᜅ())
			{
				chartWriter.ᜇ().ᜀ(AxisKind.Horizontal2);
			}
			else
			{
				chartWriter.ᜆ().ᜀ(AxisKind.Horizontal2);
			}
		}
		// The fifth target is copied only when the sheet passes IsSupportedKind.
		if (IsSupportedKind(sheet))
		{
			CopyAttribute(sheet.ᜐ(), chartWriter.ᜊ());
		}
	}

	/// <summary>
	/// Writes one attribute group field by field. Several values are tied to a flag and are written
	/// only when that flag is false; for example, ᜌ() is written only while ᜮ() is false.
	/// </summary>
	private void CopyAttribute(IRecordSink record, ElementWriter2 writer)
	{
		writer.ᜃ(record.ᜤ());
		writer.ᜀ(record.jzw);
		writer.ᜀ(record.kby());
		// Without a palette, BorderKind.ᜂ forces writer.ᜀ(true).
		if (!hasPalette && record.kbo() == BorderKind.ᜂ)
		{
			writer.ᜀ(true);
		}
		if (record.kbt() != null)
		{
			WriteStyleColors(record.ᜱ(), writer.ᜁ());
		}
		writer.ᜀ(Converter2.ᜀ(record.kcc()));
		// The whole alignment-dependent block is skipped for Alignment3.ᜁ.
		if (record.kcc() != Alignment3.ᜁ)
		{
			writer.ᜄ(record.ᜆ());
			if (!record.ᜆ())
			{
				writer.ᜀ(Converter2.ᜀ(record.ᜢ()));
			}
			writer.ᜁ(Converter2.ᜀ(record.ᜠ()));
			writer.ᜂ(Converter2.ᜀ(record.kcd()));
		}
		writer.ᜀ(Converter2.ᜀ(record.kbw()));
		// A kbw of sprᾣ.ᜂ writes the explicit kbv value; a zero kbw with ᜯ() true writes 1
		// instead.
		if (record.kbw() == sprᾣ.ᜂ)
		{
			writer.ᜀ(record.kbv());
		}
		else if (record.kbw() == 0 && record.ᜯ())
		{
			writer.ᜀ(1d);
		}
		writer.ᜁ(record.ᜯ());
		writer.ᜁ(record.ᜣ());
		writer.ᜂ(record.kbx());
		writer.ᜈ(record.ᜮ());
		if (!record.ᜮ())
		{
			writer.ᜂ(RoundToSignificantDigits(record.ᜌ()));
		}
		writer.ᜉ(record.kbs());
		if (!record.kbs())
		{
			writer.ᜄ(RoundToSignificantDigits(record.ᜥ()));
		}
		writer.ᜇ(record.ᜉ());
		if (!record.ᜉ())
		{
			// DateTime bounds pass through DateConverter with a setting read through the sheet's
			// chain. Any other value must be a boxed double, because the unboxing cast throws
			// InvalidCastException otherwise.
			if (record.ᜂ() is DateTime)
			{
				writer.ᜃ(DateConverter.ᜀ((DateTime)record.ᜂ(), sheet.jen().ᜃ().ᜯ().ᝄ().ᜧ().mdd()));
			}
			else
			{
				writer.ᜃ(RoundToSignificantDigits((double)record.ᜂ()));
			}
		}
		writer.ᜆ(record.ᜎ());
		if (!record.ᜎ())
		{
			if (record.ᜨ() is DateTime)
			{
				writer.ᜅ(DateConverter.ᜀ((DateTime)record.ᜨ(), sheet.jen().ᜃ().ᜯ().ᝄ().ᜧ().mdd()));
			}
			else
			{
				writer.ᜅ(RoundToSignificantDigits((double)record.ᜨ()));
			}
		}
		// Without kce, the target gets ColorPreset.ᜀ rather than staying unset; the same holds for
		// kcf below.
		if (record.kce() != null)
		{
			WriteCellStyle(record.ᜐ(), writer.ᜋ());
		}
		else
		{
			writer.ᜋ().ᜀ(ColorPreset.ᜀ);
		}
		if (record.kcf() != null)
		{
			WriteCellStyle(record.kcg(), writer.ᜌ());
		}
		else
		{
			writer.ᜌ().ᜀ(ColorPreset.ᜀ);
		}
		if (record.ᜫ() != null)
		{
			// Written only when ntv() holds a non-empty string or ntw() is set.
			if ((record.ᜰ().ntv() != null && record.ᜰ().ntv() != "") || record.ᜰ().ntw())
			{
				WriteConditionalFormat(record.ᜰ(), writer.__nf49f21b85715087a7275ff65(), false);
			}
		}
		if (record.ᜦ())
		{
			writer.ᜀ(Converter2.ᜀ(record.kbu()));
			writer.ᜁ(Converter2.ᜀ(record.ᜡ()));
			writer.ᜀ(Converter2.ᜀ(record.ᜭ()));
			writer.ᜅ(record.ᜩ());
			if (!record.ᜩ())
			{
				writer.ᜀ(record.ᜏ());
			}
			writer.ᜁ(record.kbz());
			if (record.ᜟ() != null)
			{
				WriteCellFormat(record, record.ᜁ(), writer.__n8e460346e8391531988bbcb9());
			}
		}
		// A zero kca ends the method before anything reaches writer.ᜟ(). When kcb() is false, only
		// the kind and false are written.
		if (record.kca() == 0)
		{
			return;
		}
		writer.ᜟ().ᜀ(Converter2.ᜀ(record.kca()));
		if (!record.kcb())
		{
			writer.ᜟ().ᜀ(false);
			return;
		}
		writer.ᜟ().ᜀ(true);
		WriteStyleColors(record.ᜈ(), writer.ᜟ());
	}

	private void WriteContent()
	{
		// The flag is written on both paths, and a missing jex() stops the method after true has
		// been written.
		if (!sheet.jfa())
		{
			chartWriter.ᜄ(false);
			return;
		}
		chartWriter.ᜄ(true);
		if (sheet.jex() == null)
		{
			return;
		}
		AnchorRecord anchor = sheet.ᜭ();
		sprẑ legend = chartWriter.ᜐ();
		legend.IsVisible = anchor.ᜃ();
		WriteStyleColors(anchor, legend.Stream);
		legend.Fill = Converter2.ᜀ(anchor.ᜅ());
		legend.Stream.ᜂ(anchor.ᝑ());
		legend.Stream.ᜀ(anchor.ᝅ());
		legend.Stream.ᜁ(anchor.jbn());
		// Without a palette, position ᜄ turns ᜀ(true) on when the stream's ᜉ() is off and both ᝑ()
		// and jbl() hold on jet().
		if (!hasPalette)
		{
			spr⃖ position = anchor.ᜅ();
			if (position == spr⃖.ᜄ && !legend.Stream.ᜉ() && sheet.jet().ᝑ() && sheet.jet().jbl())
			{
				legend.Stream.ᜀ(true);
			}
		}
		// These two values are written only when ᝑ() is false.
		if (!anchor.ᝑ())
		{
			legend.Stream.ᜀ(anchor.ᜌ());
			legend.Stream.ᜁ(anchor.ᜍ());
		}
		if (anchor.ᜆ() != null)
		{
			WriteColorPalette();
		}
	}

	private void WriteColorPalette()
	{
		AnchorRecord anchor = sheet.ᜭ();
		sprẑ legend = chartWriter.ᜐ();
		for (int i = 0; i < anchor.ᜂ().Count; i++)
		{
			BlockOwner entry = anchor.ᜂ().ᜂ(i);
			ColorList item = legend.Axis.ᜀ(entry.ᜁ());
			item.ᜀ(CreateFont(entry.ᜆ()));
			Color color = entry.ᜆ().lid();
			if (!color.IsEmpty)
			{
				Color fontColor = entry.ᜆ().lid();
				// A color with zero alpha has its alpha byte forced to 255 by OR-ing with
				// 0xFF000000 (-16777216), which keeps RGB. For example, ARGB 0x00FF0000 becomes
				// 0xFFFF0000.
				if (fontColor.A != 0)
				{
					item.ᜀ(entry.ᜆ().lid());
				}
				else
				{
					Color transparentColor = entry.ᜆ().lid();
					item.ᜀ(Color.FromArgb(transparentColor.ToArgb() | -16777216));
				}
			}
			item.ᜀ(entry.ᜅ());
		}
	}
}
