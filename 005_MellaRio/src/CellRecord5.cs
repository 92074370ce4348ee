/*
 * Models one indexed record tied to a worksheet, holding a double Level, a flag byte and a handle
 * into the style collection returned by worksheet.loe(). Level converts to and from an integer
 * through loe().tcl(), tdj() and tfe(), and LoadFromBytes fills a record from a byte buffer.
 * Handles -1 and 15 both resolve to loe().tex(). Assign and CopyFrom copy another record and
 * re-register its style when the two worksheets' loe() differ. ExportTo applies a style to each
 * row's cell at this index. RecordComparer orders CellRecord12 objects by their osv field.
 */
using System;
using System.Collections;

internal partial class CellRecord5
{
	private Worksheet2 worksheet;
	/// <summary>
	/// Stored as short, so SetIndex and the constructors truncate ints outside the short range.
	/// </summary>
	private short index;
	internal double Level;
	/// <summary>
	/// Bits 0-3 are the low bits, 0x10 pinned, 0x20 marked, 0x40 hidden.
	/// </summary>
	private byte flags;
	/// <summary>
	/// -1 means no handle; GetTarget treats it like 15.
	/// </summary>
	private int handle = -1;

	internal CellRecord5(int paramInt, Worksheet2 parambdf, double paramDouble)
	{
		index=(short)paramInt;
		worksheet=parambdf;
		Level=paramDouble;
	}

	internal CellRecord5(int paramInt, Worksheet2 parambdf, double paramDouble, CellRecord5 bbdi)
	{
		index=(short)paramInt;
		worksheet=parambdf;
		Level=paramDouble;

		// Copies the earlier record's state only when its index does not exceed the new one.
		if (bbdi!=null && bbdi.GetIndex()<=paramInt)
			CopyFrom(bbdi);
	}

	public int GetIndex()
	{
		return index;
	}

	internal void SetIndex(int paramInt)
	{
		index=(short)paramInt;
	}

	public double GetLevel()
	{
		return Level;
	}

	public void SetLevel(double paramDouble)
	{
		// Zero or negative input leaves Level unchanged and only sets the marked bit.
		if (paramDouble<double.Epsilon)
		{
			SetMarked(true);
		}
		else
		{
			Level=paramDouble;
			SetMarked(false);
		}
		SetHidden(false);
	}

	/// <summary>
	/// Example with tcl()=7: Level 2 gives (int)(14+0.5+5)=19, and Level 0.5 gives
	/// (int)(0.5*12+0.5)=6.
	/// </summary>
	internal int ComputePrice()
	{
		double widthChars=Level;
		if (widthChars>1)
			return (int)((widthChars*worksheet.loe().tcl()+0.5)+5);
		else
			return (int)((widthChars*(worksheet.loe().tcl()+5)+0.5));
	}

	internal void UpdateLevel(int paramInt)
	{
		int width = worksheet.loe().tcl();
		int averageDigitWidth=worksheet.loe().tdj();
		int padding=worksheet.loe().tfe();

		int colWidth=paramInt;
		// Inverse of ComputePrice when tfe() is 5: with tcl()=7, input 19 gives
		// (int)(14*100/7+0.5)/100=2.0, and input 6 (below 12) gives 6/12=0.5.
		if (colWidth>=(width+padding))
			Level=(int)((colWidth-5)*100.0/width+0.5)/100.0;
		else
			Level=(1.0*colWidth)/(width+padding);
		SetHidden(false);
	}

	internal byte GetLowBits()
	{
		return (byte)(flags&0x0F);
	}

	internal void SetLowBits(byte paramByte)
	{
		flags&=0xF0;
		flags|=paramByte;
	}

	public byte GetFlagBits()
	{
		return GetLowBits();
	}

	internal int GetHandle()
	{
		return handle;
	}

	internal void SetHandle(int paramInt)
	{
		handle=paramInt;
	}

	public bool IsMarked()
	{
		return HasMarkFlag();
	}

	/// <summary>
	/// When unmarked and Level is exactly zero, Level falls back to Styles().ardo().
	/// </summary>
	public void LoadLevel(bool paramBoolean)
	{
		SetMarked(paramBoolean);
		SetHidden(false);
		if (!paramBoolean)
		{
			if (Level==0.0)
				Level=worksheet.loi().Styles().ardo();
		}
	}

	internal bool HasMarkFlag()
	{
		return (flags&0x20)!=0;
	}

	internal void SetMarked(bool paramBoolean)
	{
		if (paramBoolean)
			flags|=0x20;
		else
			flags&=0xDF;
	}

	internal void CopyFrom(CellRecord5 paramCol)
	{
		Level=paramCol.Level;
		handle=paramCol.handle;
		flags=paramCol.flags;
		// A handle is only meaningful in its own loe(), so the source's target is registered again
		// here.
		if (paramCol.worksheet.loe()!=worksheet.loe())
		{
			handle=worksheet.loe().tdc(paramCol.GetTarget());
		}
	}

	internal void Assign(CellRecord5 bbdi, RenderState paramFormattingRunsInfo)
	{
		index=bbdi.index;
		Level=bbdi.Level;

		// Runs the source's ComputePrice through this worksheet's UpdateLevel, converting Level
		// across worksheets; UpdateLevel clears the hidden bit, but flags are overwritten from the
		// source afterwards.
		if (paramFormattingRunsInfo == null || !paramFormattingRunsInfo.acao)
			UpdateLevel(bbdi.ComputePrice());

		handle=bbdi.handle;
		flags=bbdi.flags;

		if (bbdi.index == -1)
		{
			index = -1;
			return;
		}

		worksheet.lof().afoo();

		if ((paramFormattingRunsInfo != null && paramFormattingRunsInfo.acak) || (worksheet.loe()==bbdi.worksheet.loe()))
		{
			handle=bbdi.handle;
			return;
		}

		// acal caches source handle to new handle, so each source style is registered only once
		// per RenderState.
		if (paramFormattingRunsInfo != null && paramFormattingRunsInfo.acal[bbdi.handle]!=null)
		{
			handle = (int)paramFormattingRunsInfo.acal[bbdi.handle];
			return;
		}

		int i=bbdi.handle;
		CellStyle2 fmt=bbdi.GetTarget();

		if (fmt!=null)
			handle=worksheet.loe().tdc(fmt);
		else
			handle=-1;

		if (paramFormattingRunsInfo != null)
			paramFormattingRunsInfo.acal.Add(i, handle);
	}

	internal bool IsEquivalentTo(CellRecord5 bbdi)
	{
		// Level must match within double.Epsilon, and flags and handle must match exactly.
		if ((Math.Abs(Level-bbdi.Level)>double.Epsilon) || (flags!=bbdi.flags) || (handle!=bbdi.handle))
			return false;
		return true;
	}

	internal bool HasValidHandle()
	{
		// False for both default sentinels, -1 and 15.
		if (handle==-1)
			return false;
		return handle!=15;
	}

	internal bool HasSameTarget(CellRecord5 bbdi)
	{
		// With no other record, only a default handle counts as the same target.
		if (bbdi==null)
		{
			if (handle==-1)
				return true;

			return handle==15;
		}

		return GetTarget().Equals(bbdi.GetTarget());
	}

	internal void LoadFromBytes(byte[] paramArrayOf_Byte)
	{
		// Example with tdj()=5: a stored 517 gives floor(512/2.56+0.5)/100 = 2.0; results below 1
		// use the second formula instead.
		ushort rec1 = BitConverter.ToUInt16(paramArrayOf_Byte, 4);
		Level = Math.Floor((rec1-worksheet.loe().tdj())/2.56+0.5)/100;
		if (Level<1)
			Level = (int)(rec1*100.0/(256+worksheet.loe().tdj())+0.5)/100.0;

		handle = BitConverter.ToUInt16 (paramArrayOf_Byte, 6);
		// 65535 is mapped to the -1 sentinel.
		if (handle==65535)
			handle = -1;

		SetLowBits((byte)(paramArrayOf_Byte[9]&0x7));
		if ((paramArrayOf_Byte[8]&0x01)!=0)
			SetMarked(true);
		if ((paramArrayOf_Byte[8]&0x04)!=0)
			SetHidden(true);

		int flgs = paramArrayOf_Byte[9]&0x10;
		if (flgs!=0)
			SetPinned(true);
	}

	public void ExportTo(CellStyle2 paramsStorage, NodeOptions paramsSerializer)
	{
		RecordTable3 rec=worksheet.loi();
		RecordList3 pRecs=worksheet.loi().agqj();
		pRecs.ResetCursor();

		CellRow row;
		Cell4 cell;

		// On this branch paramsStorage is registered once and its handle is written to every row's
		// cell, creating the cell when akds() allows.
		if (paramsSerializer.agdp())
		{
			BindHandle(paramsStorage);
			for (int i=0; i<rec.agqj().Count; i++)
			{
				row=rec.agqj().GetRunAt(i);
				cell=row.akdo((int)index);
				if (cell!=null)
				{
					cell.SetPosition(handle);
				}
				else if (row.akds())
				{
					cell=row.akdi((int)index);
					cell.SetPosition(handle);
				}
			}
			return;
		}

		int formatIdent=0;
		Hashtable storedFormatIdents=new Hashtable();
		CellStyle2 storedFmt=null;
		int j=0;

		while (j<rec.agqj().Count)
		{
			row=rec.agqj().GetRunAt(j);
			cell=row.akdo((int)index);
			if (cell==null && row.akds())
				cell=row.akdi((int)index);

			if (cell!=null)
			{
				formatIdent=cell.ComputePosition();
				// The first cell with a given ComputePosition value gets a new node styled by
				// bbka; later cells with that value reuse its stored position.
				if (storedFormatIdents[formatIdent]==null)
				{
					storedFmt=cell.NewEmptyNode();
					NameValidator.bbka(paramsStorage, storedFmt, paramsSerializer);
					cell.Attach(storedFmt);
					storedFormatIdents.Add(formatIdent, cell.GetStoredPosition());
				}
				else
					cell.SetPosition((int)storedFormatIdents[formatIdent]);
			}
			j++;
		}

		// After the rows, the record's own style is rebuilt, given the same bbka treatment, and
		// rebound.
		storedFmt=BuildReference();
		NameValidator.bbka(paramsStorage, storedFmt, paramsSerializer);
		BindHandle(storedFmt);
	}

	public CellStyle2 BuildReference()
	{
		CellStyle2 fmt;
		// A -1 handle is built as 15.
		if (handle==-1)
		{
			fmt=new CellStyle2(worksheet.loe());
			fmt.apce(worksheet.loe(), 15);
		}
		else
		{
			fmt=new CellStyle2(worksheet.loe());
			fmt.apce(worksheet.loe(), handle);
		}
		return fmt;
	}

	internal void BindHandle(CellStyle2 fmt)
	{
		handle=worksheet.loe().tdc(fmt);
	}

	internal CellStyle2 GetTarget()
	{
		if ((handle==15) || (handle==-1))
			return worksheet.loe().tex();
		return worksheet.loe().tev().aazj(handle);
	}

	internal bool IsPinned()
	{
		return (flags&0x10)!=0;
	}

	internal void SetPinned(bool paramBoolean)
	{
		if (paramBoolean)
			flags|=0x10;
		else
			flags&=0xEF;
	}

	internal bool IsHidden()
	{
		return (flags&0x40)!=0;
	}

	internal void SetHidden(bool paramBoolean)
	{
		if (paramBoolean)
			flags|=0x40;
		else
			flags&=0xBF;
	}

	internal bool DiffersFromSource()
	{
		// True if any low bit, the marked bit or a non-default handle is set, or Level differs
		// from the value LoadLevel falls back to.
		return (GetFlagBits()!=0) || (IsMarked()) || (HasValidHandle()) || (Level!=worksheet.loi().Styles().ardo());
	}
}

internal partial class RecordComparer : IComparer
{
	int IComparer.Compare( Object paramX, Object paramY )
	{
		// Both arguments must be CellRecord12, or the casts throw InvalidCastException.
		return ((CellRecord12)paramX).osv.CompareTo(((CellRecord12)paramY).osv);
	}
}
