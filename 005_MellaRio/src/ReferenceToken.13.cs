/*
 * Represents an area reference inside a formula expression tree and turns it into values,
 * expression parts or text. Evaluate and EvaluateAt resolve the referenced sheet through
 * ResolveSheet, narrow the area to one position with EvaluateClipped when needed, and read it with
 * ReadCell. ReadCell reads from the current book, from another book through GridHelper.ian, or
 * from an indexed sheet of ffb(). CreateExpressionPart builds parts for the whole area and caches
 * them through env.fez, while AppendReference writes the reference in one of two text notations
 * chosen by workbook.fen. An optional Cell operand, set by SetOperand, supplies the position that
 * Evaluate uses.
 */
using System;
using System.Text;


internal class ReferenceToken : ExpressionBase
{
	/// <summary>
	/// The referenced area, shared by every method; nothing in this class assigns it after
	/// construction.
	/// </summary>
	private CellReference _area;

	/// <summary>
	/// Optional cell set through SetOperand; when it is null, Evaluate uses workbook.feq and
	/// workbook.fer as the position instead.
	/// </summary>
	private Cell _operand;

	public ReferenceToken(CellReference area)
	{
		_area = area;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public CellReference Range()
	{
		return _area;
	}

	/// <summary>
	/// True only when the resolved sheet exists and its iay differs from workbook.ffe(), the same
	/// test ReadCell uses to send reads through GridHelper.ian.
	/// </summary>
	internal bool IsOnOtherRow(EvalContext workbook)
	{
		Sheet ref0 = ResolveSheet(workbook);
		return ((ref0 != null) && (ref0.iay != workbook.ffe()));
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override TokenKind GetTokenType()
	{
		return TokenKind.Area;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override object GetValue()
	{
		return _area;
	}

	public override EvalMode GetOperandType(EvalContext field0)
	{
		return EvalMode.Reference;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override byte GetUnusedIndex()
	{
		return 255;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override Cell Operand()
	{
		return _operand;
	}

	/// <summary>
	/// Always stores the cell and reports success; passing null makes Evaluate fall back to the feq
	/// and fer position.
	/// </summary>
	public override bool SetOperand(Cell value)
	{
		_operand = value;
		return (true);
	}

	public override Expression Evaluate(EvalContext workbook)
	{
		Sheet ref0 = this.ResolveSheet(workbook);
		// A resolved sheet whose iaz and iba differ stops evaluation with ParseError.ria.
		if ((ref0 != null) && (ref0.iaz != ref0.iba))
		{
			return ParseError.ria;
		}
		if (this._operand == null)
		{
			return this.EvaluateClipped(workbook, ref0, workbook.feq, (int)workbook.fer, true);
		}
		// If the operand's rsm(workbook) check fails, the operand's own rsj value is returned and
		// the area is not read.
		if (!this._operand.rsm(workbook))
		{
			return this._operand.rsj(workbook);
		}
		// With no explicit sheet, an operand whose rso().adpk() is not workbook.feo supplies an
		// index nm, and fez(nm, nm) builds the sheet the read is sent to.
		if ((ref0 == null)
		    && ((object)this._operand.rso().adpk() != (object)workbook.feo))
		{
			int nm = this._operand.rso().adpk().jnj();
			ref0 = workbook.fez(nm, nm);
		}
		Expression result = this.EvaluateClipped(workbook, ref0, this._operand.rsv(), this._operand.rsw(), true);
		// _operand is cleared while rsm stores the result and restored afterwards, so any
		// re-entrant evaluation of this token during that call takes the null-operand path.
		Cell operand = this._operand;
		this._operand = null;
		operand.rsm(result, workbook, true);
		this._operand = operand;
		return result;
	}

	/// <summary>
	/// Reads at the given offsets added to aasm() and aasp(), passing false so ResolveCell is not
	/// used.
	/// </summary>
	public override Expression EvaluateAt(int rn, int cn, EvalContext workbook)
	{
		return ReadCell(workbook, ResolveSheet(workbook),
		                (rn + _area.aasm()), (cn + _area.aasp()), false);
	}

	/// <summary>
	/// A dimension the area holds at one value takes that value from the area; a spanned dimension
	/// keeps the given value only if it lies inside the bounds, otherwise ParseError.rib is
	/// returned. Example: with aasm()=2 and aass()=5, a first position of 7 fails while 4 passes
	/// unchanged.
	/// </summary>
	private Expression EvaluateClipped(EvalContext workbook, Sheet skRef,
	                                   int firstRwCnvrtd, int lastRwCnvrtd,
	                                   bool updtAllArg)
	{
		if (_area.aasm() == _area.aass())
		{
			if (_area.aasp() == _area.aasu())
			{
				firstRwCnvrtd = _area.aasm();
				lastRwCnvrtd = _area.aasp();
			}
			else
			{
				if ((_area.aasp() > lastRwCnvrtd) || (_area.aasu() < lastRwCnvrtd))
				{
					return ParseError.rib;
				}
				firstRwCnvrtd = _area.aasm();
			}
		}
		else
		{
			if ((_area.aasm() > firstRwCnvrtd) || (_area.aass() < firstRwCnvrtd))
			{
				return ParseError.rib;
			}
			if (_area.aasp() == _area.aasu())
			{
				lastRwCnvrtd = _area.aasp();
			}
			else if ((_area.aasp() > lastRwCnvrtd) || (_area.aasu() < lastRwCnvrtd))
			{
				return ParseError.rib;
			}
		}
		return ReadCell(workbook, skRef, firstRwCnvrtd, lastRwCnvrtd, updtAllArg);
	}

	private Expression ReadCell(EvalContext workbook, Sheet skRef,
	                            int firstRwCnvrtd, int lastRwCnvrtd,
	                            bool updtAllArg)
	{
		// A sheet whose iay differs from ffe() is read through GridHelper.ian; otherwise an iaz
		// below ffb().Count selects a sheet of ffb(), and a larger iaz gives ParseError.ria.
		if (skRef != null)
		{
			if (skRef.iay != workbook.ffe())
			{
				return ValueHelper.aqsr(GridHelper.ian(workbook.ffb(), (int)skRef.iay,
				                                       (int)skRef.iaz, firstRwCnvrtd, lastRwCnvrtd),
				                        workbook);
			}

			if (skRef.iaz < workbook.ffb().Count)
			{
				Cell rslt = workbook.ffb().quv((int)skRef.iaz).jld().adpe(firstRwCnvrtd, lastRwCnvrtd);

				// updtAllArg sends the cell through ResolveCell, which can recompute it first;
				// otherwise ValueHelper.aqsr converts it directly.
				if (updtAllArg)
				{
					return ResolveCell(rslt, workbook);
				}
				return ValueHelper.aqsr(rslt, workbook);
			}

			return ParseError.ria;
		}

		// With no sheet, the read comes from workbook.feo.
		Cell newval =
			workbook.feo.jld().adpe(firstRwCnvrtd, lastRwCnvrtd);

		if (updtAllArg)
		{
			return ResolveCell(newval, workbook);
		}

		return ValueHelper.aqsr(newval, workbook);
	}

	private Expression ResolveCell(Cell frmlPtg, EvalContext workbook)
	{
		// A missing cell yields null; ValueHelper.aqss is called before rsj only when rsy() is
		// true, workbook.fex is set and rsm(workbook) succeeds, checked in that order.
		if (frmlPtg == null)
		{
			return null;
		}
		if (frmlPtg.rsy() && workbook.fex && frmlPtg.rsm(workbook))
		{
			ValueHelper.aqss(frmlPtg, workbook);
		}
		return frmlPtg.rsj(workbook);
	}

	private Sheet ResolveSheet(EvalContext workbook)
	{
		Sheet ret = _area.aasl();
		// Returns null, which routes reads to the current context, when both iaz and iba equal
		// 65534 and the part that iay names in ffb().qum() is of kind AddIn.
		if ((ret != null)
		    && (ret.iaz == 65534) && (ret.iba == 65534)
		    && (workbook.ffb().qum().agux((int)ret.iay).albv() == PartKind.AddIn))
		{
			return (null);
		}
		return ret;
	}

	internal bool IsPartInRange(Sheet cRef, EvalContext workbook)
	{
		// True only for a sheet whose iay equals ffe() and whose iaz is at or beyond ffb().Count;
		// callers turn that into ParseError.ria.
		if ((cRef != null)
		    && (cRef.iay == workbook.ffe()))
		{
			return cRef.iaz >= workbook.ffb().Count;
		}
		return (false);
	}

	public override Expression EvaluateOrSelf(EvalContext workbook)
	{
		if (IsPartInRange(ResolveSheet(workbook), workbook))
		{
			return ParseError.ria;
		}
		return this;
	}

	public override ExpressionPart CreateExpressionPart(EvalContext env, EvalMode ctx)
	{
		Sheet newCR = ResolveSheet(env);
		if (IsPartInRange(newCR, env))
		{
			return new EvalOutcome((Expression)ParseError.ria);
		}
		// In reference mode the area is returned as a SpanResult, copied before aask(newCR) so
		// that the shared _area keeps its sheet when ResolveSheet returned a different one.
		if (ctx == EvalMode.Reference)
		{
			CellReference retAreaErr2Ptg = _area;

			if ((object)newCR != (object)_area.aasl())
			{
				retAreaErr2Ptg = new CellReference(_area);
				retAreaErr2Ptg.aask(newCR);
			}
			return new SpanResult(retAreaErr2Ptg);
		}
		// When aasv() is true, one value is read at aasm(), aasp() from the current book, another
		// book or an indexed sheet, following the same routing as ReadCell.
		if (_area.aasv())
		{
			Expression value;

			if ((newCR == null) || ((object)newCR == (object)env.fev))
			{
				value = ValueHelper.aqsr(env.feo.jld().adpe(_area.aasm(), _area.aasp()), env);
			}
			else if (newCR.iay != env.ffe())
			{
				value = ValueHelper.aqsr(GridHelper.ian(env.ffb(), (int)newCR.iay, (int)newCR.iaz,
				                                        _area.aasm(), _area.aasp()), env);
			}
			else
			{
				value = ValueHelper.aqsr(env.ffb().quv((int)newCR.iaz).jld().adpe(_area.aasm(), _area.aasp()), env);
			}
			return new EvalOutcome(value, TokenKind.Area);
		}
		if (newCR == null)
		{
			newCR = env.fev;
		}

		// env.fez(_area, newCR) looks up a cached part for this area and sheet; a non-null hit
		// skips the build, and new results are stored under the same key at the end.
		ExpressionPart retval = env.fez(_area, newCR);
		if (retval != null)
		{
			return retval;
		}
		if ((object)newCR == (object)env.fev)
		{
			retval = CreatePartForBook(env, env.feo.jld());
		}
		else if (newCR.iay != env.ffe())
		{
			// For another book a LazyReference is returned, and null rather than that reference is
			// stored under the key.
			LazyReference retval2 = new LazyReference(env, _area);

			env.fez(_area, newCR, (ExpressionPart)null);
			return retval2;
		}
		else
		{
			SheetList sh = env.ffb();

			if (newCR.iaz == newCR.iba)
			{
				retval = CreatePartForBook(env, sh.quv((int)newCR.iaz).jld());
			}
			else
			{
				// Each sheet from iaz to iba inclusive gets its own part: iaz=2 and iba=4 give
				// three parts, for sheets 2, 3 and 4, combined into an ArrayExpression.
				ExpressionPart[] operands = new ExpressionPart[newCR.iba - newCR.iaz + 1];
				int i = 0;

				while (i < operands.Length)
				{
					operands[i] = CreatePartForBook(env, sh.quv(newCR.iaz + i).jld());
					i++;
				}
				retval = new ArrayExpression(operands, _area.aasw(), _area.aask());
			}
		}
		env.fez(_area, newCR, retval);
		return retval;
	}

	private ExpressionPart CreatePartForBook(EvalContext env, ArrayCollection book)
	{
		// When aasw() is not 1, a RangeExpression covers all four bounds; otherwise the item
		// book.adpt(aasm()) is wrapped as a SubRangeExpression from aasp() to aasu(), or as an
		// empty ConstantArray when that item is null.
		if (_area.aasw() != 1)
		{
			return new RangeExpression(env, book, _area.aasm(), _area.aasp(),
			                           _area.aass(), _area.aasu());
		}
		ArrayItem sht = book.adpt(_area.aasm());

		if (sht == null)
		{
			return new ConstantArray((Expression[])null, false, 0, _area.aask(), 0, 1, TokenKind.Area);
		}
		return new SubRangeExpression(env, sht, _area.aasp(), _area.aasu());
	}

	public override void AppendReference(StringBuilder buffer, EvalContext workbook)
	{
		// Writes an optional sheet prefix ending in '!'. Without a workbook the $-prefixed form
		// with column labels is always used; with one, two special shapes are checked first, and
		// then workbook.fen chooses between that form and the R/C form.
		if (_area.aasl() != null)
		{
			if (workbook == null)
			{
				FormatHelper.iah(_area.aasl(), buffer);
			}
			else
			{
				FormatHelper.iah(workbook, _area.aasl(), buffer);
			}
			buffer.Append('!');
		}
		if (workbook != null)
		{
			// First shape: aasp() is 0, aasq() equals aasr() and aasu() equals ffj(), so only the
			// aasm() and aass() values are written; aasm()=0 and aass()=4 without flags give 1:5.
			if ((_area.aasp() == 0) && (_area.aasq() == _area.aasr())
			    && (_area.aasu() == workbook.ffj()))
			{
				if (workbook.fen)
				{
					if (_area.aaso())
					{
						buffer.Append('$');
					}
					buffer.Append(_area.aasm() + 1);
					buffer.Append(':');
					if (_area.aast())
					{
						buffer.Append('$');
					}
					buffer.Append(_area.aass() + 1);
					return;
				}
				buffer.Append('R');
				if (_area.aaso())
				{
					buffer.Append(_area.aasm() + 1);
				}
				else
				{
					buffer.Append('[');
					// An unflagged value is written as an offset from feq in brackets: aasm()=7
					// with feq=5 writes [2].
					buffer.Append(_area.aasm() - workbook.feq);
					buffer.Append(']');
				}
				buffer.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
				if (_area.aast())
				{
					buffer.Append(_area.aass() + 1);
				}
				else
				{
					buffer.Append('[');
					buffer.Append(_area.aass() - workbook.feq);
					buffer.Append(']');
				}
				return;
			}
			// Second shape: aasm() is 0, aaso() equals aast() and aass() equals ffi(), so only the
			// column values are written, either as labels from ColumnLabelHelper.arvf or as C
			// values.
			if ((_area.aasm() == 0) && (_area.aaso() == _area.aast())
			    && (_area.aass() == workbook.ffi()))
			{
				if (workbook.fen)
				{
					if (_area.aasq())
					{
						buffer.Append('$');
					}
					buffer.Append(ColumnLabelHelper.arvf(_area.aasp()));
					buffer.Append(':');
					if (_area.aasr())
					{
						buffer.Append('$');
					}
					buffer.Append(ColumnLabelHelper.arvf(_area.aasu()));
					return;
				}
				buffer.Append('C');
				if (_area.aasq())
				{
					buffer.Append(_area.aasp() + 1);
				}
				else
				{
					buffer.Append('[');
					buffer.Append(_area.aasp() - workbook.fer);
					buffer.Append(']');
				}
				buffer.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
				if (_area.aasr())
				{
					buffer.Append(_area.aasu() + 1);
				}
				else
				{
					buffer.Append('[');
					buffer.Append(_area.aasu() - workbook.fer);
					buffer.Append(']');
				}
				return;
			}
			if (!workbook.fen)
			{
				buffer.Append('R');
				if (_area.aaso())
				{
					buffer.Append(_area.aasm() + 1);
				}
				else
				{
					buffer.Append('[');
					buffer.Append(_area.aasm() - workbook.feq);
					buffer.Append(']');
				}
				buffer.Append('C');
				if (_area.aasq())
				{
					buffer.Append(_area.aasp() + 1);
				}
				else
				{
					buffer.Append('[');
					buffer.Append(_area.aasp() - workbook.fer);
					buffer.Append(']');
				}
				// The second half is left out when aasx() is false and start equals end in both
				// dimensions, so a one-cell area prints as a single position.
				if (!_area.aasx() && (_area.aasm() == _area.aass())
				    && (_area.aasp() == _area.aasu()))
				{
					return;
				}
				buffer.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
				if (_area.aast())
				{
					buffer.Append(_area.aass() + 1);
				}
				else
				{
					buffer.Append('[');
					buffer.Append(_area.aass() - workbook.feq);
					buffer.Append(']');
				}
				buffer.Append('C');
				if (_area.aasr())
				{
					buffer.Append(_area.aasu() + 1);
				}
				else
				{
					buffer.Append('[');
					buffer.Append(_area.aasu() - workbook.fer);
					buffer.Append(']');
				}
				return;
			}
		}
		// Column label from aasp() followed by aasm() plus one, each preceded by '$' when its flag
		// is set; aasp()=0 and aasm()=0 without flags print the arvf label for 0 followed by 1.
		if (_area.aasq())
		{
			buffer.Append('$');
		}
		buffer.Append(ColumnLabelHelper.arvf(_area.aasp()));
		if (_area.aaso())
		{
			buffer.Append('$');
		}
		buffer.Append(_area.aasm() + 1);
		if (!_area.aasx() && (_area.aasm() == _area.aass())
		    && (_area.aasp() == _area.aasu()))
		{
			return;
		}
		buffer.Append(':');
		if (_area.aasr())
		{
			buffer.Append('$');
		}
		buffer.Append(ColumnLabelHelper.arvf(_area.aasu()));
		if (_area.aast())
		{
			buffer.Append('$');
		}
		buffer.Append(_area.aass() + 1);
	}
}
