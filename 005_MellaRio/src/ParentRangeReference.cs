internal partial class ParentRangeReference : RangeReferenceBase  {
	public ParentRangeReference(FormulaSegment segment)  : base() {
		this.jzx  = segment;
	}
	public FormulaSegment jzz() {
		return this.jzx ;
	}
	/// <summary>
	/// Returns true only when GetSheetEntry keeps an entry and that entry's idc differs from
	/// context.fhc(). A null entry gives false. The same test sends ResolveCell and the aavk()
	/// branch of the evaluator through IndexResolver.icr instead of a sheet in fgz().
	/// </summary>
	internal bool kaa(EvaluationContext context) {
		CellEntry entry = GetSheetEntry(context);
		if (entry == null) return false;
		return entry.idc != context.fhc ();
	}
	public override TileKind  __nd4735e3a265e16eee03f5971() {
		return TileKind.Reference;
	}
	public override object  __n4e07408562bedb8b60ce05c1() {
		return this.jzx ;
	}
	public override ReferenceKind  __n6b86b273ff34fce19d6b804e(EvaluationContext context) {
		return ReferenceKind.Reference;
	}
	public override byte  __n6b86b273ff34fce19d6b804e() {
		return 0xff;
	}
	public override FieldValue  __n19581e27de7ced00ff1ce50b() {
		return this.jzy ;
	}
	/// <summary>
	/// Always accepts the value and reports true. Whether jzy is null decides which path the
	/// resolver below takes.
	/// </summary>
	public override bool  jzz(FieldValue value) {
		this.jzy  = value;
		return true;
	}
	/// <summary>
	/// Reduces the reference to one node. With no jzy, the position is context.fgo and context.fgp.
	/// Otherwise the position is jzy's rvf() and rvg(). Both cases pass through ResolveIntersection
	/// with prepare set.
	/// </summary>
	public override ExpressionNode  __nef2d127de37b942baad06145(EvaluationContext context) {
		CellEntry entry = GetSheetEntry(context);
		int sheetIndex;
		ExpressionNode node;
		FieldValue saved;
		// An entry whose idd and ide differ spans several sheets, which cannot reduce to one cell,
		// so rkj comes back before any lookup.
		if ((entry != null) && (entry.idd != entry.ide)) return MatchSentinels.rkj;
		if (this.jzy  == null) return this.ResolveIntersection(context, entry, context.fgo, ( int ) context.fgp, true);
		if (!this.jzy .ruw(context)) return this.jzy .rut(context);
		// Only when the segment gave no entry and jzy's adsb() is not context.fgm, an entry is
		// built from that source's jpr() index, with both bounds equal so it spans one sheet.
		if ((entry == null) && !ReferenceEquals(this.jzy .ruy().adsb(), context.fgm)) {
			sheetIndex = this.jzy .ruy().adsb().jpr();
			entry = context.fgx(sheetIndex, sheetIndex);
		}
		node = ResolveIntersection(context, entry, this.jzy .rvf(), this.jzy .rvg(), true);
		// jzy is cleared while saved.ruw(node, context, true) runs and is restored after it. Any
		// call back into this reference during that call therefore takes the fgo/fgp path rather
		// than reaching the same value again.
		saved = this.jzy ;
		this.jzy  = null;
		saved.ruw(node, context, true);
		this.jzy  = saved;
		return node;
	}
	/// <summary>
	/// Offsets are added to the segment's start row (aavb) and start column (aave). For example, a
	/// start of row 4, column 2 with offsets 1 and 3 reads row 5, column 5. Since prepare is false,
	/// the value is wrapped by TileFactory.aqvr rather than PrepareValue.
	/// </summary>
	public override ExpressionNode  jzz(int rowOffset, int columnOffset, EvaluationContext context) {
		return this.ResolveCell(context, this.GetSheetEntry(context), rowOffset + this.jzx .aavb(), columnOffset + this.jzx .aave(), false);
	}
	/// <summary>
	/// A dimension holding one row or column collapses to that index. Otherwise the given row or
	/// column must lie in the inclusive start..end range, or rkk is returned. Example: rows 3–3,
	/// columns 2–6 with column 7 gives rkk, while column 4 resolves to row 3, column 4.
	/// </summary>
	private ExpressionNode  ResolveIntersection(EvaluationContext context, CellEntry entry, int row, int column, bool prepare) {
		if (this.jzx .aavb() == this.jzx .aavh()) {
			if (this.jzx .aave() == this.jzx .aavj()) {
				row = this.jzx .aavb();
				column = this.jzx .aave();
			} else {
				if (this.jzx .aave() > column) return MatchSentinels.rkk;
				if (this.jzx .aavj() < column) return MatchSentinels.rkk;
				row = this.jzx .aavb();
			}
		} else {
			if (this.jzx .aavb() > row) return MatchSentinels.rkk;
			if (this.jzx .aavh() < row) return MatchSentinels.rkk;
			if (this.jzx .aave() == this.jzx .aavj()) {
				column = this.jzx .aave();
			} else {
				if (this.jzx .aave() > column) return MatchSentinels.rkk;
				if (this.jzx .aavj() < column) return MatchSentinels.rkk;
			}
		}
		return this.ResolveCell(context, entry, row, column, prepare);
	}
	/// <summary>
	/// A null entry reads from context.fgm. An entry with a foreign idc returns through
	/// IndexResolver.icr and ignores prepare. Otherwise idd indexes fgz(), and an idd at or past
	/// its Count yields rkj.
	/// </summary>
	private ExpressionNode  ResolveCell(EvaluationContext context, CellEntry entry, int row, int column, bool prepare) {
		FieldValue value;
		if (entry == null) {
			value = context.fgm.jnl().adrv(row, column);
		} else if (entry.idc != context.fhc())
			 {
			return TileFactory.aqvr(IndexResolver.icr(context.fgz(), ( int ) entry.idc, ( int ) entry.idd, row, column), context);
		} else if (entry.idd < context.fgz().Count)
			 {
			value = context.fgz().qxe(( int ) entry.idd).jnl().adrv(row, column);
		} else  {
			return MatchSentinels.rkj;
		}
		if (prepare) return this.PrepareValue(value, context);
		return TileFactory.aqvr(value, context);
	}
	/// <summary>
	/// A null value passes through as null. TileFactory.aqvs runs only when rvi() is true,
	/// context.fgv is set and ruw(context) succeeds. In every case the node finally comes from
	/// rut(context).
	/// </summary>
	private ExpressionNode  PrepareValue(FieldValue value, EvaluationContext context) {
		if (value == null) return null;
		if (!value.rvi()) return value.rut(context);
		if (!context.fgv) return value.rut(context);
		if (!value.ruw(context)) return value.rut(context);
		TileFactory.aqvs(value, context);
		return value.rut(context);
	}
	/// <summary>
	/// The segment's entry is replaced by null only when idd and ide both equal 65534 and the agxp
	/// lookup for idc reports ValueType.Internal. Callers then take their null-entry branches.
	/// </summary>
	private CellEntry  GetSheetEntry(EvaluationContext context) {
		CellEntry entry = jzx.aava();
		if (( entry  != null) && ( entry .idd == 65534) && ( entry .ide == 65534) && (context.fgz().qwv().agxp(( int ) entry .idc).alev() == ValueType.Internal)) return null;
		return entry;
	}
	/// <summary>
	/// True only for an entry with idc equal to fhc() whose idd is at or beyond fgz().Count, so the
	/// sheet index falls outside the session list. Callers map this to rkj.
	/// </summary>
	internal bool jzz(CellEntry entry, EvaluationContext context) {
		if (entry == null) return false;
		if (entry.idc != context.fhc()) return false;
		return entry.idd >= context.fgz().Count;
	}
	public override ExpressionNode  __nd4735e3a265e16eee03f5971(EvaluationContext context) {
		if (this.jzz(this.GetSheetEntry(context), context)) return MatchSentinels.rkj;
		return this;
	}
	/// <summary>
	/// Reference mode returns the segment wrapped in spr1835. When aavk() holds, only the start
	/// cell is read. Every other mode builds a range result and caches it in context under the
	/// segment and entry.
	/// </summary>
	public override EvaluationResult  jzz(EvaluationContext context, ReferenceKind mode) {
		FormulaSegment segment;
		ExpressionNode node;
		EvaluationResult result;
		Session session;
		EvaluationResult[] results;
		int index;
		CellEntry entry = GetSheetEntry(context);
		if (this.jzz(entry, context)) return new NullReferenceResult(( ExpressionNode ) MatchSentinels.rkj);
		if (mode == ReferenceKind.Reference) {
			segment = this.jzx ;
			// The entry differs from jzx.aava() only when GetSheetEntry returned null. In that
			// case a copy receives the null entry through aauz, so jzx itself keeps its entry.
			if (!ReferenceEquals(entry, this.jzx .aava())) {
				segment = new FormulaSegment(this.jzx );
				segment.aauz(entry);
			}
			return new spr1835(segment);
		}
		if (this.jzx .aavk()) {
			if ((entry == null) || ReferenceEquals(entry, context.fgt)) {
				node = TileFactory.aqvr(context.fgm.jnl().adrv(this.jzx .aavb(), this.jzx .aave()), context);
			} else if (entry.idc != context.fhc()) {
				node = TileFactory.aqvr(IndexResolver.icr(context.fgz(), ( int ) entry.idc, ( int ) entry.idd, this.jzx .aavb(), this.jzx .aave()), context);
			} else {
				node = TileFactory.aqvr(context.fgz().qxe(( int ) entry.idd).jnl().adrv(this.jzx .aavb(), this.jzx .aave()), context);
			}
			return new NullReferenceResult(node, TileKind.Reference);
		}
		// A null entry becomes context.fgt so it can key the cache. A cached non-null result
		// returns at once.
		if (entry == null) entry = context.fgt;
		result = context.fgx(this.jzx , entry);
		if (result != null) return result;
		if (ReferenceEquals(entry, context.fgt)) {
			result = this.CreateResult(context, context.fgm.jnl());
			context.fgx(this.jzx , entry, result);
			return result;
		}
		// For a foreign idc the cache stores null, so every later call misses and builds a fresh
		// TileRange.
		if (entry.idc != context.fhc()) {
			result = new TileRange(context, this.jzx );
			context.fgx(this.jzx , entry, ( EvaluationResult ) null);
			return result;
		}
		session = context.fgz();
		if (entry.idd == entry.ide) {
			result = this.CreateResult(context, session.qxe(( int ) entry.idd).jnl());
		} else {
			// The array holds one result per sheet from idd to ide. For example, idd 2 and ide 4
			// gives three entries.
			results = new EvaluationResult[(entry.ide - entry.idd) + 1];
			for (index = 0; index < results.Length; index++) {
				results[index] = this.CreateResult(context, session.qxe(entry.idd + index).jnl());
			}
			result = new spr2636(results, this.jzx .aavl(), this.jzx .aauz());
		}
		context.fgx(this.jzx , entry, result);
		return result;
	}
	/// <summary>
	/// If aavl() is not 1, the whole rectangle goes to spr3820. Otherwise row aavb is fetched with
	/// adsk and its columns aave..aavj are used. A missing row gives an empty spr5829.
	/// </summary>
	private EvaluationResult  CreateResult(EvaluationContext context, DataSource source) {
		ValueList values;
		if (this.jzx .aavl() != 1) return new spr3820(context, source, this.jzx .aavb(), this.jzx .aave(), this.jzx .aavh(), this.jzx .aavj());
		values = source.adsk(this.jzx .aavb());
		if (values == null) return new spr5829(( ExpressionNode[] ) null, false, 0, this.jzx .aauz(), 0, 1, TileKind.Reference);
		return new spr5076(context, values, this.jzx .aave(), this.jzx .aavj());
	}
	/// <summary>
	/// A sheet prefix from FormulaFormatter plus '!' is written first whenever the segment has an
	/// entry. Without a context, or when fgl is set, the remaining output falls through to the A1
	/// form at the end.
	/// </summary>
	public override void  jzz(System.Text.StringBuilder builder, EvaluationContext context) {
		int stringKey = 7;
		if (this.jzx .aava() != null) {
			if (context == null) FormulaFormatter.icl(this.jzx .aava(), builder);
			else FormulaFormatter.icl(context, this.jzx .aava(), builder);
			builder.Append('!');
		}
		if (context != null) {
			// Columns run from 0 to fhh() with equal column flags, so only rows are printed. Rows
			// are zero-based and shown plus one, so rows 4–6 with an absolute start print as
			// "$5:7" when fgl is set.
			if ((this.jzx .aave() == 0) && (this.jzx .aavf() == this.jzx .aavg()) && (this.jzx .aavj() == context.fhh())) {
				if (context.fgl) {
					if (this.jzx .aavd()) builder.Append('$');
					builder.Append(this.jzx .aavb() + 1);
					builder.Append(':');
					if (this.jzx .aavi()) builder.Append('$');
					builder.Append(this.jzx .aavh() + 1);
				} else {
					builder.Append('R');
					if (this.jzx .aavd()) {
						builder.Append(this.jzx .aavb() + 1);
					} else {
						builder.Append('[');
						// A relative row prints as its distance from context.fgo in brackets. For
						// example, row 7 with fgo 5 gives "[2]".
						builder.Append(this.jzx .aavb() - context.fgo);
						builder.Append(']');
					}
					builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
					if (this.jzx .aavi()) {
						builder.Append(this.jzx .aavh() + 1);
					} else {
						builder.Append('[');
						builder.Append(this.jzx .aavh() - context.fgo);
						builder.Append(']');
					}
				}
				return;
			}
			// Mirror of the row case: rows run from 0 to fhg() with equal row flags, so only
			// columns are printed, using DateConverter.aryf text or R1C1-style numbers.
			if ((this.jzx .aavb() == 0) && (this.jzx .aavd() == this.jzx .aavi()) && (this.jzx .aavh() == context.fhg())) {
				if (context.fgl) {
					if (this.jzx .aavf()) builder.Append('$');
					builder.Append(DateConverter.aryf(this.jzx .aave()));
					builder.Append(':');
					if (this.jzx .aavg()) builder.Append('$');
					builder.Append(DateConverter.aryf(this.jzx .aavj()));
				} else {
					builder.Append('C');
					if (this.jzx .aavf()) {
						builder.Append(this.jzx .aave() + 1);
					} else {
						builder.Append('[');
						builder.Append(this.jzx .aave() - context.fgp);
						builder.Append(']');
					}
					builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
					if (this.jzx .aavg()) {
						builder.Append(this.jzx .aavj() + 1);
					} else {
						builder.Append('[');
						builder.Append(this.jzx .aavj() - context.fgp);
						builder.Append(']');
					}
				}
				return;
			}
			// When fgl is false, the R1C1 form prints the start corner, with relative parts
			// measured from fgo and fgp.
			if (!context.fgl) {
				builder.Append('R');
				if (this.jzx .aavd()) {
					builder.Append(this.jzx .aavb() + 1);
				} else {
					builder.Append('[');
					builder.Append(this.jzx .aavb() - context.fgo);
					builder.Append(']');
				}
				builder.Append('C');
				if (this.jzx .aavf()) {
					builder.Append(this.jzx .aave() + 1);
				} else {
					builder.Append('[');
					builder.Append(this.jzx .aave() - context.fgp);
					builder.Append(']');
				}
				// The second corner is added when aavm() holds or the area covers more than one
				// cell. A lone cell prints one corner.
				if ((this.jzx .aavm()) || (this.jzx .aavb() != this.jzx .aavh()) || (this.jzx .aave() != this.jzx .aavj())) {
					builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
					if (this.jzx .aavi()) {
						builder.Append(this.jzx .aavh() + 1);
					} else {
						builder.Append('[');
						builder.Append(this.jzx .aavh() - context.fgo);
						builder.Append(']');
					}
					builder.Append('C');
					if (this.jzx .aavg()) {
						builder.Append(this.jzx .aavj() + 1);
					} else {
						builder.Append('[');
						builder.Append(this.jzx .aavj() - context.fgp);
						builder.Append(']');
					}
				}
				return;
			}
		}
		// Dollar signs follow the flags: aavf and aavd mark the start column and row, and aavg and
		// aavi mark the end column and row.
		if (this.jzx .aavf()) builder.Append('$');
		builder.Append(DateConverter.aryf(this.jzx .aave()));
		if (this.jzx .aavd()) builder.Append('$');
		builder.Append(this.jzx .aavb() + 1);
		if ((this.jzx .aavm()) || (this.jzx .aavb() != this.jzx .aavh()) || (this.jzx .aave() != this.jzx .aavj())) {
			builder.Append(':');
			if (this.jzx .aavg()) builder.Append('$');
			builder.Append(DateConverter.aryf(this.jzx .aavj()));
			if (this.jzx .aavi()) builder.Append('$');
			builder.Append(this.jzx .aavh() + 1);
		}
	}
}
