/*
 * Copies formatting and data from the sheet's model objects onto the writer's output objects,
 * field by field. WriteNode and WriteNodeIndexed settle each formatting value by falling back from
 * the most specific source to a shared default, then pass it to a writer helper. WriteCell,
 * WriteBlock and WriteColors do the same for cells, the column record and its colour entries.
 * Several branches depend on the isFinal field, and WriteBlock calls WriteColors after filling the
 * block that WriteColors reads.
 */
using System;
using System.Drawing;

internal partial class EmfImageExporter : IDisposable
{
	/// <summary>
	/// Each of style, border and paragraph comes from the node if set, or else from node.uuu()'s
	/// default; a null result skips that helper. The final sink.ᜈ(node.ᜏ()) call runs in every
	/// case.
	/// </summary>
	private void WriteNode(ChartSeriesNode node, IOutputSink sink)
	{
		AttributeSet2 style = ((node.uuk() != null) ? node.uuk() : node.uuu().ᜊ());
		if (style != null)
		{
			ApplyStyleProperties(style, sink.ᜆ());
		}
		BorderStyle4 border = ((node.uui() != null) ? node.uui() : node.uuu().ᜧ());
		if (border != null)
		{
			WriteTextStyle(border, sink.ᜅ());
		}
		sprẝ paragraph = ((node.uuv() != null) ? node.uuv() : node.uuu().qyf());
		if (paragraph != null)
		{
			WriteParagraphFormat(paragraph, sink.ᜇ());
		}
		ElementBuilder builder = node.ᝉ();
		if (builder != null)
		{
			WriteElement(builder, sink.ᜈ(), node.ᝍ());
		}
		sink.ᜈ(node.ᜏ());
	}

	/// <summary>
	/// Three-level fallback: the item at index, then the node, then node.uuu(). For example, if the
	/// item exists but its mvn() is null and node.uuk() is set, the node's style is used.
	/// </summary>
	private void WriteNodeIndexed(ChartSeriesNode node, IOutputSink sink, int index)
	{
		sprế item = node.ᜆ().ᜆ(index);
		if (item == null)
		{
			// With no item at this index, the node's own value is written in the item's place.
			sink.ᜈ(node.ᜏ());
		}
		else
		{
			sink.ᜈ(item.ᜀ());
			// The item's numeric value is written only when mvl() is false.
			if (!item.mvl())
			{
				sink.ᜀ((float)item.ᜑ());
			}
		}
		// A null item short-circuits the check, so the node-level value is used.
		AttributeSet2 style = ((item != null && item.mvn() != null) ? item.mvn() : node.uuk());
		if (style == null)
		{
			style = node.uuu().ᜊ();
		}
		if (style != null)
		{
			ApplyStyleProperties(style, sink.ᜆ());
		}
		BorderStyle4 border = ((item != null && item.ᜇ() != null) ? item.ᜇ() : node.uui());
		if (border == null)
		{
			border = node.uuu().ᜧ();
		}
		if (border != null)
		{
			WriteTextStyle(border, sink.ᜅ());
		}
		sprẝ paragraph = ((item != null && item.ᜎ() != null) ? item.ᜎ() : node.uuv());
		if (paragraph == null)
		{
			paragraph = node.uuu().qyf();
		}
		if (paragraph != null)
		{
			WriteParagraphFormat(paragraph, sink.ᜇ());
		}
		// Unlike the three values above, the builder falls back only to the node, not to
		// node.uuu().
		ElementBuilder builder = ((item != null && item.ᜃ() != null) ? item.ᜃ() : node.ᝉ());
		if (builder != null)
		{
			WriteElement(builder, sink.ᜈ(), node.ᝍ());
		}
	}

	private void WriteDocumentInfo()
	{
		CopyFormatting((IExtendedRecord)sheet.ᜯ(), writer.ᜎ());
		writer.ᜎ().ᜀ(sheet.jfq().ញ());
		writer.ᜎ().ᜁ(sheet.jfq().epx());
	}

	private void WriteRunProperties()
	{
		CopyFormatting((IExtendedRecord)sheet.jgb(), writer.__n01485efd6a05ab365aec7ee8());
		// Both bits 0x08 and 0x10 must be set. A value of 0x1C masks to 0x18 and passes, while
		// 0x08 alone masks to 8 and skips.
		if ((sheet.ᝈ() & 0x18) == 24)
		{
			writer.__n01485efd6a05ab365aec7ee8().ᜂ(sheet.jgb().jda());
			writer.__n01485efd6a05ab365aec7ee8().ᜃ(sheet.jgb().ᝎ());
			writer.__n01485efd6a05ab365aec7ee8().ᜀ(sheet.jgb().ᜌ());
			writer.__n01485efd6a05ab365aec7ee8().ᜁ(sheet.jgb().ᜍ());
		}
		writer.ᜀ(sheet.jgb().ᝍ());
		// In final mode, when ᝍ() holds but jct() or ᝑ() is false, the values written above are
		// replaced with the alternative set.
		if (isFinal && sheet.jgb().ᝍ() && (!sheet.jgb().jct() || !sheet.jgb().ᝑ()))
		{
			writer.__n01485efd6a05ab365aec7ee8().ᜃ(false);
			writer.__n01485efd6a05ab365aec7ee8().ᜂ(sheet.jgb().ᜄ());
			writer.__n01485efd6a05ab365aec7ee8().ᜃ(sheet.jgb().ᜀ());
			writer.__n01485efd6a05ab365aec7ee8().ᜀ(sheet.jgb().ᜁ());
			writer.__n01485efd6a05ab365aec7ee8().ᜁ(sheet.jgb().ᜅ());
		}
	}

	private void WriteRows()
	{
		WriteContent(sheet.jgc(), writer.ᜆ());
		WriteContent(sheet.jgd(), writer.ᜈ());
		WriteContent(sheet.ᜑ(), writer.ᜇ());
		WriteContent(sheet.jge(), writer.ᜉ());
		// Series that fail FlagHelper.ᜃ are skipped. Of the rest, those with ᜮ() false set
		// VisibilityState.ᜃ: on writer.ᜇ() when ᜅ() is true, otherwise on writer.ᜆ().
		for (int i = 0; i < sheet.jee.Count; i++)
		{
			sprỦ series = sheet.jee.ᜀ(i);
			if (!FlagHelper.ᜃ(series.ᜰ()))
			{
				continue;
			}
			if (series.ᜅ())
			{
				if (!series.ᜮ())
				{
					writer.ᜇ().ᜀ(VisibilityState.ᜃ);
				}
			}
			else if (!series.ᜮ())
			{
				writer.ᜆ().ᜀ(VisibilityState.ᜃ);
			}
		}
		if (IsSpecialAttribute(sheet))
		{
			WriteContent(sheet.ᜐ(), writer.ᜊ());
		}
	}

	private void WriteCell(CellBinder cell, CellWriter3 output)
	{
		output.ᜃ(cell.ᜤ());
		output.ᜀ(cell.kbf);
		output.ᜀ(cell.kdh());
		if (!isFinal && cell.kcx() == CellKind3.ᜂ)
		{
			output.ᜀ(true);
		}
		if (cell.kdc() != null)
		{
			WriteNode(cell.ᜱ(), output.ᜁ());
		}
		output.ᜀ(UnitConverter.ᜀ(cell.kdl()));
		if (cell.kdl() != DataKind.ᜁ)
		{
			output.ᜄ(cell.ᜆ());
			if (!cell.ᜆ())
			{
				output.ᜀ(UnitConverter.ᜀ(cell.ᜢ()));
			}
			output.ᜁ(UnitConverter.ᜀ(cell.ᜠ()));
			output.ᜂ(UnitConverter.ᜀ(cell.kdm()));
		}
		output.ᜀ(UnitConverter.ᜀ(cell.kdf()));
		if (cell.kdf() == sprᾣ.ᜂ)
		{
			output.ᜀ(cell.kde());
		}
		else if (cell.kdf() == 0 && cell.ᜯ())
		{
			output.ᜀ(1d);
		}
		output.ᜁ(cell.ᜯ());
		output.ᜁ(cell.ᜣ());
		output.ᜂ(cell.kdg());
		output.ᜈ(cell.ᜮ());
		// A flag is written first, and its paired value is written only when the flag is false.
		// Numeric values pass through RoundToFifteenDigits.
		if (!cell.ᜮ())
		{
			output.ᜂ(RoundToFifteenDigits(cell.ᜌ()));
		}
		output.ᜉ(cell.kdb());
		if (!cell.kdb())
		{
			output.ᜄ(RoundToFifteenDigits(cell.ᜥ()));
		}
		output.ᜇ(cell.ᜉ());
		if (!cell.ᜉ())
		{
			// ᜂ() is boxed. DateTime values are converted using a setting reached from
			// sheet.jfv(); any other value is unboxed as double, which throws InvalidCastException
			// if it is not a double.
			if (cell.ᜂ() is DateTime)
			{
				output.ᜃ(DateConverter.ᜀ((DateTime)cell.ᜂ(), sheet.jfv().ᜃ().ᜯ().ᝅ().ᜧ().mem()));
			}
			else
			{
				output.ᜃ(RoundToFifteenDigits((double)cell.ᜂ()));
			}
		}
		output.ᜆ(cell.ᜎ());
		if (!cell.ᜎ())
		{
			if (cell.ᜨ() is DateTime)
			{
				output.ᜅ(DateConverter.ᜀ((DateTime)cell.ᜨ(), sheet.jfv().ᜃ().ᜯ().ᝅ().ᜧ().mem()));
			}
			else
			{
				output.ᜅ(RoundToFifteenDigits((double)cell.ᜨ()));
			}
		}
		// With no fill present, FillKind2.ᜀ is written explicitly rather than leaving the output
		// unset.
		if (cell.kdn() != null)
		{
			WriteFillProperties(cell.ᜐ(), output.ᜋ());
		}
		else
		{
			output.ᜋ().ᜀ(FillKind2.ᜀ);
		}
		if (cell.kdo() != null)
		{
			WriteFillProperties(cell.kdp(), output.ᜌ());
		}
		else
		{
			output.ᜌ().ᜀ(FillKind2.ᜀ);
		}
		// The style is written only when ᜫ() exists and ᜰ() has a non-empty nve() or a true nvf().
		if (cell.ᜫ() != null && (!string.IsNullOrEmpty(cell.ᜰ().nve()) || cell.ᜰ().nvf()))
		{
			WriteStyle(cell.ᜰ(), output.__nf49f21b85715087a7275ff65(), false);
		}
		if (cell.ᜦ())
		{
			output.ᜀ(UnitConverter.ᜀ(cell.kdd()));
			output.ᜁ(UnitConverter.ᜀ(cell.ᜡ()));
			output.ᜀ(UnitConverter.ᜀ(cell.ᜭ()));
			output.ᜅ(cell.ᜩ());
			if (!cell.ᜩ())
			{
				output.ᜀ(cell.ᜏ());
			}
			output.ᜁ(cell.kdi());
			if (cell.ᜟ() != null)
			{
				WriteCellContent(cell, cell.ᜁ(), output.__n8e460346e8391531988bbcb9());
			}
		}
		// A zero kdj() ends the method and leaves output.ᜟ() untouched.
		if (cell.kdj() == 0)
		{
			return;
		}
		output.ᜟ().ᜀ(UnitConverter.ᜀ(cell.kdj()));
		if (cell.kdk())
		{
			output.ᜟ().ᜀ(true);
			WriteFrame(cell.ᜈ(), output.ᜟ());
		}
		else
		{
			output.ᜟ().ᜀ(false);
		}
	}

	private void WriteBlock()
	{
		// The ᜄ flag is written in both cases. The block is filled only when jgi() holds and jgf()
		// is non-null.
		if (!sheet.jgi())
		{
			writer.ᜄ(false);
			return;
		}
		writer.ᜄ(true);
		if (sheet.jgf() == null)
		{
			return;
		}
		ColumnRecord record = sheet.ᜭ();
		sprẐ block = writer.ᜐ();
		block.ᜀ(record.ᜃ());
		CopyFormatting((IExtendedRecord)record, block.ᜀ());
		block.ᜀ(UnitConverter.ᜀ(record.ᜅ()));
		block.ᜀ().ᜂ(record.ᝑ());
		block.ᜀ().ᜀ(record.ᝅ());
		block.ᜀ().ᜁ(record.jcv());
		// Outside final mode, the flag is forced true only if record.ᜅ() is spr⃗.ᜄ, the block's
		// ᜉ() is false, and both jgb() flags hold.
		if (!isFinal && record.ᜅ() == spr⃗.ᜄ && !block.ᜀ().ᜉ() && sheet.jgb().ᝑ() && sheet.jgb().jct())
		{
			block.ᜀ().ᜀ(true);
		}
		// When ᝑ() is false, this overwrites the flag that may have been forced true above.
		if (!record.ᝑ())
		{
			block.ᜀ().ᜀ(record.ᜌ());
			block.ᜀ().ᜁ(record.ᜍ());
		}
		if (record.ᜆ() != null)
		{
			WriteColors();
		}
	}

	private void WriteColors()
	{
		ColumnRecord record = sheet.ᜭ();
		sprẐ block = writer.ᜐ();
		for (int i = 0; i < record.ᜂ().Count; i++)
		{
			CellCursor entry = record.ᜂ().ᜂ(i);
			// One ColorList is obtained from the block for each entry, keyed by entry.ᜁ().
			ColorList colors = block.ᜃ().ᜀ(entry.ᜁ());
			colors.ᜀ(CreateFont(entry.ᜆ()));
			Color color = entry.ᜆ().ljm();
			if (!color.IsEmpty)
			{
				// A zero alpha is forced to opaque by OR-ing with -16777216 (0xFF000000), keeping
				// the RGB part; for example, 0x00336699 becomes 0xFF336699. Empty colours are not
				// written.
				if (entry.ᜆ().ljm().A != 0)
				{
					colors.ᜀ(entry.ᜆ().ljm());
				}
				else
				{
					color = entry.ᜆ().ljm();
					colors.ᜀ(Color.FromArgb(color.ToArgb() | -16777216));
				}
			}
			colors.ᜀ(entry.ᜅ());
		}
	}
}
