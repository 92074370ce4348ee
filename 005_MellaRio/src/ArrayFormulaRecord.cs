internal class ArrayFormulaRecord : RangeTokenBase
{
   internal ArrayFormulaRecord(NativeHandle handle, object parent, FormulaArrayInfo info, int index)
   : base(handle, parent, info, index)
   {
   }
}
