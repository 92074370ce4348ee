/*
 * Copies formatting from the document model onto the output writer's sub-objects. Border, fill and
 * font come from one level (such as a record, cell or document) and fall back to the next when
 * that level holds none. Missing values are skipped rather than written as empty. WriteNode and
 * WriteNodeAt handle one cell or one indexed entry. WriteMargins, WriteStyle, WriteBody and
 * WriteLinks each fill one part of the writer from the document. WriteElement maps one format
 * source onto a sink, using ColorConverter for enums, RoundToFifteenDigits for numbers and
 * DateConverter for dates.
 */
using System;

internal partial class NodeWriter : IDisposable
{
	/// <summary>
	/// Each of border, fill and font is taken from the cell itself, or else from cell.aujl(), and
	/// is written only if one of them is non-null. Options come only from the cell. cell.aujl() is
	/// called whenever the cell lacks a value, so it must then return an object.
	/// </summary>
	private void WriteNode(CellRecord3 cell, CellRecord15 node)
	{
		AttributeRecord border;
		if (cell.aujs() != null)
		{
			border = cell.aujs();
		}
		else
		{
			border = cell.aujl().akuu();
		}
		if (border != null)
		{
			this.WriteBorder(border, node.__ne7f6c011776e8db7cd330b54());
		}
		AttrList fill;
		if (cell.aujp() != null)
		{
			fill = cell.aujp();
		}
		else
		{
			fill = cell.aujl().akuv();
		}
		if (fill != null)
		{
			this.WriteFillColor(fill, node.__nef2d127de37b942baad06145());
		}
		AttributeBuilder font;
		if (cell.auld() != null)
		{
			font = cell.auld();
		}
		else
		{
			font = cell.aujl().akut();
		}
		if (font != null)
		{
			this.WriteTextElement(font, node.__n7902699be42c8a8e46fbbb45());
		}
		BorderOptions options = cell.aukw();
		if (options != null)
		{
			this.WriteTextProperties(options, node.__n2c624232cdd221771294dfbb(), cell.auky());
		}
		// This cell value is set after the four parts; WriteNodeAt sets the same value before
		// them.
		node.__n2c624232cdd221771294dfbb(cell.aukr());
	}
	/// <summary>
	/// Resolves the entry at index through cell.aujm().khi. With no entry, the node gets the same
	/// cell-level output as WriteNode. With an entry, each part is looked up in three steps: entry,
	/// then cell, then cell.aujl(). For example, an entry with no border on a cell whose own border
	/// is null uses cell.aujl().akuu().
	/// </summary>
	private void WriteNodeAt(CellRecord3 cell, CellRecord15 node, int index)
	{
		CellRecord7 record = cell.aujm().khi(index);
		if (record == null)
		{
			node.__n2c624232cdd221771294dfbb(cell.aukr());
			AttributeRecord defaultBorder = cell.aujs();
			if (defaultBorder == null)
			{
				defaultBorder = cell.aujl().akuu();
			}
			if (defaultBorder != null)
			{
				this.WriteBorder(defaultBorder, node.__ne7f6c011776e8db7cd330b54());
			}
			AttrList defaultFill = cell.aujp();
			if (defaultFill == null)
			{
				defaultFill = cell.aujl().akuv();
			}
			if (defaultFill != null)
			{
				this.WriteFillColor(defaultFill, node.__nef2d127de37b942baad06145());
			}
			AttributeBuilder defaultFont = cell.auld();
			if (defaultFont == null)
			{
				defaultFont = cell.aujl().akut();
			}
			if (defaultFont != null)
			{
				this.WriteTextElement(defaultFont, node.__n7902699be42c8a8e46fbbb45());
			}
			BorderOptions defaultOptions = cell.aukw();
			if (defaultOptions != null)
			{
				this.WriteTextProperties(defaultOptions, node.__n2c624232cdd221771294dfbb(), cell.auky());
			}
			// Returning here keeps the per-entry lookups below from dereferencing the null record.
			return;
		}
		node.__n2c624232cdd221771294dfbb(record.abec());
		// The float value is written only when abeb() is false; otherwise the node keeps whatever
		// it held.
		if (!record.abeb())
		{
			node.__n5feceb66ffc86f38d952786c((float)record.abea());
		}
		AttributeRecord border;
		if (record.abef() != null)
		{
			border = record.abef();
		}
		else
		{
			border = cell.aujs();
		}
		if (border == null)
		{
			border = cell.aujl().akuu();
		}
		if (border != null)
		{
			this.WriteBorder(border, node.__ne7f6c011776e8db7cd330b54());
		}
		AttrList fill;
		if (record.abeh() != null)
		{
			fill = record.abeh();
		}
		else
		{
			fill = cell.aujp();
		}
		if (fill == null)
		{
			fill = cell.aujl().akuv();
		}
		if (fill != null)
		{
			this.WriteFillColor(fill, node.__nef2d127de37b942baad06145());
		}
		AttributeBuilder font;
		if (record.abej() != null)
		{
			font = record.abej();
		}
		else
		{
			font = cell.auld();
		}
		if (font == null)
		{
			font = cell.aujl().akut();
		}
		if (font != null)
		{
			this.WriteTextElement(font, node.__n7902699be42c8a8e46fbbb45());
		}
		// Options fall back only one level, from entry to cell; there is no cell.aujl() step as
		// for the other parts.
		BorderOptions options;
		if (record.aben() != null)
		{
			options = record.aben();
		}
		else
		{
			options = cell.aukw();
		}
		if (options != null)
		{
			this.WriteTextProperties(options, node.__n2c624232cdd221771294dfbb(), cell.auky());
		}
	}
	/// <summary>
	/// Writes the shared style properties of document.rqd() into one writer sub-object, then sets
	/// two values on it from document.roy().
	/// </summary>
	private void WriteMargins()
	{
		this.WriteStyleProperties((BlockContext)this.document.rqd(), this.writer.__n8527a891e224136950ff32ca());
		this.writer.__n8527a891e224136950ff32ca().__n5feceb66ffc86f38d952786c(this.document.roy().fwc());
		this.writer.__n8527a891e224136950ff32ca().__n6b86b273ff34fce19d6b804e(this.document.roy().fwh());
	}
	private void WriteStyle()
	{
		this.WriteStyleProperties((BlockContext)this.document.rqc(), this.writer.__n4ec9599fc203d176a301536c());
		// Both bits 8 and 16 must be set. A flag value of 24 or 31 passes, but 8 or 16 alone does
		// not.
		if ((this.document.rpj() & 24) == 24)
		{
			this.writer.__n4ec9599fc203d176a301536c().__nd4735e3a265e16eee03f5971(this.document.rqc().rlr());
			this.writer.__n4ec9599fc203d176a301536c().__n4e07408562bedb8b60ce05c1(this.document.rqc().rlt());
			this.writer.__n4ec9599fc203d176a301536c().__n5feceb66ffc86f38d952786c(this.document.rqc().rlv());
			this.writer.__n4ec9599fc203d176a301536c().__n6b86b273ff34fce19d6b804e(this.document.rqc().__n6b51d431df5d7f141cbececc());
		}
		this.writer.__n5feceb66ffc86f38d952786c(this.document.rqc().rkh());
		// This applies only once isInitialized is set and rkh() is true, and it is skipped when
		// rlh() and rlm() are both true. It overwrites the values written in the flag block above.
		if (this.isInitialized && this.document.rqc().rkh() && !(this.document.rqc().rlh() && this.document.rqc().rlm()))
		{
			this.writer.__n4ec9599fc203d176a301536c().__n4e07408562bedb8b60ce05c1(false);
			this.writer.__n4ec9599fc203d176a301536c().__nd4735e3a265e16eee03f5971(this.document.rqc().__nd4735e3a265e16eee03f5971());
			this.writer.__n4ec9599fc203d176a301536c().__n4e07408562bedb8b60ce05c1(this.document.rqc().abbo());
			this.writer.__n4ec9599fc203d176a301536c().__n5feceb66ffc86f38d952786c(this.document.rqc().abbq());
			this.writer.__n4ec9599fc203d176a301536c().__n6b86b273ff34fce19d6b804e(this.document.rqc().__n4e07408562bedb8b60ce05c1());
		}
	}
	/// <summary>
	/// Border, fill, text and gradient stops are written before the loop, because the loop changes
	/// the text and border sinks that these calls fill.
	/// </summary>
	private void WriteBody()
	{
		this.WriteBorder(this.document.rqe(), this.writer.__ne7f6c011776e8db7cd330b54());
		this.WriteFill(this.document.rqf(), this.writer.__n2c624232cdd221771294dfbb());
		this.WriteTextElement(this.document.rqh(), this.writer.__n7902699be42c8a8e46fbbb45());
		this.WriteGradientStops(this.document.rqg(), this.writer.__n19581e27de7ced00ff1ce50b());
		for (int i = 0; i < this.document.rni.Count; i++)
		{
			CellData item = this.document.rni.mkq(i);
			// Only arrow-kind items with akwc() false take part. akvb() decides whether the text
			// sink or the border sink is set to Custom.
			if (ShapeCollection2.IsArrowKind(item.akux()))
			{
				if (item.akvb())
				{
					if (!item.akwc())
					{
						this.writer.__n7902699be42c8a8e46fbbb45().__n5feceb66ffc86f38d952786c(ValueKind8.Custom);
					}
				}
				else
				{
					if (!item.akwc())
					{
						this.writer.__ne7f6c011776e8db7cd330b54().__n5feceb66ffc86f38d952786c(ValueKind8.Custom);
					}
				}
			}
		}
		if (this.IsSeparatorToken(this.document))
		{
			this.WriteNode(this.document.rqi(), this.writer.__n4a44dc15364204a80fe80e90());
		}
	}
	/// <summary>
	/// Enum values go through ColorConverter and numbers through RoundToFifteenDigits before they
	/// reach the sink. Many settings come as a flag plus a value, and the value is written only
	/// when the flag is false.
	/// </summary>
	private void WriteElement(CellFormatSource source, ElementSink sink)
	{
		sink.__n4e07408562bedb8b60ce05c1(source.tzw());
		sink.__n5feceb66ffc86f38d952786c(source.twj);
		sink.__n5feceb66ffc86f38d952786c(source.tzi());
		if (!this.isInitialized && source.tyc() == ProtectionMode.Full)
		{
			sink.__n5feceb66ffc86f38d952786c(true);
		}
		if (source.tyx() != null)
		{
			this.WriteBorder(source.tyw(), sink.__n6b86b273ff34fce19d6b804e());
		}
		sink.__n5feceb66ffc86f38d952786c(ColorConverter.MapToPairResult(source.tzm()));
		// When the alignment is Hidden, the four dependent settings below are not written.
		if (source.tzm() != Alignment4.Hidden)
		{
			sink.__n4b227777d4dd1fc61c6f884f(source.tzt());
			if (!source.tzt())
			{
				sink.__n5feceb66ffc86f38d952786c(ColorConverter.MapToLevelResult(source.tzs()));
			}
			sink.__n6b86b273ff34fce19d6b804e(ColorConverter.MapToTierResult(source.tzu()));
			sink.__nd4735e3a265e16eee03f5971(ColorConverter.MapToTierResult(source.tzv()));
		}
		sink.__n5feceb66ffc86f38d952786c(ColorConverter.MapToStateResult(source.tzd()));
		if (source.tzd() == ChartDataKind.Custom)
		{
			sink.__n5feceb66ffc86f38d952786c(source.tzb());
		}
		else
		{
			// A zero kind with tzg() true still writes 1.0 as the numeric value.
			if (source.tzd() == 0 && source.tzg())
			{
				sink.__n5feceb66ffc86f38d952786c(1d);
			}
		}
		sink.__n6b86b273ff34fce19d6b804e(source.tzg());
		sink.__n6b86b273ff34fce19d6b804e(source.tzf());
		sink.__nd4735e3a265e16eee03f5971(source.tzh());
		sink.__n2c624232cdd221771294dfbb(source.tyo());
		if (!source.tyo())
		{
			sink.__nd4735e3a265e16eee03f5971(this.RoundToFifteenDigits(source.tys()));
		}
		sink.__n19581e27de7ced00ff1ce50b(source.tym());
		if (!source.tym())
		{
			sink.__n4b227777d4dd1fc61c6f884f(this.RoundToFifteenDigits(source.tyu()));
		}
		sink.__n7902699be42c8a8e46fbbb45(source.typ());
		if (!source.typ())
		{
			// A DateTime is turned into a number by DateConverter.avgo, using a setting read from
			// the document host. Any other boxed value must be exactly a double, or the unboxing
			// cast throws.
			if (source.tyq() is DateTime)
			{
				sink.__n4e07408562bedb8b60ce05c1(DateConverter.avgo((DateTime)source.tyq(), this.document.rpt().Host().loe().tdi().afok().zqz()));
			}
			else
			{
				sink.__n4e07408562bedb8b60ce05c1(this.RoundToFifteenDigits((double)source.tyq()));
			}
		}
		sink.__ne7f6c011776e8db7cd330b54(source.tyh());
		if (!source.tyh())
		{
			if (source.tyk() is DateTime)
			{
				sink.__nef2d127de37b942baad06145(DateConverter.avgo((DateTime)source.tyk(), this.document.rpt().Host().loe().tdi().afok().zqz()));
			}
			else
			{
				sink.__nef2d127de37b942baad06145(this.RoundToFifteenDigits((double)source.tyk()));
			}
		}
		if (source.tzx() != null)
		{
			this.WriteTextElement(source.tzy(), sink.__n4fc82b26aecb47d2868c4efb());
		}
		else
		{
			// When there is no source value, the sink is given AlignmentKind2.None instead of
			// being left unset.
			sink.__n4fc82b26aecb47d2868c4efb().__n5feceb66ffc86f38d952786c(AlignmentKind2.None);
		}
		if (source.tyd() != null)
		{
			this.WriteTextElement(source.tzz(), sink.__n6b51d431df5d7f141cbececc());
		}
		else
		{
			sink.__n6b51d431df5d7f141cbececc().__n5feceb66ffc86f38d952786c(AlignmentKind2.None);
		}
		// The cell is written only if tzr().adyd() is a non-empty string or tzr().adyh() is true.
		if (source.tyv() != null && (source.tzr().adyd() != null && source.tzr().adyd() != "" || source.tzr().adyh()))
		{
			this.WriteCell(source.tzr(), sink.__n5f9c4ab08cac7457e9111a30(), false);
		}
		// The step, run and related settings are written only when tze() is true.
		if (source.tze())
		{
			sink.__n5feceb66ffc86f38d952786c(ColorConverter.MapToStepResult(source.tyy()));
			sink.__n6b86b273ff34fce19d6b804e(ColorConverter.MapToStepResult(source.tyz()));
			sink.__n5feceb66ffc86f38d952786c(ColorConverter.MapToStepResult(source.tza()));
			sink.__nef2d127de37b942baad06145(source.tzl());
			if (!source.tzl())
			{
				sink.__n5feceb66ffc86f38d952786c(source.tyj());
			}
			sink.__n6b86b273ff34fce19d6b804e(source.tzn());
			if (source.tzk() != null)
			{
				this.WriteRunProperties(source, source.tzj(), sink.__n785f3ec7eb32f30b90cd0fcf());
			}
		}
		// A zero mode writes nothing. Otherwise the flag from tzq() decides whether a border is
		// also written to the same sink.
		if (source.tzo() != 0)
		{
			sink.__neb1e33e8a81b697b75855af6().__n5feceb66ffc86f38d952786c(ColorConverter.MapToModeResult(source.tzo()));
			if (source.tzq())
			{
				sink.__neb1e33e8a81b697b75855af6().__n5feceb66ffc86f38d952786c(true);
				this.WriteBorder(source.tzp(), sink.__neb1e33e8a81b697b75855af6());
			}
			else
			{
				sink.__neb1e33e8a81b697b75855af6().__n5feceb66ffc86f38d952786c(false);
			}
		}
	}
	/// <summary>
	/// When rqo() is false, only false is written and the method stops. When it is true, the layout
	/// decoration is written only if rqk() is non-null.
	/// </summary>
	private void WriteLinks()
	{
		if (!this.document.rqo())
		{
			this.writer.__n4b227777d4dd1fc61c6f884f(false);
			return;
		}
		this.writer.__n4b227777d4dd1fc61c6f884f(true);
		if (this.document.rqk() == null)
		{
			return;
		}
		ChartLayoutInfo layout = this.document.rpe();
		Decoration decoration = this.writer.__nb17ef6d19c7a5b1ee83b907c();
		decoration.__n5feceb66ffc86f38d952786c(layout.abcv());
		this.WriteStyleProperties((BlockContext)layout, decoration.__n5feceb66ffc86f38d952786c());
		decoration.__n5feceb66ffc86f38d952786c(ColorConverter.MapToSeptetResult(layout.abcq()));
		decoration.__n5feceb66ffc86f38d952786c().__nd4735e3a265e16eee03f5971(layout.rlm());
		decoration.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(layout.rli());
		decoration.__n5feceb66ffc86f38d952786c().__n6b86b273ff34fce19d6b804e(layout.rlk());
		// Before initialization, a Custom layout whose decoration flag is not yet set is forced to
		// true when both rlm() and rlh() of document.rqc() hold.
		if (!this.isInitialized && layout.abcq() == ValueKind7.Custom && !decoration.__n5feceb66ffc86f38d952786c().__n19581e27de7ced00ff1ce50b() && this.document.rqc().rlm() && this.document.rqc().rlh())
		{
			decoration.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(true);
		}
		// The two position values are copied only when layout.rlm() is false.
		if (!layout.rlm())
		{
			decoration.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(layout.rlv());
			decoration.__n5feceb66ffc86f38d952786c().__n6b86b273ff34fce19d6b804e(layout.__n6b51d431df5d7f141cbececc());
		}
		if (layout.abcu() != null)
		{
			this.abof();
		}
	}
}
