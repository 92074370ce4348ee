internal partial class RangeView : ExpressionBase
{
	/// <summary>
	/// Builds the argument expressions from the parent formula before the base constructor runs,
	/// then keeps its context and bounds; wholeRange later forces every argument to be read as a
	/// reference.
	/// </summary>
	public RangeView(Formula2 parent, ArrayStorage par, DataKind value)
		:base(par, BuildArguments(parent,par,value))
	{
		context=parent.GetContext();
		bounds=context.GetBounds();
		wholeRange=Formula2.IsWholeRange(par,value);
		enabled=true;
	}

	private RangeView(FormulaContext formulaContext,ArrayStorage arrayStorage, Expression[] values,bool isEnabled)
		:base(arrayStorage,values)
	{
		context=formulaContext;
		bounds=formulaContext.GetBounds();
		enabled=isEnabled;
	}

	private RangeView(FormulaContext formulaContext,ArrayStorage arrayStorage, Expression[] values,bool isEnabled,bool isWholeRange)
		:this(formulaContext,arrayStorage,values,isEnabled)
	{
		wholeRange=isWholeRange;
	}

	/// <summary>
	/// Row and Column reduce their first argument and HLookup and VLookup their third before the
	/// loop; the loop fills only slots not yet set, and null parameters stay null.
	/// </summary>
	private static Expression[] BuildArguments(Formula2 parent, ArrayStorage par, DataKind value)
	{
		FormulaContext formulaContext=parent.GetContext();
		FormulaToken[] parameters=parent.GetArguments();
		Expression[] newValues=new Expression[parameters.Length];
		TokenKind type=formulaContext.GetTokenKind();
		switch(type)
		{
			case TokenKind.Row:
				newValues[0]=FirstItem(parameters[0],par,true);
				break;
			case TokenKind.Column:
				newValues[0]=FirstItem(parameters[0],par,false);
				break;
			case TokenKind.HLookup:
				newValues[2]=ToVector(parameters[2],par,true);
				break;
			case TokenKind.VLookup:
				newValues[2]=ToVector(parameters[2],par,false);
				break;
		}
		Bounds argumentBounds=formulaContext.GetBounds();
		bool whole=Formula2.IsWholeRange(par,value);
		for(int i=0;i<parameters.Length;i++ )
		{
			if(newValues[i]!=null||parameters[i]==null)
			{
				continue;
			}
			DataKind kind=argumentBounds.GetKind(i);
			// A reference-kind slot keeps the raw token unless it is an Offset or Indirect call,
			// which is evaluated like other arguments; evaluation asks for a reference when the
			// whole range applies.
			if(kind==DataKind.Reference&&!IsReferenceFunction(parameters[i]))
			{
				newValues[i]=new ExpressionReference(parameters[i]);
			}
			else
			{
				newValues[i]=parameters[i].Evaluate(par,whole?DataKind.Reference:kind);
			}
		}
		return newValues;
	}

	public override ValueKind Kind()
	{
		return ValueKind.Function;
	}

	/// <summary>
	/// Reads each item back for the given cell under the same reference-or-bound-kind rule used at
	/// construction, and wraps the tokens in a prepared Formula2 on this context.
	/// </summary>
	protected override FormulaToken BuildFormula(int row,int column,CalcOptions options)
	{
		FormulaToken[] parameters=new FormulaToken[items.Length];
		for(int loop=0;loop<parameters.Length;loop++)
		{
			parameters[loop]=ElementReader.Read(items[loop],storage,wholeRange?DataKind.Reference:bounds.GetKind(loop),row,column);
		}
		Formula2 formula=new Formula2(context);
		formula.SetArguments(parameters);
		formula.Prepare(options);
		return formula;
	}

	protected override FormulaToken MakeFormula(FormulaToken[] arguments, CalcOptions options)
	{
		Formula2 formula=new Formula2(context);
		// A null argument array becomes one all-null array sized to items, created on first use
		// and reused afterwards.
		if(arguments==null)
		{
			if(emptyArguments==null)
			{
				emptyArguments=new FormulaToken[items.Length];
			}
			arguments=emptyArguments;
		}
		formula.SetArguments(arguments);
		formula.Prepare(options);
		return formula;
	}

	/// <summary>
	/// With a single row the view is returned as is; otherwise each non-null item is reduced and a
	/// new view keeps enabled and wholeRange.
	/// </summary>
	public override Expression Subrange(int standardMode)
	{
		Expression[] parameters;
		if(rowCount==1)
		{
			return this;
		}
		parameters=new Expression[items.Length];
		for(int loop=0;loop<parameters.Length;loop++)
		{
			if(items[loop]!=null)
			{
				parameters[loop]=items[loop].Subrange(standardMode);
			}
		}
		return new RangeView(context,storage,parameters,enabled,wholeRange);
	}

	/// <summary>
	/// Mirrors Subrange, but tests the column count and expands each item.
	/// </summary>
	public override Expression ExpandSubrange(int standardMode)
	{
		Expression[] parameters;
		if(columnCount==1)
		{
			return this;
		}
		parameters=new Expression[items.Length];
		for(int loop=0;loop<parameters.Length;loop++)
		{
			if(items[loop]!=null)
			{
				parameters[loop]=items[loop].ExpandSubrange(standardMode);
			}
		}
		return new RangeView(context,storage,parameters,enabled,wholeRange);
	}

	/// <summary>
	/// True only for a function token whose context is Offset or Indirect.
	/// </summary>
	static bool IsReferenceFunction(FormulaToken par)
	{
		switch(par.Kind())
		{
			case ValueKind.Function:
				Formula2 formula=(Formula2)par;
				switch(formula.GetContext().GetTokenKind())
				{
					case TokenKind.Offset:
					case TokenKind.Indirect:
						return true;
					default:
						break;
				}
				break;
			default:
				break;
		}
		return false;
	}

	/// <summary>
	/// Reduces a lookup table: HLookup keeps single-column arrays, VLookup single-row ones, and the
	/// other single-line shape collapses to its top-left item. For example, a 3x1 array under
	/// VLookup yields item (0,0).
	/// </summary>
	static Expression ToVector(FormulaToken par, ArrayStorage app, bool isRange)
	{
		if(par==null)
		{
			return new ExpressionReference(EmptyValue.Missing);
		}
		Expression value=par.Evaluate(app,DataKind.Array);
		if(value.IsSingle())
		{
			return value;
		}
		if(value.ColumnCount()<=1)
		{
			if(isRange||value.RowCount()<=1)
			{
				return value;
			}
			return new ExpressionReference(value.GetItem(0,0));
		}
		if(value.RowCount()<=1)
		{
			if(!isRange)
			{
				return value;
			}
			return new ExpressionReference(value.GetItem(0,0));
		}
		// An array with several rows and several columns gives a value error.
		return new ExpressionReference(EmptyValue.ValueError);
	}

	/// <summary>
	/// Returns a value error for a null argument; otherwise the argument is evaluated as a value
	/// and, for Row, expanded, or for Column, reduced, both in mode 0.
	/// </summary>
	static Expression FirstItem(FormulaToken par, ArrayStorage app, bool isRange)
	{
		if(par==null)
		{
			return new ExpressionReference(EmptyValue.ValueError);
		}
		if(isRange)
		{
			return par.Evaluate(app,DataKind.Value).ExpandSubrange(0);
		}
		return par.Evaluate(app,DataKind.Value).Subrange(0);
	}
}
