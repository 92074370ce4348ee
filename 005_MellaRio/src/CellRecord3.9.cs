/*
 * Stores and reads the value kept in Payload, which may be a CellData, a ListValue or a Formula2,
 * and turns formula payloads into reference records and text tokens. StoreValue and ComputedValue
 * are the write and read pair for plain values: null and CalcError are mapped to stored forms on
 * write, and on read integers and non-negative doubles become dates when the cell style's anxg
 * flag is set. SetFormula, FindOrCreateRange and BindFormula register a Formula2 with the
 * workbook's FormulaStore. WriteText and GetRangeBytes set an array formula on this anchor cell,
 * and WriteText also copies the anchor's raw bytes into every other cell of the block.
 */
using System;
using System.Collections;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class CellRecord3 {
	/// <summary>
	/// Calls SetRowIndex with A_1 first, then writes into the CellData payload's aezl; Payload must
	/// already be a CellData or the cast throws InvalidCastException.
	/// </summary>
	internal void StoreValue(object A_0, byte A_1) {
		SetRowIndex(A_1);

		CellData a = (CellData) Payload;
		if (A_0 == null) {
			a.aezl = ValueConstants.maq;
			return;
		} else if (A_0 is CalcError) {
			a.aezl = ErrorFactory.xme((CalcError) A_0);
			return;
		} else if (A_0 is Array) {
			if (HasFormulaRecord()) {
				FormulaSerializer.WriteArrayValues(A_0, this);
				return;
			}

			object[][] b = (object[][]) A_0;
			if (b[0][0] == null) {
				a.aezl = ValueConstants.maq;
			} else if (b[0][0] is CalcError) {
				a.aezl = ErrorFactory.xme((CalcError) b[0][0]);
			} else {
				a.aezl = b[0][0];
			}
			return;
		}

		ExpressionParser c = workbook.afpy().srs().aems();
		// Only doubles, and only when the parser's yui flag is set, pass through ConvertNumber;
		// every other type is stored unchanged.
		if (c.yui() && A_0 is double) {
			A_0 = ConvertNumber((double) A_0);
		}

		a.aezl = A_0;
	}

	/// <summary>
	/// A ListValue yields its ajak and a CellData is unwrapped to aezl; a negative double is
	/// returned as a number even under a date style, so -1.5 stays -1.5.
	/// </summary>
	public object ComputedValue() {
		if (Payload != null) {
			object a;

			if (Payload is ListValue) {
				return ((ListValue) Payload).ajak;
			}

			a = Payload;
			if (a is CellData) {
				a = ((CellData) Payload).aezl;
				if (a == null) {
					return null;
				}
			}

			TypeCode c = System.Type.GetTypeCode(a.GetType());
			if (c == TypeCode.Int32) {
				if (GetCellStyle().anxg()) {
					return DateConverter.atxy(
						(double) ((int) a), workbook.afpy().srs().aems().yuf());
				} else {
					return a;
				}
			} else if (c == TypeCode.Double) {
				if (GetCellStyle().anxg()) {
					double b = (double) a;
					if (b >= 0) {
						return DateConverter.atxy(b, workbook.afpy().srs().aems().yuf());
					}
				}
			}

			return a;
		}

		return null;
	}

	public void AssignValue(object A_0) {
	}

	public bool IsValueReady() {
		return IsValueAvailable();
	}

	/// <summary>
	/// No records stores only the text; one record also attaches a cloned style whose anwo receives
	/// that record's alhk; two or more build a Formula2 that is registered with the store and
	/// becomes Payload.
	/// </summary>
	internal void SetFormula(string A_0, System.Collections.ArrayList A_1) {
		if (A_1.Count == 0) {
			SetStringValue(A_0);
		} else if (A_1.Count == 1) {
			SetStringValue(A_0);
			HyperlinkRecord a = (HyperlinkRecord) A_1[0];
			CellStyle3 b = CloneLoaded();
			b.anwo().wud(a.alhk());
			AttachRecord(b);
		} else {
			Formula2 c = new Formula2(A_0, null);
			c.anhs(A_1);
			workbook.afop().arqv(c);
			Payload = c;
		}

		return;
	}

	/// <summary>
	/// Allowed only in CalcMode.Text. Returns the record whose alhj and alhi equal A_0 and A_1, or
	/// appends a new one, so a duplicate pair gives back the first match.
	/// </summary>
	internal HyperlinkRecord FindOrCreateRange(int A_0, int A_1) {
		if (GetCalcMode() != CalcMode.Text) {
			throw new FormulaException(
				ErrorCode2.InvalidOperation, RecordTableEnumerator.b("SelectionConflict", 1));
		}

		HyperlinkRecord d;
		Formula2 b = null;
		if (Payload is Formula2) {
			b = (Formula2) Payload;
			if (b.anhw()) {
				// With an ajal count above one, a copy with count 1 replaces Payload and is
				// registered, while the original's count drops by one, so later edits reach only
				// the copy.
				if (b.ajal > 1) {
					Formula2 s = new Formula2(b.ajak, null, 1);
					s.anhs(b, this);
					b.ajal--;
					Payload = s;
					b = s;
					workbook.afop().arqv(b);
				} else {
					b.anhs(this);
				}
			}
		} else if (Payload is ListValue) {
			workbook.afop().arqv(Payload, this);
			Formula2 a = new Formula2(((ListValue) Payload).ajak, null, 1);
			a.anhs(new ArrayList());
			Payload = a;
			workbook.afop().arqv(a);
			b = a;
		}

		ArrayList c = b.anhv();
		for (int e = 0; e < c.Count; e++) {
			d = (HyperlinkRecord) c[e];
			if ((d.alhj() == A_0) && (d.alhi() == A_1)) {
				return d;
			}
		}

		// The new record's alhk is copied from the style's anwo before the argument-less wud call.
		d = new HyperlinkRecord(A_0, A_1, workbook.afpy(), false);
		d.alhk().wud(GetCellStyle().anwo());
		d.alhk().wud();
		c.Add(d);
		return d;
	}

	/// <summary>
	/// Only an unbound Formula2 (anhw false) is registered; Payload then becomes the store's entry
	/// at the returned index, which need not be the object a.
	/// </summary>
	internal void BindFormula() {
		if (Payload is Formula2) {
			Formula2 a = (Formula2) Payload;
			if (!a.anhw()) {
				FormulaStore b = workbook.afop();
				int c = b.arqv(a, GetCellStyle().anwo().wvb(), workbook.afpy());
				Payload = b.arqq[c];
			}
		}
	}

	public bool HasFormula() {
		return (Payload is Formula2);
	}

	/// <summary>
	/// Returns null for a non-formula cell; otherwise copies the anhs list into a typed array.
	/// </summary>
	public HyperlinkRecord[] GetReferences() {
		if (HasFormula()) {
			Formula2 a = (Formula2) Payload;
			System.Collections.ArrayList b = a.anhs(workbook.afpy(), this);
			HyperlinkRecord[] c = new HyperlinkRecord[b.Count];
			for (int d = 0; d < c.Length; d++) {
				c[d] = (HyperlinkRecord) b[d];
			}

			return c;
		}

		return null;
	}

	internal System.Collections.ArrayList GetParsedTokens() {
		System.Collections.ArrayList a = new System.Collections.ArrayList();
		CellStyle3 b = CloneLoaded();
		if (HasFormula()) {
			Formula2 d = (Formula2) Payload;
			System.Collections.ArrayList e = d.anhs(
				workbook.afpy(), this);
			for (int g = 0; g < e.Count; g++) {
				HyperlinkRecord i = (HyperlinkRecord) e[g];
				TokenNode l = new TokenNode();
				// Each token's text is the substring of ajak at alhj of length alhi, so "Hello
				// world" with 6 and 5 gives "world".
				l.rqb = d.ajak.Substring(i.alhj(), i.alhi());

				Canvas m;
				if (i.alhl() != null) {
					m = i.alhk();
				} else {
					m = b.anwo();
				}

				l.rqc = m;

				a.Add(l);
			}
		} else {
			TokenNode c = new TokenNode();
			c.rqb = Text();
			c.rqc = b.anwn();
			a.Add(c);
		}

		return a;
	}

	/// <summary>
	/// Unlike GetParsedTokens, each token receives its own new Canvas copied from the record's alhl
	/// or the style's anwn. When both are null, rqc stays null.
	/// </summary>
	internal System.Collections.ArrayList GetTokenRefs() {
		CellStyle3 b = GetCellStyle();
		System.Collections.ArrayList a = new System.Collections.ArrayList();
		if (HasFormula()) {
			Formula2 d = (Formula2) Payload;
			System.Collections.ArrayList e = d.anhs(
				workbook.afpy(), this);
			Canvas i = b.anwn();

			for (int l = 0; l < e.Count; l++) {
				HyperlinkRecord n = (HyperlinkRecord) e[l];
				TokenNode o = new TokenNode();
				o.rqb = d.ajak.Substring(n.alhj(), n.alhi());

				Canvas r = n.alhl();
				if (r == null) {
					r = i;
				}

				if (r != null) {
					o.rqc = new Canvas(workbook.afpy(), null, false);
					o.rqc.wud(r);
				}

				a.Add(o);
			}
		} else {
			TokenNode c = new TokenNode();
			c.rqb = FormatText();

			Canvas d = b.anwn();
			if (d != null) {
				c.rqc = new Canvas(workbook.afpy(), null, false);
				c.rqc.wud(d);
			}

			a.Add(c);
		}

		return a;
	}

	/// <summary>
	/// Runs CellWriter.ansm over the aezj bytes and, when aezo is set, over aezo's addp bytes too.
	/// </summary>
	internal void ApplyProperties(Hashtable A_0) {
		CellData a = (CellData) Payload;
		CellWriter.ansm(
			a.aezj, -1, -1, A_0, workbook.afpy());
		if (a.aezo() != null) {
			CellWriter.ansm(
				a.aezo().addp(),
				-1, -1, A_0, workbook.afpy());
		}
	}

	internal bool HasStyle() {
		return workbook.afpx().loh(row, column);
	}

	internal CellArea GetStyle() {
		return workbook.afpx().loe(workbook, row, column);
	}

	internal CellAddress2 FindCellAddress() {
		StyleTable2 a = workbook.afor().lfn();
		for (int b = 0; b < a.Count; b++) {
			CellAddress2 c = a.nup(b);
			if (c.syi() == row && c.syj() == column) {
				return c;
			}
		}

		return null;
	}

	internal string EmptyLabel() {
		return string.Empty;
	}

	internal void SetLabel(string A_0) {
	}

	/// <summary>
	/// Works only on shared values. The bytes and bounds are saved before aezp(null) detaches them.
	/// Each formula cell in the inclusive block whose tag-1 reference points at this cell then gets
	/// its own copy, adjusted by ansm for its row and column.
	/// </summary>
	internal void RefreshDependents() {
		if (IsSharedValue()) {
			CellData a = (CellData) Payload;
			byte[] b = new byte[a.aezo().addp().Length];
			System.Array.Copy(a.aezo().addp(), b, b.Length);

			CellBounds c = a.aezo().addn();
			int d = c.addb, e = c.addc, g = c.addd, i = c.adde;
			a.aezp(null);
			for (int l = d; l <= e; l++) {
				for (int n = g; n <= i; n++) {
					CellRecord3 o = workbook.afol(l, n);
					if (o != null && o.IsFormulaCell()) {
						a = (CellData) o.Payload;
						if (workbook.afpy().ssx().MatchesFormulaTag(1, a.aezj)) {
							int r = 0, s = 0;
							workbook.afpy().ssx().ReadReferenceIndices(a.aezj, out r, out s);
							if (r == row && s == column) {
								byte[] t = new byte[b.Length];
								System.Array.Copy(b, t, b.Length);
								CellWriter.ansm(t, -1, -1, o.row, o.column, workbook.afpy());
								a.aezj = t;
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// A_1 is the row count and A_2 the column count; both must be positive. With 2 and 3, the five
	/// cells other than the anchor are reset and each gets its own copy of the anchor's bytes.
	/// </summary>
	internal void WriteText(string A_0, int A_1,
		int A_2) {
		if (A_1 <= 0) {
			throw new ArgumentOutOfRangeException();
		}

		if (A_2 <= 0) {
			throw new ArgumentOutOfRangeException();
		}

		ResetValue();
		string a = A_0.Trim();
		workbook.afpy().ssx().SetArrayFormula(
			this, a, A_1, A_2);

		if (workbook.afpy().srs().aelz) {
			workbook.afpy().srs().aema.aabt(this);
		}

		byte[] g = GetRawBytes();
		for (int d = row; d < row + A_1; d++) {
			for (int e = column; e < column + A_2; e++) {
				if (d != row || e != column) {
					CellRecord3 b = workbook.afol(d, e, false);
					b.ResetValue();

					byte[] h = new byte[g.Length];
					System.Array.Copy(
						g, h, g.Length);

					b.Payload = new CellData(
						null, h, null);
					if (b.workbook.afpy().srs().aelz) {
						b.workbook.afpy().srs().aema.aabt(b);
					}
				}
			}
		}
	}

	/// <summary>
	/// Sizes are inclusive, so addb 2 and addc 4 give 3 rows. Only the anchor is written; the
	/// bounds go to aezo and the payload's aezj array itself is returned.
	/// </summary>
	internal byte[] GetRangeBytes(string A_0, CellBounds A_1) {
		int a = A_1.addc - A_1.addb + 1;
		int b = A_1.adde - A_1.addd + 1;

		if ((a <= 0) || (b <= 0)) {
			throw new ArgumentOutOfRangeException();
		}

		ResetValue();
		workbook.afpy().ssx().SetArrayFormula(
			this, A_0.Trim(), a, b);

		CellData c = (CellData) Payload;
		c.aezo().addm(A_1);

		return c.aezj;
	}

	/// <summary>
	/// Copies A_0 so later changes by the caller do not reach the stored payload.
	/// </summary>
	internal void SetBytes(byte[] A_0) {
		byte[] a = new byte[A_0.Length];
		Array.Copy(A_0, a, A_0.Length);
		Payload = new CellData((string) null, a, (object) null);
	}

	internal void ClearCache() {
		if (Payload is CellData) {
			CellData a = (CellData) Payload;
			a.aezk = null;
		}
	}

	/// <summary>
	/// Joins the cell name, the value kind, the text for non-blank cells and the formula for
	/// formula cells. Each part is preceded by a RecordTableEnumerator string for key 16, and one
	/// more ends the result.
	/// </summary>
	public string ToString2()
	{
		System.Text.StringBuilder builder = new System.Text.StringBuilder();

		const int key = 16;

		builder.Append ( RecordTableEnumerator.b ( string.Empty ,key ) );
		builder.Append ( this.GetCellName () );
		builder.Append ( RecordTableEnumerator.b ( string.Empty ,key ) );
		builder.Append ( TextConverter.hmq ( GetValueKind () ) );

		if ( this.GetValueKind () != ValueKind6.Blank )
		{
			builder.Append ( RecordTableEnumerator.b ( string.Empty ,key ) + this.Text () );
		}

		if ( this.IsFormulaCell () )
		{
			builder.Append ( RecordTableEnumerator.b ( string.Empty ,key ) + this.GetFormula () );
		}

		builder.Append ( RecordTableEnumerator.b ( string.Empty ,key ) );
		return builder.ToString ();
	}
}
