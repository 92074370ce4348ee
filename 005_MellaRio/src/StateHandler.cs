/// <summary>
/// Wraps one CellValue8 and forwards calls to it: Attach directly, CanHandle via TryWrite, Write
/// via WriteRecord, Read via ReadRecord, and Fetch through CellFactory.auct on its cell value.
/// Accepts ignores the context and holds only when ucg returns 0 or 1; the key is always Key.None.
/// </summary>
internal class StateHandler : Releasable
{
   private CellValue8 value;
   public StateHandler(CellValue8 value)
   {
      this.value = value;
   }
   [System.Runtime.CompilerServices.SpecialName]
   public Key GetKey()
   {
      return Key.None;
   }
   public void Attach(CellContext2 context)
   {
      this.value.Attach(context);
   }
   public bool Accepts(CellContext2 context)
   {
      byte code = this.value.ucg();
      return code == 0 || code == 1;
   }
   public bool CanHandle(CellContext2 context)
   {
      return this.value.TryWrite(context);
   }
   public void Write(Expression expression, CellContext2 context, bool force)
   {
      this.value.WriteRecord(expression, context, force);
   }
   public Expression Read(CellContext2 context)
   {
      return this.value.ReadRecord(context);
   }
   public Expression Fetch(CellContext2 context)
   {
      return CellFactory.auct(this.value.GetCellValue(), context);
   }
}
