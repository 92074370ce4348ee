/// <summary>
/// Adds a stored scope and a cached state to ExpressionNode and resolves its operand in a fixed
/// order. If the scope's qyz(context) check passes, the scope's qyz() result is returned directly.
/// Otherwise the operand comes from the state when one is set, refreshed first by WriteRecord when
/// TryWrite allows, with the field nulled during that write; without state, it comes from the
/// subclass's ComputeOperand. The result is then handed to the scope through qyz(context, result).
/// Shift binds as a Reference and passes both offsets to CellFactory.auct.
/// </summary>
internal abstract class ScopedExpression : ExpressionNode
{
   private OperationException scope;
   private CellValue8 state;
   protected abstract Expression ComputeOperand(CellContext2 context);
   [System.Runtime.CompilerServices.SpecialName]
   public override OperationException Scope()
   {
      return this.scope;
   }
   [System.Runtime.CompilerServices.SpecialName]
   public override void SetScope(OperationException value)
   {
      this.scope = value;
   }
   [System.Runtime.CompilerServices.SpecialName]
   public override CellValue8 CreateState()
   {
      return this.state;
   }
   public override bool SetState(CellValue8 value)
   {
      this.state = value;
      return true;
   }
   public override Expression Shift(int rowOffset, int columnOffset, CellContext2 context)
   {
      return CellFactory.auct(this.Bind(context, ElementDescriptor.Reference), context, ElementDescriptor.Reference, rowOffset, columnOffset);
   }
   public override Expression ResolveOperand(CellContext2 context)
   {
      if (this.scope != null && this.scope.qyz(context))
      {
         return this.scope.qyz();
      }
      Expression result;
      if (this.state == null)
      {
         result = this.ComputeOperand(context);
      }
      else
      {
         if (this.state.TryWrite(context))
         {
            CellValue8 current = this.state;
            this.state = null;
            current.WriteRecord(this, context, true);
            this.state = current;
         }
         result = this.state.CreateRecord(context);
      }
      if (this.scope != null)
      {
         this.scope.qyz(context, result);
      }
      return result;
   }
}
