internal abstract partial class ExpressionNode : Expression
{
   /// <summary>
   /// Link to the enclosing expression; Root follows it upward, and null marks the top of the tree.
   /// </summary>
   private Expression parent;
   public abstract void AppendTo(System.Text.StringBuilder builder, CellContext2 context);
   [System.Runtime.CompilerServices.SpecialName]
   public abstract byte Precedence();
   [System.Runtime.CompilerServices.SpecialName]
   public abstract ValueKind Descriptor();
   [System.Runtime.CompilerServices.SpecialName]
   public abstract object Value();
   [System.Runtime.CompilerServices.SpecialName]
   public Expression Parent()
   {
      return this.parent;
   }
   [System.Runtime.CompilerServices.SpecialName]
   public void SetParent(Expression value)
   {
      this.parent = value;
   }
   [System.Runtime.CompilerServices.SpecialName]
   public Expression Root()
   {
      // Root walks the parent links recursively until it reaches a node with no parent. For a
      // chain A → B → C, where C's parent is B and B's parent is A, C.Root() returns A.
      if (this.parent == null)
      {
         return this;
      }
      return this.parent.Root();
   }
   public virtual ElementDescriptor Evaluate(CellContext2 context)
   {
      return ElementDescriptor.Value;
   }
   public virtual Expression ResolveOperand(CellContext2 context)
   {
      return this;
   }
   public virtual Expression Resolve(CellContext2 context)
   {
      // When a subclass supplies cached state, Resolve takes its result from that state and never
      // calls ResolveOperand. If TryWrite allows a refresh, the state is cleared while WriteRecord
      // runs and put back afterwards, so a re-entrant Resolve on this node takes the operand path
      // rather than reusing the same state.
      CellValue8 state = this.CreateState();
      if (state != null)
      {
         if (state.TryWrite(context))
         {
            this.SetState(null);
            state.WriteRecord(this, context, true);
            this.SetState(state);
         }
         return state.CreateRecord(context);
      }
      // With no state, Resolve steps one operand at a time and recurses. It stops at null, or at a
      // node that returns itself, as the base ResolveOperand does.
      Expression operand = this.ResolveOperand(context);
      if (operand == null || object.ReferenceEquals(operand, this))
      {
         return operand;
      }
      return operand.Resolve(context);
   }
   [System.Runtime.CompilerServices.SpecialName]
   public virtual CellValue8 CreateState()
   {
      return null;
   }
   public virtual bool SetState(CellValue8 state)
   {
      return true;
   }
   [System.Runtime.CompilerServices.SpecialName]
   public virtual bool IsVolatile()
   {
      return false;
   }
   public virtual Expression Shift(int rowOffset, int columnOffset, CellContext2 context)
   {
      return this;
   }
   public virtual ConstantExpression ToConstant(CellContext2 context, EvaluationOptions options)
   {
      // A null resolution becomes ConstantExpression.wmp only when CellFactory.auct(options) is
      // true. Resolving to itself means the node cannot reduce further, so the result is null; any
      // other result is asked for its own constant.
      Expression resolved = this.Resolve(context);
      if (resolved == null)
      {
         if (CellFactory.auct(options))
         {
            return ConstantExpression.wmp;
         }
         return null;
      }
      if (object.ReferenceEquals(resolved, this))
      {
         return null;
      }
      return resolved.ToConstant(context, options);
   }
   public virtual TextMatchValue Find(CellContext2 context)
   {
      // This uses the same resolution pattern as ToConstant, but a null or self result gives null
      // with no fallback value.
      Expression resolved = this.Resolve(context);
      if (resolved == null || object.ReferenceEquals(resolved, this))
      {
         return null;
      }
      return resolved.Find(context);
   }
   public virtual BoolValue GetBoolValue(CellContext2 context)
   {
      // Like Find, a null or self resolution yields null; otherwise the resolved expression
      // answers.
      Expression resolved = this.Resolve(context);
      if (resolved == null || object.ReferenceEquals(resolved, this))
      {
         return null;
      }
      return resolved.GetBoolValue(context);
   }
   public virtual BindResult Bind(CellContext2 context, ElementDescriptor descriptor)
   {
      return new ExpressionWrapper(this);
   }
   public virtual string ToString(CellContext2 context)
   {
      System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
      this.AppendTo(stringBuilder, context);
      return stringBuilder.ToString();
   }
   public override string ToString()
   {
      // AppendTo receives a null context here, so implementations must tolerate it.
      return this.ToString((CellContext2)null);
   }
   [System.Runtime.CompilerServices.SpecialName]
   public virtual OperationException Scope()
   {
      return null;
   }
   [System.Runtime.CompilerServices.SpecialName]
   public virtual void SetScope(OperationException value)
   {
   }
   public virtual bool ContainsCell(int row, int column)
   {
      return false;
   }
   public virtual bool Matches(Expression other)
   {
      // other is dereferenced without a null check. Nodes match when their descriptors are equal
      // and their values are both null or Equals each other. Because boxed values compare by type
      // too, an int 3 and a double 3.0 with the same descriptor do not match.
      if (other.Descriptor() != this.Descriptor())
      {
         return false;
      }
      object value = this.Value();
      object otherValue = other.Value();
      if (value == null)
      {
         return otherValue == null;
      }
      if (otherValue == null)
      {
         return false;
      }
      return value.Equals(otherValue);
   }
   public virtual Expression FindMatch(Expression other)
   {
      // The base version compares only this node; it does not search any children.
      if (this.Matches(other))
      {
         return this;
      }
      return null;
   }
   protected ExpressionNode()
   {
   }
}
