/*
 * Resolves cells and builds value accessors for the reference held in the CacheContext ajgc, and
 * writes that reference as address text. GetSlot supplies the PageSlot used by almost every entry
 * point, and it picks one of three sources: the current sheet from context.ahfp when the slot is
 * null, spr3147.nwp when slot.ahij differs from context.ahgf(), and otherwise the sheet at index
 * ahik in context.ahgc(). An optional Bookmark in ajgd changes how __nef2d127de37b942baad06145
 * resolves a cell. Build caches accessors in the context through context.ahga, keyed by ajgc and
 * the slot.
 */
using System.Text;
using MellaRio.Core.Parser.Biff_Records;

internal class CellResolver : CacheBase
{
	public CellResolver(CacheContext range)
	{
		ajgc = range;
	}

	public CacheContext GetContext()
	{
		return ajgc;
	}

	/// <summary>
	/// A null slot, including the one GetSlot nulls out, always counts as unchanged.
	/// </summary>
	internal bool IsChanged(Context context)
	{
		PageSlot slot = GetSlot(context);
		return (slot != null) && (slot.ahij != context.ahgf());
	}

	public override ResultCode GetStatus()
	{
		return ResultCode.RefA;
	}

	public override object __n4e07408562bedb8b60ce05c1()
	{
		return ajgc;
	}

	public override FlagSet CreateEmpty(Context context)
	{
		return FlagSet.vxf;
	}

	public override byte GetMaxLevel()
	{
		return 0xff;
	}

	public override Bookmark GetBookmark()
	{
		return ajgd;
	}

	public override bool TrySetBookmark(Bookmark bookmark)
	{
		ajgd = bookmark;
		return true;
	}

	public override Cell __nef2d127de37b942baad06145(Context context)
	{
		PageSlot slot = GetSlot(context);
		// A slot whose ahik and ahil differ covers more than one sheet, so there is no single cell
		// to return.
		if((slot != null) && (slot.ahik != slot.ahil))
		{
			return CellDefaults.vyp;
		}

		// With no bookmark, the context's own position (ahfr, ahfs) is intersected with the range.
		if(ajgd == null)
		{
			return ResolveIntersection(context, slot, context.ahfr, (int)context.ahfs, true);
		}

		if(!ajgd.ahnh(context))
		{
			return ajgd.ahne(context);
		}

		// When there is no slot and the bookmark's wgm() differs from context.ahfp, a slot is
		// built for that single index so the lookup reads the bookmark's sheet.
		if((slot == null) && ((object)ajgd.ahnj().wgm() != (object)context.ahfp))
		{
			int index = ajgd.ahnj().wgm().edj();
			slot = context.ahga(index, index);
		}

		Cell result = ResolveIntersection(context, slot, ajgd.ahnq(), ajgd.ahnr(), true);
		// ajgd is cleared during ahnh and then restored, so any nested call back into this
		// resolver during that call takes the ajgd == null path.
		Bookmark bookmark = ajgd;
		ajgd = null;
		bookmark.ahnh(result, context, true);
		ajgd = bookmark;
		return result;
	}

	public override Cell ResolveAt(int column, int row, Context context)
	{
		// The arguments are offsets from the range start. For example, column 2 with iae() 5 reads
		// position 7.
		return ResolveCell(context, GetSlot(context), column + ajgc.iae(), row + ajgc.iah(), false);
	}

	private Cell ResolveIntersection(Context context, PageSlot slot, int column, int row, bool resolveBookmark)
	{
		// A range that is one wide in a dimension takes that dimension from the range, and
		// otherwise the value must lie inside it. Example: iae()==iak()==3 and iah()..iam()==2..5.
		// Row 4 resolves (3,4), and row 7 returns vyq.
		if(ajgc.iae() == ajgc.iak())
		{
			if(ajgc.iah() == ajgc.iam())
			{
				column = ajgc.iae();
				row = ajgc.iah();
			}
			else
			{
				if((ajgc.iah() > row) || (ajgc.iam() < row))
				{
					return CellDefaults.vyq;
				}
				column = ajgc.iae();
			}
		}
		else
		{
			if((ajgc.iae() > column) || (ajgc.iak() < column))
			{
				return CellDefaults.vyq;
			}

			if(ajgc.iah() == ajgc.iam())
			{
				row = ajgc.iah();
			}
			else if((ajgc.iah() > row) || (ajgc.iam() < row))
			{
				return CellDefaults.vyq;
			}
		}

		return ResolveCell(context, slot, column, row, resolveBookmark);
	}

	/// <summary>
	/// resolveBookmark picks ResolveBookmark, which may refresh the bookmark first, over a plain
	/// CellComparer.ypv read.
	/// </summary>
	private Cell ResolveCell(Context context, PageSlot slot, int column, int row, bool resolveBookmark)
	{
		if(slot == null)
		{
			Bookmark current = context.ahfp.ebc().wgg(column, row);
			return resolveBookmark ? ResolveBookmark(current, context) : CellComparer.ypv(current, context);
		}

		if(slot.ahij != context.ahgf())
		{
			return CellComparer.ypv(spr3147.nwp(context.ahgc(), (int)slot.ahij, (int)slot.ahik, column, row), context);
		}

		// An ahik past the end of context.ahgc() yields vyp. IsOutOfRange applies the same test.
		if(slot.ahik >= context.ahgc().Count)
		{
			return CellDefaults.vyp;
		}

		Bookmark target = context.ahgc().goo((int)slot.ahik).ebc().wgg(column, row);
		return resolveBookmark ? ResolveBookmark(target, context) : CellComparer.ypv(target, context);
	}

	private Cell ResolveBookmark(Bookmark bookmark, Context context)
	{
		if(bookmark == null)
			return null;

		// ypw runs only when ahnt(), context.ahfy and ahnh(context) all hold. Otherwise ahne reads
		// the bookmark as it is.
		if(bookmark.ahnt() && context.ahfy && bookmark.ahnh(context))
		{
			CellComparer.ypw(bookmark, context);
		}

		return bookmark.ahne(context);
	}

	private PageSlot GetSlot(Context context)
	{
		// When ahik and ahil both equal 0xFFFE and the entry at ahij reports (spr618)5, the slot
		// is dropped and the current sheet is used.
		PageSlot slot = ajgc.iad();

		if(slot != null)
		{
			if((slot.ahik == 0xFFFE) && (slot.ahil == 0xFFFE))
			{
				if(context.ahgc().gof().aake((int)slot.ahij).awsj() == (spr618)5)
				{
					slot = null;
				}
			}
		}

		return slot;
	}

	internal bool IsOutOfRange(PageSlot slot, Context context)
	{
		return slot != null && slot.ahij == context.ahgf() && slot.ahik >= context.ahgc().Count;
	}

	public override Cell GetStatusFor(Context context)
	{
		return IsOutOfRange(GetSlot(context), context) ? CellDefaults.vyp : this;
	}

	public override Accessor Build(Context context, FlagSet flags)
	{
		PageSlot slot = GetSlot(context);
		if(IsOutOfRange(slot, context))
		{
			return new spr3929((Cell)CellDefaults.vyp);
		}

		// vxf is the value CreateEmpty returns. The CacheContext is copied before iac(slot) so
		// that ajgc itself is not altered when GetSlot returned a different slot.
		if(flags == FlagSet.vxf)
		{
			CacheContext range = ajgc;
			if((object)slot != (object)ajgc.iad())
			{
				range = new CacheContext(ajgc);
				range.iac(slot);
			}
			return new spr1882(range);
		}

		// When ian() holds, only the value at (iae, iah) is read, from the same three sources as
		// ResolveCell, and the result is not cached.
		if(ajgc.ian())
		{
			Cell result;
			if((slot == null) || ((object)slot == (object)context.ahfw))
			{
				result = CellComparer.ypv(context.ahfp.ebc().wgg(ajgc.iae(), ajgc.iah()), context);
			}
			else if(slot.ahij != context.ahgf())
			{
				result = CellComparer.ypv(spr3147.nwp(context.ahgc(), (int)slot.ahij, (int)slot.ahik, ajgc.iae(), ajgc.iah()), context);
			}
			else
			{
				result = CellComparer.ypv(context.ahgc().goo((int)slot.ahik).ebc().wgg(ajgc.iae(), ajgc.iah()), context);
			}

			return new spr3929(result, ResultCode.RefA);
		}

		// A null slot is replaced by context.ahfw, so the cache key and the branch below both use
		// it.
		if(slot == null)
		{
			slot = context.ahfw;
		}

		Accessor accessor = context.ahga(ajgc, slot);
		if(accessor != null)
		{
			return accessor;
		}

		if((object)slot == (object)context.ahfw)
		{
			accessor = CreateAccessor(context, context.ahfp.ebc());
			context.ahga(ajgc, slot, accessor);
			return accessor;
		}

		if(slot.ahij != context.ahgf())
		{
			accessor = new spr5741(context, ajgc);
			// Null is stored under this key, so a later call misses the cache and builds a new
			// spr5741 again.
			context.ahga(ajgc, slot, (Accessor)null);
			return accessor;
		}

		SheetRef sheets = context.ahgc();
		if(slot.ahik == slot.ahil)
		{
			accessor = CreateAccessor(context, sheets.goo((int)slot.ahik).ebc());
		}
		else
		{
			// One accessor per sheet from ahik to ahil inclusive. For example, ahik 2 and ahil 4
			// give three accessors, for sheets 2, 3 and 4.
			Accessor[] items = new Accessor[slot.ahil - slot.ahik + 1];
			for(int i = 0; i < items.Length; i++)
			{
				items[i] = CreateAccessor(context, sheets.goo(slot.ahik + i).ebc());
			}
			accessor = new spr2680(items, ajgc.iao(), ajgc.iac());
		}

		context.ahga(ajgc, slot, accessor);
		return accessor;
	}

	private Accessor CreateAccessor(Context context, ValueSource source)
	{
		// When iao() is not 1, one accessor covers the full bounds. Otherwise the source's
		// wgv(iae()) entry is read over iah..iam, and a null entry gives an empty spr5887.
		if(this.ajgc.iao() != 1)
			return new spr3869(context, source, ajgc.iae(), ajgc.iah(), ajgc.iak(), ajgc.iam());

		CellRef cellRef;
		cellRef = source.wgv(this.ajgc.iae());
		if(cellRef == null)
			return new spr5887((Cell[])null, false, 0, this.ajgc.iac(), 0, 1, ResultCode.RefA);

		return new spr5123(context, cellRef, ajgc.iah(), ajgc.iam());
	}

	public override void AppendAddress(StringBuilder outputString, Context context)
	{
		// The iad() part is written first and ended with '!', using the context overload when a
		// context exists.
		if(ajgc.iad() != null)
		{
			if(context == null)
			{
				spr7676.vyz(ajgc.iad(), outputString);
			}
			else
			{
				spr7676.vyz(context, ajgc.iad(), outputString);
			}
			outputString.Append('!');
		}

		// With no context, the code skips to the A1-style text at the end. context.ahfo chooses
		// between that form and bracketed relative offsets.
		if(context != null)
		{
			// A range that starts at iah 0 and ends at context.ahgk() is written using only its
			// iae..iak part. For example, with ahfo set, iae 0, iak 9, iag true and ial false, the
			// text is "$1:10".
			if((ajgc.iah() == 0) && (ajgc.iai() == ajgc.iaj()) && (ajgc.iam() == context.ahgk()))
			{
				if(context.ahfo)
				{
					if(ajgc.iag())
					{
						outputString.Append('$');
					}
					outputString.Append(ajgc.iae() + 1);
					outputString.Append(':');
					if(ajgc.ial())
					{
						outputString.Append('$');
					}
					outputString.Append(ajgc.iak() + 1);
					return;
				}

				outputString.Append('R');
				if(ajgc.iag())
				{
					outputString.Append(ajgc.iae() + 1);
				}
				else
				{
					outputString.Append('[');
					// A relative part is written as an offset from the context position, so iae 7
					// with ahfr 5 gives "[2]".
					outputString.Append(ajgc.iae() - context.ahfr);
					outputString.Append(']');
				}
				outputString.Append(FilePassRecord.b("\x09AD",2));
				if(ajgc.ial())
				{
					outputString.Append(ajgc.iak() + 1);
				}
				else
				{
					outputString.Append('[');
					outputString.Append(ajgc.iak() - context.ahfr);
					outputString.Append(']');
				}
				return;
			}

			// This is the mirror case: a range spanning iae 0 to context.ahgj() is written using
			// only its iah..iam part.
			if((ajgc.iae() == 0) && (ajgc.iag() == ajgc.ial()) && (ajgc.iak() == context.ahgj()))
			{
				if(context.ahfo)
				{
					if(ajgc.iai())
					{
						outputString.Append('$');
					}
					outputString.Append(spr7485.oso(ajgc.iah()));
					outputString.Append(':');
					if(ajgc.iaj())
					{
						outputString.Append('$');
					}
					outputString.Append(spr7485.oso(ajgc.iam()));
					return;
				}

				outputString.Append('C');
				if(ajgc.iai())
				{
					outputString.Append(ajgc.iah() + 1);
				}
				else
				{
					outputString.Append('[');
					outputString.Append(ajgc.iah() - context.ahfs);
					outputString.Append(']');
				}
				outputString.Append(FilePassRecord.b("\x0FD6",2));
				if(ajgc.iaj())
				{
					outputString.Append(ajgc.iam() + 1);
				}
				else
				{
					outputString.Append('[');
					outputString.Append(ajgc.iam() - context.ahfs);
					outputString.Append(']');
				}
				return;
			}

			if(!context.ahfo)
			{
				outputString.Append('R');
				if(ajgc.iag())
				{
					outputString.Append(ajgc.iae() + 1);
				}
				else
				{
					outputString.Append('[');
					outputString.Append(ajgc.iae() - context.ahfr);
					outputString.Append(']');
				}
				outputString.Append('C');
				if(ajgc.iai())
				{
					outputString.Append(ajgc.iah() + 1);
				}
				else
				{
					outputString.Append('[');
					outputString.Append(ajgc.iah() - context.ahfs);
					outputString.Append(']');
				}

				// A single-cell range stops after the first part unless iap() is set.
				if(!ajgc.iap() && (ajgc.iae() == ajgc.iak()) && (ajgc.iah() == ajgc.iam()))
				{
					return;
				}

				outputString.Append(FilePassRecord.b("\x0AC8",2));
				if(ajgc.ial())
				{
					outputString.Append(ajgc.iak() + 1);
				}
				else
				{
					outputString.Append('[');
					outputString.Append(ajgc.iak() - context.ahfr);
					outputString.Append(']');
				}
				outputString.Append('C');
				if(ajgc.iaj())
				{
					outputString.Append(ajgc.iam() + 1);
				}
				else
				{
					outputString.Append('[');
					outputString.Append(ajgc.iam() - context.ahfs);
					outputString.Append(']');
				}
				return;
			}
		}

		// The A1-style part is written as the oso text of iah followed by iae+1, each preceded by
		// '$' when its flag (iai, iag) is set. For example, iae 4 is written as 5.
		if(ajgc.iai())
		{
			outputString.Append('$');
		}
		outputString.Append(spr7485.oso(ajgc.iah()));
		if(ajgc.iag())
		{
			outputString.Append('$');
		}
		outputString.Append(ajgc.iae() + 1);

		if(!ajgc.iap() && (ajgc.iae() == ajgc.iak()) && (ajgc.iah() == ajgc.iam()))
		{
			return;
		}

		outputString.Append(':');
		if(ajgc.iaj())
		{
			outputString.Append('$');
		}
		outputString.Append(spr7485.oso(ajgc.iam()));
		if(ajgc.ial())
		{
			outputString.Append('$');
		}
		outputString.Append(ajgc.iak() + 1);
	}
}
