using System;
using System.Collections;
using System.Drawing;

internal partial class ExponentFormatter : IDisposable
{
	/// <summary>
	/// Scans the table linearly and returns the key of the first entry whose value Equals the
	/// argument, or null when none match. Hashtable order is unspecified, so when several entries
	/// share the value, which key comes back is not defined.
	/// </summary>
	private object FindKeyByValue(Hashtable table, object value)
	{
		object result = null;
		foreach (DictionaryEntry item in table)
		{
			if (item.Value.Equals(value))
			{
				result = item.Key;
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// Builds the colour array handed to output.ᜀ by one of two paths; the loaded path returns
	/// early so the packed-list path runs only when isLoaded is false.
	/// </summary>
	private void LoadPalette(Workbook workbook)
	{
		if (isLoaded)
		{
			ColorItem[] colorItems = workbook.okj.xlg;
			// Always 12 slots; if the workbook has fewer items, the remaining slots stay
			// Color.Empty, and items beyond 12 are ignored.
			Color[] array = new Color[12];
			for (int i = 0; i < array.Length && i < colorItems.Length; i++)
			{
				array[i] = colorItems[i].ᜀ();
			}
			output.ᜀ(array);
			return;
		}
		// SortedList's indexer looks up by key, so the list must hold integer keys 8 through
		// Count-1, or the unboxing casts below fail.
		SortedList obj = workbook.oku().juj().ᜀ();
		// Keys 0-7 are skipped. With Count 64 there are 56 slots: keys 24-63 fill slots 0-39, then
		// keys 8-23 fill slots 40-55.
		Color[] array2 = new Color[obj.Count - 8];
		int num2 = 0;
		for (int k = 24; k < obj.Count; k++)
		{
			int num3 = (int)obj[k];
			// Low byte is red, then green, then blue; the top byte is dropped. For example,
			// 0x00FF8040 gives red 64, green 128, blue 255.
			int red2 = num3 & 0xFF;
			int green2 = (num3 & 0xFF00) >> 8;
			int blue2 = (num3 & 0xFF0000) >> 16;
			array2[num2++] = Color.FromArgb(red2, green2, blue2);
		}
		for (int j = 8; j < 24; j++)
		{
			int num = (int)obj[j];
			int red = num & 0xFF;
			int green = (num & 0xFF00) >> 8;
			int blue = (num & 0xFF0000) >> 16;
			array2[num2++] = Color.FromArgb(red, green, blue);
		}
		output.ᜀ(array2);
	}

	private void WriteRun(sprẝ run, RunWriter writer)
	{
		if (!run.ord)
		{
			// Scales by the document factor over 72 and rounds half up by adding 0.5 before
			// truncating. With a value of 30 and a factor of 96, 40 + 0.5 truncates to 40.
			writer.ᜀ((int)(run.ᜌ() * document.oku().ᜏ() / 72f + 0.5f));
		}
		writer.ᜀ(ValueConverter3.ᜁ(run.ᜄ()));
		ContainerNode fillFormat = run.ᜂ();
		if (fillFormat != null)
		{
			CopyShapeFormat(fillFormat, writer.ᜁ());
		}
		ChartElement lineFormat = run.ᜃ();
		if (lineFormat != null)
		{
			CopyChartElement(lineFormat, writer.ᜀ());
		}
	}

	private void WriteChildren(ElementSource source, sprῲ target)
	{
		// Each copy runs only when its own guard accessor is non-null; the guard and the copied
		// value come from different accessors.
		if (source.ᜄ() != null)
		{
			CopyChartElement(source.ᜁ(), target.ᜀ());
		}
		if (source.ᜀ() != null)
		{
			CopyShapeFormat(source.ᜂ(), target.ᜁ());
		}
	}

	private ArrayList CollectItems(ColorGroup group, BinaryRecordReader reader)
	{
		bool flag = false;
		// The ref flag is required by the reader but its result is not used here.
		ArrayList arrayList = reader.ᜀ(true, hasCaption, ref flag);
		ArrayList arrayList2 = new ArrayList();
		// A single record is broadcast: with one record and a group count of 5, the list holds the
		// same ffs object five times. An empty read gives an empty list.
		if (arrayList.Count == 1)
		{
			int num = group.ᜆ().ᜂ();
			object ffs = ((CellRecord)arrayList[0]).ffs;
			for (int i = 0; i < num; i++)
			{
				arrayList2.Add(ffs);
			}
		}
		else
		{
			for (int j = 0; j < arrayList.Count; j++)
			{
				object ffs2 = ((CellRecord)arrayList[j]).ffs;
				arrayList2.Add(ffs2);
			}
		}
		return arrayList2;
	}

	private void WriteBlock(NodeSource source, NodeWriter writer)
	{
		writer.ᜀ(ValueConverter3.ᜀ(source.ᜉ()));
		writer.ᜀ(source.ᜊ());
		writer.ᜀ(ValueConverter3.ᜀ(source.ᜇ()));
		// Value and category lists are written only when ᜉ() is zero and ᜇ() is zero or
		// ValueKind2.ᜁ; a reader reporting ᜅ() gets the spr᪹.ᜁ marker instead of items.
		if (source.ᜉ() == 0)
		{
			if (source.ᜇ() == 0 || source.ᜇ() == ValueKind2.ᜁ)
			{
				BinaryRecordReader valueReader = source.ᜅ();
				if (valueReader.ᜅ())
				{
					writer.ᜀ(spr᪹.ᜁ);
				}
				else
				{
					ArrayList arrayList2 = CollectItems(source.ᜂ(), valueReader);
					if (arrayList2 != null)
					{
						writer.ᜀ(arrayList2.ToArray());
					}
				}
			}
			if (source.ᜇ() == 0 || source.ᜇ() == ValueKind2.ᜁ)
			{
				BinaryRecordReader categoryReader = source.ᜃ();
				if (categoryReader.ᜅ())
				{
					writer.ᜀ(spr᪹.ᜁ);
				}
				else
				{
					ArrayList arrayList = CollectItems(source.ᜂ(), categoryReader);
					if (arrayList != null)
					{
						writer.ᜁ(arrayList.ToArray());
					}
				}
			}
		}
		writer.ᜀ(source.ᜈ());
		// The cast throws if the source is not a ContainerNode.
		CopyShapeFormat((ContainerNode)source, writer.ᜀ());
	}

	private void WriteStyledElement(Packet packet, StyleWriter writer, ArrowType arrowType)
	{
		// When ᜧ() is true, only an empty string is written and every later property is skipped.
		if (packet.ᜧ())
		{
			writer.ᜁ("");
			return;
		}
		if (!packet.ᜃ())
		{
			if (packet.nvj() != null)
			{
				writer.ᜁ(packet.nvj());
				if (packet.ᜨ() != null)
				{
					bool flag = false;
					if (packet.ᜨ().Count > 1)
					{
						flag = TryAddSpans(packet.ᜨ(), packet.nvj(), writer.ᜐ());
					}
					// One font and colour are applied to the whole text when there is exactly one
					// run, or when TryAddSpans found all runs uniform.
					if (flag || packet.ᜨ().Count == 1)
					{
						RichTextRun firstRun = (RichTextRun)packet.ᜨ()[0];
						writer.ᜀ().ᜀ(CreateFontFromStyle(firstRun.ᜂ()));
						if (!firstRun.ᜂ().lhx().IsEmpty)
						{
							if (firstRun.ᜂ().lhx().A != 0)
							{
								writer.ᜀ().ᜀ(firstRun.ᜂ().lhx());
							}
							else
							{
								// A colour with zero alpha is made opaque by setting the top byte,
								// so ARGB 0x00336699 becomes 0xFF336699.
								writer.ᜀ().ᜀ(Color.FromArgb(firstRun.ᜂ().lhx().ToArgb() | -16777216));
							}
						}
					}
				}
			}
			else
			{
				writer.ᜁ("");
			}
		}
		writer.ᜀ(packet.ᜂ());
		writer.ᜁ(packet.ᜩ());
		writer.ᜂ(packet.nvo());
		writer.ᜄ(packet.ᜅ());
		writer.ᜃ(packet.nvm());
		writer.ᜅ(packet.ᜤ());
		writer.ᜀ(ValueConverter3.ᜀ(packet.ᜫ()));
		if (packet.nve)
		{
			writer.ᜀ(MapCategory(arrowType));
		}
		else
		{
			writer.ᜀ(ValueConverter3.ᜀ(packet.ᜏ()));
		}
		CopyFontColor((BlockElement)packet, writer.ᜀ());
		// Without its own setting (jbb null and jbc -1), the element takes font and colour from
		// the group of an sprỀ parent, if that group has one.
		if (packet.jbb() == null && packet.jbc() == -1 && packet.ᜑ() != null && packet.ᜑ() is sprỀ)
		{
			sprỀ element = (sprỀ)packet.ᜑ();
			ColorGroup group = element.ᜋ();
			if (group.ᝋ().jbb() != null || group.ᝋ().jbc() != -1)
			{
				writer.ᜀ().ᜀ(CreateFontFromStyle(group.ᝋ().ᜉ()));
				if (!group.ᝋ().ᜉ().lhx().IsEmpty)
				{
					if (group.ᝋ().ᜉ().lhx().A != 0)
					{
						writer.ᜀ().ᜀ(group.ᝋ().ᜉ().lhx());
					}
					else
					{
						writer.ᜀ().ᜀ(Color.FromArgb(group.ᝋ().ᜉ().lhx().ToArgb() | -16777216));
					}
				}
			}
		}
		writer.ᜆ(packet.nvq());
		if (!packet.nvq())
		{
			// A nonzero ᜎ() is resolved through the document lookup and wins over the string ᜆ().
			if (packet.ᜎ() != 0)
			{
				writer.ᜀ(document.ᜧ().ᜫ().ᜀ(packet.ᜎ()));
			}
			else if (!string.IsNullOrEmpty(packet.ᜆ()))
			{
				writer.ᜀ(packet.ᜆ());
			}
		}
		writer.ᜀ(packet.nvh());
		writer.ᜀ(ValueConverter3.ᜀ(packet.nvf()));
		writer.ᜁ(ValueConverter3.ᜀ(packet.ᜮ()));
		// jbs() is checked first; the four values come from one of two accessor sets, with ᜄ
		// recording which set was used.
		if (packet.jbs())
		{
			writer.ᜀ().ᜄ(true);
			writer.ᜀ().ᜂ(packet.ᜈ());
			writer.ᜀ().ᜃ(packet.ᜊ());
			writer.ᜀ().ᜀ(packet.ᜌ());
			writer.ᜀ().ᜁ(packet.ᜍ());
		}
		else if (packet.jbv())
		{
			writer.ᜀ().ᜄ(false);
			writer.ᜀ().ᜂ(packet.ᝉ());
			writer.ᜀ().ᜃ(packet.ᝊ());
			writer.ᜀ().ᜀ(packet.jbw());
			writer.ᜀ().ᜁ(packet.jbx());
		}
	}

	private bool TryAddSpans(ArrayList runs, string text, SpanSink sink)
	{
		bool result = true;
		Color color = Color.Empty;
		Font font = null;
		for (int i = 0; i < runs.Count; i++)
		{
			RichTextRun obj = (RichTextRun)runs[i];
			// Substring throws if a run extends past the end of the text.
			string s = text.Substring(obj.ᜁ(), obj.ᜀ());
			Font font2 = CreateFontFromStyle(obj.ᜂ());
			if (i == 0)
			{
				font = font2;
				color = obj.ᜂ().lhx();
			}
			else if (result && (!AreFontsEqual(font, font2) || color.R != obj.ᜂ().lhx().R || color.G != obj.ᜂ().lhx().G || color.B != obj.ᜂ().lhx().B))
			{
				result = false;
			}
			sink.ᜀ(s, font2, Color.FromArgb(255, obj.ᜂ().lhx()), Alignment3.ᜂ);
		}
		if (result)
		{
			// When all runs are uniform, the spans just added are discarded and the caller applies
			// one font instead.
			sink.Clear();
		}
		return result;
	}

	/// <summary>
	/// Groups arrow kinds into four results; any kind not listed maps to sprᵭ.ᜁ.
	/// </summary>
	private sprᵭ MapCategory(ArrowType arrowType)
	{
		switch (arrowType)
		{
		case ArrowType.ᜆ:
		case ArrowType.ᜉ:
		case ArrowType.ᜎ:
		case ArrowType.ᜑ:
		case ArrowType.Kind18:
		case ArrowType.Kind21:
		case ArrowType.Kind24:
		case ArrowType.Kind27:
		case ArrowType.Kind28:
		case ArrowType.ᜟ:
		case ArrowType.ᜢ:
		case ArrowType.Kind50:
		case ArrowType.Kind53:
		case ArrowType.Kind56:
			return sprᵭ.ᜄ;
		case ArrowType.ᜌ:
		case ArrowType.ᜍ:
		case ArrowType.ᜥ:
		case ArrowType.ᜦ:
		case ArrowType.ᜧ:
		case ArrowType.ᜨ:
		case ArrowType.ᜩ:
		case ArrowType.ᜪ:
		case ArrowType.ᜫ:
		case ArrowType.Kind60:
		case ArrowType.Kind61:
		case ArrowType.Kind62:
		case ArrowType.Kind63:
		case ArrowType.ᝀ:
			return sprᵭ.ᜈ;
		case ArrowType.ᜬ:
		case ArrowType.ᜭ:
		case ArrowType.ᜮ:
		case ArrowType.ᜯ:
		case ArrowType.ᜰ:
		case ArrowType.ᜱ:
			return sprᵭ.ᜀ;
		default:
			return sprᵭ.ᜁ;
		}
	}

	private bool IsSpecialKind(ElementDescriptor descriptor)
	{
		switch (descriptor.ᝅ())
		{
		case ArrowType.Kind27:
		case ArrowType.ᜃ:
		case ArrowType.ᜑ:
		case ArrowType.ᜢ:
		case ArrowType.ᜫ:
		case ArrowType.Kind56:
			return true;
		default:
			return false;
		}
	}

	private double RoundToPrecision(double value)
	{
		if (value > 1.0)
		{
			return value;
		}
		int digit = NormalizeScientific(value);
		if (digit <= 15)
		{
			return value;
		}
		// The two power factors multiply to 1, so only the rounding to 15 decimals changes the
		// value. With digit 18, the value is multiplied by 100, rounded, then divided by 100.
		double scaled = value * Math.Pow(10.0, digit - 15 - 1);
		return Math.Round(scaled, 15) * Math.Pow(10.0, 16 - digit);
	}
}
