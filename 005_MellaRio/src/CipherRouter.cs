/*
 * Sends each encode, append, read, format and stream call to one of two backends, a FormulaDecoder
 * or a ManagedCipher, both built from the same SheetContext3, choosing between them by
 * workbook.afog() at the time of each call. SlotLocation pairs a SheetBinding with an integer
 * position.
 */
using System.Diagnostics.CodeAnalysis;
class CipherRouter
{
	ManagedCipher managedCipher;
	FormulaDecoder formulaDecoder;
	Workbook3 workbook;
	internal string EncodeBytes(int index,byte[] data,int offset,int length,bool flag)
	{
		// Passes -1 as the sub-index, which the chosen backend receives unchanged.
		return this.EncodeBytesWithOffset(index,-1,data,offset,length,flag);
	}
	internal string EncodeBytesWithOffset(int index,int subIndex,byte[] data,int offset,int length,bool flag)
	{
		// The result of afog() is not cached; it is asked again on every call, so if it changes
		// between calls the backend switches too.
		if(workbook.afog())
		return formulaDecoder.ReadFormula(index,subIndex,data,offset,length,flag);
		return managedCipher.xmt(index,subIndex,data,offset,length,flag);
	}
	internal void AppendFormatted(System.Text.StringBuilder builder,DecodeState state,int offset,int length,bool flag)
	{
		if(workbook.afog())
		formulaDecoder.AppendTokens(builder,state,offset,length,flag);
		else
		managedCipher.xmt(builder,state,offset,length,flag);
	}
	internal string FormatRecord(CellFormat6 format)
	{
		// Both branches build a fresh FormatWriter, and afzg gets false when afog() is true and
		// true otherwise.
		if(workbook.afog())
		{
			FormatWriter writer=new FormatWriter();
			return writer.afzg(format,false);
		}
		else
		{
			FormatWriter writer=new FormatWriter();
			return writer.afzg(format,true);
		}
	}
	internal CipherRouter(SheetContext3 context)
	{
		workbook=context.tby();
		managedCipher=new ManagedCipher(context);
		formulaDecoder=new FormulaDecoder(context);
	}
	internal string ReadValue(Cell5 cell)
	{
		if(workbook.afog())
		return formulaDecoder.ConvertFormula(cell);
		return managedCipher.xmt(cell);
	}
	internal void CloseStream()
	{
		if(workbook.afog())
		formulaDecoder.BuildIndexMap();
		else
		managedCipher.xmr();
	}
	internal void ReleaseStream()
	{
		if(workbook.afog())
		formulaDecoder.Reset();
		else
		managedCipher.xms();
	}
}
class SlotLocation
{
	internal SheetBinding binding;
	internal int index;
	internal SlotLocation(SheetBinding sheetBinding,int position)
	{
		binding=sheetBinding;
		index=position;
	}
	/// <summary>
	/// Leaves binding null and index 0.
	/// </summary>
	internal SlotLocation()
	{
	}
}
